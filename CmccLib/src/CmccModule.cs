/*
 * Turns the three layer objects into one wire frame and back again, and holds no state between
 * calls. Packet writes the header fields and the monitor objects into a body and appends the CRC
 * of that body. It then wraps the body either with byte escaping between 0x7E flags or as ASCII
 * hex between '!' marks, depending on the AP type. Unpacket goes the other way: it finds the first
 * frame, removes the escaping or hex, checks the length, CRC and protocol bytes, and splits out
 * the objects. It writes into the caller's layers only once every check has passed.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace CmccLib.Cmcc
{
    // Frame (numbers little-endian):
    //   start | apType(1) vpType(1) siteId(4) subId(1) packetId(2) npFlag(1) mcpType(1)
    //         commandId(1) ackFlag(1) { len(1)=3+n moid(2) data(n) }* crc(2) | end
    // The CRC-16/CCITT (poly 0x1021, init 0) covers apType..last object.
    // AP:A/AP:C: start and end 0x7E, inside 0x5E -> 5E 5D and 0x7E -> 5E 7D.
    // AP:B (SMS): start and end '!', inside every byte as two upper-case ASCII hex digits.
    public static class CmccModule
    {
        const byte Flag = 0x7E;
        const byte Escape = 0x5E;
        const byte SmsFlag = 0x21;
        const byte ApA = 0x01, ApB = 0x02, ApC = 0x03;
        const byte VpA = 0x01;
        const byte McpA = 0x01;
        /// <summary>
        /// 13 is the fixed header from apType to ackFlag: 1+1+4+1+2+1+1+1+1.
        /// </summary>
        const int HeaderLength = 13;

        public static byte[] Packet(APLayer ap, NPLayer np, MapLayer map)
        {
            // A missing layer gives null, not an exception, so callers must check the result.
            if (ap == null || np == null || map == null)
                return null;
            byte apType;
            switch (ap.socketType)
            {
                case CmccSocketType.Socket9600: apType = ApA; break;
                case CmccSocketType.Sms: apType = ApB; break;
                case CmccSocketType.Tcp:
                case CmccSocketType.Udp: apType = ApC; break;
                // An enum value outside the four defined ones gives null.
                default: return null;
            }

            List<byte> body = new List<byte>();
            body.Add(apType);
            body.Add(VpA);
            // BitConverter writes siteId in the host's byte order, whereas packetId below is
            // written low byte first by hand.
            body.AddRange(BitConverter.GetBytes(np.siteId));
            body.Add(np.subId);
            body.Add((byte)np.packetId);
            body.Add((byte)(np.packetId >> 8));
            body.Add(np.npFlag);
            body.Add(McpA);
            body.Add(map.commandId);
            body.Add(map.ackFlag);
            if (map.objects != null)
            {
                foreach (MonitorObject obj in map.objects)
                {
                    if (obj == null)
                        return null;
                    // A null Data is sent as an object with no data, whose length byte is 3.
                    int n = obj.Data == null ? 0 : obj.Data.Length;
                    // The length byte counts itself and the two moid bytes, so Data can be at most
                    // 252 bytes: 252 gives 255, while 253 gives 256 and the whole frame is
                    // refused.
                    if (n + 3 > 0xFF)
                        return null;
                    body.Add((byte)(n + 3));
                    body.Add((byte)obj.Moid);
                    body.Add((byte)(obj.Moid >> 8));
                    if (n > 0)
                        body.AddRange(obj.Data);
                }
            }
            // The CRC is taken over the raw body before escaping or hex, so the wrapping never
            // changes it; it is stored low byte first.
            ushort crc = Crc16(body, 0, body.Count);
            body.Add((byte)crc);
            body.Add((byte)(crc >> 8));

            List<byte> frame = new List<byte>();
            if (apType == ApB)
            {
                frame.Add(SmsFlag);
                foreach (byte b in body)
                    frame.AddRange(Encoding.ASCII.GetBytes(b.ToString("X2")));
                frame.Add(SmsFlag);
            }
            else
            {
                frame.Add(Flag);
                foreach (byte b in body)
                {
                    // 0x5E itself must be escaped, or a literal 5E in the data would be read as
                    // the start of an escape pair.
                    if (b == Escape) { frame.Add(Escape); frame.Add(0x5D); }
                    else if (b == Flag) { frame.Add(Escape); frame.Add(0x7D); }
                    else frame.Add(b);
                }
                frame.Add(Flag);
            }
            return frame.ToArray();
        }

        // Reads the first frame in data; surrounding text (an SMS "+CMT:" line) is skipped.
        public static CmccUnpacketResult Unpacket(byte[] data, ref APLayer ap, ref NPLayer np, ref MapLayer map)
        {
            if (data == null)
                return CmccUnpacketResult.FrameError;
            byte[] body;
            // The decoder is chosen by whether any 0x7E byte appears anywhere in data; otherwise
            // the input is read as an SMS hex frame.
            CmccUnpacketResult result = Array.IndexOf(data, Flag) >= 0 ? Unescape(data, out body) : FromHex(data, out body);
            if (result != CmccUnpacketResult.Success)
                return result;
            // At least 15 bytes are needed, 13 for the header and 2 for the CRC; a frame with no
            // objects is accepted.
            if (body.Length < HeaderLength + 2)
                return CmccUnpacketResult.LengthError;
            ushort crc = (ushort)(body[body.Length - 2] | (body[body.Length - 1] << 8));
            if (Crc16(body, 0, body.Length - 2) != crc)
                return CmccUnpacketResult.CrcError;

            CmccSocketType socketType;
            switch (body[0])
            {
                case ApA: socketType = CmccSocketType.Socket9600; break;
                case ApB: socketType = CmccSocketType.Sms; break;
                // AP type 3 always comes back as Tcp, because nothing in the frame tells Tcp from
                // Udp.
                case ApC: socketType = CmccSocketType.Tcp; break;
                default: return CmccUnpacketResult.ProtocolError;
            }
            // Byte 1 is the VP type and byte 10 the MCP type; only type A of each is accepted.
            if (body[1] != VpA || body[10] != McpA)
                return CmccUnpacketResult.ProtocolError;

            List<MonitorObject> objects = new List<MonitorObject>();
            int end = body.Length - 2;
            for (int i = HeaderLength; i < end; )
            {
                int len = body[i];
                // A length below 3 would not cover its own header. The end check catches overruns:
                // a length of 10 at i=13 with end=20 reaches 23 and is refused.
                if (len < 3 || i + len > end)
                    return CmccUnpacketResult.LengthError;
                MonitorObject obj = new MonitorObject();
                obj.Moid = (ushort)(body[i + 1] | (body[i + 2] << 8));
                obj.Data = new byte[len - 3];
                Array.Copy(body, i + 3, obj.Data, 0, len - 3);
                objects.Add(obj);
                i += len;
            }

            // Null references get new objects, and existing ones are overwritten in place, so a
            // failed parse leaves the caller's layers untouched.
            if (ap == null) ap = new APLayer();
            if (np == null) np = new NPLayer();
            if (map == null) map = new MapLayer();
            ap.socketType = socketType;
            np.siteId = BitConverter.ToUInt32(body, 2);
            np.subId = body[6];
            np.packetId = (ushort)(body[7] | (body[8] << 8));
            np.npFlag = body[9];
            map.commandId = body[11];
            map.ackFlag = body[12];
            map.objects = objects.ToArray();
            return CmccUnpacketResult.Success;
        }

        /// <summary>
        /// The first pair of flags with something between them; false when there is none.
        /// </summary>
        static bool FindFrame(byte[] data, byte flag, out int start, out int stop)
        {
            // With data 7E 7E 01 7E, the first pair is at 0 and 1 and holds nothing, so the loop
            // moves on to the pair at 1 and 3, which holds 01.
            start = Array.IndexOf(data, flag);
            stop = start < 0 ? -1 : Array.IndexOf(data, flag, start + 1);
            // Back-to-back flags (end of one frame, start of the next) hold no frame.
            while (stop == start + 1)
            {
                start = stop;
                stop = Array.IndexOf(data, flag, start + 1);
            }
            return start >= 0 && stop >= 0;
        }

        static CmccUnpacketResult Unescape(byte[] data, out byte[] body)
        {
            body = null;
            int start, stop;
            if (!FindFrame(data, Flag, out start, out stop))
                return CmccUnpacketResult.FrameError;
            List<byte> list = new List<byte>();
            for (int i = start + 1; i < stop; i++)
            {
                if (data[i] != Escape)
                {
                    list.Add(data[i]);
                    continue;
                }
                // An escape byte just before the end flag has no second byte, so the frame is
                // refused.
                if (i + 1 >= stop)
                    return CmccUnpacketResult.FrameError;
                i++;
                if (data[i] == 0x5D) list.Add(Escape);
                else if (data[i] == 0x7D) list.Add(Flag);
                else return CmccUnpacketResult.FrameError;
            }
            body = list.ToArray();
            return CmccUnpacketResult.Success;
        }

        static CmccUnpacketResult FromHex(byte[] data, out byte[] body)
        {
            body = null;
            int start, stop;
            // An odd count of characters between the marks cannot be whole hex pairs.
            if (!FindFrame(data, SmsFlag, out start, out stop) || (stop - start - 1) % 2 != 0)
                return CmccUnpacketResult.FrameError;
            body = new byte[(stop - start - 1) / 2];
            for (int i = 0; i < body.Length; i++)
            {
                // Lower-case digits are also read, although Packet always writes upper case.
                int hi = HexValue(data[start + 1 + 2 * i]);
                int lo = HexValue(data[start + 2 + 2 * i]);
                if (hi < 0 || lo < 0)
                    return CmccUnpacketResult.FrameError;
                body[i] = (byte)((hi << 4) | lo);
            }
            return CmccUnpacketResult.Success;
        }

        static int HexValue(byte c)
        {
            if (c >= '0' && c <= '9') return c - '0';
            if (c >= 'A' && c <= 'F') return c - 'A' + 10;
            if (c >= 'a' && c <= 'f') return c - 'a' + 10;
            return -1;
        }

        static ushort Crc16(IList<byte> data, int offset, int count)
        {
            // Init 0, processing starts at the most significant bit, and there is no final XOR.
            ushort crc = 0;
            for (int i = offset; i < offset + count; i++)
            {
                // Each input byte is folded into the high half before its eight shift steps.
                crc ^= (ushort)(data[i] << 8);
                for (int bit = 0; bit < 8; bit++)
                    crc = (crc & 0x8000) != 0 ? (ushort)((crc << 1) ^ 0x1021) : (ushort)(crc << 1);
            }
            return crc;
        }
    }
}
