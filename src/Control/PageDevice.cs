using System.Data;
using System.Windows;
using DevOperate;
using WpfApp.Form;

namespace WpfApp.Control
{
    /// <summary>
    /// The device (CSysMess) and its row (CurRow) of the page a control sits on: those of the
    /// nearest form (FrmBase) around it, else the current device's.
    /// </summary>
    public class PageDevice
    {
        public PageDevice(DevMess dm, DataRow row)
        {
            CSysMess = dm;
            CurRow = row;
        }

        public DevMess CSysMess { get; }

        public DataRow CurRow { get; }

        /// <summary>The page device of the element.</summary>
        public static PageDevice Of(DependencyObject element)
        {
            FrmBase form = element.FindParent<FrmBase>();
            if (form != null)
                return new PageDevice(form.CurMess, form.CurRow);
            DevMess dm = DevMess.CurDevMess;
            return new PageDevice(dm, dm?.Row);
        }
    }
}
