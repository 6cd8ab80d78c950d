using System;

namespace nms_database_lib
{
    /// <summary>
    /// Row for one region; AreaPID links it to its parent region's AreaID, so regions form a
    /// hierarchy. Dates are kept as strings, so no format is checked here.
    /// </summary>
    public class Area
    {
        /// <summary>
        /// 表内ID
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// 区域ID
        /// </summary>
        public int AreaID { get; set; }

        /// <summary>
        /// 上级区域ID
        /// </summary>
        public int AreaPID { get; set; }

        /// <summary>
        /// 区域名称
        /// </summary>
        public string AreaName { get; set; }

        /// <summary>
        /// 创建日期
        /// </summary>
        public string CreateDate { get; set; }

        /// <summary>
        /// 区域信息构建函数
        /// </summary>
        public Area()
        { }

        /// <summary>
        /// 区域信息构建铲函数
        /// </summary>
        /// <param name="id">表内ID</param>
        /// <param name="areaId">区域ID</param>
        /// <param name="areaPid">上级区域ID</param>
        /// <param name="areaName">区域名称</param>
        /// <param name="createDate">创建日期</param>
        public Area(int id, int areaId, int areaPid, String areaName, String createDate)
        {
            // Every field is a plain assignment; strings are shared by reference, which is enough
            // because strings cannot be changed in place.
            ID = id;
            AreaID = areaId;
            AreaPID = areaPid;
            AreaName = areaName;
            CreateDate = createDate;
        }

        /// <summary>
        /// 区域信息构建铲函数
        /// </summary>
        /// <param name="areaId">区域ID</param>
        /// <param name="areaPid">上级区域ID</param>
        /// <param name="areaName">区域名称</param>
        /// <param name="createDate">创建日期</param>
        public Area(int areaId, int areaPid, String areaName, String createDate)
        {
            // ID is not set here and stays 0, the int default, for records that have no table row
            // yet.
            AreaID = areaId;
            AreaPID = areaPid;
            AreaName = areaName;
            CreateDate = createDate;
        }

        /// <summary>
        /// 区域内容拷贝
        /// </summary>
        /// <returns>拷贝的区域信息</returns>
        public Area Clone()
        {
            // Clone goes through the full constructor so the table ID is kept; the copy is a
            // separate object with equal values.
            return new Area(this.ID, this.AreaID, this.AreaPID, this.AreaName, this.CreateDate);
        }

        /// <summary>
        /// 复制区域内容
        /// </summary>
        /// <param name="other">目标对象</param>
        public void Copy(Area other)
        {
            // Overwrites every field of this instance in place; a null other throws
            // NullReferenceException before anything is changed.
            ID = other.ID;
            AreaID = other.AreaID;
            AreaPID = other.AreaPID;
            AreaName = other.AreaName;
            CreateDate = other.CreateDate;
        }
    }
}
