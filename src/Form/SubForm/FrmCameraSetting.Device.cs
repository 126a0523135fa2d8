using System.Linq;
using System.Threading.Tasks;
using WpfApp.Commonality;

namespace WpfApp.Form.SubForm
{
    public partial class FrmCameraSetting
    {
        /// <summary>The camera tracking of the device this window is titled for; null when there is none.</summary>
        private CamTrackProRegulator Regulator
        {
            get { return CodeManage.g_CamTrackProRegulator.FirstOrDefault(r => r.Title == Title); }
        }

        /// <summary>Writes the camera tracking settings chosen to the device this window is titled for, in the background.</summary>
        private void Update()
        {
            CamTrackProRegulator regulator = Regulator;
            if (regulator != null)
                Task.Run(() => regulator.Send());
        }
    }
}
