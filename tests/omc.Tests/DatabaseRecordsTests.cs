/*
 * Checks the record functions of the static Database class against the shared MariaDB: ID-range
 * paging of the operation log, the free-text WHERE clauses the search dialogs assemble, and
 * insert, update and delete for users, groups and factories. It also covers the alarm and log
 * tables. Each search test inserts one row holding a keyword with an apostrophe and one row
 * without it, then expects only the first back. That shows the doubled quote reaches the database
 * as a literal character. Other tests pin that null text fields read back as empty strings and
 * that deletes key on the row ID alone.
 */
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
        /// <summary>
        /// Doubling the quote is the SQL string-literal escape: E is "O''Ne", so "like '%O''Ne%'"
        /// matches a value containing "O'Neil".
        /// </summary>
        private static readonly string E = Hit.Replace("'", "''");

        public DatabaseRecordsTests(MariaDbFixture fixture) { }

        #region paging
        [Fact]
        public void EveryRowIsOnAPageAfterADeleteInTheMiddle()
        {
            // Emptying the log first makes min, max and count all zero, and it lets the page
            // bounds below be computed from the first inserted ID.
            Database.DeleteOpsLogAll();
            Assert.Equal(new[] { 0, 0, 0 }, new[] { Database.GetOpsLogMinId(), Database.GetOpsLogMaxId(), Database.GetOpsLogTotalCount() });

            for (int i = 0; i < 46; i++)
            {
                Assert.True(Database.InsertOpsLog(new OpsLog("INF", "admin", "t", "line " + i, "")));
            }
            // Delete page 2 as the dialog does: every row it lists.
            List<int> ids = Database.GetOpsLogAll().Select(l => l.ID).ToList();
            // If the 46 IDs run from m to m+45, this asks for [m+20, m+40) and deletes those 20
            // rows, leaving 26 rows with a gap in the middle.
            foreach (OpsLog log in Database.GetOpsLogPage(ids[0] + 20, ids[0] + 40))
            {
                Assert.True(Database.DeleteOpsLog(log));
            }
            List<int> left = Database.GetOpsLogAll().Select(l => l.ID).ToList();
            Assert.Equal(26, Database.GetOpsLogTotalCount());

            // The dialog reads the ID bounds; the pager covers their span and asks for
            // [min + (n-1)*20, min + n*20) on page n.
            int min = Database.GetOpsLogMinId(), max = Database.GetOpsLogMaxId();
            // This is ceiling division of the ID span by 20. The first and last rows remain, so
            // the span is still m to m+45, giving (46 + 19) / 20 = 3 pages, with the middle page
            // empty.
            int pageCount = (max - min + 1 + 19) / 20;
            List<int> walked = new List<int>();
            for (int page = 1; page <= pageCount; page++)
            {
                walked.AddRange(Database.GetOpsLogPage(min + (page - 1) * 20, min + page * 20).Select(l => l.ID));
            }
            // The walk must return every remaining row exactly once and in ID order; the empty
            // page over the gap must neither drop nor repeat a row.
            Assert.Equal(left, walked);
        }
        #endregion

        #region search clauses (database.md §1.14), built as the dialogs build them
        [Fact]
        public void AlarmHistorySearchFindsTheKeyword()
        {
            Database.InsertAlarm(new Alarm("7", "1", "s", "Door " + Hit + "il", "Major", "north", "", "t"));
            Database.InsertAlarm(new Alarm("7", "1", "s", "Door closed", "Major", "north", "", "t"));
            // Every column is searched with the same escaped keyword, and only the alarm named
            // with "O'Neil" may match, not the "Door closed" row.
            List<Alarm> found = Database.GetSearchByWhere(string.Format("SiteId like '%{0}%' or SubId like '%{1}%' or AlarmName like '%{2}%' or AlarmArea like '%{3}%' or AlarmTime like '%{4}%'", E, E, E, E, E));
            Assert.Equal(new[] { "Door " + Hit + "il" }, found.Select(a => a.AlarmName));
        }

        [Fact]
        public void OperationLogSearchFindsTheKeyword()
        {
            Database.InsertOpsLog(new OpsLog("INF", "admin", "t", "set by " + Hit + "il", ""));
            Database.InsertOpsLog(new OpsLog("INF", "admin", "t", "set by Smith", ""));
            List<OpsLog> found = Database.GetSearchByKeywords(string.Format("OprType like '%{0}%' or OprUser like '%{1}%' or OprTime like '%{2}%'" +
                " or OprArea like '%{3}%' or OprDetail like '%{4}%'", E, E, E, E, E));
            Assert.Equal(new[] { "set by " + Hit + "il" }, found.Select(l => l.OprDetail));
        }

        [Fact]
        public void ParameterHistorySearchFindsTheKeyword()
        {
            Database.InsertParameter(new Parameter("7", "1", "rpt", "Gain " + Hit, "3", "t"));
            Database.InsertParameter(new Parameter("7", "1", "rpt", "Gain", "3", "t"));
            // This overload, with an int before the clause, yields Parameter rows, while the
            // single-string overload used above yields operation-log entries.
            List<Parameter> found = Database.GetSearchByKeywords(1, string.Format(
                "RptName like '%{0}%' or ParaName like '%{1}%' or ParaValue like '%{2}%' or QueryTime like '%{3}%' or SiteId like '%{4}%'", E, E, E, E, E));
            Assert.Equal(new[] { "Gain " + Hit }, found.Select(p => p.ParaName));
        }

        [Fact]
        public void MoidSearchFindsTheKeyword()
        {
            // The text fields passed as null are expected to read back as empty strings, as the
            // Cnname check below shows.
            Assert.True(Database.InsertMoid(new Moid(0, 0, 1, false, 0x0F01, "", "", "Gain " + Hit, null, "", null)));
            Assert.True(Database.InsertMoid(new Moid(0, 0, 1, false, 0x0F02, "", "", "Gain", null, "", null)));
            List<Moid> found = Database.GetMoidByWhere(string.Format("Moid like '%{0}%' or Enname like '%{1}%' or Cnname like '%{2}%'", E, E, E));
            Assert.Equal(new ushort[] { 0x0F01 }, found.Select(m => m.Oid));
            Assert.Equal("", found[0].Cnname);
        }

        [Fact]
        public void MoidListByMinBaseGivesOneCategoryAndUpdateKeepsValue()
        {
            foreach (ushort oid in new ushort[] { 0x01FF, 0x0200, 0x02FF, 0x0300 })
            {
                Assert.True(Database.InsertMoid(new Moid(0, 0, 1, false, oid, "", "", "m", "", "v", "")));
            }
            // Of 0x01FF, 0x0200, 0x02FF and 0x0300, only 0x0200 through 0x02FF belong to the list
            // for base 0x0200, returned in ascending order.
            List<Moid> category = Database.GetMoidListByMinBase(0x0200);
            Assert.Equal(new ushort[] { 0x0200, 0x02FF }, category.Select(m => m.Oid));

            // The edit dialog always passes Value "" (ProtocolParametersElement.ToMoid).
            Moid m0 = category[0];
            // Level, length, readonly and name change, but Value passed as "" must leave the
            // stored "v" untouched.
            Assert.True(Database.UpdateMoid(new Moid(m0.ID, 2, 4, true, m0.Oid, "dB", "", "Gain", "", "", "")));
            Moid edited = Database.GetMoidByMoid(0x0200);
            Assert.Equal(new object[] { 2, 4, true, "Gain", "v" }, new object[] { edited.Level, edited.Length, edited.Readonly, edited.Enname, edited.Value });
        }

        [Fact]
        public void GroupSearchFindsTheKeyword()
        {
            Database.InsertGroup(new Group(0, "Team " + Hit, ""));
            Database.InsertGroup(new Group(0, "Team B", ""));
            // A single-column clause for groups; "Team B" must not match.
            List<Group> found = Database.GetGroupByWhere(string.Format("GroupName like '%{0}%'", E));
            Assert.Equal(new[] { "Team " + Hit }, found.Select(g => g.GroupName));
        }

        [Fact]
        public void UserSearchFindsTheKeyword()
        {
            // The keyword sits only in u1's Email column, so u2 matches none of the searched
            // columns.
            Database.InsertUser(new User(0, 1, "u1", "", "", Hit + "il@x", "", "", "User"));
            Database.InsertUser(new User(0, 1, "u2", "", "", "smith@x", "", "", "User"));
            List<User> found = Database.GetSearchUserByKeywords(string.Format(
                "UserName like '%{0}%' or Sex like '%{1}%' or Email like '%{2}%' or Telphone like '%{3}%'", E, E, E, E));
            Assert.Equal(new[] { "u1" }, found.Select(u => u.UserName));
        }

        [Fact]
        public void FactorySearchFindsTheKeyword()
        {
            Database.InsertFactory(new Factory(1, "F1", "", "", Hit + "il", "", "", "", ""));
            Database.InsertFactory(new Factory(2, "F2", "", "", "Smith", "", "", "", ""));
            // Some "or" tokens follow a closing quote with no space; MariaDB still parses the
            // clause, and only F1's Linkman holds the keyword.
            List<Factory> found = Database.GetSearchFactoryByKeywords(string.Format("FactName like '%{0}%' or FactAddr like '%{1}%'" +
                "or LinkTel like '%{2}%'or Linkman like '%{3}%'or Email like '%{4}%'", E, E, E, E, E));
            Assert.Equal(new[] { "F1" }, found.Select(f => f.FactName));
        }
        #endregion

        #region users, groups and factories by ID
        [Fact]
        public void UserIsInsertedUpdatedAndDeletedById()
        {
            // Email is passed as null and must read back as an empty string.
            Assert.True(Database.InsertUser(new User(0, 1, "crud", Utility.Encrypt("a"), "M", null, "1", "d", "User")));
            User user = Database.GetUserAll().Single(u => u.UserName == "crud");
            Assert.Equal("", user.Email);
            Assert.True(Database.UpdateUser(new User(user.ID, 1, "crud2", Utility.Encrypt("b"), "M", "e", "1", "d", "Admin")));
            User updated = Database.GetUserAll().Single(u => u.ID == user.ID);
            Assert.Equal(new[] { "crud2", Utility.Encrypt("b"), "Admin" }, new[] { updated.UserName, updated.Password, updated.AuthUser });
            // The user window deletes a user rebuilt from its grid row, without the password.
            Assert.True(Database.DeleteUser(new User(user.ID, 1, "crud2", "", "M", "e", "1", "d", "Admin")));
            Assert.DoesNotContain(Database.GetUserAll(), u => u.ID == user.ID);
        }

        [Fact]
        public void GroupIsInsertedUpdatedAndDeletedById()
        {
            Assert.True(Database.InsertGroup(new Group(0, "Ops", "d")));
            Group group = Database.GetGroupAll().Single(g => g.GroupName == "Ops");
            Assert.True(Database.UpdateGroup(new Group(group.ID, "Ops2", "d")));
            Assert.Equal("Ops2", Database.GetGroupByID(group.ID).GroupName);
            // A group rebuilt with only its ID and a blank name is still deleted.
            Assert.True(Database.DeleteGroup(new Group(group.ID, "", "")));
            Assert.Null(Database.GetGroupByID(group.ID));
        }

        [Fact]
        public void FactoryIsInsertedUpdatedAndDeletedById()
        {
            // Note is passed as null and must read back as "". The update is keyed by the row ID
            // and changes FactID from 5 to 6.
            Assert.True(Database.InsertFactory(new Factory(5, "Acme", "A", "addr", "Li", "1", "e", "d", null)));
            Factory f = Database.GetFactoryAll().Single(x => x.FactName == "Acme");
            Assert.Equal(new[] { "A", "addr", "Li", "1", "e", "d", "" }, new[] { f.FactFlag, f.FactAddr, f.LinkMan, f.LinkTel, f.Email, f.CreateTime, f.Note });
            Assert.True(Database.UpdateFactory(new Factory(f.ID, 6, "Acme2", "A", "addr", "Li", "1", "e", "d", "n")));
            Factory g = Database.GetFactoryAll().Single(x => x.ID == f.ID);
            Assert.Equal(6, g.FactID);
            Assert.Equal("n", g.Note);
            Assert.True(Database.DeleteFactory(g));
            Assert.DoesNotContain(Database.GetFactoryAll(), x => x.ID == f.ID);
        }
        #endregion

        #region operation log and alarm history
        [Fact]
        public void InsertOpsLogDoesNotThrow()
        {
            // Main logs with the area of a new Area(), whose name is null.
            Assert.True(Database.InsertOpsLog(new OpsLog("INF", "admin", "t", "null area", null)));
            // A null area is stored as an empty string rather than failing the insert.
            Assert.Equal("", Database.GetOpsLogAll().Last(l => l.OprDetail == "null area").OprArea);

            string saved = Database.ConnectionString;
            try
            {
                // Port 1 with a two-second timeout makes the connection fail quickly, and
                // InsertOpsLog must report false instead of throwing.
                Database.ConnectionString = "Server=127.0.0.1;Port=1;User ID=x;Connection Timeout=2";
                Assert.False(Database.InsertOpsLog(new OpsLog("ERR", "admin", "t", "no server", "")));
            }
            finally
            {
                // ConnectionString is static and shared by every test in the collection, so it is
                // restored even when an assert fails.
                Database.ConnectionString = saved;
            }
        }

        [Fact]
        public void DeleteAlarmDeletesByIdAlone()
        {
            Database.InsertAlarm(new Alarm("8", "2", "s", "a1", "Minor", "", "", "t"));
            Database.InsertAlarm(new Alarm("8", "2", "s", "a2", "Minor", "", "", "t"));
            List<Alarm> both = Database.GetAlarmAll().Where(a => a.SiteId == "8").ToList();
            // The history window passes the level as "" and the other fields from the grid.
            Assert.True(Database.DeleteAlarm(new Alarm(both[0].ID, "x", "x", "x", "x", "", "x", "x", "x")));
            Assert.Equal(new[] { "a2" }, Database.GetAlarmAll().Where(a => a.SiteId == "8").Select(a => a.AlarmName));
        }

        [Fact]
        public void DataTablesHoldTheRowsInColumnOrder()
        {
            // nms_datatype_lib reads the enum definitions by EnumExColumn position.
            Assert.Equal(new[] { "ID", "sName", "sKey", "sValue" }, Database.GetEnumExAll().Columns.Cast<DataColumn>().Select(c => c.ColumnName));

            // Clearing the alarms makes the single inserted alarm the only row in both the typed
            // list and the DataTable.
            Database.DeleteAllAlarm();
            Assert.True(Database.InsertAlarm(new Alarm("9", "1", "North", "Door", "Major", "area", "detail", "time")));
            DataTable table = Database.GetAlarmAllDataTable();
            Assert.Equal(new[] { "ID", "SiteID", "SubID", "SiteName", "AlarmName", "AlarmLevel", "AlarmArea", "AlarmDetail", "AlarmTime" },
                table.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            Alarm stored = Database.GetAlarmAll().Single();
            // Strings pass through and every other value is converted to int, so the ID compares
            // equal to the list's int ID whatever integer type the column carries.
            Assert.Equal(new object[] { stored.ID, "9", "1", "North", "Door", "Major", "area", "detail", "time" },
                table.Rows.Cast<DataRow>().Single().ItemArray.Select(v => v is string ? v : (object)System.Convert.ToInt32(v)));
        }
        #endregion
    }
}
