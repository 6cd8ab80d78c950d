/*
 * Numbers eleven Moid fields in declaration order, from ID at 0 to SystemType at 10.
 */
using System;
using System.Data.Common;

namespace nms_database_lib {
    enum MoidColumn {
        ID,
        Moid,
        Enname,
        Cnname,
        Readonly,
        Type,
        AlarmLevel,
        Length,
        Value,
        Unit,
        SystemType
    }
}
