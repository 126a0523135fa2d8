extern alias sim;

using System;
using System.Data;
using System.IO;
using System.Linq;
using Base.AppHelper;
using DevOperate;
using WpfApp.Form.SubForm;
using Xunit;
using DeviceServer = sim::DeviceSim.DeviceServer;

namespace WpfApp.Tests
{
    /// <summary>The channel lock and preset lock dialogs' device paths, against the stand-in; and the EQ preset dialog's slot list.</summary>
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
        public void BothSavedPresetSlotsComeBackInTheList()
        {
            string dir = Path.Combine(Path.GetTempPath(), "slots-" + Guid.NewGuid().ToString("N"));
            string cf = Path.Combine(dir, "presents.sqlite");
            try
            {
                // Two slots as the dialog's Save keeps them: Type 225, Channel 9 + the slot.
                DBHelper.CreateDB(cf);
                SqliteHelper<DataTable> db = SqliteHelper<DataTable>.Open(cf);
                DataTable dt = db.Select(DBHelper.ConfigTable, "Type", 225);
                for (int idx = 0; idx < 2; idx++)
                    dt.Rows.Add(225, 16 - 7 + idx, "Bgm0" + (idx + 1), "Bgm0" + (idx + 1) + "=Bgm0" + (idx + 1) + ".Bgm0" + (idx + 1));
                db.Update(dt, dt.Columns["Type"], dt.Columns["Channel"]);

                Assert.Equal(new[] { "Bgm01=Bgm01.Bgm01", "Bgm02=Bgm02.Bgm02" },
                    PresetSlots.Read(cf).Rows.Cast<DataRow>().Select(r => (string)r["Comment"]));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
