using System;

namespace nms_database_lib
{
    /// <summary>
    /// One base station under a region. PID and AreaID are both region identifiers; coordinates and
    /// BCCH are strings, so no numeric range is checked.
    /// </summary>
    public class BaseStat
    {
        /// <summary>
        /// 表内ID
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// 上级区域ID
        /// </summary>
        public int PID { get; set; }

        /// <summary>
        /// 区域ID
        /// </summary>
        public int AreaID { get; set; }

        /// <summary>
        /// 基站序号
        /// </summary>
        public int BtsIndex { get; set; }

        /// <summary>
        /// 基站编号
        /// </summary>
        public int BaseStatCode { get; set; }

        /// <summary>
        /// 基站名称
        /// </summary>
        public String BaseStatName { get; set; }

        /// <summary>
        /// 小区ID
        /// </summary>
        public String CID { get; set; }

        /// <summary>
        /// 基站经度
        /// </summary>
        public String X { get; set; }

        /// <summary>
        /// 基站纬度
        /// </summary>
        public String Y { get; set; }

        /// <summary>
        /// BCCH频点
        /// </summary>
        public String PNBCCH64 { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public String Detail { get; set; }

        /// <summary>
        /// 基站构造函数
        /// </summary>
        public BaseStat()
        { }

        /// <summary>
        /// 基站构造函数
        /// </summary>
        /// <param name="id">表内ID</param>
        /// <param name="pid">上级区域ID</param>
        /// <param name="areaId">区域ID</param>
        /// <param name="index">基站序号</param>
        /// <param name="btsCode">基站编号</param>
        /// <param name="name">基站名称</param>
        /// <param name="cid">小区ID</param>
        /// <param name="x">经度</param>
        /// <param name="y">纬度</param>
        /// <param name="pnbcch">BCCH</param>
        /// <param name="detail">备注</param>
        public BaseStat(int id, int pid, int areaId, int index, int btsCode, string name, string cid, string x, string y, string pnbcch, string detail)
        {
            // All eleven fields are assigned one to one; there is no constructor that leaves ID
            // unset apart from the empty one.
            ID = id;
            PID = pid;
            AreaID = areaId;
            BtsIndex = index;
            BaseStatCode = btsCode;
            BaseStatName = name;
            CID = cid;
            X = x;
            Y = y;
            PNBCCH64 = pnbcch;
            Detail = detail;
        }

        /// <summary>
        /// 克隆函数
        /// </summary>
        /// <returns>克隆体</returns>
        public BaseStat Clone()
        {
            // Eleven positional arguments, several of the same type: id, pid, areaId, index and
            // code are all ints, and cid, x, y and pnbcch are all strings, so a wrong order still
            // compiles.
            return new BaseStat(this.ID, this.PID, this.AreaID, this.BtsIndex, this.BaseStatCode, this.BaseStatName, this.CID, this.X, this.Y, this.PNBCCH64, this.Detail);
        }

        /// <summary>
        /// 复制函数
        /// </summary>
        /// <param name="other">目标对象</param>
        public void Copy(BaseStat other)
        {
            // In-place overwrite of all fields; a null other throws before any field changes. Any
            // new field must be added here, in Clone and in the constructor.
            ID = other.ID;
            PID = other.PID;
            AreaID = other.AreaID;
            BtsIndex = other.BtsIndex;
            BaseStatCode = other.BaseStatCode;
            BaseStatName = other.BaseStatName;
            CID = other.CID;
            X = other.X;
            Y = other.Y;
            PNBCCH64 = other.PNBCCH64;
            Detail = other.Detail;
        }
    }
}
