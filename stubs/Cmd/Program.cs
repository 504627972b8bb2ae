// Stand-in for cmd.exe (the Windows command interpreter, which this machine lacks): runs "cmd.exe /c <command>" through /bin/sh.
using System;
using System.Diagnostics;
using System.Linq;

namespace Cmd
{
    /// <summary>
    /// Usage: cmd.exe /c command. The words after /c are the command; backslashes (Windows path
    /// separators) become slashes. The command runs in /bin/sh with this process's standard
    /// streams; its exit code is this one's.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            int index = Array.FindIndex(args, x => string.Equals(x, "/c", StringComparison.OrdinalIgnoreCase));
            if (index < 0)
            {
                Console.Error.WriteLine("Usage: cmd.exe /c command");
                return 1;
            }

            string command = string.Join(" ", args.Skip(index + 1)).Replace('\\', '/');

            // Mono splits the arguments as a POSIX shell does, so the command goes in single quotes.
            var startInfo = new ProcessStartInfo("/bin/sh", "-c '" + command.Replace("'", "'\\''") + "'")
            {
                UseShellExecute = false,
            };
            using (var process = Process.Start(startInfo))
            {
                process.WaitForExit();
                return process.ExitCode;
            }
        }
    }
}
