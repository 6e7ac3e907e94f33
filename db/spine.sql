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

-- part 006
-- 006 BridaFen (employee self service). The employee master columns the portal reads.
ALTER TABLE EmpInfo ADD COLUMN IF NOT EXISTS DesigId INT;
ALTER TABLE EmpInfo ADD COLUMN IF NOT EXISTS do_resignoffer DATETIME;
ALTER TABLE EmpInfo ADD COLUMN IF NOT EXISTS do_resign DATETIME;
ALTER TABLE EmpInfo ADD COLUMN IF NOT EXISTS do_left DATETIME;
ALTER TABLE EmpInfo ADD COLUMN IF NOT EXISTS checker CHAR(1);
ALTER TABLE EmpInfo ADD COLUMN IF NOT EXISTS ticket_no VARCHAR(20);
ALTER TABLE EmpInfo ADD COLUMN IF NOT EXISTS br_code VARCHAR(20);
ALTER TABLE EmpInfo ADD COLUMN IF NOT EXISTS dept VARCHAR(50);
ALTER TABLE EmpInfo ADD COLUMN IF NOT EXISTS gr_code VARCHAR(20);
ALTER TABLE EmpInfo ADD COLUMN IF NOT EXISTS do_join DATETIME;
ALTER TABLE EmpInfo ADD COLUMN IF NOT EXISTS DivisionId INT;
ALTER TABLE EmpInfo ADD COLUMN IF NOT EXISTS BankId INT;
ALTER TABLE EmpInfo ADD COLUMN IF NOT EXISTS GroupId INT;
ALTER TABLE EmpInfo ADD COLUMN IF NOT EXISTS CategoryId INT;
ALTER TABLE EmpInfo ADD COLUMN IF NOT EXISTS UnitId INT;
ALTER TABLE EmpInfo ADD COLUMN IF NOT EXISTS GradeId INT;
ALTER TABLE EmpInfo ADD COLUMN IF NOT EXISTS BranchId INT;
ALTER TABLE EmpInfo ADD COLUMN IF NOT EXISTS DeptId INT;
ALTER TABLE EmpInfo ADD COLUMN IF NOT EXISTS Email VARCHAR(100);
ALTER TABLE EmpInfo ADD COLUMN IF NOT EXISTS photo VARCHAR(200);
ALTER TABLE EmpInfo ADD COLUMN IF NOT EXISTS do_birth DATETIME;
ALTER TABLE EmpInfo ADD COLUMN IF NOT EXISTS groupjoindt DATETIME;
ALTER TABLE EmpInfo ADD COLUMN IF NOT EXISTS mob_tel VARCHAR(20);
ALTER TABLE EmpInfo ADD COLUMN IF NOT EXISTS WebFlag TINYINT;
CREATE TABLE IF NOT EXISTS DesigMaster (
  DesigId INT NOT NULL PRIMARY KEY,
  DesigName VARCHAR(100)
);

-- 006 ThoughtDef: meals of the day.
CREATE TABLE IF NOT EXISTS MealMast (
  SrNo INT NOT NULL PRIMARY KEY,
  MealType VARCHAR(20),
  MealDate DATE,
  MealDesc VARCHAR(200)
);

-- 006 LangMast: languages and the labels/messages of each.
CREATE TABLE IF NOT EXISTS Lang_Mast (
  Lang_ID INT NOT NULL PRIMARY KEY,
  Lang_Name VARCHAR(50)
);
CREATE TABLE IF NOT EXISTS LangUserData (
  Lang_Id INT NOT NULL,
  UserKey VARCHAR(100) NOT NULL,
  UserValue VARCHAR(1000),
  PRIMARY KEY (Lang_Id, UserKey)
);

-- 006 OrgChartInfo: who reports to whom, by level.
CREATE TABLE IF NOT EXISTS OrgChart (
  Emp_Code INT NOT NULL PRIMARY KEY,
  HeadEmpCode INT,
  LevelId INT
);

-- 006 EmpLoan: an employee's loans and the ledger of each (G given, S salary deduction,
-- R repaid, C interest charged, P interest provision).
CREATE TABLE IF NOT EXISTS LoanType (
  LoanTypeId INT NOT NULL PRIMARY KEY,
  LoanDesc VARCHAR(100)
);
CREATE TABLE IF NOT EXISTS Col_Mast (
  gr_code VARCHAR(20),
  col_code VARCHAR(20),
  col_name VARCHAR(100)
);
ALTER TABLE Col_Mast ADD COLUMN IF NOT EXISTS gr_code VARCHAR(20);
ALTER TABLE Col_Mast ADD COLUMN IF NOT EXISTS col_name VARCHAR(100);
CREATE TABLE IF NOT EXISTS EmpLoan (
  loan_no INT NOT NULL PRIMARY KEY,
  emp_code INT,
  loan_code VARCHAR(20),
  LoanTypeId INT,
  date_taken DATE,
  loan_amt DOUBLE,
  bal_loan DOUBLE,
  ins_loan DOUBLE,
  int_amount DOUBLE
);
CREATE TABLE IF NOT EXISTS LoanTrans (
  loan_no INT,
  Dt DATE,
  Amt DOUBLE,
  SalInt DOUBLE,
  EntryType CHAR(1),
  Narration VARCHAR(200)
);

-- 006 ESSDataFilter: the months from which the portal shows each kind of data, and the
-- portal's page visit statistics.
CREATE TABLE IF NOT EXISTS UserRights (
  role_function VARCHAR(100),
  functionVal INT
);
ALTER TABLE UserRights ADD COLUMN IF NOT EXISTS role_function VARCHAR(100);
ALTER TABLE UserRights ADD COLUMN IF NOT EXISTS functionVal INT;
CREATE TABLE IF NOT EXISTS WebStats (
  emp_Code INT,
  dt DATE,
  UrlName VARCHAR(500),
  VisitTime DATETIME,
  PageDesc VARCHAR(200),
  HODEmpCode INT,
  UserIP VARCHAR(50)
);
CREATE OR REPLACE VIEW WebStatsEmpList AS SELECT Emp_Code, Emp_T_Code, Emp_Name FROM EmpInfo;

-- 006 GradeSetUp: a grade's pay settings (which column is HRA, DA, PF...), one row a setting.
CREATE TABLE IF NOT EXISTS Setup (
  gr_code VARCHAR(20),
  name VARCHAR(50),
  code VARCHAR(50)
);

-- 006 EmployeeReportWriter: the masters an employee report joins, and a pay table to report on.
CREATE TABLE IF NOT EXISTS DivisionMaster (DivisionId INT NOT NULL PRIMARY KEY, DivisionName VARCHAR(100));
CREATE TABLE IF NOT EXISTS BankMaster (BankId INT NOT NULL PRIMARY KEY, BankName VARCHAR(100));
CREATE TABLE IF NOT EXISTS EmpGroup (GroupId INT NOT NULL PRIMARY KEY, GroupName VARCHAR(100));
CREATE TABLE IF NOT EXISTS EmpCategory (CategoryId INT NOT NULL PRIMARY KEY, CategoryName VARCHAR(100));
CREATE TABLE IF NOT EXISTS EmpUnit (UnitId INT NOT NULL PRIMARY KEY, UnitName VARCHAR(100));
CREATE TABLE IF NOT EXISTS StateMast (State_ID INT NOT NULL PRIMARY KEY, StateName VARCHAR(100));
CREATE TABLE IF NOT EXISTS EmpBranch (Branch VARCHAR(20) NOT NULL PRIMARY KEY, State_ID INT, Checker CHAR(1));
CREATE TABLE IF NOT EXISTS EmpPay (emp_code INT NOT NULL PRIMARY KEY, BASIC DOUBLE);

-- 006 EmpInfoEdit: an employee's family members and his requests to change them
-- (TempUpdateReq: AppStatus P pending / A approved; RecordStatus NW new, SV saved).
CREATE TABLE IF NOT EXISTS FamilyMem (
  mem_id INT NOT NULL PRIMARY KEY,
  emp_code INT,
  SrNo INT,
  MemName VARCHAR(100),
  DOB DATETIME,
  Relation VARCHAR(50),
  Business VARCHAR(100),
  age INT,
  UploadId INT,
  ContactNo VARCHAR(50),
  IsEmergency VARCHAR(1),
  f_Gender VARCHAR(1),
  ServiceFlag TINYINT,
  Aadarno VARCHAR(20)
);
CREATE TABLE IF NOT EXISTS FamilyMemReq (
  SrNo INT NOT NULL PRIMARY KEY,
  RequestId INT,
  emp_code INT,
  mem_id INT,
  MemName VARCHAR(100),
  DOB DATETIME,
  Relation VARCHAR(50),
  Business VARCHAR(100),
  age INT,
  UploadId INT,
  ContactNo VARCHAR(50),
  IsEmergency VARCHAR(1),
  f_Gender VARCHAR(1),
  RecordStatus VARCHAR(2),
  Aadarno VARCHAR(20)
);
CREATE TABLE IF NOT EXISTS TempUpdateReq (
  RequestId INT NOT NULL PRIMARY KEY,
  menuId INT,
  ReqDate DATETIME,
  emp_code INT,
  Remark VARCHAR(500),
  AppStatus VARCHAR(1),
  ApproveDt DATETIME,
  Apr_Emp_code INT,
  ApproverRemark VARCHAR(500),
  RecordStatus VARCHAR(2)
);

-- 006 Payslip: the months processed for an employee (webflag 1: published to the portal) and
-- the payslip's allowance lines, a1..aN being the pay columns (BraneBex.GSpinePayColNo).
CREATE TABLE IF NOT EXISTS Atten (
  emp_code INT NOT NULL,
  mnth_year INT NOT NULL,
  webflag INT
);
ALTER TABLE Atten ADD COLUMN IF NOT EXISTS webflag INT;
CREATE TABLE IF NOT EXISTS PayslipAllow (
  emp_code INT,
  salYear INT,
  col_code VARCHAR(20),
  col_name VARCHAR(100),
  suptype VARCHAR(1),
  supsubtype VARCHAR(1),
  intype VARCHAR(1),
  ColOrder INT,
  slip INT,
  new_basic DOUBLE,
  a1 DOUBLE,
  a2 DOUBLE,
  a3 DOUBLE
);

-- 006 TaxProjection: income tax slabs of a financial year (f_year-t_year), old and new regime.
CREATE TABLE IF NOT EXISTS TaxSlab (
  f_year INT,
  t_year INT,
  IncomeFrom DOUBLE,
  IncomeTo DOUBLE,
  Rate DOUBLE,
  Surcharge DOUBLE,
  Cess DOUBLE,
  HCess DOUBLE
);
CREATE TABLE IF NOT EXISTS TaxSlabNew LIKE TaxSlab;

-- 006 ThoughtDef / HomePageComp: polls (for everyone, or for the listed grades, branches, ...)
-- and who has voted.
CREATE TABLE IF NOT EXISTS PollMast (
  PollId INT NOT NULL PRIMARY KEY,
  FromDate DATETIME,
  ToDate DATETIME,
  PollType INT,
  PollText VARCHAR(500),
  OptType1 VARCHAR(200),
  OptType2 VARCHAR(200),
  OptType3 VARCHAR(200),
  OptType4 VARCHAR(200),
  OptVal1 INT DEFAULT 0,
  OptVal2 INT DEFAULT 0,
  OptVal3 INT DEFAULT 0,
  OptVal4 INT DEFAULT 0,
  DateEntered DATETIME,
  GradeIds VARCHAR(500),
  BranchIds VARCHAR(500),
  DeptIds VARCHAR(500),
  DesigIds VARCHAR(500),
  DivisionIds VARCHAR(500),
  GroupIds VARCHAR(500),
  CategoryIDs VARCHAR(500),
  UnitIds VARCHAR(500)
);
CREATE TABLE IF NOT EXISTS PollTrans (
  PollId INT,
  emp_code INT
);

-- 006 ReimMast: an employee's reimbursement heads of a year (yearly amount, used, balance,
-- exempted by bills (SupportingAmt) or as declared (TaxDecAmt)).
CREATE TABLE IF NOT EXISTS Reim_Mas (
  emp_code INT,
  gr_code VARCHAR(20),
  col_code VARCHAR(20),
  Year1 INT,
  Year2 INT,
  OpBal DOUBLE,
  YearAmt DOUBLE,
  Used_amount DOUBLE,
  Bal_amount DOUBLE,
  AvailableBal DOUBLE,
  AvailableAmt DOUBLE,
  SupportingAmt DOUBLE,
  TaxDecAmt DOUBLE
);

-- 006 AccessUD: who uses a licensed module (reimbursement: WebReimMast) and the module's user
-- list (Reim_UD: User_Val 1 = user, Key_Val = the encoded pair that guards it).
CREATE TABLE IF NOT EXISTS WebReimMast (
  emp_code INT
);
CREATE TABLE IF NOT EXISTS Reim_UD (
  emp_code INT NOT NULL PRIMARY KEY,
  User_Val INT,
  Key_Val VARCHAR(100)
);

-- 006 EmpUserLogin: an employee's request for a portal login and its approval.
CREATE TABLE IF NOT EXISTS EmpUserLogin (
  emp_code INT NOT NULL PRIMARY KEY,
  userkey VARCHAR(100),
  CheckAgree TINYINT,
  AgreeDate DATETIME,
  SubmitDetails TINYINT,
  SubmitDate DATETIME,
  emp_code_Apr INT,
  ApproveDate DATETIME,
  ApproveStatus VARCHAR(1),
  Appr_Remark VARCHAR(500)
);

-- 006 ThoughtDef: the thought of the day, one a calendar day.
CREATE TABLE IF NOT EXISTS ThoughtMast (
  SrNo INT NOT NULL PRIMARY KEY,
  tipDate DATETIME,
  TipText VARCHAR(1000),
  ImgFile VARCHAR(200)
);
