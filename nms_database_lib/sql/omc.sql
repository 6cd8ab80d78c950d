-- Schema and first rows of the OMC database (MariaDB), used by nms_database_lib.Database.
-- Load it with:  mariadb -u root -p < nms_database_lib/sql/omc.sql
-- Column order of each table = its column enum in nms_database_lib/src (readers index by them).
-- Times and dates are VARCHAR: callers store DateTime.Now.ToString() and search it with LIKE.
-- String columns are NOT NULL DEFAULT '': Database stores a null string as ''.

SET NAMES utf8mb4;
CREATE DATABASE IF NOT EXISTS `omc` DEFAULT CHARACTER SET utf8mb4;
USE `omc`;

CREATE TABLE IF NOT EXISTS `Area` (            -- AreaColumn
  `ID`         INT          NOT NULL AUTO_INCREMENT,
  `AreaID`     INT          NOT NULL DEFAULT 0,    -- user-entered area CODE (DataGridArea.AreaCode)
  `AreaPID`    INT          NOT NULL DEFAULT 0,    -- parent Area.ID (0 = root)
  `AreaName`   VARCHAR(64)  NOT NULL DEFAULT '',
  `CreateDate` VARCHAR(32)  NOT NULL DEFAULT '',
  PRIMARY KEY (`ID`),
  KEY `ix_area_code` (`AreaID`),
  KEY `ix_area_name` (`AreaName`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `BaseStat` (        -- BaseStatColumn
  `ID`           INT          NOT NULL AUTO_INCREMENT,
  `PID`          INT          NOT NULL DEFAULT 0,  -- Tree.ID of the parent node
  `AreaID`       INT          NOT NULL DEFAULT 0,  -- Area.ID
  `BtsIndex`     INT          NOT NULL DEFAULT 0,
  `BaseStatCode` INT          NOT NULL DEFAULT 0,
  `BaseStatName` VARCHAR(64)  NOT NULL DEFAULT '',
  `CID`          VARCHAR(32)  NOT NULL DEFAULT '',
  `X`            VARCHAR(32)  NOT NULL DEFAULT '',
  `Y`            VARCHAR(32)  NOT NULL DEFAULT '',
  `PNBCCH64`     VARCHAR(255) NOT NULL DEFAULT '',
  `Detail`       VARCHAR(255) NOT NULL DEFAULT '',
  PRIMARY KEY (`ID`),
  KEY `ix_bts_name` (`BaseStatName`),
  KEY `ix_bts_area` (`AreaID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `Site` (            -- SiteColumn (20 columns, TableName = 19)
  `ID`          INT               NOT NULL AUTO_INCREMENT,
  `PID`         INT               NOT NULL DEFAULT 0,   -- Tree.ID of the parent node
  `AreaID`      INT               NOT NULL DEFAULT 0,   -- Area.ID
  `SiteIndex`   INT               NOT NULL DEFAULT 0,
  `SiteId`      INT UNSIGNED      NOT NULL,             -- uint
  `SubId`       TINYINT UNSIGNED  NOT NULL,             -- byte (0 main, 1..254 slaves, 255 single)
  `DeviceType`  TINYINT UNSIGNED  NOT NULL DEFAULT 0,   -- byte
  `SiteType`    TINYINT UNSIGNED  NOT NULL DEFAULT 0,   -- byte
  `CommMode`    TINYINT UNSIGNED  NOT NULL DEFAULT 0,   -- byte, cast to nms_comm_lib.CommunicateMode
  `ModelNumber` VARCHAR(64)       NOT NULL DEFAULT '',
  `CommName`    VARCHAR(64)       NOT NULL DEFAULT '',
  `CreateDate`  VARCHAR(32)       NOT NULL DEFAULT '',
  `Telphone`    VARCHAR(32)       NOT NULL DEFAULT '',
  `sProtocol`   VARCHAR(64)       NOT NULL DEFAULT '',
  `SiteName`    VARCHAR(64)       NOT NULL DEFAULT '',
  `sAddress`    VARCHAR(255)      NOT NULL DEFAULT '',
  `sFactory`    VARCHAR(128)      NOT NULL DEFAULT '',
  `IPAddress`   VARCHAR(64)       NOT NULL DEFAULT '',
  `Port`        SMALLINT UNSIGNED NOT NULL DEFAULT 0,   -- ushort
  `TableName`   VARCHAR(64)       NOT NULL DEFAULT '',  -- per-site monitor-object table
  PRIMARY KEY (`ID`),
  UNIQUE KEY `ux_site_siteid_subid` (`SiteId`, `SubId`),
  KEY `ix_site_area` (`AreaID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `Tree` (            -- TreeColumn
  `ID`        INT          NOT NULL AUTO_INCREMENT,
  `NodeType`  INT          NOT NULL,              -- 1 area, 2 BTS, 3 site (TreeNodeType / eTreeType)
  `NodeID`    INT          NOT NULL,              -- Area.ID / BaseStat.ID / Site.ID
  `NodePID`   INT          NOT NULL DEFAULT 0,    -- parent Tree.ID
  `NodeOrder` INT          NOT NULL DEFAULT 0,    -- property Tree.Order (ORDER is reserved)
  `DispName`  VARCHAR(128) NOT NULL DEFAULT '',
  PRIMARY KEY (`ID`),
  KEY `ix_tree_node` (`NodeType`, `NodeID`),
  KEY `ix_tree_parent` (`NodePID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `User` (            -- UserColumn (USER is a keyword: always quote)
  `ID`         INT          NOT NULL AUTO_INCREMENT,
  `GroupID`    INT          NOT NULL DEFAULT 0,   -- Group.ID
  `UserName`   VARCHAR(64)  NOT NULL,
  `Password`   VARCHAR(64)  NOT NULL DEFAULT '',  -- Utility.Encrypt(): 32 upper-case hex chars (MD5)
  `Sex`        VARCHAR(16)  NOT NULL DEFAULT '',
  `Email`      VARCHAR(128) NOT NULL DEFAULT '',
  `Telphone`   VARCHAR(32)  NOT NULL DEFAULT '',
  `CreateDate` VARCHAR(32)  NOT NULL DEFAULT '',
  `AuthUser`   VARCHAR(32)  NOT NULL DEFAULT '',  -- "Admin..." = administrator (prefix test)
  PRIMARY KEY (`ID`),
  UNIQUE KEY `ux_user_name` (`UserName`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `Group` (           -- GroupColumn (GROUP is RESERVED: must be `quoted`)
  `ID`         INT          NOT NULL AUTO_INCREMENT,
  `GroupName`  VARCHAR(64)  NOT NULL DEFAULT '',
  `CreateDate` VARCHAR(32)  NOT NULL DEFAULT '',
  PRIMARY KEY (`ID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `Factory` (         -- FactoryColumn
  `ID`         INT          NOT NULL AUTO_INCREMENT,
  `FactID`     INT          NOT NULL DEFAULT 0,
  `FactName`   VARCHAR(128) NOT NULL DEFAULT '',
  `FactFlag`   VARCHAR(64)  NOT NULL DEFAULT '',
  `FactAddr`   VARCHAR(255) NOT NULL DEFAULT '',
  `Linkman`    VARCHAR(64)  NOT NULL DEFAULT '',  -- property Factory.LinkMan
  `LinkTel`    VARCHAR(32)  NOT NULL DEFAULT '',
  `Email`      VARCHAR(128) NOT NULL DEFAULT '',
  `CreateTime` VARCHAR(32)  NOT NULL DEFAULT '',
  `FactNote`   VARCHAR(255) NOT NULL DEFAULT '',  -- property Factory.Note
  PRIMARY KEY (`ID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `Moid` (            -- MoidColumn (master monitor-object list)
  `ID`         INT               NOT NULL AUTO_INCREMENT,
  `Moid`       SMALLINT UNSIGNED NOT NULL,           -- property Moid.Oid (ushort)
  `Enname`     VARCHAR(128)      NOT NULL DEFAULT '',
  `Cnname`     VARCHAR(128)      NOT NULL DEFAULT '',
  `Readonly`   TINYINT(1)        NOT NULL DEFAULT 0, -- bool
  `Type`       VARCHAR(64)       NOT NULL DEFAULT '', -- e.g. "...<EnumName>" for enum types
  `AlarmLevel` INT               NOT NULL DEFAULT 0, -- property Moid.Level (UI 0..3)
  `Length`     INT               NOT NULL DEFAULT 0,
  `Value`      VARCHAR(255)      NOT NULL DEFAULT '',
  `Unit`       VARCHAR(32)       NOT NULL DEFAULT '',
  `SystemType` VARCHAR(64)       NOT NULL DEFAULT '', -- property Moid.System
  PRIMARY KEY (`ID`),
  UNIQUE KEY `ux_moid_moid` (`Moid`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `Alarm` (           -- AlarmColumn
  `ID`          INT          NOT NULL AUTO_INCREMENT,
  `SiteID`      VARCHAR(16)  NOT NULL DEFAULT '',  -- property Alarm.SiteId (string)
  `SubID`       VARCHAR(8)   NOT NULL DEFAULT '',  -- property Alarm.SubId (string)
  `SiteName`    VARCHAR(64)  NOT NULL DEFAULT '',
  `AlarmName`   VARCHAR(128) NOT NULL DEFAULT '',
  `AlarmLevel`  VARCHAR(16)  NOT NULL DEFAULT '',  -- "Clear" | "Warning" | "Minor" | "Major"
  `AlarmArea`   VARCHAR(64)  NOT NULL DEFAULT '',
  `AlarmDetail` VARCHAR(255) NOT NULL DEFAULT '',
  `AlarmTime`   VARCHAR(32)  NOT NULL DEFAULT '',
  PRIMARY KEY (`ID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `OpsLog` (          -- OpsLogColumn
  `ID`        INT          NOT NULL AUTO_INCREMENT,
  `OprType`   VARCHAR(32)  NOT NULL DEFAULT '',   -- MessageType.ToString()
  `OprUser`   VARCHAR(64)  NOT NULL DEFAULT '',
  `OprTime`   VARCHAR(32)  NOT NULL DEFAULT '',
  `OprDetail` TEXT         NOT NULL,              -- whole frames are logged as hex
  `OprArea`   VARCHAR(64)  NOT NULL DEFAULT '',
  PRIMARY KEY (`ID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `Parameter` (       -- ParaColumn
  `ID`        INT          NOT NULL AUTO_INCREMENT,
  `SiteId`    VARCHAR(16)  NOT NULL DEFAULT '',   -- string in class
  `SubId`     VARCHAR(8)   NOT NULL DEFAULT '',   -- string in class
  `RptName`   VARCHAR(64)  NOT NULL DEFAULT '',
  `ParaName`  VARCHAR(128) NOT NULL DEFAULT '',
  `ParaValue` VARCHAR(255) NOT NULL DEFAULT '',
  `QueryTime` VARCHAR(32)  NOT NULL DEFAULT '',
  PRIMARY KEY (`ID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `DevType` (         -- DevTypeColumn
  `ID`    INT         NOT NULL AUTO_INCREMENT,
  `sKey`  INT         NOT NULL,                   -- property DevType.Key
  `sName` VARCHAR(64) NOT NULL DEFAULT '',        -- property DevType.Name
  PRIMARY KEY (`ID`),
  UNIQUE KEY `ux_devtype_key` (`sKey`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- Tables that have a column enum but NO caller and NO data class (optional):
CREATE TABLE IF NOT EXISTS `AlarmLog` (        -- AlarmLogColumn
  `ID`         INT          NOT NULL AUTO_INCREMENT,
  `SiteID`     VARCHAR(16)  NOT NULL DEFAULT '',
  `SubID`      VARCHAR(8)   NOT NULL DEFAULT '',
  `AlarmTime`  VARCHAR(32)  NOT NULL DEFAULT '',
  `AlarmIndex` INT          NOT NULL DEFAULT 0,
  `Detail`     VARCHAR(255) NOT NULL DEFAULT '',
  `Province`   VARCHAR(64)  NOT NULL DEFAULT '',
  `City`       VARCHAR(64)  NOT NULL DEFAULT '',
  `AltemNum`   INT          NOT NULL DEFAULT 0,
  `AlarmLevel` VARCHAR(16)  NOT NULL DEFAULT '',
  PRIMARY KEY (`ID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `EnumEx` (          -- EnumExColumn (sName BEFORE sKey)
  `ID`     INT          NOT NULL AUTO_INCREMENT,
  `sName`  VARCHAR(64)  NOT NULL DEFAULT '',      -- enum (type) name, as in Moid.Type "<Name>"
  `sKey`   INT          NOT NULL DEFAULT 0,
  `sValue` VARCHAR(128) NOT NULL DEFAULT '',
  PRIMARY KEY (`ID`),
  KEY `ix_enumex_name` (`sName`, `sKey`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `Timeout` (         -- TimeoutColumn
  `ID`      INT NOT NULL AUTO_INCREMENT,
  `Timeout` INT NOT NULL DEFAULT 0,
  PRIMARY KEY (`ID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- Per-site monitor-object table, created at run time by Database.CreateSiteMoidTable(tableName);
-- SiteMoidColumn: no ID column, Moid is index 0. Template (the name is generated by
-- DatabaseBusiness.GetRepeaterTableNameBySiteId, e.g. North0A000F4241FF_8DC5F3A1B2C3D4E):
--   CREATE TABLE `<tableName>` (
--     `Moid`         SMALLINT UNSIGNED NOT NULL,
--     `Enname`       VARCHAR(128) NOT NULL DEFAULT '',
--     `Cnname`       VARCHAR(128) NOT NULL DEFAULT '',
--     `Readonly`     TINYINT(1)   NOT NULL DEFAULT 0,
--     `Type`         VARCHAR(64)  NOT NULL DEFAULT '',
--     `AlarmLevel`   INT          NOT NULL DEFAULT 0,
--     `Length`       INT          NOT NULL DEFAULT 0,
--     `Unit`         VARCHAR(32)  NOT NULL DEFAULT '',
--     `SystemType`   VARCHAR(64)  NOT NULL DEFAULT '',
--     `CurrentValue` VARCHAR(255) NOT NULL DEFAULT '',
--     `DateValue`    VARCHAR(32)  NOT NULL DEFAULT '',
--     PRIMARY KEY (`Moid`)
--   ) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- Rows a fresh database needs.
-- Root of the navigation tree: an area node (NodeType 1) with NodeID 0 and ID 1, the "Site List"
-- root that SiteTreeView builds with Id 1 / NodeId 0; new areas hang under it.
INSERT IGNORE INTO `Tree` (`ID`, `NodeType`, `NodeID`, `NodePID`, `NodeOrder`, `DispName`)
VALUES (1, 1, 0, 0, 0, 'Site List');

-- First user group and administrator: user admin, password admin (stored as Utility.Encrypt
-- gives it: upper-case hex MD5), AuthUser starting with "Admin".
INSERT IGNORE INTO `Group` (`ID`, `GroupName`, `CreateDate`) VALUES (1, 'Administrators', '');
INSERT IGNORE INTO `User` (`ID`, `GroupID`, `UserName`, `Password`, `Sex`, `Email`, `Telphone`, `CreateDate`, `AuthUser`)
VALUES (1, 1, 'admin', '21232F297A57A5A743894A0E4A801FC3', '', '', '', '', 'Admin');

-- The monitor objects that the code names: 0x0003 device type, 0x0009 moid list, 0x0141 report type.
INSERT IGNORE INTO `Moid` (`Moid`, `Enname`, `Cnname`, `Readonly`, `Type`, `AlarmLevel`, `Length`, `Value`, `Unit`, `SystemType`) VALUES
  (0x0003, 'Device Type', '设备类型', 1, 'UINT', 0, 1, '', '', ''),
  (0x0009, 'Moid List', '监控对象列表', 1, 'OCTSTR8B', 0, 0, '', '', ''),
  (0x0141, 'Report Type', '上报类型', 1, 'UINT', 0, 1, '', '', '');

-- The two-state enums that MultiCellComponent shows as a switch (texts it writes; 0 is the off state).
INSERT INTO `EnumEx` (`sName`, `sKey`, `sValue`)
SELECT * FROM (SELECT 'YesNo', 0, 'No' UNION ALL SELECT 'YesNo', 1, 'Yes'
  UNION ALL SELECT 'EnableDisable', 0, 'Disable' UNION ALL SELECT 'EnableDisable', 1, 'Enable'
  UNION ALL SELECT 'AlarmNormal', 0, 'Normal' UNION ALL SELECT 'AlarmNormal', 1, 'Alarm'
  UNION ALL SELECT 'OnOff', 0, 'Off' UNION ALL SELECT 'OnOff', 1, 'On'
  UNION ALL SELECT 'OpenClose', 0, 'Close' UNION ALL SELECT 'OpenClose', 1, 'Open') AS seed
WHERE NOT EXISTS (SELECT 1 FROM `EnumEx`);
