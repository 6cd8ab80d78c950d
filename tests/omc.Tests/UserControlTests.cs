/*
 * Checks how DataGridItemBusiness turns grid cell text into bytes and back for several item types,
 * and how TreeViewCollection builds nodes from stored tree rows.
 */
using System.Collections.Generic;
using System.Linq;
using nms_database_lib;
using nms_usercontrol_libs.src;
using Xunit;

namespace omc.Tests
{
    [Collection("MariaDB")]
    public class UserControlTests
    {
        /// <summary>
        /// Asking for the fixture makes xUnit start the shared MariaDB server and set
        /// Database.ConnectionString before these tests run; the body needs nothing else.
        /// </summary>
        public UserControlTests(MariaDbFixture db)
        {
        }

        /// <summary>
        /// DEGREE stores tenths as little-endian bytes: 6553.6 is 65536 = 0x10000, so 00 00 01 00.
        /// UCHAR of length 2 turns -2 into FE FF. A MACADDRESS pair that is not hex, "zz", becomes
        /// 00. OCTSTR8B packs digit pairs as BCD bytes, leaving an odd final digit unused and the
        /// last byte zero.
        /// </summary>
        [Theory]
        [InlineData("INT", 1, "-2", new byte[] { 0xFE }, "-2")]
        [InlineData("DEGREE", 4, "6553.6", new byte[] { 0x00, 0x00, 0x01, 0x00 }, "6553.6")]
        [InlineData("ENUM<OnOff>", 1, "On", new byte[] { 0x01 }, "On")]
        [InlineData("STR16B", 6, "abc", new byte[] { 0x61, 0x62, 0x63, 0, 0, 0 }, "abc")]
        [InlineData("IPV4", 4, "192.168.1.20", new byte[] { 192, 168, 1, 20 }, "192.168.1.20")]
        [InlineData("MACADDRESS", 6, "{00.1A.2B.3C.4D.5E}", new byte[] { 0x00, 0x1A, 0x2B, 0x3C, 0x4D, 0x5E }, "{00.1A.2B.3C.4D.5E}")]
        [InlineData("MACADDRESS", 3, "{zz.1A.2B.3C}", new byte[] { 0x00, 0x1A, 0x2B }, "{00.1A.2B}")]
        [InlineData("OCTSTR8B", 7, "2026121317125", new byte[] { 0x20, 0x26, 0x12, 0x13, 0x17, 0x12, 0x00 }, "2026-12-13 17:12:00")]
        [InlineData("UCHAR", 2, "-2", new byte[] { 0xFE, 0xFF }, "-2")]
        public void CellTextConvertsToBytesAndBack(string type, int length, string text, byte[] bytes, string back)
        {
            DataGridItem item = new DataGridItem() { type = type, length = length, enname = "" };

            // Checks the round trip both ways, including that the text shown for the bytes
            // converts back to the same bytes.
            Assert.Equal(bytes, DataGridItemBusiness.ToBytes(item, text));
            Assert.Equal(back, DataGridItemBusiness.BytesToString(item, bytes));
            // What the grid shows is sent back as the same bytes.
            Assert.Equal(bytes, DataGridItemBusiness.ToBytes(item, back));
        }
    }

    public class TreeUserControlTests
    {
        [Fact]
        public void TreeRowsBecomeNestedNodesWithoutTheStoredRoot()
        {
            List<Tree> rows = new List<Tree>()
            {
                new Tree(1, 1, 0, 0, 0, "Site List"),
                new Tree(2, 1, 5, 1, 0, "North"),
                new Tree(3, 2, 6, 2, 0, "BTS 1"),
                new Tree(4, 3, 7, 3, 0, "Repeater"),
                new Tree(5, 1, 8, 1, 1, "South"),
            };

            // The row with Id 1 is not kept as a node; its children become the top level.
            TreeViewCollection tree = new TreeViewCollection(rows);

            Assert.Equal(new[] { 2, 5 }, tree.Select(n => n.Id));
            PropertyNodeItem north = tree[0];
            Assert.Equal("/nms_usercontrol_libs;component/images/city_16.png", north.Icon);
            PropertyNodeItem bts = Assert.Single(north.Children);
            Assert.Equal(6, bts.NodeId);
            Assert.Equal(4, Assert.Single(bts.Children).Id);
            Assert.Empty(tree[1].Children);
        }
    }
}
