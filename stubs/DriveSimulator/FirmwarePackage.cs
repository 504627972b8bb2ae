// Stand-in for the servo drive's firmware package: a zip with a firmware image (.efw) and the drive's description (.enc).
using System;
using System.IO;
using System.IO.Compression;

namespace DriveSimulator
{
    /// <summary>
    /// The image is the firmware header and identification block the drive's memory holds; the
    /// description goes in as plain XML. Entry times are fixed, so the same description always
    /// gives the same bytes.
    /// </summary>
    public static class FirmwarePackage
    {
        public static void Write(string descriptionPath, string packagePath)
        {
            var description = new DriveDescription(descriptionPath);
            var blocks = SimulatedDrive.BuildFirmwareHeader(description);
            var stamp = new DateTimeOffset(2020, 1, 1, 0, 0, 0, TimeSpan.Zero);
            using (var stream = File.Create(packagePath))
            using (var zip = new ZipArchive(stream, ZipArchiveMode.Create))
            {
                var image = zip.CreateEntry(description.Name + ".efw");
                image.LastWriteTime = stamp;
                using (var entry = image.Open())
                {
                    entry.Write(blocks[0], 0, blocks[0].Length);
                    entry.Write(blocks[1], 0, blocks[1].Length);
                }
                var enc = zip.CreateEntry(description.Name + ".enc");
                enc.LastWriteTime = stamp;
                using (var entry = enc.Open())
                {
                    var bytes = File.ReadAllBytes(descriptionPath);
                    entry.Write(bytes, 0, bytes.Length);
                }
            }
        }
    }
}
