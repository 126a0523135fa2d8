namespace WpfApp.Control
{
    /// <summary>An item of a combo box that stands for the value (Val) the device is sent when it is chosen.</summary>
    public class ComBoxShow
    {
        public object Val { get; set; }

        public override string ToString()
        {
            return Val?.ToString() ?? "";
        }
    }
}
