/*
 * Carries the definition of one monitor object at a site, together with two value slots that the
 * constructor does not fill.
 */
using System;

namespace nms_database_lib
{
    /// <summary>
    /// 站点监控对象, one row of a per-site monitor-object table (SiteMoidColumn order, no ID).
    /// </summary>
    public class SiteMoid
    {
        public ushort Oid { get; set; }
        public string Enname { get; set; }
        public string Cnname { get; set; }
        public bool Readonly { get; set; }
        public string Type { get; set; }
        public int Level { get; set; }
        public int Length { get; set; }
        public string Unit { get; set; }
        public string System { get; set; }
        /// <summary>
        /// CurrentValue and DateValue are not set by the constructor, so they start as null until a
        /// caller assigns them.
        /// </summary>
        public string CurrentValue { get; set; }
        public string DateValue { get; set; }

        public SiteMoid(int level, int length, bool rdonly, ushort oid, string unit, string type,
            string enname, string cnname, string system)
        {
            Level = level;
            Length = length;
            Readonly = rdonly;
            Oid = oid;
            Unit = unit;
            Type = type;
            Enname = enname;
            Cnname = cnname;
            System = system;
        }
    }
}
