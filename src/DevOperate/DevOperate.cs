using System.Collections.Generic;
using System.Linq;

namespace DevOperate
{
    /// <summary>
    /// A device's link as the link page operates it: a DevInterface that also hands on the
    /// device's parameter definitions (DM) and writes by code (SetParam), all to its DevMess.
    /// </summary>
    public class DevOperate : DevInterface
    {
        /// <summary>The channels GetMuteState reports.</summary>
        public const int MuteChannels = 16;

        /// <summary>The device's parameter definitions (its DevMess.DevParams), as a list.</summary>
        public DevParamList DM
        {
            get { return new DevParamList(Device); }
        }

        /// <summary>Writes a parameter by code (DevInterface.Write); false when the device lacks it or does not answer.</summary>
        public bool SetParam(ushort code, object value)
        {
            return Write(code, value);
        }

        /// <summary>The input mute of each of the device's first 16 channels (A输入_静音[channel]).</summary>
        public bool[] GetMuteState()
        {
            bool[] mutes = new bool[MuteChannels];
            for (int i = 0; i < MuteChannels; i++)
                mutes[i] = (bool)Read((ushort)DevParamDefine.A输入_静音, i);
            return mutes;
        }
    }

    /// <summary>A device's parameter definitions as a list: a view of its DevMess.DevParams.</summary>
    public class DevParamList
    {
        public DevParamList(DevMess dm)
        {
            Params = dm == null ? new List<ParamsDefine>() : dm.DevParams.Values.ToList();
        }

        public List<ParamsDefine> Params { get; }
    }
}
