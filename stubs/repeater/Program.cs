// STAND-IN, not part of the product: the repeater stand-in (see Repeater.cs) as a console program.
//   repeater --site 1 --sub 255 --type 3 (--udp PORT [--omc PORT] | --tcp OMCPORT) --param 0x0101=0A00 ...
// Then on standard input: "alarm MOID HEX" sends an alarm report and tells whether it was
// acknowledged; "quit" ends.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;


namespace RepeaterStandIn
{
    public static class Program
    {
        private static ushort ParseMoid(string text)
        {
            return text.StartsWith("0x") ? ushort.Parse(text.Substring(2), NumberStyles.HexNumber) : ushort.Parse(text);
        }

        private static byte[] ParseHex(string text)
        {
            byte[] bytes = new byte[text.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
                bytes[i] = byte.Parse(text.Substring(i * 2, 2), NumberStyles.HexNumber);
            return bytes;
        }

        /// <summary>
        /// The repeater of the options --site, --sub, --type and --param (also used by the modem
        /// stand-in).
        /// </summary>
        public static Repeater Create(string[] args)
        {
            uint site = 1;
            byte sub = 255, type = 1;
            List<KeyValuePair<ushort, byte[]>> table = new List<KeyValuePair<ushort, byte[]>>();
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--site": site = uint.Parse(args[i + 1]); break;
                    case "--sub": sub = byte.Parse(args[i + 1]); break;
                    case "--type": type = byte.Parse(args[i + 1]); break;
                    case "--param":
                        string[] pair = args[i + 1].Split('=');
                        table.Add(new KeyValuePair<ushort, byte[]>(ParseMoid(pair[0]), ParseHex(pair[1])));
                        break;
                }
            }
            return new Repeater(site, sub, type, table);
        }

        /// <summary>
        /// Reads "alarm MOID HEX" lines from standard input until "quit" or its end.
        /// </summary>
        public static void ConsoleLoop(Repeater repeater, Action<string> other)
        {
            string line;
            while ((line = Console.ReadLine()) != null && line != "quit")
            {
                string[] words = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 3 && words[0] == "alarm")
                {
                    bool acked = repeater.SendAlarm(ParseMoid(words[1]), ParseHex(words[2]), 10000);
                    Console.WriteLine(acked ? "acknowledged" : "no acknowledgement");
                }
                else if (other != null)
                {
                    other(line);
                }
            }
        }

        public static int Main(string[] args)
        {
            int udp = -1, omc = -1, tcp = -1;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--udp": udp = int.Parse(args[i + 1]); break;
                    case "--omc": omc = int.Parse(args[i + 1]); break;
                    case "--tcp": tcp = int.Parse(args[i + 1]); break;
                }
            }
            if (udp < 0 && tcp < 0)
            {
                Console.Error.WriteLine("usage: repeater --site N --sub N --type N (--udp PORT [--omc PORT] | --tcp OMCPORT) --param MOID=HEX ...");
                return 2;
            }

            Repeater repeater = Create(args);
            if (tcp >= 0)
            {
                repeater.StartTcp(tcp);
                Console.WriteLine("repeater connected to 127.0.0.1:{0}", tcp);
            }
            else
            {
                repeater.StartUdp(udp, omc >= 0 ? new IPEndPoint(IPAddress.Loopback, omc) : null);
                Console.WriteLine("repeater on 127.0.0.1:{0} (udp)", repeater.Port);
            }

            ConsoleLoop(repeater, null);
            repeater.Stop();
            return 0;
        }
    }
}
