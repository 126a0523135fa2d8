/*
 * Tracks which GainControl is selected on the input side and on the output side, and loads one
 * control's stored gain settings into its slider and toggle buttons. Two static dictionaries hold
 * the shared state: one maps a type-plus-channel key to a control, the other holds one selected
 * control under "in" and one under "out". UpdateGain reads the first matching gain-table row and
 * copies its values onto the child controls. The properties wrap dependency properties registered
 * in the static constructor.
 */
using System;
using System.Data;
using System.Linq;
using System.Collections.Generic;

using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Threading;


using AppHelper;
using AppControl.Common;
using DevOperate;

namespace WpfApp.Control
{
	public partial class GainControl
	{
		#region Event Define
		public event Action<GainControl,string[]> GainUpdated;
		#endregion

		#region Proerty Define

		private Dictionary<string, SelectableButton> _groupButtonMap;

		/// <summary>
		/// The key is the channel type followed by the channel, e.g. "out" and "2" give "out2";
		/// SetSelectedGainControl(string, string) ignores any key not present here.
		/// </summary>
		private static Dictionary<string, GainControl> _gainControlMap;

		private static Dictionary<string, GainControl> _selectedGainControl;
		/// <summary>
		/// 获取一个组件
		/// </summary>
		/// <param name="type">组件类型</param>
		public static GainControl GetSelectedGainControl(string type)
		{
			// Any type other than "in" reads the "out" slot, and a side that was never selected
			// yields null.
			if("in"==type)
			{
				return _selectedGainControl.ContainsKey("in") ? _selectedGainControl["in"] : null;
			}
			else
			{
				return _selectedGainControl.ContainsKey("out") ? _selectedGainControl["out"] : null;
			}
		}

		/// <summary>
		/// 设置GainControl
		/// </summary>
		public static void SetSelectedGainControl(string type,string chan)
		{
			// Acts only for "in" or "out" with a registered control, so any other type or an
			// unknown channel leaves the selection unchanged. Adding a new slot as null first lets
			// the assignment below use the indexer for both new and existing slots.
			if("in"==type&&_gainControlMap.ContainsKey(type+chan))
			{
				if(_selectedGainControl.ContainsKey(type))
				{
						if(_selectedGainControl[type]!=null)
							_selectedGainControl[type].IsSelected = false;
				}
				else
				{
					_selectedGainControl.Add(type,null);

				}
				
				_selectedGainControl[type] = _gainControlMap[type+chan];
				_selectedGainControl[type].IsSelected = true;
			}
			else if("out"==type && _gainControlMap.ContainsKey(type+chan))
			{
				if(_selectedGainControl.ContainsKey(type))
				{
					if(_selectedGainControl[type]!=null)
						_selectedGainControl[type].IsSelected = false;
				}
				else
					_selectedGainControl.Add(type,null);
				_selectedGainControl[type] = _gainControlMap[type+chan];
				_selectedGainControl[type].IsSelected = true;
			}
		}

		public static void SetSelectedGainControl(string type, GainControl value)
		{
			if("in"==type)
			{
				if(_selectedGainControl.ContainsKey(type))
				{
					if(_selectedGainControl[type]!=null)
						_selectedGainControl[type].IsSelected = false;
				}
				else
					_selectedGainControl.Add(type,null);
				_selectedGainControl[type] = value;
				_selectedGainControl[type].IsSelected = true;
			}
			else
			{
				// Unlike the string overload, this one needs no map entry, and this branch stores
				// under the type exactly as passed, while GetSelectedGainControl reads only "in"
				// and "out".
				if(_selectedGainControl.ContainsKey(type))
				{
					if(_selectedGainControl[type]!=null)
						_selectedGainControl[type].IsSelected = false;
				}
				else
					_selectedGainControl.Add(type,null);
				_selectedGainControl[type] = value;
				_selectedGainControl[type].IsSelected = true;

			}
		}
		#endregion

		private Dictionary<int,TextBlock> alTickMap;


		#region Properties

		#region Utils methods

		/// <summary>
		/// 清除VU表示。
		/// </summary>
		public void ClearVU()
		{
		}
		#endregion

		#endregion

		#region Methods

		/// <summary>
		/// Builds a DataTable.Select filter from ChannelType and Channel, e.g. "in" and "3" match
		/// rows whose channel-type column is 'in' and whose channel column is '3'. Only the first
		/// match is applied, and with no match the controls keep their current state. The lookup
		/// and every assignment run inside the delegate given to BeginInvoke.
		/// </summary>
		public void UpdateGain(DevMess dm)
		{
			this.BeginInvoke(()=>{
				var drs = CSysMess.CSatDB.GetTable(CGainMess.GainTable).Select(string.Format("{0}='{1}' and {2}='{3}'",
				                                                                    CGainMess.chanType,EscapeFilterValue(this.ChannelType),
				                                                                    CGainMess.chan,EscapeFilterValue(this.Channel)));
				if(drs.Length>0)
				{
					var dr = drs[0];

					// A DBNull in this column or in any flag column below makes Convert throw.
					sliderGain.Value = Convert.ToSingle(dr[CGainMess.value]);
					btnMute.IsSelected = Convert.ToBoolean(dr[CGainMess.isHigle]);
					btnCompress.IsSelected = Convert.ToBoolean(dr[CGainMess.isCompress]);
					btnLimit.IsSelected = Convert.ToBoolean(dr[CGainMess.isLimit]);
					btnDelay.IsSelected = Convert.ToBoolean(dr[CGainMess.isDelaystate]);
					btnNG.IsSelected = Convert.ToBoolean(dr[CGainMess.isNoisestate]);
					btnAFC.IsSelected = Convert.ToBoolean(dr[CGainMess.isAFCEnable]);
					btnOutPhase.IsSelected = Convert.ToBoolean(dr[CGainMess.isOutPhase]);
					btnInPhase.IsSelected = Convert.ToBoolean(dr[CGainMess.isPhase]);
					btnEQ.IsSelected = Convert.ToBoolean(dr[CGainMess.isEQstate]);
				}
			});
		}

		/// <summary>
		/// Doubles each single quote so the value stays one string literal in the filter, e.g. a'b
		/// becomes a''b. A null stays null, and string.Format renders it as empty, giving ''.
		/// </summary>
		private static string EscapeFilterValue(string value)
		{
			return value == null ? null : value.Replace("'", "''");
		}

		protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
		{
			base.OnPropertyChanged(e);
		}

		/// <summary>
		/// Each property below only calls GetValue/SetValue, so bindings and styles that set the
		/// dependency property directly bypass these accessors, and logic added to a setter would
		/// not run for them.
		/// </summary>
		public string InputType
		{
			get
			{
				return (string)GetValue(InputTypeProperty);
			}
			set
			{
				SetValue(InputTypeProperty,value);
			}
		}

		public string ChannelName
		{
			get
			{
				return (string)GetValue(ChannelNameProperty);
			}
			set
			{
				SetValue(ChannelNameProperty,value);
			}
		}

		public string Channel
		{
			get
			{
				return (string)GetValue(ChannelProperty);
			}
			set
			{
				SetValue(ChannelProperty,value);
			}
		}

		public string ChannelType
		{
			get
			{
				return (string)GetValue(ChannelTypeProperty);
			}
			set
			{
				SetValue(ChannelTypeProperty,value);
			}
		}

		/// <summary>
		/// Toggled by the SetSelectedGainControl overloads when a control enters or leaves a side
		/// slot.
		/// </summary>
		public bool IsSelected
		{
			get
			{
				return (bool)GetValue(IsSelectedProperty);
			}
			set
			{
				SetValue(IsSelectedProperty,value);
			}
		}

		public double VU
		{
			get
			{
				return (double)GetValue(VUProperty);
			}
			set
			{
				SetValue(VUProperty,value);
			}
		}

		public double MaskHeight
		{
			get
			{
				return (double)GetValue(MaskHeightProperty);
			}
			set
			{
				SetValue(MaskHeightProperty,value);
			}
		}

		public Brush MainColor
		{
			get
			{
				return (Brush)GetValue(MainColorProperty);
			}
			set
			{
				SetValue(MainColorProperty,value);
			}
		}

		public Brush SelectedMainColor
		{
			get
			{
				return (Brush)GetValue(SelectedMainColorProperty);
			}
			set
			{
				SetValue(SelectedMainColorProperty,value);
			}
		}

		public Brush GainControlBG
		{
			get
			{
				return (Brush)GetValue(GainControlBGProperty);
			}
			set
			{
				SetValue(GainControlBGProperty,value);
			}
		}

		public Color ShadowColor
		{
			get
			{
				return (Color)GetValue(ShadowColorProperty);
			}
			set
			{
				SetValue(ShadowColorProperty,value);
			}
		}
		#endregion

	}
}
