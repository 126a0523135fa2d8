namespace WpfApp.Control
{
    public partial class AFCControl
    {
        /// <summary>The device and row of the page this control sits on.</summary>
        private PageDevice ParentTab
        {
            get { return PageDevice.Of(this); }
        }
    }
}
