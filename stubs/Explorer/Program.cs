// Stand-in for Explorer.exe (the Windows file manager, which this machine lacks): "Explorer.exe /Select, <file>" shows the file's folder with the file selected.
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Explorer
{
    /// <summary>
    /// Usage: Explorer.exe [/Select,] path. Shows a window listing the files of the folder (of the
    /// file, with /Select), the named file selected. Backslashes in the path become slashes.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            string argument = string.Join(" ", args).Trim();
            bool select = argument.StartsWith("/Select,", StringComparison.OrdinalIgnoreCase);
            string path = (select ? argument.Substring("/Select,".Length) : argument).Trim().Trim('"').Replace('\\', '/');
            string folder = select ? Path.GetDirectoryName(path) : path;

            if (!Directory.Exists(folder))
            {
                Console.Error.WriteLine("No such folder: " + folder);
                return 1;
            }

            Application.EnableVisualStyles();
            var form = new Form { Text = folder, Width = 600, Height = 400 };
            var list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, HideSelection = false };
            list.Columns.Add("Name", 300);
            list.Columns.Add("Size", 100, HorizontalAlignment.Right);
            list.Columns.Add("Modified", 160);
            foreach (var file in new DirectoryInfo(folder).GetFileSystemInfos().OrderBy(x => x.Name))
            {
                var item = new ListViewItem(new[]
                {
                    file.Name,
                    file is FileInfo ? ((FileInfo)file).Length.ToString() : string.Empty,
                    file.LastWriteTime.ToString("g"),
                });
                item.Selected = select && string.Equals(file.FullName, Path.GetFullPath(path), StringComparison.Ordinal);
                list.Items.Add(item);
            }

            form.Controls.Add(list);
            Application.Run(form);
            return 0;
        }
    }
}
