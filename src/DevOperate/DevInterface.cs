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
                if (_hub == null || _hub.Port != Port)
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
            private static readonly Dictionary<int, UdpHub> Hubs = new Dictionary<int, UdpHub>();
            private readonly List<DevInterface> _links = new List<DevInterface>();
            private readonly UdpClient _udp;

            public int Port { get; }

            private UdpHub(int port)
            {
                Port = port;
                _udp = new UdpClient(new IPEndPoint(IPAddress.Any, port));
                new Thread(ReceiveLoop) { IsBackground = true, Name = "UdpHub" }.Start();
            }

            public static UdpHub Join(DevInterface link)
            {
                lock (Hubs)
                {
                    if (!Hubs.TryGetValue(link.Port, out UdpHub hub))
                        Hubs[link.Port] = hub = new UdpHub(link.Port);
                    lock (hub._links)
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
    }
}
