using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using DevOperate;

namespace AppControl.Device
{
    /// <summary>
    /// A firmware update of one device: the firmware file is sent over the device's link as write
    /// frames (not kept among its parameters): the product it is for (FIRMWARE_PROID), its size
    /// (FIRMWARE_SIZE), its bytes in chunks of ChunkSize (FIRMWARE_0, FIRMWARE_1, …) and the chunk
    /// count (FIRMWARE_END). The update fails when the device does not keep one of them.
    /// </summary>
    public class UpdateOpr
    {
        public const string ProIdKey = "FIRMWARE_PROID", SizeKey = "FIRMWARE_SIZE", ChunkKey = "FIRMWARE_", EndKey = "FIRMWARE_END";
        public const int ChunkSize = 1024;

        private readonly DevMess _dm;
        private CancellationTokenSource _cts;
        private string _path;
        private string _updateText = BtnUpdate.ButtonText[UpdateBtnState.Ready];
        private string _messText = "";
        private int _barValue, _barMaximum;

        public UpdateOpr(DevMess dm)
        {
            _dm = dm;
        }

        public event Action UpdateTextChanged, BinPathTextChanged, BarValueChanged, BarMaximumChanged, MessTextChanged;

        /// <summary>The firmware file to send.</summary>
        public string FirmWareFilePath
        {
            get { return _path; }
            set { _path = value; BinPathTextChanged?.Invoke(); }
        }

        /// <summary>The firmware file chosen in the window: FirmWareFilePath.</summary>
        public string BindFilePath
        {
            get { return FirmWareFilePath; }
            set { FirmWareFilePath = value; }
        }

        /// <summary>The update's state, as BtnUpdate.ButtonText words it.</summary>
        public string UpdateText
        {
            get { return _updateText; }
            private set { _updateText = value; UpdateTextChanged?.Invoke(); }
        }

        /// <summary>How far the update is, in words.</summary>
        public string MessText
        {
            get { return _messText; }
            private set { _messText = value; MessTextChanged?.Invoke(); }
        }

        /// <summary>The chunks sent, and how many there are.</summary>
        public int BarValue
        {
            get { return _barValue; }
            private set { _barValue = value; BarValueChanged?.Invoke(); }
        }

        public int BarMaximum
        {
            get { return _barMaximum; }
            private set { _barMaximum = value; BarMaximumChanged?.Invoke(); }
        }

        /// <summary>
        /// Sends FirmWareFilePath to the device in the background, as the firmware of product id
        /// (name is the device's, for the texts); an update still going is stopped first. With no
        /// id (no device) it only stops the update going and is Ready.
        /// </summary>
        public Task UpdateFirmWare(uint? id, string name)
        {
            _cts?.Cancel();
            if (id == null)
            {
                UpdateText = BtnUpdate.ButtonText[UpdateBtnState.Ready];
                return Task.CompletedTask;
            }
            CancellationTokenSource cts = _cts = new CancellationTokenSource();
            string path = FirmWareFilePath;
            UpdateText = BtnUpdate.ButtonText[UpdateBtnState.Updating];
            return Task.Run(() => Send(path, id.Value, name, cts.Token));
        }

        private void Send(string path, uint id, string name, CancellationToken token)
        {
            byte[] data;
            try
            {
                data = File.ReadAllBytes(path);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException)
            {
                MessText = e.Message;
                UpdateText = BtnUpdate.ButtonText[UpdateBtnState.Failed];
                return;
            }
            int chunks = (data.Length + ChunkSize - 1) / ChunkSize;
            BarValue = 0;
            BarMaximum = chunks;
            bool kept = Send(ProIdKey, unchecked((int)id)) && Send(SizeKey, data.Length);
            for (int i = 0; kept && i < chunks; i++)
            {
                if (token.IsCancellationRequested)
                    return;
                byte[] chunk = new byte[Math.Min(ChunkSize, data.Length - i * ChunkSize)];
                Array.Copy(data, i * ChunkSize, chunk, 0, chunk.Length);
                kept = Send(ChunkKey + i, chunk);
                BarValue = i + 1;
                MessText = name + ": " + (i + 1) * 100 / chunks + "%";
            }
            kept = kept && Send(EndKey, chunks);
            if (token.IsCancellationRequested)
                return;
            if (!kept)
                MessText = name + ": the device did not take the firmware.";
            UpdateText = BtnUpdate.ButtonText[kept ? UpdateBtnState.Done : UpdateBtnState.Failed];
        }

        private bool Send(string key, object value)
        {
            DataFrame reply = _dm.GetAskMode().Request(new DataFrame(FrameCmd.Write, 0, DataFrame.EncodeParam(key, value)));
            return reply != null && reply.Code == DataFrame.Ok;
        }
    }
}
