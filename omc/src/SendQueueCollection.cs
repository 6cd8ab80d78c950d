using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using nms_database_lib;
using nms_comm_lib;

namespace omc.src
{
    /// <summary>
    /// 发送队列集合对象
    /// </summary>
    class SendQueueCollection:ObservableCollection<SendBody>
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public SendQueueCollection()
        {
        }// end constructor

        /// <summary>
        /// 创建站点模式数据模型
        /// </summary>
        /// <param name="body">站点模式数据模型</param>
        public void CreateGenericSiteModelData(SendBody body)
        {
            this.Add(body);
        }// end method

        /// <summary>
        /// 创建站点模式数据模型
        /// </summary>
        /// <param name="max">最大超时时间</param>
        /// <param name="min">最小超时时间</param>
        /// <param name="packet">数据包序列号</param>
        /// <param name="mode">站点模式</param>
        /// <param name="data">数据操作内容</param>
        public void CreateGenericSiteModelData(int max, int min,ushort packet,CommunicateMode mode, Byte[] data)
        {
            // Timeouts are passed through as given; SendBody does its own scaling.
            this.Add(new SendBody(max,min,packet,mode,data));
        }// end method

        /// <summary>
        /// 获得序列号的数据
        /// </summary>
        /// <param name="packetNumber">数据包的序列号</param>
        /// <returns>定义站点模式的数据</returns>
        public SendBody GetGenericSiteModelDataByPacketNumber(ushort packetNumber)
        {
            // Returns the first entry with the number, skipping null entries. Returns null when
            // nothing matches, including on an empty queue.
            foreach (SendBody siteModelData in base.Items)
            {
                if (null == siteModelData)
                {
                    continue;
                }
                if (siteModelData.IsPacketNumber (packetNumber))
                {
                    return siteModelData;
                }
            }
            return null;
        }// end method GetGenericSiteModelDataByPacketNumber

        /// <summary>
        /// 删除数据包的序列号
        /// </summary>
        /// <param name="packetNumber">序列号</param>
        public void RemoveGenericSiteModelData(ushort packetNumber)
        {
            // Removes only the first entry with the number. An unknown number leaves the queue
            // unchanged.
            foreach (SendBody siteModelData in base.Items)
            {
                if (siteModelData.PacketNumber == packetNumber)
                {
                    this.Remove(siteModelData);
                    // Returning right after the removal keeps the foreach from advancing over the
                    // changed list, which would throw InvalidOperationException.
                    return;
                }
            }
        }// end method RemoveGenericSiteModelData
    }// end class
}// end namespace
