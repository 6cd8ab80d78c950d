using System;

namespace nms_database_lib
{
    /// <summary>
    /// 用户组, one row of the Group table (GroupColumn order).
    /// </summary>
    public class Group
    {
        public int ID { get; set; }
        public string GroupName { get; set; }
        public string CreateDate { get; set; }

        public Group(int id, string groupName, string createDate)
        {
            ID = id;
            GroupName = groupName;
            CreateDate = createDate;
        }
    }
}
