/*
 * Reads and writes strings as frames made of a two-byte big-endian length followed by that many
 * bytes of UTF-16 little-endian text. For example, "Hi" becomes 00 04 followed by four text bytes,
 * and WriteString returns 6.
 */
namespace BelbeZa.MotionBench.Connections.Gateways.Standalone
{
    using System;
    using System.IO;
    using System.Text;

    public class StreamString
    {
        private Stream stream;
        private UnicodeEncoding streamEncoding;

        public StreamString(Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream", "must not be null");
            }

            this.stream = stream;
            this.streamEncoding = new UnicodeEncoding();
        }

        public string ReadString()
        {
            // At end of stream ReadByte returns -1, which makes msb -256, so an empty string is
            // returned.
            int msb = this.stream.ReadByte() * 256;
            if (msb > -1)
            {
                msb += this.stream.ReadByte();
                var inBuffer = new byte[msb];
                int offset = 0;
                while (offset < msb)
                {
                    int read = this.stream.Read(inBuffer, offset, msb - offset);
                    if (read <= 0)
                    {
                        // If the stream ends early, only the bytes read so far are decoded.
                        break;
                    }

                    offset += read;
                }

                return this.streamEncoding.GetString(inBuffer, 0, offset);
            }

            return string.Empty;
        }

        public int WriteString(string value)
        {
            byte[] outBuffer = this.streamEncoding.GetBytes(value);
            int count = outBuffer.Length;
            // Text longer than 65535 bytes is cut to that length so the count fits the two-byte
            // header.
            if (count > ushort.MaxValue)
            {
                count = ushort.MaxValue;
            }

            this.stream.WriteByte((byte)(count / 256));
            this.stream.WriteByte((byte)(count & 255));
            this.stream.Write(outBuffer, 0, count);
            this.stream.Flush();

            return count + 2;
        }
    }
}
