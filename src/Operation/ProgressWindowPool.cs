using System.Collections.Generic;
using WpfApp.Form.SubForm;

namespace WpfApp.Operation.MessageBox
{
    /// <summary>The progress windows the device operations report to, each under itself.</summary>
    public static class ProgressWindowPool
    {
        public static Dictionary<FrmProgress, FrmProgress> ProgressPool { get; } = new Dictionary<FrmProgress, FrmProgress>();
    }
}
