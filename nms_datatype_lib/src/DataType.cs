using System;

namespace nms_datatype_lib
{
    /// <summary>
    /// Data type of a monitor object, told from its type text by TypeParser.
    /// Enum-typed objects go by three names in the callers: ENUMDATA (DataGridItemBusiness),
    /// Enumer (RepeaterParaTabs) and BOOL (MultiCellComponent, which shows a switch for the
    /// YesNo, EnableDisable, AlarmNormal, OnOff and OpenClose enums and a drop-down for the
    /// others). They are one value, so every enum cell is listed, shown and encoded alike.
    /// None is a text that names no type.
    /// </summary>
    public enum DataType
    {
        None = 0,
        ENUMDATA,
        Enumer = ENUMDATA,
        BOOL = ENUMDATA,
        STR16B,
        STR32B,
        STR64B,
        STR128B,
        IN6UNICAST,
        OCTSTR8B,
        UINT32,
        IPV4,
        UINT,
        INT,
        MACADDRESS,
        DEGREE,
        DBMCONVERT,
        UCHAR
    }

    /// <summary>
    /// Tells the DataType of a type text as the protocol-parameter dialogs store it:
    /// "Name&lt;EnumName&gt;" is an enum when EnumName is defined; otherwise the text before any
    /// '&lt;' is a DataType name (any case), or "IPv6" for IN6UNICAST.
    /// </summary>
    public class TypeParser
    {
        private DataType _type;

        public TypeParser(string typeText, EnumObject[] enumObjects)
        {
            _type = Parse(typeText, enumObjects);
        }

        public DataType Type
        {
            get { return _type; }
        }

        private static DataType Parse(string typeText, EnumObject[] enumObjects)
        {
            if (string.IsNullOrEmpty(typeText))
            {
                return DataType.None;
            }

            int nFirstPos = typeText.IndexOf("<");
            int nLastPos = typeText.IndexOf(">");
            if (nFirstPos >= 0 && nLastPos > nFirstPos)
            {
                string strEnumName = typeText.Substring(nFirstPos + 1, nLastPos - nFirstPos - 1);
                foreach (EnumObject element in enumObjects)
                {
                    if (element.Name == strEnumName)
                    {
                        return DataType.ENUMDATA;
                    }
                }
            }

            string strName = (nFirstPos >= 0 ? typeText.Substring(0, nFirstPos) : typeText).Trim();
            if (string.Equals(strName, "IPv6", StringComparison.OrdinalIgnoreCase))
            {
                return DataType.IN6UNICAST;
            }
            foreach (string name in Enum.GetNames(typeof(DataType)))
            {
                DataType type = (DataType)Enum.Parse(typeof(DataType), name);
                if (type != DataType.ENUMDATA && type != DataType.None && string.Equals(strName, name, StringComparison.OrdinalIgnoreCase))
                {
                    return type;
                }
            }
            return DataType.None;
        }
    }
}
