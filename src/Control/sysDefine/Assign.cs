using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using AppHelper;
using DevOperate;

namespace WpfApp.Control.sysDefine
{
    /// <summary>
    /// Sets, in the background, the delay bypass of channels of the current device (DevCommand.SetDelayBypass): one
    /// channel, every channel (byte.MaxValue), or the channels of link tables. With chanLink, a
    /// linked channel's link group (ListLinked) gets the same value.
    /// </summary>
    public static class Assign
    {
        /// <summary>The input and the output side.</summary>
        public const string CH_IN_LINK = AppConst.Input, CH_OUT_LINK = AppConst.Out;

        /// <summary>The channels "every channel" stands for on each side (the delay page's).</summary>
        public const int ChannelCount = 16;

        /// <summary>Sets input ch's delay bypass (ch byte.MaxValue: every input).</summary>
        public static void SetInSignalDelay_Bypass(byte ch, byte val, bool chanLink = true)
        {
            Task.Run(() => Set(CH_IN_LINK, ch, 1, 1, val, chanLink));
        }

        /// <summary>Sets output ch1's (sub-channel ch2.ch3) delay bypass (ch1 byte.MaxValue: every output).</summary>
        public static void SetOutSignalDelay_Bypass(byte ch1, byte ch2, byte ch3, byte val, bool chanLink = true)
        {
            Task.Run(() => Set(CH_OUT_LINK, ch1, ch2, ch3, val, chanLink));
        }

        /// <summary>Sets the delay bypass of the channels of inRows (ChannelType, Channel) and of the inputs outRows are linked from (InputChannelType, InputChn).</summary>
        public static void SetOut_InSignalDelay_Bypass(DataTable inRows, DataTable outRows, byte val)
        {
            List<DataRow> ins = inRows.Rows.Cast<DataRow>().ToList(), outs = outRows.Rows.Cast<DataRow>().ToList();
            Task.Run(() =>
            {
                foreach (DataRow r in ins)
                    Set((string)r[AppConst.ChannelType], Convert.ToInt32(r[AppConst.Channel]), 1, 1, val, false);
                foreach (DataRow r in outs)
                    Set((string)r[AppConst.InputChannelType], Convert.ToInt32(r[AppConst.InputChn]), 1, 1, val, false);
            });
        }

        private static void Set(string type, int ch, int sub1, int sub2, byte val, bool chanLink)
        {
            if (ch == byte.MaxValue)
            {
                for (int i = 0; i < ChannelCount; i++)
                    DevCommand.SetDelayBypass(DevCommand.ChannelKey(type, i, sub1, sub2), val);
                return;
            }
            DevCommand.SetDelayBypass(DevCommand.ChannelKey(type, ch, sub1, sub2), val);
            if (!chanLink)
                return;
            DataTable list = type == CH_IN_LINK ? ListLinked.inLinkedList : ListLinked.outLinkedList;
            foreach (DataRow r in ListLinked.Distinct(ch, list).Where(r => (int)r[AppConst.Channel] != ch || (string)r[AppConst.ChannelType] != type))
                DevCommand.SetDelayBypass(DevCommand.ChannelKey((string)r[AppConst.ChannelType], (int)r[AppConst.Channel]), val);
        }
    }
}
