/*
 * Publicly numbers six operation-log fields in declaration order, from ID at 0 to OprArea at 5.
 */
using System.Data.Common;

namespace nms_database_lib{
    public enum OpsLogColumn {
        ID,
        OprType,
        OprUser,
        OprTime,
        OprDetail,
        OprArea
    };
}
