/*
 * Numbers seven parameter fields in declaration order, from ID at 0 to QueryTime at 6.
 */
using System.Data.Common;

namespace nms_database_lib {
    enum ParaColumn { // 参数
        ID,
        SiteId,
        SubId,
        RptName,
        ParaName,
        ParaValue,
        QueryTime
    }
}
