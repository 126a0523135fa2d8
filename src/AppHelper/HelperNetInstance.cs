using DevOperate;

namespace AppHelper
{
    /// <summary>The program's one receiving service, network card list and device network set-up.</summary>
    public static class HelperNetInstance
    {
        public static DataReceive DataReceiveInstance { get; } = new DataReceive();

        public static NetCard NetCardInstance { get; } = new NetCard();

        public static ScanNetWorkDev ScanNetWorkDevInstance { get; } = new ScanNetWorkDev();
    }
}
