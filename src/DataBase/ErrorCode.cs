namespace DataBase
{
    /// <summary>A device row's state (its "_ECODE" column).</summary>
    public enum ErrorCode
    {
        Normal,
        /// <summary>Being refreshed.</summary>
        Initi,
        TimeOut,
        SocketFailue,
        ParamError,
        DeviceIsLost,
    }

    /// <summary>The groups of frames the program sends to devices.</summary>
    public enum ControlingGroup
    {
        START_STOP,
        PANAL,
        GET_FIR,
    }
}
