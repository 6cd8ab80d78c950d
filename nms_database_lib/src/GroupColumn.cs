/*
 * Numbers three group fields, with ID at 0, GroupName at 1 and CreateDate at 2.
 */
using System.Data.Common;

namespace nms_database_lib {
    enum GroupColumn {
        ID,
        GroupName,
        CreateDate
    }; 
}
