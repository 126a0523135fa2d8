extern alias sim;

using System.Collections.Concurrent;
using DevOperate;
using Xunit;
using DeviceServer = sim::DeviceSim.DeviceServer;

namespace WpfApp.Tests
{
    /// <summary>The channel lock, preset lock, channel names and channel copy dialogs' device paths, against the stand-in.</summary>
    public class LockPresetTests
    {
        [Fact]
        public void ANewChannelLockIsKeptWithItsPasswordAndReadBack()
        {
            using (DeviceServer device = new DeviceServer(0))
            {
                DevMess dm = TestDevice.Of(device);
                // As the channel lock menu item reads the lock, the dialog sets it and the menu item writes it.
                ProEQLock eqLock = ProEQLock.Read(dm, "IN3");
                Assert.False(eqLock.IsLock);
                eqLock.Mode = 1;
                eqLock.Recall = 1;
                eqLock.Password = "4321";
                Assert.True(eqLock.Write(dm));
                Assert.Equal("4321", device[eqLock.PasswordKey]);

                ProEQLock again = ProEQLock.Read(dm, "IN3");
                Assert.True(again.IsLock && again.IsRecall && !again.IsChange);
            }
        }

        [Fact]
        public void APresetIsLockedOnlyWhenTheTwoPasswordsMatch()
        {
            using (DeviceServer device = new DeviceServer(0))
            {
                DevMess dm = TestDevice.Of(device);
                Assert.Null(ProPresetLockParam.Lock(dm, 2, 3, "1234", "1243"));
                Assert.Null(device[ProPresetLockParam.LockKey(2)]);

                Assert.True(ProPresetLockParam.Lock(dm, 2, 3, "1234", "1234"));
                Assert.Equal(3, device[ProPresetLockParam.LockKey(2)]);
            }
        }

        [Fact]
        public void ChannelNamesAndAChannelCopyReachTheDevice()
        {
            using (DeviceServer device = new DeviceServer(0))
            {
                DevMess dm = TestDevice.Of(device);
                DevMess.CurDevMess = dm;
                BlockingCollection<uint> copied = new BlockingCollection<uint>();
                RecAckEventsHandler acked = (key, err) =>
                {
                    if (DataParase.GetDataBufferStrut(key).Cmd2 == CmdCode.CopyTarget)
                        copied.Add(err);
                };
                DataReceive.Instance.RecAckEvents += acked;
                try
                {
                    // As the channel names dialog writes a name, and it and the home page read it in a new session.
                    Assert.True(dm.Write("IN2_Name", "Lectern"));
                    Assert.Equal("Lectern", TestDevice.Online(device, "names-copy").ValueOrReadLinked("IN2_Name"));

                    // As the channel copy dialog's OK sends a checked input (the second) to the current device.
                    DataReceive.Instance.AckCopyTarget(4, 1, 0x10, 0x11, 1);
                    Assert.True(copied.TryTake(out uint err, 5000));
                    Assert.Equal(0u, err);
                    Assert.Equal(new byte[] { 4, 1, 0x10, 0x11, 1 }, device["COPY_TARGET"]);
                }
                finally
                {
                    DataReceive.Instance.RecAckEvents -= acked;
                    DevMess.CurDevMess = null;
                }
            }
        }
    }
}
