/*
 * Builds an .xls workbook in memory from a DataTable and saves it to the file given at
 * construction. ToExcel writes the column names to row 0 and DataRow r to row r + 1. IsNumber
 * decides for each cell whether it is stored as a number or as text. Any exception prints its
 * message to the console and makes ToExcel return false.
 */
using System;
using System.Data;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace nms_excel_lib
{
    /// <summary>
    /// Writes a DataTable to an .xls workbook, column names in the first row.
    /// </summary>
    public class ExportExcel
    {
        private string _fileName;

        public ExportExcel(string fileName)
        {
            _fileName = fileName;
        }

        /// <summary>
        /// Only the integer and floating TypeCodes count, so bool, char and strings go to the text
        /// branch. Only non-null values reach it, since GetType would throw on null.
        /// </summary>
        private static bool IsNumber(object value)
        {
            switch (Type.GetTypeCode(value.GetType()))
            {
                case TypeCode.Byte:
                case TypeCode.SByte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns false when the workbook cannot be written.
        /// </summary>
        public bool ToExcel(DataTable table, string sheetName)
        {
            try
            {
                HSSFWorkbook workbook = new HSSFWorkbook();
                ISheet sheet = workbook.CreateSheet(sheetName);
                IRow header = sheet.CreateRow(0);
                for (int c = 0; c < table.Columns.Count; c++)
                {
                    header.CreateCell(c).SetCellValue(table.Columns[c].ColumnName);
                }
                for (int r = 0; r < table.Rows.Count; r++)
                {
                    IRow row = sheet.CreateRow(r + 1);
                    for (int c = 0; c < table.Columns.Count; c++)
                    {
                        object value = table.Rows[r][c];
                        ICell cell = row.CreateCell(c);
                        // Null and DBNull leave the cell created but empty, which keeps the later
                        // columns in place.
                        if (value == null || value is DBNull)
                        {
                            continue;
                        }
                        if (value is DateTime)
                        {
                            // Dates are written as text in this fixed format, not as Excel dates.
                            cell.SetCellValue(((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss"));
                        }
                        else if (IsNumber(value))
                        {
                            // Numbers with more significant digits than a double holds, such as
                            // large Int64, UInt64 or Decimal values, are stored rounded.
                            cell.SetCellValue(Convert.ToDouble(value));
                        }
                        else
                        {
                            cell.SetCellValue(value.ToString());
                        }
                    }
                }
                // The file is opened only after every cell is filled, so an exception while
                // filling leaves an existing file untouched. FileMode.Create then replaces it.
                using (FileStream stream = new FileStream(_fileName, FileMode.Create, FileAccess.Write))
                {
                    workbook.Write(stream);
                }
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return false;
            }
        }
    }
}
