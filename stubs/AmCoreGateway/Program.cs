// Stand-in for the AMCore gateway process (a server that commands other machines): console host of the gateway service.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading;

namespace AmCoreGateway
{
    public static class Program
    {
        public const int DefaultPort = 8735;

        public static int Main(string[] args)
        {
            var port = DefaultPort;
            var name = "AMCore";
            var drives = new List<IPAddress>();
            for (var i = 0; i < args.Length; i++)
            {
                if (args[i] == "--port" && i + 1 < args.Length)
                {
                    port = int.Parse(args[++i], CultureInfo.InvariantCulture);
                }
                else if (args[i] == "--name" && i + 1 < args.Length)
                {
                    name = args[++i];
                }
                else
                {
                    IPAddress address;
                    if (!IPAddress.TryParse(args[i], out address) || !IPAddress.IsLoopback(address))
                    {
                        Console.Error.WriteLine("Usage: AmCoreGateway.exe [--port N] [--name GATEWAY] [drive loopback ip ...]");
                        return 1;
                    }
                    drives.Add(address);
                }
            }
            if (drives.Count == 0)
            {
                drives.Add(IPAddress.Parse("127.0.0.2"));
                drives.Add(IPAddress.Parse("127.0.0.3"));
            }

            var uri = new Uri(string.Format(CultureInfo.InvariantCulture, "net.tcp://127.0.0.1:{0}/AmCoreGateway", port));
            using (var host = new GatewayHost(uri, name, drives))
            {
                host.Open();
                Console.WriteLine("Gateway {0} on {1}, drives {2}", name, uri, string.Join(", ", drives));
                Console.WriteLine("Type 'revoke' to take write control back, 'quit' to stop.");
                var input = new Thread(() =>
                {
                    string line;
                    while ((line = Console.ReadLine()) != null)
                    {
                        if (line.Trim() == "revoke")
                        {
                            host.Service.Revoke();
                        }
                        else if (line.Trim() == "quit")
                        {
                            Environment.Exit(0);
                        }
                    }
                }) { IsBackground = true };
                input.Start();
                host.WaitForExit(Timeout.Infinite);
            }
            return 0;
        }
    }
}
