/*
 * Converts between the text shown in a grid cell and the raw bytes of a device parameter. The
 * encoding is chosen by the DataType that TypeParser derives from DataGridItem.type. ToBytes and
 * BytesToString are the two directions and mirror each other case by case: strings are ASCII
 * padded with zeros, numbers use BitConverter order cut to element.length bytes, some numbers are
 * scaled by 10 or 100 to keep decimals, and enums go through EnumParser. Small helpers handle hex
 * digits, a date-like hex layout, IPv4 text and dotted MAC text, and every method is static with
 * no state kept between calls.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using nms_datatype_lib;
using System.Globalization;

namespace nms_usercontrol_libs.src
{
    internal class DataGridItemBusiness
    {
        /// <summary>
        /// Returns the text between the first '&lt;' and the first '&gt;', e.g. "T&lt;Name&gt;"
        /// gives "Name", which is the enum name EnumParser looks up. element.type must contain a
        /// '&lt;' before a '&gt;'.
        /// </summary>
        private static string DataTypeToEnumName(string strValue)
        {
            int nFirstPos = strValue.IndexOf("<");
            int nLastPos  = strValue.IndexOf(">");
            return strValue.Substring(nFirstPos + 1, nLastPos - nFirstPos - 1);
        }

        /// <summary>
        /// Converts edited cell text into raw bytes for element.type. Numeric cases copy the first
        /// element.length bytes of the BitConverter result, which are the low-order bytes on a
        /// little-endian host, so element.length must be 1..4. Text that fails to parse gives all
        /// zero bytes. UCHAR is a 2-byte Int16, as BytesToString reads it. Any type not listed
        /// returns null.
        /// </summary>
        public static byte[] ToBytes(DataGridItem element, string strValue)
        {
            int length = 0;
            int intValue = 0;
            uint uintValue = 0;
            float floatValue = 0;
            byte[] output = null;

            // New lists and parsers are built on every call, and TypeParser's Type selects the
            // case below.
            EnumObjectList enumList = new EnumObjectList();
            EnumParser enumParser   = new EnumParser(enumList.ToArray());
            TypeParser typeParser   = new TypeParser(element.type, enumList.ToArray());

            switch (typeParser.Type)
            {
                case DataType.ENUMDATA:
                    {
                        // An enum is always one byte. The key is cut to its low 8 bits, and text
                        // with no matching key leaves the byte at 0.
                        string strEnumName = DataTypeToEnumName(element.type);
                        uint enumKey       = 0;
                        output             = new byte[1];
                        if(enumParser.GetEnumKey(strEnumName, strValue, out enumKey))
                        {
                            output[0] = (byte)enumKey;
                        }
                    }
                    break;
                case DataType.STR16B:
                case DataType.STR32B:
                case DataType.STR64B:
                case DataType.STR128B:
                case DataType.IN6UNICAST:
                    {
                        // Characters outside ASCII encode as '?'. The bytes are cut to
                        // element.length or padded with zeros up to it, e.g. "AB" with length 4
                        // gives 41 42 00 00, which BytesToString turns back into "AB".
                        byte[] byteValue = System.Text.Encoding.ASCII.GetBytes(strValue);
                        length           = (byteValue.Length < element.length) ? byteValue.Length : element.length;
                        output           = new byte[element.length];
                        Array.ConstrainedCopy(byteValue, 0, output, 0, length);
                    }
                    break;
                case DataType.OCTSTR8B:
                    {
                        // Hex text is packed two characters per byte into a buffer of
                        // element.length bytes, without the separators DisplayDatetime adds.
                        byte[] dateBytes = GetDateBytes(strValue.Replace("-", "").Replace(" ", "").Replace(":", ""));
                        // The packed bytes are cut to element.length or padded with zeros. For
                        // example, "1234-56-78 90:11:22" packs to 12 34 56 78 90 11 22, and
                        // DisplayDatetime turns that back into the same text.
                        length         = (dateBytes.Length < element.length) ? dateBytes.Length : element.length;
                        output         = new byte[element.length];
                        Array.ConstrainedCopy(dateBytes, 0, output, 0, length);
                    }
                    break;
                case DataType.UINT32:
                    {
                        output = new byte[element.length];
                        
                        // IndexOf must be above 0, so only names containing VSWR after their first
                        // character take the scaled path. There "1.5" becomes 15, and "1.57" also
                        // becomes 15 because the cast drops the fraction.
                        if(element.enname.IndexOf("VSWR") > 0)
                        {
                            floatValue = 0.0f;
                            if(float.TryParse(strValue, out floatValue))
                            {
                                floatValue = floatValue * 10;
                                uintValue  = (uint)floatValue;
                            }
                        }
                        else
                        {
                            // A failed parse sets uintValue to 0, so text that does not parse
                            // writes zeros.
                            uint.TryParse(strValue, out uintValue);
                        }

                        byte[] byteValue = BitConverter.GetBytes(uintValue);
                        // Only the low element.length bytes survive, e.g. 300 with length 1 keeps
                        // 0x2C, which is read back as 44.
                        Array.ConstrainedCopy(byteValue, 0, output, 0, element.length);
                    }
                    break;
                case DataType.IPV4:
                    {
                        // Always four bytes, whatever element.length says.
                        output = GetIPToByte(strValue);
                    }
                    break;
                case DataType.UINT:
                    {
                        output = new byte[element.length];
                        // Unlike UINT32 there is no VSWR scaling, and a failed parse leaves the
                        // zeroed buffer.
                        if(uint.TryParse(strValue, out uintValue))
                        {
                            byte[] byteValue = BitConverter.GetBytes(uintValue);
                            Array.ConstrainedCopy(byteValue, 0, output, 0, element.length);
                        }
                    }
                    break;
                case DataType.INT:
                    {
                        output = new byte[element.length];
                        if(int.TryParse(strValue, out intValue))
                        {
                            // Negative values keep their two's-complement low bytes, e.g. -1 with
                            // length 2 gives FF FF, which BytesToString reads back as -1.
                            byte[] byteValue = BitConverter.GetBytes(intValue);
                            Array.ConstrainedCopy(byteValue, 0, output, 0, element.length);
                        } 
                    }
                    break;
                case DataType.MACADDRESS:
                    {    
                        int i         = 0;
                        byte hexValue = 0;
                        // Expects the display form produced by BytesToString, e.g. "{00.1A.2B}":
                        // braces trimmed, dot-separated hex parts. An empty, missing or non-hex
                        // part gives 0, and parts past element.length are left out.
                        strValue      = strValue.Trim(new char[]{'{','}'});
                        string[] sourceArr = strValue.Split(new char[]{'.'});
                        output = new byte[element.length];
                        foreach (string str in sourceArr )
                        {
                            if (i >= output.Length) break;
                            byte.TryParse(str, NumberStyles.HexNumber, null, out hexValue);
                            output[i++] = hexValue;
                        }
                    }
                    break;
                case DataType.DEGREE:
                    {
                        output     = new byte[element.length];
                        floatValue = 0.0f;
                        if(float.TryParse(strValue, out floatValue))
                        {
                            // Scaling by 10 keeps one decimal place, e.g. "45.5" stores 455, and
                            // BytesToString divides by 10 again.
                            floatValue       = floatValue * 10;
                            uintValue        = (uint)floatValue;
                            byte[] byteValue = BitConverter.GetBytes(uintValue);
                            Array.ConstrainedCopy(byteValue, 0, output, 0, element.length);
                        }
                    }
                    break;
                case DataType.DBMCONVERT:
                    {
                        output     = new byte[element.length];
                        floatValue = 0.0f;
                        if(float.TryParse(strValue, out floatValue))
                        {
                            // Scaling by 100 keeps two decimal places, e.g. "1.25" stores 125.
                            // float.TryParse here and float.ToString in BytesToString both use the
                            // current culture, so the decimal separator matches both ways.
                            floatValue       = floatValue * 100;
                            uintValue        = (uint)floatValue;
                            byte[] byteValue = BitConverter.GetBytes(uintValue);
                            Array.ConstrainedCopy(byteValue, 0, output, 0, element.length);
                        }
                    }
                    break;
                case DataType.UCHAR:
                    {
                        output = new byte[element.length];
                        Int16 int16Value = 0;
                        // Text outside the Int16 range fails to parse and leaves zeros.
                        if(Int16.TryParse(strValue, out int16Value))
                        {
                            byte[] byteValue = BitConverter.GetBytes(int16Value);
                            Array.ConstrainedCopy(byteValue, 0, output, 0, element.length);
                        }
                    }
                    break;
            }

            return output;
        }

        /// <summary>
        /// Splits a byte into its high and low nibbles as uppercase hex digits, e.g. 0x3C gives '3'
        /// and 'C'. Both nibbles are 0..15, so HalfByteToChar succeeds for every input here.
        /// </summary>
        public static void SplitByte(byte data, out char hiChar, out char loChar)
        {
            byte hiValue = (byte)(data >> 4 & 0x0f);
            byte loValue = (byte)(data & 0x0f);
            HalfByteToChar(hiValue, out hiChar);
            HalfByteToChar(loValue, out loChar);
        }

        /// <summary>
        /// Inverse of SplitByte: '1' and 'A' give 0x1A (26). Only digits and uppercase A-F are
        /// accepted, so 'a' makes it return false with data 0.
        /// </summary>
        public static bool CombineByte(char hiChar, char loChar, out byte data)
        {
            data = 0;

            byte hiValue = 0;
            if(!CharToHalfByte(hiChar, out hiValue))
            {
                return false;
            }

            byte loValue = 0;
            if(!CharToHalfByte(loChar, out loValue))
            {
                return false; 
            }

            data = (byte)((hiValue << 4) + loValue);
            return true;
        }

        /// <summary>
        /// Maps 0..9 to '0'..'9' and 10..15 to 'A'..'F'. Any value above 15 returns false and
        /// leaves '0'.
        /// </summary>
        private static bool HalfByteToChar(byte input, out char output)
        {
            output = '0';
            if(input >= 0 && input <= 9)
            {
                output = (char)('0' + input);
                return true;
            }
            else if(input >= 10 && input <= 15)
            {
                output = (char)('A' + (input - 10));
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Maps '0'..'9' and 'A'..'F' back to 0..15. Lowercase letters and every other character
        /// return false with 0.
        /// </summary>
        private static bool CharToHalfByte(char input, out byte output)
        {
            output = 0;
            if(input >= '0' && input <= '9')
            {
                output= (byte)(input - '0');
                return true;
            }
            else if(input >= 'A' && input <= 'F')
            {
                output= (byte)(input - 'A' + 10);
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Writes each byte as two uppercase hex digits and slices the result into a
        /// "YYYY-MM-DD hh:mm:ss" layout. For example, 12 34 56 78 90 11 22 gives
        /// "1234-56-78 90:11:22". At least seven bytes are needed to fill the fourteen characters.
        /// </summary>
        public static string DisplayDatetime(byte[] input)
        {
            string output    = string.Empty;
            foreach (byte _byte in input)
            {
                // The byte goes through its decimal text and back, giving the same value 0..255,
                // and is then written as hex and upper-cased.
                int intValue      = int.Parse(_byte.ToString(), NumberStyles.Integer);
                string hex        = System.Convert.ToString(intValue, 16).ToUpper();
                string hexPair    = string.Empty;
                // A byte below 16 gives a single hex digit, so a zero is prepended to keep every
                // byte two characters wide and the slices below aligned, e.g. 0x05 gives "05".
                if(intValue < 16)
                {
                    hexPair = string.Format("0{0}", hex);
                }
                else
                {
                    hexPair = hex; 
                }
                
                output += hexPair;
            }

            // Only the first fourteen characters are used, so bytes after the seventh are not
            // shown.
            return string.Format("{0}-{1}-{2} {3}:{4}:{5}", 
                output.Substring(0, 4),output.Substring(4, 2),output.Substring(6, 2),
                output.Substring(8, 2), output.Substring(10, 2),output.Substring(12, 2));
        }

        /// <summary>
        /// Reads the text in character pairs, e.g. "1A2B" gives 0x1A 0x2B. A pair that CombineByte
        /// rejects becomes 0, because its result is not checked. Text shorter than two characters
        /// gives an empty array, and an odd last character is left out.
        /// </summary>
        private static byte[] GetDateBytes(string strDate)
        {
            char[] chars = strDate.ToCharArray();
            List<byte> output = new List<byte>();

            if(chars.Length < 2)
            {
                return output.ToArray();
            }

            for (int i = 0; i + 1 < chars.Length; i = i + 2)
            {
                byte _byte= 0;
                CombineByte(chars[i], chars[i+1], out _byte);
                output.Add(_byte);
            }
            
            return output.ToArray();
        }
        /// <summary>
        /// Parts that do not parse as 0..255 are skipped and later parts move forward, so "10.x.1"
        /// gives 10 1 0 0. Unfilled bytes stay 0, and parts after the fourth are left out.
        /// </summary>
        private static byte[] GetIPToByte(string strIPv4)
        {
            byte[] output = new byte[4];
            int    index  = 0;
            string[] ipArr= strIPv4.Split(new char[]{'.'});
            byte octet    = 255;
            foreach (string element in ipArr)
            {
                if(index < output.Length && byte.TryParse(element.Trim(), out octet))
                {
                    output[index] = octet;
                    index++;
                }
            }
            return output;
        }
        private static string GetByteToIP(byte[] input)
        {
            return string.Format("{0}.{1}.{2}.{3}",input[0], input[1],input[2],input[3]);
        }

        /// <summary>
        /// Inverse of ToBytes. It decodes data by the same DataType, uses element.length to choose
        /// how many bytes make a number, and uses element.enname for the VSWR scaling. Types with
        /// no case, and lengths a case does not handle, give an empty string, except UINT and INT,
        /// which give "0".
        /// </summary>
        public static string BytesToString(DataGridItem element, byte[] data)
        {
            EnumObjectList enumList = new EnumObjectList();
            EnumParser enumParser   = new EnumParser(enumList.ToArray());
            TypeParser typeParser   = new TypeParser(element.type, enumList.ToArray());

            uint uintValue       = 0;
            float floatValue     = 0;
            string strNewValue   = string.Empty;

            // Each case reads the buffer ToBytes writes for the same type, so the numeric cases
            // need data to hold at least element.length bytes.
            switch (typeParser.Type)
            {
                case DataType.ENUMDATA:
                    {
                        // Only the first byte holds the enum key, matching the one-byte buffer
                        // ToBytes writes.
                        uintValue     = data[0];
                        string strEnumName = DataTypeToEnumName(element.type);
                        enumParser.GetEnumValue(strEnumName, uintValue, out strNewValue);
                    }
                    break;
                case DataType.STR16B:
                case DataType.STR32B:
                case DataType.STR64B:
                case DataType.STR128B:
                case DataType.IN6UNICAST:
                    {
                        strNewValue = System.Text.Encoding.ASCII.GetString(data);
                        // Strips the zero padding ToBytes adds, together with any NUL inside the
                        // text.
                        strNewValue = strNewValue.Replace("\0", "");
                    }
                    break;
                case DataType.OCTSTR8B:
                    {
                        strNewValue = DisplayDatetime(data);
                        strNewValue = strNewValue.Replace("\0", "");
                    }
                    break;
                case DataType.UINT32:
                    {
                        uintValue = 0;
                        int byteLength = element.length;
                        switch (byteLength)
                        {
                            case 4:
                                uintValue = BitConverter.ToUInt32(data, 0);
                                // For VSWR names the stored tenths are divided back, e.g. 15 gives
                                // "1.5". Other names show the integer.
                                strNewValue = (element.enname.IndexOf("VSWR") > 0) ? (uintValue / 10.0f).ToString() : uintValue.ToString();
                                break;
                            case 2:
                                uintValue = BitConverter.ToUInt16(data, 0);
                                strNewValue = (element.enname.IndexOf("VSWR") > 0) ? (uintValue / 10.0f).ToString() : uintValue.ToString();
                                break;
                            case 1:
                                // Reverses the VSWR scaling in ToBytes, e.g. 15 gives "1.5", as
                                // the 2- and 4-byte cases above do.
                                if(element.enname.IndexOf("VSWR") > 0)
                                {
                                    floatValue = data[0];
                                    floatValue = floatValue / 10;
                                    strNewValue = floatValue.ToString();
                                }
                                else
                                {
                                    uintValue = data[0];
                                    strNewValue = uintValue.ToString();   
                                }
                                break;
                        }
                        strNewValue = strNewValue.Replace("\0", "");
                    }
                    break;
                case DataType.IPV4:
                    {
                        strNewValue = System.Text.Encoding.ASCII.GetString(data);
                        // Formats the first four bytes as dotted decimal.
                        strNewValue = GetByteToIP(data);
                        strNewValue = strNewValue.Replace("\0", "");
                    }
                    break;
                case DataType.UINT:
                    {
                         uintValue = 0;
                        int byteLength = element.length;
                        // Reads 4, 2 or 1 bytes unsigned. Any other length leaves uintValue at 0
                        // and shows "0".
                        switch (byteLength)
                        {
                            case 4:
                                uintValue = BitConverter.ToUInt32(data, 0);
                                break;
                            case 2:
                                uintValue = BitConverter.ToUInt16(data, 0);
                                break;
                            case 1:
                                uintValue = data[0];
                                break;
                        }
                        strNewValue = uintValue.ToString();
                        strNewValue = strNewValue.Replace("\0", "");
                    }
                    break;
                case DataType.INT:
                    {
                        int intValue = 0;
                        int byteLength = element.length;
                        switch (byteLength)
                        {
                            case 4:
                                intValue = BitConverter.ToInt32(data, 0);
                                break;
                            case 2:
                                // ToInt16 sign-extends, so FF FF gives -1.
                                intValue = BitConverter.ToInt16(data, 0);    
                                break;
                            case 1:
                                // A single byte is read as signed through its hex text. For
                                // example, 0xFE gives "fe", which parses as the sbyte -2, while
                                // 0x7F stays 127.
                                intValue = int.Parse(sbyte.Parse(Convert.ToString(data[0], 16), NumberStyles.HexNumber).ToString());
                                break;
                        }
                        strNewValue = intValue.ToString();
                        strNewValue = strNewValue.Replace("\0", "");
                    }
                    break;
                case DataType.UCHAR:
                    {
		                // Reads two bytes as a signed 16-bit value, so data needs at least two
		                // bytes even when element.length is 1.
		                Int16 int16Value = BitConverter.ToInt16(data, 0);
                        strNewValue = int16Value.ToString();
                        strNewValue = strNewValue.Replace("\0", "");
                    }
                    break;
                case DataType.MACADDRESS:
                    {
                        foreach (byte b in data)
                        {
                            // Each byte becomes two uppercase hex digits followed by a dot, with a
                            // zero added below 16. The trailing dot is then trimmed and braces are
                            // added, e.g. 00 1A 2B gives "{00.1A.2B}", the form ToBytes parses
                            // back.
                            if(b < 16)
                            {
                                strNewValue += "0" + string.Format("{0:X2}.", Convert.ToString(b, 16).ToUpper());
                            }
                            else
                            {
                                strNewValue += string.Format("{0:X2}.", Convert.ToString(b, 16).ToUpper());
                            }
                        }

                        strNewValue = strNewValue.TrimEnd(new char[]{'.'});
                        strNewValue = strNewValue.Replace("\0", "");
                        strNewValue = "{" + strNewValue + "}";
                    }
		            break;
                case DataType.DEGREE:
                    {
                        floatValue = 0.0f;
                        int byteLength = element.length;
                        // Lengths 1, 2 and 4 are read unsigned and divided by 10, e.g. 455 gives
                        // "45.5". Lengths 3 and 8, and any other length, leave the text empty.
                        switch (byteLength)
                        {
                            case 3:
                                break;
                            case 8:
                                break;
                            case 1:
                                floatValue = data[0];
                                floatValue = floatValue / 10;
                                strNewValue = floatValue.ToString();
                                break;
                            case 2:
                                floatValue = BitConverter.ToUInt16(data, 0);
                                floatValue = floatValue / 10;
                                strNewValue = floatValue.ToString();
                                break;
                            case 4:
                                floatValue = BitConverter.ToUInt32(data, 0);
                                floatValue = floatValue / 10;
                                strNewValue = floatValue.ToString();
                                break;
                        }
                    }
                    break;
                case DataType.DBMCONVERT:
                    {
                        floatValue = 0.0f;
                        // Same as DEGREE but divides by 100, e.g. 125 gives "1.25".
                        switch (element.length)
                        {
                            case 3:
                                break;
                            case 8:
                                break;
                            case 1:
                                floatValue = data[0];
                                floatValue = floatValue / 100;
                                strNewValue = floatValue.ToString();
                                break;
                            case 2:
                                floatValue = BitConverter.ToUInt16(data, 0);
                                floatValue = floatValue / 100;
                                strNewValue = floatValue.ToString();
                                break;
                            case 4:
                                floatValue = BitConverter.ToUInt32(data, 0);
                                floatValue = floatValue / 100;
                                strNewValue = floatValue.ToString();
                                break;
                        }
                    }
                    break;
            }

            return strNewValue;
        }
    }
}
