namespace DevOperate
{
    /// <summary>Rules read off parameter definitions.</summary>
    public static class ParamsOp
    {
        /// <summary>
        /// Whether a button parameter is on at 0: its option value (iValue) is 0, so switching it
        /// on writes 0 and off writes 1.
        /// </summary>
        public static bool IsReverse(ParamsDefine p)
        {
            return p != null && p.iValue == 0;
        }
    }
}
