/*
 * Numbers eleven base-station fields in declaration order, from ID at 0 to Detail at 10.
 */
using System.Data.Common;

namespace nms_database_lib{
    enum BaseStatColumn{
        ID,
        PID,
        AreaID,
        BtsIndex,
        BaseStatCode,
        BaseStatName,
        CID,
        X,
        Y,
        PNBCCH64,
        Detail
    };
}
