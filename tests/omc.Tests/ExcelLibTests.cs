/*
 * Round-trips the nms_excel_lib file helpers through a temporary folder. The link list is written
 * to XML and read back, INI values are written and read with defaults, and a DataTable is exported
 * to an .xls that is then opened with NPOI. Each test instance gets its own folder, which Dispose
 * deletes with everything in it.
 */
using System;
using System.Data;
using System.IO;
using nms_excel_lib;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Xunit;

namespace omc.Tests
{
    public class ExcelLibTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance per test, so every test writes into a fresh folder.
        /// </summary>
        private readonly string dir = Directory.CreateTempSubdirectory("omc-excel").FullName;

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        [Fact]
        public void LinksSavedByTheDialogReadBackInOrderUnderTheMainWindowNames()
        {
            // As ComParametersWin saves: TCP, UDP, then serial slots.
            XmlElementCollection saved = new XmlElementCollection();
            saved.CreateGenericXmlData("192.168.1.10", (ushort)5000, 12, XmlType.NET_DRV_CLIENTTCP);
            saved.CreateGenericXmlData("127.0.0.1", (ushort)11000, 10, XmlType.NET_DRV_LOCALUDP);
            saved.CreateGenericXmlData("COM1", 9600, 30, XmlType.COM_DRV_RS232);
            saved.CreateGenericXmlData("COM2", 115200, 20, XmlType.COM_DRV_SMS);
            saved.CreateGenericXmlData("COM3", 19200, 40, XmlType.COM_DRV_CSD);
            // Six entries go in, including one typed InvalidXmlElement, and all six are expected
            // back in the same order.
            saved.CreateGenericXmlData("COM4", 4800, 5, XmlType.InvalidXmlElement);
            new ExportXml(Path.Combine(dir, "nms_mode_args.xml")).ToXml(saved);

            // As main.xaml.cs reloads: Clear, then FromXml.
            ExportXml parser = new ExportXml(Path.Combine(dir, "nms_mode_args.xml"));
            Assert.True(File.Exists(parser.FullFileName));
            XmlElementCollection loaded = new XmlElementCollection();
            // A stale entry is added and cleared first, so the equal counts show that FromXml
            // fills an empty collection rather than keeping old entries.
            loaded.CreateGenericXmlData("stale", 1, 1, XmlType.KzgElement);
            loaded.Clear();
            parser.FromXml(loaded);

            Assert.Equal(saved.Count, loaded.Count);
            for (int i = 0; i < saved.Count; i++)
            {
                Assert.Equal(saved[i].Type, loaded[i].Type);
                Assert.Equal(saved[i].CommName, loaded[i].CommName);
                Assert.Equal(saved[i].Baudrate, loaded[i].Baudrate);
                Assert.Equal(saved[i].Timeout, loaded[i].Timeout);
                Assert.Equal(saved[i].IPAddress, loaded[i].IPAddress);
                Assert.Equal(saved[i].Port, loaded[i].Port);
            }
            // Each loaded type equals both the saved type and the main window's name at the same
            // position, so the pairs must share values, e.g. NET_DRV_CLIENTTCP with TcpElement.
            XmlType[] mainNames = { XmlType.TcpElement, XmlType.UdpElement, XmlType.KzgElement, XmlType.ModemElement, XmlType.CsdElement };
            for (int i = 0; i < mainNames.Length; i++)
            {
                Assert.Equal(mainNames[i], loaded[i].Type);
            }
        }

        [Fact]
        public void FileNameIsResolvedBesideTheProgram()
        {
            // A bare file name resolves against the program's base directory, not the current
            // working directory.
            Assert.Equal(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "nms_mode_args.xml"), new ExportXml("nms_mode_args.xml").FullFileName);
        }

        [Fact]
        public void IniValuesReadBackTrimmedAndMissingOnesGiveTheDefault()
        {
            string file = Path.Combine(dir, "nms_alarm_args.ini");
            ExportIni parser = new ExportIni(file);
            // The file does not exist yet, so the given default comes back.
            Assert.Equal("True", parser.ReadValue("AlarmSelect", "IsOpenSound", "True"));

            parser.WriteValue("AlarmSound", "MajorAlarm", @"C:\sounds\Major.wav");
            parser.WriteValue("AlarmSound", "MinorAlarm", "Minor.wav");
            parser.WriteValue("AlarmSelect", "IsOpenSound", " True");
            // A second write to the same key replaces the first, so MinorAlarm reads back as
            // Other.wav.
            parser.WriteValue("AlarmSound", "MinorAlarm", "Other.wav");

            ExportIni reader = new ExportIni(file);
            Assert.Equal(@"C:\sounds\Major.wav", reader.ReadValue("AlarmSound", "MajorAlarm", "Major.wav"));
            Assert.Equal("Other.wav", reader.ReadValue("AlarmSound", "MinorAlarm", "Minor.wav"));
            Assert.Equal("Warning.wav", reader.ReadValue("AlarmSound", "WarningAlarm", "Warning.wav"));
            // The value was written with a leading space and must read back trimmed; the default
            // is ignored because the key exists.
            Assert.Equal("True", reader.ReadValue("AlarmSelect", "IsOpenSound", "Flase"));
            // A section that was never written also yields the default.
            Assert.Equal("x", reader.ReadValue("NoSection", "IsOpenSound", "x"));
        }

        [Fact]
        public void ExportedTableReadsBackFromTheXlsWithHeaderAndRows()
        {
            DataTable table = new DataTable();
            table.Columns.Add("ID", typeof(int));
            table.Columns.Add("AlarmLevel", typeof(string));
            table.Columns.Add("AlarmTime", typeof(DateTime));
            table.Rows.Add(1, "Major", new DateTime(2024, 5, 6, 7, 8, 9));
            // The second row has a null level, which must become a blank cell rather than text.
            table.Rows.Add(2, DBNull.Value, new DateTime(2024, 5, 7, 0, 0, 0));
            string file = Path.Combine(dir, "alarms.xls");

            Assert.True(new ExportExcel(file).ToExcel(table, "HistoryAlarm"));

            using (FileStream stream = File.OpenRead(file))
            {
                HSSFWorkbook workbook = new HSSFWorkbook(stream);
                ISheet sheet = workbook.GetSheet("HistoryAlarm");
                // The header sits on row 0 and the two data rows follow, so the last row index is
                // 2.
                Assert.Equal(2, sheet.LastRowNum);
                Assert.Equal(new[] { "ID", "AlarmLevel", "AlarmTime" }, new[] { sheet.GetRow(0).GetCell(0).StringCellValue, sheet.GetRow(0).GetCell(1).StringCellValue, sheet.GetRow(0).GetCell(2).StringCellValue });
                // The int column is written as a number, while the DateTime is written as text in
                // yyyy-MM-dd HH:mm:ss form.
                Assert.Equal(1.0, sheet.GetRow(1).GetCell(0).NumericCellValue);
                Assert.Equal("Major", sheet.GetRow(1).GetCell(1).StringCellValue);
                Assert.Equal("2024-05-06 07:08:09", sheet.GetRow(1).GetCell(2).StringCellValue);
                Assert.Equal(2.0, sheet.GetRow(2).GetCell(0).NumericCellValue);
                Assert.Equal(CellType.Blank, sheet.GetRow(2).GetCell(1).CellType);
            }
        }

        [Fact]
        public void ExportToAMissingFolderFails()
        {
            DataTable table = new DataTable();
            table.Columns.Add("ID", typeof(int));
            // The folder path is not created, so ToExcel must return false rather than throw.
            Assert.False(new ExportExcel(Path.Combine(dir, "no", "such", "a.xls")).ToExcel(table, "HistoryAlarm"));
        }
    }
}
