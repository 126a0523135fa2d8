namespace x450v3_0.Ospreyindex
{
    /// <summary>The information items a device answers (FrameCmd.Info).</summary>
    public enum Information : ushort
    {
        /// <summary>The device's identity: "name=…;proid=…;model=…".</summary>
        DEVICE = 1,
        VERSIONBOOT = 2,
        VERSIONDSP0 = 3,
        VERSIONDSP1 = 4,
    }
}
