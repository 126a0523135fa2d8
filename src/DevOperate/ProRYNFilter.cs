namespace DevOperate
{
    /// <summary>A FIR filter block of a device; Data holds its settings (a ProNFFilter).</summary>
    public class ProRYNFilter
    {
        public object Data { get; set; }
    }

    /// <summary>The settings of a channel's FIR filter, read from the device's parameters.</summary>
    public class ProNFFilter
    {
        /// <summary>The channel the filter is on.</summary>
        public string Name { get; set; }

        /// <summary>The device the filter is a block of.</summary>
        public DevMess Mess { get; set; }

        /// <summary>
        /// The filter's sharpen widths, a byte each, packed in four bytes: the device's parameter
        /// "&lt;Name&gt;_SHARPEN_WIDTH" (0 while not read).
        /// </summary>
        public uint SharpenWidth
        {
            get { return System.Convert.ToUInt32(Mess?.Value(DevHelper.ParamKey(Name, "Sharpen Width")) ?? 0u); }
        }
    }
}
