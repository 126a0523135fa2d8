using System;
using DevOperate;

namespace x450v3_0.Ospreyindex
{
    public static class DevProtocol
    {
        /// <summary>
        /// Where a FIR block's frames go: the address resolve gives for its set (R1 devices), else
        /// the current device's link on the block's port.
        /// </summary>
        public static FrameMaster ToFrameMaster(FIRParam pr, Func<uint, object> resolve)
        {
            return new FrameMaster
            {
                Address = resolve?.Invoke(pr.SetNum)?.ToString(),
                Port = pr.DevPort,
                FrameLen = 64,
                IsR1 = pr.Head_len == 6
            };
        }
    }
}
