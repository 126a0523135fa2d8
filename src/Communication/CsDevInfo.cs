namespace WpfApp.Communication
{
    /// <summary>A device's information as COperationManager.GetDevInfo gives it: its (model) name.</summary>
    public class CsDevInfo
    {
        public CsText stName = new CsText();
    }

    /// <summary>A text item of a device's information.</summary>
    public class CsText
    {
        public string strValue = "";
    }
}
