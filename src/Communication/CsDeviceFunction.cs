using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DevOperate;

namespace WpfApp.Communication
{
    /// <summary>
    /// What a device's inputs can do, as the input setting page shows them: the number of inputs
    /// (the device's DM rows of Type "In"), the inner gain's range, whether the inputs' sensitivity
    /// can be chosen and among which options (a bit each, INPUTVOLTAGE), and the device's
    /// parameter definitions (DevParams) of the inputs' mutes and phases, all-mutes, gains and
    /// sensitivities or sources, by their names, as the page reads them (ForPage).
    /// </summary>
    public class CsDeviceFunction
    {
        /// <summary>The device's parameters of the inner gain's range, of whether the sensitivity can be chosen (1) and of its options.</summary>
        public const string InnerGainMaxKey = "INNER_GAIN_MAX", InnerGainMinKey = "INNER_GAIN_MIN", IsVoltageKey = "INPUT_IS_VOLTAGE", InputSensMaskKey = "INPUT_SENS_MASK";

        /// <summary>The inner gain's range when the device gives none, dB.</summary>
        public const double DefaultGainMax = 12, DefaultGainMin = -60;

        public int bMICNum;
        public double dbInnerGainMax = DefaultGainMax;
        public double dbInnerGainMin = DefaultGainMin;
        public int bIsVoltage;
        public uint dwInputSensMask;
        public List<ParamsDefine> MuteBtns = new List<ParamsDefine>();
        public List<ParamsDefine> ALLMUTEs = new List<ParamsDefine>();
        public List<ParamsDefine> SetOutGain = new List<ParamsDefine>();
        public List<ParamsDefine> INSENS = new List<ParamsDefine>();

        /// <summary>What the device can do, from the values the program holds of it; nothing for no device.</summary>
        public static CsDeviceFunction Of(DevMess dm)
        {
            CsDeviceFunction func = new CsDeviceFunction();
            if (dm == null)
                return func;
            func.bMICNum = dm.InputNum;
            func.dbInnerGainMax = Convert.ToDouble(dm.Value(InnerGainMaxKey) ?? DefaultGainMax);
            func.dbInnerGainMin = Convert.ToDouble(dm.Value(InnerGainMinKey) ?? DefaultGainMin);
            func.bIsVoltage = Convert.ToInt32(dm.Value(IsVoltageKey) ?? 0);
            func.dwInputSensMask = Convert.ToUInt32(dm.Value(InputSensMaskKey) ?? 0u);
            List<ParamsDefine> defs = dm.DevParams.Values.Select(d => ForPage(dm, d)).ToList();
            func.MuteBtns = defs.FindAll(d => new[] { "INMUTE", "INX_MUTE", "INPHASE", "INX_PHASE" }.Contains(d.strName));
            func.ALLMUTEs = defs.FindAll(d => d.strName == "ALLINMUTE");
            func.SetOutGain = defs.FindAll(d => d.strName == "INPUT_GAIN");
            func.INSENS = defs.FindAll(d => new[] { "INSENS", "INX_SENS", "INUSE", "INX_USE" }.Contains(d.strName));
            return func;
        }

        /// <summary>
        /// A definition of the input block (named as an AnalysisInputOffset.ParamName) as the page
        /// reads it: of the input d.Channel names ("IN1"), under the page's number of that input
        /// (its DM Index: "00"), keyed where the page writes the parameter (AnalysisInputOffset.Key);
        /// any other definition as it is.
        /// </summary>
        internal static ParamsDefine ForPage(DevMess dm, ParamsDefine d)
        {
            if (!Enum.TryParse(d.strName, out AnalysisInputOffset.ParamName name))
                return d;
            DataRow input = dm.DM.Table.Rows.Cast<DataRow>().FirstOrDefault(r => (string)r["Type"] == "In" && (string)r["Name"] == d.Channel);
            string channel = input == null ? null : ((int)input["Index"]).ToString("00");
            return new ParamsDefine { Name = d.Name, Channel = channel, Row = d.Row, defines = d.defines, sAddressName = AnalysisInputOffset.Key(dm, name, channel) };
        }
    }

    /// <summary>A device's first information block beside CsDevInfo (its versions); the input setting page asks for it and uses none of it.</summary>
    public class CsInfo1
    {
    }

    /// <summary>A device's extended functions; the input setting page asks for them and uses none.</summary>
    public class CsExtendFunction
    {
    }
}
