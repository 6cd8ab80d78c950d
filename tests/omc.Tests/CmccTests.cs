/*
 * Round-trip tests for CmccModule's Packet and Unpacket. Pack builds AP, NP and Map layers with
 * fixed site, sub and packet ids and packs them into one frame. Unpack reads the frame back into
 * fresh layers. The tests check four things: every field and object survives a round trip; SMS
 * frames are '!'-delimited ASCII hex while the other socket types use 0x7E; a flag byte inside the
 * MOID or the data never shows between the end flags; and corrupt or truncated frames map to
 * distinct error results.
 */
using System;
using System.Linq;
using System.Text;
using CmccLib.Cmcc;
using Xunit;

namespace omc.Tests
{
    public class CmccTests
    {
        /// <summary>
        /// Data is the params array itself, so Obj(id) with no bytes gives an empty array rather
        /// than null, which the round trip must keep empty.
        /// </summary>
        static MonitorObject Obj(ushort moid, params byte[] data)
        {
            MonitorObject o = new MonitorObject();
            o.Moid = moid;
            o.Data = data;
            return o;
        }

        /// <summary>
        /// The NP ids are constants so the round-trip test can compare the unpacked header against
        /// literals; the return is whatever Packet yields, including null for an object it refuses.
        /// </summary>
        static byte[] Pack(CmccSocketType type, byte command, byte npFlag, byte ackFlag, params MonitorObject[] objects)
        {
            APLayer ap = new APLayer();
            ap.socketType = type;
            NPLayer np = new NPLayer();
            np.siteId = 0x12345678;
            np.subId = 0xFF;
            np.packetId = 0xABCD;
            np.npFlag = npFlag;
            MapLayer map = new MapLayer();
            map.commandId = command;
            map.ackFlag = ackFlag;
            map.objects = objects;
            return CmccModule.Packet(ap, np, map);
        }

        /// <summary>
        /// Unpacket fills layers passed by ref, so new instances are made first; the out parameters
        /// hand them back whatever result code comes out.
        /// </summary>
        static CmccUnpacketResult Unpack(byte[] data, out APLayer ap, out NPLayer np, out MapLayer map)
        {
            ap = new APLayer();
            np = new NPLayer();
            map = new MapLayer();
            return CmccModule.Unpacket(data, ref ap, ref np, ref map);
        }

        /// <summary>
        /// The cases mix request flags (npFlag 0x80, ackFlag 0xFF) with answer flags (0x00, 0x00)
        /// across a serial, a TCP and an SMS socket type.
        /// </summary>
        [Theory]
        [InlineData(CmccSocketType.Socket9600, 0x02, 0x80, 0xFF)] // query
        [InlineData(CmccSocketType.Tcp, 0x03, 0x00, 0x00)]        // set answer
        [InlineData(CmccSocketType.Sms, 0x01, 0x80, 0xFF)]        // report over SMS
        public void FrameSurvivesPacketThenUnpacket(CmccSocketType type, byte command, byte npFlag, byte ackFlag)
        {
            byte[] frame = Pack(type, command, npFlag, ackFlag, Obj(0x0141, 0x01), Obj(0x0301, 0x05, 0x00), Obj(0x0004));
            // The first byte is the frame delimiter: '!' for SMS, 0x7E otherwise, and the last
            // byte must be the same delimiter.
            Assert.Equal(type == CmccSocketType.Sms ? (byte)'!' : (byte)0x7E, frame[0]);
            Assert.Equal(frame[0], frame[frame.Length - 1]);

            APLayer ap; NPLayer np; MapLayer map;
            Assert.Equal(CmccUnpacketResult.Success, Unpack(frame, out ap, out np, out map));
            Assert.Equal(type, ap.socketType);
            Assert.Equal(0x12345678u, np.siteId);
            Assert.Equal(0xFF, np.subId);
            Assert.Equal(0xABCD, np.packetId);
            Assert.Equal(npFlag, np.npFlag);
            Assert.Equal(command, map.commandId);
            Assert.Equal(ackFlag, map.ackFlag);
            // Objects must come back in the order packed, each with its own MOID.
            Assert.Equal(new ushort[] { 0x0141, 0x0301, 0x0004 }, map.objects.Select(o => o.Moid).ToArray());
            Assert.Equal(new byte[] { 0x05, 0x00 }, map.objects[1].Data);
            Assert.Empty(map.objects[2].Data);
            // each object costs its data length + 3 bytes (binary frame: 2 flags, 13 header, 2 CRC)
            if (type != CmccSocketType.Sms)
                Assert.Equal(2 + 13 + (1 + 3) + (2 + 3) + 3 + 2, frame.Length);
        }

        [Fact]
        public void SmsFrameIsAsciiHexAndFoundInsideCmtLine()
        {
            // Packed for SMS, the frame is printable text, so it can be checked with a regular
            // expression.
            byte[] frame = Pack(CmccSocketType.Sms, 0x01, 0x80, 0xFF, Obj(0x0141, 0x06));
            string text = Encoding.ASCII.GetString(frame);
            Assert.Matches("^![0-9A-F]+!$", text);
            // The frame is embedded in a modem CMT notification line with CR LF around it, so
            // Unpacket has to find the '!'-delimited frame inside surrounding text.
            byte[] sms = Encoding.ASCII.GetBytes("\r\n+CMT: \"+8613800000000\",,\"26/12/13,17:00:00+32\"\r\n" + text + "\r\n");

            APLayer ap; NPLayer np; MapLayer map;
            Assert.Equal(CmccUnpacketResult.Success, Unpack(sms, out ap, out np, out map));
            Assert.Equal(CmccSocketType.Sms, ap.socketType);
            Assert.Equal(0x06, map.objects.Single().Data.Single());
        }

        [Fact]
        public void FlagAndEscapeBytesInDataAreEscaped()
        {
            // The data holds 0x7E and 0x7D together with the bytes that follow them, and the MOID
            // 0x7E5E puts a 0x7E in the object header as well.
            byte[] data = { 0x7E, 0x5E, 0x7D, 0x5D };
            byte[] frame = Pack(CmccSocketType.Udp, 0x03, 0x80, 0xFF, Obj(0x7E5E, data));
            // Leaving out the first and last byte, no 0x7E may remain, so escaping covers the MOID
            // bytes as well as the data.
            Assert.DoesNotContain((byte)0x7E, frame.Skip(1).Take(frame.Length - 2));

            APLayer ap; NPLayer np; MapLayer map;
            Assert.Equal(CmccUnpacketResult.Success, Unpack(frame, out ap, out np, out map));
            Assert.Equal(0x7E5E, map.objects.Single().Moid);
            // Unescaping must give back exactly the four original bytes.
            Assert.Equal(data, map.objects.Single().Data);
        }

        [Fact]
        public void BadFramesAreRefused()
        {
            byte[] frame = Pack(CmccSocketType.Tcp, 0x02, 0x80, 0xFF, Obj(0x0009, 0x01, 0x01));
            APLayer ap; NPLayer np; MapLayer map;

            byte[] badCrc = (byte[])frame.Clone();
            // Flipping one bit inside the header leaves the delimiters intact, so the failure
            // shows only as a CRC mismatch.
            badCrc[5] ^= 0x01;
            Assert.Equal(CmccUnpacketResult.CrcError, Unpack(badCrc, out ap, out np, out map));

            // Dropping the last three bytes removes the closing flag, which is reported as a frame
            // error rather than a CRC error.
            byte[] noEnd = frame.Take(frame.Length - 3).ToArray();
            Assert.Equal(CmccUnpacketResult.FrameError, Unpack(noEnd, out ap, out np, out map));

            // Ten bytes followed by a closing flag are a properly delimited frame that is too
            // short, which gives LengthError.
            byte[] cut = frame.Take(10).Concat(new byte[] { 0x7E }).ToArray();
            Assert.Equal(CmccUnpacketResult.LengthError, Unpack(cut, out ap, out np, out map));

            // A single object with 253 data bytes makes Packet return null instead of a frame.
            Assert.Null(Pack(CmccSocketType.Tcp, 0x03, 0x80, 0xFF, Obj(0x0500, new byte[253])));
        }
    }
}
