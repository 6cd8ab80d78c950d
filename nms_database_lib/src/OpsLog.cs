using System;

namespace nms_database_lib
{
    /// <summary>
    /// One operator action record. Every field except ID is a string, so times and types are not
    /// validated here.
    /// </summary>
    public class OpsLog
    {
        /// <summary>
        /// 操作日志ID
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// 操作类型
        /// </summary>
        public String OprType { get; set; }

        /// <summary>
        /// 操作员
        /// </summary>
        public String OprUser { get; set; }

        /// <summary>
        /// 操作时间
        /// </summary>
        public String OprTime { get; set; }

        /// <summary>
        /// 操作详情
        /// </summary>
        public String OprDetail { get; set; }

        /// <summary>
        /// 操作区域
        /// </summary>
        public String OprArea { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="oprType">操作类型</param>
        /// <param name="oprUser">操作员</param>
        /// <param name="oprTime">操作时间</param>
        /// <param name="oprDetail">操作详情</param>
        /// <param name="oprArea">操作区域</param>
        public OpsLog(String oprType, String oprUser, String oprTime, String oprDetail, String oprArea)
        {
            // Setting ID to 0 explicitly matches the int default; it marks a log entry not yet
            // stored in the table.
            ID = 0;
            OprType = oprType;
            OprUser = oprUser;
            OprTime = oprTime;
            OprArea = oprArea;
            OprDetail = oprDetail;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="id">表内ID</param>
        /// <param name="oprType">操作类型</param>
        /// <param name="oprUser">操作员</param>
        /// <param name="oprTime">操作时间</param>
        /// <param name="oprDetail">操作详情</param>
        /// <param name="oprArea">操作区域</param>
        public OpsLog(int id, String oprType, String oprUser, String oprTime, String oprDetail, String oprArea)
        {
            // Constructor for entries read back from storage with their row ID.
            ID = id;
            OprType = oprType;
            OprUser = oprUser;
            OprTime = oprTime;
            OprArea = oprArea;
            OprDetail = oprDetail;
        }

        /// <summary>
        /// 克隆函数
        /// </summary>
        /// <returns>新的克隆体</returns>
        public OpsLog Clone()
        {
            // Detail comes before Area in the argument list although the assignments set Area
            // first; keep this order when adding fields.
            return new OpsLog(this.ID, this.OprType, this.OprUser, this.OprTime, this.OprDetail, this.OprArea);
        }
    }
}
