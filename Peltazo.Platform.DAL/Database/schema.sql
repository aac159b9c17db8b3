-- The platform's MariaDB schema: the tables the mappings and the given SQL name, and the stored
-- procedures the Blls call through BaseDal.GetDataByProudure. Load with: mysql DATABASE < schema.sql

CREATE TABLE S00_SystemSettings (
  SystemCode VARCHAR(50) NOT NULL PRIMARY KEY,
  SystemName VARCHAR(100), Sort INT NOT NULL DEFAULT 0, Remark VARCHAR(500),
  ActiveIndicator TINYINT(1) NOT NULL DEFAULT 1
);

CREATE TABLE S00_Districts (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  ParentID INT NOT NULL DEFAULT 0, Code VARCHAR(50)
);

CREATE TABLE S00_Departments (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  DistrictID INT NULL, ParentID INT NOT NULL DEFAULT 0, Name VARCHAR(100), Sort INT NOT NULL DEFAULT 0,
  Remark VARCHAR(500), ActiveIndicator TINYINT(1) NOT NULL DEFAULT 1, Version INT NOT NULL DEFAULT 0,
  ModifiedBy VARCHAR(50), ModifiedDate DATETIME, DeptType INT NOT NULL DEFAULT 0, Address VARCHAR(200)
);

CREATE TABLE S00_Users (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  LoginAccount VARCHAR(50), Password VARCHAR(100), Name VARCHAR(100), Sex INT NOT NULL DEFAULT 0,
  IDNo VARCHAR(30), Email VARCHAR(100), DistrictID INT NOT NULL DEFAULT 0, DepartmentID INT NOT NULL DEFAULT 0,
  IsLocked TINYINT(1) NOT NULL DEFAULT 0, Sort INT NOT NULL DEFAULT 0, Remark VARCHAR(500),
  ActiveIndicator TINYINT(1) NOT NULL DEFAULT 1, Version INT NOT NULL DEFAULT 0, ModifiedBy VARCHAR(50),
  ModifiedDate DATETIME, IsSystem TINYINT(1) NOT NULL DEFAULT 0, Ssignature VARCHAR(200), Signature LONGBLOB,
  IsAllDesk INT NOT NULL DEFAULT 0, Phone VARCHAR(50), Address VARCHAR(200), MessageType VARCHAR(10),
  ProfilePic VARCHAR(200)
);

CREATE TABLE S00_Roles (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  SystemCode VARCHAR(50), Name VARCHAR(100), Sort INT NOT NULL DEFAULT 0, Remark VARCHAR(500),
  ActiveIndicator TINYINT(1) NOT NULL DEFAULT 1, Version INT NOT NULL DEFAULT 0, ModifiedBy VARCHAR(50),
  ModifiedDate DATETIME, DistrictID INT NOT NULL DEFAULT 0
);

CREATE TABLE S00_UserGroups (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  SystemCode VARCHAR(50), Name VARCHAR(100), Sort INT NOT NULL DEFAULT 0, Remark VARCHAR(500),
  ActiveIndicator TINYINT(1) NOT NULL DEFAULT 1, Version INT NOT NULL DEFAULT 0, ModifiedBy VARCHAR(50),
  ModifiedDate DATETIME, DistrictID INT NULL
);

CREATE TABLE S00_UserRoles (UserID INT NOT NULL, RoleID INT NOT NULL);
CREATE TABLE S00_UserGroupRoles (UserGroupID INT NOT NULL, RoleID INT NOT NULL);
CREATE TABLE S00_UserGroupUsers (UserGroupID INT NOT NULL, UserID INT NOT NULL);
CREATE TABLE S00_UserSystems (UserID INT NOT NULL, SystemCode VARCHAR(50) NOT NULL);

CREATE TABLE S00_ActionItems (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  Code VARCHAR(50), SystemCode VARCHAR(50), ParentID INT NOT NULL DEFAULT 0, Name VARCHAR(100),
  Type INT NOT NULL DEFAULT 0, Url VARCHAR(500), Sort INT NOT NULL DEFAULT 0, Remark VARCHAR(500),
  ActiveIndicator TINYINT(1) NOT NULL DEFAULT 1, Version INT NOT NULL DEFAULT 0, ModifiedBy VARCHAR(50),
  ModifiedDate DATETIME, ActionType INT NOT NULL DEFAULT 0
);

CREATE TABLE S00_RoleActionItems (
  RoleID INT NOT NULL, ActionItemID INT NOT NULL, PermissionType INT NOT NULL DEFAULT 0,
  PRIMARY KEY (RoleID, ActionItemID)
);

CREATE TABLE S00_GeneralCategories (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  ParentID INT NOT NULL DEFAULT 0, Code VARCHAR(50), Name VARCHAR(100), Sort INT NOT NULL DEFAULT 0,
  Remark VARCHAR(500), ActiveIndicator TINYINT(1) NOT NULL DEFAULT 1, Version INT NOT NULL DEFAULT 0,
  ModifiedBy VARCHAR(50), ModifiedDate DATETIME, ParentTag VARCHAR(500)
);

CREATE TABLE S00_Languages (
  KeyCode VARCHAR(100) NOT NULL PRIMARY KEY,
  Type VARCHAR(50), SimplifiedChinese VARCHAR(1000), TraditionalChinese VARCHAR(1000), English VARCHAR(1000),
  Applicability VARCHAR(100), Remark VARCHAR(500), Version INT NOT NULL DEFAULT 0, ModifiedDate DATETIME
);

CREATE TABLE S00_Status (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  Type VARCHAR(50), Name VARCHAR(100), Sort INT NOT NULL DEFAULT 0, Remark VARCHAR(500),
  ActiveIndicator TINYINT(1) NOT NULL DEFAULT 1
);

CREATE TABLE S00_SystemLogs (ID VARCHAR(50) NOT NULL PRIMARY KEY);

CREATE TABLE Lims_Config (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  ConfigKey VARCHAR(100), ConfigType VARCHAR(50), ConfigValue VARCHAR(1000), Remarks VARCHAR(500),
  UserID INT NOT NULL DEFAULT 0, DefaultValue VARCHAR(1000), DefaultType INT NOT NULL DEFAULT 0,
  IsInitialValue TINYINT(1) NOT NULL DEFAULT 0, IsShow TINYINT(1) NOT NULL DEFAULT 1, Prompt VARCHAR(500),
  IsUser TINYINT(1) NOT NULL DEFAULT 0, OrderID INT NOT NULL DEFAULT 0, RelevanceID INT NOT NULL DEFAULT 0,
  CustomerID INT NOT NULL DEFAULT 0
);

-- The Reports DALs read these by column position.
CREATE TABLE Rpt_Types (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  Name VARCHAR(100), DeptID INT NULL, Deleted TINYINT(1) NOT NULL DEFAULT 0, Content LONGBLOB,
  PreviewData LONGBLOB
);

CREATE TABLE Rpt_Templates (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  TypeID INT NOT NULL DEFAULT 0, Name VARCHAR(100), CreateDate DATETIME, LastModify DATETIME,
  Status TINYINT UNSIGNED NOT NULL DEFAULT 0, Deleted TINYINT(1) NOT NULL DEFAULT 0, Content LONGBLOB
);

CREATE TABLE Rpt_Reports (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  TemplateID INT NOT NULL DEFAULT 0, CreateDate DATETIME, Status TINYINT UNSIGNED NOT NULL DEFAULT 0,
  Deleted TINYINT(1) NOT NULL DEFAULT 0, Content LONGBLOB, BizID INT NOT NULL DEFAULT 0
);

DELIMITER //

-- Runs the SQL text it is handed and returns its rows.
CREATE PROCEDURE pro_ExecSql(IN `sql` LONGTEXT)
BEGIN
  SET @pro_sql = `sql`;
  PREPARE pro_stmt FROM @pro_sql;
  EXECUTE pro_stmt;
  DEALLOCATE PREPARE pro_stmt;
END //

-- One page (PageIndex from 1) of a customer's Lims_Config rows (-1: every customer) that meet the
-- condition StrWhere ("and ..."), ordered by OrderID; the number of such rows in Count.
CREATE PROCEDURE pro_ConfigList(IN CustomerID INT, IN StrWhere TEXT, IN PageIndex INT, IN PageSize INT, OUT `Count` INT)
BEGIN
  SET @pro_customer = CustomerID, @pro_offset = (PageIndex - 1) * PageSize, @pro_size = PageSize;
  SET @pro_from = CONCAT(' from Lims_Config where (CustomerID = ? or ? = -1) ', IFNULL(StrWhere, ''));
  SET @pro_sql = CONCAT('select count(*) into @pro_count', @pro_from);
  PREPARE pro_stmt FROM @pro_sql;
  EXECUTE pro_stmt USING @pro_customer, @pro_customer;
  SET `Count` = @pro_count;
  SET @pro_sql = CONCAT('select *', @pro_from, ' order by OrderID limit ?, ?');
  PREPARE pro_stmt FROM @pro_sql;
  EXECUTE pro_stmt USING @pro_customer, @pro_customer, @pro_offset, @pro_size;
  DEALLOCATE PREPARE pro_stmt;
END //

-- The category with that code and, with IsSub, its whole subtree, parents before children; an
-- empty code means every category.
CREATE PROCEDURE sp_S00_GeneralCategories_ListByCode(IN Code VARCHAR(50), IN IsSub TINYINT(1))
BEGIN
  WITH RECURSIVE tree AS (
    SELECT c.*, 0 AS Depth FROM S00_GeneralCategories c
     WHERE (IFNULL(Code, '') = '' AND c.ParentID = 0) OR c.Code = Code
    UNION ALL
    SELECT c.*, tree.Depth + 1 FROM S00_GeneralCategories c JOIN tree ON c.ParentID = tree.ID
     WHERE IsSub = 1 OR IFNULL(Code, '') = ''
  )
  SELECT tree.ID, tree.ParentID, tree.Code, tree.Name, tree.Sort, tree.Remark, tree.ActiveIndicator, tree.Version,
         tree.ModifiedBy, tree.ModifiedDate, tree.ParentTag
    FROM tree ORDER BY tree.Depth, tree.Sort, tree.ID;
END //

DELIMITER ;
