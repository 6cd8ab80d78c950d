/*
 * Numbers ten alarm-log fields in declaration order, from ID at 0 to AlarmLevel at 9.
 */
using System.Data.Common;

namespace nms_database_lib {
    enum AlarmLogColumn {
        ID,
        SiteID,
        SubID,
        AlarmTime,
        AlarmIndex,
        Detail,
        Province,
        City,
        AltemNum,
        AlarmLevel
    };
}
