/*
 * Maps the User, Group, Factory, Moid, DevType, EnumEx, Parameter, OpsLog and Alarm tables to
 * record objects through a set of shared query helpers. Each record type has a private Read*
 * method that builds one object from the current DbDataReader row by column index. Public methods
 * pair that reader with SQL text and hand both to Query, QueryFirst, QueryWhere, ScalarInt,
 * QueryTable or Execute. Write methods pass their values by position, so the first value is @p0,
 * the next @p1, and so on. The three history tables are read in ID-bounded pages through
 * PageWhere, with MIN, MAX and COUNT helpers beside each one.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace nms_database_lib
{
    /// <summary>
    /// The rest of the data layer: users, groups, factories, the master moid list, device types,
    /// enum definitions, the parameter history, the operation log and the alarm history. Columns
    /// are selected in the order of their *Column enum, by which the readers index them.
    /// </summary>
    public static partial class Database
    {
        /// <summary>
        /// The nine columns must stay in UserColumn order, because ReadUser fetches each by its
        /// (int)UserColumn value, not by name; adding a column here without moving the enum shifts
        /// every later field.
        /// </summary>
        private const string SelectUser = "SELECT ID, GroupID, UserName, Password, Sex, Email, Telphone, CreateDate, AuthUser FROM `User`";
        private const string SelectGroup = "SELECT ID, GroupName, CreateDate FROM `Group`";
        private const string SelectFactory = "SELECT ID, FactID, FactName, FactFlag, FactAddr, Linkman, LinkTel, Email, CreateTime, FactNote FROM `Factory`";
        /// <summary>
        /// This column order differs from the Moid constructor's parameter order; ReadMoid bridges
        /// the two through MoidColumn indexes, so reorder only together with that enum.
        /// </summary>
        private const string SelectMoid = "SELECT ID, Moid, Enname, Cnname, Readonly, Type, AlarmLevel, Length, Value, Unit, SystemType FROM `Moid`";
        private const string SelectDevType = "SELECT ID, sKey, sName FROM `DevType`";
        private const string SelectParameter = "SELECT ID, SiteId, SubId, RptName, ParaName, ParaValue, QueryTime FROM `Parameter`";
        private const string SelectOpsLog = "SELECT ID, OprType, OprUser, OprTime, OprDetail, OprArea FROM `OpsLog`";
        private const string SelectAlarm = "SELECT ID, SiteID, SubID, SiteName, AlarmName, AlarmLevel, AlarmArea, AlarmDetail, AlarmTime FROM `Alarm`";

        #region User
        private static User ReadUser(DbDataReader r)
        {
            // GetInt reads the two numeric columns and GetText reads the rest, so CreateDate
            // arrives as text, not as a DateTime.
            return new User(GetInt(r, (int)UserColumn.ID), GetInt(r, (int)UserColumn.GroupID), GetText(r, (int)UserColumn.UserName),
                GetText(r, (int)UserColumn.Password), GetText(r, (int)UserColumn.Sex), GetText(r, (int)UserColumn.Email),
                GetText(r, (int)UserColumn.Telphone), GetText(r, (int)UserColumn.CreateDate), GetText(r, (int)UserColumn.AuthUser));
        }

        public static List<User> GetUserAll()
        {
            return Query(ReadUser, SelectUser + " ORDER BY ID");
        }

        public static List<User> GetSearchUserByKeywords(string where)
        {
            // The condition text is built by the caller and handed to QueryWhere as it is,
            // together with the base SELECT.
            return QueryWhere(ReadUser, SelectUser, where);
        }

        public static bool InsertUser(User user)
        {
            // UserValues yields nine values with ID last, at index 8; this statement names only
            // @p0 to @p7, so ID is left for the table to assign.
            return Execute("INSERT INTO `User` (GroupID, UserName, Password, Sex, Email, Telphone, CreateDate, AuthUser) " +
                "VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7)", UserValues(user));
        }

        public static bool UpdateUser(User user)
        {
            // Uses the same array as InsertUser, and @p8 takes ID from the last slot; a User made
            // with the parameterless constructor has ID 0, so it only updates a row whose ID is 0.
            return Execute("UPDATE `User` SET GroupID=@p0, UserName=@p1, Password=@p2, Sex=@p3, Email=@p4, Telphone=@p5, " +
                "CreateDate=@p6, AuthUser=@p7 WHERE ID=@p8", UserValues(user));
        }

        public static bool DeleteUser(User user)
        {
            return Execute("DELETE FROM `User` WHERE ID=@p0", user.ID);
        }

        private static object[] UserValues(User u)
        {
            // This order is the contract for both statements: GroupID through AuthUser are @p0 to
            // @p7, then ID is @p8; a new field goes before ID, and the WHERE placeholder must be
            // renumbered.
            return new object[] { u.GroupID, u.UserName, u.Password, u.Sex, u.Email, u.Telphone, u.CreateDate, u.AuthUser, u.ID };
        }
        #endregion

        #region Group
        private static Group ReadGroup(DbDataReader r)
        {
            return new Group(GetInt(r, (int)GroupColumn.ID), GetText(r, (int)GroupColumn.GroupName), GetText(r, (int)GroupColumn.CreateDate));
        }

        public static List<Group> GetGroupAll()
        {
            return Query(ReadGroup, SelectGroup + " ORDER BY ID");
        }

        public static Group GetGroupByID(int id)
        {
            // The ID is passed as the @p0 parameter rather than spliced into the SQL text.
            return QueryFirst(ReadGroup, SelectGroup + " WHERE ID=@p0", id);
        }

        public static List<Group> GetGroupByWhere(string where)
        {
            return QueryWhere(ReadGroup, SelectGroup, where);
        }

        public static bool InsertGroup(Group group)
        {
            return Execute("INSERT INTO `Group` (GroupName, CreateDate) VALUES (@p0, @p1)", group.GroupName, group.CreateDate);
        }

        public static bool UpdateGroup(Group group)
        {
            // ID comes third, as @p2, after the two SET values.
            return Execute("UPDATE `Group` SET GroupName=@p0, CreateDate=@p1 WHERE ID=@p2", group.GroupName, group.CreateDate, group.ID);
        }

        public static bool DeleteGroup(Group group)
        {
            return Execute("DELETE FROM `Group` WHERE ID=@p0", group.ID);
        }
        #endregion

        #region Factory
        private static Factory ReadFactory(DbDataReader r)
        {
            return new Factory(GetInt(r, (int)FactoryColumn.ID), GetInt(r, (int)FactoryColumn.FactID), GetText(r, (int)FactoryColumn.FactName),
                GetText(r, (int)FactoryColumn.FactFlag), GetText(r, (int)FactoryColumn.FactAddr), GetText(r, (int)FactoryColumn.Linkman),
                GetText(r, (int)FactoryColumn.LinkTel), GetText(r, (int)FactoryColumn.Email), GetText(r, (int)FactoryColumn.CreateTime),
                GetText(r, (int)FactoryColumn.FactNote));
        }

        public static List<Factory> GetFactoryAll()
        {
            return Query(ReadFactory, SelectFactory + " ORDER BY ID");
        }

        public static List<Factory> GetSearchFactoryByKeywords(string where)
        {
            return QueryWhere(ReadFactory, SelectFactory, where);
        }

        public static bool InsertFactory(Factory factory)
        {
            // Nine columns take @p0 to @p8; the tenth value in FactoryValues, ID, is not
            // referenced, so the table assigns it.
            return Execute("INSERT INTO `Factory` (FactID, FactName, FactFlag, FactAddr, Linkman, LinkTel, Email, CreateTime, FactNote) " +
                "VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8)", FactoryValues(factory));
        }

        public static bool UpdateFactory(Factory factory)
        {
            return Execute("UPDATE `Factory` SET FactID=@p0, FactName=@p1, FactFlag=@p2, FactAddr=@p3, Linkman=@p4, LinkTel=@p5, " +
                "Email=@p6, CreateTime=@p7, FactNote=@p8 WHERE ID=@p9", FactoryValues(factory));
        }

        public static bool DeleteFactory(Factory factory)
        {
            return Execute("DELETE FROM `Factory` WHERE ID=@p0", factory.ID);
        }

        private static object[] FactoryValues(Factory f)
        {
            // Index 0 to 8 hold the stored fields, with LinkMan feeding column Linkman and Note
            // feeding FactNote; ID at index 9 is used only by UpdateFactory's WHERE ID=@p9.
            return new object[] { f.FactID, f.FactName, f.FactFlag, f.FactAddr, f.LinkMan, f.LinkTel, f.Email, f.CreateTime, f.Note, f.ID };
        }
        #endregion

        #region Moid (master monitor-object list)
        private static Moid ReadMoid(DbDataReader r)
        {
            // Readonly is stored as an integer and becomes true for any nonzero value, so 1 and 2
            // both read as true; the Moid column is read as int and cast to ushort to fit Oid.
            return new Moid(GetInt(r, (int)MoidColumn.ID), GetInt(r, (int)MoidColumn.AlarmLevel), GetInt(r, (int)MoidColumn.Length),
                GetInt(r, (int)MoidColumn.Readonly) != 0, (ushort)GetInt(r, (int)MoidColumn.Moid),
                GetText(r, (int)MoidColumn.Unit), GetText(r, (int)MoidColumn.Type), GetText(r, (int)MoidColumn.Enname),
                GetText(r, (int)MoidColumn.Cnname), GetText(r, (int)MoidColumn.Value), GetText(r, (int)MoidColumn.SystemType));
        }

        public static List<Moid> GetMoidAll()
        {
            // Sorted by the object id, not by ID, unlike the other full lists.
            return Query(ReadMoid, SelectMoid + " ORDER BY Moid");
        }

        public static Moid GetMoidByMoid(ushort moid)
        {
            return QueryFirst(ReadMoid, SelectMoid + " WHERE Moid=@p0", moid);
        }

        public static List<Moid> GetMoidByWhere(string where)
        {
            return QueryWhere(ReadMoid, SelectMoid, where);
        }

        /// <summary>
        /// The moids of one category of the parameter dialog: minBase is 0x0000 to 0x0600 and a
        /// category spans 0x100 moids.
        /// </summary>
        public static List<Moid> GetMoidListByMinBase(ushort minBase)
        {
            // The upper bound is computed as int, so minBase 0x0600 selects 0x0600 <= Moid <
            // 0x0700, and even 0xFF00 would give 0x10000 instead of wrapping to 0.
            return Query(ReadMoid, SelectMoid + " WHERE Moid >= @p0 AND Moid < @p1 ORDER BY Moid", (int)minBase, minBase + 0x100);
        }

        public static bool ExistingMoid(ushort moid)
        {
            // Any count above zero means the moid exists, including the case where several rows
            // share the same Moid value.
            return ScalarInt("SELECT COUNT(*) FROM `Moid` WHERE Moid=@p0", moid) > 0;
        }

        public static bool InsertMoid(Moid moid)
        {
            // MoidValues puts ID at index 9 and Value at index 10; this statement skips @p9, so
            // the table assigns ID while Value is taken from @p10.
            return Execute("INSERT INTO `Moid` (Moid, Enname, Cnname, Readonly, Type, AlarmLevel, Length, Unit, SystemType, Value) " +
                "VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p10)", MoidValues(moid));
        }

        /// <summary>
        /// By ID. Value stays as stored: the edit dialog has no field for it and passes "".
        /// </summary>
        public static bool UpdateMoid(Moid moid)
        {
            // Shares MoidValues with InsertMoid; here @p9 is the ID in the WHERE clause, and the
            // trailing Value slot is not named in the text.
            return Execute("UPDATE `Moid` SET Moid=@p0, Enname=@p1, Cnname=@p2, Readonly=@p3, Type=@p4, AlarmLevel=@p5, Length=@p6, " +
                "Unit=@p7, SystemType=@p8 WHERE ID=@p9", MoidValues(moid));
        }

        public static bool DeleteMoid(Moid moid)
        {
            return Execute("DELETE FROM `Moid` WHERE ID=@p0", moid.ID);
        }

        private static object[] MoidValues(Moid m)
        {
            // Indexes 0 to 8 are Oid, Enname, Cnname, Readonly, Type, Level, Length, Unit and
            // System, then 9 is ID and 10 is Value; InsertMoid and UpdateMoid both depend on these
            // positions, and Readonly is passed as a bool.
            return new object[] { m.Oid, m.Enname, m.Cnname, m.Readonly, m.Type, m.Level, m.Length, m.Unit, m.System, m.ID, m.Value };
        }
        #endregion

        #region DevType and EnumEx
        private static DevType ReadDevType(DbDataReader r)
        {
            return new DevType(GetInt(r, (int)DevTypeColumn.ID), GetInt(r, (int)DevTypeColumn.sKey), GetText(r, (int)DevTypeColumn.sName));
        }

        public static List<DevType> GetDevTypeAll()
        {
            return Query(ReadDevType, SelectDevType + " ORDER BY sKey");
        }

        public static DevType GetDevTypeByKey(int key)
        {
            // Matches on sKey, not on ID, and returns only the first matching row.
            return QueryFirst(ReadDevType, SelectDevType + " WHERE sKey=@p0", key);
        }

        /// <summary>
        /// The enum definitions, columns in EnumExColumn order (ID, sName, sKey, sValue).
        /// </summary>
        public static DataTable GetEnumExAll()
        {
            // Returned as a DataTable rather than as objects, and callers index its columns in
            // EnumExColumn order, so this SELECT list must keep that order.
            return QueryTable("SELECT ID, sName, sKey, sValue FROM `EnumEx` ORDER BY ID");
        }
        #endregion

        #region Parameter history
        private static Parameter ReadParameter(DbDataReader r)
        {
            // SiteId, SubId and QueryTime are all read as text.
            return new Parameter(GetInt(r, (int)ParaColumn.ID), GetText(r, (int)ParaColumn.SiteId), GetText(r, (int)ParaColumn.SubId),
                GetText(r, (int)ParaColumn.RptName), GetText(r, (int)ParaColumn.ParaName), GetText(r, (int)ParaColumn.ParaValue),
                GetText(r, (int)ParaColumn.QueryTime));
        }

        public static bool InsertParameter(Parameter p)
        {
            // ID is omitted so the table assigns it; the six values bind as @p0 to @p5 in this
            // order.
            return Execute("INSERT INTO `Parameter` (SiteId, SubId, RptName, ParaName, ParaValue, QueryTime) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)",
                p.SiteId, p.SubId, p.RptName, p.ParaName, p.ParaValue, p.QueryTime);
        }

        public static List<Parameter> GetParameterAll()
        {
            return Query(ReadParameter, SelectParameter + " ORDER BY ID");
        }

        public static List<Parameter> GetParameterPage(int minId, int maxId)
        {
            // minId becomes @p0 and maxId becomes @p1 in PageWhere; for example 101 and 201 return
            // the rows with ID 101 to 200 in ID order, and deleted IDs in that range make the page
            // shorter than 100 rows.
            return Query(ReadParameter, SelectParameter + PageWhere, minId, maxId);
        }

        /// <summary>
        /// MAX and MIN give the pager its ID range, while COUNT gives the row count, which is
        /// smaller than Max - Min + 1 once rows in between have been deleted.
        /// </summary>
        public static int GetParameterMaxId() { return ScalarInt("SELECT MAX(ID) FROM `Parameter`"); }
        public static int GetParameterMinId() { return ScalarInt("SELECT MIN(ID) FROM `Parameter`"); }
        public static int GetParameterTotalCount() { return ScalarInt("SELECT COUNT(*) FROM `Parameter`"); }

        public static bool DeleteParameterAll()
        {
            return Execute("DELETE FROM `Parameter`");
        }

        /// <summary>
        /// Searches the parameter history; kind is 1 at the only caller.
        /// </summary>
        public static List<Parameter> GetSearchByKeywords(int kind, string where)
        {
            // The where text reaches QueryWhere unchanged, together with SelectParameter.
            return QueryWhere(ReadParameter, SelectParameter, where);
        }
        #endregion

        #region Operation log
        private static OpsLog ReadOpsLog(DbDataReader r)
        {
            return new OpsLog(GetInt(r, (int)OpsLogColumn.ID), GetText(r, (int)OpsLogColumn.OprType), GetText(r, (int)OpsLogColumn.OprUser),
                GetText(r, (int)OpsLogColumn.OprTime), GetText(r, (int)OpsLogColumn.OprDetail), GetText(r, (int)OpsLogColumn.OprArea));
        }

        /// <summary>
        /// Called for every log line, also from catch blocks: never throws.
        /// </summary>
        public static bool InsertOpsLog(OpsLog log)
        {
            // ID is omitted; the five log fields bind as @p0 to @p4.
            return Execute("INSERT INTO `OpsLog` (OprType, OprUser, OprTime, OprDetail, OprArea) VALUES (@p0, @p1, @p2, @p3, @p4)",
                log.OprType, log.OprUser, log.OprTime, log.OprDetail, log.OprArea);
        }

        public static List<OpsLog> GetOpsLogAll()
        {
            return Query(ReadOpsLog, SelectOpsLog + " ORDER BY ID");
        }

        public static List<OpsLog> GetOpsLogPage(int minId, int maxId)
        {
            // Uses the same half-open ID bounds as GetParameterPage.
            return Query(ReadOpsLog, SelectOpsLog + PageWhere, minId, maxId);
        }

        public static int GetOpsLogMaxId() { return ScalarInt("SELECT MAX(ID) FROM `OpsLog`"); }
        public static int GetOpsLogMinId() { return ScalarInt("SELECT MIN(ID) FROM `OpsLog`"); }
        public static int GetOpsLogTotalCount() { return ScalarInt("SELECT COUNT(*) FROM `OpsLog`"); }

        public static bool DeleteOpsLog(OpsLog log)
        {
            // Matches on ID alone, so only the ID of the passed log matters.
            return Execute("DELETE FROM `OpsLog` WHERE ID=@p0", log.ID);
        }

        public static bool DeleteOpsLogAll()
        {
            return Execute("DELETE FROM `OpsLog`");
        }

        /// <summary>
        /// Searches the operation log.
        /// </summary>
        public static List<OpsLog> GetSearchByKeywords(string where)
        {
            // Overload resolution picks this method for a single string argument; the overload
            // that also takes an int searches the Parameter table instead.
            return QueryWhere(ReadOpsLog, SelectOpsLog, where);
        }
        #endregion

        #region Alarm history
        private static Alarm ReadAlarm(DbDataReader r)
        {
            // AlarmLevel is read as text, like every column here except ID.
            return new Alarm(GetInt(r, (int)AlarmColumn.ID), GetText(r, (int)AlarmColumn.SiteID), GetText(r, (int)AlarmColumn.SubID),
                GetText(r, (int)AlarmColumn.SiteName), GetText(r, (int)AlarmColumn.AlarmName), GetText(r, (int)AlarmColumn.AlarmLevel),
                GetText(r, (int)AlarmColumn.AlarmArea), GetText(r, (int)AlarmColumn.AlarmDetail), GetText(r, (int)AlarmColumn.AlarmTime));
        }

        /// <summary>
        /// Stores an alarm report; ID is left to the table.
        /// </summary>
        public static bool InsertAlarm(Alarm alarm)
        {
            // The SiteId and SubId properties feed the columns SiteID and SubID; the eight values
            // bind as @p0 to @p7.
            return Execute("INSERT INTO `Alarm` (SiteID, SubID, SiteName, AlarmName, AlarmLevel, AlarmArea, AlarmDetail, AlarmTime) " +
                "VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7)", alarm.SiteId, alarm.SubId, alarm.SiteName, alarm.AlarmName,
                alarm.AlarmLevel, alarm.AlarmArea, alarm.AlarmDetail, alarm.AlarmTime);
        }

        public static List<Alarm> GetAlarmAll()
        {
            return Query(ReadAlarm, SelectAlarm + " ORDER BY ID");
        }

        public static List<Alarm> GetAlarmPage(int minId, int maxId)
        {
            // Uses the same half-open ID bounds as the other page readers.
            return Query(ReadAlarm, SelectAlarm + PageWhere, minId, maxId);
        }

        public static int GetAlarmMaxId() { return ScalarInt("SELECT MAX(ID) FROM `Alarm`"); }
        public static int GetAlarmMinId() { return ScalarInt("SELECT MIN(ID) FROM `Alarm`"); }
        public static int GetAlarmTotalCount() { return ScalarInt("SELECT COUNT(*) FROM `Alarm`"); }

        /// <summary>
        /// Searches the alarm history.
        /// </summary>
        public static List<Alarm> GetSearchByWhere(string where)
        {
            return QueryWhere(ReadAlarm, SelectAlarm, where);
        }

        /// <summary>
        /// By ID alone: the caller rebuilds the alarm from a grid row without its level.
        /// </summary>
        public static bool DeleteAlarm(Alarm alarm)
        {
            return Execute("DELETE FROM `Alarm` WHERE ID=@p0", alarm.ID);
        }

        public static bool DeleteAllAlarm()
        {
            // Has no WHERE clause, so every alarm row is removed.
            return Execute("DELETE FROM `Alarm`");
        }

        /// <summary>
        /// The whole alarm history, columns in AlarmColumn order, for the export.
        /// </summary>
        public static DataTable GetAlarmAllDataTable()
        {
            // Has the same columns and order as GetAlarmAll, but returns a DataTable instead of
            // Alarm objects.
            return QueryTable(SelectAlarm + " ORDER BY ID");
        }
        #endregion

        /// <summary>
        /// A page as the pager in datagridpager.xaml.cs asks for it: ID bounds, not row offsets,
        /// min &lt;= ID &lt; max (MIN/MAX(ID) are 0 on an empty table, through ScalarInt).
        /// </summary>
        private const string PageWhere = " WHERE ID >= @p0 AND ID < @p1 ORDER BY ID";
    }
}
