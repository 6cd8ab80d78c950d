/*
 * Numbers nine alarm fields in declaration order, from ID at 0 to AlarmTime at 8.
 */
using System.Data.Common;

namespace nms_database_lib {
    enum AlarmColumn {
        ID,
        SiteID,
        SubID,
        SiteName,
        AlarmName,
        AlarmLevel,
        AlarmArea,
        AlarmDetail,
        AlarmTime
    };
}
