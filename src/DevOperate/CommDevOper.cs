namespace DevOperate
{
    /// <summary>The current device's settings as the pages refresh them after a send: its outputs' limiter settings.</summary>
    public static class CommDevOper
    {
        public static OutputALs OutputAL { get; } = new OutputALs();
    }

    /// <summary>The current device's outputs' limiter settings, by channel.</summary>
    public class OutputALs
    {
        public OutputAL this[string channel]
        {
            get { return new OutputAL(DevMess.CurDevMess, channel); }
        }
    }

    /// <summary>
    /// An output's compressor and limiter settings: the values the device (DevMess) holds under
    /// "&lt;channel&gt;_&lt;name&gt;", as text; setting one changes the held value only (the page has
    /// written it to the device).
    /// </summary>
    public class OutputAL
    {
        private readonly DevMess _dm;
        private readonly string _channel;

        public OutputAL(DevMess dm, string channel)
        {
            _dm = dm;
            _channel = channel;
        }

        private string Get(string name)
        {
            return _dm?.AccessParamValue(name, _channel)?.ToString();
        }

        private void Set(string name, string value)
        {
            if (_dm == null)
                return;
            lock (_dm.Params)
                _dm.Params[_channel + "_" + name] = value;
        }

        public string OutCompBypass
        {
            get { return Get(ParamsDefine.OutCompBypass); }
            set { Set(ParamsDefine.OutCompBypass, value); }
        }

        public string OutLimitRelease
        {
            get { return Get(ParamsDefine.OutLimitRelease); }
            set { Set(ParamsDefine.OutLimitRelease, value); }
        }

        public string OutLimitBypass
        {
            get { return Get(ParamsDefine.OutLimitBypass); }
            set { Set(ParamsDefine.OutLimitBypass, value); }
        }
    }
}
