/*
 * Extracts the first matching file entry of a zip archive into a new temp file and returns that
 * file's path. Entries are matched either by a substring of their name or by a case-insensitive
 * name ending. The overloads that take a path open the archive, delegate to the ZipFile overloads
 * and close it. The returned temp file is left for the caller to delete.
 */
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;

namespace BelbeZa.MotionBench.Connections.Domain
{
	public static class ZipFileExtensions
	{
		public static bool TryExtractEntryByName(this ZipFile zipFile, string filename, out string tempFileName)
		{
			if (zipFile == null) throw new ArgumentNullException("zipFile");
			tempFileName = null;
			
			foreach (ZipEntry zipEntry in zipFile)
			{
				// Contains is ordinal and case-sensitive, and only the first match in archive
				// order is extracted.
				if (zipEntry.IsFile && zipEntry.Name.Contains(filename))
				{
					// GetTempFileName already creates an empty file, which File.Create then
					// overwrites.
					var tempFile = Path.GetTempFileName();
					var entryBuffer = new byte[4096];
					var entryStream = zipFile.GetInputStream(zipEntry);
					using (var fileStream = File.Create(tempFile))
					{
						StreamUtils.Copy(entryStream, fileStream, entryBuffer);
					}
					tempFileName = tempFile;
					return true;
				}
			}
			return false;
		}

		public static bool TryExtractEntryByExtension(this ZipFile zipFile, string extension, out string tempFileName)
		{
			if (zipFile == null) throw new ArgumentNullException("zipFile");
			tempFileName = null;

			foreach (ZipEntry zipEntry in zipFile)
			{
				// The ending is matched without a dot, so "enc" also matches an entry named
				// "dataenc".
				if (zipEntry.IsFile && zipEntry.Name.EndsWith(extension, StringComparison.OrdinalIgnoreCase))
				{
					var tempFile = Path.GetTempFileName();
					var entryBuffer = new byte[4096];
					var entryStream = zipFile.GetInputStream(zipEntry);
					using (var fileStream = File.Create(tempFile))
					{
						StreamUtils.Copy(entryStream, fileStream, entryBuffer);
					}
					tempFileName = tempFile;
					return true;
				}
			}
			return false;
		}

		public static bool TryExtractEntryByExtension(string fileName, string extension, out string tempFileName)
		{
			ZipFile zipFile = null;
			tempFileName = null;
			try
			{
				// A missing file returns false instead of throwing, but an unreadable archive
				// still throws from the ZipFile constructor.
				if (!File.Exists(fileName)) return false;

				zipFile = new ZipFile(File.OpenRead(fileName));
				return TryExtractEntryByExtension(zipFile, extension, out tempFileName);
			}
			finally
			{
				// Closing in finally releases the file handle even when extraction throws.
				if (zipFile != null)
				{
					zipFile.IsStreamOwner = true; // to avoid exception for file.close insie sharp zip lib
					zipFile.Close();
				}
			}
		}

		/// <summary>
		/// The second argument is matched as a substring of entry names, not as a name ending.
		/// </summary>
		public static bool TryExtractEntryByName(string fileName, string extension, out string tempFileName)
		{
			ZipFile zipFile = null;
			tempFileName = null;
			try
			{
				if (!File.Exists(fileName)) return false;
				using (var fileStream = File.OpenRead(fileName))
				{
					zipFile = new ZipFile(fileStream);
					return TryExtractEntryByName(zipFile, extension, out tempFileName);
				}
			}
			finally
			{
				if (zipFile != null)
				{
					zipFile.IsStreamOwner = true; // to avoid exception for file.close insie sharp zip lib
					zipFile.Close();
				}
			}
		}
	}
}
