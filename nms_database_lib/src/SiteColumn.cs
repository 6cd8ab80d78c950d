/*
 * Numbers twenty site fields from ID at 0 to TableName at 19, and separately eleven per-Moid site
 * fields in SiteMoidColumn.
 */
using System;
using System.Data.Common;

namespace nms_database_lib{
    public enum SiteColumn {
        ID,
        PID,
        AreaID,
        SiteIndex,
        SiteId,
        SubId,
        DeviceType,
        SiteType,
        CommMode,
        ModelNumber,
        CommName,
        CreateDate,
        Telphone,
        sProtocol,
        SiteName,
        sAddress,
        sFactory,
        IPAddress,
        Port,
        TableName
    };

    /// <summary>
    /// Has no ID member, so its ordinals differ from MoidColumn: Moid is 0 here but 1 there, and
    /// CurrentValue and DateValue take the place of Value.
    /// </summary>
    enum SiteMoidColumn {
        Moid,
        Enname,
        Cnname,
        Readonly,
        Type,
        AlarmLevel,
        Length,
        Unit,
        SystemType,
        CurrentValue,
        DateValue
    };
}
