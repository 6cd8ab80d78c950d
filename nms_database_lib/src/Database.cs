using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Common;
using MySqlConnector;

namespace nms_database_lib
{
    /// <summary>
    /// The data layer (MariaDB through MySqlConnector). Lists are never null, a single-row getter
    /// gives null when nothing matches, a mutator returns bool and catches its own exceptions, an
    /// insert leaves ID to the table, strings come back as "" and null strings are stored as "".
    /// New SQL takes values as parameters @p0, @p1...; a WHERE clause a caller builds runs as given.
    /// </summary>
    public static partial class Database
    {
        /// <summary>
        /// Connection string; by default the one named "omc" in the program's App.config.
        /// </summary>
        public static string ConnectionString { get; set; } = ReadConnectionString();

        private static string ReadConnectionString()
        {
            try
            {
                ConnectionStringSettings setting = ConfigurationManager.ConnectionStrings["omc"];
                return (setting == null) ? null : setting.ConnectionString;
            }
            catch (Exception)
            {
                return null;
            }
        }

        #region Helpers (also used by DatabaseRecords.cs)

        /// <summary>
        /// Opens a pooled connection; the caller disposes it.
        /// </summary>
        internal static MySqlConnection OpenConnection()
        {
            MySqlConnection conn = new MySqlConnection(ConnectionString);
            conn.Open();
            return conn;
        }

        /// <summary>
        /// A command with args bound as @p0, @p1...; a null argument is bound as "".
        /// </summary>
        internal static MySqlCommand CreateCommand(MySqlConnection conn, string sql, object[] args)
        {
            MySqlCommand cmd = new MySqlCommand(sql, conn);
            if (args != null)
            {
                for (int i = 0; i < args.Length; i++)
                    cmd.Parameters.AddWithValue("@p" + i, args[i] ?? "");
            }
            return cmd;
        }

        /// <summary>
        /// Runs a statement; the number of rows it touched, or -1 on error.
        /// </summary>
        internal static int ExecuteCount(string sql, params object[] args)
        {
            try
            {
                using (MySqlConnection conn = OpenConnection())
                using (MySqlCommand cmd = CreateCommand(conn, sql, args))
                {
                    return cmd.ExecuteNonQuery();
                }
            }
            catch (Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// Runs a statement; true when it ran without error.
        /// </summary>
        internal static bool Execute(string sql, params object[] args)
        {
            return ExecuteCount(sql, args) >= 0;
        }

        /// <summary>
        /// Rows read by read; an empty list when none or on error.
        /// </summary>
        internal static List<T> Query<T>(Func<DbDataReader, T> read, string sql, params object[] args)
        {
            List<T> list = new List<T>();
            try
            {
                using (MySqlConnection conn = OpenConnection())
                using (MySqlCommand cmd = CreateCommand(conn, sql, args))
                using (DbDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                        list.Add(read(reader));
                }
            }
            catch (Exception)
            {
            }
            return list;
        }

        /// <summary>
        /// The first row read by read; null when none or on error.
        /// </summary>
        internal static T QueryFirst<T>(Func<DbDataReader, T> read, string sql, params object[] args) where T : class
        {
            List<T> list = Query(read, sql, args);
            return (list.Count > 0) ? list[0] : null;
        }

        /// <summary>
        /// select + " WHERE (" + where + ")", where being a clause the caller built, with values
        /// quoted by doubling ' only, as standard SQL reads them. The clause runs as given, except
        /// that MariaDB's backslash escapes are undone: each \ becomes four, which the string
        /// literal turns into two and LIKE (the clauses compare text only with LIKE) into one, so a
        /// backslash in a keyword is matched as itself and can neither break the clause nor end its
        /// string early. An empty list when none or on error.
        /// </summary>
        internal static List<T> QueryWhere<T>(Func<DbDataReader, T> read, string select, string where)
        {
            return Query(read, select + " WHERE (" + where.Replace("\\", "\\\\\\\\") + ")");
        }

        /// <summary>
        /// The first column of the first row as int; 0 when NULL, none or on error.
        /// </summary>
        internal static int ScalarInt(string sql, params object[] args)
        {
            try
            {
                using (MySqlConnection conn = OpenConnection())
                using (MySqlCommand cmd = CreateCommand(conn, sql, args))
                {
                    object value = cmd.ExecuteScalar();
                    return (value == null || value is DBNull) ? 0 : Convert.ToInt32(value);
                }
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// The whole result as a DataTable; an empty table on error.
        /// </summary>
        internal static DataTable QueryTable(string sql, params object[] args)
        {
            DataTable table = new DataTable();
            try
            {
                using (MySqlConnection conn = OpenConnection())
                using (MySqlCommand cmd = CreateCommand(conn, sql, args))
                using (DbDataReader reader = cmd.ExecuteReader())
                {
                    table.Load(reader);
                }
            }
            catch (Exception)
            {
            }
            return table;
        }

        /// <summary>
        /// Column text; "" for NULL.
        /// </summary>
        internal static string GetText(DbDataReader reader, int column)
        {
            return reader.IsDBNull(column) ? "" : Convert.ToString(reader.GetValue(column));
        }

        /// <summary>
        /// Column as int; 0 for NULL.
        /// </summary>
        internal static int GetInt(DbDataReader reader, int column)
        {
            return reader.IsDBNull(column) ? 0 : Convert.ToInt32(reader.GetValue(column));
        }

        /// <summary>
        /// A table name quoted with backticks (embedded backticks doubled).
        /// </summary>
        internal static string QuoteName(string tableName)
        {
            return "`" + (tableName ?? "").Replace("`", "``") + "`";
        }

        #endregion Helpers

        #region Tree

        private const string TreeSelect = "SELECT ID, NodeType, NodeID, NodePID, NodeOrder, DispName FROM `Tree`";

        private static Tree ReadTree(DbDataReader r)
        {
            return new Tree(GetInt(r, (int)TreeColumn.ID), GetInt(r, (int)TreeColumn.NodeType), GetInt(r, (int)TreeColumn.NodeID),
                GetInt(r, (int)TreeColumn.NodePID), GetInt(r, (int)TreeColumn.NodeOrder), GetText(r, (int)TreeColumn.DispName));
        }

        /// <summary>
        /// All nodes in ID order, so that parents come before their children.
        /// </summary>
        public static List<Tree> GetTreeAll()
        {
            return Query(ReadTree, TreeSelect + " ORDER BY ID");
        }

        /// <summary>
        /// Nodes whose DispName contains keyword.
        /// </summary>
        public static List<Tree> GetTreeByName(string keyword)
        {
            return Query(ReadTree, TreeSelect + " WHERE INSTR(DispName, @p0) > 0 ORDER BY ID", keyword);
        }

        /// <summary>
        /// The node of (nodeType, nodeId); (1, 0) is the root "Site List". Null when none.
        /// </summary>
        public static Tree GetTreeByID(int nodeType, int nodeId)
        {
            return QueryFirst(ReadTree, TreeSelect + " WHERE NodeType = @p0 AND NodeID = @p1 ORDER BY ID", nodeType, nodeId);
        }

        /// <summary>
        /// The node with Tree.ID id; null when none.
        /// </summary>
        public static Tree GetTreeById(int id)
        {
            return QueryFirst(ReadTree, TreeSelect + " WHERE ID = @p0", id);
        }

        public static bool InsertTreeElement(Tree tree)
        {
            return Execute("INSERT INTO `Tree` (NodeType, NodeID, NodePID, NodeOrder, DispName) VALUES (@p0, @p1, @p2, @p3, @p4)",
                tree.NodeType, tree.NodeID, tree.NodePID, tree.Order, tree.DispName);
        }

        public static bool UpdateTreeElement(Tree tree)
        {
            return Execute("UPDATE `Tree` SET NodeType = @p0, NodeID = @p1, NodePID = @p2, NodeOrder = @p3, DispName = @p4 WHERE ID = @p5",
                tree.NodeType, tree.NodeID, tree.NodePID, tree.Order, tree.DispName, tree.ID);
        }

        public static bool DeleteTreeByID(int nodeType, int nodeId)
        {
            return Execute("DELETE FROM `Tree` WHERE NodeType = @p0 AND NodeID = @p1", nodeType, nodeId);
        }

        public static bool DeleteTreeById(Tree tree)
        {
            return Execute("DELETE FROM `Tree` WHERE ID = @p0", tree.ID);
        }

        public static bool DeleteTreeByNameType(int nodeType, string dispName)
        {
            return Execute("DELETE FROM `Tree` WHERE NodeType = @p0 AND DispName = @p1", nodeType, dispName);
        }

        /// <summary>
        /// True when a node has the node treeId (Tree.ID) as its parent.
        /// </summary>
        public static bool CheckHasChildrenByPID(int treeId)
        {
            return ScalarInt("SELECT COUNT(*) FROM `Tree` WHERE NodePID = @p0", treeId) > 0;
        }

        #endregion Tree

        #region Area

        private const string AreaSelect = "SELECT ID, AreaID, AreaPID, AreaName, CreateDate FROM `Area`";

        private static Area ReadArea(DbDataReader r)
        {
            return new Area(GetInt(r, (int)AreaColumn.ID), GetInt(r, (int)AreaColumn.AreaID), GetInt(r, (int)AreaColumn.AreaPID),
                GetText(r, (int)AreaColumn.AreaName), GetText(r, (int)AreaColumn.CreateDate));
        }

        public static List<Area> GetAreaAll()
        {
            return Query(ReadArea, AreaSelect + " ORDER BY ID");
        }

        public static Area GetAreaByID(int id)
        {
            return QueryFirst(ReadArea, AreaSelect + " WHERE ID = @p0", id);
        }

        /// <summary>
        /// The area whose code (column AreaID) is areaCode; null when none.
        /// </summary>
        public static Area GetAreaByCode(int areaCode)
        {
            return QueryFirst(ReadArea, AreaSelect + " WHERE AreaID = @p0 ORDER BY ID", areaCode);
        }

        public static Area GetAreaByName(string areaName)
        {
            return QueryFirst(ReadArea, AreaSelect + " WHERE AreaName = @p0 ORDER BY ID", areaName);
        }

        public static Area GetRegionByCodeName(int areaCode, string areaName)
        {
            return QueryFirst(ReadArea, AreaSelect + " WHERE AreaID = @p0 AND AreaName = @p1 ORDER BY ID", areaCode, areaName);
        }

        public static List<Area> GetRegionByWhere(string where)
        {
            return QueryWhere(ReadArea, AreaSelect, where);
        }

        public static bool InsertArea(Area area)
        {
            return Execute("INSERT INTO `Area` (AreaID, AreaPID, AreaName, CreateDate) VALUES (@p0, @p1, @p2, @p3)",
                area.AreaID, area.AreaPID, area.AreaName, area.CreateDate);
        }

        public static bool UpdateArea(Area area)
        {
            return Execute("UPDATE `Area` SET AreaID = @p0, AreaPID = @p1, AreaName = @p2, CreateDate = @p3 WHERE ID = @p4",
                area.AreaID, area.AreaPID, area.AreaName, area.CreateDate, area.ID);
        }

        /// <summary>
        /// By ID; an area not read back from the table (ID 0, as a rollback passes it) by its code
        /// and name, which are unique.
        /// </summary>
        public static bool DeleteArea(Area area)
        {
            if (area.ID == 0)
                return Execute("DELETE FROM `Area` WHERE AreaID = @p0 AND AreaName = @p1", area.AreaID, area.AreaName);
            return Execute("DELETE FROM `Area` WHERE ID = @p0", area.ID);
        }

        #endregion Area

        #region BaseStat

        private const string BaseStatSelect =
            "SELECT ID, PID, AreaID, BtsIndex, BaseStatCode, BaseStatName, CID, X, Y, PNBCCH64, Detail FROM `BaseStat`";

        private static BaseStat ReadBaseStat(DbDataReader r)
        {
            return new BaseStat(GetInt(r, (int)BaseStatColumn.ID), GetInt(r, (int)BaseStatColumn.PID), GetInt(r, (int)BaseStatColumn.AreaID),
                GetInt(r, (int)BaseStatColumn.BtsIndex), GetInt(r, (int)BaseStatColumn.BaseStatCode), GetText(r, (int)BaseStatColumn.BaseStatName),
                GetText(r, (int)BaseStatColumn.CID), GetText(r, (int)BaseStatColumn.X), GetText(r, (int)BaseStatColumn.Y),
                GetText(r, (int)BaseStatColumn.PNBCCH64), GetText(r, (int)BaseStatColumn.Detail));
        }

        public static List<BaseStat> GetBaseStatAll()
        {
            return Query(ReadBaseStat, BaseStatSelect + " ORDER BY ID");
        }

        public static BaseStat GetBaseStatByID(int id)
        {
            return QueryFirst(ReadBaseStat, BaseStatSelect + " WHERE ID = @p0", id);
        }

        public static BaseStat GetBaseStatByName(string name)
        {
            return QueryFirst(ReadBaseStat, BaseStatSelect + " WHERE BaseStatName = @p0 ORDER BY ID", name);
        }

        public static List<BaseStat> GetBaseStatByWhere(string where)
        {
            return QueryWhere(ReadBaseStat, BaseStatSelect, where);
        }

        /// <summary>
        /// The index for a new BTS in the area areaId (Area.ID): the highest there plus one.
        /// </summary>
        public static int GetBtsIndexByPid(int areaId)
        {
            return ScalarInt("SELECT COALESCE(MAX(BtsIndex), 0) + 1 FROM `BaseStat` WHERE AreaID = @p0", areaId);
        }

        public static bool InsertBaseStat(BaseStat bts)
        {
            return Execute("INSERT INTO `BaseStat` (PID, AreaID, BtsIndex, BaseStatCode, BaseStatName, CID, X, Y, PNBCCH64, Detail) " +
                "VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9)",
                bts.PID, bts.AreaID, bts.BtsIndex, bts.BaseStatCode, bts.BaseStatName, bts.CID, bts.X, bts.Y, bts.PNBCCH64, bts.Detail);
        }

        public static bool UpdateBaseStat(BaseStat bts)
        {
            return Execute("UPDATE `BaseStat` SET PID = @p0, AreaID = @p1, BtsIndex = @p2, BaseStatCode = @p3, BaseStatName = @p4, " +
                "CID = @p5, X = @p6, Y = @p7, PNBCCH64 = @p8, Detail = @p9 WHERE ID = @p10",
                bts.PID, bts.AreaID, bts.BtsIndex, bts.BaseStatCode, bts.BaseStatName, bts.CID, bts.X, bts.Y, bts.PNBCCH64, bts.Detail, bts.ID);
        }

        public static bool DeleteBaseStat(BaseStat bts)
        {
            return Execute("DELETE FROM `BaseStat` WHERE ID = @p0", bts.ID);
        }

        #endregion BaseStat

        #region Site

        private const string SiteSelect = "SELECT ID, PID, AreaID, SiteIndex, SiteId, SubId, DeviceType, SiteType, CommMode, ModelNumber, " +
            "CommName, CreateDate, Telphone, sProtocol, SiteName, sAddress, sFactory, IPAddress, Port, TableName FROM `Site`";

        private static Site ReadSite(DbDataReader r)
        {
            Site site = new Site();
            site.ID = GetInt(r, (int)SiteColumn.ID);
            site.PID = GetInt(r, (int)SiteColumn.PID);
            site.AreaID = GetInt(r, (int)SiteColumn.AreaID);
            site.SiteIndex = GetInt(r, (int)SiteColumn.SiteIndex);
            site.SiteId = Convert.ToUInt32(r.GetValue((int)SiteColumn.SiteId));
            site.SubId = Convert.ToByte(r.GetValue((int)SiteColumn.SubId));
            site.DeviceType = Convert.ToByte(r.GetValue((int)SiteColumn.DeviceType));
            site.SiteType = Convert.ToByte(r.GetValue((int)SiteColumn.SiteType));
            site.CommMode = Convert.ToByte(r.GetValue((int)SiteColumn.CommMode));
            site.ModelNumber = GetText(r, (int)SiteColumn.ModelNumber);
            site.CommName = GetText(r, (int)SiteColumn.CommName);
            site.CreateDate = GetText(r, (int)SiteColumn.CreateDate);
            site.Telphone = GetText(r, (int)SiteColumn.Telphone);
            site.sProtocol = GetText(r, (int)SiteColumn.sProtocol);
            site.SiteName = GetText(r, (int)SiteColumn.SiteName);
            site.sAddress = GetText(r, (int)SiteColumn.sAddress);
            site.sFactory = GetText(r, (int)SiteColumn.sFactory);
            site.IPAddress = GetText(r, (int)SiteColumn.IPAddress);
            site.Port = Convert.ToUInt16(r.GetValue((int)SiteColumn.Port));
            site.TableName = GetText(r, (int)SiteColumn.TableName);
            return site;
        }

        private static object[] SiteValues(Site site)
        {
            return new object[] { site.PID, site.AreaID, site.SiteIndex, site.SiteId, site.SubId, site.DeviceType, site.SiteType,
                site.CommMode, site.ModelNumber, site.CommName, site.CreateDate, site.Telphone, site.sProtocol, site.SiteName,
                site.sAddress, site.sFactory, site.IPAddress, site.Port, site.TableName, site.ID };
        }

        public static List<Site> GetSiteAll()
        {
            return Query(ReadSite, SiteSelect + " ORDER BY ID");
        }

        /// <summary>
        /// The site with Site.ID id (the NodeID of its tree node); null when none.
        /// </summary>
        public static Site GetSiteById(int id)
        {
            return QueryFirst(ReadSite, SiteSelect + " WHERE ID = @p0", id);
        }

        /// <summary>
        /// The site of the unique pair (siteId, subId); null when none.
        /// </summary>
        public static Site GetSiteBySiteId(uint siteId, byte subId)
        {
            return QueryFirst(ReadSite, SiteSelect + " WHERE SiteId = @p0 AND SubId = @p1", siteId, subId);
        }

        public static List<Site> GetSiteByWhere(string where)
        {
            return QueryWhere(ReadSite, SiteSelect, where);
        }

        /// <summary>
        /// The highest SiteIndex in the area areaId (Area.ID), 0 when it has none.
        /// </summary>
        public static int GetSiteIndexByPid(int areaId)
        {
            return ScalarInt("SELECT COALESCE(MAX(SiteIndex), 0) FROM `Site` WHERE AreaID = @p0", areaId);
        }

        /// <summary>
        /// Every column but ID; false for a (SiteId, SubId) that is already stored.
        /// </summary>
        public static bool SiteInsert(Site site)
        {
            return Execute("INSERT INTO `Site` (PID, AreaID, SiteIndex, SiteId, SubId, DeviceType, SiteType, CommMode, ModelNumber, " +
                "CommName, CreateDate, Telphone, sProtocol, SiteName, sAddress, sFactory, IPAddress, Port, TableName) " +
                "VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13, @p14, @p15, @p16, @p17, @p18)",
                SiteValues(site));
        }

        /// <summary>
        /// Every column by ID (the Site Properties dialog saves with it).
        /// </summary>
        public static bool UpdateSite(Site site)
        {
            return Execute("UPDATE `Site` SET PID = @p0, AreaID = @p1, SiteIndex = @p2, SiteId = @p3, SubId = @p4, DeviceType = @p5, " +
                "SiteType = @p6, CommMode = @p7, ModelNumber = @p8, CommName = @p9, CreateDate = @p10, Telphone = @p11, sProtocol = @p12, " +
                "SiteName = @p13, sAddress = @p14, sFactory = @p15, IPAddress = @p16, Port = @p17, TableName = @p18 WHERE ID = @p19",
                SiteValues(site));
        }

        /// <summary>
        /// By (SiteId, SubId), so that a site not read back from the table (ID 0) is found too.
        /// </summary>
        public static bool SiteDelete(Site site)
        {
            return Execute("DELETE FROM `Site` WHERE SiteId = @p0 AND SubId = @p1", site.SiteId, site.SubId);
        }

        #endregion Site

        #region Per-site monitor-object table

        private const string SiteMoidColumns =
            "Moid, Enname, Cnname, Readonly, Type, AlarmLevel, Length, Unit, SystemType, CurrentValue, DateValue";

        /// <summary>
        /// Creates the site's monitor-object table; false when it cannot, e.g. when it exists.
        /// </summary>
        public static bool CreateSiteMoidTable(string tableName)
        {
            return Execute("CREATE TABLE " + QuoteName(tableName) + " (" +
                "`Moid` SMALLINT UNSIGNED NOT NULL, " +
                "`Enname` VARCHAR(128) NOT NULL DEFAULT '', " +
                "`Cnname` VARCHAR(128) NOT NULL DEFAULT '', " +
                "`Readonly` TINYINT(1) NOT NULL DEFAULT 0, " +
                "`Type` VARCHAR(64) NOT NULL DEFAULT '', " +
                "`AlarmLevel` INT NOT NULL DEFAULT 0, " +
                "`Length` INT NOT NULL DEFAULT 0, " +
                "`Unit` VARCHAR(32) NOT NULL DEFAULT '', " +
                "`SystemType` VARCHAR(64) NOT NULL DEFAULT '', " +
                "`CurrentValue` VARCHAR(255) NOT NULL DEFAULT '', " +
                "`DateValue` VARCHAR(32) NOT NULL DEFAULT '', " +
                "PRIMARY KEY (`Moid`)) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4");
        }

        public static bool DeleteSiteMoidTable(string tableName)
        {
            if (string.IsNullOrEmpty(tableName))
                return false;
            return Execute("DROP TABLE IF EXISTS " + QuoteName(tableName));
        }

        public static bool DeleteSiteMoidTableItemAll(string tableName)
        {
            return Execute("DELETE FROM " + QuoteName(tableName));
        }

        public static bool InsertSiteMoidItem(string tableName, SiteMoid item)
        {
            return Execute("INSERT INTO " + QuoteName(tableName) + " (" + SiteMoidColumns + ") " +
                "VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10)",
                item.Oid, item.Enname, item.Cnname, item.Readonly, item.Type, item.Level, item.Length, item.Unit, item.System,
                item.CurrentValue, item.DateValue);
        }

        private static SiteMoid ReadSiteMoid(DbDataReader r)
        {
            SiteMoid item = new SiteMoid(GetInt(r, (int)SiteMoidColumn.AlarmLevel), GetInt(r, (int)SiteMoidColumn.Length),
                Convert.ToBoolean(r.GetValue((int)SiteMoidColumn.Readonly)), Convert.ToUInt16(r.GetValue((int)SiteMoidColumn.Moid)),
                GetText(r, (int)SiteMoidColumn.Unit), GetText(r, (int)SiteMoidColumn.Type), GetText(r, (int)SiteMoidColumn.Enname),
                GetText(r, (int)SiteMoidColumn.Cnname), GetText(r, (int)SiteMoidColumn.SystemType));
            item.CurrentValue = GetText(r, (int)SiteMoidColumn.CurrentValue);
            item.DateValue = GetText(r, (int)SiteMoidColumn.DateValue);
            return item;
        }

        public static List<SiteMoid> GetSiteMoidAll(string tableName)
        {
            return Query(ReadSiteMoid, "SELECT " + SiteMoidColumns + " FROM " + QuoteName(tableName) + " ORDER BY Moid");
        }

        /// <summary>
        /// Stores a value read from the repeater, stamped with the current time; false for an
        /// empty table name or a moid the table does not hold.
        /// </summary>
        public static bool UpdateSiteMoidTableRemoteValue(string tableName, ushort moid, string value)
        {
            if (string.IsNullOrEmpty(tableName))
                return false;
            return ExecuteCount("UPDATE " + QuoteName(tableName) + " SET CurrentValue = @p0, DateValue = @p1 WHERE Moid = @p2",
                value, DateTime.Now.ToString(), moid) > 0;
        }

        #endregion Per-site monitor-object table
    }
}
