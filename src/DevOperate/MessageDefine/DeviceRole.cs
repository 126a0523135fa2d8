using System;

namespace DevOperate.MessageDefine
{
    /// <summary>What a device is, which picks the parameter codes of its mute, gain and switch.</summary>
    [Flags]
    public enum DeviceRole
    {
        None = 0,
        /// <summary>An amplifier: the A输入_/A输出_ codes.</summary>
        AMPCracow = 1,
        Bibridge = 2,
        Linker = 4,
        Digital = 8,
    }

    /// <summary>How long a device takes to answer at a new address after its address changes, in ms.</summary>
    public enum TimingEnum
    {
        Fast = 1000,
        Normal = 3000,
        Slow = 10000,
    }
}
