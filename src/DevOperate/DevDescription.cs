namespace DevOperate
{
    /// <summary>The current device's description: where its parameters sit.</summary>
    public static class DevDescription
    {
        /// <summary>
        /// The address of a parameter of the current device: its position among the device's
        /// parameters (as in MonitorList); -1 when the device has no such parameter or there is no
        /// current device.
        /// </summary>
        public static int GetAddrID(string name)
        {
            return ParameterMonitorHelper.FindPMIndex(DevMess.CurDevMess, name);
        }
    }
}
