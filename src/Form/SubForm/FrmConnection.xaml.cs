/*
 * Lets the user choose how the program reaches its devices: serial port, USB, or the network
 * through one of the machine's Ethernet cards. On load it lists running Ethernet cards and serial
 * ports and shows the stored link settings as chosen. The four kind buttons act as one exclusive
 * group through SetSelected, which shows the serial settings only for COM. OK builds a
 * UComProperty and stores it in UCom.Property with a true dialog result, and Cancel closes with
 * false. Loading, refreshing and OK act only when frm.Tag is Connection.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.IO.Ports;
using System.Net.NetworkInformation;
using System.Windows.Input;
using System.Net.Sockets;
using Base.AppHelper;
using Microsoft.Win32;
using WpfApp.Control;
using DevOperate;
using AppControl;

namespace WpfApp.Form.SubForm
{
    /// <summary>
    /// FrmConnection.xaml 的交互逻辑
    /// </summary>
    public partial class FrmConnection : FrmWinBase
    {
        /// <summary>
        /// Running Ethernet cards with their nonzero USockAddr address, in list order; combo box
        /// item i is entry i - 1, since item 0 is the none entry.
        /// </summary>
        List<KeyValuePair<uint, NetworkInterface>> _dicNetwork;

        public FrmConnection()
            : base(FrmType.SubForm)
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(FrmWinBase_Loaded);
        }

        private void btnCOM_Click(object sender, RoutedEventArgs e)
        {
            SetSelected(sender as SelectableButton);
        }

        private void btnUSB_Click(object sender, RoutedEventArgs e)
        {
            SetSelected(sender as SelectableButton);
        }

        private void btnTCP_Click(object sender, RoutedEventArgs e)
        {
            SetSelected(sender as SelectableButton);
        }

        private void btnUDP_Click(object sender, RoutedEventArgs e)
        {
            SetSelected(sender as SelectableButton);
        }

        /// <summary>
        /// Refresh lists the serial ports again from scratch, and AddCom selects the first one.
        /// </summary>
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            switch (frm.Tag.ToString())
            {
                case "Connection":
                    {
                        comPort.Items.Clear();
                        AddCom();
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Builds link properties from the selected button. They are stored, and the dialog
        /// accepts, only for TCP, UDP, or when UCom.Serial is true; else the user is told.
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            switch (frm.Tag.ToString())
            {
                case "Connection":
                    {
                        UComProperty pty = new UComProperty();
                        if (btnCOM.IsSelected)
                        {
                            pty.ComType = UComType.Serial;
                            pty.Port = Convert.ToString(comPort.SelectedItem);
                            // The baud rate comes from the box's text; a value that is not a whole
                            // number makes Convert.ToUInt32 throw.
                            pty.Baut = Convert.ToUInt32(comBaute.Text);
                        }
                        else if (btnUSB.IsSelected)
                        {
                            pty.ComType = UComType.USB;
                        }
                        else if (btnTCP.IsSelected || btnUDP.IsSelected)
                        {
                            // The devices are reached over UDP only (DevInterface): TCP is taken as
                            // UDP at the TCP port, and the link is told as UDP.
                            pty.ComType = UComType.UDP;
                            // Index 0 is the none entry and leaves ServerAddr unset; a named card
                            // stores its address as eight hex digits, so 0x0A000001 gives
                            // 0A000001.
                            if (comPrimary.SelectedIndex > 0)
                            {
                                for (int i = 0; i < _dicNetwork.Count; i++)
                                {
                                    if (comPrimary.SelectedItem.ToString() == _dicNetwork[i].Value.Name)
                                    {
                                        pty.ServerAddr = _dicNetwork[i].Key.ToString("X8");
                                        break;
                                    }
                                }
                            }
                            if (comSecond.SelectedIndex > 0)
                            {
                                for (int i = 0; i < _dicNetwork.Count; i++)
                                {
                                    if (comSecond.SelectedItem.ToString() == _dicNetwork[i].Value.Name)
                                    {
                                        pty.ClientAddr = _dicNetwork[i].Key.ToString("X8");
                                        break;
                                    }
                                }
                            }
                            // The port is the stored TCP or UDP port number, picked by which
                            // button is chosen.
                            pty.Port = (btnTCP.IsSelected ? FrmMain.Instance.OptionData.TCP_Port : FrmMain.Instance.OptionData.UDP_Port).ToString();
                        }
                        if (UCom.Serial == true || pty.ComType == UComType.TCP || pty.ComType == UComType.UDP)
                        {
                            this.DialogResult = true;
                            UCom.Property = pty;
                        }
                        else
                        {
                            FrmMessageBox.Show("This computer has no serial port.", this.Title);
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        /// <summary>
        /// Appends the current serial port names to comPort and selects the first; with no ports
        /// the box stays without a selection.
        /// </summary>
        private void AddCom()
        {
            foreach (string item in System.IO.Ports.SerialPort.GetPortNames())
            {
                comPort.Items.Add(item);
            }
            if (comPort.Items.Count > 0)
                comPort.SelectedIndex = 0;
        }

        /// <summary>
        /// Unselects all four kind buttons, then selects btn; the serial grid is collapsed first
        /// and shown again only for the COM tag.
        /// </summary>
        private void SetSelected(SelectableButton btn)
        {
            grdCom.Visibility = Visibility.Collapsed;

            this.btnCOM.IsSelected = false;
            this.btnUSB.IsSelected = false;
            this.btnTCP.IsSelected = false;
            this.btnUDP.IsSelected = false;
            btn.IsSelected = true;
            switch (btn.Tag.ToString())
            {
                case "COM":
                    grdCom.Visibility = Visibility.Visible;
                    break;
                default:
                    break;
            }
        }

        private void FrmWinBase_Loaded(object sender, RoutedEventArgs e)
        {
            this.DataContext = this;
            switch (frm.Tag.ToString())
            {
                case "Connection":
                    {
                        _dicNetwork = new List<KeyValuePair<uint, NetworkInterface>>();
                        // Only cards that are up, of an Ethernet type, and give a nonzero address
                        // are kept.
                        foreach (var network in NetworkInterface.GetAllNetworkInterfaces())
                        {
                            if (network.OperationalStatus != OperationalStatus.Up)
                                continue;
                            if (network.NetworkInterfaceType != NetworkInterfaceType.FastEthernetFx
                                && network.NetworkInterfaceType != NetworkInterfaceType.FastEthernetT
                                && network.NetworkInterfaceType != NetworkInterfaceType.Ethernet)
                                continue;
                            USockAddr smaddr = new USockAddr();
                            smaddr.GetSMAddr(network);
                            if (smaddr.Addr > 0)
                            {
                                _dicNetwork.Add(new KeyValuePair<uint, NetworkInterface>(smaddr.Addr, network));
                            }
                        }
                        comPrimary.Items.Clear();
                        comSecond.Items.Clear();
                        comPrimary.Items.Add(this.FindResource("UC14_NULL"));
                        comSecond.Items.Add(this.FindResource("UC14_NULL"));
                        foreach (var network in _dicNetwork)
                        {
                            comPrimary.Items.Add(network.Value.Name);
                            comSecond.Items.Add(network.Value.Name);
                        }
                        // The stored server and client addresses are parsed and matched against
                        // the cards; with no match SelectedIndex stays -1, which the fallback
                        // below handles.
                        USockAddr addr = new USockAddr();
                        addr.PutAddr(UCom.GetOptionPTY().ServerAddr);
                        for (int i = 1; i <= _dicNetwork.Count; i++)
                        {
                            if (_dicNetwork[i - 1].Key == addr.Addr)
                            {
                                comPrimary.SelectedIndex = i;
                                break;
                            }
                        }
                        addr = new USockAddr();
                        addr.PutAddr(UCom.GetOptionPTY().ClientAddr);
                        for (int i = 1; i <= _dicNetwork.Count; i++)
                        {
                            if (_dicNetwork[i - 1].Key == addr.Addr)
                            {
                                comSecond.SelectedIndex = i;
                                break;
                            }
                        }
                        // Where no link was saved yet, the first card is the primary and the last
                        // the secondary; a saved link with no card (or one no longer there) shows none.
                        if (comPrimary.SelectedIndex < 0 && comPrimary.Items.Count > 0)
                            comPrimary.SelectedIndex = UCom.Property == null ? 1 : 0;
                        if (comSecond.SelectedIndex < 0 && comSecond.Items.Count > 0)
                            comSecond.SelectedIndex = UCom.Property == null ? comSecond.Items.Count - 1 : 0;
                        // Serial ports are listed once here; Refresh lists them again on demand.
                        AddCom();
                        // The saved kind of link is shown chosen.
                        UComType kind = UCom.GetOptionPTY().ComType;
                        SetSelected(kind == UComType.Serial ? btnCOM : kind == UComType.USB ? btnUSB : btnUDP);
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
