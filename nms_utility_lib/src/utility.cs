using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;


namespace nms_utility_lib
{
    public class Utility
    {
        public static string Encrypt(string text)
        {
            MD5 md5 = new MD5CryptoServiceProvider();

            //compute hash from the bytes of text  
            byte[] b = Encoding.UTF8.GetBytes(text);
            if (b == null) { return null; }  
            byte[] hash = md5.ComputeHash(b);
           
            md5.Clear();
            //get hash result after compute it  
            if (hash == null) { return null; }
            string result = string.Empty;
            for (int i = 0; i < hash.Length; i++)
            {
                //change it into 2 hexadecimal digits  
                //for each byte
                result += hash[i].ToString("X").PadLeft(2, '0');
            }


            return result;
        }

        /// <summary>
        /// Parses the first dot-separated segment as a byte; returns 0 on failure
        /// </summary>
        public static byte Parser(string strText)
        {
            if (string.IsNullOrEmpty(strText)) { return 0; }

            byte segmentValue = 0;
            string[] arrSegment = strText.Split('.');
            if (arrSegment.Length > 0 && !byte.TryParse(arrSegment[0], out segmentValue))
            {
                return 0;
            }           

            return segmentValue;

        }


    }
}
