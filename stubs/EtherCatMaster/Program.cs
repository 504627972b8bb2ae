// Stand-in for the EtherCAT master process (AmECATMaster.exe) that the Standalone gateway starts: serves its named pipe with one adapter and the stand-in drives as slaves.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Text;

namespace EtherCatMaster
{
    /// <summary>
    /// Usage: AmECATMaster.exe [/q] [--adapter "name|mac"] [--slave "ip|productCode|hw|sw"]...
    /// [--title "window title"]. Without options the appSettings Adapter, Slaves (slave specs
    /// separated by ';') and WindowTitle of AmECATMaster.exe.config apply, else the defaults
    /// below. /q writes no log to the console.
    /// </summary>
    public static class Program
    {
        public const string PipeName = "A27CAE7D-A241-4d3a-B146-A869D5F64A16";

        private const string DefaultAdapter = "Loopback|02-00-00-00-00-01";
        private const string DefaultSlaves = "127.0.0.2|SimDrive_SoE|1.0|6.3.2;127.0.0.3|SimDrive_CoE|1.0|6.2.20";
        private const string DefaultTitle = "BelbeZa EtherCAT Master";

        public static int Main(string[] args)
        {
            bool quiet = false;
            string adapter = ConfigurationManager.AppSettings["Adapter"] ?? DefaultAdapter;
            string title = ConfigurationManager.AppSettings["WindowTitle"] ?? DefaultTitle;
            var slaves = new List<string>();
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "/q":
                        quiet = true;
                        break;
                    case "--adapter":
                        adapter = args[++i];
                        break;
                    case "--slave":
                        slaves.Add(args[++i]);
                        break;
                    case "--title":
                        title = args[++i];
                        break;
                    default:
                        Console.Error.WriteLine("Usage: AmECATMaster.exe [/q] [--adapter \"name|mac\"] [--slave \"ip|productCode|hw|sw\"]... [--title \"window title\"]");
                        return 1;
                }
            }
            if (slaves.Count == 0)
            {
                slaves.AddRange((ConfigurationManager.AppSettings["Slaves"] ?? DefaultSlaves).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
            }

            var adapterBits = adapter.Split('|');
            var master = new Master(adapterBits[0], adapterBits[1], slaves.Select(x => new Slave(x)));
            Action<string> log = quiet ? (Action<string>)(x => { }) : Console.WriteLine;

            using (Window.Open(title))
            {
                log(title + ": serving pipe " + PipeName);
                var next = Listen();
                while (true)
                {
                    var pipe = next;
                    pipe.WaitForConnection();
                    // The next instance listens before this one closes, so a client that comes
                    // meanwhile waits for it instead of being turned away.
                    next = Listen();
                    Serve(pipe, master, log);
                }
            }
        }

        private static NamedPipeServerStream Listen()
        {
            return new NamedPipeServerStream(PipeName, PipeDirection.InOut, NamedPipeServerStream.MaxAllowedServerInstances);
        }

        /// <summary>
        /// One connection carries one command; the replies follow it, and closing the pipe ends
        /// them.
        /// </summary>
        private static void Serve(NamedPipeServerStream pipe, Master master, Action<string> log)
        {
            using (pipe)
            {
                try
                {
                    var command = ReadString(pipe);
                    if (command == null)
                    {
                        return;
                    }
                    log("> " + command.TrimEnd('\r'));
                    foreach (var reply in master.Handle(command))
                    {
                        log("< " + reply.TrimEnd('\r'));
                        WriteString(pipe, reply);
                    }
                }
                catch (IOException ex)
                {
                    log(ex.Message);
                }
            }
        }

        /// <summary>
        /// A 2-byte big-endian length, then that many bytes of UTF-16 text; null at the end of the
        /// stream.
        /// </summary>
        private static string ReadString(Stream stream)
        {
            var header = ReadBytes(stream, 2);
            if (header == null)
            {
                return null;
            }
            var text = ReadBytes(stream, (header[0] << 8) | header[1]);
            return text == null ? null : Encoding.Unicode.GetString(text);
        }

        private static byte[] ReadBytes(Stream stream, int count)
        {
            var buffer = new byte[count];
            for (int offset = 0; offset < count;)
            {
                int read = stream.Read(buffer, offset, count - offset);
                if (read == 0)
                {
                    return null;
                }
                offset += read;
            }
            return buffer;
        }

        private static void WriteString(Stream stream, string value)
        {
            var text = Encoding.Unicode.GetBytes(value);
            stream.WriteByte((byte)(text.Length >> 8));
            stream.WriteByte((byte)text.Length);
            stream.Write(text, 0, text.Length);
            stream.Flush();
        }
    }

    /// <summary>
    /// The master's main window as the user32 stand-in (stubs/user32) sees it: a file named by
    /// the process id in user32-windows under the temporary folder, holding the window title.
    /// FindWindow finds it by the title; WM_SYSCOMMAND/SC_CLOSE removes it and ends the process.
    /// </summary>
    internal sealed class Window : IDisposable
    {
        private readonly string path;

        private Window(string path)
        {
            this.path = path;
        }

        public static Window Open(string title)
        {
            var folder = Path.Combine(Path.GetTempPath(), "user32-windows");
            Directory.CreateDirectory(folder);
            var path = Path.Combine(folder, Process.GetCurrentProcess().Id.ToString(System.Globalization.CultureInfo.InvariantCulture));
            File.WriteAllText(path, title);
            return new Window(path);
        }

        public void Dispose()
        {
            File.Delete(path);
        }
    }
}
