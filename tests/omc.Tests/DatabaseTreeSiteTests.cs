using MySqlConnector;
using nms_database_lib;
using Xunit;

namespace omc.Tests
{
    [Collection("MariaDB")]
    public class DatabaseTreeSiteTests
    {
        public DatabaseTreeSiteTests(MariaDbFixture db)
        {
        }

        [Fact]
        public void SchemaHoldsRootTreeRow()
        {
            using (MySqlConnection conn = new MySqlConnection(Database.ConnectionString))
            {
                conn.Open();
                Assert.Equal("Site List", new MySqlCommand("SELECT DispName FROM `Tree` WHERE ID = 1", conn).ExecuteScalar());
            }
        }
    }
}
