namespace AppControl.Common
{
    /// <summary>The gain table (CSysMess.CSatDB) and its columns: a row per channel.</summary>
    public static class CGainMess
    {
        public const string GainTable = "Gain", chanType = "chanType", chan = "chan", value = "value", isHigle = "isHigle",
            isCompress = "isCompress", isLimit = "isLimit", isDelaystate = "isDelaystate", isNoisestate = "isNoisestate",
            isAFCEnable = "isAFCEnable", isPhase = "isPhase", isOutPhase = "isOutPhase", isEQstate = "isEQstate";
    }
}
