using System.Linq;
using System.Threading.Tasks;
using WpfApp.Commonality;

namespace WpfApp.Form.SubForm
{
    public partial class FrmCameraSetting
    {
        /// <summary>Writes the camera tracking settings chosen to the device this window is titled for, in the background.</summary>
        private void Update()
        {
            CamTrackProRegulator regulator = CodeManage.g_CamTrackProRegulator.FirstOrDefault(r => r.Title == Title);
            if (regulator != null)
                Task.Run(() => regulator.Send());
        }
    }
}
