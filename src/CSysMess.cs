using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using DevOperate;
using WpfApp.Communication;
using WpfApp.Control;
using WpfApp.Parse;

namespace WpfApp
{
    /// <summary>
    /// The system messenger: what the pages ask about the current device, handed on to
    /// DevMess.CurDevMess and its parameters.
    /// </summary>
    public static class CSysMess
    {
        public delegate void CurLanguageChangedEventHandler();

        /// <summary>How a command is sent.</summary>
        public enum CmdType
        {
            Normal,
            RealTime,
        }

        static CSysMess()
        {
            DevMess.CurDevMessChanged += dm => CurDeviceChanged?.Invoke(dm?.Key, dm?.Row, dm);
        }

        /// <summary>Raised with the new current device's key, row and DevMess.</summary>
        public static event CurDeviceChangedEvent CurDeviceChanged;

        public static event CurLanguageChangedEventHandler CurLanguageChanged;

        /// <summary>Tells the pages that the language changed.</summary>
        public static void RaiseLanguageChanged()
        {
            CurLanguageChanged?.Invoke();
        }

        public static DevMess CurDeviceMess
        {
            get { return DevMess.CurDevMess; }
        }

        public static DevMess CurDev
        {
            get { return DevMess.CurDevMess; }
        }

        public static DataRow CurDeviceRow
        {
            get { return CurDeviceMess?.Row; }
        }

        /// <summary>The current device's model; null when there is none.</summary>
        public static string CurrencyDev
        {
            get { return CurDeviceRow?["model"] as string; }
        }

        /// <summary>The current device's product code.</summary>
        public static string CurrencyBarCode
        {
            get { return CurDeviceRow?["proid"] as string; }
        }

        /// <summary>What the user may do: -1 nothing, 0 everything.</summary>
        public static int UserPermissions
        {
            get { return (int)AppHelper.Login.UserPermission; }
        }

        public static CurrentUser CurrentUser { get; } = new CurrentUser();

        public static DevParse CurrentParse { get; } = new DevParse();

        /// <summary>The current device's parameter definitions.</summary>
        public static IEnumerable<ParamsDefine> CurDevicePars
        {
            get { return CurDeviceMess?.DevParams.Values ?? Enumerable.Empty<ParamsDefine>(); }
        }

        public static Dictionary<string, ParamsDefine> CurrencyPars
        {
            get { return CurDeviceMess?.DevParams ?? new Dictionary<string, ParamsDefine>(); }
        }

        /// <summary>The current device's noise-cancelling channels (its description's AUDIO_NC_CHANNEL table).</summary>
        public static DataTable Data_AUDIO_NC_CHANNEL
        {
            get { return XmlHelper.GetXmlAsDataTable(CurrencyDev, 2, "AUDIO_NC_CHANNEL"); }
        }

        /// <summary>The current device's echo settings.</summary>
        public static EchoDevice Device { get; } = new EchoDevice();

        /// <summary>The program's data tables.</summary>
        public static SatDB CSatDB { get; } = new SatDB();

        public static DevMess GetMess(string guid)
        {
            return DevMess.Find(guid);
        }

        /// <summary>A channel's value: the current device's parameter "key_name", as text.</summary>
        public static string GetValue(string key, string name)
        {
            return CurDeviceMess?.AccessParamValue(name, key)?.ToString();
        }

        public static double GetDelay(string key)
        {
            return Convert.ToDouble(CurDeviceMess?.AccessParamValue("Delay", key) ?? 0.0);
        }

        /// <summary>
        /// A strip's gain: an input's where the input setting page writes it (its INPUT_GAIN, as the
        /// page reads it), held else read while the device answers; another channel's "&lt;channel&gt;_GGain".
        /// </summary>
        public static double GetGGain(string key)
        {
            DevMess dm = CurDeviceMess;
            if (dm != null && dm.DevParams.TryGetValue(key + "_INPUT_GAIN", out ParamsDefine gain))
                return Convert.ToDouble(dm.ValueOrReadLinked(CsDeviceFunction.ForPage(dm, gain).sAddressName) ?? 0.0);
            return Convert.ToDouble(dm?.AccessParamValue("GGain", key) ?? 0.0);
        }

        /// <summary>Reads the current device's parameters again.</summary>
        public static void LoadMess()
        {
            CurDeviceMess?.ReadDev(CurDeviceRow);
        }

        /// <summary>Writes a device's pending command parameters now.</summary>
        public static void WriteRealTime(DevMess dm)
        {
            foreach (KeyValuePair<string, object> p in dm.CommandParam.ToList())
                dm.Write(p.Key, p.Value);
        }

        public static bool IsEnglish()
        {
            return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "en";
        }

        /// <summary>The current device (CurDeviceMess).</summary>
        public static DevMess GetMess()
        {
            return CurDeviceMess;
        }

        /// <summary>The current device's row (CurDeviceRow).</summary>
        public static DataRow GetRow()
        {
            return CurDeviceRow;
        }

        /// <summary>Every device the program knows (DevMess.DevMessList), as DevModels.</summary>
        public static List<DevModel> DDevicesInfo
        {
            get
            {
                lock (DevMess.DevMessList)
                    return DevMess.DevMessList.Values.Select(dm => new DevModel(dm)).ToList();
            }
        }

        /// <summary>A handler of CurDeviceChanged, as a type of its own (the device's key, row and DevMess).</summary>
        public delegate void CurDeviceChangedEventHandler(string guid, DataRow dr, DevMess dm);
    }

    /// <summary>The logged-in user.</summary>
    public class CurrentUser
    {
        public UserRights Control { get; } = new UserRights();
    }

    /// <summary>What the user's licence of the program covers.</summary>
    public class UserRights
    {
        public bool SupportsAudioNCAutomix2059 { get; set; }
        public bool SupportsAudioNCAutomix3099 { get; set; }
    }

    /// <summary>The program's data tables, made empty when first asked for.</summary>
    public class SatDB : DataSet
    {
        public DataTable GetTable(string name)
        {
            return Tables.Contains(name) ? Tables[name] : Tables.Add(name);
        }
    }

    /// <summary>The current device's echo effect.</summary>
    public class EchoDevice
    {
        public EchoSettings Echo { get; } = new EchoSettings();
    }

    public class EchoSettings
    {
        public EchoClip Clip { get; } = new EchoClip();
    }

    /// <summary>The echo values the current device holds, read from it when not held (0 when it has none).</summary>
    public class EchoClip
    {
        private static double Get(string key)
        {
            return Convert.ToDouble(DevMess.CurDevMess?.ValueOrReadLinked(key) ?? 0.0);
        }

        public double volume { get { return Get("ECHO_VOLUME"); } }
        public double dry { get { return Get("ECHO_DRY"); } }
        public double high_Pass { get { return Get("ECHO_HIGH_PASS"); } }
        public double low_Pass { get { return Get("ECHO_LOW_PASS"); } }
        public double pre_Delay { get { return Get("ECHO_PRE_DELAY"); } }
        public double delay_Time { get { return Get("ECHO_DELAY_TIME"); } }
        public double repeat { get { return Get("ECHO_REPEAT"); } }
    }
}
