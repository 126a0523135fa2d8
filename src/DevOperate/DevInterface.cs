using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO.Ports;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace DevOperate
{
    /// <summary>
    /// A device's link: frames out to the device and in from it, over UDP (IPEndPoint) or, when
    /// PortName is set, a serial port.
    /// </summary>
    public class DevInterface : IDisposable
    {
        private static int _seq;
        private readonly ConcurrentDictionary<ushort, TaskCompletionSource<DataFrame>> _pending = new ConcurrentDictionary<ushort, TaskCompletionSource<DataFrame>>();
        private readonly List<byte> _serialBuf = new List<byte>();
        private SerialPort _serial;
        private UdpHub _hub;

        /// <summary>The kinds of link; a link's own kind is Kind.</summary>
        public static readonly DevInterface IP = new DevInterface(), Serial = new DevInterface(), USB = new DevInterface(),
            BlueTooth = new DevInterface(), P2P = new DevInterface(), Hid = new DevInterface(), Blank_Dante = new DevInterface();

        /// <summary>What kind of link this is: Serial over a serial port, else IP.</summary>
        public DevInterface Kind
        {
            get { return PortName != null ? Serial : IP; }
        }

        /// <summary>The key of the device this link reaches.</summary>
        public string Key { get; set; }
        /// <summary>The device's address and UDP port.</summary>
        public IPEndPoint IPEndPoint { get; set; }
        /// <summary>The local UDP port frames go out from.</summary>
        public int Port { get; set; } = DataOpr.PORT;
        /// <summary>The local network card's address frames go out from (Any: every card).</summary>
        public IPAddress LocalAddress { get; set; } = IPAddress.Any;
        /// <summary>The serial port's name; null for a network link.</summary>
        public string PortName { get; set; }
        public int BaudRate { get; set; } = 115200;
        /// <summary>How long a request waits for its reply, in ms.</summary>
        public int Timeout { get; set; } = 500;
        /// <summary>Whether the device answered the last request.</summary>
        public bool Online { get; private set; }

        /// <summary>Every frame that comes in from the device, replies included.</summary>
        public event Action<DevInterface, DataFrame> Received;

        private static ushort NextSeq()
        {
            ushort seq;
            do seq = (ushort)Interlocked.Increment(ref _seq); while (seq == 0);
            return seq;
        }

        public void Send(DataFrame frame)
        {
            if (frame.Seq == 0)
                frame.Seq = NextSeq();
            byte[] bytes = frame.ToBytes();
            if (PortName != null)
            {
                if (_serial == null)
                {
                    _serial = new SerialPort(PortName, BaudRate);
                    _serial.DataReceived += Serial_DataReceived;
                    _serial.Open();
                }
                _serial.Write(bytes, 0, bytes.Length);
            }
            else
            {
                if (_hub == null || !_hub.Local.Equals(new IPEndPoint(LocalAddress, Port)))
                {
                    _hub?.Leave(this);
                    _hub = UdpHub.Join(this);
                }
                _hub.Send(bytes, IPEndPoint);
            }
        }

        /// <summary>Sends the frame and waits for its reply; null when none comes in time.</summary>
        public DataFrame Request(DataFrame frame)
        {
            frame.Seq = NextSeq();
            TaskCompletionSource<DataFrame> reply = new TaskCompletionSource<DataFrame>(TaskCreationOptions.RunContinuationsAsynchronously);
            _pending[frame.Seq] = reply;
            try
            {
                Send(frame);
                Online = reply.Task.Wait(Timeout);
                return Online ? reply.Task.Result : null;
            }
            finally
            {
                _pending.TryRemove(frame.Seq, out _);
            }
        }

        private void Receive(DataFrame frame)
        {
            if (frame.IsReply && _pending.TryGetValue(frame.Seq, out TaskCompletionSource<DataFrame> reply))
                reply.TrySetResult(frame);
            Online = true;
            Received?.Invoke(this, frame);
        }

        private void Serial_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            byte[] chunk = new byte[_serial.BytesToRead];
            int n = _serial.Read(chunk, 0, chunk.Length);
            List<DataFrame> frames = new List<DataFrame>();
            lock (_serialBuf)
            {
                for (int i = 0; i < n; i++)
                    _serialBuf.Add(chunk[i]);
                byte[] buf = _serialBuf.ToArray();
                int off = DataFrame.ReadFrames(buf, buf.Length, frames);
                _serialBuf.RemoveRange(0, off);
            }
            frames.ForEach(Receive);
        }

        public void Dispose()
        {
            _hub?.Leave(this);
            _hub = null;
            _serial?.Close();
            _serial = null;
        }

        /// <summary>
        /// One UDP socket per local port, shared by the links that use it; what comes in goes to the
        /// links whose device it came from.
        /// </summary>
        private sealed class UdpHub
        {
            private static readonly Dictionary<IPEndPoint, UdpHub> Hubs = new Dictionary<IPEndPoint, UdpHub>();
            private readonly List<DevInterface> _links = new List<DevInterface>();
            private readonly UdpClient _udp;

            /// <summary>The local card's address and port the socket is bound to.</summary>
            public IPEndPoint Local { get; }

            private UdpHub(IPEndPoint local)
            {
                Local = local;
                _udp = new UdpClient(local);
                new Thread(ReceiveLoop) { IsBackground = true, Name = "UdpHub" }.Start();
            }

            public static UdpHub Join(DevInterface link)
            {
                lock (Hubs)
                {
                    IPEndPoint local = new IPEndPoint(link.LocalAddress, link.Port);
                    if (!Hubs.TryGetValue(local, out UdpHub hub))
                        Hubs[local] = hub = new UdpHub(local);
                    // A refresh's requests go out at once, so the link may come here more than once.
                    lock (hub._links)
                        if (!hub._links.Contains(link))
                            hub._links.Add(link);
                    return hub;
                }
            }

            public void Leave(DevInterface link)
            {
                lock (_links)
                    _links.Remove(link);
            }

            public void Send(byte[] bytes, IPEndPoint to)
            {
                _udp.Send(bytes, bytes.Length, to);
            }

            private void ReceiveLoop()
            {
                while (true)
                {
                    IPEndPoint from = null;
                    byte[] datagram;
                    try
                    {
                        datagram = _udp.Receive(ref from);
                    }
                    catch (SocketException)
                    {
                        // A device that is not there makes Windows report the last send here.
                        continue;
                    }
                    List<DataFrame> frames = new List<DataFrame>();
                    DataFrame.ReadFrames(datagram, datagram.Length, frames);
                    List<DevInterface> links;
                    lock (_links)
                        links = _links.FindAll(l => from.Equals(l.IPEndPoint));
                    foreach (DataFrame frame in frames)
                        links.ForEach(l => l.Receive(frame));
                }
            }
        }

        #region Parameters by code, role and state (the link page's device rows)

        /// <summary>The key a link asks a device to flash its lights under (SetMarkState).</summary>
        public const string MarkKey = "MARK";

        /// <summary>The maker's number a renamed device is sent before its new name.</summary>
        public static class Factory
        {
            public static string Num { get; set; } = "0";
        }

        /// <summary>The device (DevMess) this link reaches: its parameter store; null when none is known.</summary>
        public DevMess Device
        {
            get
            {
                lock (DevMess.DevMessList)
                    foreach (DevMess dm in DevMess.DevMessList.Values)
                        if (dm.GetAskMode() == this)
                            return dm;
                return null;
            }
        }

        /// <summary>
        /// The key a parameter code stands for in the device's store: the sAddressName of the
        /// definition with that code, else the name of the DevParamDefine code, else the number.
        /// </summary>
        public string ParamKey(ushort code)
        {
            DevMess dm = Device;
            if (dm != null)
                foreach (ParamsDefine p in dm.ParamsTable)
                    if (p.code == code && !string.IsNullOrEmpty(p.sAddressName))
                        return p.sAddressName;
            return Enum.IsDefined(typeof(DevParamDefine), code) ? ((DevParamDefine)code).ToString() : code.ToString();
        }

        /// <summary>Writes a parameter by its code to the device (DevMess.Write); true when the device keeps it.</summary>
        public bool Write(ushort code, object value)
        {
            return WriteKey(ParamKey(code), value);
        }

        /// <summary>Writes values to a channel parameter's channels from start on; true when the device keeps them all.</summary>
        public bool Write(ushort code, Array values, int start)
        {
            bool kept = values.Length > 0;
            for (int i = 0; i < values.Length; i++)
                kept &= WriteKey(ChannelKey(code, start + i), values.GetValue(i));
            return kept;
        }

        /// <summary>
        /// A parameter by its code: read from the device while it answers, else the value last
        /// kept, in its code's kind (see DevParamDefine): a mute or switch as bool, a gain as
        /// double, a state as int; false, 0.0 or 0 when there is none.
        /// </summary>
        public object Read(ushort code)
        {
            return AsKind(code, ReadKey(ParamKey(code)));
        }

        /// <summary>A channel parameter's channel by its code, as Read gives it.</summary>
        public object Read(ushort code, int channel)
        {
            return AsKind(code, ReadKey(ChannelKey(code, channel)));
        }

        /// <summary>The key of one channel of a channel parameter: its key and [channel].</summary>
        private string ChannelKey(ushort code, int channel)
        {
            return ParamKey(code) + "[" + channel + "]";
        }

        private bool WriteKey(string key, object value)
        {
            DevMess dm = Device;
            return dm != null && dm.Write(key, value);
        }

        private object ReadKey(string key)
        {
            DevMess dm = Device;
            return dm == null ? null : (Online ? dm.Read(key) : null) ?? dm.Value(key);
        }

        private static object AsKind(ushort code, object value)
        {
            if (!Enum.IsDefined(typeof(DevParamDefine), code))
                return value;
            try
            {
                switch (code >> 8)
                {
                    case 1:
                    case 3:
                        return value != null && Convert.ToBoolean(value);
                    case 2:
                        return value == null ? 0.0 : Convert.ToDouble(value);
                    case 4:
                        return value == null ? 0 : Convert.ToInt32(value);
                }
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException)
            {
                return AsKind(code, null);
            }
            return value;
        }

        /// <summary>The device's state (DevParamDefine.设备状态): one of the 设备状态_ codes; 0 when unknown.</summary>
        public int WorkState
        {
            get { return (int)Read((ushort)DevParamDefine.设备状态); }
        }

        /// <summary>
        /// What the device is, from the model it reported (its row's "model"): Bibridge, Linker or
        /// Digital when the model names one, else an amplifier (AMPCracow); None before it answered.
        /// </summary>
        public MessageDefine.DeviceRole Role
        {
            get
            {
                string model = Device?.Model;
                if (string.IsNullOrEmpty(model))
                    return MessageDefine.DeviceRole.None;
                model = model.ToLowerInvariant();
                if (model.Contains("bibridge"))
                    return MessageDefine.DeviceRole.Bibridge;
                if (model.Contains("linker"))
                    return MessageDefine.DeviceRole.Linker;
                if (model.Contains("digital"))
                    return MessageDefine.DeviceRole.Digital;
                return MessageDefine.DeviceRole.AMPCracow;
            }
        }

        /// <summary>Whether the device has audio channels to mute: it has a role.</summary>
        public bool SupportAudioDevice
        {
            get { return Role != MessageDefine.DeviceRole.None; }
        }

        /// <summary>Asks the device, in the background, to flash its lights for ms milliseconds (on) or to stop (off).</summary>
        public void SetMarkState(bool on, int ms)
        {
            DevMess dm = Device;
            if (dm != null)
                Task.Run(() => dm.Write(MarkKey, on ? ms : 0));
        }

        #endregion
    }
}
