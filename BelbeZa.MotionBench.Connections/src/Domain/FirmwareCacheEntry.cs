/*
 * Pairs a firmware signature with a file name as an XML-serializable Item element, and bases
 * equality, both operators and hashing on the signature alone.
 */
using System;
using System.Xml.Serialization;

namespace BelbeZa.MotionBench.Connections.Domain
{
	[XmlRoot("Item")]
	[XmlType("Item")]
	public struct FirmwareCacheEntry
	{
		public FirmwareCacheEntry(FirmwareSignature signature, string fileName)
			: this()
		{
			Signature = signature;
			FileName = fileName;
		}
		public FirmwareSignature Signature { get; set; }
		public string FileName { get; set; }



		public static bool operator ==(FirmwareCacheEntry left, FirmwareCacheEntry right)
		{
			if (((object)left) == null)
				return ((object)right) == null;
			return left.Equals(right);
		}

		public static bool operator !=(FirmwareCacheEntry left, FirmwareCacheEntry right)
		{
			return !(left == right);
		}

		/// <summary>
		/// FileName is not compared, so two entries naming different files for one signature count
		/// as equal and collide as keys.
		/// </summary>
		public bool Equals(FirmwareCacheEntry other)
		{
			return Signature.Equals(other.Signature);
		}

		public override bool Equals(object obj)
		{
			if (!(obj is FirmwareCacheEntry))
			{
				return false;
			}
			var t = (FirmwareCacheEntry)obj;
			return Equals(t);
		}

		/// <summary>
		/// Hashes only the signature, to stay consistent with Equals.
		/// </summary>
		public override int GetHashCode()
		{
			return Signature.GetHashCode();
		}
	}
}
