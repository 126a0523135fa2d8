using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows;
using System.Xml.Linq;
using System;
using AppControl.Device;
using AppHelper;
using DataBase;
namespace DevOperate
{
    /// <summary>The program-wide device operations: the products it knows and the language it speaks.</summary>
    public static class DevOprMain
    {
        private static readonly Dictionary<string, DevOpr> Oprs = new Dictionary<string, DevOpr>();

        /// <summary>The current device's DevOpr; null when there is no current device.</summary>
        public static DevOpr CurDevOpr
        {
            get { return DevMess.CurDevMess == null ? null : Get(DevMess.CurDevMess); }
        }

        public static DevOpr Get(DevMess dm)
        {
            lock (Oprs)
            {
                if (!Oprs.TryGetValue(dm.Key, out DevOpr opr))
                    Oprs[dm.Key] = opr = new DevOpr(dm);
                return opr;
            }
        }

        /// <summary>The current device's channel parameters, by channel and name; empty without a current device.</summary>
        public static Dictionary<string, Dictionary<string, object>> CurChnParamDefine
        {
            get
            {
                DevOpr opr = CurDevOpr;
                return opr == null ? new Dictionary<string, Dictionary<string, object>>() : opr.ChannelParamsDefineCollections[opr.ID];
            }
        }

        /// <summary>The folder the devices' scene data are in.</summary>
        public static string ScnSearchDir
        {
            get { return PathExt.scnInfoDir; }
        }

        /// <summary>A parameter's value as a preset file keeps it (asText: as the device keeps it, DevOpr.ToText).</summary>
        public static DataChunk ConstructDataChunk(object value, bool asText)
        {
            object v = asText ? DevOpr.ToText(value) : value;
            return new DataChunk { Type = value?.GetType().Name, Data = Convert.ToString(v, CultureInfo.InvariantCulture) };
        }

        /// <summary>Tells the user a message, which ends what was being done.</summary>
        public static void ShowMsgHaveHandled(string message)
        {
            MessageBox.Show(message);
        }

        /// <summary>
        /// Writes a block (data) to the current device under cmd (and tag, when not 0), in the
        /// background; when the device keeps it, done runs on the UI thread, else, when remind, the
        /// user is told (over owner, when it is a window). now: the block is sent at once.
        /// </summary>
        public static void WriteCmdBuffer(string cmd, int tag, string data, bool now, Action done, object owner, bool remind = true)
        {
            DevMess dm = DevMess.CurDevMess;
            if (dm == null)
                return;
            string key = tag == 0 ? cmd : cmd + tag;
            Task.Run(() =>
            {
                bool kept = dm.Write(key, data);
                Application.Current?.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (kept)
                        done?.Invoke();
                    else if (remind)
                    {
                        if (owner is Window w)
                            MessageBox.Show(w, "The device did not take " + cmd + ".");
                        else
                            MessageBox.Show("The device did not take " + cmd + ".");
                    }
                }));
            });
        }

        /// <summary>Reads the channel parameters of the device named name again.</summary>
        public static void ReadChannelParam(string name)
        {
            DevMess dm = GetDataState.FindDevByName(name) ?? DevMess.CurDevMess;
            if (dm != null)
                Get(dm).ReadChannelParams();
        }

        /// <summary>The products the program knows (system/device/devices.xml): model name → product ID.</summary>
        public static Dictionary<string, uint> HardWareInfoDict
        {
            get
            {
                Dictionary<string, uint> products = new Dictionary<string, uint>();
                foreach (XElement e in SqlDataFresh.New("system/device/").Definitions().Elements())
                    if (uint.TryParse((string)e.Attribute("ProID"), out uint id))
                        products[e.Name.LocalName] = id;
                return products;
            }
        }

        /// <summary>
        /// Takes a language into use: its texts, its culture (the "Culture" text, when it has one)
        /// for the texts the program makes itself, and tells the pages (CSysMess.CurLanguageChanged).
        /// </summary>
        public static void ExchangeLanguage(string language)
        {
            LanguageHelper.SetLanguage(language);
            string culture = LanguageHelper.TranslateString(null, "Culture");
            try
            {
                if (culture != "Culture")
                    CultureInfo.DefaultThreadCurrentUICulture = CultureInfo.CurrentUICulture = new CultureInfo(culture);
            }
            catch (CultureNotFoundException)
            {
                // A culture this system does not have leaves the one in use.
            }
            WpfApp.CSysMess.RaiseLanguageChanged();
        }
    }
}
