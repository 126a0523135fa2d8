namespace WpfApp.Control
{
    /// <summary>One input of an automix (AutoMixChannel.AMInModeList): the device it is on, and whether it is left out of the mix.</summary>
    public class AMInMode
    {
        public string DeviceName { get; set; }
        public bool IsSelected { get; set; }
    }
}
