using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace DevOperate
{
    /// <summary>
    /// A device's monitored values by their address (the position among its parameters, as in
    /// MonitorList), and series of parameter commands sent to it.
    /// </summary>
    public static class CmdHelper
    {
        /// <summary>The value the device holds under key, and its address; null (address 0) when the device has no such parameter.</summary>
        public static object GetPMValue(DevMess dm, string key, out ushort address)
        {
            int index = ParameterMonitorHelper.FindPMIndex(dm, key);
            address = index < 0 ? (ushort)0 : (ushort)index;
            return index < 0 ? null : dm.Value(key);
        }

        /// <summary>
        /// The address of key, and in value what the device reports for it now (read from it; the
        /// value last known when it does not answer); null (value 0) when it has no such parameter.
        /// </summary>
        public static int? GetPMIndex(DevMess dm, string key, out int value)
        {
            value = 0;
            int index = ParameterMonitorHelper.FindPMIndex(dm, key);
            if (index < 0)
                return null;
            value = (int)ParameterMonitorHelper.ToNumber(dm.Read(key) ?? dm.Value(key));
            return index;
        }

        /// <summary>
        /// The key an address text names: a key of the device as it is, or a number (decimal, or hex
        /// after 0x) as the key at that address; addr is the address (0 when none). An unknown text
        /// comes back as it is.
        /// </summary>
        public static string GetAddrName(DevMess dm, string text, out uint addr)
        {
            addr = 0;
            text = text?.Trim();
            if (dm == null || string.IsNullOrEmpty(text))
                return text;
            int index = dm.MonitorList.IndexOf(text);
            if (index >= 0)
            {
                addr = (uint)index;
                return text;
            }
            bool hex = text.StartsWith("0x") || text.StartsWith("0X");
            if (uint.TryParse(hex ? text.Substring(2) : text, hex ? NumberStyles.HexNumber : NumberStyles.None, CultureInfo.InvariantCulture, out uint a)
                && a < dm.DevParams.Count)
            {
                addr = a;
                return dm.DevParams.Keys.ElementAt((int)a);
            }
            return text;
        }

        /// <summary>
        /// Sends the commands to the device one after another, interval ms apart, waiting at most
        /// timeout ms for each to be kept; a command's key is found among pars (as UsbCmd finds it).
        /// With stopOnFail the series ends at the first command the device does not keep.
        /// </summary>
        public static void SendParamCommandContinue(DevMess dm, List<WriteCmd> cmds, List<ParamsDefine> pars, int interval, int timeout, bool stopOnFail)
        {
            if (dm == null || cmds == null)
                return;
            IEnumerable<ParamsDefine> defs = pars ?? (IEnumerable<ParamsDefine>)dm.DevParams.Values;
            for (int i = 0; i < cmds.Count; i++)
            {
                if (i > 0)
                    Thread.Sleep(interval);
                UsbCmd cmd = UsbCmd.GetParamSetCommand(cmds[i].msgID, (uint)cmds[i].WatchID, cmds[i].val);
                Task<bool> send = Task.Run(() => cmd.Send(dm, defs));
                bool kept = send.Wait(timeout) && send.Result;
                if (!kept && stopOnFail)
                    return;
            }
        }

        /// <summary>
        /// Has the device's values read again (DevMess.ReadDev), so that those a command on several
        /// of them at once (a mask) changed show as the device holds them.
        /// </summary>
        public static void ResetSpecialValue(DevMess dm)
        {
            dm?.ReadDev(dm.Row);
        }

        /// <summary>
        /// The key a (message, watch number) command sets on the device: the parameter a NuControl
        /// with that WatchID is tied to, when that parameter has the message; else the first of defs
        /// with the message; null when there is none.
        /// </summary>
        internal static string KeyOf(DevMess dm, IEnumerable<ParamsDefine> defs, ushort msgID, int watchID)
        {
            foreach (ParamsDefine d in dm.DevParams.Values.ToList())
            {
                if (d.oRelationObj is NuControl n && n.WatchID == watchID && n.cpAddressName != null
                    && dm.DevParams.TryGetValue(n.cpAddressName, out ParamsDefine p) && p.MsgID == msgID)
                    return n.cpAddressName;
            }
            return defs.FirstOrDefault(d => d.MsgID == msgID)?.sAddressName;
        }
    }
}
