/*
 * Holds one factory record as mutable properties, filled by the data layer's reader or by callers
 * before an insert or update. The ten-argument constructor sets every property, and the
 * nine-argument one forwards to it with ID 0.
 */
using System;

namespace nms_database_lib
{
    /// <summary>
    /// 厂家信息, one row of the Factory table (FactoryColumn order; LinkMan is column Linkman, Note is FactNote).
    /// </summary>
    public class Factory
    {
        public int ID { get; set; }
        public int FactID { get; set; }
        public string FactName { get; set; }
        public string FactFlag { get; set; }
        public string FactAddr { get; set; }
        public string LinkMan { get; set; }
        public string LinkTel { get; set; }
        public string Email { get; set; }
        public string CreateTime { get; set; }
        public string Note { get; set; }

        /// <summary>
        /// Meant for a factory that is not stored yet: ID is fixed at 0, and InsertFactory never
        /// writes ID, so the table assigns the real one.
        /// </summary>
        public Factory(int factId, string factName, string factFlag, string factAddr, string linkMan,
            string linkTel, string email, string createTime, string note)
            : this(0, factId, factName, factFlag, factAddr, linkMan, linkTel, email, createTime, note)
        { }

        public Factory(int id, int factId, string factName, string factFlag, string factAddr, string linkMan,
            string linkTel, string email, string createTime, string note)
        {
            ID = id;
            FactID = factId;
            FactName = factName;
            FactFlag = factFlag;
            FactAddr = factAddr;
            LinkMan = linkMan;
            LinkTel = linkTel;
            Email = email;
            CreateTime = createTime;
            Note = note;
        }
    }
}
