// Stand-in for the servo drive (device): its memory, addressed in address-granularity units as the drive's XCP slave addresses it.
using System;
using System.Collections.Generic;
using System.Text;

namespace DriveSimulator
{
    /// <summary>
    /// Sparse memory; unwritten bytes read as zero. Address a covers the bytes
    /// a * granularity .. a * granularity + granularity - 1. Values are little-endian; an element
    /// takes at least one address unit, so a byte (or character) sits in the low byte of its unit.
    /// </summary>
    public sealed class MemoryImage
    {
        private const int PageBits = 10;
        private readonly Dictionary<long, byte[]> pages = new Dictionary<long, byte[]>();
        private readonly object sync = new object();

        public MemoryImage(int granularity)
        {
            Granularity = granularity;
        }

        public int Granularity { get; }

        /// <summary>Address units one element of the given byte size occupies.</summary>
        public int Stride(int size) => (size + Granularity - 1) / Granularity;

        public byte[] Read(uint address, int length)
        {
            var result = new byte[length];
            lock (sync)
            {
                long position = (long)address * Granularity;
                for (int i = 0; i < length; i++, position++)
                {
                    if (pages.TryGetValue(position >> PageBits, out var page))
                    {
                        result[i] = page[position & ((1 << PageBits) - 1)];
                    }
                }
            }
            return result;
        }

        public void Write(uint address, byte[] data, int offset = 0, int length = -1)
        {
            if (length < 0)
            {
                length = data.Length - offset;
            }
            lock (sync)
            {
                long position = (long)address * Granularity;
                for (int i = 0; i < length; i++, position++)
                {
                    if (!pages.TryGetValue(position >> PageBits, out var page))
                    {
                        page = new byte[1 << PageBits];
                        pages.Add(position >> PageBits, page);
                    }
                    page[position & ((1 << PageBits) - 1)] = data[offset + i];
                }
            }
        }

        /// <summary>Writes text one character per element, zero-terminated when room allows.</summary>
        public void WriteText(uint address, int count, string text)
        {
            var bytes = Encoding.ASCII.GetBytes(text ?? string.Empty);
            for (int i = 0; i < count; i++)
            {
                Write(address + (uint)(i * Stride(1)), new[] { i < bytes.Length ? bytes[i] : (byte)0 });
            }
        }

        /// <summary>Little-endian bytes of a raw value; 4-byte signed floats are taken as FLOAT32.</summary>
        public static byte[] Encode(int size, double raw, bool signed, bool isFloat = false)
        {
            if (isFloat)
            {
                return size == 8 ? BitConverter.GetBytes(raw) : BitConverter.GetBytes((float)raw);
            }
            raw = Math.Round(raw);
            long value = signed
                ? (long)Math.Max(Math.Min(raw, Math.Pow(2, size * 8 - 1) - 1), -Math.Pow(2, size * 8 - 1))
                : (long)(ulong)Math.Max(Math.Min(raw, Math.Pow(2, size * 8) - 1), 0);
            var bytes = new byte[size];
            for (int i = 0; i < size; i++)
            {
                bytes[i] = (byte)(value >> (8 * i));
            }
            return bytes;
        }
    }
}
