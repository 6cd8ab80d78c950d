/*
 * Exercises the low-level tree, site, area and per-site table functions of the Database class one
 * call at a time. New sites take SiteIds from a shared counter and table names stamped with the
 * current ticks, so repeated runs in the same schema do not collide. The tests check that
 * duplicates are refused, that lookups by SiteId and SubId work, and where the root tree node
 * sits. They also check that WHERE clauses built by doubling only the quote match names with
 * quotes and backslashes literally.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using nms_database_lib;
using Xunit;

namespace omc.Tests
{
    [Collection("MariaDB")]
    public class DatabaseTreeSiteTests
    {
        /// <summary>
        /// Incremented atomically so tests running in parallel still get distinct SiteIds; the
        /// first one handed out is 7000001.
        /// </summary>
        private static int _next = 7000000;

        public DatabaseTreeSiteTests(MariaDbFixture db)
        {
        }

        private static Site NewSite(string name)
        {
            Site site = new Site();
            site.SiteId = (uint)Interlocked.Increment(ref _next);
            site.SubId = 0xFF;
            site.SiteName = name;
            site.IPAddress = "127.0.0.1";
            site.Port = 5000;
            // The tick count in hex makes the table name differ between runs even when the SiteId
            // repeats.
            site.TableName = "t" + site.SiteId + "_" + DateTime.Now.Ticks.ToString("X");
            return site;
        }

        [Fact]
        public void RootNodeIsTheAreaWithNodeIdZero()
        {
            // The root is the ARE-type node whose node ID is 0. It must be tree row 1, named "Site
            // List" and first in GetTreeAll, while a node ID with no match gives null.
            Tree root = Database.GetTreeByID((int)eTreeType.ARE, 0);
            Assert.Equal(1, root.ID);
            Assert.Equal("Site List", root.DispName);
            Assert.Equal(1, Database.GetTreeAll()[0].ID);
            Assert.Null(Database.GetTreeByID((int)eTreeType.SITE, -1));
        }

        [Fact]
        public void SiteRowTableAndNodeAreFoundAgainBySiteIdAndSubId()
        {
            Site site = NewSite("North A");
            Assert.True(Database.CreateSiteMoidTable(site.TableName));
            // Creating the same table or inserting the same site a second time must return false
            // rather than throw.
            Assert.False(Database.CreateSiteMoidTable(site.TableName));
            Assert.True(Database.SiteInsert(site));
            Assert.False(Database.SiteInsert(site));

            Site stored = Database.GetSiteBySiteId(site.SiteId, site.SubId);
            Assert.Equal(site.TableName, stored.TableName);
            // sAddress was never set and must read back as an empty string.
            Assert.Equal("", stored.sAddress);
            Assert.True(Database.InsertTreeElement(new Tree((int)eTreeType.SITE, stored.ID, 1, 0, stored.SiteName)));
            Tree node = Database.GetTreeByID((int)eTreeType.SITE, stored.ID);
            Assert.Equal(1, node.NodePID);
            Assert.True(Database.CheckHasChildrenByPID(1));
            Assert.False(Database.CheckHasChildrenByPID(node.ID));

            Assert.True(Database.InsertSiteMoidItem(stored.TableName, new SiteMoid(0, 1, true, 0x0003, "", "UINT", "Device Type", null, null)));
            // An update against an empty table name returns false rather than throwing.
            Assert.True(Database.UpdateSiteMoidTableRemoteValue(stored.TableName, 0x0003, "7"));
            Assert.False(Database.UpdateSiteMoidTableRemoteValue("", 0x0003, "7"));
            Assert.Equal("7", Database.GetSiteMoidAll(stored.TableName)[0].CurrentValue);

            // A rollback passes the caller's object, whose ID is 0.
            Assert.True(Database.SiteDelete(site));
            Assert.Null(Database.GetSiteBySiteId(site.SiteId, site.SubId));
            // The site's table is separate from its row and outlives the row delete. After it is
            // dropped, the same name can be created again.
            Assert.True(Database.DeleteSiteMoidTable(stored.TableName));
            Assert.True(Database.CreateSiteMoidTable(stored.TableName));
            Assert.True(Database.DeleteSiteMoidTable(stored.TableName));
            Assert.True(Database.DeleteTreeById(node));
        }

        [Fact]
        public void AreaRollbackDeletesTheUnreadAreaByCodeAndName()
        {
            Area area = new Area(9101, 0, "Rollback", "");
            Assert.True(Database.InsertArea(area));
            Assert.NotNull(Database.GetRegionByCodeName(9101, "Rollback"));
            // The Area object was never read back and holds no database ID, so DeleteArea must
            // find the row by code and name; the lookup by code then returns null.
            Database.DeleteArea(area);
            Assert.Null(Database.GetAreaByCode(9101));
        }

        [Theory]
        [InlineData("O'Neil")]
        [InlineData("C:\\sites\\")]
        [InlineData("a\\'b")]
        public void GivenWhereClauseFindsKeywordWithQuoteOrBackslash(string name)
        {
            Site site = NewSite(name);
            Assert.True(Database.SiteInsert(site));
            Assert.True(Database.SiteInsert(NewSite("other")));

            // As querysitedialog.xaml.cs builds it: only ' is doubled.
            string k = name.Replace("'", "''");
            // Backslashes are left as they are, yet each name must match exactly its own site and
            // never the "other" site.
            List<Site> found = Database.GetSiteByWhere(String.Format(
                "ModelNumber like '%{0}%' or Telphone like '%{1}%'or SiteName like '%{2}%'or sAddress like '%{3}%'or sFactory like '%{4}%'",
                k, k, k, k, k));
            Assert.Equal(site.SiteId, Assert.Single(found).SiteId);
        }

        [Fact]
        public void KeywordEndingAClauseWithBackslashCannotInject()
        {
            Assert.True(Database.InsertArea(new Area(9102, 0, "Injected", "")));
            // The backslash precedes a quote that becomes two quotes, and the test expects the
            // whole text to stay inside the literal. No area matches, while a plain keyword still
            // finds "Injected".
            string k = "\\' OR 1=1) -- ".Replace("'", "''");
            Assert.Empty(Database.GetRegionByWhere(String.Format("AreaName like '%{0}%'", k)));
            Assert.NotEmpty(Database.GetRegionByWhere("AreaName like '%Inject%'"));
        }
    }
}
