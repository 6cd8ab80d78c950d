using System;
using System.IO;
using IniParser;
using IniParser.Model;

namespace nms_excel_lib
{
    /// <summary>
    /// Reads and writes an INI file (nms_alarm_args.ini) beside the program. Values are read
    /// trimmed, as the Windows profile functions do.
    /// </summary>
    public class ExportIni
    {
        private string _fullFileName;

        public ExportIni(string fileName)
        {
            _fullFileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName);
        }

        private IniData Load()
        {
            if (File.Exists(_fullFileName) == false)
            {
                return new IniData();
            }
            return new FileIniDataParser().ReadFile(_fullFileName);
        }

        /// <summary>
        /// The value of key in section, or defaultValue when the file, section or key is missing.
        /// </summary>
        public string ReadValue(string section, string key, string defaultValue)
        {
            IniData data = Load();
            if (data.Sections.ContainsSection(section) == false || data[section].ContainsKey(key) == false)
            {
                return defaultValue;
            }
            return data[section][key].Trim();
        }

        public void WriteValue(string section, string key, string value)
        {
            IniData data = Load();
            data.Sections.AddSection(section);
            data[section][key] = value;
            new FileIniDataParser().WriteFile(_fullFileName, data);
        }
    }
}
