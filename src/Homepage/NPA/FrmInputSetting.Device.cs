using System;
using System.Globalization;
using System.Windows;
using DevOperate;
using WpfApp.Communication;
using WpfApp.Control;
using WpfApp.Form.SubForm;

namespace WpfApp.Homepage.NPA
{
    /// <summary>What the input setting page reads of the current device, and its channel keys.</summary>
    public partial class FrmInputSetting
    {
        /// <summary>The current device's information and what its inputs can do (COperationManager, CsDeviceFunction).</summary>
        private void GetCurInfo(out CsDevInfo info, out CsInfo1 info1, out CsDeviceFunction func, out CsExtendFunction exfunc)
        {
            COperationManager.GetInstance().GetDevInfo(Mess, out info);
            info1 = new CsInfo1();
            func = CsDeviceFunction.Of(Mess);
            exfunc = new CsExtendFunction();
        }

        /// <summary>The number of a channel's key ("03", "tbxGain3": 3; AnalysisInputOffset.ChannelIndex).</summary>
        private static int Channel2idx(string channel)
        {
            return AnalysisInputOffset.ChannelIndex(channel);
        }

        /// <summary>
        /// The flag of sensitivity option i in the device's 32-bit mask (dwInputSensMask); the
        /// options past bit 31 get a bit no such mask has, so they are never offered.
        /// </summary>
        private static long getFlag(int i)
        {
            return i < 32 ? 1L << i : 1L << 32;
        }

        /// <summary>A gain as the boxes show it: one decimal, at most width characters.</summary>
        private static string GT(double value, int width)
        {
            string text = value.ToString("F1", CultureInfo.CurrentCulture);
            return text.Length > width ? text.Substring(0, width) : text;
        }

        /// <summary>
        /// Tells set the choice the device holds for the parameter d, when it holds one, as the page
        /// writes it: the input's number and the option's value ("02,0.775V").
        /// </summary>
        private void SetMask(ParamsDefine d, Action<int, string> set)
        {
            string[] held = Convert.ToString(Mess?.ValueOrReadLinked(d.sAddressName), CultureInfo.InvariantCulture).Split(',');
            if (held.Length == 2)
                set(Channel2idx(held[0]), held[1]);
        }

        /// <summary>Tells set the gain the device holds for the parameter d (dB), when it holds one, with the channel's number.</summary>
        private void SetGainMask(ParamsDefine d, Action<int, double> set)
        {
            object held = Mess?.ValueOrReadLinked(d.sAddressName);
            if (held != null)
                set(Channel2idx(d.strChannel), Convert.ToDouble(held, CultureInfo.InvariantCulture));
        }

        /// <summary>Shows on the button of d's channel among buttons whether the device holds the parameter d on.</summary>
        private void SetCheck(ParamsDefine d, params SelectableButton[] buttons)
        {
            buttons[Channel2idx(d.strChannel)].SetState(Mess?.ValueOrReadLinked(d.sAddressName) as bool? == true);
        }

        /// <summary>Gives the box the options of the parameter d (its parts: their values, shown by their names).</summary>
        private void SetItems(MyComboBox com, ParamsDefine d)
        {
            com.Items.Clear();
            d.defines.ForEach(p => CreateComboBoxItem(com, p.Value, p.Name));
        }

        /// <summary>How the current device takes a change of an input's source.</summary>
        private SourceOpl Opl
        {
            get { return AnalysisInputOffset.GetSourceOpl(Mess); }
        }

        /// <summary>The warning that changing an input's source makes the device start again.</summary>
        private Window GetWarnWindow()
        {
            return new FrmMessageBox("Warning", "Changing an input's source makes the device start again.", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        }
    }
}
