/*
 * Unit tests for TypeParser and EnumParser over a fixed in-memory enum table, plus a database test
 * that loads the EnumEx table through EnumObjectList. Type texts are checked against the DataType
 * each one parses to. Enum text and key are converted in both directions, always looked up within
 * the named enum.
 */
using System.Collections.Generic;
using MySqlConnector;
using nms_datatype_lib;
using Xunit;

namespace omc.Tests
{
    public class DataTypeTests
    {
        /// <summary>
        /// "Off" appears under two enum names with different keys, so a lookup that ignored the
        /// name would return the wrong key.
        /// </summary>
        private static readonly EnumObject[] Enums =
        {
            new EnumObject("WorkMode", 0, "Auto"),
            new EnumObject("WorkMode", 1, "Manual"),
            new EnumObject("WorkMode", 2, "Off"),
            new EnumObject("YesNo", 0, "No"),
            new EnumObject("YesNo", 1, "Yes"),
            new EnumObject("OnOff", 0, "Off"),
            new EnumObject("OnOff", 1, "On"),
        };

        /// <summary>
        /// An E1&lt;name&gt; text parses as ENUMDATA or BOOL depending on the named enum. An
        /// unknown enum name, the placeholder text and an empty string all give None.
        /// </summary>
        [Theory]
        [InlineData("E1<WorkMode>", DataType.ENUMDATA)]
        [InlineData("E1<YesNo>", DataType.BOOL)]
        [InlineData("str128b", DataType.STR128B)]
        [InlineData("UINT", DataType.UINT)]
        [InlineData("IPv4", DataType.IPV4)]
        [InlineData("IPv6", DataType.IN6UNICAST)]
        [InlineData("E1<NoSuchEnum>", DataType.None)]
        [InlineData("Please Select ...", DataType.None)]
        [InlineData("", DataType.None)]
        public void TypeTextOfEachFamilyParsesToItsDataType(string typeText, DataType expected)
        {
            Assert.Equal(expected, new TypeParser(typeText, Enums).Type);
        }

        [Fact]
        public void EveryEnumTypeIsOneValueUnderItsThreeNames()
        {
            // DataGridItemBusiness encodes ENUMDATA, RepeaterParaTabs lists Enumer and
            // MultiCellComponent switches BOOL: a BOOL-like enum must be all three.
            DataType type = new TypeParser("E1<OnOff>", Enums).Type;
            Assert.Equal(DataType.ENUMDATA, type);
            Assert.Equal(DataType.Enumer, type);
            Assert.Equal(DataType.BOOL, type);
        }

        [Fact]
        public void EnumTextAndKeyConvertBothWaysWithinTheNamedEnum()
        {
            EnumParser parser = new EnumParser(Enums);
            uint key;
            string text;

            Assert.True(parser.GetEnumKey("WorkMode", "Manual", out key));
            Assert.Equal(1u, key);
            Assert.True(parser.GetEnumValue("WorkMode", key, out text));
            Assert.Equal("Manual", text);

            // The same text "Off" gives 0 within OnOff and 2 within WorkMode.
            Assert.True(parser.GetEnumKey("OnOff", "Off", out key));
            Assert.Equal(0u, key);
            Assert.True(parser.GetEnumKey("WorkMode", "Off", out key));
            Assert.Equal(2u, key);
        }

        [Fact]
        public void UnknownTextOrKeyIsRefused()
        {
            EnumParser parser = new EnumParser(Enums);
            uint key;
            string text;

            // A failed lookup returns false, leaves key at 0 and text empty, and text from another
            // enum is not found.
            Assert.False(parser.GetEnumKey("WorkMode", "Standby", out key));
            Assert.Equal(0u, key);
            Assert.False(parser.GetEnumKey("YesNo", "Manual", out key));
            Assert.False(parser.GetEnumValue("YesNo", 2, out text));
            Assert.Equal(string.Empty, text);
        }
    }

    [Collection("MariaDB")]
    public class DataTypeDatabaseTests
    {
        private readonly MariaDbFixture db;

        public DataTypeDatabaseTests(MariaDbFixture db)
        {
            this.db = db;
        }

        private void Execute(string sql)
        {
            // Each statement opens its own connection from the fixture's connection string and
            // closes it when done.
            using (MySqlConnection conn = new MySqlConnection(db.ConnectionString))
            {
                conn.Open();
                new MySqlCommand(sql, conn).ExecuteNonQuery();
            }
        }

        [Fact]
        public void EnumRowOffersTheTableValuesAndEncodesTheChosenOne()
        {
            // TestBand2 reuses key 5, so the listing and lookups below must be limited to the
            // TestBand name.
            Execute("INSERT INTO `EnumEx` (sName, sKey, sValue) VALUES ('TestBand', 2, 'GSM'), ('TestBand', 5, 'DCS'), ('TestBand2', 5, 'PCS')");
            try
            {
                // As RepeaterParaTabs lists an enum row and DataGridItemBusiness encodes it.
                EnumObjectList enumObject = new EnumObjectList();
                TypeParser parser = new TypeParser("E1<TestBand>", enumObject.ToArray());
                Assert.Equal(DataType.Enumer, parser.Type);
                // Only TestBand's two values are offered, GSM and DCS; PCS belongs to TestBand2.
                Assert.Equal(new List<string> { "GSM", "DCS" }, enumObject.GetEnumObjectValue("E1<TestBand>", parser.Type));

                EnumParser enumParser = new EnumParser(enumObject.ToArray());
                uint key;
                string text;
                Assert.True(enumParser.GetEnumKey("TestBand", "DCS", out key));
                Assert.Equal(5u, key);
                Assert.True(enumParser.GetEnumValue("TestBand", 2, out text));
                Assert.Equal("GSM", text);
            }
            finally
            {
                // The rows are deleted in finally so a failed assertion does not leave them behind
                // for later runs.
                Execute("DELETE FROM `EnumEx` WHERE sName IN ('TestBand', 'TestBand2')");
            }
        }
    }
}
