namespace WpfApp.Homepage
{
    public partial class NewFIRControl
    {
        /// <summary>Sets the channel the block shows the FIR setting of (SetFir under another name).</summary>
        public void SetChannal(string chan)
        {
            SetFir(chan);
        }
    }
}
