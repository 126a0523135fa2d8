namespace DevOperate
{
    /// <summary>
    /// The codes of the parameters the link page reads and writes by code (DevInterface.Read and
    /// Write). The high byte gives a code's kind: 0x01 mutes and 0x03 switches (bool), 0x02 gains
    /// in dB (double), 0x04 the device's state (int: one of the 设备状态_ codes).
    /// </summary>
    public enum DevParamDefine : ushort
    {
        A输入_静音 = 0x0101,
        Bibridge_输入静音 = 0x0102,
        Linker_输入静音 = 0x0103,
        Digital_输入静音 = 0x0104,

        A输出_增益 = 0x0201,
        Bibridge_输出增益 = 0x0202,
        Linker_输出增益 = 0x0203,
        Digital_输出增益 = 0x0204,

        A输出_切换 = 0x0301,
        Bibridge_输入切换 = 0x0302,
        Linker_输入切换 = 0x0303,
        本机_切换 = 0x0304,
        混音_切换 = 0x0305,
        混音_切换R = 0x0306,

        设备状态 = 0x0400,
        设备状态_空闲 = 0x0401,
        设备状态_执行切换 = 0x0402,
        设备状态_执行静音 = 0x0403,
    }

    /// <summary>What an amplifier's output impedance check found on one output (A+, A-, B+, B-).</summary>
    public enum ProAMPImpedance
    {
        Normal,
        TwoBadOutA,
        TwoBadOutB,
        TwoShortOutA,
        TwoShortOutB,
    }
}
