/*
 * Identifies a firmware package by the version and CRC read from a module description inside its
 * zip archive. Read extracts the first entry whose name ends in "enc" to a temp file. It tries
 * AESEncryptor.LoadXmlDocument and falls back to a plain XML load when that returns false. It then
 * parses the epk and firmware_crc16 values and deletes the temp file. Validate only checks that an
 * archive holds both an efw and an enc entry, without extracting anything. Equality and hashing
 * use the checksum alone, which lets a signature serve as a lookup key.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml.Serialization;
using LORREVEX;
using Slf;

namespace BelbeZa.MotionBench.Connections.Domain
{
	public class FirmwareSignature : IEquatable<FirmwareSignature>
	{
		public FirmwareSignature()
		{
		}

		public FirmwareSignature(Version version, int checksum)
		{
			Version = version;
			Checksum = checksum;
		}

		/// <summary>
		/// System.Version cannot be written by XmlSerializer, so it is hidden and round-tripped as
		/// a string through VersionSerialized; Version.Parse throws on a malformed stored value.
		/// </summary>
		[XmlIgnore]
		public Version Version { get; set; }
		[XmlElement("Version")]
		public string VersionSerialized
		{
			get
			{
				if (Version == null) return null;
				return Version.ToString();
			}
			set
			{
				if (value == null)
				{
					Version = null;
					return;
				}
				Version = Version.Parse(value);
			}
		}

		public int Checksum { get; set; }

		public static FirmwareSignature Read(string fileName)
		{
			FirmwareSignature key = null;

			// extract enc from zip to READ it
			string tempFile;
			// Returns null when the file is missing or has no enc entry; this runs outside the
			// try, so errors from opening the archive reach the caller.
			if (!ZipFileExtensions.TryExtractEntryByExtension(fileName, "enc", out tempFile)) return null;

			try
			{
				var document = new System.Xml.XmlDocument();
				// With no resolver, external DTDs and entities named by the document are not
				// fetched.
				document.XmlResolver = null;

				if (!AESEncryptor.LoadXmlDocument(tempFile, (Stream stream) => { document.Load(stream); }))
				{
					document.Load(tempFile);
				}

				// Only the first module element anywhere in the document is read.
				var root = document.SelectSingleNode("//module[position()=1]");
				if (root != null)
				{
					var moduleParams = root.SelectSingleNode("mod_par");
					if (moduleParams != null)
					{
						var epk = moduleParams.SelectSingleNode("epk");
						if (epk != null)
						{
							// epk is xx.yy.zz_build
							var epkValue = epk.InnerText.Trim();
							var underscoreIndex = epkValue.IndexOf('_');
							Version version;
							// For example, "1.2.3A_0042" keeps "1.2.3A", trims the trailing A to
							// "1.2.3" and parses Version 1.2.3; no underscore, or one at index 0,
							// leaves key null.
							if (underscoreIndex > 0 && Version.TryParse(epkValue.Substring(0, underscoreIndex).TrimEnd(new[] { 'A', 'B' }), out version))
							{
								var checksum = moduleParams.SelectSingleNode("firmware_crc16");
								int checksumValue;
								// The CRC is hex text, so "1A2B" becomes 6699; a missing or
								// non-hex value leaves key null.
								if (checksum != null && int.TryParse(checksum.InnerText.Trim(), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out checksumValue))
								{
									key = new FirmwareSignature(version, checksumValue);
								}
							}
						}
					}
				}
			}
			catch (System.Xml.XmlException xex)
			{
				LoggerService.GetLogger().Error(xex);
			}
			catch (UnauthorizedAccessException uaex)
			{
				LoggerService.GetLogger().Error(uaex);
			}
			catch (IOException ioex)
			{
				LoggerService.GetLogger().Error(ioex);
			}

			// The temp file is removed whether or not parsing produced a key; failures to delete
			// are only logged.
			try
			{
				if (tempFile != null && File.Exists(tempFile))
				{
					File.Delete(tempFile);
				}
			}
			catch (UnauthorizedAccessException uaex)
			{
				LoggerService.GetLogger().Error(uaex);
			}
			catch (IOException ioex)
			{
				LoggerService.GetLogger().Error(ioex);
			}

			return key;
		}

		/// <summary>
		/// Returns true only when at least one file entry ends in efw and another ends in enc,
		/// compared case-insensitively; the loop stops once both are seen.
		/// </summary>
		public static bool Validate(string fileName)
		{
			ICSharpCode.SharpZipLib.Zip.ZipFile zipFile = null; // must use sharp zip to avoid writing files
			bool containsEfw = false;
			bool containsEnc = false;
			try
			{
				zipFile = new ICSharpCode.SharpZipLib.Zip.ZipFile(File.OpenRead(fileName));
				foreach (ICSharpCode.SharpZipLib.Zip.ZipEntry zipEntry in zipFile)
				{
					if (zipEntry.IsFile)
					{
						if (zipEntry.Name.EndsWith("efw", StringComparison.OrdinalIgnoreCase))
						{
							containsEfw = true;
						}
						else if (zipEntry.Name.EndsWith("enc", StringComparison.OrdinalIgnoreCase))
						{
							containsEnc = true;
						}
						if (containsEfw && containsEnc) break;
					}
				}
			}
			catch (Exception ex)
			{
				// Exact type comparison means subclasses of these two types are rethrown, as is
				// any other error such as FileNotFoundException for a missing file.
				if (ex.GetType() == typeof(ICSharpCode.SharpZipLib.Zip.ZipException) ||
					ex.GetType() == typeof(UnauthorizedAccessException))
				{
					LoggerService.GetLogger().Error(ex);
					return false;
				}
				else
				{
					throw;
				}
			}
			finally
			{
				if (zipFile != null)
				{
					// With IsStreamOwner set, Close also closes the FileStream opened above.
					zipFile.IsStreamOwner = true;
					zipFile.Close();
				}
			}
			if (containsEfw && containsEnc)
			{
				return true;
			}
			return false;
		}

		// required methods for dictionary use

		public override int GetHashCode()
		{
			// Hashing and both Equals overloads use only Checksum, so they agree with each other
			// and Version plays no part in identity.
			return Checksum.GetHashCode();
		}

		public bool Equals(FirmwareSignature other)
		{
			if (other == null) return false;
			return Checksum.Equals(other.Checksum);
		}

		public override bool Equals(object obj)
		{
			var firmwareSignature = obj as FirmwareSignature;
			return firmwareSignature != null && Checksum == firmwareSignature.Checksum;
		}

		public override string ToString()
		{
			// Version 1.2.3 with checksum 6699 gives "1_2_3_6699"; Revision is dropped, a two-part
			// version prints -1 for Build, and a null Version throws.
			return String.Format(CultureInfo.InvariantCulture, "{0}_{1}_{2}_{3}", Version.Major, Version.Minor, Version.Build, Checksum);
		}
	}
}
