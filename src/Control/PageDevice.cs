using System.Data;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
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
            for (DependencyObject d = element; d != null; d = d is Visual || d is Visual3D ? VisualTreeHelper.GetParent(d) ?? LogicalTreeHelper.GetParent(d) : LogicalTreeHelper.GetParent(d))
            {
                if (d is FrmBase form)
                    return new PageDevice(form.CurMess, form.CurRow);
            }
            DevMess dm = DevMess.CurDevMess;
            return new PageDevice(dm, dm?.Row);
        }
    }
}
