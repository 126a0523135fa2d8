using Call;
using DevOperate;
using System;
using System.CodeDom.Compiler;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace WpfApp.Control
{
    public partial class DEQControl : UserControl
    {
        /// <summary>
        /// Registered in the static constructor with a default of 0, so XH reads 0 until set.
        /// </summary>
        public static readonly DependencyProperty XHProperty;

        private bool reseting;

        public void SetLanguage()
        {
        }
          
        
        private DataRow CurRow
        {
            get
            {
                try
                {
                    // Returns null without a current device instead of throwing.
                    if (CSysMess.CurDev == null)
                    {
                        return null;
                    }
                    // Only the first matching row is used; an empty table throws and is swallowed,
                    // giving null.
                    return UCommon.ProjectChannels(this.Channel.ToLower(), UCommon.GetOption("Device", "DevController")).Rows[0];
                }
                catch
                {
                }
                return null;
            }
        }

        private DevMess CurMess
        {
            get
            {
                // No null check: reading this with no current device throws.
                return CSysMess.CurDev.Dev.GetDevMess;
            }
        }

        /// <summary>
        /// Plain property, not lower-cased on set; CurRow lower-cases it when querying, and a null
        /// Channel is caught there and yields null.
        /// </summary>
        public string Channel
        {
            get;
            set;
        }

        public int XH
        {
            get
            {
                return Convert.ToInt32(base.GetValue(XHProperty));
            }
            set
            {
                // The old value is captured before SetValue so the change notification carries
                // both old and new.
                int xH = this.XH;
                base.SetValue(XHProperty, value);
                // Raised after the value is stored, so listeners reading XH already see the new
                // value.
                ControlExtend.RaisePropertyChanged(this, xH, value, XHProperty);
            }
        }

        static DEQControl()
        {
            XHProperty = ControlExtend.RegisterProperty("XH", typeof(int), typeof(DEQControl), 0);
        }

        public DEQControl()
        {
            InitializeComponent();
        }

        private void DEQControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void CSysMess_CurDeviceChanged(string guid, DataRow dr, DevMess dm)
        {
        }

        public void LoadDEQ()
        {
        }

        private void tbx_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        private void comMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void comType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void tbx_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        private void tbx_KeyDown(object sender, KeyEventArgs e)
        {
        }

        private void tbx_GotFocus(object sender, RoutedEventArgs e)
        {
        }

        private void btnBypass_Click(object sender, RoutedEventArgs e)
        {
        }


    }
}
