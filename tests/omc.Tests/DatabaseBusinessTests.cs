/*
 * Drives DatabaseBusiness through the same calls the windows make, then checks the results
 * directly through the static Database class and information_schema. Each test creates its own
 * area with a distinct code and name, then adds sites, BTS entries and tree nodes beneath it. That
 * lets the tests share one MariaDB schema from the "MariaDB" collection fixture without clashing.
 * A successful business call is expected to write a row, a per-site table and a tree node
 * together. A refused call must leave all three as they were.
 */
using System;
using MySqlConnector;
using nms_database_lib;
using omc.src;
using Xunit;

namespace omc.Tests
{
    /// <summary>
    /// The site, area and BTS jobs of the program through its DatabaseBusiness, called as main.xaml.cs
    /// and createsitedialog.cs call it.
    /// </summary>
    [Collection("MariaDB")]
    public class DatabaseBusinessTests
    {
        /// <summary>
        /// xUnit builds a new class instance for every test, so nothing set on this business object
        /// carries over from one test to the next.
        /// </summary>
        private readonly DatabaseBusiness _business = new DatabaseBusiness();

        /// <summary>
        /// The fixture is requested only so xUnit starts the database before these tests run; it is
        /// not kept.
        /// </summary>
        public DatabaseBusinessTests(MariaDbFixture db)
        {
        }

        // The root "Site List" as main.xaml.cs selects it: an area with ID 0.
        private static Area Root()
        {
            // Passed as the parent when a new area or BTS goes under the top of the tree; the
            // tests expect such children to get NodePID 1.
            return new Area(0, 1, "Area Name", DateTime.Now.ToString());
        }

        /// <summary>
        /// The Area passed in carries no database ID, so it is read back by name; area names must
        /// therefore be unique across all tests in the collection.
        /// </summary>
        private Area CreateArea(int code, string name)
        {
            Assert.True(_business.CreateAreaToDatabase(new Area(code, 0, name, DateTime.Now.ToString()), Root()));
            return Database.GetAreaByName(name);
        }

        // A site as createsitedialog.cs fills it.
        private static Site NewSite(Area area, Tree parent, uint siteId, byte subId, string name)
        {
            Site site = new Site();
            site.PID = parent.ID;
            site.SiteId = siteId;
            site.SubId = subId;
            site.AreaID = area.ID;
            // The index is one past what GetSiteIndexByPid returns for the area; with one site
            // already in area 13, the copy test expects the next index to be 2.
            site.SiteIndex = Database.GetSiteIndexByPid(area.ID) + 1;
            site.CreateDate = DateTime.Now.ToString();
            site.SiteName = name;
            // TableName is left unset here; the test expects CreateSiteToDatabase to fill it on
            // this same object, since it compares it with the stored row.
            site.sProtocol = "";
            return site;
        }

        /// <summary>
        /// The table name goes in as a parameter rather than spliced into the SQL, and a count of
        /// exactly 1 in the current schema means the table exists.
        /// </summary>
        private static bool TableExists(string table)
        {
            using (MySqlConnection conn = new MySqlConnection(Database.ConnectionString))
            {
                conn.Open();
                MySqlCommand cmd = new MySqlCommand(
                    "SELECT COUNT(*) FROM information_schema.TABLES WHERE TABLE_SCHEMA = DATABASE() AND TABLE_NAME = @t", conn);
                cmd.Parameters.AddWithValue("@t", table);
                return Convert.ToInt32(cmd.ExecuteScalar()) == 1;
            }
        }

        [Fact]
        public void CreateSiteUnderAreaMakesRowTableAndNodeAndRefusesTheSameIds()
        {
            Area area = CreateArea(11, "Create site area");
            // The area's node is looked up by its tree type and the area's ID, and the new site
            // hangs under it.
            Tree areaNode = Database.GetTreeByID((int)eTreeType.ARE, area.ID);

            Site site = NewSite(area, areaNode, 11000001, 255, "North A");
            Assert.True(_business.CreateSiteToDatabase(site));

            Site stored = Database.GetSiteBySiteId(11000001, 255);
            Assert.NotNull(stored);
            Assert.Equal(site.TableName, stored.TableName);
            Assert.True(TableExists(stored.TableName));
            Tree node = Database.GetTreeByID((int)eTreeType.SITE, stored.ID);
            Assert.Equal(areaNode.ID, node.NodePID);
            // The node label joins the name with SiteId and SubId: "North A" with 11000001 and 255
            // gives "North A(11000001-255)".
            Assert.Equal("North A(11000001-255)", node.DispName);

            Site again = NewSite(area, areaNode, 11000001, 255, "North B");
            // A second site with the same SiteId and SubId but another name must be refused. Its
            // table must not be created, the first row keeps its name, and the first site's table
            // survives.
            Assert.False(_business.CreateSiteToDatabase(again));
            Assert.False(TableExists(again.TableName));
            Assert.Equal("North A", Database.GetSiteBySiteId(11000001, 255).SiteName);
            Assert.True(TableExists(stored.TableName));
        }

        [Fact]
        public void DeleteSiteIsRefusedWhileItHasChildren()
        {
            Area area = CreateArea(12, "Delete site area");
            Tree areaNode = Database.GetTreeByID((int)eTreeType.ARE, area.ID);
            Assert.True(_business.CreateSiteToDatabase(NewSite(area, areaNode, 12000001, 0, "Main")));
            Site main = Database.GetSiteBySiteId(12000001, 0);
            Tree mainNode = Database.GetTreeByID((int)eTreeType.SITE, main.ID);
            // A sub-site, as createsitedialog.cs adds them under the main site's node.
            Assert.True(_business.CreateSiteToDatabase(NewSite(area, mainNode, 12000001, 1, "Sub"), mainNode));
            Site sub = Database.GetSiteBySiteId(12000001, 1);

            // A site whose node still has a child is refused, and its row, node and table all
            // stay. Once the sub-site is deleted, the main site's delete goes through and both
            // tables are dropped.
            Assert.False(_business.DeleteSiteFromDatabase(main));
            Assert.NotNull(Database.GetSiteBySiteId(12000001, 0));
            Assert.NotNull(Database.GetTreeById(mainNode.ID));
            Assert.True(TableExists(main.TableName));

            Assert.True(_business.DeleteSiteFromDatabase(sub));
            Assert.True(_business.DeleteSiteFromDatabase(main));
            Assert.Null(Database.GetSiteBySiteId(12000001, 0));
            Assert.Null(Database.GetTreeById(mainNode.ID));
            Assert.False(TableExists(main.TableName));
            Assert.False(TableExists(sub.TableName));
        }

        [Fact]
        public void CopySiteGetsNewSiteIdItsOwnTableAndSiblingNode()
        {
            Area area = CreateArea(13, "Copy site area");
            Tree areaNode = Database.GetTreeByID((int)eTreeType.ARE, area.ID);
            Assert.True(_business.CreateSiteToDatabase(NewSite(area, areaNode, 13000001, 255, "Copied")));
            Site source = Database.GetSiteBySiteId(13000001, 255);

            // The source is read back by its database ID before copying, so the copy starts from
            // the stored row rather than from the dialog-built object.
            Assert.True(_business.CopySiteToDatabase(Database.GetSiteById(source.ID)));

            // Area code 13 and the next index of the area, 2.
            Site copy = Database.GetSiteBySiteId(13000002, 255);
            Assert.NotNull(copy);
            Assert.Equal(2, copy.SiteIndex);
            // The copy gets its own table, the source table stays, and the copy's node is a
            // sibling under the same area node.
            Assert.NotEqual(source.TableName, copy.TableName);
            Assert.True(TableExists(copy.TableName));
            Assert.True(TableExists(source.TableName));
            Assert.Equal(areaNode.ID, Database.GetTreeByID((int)eTreeType.SITE, copy.ID).NodePID);
        }

        [Fact]
        public void CreateAndDeleteAreaAndBtsUnderTheRoot()
        {
            Area area = CreateArea(14, "Root area");
            Tree areaNode = Database.GetTreeByID((int)eTreeType.ARE, area.ID);
            // A new area created under the root hangs from tree node 1.
            Assert.Equal(1, areaNode.NodePID);
            Assert.True(_business.IsAreaInDatabase(area));
            Assert.True(_business.IsAreaInDatabaseByCode(area));

            // main.xaml.cs hangs a new BTS under the selected node: here the root (Tree.ID 1).
            BaseStat bts = new BaseStat();
            bts.PID = 1;
            bts.BaseStatName = "Root BTS";
            // The name lookup must be false before creation, so "Root BTS" must not already exist
            // in the shared schema.
            Assert.False(_business.IsBtsInDatabaseByName(bts));
            Assert.True(_business.CreateBtsToDatabase(bts, Root()));
            BaseStat storedBts = Database.GetBaseStatByName("Root BTS");
            Tree btsNode = Database.GetTreeByID((int)eTreeType.BTS, storedBts.ID);
            Assert.Equal(1, btsNode.NodePID);

            // A BTS that holds a node is refused and keeps its own node.
            Assert.True(Database.InsertTreeElement(new Tree((int)eTreeType.SITE, 0, btsNode.ID, 0, "Held site")));
            Assert.False(_business.DeleteBtsFromDatabase(storedBts));
            Assert.NotNull(Database.GetTreeById(btsNode.ID));
            Assert.True(Database.DeleteTreeByNameType((int)eTreeType.SITE, "Held site"));

            // An area that holds a BTS is refused and keeps its node.
            BaseStat child = new BaseStat();
            child.PID = areaNode.ID;
            child.AreaID = area.ID;
            child.BaseStatName = "Area BTS";
            // The order of the deletes below matters: the area BTS goes first, then the area it
            // blocked, then the root BTS.
            Assert.True(_business.CreateBtsToDatabase(child, area));
            Assert.False(_business.DeleteAreaFromDatabase(area));
            Assert.NotNull(Database.GetAreaByID(area.ID));
            Assert.NotNull(Database.GetTreeById(areaNode.ID));

            Assert.True(_business.DeleteBtsFromDatabase(Database.GetBaseStatByName("Area BTS")));
            Assert.True(_business.DeleteAreaFromDatabase(area));
            Assert.True(_business.DeleteBtsFromDatabase(storedBts));
            Assert.Null(Database.GetAreaByID(area.ID));
            Assert.Null(Database.GetTreeById(areaNode.ID));
            Assert.Null(Database.GetBaseStatByName("Root BTS"));
            Assert.Null(Database.GetTreeById(btsNode.ID));
        }

        [Fact]
        public void CreateAreaRollsBackTheStoredRowWhenTheParentHasNoNode()
        {
            // The parent area has no tree node, so attaching the new area's node fails.
            // CreateAreaToDatabase must then delete the row it already stored, leaving no "Orphan
            // area".
            Area parent = new Area(999999, 0, 0, "No node", DateTime.Now.ToString());
            Assert.False(_business.CreateAreaToDatabase(new Area(15, 0, "Orphan area", DateTime.Now.ToString()), parent));
            Assert.Null(Database.GetAreaByName("Orphan area"));
        }
    }
}
