/*
 * Numbers five area fields in declaration order, from ID at 0 to CreateDate at 4.
 */
using System.Data.Common;

namespace nms_database_lib{
    enum AreaColumn{
        ID,
        AreaID,
        AreaPID,
        AreaName,
        CreateDate
    };
}
