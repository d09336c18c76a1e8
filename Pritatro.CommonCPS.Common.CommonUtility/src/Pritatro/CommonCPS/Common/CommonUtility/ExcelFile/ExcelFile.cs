using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using System;
using System.Collections.Generic;
using System.IO;
using Pritatro.CommonCPS.Common.CommonUtility.CSV;

namespace Pritatro.CommonCPS.Common.CommonUtility.ExcelFile
{
    /// <summary>
    /// This file contains excel logic.It's implementats the same functionalty of CSV class.
    /// </summary>
    public sealed class ExcelFile
    {
        #region Exporting methods

        /// <summary>
        /// Takes inputs and exports them into an Excel workbook.
        /// </summary>
        /// <param name="fileName">Filename of document</param>
        /// <param name="headerList">List of headers, null indicates no header row</param>
        /// <param name="dataRecords">Actual data to dump into the spreadsheet</param>
        /// <param name="headerListAlias">List of selore headers(RangeRow)</param>
        public void ExportToExcel(string fileName, IList<string> headerList, List<List<string>> dataRecords, List<string> headerListAlias = null)
        {
            // The extension check is case-sensitive, so ".XLSX" is rejected.
            if (!IsFileExcelExtension(fileName))
                throw new FileFormatException("File is not a valid Excel format");
            // handling value issue

            IWorkbook workbook = (fileName.EndsWith(".xlsx")) ? (IWorkbook)new XSSFWorkbook() : (IWorkbook)new HSSFWorkbook();
            try
            {
                //Sheet set up
                ISheet sheet = workbook.CreateSheet();
                int currentRow = 0;

                //Add headers if present
                if (headerList != null)
                {
                    IRow workSheetRow = sheet.CreateRow(currentRow);
                    ApplyRowStyle(workbook, workSheetRow, isHeader: true);
                    FillHeaderRow(headerList, workSheetRow);
                    ++currentRow;
                }

                //Add header alias names.
                if (headerListAlias != null)
                {
                    IRow workSheetRow = sheet.CreateRow(currentRow);
                    ApplyRowStyle(workbook, workSheetRow, isHeader: true);
                    FillHeaderRow(headerListAlias, workSheetRow);
                    ++currentRow;
                }

                //Fill in actual data
                if (dataRecords != null)
                {
                    for (int i = 0; i < dataRecords.Count; i++)
                    {
                        // Data rows start below however many header rows were written, so the
                        // first data row is at 0, 1 or 2.
                        IRow workSheetRow = sheet.CreateRow(i + currentRow);
                        List<string> dataRow = dataRecords[i];
                        ApplyRowStyle(workbook, workSheetRow);
                        for (int j = 0; j < dataRow.Count; j++)
                        {
                            //Add column
                            ICell desiredCell = workSheetRow.CreateCell(j, CellType.Numeric);
                            // Null and empty values both become an empty string cell.
                            if (String.IsNullOrEmpty(dataRow[j]))
                            {
                                desiredCell.SetCellValue(string.Empty);
                            }
                            else
                            {
                                desiredCell.SetCellValue(dataRow[j]);
                            }

                            //Apply appropriate style, used to color rows and handle values
                            desiredCell.CellStyle = workSheetRow.RowStyle;
                        }
                    }
                }

                //Set all columns to autoresize
                for (int i = 0; sheet.GetRow(0) != null && i < sheet.GetRow(0).PhysicalNumberOfCells; i++)
                    sheet.AutoSizeColumn(i);

                //Done setting up spreadsheet and placing data, attempt to save
                using (FileStream fs = System.IO.File.Create(fileName))
                {
                    workbook.Write(fs);
                }

            }
            finally
            {
                // Close runs even when the write throws, so the workbook's resources are released.
                workbook.Close();
            }
        }

        /// <summary>
        /// Header cells get the row's header style; that style must already have been set by
        /// ApplyRowStyle.
        /// </summary>
        private static void FillHeaderRow(IList<string> headerList, IRow row)
        {
            for (int j = 0; j < headerList.Count; j++)
            {
                ICell desiredCell = row.CreateCell(j, CellType.Numeric);
                desiredCell.SetCellValue(headerList[j]);
                desiredCell.CellStyle = row.RowStyle;
            }
        }


        /// <summary>
        /// Makes all the necessary calls to apply the necessary style to the passed in row.
        /// Note: potentially wasteful to call for each row but not sure handling alternating rows
        /// any other way.
        /// </summary>
        /// <param name="workbook">Containing workbook, can't call driectly on Row right now for some reason.</param>
        /// <param name="row">Row in question for styling</param>
        /// <param name="isHeader">True if row being applied is a header, otherwise false.</param>
        public static void ApplyRowStyle(IWorkbook workbook, IRow row, bool isHeader = false)
        {
            //Data rows reuse the style of the data row two above, which has the same background color.
            if (!isHeader && row.RowNum >= 2)
            {
                IRow previous = row.Sheet.GetRow(row.RowNum - 2);
                short expectedColor = (row.RowNum % 2 == 0) ? IndexedColors.White.Index : IndexedColors.Grey25Percent.Index;
                if (previous != null && previous.RowStyle != null && previous.RowStyle.FillForegroundColor == expectedColor)
                {
                    row.RowStyle = previous.RowStyle;
                    return;
                }
            }

            //Set the style we want to apply. Otherwise creating it for the row, stored in the row, so that
            // we can just set the style once when writing to cells later without a lot of resource re-allocation.
            ICellStyle cellStyle = workbook.CreateCellStyle();
            IFont font = workbook.CreateFont();

            if (!isHeader)
            {
                //Set estimated background color, starting with the assumption that any headers will occupy row 0
                //Note: Could cache value if new row called for at first request but probably only minor optimization in the end.
                cellStyle.FillForegroundColor = (row.RowNum % 2 == 0)
                ? IndexedColors.White.Index
                : IndexedColors.Grey25Percent.Index;

                cellStyle.FillPattern = FillPattern.SolidForeground;

                //Apply right border line.
                cellStyle.BorderRight = BorderStyle.Thin;
                cellStyle.RightBorderColor = IndexedColors.Grey25Percent.Index;
            }
            else
            {
                //Set estimated background color, starting with the assumption that any headers will occupy row 0
                //Note: Could cache value if new row called for at first request but probably only minor optimization in the end.
                cellStyle.FillForegroundColor = IndexedColors.Grey50Percent.Index;
                cellStyle.FillPattern = FillPattern.SolidForeground;

                //Set border lines for header
                //Will likely need to vary color if background color varies
                cellStyle.BorderBottom = BorderStyle.Thin;
                cellStyle.BorderLeft = BorderStyle.Thin;
                cellStyle.BorderRight = BorderStyle.Thin;
                cellStyle.BorderTop = BorderStyle.Thin;

                cellStyle.BottomBorderColor = IndexedColors.Black.Index;
                cellStyle.LeftBorderColor = IndexedColors.Black.Index;
                cellStyle.RightBorderColor = IndexedColors.Black.Index;
                cellStyle.TopBorderColor = IndexedColors.Black.Index;

                font.Color = IndexedColors.White.Index;
            }

            //Set font style after we've stored values
            font.FontName = "Calibri";
            cellStyle.SetFont(font);

            //Apply style to entire row
            row.RowStyle = cellStyle;
        }

        /// <summary>
        /// Reads in a file and coverts it to pass in value objects.
        /// </summary>
        /// <param name="filePath">File path to desired file.</param>
        /// <param name="hasHeaderRow">True if the file pointed to has headers, otherwise false.</param>
        /// <param name="hasRangeRow">True if the file pointed to has headers, otherwise false.</param>
        /// <param name="headerList">Headers read in.</param>
        /// <param name="dataRecords">Data read in.</param>
        /// <param name="headerRangesList">Selore headers read in.</param>
        public void Populate(string filePath, bool hasHeaderRow, bool hasHeaderAlias, bool hasRangeRow, out List<string> headerList, out List<List<string>> dataRecords, out List<string> headerAliasList, out List<string> headerRangesList)
        {
            if (!IsFileExcelExtension(filePath))
                throw new FileFormatException("File is not a valid Excel format");

            IWorkbook workbook = null;
            try
            {
                using (FileStream file = System.IO.File.OpenRead(filePath))
                {
                    // The workbook is fully loaded into memory, so the file stream can be closed
                    // right after construction.
                    workbook = (filePath.EndsWith(".xlsx")) ? (IWorkbook)new XSSFWorkbook(file) : (IWorkbook)new HSSFWorkbook(file);
                }

                headerList = new List<string>();
                headerAliasList = new List<string>();
                headerRangesList = new List<string>();
                dataRecords = new List<List<string>>();

                // Only the first sheet is read. hasRangeRow is not used, so headerRangesList
                // always comes back empty.
                ISheet sheet = workbook.GetSheetAt(0);
                int currentDataRow = 0;

                //Read in headers
                if (hasHeaderRow)
                {
                    FillSheetRow(headerList, sheet, currentDataRow);
                    ++currentDataRow;
                }

                //Read in Header alias names.
                if (hasHeaderAlias)
                {
                    FillSheetRow(headerAliasList, sheet, currentDataRow);
                    ++currentDataRow;
                }

                //Read in data records
                while (sheet.GetRow(currentDataRow) != null)
                {

                    List<string> rowRead = new List<string>();
                    FillSheetRow(rowRead, sheet, currentDataRow);
                    ++currentDataRow;

                    dataRecords.Add(rowRead);
                }

            }
            finally
            {
                if (workbook != null)
                    workbook.Close();
            }
        }

        /// <summary>
        /// Given a List, sheet and desired row, fills in $list with data.
        /// </summary>
        /// <param name="list">List being filled in.</param>
        /// <param name="sheet">Containing sheet.</param>
        /// <param name="currentDataRow">Data row to perform read and write with.</param>
        private static void FillSheetRow(List<string> list, ISheet sheet, int currentDataRow)
        {

            // Every row must have exactly as many stored cells as row 0, or the import fails with
            // FormatException. A blank cell missing in the middle of a row changes the count.
            int headerRowCount = sheet.GetRow(0).Cells.Count;
            if (sheet.GetRow(currentDataRow).Cells.Count != headerRowCount)
                throw new FormatException("Improperly formatted document, cannot import");

            IRow row = sheet.GetRow(currentDataRow);
            for (int j = 0; j < headerRowCount; j++)
            {
                if (row.GetCell(j) == null)
                {
                    list.Add(string.Empty);
                }
                else
                {
                    // Cell text comes from ICell.ToString, so numbers and dates appear as NPOI
                    // formats them.
                    list.Add(row.GetCell(j).ToString());
                }
            }
        }

        private bool IsFileExcelExtension(string fileName)
        {
            return (fileName.EndsWith(".xls") || fileName.EndsWith(".xlsx")) ? true : false;
        }

        /// <summary>
        /// Converts an Excel file to a compatable CSV file.
        /// </summary>
        /// <param name="filePath">Filepath for target Excel file.</param>
        /// <param name="hasHeaderRow">True if the Excel file has headers, otherwise false.</param>
        /// <param name="hasHeaderRangeRow">True if the CSV file has selore headers(RangeRow), otherwise false.</param>
        /// <returns>Converted file as a CsvFile.</returns>
        public CsvFile Excel2Csv(string filePath, bool hasHeaderRow, bool hasHeaderAlias, bool hasRangeRow = false)
        {
            List<string> headerList;
            List<List<string>> dataRecords;
            List<string> headerAliasList;
            List<string> headerRangesList;
            Populate(filePath, hasHeaderRow, hasHeaderAlias, hasRangeRow, out headerList, out dataRecords, out headerAliasList, out headerRangesList);

            // Header, alias and range lists are copied one entry at a time into the new file;
            // HasHeaderRangeRow is left unset.
            var csvFile = new CsvFile();
            if (headerList != null)
                foreach (string s in headerList)
                    csvFile.Headers.Add(s);

            if (headerAliasList != null)
                foreach (var s in headerAliasList)
                    csvFile.HeaderAlias.Add(s);

            if (headerRangesList != null)
                foreach (string s in headerRangesList)
                    csvFile.HeaderValidation.Add(s);


            if (dataRecords != null)

                foreach (var record in dataRecords)
                {
                    var csvRecord = new CsvRecord();
                    foreach (var field in record)
                        csvRecord.Fields.Add(field);

                    csvFile.Records.Add(csvRecord);
                }

            return csvFile;
        }

        #endregion
    }
}
