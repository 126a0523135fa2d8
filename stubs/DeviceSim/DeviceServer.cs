// Stand-in for an audio DSP device (the program's devices are hardware, not rebuilt here).
// It plays one device on loopback UDP: it answers the information queries with its own
// identity and versions (the name it was last given, if any), and read/write and FIR frames from
// its own parameter store, keeping what it is sent; an unlock with its lock password, or a lock
// reset, clears its lock.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using DevOperate;

namespace DeviceSim
{
    public sealed class DeviceServer : IDisposable
    {
        /// <summary>The FIR header the device's model uses: operation, type, bank, set.</summary>
        private const int FirHeadLen = 4;

        /// <summary>The parameter the device keeps its name under, as the program writes a new name.</summary>
        private const string NameKey = "devName";

        /// <summary>The lock's parameters, as the program writes them (DevLock, DevMess.LockOutKey).</summary>
        private const string LockOutKey = "LOCK_OUT", PasswordKey = "LOCK_PASSWORD", UnlockKey = "UNLOCK", ResetKey = "LOCK_RESET";

        private readonly UdpClient _udp;
        private volatile bool _disposed;
        private readonly Dictionary<string, byte[]> _params = new Dictionary<string, byte[]>();
        private readonly Dictionary<Tuple<byte, byte, ushort>, byte[]> _fir = new Dictionary<Tuple<byte, byte, ushort>, byte[]>();

        /// <summary>The device's answers to the information items, by item (1 device, 2 boot, 3 and 4 the DSPs' versions).</summary>
        public Dictionary<ushort, string> Identity { get; } = new Dictionary<ushort, string>
        {
            { 1, "name=DSP-Sim;proid=16;model=DSP" },
            { 2, "BOOT 1.0.0" },
            { 3, "DSP0 1.2.0" },
            { 4, "DSP1 1.2.0" },
        };

        /// <summary>Listens on 127.0.0.1 at port (0: any free port).</summary>
        public DeviceServer(int port)
        {
            _udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, port));
            new Thread(Serve) { IsBackground = true, Name = "DeviceSim" }.Start();
        }

        public int Port
        {
            get { return ((IPEndPoint)_udp.Client.LocalEndPoint).Port; }
        }

        /// <summary>The parameter store: the value kept under a key, or null.</summary>
        public object this[string key]
        {
            get
            {
                lock (_params)
                {
                    if (!_params.TryGetValue(key, out byte[] data))
                        return null;
                    DataFrame.DecodeParam(data, out object value);
                    return value;
                }
            }
        }

        private void Serve()
        {
            while (true)
            {
                try
                {
                    IPEndPoint from = null;
                    byte[] datagram = _udp.Receive(ref from);
                    List<DataFrame> frames = new List<DataFrame>();
                    DataFrame.ReadFrames(datagram, datagram.Length, frames);
                    foreach (DataFrame reply in frames.Where(f => !f.IsReply).Select(Answer))
                    {
                        byte[] bytes = reply.ToBytes();
                        _udp.Send(bytes, bytes.Length, from);
                    }
                }
                catch (Exception) when (_disposed)
                {
                    // Disposed: the client's socket is gone (a NullReferenceException, an
                    // ObjectDisposedException or a SocketException).
                    return;
                }
                catch (SocketException)
                {
                    continue;
                }
            }
        }

        private DataFrame Answer(DataFrame frame)
        {
            switch (frame.Command)
            {
                case FrameCmd.Info:
                    // A name the device was given (NameKey) is the name its identity reports.
                    if (Identity.TryGetValue(frame.Code, out string text) && frame.Code == 1 && this[NameKey] is string name)
                        text = Regex.Replace(text, "name=[^;]*", "name=" + name);
                    return text != null
                        ? frame.Answer(DataFrame.Ok, Encoding.UTF8.GetBytes(text))
                        : frame.Answer(DataFrame.Unknown);
                case FrameCmd.Read:
                    {
                        string key = DataFrame.DecodeParam(frame.Data, out _);
                        lock (_params)
                            return _params.TryGetValue(key, out byte[] data)
                                ? frame.Answer(DataFrame.Ok, data)
                                : frame.Answer(DataFrame.Unknown, DataFrame.EncodeParam(key, null));
                    }
                case FrameCmd.Write:
                    {
                        string key = DataFrame.DecodeParam(frame.Data, out object value);
                        lock (_params)
                        {
                            _params[key] = frame.Data;
                            // As a device does: its lock password (UNLOCK) or a reset clears the lock.
                            if (key == ResetKey || (key == UnlockKey && Equals(value, this[PasswordKey])))
                                _params[LockOutKey] = DataFrame.EncodeParam(LockOutKey, false);
                        }
                        return frame.Answer(DataFrame.Ok);
                    }
                case FrameCmd.FirWrite:
                    if (frame.Data.Length < FirHeadLen)
                        return frame.Answer(DataFrame.Unknown);
                    lock (_fir)
                        _fir[FirKey(frame)] = frame.Data.Skip(FirHeadLen).ToArray();
                    return frame.Answer(DataFrame.Ok);
                case FrameCmd.FirRead:
                    if (frame.Data.Length < FirHeadLen)
                        return frame.Answer(DataFrame.Unknown);
                    lock (_fir)
                        return _fir.TryGetValue(FirKey(frame), out byte[] coef)
                            ? frame.Answer(DataFrame.Ok, frame.Data.Take(FirHeadLen).Concat(coef).ToArray())
                            : frame.Answer(DataFrame.Unknown);
                default:
                    return frame.Answer(DataFrame.Unknown);
            }
        }

        /// <summary>A FIR chunk's place: bank, set and chunk index.</summary>
        private static Tuple<byte, byte, ushort> FirKey(DataFrame frame)
        {
            return Tuple.Create(frame.Data[2], frame.Data[3], frame.Code);
        }

        public void Dispose()
        {
            _disposed = true;
            _udp.Dispose();
        }
    }
}
