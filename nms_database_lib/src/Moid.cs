using System;

namespace nms_database_lib
{
    /// <summary>
    /// 监控对象, one row of the master Moid table (MoidColumn order; Oid is column Moid, Level is
    /// AlarmLevel, System is SystemType).
    /// </summary>
    public class Moid
    {
        public int ID { get; set; }
        public int Level { get; set; }
        public int Length { get; set; }
        public bool Readonly { get; set; }
        public ushort Oid { get; set; }
        public string Unit { get; set; }
        public string Type { get; set; }
        public string Enname { get; set; }
        public string Cnname { get; set; }
        public string Value { get; set; }
        public string System { get; set; }

        public Moid(int id, int level, int length, bool rdonly, ushort oid, string unit, string type,
            string enname, string cnname, string value, string system)
        {
            ID = id;
            Level = level;
            Length = length;
            Readonly = rdonly;
            Oid = oid;
            Unit = unit;
            Type = type;
            Enname = enname;
            Cnname = cnname;
            Value = value;
            System = system;
        }
    }
}
