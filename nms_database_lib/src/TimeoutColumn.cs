/*
 * Numbers two fields, with ID at 0 and Timeout at 1.
 */
using System.Data.Common;

namespace nms_database_lib {
    enum TimeoutColumn {
        ID,
        Timeout
    }
}
