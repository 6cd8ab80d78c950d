/*
 * Numbers nine user fields in declaration order, from ID at 0 to AuthUser at 8.
 */
using System.Data.Common;

namespace nms_database_lib {
    enum UserColumn {
        ID,
        GroupID,
        UserName,
        Password,
        Sex,
        Email,
        Telphone,
        CreateDate,
        AuthUser
    }
}
