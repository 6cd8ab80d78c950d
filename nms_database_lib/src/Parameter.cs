using System;

namespace nms_database_lib
{
    /// <summary>
    /// One queried parameter value for a site and sub-device, grouped by RptName. The value and the
    /// query time are both kept as raw strings.
    /// </summary>
    public class Parameter
    {
        /// <summary>
        /// 表内ID
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// 终端ID
        /// </summary>
        public String SubId { get; set; }

        /// <summary>
        /// 站点ID
        /// </summary>
        public String SiteId { get; set; }

        /// <summary>
        /// 表格名称
        /// </summary>
        public String RptName { get; set; }

        /// <summary>
        /// 项目名称
        /// </summary>
        public String ParaName { get; set; }

        /// <summary>
        /// 项目参数值
        /// </summary>
        public String ParaValue { get; set; }

        /// <summary>
        /// 参数查询时间
        /// </summary>
        public String QueryTime { get; set; }

        /// <summary>
        /// 参数构造函数
        /// </summary>
        public Parameter()
        { }

        /// <summary>
        /// 参数构造函数
        /// </summary>
        /// <param name="id">表内ID</param>
        /// <param name="siteId">站点ID</param>
        /// <param name="subId">子终端ID</param>
        /// <param name="rptName">表格名称</param>
        /// <param name="paraName">项目名称</param>
        /// <param name="paraValue">项目参数值</param>
        /// <param name="queryTime">参数查询时间</param>
        public Parameter(int id, string siteId, string subId, string rptName, string paraName, string paraValue, string queryTime)
        {
            // The constructor takes siteId before subId but assigns SubId first; only the
            // parameter names decide which field gets which value.
            ID = id;
            SubId = subId;
            SiteId = siteId;
            RptName = rptName;
            ParaName = paraName;
            ParaValue = paraValue;
            QueryTime = queryTime;
        }

        /// <summary>
        /// 参数构造函数
        /// </summary>
        /// <param name="siteId">站点ID</param>
        /// <param name="subId">子终端ID</param>
        /// <param name="rptName">表格名称</param>
        /// <param name="paraName">项目名称</param>
        /// <param name="paraValue">项目参数值</param>
        /// <param name="queryTime">参数查询时间</param>
        public Parameter(string siteId, string subId, string rptName, string paraName, string paraValue, string queryTime)
        {
            // ID stays 0 here, for values not yet stored in the table.
            SubId = subId;
            SiteId = siteId;
            RptName = rptName;
            ParaName = paraName;
            ParaValue = paraValue;
            QueryTime = queryTime;
        }

        /// <summary>
        /// 内容复制
        /// </summary>
        /// <param name="other">内容复制</param>
        public void Copy(Parameter other)
        {
            // Overwrites this instance field by field; a null other throws NullReferenceException.
            ID = other.ID;
            SubId = other.SubId;
            SiteId = other.SiteId;
            RptName = other.RptName;
            ParaName = other.ParaName;
            ParaValue = other.ParaValue;
            QueryTime = other.QueryTime;
        }

        /// <summary>
        /// 内容克隆
        /// </summary>
        /// <returns>新的克隆体</returns>
        public Parameter Clone()
        {
            // siteId is passed before subId to match the constructor; swapping them compiles but
            // exchanges site and terminal IDs.
            return new Parameter(this.ID, this.SiteId, this.SubId, this.RptName, this.ParaName, this.ParaValue, this.QueryTime);
        }
    }
}
