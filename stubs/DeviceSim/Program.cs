// Stand-in for an audio DSP device: `dotnet run --project stubs/DeviceSim [-- port]` plays one
// device on 127.0.0.1 at port (default 5050, the program's App.config DevicePort) until Enter (or for good when it has no console input).
using System;
using System.Threading;

namespace DeviceSim
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 5050;
            using (DeviceServer server = new DeviceServer(port))
            {
                Console.WriteLine("DeviceSim: one device on 127.0.0.1:" + server.Port + "; Enter ends it.");
                if (Console.ReadLine() == null)
                    Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
