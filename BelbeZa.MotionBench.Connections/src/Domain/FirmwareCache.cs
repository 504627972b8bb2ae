/*
 * Keeps a small on-disk cache of firmware package files under the common application data folder,
 * indexed by an XML list of signature and file name entries. Add reads a package's signature,
 * copies the package in under a name built from that signature, evicts the first entry once more
 * than ten are held, and rewrites the index. Get looks a signature up and drops the entry if its
 * file has disappeared. Read loads the index once into a static list that Write replaces, so both
 * methods work on the same shared list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Slf;

namespace BelbeZa.MotionBench.Connections.Domain
{
	internal static class FirmwareCache
	{
		/// <summary>
		/// Creates the folder on every access if it is missing, so callers can write into the
		/// returned path straight away.
		/// </summary>
		private static string FolderPath
		{
			get
			{
				var commonAppData = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
				string folderPath = Path.Combine(commonAppData, "BelbeZa", "MotionBench", "Firmware");
				if (!Directory.Exists(folderPath))
				{
					Directory.CreateDirectory(folderPath);
				}
				return folderPath;
			}
		}

		private static List<FirmwareCacheEntry> entries;
		private static string FileName { get { return Path.Combine(FolderPath, "cache.xml"); } }

		public static string Get(FirmwareSignature key)
		{
			var cache = Read();

			// Signatures compare by checksum only, so packages with equal checksums but different
			// versions share one entry; SingleOrDefault throws if two stored entries match.
			var cachedFirmware = cache.SingleOrDefault(x => x.Signature.Equals(key));
			if (cachedFirmware.Signature != null && cachedFirmware.FileName != null)
			{
				string filePath = Path.Combine(FolderPath, cachedFirmware.FileName);
				// An entry whose file was deleted outside the cache is dropped and the index
				// persisted, so later lookups miss cleanly.
				if (!File.Exists(filePath))
				{
					// remove cached file
					cache.Remove(cachedFirmware);
					Write(cache);
					return null;
				}
				return filePath;
			}
			return null;
		}

		public static string Add(string fileName)
		{
			// A null signature means the package could not be opened or parsed, and nothing is
			// cached.
			var key = FirmwareSignature.Read(fileName);
			if (key == null) return null;

			var cache = Read();
			var cachedFirmware = cache.SingleOrDefault(x => x.Signature.Equals(key));
			if (cachedFirmware.Signature != null && cachedFirmware.FileName != null)
			{
				string filePath = Path.Combine(FolderPath, cachedFirmware.FileName);
				if (System.IO.File.Exists(filePath)) return filePath;

				cache.Remove(cachedFirmware);
			}

			// For example, version 1.2.3 with checksum 6699 gives "1_2_3_6699.amf".
			var targetFilename = key.ToString() + ".amf";
			try
			{
				// A failed copy is only logged; the entry is still added below.
				File.Copy(fileName, Path.Combine(FolderPath, targetFilename), true);
			}
			catch (UnauthorizedAccessException uaex)
			{
				LoggerService.GetLogger().Error(uaex);
			}
			catch (IOException ioex)
			{
				LoggerService.GetLogger().Error(ioex);
			}
			cache.Add(new FirmwareCacheEntry(key, targetFilename));

			// New entries are appended, so index 0 is the earliest added one still held, and the
			// list stays at ten entries.
			if (cache.Count > 10)
			{
				cachedFirmware = cache[0];
				string filePath = Path.Combine(FolderPath, cachedFirmware.FileName);
				try
				{
					if (File.Exists(filePath)) File.Delete(filePath);
				}
				catch (UnauthorizedAccessException uaex)
				{
					LoggerService.GetLogger().Error(uaex);
				}
				catch (IOException ioex)
				{
					LoggerService.GetLogger().Error(ioex);
				}
				cache.Remove(cachedFirmware);
			}

			Write(cache);

			return Path.Combine(FolderPath, targetFilename);
		}

		/// <summary>
		/// The index is loaded from disk only on the first call; later calls return the same static
		/// list, which callers change in place. A missing cache.xml gives an empty list.
		/// </summary>
		private static List<FirmwareCacheEntry> Read()
		{
			if (entries == null)
			{
				entries = new List<FirmwareCacheEntry>();

				var serializer = new XmlSerializer(entries.GetType(), new XmlRootAttribute("Cache"));
				if (File.Exists(FileName))
				{
					using (TextReader reader = new StreamReader(FileName))
					{
						entries = (List<FirmwareCacheEntry>)serializer.Deserialize(reader);
					}
				}
			}
			return entries;
		}

		private static void Write(List<FirmwareCacheEntry> cache)
		{
			if (cache != null)
			{
				var serializer = new XmlSerializer(cache.GetType(), new XmlRootAttribute("Cache"));
				using (TextWriter writer = new StreamWriter(FileName, false))
				{
					serializer.Serialize(writer, cache);
				}
			}
			// The static list is replaced even when cache is null, so the next Read reloads from
			// disk.
			entries = cache;
		}
	}
}
