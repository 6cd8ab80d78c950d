using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

using nms_database_lib;
using nms_comm_lib;

namespace omc.src
{
    /// <summary>
    /// 站点模式指定类型
    /// </summary>
    public class SendBody
    {
        /// <summary>
        /// 站点模式的最大超时时间
        /// </summary>
        private int _maxTimeout;

        /// <summary>
        /// 获得数据包的最大超时时间
        /// </summary>
        public int MaxTimeout
        {
            get { return this._maxTimeout; }
            set { this._maxTimeout = value; }
        }

        /// <summary>
        /// 站点模式的最小超时时间
        /// </summary>
        private int _minTimeout;

        /// <summary>
        /// 获得数据包的最小的超时时间
        /// </summary>
        public int MinTimeout
        {
            get { return this._minTimeout; }
            set { this._minTimeout = value * 1000; }
        }

        /// <summary>
        /// 下发的数据
        /// </summary>
        private byte[] _data;

        /// <summary>
        /// 获得数据包的操作数据
        /// </summary>
        public byte[] Data
        {
            get { return this._data; }
        }
        
        /// <summary>
        /// 数据操作包
        /// </summary>
        private ushort _packetNumber;

        /// <summary>
        /// 数据包的操作序列号
        /// </summary>
        public ushort PacketNumber
        {
            get { return this._packetNumber; }
            set { this._packetNumber = value; }
        }
        /// <summary>
        /// 数据模式
        /// </summary>
        private CommunicateMode _mode;

        /// <summary>
        /// 获得站点模式
        /// </summary>
        public CommunicateMode Mode
        {
            get { return this._mode; }
            set { this._mode = value; }
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="max">最大超时时间</param>
        /// <param name="min">最小超时时间</param>
        /// <param name="packet">数据包</param>
        /// <param name="mode">站点模式</param>
        /// <param name="data">下发的数据</param>
        public SendBody(int max, int min,ushort packet, CommunicateMode mode, byte[] data)
        {
            this._mode = mode;
            // The maximum is stored as ten times the given value and is the limit the counter in
            // IsTimeout is compared against.
            this._maxTimeout = max * 10;
            // The minimum is the counter's starting value.
            this._minTimeout = min;
            this._packetNumber = packet;
            // The bytes are copied, so later changes to the caller's array do not alter the queued
            // packet. A null array throws NullReferenceException.
            this._data = new byte[data.Length];
            for (int i = 0; i < data.Length; i++)
            {
                this._data[i] = data[i];
            }
           
        }// end d constructor

        /// <summary>
        /// 是否到达超时
        /// </summary>
        /// <returns>true到达超时时间，false未达到超时时间</returns>
        public bool IsTimeout()
        {
            // Each call compares first, then advances the counter. With max 3 and min 0 the limit
            // is 30: the first 30 calls return false, and the 31st and every later call return
            // true.
            return this._minTimeout++ >= this._maxTimeout;
        }

        /// <summary>
        /// 是否存在序列号
        /// </summary>
        /// <param name="packet">是否存在数据包号</param>
        /// <returns>true存在序列号，false不存在序列号</returns>
        public bool IsPacketNumber(ushort packet)
        {
            return this._packetNumber == packet;
        }
    }// end class
}// end namespace
