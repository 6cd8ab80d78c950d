/*
 * Publicly numbers three device-type fields, with ID at 0, sKey at 1 and sName at 2.
 */
using System.Data.Common;

namespace nms_database_lib {
    public enum DevTypeColumn {
        ID,
        sKey,
        sName
    };
}
