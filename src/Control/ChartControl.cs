using System;
using System.Collections.Generic;
using System.Diagnostics;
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
				return null;
			}
			set
			{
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
				return true;
			}
			set
			{
			}
		}

		public double TickFrequency
		{
			get
			{
				return 0;
			}
			set
			{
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
				return 0;
			}
			set
			{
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
				return 0;
			}
			set
			{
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
			}
			remove
			{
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
			};
		}

		protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
		{
		}

		private void ResetTicks()
		{
		}

		private void Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RedrawLine() { }

		private void Ellipse_MouseDown(object sender, MouseButtonEventArgs e)
		{
		}

		private void canvas_PreviewMouseMove(object sender, MouseEventArgs e)
		{
		}

		private void canvas_PreviewMouseUp(object sender, MouseButtonEventArgs e)
		{
		}

		private void canvas_MouseEnter(object sender, MouseEventArgs e)
		{
		}

		private void canvas_MouseLeave(object sender, MouseEventArgs e)
		{
		}

		private void AddVerticalTick(TextBlock d)
		{
		}

		private void AddHorizontalTick(TextBlock d)
		{
		}

		private void PlaceHorizontalTick()
		{
		}

		#region For the dynamics pages (limiter, noise gate, extender)

		/// <summary>The texts the chart shows, by their place.</summary>
		public ChartTexts texts { get; } = new ChartTexts();

		/// <summary>How many points the curve has (SetPoints takes no more; 0: any number).</summary>
		public int PointCount { get; set; }

		/// <summary>Whether the curve rises from left to right (ForceChangeSortOrder sorts by it).</summary>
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

		/// <summary>Sorts the points by x again, rising or falling as IsIncrease says, and numbers them anew.</summary>
		public void ForceChangeSortOrder()
		{
			List<Point> points = new List<Point>(posList.Values);
			points.Sort((a, b) => IsIncrease ? a.X.CompareTo(b.X) : b.X.CompareTo(a.X));
			posList.Clear();
			for (int i = 0; i < points.Count; i++)
				posList[i] = points[i];
			RedrawLine();
		}

		#endregion
	}
}
