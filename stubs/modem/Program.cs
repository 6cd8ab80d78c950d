// STAND-IN, not part of the product: the modem stand-in (see Modem.cs) as a console program on one
// end of a pty pair, e.g. made by: socat pty,raw,echo=0,link=/tmp/omc pty,raw,echo=0,link=/tmp/dev
//   modem --port /tmp/dev (--number 13800000001 | --direct 1) --site 1 --sub 255 --param 0x0101=0A00 ...
// The repeater (options as the repeater stand-in's) is reached at that number, or on the line
// itself with --direct. On standard input: "alarm MOID HEX", "hangup" (the far end drops the
// call), "quit".
using System;
using System.Collections.Generic;
using RepeaterStandIn;

namespace ModemStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string port = null, number = null;
            bool direct = false;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port": port = args[i + 1]; break;
                    case "--number": number = args[i + 1]; break;
                    case "--direct": direct = true; break;
                }
            }
            if (port == null || (number == null && !direct))
            {
                Console.Error.WriteLine("usage: modem --port PATH (--number N | --direct 1) --site N --sub N --type N --param MOID=HEX ...");
                return 2;
            }

            Repeater repeater = RepeaterStandIn.Program.Create(args);
            Modem modem = direct ? new Modem(port, repeater)
                : new Modem(port, new Dictionary<string, Repeater> { { number, repeater } });
            modem.Start();
            Console.WriteLine("modem on {0}", port);
            RepeaterStandIn.Program.ConsoleLoop(repeater, (line) =>
            {
                if (line == "hangup")
                    modem.RemoteHangup();
            });
            modem.Stop();
            return 0;
        }
    }
}
