using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Windows;
using System.Windows.Data;
using AppHelper;
using DataBase;
using DevOperate;
using WpfApp.Form.SubForm;
using WpfApp.Operation;
using WpfApp.Operation.MessageBox;

namespace WpfApp
{
    public partial class MainWindow : Window
    {
        public static MainWindow Ins;

        private readonly List<DataRow> _deviceRows = new List<DataRow>();
        private BiultNet _biultNet;

        public MainWindow()
        {
            Ins = this;
            InitializeComponent();
            AppCfg.CurrentAppConfig = AppCfg.GetAppConfig(AppCommon.ProName);
            // The saved language is taken into use as the language dialog takes it (its culture too).
            DevOprMain.ExchangeLanguage(LanguageHelper.CurrentLanguage);
            Title = AppCfg.CurrentAppConfig.Programname + " " + AppCfg.CurrentAppConfig.Ver;
            FrmProgress = new FrmProgress();
            ProgressWindowPool.ProgressPool[FrmProgress] = FrmProgress;
            lvwDevices.ItemsSource = new ListCollectionView(_deviceRows);
            DevDataOpr.Inst.Refrshed += DevDataOpr_Refrshed;
        }

        /// <summary>The window device operations report their progress to.</summary>
        public FrmProgress FrmProgress { get; }

        public int DeviceList_Count
        {
            get { return _deviceRows.Count; }
        }

        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            FrmProgress.Owner = this;
            DataRow row = DevDataOpr.Inst.AddDevice(ConfigurationManager.AppSettings["DeviceAddress"]);
            ShowDevice(row);
            DevDataOpr.Inst.Refresh(row);
        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            foreach (DataRow row in _deviceRows)
                DevDataOpr.Inst.Refresh(row);
        }

        /// <summary>Shows a refreshed device; the first report starts the network scan.</summary>
        private void DevDataOpr_Refrshed(DataRow row)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                ShowDevice(row);
                txtState.Text = row[ParameterField.Name] + " (" + row["ip"] + "): " + row["_ECODE"];
                if (_biultNet == null)
                {
                    _biultNet = new BiultNet(this);
                    _biultNet.Refresh();
                }
            }));
        }

        /// <summary>Lists a device, and shows it as an item of the device monitor.</summary>
        private void ShowDevice(DataRow row)
        {
            if (!_deviceRows.Contains(row))
                _deviceRows.Add(row);
            ((ListCollectionView)lvwDevices.ItemsSource).Refresh();
            string key = (string)row[ParameterField.guid];
            DevDataOpr.Inst.deviceNetDev.TryGetValue((string)row["ip"], out NetDev netDev);
            monitor.AddDevice((DevMess)DevDataOpr.Inst.deviceBaseMode[key], netDev).FactName = row[ParameterField.Name] as string;
        }

        /// <summary>The device chosen in the list, else the first.</summary>
        private DevMess SelectedDevice
        {
            get
            {
                DataRow row = lvwDevices.SelectedItem as DataRow ?? (_deviceRows.Count > 0 ? _deviceRows[0] : null);
                return row == null ? null : DevDataOpr.Inst.deviceBaseMode[(string)row[ParameterField.guid]] as DevMess;
            }
        }

        private void mnuLoadPreset_Click(object sender, RoutedEventArgs e)
        {
            DevMess dm = SelectedDevice;
            if (dm != null && WpfApp.Services.Validate.CallOpenDialog("Preset|*.xml", false, out string path))
                DevDataOpr.Inst.LoadFactory(dm, path);
        }

        private void mnuSavePreset_Click(object sender, RoutedEventArgs e)
        {
            DevMess dm = SelectedDevice;
            if (dm != null && WpfApp.Services.Validate.CallSaveDialog("Preset|*.xml", out string path))
                DevDataOpr.Inst.SaveFactory(dm, path);
        }
    }
}
