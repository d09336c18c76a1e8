using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Pritatro.CommonCPS.Common.CommonUtility.CSV
{
    /// <summary>
    /// Writes a CsvFile as UTF-8 CSV: the "sep=," line, the header, alias and range rows that are
    /// present, then the records. Fields holding a separator, quote or line break are quoted.
    /// </summary>
    public sealed class CsvWriter : IDisposable
    {
        public CsvWriter()
        {
            this.ReplaceCarriageReturnsAndLineFeedsFromFieldValues = true;
            this.WriteSeparator = true;
        }

        /// <summary>
        /// Line breaks inside a field are written as spaces.
        /// </summary>
        public bool ReplaceCarriageReturnsAndLineFeedsFromFieldValues { get; set; }

        /// <summary>
        /// The file starts with the "sep=," line.
        /// </summary>
        public bool WriteSeparator { get; set; }

        public void WriteCsv(CsvFile csvFile, string filePath)
        {
            using (var writer = new StreamWriter(filePath, false, Encoding.UTF8))
            {
                if (this.WriteSeparator)
                {
                    writer.WriteLine(CsvFile.CSVSeparatorDescription);
                }
                foreach (var row in new[] { csvFile.Headers, csvFile.HeaderAlias, csvFile.HeaderValidation }.Where(r => r.Count > 0))
                {
                    this.WriteRecord(writer, row);
                }
                foreach (var record in csvFile.Records)
                {
                    this.WriteRecord(writer, record.Fields);
                }
            }
        }

        private void WriteRecord(TextWriter writer, IEnumerable<string> fields)
        {
            writer.WriteLine(string.Join(CsvFile.CSVSeparator, fields.Select(this.ToCsvField)));
        }

        private string ToCsvField(string value)
        {
            value = value ?? string.Empty;
            if (this.ReplaceCarriageReturnsAndLineFeedsFromFieldValues)
            {
                value = value.Replace("\r\n", " ").Replace('\r', ' ').Replace('\n', ' ');
            }
            if (value.IndexOfAny(new[] { CsvFile.CSVSeparator[0], CsvFile.QuoteChar, '\r', '\n' }) >= 0)
            {
                string quote = CsvFile.QuoteChar.ToString();
                value = quote + value.Replace(quote, quote + quote) + quote;
            }
            return value;
        }

        public void Dispose()
        {
        }
    }
}
