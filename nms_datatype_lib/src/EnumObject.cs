using System.Collections.Generic;
using System.Data;

namespace nms_datatype_lib
{
    /// <summary>
    /// One value of an enum definition (a row of EnumEx): the enum's Name, the Key sent to the
    /// repeater and the Value text shown to the user.
    /// </summary>
    public class EnumObject
    {
        public EnumObject(string name, uint key, string value)
        {
            Name = name;
            Key = key;
            Value = value;
        }

        public string Name { get; private set; }
        public uint Key { get; private set; }
        public string Value { get; private set; }
    }

    /// <summary>
    /// Every enum definition, loaded from the EnumEx table when created.
    /// </summary>
    public class EnumObjectList
    {
        private List<EnumObject> _list = new List<EnumObject>();

        public EnumObjectList()
        {
            DataTable table = nms_database_lib.Database.GetEnumExAll();
            // Columns in EnumExColumn order: ID, sName, sKey, sValue.
            foreach (DataRow row in table.Rows)
            {
                _list.Add(new EnumObject(System.Convert.ToString(row[1]), System.Convert.ToUInt32(row[2]), System.Convert.ToString(row[3])));
            }
        }

        public EnumObject[] ToArray()
        {
            return _list.ToArray();
        }

        /// <summary>
        /// The value texts of the enum that the type text names between '&lt;' and '&gt;', in
        /// table order; empty when it names none. Callers pass the type the text parsed to.
        /// </summary>
        public List<string> GetEnumObjectValue(string typeText, DataType type)
        {
            List<string> values = new List<string>();
            int nFirstPos = typeText.IndexOf("<");
            int nLastPos = typeText.IndexOf(">");
            if (nFirstPos < 0 || nLastPos <= nFirstPos)
            {
                return values;
            }
            string strEnumName = typeText.Substring(nFirstPos + 1, nLastPos - nFirstPos - 1);
            foreach (EnumObject element in _list)
            {
                if (element.Name == strEnumName)
                {
                    values.Add(element.Value);
                }
            }
            return values;
        }
    }

    /// <summary>
    /// Converts between an enum's value text and its key.
    /// </summary>
    public class EnumParser
    {
        private EnumObject[] _objects;

        public EnumParser(EnumObject[] objects)
        {
            _objects = objects;
        }

        /// <summary>
        /// False, with key 0, when the enum has no such text.
        /// </summary>
        public bool GetEnumKey(string enumName, string valueText, out uint key)
        {
            foreach (EnumObject element in _objects)
            {
                if (element.Name == enumName && element.Value == valueText)
                {
                    key = element.Key;
                    return true;
                }
            }
            key = 0;
            return false;
        }

        /// <summary>
        /// False, with an empty text, when the enum has no such key.
        /// </summary>
        public bool GetEnumValue(string enumName, uint key, out string valueText)
        {
            foreach (EnumObject element in _objects)
            {
                if (element.Name == enumName && element.Key == key)
                {
                    valueText = element.Value;
                    return true;
                }
            }
            valueText = string.Empty;
            return false;
        }
    }
}
