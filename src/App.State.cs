namespace WpfApp
{
    public partial class App
    {
        /// <summary>
        /// Whether the program is past its first pass over the devices; until then (false) the
        /// input pages clear their AFC monitor values (ALInputControl.ResetSmallAFC).
        /// </summary>
        public bool NextTime { get; set; }
    }
}
