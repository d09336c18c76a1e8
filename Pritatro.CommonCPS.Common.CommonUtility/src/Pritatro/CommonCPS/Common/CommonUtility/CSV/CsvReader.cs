using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Pritatro.CommonCPS.Common.CommonUtility.CSV
{
    /// <summary>
    /// Reads CSV records one at a time from a file, a stream or a string (UTF-8 unless an encoding
    /// is given). Quoted fields may hold separators, doubled quotes and line breaks. A leading
    /// "sep=," line, as CsvWriter writes it, is skipped.
    /// </summary>
    public sealed class CsvReader : IDisposable
    {
        private readonly TextReader reader;
        private bool firstRecord = true;

        public CsvReader(string filePath, Encoding encoding)
            : this(new StreamReader(filePath, encoding ?? Encoding.UTF8))
        {
        }

        public CsvReader(Stream stream, Encoding encoding)
            : this(new StreamReader(stream, encoding ?? Encoding.UTF8))
        {
        }

        public CsvReader(Encoding encoding, string csvContent)
            : this(new StreamReader(new MemoryStream((encoding ?? Encoding.UTF8).GetBytes(csvContent)), encoding ?? Encoding.UTF8))
        {
        }

        private CsvReader(TextReader reader)
        {
            this.reader = reader;
        }

        public bool HasHeaderRow { get; set; }

        public bool HasHeaderAlias { get; set; }

        public bool HasHeaderRangeRow { get; set; }

        /// <summary>
        /// Trims leading and trailing spaces from unquoted fields.
        /// </summary>
        public bool TrimColumns { get; set; }

        /// <summary>
        /// The fields of the record last read.
        /// </summary>
        public List<string> Fields { get; private set; }

        /// <summary>
        /// Reads the next record into Fields; false at the end of the input.
        /// </summary>
        public bool ReadNextRecord()
        {
            string line = this.reader.ReadLine();
            if (this.firstRecord && line == CsvFile.CSVSeparatorDescription)
            {
                line = this.reader.ReadLine();
            }
            this.firstRecord = false;
            if (line == null)
            {
                this.Fields = null;
                return false;
            }

            var fields = new List<string>();
            var field = new StringBuilder();
            bool quoted = false, wasQuoted = false;
            int i = 0;
            while (true)
            {
                if (i == line.Length)
                {
                    if (quoted)
                    {
                        // A quoted field goes on over the line break.
                        string next = this.reader.ReadLine();
                        if (next != null)
                        {
                            field.Append(Environment.NewLine);
                            line = next;
                            i = 0;
                            continue;
                        }
                    }
                    fields.Add(this.EndField(field, wasQuoted));
                    break;
                }

                char c = line[i++];
                if (quoted)
                {
                    if (c == CsvFile.QuoteChar && i < line.Length && line[i] == CsvFile.QuoteChar)
                    {
                        field.Append(c);
                        i++;
                    }
                    else if (c == CsvFile.QuoteChar)
                    {
                        quoted = false;
                    }
                    else
                    {
                        field.Append(c);
                    }
                }
                else if (c == CsvFile.QuoteChar && field.ToString().Trim().Length == 0)
                {
                    field.Clear();
                    quoted = wasQuoted = true;
                }
                else if (c == CsvFile.CSVSeparator[0])
                {
                    fields.Add(this.EndField(field, wasQuoted));
                    field.Clear();
                    wasQuoted = false;
                }
                else
                {
                    field.Append(c);
                }
            }

            this.Fields = fields;
            return true;
        }

        private string EndField(StringBuilder field, bool wasQuoted)
        {
            string value = field.ToString();
            return (this.TrimColumns && !wasQuoted) ? value.Trim() : value;
        }

        public void Dispose()
        {
            this.reader.Dispose();
        }
    }
}
