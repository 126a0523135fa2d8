using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace DevOperate
{
    /// <summary>What kind of control a parameter is set with.</summary>
    public enum Param_Type
    {
        rt_Button,
        rt_List,
        rt_Slider,
    }

    /// <summary>
    /// The definition of one device parameter (or one option of it): its key on the device
    /// (sAddressName), its name and kind, and the value it is set to.
    /// </summary>
    public class ParamsDefine
    {
        public string sAddressName { get; set; }
        public string Name { get; set; }
        public Param_Type mn类型 { get; set; }
        /// <summary>The value this option stands for.</summary>
        public uint iValue { get; set; }
        /// <summary>The message that carries the parameter.</summary>
        public ushort MsgID { get; set; }
        /// <summary>What the parameter is tied to (a NuControl for a monitored one).</summary>
        public object oRelationObj { get; set; }
        /// <summary>The value SetPara gave it, written by DevMess.ControlParam.</summary>
        public object Value { get; set; }
        /// <summary>The command SetPara gave it, and the channels it applies to.</summary>
        public string Cmd { get; private set; }
        public string InChannel { get; private set; }
        public string OutChannel { get; private set; }
        /// <summary>The definition's row in the device's parameter table.</summary>
        public DataRow Row { get; set; }

        // Where the parameter sits in the device's function tree.
        public int Branch { get; set; }
        public int DevID { get; set; }
        public int Command { get; set; }
        public int Function { get; set; }
        /// <summary>The definitions of the same tree.</summary>
        public List<ParamsDefine> LS { get; set; } = new List<ParamsDefine>();
        /// <summary>The values the parameter can be set to, by their number.</summary>
        public Dictionary<long, ParamSet> Set { get; set; }
        public ParamInfo s_Info { get; set; } = new ParamInfo();

        /// <summary>Gives the parameter a command, its channels and a value.</summary>
        public void SetPara(string cmd, string inChannel, string outChannel, object value)
        {
            Cmd = cmd;
            InChannel = inChannel;
            OutChannel = outChannel;
            Value = value;
        }

        /// <summary>Writes the value this option stands for to the device.</summary>
        public bool Execute(DevMess dm)
        {
            return dm.Write(sAddressName, iValue);
        }

        #region A channel's delay, as the delay commands report it (DevCommand)
        /// <summary>The delay in ms, cm and ft, as texts.</summary>
        public string Ms { get; set; }
        public string Cm { get; set; }
        public string Ft { get; set; }
        /// <summary>The delay's bypass.</summary>
        public byte Bypass { get; set; }
        #endregion

        // How the link page finds a device's parameters in its table: by their code (as
        // DevInterface.Read/Write take it), what they act on (INPUT_A_MUTE, OUTPUT_A_GAIN …),
        // whether they may be set ("0": not) and the kind of value they take ("O" bool,
        // "I" int, "F" float, "D" double, "S" text).
        public ushort code { get; set; }
        public string attribute { get; set; } = "";
        public string ctrllevel { get; set; } = "0";
        public string paramtype { get; set; } = "";

        #region For the module pages (limiter, noise gate, AFC, extender)

        /// <summary>The names of an output's compressor and limiter parameters (after "&lt;channel&gt;_").</summary>
        public const string OutCompBypass = "OutCompBypass", OutLimitBypass = "OutLimitBypass", OutLimitRelease = "OutLimitRelease";

        /// <summary>The parts of the definition (for a module: its items), as the device's description gives them.</summary>
        public List<Define> defines { get; set; } = new List<Define>();

        #endregion

        #region What the regulator and channel dialogs read and set of a parameter

        /// <summary>The channel (or regulator title) the parameter belongs to.</summary>
        public string Channel { get; set; }
        /// <summary>For a port setting: the port, the address on it (by place) and the protocol used.</summary>
        public int Port { get; set; }
        public int Address { get; set; }
        public int Protocol { get; set; }
        /// <summary>The kind of parameter (8: a choice of a channel's source).</summary>
        public int ParamType { get; set; }
        /// <summary>The parameter's name, as the dialogs look it up.</summary>
        public string ParamName { get; set; }
        /// <summary>The channel key the parameter is written under.</summary>
        public string Tag { get; set; }
        /// <summary>A note: what the parameter stands for.</summary>
        public string Remaind { get; set; }
        /// <summary>The sources a source choice can take, by name.</summary>
        public Dictionary<string, uint> m_Src { get; set; } = new Dictionary<string, uint>();
        /// <summary>The ranges of the parameter's sliders.</summary>
        public List<SubSliderBar> SubSliderBarList { get; set; } = new List<SubSliderBar>();
        /// <summary>What the parameter is shown with: its name and its unit.</summary>
        public List<string> BindInfo { get; set; } = new List<string>();
        /// <summary>The parameter's other properties, by name.</summary>
        public Dictionary<string, string> Properties { get; } = new Dictionary<string, string>();
        /// <summary>The values its next command carries, by slot or name (Commd), as sent by WpfApp.Commonality.TcpOperate.</summary>
        public Dictionary<string, object> DevValues { get; } = new Dictionary<string, object>();

        /// <summary>A property's text; empty when it has none.</summary>
        public string GetProperty(string name)
        {
            return Properties.TryGetValue(name, out string text) ? text : "";
        }

        /// <summary>The value in a slot of the next command; 0 when there is none.</summary>
        public int GetDevValue(int slot)
        {
            return DevValues.TryGetValue(slot.ToString(), out object v) ? Convert.ToInt32(v) : 0;
        }

        /// <summary>Puts a value in a slot of the next command.</summary>
        public void Commd(int slot, int value)
        {
            DevValues[slot.ToString()] = value;
        }

        /// <summary>Puts a value under a name in the next command.</summary>
        public void Commd(string key, uint value)
        {
            DevValues[key] = value;
        }

        #endregion

        #region As the input setting page names them

        /// <summary>The name of a definition that stands for nothing.</summary>
        public const string None = "None";

        /// <summary>The parameter's name (Name).</summary>
        public string strName
        {
            get { return Name; }
        }

        /// <summary>The channel the parameter belongs to (Channel).</summary>
        public string strChannel
        {
            get { return Channel; }
        }

        #endregion
    }

    /// <summary>One value a parameter can be set to.</summary>
    public class ParamSet
    {
        public bool CanWrite { get; set; }
        /// <summary>The message that sets it; null when it cannot be sent.</summary>
        public byte[] SendStrMIDI { get; set; }
        public decimal Step { get; set; }
        public string NameEN { get; set; }
        public string NameCN { get; set; }
    }

    /// <summary>A parameter's descriptions.</summary>
    public class ParamInfo
    {
        public List<string> s_Info { get; set; } = new List<string>();
        public List<string> s_InfoEN { get; set; } = new List<string>();
        public List<string> s_InfoCN { get; set; } = new List<string>();
    }

    /// <summary>A monitored parameter's tie to the control that shows it.</summary>
    public class NuControl
    {
        /// <summary>The key of the parameter the control sets.</summary>
        public string cpAddressName { get; set; }
        /// <summary>The number the device watches the value under.</summary>
        public int WatchID { get; set; }
        /// <summary>The smallest value; 32767 marks a 16-bit parameter.</summary>
        public int iMIN { get; set; }
    }

    public static class ParamsDefineExtend
    {
        /// <summary>The row of the first definition that match accepts; null when none does.</summary>
        public static DataRow F(this IEnumerable<ParamsDefine> list, Func<ParamsDefine, bool> match)
        {
            return list.FirstOrDefault(match)?.Row;
        }

        /// <summary>The parameter definitions of the device whose row this is (its DevParams); empty when no device has the row.</summary>
        public static List<ParamsDefine> GetParamsDefines(this DataRow row)
        {
            DevMess dm = DevMess.OfRow(row);
            return dm == null ? new List<ParamsDefine>() : dm.DevParams.Values.ToList();
        }
    }
}
