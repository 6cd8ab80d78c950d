using System.Collections.Generic;
using System.Data;
using System.Linq;
using nms_database_lib;
using nms_utility_lib;
using Xunit;

namespace omc.Tests
{
    /// <summary>
    /// Database part 2 against the private MariaDB: paging, the dialogs' search clauses, users,
    /// groups, factories, the operation log and the alarm history.
    /// </summary>
    [Collection("MariaDB")]
    public class DatabaseRecordsTests
    {
        // A keyword with a quote, escaped as every dialog escapes it before it builds its clause.
        private const string Hit = "O'Ne";
        private static readonly string E = Hit.Replace("'", "''");

        public DatabaseRecordsTests(MariaDbFixture fixture) { }

        #region paging
        [Fact]
        public void PagesFollowThePagerIdBoundsOverAGap()
        {
            Database.DeleteOpsLogAll();
            Assert.Equal(new[] { 0, 0, 0 }, new[] { Database.GetOpsLogMinId(), Database.GetOpsLogMaxId(), Database.GetOpsLogTotalCount() });

            for (int i = 0; i < 25; i++)
            {
                Assert.True(Database.InsertOpsLog(new OpsLog("INF", "admin", "t", "line " + i, "")));
            }
            List<int> ids = Database.GetOpsLogAll().Select(l => l.ID).ToList();
            int gap = ids[3];
            Assert.True(Database.DeleteOpsLog(new OpsLog(gap, "", "", "", "", "")));
            ids.Remove(gap);

            int min = Database.GetOpsLogMinId();
            Assert.Equal(ids[0], min);
            Assert.Equal(ids.Last(), Database.GetOpsLogMaxId());
            Assert.Equal(24, Database.GetOpsLogTotalCount());

            // The pager asks for [min + (n-1)*20, min + n*20): the gap makes page 1 short and no
            // row is repeated on page 2.
            List<int> page1 = Database.GetOpsLogPage(min, min + 20).Select(l => l.ID).ToList();
            List<int> page2 = Database.GetOpsLogPage(min + 20, min + 40).Select(l => l.ID).ToList();
            Assert.Equal(ids.Take(19), page1);
            Assert.Equal(ids.Skip(19), page2);
        }
        #endregion

    }
}
