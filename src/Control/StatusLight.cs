using AppControl;
using DevOperate;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace WpfApp.Control
{
    /// <summary>
    /// 状态指示灯
    /// </summary>
    public class StatusLight : UserControl
    {
        /// <summary>
        /// 设置或获取输入是否为连接状态
        /// </summary>
        public static readonly DependencyProperty OnlineProperty = ControlExtend.RegisterProperty(nameof(Online), typeof(bool), typeof(StatusLight), false);
        /// <summary>
        /// 设置或获取离线时状态指示灯颜色
        /// </summary>
        public static readonly DependencyProperty OfflineColorProperty = ControlExtend.RegisterProperty(nameof(OfflineColor), typeof(Brush), typeof(StatusLight), null);
        /// <summary>
        /// 设置或获取在线时状态指示灯颜色
        /// </summary>
        public static readonly DependencyProperty OnlineColorProperty = ControlExtend.RegisterProperty(nameof(OnlineColor), typeof(Brush), typeof(StatusLight), null);

        /// <summary>
        /// Points the default style lookup at this type, so its look comes from a theme style keyed
        /// by StatusLight rather than from the one for UserControl.
        /// </summary>
        static StatusLight()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(StatusLight), new FrameworkPropertyMetadata(typeof(StatusLight)));
        }

        /// <summary>
        /// 设置或获取离线时状态指示灯颜色
        /// </summary>
        public Brush OfflineColor
        {
            get
            {
                // Registered with a null default. Until a brush is set, the light has nothing to
                // paint when offline.
                return (Brush)GetValue(OfflineColorProperty);
            }
            set
            {
                SetValue(OfflineColorProperty, value);
            }
        }
        /// <summary>
        /// 设置或获取在线时状态指示灯颜色
        /// </summary>
        public Brush OnlineColor
        {
            get
            {
                // Also null by default, so the online state has no colour until one is given.
                return (Brush)GetValue(OnlineColorProperty);
            }
            set
            {
                SetValue(OnlineColorProperty, value);
            }
        }
        /// <summary>
        /// 设置或获取输入是否为连接状态
        /// </summary>
        public bool Online
        {
            get
            {
                // Starts as false, so a new light reads as offline until this is set. The false
                // default keeps the cast from meeting null.
                return (bool)GetValue(OnlineProperty);
            }
            set
            {
                SetValue(OnlineProperty, value);
            }
        }

        /// <summary>What a light shows: running (online) or an error (offline).</summary>
        public enum StateEnum
        {
            RUN,
            ERR,
        }

        /// <summary>Shows a state: RUN lights OnlineColor, ERR OfflineColor.</summary>
        public void SetState(StateEnum state)
        {
            Online = state == StateEnum.RUN;
        }

        /// <summary>Lights the light in a colour (OnlineColor, Online).</summary>
        public Color Light
        {
            get { return (OnlineColor as SolidColorBrush)?.Color ?? Colors.Transparent; }
            set
            {
                OnlineColor = new SolidColorBrush(value);
                Online = true;
            }
        }

        /// <summary>Lights the light or puts it out (Online).</summary>
        public void SetButtonSelectable(bool selectable)
        {
            Online = selectable;
        }

        public void SetButtonOpacity(double opacity)
        {
            Opacity = opacity;
        }

        private Status _status = AppControl.Status.OFF;

        /// <summary>What the light shows: OFF puts it out, the others light it green, yellow or red.</summary>
        public Status Status
        {
            get { return _status; }
            set
            {
                _status = value;
                if (value == AppControl.Status.OFF)
                    Online = false;
                else
                    Light = value == AppControl.Status.Red ? Colors.Red : value == AppControl.Status.Yellow ? Colors.Yellow : Colors.LimeGreen;
            }
        }
    }
}
