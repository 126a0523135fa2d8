using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using DevOperate;

namespace x450v3_0.Ospreyindex
{
    /// <summary>
    /// A FIR block cut into frames. Each frame carries a header (operation, type, bank, set; on
    /// R1 devices also the chunk count) and, when writing, up to 64 − header coefficients.
    /// </summary>
    public class FIRDataSet
    {
        private const int FrameValues = 64;
        private readonly bool _isRead;
        private readonly byte _setNum;
        private readonly byte _bankNum;
        private readonly FilterType _type;
        private readonly byte[] _coef;

        public FIRDataSet(bool isRead, string name, byte setNum, byte bankNum, FilterType type, byte[] coef)
        {
            _isRead = isRead;
            Name = name;
            _setNum = setNum;
            _bankNum = bankNum;
            _type = type;
            _coef = coef ?? new byte[0];
        }

        public string Name { get; }

        /// <summary>The device the block belongs to, for masterHandle.</summary>
        public BaseMode Owner { get; set; }

        /// <summary>The longest reply a read frame gets: a header and a full chunk.</summary>
        public int WaitAckLen
        {
            get { return 6 + (FrameValues - 4) * 4; }
        }

        /// <summary>
        /// Adds the block's frames to frames, addressed by master (or by masterHandle(Owner)).
        /// Writing no coefficients is an error, reported to onError. Replies to read frames are
        /// handed to dataFIRReceive; a refused one of this block's, with no coefficients.
        /// </summary>
        public void Enwzh(bool isR1, ref Queue<DataFrame> frames, Action<FIRDataSet> onError,
            IReadOnlyDictionary<ushort, string> protocolErrorCode = null, FrameMaster master = null,
            Func<BaseMode, FrameMaster> masterHandle = null, int ackFrameLen = 0, Action<FIRParam> dataFIRReceive = null)
        {
            int headLen = isR1 ? 6 : 4;
            int perChunk = FrameValues - headLen;
            int values = _coef.Length / 4;
            if (!_isRead && values == 0)
            {
                onError(this);
                return;
            }
            int chunks = Math.Max(1, values / perChunk + (values % perChunk > 0 ? 1 : 0));
            if (master == null && masterHandle != null && Owner != null)
                master = masterHandle(Owner);
            for (int c = 0; c < chunks; c++)
            {
                List<byte> data = new List<byte> { (byte)(_isRead ? Mode.READ : Mode.WRITE), (byte)_type, _bankNum, _setNum };
                if (isR1)
                {
                    data.Add((byte)chunks);
                    data.Add((byte)(chunks >> 8));
                }
                if (!_isRead)
                    data.AddRange(_coef.Skip(c * perChunk * 4).Take(perChunk * 4));
                DataFrame frame = new DataFrame(_isRead ? FrameCmd.FirRead : FrameCmd.FirWrite, (ushort)c, data.ToArray());
                master?.Stamp(frame);
                frames.Enqueue(frame);
            }
            DevInterface link = master?.Link;
            DataFrame[] mine = frames.Skip(frames.Count - chunks).ToArray();
            if (dataFIRReceive != null && link != null)
                link.Received += (l, f) =>
                {
                    if (f.Command != FrameCmd.FirRead || !f.IsReply || (ackFrameLen > 0 && f.Data.Length > ackFrameLen))
                        return;
                    if (f.Code != DataFrame.Ok && protocolErrorCode != null && protocolErrorCode.TryGetValue(f.Code, out string err))
                    {
                        Trace.TraceWarning("FIR: " + err);
                        // A chunk of this block the device refuses is answered all the same, with no values.
                        if (mine.Any(m => m.Seq == f.Seq))
                            dataFIRReceive(new FIRParam(Mode.READ, _type, _bankNum, _setNum, 0) { Head_len = (byte)headLen });
                        return;
                    }
                    if (f.Data.Length < headLen)
                        return;
                    dataFIRReceive(new FIRParam((Mode)f.Data[0], (FilterType)f.Data[1], f.Data[2], f.Data[3], 0)
                    {
                        Head_len = (byte)headLen,
                        Coef = f.Data.Skip(headLen).ToArray()
                    });
                };
        }
    }
}
