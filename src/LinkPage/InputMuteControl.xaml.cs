/*
 * Shows up to sixteen input-mute buttons, btnA to btnP, keyed by their Tag text. SetChannal loads
 * each channel's mute state from the device, and a click writes that button's state to the
 * matching channel of the device's A input mute.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Data;
using DevOperate;
using WpfApp.Control;

namespace WpfApp.LinkPage
{
    /// <summary>
    /// InputMuteControl.xaml 的交互逻辑
    /// </summary>
    public partial class InputMuteControl : UserControl
    {
        public InputMuteControl()
        {
            InitializeComponent();

            InMuteMap = new Dictionary<string, SelectableButton>();

            foreach (SelectableButton btn in new SelectableButton[] { btnA, btnB, btnC, btnD, btnE, btnF, btnG, btnH,
                btnI, btnJ, btnK, btnL, btnM, btnN, btnO, btnP })
            {
                // A button whose Tag is null, or whose Tag repeats an existing key, throws before
                // Click is hooked. It is then left out of the map and never writes.
                try
                {
                    InMuteMap.Add(btn.Tag.ToString(), btn);
                    btn.Click += btn_Click;
                }
                catch (Exception)
                { }
            }
        }

        /// <summary>
        /// 选择性静音控件
        /// </summary>
        Dictionary<string, SelectableButton> InMuteMap;
        DataRow Row;
        /// <param name="dr"></param>
        public void SetChannal(DataRow dr, DevMess dm)
        {
            Guid guid = new Guid((string)dr["ID"]);
            bool[] isMute = MainWindow.Ins.GetDevice(guid).GetMuteState();
            for (int i = 0; i < 16; i++)
            {
                // Channel i maps to the letter 'A'+i, so i=2 gives "C". GetMuteState must return
                // an entry for every mapped letter, or isMute[i] throws.
                char channelEnum = (char)((int)'A' + i);

                if (true != InMuteMap.ContainsKey(channelEnum + ""))
                {
                    continue;
                }
                InMuteMap[channelEnum + ""].Visibility = Visibility.Visible;

                if (isMute[i])
                {
                    InMuteMap[channelEnum + ""].SetState("1");
                }
                else
                {
                    InMuteMap[channelEnum + ""].SetState("0");
                }
            }
            // Row is stored last, so clicks before the first successful SetChannal write nothing.
            Row = dr;
        }

        private void btn_Click(object sender, RoutedEventArgs e)
        {
            SelectableButton btn = (SelectableButton)sender;
            if (Row != null)
            {
                Guid guid = new Guid((string)Row["ID"]);

                DevInterface di = MainWindow.Ins.GetInterface(guid);

                // The Tag's first character gives the channel index ("D" gives 3), and a
                // one-element array carries the state.
                di.Write((ushort)DevParamDefine.A输入_静音, new[] { btn.IsCheck }, (((string)btn.Tag)[0] - 'A'));

            }
        }
    }
}
