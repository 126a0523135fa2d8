using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using WpfApp.Control;
using WpfApp.BLL;
using DevOperate;

namespace WpfApp.Form.SubForm
{
    /// <summary>
    /// FrmComSetting.xaml 的交互逻辑
    /// </summary>
    
    public partial class FrmComSetting : FrmWinBase
    {
        private System.Data.DataRow CurDevRow;

        /// <summary>The device parameters the device's serial port and RS-485 port baud rates are kept under.</summary>
        public const string BaudKey = "COM_BAUD", Baud485Key = "RS485_BAUD";

        /// <summary>The baud rates the lists offer.</summary>
        private static readonly int[] BaudRates = { 9600, 19200, 38400, 57600, 115200 };

        /// <summary>The device whose baud rates are set; null when none is given.</summary>
        private DevMess _dev;
        
        public FrmComSetting()
        {
            InitializeComponent();
        }

        public FrmComSetting(string key)
        {
            InitializeComponent();
            _dev = DevMess.Find(key);
        }

        #region 功能按钮

        /// <summary>Writes the chosen rates to the device; the window closes once it keeps them.</summary>
        private async void btnOK_Click(object sender, RoutedEventArgs e)
        {
            DevMess dm = _dev;
            object baud = comBaute.SelectedItem, baud485 = comBaute485.SelectedItem;
            if (dm != null && !await Task.Run(() => (baud == null || dm.Write(BaudKey, baud)) && (baud485 == null || dm.Write(Baud485Key, baud485))))
            {
                FrmMessageBox.Show("The device did not keep the baud rates.", this.Title);
                return;
            }
            this.DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Assigning DialogResult is valid only on a window opened with ShowDialog; on a
            // modeless window WPF throws InvalidOperationException.
            this.DialogResult = false;
            this.Close();
        }


        #endregion

        /// <summary>Lists the rates and shows the device's own.</summary>
        private async void FrmWinBase_Loaded(object sender, RoutedEventArgs e)
        {
            foreach (int rate in BaudRates)
            {
                comBaute.Items.Add(rate);
                comBaute485.Items.Add(rate);
            }
            DevMess dm = _dev;
            if (dm == null)
                return;
            object[] read = await Task.Run(() => new[] { dm.Read(BaudKey), dm.Read(Baud485Key) });
            comBaute.SelectedItem = read[0];
            comBaute485.SelectedItem = read[1];
        }
    
    }
}
