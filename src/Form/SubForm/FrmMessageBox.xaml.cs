/*
 * Modal message box built on WinForms enum types for its buttons, icon and result. The constructor
 * shows only the buttons of the requested set, each at a fixed left margin, and loads the icon
 * bitmap from the application resources by number. Each button stores its DialogResult in
 * DlgResult and closes the box. The static Show opens a box modally and returns DlgResult, which
 * starts as OK, so closing the window without a button also returns OK.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using WpfApp.Control;

namespace WpfApp.Form.SubForm
{
    /// <summary>
    /// FrmMessageBox.xaml 的交互逻辑
    /// </summary>
    public partial class FrmMessageBox : FrmWinBase
    {
        /// <summary>
        /// 信息提示框
        /// <param name="title">消息标题</param>
        ///  <param name="content">消息内容</param>
        /// <param name="buttons">消息提示窗体需要显示的按钮系列</param>
        /// <param name="icons">消息提示窗体需要显示的图标</param>
        /// </summary>
        public FrmMessageBox(string title, string content, MessageBoxButtons buttons, MessageBoxIcon icons)
        {
            InitializeComponent();
            this.Title = title;
            this.txtTip.Text = content;
            // Chooses the icon image number: Warning 1, Error 2, Information 3. Every other icon,
            // including Question and None, keeps 0 and also moves grdButtons to a fixed margin.
            int id = 0;
            // Button sets not listed here leave every button at its XAML visibility. Example: OK
            // alone is placed at left margin 576.
            switch (buttons)
            {
                case MessageBoxButtons.AbortRetryIgnore:
                    this.btnAbort.Visibility = Visibility.Visible;
                    this.btnRetry.Visibility = Visibility.Visible;
                    this.btnIgnore.Visibility = Visibility.Visible;
                    this.btnAbort.Margin = new Thickness(423, 0, 10, 0);
                    this.btnRetry.Margin = new Thickness(534, 0, 10, 0);
                    this.btnIgnore.Margin = new Thickness(644, 0, 10, 0);
                    break;
                case MessageBoxButtons.OK:
                    this.btnOK.Visibility = Visibility.Visible;
                    this.btnOK.Margin = new Thickness(576, 0, 10, 0);
                    break;
                case MessageBoxButtons.OKCancel:
                    this.btnOK.Visibility = Visibility.Visible;
                    this.btnCancel.Visibility = Visibility.Visible;
                    this.btnOK.Margin = new Thickness(517, 0, 10, 0);
                    this.btnCancel.Margin = new Thickness(583, 0, 10, 0);
                    break;
                case MessageBoxButtons.RetryCancel:
                    this.btnRetry.Visibility = Visibility.Visible;
                    this.btnCancel.Visibility = Visibility.Visible;
                    this.btnRetry.Margin = new Thickness(499, 0, 10, 0);
                    this.btnCancel.Margin = new Thickness(578, 0, 10, 0);
                    break;
                case MessageBoxButtons.YesNo:
                    this.btnYes.Visibility = Visibility.Visible;
                    this.btnNo.Visibility = Visibility.Visible;
                    this.btnYes.Margin = new Thickness(501, 0, 10, 0);
                    this.btnNo.Margin = new Thickness(581, 0, 10, 0);
                    break;
                case MessageBoxButtons.YesNoCancel:
                    this.btnYes.Visibility = Visibility.Visible;
                    this.btnNo.Visibility = Visibility.Visible;
                    this.btnCancel.Visibility = Visibility.Visible;
                    this.btnYes.Margin = new Thickness(422, 0, 10, 0);
                    this.btnNo.Margin = new Thickness(501, 0, 10, 0);
                    this.btnCancel.Margin = new Thickness(580, 0, 10, 0);
                    break;
            }
            switch (icons)
            {
                case MessageBoxIcon.Error:
                    id = 2;
                    break;
                case MessageBoxIcon.Information:
                    id = 3;
                    break;
                case MessageBoxIcon.Warning:
                    id = 1;
                    break;
                default:
                    this.grdButtons.Margin = new Thickness(0, 0, 12, 8);
                    break;
            }
            // pathIcon.Fill must be an ImageBrush in XAML. Otherwise fill is null and the next
            // assignment throws.
            ImageBrush fill = pathIcon.Fill as ImageBrush;
            // Example: MessageBoxIcon.Error loads Resources/Img/2.bmp from the WpfApp assembly.
            BitmapImage image = new BitmapImage(new Uri("pack://application:,,,/WpfApp;Component/Resources/Img/" + id + ".bmp"));
            fill.ImageSource = image;
        }

        /// <summary>A question to confirm: the content with OK and Cancel; ShowDialog tells whether OK was chosen.</summary>
        public FrmMessageBox(string content)
            : this("", content, MessageBoxButtons.OKCancel, MessageBoxIcon.Question)
        {
        }

        /// <summary>Shows the box over its owner until a button closes it; true when that was OK or Yes (or the window was closed without a button, which DlgResult takes as OK).</summary>
        public new bool? ShowDialog()
        {
            // The base result is ignored; the answer comes only from DlgResult.
            base.ShowDialog();
            return DlgResult == System.Windows.Forms.DialogResult.OK || DlgResult == System.Windows.Forms.DialogResult.Yes;
        }

        //property
        public string Tip
        {
            get { return (string)GetValue(TipProperty); }
            set { SetValue(TipProperty, value); }
        }

        public System.Windows.Forms.DialogResult DlgResult
        {
            get { return this.dlgResult; }
            set { this.dlgResult = value; }
        }

        /// <summary>
        /// Registered with a default of ""; the constructor writes txtTip directly rather than
        /// through this property.
        /// </summary>
        public static readonly DependencyProperty TipProperty =
            ControlExtend.RegisterProperty("Tip", typeof(string), typeof(FrmMessageBox), "");

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private DialogResult dlgResult = System.Windows.Forms.DialogResult.OK;

        #region 静态方法
        /// <summary>
        /// 信息提示框
        /// <param name="title">消息标题</param>
        ///  <param name="content">消息内容</param>
        /// <param name="buttons">消息提示窗体需要显示的按钮系列</param>
        /// <param name="icons">消息提示窗体需要显示的图标</param>
        /// </summary>
        public static DialogResult Show(string content, string title = "", MessageBoxButtons buttons = MessageBoxButtons.OK, MessageBoxIcon icons = MessageBoxIcon.None)
        {
            // Note the argument order: content comes first and title second, the reverse of the
            // constructor. Example: Show("保存失败!", "提示信息") shows a single OK button and returns OK.
            FrmMessageBox fmb = new FrmMessageBox(title, content, buttons, icons);
            fmb.ShowInTaskbar = false;
            fmb.btnCancel.Focus();
            fmb.ShowDialog();
            return fmb.DlgResult;
        }
        #endregion

        #region 事件

        /// <summary>
        /// Each button handler records its own DialogResult before closing, so Show and ShowDialog
        /// can read which button ended the dialog.
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            DlgResult = System.Windows.Forms.DialogResult.OK;
            this.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DlgResult = System.Windows.Forms.DialogResult.Cancel;
            this.Close();
        }

        private void btnYes_Click(object sender, RoutedEventArgs e)
        {
            DlgResult = System.Windows.Forms.DialogResult.Yes;
            this.Close();
        }

        private void btnNo_Click(object sender, RoutedEventArgs e)
        {
            DlgResult = System.Windows.Forms.DialogResult.No;
            this.Close();
        }

        private void btnRetry_Click(object sender, RoutedEventArgs e)
        {
            DlgResult = System.Windows.Forms.DialogResult.Retry;
            this.Close();
        }

        private void btnIgnore_Click(object sender, RoutedEventArgs e)
        {
            DlgResult = System.Windows.Forms.DialogResult.Ignore;
            this.Close();
        }

        private void btnAbort_Click(object sender, RoutedEventArgs e)
        {
            DlgResult = System.Windows.Forms.DialogResult.Abort;
            this.Close();
        }

        #endregion
    }
}
