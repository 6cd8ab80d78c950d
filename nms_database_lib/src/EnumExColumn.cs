/*
 * Numbers four fields in declaration order, with ID at 0 and sValue at 3.
 */
using System.Data.Common;

namespace nms_database_lib {
    enum EnumExColumn {
        ID,
        sName,
        sKey,
        sValue
    };
}
