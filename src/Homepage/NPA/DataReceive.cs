namespace WpfApp.Homepage.NPA
{
    /// <summary>Tells how a read of one of the amplifier's parameters ended: the page's box key and a Ret.</summary>
    public delegate void ReadParamEventHandler(string key, uint err);

    /// <summary>
    /// The amplifier's parameters as they come in from the current device (cAMP.ParamChanged), and
    /// the reads that fail (cAMP.GetOneParams), by what they are, under the page's box key of
    /// their channel ("Chan21"): readings xCHANqy (q 1 power, 2 current, 3 voltage, 4 impedance)
    /// and limits xCHAN6y (power), xCHAN11y (voltage) and xCHAN16y (current).
    /// </summary>
    public static class DataReceive
    {
        public static event ReadParamEventHandler ReadPowerLimitEvents;
        public static event ReadParamEventHandler ReadVoltageLimitEvents;
        public static event ReadParamEventHandler ReadCurrentLimitEvents;
        public static event ReadParamEventHandler ReadPowerEvents;
        public static event ReadParamEventHandler ReadVoltageEvents;
        public static event ReadParamEventHandler ReadCurrentEvents;
        public static event ReadParamEventHandler ReadImpedanceEvents;

        static DataReceive()
        {
            cAMP.WholeInstance.ParamChanged += key => Report(key, Ret.Success);
        }

        /// <summary>Reports how the read of the parameter key ended to the handlers of its kind; other keys are not reported.</summary>
        internal static void Report(string key, Ret ret)
        {
            if (key == null || !(key.StartsWith("LCHAN") || key.StartsWith("RCHAN")) || key.Length < 7)
                return;
            string kind = key.Substring(5, key.Length - 6);
            char channel = key[key.Length - 1];
            if (channel < '0' || channel > '3')
                return;
            ReadParamEventHandler handlers;
            int q;
            switch (kind)
            {
                case "1": handlers = ReadPowerEvents; q = AmpKeys.Power; break;
                case "2": handlers = ReadCurrentEvents; q = AmpKeys.Current; break;
                case "3": handlers = ReadVoltageEvents; q = AmpKeys.Voltage; break;
                case "4": handlers = ReadImpedanceEvents; q = AmpKeys.Impedance; break;
                case "6": handlers = ReadPowerLimitEvents; q = AmpKeys.Power; break;
                case "11": handlers = ReadVoltageLimitEvents; q = AmpKeys.Voltage; break;
                case "16": handlers = ReadCurrentLimitEvents; q = AmpKeys.Current; break;
                default: return;
            }
            handlers?.Invoke(AmpKeys.BoxKey(key.Substring(0, 5) + q + channel, q), (uint)ret);
        }
    }
}
