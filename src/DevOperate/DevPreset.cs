namespace DevOperate
{
    /// <summary>A device's whole preset, as saved to and loaded from a file.</summary>
    public class DevPreset
    {
    }

    /// <summary>A device's archive: its identity and presets.</summary>
    public class DevArchive
    {
    }

    /// <summary>One channel's settings, as copied between channels or saved to a file.</summary>
    public class ChannelPreset
    {
    }

    /// <summary>The program's own settings saved with a PC file.</summary>
    public class SysPreset
    {
    }

    /// <summary>A device's factory settings.</summary>
    public class DevFactory
    {
    }

    /// <summary>Which function block of a device a read asks for.</summary>
    public enum CFunIndex
    {
    }
}
