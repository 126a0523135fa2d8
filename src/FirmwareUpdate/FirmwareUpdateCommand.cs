using System.Threading.Tasks;
using DevOperate;
using DevOperate.DeviceDriver;
using DevOperate.MyEvent;

namespace FirmwareUpdate
{
    /// <summary>The questions the firmware and FIR pages put to the current device.</summary>
    public static class FirmwareUpdateCommand
    {
        /// <summary>
        /// Asks the current device again, in the background, for its details: its identity and the
        /// parameters it is known to have. The answers come back as the device's parameter changes.
        /// The "DeviceMessage" argument (a DevMessArgs) names the part asked about.
        /// </summary>
        public static void GetDeviceMessage(object sender, MyEventArgs e)
        {
            DevMess dm = DevMess.CurDevMess;
            if (dm == null || !(e?.Args.TryGetValue("DeviceMessage", out object args) == true && args is DevMessArgs))
                return;
            dm.Pro_GetSignalAliveBatch();
            dm.ReadDev(dm.Row);
        }
    }
}
