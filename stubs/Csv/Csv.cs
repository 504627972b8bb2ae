// Stand-in for the Csv library (CsvReader, CsvWriter; not served as a package): the members the CSV
// export plug-in calls, handed on to CsvHelper for RFC 4180 parsing and quoting.
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Csv
{
    /// <summary>
    /// One data row of a CSV text, its fields indexed from 0.
    /// </summary>
    public interface ICsvLine
    {
        string this[int index] { get; }
    }

    public static class CsvReader
    {
        /// <summary>
        /// Parses a whole CSV text. The first row is the header and is not returned; blank lines
        /// are skipped. Quoted fields may hold commas, doubled quotes and line breaks.
        /// </summary>
        public static IEnumerable<ICsvLine> ReadFromText(string text)
        {
            var lines = new List<ICsvLine>();
            using (var reader = new CsvHelper.CsvReader(new StringReader(text), CultureInfo.InvariantCulture))
            {
                if (reader.Read())
                {
                    reader.ReadHeader();
                    while (reader.Read())
                    {
                        lines.Add(new CsvLine(reader.Parser.Record));
                    }
                }
            }

            return lines;
        }

        private sealed class CsvLine : ICsvLine
        {
            private readonly string[] values;

            public CsvLine(string[] values)
            {
                this.values = values;
            }

            public string this[int index] => this.values[index];
        }
    }

    public static class CsvWriter
    {
        /// <summary>
        /// Writes the header row and then each line, comma separated, quoting the fields that
        /// need it. The writer is left open.
        /// </summary>
        public static void Write(TextWriter writer, string[] headers, IEnumerable<string[]> lines)
        {
            using (var csv = new CsvHelper.CsvWriter(writer, CultureInfo.InvariantCulture, true))
            {
                foreach (string header in headers)
                {
                    csv.WriteField(header);
                }

                csv.NextRecord();
                foreach (string[] line in lines)
                {
                    foreach (string field in line)
                    {
                        csv.WriteField(field);
                    }

                    csv.NextRecord();
                }
            }
        }
    }
}
