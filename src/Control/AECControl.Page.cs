namespace WpfApp.Control
{
    public partial class AECControl
    {
        /// <summary>The device and row of the page this control sits on.</summary>
        private PageDevice ParentTab
        {
            get { return PageDevice.Of(this); }
        }
    }
}
