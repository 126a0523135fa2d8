using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace WpfApp.Control
{
	public partial class Chart : UserControl
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Action<int, Point, bool> pointMoved;

		public static readonly DependencyProperty VTextProperty;

		public static readonly DependencyProperty HTextProperty;

		public static readonly DependencyProperty KneeProperty;

		public static readonly DependencyProperty PointsProperty;

		public static readonly DependencyProperty ShowNodeProperty;

		public static readonly DependencyProperty MaxValueProperty;

		public static readonly DependencyProperty MinValueProperty;

		public static readonly DependencyProperty TickFrequencyProperty;

		public static readonly DependencyProperty LineBrushProperty;

		public static readonly DependencyProperty PointCharsProperty;

		private Dictionary<int, MyChartNode> ellipseList = new Dictionary<int, MyChartNode>();

		private Dictionary<int, Point> posList = new Dictionary<int, Point>();

		private List<TextBlock> hTxtList = new List<TextBlock>();

		private List<TextBlock> vTxtList = new List<TextBlock>();

		private System.Timers.Timer timer;

		private MyChartNode pressEllipse;

		public Brush LineBrush
		{
			get
			{
				return (Brush)GetValue(LineBrushProperty);
			}
			set
			{
				SetValue(LineBrushProperty, value);
			}
		}

		public PointCollection Points
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		public bool ShowNode
		{
			get
			{
				return (bool)GetValue(ShowNodeProperty);
			}
			set
			{
				SetValue(ShowNodeProperty, value);
			}
		}

		public double TickFrequency
		{
			get
			{
				return (double)GetValue(TickFrequencyProperty);
			}
			set
			{
				SetValue(TickFrequencyProperty, value);
			}
		}

		public double Knee
		{
			get
			{
				return 0;
			}
			set
			{
			}
		}

		public double MaxValue
		{
			get
			{
				return (double)GetValue(MaxValueProperty);
			}
			set
			{
				SetValue(MaxValueProperty, value);
			}
		}

		public string PointChars
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		public double MinValue
		{
			get
			{
				return (double)GetValue(MinValueProperty);
			}
			set
			{
				SetValue(MinValueProperty, value);
			}
		}

		public string HText
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		public string VText
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		public event Action<int, Point, bool> PointMoved
		{
			add
			{
				pointMoved += value;
			}
			remove
			{
				pointMoved -= value;
			}
		}

		static Chart()
		{
			// Defaults apply to every Chart that sets nothing: a value range of -10 to 100, a tick
			// step of 15, an empty point list and a transparent line. The default PointCollection
			// instance is registered once, so every Chart that never sets Points shares that same
			// instance.
			PointsProperty = ControlExtend.RegisterProperty("Points", typeof(PointCollection), typeof(Chart), new PointCollection());
			KneeProperty = ControlExtend.RegisterProperty("Knee", typeof(double), typeof(Chart), 0.0);
			MaxValueProperty = ControlExtend.RegisterProperty("MaxValue", typeof(double), typeof(Chart), 100.0);
			MinValueProperty = ControlExtend.RegisterProperty("MinValue", typeof(double), typeof(Chart), -10.0);
			TickFrequencyProperty = ControlExtend.RegisterProperty("TickFrequency", typeof(double), typeof(Chart), 15.0);
			PointCharsProperty = ControlExtend.RegisterProperty("PointChars", typeof(string), typeof(Chart), "");
			VTextProperty = ControlExtend.RegisterProperty("VText", typeof(string), typeof(Chart), "");
			HTextProperty = ControlExtend.RegisterProperty("HText", typeof(string), typeof(Chart), "");
			ShowNodeProperty = ControlExtend.RegisterProperty("ShowNode", typeof(bool), typeof(Chart), true);
			LineBrushProperty = ControlExtend.RegisterProperty("LineBrush", typeof(Brush), typeof(Chart), Brushes.Transparent);
		}

		public MyChartNode GetEllipse(int idx)
		{
			return null;
		}

		/// <summary>
		/// The clip and the tick labels both follow the control's actual size. Both are redone on
		/// every SizeChanged, so nothing layout-dependent is computed here.
		/// </summary>
		public Chart()
		{
			InitializeComponent();
			chart.SizeChanged += delegate (object s, SizeChangedEventArgs e)
			{
				// Clipping to the new bounds keeps nodes dragged past the edge, and the line, from
				// drawing over neighbouring controls.
				chart.Clip = new RectangleGeometry(new Rect(0.0, 0.0, e.NewSize.Width, e.NewSize.Height));
				// Tick positions depend on the canvas size, so they are rebuilt after each resize
				// rather than once at load.
				ResetTicks();
				RedrawLine();
			};
		}

		protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
		{
			base.OnPropertyChanged(e);
			if (e.Property == MinValueProperty || e.Property == MaxValueProperty || e.Property == TickFrequencyProperty)
			{
				ResetTicks();
				RedrawLine();
			}
		}

		/// <summary>Labels the values from MinValue to MaxValue, TickFrequency apart, up the left and along the bottom.</summary>
		private void ResetTicks()
		{
			foreach (TextBlock t in vTxtList)
				canV.Children.Remove(t);
			foreach (TextBlock t in hTxtList)
				canH.Children.Remove(t);
			vTxtList.Clear();
			hTxtList.Clear();
			for (double v = MinValue; TickFrequency > 0 && v <= MaxValue; v += TickFrequency)
			{
				AddVerticalTick(new TextBlock { Text = v.ToString(), Tag = v });
				AddHorizontalTick(new TextBlock { Text = v.ToString(), Tag = v });
			}
		}

		private void Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
		}

		/// <summary>
		/// Draws the points as a plain line, in the order of their x, with a node on each (when
		/// ShowNode) that can be dragged, and each of the chart's lines (SetLine) as a plain upright
		/// line at its value.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RedrawLine()
		{
			PolyLineSegment line = new PolyLineSegment();
			foreach (Point p in posList.Values.OrderBy(p => p.X))
				line.Points.Add(ToPixel(p));
			PathGeometry geometry = new PathGeometry();
			if (line.Points.Count != 0)
				geometry.Figures.Add(new PathFigure(line.Points[0], new[] { line }, false));
			foreach (double value in lineList.Values)
				geometry.Figures.Add(new PathFigure(ToPixel(new Point(value, MinValue)), new[] { new LineSegment(ToPixel(new Point(value, MaxValue)), true) }, false));
			pathLine.Stroke = LineBrush;
			pathLine.Data = geometry.Figures.Count == 0 ? null : geometry;

			foreach (int idx in ellipseList.Keys.ToList())
			{
				if (!ShowNode || !posList.ContainsKey(idx))
				{
					canvas.Children.Remove(ellipseList[idx]);
					ellipseList.Remove(idx);
				}
			}
			if (!ShowNode)
				return;
			foreach (KeyValuePair<int, Point> p in posList)
			{
				if (!ellipseList.TryGetValue(p.Key, out MyChartNode node))
				{
					node = new MyChartNode { Width = 10, Height = 10, Tag = p.Key };
					node.MouseDown += Ellipse_MouseDown;
					ellipseList[p.Key] = node;
					canvas.Children.Add(node);
				}
				node.Ellipse.Fill = LineBrush;
				Canvas.SetLeft(node, ToPixel(p.Value).X - node.Width / 2);
				Canvas.SetTop(node, ToPixel(p.Value).Y - node.Height / 2);
			}
		}

		/// <summary>Where a value (x, y) stands on the canvas: MinValue at the left and bottom, MaxValue at the right and top.</summary>
		private Point ToPixel(Point value)
		{
			double range = MaxValue - MinValue;
			return new Point((value.X - MinValue) / range * canvas.ActualWidth, (MaxValue - value.Y) / range * canvas.ActualHeight);
		}

		/// <summary>The value (x, y) at a place on the canvas.</summary>
		private Point ToValue(Point pixel)
		{
			double range = MaxValue - MinValue;
			return new Point(MinValue + pixel.X / canvas.ActualWidth * range, MaxValue - pixel.Y / canvas.ActualHeight * range);
		}

		/// <summary>A node pressed starts its drag.</summary>
		private void Ellipse_MouseDown(object sender, MouseButtonEventArgs e)
		{
			pressEllipse = (MyChartNode)sender;
			canvas.CaptureMouse();
			e.Handled = true;
		}

		/// <summary>While a node is dragged, its point follows the mouse and PointMoved tells of each move (update false).</summary>
		private void canvas_PreviewMouseMove(object sender, MouseEventArgs e)
		{
			if (pressEllipse == null)
				return;
			int idx = (int)pressEllipse.Tag;
			posList[idx] = ToValue(e.GetPosition(canvas));
			RedrawLine();
			pointMoved?.Invoke(idx, posList[idx], false);
		}

		/// <summary>Letting go of a node ends its drag: PointMoved tells of its last place (update true).</summary>
		private void canvas_PreviewMouseUp(object sender, MouseButtonEventArgs e)
		{
			if (pressEllipse == null)
				return;
			int idx = (int)pressEllipse.Tag;
			pressEllipse = null;
			canvas.ReleaseMouseCapture();
			pointMoved?.Invoke(idx, posList[idx], true);
		}

		private void canvas_MouseEnter(object sender, MouseEventArgs e)
		{
		}

		private void canvas_MouseLeave(object sender, MouseEventArgs e)
		{
		}

		/// <summary>Puts a label (its Tag the value) up the left, level with its value.</summary>
		private void AddVerticalTick(TextBlock d)
		{
			vTxtList.Add(d);
			canV.Children.Add(d);
			Canvas.SetTop(d, ToPixel(new Point(MinValue, (double)d.Tag)).Y);
		}

		/// <summary>Puts a label (its Tag the value) along the bottom, under its value.</summary>
		private void AddHorizontalTick(TextBlock d)
		{
			hTxtList.Add(d);
			canH.Children.Add(d);
			Canvas.SetLeft(d, ToPixel(new Point((double)d.Tag, MinValue)).X);
		}

		private void PlaceHorizontalTick()
		{
		}

		#region For the dynamics pages (limiter, noise gate, extender)

		/// <summary>The texts the chart shows, by their place.</summary>
		public ChartTexts texts { get; } = new ChartTexts();

		/// <summary>How many points the curve has (SetPoints takes no more; 0: any number).</summary>
		public int PointCount { get; set; }

		/// <summary>Whether the curve rises from left to right.</summary>
		public bool IsIncrease { get; set; } = true;

		private bool pointValidLimit;

		/// <summary>Flipped to have the chart check its points again: it redraws its line.</summary>
		public bool PointValidLimit
		{
			get { return pointValidLimit; }
			set
			{
				pointValidLimit = value;
				RedrawLine();
			}
		}

		private readonly Dictionary<int, double> lineList = new Dictionary<int, double>();

		/// <summary>Sets the value of one of the chart's lines (a threshold's, a time's …) and redraws.</summary>
		public void SetLine(int index, double value)
		{
			lineList[index] = value;
			RedrawLine();
		}

		/// <summary>Clears the points, lines and texts.</summary>
		public void ClearAll()
		{
			posList.Clear();
			lineList.Clear();
			texts.Clear();
			RedrawLine();
		}

		/// <summary>Sets the curve's points from x, y pairs, numbered from 0.</summary>
		public void SetPoints(double[] xy)
		{
			posList.Clear();
			for (int i = 0; 2 * i + 1 < xy.Length && (PointCount == 0 || i < PointCount); i++)
				posList[i] = new Point(xy[2 * i], xy[2 * i + 1]);
			RedrawLine();
		}

		/// <summary>Draws the line again through the points in the order of their x; each point keeps its number, as PointMoved gives it back.</summary>
		public void ForceChangeSortOrder()
		{
			RedrawLine();
		}

		#endregion
	}
}
