-- The tables the jobs use, for MariaDB (database type 4). Columns come from the code's own
-- queries, in their plainest form.

-- 005 DBCommon.GetMaxID: the last number handed out for each table's key.
CREATE TABLE IF NOT EXISTS DataNo_WebNew (
  TransNo INT NOT NULL,
  TabName VARCHAR(100) NOT NULL,
  FieldName VARCHAR(100) NOT NULL
);

-- The employee master: the columns every part reads; later sections add theirs.
CREATE TABLE IF NOT EXISTS EmpInfo (
  Emp_Code INT NOT NULL PRIMARY KEY,
  Emp_T_Code VARCHAR(20),
  Emp_Name VARCHAR(100)
);

-- 010 WebConnection.SpineOLEDB: the client databases known to the admin database.
CREATE TABLE IF NOT EXISTS ServerInfo (
  CompanyCode VARCHAR(20) NOT NULL,
  CompanyName VARCHAR(100),
  ProviderName VARCHAR(500),
  DataBaseId INT,
  clientLogo VARCHAR(200)
);

-- 010 UserWebLog: the pages a user visited, and the records a visit touched.
CREATE TABLE IF NOT EXISTS UserWebLog (
  SrId INT NOT NULL PRIMARY KEY,
  Emp_code INT,
  UserType TINYINT,
  TopMenuName VARCHAR(100),
  ModuleName VARCHAR(100),
  LogDesc VARCHAR(1000),
  LogDate DATETIME,
  ActionId INT,
  UserIP VARCHAR(50)
);
CREATE TABLE IF NOT EXISTS UserRecWebLog (
  SrId INT NOT NULL,
  LogDesc VARCHAR(1000),
  LogDate DATETIME
);
CREATE OR REPLACE VIEW UserWebLogEmpList AS SELECT Emp_Code, Emp_T_Code FROM EmpInfo;

-- 010 DbCommon.AddWebAlert: the alerts shown to an approver on the portal.
CREATE TABLE IF NOT EXISTS NotificationMast (
  NoteId INT NOT NULL PRIMARY KEY,
  Apr_Emp_code INT,
  OnAction VARCHAR(100),
  AlertNote VARCHAR(255),
  IsViewed TINYINT,
  AddedDate DATETIME,
  smsflag TINYINT,
  EntryFrom VARCHAR(5),
  Ipadd VARCHAR(50),
  UserId INT,
  emp_code INT,
  emailflag TINYINT
);

-- part 008
-- 008 PayslipUserSetUp / TaxSetUp: the portal's settings, one row a setting, grouped by
-- DisplayValue (PaySlip, OTSettings, AttenWebSetUp, WebPassSetting, Form16, ...); tax limits
-- and loan rates are kept under SetupTypes that start with the financial year ("2526" + "80C").
CREATE TABLE IF NOT EXISTS UserSetup (
  SetupType VARCHAR(100),
  SetupValue VARCHAR(2000),
  DisplayValue VARCHAR(100)
);
ALTER TABLE UserSetup ADD COLUMN IF NOT EXISTS SetupType VARCHAR(100);
ALTER TABLE UserSetup ADD COLUMN IF NOT EXISTS SetupValue VARCHAR(2000);
ALTER TABLE UserSetup ADD COLUMN IF NOT EXISTS DisplayValue VARCHAR(100);

-- 008 PayslipUserSetUp.SaveLeaveUserSetup: the leave notes shown on the portal.
CREATE TABLE IF NOT EXISTS WebNotes (
  SetupType VARCHAR(100),
  SetupValue VARCHAR(2000),
  DisplayValue VARCHAR(100)
);
ALTER TABLE WebNotes ADD COLUMN IF NOT EXISTS SetupType VARCHAR(100);
ALTER TABLE WebNotes ADD COLUMN IF NOT EXISTS SetupValue VARCHAR(2000);
ALTER TABLE WebNotes ADD COLUMN IF NOT EXISTS DisplayValue VARCHAR(100);

-- 008 TaxSetUp.GetTaxLimit / ReturnTaxRebateNX: the income-tax sections, with a limit and an
-- active flag for each year (ExeptionLimit_<year>, IsActive_<year>).
CREATE TABLE IF NOT EXISTS TaxSectionMaster (
  SectionHead VARCHAR(50),
  SectionDetails VARCHAR(200),
  SectionDesc VARCHAR(500)
);
ALTER TABLE TaxSectionMaster ADD COLUMN IF NOT EXISTS SectionHead VARCHAR(50);
ALTER TABLE TaxSectionMaster ADD COLUMN IF NOT EXISTS SectionDetails VARCHAR(200);
ALTER TABLE TaxSectionMaster ADD COLUMN IF NOT EXISTS SectionDesc VARCHAR(500);
ALTER TABLE TaxSectionMaster ADD COLUMN IF NOT EXISTS ExeptionLimit_2025 DECIMAL(18,2) DEFAULT 0;
ALTER TABLE TaxSectionMaster ADD COLUMN IF NOT EXISTS IsActive_2025 TINYINT DEFAULT 0;
ALTER TABLE TaxSectionMaster ADD COLUMN IF NOT EXISTS ExeptionLimit_2026 DECIMAL(18,2) DEFAULT 0;
ALTER TABLE TaxSectionMaster ADD COLUMN IF NOT EXISTS IsActive_2026 TINYINT DEFAULT 0;

-- part 002/004
-- 002 DBSettings / 004 ReadApiSettings: the admin database's recalculation schedule and client databases.
CREATE TABLE IF NOT EXISTS SpineSch (
  SchId INT NOT NULL,
  SchService VARCHAR(10),
  SchTime DATETIME,
  SchServicePara VARCHAR(50)
);
CREATE TABLE IF NOT EXISTS ServerInfo (CompanyCode VARCHAR(20) NOT NULL);
ALTER TABLE ServerInfo ADD COLUMN IF NOT EXISTS ServerId INT;
ALTER TABLE ServerInfo ADD COLUMN IF NOT EXISTS DataBaseId INT;
ALTER TABLE ServerInfo ADD COLUMN IF NOT EXISTS DataNAME VARCHAR(100);
ALTER TABLE ServerInfo ADD COLUMN IF NOT EXISTS DataSERVER VARCHAR(100);
ALTER TABLE ServerInfo ADD COLUMN IF NOT EXISTS DataUID VARCHAR(100);
ALTER TABLE ServerInfo ADD COLUMN IF NOT EXISTS DataPASS VARCHAR(100);
ALTER TABLE ServerInfo ADD COLUMN IF NOT EXISTS CompanyName VARCHAR(100);
ALTER TABLE ServerInfo ADD COLUMN IF NOT EXISTS clientLogo VARCHAR(200);
ALTER TABLE ServerInfo ADD COLUMN IF NOT EXISTS ProviderName VARCHAR(500);
-- checkUpgradeNo: the upgrade numbers a client database has reached.
CREATE TABLE IF NOT EXISTS User_Info (dar_upgradeno INT);
ALTER TABLE User_Info ADD COLUMN IF NOT EXISTS dar_upgradeno INT;
ALTER TABLE User_Info ADD COLUMN IF NOT EXISTS da_upgradeno INT;
-- 004: the sources of punches (the attendance API or a client table).
CREATE TABLE IF NOT EXISTS ApiConfig (
  UserTransNo INT NOT NULL,
  UserDbName VARCHAR(100),
  UserDbType TINYINT,
  UserTabName VARCHAR(100),
  UserConnStr VARCHAR(500),
  SelQueryStr VARCHAR(2000),
  UpQueryStr VARCHAR(2000),
  UserKeyField VARCHAR(100),
  LastAccessDt DATETIME,
  AttenMode TINYINT,
  ConnActive TINYINT,
  UserErrField VARCHAR(100)
);
-- 004 getEmpDetails: employees by code or ticket number.
CREATE TABLE IF NOT EXISTS EmpInfo (Emp_Code INT NOT NULL PRIMARY KEY);
ALTER TABLE EmpInfo ADD COLUMN IF NOT EXISTS emp_t_code VARCHAR(50);
ALTER TABLE EmpInfo ADD COLUMN IF NOT EXISTS emp_name VARCHAR(200);
ALTER TABLE EmpInfo ADD COLUMN IF NOT EXISTS ticket_no INT;
ALTER TABLE EmpInfo ADD COLUMN IF NOT EXISTS do_join DATETIME;
ALTER TABLE EmpInfo ADD COLUMN IF NOT EXISTS do_resign DATETIME;
-- 004 push (001 DailyAttendance.SaveAttendence): the swipes.
CREATE TABLE IF NOT EXISTS Attendence (SrNo INT NOT NULL);
ALTER TABLE Attendence ADD COLUMN IF NOT EXISTS emp_code INT;
ALTER TABLE Attendence ADD COLUMN IF NOT EXISTS dt DATETIME;
ALTER TABLE Attendence ADD COLUMN IF NOT EXISTS in_out VARCHAR(5);
ALTER TABLE Attendence ADD COLUMN IF NOT EXISTS entry_time DATETIME;
ALTER TABLE Attendence ADD COLUMN IF NOT EXISTS OfficeWork VARCHAR(5);
ALTER TABLE Attendence ADD COLUMN IF NOT EXISTS UserIPAdd VARCHAR(100);
ALTER TABLE Attendence ADD COLUMN IF NOT EXISTS UserMacName VARCHAR(100);
ALTER TABLE Attendence ADD COLUMN IF NOT EXISTS LoginSysUser VARCHAR(100);
