using System;

namespace CmccLib.Cmcc
{
    // Bearer of a frame. The value picks the AP layer protocol type on the wire:
    // Socket9600 (RS232/CSD) is AP:A, Sms is AP:B (ASCII hex between '!'), Tcp and Udp are AP:C.
    public enum CmccSocketType : byte
    {
        Socket9600 = 0x01,
        Sms = 0x02,
        Tcp = 0x03,
        Udp = 0x04
    }

    // Operation of a request, used as the MCP command id: 0x02 query, 0x03 set.
    // The monitor-object list (OPTIONS) is a query of object 0x0009.
    public enum NMS_OPS_TYPE : byte
    {
        ALTER = 0x02,
        SET = 0x03,
        OPTIONS = 0x02
    }

    public enum CmccUnpacketResult
    {
        Success = 0,
        FrameError,     // no complete frame between start and end flags, bad escape or bad hex
        LengthError,    // shorter than the fixed header, or an object runs past the data unit
        CrcError,
        ProtocolError   // unknown AP, VP or MCP protocol type
    }

    // Access layer: the bearer the frame travels on.
    public class APLayer
    {
        public CmccSocketType socketType = CmccSocketType.Socket9600;
    }

    // VP layer: site (station) number, sub-device number, packet id and interaction flag.
    public class NPLayer
    {
        public uint siteId;
        public byte subId;
        public ushort packetId;
        public byte npFlag;
    }

    // MCP layer: command id, response flag and the monitor objects.
    public class MapLayer
    {
        public byte commandId;
        public byte ackFlag;
        public MonitorObject[] objects = new MonitorObject[0];
    }

    public class MonitorObject
    {
        public ushort Moid { get; set; }
        public byte[] Data { get; set; }
    }
}
