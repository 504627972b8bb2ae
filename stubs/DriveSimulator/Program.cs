// Stand-in for the servo drive (a device this machine lacks): console host of the simulated drive and its firmware package maker.
using System;
using System.Globalization;
using System.Net;
using System.Threading;

namespace DriveSimulator
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length == 3 && args[0] == "--package")
            {
                FirmwarePackage.Write(args[1], args[2]);
                Console.WriteLine("Wrote " + args[2]);
                return 0;
            }
            if (args.Length < 2 || args.Length > 3)
            {
                Console.Error.WriteLine("Usage: DriveSimulator.exe <description.xml> <loopback ip> [port]");
                Console.Error.WriteLine("       DriveSimulator.exe --package <description.xml> <package.zip>");
                return 1;
            }
            var port = args.Length == 3 ? int.Parse(args[2], CultureInfo.InvariantCulture) : 5555;
            var address = IPAddress.Parse(args[1]);
            if (!IPAddress.IsLoopback(address))
            {
                Console.Error.WriteLine("The simulated drive listens on loopback addresses only.");
                return 1;
            }
            using (var drive = new SimulatedDrive(args[0], address, port))
            {
                drive.Start();
                Console.WriteLine("{0} listening on {1}", drive.Description.Name, drive.EndPoint);
                Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }
    }
}
