/*
 * Numbers ten factory fields in declaration order, from ID at 0 to FactNote at 9.
 */
using System.Data.Common;

namespace nms_database_lib {
    enum FactoryColumn {
        ID,
        FactID,
        FactName,
        FactFlag,
        FactAddr,
        Linkman,
        LinkTel,
        Email,
        CreateTime,
        FactNote
    };
}
