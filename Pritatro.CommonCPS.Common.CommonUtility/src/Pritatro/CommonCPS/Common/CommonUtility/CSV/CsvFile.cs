using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Pritatro.CommonCPS.Common.CommonUtility.CSV
{
    /// <summary>
    /// Class providing code to read/write CSV files
    /// </summary>
    [Serializable]
    public sealed class CsvFile
    {
        /// <summary>
        /// Collection of headers for the file
        /// </summary>
        public readonly List<string> Headers = new List<string>();

        /// <summary>
        /// Collection of headers alias for the file
        /// </summary>
        public readonly List<string> HeaderAlias = new List<string>(); //title

        /// <summary>
        /// Collection of header validation for the file
        /// </summary>
        public readonly List<string> HeaderValidation = new List<string>();

        /// <summary>
        /// Collection of all of the rows of data in the file
        /// </summary>
        public readonly CsvRecords Records = new CsvRecords();

        /// <summary>
        /// CSV Separator description
        /// </summary>
        public const string CSVSeparatorDescription = "sep=,";

        /// <summary>
        /// CSV Separator
        /// </summary>
        public const string CSVSeparator = ",";

        /// <summary>
        /// Quote Character
        /// </summary>
        public const char QuoteChar = '"';

        /// <summary>
        /// Retrieve a row of data
        /// </summary>
        /// <param name="recordIndex">Zero-based ordinal for a data row</param>
        /// <value>Record object for the indicated row</value>
        public CsvRecord this[int recordIndex]
        {
            get
            {
                return (this.Records[recordIndex]);
            }
        }


        /// <summary>
        /// Retrieve row and field by ordinal
        /// </summary>
        /// <param name="recordIndex">Zero-based row index (not including header row)</param>
        /// <param name="fieldIndex">Zero-based field index</param>
        /// <returns>Contents of the desired row field</returns>
        /// <returns>String value of the indexed field</returns>
        public String this[int recordIndex, int fieldIndex]
        {
            get
            {
                return (this.Records[recordIndex].Fields[fieldIndex]);
            }
            set
            {
                this.Records[recordIndex].Fields[fieldIndex] = value;
            }
        }


        /// <summary>
        /// Retrieve row by name
        /// </summary>
        /// <param name="recordIndex">Zero-based row index (not including header row)</param>
        /// <param name="fieldName">Header name of desired column</param>
        /// <returns>Contents of the desired row field</returns>
        public String this[int recordIndex, String fieldName]
        {
            get
            {
                CsvRecord row = this.Records[recordIndex];
                // A name that is not found leaves the index at -1, and null is returned.
                int matchingColumnIndex = -1;
                for (int iCol = 0; iCol < this.Headers.Count; ++iCol)
                {
                    if (this.Headers[iCol].Equals(fieldName, StringComparison.Ordinal))
                    {
                        matchingColumnIndex = iCol;
                        break;
                    }
                }
                if (matchingColumnIndex >= 0 && matchingColumnIndex < row.Fields.Count)
                    return (row.Fields[matchingColumnIndex]);
                else
                    return (null);
            }
            set
            {
                CsvRecord row = this.Records[recordIndex];
                int matchingColumnIndex = -1;
                for (int iCol = 0; iCol < this.Headers.Count; ++iCol)
                {
                    if (this.Headers[iCol].Equals(fieldName, StringComparison.Ordinal))
                    {
                        matchingColumnIndex = iCol;
                        break;
                    }
                }
                // An unknown field name leaves the index at -1, and the assignment throws
                // ArgumentOutOfRangeException.
                row.Fields[matchingColumnIndex] = value;
            }
        }

        /// <summary>
        /// Is header validation avaliable?
        /// </summary>
        public bool HasHeaderRangeRow { get; set; }

        /// <summary>
        /// How many headers are there in the file?
        /// </summary>
        /// <value>Header count</value>
        public int HeaderCount
        {
            get
            {
                return (this.Headers.Count);
            }
        }

        /// <summary>
        /// How many rows of data are there in the file
        /// </summary>
        /// <value>Row count</value>
        public int RecordCount
        {
            get
            {
                return (this.Records.Count);
            }
        }

        /// <summary>
        /// UTF-8 encoding by default
        /// </summary>
        /// <param name="filePath">File to read</param>
        /// <param name="hasHeaderRow">True if CSV file has header row</param>
        /// <param name="hasHeaderAlias">True if CSV file has header alias</param>
        public void Populate(String filePath, bool hasHeaderRow, bool hasHeaderAlias)
        {
            this.Populate(filePath, (Encoding)null, hasHeaderRow, hasHeaderAlias, false);
        }

        /// <summary>
        /// Read the indicated file
        /// </summary>
        /// <param name="filePath">File to read</param>
        /// <param name="hasHeaderRow">True if CSV file has header row</param>
        /// <param name="hasHeaderAlias">True if CSV file has header alias</param>
        /// <param name="trimColumns">True if leading and trailing spaces should be trimmed from unquoted columns</param>
        public void Populate(String filePath, bool hasHeaderRow, bool hasHeaderAlias, bool trimColumns)
        {
            this.Populate(filePath
                , (Encoding)null
                , hasHeaderRow
                , hasHeaderAlias
                , trimColumns);
        }

        /// <summary>
        /// Read the indicated file
        /// </summary>
        /// <param name="filePath">File to read</param>
        /// <param name="encoding">Encoding override</param>
        /// <param name="hasHeaderRow">True if CSV file has header row</param>
        /// <param name="hasHeaderAlias">True if CSV file has header alias</param>
        /// <param name="trimColumns">True if leading and trailing spaces should be trimmed from unquoted columns</param>
        public void Populate(String filePath, Encoding encoding, bool hasHeaderRow, bool hasHeaderAlias, bool trimColumns)
        {
            using (CsvReader rdr = new CsvReader(filePath, encoding))
            {
                rdr.HasHeaderRow = hasHeaderRow;
                rdr.HasHeaderAlias = hasHeaderAlias;
                // HasHeaderRangeRow is passed on to the reader.
                rdr.HasHeaderRangeRow = this.HasHeaderRangeRow;
                rdr.TrimColumns = trimColumns;
                this.PopulateCsvFile(rdr);
            }
        }

        /// <summary>
        /// Populate the CsvFile using the UTF-8 encoding
        /// </summary>
        /// <param name="stream">Stream to read</param>
        /// <param name="hasHeaderRow">True if first row in CSV file contains headers</param>
        /// <param name="hasHeaderAlias">True if second row in CSV file contains columns alias</param>
        public void Populate(Stream stream, bool hasHeaderRow, bool hasHeaderAlias)
        {
            this.Populate(stream, (Encoding)null, hasHeaderRow, hasHeaderAlias, false);
        }

        /// <summary>
        /// Populate the CsvFile using the UTF-8 encoding
        /// </summary>
        /// <param name="stream">Stream to read</param>
        /// <param name="hasHeaderRow">True if first row in CSV file contains headers</param>
        /// <param name="hasHeaderAlias">True if second row in CSV file contains columns alias</param>
        /// <param name="trimColumns">True if leading and trailing spaces should be trimmed from unquoted columns</param>
        public void Populate(Stream stream, bool hasHeaderRow, bool hasHeaderAlias, bool trimColumns)
        {
            this.Populate(stream
                , (Encoding)null
                , hasHeaderRow
                , hasHeaderAlias
                , trimColumns);
        }

        /// <summary>
        /// Populate the CsvFile using the specified encoding
        /// </summary>
        /// <param name="stream">Stream to read</param>
        /// <param name="encoding">Encoding for file (default is UTF-8)</param>
        /// <param name="hasHeaderRow">True if first row in CSV file contains headers</param>
        /// <param name="hasHeaderAlias">True if second row in CSV file contains columns alias</param>
        /// <param name="trimColumns">True if leading and trailing spaces should be trimmed from unquoted columns</param>
        public void Populate(Stream stream, Encoding encoding, bool hasHeaderRow, bool hasHeaderAlias, bool trimColumns)
        {
            CsvReader rdr = new CsvReader(stream, encoding);
            rdr.HasHeaderRow = hasHeaderRow;
            rdr.HasHeaderAlias = hasHeaderAlias;
            rdr.HasHeaderRangeRow = this.HasHeaderRangeRow;
            rdr.TrimColumns = trimColumns;
            using (rdr)
            {
                this.PopulateCsvFile(rdr);
            }
        }

        /// <summary>
        /// Populate this CsvFile using a string using the UTF-8 encoding
        /// </summary>
        /// <param name="hasHeaderRow">True if CSV file has header row</param>
        /// <param name="hasHeaderAlias">True if CSV file has header alias</param>
        /// <param name="csvContent">CSV file in string format</param>
        public void Populate(bool hasHeaderRow, bool hasHeaderAlias, String csvContent)
        {
            this.Populate(hasHeaderRow, hasHeaderAlias, csvContent, (Encoding)null, false);
        }

        /// <summary>
        /// Populate the CsvFile using the UTF-8 encoding
        /// </summary>
        /// <param name="hasHeaderRow">True if CSV file has header row</param>
        /// <param name="hasHeaderAlias">True if CSV file has header alias</param>
        /// <param name="csvContent">CSV file as string</param>
        /// <param name="trimColumns">True if leading and trailing spaces should be trimmed from unquoted columns</param>
        public void Populate(bool hasHeaderRow, bool hasHeaderAlias, String csvContent, bool trimColumns)
        {
            this.Populate(hasHeaderRow, hasHeaderAlias, csvContent
                , (Encoding)null
                , trimColumns);
        }

        /// <summary>
        /// Populate the CsvFile using the specified encoding
        /// </summary>
        /// <param name="hasHeaderRow">True if CSV file has header row</param>
        /// <param name="hasHeaderAlias">True if CSV file has header alias</param>
        /// <param name="csvContent">CSV file as string</param>
        /// <param name="encoding">Encoding for file (default is UTF-8)</param>
        /// <param name="trimColumns">True if leading and trailing spaces should be trimmed from unquoted columns</param>
        public void Populate(bool hasHeaderRow, bool hasHeaderAlias, String csvContent, Encoding encoding, bool trimColumns)
        {
            using (CsvReader reader = new CsvReader(encoding, csvContent))
            {
                reader.HasHeaderRow = hasHeaderRow;
                reader.HasHeaderAlias = hasHeaderAlias;
                reader.HasHeaderRangeRow = this.HasHeaderRangeRow;
                reader.TrimColumns = trimColumns;
                this.PopulateCsvFile(reader);
            }
        }

        /// <summary>
        /// Populate the CSV file programmatically. This method is intended for use
        /// in creating CSV files and writing them back out.
        /// There can be double quotes with other characters inside a field without constraint.
        /// There can be new lines inside a field without constraint.
        /// By default UTF-8 encoding
        /// </summary>
        /// <param name="hasHeaderRow">True if CSV file has header row</param>
        /// <param name="headers">Collection of headers</param>
        /// <param name="rows">Collection of rows of data, with elements in the header</param>
        public void Populate(bool hasHeaderRow, List<String> headers, List<List<String>> rows)
        {
            if (rows == null)
            {
                throw new System.ArgumentException();
            }

            if (hasHeaderRow && headers == null)
            {
                throw new System.ArgumentException();
            }

            // HeaderAlias and HeaderValidation are not cleared here, so earlier values remain.
            this.Headers.Clear();
            this.Records.Clear();

            if (hasHeaderRow)
            {
                headers.ForEach(h =>
                {
                    this.Headers.Add(h);
                });
            }

            foreach (List<String> rowData in rows)
            {
                CsvRecord record = new CsvRecord();
                rowData.ForEach(cellValue =>
                {
                    record.Fields.Add(cellValue);
                });
                this.Records.Add(record);
            }
        }

        /// <summary>
        /// Populate this CsvFile using the options specified in the objected CSV reader.
        /// </summary>
        /// <param name="reader">CsvReader object for an open file</param>
        private void PopulateCsvFile(CsvReader reader)
        {
            // HeaderValidation is not cleared, so a second Populate adds to the earlier range row.
            this.Headers.Clear();
            this.HeaderAlias.Clear();
            this.Records.Clear();

            bool header = false;
            bool headerAlias = false;
            bool headerValidation = false;
            while (reader.ReadNextRecord())
            {
                // Rows are consumed in a fixed order: header, then alias, then range row, then
                // data. Each special row is taken once, and only when its flag is set.
                if ((reader.HasHeaderRow == true) && ((header) == false))
                {
                    reader.Fields.ForEach(cellValue =>
                    {
                        // Header, alias and range values are trimmed; data fields are stored as
                        // the reader returns them.
                        this.Headers.Add(cellValue.Trim());
                    });
                    header = true;
                }
                else if ((reader.HasHeaderAlias == true) && ((headerAlias) == false))
                {
                    if (reader.Fields != null)
                    {
                        reader.Fields.ForEach(aliasField =>
                        {
                            this.HeaderAlias.Add(aliasField.Trim());
                        });
                    }

                    headerAlias = true;
                }
                else if ((reader.HasHeaderRangeRow == true) && ((headerValidation) == false))
                {
                    if (reader.Fields != null)
                    {
                        reader.Fields.ForEach(validationField =>
                        {
                            this.HeaderValidation.Add(validationField.Trim());
                        });
                    }

                    headerValidation = true;
                }
                else
                {
                    if (reader.Fields != null)
                    {
                        // Rows with no fields are dropped.
                        if (reader.Fields.Count != 0)
                        {
                            CsvRecord record = new CsvRecord();
                            reader.Fields.ForEach(cellValue =>
                            {
                                record.Fields.Add(cellValue);
                            });

                            // Rows whose first field starts with "//" are treated as comments and
                            // skipped.
                            if (record.Fields[0].StartsWith("//", StringComparison.Ordinal))
                            {
                                // do not import
                            }
                            else
                            {
                                //all in a row
                                this.Records.Add(record);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Takes inputs and exports them into a CSV file.
        /// </summary>
        /// <param name="fileName">Filename of document</param>
        /// <param name="headerList">List of headers, null indicates no header row</param>
        /// <param name="dataRecords">Actual data to dump into the file</param>
        /// <param name="headerListAlias"></param>
        /// <param name="headerValidationList">Validation for first data row.</param>
        public void ExportToCSV(string fileName, List<string> headerList, List<List<string>> dataRecords, List<string> headerListAlias = null, List<string> headerValidationList = null)
        {
            // The lists this instance already holds are replaced by the given values.
            using (CsvWriter wrt = new CsvWriter())
            {
                Headers.Clear();
                HeaderAlias.Clear();
                HeaderValidation.Clear();
                Records.Clear();

                //Set headers if present
                if (headerList != null)
                    Headers.AddRange(headerList);

                //Set header alias if present.
                if (headerListAlias != null)
                    HeaderAlias.AddRange(headerListAlias);

                //Set header validation values if prsent.
                if (headerValidationList != null)
                    HeaderValidation.AddRange(headerValidationList);

                //Set data records
                if (dataRecords != null)
                {
                    foreach (var record in dataRecords)
                    {
                        var csvRecord = new CsvRecord();
                        csvRecord.Fields.AddRange(record);
                        Records.Add(csvRecord);
                    }
                }

                //Save
                wrt.WriteCsv(this, fileName);
            }
        }

        /// <summary>
        /// Takes inputs and exports them into a CSV file.
        /// </summary>
        /// <param name="fileName">Filename of document</param>
        /// <param name="headerList">List of headers, null indicates no header row</param>
        /// <param name="headerListAlias">Special headers(RangeRow)</param>
        /// <param name="headerValidationList">Validation for first data row.</param>
        /// <param name="dataRecords">Actual data to dump into the file</param>
        public void ExportToCSV(string fileName, string[] headerList, string[] headerListAlias, string[] headerValidationList, object[,] dataRecords)
        {
            using (CsvWriter wrt = new CsvWriter())
            {
                // This overload keeps line breaks inside fields and leaves out the "sep=," line.
                wrt.ReplaceCarriageReturnsAndLineFeedsFromFieldValues = false;
                wrt.WriteSeparator = false;
                Headers.Clear();
                HeaderAlias.Clear();
                HeaderValidation.Clear();
                Records.Clear();
                //Set headers if present
                if (headerList != null)
                    Headers.AddRange(headerList);

                if (headerListAlias != null)
                    HeaderAlias.AddRange(headerListAlias);

                if (headerValidationList != null)
                    HeaderValidation.AddRange(headerValidationList);
                //Set data records
                if (dataRecords != null)
                {
                    for (int i = 0; i < dataRecords.GetLength(0); i++)
                    {
                        var csvRecord = new CsvRecord();
                        // Every row gets exactly as many fields as the array's second dimension.
                        // Null entries become empty strings.
                        for (int j = 0; j < dataRecords.GetLength(1); j++)
                        {
                            csvRecord.Fields.Add((dataRecords[i, j] != null) ? dataRecords[i, j].ToString() : "");
                        }
                        Records.Add(csvRecord);
                    }
                }

                //Save
                wrt.WriteCsv(this, fileName);
            }
        }

    }
}
