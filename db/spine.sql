-- The tables the jobs use, for MariaDB (database type 4). Columns come from the code's own
-- queries, in their plainest form.

-- 005 DBCommon.GetMaxID: the last number handed out for each table's key.
CREATE TABLE IF NOT EXISTS DataNo_WebNew (
  TransNo INT NOT NULL,
  TabName VARCHAR(100) NOT NULL,
  FieldName VARCHAR(100) NOT NULL
);

-- The employee master: the columns the parts read.
-- 006 BridaFen (employee self service). The employee master columns the portal reads.
-- 001 ValsaRel (attendance). The employee columns the attendance reads: holiday calendar,
-- weekly offs, punches a day, grade, and whether recalculation takes the employee.
-- 001 what the recalculation reads of an employee (BridaFen.EmpInfo.CallFill_EmpInfo): the
-- employee master, the portal login row and the organisation masters it joins.
-- 009 the employee columns the workflow reads (approver names, mails, status).
-- 009 ChatAppQA reads the employee's grade through part 006's EmpInfo.CallFill_EmpInfo, whose
-- query joins these tables and reads these columns.
-- 004 getEmpDetails: employees by code or ticket number.
-- 006 SpineCharts' age and service-year bands (age, no_years) and EmployeeReportWriter's field
-- list (the columns from age on).
CREATE TABLE IF NOT EXISTS EmpInfo (
  Emp_Code INT NOT NULL,
  Emp_T_Code VARCHAR(20),
  Emp_Name VARCHAR(100),
  DesigId INT,
  do_resignoffer DATETIME,
  do_resign DATETIME,
  do_left DATETIME,
  checker CHAR(1),
  ticket_no VARCHAR(20),
  br_code VARCHAR(20),
  dept VARCHAR(50),
  gr_code VARCHAR(20),
  do_join DATETIME,
  DivisionId INT,
  BankId INT,
  GroupId INT,
  CategoryId INT,
  UnitId INT,
  GradeId INT,
  BranchId INT,
  DeptId INT,
  Email VARCHAR(100),
  photo VARCHAR(200),
  do_birth DATETIME,
  groupjoindt DATETIME,
  mob_tel VARCHAR(20),
  WebFlag TINYINT,
  EmpStatus VARCHAR(2),
  EmpCalendar VARCHAR(50),
  wklyoff VARCHAR(20),
  CardPunch INT,
  add80d VARCHAR(100),
  add80d1 VARCHAR(100),
  add80dd VARCHAR(100),
  AltEmailID VARCHAR(100),
  Child VARCHAR(100),
  CompId INT,
  date_cm DATETIME,
  Emp_Type VARCHAR(100),
  EsicRemarks VARCHAR(100),
  esic_empcode_t VARCHAR(100),
  esic_flag VARCHAR(100),
  esic_no VARCHAR(100),
  ext_no VARCHAR(100),
  father_name VARCHAR(100),
  fpf_no VARCHAR(100),
  isprofessional VARCHAR(100),
  lab_flag VARCHAR(100),
  loc_add1 VARCHAR(100),
  loc_add2 VARCHAR(100),
  loc_add3 VARCHAR(100),
  loc_add4 VARCHAR(100),
  LstPassDt DATETIME,
  marital_status VARCHAR(100),
  NameTitle VARCHAR(100),
  NRIFlag VARCHAR(100),
  off_tel VARCHAR(100),
  password VARCHAR(100),
  per_tel VARCHAR(100),
  PfRemarks VARCHAR(100),
  PfSettledate DATETIME,
  pf_empcode VARCHAR(100),
  pf_flag VARCHAR(100),
  pf_no VARCHAR(100),
  pf_noncont VARCHAR(100),
  ProbDate DATETIME,
  pt_no VARCHAR(100),
  sex VARCHAR(100),
  stayingin VARCHAR(100),
  SysUserName VARCHAR(100),
  tel_no VARCHAR(100),
  WebUserGroupIds VARCHAR(100),
  age INT,
  no_years INT,
  dt_promot DATETIME,
  bank_acno VARCHAR(100),
  mode VARCHAR(100),
  accountcode VARCHAR(100),
  Remarks VARCHAR(100),
  esicimpno VARCHAR(100),
  esicimpname VARCHAR(100),
  freeze VARCHAR(100),
  freezedate DATETIME,
  freezereason VARCHAR(100),
  i_n VARCHAR(100),
  comp_adn VARCHAR(100),
  tdsrate DOUBLE,
  ReasonOfLeave VARCHAR(100),
  AltBankAccNo VARCHAR(100),
  AltBankAccNo1 VARCHAR(100),
  AltBankAccNo2 VARCHAR(100),
  surchargeapp VARCHAR(100),
  PMSCategoryId INT,
  AadharNoNew VARCHAR(100),
  pan_no VARCHAR(100),
  desig VARCHAR(100),
  emp_fname VARCHAR(100),
  Emp_lname VARCHAR(100),
  empgreet VARCHAR(100),
  nickname VARCHAR(100),
  webpass VARCHAR(100),
  markwebatten VARCHAR(10),
  gender VARCHAR(20),
  Husband_name VARCHAR(100),
  p_Pin VARCHAR(100),
  p_City VARCHAR(100),
  p_dist VARCHAR(100),
  p_state VARCHAR(100),
  IsDirector VARCHAR(10),
  IsLwfManager VARCHAR(10),
  IsSupervisor VARCHAR(10),
  Group1 INT,
  Group2 INT,
  Group3 INT,
  Group4 INT,
  PRIMARY KEY (Emp_Code)
);

-- 010 WebConnection.SpineOLEDB: the client databases known to the admin database.
CREATE TABLE IF NOT EXISTS ServerInfo (
  CompanyCode VARCHAR(20) NOT NULL,
  CompanyName VARCHAR(100),
  ProviderName VARCHAR(500),
  DataBaseId INT,
  clientLogo VARCHAR(200),
  ServerId INT,
  DataNAME VARCHAR(100),
  DataSERVER VARCHAR(100),
  DataUID VARCHAR(100),
  DataPASS VARCHAR(100)
);

-- 010 UserWebLog: the pages a user visited, and the records a visit touched.
CREATE TABLE IF NOT EXISTS UserWebLog (
  SrId INT NOT NULL,
  Emp_code INT,
  UserType TINYINT,
  TopMenuName VARCHAR(100),
  ModuleName VARCHAR(100),
  LogDesc VARCHAR(1000),
  LogDate DATETIME,
  ActionId INT,
  UserIP VARCHAR(50),
  PRIMARY KEY (SrId)
);

CREATE TABLE IF NOT EXISTS UserRecWebLog (
  SrId INT NOT NULL,
  LogDesc VARCHAR(1000),
  LogDate DATETIME
);
-- The payroll (desktop) users who use the portal: their visits are stored under the user's code
-- negated, and UserWebLogEmpList lists them so, beside the employees.
-- 006 SearchData / HomePageComp: which payroll users use the portal (IswebUser), and a user's session key.
CREATE TABLE IF NOT EXISTS Users (
  User_Code INT NOT NULL,
  User_Name VARCHAR(100),
  IswebUser INT,
  userkey VARCHAR(100),
  PRIMARY KEY (User_Code)
);
CREATE OR REPLACE VIEW UserWebLogEmpList AS SELECT Emp_Code, Emp_T_Code FROM EmpInfo
  UNION ALL SELECT User_Code * -1, User_Name FROM Users;

-- 010 DbCommon.AddWebAlert: the alerts shown to an approver on the portal.
CREATE TABLE IF NOT EXISTS NotificationMast (
  NoteId INT NOT NULL,
  Apr_Emp_code INT,
  OnAction VARCHAR(100),
  AlertNote VARCHAR(255),
  IsViewed TINYINT,
  AddedDate DATETIME,
  ViewedDate DATETIME,
  smsflag TINYINT,
  EntryFrom VARCHAR(5),
  Ipadd VARCHAR(50),
  UserId INT,
  emp_code INT,
  emailflag TINYINT,
  PRIMARY KEY (NoteId)
);

-- 008 PayslipUserSetUp / TaxSetUp: the portal's settings, one row a setting, grouped by
-- DisplayValue (PaySlip, OTSettings, AttenWebSetUp, WebPassSetting, Form16, ...); tax limits
-- and loan rates are kept under SetupTypes that start with the financial year ("2526" + "80C").
CREATE TABLE IF NOT EXISTS UserSetup (
  SetupType VARCHAR(100),
  SetupValue VARCHAR(2000),
  DisplayValue VARCHAR(100)
);

-- 008 PayslipUserSetUp.SavePMSSetup: the appraisal (PMS) settings, one row of SetUpType 'PMS'.
CREATE TABLE IF NOT EXISTS PMSWebSetUp (
  SetUpType VARCHAR(10),
  HederNote VARCHAR(2500),
  HideGraceCol TINYINT,
  HideSelfWtg TINYINT,
  ScoreWithoutDesi TINYINT,
  EmailToHOD VARCHAR(1),
  EmailToNextHOD VARCHAR(1),
  EmailToHR VARCHAR(1),
  SMSToHOD VARCHAR(1),
  SMSToNextHOD VARCHAR(1),
  SMSToHR VARCHAR(1),
  DefaultWtgValue DOUBLE,
  IsEmpGoal100 TINYINT,
  ShowHodComment TINYINT,
  HideGraceScoreApr TINYINT,
  HODCommToEmpRpt TINYINT,
  HRCommToEmpRpt TINYINT,
  AllowEmpAgreePMS TINYINT,
  MaxEmpGoalDef INT,
  HideEmpInfoForHOD TINYINT,
  HideEmpInfoForHOD_Options VARCHAR(100),
  NormForm VARCHAR(2500),
  AllowEmpSelGoalFrmLib TINYINT,
  DoNotAllowToActCal_GoalsInProc TINYINT,
  GoalBasedTask TINYINT,
  AllowAprSelGoalFrmLib TINYINT,
  AllowHRSelGoalFrmLib TINYINT,
  ShowHOD1 TINYINT,
  ShowHOD2 TINYINT,
  ShowHOD3 TINYINT,
  ShowHOD4 TINYINT,
  ShowHOD5 TINYINT,
  ShowHRValue TINYINT,
  ShowCorrectionFactor TINYINT,
  AllowPastDaysEntry DATE,
  ShowHODHRValueforHR TINYINT,
  ShowHODKSAKRAGoals VARCHAR(100),
  EmpDescMandotary VARCHAR(100),
  CalcHRRating VARCHAR(100),
  DecimalValue INT,
  RestrictGoalWithTotWeightage INT,
  ShowCorrFactorforKRA TINYINT,
  ShowCorrFactorforGoal TINYINT,
  CalCorrFactorforKRA VARCHAR(100),
  CalCorrFactorforGoal VARCHAR(100),
  AppraisalCommentIsMandatory TINYINT,
  DocSelfAppr VARCHAR(100),
  CalCorrFactorforKRAHOD1 VARCHAR(100),
  CalCorrFactorforKRAHOD2 VARCHAR(100),
  CalCorrFactorforKRAHOD3 VARCHAR(100),
  CalCorrFactorforKRAHOD4 VARCHAR(100),
  CalCorrFactorforKRAHOD5 VARCHAR(100),
  CalCorrFactorforGoalHOD1 VARCHAR(100),
  CalCorrFactorforGoalHOD2 VARCHAR(100),
  CalCorrFactorforGoalHOD3 VARCHAR(100),
  CalCorrFactorforGoalHOD4 VARCHAR(100),
  CalCorrFactorforGoalHOD5 VARCHAR(100),
  ShowProgressBar TINYINT,
  ShowGoalHeadCategoryWtg TINYINT,
  ShowSlabInfoWithRating TINYINT,
  ShowKPISectionalScoreCal TINYINT,
  ShowTrainingAndKnowledge TINYINT,
  ShowPotentialAssessments TINYINT,
  ShowPastAppraisalData TINYINT,
  Show9boxData TINYINT,
  ShowmanagerRemarks TINYINT,
  ShowFinalassessmentRR TINYINT,
  ShowApprWtgRating TINYINT,
  ShowFeedback TINYINT,
  ShowKPIHODLevel1Rating TINYINT,
  ShowKPIHODLevel2Rating TINYINT,
  ShowKPIHODLevel3Rating TINYINT,
  ShowKPIHODLevel4Rating TINYINT,
  ShowKPIHODLevel5Rating TINYINT,
  ShowKPIAverageScore TINYINT
);

-- 008 PayslipUserSetUp.SaveLeaveUserSetup: the leave notes shown on the portal.
CREATE TABLE IF NOT EXISTS WebNotes (
  SetupType VARCHAR(100),
  SetupValue VARCHAR(2000),
  DisplayValue VARCHAR(100)
);

-- 008 TaxSetUp.GetTaxLimit / ReturnTaxRebateNX: the income-tax sections, with a limit and an
-- active flag for each year (ExeptionLimit_<year>, IsActive_<year>).
CREATE TABLE IF NOT EXISTS TaxSectionMaster (
  SectionHead VARCHAR(50),
  SectionDetails VARCHAR(200),
  SectionDesc VARCHAR(500),
  ExeptionLimit_2025 DECIMAL(18,2) DEFAULT 0.00,
  IsActive_2025 TINYINT DEFAULT 0,
  ExeptionLimit_2026 DECIMAL(18,2) DEFAULT 0.00,
  IsActive_2026 TINYINT DEFAULT 0
);

CREATE TABLE IF NOT EXISTS DesigMaster (
  DesigId INT NOT NULL,
  DesigName VARCHAR(100),
  Checker CHAR(1),
  PRIMARY KEY (DesigId)
);

-- 006 ThoughtDef: meals of the day.
CREATE TABLE IF NOT EXISTS MealMast (
  SrNo INT NOT NULL,
  MealType VARCHAR(20),
  MealDate DATE,
  MealDesc VARCHAR(200),
  PRIMARY KEY (SrNo)
);

-- 006 LangMast: languages and the labels/messages of each.
CREATE TABLE IF NOT EXISTS Lang_Mast (
  Lang_ID INT NOT NULL,
  Lang_Name VARCHAR(50),
  PRIMARY KEY (Lang_ID)
);

CREATE TABLE IF NOT EXISTS LangUserData (
  Lang_Id INT NOT NULL,
  UserKey VARCHAR(100) NOT NULL,
  UserValue VARCHAR(1000),
  PRIMARY KEY (Lang_Id,UserKey)
);

-- 006 LangMast: the portal's page labels and messages in each locale.
CREATE TABLE IF NOT EXISTS LocalizationMast (
  LocId INT NOT NULL,
  LocalName VARCHAR(100),
  PRIMARY KEY (LocId)
);

CREATE TABLE IF NOT EXISTS LabelInfo (
  LabelInfoId INT NOT NULL,
  LabelName VARCHAR(100),
  LabelValue VARCHAR(500),
  UserLabelName VARCHAR(500),
  LocId INT,
  MenuSrNo INT,
  PRIMARY KEY (LabelInfoId)
);

CREATE TABLE IF NOT EXISTS MessageInfo (
  MsgId INT NOT NULL,
  MsgName VARCHAR(100),
  MsgCode VARCHAR(50),
  LocId INT,
  MsgValue VARCHAR(1000),
  PRIMARY KEY (MsgId)
);

-- 006 LangMast: the names of the employees and the masters in each language.
CREATE TABLE IF NOT EXISTS empinfo_Lang (
  emp_code INT,
  Lang_id INT,
  lemp_name VARCHAR(100)
);

CREATE TABLE IF NOT EXISTS empgrade_Lang (
  grade VARCHAR(20),
  Lang_id INT,
  lgrade VARCHAR(100)
);

CREATE TABLE IF NOT EXISTS empbranch_Lang (
  branch VARCHAR(20),
  Lang_id INT,
  lbranch VARCHAR(100)
);

CREATE TABLE IF NOT EXISTS empdept_Lang (
  dept VARCHAR(50),
  Lang_id INT,
  ldept VARCHAR(100)
);

CREATE TABLE IF NOT EXISTS DesigMaster_Lang (
  DesigId INT,
  Lang_id INT,
  lDesigName VARCHAR(100)
);

CREATE TABLE IF NOT EXISTS DivisionMaster_Lang (
  DivisionId INT,
  Lang_id INT,
  lDivisionName VARCHAR(100)
);

CREATE TABLE IF NOT EXISTS EmpCategory_Lang (
  CategoryID INT,
  Lang_id INT,
  lCategoryName VARCHAR(100)
);

CREATE TABLE IF NOT EXISTS EmpGroup_Lang (
  GroupId INT,
  Lang_id INT,
  lGroupName VARCHAR(100)
);

CREATE TABLE IF NOT EXISTS EmpUnit_Lang (
  UnitId INT,
  Lang_id INT,
  lUnitName VARCHAR(100)
);

CREATE TABLE IF NOT EXISTS Userinfo_Lang (
  com_name VARCHAR(100),
  Lang_id INT
);

CREATE TABLE IF NOT EXISTS col_mast_lang (
  gr_code VARCHAR(20),
  col_code VARCHAR(20),
  Lang_id INT,
  lcol_name VARCHAR(100)
);

-- 006 OrgChartInfo: who reports to whom, by level.
CREATE TABLE IF NOT EXISTS OrgChart (
  Emp_Code INT NOT NULL,
  HeadEmpCode INT,
  LevelId INT,
  PRIMARY KEY (Emp_Code)
);

-- 006 OrgChartInfo.GetOrganizationChartWithView: the chart with each employee's and head's name
-- and designation (as GetOrganizationChart joins them).
CREATE OR REPLACE VIEW OrgChartView AS
  SELECT empinfo.emp_name, DesigMaster.DesigName, EmpinfoApprover.emp_name AS ApproverEmpName,
    DesigMasterApprover.DesigName AS ApproverDesigName, OrgChart.Emp_Code, OrgChart.HeadEmpCode,
    OrgChart.LevelId, empinfo.do_resignoffer, empinfo.do_resign, empinfo.do_left
  FROM OrgChart INNER JOIN EmpInfo empinfo ON OrgChart.Emp_Code = empinfo.Emp_Code
  LEFT JOIN DesigMaster ON empinfo.DesigId = DesigMaster.DesigId
  INNER JOIN EmpInfo EmpinfoApprover ON OrgChart.HeadEmpCode = EmpinfoApprover.Emp_Code
  LEFT JOIN DesigMaster DesigMasterApprover ON EmpinfoApprover.DesigId = DesigMasterApprover.DesigId;

-- 006 EmpLoan: an employee's loans and the ledger of each (G given, S salary deduction,
-- R repaid, C interest charged, P interest provision).
CREATE TABLE IF NOT EXISTS LoanType (
  LoanTypeId INT NOT NULL,
  LoanDesc VARCHAR(100),
  PRIMARY KEY (LoanTypeId)
);

-- Col_Mast: a grade's pay columns, with the tax settings the tax projection reads (f_slab to month_daily).
CREATE TABLE IF NOT EXISTS Col_Mast (
  gr_code VARCHAR(20),
  col_code VARCHAR(20),
  col_name VARCHAR(100),
  f_slab VARCHAR(5),
  slip INT,
  loan_part INT,
  taxable INT,
  tax_percent DOUBLE,
  round_to INT,
  ex_limit DOUBLE,
  LoanInt DOUBLE,
  ActualBasis VARCHAR(1),
  AccountCode VARCHAR(20),
  OppAccountCode VARCHAR(20),
  P_day INT,
  month_daily VARCHAR(1),
  GradeId INT,
  ColNarr VARCHAR(100),
  PrintOrder INT,
  IsExclCTC INT,
  frmla VARCHAR(500),
  w_day INT,
  hugloan INT
);

CREATE TABLE IF NOT EXISTS EmpLoan (
  loan_no INT NOT NULL,
  emp_code INT,
  loan_code VARCHAR(20),
  LoanTypeId INT,
  date_taken DATE,
  loan_amt DOUBLE,
  bal_loan DOUBLE,
  ins_loan DOUBLE,
  int_amount DOUBLE,
  LoanTaxCategory INT DEFAULT 0,
  gr_code VARCHAR(20),
  CommIntDate DATETIME,
  CommIntRate DECIMAL(18,2),
  Emi_Loan VARCHAR(1),
  int_amt DECIMAL(18,2),
  PRIMARY KEY (loan_no)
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

-- 006 ESSDataFilter.SaveFill_Headlines: the portal's headlines (in the admin database).
CREATE TABLE IF NOT EXISTS HeadlineMsg (
  msg1 VARCHAR(500),
  msg2 VARCHAR(500),
  msg3 VARCHAR(500),
  msg4 VARCHAR(500),
  msg5 VARCHAR(500),
  msg6 VARCHAR(500),
  msg7 VARCHAR(500),
  msg8 VARCHAR(500),
  msg9 VARCHAR(500),
  msg10 VARCHAR(500),
  UserMsg VARCHAR(1000)
);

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

-- 001 attendance months (the attendance month may start on another day than the 1st).
CREATE TABLE IF NOT EXISTS Month (
  mnth_year INT,
  year INT,
  mnth INT,
  tot_day INT,
  DTFrom DATETIME,
  DTto DATETIME,
  ProcessDT DATETIME,
  DTFrom1 DATETIME,
  DTTO1 DATETIME,
  lock_st VARCHAR(1)
);

-- 001 Shifts: a shift's times and rules (Shifts.CallFillShifts reads every column).
CREATE TABLE IF NOT EXISTS Shifts (
  ShiftId INT NOT NULL,
  ShiftCode VARCHAR(200) DEFAULT '',
  InTime DATETIME,
  OutTime DATETIME,
  nightshift VARCHAR(200) DEFAULT '',
  MinOTHrs DECIMAL(18,2) NOT NULL DEFAULT 0.00,
  OTType VARCHAR(200) DEFAULT '',
  IncludeinOT VARCHAR(200) DEFAULT '',
  TotalHrs DECIMAL(18,2) NOT NULL DEFAULT 0.00,
  HalfHrs DECIMAL(18,2) NOT NULL DEFAULT 0.00,
  MinInOTHrs DECIMAL(18,2) NOT NULL DEFAULT 0.00,
  MinOutOTHrs DECIMAL(18,2) NOT NULL DEFAULT 0.00,
  PassWord TINYINT NOT NULL DEFAULT 0,
  Swapping TINYINT NOT NULL DEFAULT 0,
  LateMark TINYINT NOT NULL DEFAULT 0,
  LateMarkNo DECIMAL(18,2) NOT NULL DEFAULT 0.00,
  DayAbsentNo DECIMAL(18,2) NOT NULL DEFAULT 0.00,
  LateMarkCal TINYINT NOT NULL DEFAULT 0,
  MinAsLatemark TINYINT NOT NULL DEFAULT 0,
  GraceLateMarkNo DECIMAL(18,2) NOT NULL DEFAULT 0.00,
  DayWork TINYINT NOT NULL DEFAULT 0,
  BetweenWOPH TINYINT NOT NULL DEFAULT 0,
  DayWorkCal TINYINT NOT NULL DEFAULT 0,
  ShowMemoTimeOnly TINYINT NOT NULL DEFAULT 0,
  OverTime TINYINT NOT NULL DEFAULT 0,
  DayOT TINYINT NOT NULL DEFAULT 0,
  OtApprov TINYINT NOT NULL DEFAULT 0,
  OtRoundOff TINYINT NOT NULL DEFAULT 0,
  InOtApprov TINYINT NOT NULL DEFAULT 0,
  OutOtApprov TINYINT NOT NULL DEFAULT 0,
  WeeklyOffHrsOT TINYINT NOT NULL DEFAULT 0,
  LateOT TINYINT NOT NULL DEFAULT 0,
  LateAllowHrs DECIMAL(18,2) NOT NULL DEFAULT 0.00,
  DayLate TINYINT NOT NULL DEFAULT 0,
  SubSeqLatemark TINYINT NOT NULL DEFAULT 0,
  NShiftCutOff DATETIME,
  WorkHrsAsOT VARCHAR(200) DEFAULT '',
  IsWeeklyOff TINYINT NOT NULL DEFAULT 0,
  MaxOTHrs DECIMAL(18,2) NOT NULL DEFAULT 0.00,
  InCutOffTime DATETIME,
  OutCutOffTime DATETIME,
  InCutOffTime_Out DATETIME,
  OutCutOffTime_In DATETIME,
  IsLateCutOffTime TINYINT NOT NULL DEFAULT 0,
  ShiftEmail VARCHAR(200) DEFAULT '',
  IsLateCutOffOutTime TINYINT NOT NULL DEFAULT 0,
  Remark VARCHAR(200) DEFAULT '',
  ISOtToCO TINYINT,
  OtCoFrom DECIMAL(18,2),
  OtCoTo DECIMAL(18,2),
  TeaBreakTime DECIMAL(18,2) NOT NULL DEFAULT 0.00,
  LunchBreakTime DECIMAL(18,2) NOT NULL DEFAULT 0.00,
  DinnerBreakTime DECIMAL(18,2) NOT NULL DEFAULT 0.00,
  HalfdayLatemark TINYINT NOT NULL DEFAULT 0,
  ReduceLunchHr TINYINT NOT NULL DEFAULT 0,
  ConvertWOPtoCo TINYINT NOT NULL DEFAULT 0,
  ConvertPHPtoCo TINYINT NOT NULL DEFAULT 0,
  RemoveSwipeOndayOfApp TINYINT NOT NULL DEFAULT 0,
  CalcCompensation TINYINT NOT NULL DEFAULT 0,
  CalcLateMarkABS TINYINT NOT NULL DEFAULT 0,
  DailyIntimeGraceForLMark DECIMAL(18,2) NOT NULL DEFAULT 0.00,
  MnthIntimeGraceForLMark DECIMAL(18,2) NOT NULL DEFAULT 0.00,
  MnthIntimeGraceInstForLMark DECIMAL(18,2) NOT NULL DEFAULT 0.00,
  DailyOuttimeGraceForLMark DECIMAL(18,2) NOT NULL DEFAULT 0.00,
  MnthOuttimeGraceForLMark DECIMAL(18,2) NOT NULL DEFAULT 0.00,
  MnthOuttimeGraceInstForLMark DECIMAL(18,2) NOT NULL DEFAULT 0.00,
  MnthlyGraceTimeDayWork DECIMAL(18,2) NOT NULL DEFAULT 0.00,
  MnthGraceInstanceDayWork DECIMAL(18,2) NOT NULL DEFAULT 0.00,
  DailyGraceTimeDayWork DECIMAL(18,2) NOT NULL DEFAULT 0.00,
  RemoveLateHrinTotHrDayWork TINYINT NOT NULL DEFAULT 0,
  RemoveEarlyHrinTotHrDayWork TINYINT NOT NULL DEFAULT 0,
  RoundOffDailyOT TINYINT NOT NULL DEFAULT 0,
  CalcAutoCO_plus TINYINT NOT NULL DEFAULT 0,
  MinDailyOTMinutes DECIMAL(18,2) NOT NULL DEFAULT 0.00,
  DayCoCredit DECIMAL(18,2) NOT NULL DEFAULT 0.00,
  OTminutesForCo DECIMAL(18,2) NOT NULL DEFAULT 0.00,
  co_CfVariable VARCHAR(200) DEFAULT '',
  OTApprovalReq TINYINT NOT NULL DEFAULT 0,
  AllowGrade VARCHAR(200) DEFAULT '',
  AllowBranch VARCHAR(200) DEFAULT '',
  AllowDept VARCHAR(200) DEFAULT '',
  AllowGroup VARCHAR(200) DEFAULT '',
  AllowUnit VARCHAR(200) DEFAULT '',
  AllowCategory VARCHAR(200) DEFAULT '',
  AllowDivision VARCHAR(200) DEFAULT '',
  AllowDesig VARCHAR(200) DEFAULT '',
  CutOffRollOverTime DECIMAL(18,2) NOT NULL DEFAULT 0.00,
  isNotWorkShift TINYINT NOT NULL DEFAULT 0,
  ForAutoShift TINYINT NOT NULL DEFAULT 0,
  FulldayLatemark TINYINT NOT NULL DEFAULT 0,
  CoEnchReduceHrs_CU DECIMAL(18,2) NOT NULL DEFAULT 0.00,
  CoEnchConsiderLateHrs_CU VARCHAR(200) DEFAULT '',
  WaveOffCOHours_CU VARCHAR(200) DEFAULT '',
  RestrictHalfDayLeave TINYINT NOT NULL DEFAULT 0,
  IsAvlShiftChange TINYINT NOT NULL DEFAULT 0,
  DoNotRmvSwipeForLeaveTypes VARCHAR(200) DEFAULT '',
  IsPunchesThoughUtiliy TINYINT NOT NULL DEFAULT 0,
  AutoShift INT,
  PRIMARY KEY (ShiftId)
);

-- 001 ShiftTrans: the shift an employee works from a date on.
CREATE TABLE IF NOT EXISTS ShiftTrans (
  TransId INT NOT NULL,
  ShiftId INT,
  emp_code INT,
  Dt DATETIME,
  SaturdayShiftId INT,
  UploadId INT,
  AltShiftDays VARCHAR(50),
  emp_code_alt INT,
  shift_start_cutoff DATETIME,
  shift_end_cutoff DATETIME,
  PRIMARY KEY (TransId)
);

-- 001 LateMark: the late marks a shift gives for minutes late (TimeType 'T').
CREATE TABLE IF NOT EXISTS LateMark (
  SrNo INT,
  ShiftId INT,
  TimeType VARCHAR(5),
  TimeFrom INT,
  TimeTo INT,
  LateMark DECIMAL(18,2)
);

-- 001 Attendence: the swipes (punches) of employees, In_Out 'I', 'O' or 'Z' (either).
-- 004 push (001 DailyAttendance.SaveAttendence): the swipes.
CREATE TABLE IF NOT EXISTS Attendence (
  SrNo INT NOT NULL,
  emp_code INT,
  Dt DATETIME,
  In_Out VARCHAR(2),
  Entry_Time DATETIME,
  EntryDateTime DATETIME,
  OfficeWork VARCHAR(5),
  OriIn_Out VARCHAR(2),
  UserMacName VARCHAR(100),
  UserIPAdd VARCHAR(50),
  SwipeDt DATETIME,
  AltSwipeDt DATETIME,
  MobEmpRemark VARCHAR(500),
  MobApprRemark VARCHAR(500),
  LoginSysUser VARCHAR(100),
  ReqFrom VARCHAR(20),
  BodyTemp DECIMAL(18,2),
  AprDateTime DATETIME,
  ShiftId INT,
  SwipeUsed INT,
  Timezoneid INT,
  AprCode INT,
  PRIMARY KEY (SrNo)
);

-- 001 DailyAtten: the day's attendance the recalculation writes.
-- 009 WorkFlowRules: an approver's weekly offs and holidays, which may put off a stage's expiry.
-- 002 recalculation (001 DailyAttenInfo.CallFill): the day's vehicle.
CREATE TABLE IF NOT EXISTS DailyAtten (
  ShiftId INT,
  ShiftInTime DATETIME,
  ShiftOutTime DATETIME,
  InTime DATETIME,
  OutTime DATETIME,
  TotHrs DECIMAL(18,2),
  LateHrs DECIMAL(18,2),
  EarlyHrs DECIMAL(18,2),
  ExtraHrs DECIMAL(18,2),
  OtHrs DECIMAL(18,2),
  DAType1 VARCHAR(10),
  `Portion` DECIMAL(18,2),
  DAType2 VARCHAR(10),
  Remarks VARCHAR(500),
  LateMark DECIMAL(18,2),
  gr_code VARCHAR(20),
  br_code VARCHAR(20),
  dept VARCHAR(20),
  CardPunch DECIMAL(18,2),
  InTimeApprov VARCHAR(5),
  OutTimeApprov VARCHAR(5),
  InOTApprov VARCHAR(5),
  OutOTApprov VARCHAR(5),
  nOtHrs DECIMAL(18,2),
  UploadId INT,
  UDAType1 VARCHAR(10),
  UDAType2 VARCHAR(10),
  IsTransferred TINYINT NOT NULL DEFAULT 0,
  Co_plus_credit DECIMAL(18,2),
  LM_ABS DECIMAL(18,2),
  ActOTHrs DECIMAL(18,2),
  EffectiveHrs DECIMAL(18,2),
  mnth_year INT,
  BusRouteId INT,
  EffectiveHrsOT DECIMAL(18,2),
  EffectiveHrsShift DECIMAL(18,2),
  CompMinHrs DECIMAL(18,2),
  LatemarkIn DECIMAL(18,2),
  LatemarkOut DECIMAL(18,2),
  DayLock TINYINT NOT NULL DEFAULT 0,
  InLateMark DECIMAL(18,2),
  OutLateMark DECIMAL(18,2),
  emp_code_HR INT,
  ModDate DATETIME,
  srno INT,
  IsWO TINYINT,
  IsPH TINYINT,
  IsLeave TINYINT,
  ISSwipe TINYINT,
  IsFirstHalfDP TINYINT,
  IsSecondHalfDP TINYINT,
  CutOffRollOverTime DECIMAL(18,2),
  OldDaType1 VARCHAR(10),
  OldDaType2 VARCHAR(10),
  AT1 VARCHAR(100),
  AT2 VARCHAR(100),
  AT3 VARCHAR(100),
  AT4 VARCHAR(100),
  AT5 VARCHAR(100),
  AT6 VARCHAR(100),
  AT7 VARCHAR(100),
  AT8 VARCHAR(100),
  AT9 VARCHAR(100),
  AT10 VARCHAR(100),
  AF1 VARCHAR(100),
  AF2 VARCHAR(100),
  AF3 VARCHAR(100),
  AF4 VARCHAR(100),
  AF5 VARCHAR(100),
  AF6 VARCHAR(100),
  AF7 VARCHAR(100),
  AF8 VARCHAR(100),
  AF9 VARCHAR(100),
  AF10 VARCHAR(100),
  BodyTemp DECIMAL(18,2),
  VehicleID INT NOT NULL DEFAULT 0,
  emp_code INT NOT NULL,
  Dt DATETIME NOT NULL,
  PRIMARY KEY (emp_code, Dt)
);

-- 001 the leave applications, holidays and leave rules the day's attendance takes into account.
CREATE TABLE IF NOT EXISTS LeaveTrans (
  TransNo INT NOT NULL,
  emp_code INT,
  FromDate DATETIME,
  ToDate DATETIME,
  AppDay DECIMAL(18,2),
  Type1 VARCHAR(10),
  HalfType1 VARCHAR(10),
  Type2 VARCHAR(10),
  HalfType2 VARCHAR(10),
  AppType VARCHAR(10),
  UserAppType VARCHAR(10),
  LeaveType VARCHAR(10),
  AppStatus VARCHAR(2),
  RefTransNo INT,
  Remarks VARCHAR(500),
  slmode VARCHAR(10),
  ApprovedDate DATETIME,
  AppDate DATETIME,
  AltEmp_code INT,
  AdminFeedback VARCHAR(500),
  IsEditable VARCHAR(1),
  Qsheet_id INT,
  SandGrace INT,
  COPlus DECIMAL(18,2),
  PL DECIMAL(18,2),
  CL DECIMAL(18,2),
  SL DECIMAL(18,2),
  OTH DECIMAL(18,2),
  CO DECIMAL(18,2),
  L1 DECIMAL(18,2),
  L2 DECIMAL(18,2),
  L3 DECIMAL(18,2),
  L4 DECIMAL(18,2),
  L5 DECIMAL(18,2),
  PRIMARY KEY (TransNo)
);

CREATE TABLE IF NOT EXISTS Holidays (
  SerialNo INT NOT NULL,
  Dt DATETIME,
  Remarks VARCHAR(200),
  EmpCalendar VARCHAR(50),
  HolidayImage VARCHAR(200),
  HolidayType INT,
  AttenType VARCHAR(10),
  CalType INT,
  PRIMARY KEY (SerialNo)
);

CREATE TABLE IF NOT EXISTS Leave_Info (
  gr_code VARCHAR(20),
  excludeWOPH VARCHAR(10)
);

-- 001 DailyAttendance (sandwich rule): the day type each leave of a grade turns a weekly off or
-- holiday between two leave days into; the recalculation starts only when they are all set.
CREATE TABLE IF NOT EXISTS Leave_Info_Extn (
  gr_code VARCHAR(20),
  sk_sand VARCHAR(10),
  priv_sand VARCHAR(10),
  cas_sand VARCHAR(10),
  com_sand VARCHAR(10),
  oth_sand VARCHAR(10),
  l1_sand VARCHAR(10),
  l2_sand VARCHAR(10),
  l3_sand VARCHAR(10),
  l4_sand VARCHAR(10),
  l5_sand VARCHAR(10),
  Lwp_sand VARCHAR(10)
);

-- 001 AttenTypeMaster: the day types (TypeMast). SpineType is the code's own type, UserAttenType
-- the name the company shows; DefaultFlag 'Y' marks the type the recalculation writes. The
-- product's own types ship here, each shown under its own name.
CREATE TABLE IF NOT EXISTS AttenTypeMaster (
  AttenTypeId INT NOT NULL,
  SpineType VARCHAR(10),
  UserAttenType VARCHAR(10),
  TypeDesc VARCHAR(100),
  Remark VARCHAR(200),
  DefaultFlag CHAR(1),
  ColourValue VARCHAR(20),
  PRIMARY KEY (AttenTypeId)
);
INSERT IGNORE INTO AttenTypeMaster (AttenTypeId, SpineType, UserAttenType, TypeDesc, DefaultFlag) VALUES
  (1, 'DP', 'DP', 'Day present', 'Y'), (2, 'ABS', 'ABS', 'Absent', 'Y'), (3, 'WO', 'WO', 'Weekly off', 'Y'),
  (4, 'PH', 'PH', 'Paid holiday', 'Y'), (5, 'WOP', 'WOP', 'Present on weekly off', 'Y'),
  (6, 'PHP', 'PHP', 'Present on holiday', 'Y'), (7, 'OD', 'OD', 'On duty', 'Y'), (8, 'CO+', 'CO+', 'Compensatory off earned', 'Y'),
  (9, 'CO-', 'CO-', 'Compensatory off taken', 'Y'), (10, 'PL', 'PL', 'Privilege leave', 'Y'), (11, 'CL', 'CL', 'Casual leave', 'Y'),
  (12, 'SL', 'SL', 'Sick leave', 'Y'), (13, 'OL', 'OL', 'Other leave', 'Y'), (14, 'LWP', 'LWP', 'Leave without pay', 'Y'),
  (15, 'L1', 'L1', 'Leave 1', 'Y'), (16, 'L2', 'L2', 'Leave 2', 'Y'), (17, 'L3', 'L3', 'Leave 3', 'Y'), (18, 'L4', 'L4', 'Leave 4', 'Y'), (19, 'L5', 'L5', 'Leave 5', 'Y');
INSERT INTO DataNo_WebNew (TransNo, TabName, FieldName) SELECT 19, 'AttenTypeMaster', 'AttenTypeId' FROM DUAL
  WHERE NOT EXISTS (SELECT 1 FROM DataNo_WebNew WHERE TabName = 'AttenTypeMaster');

-- 006 EmpUserLogin: an employee's request for a portal login and its approval.
CREATE TABLE IF NOT EXISTS EmpUserLogin (
  Emp_Code INT NOT NULL,
  IsHolidayCalOpen VARCHAR(2),
  EmpOptCalendar VARCHAR(50),
  HolidayYear VARCHAR(10),
  per_add1 VARCHAR(100),
  per_add2 VARCHAR(100),
  per_add3 VARCHAR(100),
  per_add4 VARCHAR(100),
  ChildInHostel VARCHAR(100),
  AssignAutoShift VARCHAR(100),
  Add80DSSR VARCHAR(100),
  pan_no_new VARCHAR(100),
  AadharNo_new VARCHAR(100),
  TaxRegime_2021 VARCHAR(100),
  TaxRegime_2122 VARCHAR(100),
  TaxRegime_2223 VARCHAR(100),
  fb_link VARCHAR(100),
  li_link VARCHAR(100),
  tw_link VARCHAR(100),
  ko_link VARCHAR(100),
  Old_Emp_Code VARCHAR(100),
  SpouseSrCitizen VARCHAR(100),
  Taxregime_2324 VARCHAR(100),
  Taxregime_2425 VARCHAR(100),
  Taxregime_2526 VARCHAR(100),
  ProjectDeptID INT,
  userkey VARCHAR(100),
  CheckAgree TINYINT,
  AgreeDate DATETIME,
  SubmitDetails TINYINT,
  SubmitDate DATETIME,
  emp_code_Apr INT,
  ApproveDate DATETIME,
  ApproveStatus VARCHAR(1),
  Appr_Remark VARCHAR(500),
  CityName VARCHAR(100),
  DistrictName VARCHAR(100),
  StateName VARCHAR(100),
  PinCode VARCHAR(100),
  uanno VARCHAR(100),
  ExpenseGroupID INT,
  FundGroupID INT,
  QueryRequestGroupId INT,
  TravelRequestGroupId INT,
  TrGroupId INT,
  IsMobileMarkInOut TINYINT,
  LeaveSandGrace INT,
  LocId INT,
  MobiFlag TINYINT,
  ServiceFlag TINYINT,
  ShowFeatureList TINYINT,
  StatusFlag VARCHAR(1),
  TimeZoneId INT,
  UserInst VARCHAR(100),
  PRIMARY KEY (Emp_Code)
);

-- 006 EmployeeReportWriter: the masters an employee report joins, and a pay table to report on.
CREATE TABLE IF NOT EXISTS DivisionMaster (
  DivisionId INT NOT NULL,
  DivisionName VARCHAR(100),
  Checker CHAR(1),
  PRIMARY KEY (DivisionId)
);

CREATE TABLE IF NOT EXISTS EmpCategory (
  CategoryID INT NOT NULL,
  CategoryName VARCHAR(100),
  Checker CHAR(1),
  PRIMARY KEY (CategoryID)
);

-- (the projects a timesheet is filled against are the employee groups)
CREATE TABLE IF NOT EXISTS EmpGroup (
  GroupID INT NOT NULL,
  GroupName VARCHAR(100),
  IsActive TINYINT,
  ProjectDeptID INT,
  Checker CHAR(1),
  GroupAlias VARCHAR(100),
  GroupAccNo1 VARCHAR(100),
  GroupAccNo2 VARCHAR(100),
  GroupAccNo3 VARCHAR(100),
  GroupAccNo4 VARCHAR(100),
  GroupAccNo5 VARCHAR(100),
  PRIMARY KEY (GroupID)
);

-- (UnitEmail: the unit's mail, read by HomePageComp.GetEmpListForTemplateEmail)
CREATE TABLE IF NOT EXISTS EmpUnit (
  UnitID INT NOT NULL,
  UnitName VARCHAR(100),
  Checker CHAR(1),
  UnitEmail VARCHAR(100),
  PRIMARY KEY (UnitID)
);

CREATE TABLE IF NOT EXISTS BankMaster (
  BankId INT NOT NULL,
  BankName VARCHAR(100),
  Branch VARCHAR(100),
  Add1 VARCHAR(100),
  Add2 VARCHAR(100),
  Add3 VARCHAR(100),
  IFSCCode VARCHAR(20),
  Checker CHAR(1),
  PRIMARY KEY (BankId)
);

-- 001 MonthlyAtten: the month's attendance summary of an employee (MonthlyAttenInfo).
CREATE TABLE IF NOT EXISTS MonthlyAtten (
  day_present DECIMAL(18,2),
  sk_leave DECIMAL(18,2),
  priv_leave DECIMAL(18,2),
  cas_leave DECIMAL(18,2),
  compen_leave_enjoy DECIMAL(18,2),
  compen_leave_accrued DECIMAL(18,2),
  OthLeave DECIMAL(18,2),
  wkly_off DECIMAL(18,2),
  paid_holiday DECIMAL(18,2),
  leave_wo_pay DECIMAL(18,2),
  day_absent DECIMAL(18,2),
  ot_hours DECIMAL(18,2),
  TotHrs DECIMAL(18,2),
  LateHrs DECIMAL(18,2),
  EarlyHrs DECIMAL(18,2),
  ExtraHrs DECIMAL(18,2),
  LateMark DECIMAL(18,2),
  Paid_Holiday_Paid DECIMAL(18,2),
  Wkly_Off_paid DECIMAL(18,2),
  gr_code VARCHAR(100),
  br_code VARCHAR(100),
  dept VARCHAR(100),
  not_hours DECIMAL(18,2),
  Extra_Off DECIMAL(18,2),
  WklyOffHrs DECIMAL(18,2),
  L1 DECIMAL(18,2),
  L1_increm DECIMAL(18,2),
  L1_ench DECIMAL(18,2),
  L2 DECIMAL(18,2),
  L2_increm DECIMAL(18,2),
  L2_ench DECIMAL(18,2),
  L3 DECIMAL(18,2),
  L3_increm DECIMAL(18,2),
  L3_ench DECIMAL(18,2),
  L4 DECIMAL(18,2),
  L4_increm DECIMAL(18,2),
  L4_ench DECIMAL(18,2),
  L5 DECIMAL(18,2),
  L5_increm DECIMAL(18,2),
  L5_ench DECIMAL(18,2),
  ActOTHrs DECIMAL(18,2),
  EffectiveHrs DECIMAL(18,2),
  EffectiveHrsOT DECIMAL(18,2),
  EffectiveHrsShift DECIMAL(18,2),
  CompMinHrs DECIMAL(18,2),
  LatemarkIn DECIMAL(18,2),
  LatemarkOut DECIMAL(18,2),
  AF1 DECIMAL(18,2),
  AF2 DECIMAL(18,2),
  AF3 DECIMAL(18,2),
  AF4 DECIMAL(18,2),
  AF5 DECIMAL(18,2),
  AF6 DECIMAL(18,2),
  AF7 DECIMAL(18,2),
  AF8 DECIMAL(18,2),
  AF9 DECIMAL(18,2),
  AF10 DECIMAL(18,2),
  AT1 DECIMAL(18,2),
  AT2 DECIMAL(18,2),
  AT3 DECIMAL(18,2),
  AT4 DECIMAL(18,2),
  AT5 DECIMAL(18,2),
  AT6 DECIMAL(18,2),
  AT7 DECIMAL(18,2),
  AT8 DECIMAL(18,2),
  AT9 DECIMAL(18,2),
  AT10 DECIMAL(18,2),
  GradeId INT,
  BranchId INT,
  DeptId INT,
  LM_PL DECIMAL(18,2),
  LM_CL DECIMAL(18,2),
  LM_SL DECIMAL(18,2),
  LM_OL DECIMAL(18,2),
  LM_COM DECIMAL(18,2),
  LM_LWP DECIMAL(18,2),
  LM_L1 DECIMAL(18,2),
  LM_L2 DECIMAL(18,2),
  LM_L3 DECIMAL(18,2),
  LM_L4 DECIMAL(18,2),
  LM_L5 DECIMAL(18,2),
  Muster_PL DECIMAL(18,2),
  Muster_CL DECIMAL(18,2),
  Muster_SL DECIMAL(18,2),
  Muster_OL DECIMAL(18,2),
  Muster_COM DECIMAL(18,2),
  Muster_LWP DECIMAL(18,2),
  Muster_L1 DECIMAL(18,2),
  Muster_L2 DECIMAL(18,2),
  Muster_L3 DECIMAL(18,2),
  Muster_L4 DECIMAL(18,2),
  Muster_L5 DECIMAL(18,2),
  Adj_PL DECIMAL(18,2),
  Adj_CL DECIMAL(18,2),
  Adj_SL DECIMAL(18,2),
  Adj_OL DECIMAL(18,2),
  Adj_COM DECIMAL(18,2),
  Adj_L1 DECIMAL(18,2),
  Adj_L2 DECIMAL(18,2),
  Adj_L3 DECIMAL(18,2),
  Adj_L4 DECIMAL(18,2),
  Adj_L5 DECIMAL(18,2),
  Ench_PL DECIMAL(18,2),
  Ench_CL DECIMAL(18,2),
  Ench_SL DECIMAL(18,2),
  Ench_OL DECIMAL(18,2),
  Ench_COM DECIMAL(18,2),
  Ench_L1 DECIMAL(18,2),
  Ench_L2 DECIMAL(18,2),
  Ench_L3 DECIMAL(18,2),
  Ench_L4 DECIMAL(18,2),
  Ench_L5 DECIMAL(18,2),
  Adj_LWP DECIMAL(18,2),
  Ench_LWP DECIMAL(18,2),
  srno INT,
  emp_code INT,
  mnth_year INT
);

-- 001 LeaveAdjTrans: leave adjustments and encashments (MonthlyAttenInfo.UploadReconciliation
-- posts the differences between the payroll's month (Atten) and the portal's (MonthlyAtten)).
CREATE TABLE IF NOT EXISTS LeaveAdjTrans (
  TransNo INT NOT NULL,
  RequestDt DATETIME,
  emp_code INT,
  EnchDays DOUBLE,
  UserAppType VARCHAR(10),
  AppType VARCHAR(10),
  mnth_year INT,
  Remark VARCHAR(500),
  AdjType TINYINT,
  AppStatus VARCHAR(1),
  IsEditable VARCHAR(1),
  Appr_emp_code INT,
  Appr_Remark VARCHAR(500),
  Appr_Date DATETIME,
  PRIMARY KEY (TransNo)
);

-- 001 MonthlyAttenOT: the month's overtime of an employee (OT.MonthlyOTSummaryGeneration).
CREATE TABLE IF NOT EXISTS MonthlyAttenOT (
  srno INT,
  emp_code INT,
  mnth_year INT,
  ot_hours DECIMAL(18,2),
  ActOTHrs DECIMAL(18,2),
  EffectiveHrsOT DECIMAL(18,2),
  EffectiveOTHrs DECIMAL(18,2),
  AT9 DECIMAL(18,2),
  AT10 DECIMAL(18,2),
  nOTHrs DECIMAL(18,2)
);

-- 001 the grade, branch and department masters the monthly summary joins by name.
-- (EmpGrade.WklyOff: how the payslip's days paid count weekly offs)
CREATE TABLE IF NOT EXISTS EmpGrade (
  GradeId INT NOT NULL,
  Grade VARCHAR(20),
  WklyOff VARCHAR(1),
  Checker CHAR(1),
  PRIMARY KEY (GradeId)
);

CREATE TABLE IF NOT EXISTS EmpBranch (
  Branch VARCHAR(20) NOT NULL,
  State_ID INT,
  Checker CHAR(1),
  BranchId INT,
  add1 VARCHAR(100),
  add2 VARCHAR(100),
  add3 VARCHAR(100),
  pf_prefix VARCHAR(20),
  pf_compcode VARCHAR(20),
  esic_prefix VARCHAR(20),
  esic_compcode VARCHAR(20),
  esic_subcode VARCHAR(20),
  Esic_genevacode VARCHAR(20),
  PRIMARY KEY (Branch)
);

CREATE TABLE IF NOT EXISTS EmpDept (
  DeptId INT NOT NULL,
  Dept VARCHAR(20),
  Checker CHAR(1),
  PRIMARY KEY (DeptId)
);

-- 001 DailyAttenView: the day's attendance one row a day type, the second half of a split day
-- on a row of its own (the monthly summary and the statistics add up Portion by DAType).
CREATE OR REPLACE VIEW DailyAttenView AS
  SELECT emp_code, Dt, DAType1 AS DAType, UDAType1 AS UDAType, DailyAtten.`Portion`, AF1, AF2, ShiftId FROM DailyAtten
  UNION ALL
  SELECT emp_code, Dt, DAType2, UDAType2, DailyAtten.`Portion`, AF1, AF2, ShiftId FROM DailyAtten WHERE DAType2 IS NOT NULL AND DAType2 <> '---';

-- 001 InMinutes and InHours: hours written h.mm (8.20 is 8 hours 20 minutes) to minutes and back;
-- the summaries add hours up through them, as on the other databases.
CREATE FUNCTION IF NOT EXISTS InMinutes(h DECIMAL(18,2)) RETURNS DECIMAL(18,2) DETERMINISTIC
  RETURN SIGN(h) * (FLOOR(ABS(h)) * 60 + ROUND((ABS(h) - FLOOR(ABS(h))) * 100));
CREATE FUNCTION IF NOT EXISTS InHours(m DECIMAL(18,2)) RETURNS DECIMAL(18,2) DETERMINISTIC
  RETURN SIGN(m) * (FLOOR(ABS(m) / 60) + MOD(ABS(m), 60) / 100);

-- 001 shift rosters: a roster's weeks (the shift of each day of each week), the date a roster
-- starts at a week, and the rosters given to employees (ShiftRosterMast).
CREATE TABLE IF NOT EXISTS ShiftRosterMaster (
  RosterId INT NOT NULL,
  RosterName VARCHAR(100),
  RosterDesc VARCHAR(200),
  PRIMARY KEY (RosterId)
);

CREATE TABLE IF NOT EXISTS ShiftRosterTrans (
  ShiftRosterTransId INT NOT NULL,
  RosterId INT,
  RWeekId INT,
  RWeekDayNo INT,
  ShiftId INT,
  PRIMARY KEY (ShiftRosterTransId)
);

CREATE TABLE IF NOT EXISTS ShiftRosterDef (
  ShiftRosterDefId INT NOT NULL,
  RosterId INT,
  ShiftId INT,
  RosterStDate DATETIME,
  RWeekId INT,
  IsGenerated INT,
  PRIMARY KEY (ShiftRosterDefId)
);

CREATE TABLE IF NOT EXISTS ShiftRosterAssign (
  ShiftRosterAssignId INT NOT NULL,
  Emp_Code INT,
  RosterId INT,
  ShiftAllotDate DATETIME,
  ShiftRosterDefId INT,
  IsGenerated INT,
  PRIMARY KEY (ShiftRosterAssignId)
);

-- 001 geo-fences: the four corners of an area the mobile swipes must fall in (DailyAttenInfo).
CREATE TABLE IF NOT EXISTS FenceMaster (
  FenceID INT NOT NULL,
  FenceName VARCHAR(100),
  NEX DOUBLE,
  NEY DOUBLE,
  NWX DOUBLE,
  NWY DOUBLE,
  SEX DOUBLE,
  SEY DOUBLE,
  SWX DOUBLE,
  SWY DOUBLE,
  emp_code INT,
  createdOn DATETIME,
  ReqStatus VARCHAR(5),
  HR_emp_code INT,
  ActionOn DATETIME,
  PRIMARY KEY (FenceID)
);

-- 001 attendance groups: hours of a full and a half day, the shifts of the group, and the
-- employees in it (AttenGroupMaster, AttenGroupShifts).
CREATE TABLE IF NOT EXISTS AttenGroupMaster (
  AttenGroupId INT NOT NULL,
  AttenGroupName VARCHAR(100),
  FullDayHrs DECIMAL(18,2),
  HalfDayHrs DECIMAL(18,2),
  ConvLeaveType VARCHAR(20),
  PRIMARY KEY (AttenGroupId)
);

CREATE TABLE IF NOT EXISTS AttenGroupShifts (
  AttenGroupId INT,
  ShiftId INT
);

CREATE TABLE IF NOT EXISTS EmpAttenGroup (
  emp_code INT NOT NULL,
  AttenGroupId INT,
  COPlusAllow VARCHAR(5),
  OTAllow VARCHAR(5),
  PRIMARY KEY (emp_code)
);

-- 001 the shifts an employee may work beyond his group's (EmpShifts).
CREATE TABLE IF NOT EXISTS EmpShifts (
  emp_code INT,
  ShiftId INT
);

-- 001 swipe (missed punch) requests and their categories (SwipeRequest).
CREATE TABLE IF NOT EXISTS AttenSwipeTrans (
  TransNo INT NOT NULL,
  Emp_code INT,
  App_date DATETIME,
  FromDate DATETIME,
  ToDate DATETIME,
  InOutMode VARCHAR(2),
  InTime DATETIME,
  OutTime DATETIME,
  Remark VARCHAR(500),
  AppStatus VARCHAR(2),
  IsEditable VARCHAR(2),
  Appr_Id INT,
  Appr_Remark VARCHAR(500),
  Appr_Date DATETIME,
  ReqType INT,
  SwipeReqCategoryId INT,
  UserAttenType VARCHAR(10),
  ShiftId_curr INT,
  ShiftId_new INT,
  UserSelectedAutoShiftId INT,
  DocName VARCHAR(200),
  BodyTemp DECIMAL(18,2),
  HODEmpCode INT,
  PRIMARY KEY (TransNo)
);

CREATE TABLE IF NOT EXISTS SwipeReqCategory (
  SwipeReqCategoryId INT NOT NULL,
  SwipeReqCategoryName VARCHAR(100),
  UserAttenType VARCHAR(10),
  MaxReqAllow INT,
  ShowIn VARCHAR(2),
  ShowOut VARCHAR(2),
  ShowInOut VARCHAR(2),
  PRIMARY KEY (SwipeReqCategoryId)
);

-- 006 GradeSetUp: a grade's pay settings (which column is HRA, DA, PF...), one row a setting.
CREATE TABLE IF NOT EXISTS Setup (
  gr_code VARCHAR(20),
  name VARCHAR(50),
  code VARCHAR(50)
);

CREATE TABLE IF NOT EXISTS StateMast (
  State_ID INT NOT NULL,
  State_Name VARCHAR(100),
  PRIMARY KEY (State_ID)
);

-- 006 EmployeeReportWriter: the report designs saved (set_mas, EntryType E: employee reports)
-- and the fields of each (set_det).
CREATE TABLE IF NOT EXISTS set_mas (
  Srno INT NOT NULL,
  SettingName VARCHAR(100),
  Title1 VARCHAR(200),
  Title2 VARCHAR(200),
  Title3 VARCHAR(200),
  EntryType CHAR(1),
  PRIMARY KEY (Srno)
);

CREATE TABLE IF NOT EXISTS set_det (
  Srno INT,
  FieldName VARCHAR(100),
  ColumnName VARCHAR(200),
  OrderID INT,
  SortID INT,
  HideCol INT,
  BreakCol INT
);

-- 006 TaxProjection: an employee's pay as it stands (grade, basic, pay columns), projected over
-- the months of the year still to come.
CREATE TABLE IF NOT EXISTS EmpPay (
  emp_code INT NOT NULL,
  BASIC DOUBLE,
  gr_code VARCHAR(20),
  new_basic DOUBLE,
  a1 DOUBLE,
  a2 DOUBLE,
  a3 DOUBLE,
  a4 DOUBLE,
  a5 DOUBLE,
  a6 DOUBLE,
  a7 DOUBLE,
  a8 DOUBLE,
  a9 DOUBLE,
  a10 DOUBLE,
  a11 DOUBLE,
  a12 DOUBLE,
  a13 DOUBLE,
  a14 DOUBLE,
  a15 DOUBLE,
  a16 DOUBLE,
  a17 DOUBLE,
  a18 DOUBLE,
  a19 DOUBLE,
  a20 DOUBLE,
  a21 DOUBLE,
  a22 DOUBLE,
  a23 DOUBLE,
  a24 DOUBLE,
  a25 DOUBLE,
  a26 DOUBLE,
  a27 DOUBLE,
  a28 DOUBLE,
  a29 DOUBLE,
  a30 DOUBLE,
  a31 DOUBLE,
  a32 DOUBLE,
  a33 DOUBLE,
  a34 DOUBLE,
  a35 DOUBLE,
  a36 DOUBLE,
  a37 DOUBLE,
  a38 DOUBLE,
  a39 DOUBLE,
  a40 DOUBLE,
  a41 DOUBLE,
  a42 DOUBLE,
  a43 DOUBLE,
  a44 DOUBLE,
  a45 DOUBLE,
  a46 DOUBLE,
  a47 DOUBLE,
  a48 DOUBLE,
  a49 DOUBLE,
  a50 DOUBLE,
  a51 DOUBLE,
  a52 DOUBLE,
  a53 DOUBLE,
  a54 DOUBLE,
  a55 DOUBLE,
  a56 DOUBLE,
  a57 DOUBLE,
  a58 DOUBLE,
  a59 DOUBLE,
  a60 DOUBLE,
  V35 DOUBLE,
  V77 DOUBLE,
  V78 DOUBLE,
  GradeId INT,
  PRIMARY KEY (emp_code)
);

-- 006 EmpInfoEdit: an employee's family members and his requests to change them
-- (TempUpdateReq: AppStatus P pending / A approved; RecordStatus NW new, SV saved).
CREATE TABLE IF NOT EXISTS FamilyMem (
  mem_id INT NOT NULL,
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
  Aadarno VARCHAR(20),
  Iqama_No VARCHAR(50),
  Iqama_IssueDate DATETIME,
  Iqama_IssuePlace VARCHAR(100),
  Iqama_ExpDate DATETIME,
  Iqama_Status VARCHAR(50),
  PRIMARY KEY (mem_id)
);

CREATE TABLE IF NOT EXISTS FamilyMemReq (
  SrNo INT NOT NULL,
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
  Aadarno VARCHAR(20),
  PRIMARY KEY (SrNo)
);

CREATE TABLE IF NOT EXISTS TempUpdateReq (
  RequestId INT NOT NULL,
  menuId INT,
  ReqDate DATETIME,
  emp_code INT,
  Remark VARCHAR(500),
  AppStatus VARCHAR(1),
  ApproveDt DATETIME,
  Apr_Emp_code INT,
  ApproverRemark VARCHAR(500),
  RecordStatus VARCHAR(2),
  PRIMARY KEY (RequestId)
);

-- 006 Payslip: the months processed for an employee (webflag 1: published to the portal) and
-- the payslip's allowance lines, a1..a60 being the pay columns (BraneBex.GSpinePayColNo, 60 on
-- MySQL after the portal's login). Atten also holds the month's grade and pay (the tax
-- projection's month-by-month TDS) and its year (the payslip report's periods).
-- Atten.cas_leave: the casual leave the payroll counted, reconciled by 001 MonthlyAttenInfo.
-- The month's leave taken, credited (_increm) and encashed (ench) give the payslip's leave
-- balances, from the year's opening in leave_mast.
CREATE TABLE IF NOT EXISTS Atten (
  emp_code INT NOT NULL,
  mnth_year INT NOT NULL,
  mnth INT,
  webflag INT,
  cas_leave DECIMAL(18,2),
  priv_leave DOUBLE,
  sk_leave DOUBLE,
  OthLeave DOUBLE,
  compen_leave_enjoy DOUBLE,
  compen_leave_accrued DOUBLE,
  L1 DOUBLE,
  L2 DOUBLE,
  L3 DOUBLE,
  L4 DOUBLE,
  L5 DOUBLE,
  priv_increm DOUBLE,
  sk_increm DOUBLE,
  cas_increm DOUBLE,
  compen_increm DOUBLE,
  OthIncrement DOUBLE,
  plench DOUBLE,
  clench DOUBLE,
  skench DOUBLE,
  otench DOUBLE,
  coench DOUBLE,
  L1_ench DOUBLE,
  L2_ench DOUBLE,
  L3_ench DOUBLE,
  L4_ench DOUBLE,
  L5_ench DOUBLE,
  year INT,
  gr_code VARCHAR(20),
  br_code VARCHAR(20),
  dept VARCHAR(50),
  DesigId INT,
  DivisionId INT,
  CategoryId INT,
  GroupId INT,
  UnitId INT,
  BatchId INT,
  Freeze VARCHAR(100),
  dd_no VARCHAR(50),
  DDDate DATETIME,
  new_basic DOUBLE,
  Ot_hours DOUBLE,
  not_hours DOUBLE,
  shift_1 DOUBLE,
  shift_2 DOUBLE,
  day_present DOUBLE,
  day_absent DOUBLE,
  tot_day DOUBLE,
  a1 DOUBLE,
  a2 DOUBLE,
  a3 DOUBLE,
  a4 DOUBLE,
  a5 DOUBLE,
  a6 DOUBLE,
  a7 DOUBLE,
  a8 DOUBLE,
  a9 DOUBLE,
  a10 DOUBLE,
  a11 DOUBLE,
  a12 DOUBLE,
  a13 DOUBLE,
  a14 DOUBLE,
  a15 DOUBLE,
  a16 DOUBLE,
  a17 DOUBLE,
  a18 DOUBLE,
  a19 DOUBLE,
  a20 DOUBLE,
  a21 DOUBLE,
  a22 DOUBLE,
  a23 DOUBLE,
  a24 DOUBLE,
  a25 DOUBLE,
  a26 DOUBLE,
  a27 DOUBLE,
  a28 DOUBLE,
  a29 DOUBLE,
  a30 DOUBLE,
  a31 DOUBLE,
  a32 DOUBLE,
  a33 DOUBLE,
  a34 DOUBLE,
  a35 DOUBLE,
  a36 DOUBLE,
  a37 DOUBLE,
  a38 DOUBLE,
  a39 DOUBLE,
  a40 DOUBLE,
  a41 DOUBLE,
  a42 DOUBLE,
  a43 DOUBLE,
  a44 DOUBLE,
  a45 DOUBLE,
  a46 DOUBLE,
  a47 DOUBLE,
  a48 DOUBLE,
  a49 DOUBLE,
  a50 DOUBLE,
  a51 DOUBLE,
  a52 DOUBLE,
  a53 DOUBLE,
  a54 DOUBLE,
  a55 DOUBLE,
  a56 DOUBLE,
  a57 DOUBLE,
  a58 DOUBLE,
  a59 DOUBLE,
  a60 DOUBLE
);

-- 006 Payslip: an employee's leave year (year1..year2, months yyyymm), its opening leave
-- and the leave credited.
CREATE TABLE IF NOT EXISTS leave_mast (
  emp_code INT,
  year1 INT,
  year2 INT,
  priv_leave DOUBLE,
  cas_leave DOUBLE,
  sk_leave DOUBLE,
  OthLeave DOUBLE,
  compen_leave DOUBLE,
  L1_leave DOUBLE,
  L2_leave DOUBLE,
  L3_leave DOUBLE,
  L4_leave DOUBLE,
  L5_leave DOUBLE,
  cr_priv_leave DOUBLE,
  cr_cas_leave DOUBLE,
  cr_sk_leave DOUBLE,
  cr_Oth_leave DOUBLE,
  cr_compen_leave DOUBLE,
  cr_L1_leave DOUBLE,
  cr_L2_leave DOUBLE,
  cr_L3_leave DOUBLE,
  cr_L4_leave DOUBLE,
  cr_L5_leave DOUBLE,
  bal_priv_leave DECIMAL(18,2),
  bal_cas_leave DECIMAL(18,2),
  bal_sk_leave DECIMAL(18,2),
  bal_oth_leave DECIMAL(18,2),
  bal_compen_leave DECIMAL(18,2),
  bal_L1_Leave DECIMAL(18,2),
  bal_L2_Leave DECIMAL(18,2),
  bal_L3_Leave DECIMAL(18,2),
  bal_L4_Leave DECIMAL(18,2),
  bal_L5_Leave DECIMAL(18,2)
);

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
  a3 DOUBLE,
  a4 DOUBLE,
  a5 DOUBLE,
  a6 DOUBLE,
  a7 DOUBLE,
  a8 DOUBLE,
  a9 DOUBLE,
  a10 DOUBLE,
  a11 DOUBLE,
  a12 DOUBLE,
  a13 DOUBLE,
  a14 DOUBLE,
  a15 DOUBLE,
  a16 DOUBLE,
  a17 DOUBLE,
  a18 DOUBLE,
  a19 DOUBLE,
  a20 DOUBLE,
  a21 DOUBLE,
  a22 DOUBLE,
  a23 DOUBLE,
  a24 DOUBLE,
  a25 DOUBLE,
  a26 DOUBLE,
  a27 DOUBLE,
  a28 DOUBLE,
  a29 DOUBLE,
  a30 DOUBLE,
  a31 DOUBLE,
  a32 DOUBLE,
  a33 DOUBLE,
  a34 DOUBLE,
  a35 DOUBLE,
  a36 DOUBLE,
  a37 DOUBLE,
  a38 DOUBLE,
  a39 DOUBLE,
  a40 DOUBLE,
  a41 DOUBLE,
  a42 DOUBLE,
  a43 DOUBLE,
  a44 DOUBLE,
  a45 DOUBLE,
  a46 DOUBLE,
  a47 DOUBLE,
  a48 DOUBLE,
  a49 DOUBLE,
  a50 DOUBLE,
  a51 DOUBLE,
  a52 DOUBLE,
  a53 DOUBLE,
  a54 DOUBLE,
  a55 DOUBLE,
  a56 DOUBLE,
  a57 DOUBLE,
  a58 DOUBLE,
  a59 DOUBLE,
  a60 DOUBLE,
  f_slab VARCHAR(5),
  loan_part INT,
  taxable INT,
  tax_percent DOUBLE,
  round_to INT,
  ex_limit DOUBLE,
  LoanInt DOUBLE,
  ActualBasis INT,
  AccountCode VARCHAR(20),
  OppAccountCode VARCHAR(20),
  P_day DOUBLE,
  month_daily VARCHAR(1),
  Webflag INT
);

-- 006 Payslip: the payslip's days and leaves of a month (SupType S: supplementary), which the
-- leave balance and the tax projection's days read.
CREATE TABLE IF NOT EXISTS PayslipLeave (
  emp_code INT,
  SalYear INT,
  SupType VARCHAR(1),
  supSubtype VARCHAR(1),
  wkly_off DOUBLE,
  tot_day DOUBLE,
  day_present DOUBLE,
  leave_wo_pay DOUBLE,
  paid_holiday DOUBLE,
  day_absent DOUBLE,
  sk_leave DOUBLE,
  priv_leave DOUBLE,
  cas_leave DOUBLE,
  compen_leave_enjoy DOUBLE,
  compen_leave_accrued DOUBLE,
  OthLeave DOUBLE,
  sk_increm DOUBLE,
  cas_increm DOUBLE,
  priv_increm DOUBLE,
  compen_increm DOUBLE,
  OthIncrement DOUBLE,
  clench DOUBLE,
  skench DOUBLE,
  plench DOUBLE,
  otench DOUBLE,
  coench DOUBLE,
  day_paid DOUBLE,
  not_hours DOUBLE,
  shift_1 DOUBLE,
  shift_2 DOUBLE,
  shift_3 DOUBLE,
  ot_hours DOUBLE,
  hr_rate DOUBLE,
  L1 DOUBLE,
  L2 DOUBLE,
  L3 DOUBLE,
  L4 DOUBLE,
  L5 DOUBLE,
  L1_ench DOUBLE,
  L2_ench DOUBLE,
  L3_ench DOUBLE,
  L4_ench DOUBLE,
  L5_ench DOUBLE
);

-- 006 TaxProjection: supplementary pay, adjusted into a month and paid in another.
CREATE TABLE IF NOT EXISTS Suplimen (
  emp_code INT,
  gr_code VARCHAR(20),
  new_basic DOUBLE,
  a1 DOUBLE,
  a2 DOUBLE,
  a3 DOUBLE,
  a4 DOUBLE,
  a5 DOUBLE,
  a6 DOUBLE,
  a7 DOUBLE,
  a8 DOUBLE,
  a9 DOUBLE,
  a10 DOUBLE,
  a11 DOUBLE,
  a12 DOUBLE,
  a13 DOUBLE,
  a14 DOUBLE,
  a15 DOUBLE,
  a16 DOUBLE,
  a17 DOUBLE,
  a18 DOUBLE,
  a19 DOUBLE,
  a20 DOUBLE,
  a21 DOUBLE,
  a22 DOUBLE,
  a23 DOUBLE,
  a24 DOUBLE,
  a25 DOUBLE,
  a26 DOUBLE,
  a27 DOUBLE,
  a28 DOUBLE,
  a29 DOUBLE,
  a30 DOUBLE,
  a31 DOUBLE,
  a32 DOUBLE,
  a33 DOUBLE,
  a34 DOUBLE,
  a35 DOUBLE,
  a36 DOUBLE,
  a37 DOUBLE,
  a38 DOUBLE,
  a39 DOUBLE,
  a40 DOUBLE,
  a41 DOUBLE,
  a42 DOUBLE,
  a43 DOUBLE,
  a44 DOUBLE,
  a45 DOUBLE,
  a46 DOUBLE,
  a47 DOUBLE,
  a48 DOUBLE,
  a49 DOUBLE,
  a50 DOUBLE,
  a51 DOUBLE,
  a52 DOUBLE,
  a53 DOUBLE,
  a54 DOUBLE,
  a55 DOUBLE,
  a56 DOUBLE,
  a57 DOUBLE,
  a58 DOUBLE,
  a59 DOUBLE,
  a60 DOUBLE,
  AdjustIn INT,
  PaidIn INT,
  mnth_year INT,
  SupType VARCHAR(1)
);

-- 006 TaxProjection: the salary an employee had from his previous employer in a financial year.
CREATE TABLE IF NOT EXISTS PrevSal (
  emp_code INT,
  fromfy INT,
  tofy INT,
  totalbasic DOUBLE,
  TotalAllow DOUBLE,
  totalhra DOUBLE,
  TotalDa DOUBLE,
  totalpf DOUBLE,
  ProfTax DOUBLE,
  TDS DOUBLE,
  noofmths INT
);

-- 001 overtime requests and their approval (OT).
CREATE TABLE IF NOT EXISTS OTApprovalExtn (
  ReqId INT NOT NULL,
  Emp_code INT,
  dt DATETIME,
  hod_empCode INT,
  OtHrsByHOD DECIMAL(18,2),
  AprOTHrs DECIMAL(18,2),
  AppStatus VARCHAR(2),
  IsEditable VARCHAR(2),
  Remark VARCHAR(500),
  AprFeedbck VARCHAR(500),
  ReqDt DATETIME,
  AprDt DATETIME,
  InOTHrsActual DECIMAL(18,2),
  OutOTHrsActual DECIMAL(18,2),
  OTHrsActual DECIMAL(18,2),
  InOTHrsByEMP DECIMAL(18,2),
  OutOTHrsByEMP DECIMAL(18,2),
  OTHrsByEMP DECIMAL(18,2),
  InOTHrsByHOD DECIMAL(18,2),
  OutOTHrsByHOD DECIMAL(18,2),
  AprInOTHrs DECIMAL(18,2),
  AprOutOTHrs DECIMAL(18,2),
  OTCategoryId INT,
  COPlusHrsEmp DECIMAL(18,2),
  COPlusHrsHOD DECIMAL(18,2),
  IsCOPlus INT,
  DocName VARCHAR(200),
  Appr_empcode INT,
  PRIMARY KEY (ReqId)
);

-- 001 timesheets: the periods (TimeSheetDef) and an employee's sheet for a period (TimeSheetMast).
CREATE TABLE IF NOT EXISTS TimeSheetDef (
  SheetId INT NOT NULL,
  FromDt DATETIME,
  ToDt DATETIME,
  SheetDesc VARCHAR(200),
  IsActive TINYINT,
  PRIMARY KEY (SheetId)
);

CREATE TABLE IF NOT EXISTS TimeSheetMast (
  SheetMastId INT NOT NULL,
  SheetId INT,
  emp_code INT,
  IsEditable TINYINT,
  AppDate DATETIME,
  AppTime DATETIME,
  ApproveDate DATETIME,
  ApproveTime DATETIME,
  AppStatus VARCHAR(2),
  Remark VARCHAR(500),
  SubmitToHOD1 TINYINT,
  HODEmpCode INT,
  Apr_emp_code INT,
  PRIMARY KEY (SheetMastId)
);

-- 001 the from-to time entries of a sheet, by project (TimeSheet.saveTimeSheetMastList).
CREATE TABLE IF NOT EXISTS TimeSheetMastList (
  SrNo INT NOT NULL,
  SheetMastId INT,
  ProjId INT,
  EffectiveDt DATETIME,
  ActualDt DATETIME,
  FromTime DATETIME,
  ToTime DATETIME,
  workHrs DECIMAL(18,2),
  TSRemark VARCHAR(500),
  Invoiceable TINYINT,
  ItemVal DECIMAL(18,2),
  HrEmp_code INT,
  HrRemark VARCHAR(500),
  PRIMARY KEY (SrNo)
);

CREATE TABLE IF NOT EXISTS TimeSheetProjList (
  emp_code INT NOT NULL,
  ProjectIds VARCHAR(500),
  PRIMARY KEY (emp_code)
);

CREATE TABLE IF NOT EXISTS DayWisePropSum (
  SheetMastId INT,
  EmpCode INT,
  TransDate DATETIME,
  MasterType VARCHAR(5),
  MasterVal INT,
  MasterText VARCHAR(100),
  DayFactor DECIMAL(18,2),
  ReportFactor DECIMAL(18,2)
);

-- 001 compensatory off earned for extra work (CompensatoryOff), the lump-sum conveyance
-- requests (ConveyanceTrans) and the short leave settings of an attendance group.
CREATE TABLE IF NOT EXISTS CompOffTrans_CU (
  TransNo INT NOT NULL,
  EmpCode INT,
  AppDt DATETIME,
  ForDt DATETIME,
  CatId INT,
  ActualInTime DATETIME,
  ActualOutTime DATETIME,
  TotWrkHrs DECIMAL(18,2),
  ExtraWrkHrs DECIMAL(18,2),
  COPlusHrs DECIMAL(18,2),
  Remark VARCHAR(500),
  AppStatus VARCHAR(2),
  IsEditable VARCHAR(2),
  ApprCode INT,
  ApprRemark VARCHAR(500),
  ApprDate DATETIME,
  LateHrs DECIMAL(18,2),
  PRIMARY KEY (TransNo)
);

CREATE TABLE IF NOT EXISTS ConveyanceTrans_CU (
  TransNo INT NOT NULL,
  EmpCode INT,
  AppDt DATETIME,
  ForDt DATETIME,
  CatId INT,
  ActualInTime DATETIME,
  ActualOutTime DATETIME,
  TotWrkHrs DECIMAL(18,2),
  ExtraWrkHrs DECIMAL(18,2),
  Destination VARCHAR(200),
  AmtLimit DECIMAL(18,2),
  AmtCredited DECIMAL(18,2),
  Remark VARCHAR(500),
  AppStatus VARCHAR(2),
  IsEditable VARCHAR(2),
  ApprCode INT,
  ApprRemark VARCHAR(500),
  ApprDate DATETIME,
  PRIMARY KEY (TransNo)
);

CREATE TABLE IF NOT EXISTS ShortLeaveTrans (
  TransNo INT NOT NULL,
  Emp_Code INT,
  App_Date DATETIME,
  Req_Date DATETIME,
  LeaveReqType INT,
  Leave_Minutes INT,
  Leave_FromTime DATETIME,
  Leave_ToTime DATETIME,
  Shift_ID INT,
  Remark VARCHAR(500),
  AppliedBy_Emp_Code INT,
  AppliedBY INT,
  AppStatus VARCHAR(2),
  IsEditable VARCHAR(2),
  Appr_Emp_Code INT,
  Appr_Date DATETIME,
  Appr_Remark VARCHAR(500),
  PRIMARY KEY (TransNo)
);

CREATE TABLE IF NOT EXISTS ShortLeaveSettings (
  SrNo INT NOT NULL,
  AttenGroupID INT,
  AllowLateComing TINYINT,
  AllowEarlyGoing TINYINT,
  AllowBreakBtwnWrkHrs TINYINT,
  AllowFutureDt TINYINT,
  AllowFutureDtDays INT,
  AllowPastDt TINYINT,
  AllowPastDtDays INT,
  AllowTodayDt TINYINT,
  NotAllowedDays VARCHAR(100),
  NotAllowedBtwnDays TINYINT,
  NotAllowedBtwnDaysFrmDay INT,
  NotAllowedBtwnDaysToDay INT,
  InstLimit_Daily INT,
  InstLimit_Monthly INT,
  InstLimit_Yearly INT,
  InstLimit_MnthPattern TINYINT,
  InstLimit_YrPattern TINYINT,
  MinLimit_Daily INT,
  MinLimit_Monthly INT,
  MinLimit_Yearly INT,
  MinLimit_MnthPattern TINYINT,
  MinLimit_YrPattern TINYINT,
  PRIMARY KEY (SrNo)
);

-- 001 DailyAttendance.saveLocationStatusList: where and when a mobile swipe was made, and its fence.
CREATE TABLE IF NOT EXISTS LocationStatusList (
  TransId INT,
  emp_code INT,
  LatiCoords DOUBLE,
  LangCoords DOUBLE,
  locationInfo VARCHAR(300),
  EntryDt DATETIME,
  EntryTime DATETIME,
  InOutFlag INT,
  SrNo INT,
  FenceFlag INT,
  FenceId INT,
  Timezoneid INT,
  ContainmentZone INT,
  BodyTemp DECIMAL(18,2),
  AppliedBy INT,
  AppliedByEmpCode INT
);

-- 001 DailyAttendance.MobileIORequest: the photo taken with a swipe (SrNo of Attendence).
CREATE TABLE IF NOT EXISTS Attendence_img (
  SrNo INT,
  emp_code INT,
  Dt DATETIME,
  EmpImage TEXT
);

-- 001 DailyAttenInfo.SaveAttenNotification: the late, early-going and no-punch mails sent for a day.
CREATE TABLE IF NOT EXISTS AttenNotification (
  emp_code INT,
  dt DATETIME,
  mail_sent_latetime INT,
  mail_sent_lategoing_today INT,
  mail_sent_lategoing_yest INT,
  mail_sent_earlygoing_today INT,
  mail_sent_earlygoing_yday INT,
  mail_sent_nopunch_yday INT,
  mail_sent_nopunch_xday INT
);

-- 001 SwipeRequest.SwipeApplicationworkFlow: the swipe requests with each stage of their workflow.
CREATE TABLE IF NOT EXISTS AttenSwipeTrans_WorkFlow (
  Transno INT,
  emp_Code INT,
  App_date DATETIME,
  FromDate DATETIME,
  InOutMode VARCHAR(2),
  InTime DATETIME,
  OutTime DATETIME,
  Remark VARCHAR(500),
  ReqType INT,
  Appstatus VARCHAR(2),
  Stage INT,
  Apr_Emp_T_Code VARCHAR(50),
  Apr_Emp_Name VARCHAR(100),
  Action_ID INT,
  Feedback_apr VARCHAR(255),
  WorkLogDate DATETIME,
  WorkLogTime DATETIME
);

-- 001 DailyAttendance.AssignAutoShift2019: the shifts a swipe's time picks from.
CREATE TABLE IF NOT EXISTS AutoShifts (
  ShiftId INT,
  ShiftCode VARCHAR(200),
  InTime DATETIME
);

-- 001 MonthlyAttenInfo.FillExpenseSalaryPeriod: the months the payroll has processed.
CREATE TABLE IF NOT EXISTS atten_basket (
  mnth_year INT
);

-- 001 DailyAttendance.GetDailyAttenExportView: the day's attendance for export.
CREATE TABLE IF NOT EXISTS DailyAttenExportView (
  AttendanceDate DATETIME
);

-- 001 DailyAttendance.SaveDailyAttenRptSetupData: the fields of each daily attendance report.
CREATE TABLE IF NOT EXISTS DailyAttenRptSetup (
  SrNo INT,
  TabName VARCHAR(100),
  FieldName VARCHAR(100),
  FieldCaption VARCHAR(100),
  FieldTitle VARCHAR(200),
  IsVisible INT,
  OrderNo INT,
  ShowTotal INT,
  RptType INT
);

-- 006 ESSDataFilter.TransferData: the page visits, swipes (photos, places) and daily attendance archived.
CREATE TABLE IF NOT EXISTS WebStatsHis (
  emp_Code INT,
  dt DATE,
  UrlName VARCHAR(500),
  VisitTime DATETIME,
  PageDesc VARCHAR(200),
  HODEmpCode INT,
  UserIP VARCHAR(50)
);

CREATE TABLE IF NOT EXISTS AttendenceHis (
  SrNo INT,
  emp_code INT,
  Dt DATETIME,
  ShiftId INT,
  In_Out VARCHAR(2),
  Entry_Time DATETIME,
  OfficeWork VARCHAR(5),
  OriIn_Out VARCHAR(2),
  SwipeUsed INT,
  SwipeDt DATETIME,
  UserIPAdd VARCHAR(50),
  UserMacName VARCHAR(100),
  LoginSysUser VARCHAR(100),
  EntryDateTime DATETIME,
  AprCode INT,
  AprDateTime DATETIME,
  MobEmpRemark VARCHAR(500),
  MobApprRemark VARCHAR(500),
  Timezoneid INT,
  BodyTemp DECIMAL(18,2),
  ReqFrom VARCHAR(20),
  AltSwipeDt DATETIME
);

CREATE TABLE IF NOT EXISTS Attendence_imgHis (
  SrNo INT,
  emp_code INT,
  Dt DATETIME,
  EmpImage TEXT
);

CREATE TABLE IF NOT EXISTS LocationStatusListHis (
  TransId INT,
  emp_code INT,
  LatiCoords DOUBLE,
  LangCoords DOUBLE,
  locationInfo VARCHAR(300),
  EntryDt DATETIME,
  EntryTime DATETIME,
  InOutFlag INT,
  SrNo INT,
  FenceFlag INT,
  FenceId INT,
  Timezoneid INT,
  ContainmentZone INT,
  BodyTemp DECIMAL(18,2),
  AppliedBy INT,
  AppliedByEmpCode INT
);

CREATE TABLE IF NOT EXISTS DailyAttenHis (
  ShiftId INT,
  ShiftInTime DATETIME,
  ShiftOutTime DATETIME,
  InTime DATETIME,
  OutTime DATETIME,
  TotHrs DECIMAL(18,2),
  LateHrs DECIMAL(18,2),
  EarlyHrs DECIMAL(18,2),
  ExtraHrs DECIMAL(18,2),
  OtHrs DECIMAL(18,2),
  DAType1 VARCHAR(10),
  `Portion` DECIMAL(18,2),
  DAType2 VARCHAR(10),
  Remarks VARCHAR(500),
  LateMark DECIMAL(18,2),
  gr_code VARCHAR(20),
  br_code VARCHAR(20),
  dept VARCHAR(20),
  CardPunch DECIMAL(18,2),
  InTimeApprov VARCHAR(5),
  OutTimeApprov VARCHAR(5),
  InOTApprov VARCHAR(5),
  OutOTApprov VARCHAR(5),
  nOtHrs DECIMAL(18,2),
  UploadId INT,
  UDAType1 VARCHAR(10),
  UDAType2 VARCHAR(10),
  IsTransferred TINYINT,
  Co_plus_credit DECIMAL(18,2),
  LM_ABS DECIMAL(18,2),
  ActOTHrs DECIMAL(18,2),
  EffectiveHrs DECIMAL(18,2),
  mnth_year INT,
  BusRouteId INT,
  EffectiveHrsOT DECIMAL(18,2),
  EffectiveHrsShift DECIMAL(18,2),
  CompMinHrs DECIMAL(18,2),
  LatemarkIn DECIMAL(18,2),
  LatemarkOut DECIMAL(18,2),
  DayLock TINYINT,
  InLateMark DECIMAL(18,2),
  OutLateMark DECIMAL(18,2),
  emp_code_HR INT,
  ModDate DATETIME,
  srno INT,
  IsWO TINYINT,
  IsPH TINYINT,
  IsLeave TINYINT,
  ISSwipe TINYINT,
  IsFirstHalfDP TINYINT,
  IsSecondHalfDP TINYINT,
  CutOffRollOverTime DECIMAL(18,2),
  OldDaType1 VARCHAR(10),
  OldDaType2 VARCHAR(10),
  AT1 VARCHAR(100),
  AT2 VARCHAR(100),
  AT3 VARCHAR(100),
  AT4 VARCHAR(100),
  AT5 VARCHAR(100),
  AT6 VARCHAR(100),
  AT7 VARCHAR(100),
  AT8 VARCHAR(100),
  AT9 VARCHAR(100),
  AT10 VARCHAR(100),
  AF1 VARCHAR(100),
  AF2 VARCHAR(100),
  AF3 VARCHAR(100),
  AF4 VARCHAR(100),
  AF5 VARCHAR(100),
  AF6 VARCHAR(100),
  AF7 VARCHAR(100),
  AF8 VARCHAR(100),
  AF9 VARCHAR(100),
  AF10 VARCHAR(100),
  BodyTemp DECIMAL(18,2),
  VehicleID INT,
  emp_code INT,
  Dt DATETIME
);

-- 001 / 006 the reports over archived data (IsCallForArchive): the current rows and the archived ones.
CREATE OR REPLACE VIEW DailyAttenArchiveList AS SELECT * FROM DailyAtten UNION ALL SELECT * FROM DailyAttenHis;
CREATE OR REPLACE VIEW DailyAttenArchiveListView AS
  SELECT emp_code, Dt, DAType1 AS DAType, UDAType1 AS UDAType, DailyAttenArchiveList.`Portion`, AF1, AF2, ShiftId FROM DailyAttenArchiveList
  UNION ALL
  SELECT emp_code, Dt, DAType2, UDAType2, DailyAttenArchiveList.`Portion`, AF1, AF2, ShiftId FROM DailyAttenArchiveList WHERE DAType2 IS NOT NULL AND DAType2 <> '---';
CREATE OR REPLACE VIEW AttendenceArchiveList AS SELECT SrNo, emp_code, Dt, In_Out, Entry_Time, EntryDateTime, OfficeWork, OriIn_Out, UserMacName, UserIPAdd, SwipeDt, AltSwipeDt, MobEmpRemark, MobApprRemark, LoginSysUser, ReqFrom, BodyTemp, AprDateTime, ShiftId, SwipeUsed, Timezoneid, AprCode FROM Attendence UNION ALL SELECT SrNo, emp_code, Dt, In_Out, Entry_Time, EntryDateTime, OfficeWork, OriIn_Out, UserMacName, UserIPAdd, SwipeDt, AltSwipeDt, MobEmpRemark, MobApprRemark, LoginSysUser, ReqFrom, BodyTemp, AprDateTime, ShiftId, SwipeUsed, Timezoneid, AprCode FROM AttendenceHis;
CREATE OR REPLACE VIEW LocationStatusArchiveList AS SELECT * FROM LocationStatusList UNION ALL SELECT * FROM LocationStatusListHis;
CREATE OR REPLACE VIEW WebStatsArchiveList AS SELECT * FROM WebStats UNION ALL SELECT * FROM WebStatsHis;
CREATE OR REPLACE VIEW WebStatsEmpArchiveList AS SELECT Emp_Code, Emp_T_Code, Emp_Name FROM EmpInfo;

-- 006 HomePageComp.DeleteforPMSeRecordss / DeleteforPMS / DeleteforRecuritment: records it clears.
CREATE TABLE IF NOT EXISTS Achievements (
  emp_code INT
);

CREATE TABLE IF NOT EXISTS AppraisalValues (
  AppId INT
);

CREATE TABLE IF NOT EXISTS CandidateMaster (
  CandidateID INT,
  CanName VARCHAR(100),
  CanMiddleName VARCHAR(100),
  CanLastName VARCHAR(100),
  Status VARCHAR(2),
  JobCode INT
);

CREATE TABLE IF NOT EXISTS CanEmpInfo (
  CandidateID INT
);

CREATE TABLE IF NOT EXISTS CandidateExpMaster (
  CandidateID INT
);

CREATE TABLE IF NOT EXISTS CandidateQualiMaster (
  CandidateID INT
);

CREATE TABLE IF NOT EXISTS CandidateLang (
  CandidateID INT
);

CREATE TABLE IF NOT EXISTS candidateskills (
  CandidateID INT
);

CREATE TABLE IF NOT EXISTS CanEmpPay (
  CandidateID INT
);

-- 006 EmpPersonalDetail: the company's assets (articles) and their issue to employees.
CREATE TABLE IF NOT EXISTS Articles (
  ArticleId INT,
  ArticleName VARCHAR(100),
  AssetCode VARCHAR(50),
  AssetSrNo VARCHAR(100),
  AssetDesc VARCHAR(500),
  AssetPurchaseDt DATETIME,
  AssetCost DECIMAL(18,2),
  AssetMktVal DECIMAL(18,2)
);

CREATE TABLE IF NOT EXISTS ArticlesTrans (
  Transno INT,
  emp_code INT,
  ArticleId INT,
  IssueDt DATETIME,
  DueDt DATETIME,
  RecdDT DATETIME,
  Remarks VARCHAR(500)
);

-- 006 EmpPersonalDetail: an employee's bank accounts and cards (Type S saving, C credit card).
CREATE TABLE IF NOT EXISTS BankDetail (
  emp_code INT,
  BankId INT,
  Type VARCHAR(2),
  CardNo VARCHAR(50),
  BranchName VARCHAR(100),
  IFSCCode VARCHAR(20)
);

-- 006 EmpPersonalDetail / EmpInfoEdit: the driving licences of an employee and his family members.
CREATE TABLE IF NOT EXISTS DrivingLic_Self_FamDetails (
  SrNo INT,
  emp_code INT,
  MemName VARCHAR(100),
  DrvLicenseNo VARCHAR(50),
  LicIssueDate DATETIME,
  LicExpDate DATETIME,
  TwoWheeler VARCHAR(5),
  ThreeWheeler VARCHAR(5),
  FourWheeler VARCHAR(5),
  VehicleDet VARCHAR(200),
  SortOrder INT
);

CREATE TABLE IF NOT EXISTS DrivingLicDetail_Family (
  SrNo INT,
  emp_code INT,
  Mem_Id INT,
  DrvLicenseNo VARCHAR(50),
  LicIssueDate DATETIME,
  LicExpDate DATETIME,
  TwoWheeler VARCHAR(5),
  ThreeWheeler VARCHAR(5),
  FourWheeler VARCHAR(5),
  VehicleDet VARCHAR(200)
);

-- 006 EmpInfoEdit: the fields of each employee master page, and the groups of an employee's settings.
CREATE TABLE IF NOT EXISTS ControlMast (
  ControlID INT,
  ModuleID INT,
  ControlName VARCHAR(100),
  DisplayName VARCHAR(100),
  DataTypeID INT,
  WebFlag INT,
  OrderNo INT,
  AtRow INT,
  AtCol INT
);

CREATE TABLE IF NOT EXISTS attendancegroup (
  AttenGroup_code INT
);

CREATE TABLE IF NOT EXISTS AuthGroup (
  GroupID INT
);

CREATE TABLE IF NOT EXISTS discussiongroup (
  DisGroupId INT
);

CREATE TABLE IF NOT EXISTS DiscussGroupMast (
  DGId INT,
  DGName VARCHAR(100)
);

CREATE TABLE IF NOT EXISTS DiscussGroupTrans (
  DGId INT,
  Emp_code INT
);

-- 006 EmpInfo: the options of the master fields (an item's value and text), and the countries.
CREATE TABLE IF NOT EXISTS ConstMast (
  TabName VARCHAR(100),
  FieldName VARCHAR(100),
  ItemVal INT,
  ItemText VARCHAR(100)
);

CREATE TABLE IF NOT EXISTS ConstMasterColumnToCommaSeparated (
  TabName VARCHAR(100),
  FieldName VARCHAR(100),
  ItemText VARCHAR(500)
);

CREATE TABLE IF NOT EXISTS CountryMaster (
  CountryId INT,
  CountryName VARCHAR(100)
);

-- 006 Payslip.ReturnStdNotes: a month's notes on an employee's payslip, by note type.
CREATE TABLE IF NOT EXISTS atten1 (
  emp_code INT,
  mnth_year INT,
  NoteType VARCHAR(10),
  notes VARCHAR(500)
);

-- 006 GradeSetUp.ReturnGradeSetup_PayNxNO / TaxProjection: the pay column of each setting.
CREATE TABLE IF NOT EXISTS ColumnSetup (
  SetupName VARCHAR(50),
  col_code VARCHAR(20)
);

-- 006 HomePageComp.SaveAuthenticationConfig: the Google and Azure AD sign-in settings.
CREATE TABLE IF NOT EXISTS AuthenticationConfig (
  GoogleClientId VARCHAR(500),
  GoogleClientSecret VARCHAR(500),
  GoogleRedirectUrl VARCHAR(500),
  GoogleRedirectUrlForMobile VARCHAR(500),
  AzureADTenantId VARCHAR(500),
  AzureADClientId VARCHAR(500),
  AzureADClientSecret VARCHAR(500),
  AzureADRedirectUrl VARCHAR(500),
  AzureADRedirectLogoutUrl VARCHAR(500),
  AzureADRedirectUrlForMobile VARCHAR(500),
  AzureADRedirectLogoutUrlForMobile VARCHAR(500),
  LastModifiedDate DATETIME
);

-- 006 HomePageComp.getAssetSchedule: the bookable assets, their slots and the slots employees booked.
CREATE TABLE IF NOT EXISTS BK_AssetsCategoryHead (
  AssetsCategoryHeadId INT
);

CREATE TABLE IF NOT EXISTS BK_AssetsCategory (
  AssetsCategoryId INT,
  AssetsCategoryHeadId INT
);

CREATE TABLE IF NOT EXISTS BK_AssetsMaster (
  BK_AssetsId INT,
  BK_AssetsName VARCHAR(100),
  AssetsCategoryId INT
);

CREATE TABLE IF NOT EXISTS BK_AssetsSlots (
  BK_AssetsSlotId INT,
  BK_AssetsId INT,
  BK_PeriodTypeMode INT,
  BK_FromTime DATETIME,
  BK_ToTime DATETIME
);

CREATE TABLE IF NOT EXISTS BK_AssetsAvailability (
  BK_AssetsSlotId INT,
  BK_emp_code INT,
  bk_date DATETIME,
  Bk_ApproveStatus VARCHAR(2)
);

-- 006 SearchData.getBIK_ItemMaster: the benefit-in-kind items.
CREATE TABLE IF NOT EXISTS BIK_ItemMaster (
  ItemId INT,
  ItemName VARCHAR(100)
);

-- 006 SearchData.BatchMaster: the payroll's batches (batchfor 0: salary), which Atten.BatchId names.
CREATE TABLE IF NOT EXISTS BatchMast (
  BatchId INT NOT NULL,
  BatchCode VARCHAR(50),
  Remark VARCHAR(500),
  mnth_year INT,
  Date_of_process DATETIME,
  batchfor INT,
  PRIMARY KEY (BatchId)
);

-- 006 / 009 QuestionModule: the confirmation requests, answered by a questionnaire (QSheet_Id).
CREATE TABLE IF NOT EXISTS ConfRequestTrans (
  TransNo INT,
  emp_code INT,
  QSheet_Id INT,
  AppDate DATETIME,
  ConfReqDate DATETIME,
  ExtConfDate DATETIME,
  ref_emp_code INT,
  Remark VARCHAR(500),
  AppStatus VARCHAR(2),
  IsEditable VARCHAR(2),
  Appr_emp_code INT,
  Appr_Remark VARCHAR(500),
  Appr_Date DATETIME
);

-- 008 PayslipUserSetUp.getEmpDefaultSetting: the web payroll's settings.
CREATE TABLE IF NOT EXISTS AppSetup (
  SetupType VARCHAR(100),
  SetupValue VARCHAR(2000),
  DisplayValue VARCHAR(100),
  DefaultValue VARCHAR(2000)
);

-- 009 ApproverWorkFlow: each employee with each approval level, joined to his approvers.
CREATE TABLE IF NOT EXISTS ApproverLevelList (
  emp_code INT,
  Apr_level_Id INT
);

-- 009 WorkFlowRules: the approval levels (level 1 is the employee himself), the modules and
-- each module's rule: for a stage, the level that approves and the level that follows on
-- pending, approval and cancellation.
CREATE TABLE IF NOT EXISTS Aprlevel_Mast (
  Apr_level_Id INT NOT NULL,
  Apr_level_Name VARCHAR(100),
  Remark VARCHAR(255),
  PRIMARY KEY (Apr_level_Id)
);

-- ApproverDefList: the approval levels a module's approvers are defined at, which its rule must hold
-- (WorkFlowRules.ValidateWorkflowRuleDef).
CREATE TABLE IF NOT EXISTS ApproverDefList (
  WorkModule_ID INT NOT NULL,
  AprLevelId INT NOT NULL
);

CREATE TABLE IF NOT EXISTS WorkModule_Mast (
  WorkModule_ID INT NOT NULL,
  WorkModule_Name VARCHAR(100),
  IsWorkflow TINYINT,
  IsQAS TINYINT,
  PRIMARY KEY (WorkModule_ID)
);

CREATE TABLE IF NOT EXISTS WorkFlow_Rule (
  WorkModule_ID INT NOT NULL,
  w_Stage INT NOT NULL,
  Apr_level_Id INT,
  Emp_Code INT,
  TimeLimit INT,
  OnPending INT,
  OnApproved INT,
  OnCancel INT,
  OnPending1 INT,
  OnApproved1 INT,
  OnCancel1 INT,
  CutOffVal DECIMAL(18,2),
  AppType VARCHAR(200),
  QSheet_Id VARCHAR(20),
  PostQSheet_Id VARCHAR(20)
);

-- 009 an employee's approver at each level; the _Extn table holds the secondary approvers and
-- the view WorkFlowEmpInfo, which the approver lists read, joins both.
CREATE TABLE IF NOT EXISTS WorkFlow_EmpInfo (
  Emp_Code INT NOT NULL,
  Apr_Level_Id INT NOT NULL,
  Apr_Emp_Code INT,
  ServiceFlag TINYINT
);

CREATE TABLE IF NOT EXISTS WorkFlow_EmpInfo_Extn (
  Emp_Code INT NOT NULL,
  Apr_Level_Id INT NOT NULL,
  Apr_Emp_Code INT
);
CREATE OR REPLACE VIEW WorkFlowEmpInfo AS
  SELECT Emp_Code, Apr_Level_Id, Apr_Emp_Code FROM WorkFlow_EmpInfo
  UNION SELECT Emp_Code, Apr_Level_Id, Apr_Emp_Code FROM WorkFlow_EmpInfo_Extn;

-- 009 the workflow log: one row a request and stage, Action_ID 0 in process, 1 pending,
-- 2 approved, 3 rejected, 4 lapsed.
CREATE TABLE IF NOT EXISTS WorkFlow_Log (
  App_ID INT NOT NULL,
  WorkModule_ID INT NOT NULL,
  w_Stage INT NOT NULL,
  App_Date DATETIME,
  Apr_Emp_Code INT,
  Action_ID INT,
  Exp_Date DATETIME,
  Enabled_Flag VARCHAR(1),
  Approved_Flag VARCHAR(1),
  Emp_Code INT,
  Viewed_Flag VARCHAR(1),
  WorkLogDate DATETIME,
  WorkLogTime DATETIME,
  Feedback_Apr VARCHAR(255),
  QSheet_Id INT,
  Apr_Emp_Code_Actual INT,
  AvlbApproverList VARCHAR(1000),
  App_Details VARCHAR(4000)
);

-- 009 HRUserSetup.WebSetUp.FillLeaveSetting: the leave types each grade may apply for on the web.
CREATE TABLE IF NOT EXISTS WebCategorySetup (
  Gr_Code VARCHAR(20) NOT NULL,
  Web_PL TINYINT,
  Web_CL TINYINT,
  Web_SL TINYINT,
  Web_OL TINYINT,
  Web_CO TINYINT,
  Web_L1 TINYINT,
  Web_L2 TINYINT,
  Web_L3 TINYINT,
  Web_L4 TINYINT,
  Web_L5 TINYINT
);

-- 009 WorkLoad: an approver's team handed to another approver (T), for good (P) or handed
-- back (R); WorkLoad_Trans keeps the employees moved.
CREATE TABLE IF NOT EXISTS WorkLoad_Mast (
  WorkLoadId INT NOT NULL,
  TransDt DATETIME,
  TransTime DATETIME,
  Apr_Level_Id INT,
  OldApr_EmpCode INT,
  NewApr_EmpCode INT,
  AprFlag VARCHAR(1),
  IsRevoke VARCHAR(1),
  PRIMARY KEY (WorkLoadId)
);

CREATE TABLE IF NOT EXISTS WorkLoad_Trans (
  WorkLoadId INT NOT NULL,
  Emp_Code INT,
  Apr_Emp_Code INT
);

-- 009 RestrictUserGroup: the groups of a module's users, by the lists of grades, branches,
-- departments, categories, groups, units and divisions they cover.
CREATE TABLE IF NOT EXISTS RestrictRoleMast (
  ResGroupId INT NOT NULL,
  WorkModule_ID INT NOT NULL,
  ResDesc VARCHAR(200),
  GradeAllowList VARCHAR(1000),
  BranchAllowList VARCHAR(1000),
  DeptAllowList VARCHAR(1000),
  CategoryAllowList VARCHAR(1000),
  GroupAllowList VARCHAR(1000),
  UnitAllowList VARCHAR(1000),
  DivisionAllowList VARCHAR(1000)
);

-- 009 questionnaires: modules and categories of questions, the question bank and each
-- question's possible answers, question sheets (a module's questionnaire) with their questions,
-- and the answers employees give.
CREATE TABLE IF NOT EXISTS QuestionModule (
  QueModuleId INT NOT NULL,
  QueModuleName VARCHAR(100),
  PRIMARY KEY (QueModuleId)
);

CREATE TABLE IF NOT EXISTS QuestionCategory (
  QueCategoryId INT NOT NULL,
  QueCategoryName VARCHAR(100),
  PRIMARY KEY (QueCategoryId)
);

CREATE TABLE IF NOT EXISTS QuestionBank (
  Que_id INT NOT NULL,
  QueCategoryId INT,
  Question VARCHAR(1000),
  IsCompulsory TINYINT,
  PRIMARY KEY (Que_id)
);

CREATE TABLE IF NOT EXISTS AnswerMast (
  Ans_id INT NOT NULL,
  Que_id INT,
  PossibleAns VARCHAR(500),
  AnsOrderNo INT,
  IsAnswer TINYINT,
  Others VARCHAR(500),
  Rating DOUBLE,
  PRIMARY KEY (Ans_id)
);

CREATE TABLE IF NOT EXISTS QuestionSheet (
  Qsheet_id INT NOT NULL,
  WorkModule_ID INT,
  Qtitle VARCHAR(200),
  QSheetDate DATETIME,
  QSheetTime DATETIME,
  PreparedBy INT,
  IsActive TINYINT,
  Qdesc VARCHAR(1000),
  Remark VARCHAR(1000),
  QueCategoryID INT,
  QueModuleId INT,
  PRIMARY KEY (Qsheet_id)
);

CREATE TABLE IF NOT EXISTS QuestionSheetDef (
  Qsheet_id INT NOT NULL,
  Que_id INT NOT NULL,
  OrderNo INT
);

CREATE TABLE IF NOT EXISTS EmpAnswer (
  Emp_code INT NOT NULL,
  Qsheet_id INT NOT NULL,
  Que_id INT NOT NULL,
  Ans_id INT,
  AnsDate DATETIME,
  AnsTime DATETIME,
  OtherValue VARCHAR(1000),
  Rating DOUBLE,
  UniId VARCHAR(100),
  App_id INT,
  PreApp_id INT
);

-- 009 EmailApproveLog: the approval links mailed to each approver of a request's stage
-- (EmId in the link) and what the approver answered through them.
CREATE TABLE IF NOT EXISTS EmailApproveLog (
  EmId VARCHAR(50) NOT NULL,
  AppId INT,
  WorkModule_id INT,
  AprEmp_code INT,
  AppStatus VARCHAR(1),
  AppRemark VARCHAR(255),
  IsClosed TINYINT,
  PRIMARY KEY (EmId)
);

-- 009 WebUpgrade: the version the database is at (web major version, minor upgrade number and
-- the numbers the services check), and the portal's menu rebuilt after an upgrade.
-- checkUpgradeNo: the upgrade numbers a client database has reached.
-- Setting: the company's attendance upload format (001 UploadAttenData.GetAttendanceFormat).
-- 006 Payslip / EmpInfo / LangMast / HomePageComp: the company's name, address, signatory, mail, PAN, PF and ESIC codes and logos.
CREATE TABLE IF NOT EXISTS user_info (
  Compid INT,
  WebVersion VARCHAR(20),
  upgradeno INT,
  WebLastUpdate DATETIME,
  da_upgradeno INT,
  dar_upgradeno INT,
  eds_upgradeno INT,
  Setting INT,
  com_name VARCHAR(100),
  add1 VARCHAR(200),
  add2 VARCHAR(200),
  add3 VARCHAR(200),
  pin_code VARCHAR(20),
  email VARCHAR(100),
  Authorised VARCHAR(100),
  pan_no VARCHAR(20),
  pf_prefix VARCHAR(20),
  pf_compcode VARCHAR(20),
  esic_prefix VARCHAR(20),
  esic_compcode VARCHAR(20),
  esic_subcode VARCHAR(20),
  Esic_genevacode VARCHAR(20),
  Logo1 VARCHAR(500),
  Logo2 VARCHAR(500)
);

-- 006 HomePageComp.GetMenuList: the portal's menus (menu_info is part 009's: WebUpgrade copies it
-- whole with select *, so every column is visible).
CREATE TABLE IF NOT EXISTS menu_info (
  SrId INT NOT NULL,
  MENU_ALLOW VARCHAR(1),
  admin_menu VARCHAR(1),
  menu_id VARCHAR(20),
  menu_title VARCHAR(200),
  sub_menu_id VARCHAR(20),
  menu_order INT,
  menu_asp VARCHAR(200),
  ModuleID VARCHAR(20),
  TopMenuId VARCHAR(20),
  Role1 VARCHAR(1),
  Role2 VARCHAR(1),
  AdminMenu_Allow VARCHAR(1),
  PRIMARY KEY (SrId)
);

-- 009 WebUpgrade: the visitors' register, which the 6.0.8 step gives a Remark column.
CREATE TABLE IF NOT EXISTS VisitorReg (
  VisitorId INT,
  VisitorName VARCHAR(40),
  VisitorMobileNo VARCHAR(20),
  VisitorFlag TINYINT
);

-- 009 ChatAppQA: the chat's questions and answers, and the attendance types (part 001) whose
-- leave balances the chat offers.
CREATE TABLE IF NOT EXISTS AppQueries (
  QID INT NOT NULL,
  Question VARCHAR(500),
  Answer VARCHAR(500),
  AnsMode TINYINT,
  Key_Words VARCHAR(500),
  QasType TINYINT,
  AnsCls VARCHAR(100),
  AnsPara VARCHAR(100),
  PRIMARY KEY (QID)
);

-- 001 DailyAttenInfo: the geo-fences given to employees (EmpFenceTrans) and to shifts (FenceTrans).
CREATE TABLE IF NOT EXISTS EmpFenceTrans (
  TransID INT NOT NULL,
  FenceID INT,
  Emp_code INT,
  PRIMARY KEY (TransID)
);

CREATE TABLE IF NOT EXISTS FenceTrans (
  TransID INT NOT NULL,
  FenceID INT,
  ShiftID INT,
  PRIMARY KEY (TransID)
);

-- 001 OT.SaveEmpHrsData: a day's OT hours as the employee and the HOD entered them, and as approved.
CREATE TABLE IF NOT EXISTS EmpHrsData (
  SrNo INT NOT NULL,
  ED_ReqId INT,
  ED_Emp_code INT,
  ED_dt DATETIME,
  ED_OtHrsByHOD DECIMAL(18,2),
  ED_AppStatus VARCHAR(2),
  ED_IsEditable VARCHAR(2),
  ED_Remark VARCHAR(500),
  ED_AprFeedbck VARCHAR(500),
  ED_ReqDt DATETIME,
  ED_AprDt DATETIME,
  ED_hod_empCode INT,
  ED_AprOTHrs DECIMAL(18,2),
  ED_InOTHrsActual DECIMAL(18,2),
  ED_OutOTHrsActual DECIMAL(18,2),
  ED_OTHrsActual DECIMAL(18,2),
  ED_InOTHrsByEMP DECIMAL(18,2),
  ED_OutOTHrsByEMP DECIMAL(18,2),
  ED_OTHrsByEMP DECIMAL(18,2),
  ED_InOTHrsByHOD DECIMAL(18,2),
  ED_OutOTHrsByHOD DECIMAL(18,2),
  ED_AprInOTHrs DECIMAL(18,2),
  ED_AprOutOTHrs DECIMAL(18,2),
  ED_OTCategoryId INT,
  ED_COPlusHrsEmp DECIMAL(18,2),
  ED_COPlusHrsHOD DECIMAL(18,2),
  ED_Action VARCHAR(5),
  ED_AccessPageName VARCHAR(500),
  ED_ActionEmpCode INT,
  ED_ActionEmpRole VARCHAR(50),
  ED_ApproverAction INT,
  ED_Actiondate DATETIME,
  PRIMARY KEY (SrNo)
);

-- 001 OT / 006 SearchData: the reasons a module offers (OT categories, reasons for leaving).
CREATE TABLE IF NOT EXISTS LeaveReasons (
  ReasonId INT NOT NULL,
  Remark VARCHAR(200),
  WorkModule_ID INT,
  PRIMARY KEY (ReasonId)
);

-- 001 Shifts: the shifts an employee may work, his attendance group's and his own (EmpShifts).
CREATE OR REPLACE VIEW EmployeeShiftsView AS
  SELECT EmpAttenGroup.emp_code, AttenGroupShifts.ShiftId FROM EmpAttenGroup
  INNER JOIN AttenGroupShifts ON AttenGroupShifts.AttenGroupId = EmpAttenGroup.AttenGroupId
  UNION SELECT emp_code, ShiftId FROM EmpShifts;

-- 001 DailyAttendance / 006 SearchData: the values of an employee's multi groups (EmpInfo.Group1..4).
CREATE TABLE IF NOT EXISTS GroupMultiMast (
  GroupMultiId INT NOT NULL,
  GroupMultiName VARCHAR(100),
  GroupMultiType INT,
  PRIMARY KEY (GroupMultiId)
);

-- 001 TimeSheet: the names of a project's group accounts (EmpGroup.GroupAccNo1..5, GroupId 1..5).
CREATE TABLE IF NOT EXISTS EmpSubGroup (
  GroupId INT,
  SubGroupName VARCHAR(100),
  Remark VARCHAR(500)
);

-- 001 MonthlyAttenInfo: the leave register (days used and credited in a period) and its opening balances.
CREATE TABLE IF NOT EXISTS LeaveRegister (
  Emp_code INT,
  AttenType VARCHAR(10),
  frmDt DATETIME,
  toDt DATETIME,
  consumedDays DECIMAL(18,2),
  creditDays DECIMAL(18,2)
);

CREATE TABLE IF NOT EXISTS LeaveRegisterOpBal (
  Emp_code INT,
  AttenType VARCHAR(10),
  year1 INT,
  year2 INT,
  OpeningBal DECIMAL(18,2),
  DispOrder INT
);

-- 001 MonthlyAttenInfo.GetLeaveBalanceSummaryReport: the leave balances of a report run (U_ID).
CREATE TABLE IF NOT EXISTS LeaveBalanceSummary (
  U_ID VARCHAR(50),
  emp_code INT,
  year1 INT,
  year2 INT,
  LeaveOrder INT,
  LeaveType VARCHAR(10),
  Open_Leave DECIMAL(18,2),
  Incr_Leave DECIMAL(18,2),
  Credit_Leave DECIMAL(18,2),
  Used_Leave DECIMAL(18,2),
  Ench_Leave DECIMAL(18,2),
  Bal_Leave DECIMAL(18,2)
);

-- 006 EmpInfoEdit: an employee's requests to change his contact details (EmpInfoReq) and flags.
CREATE TABLE IF NOT EXISTS EmpInfoReq (
  ReqId INT NOT NULL,
  emp_code INT,
  ReqDate DATETIME,
  ReqTime DATETIME,
  loc_add1 VARCHAR(100),
  loc_add2 VARCHAR(100),
  loc_add3 VARCHAR(100),
  loc_add4 VARCHAR(100),
  per_add1 VARCHAR(100),
  per_add2 VARCHAR(100),
  per_add3 VARCHAR(100),
  per_add4 VARCHAR(100),
  off_tel VARCHAR(100),
  ext_no VARCHAR(100),
  mob_tel VARCHAR(100),
  tel_no VARCHAR(100),
  per_tel VARCHAR(100),
  marital_status VARCHAR(100),
  CityName VARCHAR(100),
  DistrictName VARCHAR(100),
  StateName VARCHAR(100),
  PinCode VARCHAR(100),
  p_Pin VARCHAR(100),
  p_City VARCHAR(100),
  p_dist VARCHAR(100),
  p_state VARCHAR(100),
  Email VARCHAR(100),
  AltEmailID VARCHAR(100),
  Child VARCHAR(100),
  father_name VARCHAR(100),
  Husband_name VARCHAR(100),
  bank_acno VARCHAR(100),
  AadharNo_New VARCHAR(100),
  pan_no_new VARCHAR(100),
  UanNo VARCHAR(100),
  ApproveFlag CHAR(1),
  ApproverCode INT,
  ApproveDate DATETIME,
  ApproveTime DATETIME,
  ApproverRemark VARCHAR(500),
  PRIMARY KEY (ReqId)
);

CREATE TABLE IF NOT EXISTS EmpflagSett_req (
  ReqId INT NOT NULL,
  emp_code INT,
  ReqDate DATETIME,
  ApproveFlag CHAR(1),
  ApproverCode INT,
  ApproveDate DATETIME,
  ApproverRemark VARCHAR(500),
  PRIMARY KEY (ReqId)
);

-- 006 EmpInfoEdit: an employee's languages and skills (asked for in the Req tables), degrees, universities.
CREATE TABLE IF NOT EXISTS EmpLangReq (
  RequestId INT,
  emp_code INT,
  Lang_Id INT,
  Fluency VARCHAR(50),
  Competency VARCHAR(50),
  UploadID INT
);

CREATE TABLE IF NOT EXISTS EmpSkill (
  emp_code INT,
  SkillId INT,
  ExpYear DECIMAL(18,2),
  Competency VARCHAR(50),
  UploadID INT
);

CREATE TABLE IF NOT EXISTS EmpSkillReq (
  RequestId INT,
  emp_code INT,
  SkillId INT,
  ExpYear DECIMAL(18,2),
  Competency VARCHAR(50),
  UploadID INT
);

CREATE TABLE IF NOT EXISTS EmpDegree (
  DegreeName VARCHAR(100)
);

CREATE TABLE IF NOT EXISTS EmpUniversity (
  UniversityName VARCHAR(100)
);

-- 006 EmpInfoEdit.GetFieldList: the groups an employee is put in (attendance, expense, PMS, team, shift, ...).
CREATE TABLE IF NOT EXISTS EmpAttenControl (
  emp_code INT,
  AttenGroup_code INT
);

CREATE TABLE IF NOT EXISTS EmpExpControl (
  emp_code INT,
  expgroup_code INT
);

CREATE TABLE IF NOT EXISTS ExpenseGroup (
  ExpGroup_code INT
);

CREATE TABLE IF NOT EXISTS EmpPMSCategoryControl (
  emp_code INT,
  catcode INT
);

CREATE TABLE IF NOT EXISTS EmpTrControl (
  emp_code INT,
  TrGroup_code INT
);

CREATE TABLE IF NOT EXISTS EmpRequestControl (
  emp_code INT,
  RDGroupId INT
);

CREATE TABLE IF NOT EXISTS EmpDisControl (
  emp_code INT,
  DisGroupId INT
);

CREATE TABLE IF NOT EXISTS EmpTeams (
  emp_code INT,
  TMId INT
);

CREATE TABLE IF NOT EXISTS EmpShift (
  emp_code INT,
  Shift_Name VARCHAR(50)
);

CREATE TABLE IF NOT EXISTS EmpAuthority (
  emp_code INT,
  GroupID INT
);

CREATE TABLE IF NOT EXISTS EmpMultiCardPunchControl (
  emp_code INT
);

CREATE TABLE IF NOT EXISTS EmployeeBioMatricTemplate (
  emp_code INT,
  docno INT
);

-- 006 EmpInfoEdit / SearchData: expense groups and cities, a HOD's fund groups and the batches given them.
CREATE TABLE IF NOT EXISTS ExpenseGroupMast (
  ExpenseGroupId INT NOT NULL,
  ExpenseGroupName VARCHAR(100),
  PRIMARY KEY (ExpenseGroupId)
);

CREATE TABLE IF NOT EXISTS ExpenseCityMaster (
  CityID INT NOT NULL,
  CityName VARCHAR(100),
  CityTypeID INT,
  PRIMARY KEY (CityID)
);

CREATE TABLE IF NOT EXISTS FundGroup (
  FundGroupId INT NOT NULL,
  FundGroupName VARCHAR(100),
  FundGroupRemark VARCHAR(500),
  Emp_Code_HOD INT,
  PRIMARY KEY (FundGroupId)
);

CREATE TABLE IF NOT EXISTS FundBatch (
  FundBatchId INT NOT NULL,
  FundBatchName VARCHAR(100),
  FundTotalAmt DECIMAL(18,2),
  Remark VARCHAR(500),
  FundAllocationDt DATETIME,
  IsClosed INT,
  PRIMARY KEY (FundBatchId)
);

CREATE TABLE IF NOT EXISTS FundBatchTrans (
  FundBatchId INT,
  FundGroupId INT,
  Emp_Code_HOD INT,
  FundAmt DECIMAL(18,2),
  IsSubmitted INT
);

CREATE TABLE IF NOT EXISTS FundAllocation (
  FundGroupId INT,
  FundBatchId INT
);

-- 006 EmpInfo: an employee's Gulf documents (iqama, Aramco id and car pass, UAE card and contract).
CREATE TABLE IF NOT EXISTS EmpInfo_Int (
  Emp_code INT NOT NULL,
  Iqama_no VARCHAR(50),
  Iqama_IssueDate DATETIME,
  Iqama_ExpDate DATETIME,
  Iqama_IssuePlace VARCHAR(100),
  Iqama_Status VARCHAR(50),
  AramcoId_No VARCHAR(50),
  AramcoId_IssueDate DATETIME,
  AramcoId_ExpDate DATETIME,
  AramcoId_IssuePlace VARCHAR(100),
  AramcoId_Status VARCHAR(50),
  AramcoCar_No VARCHAR(50),
  AramcoCar_IssueDate DATETIME,
  AramcoCar_ExpDate DATETIME,
  AramcoCar_IssuePlace VARCHAR(100),
  AramcoCar_Status VARCHAR(50),
  SponsorId_UAE INT,
  EmiratesId_UAE VARCHAR(50),
  CardNumber_UAE VARCHAR(50),
  IssueDate_UAE DATETIME,
  ExpiryDate_UAE DATETIME,
  MotherName_UAE VARCHAR(100),
  CountryId INT,
  PayMode_UAE VARCHAR(20),
  ExitType_UAE VARCHAR(20),
  ContractType_UAE VARCHAR(20),
  PRIMARY KEY (Emp_code)
);

-- 006 EmpInfoEdit: the HR person who takes a new joiner through his onboarding, and its status.
CREATE TABLE IF NOT EXISTS EmpInfo_Onboard (
  Onboard_EmpCode INT NOT NULL,
  HR_Onboard_EmpCode INT,
  Onboard_Status INT,
  PRIMARY KEY (Onboard_EmpCode)
);

-- 006 SearchData / 009 QuestionModule: exit (resignation) requests and their question sheets.
CREATE TABLE IF NOT EXISTS EmpExitReq (
  SrNo INT NOT NULL,
  emp_code INT,
  HeadEmp_code INT,
  ReasonId INT,
  ResigPropDt DATETIME,
  LastWorkingDt DATETIME,
  Hrcomments VARCHAR(500),
  ApproveFlag INT,
  ApprovedDt DATETIME,
  IsRevoke INT,
  RevokeDt DATETIME,
  Revoke_empcode INT,
  Revoke_remark VARCHAR(500),
  Qsheet_id INT,
  PostQsheet_id INT,
  PRIMARY KEY (SrNo)
);

-- 006 HomePageComp: the menus of an employee or a payroll user (Admin), and the areas he may see.
CREATE TABLE IF NOT EXISTS EmpWebPersonalize (
  Emp_code INT NOT NULL,
  MenuIds TEXT,
  EmpRemark VARCHAR(500),
  AllowGR VARCHAR(500),
  AllowBR VARCHAR(500),
  AllowDEPT VARCHAR(500),
  AllowDIV VARCHAR(500),
  AllowGRP VARCHAR(500),
  AllowUNIT VARCHAR(500),
  AllowCAT VARCHAR(500),
  RestrictGR VARCHAR(500),
  RestrictBR VARCHAR(500),
  RestrictDEPT VARCHAR(500),
  RestrictDIV VARCHAR(500),
  RestrictGRP VARCHAR(500),
  RestrictUNIT VARCHAR(500),
  RestrictCAT VARCHAR(500),
  PRIMARY KEY (Emp_code)
);

CREATE TABLE IF NOT EXISTS EmpWebPersonalizeAdmin (
  Emp_code INT NOT NULL,
  MenuIds TEXT,
  EmpRemark VARCHAR(500),
  PRIMARY KEY (Emp_code)
);

-- 006 HomePageComp: the new features of a web version and where each is shown.
CREATE TABLE IF NOT EXISTS FeatureListInfo (
  FeatureId INT NOT NULL,
  SrId_menu INT,
  WebVersion VARCHAR(20),
  FeatureTag VARCHAR(100),
  FieldCaption VARCHAR(200),
  FeatureDesc VARCHAR(500),
  IsVisible TINYINT,
  subLinkUrl VARCHAR(200),
  PRIMARY KEY (FeatureId)
);

-- 006 TaxProjection / Payslip: LTA exemption by year, form 16 issued, the CTC note, past months' pay.
CREATE TABLE IF NOT EXISTS EmpLTA (
  Emp_Code INT,
  Col_code VARCHAR(20),
  ExmpYear INT,
  Exempted VARCHAR(1)
);

CREATE TABLE IF NOT EXISTS Form16 (
  emp_code INT,
  ForYear INT
);

CREATE TABLE IF NOT EXISTS EmpNoteMast (
  emp_code INT NOT NULL,
  CTCNote VARCHAR(500),
  PRIMARY KEY (emp_code)
);

CREATE TABLE IF NOT EXISTS EmpPayHis (
  emp_code INT,
  mnth_year INT,
  gr_code VARCHAR(20),
  BASIC DECIMAL(18,2)
);

-- 006 HomePageComp / 009 WorkFlowRules: flexi basket requests and loan adjustments.
CREATE TABLE IF NOT EXISTS FlexiBasketMast (
  emp_code INT,
  ReqDate DATETIME,
  AllocatedAmt DECIMAL(18,2),
  AppStatus VARCHAR(2),
  SubmitToHOD INT
);

CREATE TABLE IF NOT EXISTS FlexiBasketTrans (
  emp_code INT
);

CREATE TABLE IF NOT EXISTS LoanAdjTrans (
  TransNo INT NOT NULL,
  RequestDt DATETIME,
  PRIMARY KEY (TransNo)
);

-- 006 HomePageComp: other modules' tables that HR clears (expense details and city types, leave planner).
CREATE TABLE IF NOT EXISTS ExpenseDetail (
  emp_code INT
);

CREATE TABLE IF NOT EXISTS ExpenseCityType (
  CityTypeID INT
);

CREATE TABLE IF NOT EXISTS LeavePlannerMast (
  emp_code INT
);

-- 006 SearchData / HomePageComp: appraisal goals, their categories and library, tasks and achievements.
CREATE TABLE IF NOT EXISTS GoalMast (
  GoalId INT NOT NULL,
  GoalType INT,
  GoalDef VARCHAR(300),
  GoalDesc TEXT,
  PMSCategoryId INT,
  GoalCategoryId INT,
  PRIMARY KEY (GoalId)
);

CREATE TABLE IF NOT EXISTS GoalCategory (
  GoalCategoryId INT NOT NULL,
  GoalCategoryName VARCHAR(100),
  PRIMARY KEY (GoalCategoryId)
);

CREATE TABLE IF NOT EXISTS GoalMastLib (
  GoalDef VARCHAR(300)
);

CREATE TABLE IF NOT EXISTS GoalTaskMast (
  GoalTaskId INT NOT NULL,
  AppId INT,
  PRIMARY KEY (GoalTaskId)
);

CREATE TABLE IF NOT EXISTS GoalTaskAchiveMast (
  GoalTaskId INT
);

CREATE TABLE IF NOT EXISTS GoalAchieveList (
  AppraisalAppId INT
);

-- 006 SearchData / HomePageComp: recruitment (job descriptions, roles, skills, budget, interviews and rounds).
CREATE TABLE IF NOT EXISTS JDMaster (
  JDId INT NOT NULL,
  JDName VARCHAR(100),
  PRIMARY KEY (JDId)
);

CREATE TABLE IF NOT EXISTS JDRoles (
  JDId INT,
  JobRoleId INT
);

CREATE TABLE IF NOT EXISTS JobRoleMaster (
  JobRoleId INT NOT NULL,
  JobRoleName VARCHAR(100),
  PRIMARY KEY (JobRoleId)
);

CREATE TABLE IF NOT EXISTS JobSkills (
  JobRoleId INT,
  SkillId INT
);

CREATE TABLE IF NOT EXISTS EmpRecrBudget (
  BudgetId INT NOT NULL,
  BudgetDate DATETIME,
  EmpCount INT,
  Remark VARCHAR(500),
  PRIMARY KEY (BudgetId)
);

CREATE TABLE IF NOT EXISTS InterviewMaster (
  InterviewID INT NOT NULL,
  VacancyId INT,
  PRIMARY KEY (InterviewID)
);

CREATE TABLE IF NOT EXISTS InterviewPanelCategory (
  PanelCatID INT NOT NULL,
  PRIMARY KEY (PanelCatID)
);

CREATE TABLE IF NOT EXISTS InterviewRoundTrans (
  InterviewID INT,
  PanelCatID INT,
  Emp_Code INT,
  RoundDt DATETIME,
  Roundtime DATETIME,
  Qsheet_Id INT
);

-- 006 EmpPersonalDetail / EmployeeReportWriter: letters published to an employee, liabilities, comments.
CREATE TABLE IF NOT EXISTS LetterInfo (
  emp_code INT,
  Category VARCHAR(100),
  GeneratedDT DATETIME,
  Remark VARCHAR(500),
  FileName VARCHAR(200),
  LetterSourceType VARCHAR(20),
  IsWebPublish INT
);

CREATE TABLE IF NOT EXISTS Liabilities (
  InstName VARCHAR(100),
  Amount DECIMAL(18,2),
  Purpose VARCHAR(200),
  ExpDate DATETIME
);

CREATE TABLE IF NOT EXISTS EmpComments (
  CommentName VARCHAR(100),
  Action1 VARCHAR(100)
);

-- 009 WorkFlowRules.IsApproverInWorkflow: the interviewers (approvers in recruitment).
CREATE TABLE IF NOT EXISTS InterviewPanel (
  emp_code INT
);

-- 002 DBSettings / 004 ReadApiSettings: the admin database's recalculation schedule and client databases.
CREATE TABLE IF NOT EXISTS SpineSch (
  SchId INT NOT NULL,
  SchService VARCHAR(10),
  SchTime DATETIME,
  SchServicePara VARCHAR(50)
);

-- 002 DailyAttendance.SaveServiceRunDt: the days the service ran, by module.
CREATE TABLE IF NOT EXISTS ServiceRunDt (
  Module INT,
  Dt DATETIME
);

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

-- 001 Shifts.GetShiftAdditionalRules: a shift's extra rules, run in order on each recalculated day (UpdateValues where CondValues).
CREATE TABLE IF NOT EXISTS ShiftAdditionalRules (
  RuleId INT NOT NULL,
  ShiftId INT,
  OrderNo INT,
  UpdateValues VARCHAR(500),
  CondValues VARCHAR(500),
  IsActive INT,
  RuleRemark VARCHAR(500),
  ExecDayLock INT,
  PRIMARY KEY (RuleId)
);

-- 001 DailyAttendance.GetEmergencyTeamEmpCount / 006 SearchData.MultiGroupMaster: the kinds of multi-groups.
CREATE TABLE IF NOT EXISTS MultiGroupTypeMaster (
  ID INT NOT NULL,
  GroupName VARCHAR(100),
  GroupCaption VARCHAR(100),
  PRIMARY KEY (ID)
);

-- 001 TimeSheet.SaveProjectDept: the project departments timesheets are kept for.
CREATE TABLE IF NOT EXISTS ProjectDept (
  ProjectDeptID INT NOT NULL,
  ProjectDeptName VARCHAR(100),
  ProjectDeptDesc VARCHAR(500),
  PRIMARY KEY (ProjectDeptID)
);

-- 006 HomePageComp.SaveSMTPConfig / SaveSMSConfig / SaveMobileStdSetting: mail server, SMS gateway and mobile location settings (admin database).
CREATE TABLE IF NOT EXISTS SMTPConfig (
  Host VARCHAR(100),
  Port INT,
  UserName VARCHAR(100),
  Password VARCHAR(150),
  EnableSSL INT,
  LastModifiedDate DATETIME,
  EnableTLS12 VARCHAR(10)
);

CREATE TABLE IF NOT EXISTS SMSConfig (
  SMSUrl VARCHAR(200),
  SenderIdPar VARCHAR(100),
  SenderIdVal VARCHAR(100),
  UserIdPar VARCHAR(100),
  UserIdVal VARCHAR(100),
  PassPar VARCHAR(100),
  PassVal VARCHAR(100),
  MobPar VARCHAR(100),
  MsgPar VARCHAR(100),
  MobNoPrePar VARCHAR(100),
  LastModifiedDate DATETIME
);

CREATE TABLE IF NOT EXISTS MobileStdSetting (
  LocationKeyVendor VARCHAR(200),
  GeoAPI VARCHAR(255),
  LastModifiedDate DATETIME
);

-- 006 HomePageComp.DeleteforPMSeRecordss: offences and medical records of employees, cleared from the PMS.
CREATE TABLE IF NOT EXISTS Offence (
  OffenceName VARCHAR(100),
  Action1 VARCHAR(255)
);

CREATE TABLE IF NOT EXISTS Medical (
  Emp_Code INT
);

-- 006 SearchData.GetExpenseHead / HomePageComp.DeleteforExpense: expense heads and the expense groups, travel and city types they are assigned to.
CREATE TABLE IF NOT EXISTS OtherExpense (
  ExpenseID INT NOT NULL,
  ExpenseName VARCHAR(100),
  PRIMARY KEY (ExpenseID)
);

CREATE TABLE IF NOT EXISTS OthExpenseAssign (
  ExpenseID INT,
  ExpenseGroupID INT,
  TravelTypeID INT,
  CityTypeID INT
);

-- 006 SearchData / EmpInfoEdit / HomePageComp: look-up masters (modules, PMS categories, request groups, skills, sponsors, coded values, appraisal years).
CREATE TABLE IF NOT EXISTS ModuleMast (
  ModuleID INT NOT NULL,
  ModuleName VARCHAR(100),
  IsGrid VARCHAR(5),
  PRIMARY KEY (ModuleID)
);

CREATE TABLE IF NOT EXISTS PMSCategory (
  PMSCategoryId INT NOT NULL,
  PMSCategoryName VARCHAR(100),
  CatCode INT,
  PRIMARY KEY (PMSCategoryId)
);

CREATE TABLE IF NOT EXISTS RequestDeskGroup (
  RDGroupId INT NOT NULL,
  PRIMARY KEY (RDGroupId)
);

CREATE TABLE IF NOT EXISTS QueryHRCategory (
  QueHRCategoryId INT NOT NULL,
  QueHRCategoryName VARCHAR(100),
  IsMultiFlow INT,
  WorkModule_id INT,
  PRIMARY KEY (QueHRCategoryId)
);

CREATE TABLE IF NOT EXISTS QueryHRSubCategory (
  QueryHRCategoryId INT
);

CREATE TABLE IF NOT EXISTS QueryRequestGroupMast (
  QueryRequestGroupId INT NOT NULL,
  QueryRequestGroupName VARCHAR(100),
  PRIMARY KEY (QueryRequestGroupId)
);

CREATE TABLE IF NOT EXISTS SkillMast (
  SkillId INT NOT NULL,
  SkillName VARCHAR(100),
  PRIMARY KEY (SkillId)
);

CREATE TABLE IF NOT EXISTS SponsorMaster (
  SponsorId_UAE INT NOT NULL,
  SponsorName VARCHAR(100),
  PRIMARY KEY (SponsorId_UAE)
);

CREATE TABLE IF NOT EXISTS Shift (
  Shift_Name VARCHAR(50)
);

CREATE TABLE IF NOT EXISTS SpineVariableMaster (
  VariableName VARCHAR(100),
  Value VARCHAR(50),
  ValueData VARCHAR(100)
);

CREATE TABLE IF NOT EXISTS PastAppraisalInfo (
  Year INT
);

-- 006 EmpPersonalDetail / EmpInfoEdit: an employee's nominees, qualifications, previous jobs, family passports, social work, and his requests.
CREATE TABLE IF NOT EXISTS PFNominee (
  SrNo INT NOT NULL,
  emp_code INT,
  NomineeName VARCHAR(100),
  NomineeRel VARCHAR(50),
  NomineeDate DATETIME,
  NomineePer DECIMAL(18,2),
  NomineeBirthDate DATETIME,
  NomineeAddress VARCHAR(500),
  NomineeGuardian VARCHAR(100),
  NomineeGuardianAddress VARCHAR(500),
  NomineeStayingWith VARCHAR(1),
  NomineeType VARCHAR(1),
  NomSubType VARCHAR(1),
  IsMinor VARCHAR(1),
  UploadID INT,
  NomineeAadhaarNo VARCHAR(20),
  PRIMARY KEY (SrNo)
);

CREATE TABLE IF NOT EXISTS PFNomineeReq (
  SrNo INT NOT NULL,
  RequestId INT,
  emp_code INT,
  NomineeName VARCHAR(100),
  NomineeRel VARCHAR(50),
  NomineeDate DATETIME,
  NomineePer DECIMAL(18,2),
  NomineeBirthDate DATETIME,
  NomineeAddress VARCHAR(500),
  NomineeGuardian VARCHAR(100),
  NomineeGuardianAddress VARCHAR(500),
  NomineeStayingWith VARCHAR(1),
  NomineeType VARCHAR(1),
  NomSubType VARCHAR(1),
  IsMinor VARCHAR(1),
  UploadID INT,
  NomineeAadhaarNo VARCHAR(20),
  PRIMARY KEY (SrNo)
);

CREATE TABLE IF NOT EXISTS Qualification (
  Srno INT NOT NULL,
  Emp_code INT,
  Degree VARCHAR(100),
  University VARCHAR(100),
  Institute VARCHAR(100),
  Year VARCHAR(10),
  Specification VARCHAR(100),
  Grade VARCHAR(20),
  UploadId INT,
  Location VARCHAR(100),
  Duration VARCHAR(50),
  UniType INT,
  CourseType INT,
  PRIMARY KEY (Srno)
);

CREATE TABLE IF NOT EXISTS QualificationReq (
  Srno INT NOT NULL,
  RequestId INT,
  Emp_code INT,
  Degree VARCHAR(100),
  University VARCHAR(100),
  Institute VARCHAR(100),
  Year VARCHAR(10),
  Specification VARCHAR(100),
  Grade VARCHAR(20),
  UploadId INT,
  Location VARCHAR(100),
  Duration VARCHAR(50),
  UniType INT,
  CourseType INT,
  PRIMARY KEY (Srno)
);

CREATE TABLE IF NOT EXISTS pre_exp (
  trans_no INT NOT NULL,
  emp_code INT,
  co_name VARCHAR(100),
  co_add1 VARCHAR(100),
  co_add2 VARCHAR(100),
  co_add3 VARCHAR(100),
  join_dt DATETIME,
  left_dt DATETIME,
  sal_annual DECIMAL(18,2),
  desig VARCHAR(100),
  UploadID INT,
  PRIMARY KEY (trans_no)
);

CREATE TABLE IF NOT EXISTS Pre_ExpReq (
  trans_no INT NOT NULL,
  RequestId INT,
  emp_code INT,
  co_name VARCHAR(100),
  co_add1 VARCHAR(100),
  co_add2 VARCHAR(100),
  co_add3 VARCHAR(100),
  join_dt DATETIME,
  left_dt DATETIME,
  sal_annual DECIMAL(18,2),
  desig VARCHAR(100),
  UploadID INT,
  AttachDoc VARCHAR(200),
  PRIMARY KEY (trans_no)
);

CREATE TABLE IF NOT EXISTS PassportDetail_Family (
  SrNo INT NOT NULL,
  emp_code INT,
  Mem_Id INT,
  PassportNo VARCHAR(50),
  IssuedDate DATETIME,
  IssuePlace VARCHAR(100),
  Emigration VARCHAR(50),
  ExpiryDate DATETIME,
  Passport_Nationality VARCHAR(50),
  PRIMARY KEY (SrNo)
);

CREATE TABLE IF NOT EXISTS Passport_Self_FamDetails (
  SrNo INT,
  emp_code INT,
  MemName VARCHAR(100),
  PassportNo VARCHAR(50),
  IssuedDate DATETIME,
  IssuePlace VARCHAR(100),
  Emigration VARCHAR(50),
  ExpiryDate DATETIME,
  Passport_Nationality VARCHAR(50),
  SortOrder INT,
  PassportDoc VARCHAR(200)
);

CREATE TABLE IF NOT EXISTS SocialResp (
  emp_code INT,
  InstName VARCHAR(100),
  Post VARCHAR(100),
  Duration VARCHAR(50)
);

-- 006 EmployeeReportWriter.OtherFieldList: an employee's insurance policies, the loans he stands surety for, his relatives in the organisation.
CREATE TABLE IF NOT EXISTS Policies (
  emp_code INT,
  CoName VARCHAR(100),
  PolicyNo VARCHAR(50),
  PolicyName VARCHAR(100),
  PlanName VARCHAR(100),
  PlanNo VARCHAR(50),
  Amount DECIMAL(18,2),
  PremiumAmt DECIMAL(18,2),
  StDate DATETIME,
  LastDate DATETIME,
  PolicyType VARCHAR(50),
  PrMnth1 DECIMAL(18,2),
  PrMnth2 DECIMAL(18,2),
  PrMnth3 DECIMAL(18,2),
  PrMnth4 DECIMAL(18,2),
  PrMnth5 DECIMAL(18,2),
  PrMnth6 DECIMAL(18,2),
  PrMnth7 DECIMAL(18,2),
  PrMnth8 DECIMAL(18,2),
  PrMnth9 DECIMAL(18,2),
  PrMnth10 DECIMAL(18,2),
  PrMnth11 DECIMAL(18,2),
  PrMnth12 DECIMAL(18,2)
);

CREATE TABLE IF NOT EXISTS Sureties (
  emp_code INT,
  BorrowerName VARCHAR(100),
  BankName VARCHAR(100),
  Amount DECIMAL(18,2),
  StandsOn VARCHAR(100),
  DischargePeriod VARCHAR(50)
);

CREATE TABLE IF NOT EXISTS RelInOrg (
  emp_code INT,
  RelName VARCHAR(100),
  Relation VARCHAR(50)
);

-- 006 Payslip.PayslipDed / PayslipVariables: the payslip's deduction and variable lines (d1..d60, v1..v60: the pay columns).
CREATE TABLE IF NOT EXISTS PayslipDed (
  emp_code INT,
  salYear INT,
  col_code VARCHAR(20),
  col_name VARCHAR(100),
  suptype VARCHAR(1),
  supsubtype VARCHAR(1),
  intype VARCHAR(1),
  ColOrder INT,
  slip INT,
  Webflag INT,
  d1 DECIMAL(18,2),
  d2 DECIMAL(18,2),
  d3 DECIMAL(18,2),
  d4 DECIMAL(18,2),
  d5 DECIMAL(18,2),
  d6 DECIMAL(18,2),
  d7 DECIMAL(18,2),
  d8 DECIMAL(18,2),
  d9 DECIMAL(18,2),
  d10 DECIMAL(18,2),
  d11 DECIMAL(18,2),
  d12 DECIMAL(18,2),
  d13 DECIMAL(18,2),
  d14 DECIMAL(18,2),
  d15 DECIMAL(18,2),
  d16 DECIMAL(18,2),
  d17 DECIMAL(18,2),
  d18 DECIMAL(18,2),
  d19 DECIMAL(18,2),
  d20 DECIMAL(18,2),
  d21 DECIMAL(18,2),
  d22 DECIMAL(18,2),
  d23 DECIMAL(18,2),
  d24 DECIMAL(18,2),
  d25 DECIMAL(18,2),
  d26 DECIMAL(18,2),
  d27 DECIMAL(18,2),
  d28 DECIMAL(18,2),
  d29 DECIMAL(18,2),
  d30 DECIMAL(18,2),
  d31 DECIMAL(18,2),
  d32 DECIMAL(18,2),
  d33 DECIMAL(18,2),
  d34 DECIMAL(18,2),
  d35 DECIMAL(18,2),
  d36 DECIMAL(18,2),
  d37 DECIMAL(18,2),
  d38 DECIMAL(18,2),
  d39 DECIMAL(18,2),
  d40 DECIMAL(18,2),
  d41 DECIMAL(18,2),
  d42 DECIMAL(18,2),
  d43 DECIMAL(18,2),
  d44 DECIMAL(18,2),
  d45 DECIMAL(18,2),
  d46 DECIMAL(18,2),
  d47 DECIMAL(18,2),
  d48 DECIMAL(18,2),
  d49 DECIMAL(18,2),
  d50 DECIMAL(18,2),
  d51 DECIMAL(18,2),
  d52 DECIMAL(18,2),
  d53 DECIMAL(18,2),
  d54 DECIMAL(18,2),
  d55 DECIMAL(18,2),
  d56 DECIMAL(18,2),
  d57 DECIMAL(18,2),
  d58 DECIMAL(18,2),
  d59 DECIMAL(18,2),
  d60 DECIMAL(18,2)
);

CREATE TABLE IF NOT EXISTS PayslipVar (
  emp_code INT,
  salYear INT,
  col_code VARCHAR(20),
  col_name VARCHAR(100),
  suptype VARCHAR(1),
  supsubtype VARCHAR(1),
  intype VARCHAR(1),
  ColOrder INT,
  slip INT,
  v1 DECIMAL(18,2),
  v2 DECIMAL(18,2),
  v3 DECIMAL(18,2),
  v4 DECIMAL(18,2),
  v5 DECIMAL(18,2),
  v6 DECIMAL(18,2),
  v7 DECIMAL(18,2),
  v8 DECIMAL(18,2),
  v9 DECIMAL(18,2),
  v10 DECIMAL(18,2),
  v11 DECIMAL(18,2),
  v12 DECIMAL(18,2),
  v13 DECIMAL(18,2),
  v14 DECIMAL(18,2),
  v15 DECIMAL(18,2),
  v16 DECIMAL(18,2),
  v17 DECIMAL(18,2),
  v18 DECIMAL(18,2),
  v19 DECIMAL(18,2),
  v20 DECIMAL(18,2),
  v21 DECIMAL(18,2),
  v22 DECIMAL(18,2),
  v23 DECIMAL(18,2),
  v24 DECIMAL(18,2),
  v25 DECIMAL(18,2),
  v26 DECIMAL(18,2),
  v27 DECIMAL(18,2),
  v28 DECIMAL(18,2),
  v29 DECIMAL(18,2),
  v30 DECIMAL(18,2),
  v31 DECIMAL(18,2),
  v32 DECIMAL(18,2),
  v33 DECIMAL(18,2),
  v34 DECIMAL(18,2),
  v35 DECIMAL(18,2),
  v36 DECIMAL(18,2),
  v37 DECIMAL(18,2),
  v38 DECIMAL(18,2),
  v39 DECIMAL(18,2),
  v40 DECIMAL(18,2),
  v41 DECIMAL(18,2),
  v42 DECIMAL(18,2),
  v43 DECIMAL(18,2),
  v44 DECIMAL(18,2),
  v45 DECIMAL(18,2),
  v46 DECIMAL(18,2),
  v47 DECIMAL(18,2),
  v48 DECIMAL(18,2),
  v49 DECIMAL(18,2),
  v50 DECIMAL(18,2),
  v51 DECIMAL(18,2),
  v52 DECIMAL(18,2),
  v53 DECIMAL(18,2),
  v54 DECIMAL(18,2),
  v55 DECIMAL(18,2),
  v56 DECIMAL(18,2),
  v57 DECIMAL(18,2),
  v58 DECIMAL(18,2),
  v59 DECIMAL(18,2),
  v60 DECIMAL(18,2)
);

-- 006 TaxProjection.CalcPTax / PFCalculationReport / GetSuperAnnuation: professional tax slabs, the PF ledger and its openings, superannuation.
CREATE TABLE IF NOT EXISTS slab_mast (
  State_ID INT,
  gr_code VARCHAR(20),
  mnth_yr INT,
  calc_on VARCHAR(500),
  sal_from DECIMAL(18,2),
  sal_to DECIMAL(18,2),
  frmla DECIMAL(18,2),
  frmla_W DECIMAL(18,2),
  frmla_01 DECIMAL(18,2),
  frmla_02 DECIMAL(18,2),
  frmla_03 DECIMAL(18,2),
  frmla_04 DECIMAL(18,2),
  frmla_05 DECIMAL(18,2),
  frmla_06 DECIMAL(18,2),
  frmla_07 DECIMAL(18,2),
  frmla_08 DECIMAL(18,2),
  frmla_09 DECIMAL(18,2),
  frmla_10 DECIMAL(18,2),
  frmla_11 DECIMAL(18,2),
  frmla_12 DECIMAL(18,2),
  frmla_W_01 DECIMAL(18,2),
  frmla_W_02 DECIMAL(18,2),
  frmla_W_03 DECIMAL(18,2),
  frmla_W_04 DECIMAL(18,2),
  frmla_W_05 DECIMAL(18,2),
  frmla_W_06 DECIMAL(18,2),
  frmla_W_07 DECIMAL(18,2),
  frmla_W_08 DECIMAL(18,2),
  frmla_W_09 DECIMAL(18,2),
  frmla_W_10 DECIMAL(18,2),
  frmla_W_11 DECIMAL(18,2),
  frmla_W_12 DECIMAL(18,2)
);

CREATE TABLE IF NOT EXISTS PFTrans (
  emp_code INT,
  Dt DATETIME,
  Amt DECIMAL(18,2),
  PFType VARCHAR(1),
  EntryType VARCHAR(1),
  Narration VARCHAR(200),
  ContType VARCHAR(1)
);

CREATE TABLE IF NOT EXISTS PFTransOPN (
  emp_code INT,
  Dt DATETIME,
  Amt DECIMAL(18,2),
  PFType VARCHAR(1),
  EntryType VARCHAR(1),
  Narration VARCHAR(200),
  ContType VARCHAR(1)
);

CREATE TABLE IF NOT EXISTS SuperAnnuation (
  TransNo INT NOT NULL,
  emp_code INT,
  FromYear VARCHAR(10),
  ToYear VARCHAR(10),
  FundName VARCHAR(100),
  StartDate DATETIME,
  EndDate DATETIME,
  dt DATETIME,
  Amt DECIMAL(18,2),
  AvgRate DECIMAL(18,2),
  TdsDeduct DECIMAL(18,2),
  IncludeTds INT,
  PRIMARY KEY (TransNo)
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

CREATE TABLE IF NOT EXISTS TaxSlabNew (
  f_year INT,
  t_year INT,
  IncomeFrom DOUBLE,
  IncomeTo DOUBLE,
  Rate DOUBLE,
  Surcharge DOUBLE,
  Cess DOUBLE,
  HCess DOUBLE
);

-- 006 ThoughtDef / HomePageComp: polls (for everyone, or for the listed grades, branches, ...)
-- and who has voted.
CREATE TABLE IF NOT EXISTS PollMast (
  PollId INT NOT NULL,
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
  UnitIds VARCHAR(500),
  PRIMARY KEY (PollId)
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
  TaxDecAmt DOUBLE,
  CTCAmt DECIMAL(18,2),
  Increment_col_code VARCHAR(20)
);

-- 006 ReimMast: the vouchers of a reimbursement head, and a grade's heads projected for tax.
CREATE TABLE IF NOT EXISTS reim_trans (
  emp_code INT,
  col_code VARCHAR(20),
  transdate DATETIME,
  Amt_Approve DOUBLE,
  Narration VARCHAR(500)
);

CREATE TABLE IF NOT EXISTS stdreim (
  gr_code VARCHAR(20),
  col_code VARCHAR(20),
  ProjBasedon INT
);

-- 006 AccessUD: who uses a licensed module (reimbursement: WebReimMast) and the module's user
-- list (Reim_UD: User_Val 1 = user, Key_Val = the encoded pair that guards it).
CREATE TABLE IF NOT EXISTS WebReimMast (
  emp_code INT,
  SrNo INT,
  VouchDate DATETIME
);

CREATE TABLE IF NOT EXISTS Reim_UD (
  emp_code INT NOT NULL,
  User_Val INT,
  Key_Val VARCHAR(100),
  PRIMARY KEY (emp_code)
);

-- 006 AccessUD.ValidateAllUsers_UD: the other modules' user lists it checks, and the day's
-- verdict of each list (module, verdict, date: all encoded).
CREATE TABLE IF NOT EXISTS EXPENSE_UD (
  emp_code INT NOT NULL,
  User_Val INT,
  Key_Val VARCHAR(100),
  PRIMARY KEY (emp_code)
);

CREATE TABLE IF NOT EXISTS PMS_UD (
  emp_code INT NOT NULL,
  User_Val INT,
  Key_Val VARCHAR(100),
  PRIMARY KEY (emp_code)
);

CREATE TABLE IF NOT EXISTS TimeSheet_UD (
  emp_code INT NOT NULL,
  User_Val INT,
  Key_Val VARCHAR(100),
  PRIMARY KEY (emp_code)
);

CREATE TABLE IF NOT EXISTS TravelDesk_UD (
  emp_code INT NOT NULL,
  User_Val INT,
  Key_Val VARCHAR(100),
  PRIMARY KEY (emp_code)
);

CREATE TABLE IF NOT EXISTS UD_8a6b29ab23b1433fbe741a70 (
  bb5143c8676b435188b0f9b55 VARCHAR(200),
  fe7af19bd10a443080f172d66 VARCHAR(500),
  b5837f5d6e1e4961957f5eed7 VARCHAR(200)
);

-- 006 ThoughtDef: the thought of the day, one a calendar day.
CREATE TABLE IF NOT EXISTS ThoughtMast (
  SrNo INT NOT NULL,
  tipDate DATETIME,
  TipText VARCHAR(1000),
  ImgFile VARCHAR(200),
  PRIMARY KEY (SrNo)
);

-- 006 SpineCharts: the languages an employee knows (for the dashboard's charts).
CREATE TABLE IF NOT EXISTS EmpLang (
  emp_code INT,
  lang_id INT,
  Competency VARCHAR(50),
  Fluency VARCHAR(50),
  UploadID INT
);

-- 006 ThoughtDef / HomePageComp.CompanyPolicyDocs: policy documents and events (the Ids
-- columns list the grades, branches, ... a document is kept from), their categories, and
-- who has accepted a document.
CREATE TABLE IF NOT EXISTS CompPolicyDocs (
  DocId INT NOT NULL,
  DocTitle VARCHAR(200),
  DocDesc VARCHAR(1000),
  DocUrl VARCHAR(500),
  WebFlag INT,
  OrderId INT,
  DocType VARCHAR(5),
  DocSubType VARCHAR(5),
  GradeIds VARCHAR(500),
  BranchIds VARCHAR(500),
  DeptIds VARCHAR(500),
  DesigId VARCHAR(500),
  DivisionId VARCHAR(500),
  GroupId VARCHAR(500),
  CategoryId VARCHAR(500),
  UnitId VARCHAR(500),
  DocEntryDate DATETIME,
  DocCategoryId INT,
  IsVisible TINYINT,
  EventStartDate DATETIME,
  EventEndDate DATETIME,
  IsEmpAccRequire TINYINT,
  gr_code VARCHAR(500),
  br_code VARCHAR(500),
  Dept VARCHAR(500),
  PRIMARY KEY (DocId)
);

CREATE TABLE IF NOT EXISTS DocCategoryMast (
  DocCategoryId INT NOT NULL,
  DocCategoryName VARCHAR(100),
  PRIMARY KEY (DocCategoryId)
);

CREATE TABLE IF NOT EXISTS PolicyDocAcceptance (
  SrNo INT NOT NULL,
  DocId INT,
  Emp_code INT,
  AccDateTime DATETIME,
  IPAddress VARCHAR(50),
  PRIMARY KEY (SrNo)
);

-- 006 ThoughtDef: the new joinees and rewards shown on the dashboard (DetailType/ListType 1
-- new joinee, 2 reward), the details of each and the employees listed under them.
CREATE TABLE IF NOT EXISTS NewJoinee_RewardsDetails (
  Id INT NOT NULL,
  Title VARCHAR(200),
  Descp VARCHAR(1000),
  isActive INT,
  DetailType INT,
  CreatedDate DATETIME,
  DivisionId VARCHAR(500),
  GroupId VARCHAR(500),
  CategoryId VARCHAR(500),
  UnitId VARCHAR(500),
  GradeIds VARCHAR(500),
  BranchIds VARCHAR(500),
  DeptIds VARCHAR(500),
  StartDate DATETIME,
  EndDate DATETIME,
  PRIMARY KEY (Id)
);

CREATE TABLE IF NOT EXISTS NewJoinee_RewardsList (
  ListId INT NOT NULL,
  Emp_code INT,
  IsDesigHide TINYINT,
  IsdeptHide TINYINT,
  Achievement VARCHAR(500),
  Cust_Title VARCHAR(200),
  Cust_Descp VARCHAR(255),
  DisplayOrder INT,
  ListType INT,
  StartDate DATETIME,
  EndDate DATETIME,
  isActive INT,
  DetailId INT,
  PRIMARY KEY (ListId)
);

-- 006 EmpPersonalDetail / EmpInfoEdit: an employee's personal details, and his requests to
-- change his passport or driving licence (approved into PersonalDetail).
CREATE TABLE IF NOT EXISTS PersonalDetail (
  Emp_code INT NOT NULL,
  AnvDt DATETIME,
  PlaceOfBirth VARCHAR(100),
  Nationality VARCHAR(50),
  Religion VARCHAR(50),
  Languages VARCHAR(200),
  PassportNo VARCHAR(50),
  IssuedDate DATETIME,
  IssuePlace VARCHAR(100),
  Emigration VARCHAR(50),
  ExpiryDate DATETIME,
  Height VARCHAR(20),
  Weight VARCHAR(20),
  BloodGroup VARCHAR(10),
  Remarks VARCHAR(500),
  Nominee VARCHAR(100),
  KneeName VARCHAR(100),
  Caste VARCHAR(50),
  IdentificationMark VARCHAR(200),
  Handicappe VARCHAR(5),
  HcNature VARCHAR(100),
  HcPercentage DOUBLE,
  DrvLicenseNo VARCHAR(50),
  LicIssueDate DATETIME,
  LicExpDate DATETIME,
  TwoWheeler VARCHAR(5),
  ThreeWheeler VARCHAR(5),
  FourWheeler VARCHAR(5),
  VehicleDet VARCHAR(200),
  ExtraActivities VARCHAR(200),
  Hobbies VARCHAR(200),
  AreaofInterest VARCHAR(200),
  SubCaste VARCHAR(50),
  ServiceFlag TINYINT,
  EmpName_Bank VARCHAR(100),
  EmpName_Pan VARCHAR(100),
  EmpName_Aadhaar VARCHAR(100),
  DisabilityType VARCHAR(1),
  Passport_Nationality VARCHAR(50),
  ForMem INT,
  Mem_Id INT,
  PassportDoc VARCHAR(200),
  PRIMARY KEY (Emp_code)
);

CREATE TABLE IF NOT EXISTS PersonalDetailReq (
  ReqId INT NOT NULL,
  Emp_code INT,
  PassportNo VARCHAR(50),
  IssuedDate DATETIME,
  IssuePlace VARCHAR(100),
  Emigration VARCHAR(50),
  ExpiryDate DATETIME,
  DrvLicenseNo VARCHAR(50),
  LicIssueDate DATETIME,
  LicExpDate DATETIME,
  TwoWheeler VARCHAR(5),
  ThreeWheeler VARCHAR(5),
  FourWheeler VARCHAR(5),
  VehicleDet VARCHAR(200),
  ReqDate DATETIME,
  ReqTime DATETIME,
  ReqType CHAR(1),
  ForMem TINYINT,
  Mem_Id INT,
  ApproveFlag CHAR(1),
  ApproverCode INT,
  ApproveDate DATETIME,
  ApproveTime DATETIME,
  ApproverRemark VARCHAR(500),
  PlaceOfBirth VARCHAR(100),
  Nationality VARCHAR(50),
  Religion VARCHAR(50),
  Caste VARCHAR(50),
  SubCaste VARCHAR(50),
  Languages VARCHAR(200),
  KneeName VARCHAR(100),
  AnvDt DATETIME,
  Height VARCHAR(20),
  Weight VARCHAR(20),
  BloodGroup VARCHAR(10),
  IdentificationMark VARCHAR(200),
  Handicappe VARCHAR(5),
  HcNature VARCHAR(100),
  HcPercentage DOUBLE,
  EmpName_Bank VARCHAR(100),
  EmpName_Pan VARCHAR(100),
  EmpName_Aadhaar VARCHAR(100),
  DisabilityType VARCHAR(1),
  Passport_Nationality VARCHAR(50),
  PassportDoc VARCHAR(200),
  PRIMARY KEY (ReqId)
);

-- 006 EmpPersonalDetail: the documents an employee hands in for his milestones (other
-- details), and HR's check of them.
CREATE TABLE IF NOT EXISTS MileStoneMast (
  MM_ID INT NOT NULL,
  MM_NAME VARCHAR(100),
  MM_DOCFLAG CHAR(1),
  ForOnboardMand TINYINT,
  PRIMARY KEY (MM_ID)
);

CREATE TABLE IF NOT EXISTS EmpMileStone (
  MM_ID INT NOT NULL,
  EMP_CODE INT NOT NULL,
  ME_FLAG TINYINT,
  ME_DOCNAME VARCHAR(200),
  SubDt DATETIME,
  ME_COMPLETED CHAR(1),
  ApproverRemark VARCHAR(500)
);

-- 006 TaxProjection: an employee's tax declarations (investments, rent paid, loans: type and
-- type_of_payment), as declared on the portal (WebDecAmt/WebMadeAmt) and as HR accepts them
-- (decamt/amt, 0 until then).
CREATE TABLE IF NOT EXISTS Expenses (
  sr_no INT NOT NULL,
  emp_code INT,
  dt DATETIME,
  type VARCHAR(5),
  type_of_payment VARCHAR(5),
  nar VARCHAR(500),
  WebDecAmt DOUBLE,
  stayingin VARCHAR(5),
  IsHouseLetOut VARCHAR(5),
  DocName VARCHAR(200),
  WebMadeAmt DOUBLE,
  HOwnerPan VARCHAR(20),
  HOwnerName VARCHAR(100),
  HOwnerAdd1 VARCHAR(100),
  HOwnerAdd2 VARCHAR(100),
  HOwnerAdd3 VARCHAR(100),
  HOwnerAdd4 VARCHAR(100),
  LenderType VARCHAR(20),
  IsProjOnly TINYINT,
  RefSr_no INT,
  amt DOUBLE DEFAULT 0,
  decamt DOUBLE DEFAULT 0,
  ApproverRemark VARCHAR(500),
  submitflag CHAR(1),
  rent_value DOUBLE,
  rent_per_a DOUBLE,
  cost_of_fur DOUBLE,
  providedfor VARCHAR(5),
  vehiexpby VARCHAR(5),
  hp VARCHAR(5),
  driver VARCHAR(5),
  VehicleValue DOUBLE,
  Perkvalue DOUBLE,
  LeasedByEmployer VARCHAR(5),
  AddHsgExempt CHAR(1),
  IsSubmit TINYINT,
  RecrAmtFromEmp DECIMAL(18,2),
  LeaseRentAmt DECIMAL(18,2),
  rent_of_fur DECIMAL(18,2),
  rent_of_fur_RecrEmp DECIMAL(18,2),
  PRIMARY KEY (sr_no)
);

-- 006 HomePageComp.ApproverPendingList: the requests of the other modules whose pending
-- approvals the home page counts (training, travel expenses, help desk, appraisal, HR
-- queries, leave encashment and adjustment).
CREATE TABLE IF NOT EXISTS TrainingRequest (
  ReqNo INT NOT NULL,
  ReqDt DATETIME,
  PRIMARY KEY (ReqNo)
);

CREATE TABLE IF NOT EXISTS TravelExpenseMast (
  VouchNo INT NOT NULL,
  ExpFromDate DATETIME,
  emp_code INT,
  ApproveFlag VARCHAR(1),
  TravelReqId INT,
  PRIMARY KEY (VouchNo)
);

CREATE TABLE IF NOT EXISTS HelpDeskQuery (
  TransNo INT NOT NULL,
  ReqDate DATETIME,
  PRIMARY KEY (TransNo)
);

CREATE TABLE IF NOT EXISTS AppraisalPeriod (
  PeriodId INT NOT NULL,
  IsActive TINYINT,
  PMSCategoryIDs VARCHAR(200),
  FromDt DATETIME,
  ToDt DATETIME,
  PeriodAlias VARCHAR(100),
  Remarks VARCHAR(500),
  ActivationDt DATETIME,
  CloseDt DATETIME,
  AllowAppraisal INT,
  OpenComp INT,
  IsAutoAppraisal INT,
  PRIMARY KEY (PeriodId)
);

CREATE TABLE IF NOT EXISTS AppraisalMast (
  PeriodId INT,
  emp_code INT,
  IsActive TINYINT,
  AppId INT,
  GoalId INT
);

CREATE TABLE IF NOT EXISTS AppraisalTargetMast (
  TargetTransNo INT NOT NULL,
  PeriodId INT,
  AppStatus CHAR(1),
  Emp_Code INT,
  PRIMARY KEY (TargetTransNo)
);

CREATE TABLE IF NOT EXISTS AppraisalSubmit (
  emp_code INT,
  PeriodId INT,
  SubmitHODFlag1 TINYINT,
  SubmitHODFlag2 TINYINT,
  SubmitHODFlag3 TINYINT,
  SubmitHODFlag4 TINYINT,
  SubmitHODFlag5 TINYINT,
  HeadEmp_Code1 INT,
  HeadEmp_Code2 INT,
  HeadEmp_Code3 INT,
  HeadEmp_Code4 INT,
  HeadEmp_Code5 INT,
  SubmitHRFlag INT,
  CompletedByHRFlag INT
);

CREATE TABLE IF NOT EXISTS HRQueryMast (
  HRQueryId INT NOT NULL,
  HeadQueryId INT,
  emp_code INT,
  QueHRCategoryId INT,
  IsEditMode TINYINT,
  IsClosed TINYINT,
  PRIMARY KEY (HRQueryId)
);

-- 001 DailyAttendance.ReCalculateAttendance_NEW / UpdateDailyAttendance2015_NEW: the shift and alternate shift of an employee's day.
CREATE TABLE IF NOT EXISTS tempAttenEmpShift (
  dt DATETIME,
  Emp_code INT,
  ShiftId INT,
  AltShiftId INT
);

-- 001 DailyAttenRegister: the daily register saved aside (tempSave) before it goes to DailyAtten.
CREATE TABLE IF NOT EXISTS TempDailyAtten (
  srno INT NOT NULL,
  emp_code INT,
  Dt DATETIME,
  ShiftId INT,
  ShiftInTime DATETIME,
  ShiftOutTime DATETIME,
  InTime DATETIME,
  OutTime DATETIME,
  TotHrs DECIMAL(18,2),
  LateHrs DECIMAL(18,2),
  EarlyHrs DECIMAL(18,2),
  ExtraHrs DECIMAL(18,2),
  OtHrs DECIMAL(18,2),
  DAType1 VARCHAR(10),
  `Portion` DECIMAL(18,2),
  DAType2 VARCHAR(10),
  Remarks VARCHAR(500),
  VehicleID INT,
  LateMark DECIMAL(18,2),
  gr_code VARCHAR(20),
  br_code VARCHAR(20),
  dept VARCHAR(20),
  CardPunch DECIMAL(18,2),
  InTimeApprov VARCHAR(5),
  OutTimeApprov VARCHAR(5),
  InOTApprov VARCHAR(5),
  OutOTApprov VARCHAR(5),
  nOtHrs DECIMAL(18,2),
  UploadId INT,
  UDAType1 VARCHAR(10),
  UDAType2 VARCHAR(10),
  IsTransferred INT,
  PRIMARY KEY (srno)
);

-- 001 MonthlyAttenInfo: the user's leave-year range the leave balance summary is read for.
CREATE TABLE IF NOT EXISTS temptblLeaveBalanceSummary (
  UserID INT,
  FromMnthYear INT,
  ToMnthYear INT,
  U_ID VARCHAR(100)
);

-- 001 TimeSheet: an employee's timesheet projects (TimeSheetProjList.ProjectIds), one row a project.
CREATE OR REPLACE VIEW TimeSheetProjListView AS
  SELECT TimeSheetProjList.emp_code AS Emp_Code, EmpGroup.GroupID AS ProjectId
  FROM TimeSheetProjList INNER JOIN EmpGroup ON FIND_IN_SET(EmpGroup.GroupID, TimeSheetProjList.ProjectIds) > 0;

-- 001 DailyAttenInfo.GetTimeZoneFormatDetails: the time zones offered.
CREATE TABLE IF NOT EXISTS TimeZoneMast (
  Id INT NOT NULL,
  TimeZoneDisplay VARCHAR(100),
  TimeZoneUserDisplay VARCHAR(100),
  isActive INT,
  PRIMARY KEY (Id)
);

-- 006 TaxProjection.EmpLoanPerkValue: the perquisite value of an employee's loans in a year.
CREATE TABLE IF NOT EXISTS TaxProj (
  emp_code INT,
  yrcode VARCHAR(20),
  perkvalue DECIMAL(18,2)
);

-- 006 TaxProjection.ReturnPFTotal: an employee's PF total of a financial year.
CREATE TABLE IF NOT EXISTS TaxProjection (
  emp_code INT,
  year1 INT,
  year2 INT,
  PFTotal DECIMAL(18,2)
);

-- 006 TaxProjection.ReturnTaxInterestRate: the interest rates of a loan category by period and amount (RateInt_W for women).
CREATE TABLE IF NOT EXISTS TaxRates (
  ForYear INT,
  LoanCategory VARCHAR(100),
  FromPeriod INT,
  ToPeriod INT,
  FromAmt DECIMAL(18,2),
  ToAmt DECIMAL(18,2),
  RateInt DECIMAL(18,2),
  RateInt_W DECIMAL(18,2)
);

-- 006 EmpInfoEdit.GetOtherSetupEmpList / SaveOtherWebSetup, HomePageComp.DeleteforTeamMastMembers: teams and their members.
CREATE TABLE IF NOT EXISTS TeamMast (
  TeamId INT NOT NULL,
  TeamName VARCHAR(100),
  PRIMARY KEY (TeamId)
);

CREATE TABLE IF NOT EXISTS TeamTrans (
  TeamTransId INT NOT NULL,
  TeamId INT,
  Emp_code INT,
  IsPublic INT,
  PRIMARY KEY (TeamTransId)
);

-- 006 EmpInfoEdit.GetFieldList: the teams an employee's fields are read through (with EmpTeams).
CREATE TABLE IF NOT EXISTS Teams (
  TMId INT NOT NULL,
  PRIMARY KEY (TMId)
);

-- 006 Payslip.GetDefaultPayslipTemplate: the report template of a module.
CREATE TABLE IF NOT EXISTS TemplateMaster (
  ModuleName VARCHAR(100),
  DataTemplateName VARCHAR(100)
);

-- 006 SearchData.ShowTourMode: an employee's tours.
CREATE TABLE IF NOT EXISTS TourMaster (
  TourId INT NOT NULL,
  TourCode VARCHAR(50),
  emp_code INT,
  FromDt DATETIME,
  ToDt DATETIME,
  Remark VARCHAR(500),
  IsCompleted INT,
  PRIMARY KEY (TourId)
);

-- 006 SearchData / HomePageComp, 009 QuestionSheet / QuestionModule: trainings, their topics, groups and invitees.
CREATE TABLE IF NOT EXISTS TrainingGroupMast (
  TrGroupId INT NOT NULL,
  TrGroupName VARCHAR(100),
  TrGroupDesc VARCHAR(500),
  PRIMARY KEY (TrGroupId)
);

CREATE TABLE IF NOT EXISTS TrainingTopics (
  TopicId INT NOT NULL,
  TopicName VARCHAR(100),
  TopicRemark VARCHAR(500),
  PRIMARY KEY (TopicId)
);

CREATE TABLE IF NOT EXISTS TrainingSubTopic (
  SubTopicId INT NOT NULL,
  TopicId INT,
  SubTopicName VARCHAR(100),
  SubTopicDesc VARCHAR(500),
  PRIMARY KEY (SubTopicId)
);

CREATE TABLE IF NOT EXISTS TrainingMast (
  TR_ID INT NOT NULL,
  TR_NAME VARCHAR(200),
  TR_ALIAS VARCHAR(100),
  TrainingCode VARCHAR(50),
  TopicId INT,
  SubTopicId INT,
  TrainingType INT,
  TR_Mode INT,
  TR_TYPE VARCHAR(50),
  TR_STATUS VARCHAR(1),
  IsVisible INT,
  TR_STARTDATE DATETIME,
  TR_ENDDATE DATETIME,
  TR_REGDATE DATETIME,
  TR_DAYS DECIMAL(18,2),
  TR_TIMING VARCHAR(100),
  TR_STRENGTH INT,
  TR_CONDUCTEDBY VARCHAR(100),
  TR_FACULTY VARCHAR(100),
  Qsheet_Id INT,
  PRIMARY KEY (TR_ID)
);

CREATE TABLE IF NOT EXISTS TrainingTrans (
  TT_ID INT NOT NULL,
  TT_TR_ID INT,
  emp_code INT,
  TT_INVDATE DATETIME,
  TT_WILLING INT,
  TT_WILLING_EMP INT,
  TT_ATTENDED INT,
  TT_STATUS VARCHAR(1),
  TT_REMARKDT DATETIME,
  QSheet_id INT,
  PreQsheet_id INT,
  PRIMARY KEY (TT_ID)
);

CREATE TABLE IF NOT EXISTS TrainingReset (
  TR_ID INT,
  AppStatus VARCHAR(1)
);

-- 006 SearchData / HomePageComp / EmpInfoEdit: travel requests, their modes, types, categories and request groups.
CREATE TABLE IF NOT EXISTS TravelReq (
  TravelReqId INT NOT NULL,
  emp_code INT,
  TravelPurpose VARCHAR(500),
  FromDate DATETIME,
  ToDate DATETIME,
  FromCityID INT,
  CityID INT,
  TravelModeId INT,
  AppStatus VARCHAR(1),
  IsCancel INT,
  PRIMARY KEY (TravelReqId)
);

CREATE TABLE IF NOT EXISTS TravelReqTrans (
  TravelReqId INT
);

CREATE TABLE IF NOT EXISTS TravelAccoMast (
  TravelAccoId INT
);

CREATE TABLE IF NOT EXISTS TravelModeMast (
  TravelModeId INT NOT NULL,
  TravelModeName VARCHAR(100),
  PRIMARY KEY (TravelModeId)
);

CREATE TABLE IF NOT EXISTS TravelTypeMaster (
  TravelTypeID INT NOT NULL,
  TravelType VARCHAR(100),
  PRIMARY KEY (TravelTypeID)
);

CREATE TABLE IF NOT EXISTS TravelCategory (
  TravelCategoryId INT NOT NULL,
  TravelCategoryName VARCHAR(100),
  PRIMARY KEY (TravelCategoryId)
);

CREATE TABLE IF NOT EXISTS TravelCategoryGroupMastList (
  TravelCategoryId INT,
  TravelRequestGroupId INT
);

CREATE TABLE IF NOT EXISTS TravelRequestGroupMast (
  TravelRequestGroupId INT NOT NULL,
  TravelRequestGroupName VARCHAR(100),
  isAccReq INT,
  PRIMARY KEY (TravelRequestGroupId)
);

CREATE TABLE IF NOT EXISTS TravelRequestGroup (
  trgroupcode INT
);

-- 006 SearchData.GetProjectListReport: the project (employee group) of a travel expense voucher's line.
CREATE TABLE IF NOT EXISTS TravelExpenseTrans (
  VouchNo INT,
  GroupId INT
);

-- 006 EmpInfo.GetFiledCaptionName: the portal's field captions and settings by table, and the field types.
CREATE TABLE IF NOT EXISTS UA_PageFieldMaster (
  FieldId INT NOT NULL,
  PageId INT,
  TabName VARCHAR(100),
  VTabName VARCHAR(100),
  FieldName VARCHAR(100),
  FieldCaption VARCHAR(200),
  DefaultCaption VARCHAR(200),
  FieldTypeId INT,
  ControlName VARCHAR(100),
  IsMendatory INT,
  IsActive INT,
  FieldSize INT,
  KeyInfo VARCHAR(1),
  RefFieldID INT,
  DbId INT,
  GridDisp INT,
  GridOrder INT,
  ImportOrder INT,
  IsInsert INT,
  IsUpdate INT,
  PRIMARY KEY (FieldId)
);

CREATE TABLE IF NOT EXISTS UA_FieldTypeMaster (
  FieldTypeId INT NOT NULL,
  FieldTypeName VARCHAR(100),
  PRIMARY KEY (FieldTypeId)
);

-- 006 HomePageComp.UpdateEmailPassword: an employee's count of wrong passwords.
CREATE TABLE IF NOT EXISTS UserPassCnt (
  emp_code INT NOT NULL,
  userCount INT,
  PRIMARY KEY (emp_code)
);

-- 006 SearchData / HomePageComp: recruitment vacancies (budget, employee replaced, job head).
CREATE TABLE IF NOT EXISTS VacancyMaster (
  VacancyId INT NOT NULL,
  jobhead VARCHAR(200),
  BudgetId INT,
  replaceEmp_code INT,
  IsApproved INT,
  PRIMARY KEY (VacancyId)
);

-- 006 EmpPersonalDetail / EmpInfoEdit: an employee's and his family members' visas, and his requests to change them.
CREATE TABLE IF NOT EXISTS VisaMaster (
  emp_code INT,
  VisaName VARCHAR(100),
  citizenship VARCHAR(100),
  VisaNo VARCHAR(50),
  IssueDate DATETIME,
  ExpDate DATETIME,
  WorkPermit VARCHAR(100),
  Remark VARCHAR(500),
  UploadID INT,
  VisaDoc VARCHAR(200)
);

CREATE TABLE IF NOT EXISTS VisaMaster_Family (
  SrNo INT NOT NULL,
  emp_code INT,
  Mem_Id INT,
  VisaName VARCHAR(100),
  citizenship VARCHAR(100),
  VisaNo VARCHAR(50),
  IssueDate DATETIME,
  ExpDate DATETIME,
  WorkPermit VARCHAR(100),
  Remark VARCHAR(500),
  UploadID INT,
  VisaDoc VARCHAR(200),
  PRIMARY KEY (SrNo)
);

CREATE TABLE IF NOT EXISTS VisaMasterReq (
  SrNo INT NOT NULL,
  RequestId INT,
  emp_code INT,
  VisaName VARCHAR(100),
  citizenship VARCHAR(100),
  VisaNo VARCHAR(50),
  IssueDate DATETIME,
  ExpDate DATETIME,
  WorkPermit VARCHAR(100),
  Remark VARCHAR(500),
  UploadID INT,
  VisaDoc VARCHAR(200),
  RecordStatus VARCHAR(2),
  PRIMARY KEY (SrNo)
);

CREATE TABLE IF NOT EXISTS VisaMaster_FamilyReq (
  SrNo INT NOT NULL,
  RequestId INT,
  emp_code INT,
  Mem_Id INT,
  VisaName VARCHAR(100),
  citizenship VARCHAR(100),
  VisaNo VARCHAR(50),
  IssueDate DATETIME,
  ExpDate DATETIME,
  WorkPermit VARCHAR(100),
  Remark VARCHAR(500),
  UploadID INT,
  VisaDoc VARCHAR(200),
  RecordStatus VARCHAR(2),
  PRIMARY KEY (SrNo)
);

-- 006 EmpPersonalDetail.CallFill_VisaDetailsWithEmpCode: the employee's own visas (Self) and then his family members'.
CREATE OR REPLACE VIEW VisaMaster_Self_FamDetails AS
  SELECT emp_code, 'Self' AS MemName, 0 AS SortOrder, VisaName, VisaNo, citizenship, IssueDate, ExpDate, Remark, VisaDoc
  FROM VisaMaster
  UNION ALL SELECT VisaMaster_Family.emp_code, FamilyMem.MemName, 1, VisaMaster_Family.VisaName, VisaMaster_Family.VisaNo,
    VisaMaster_Family.citizenship, VisaMaster_Family.IssueDate, VisaMaster_Family.ExpDate, VisaMaster_Family.Remark, VisaMaster_Family.VisaDoc
  FROM VisaMaster_Family INNER JOIN FamilyMem ON FamilyMem.mem_id = VisaMaster_Family.Mem_Id;

-- 006 HomePageComp / Payslip: the visitors expected by an employee, and the visitor request types (the upgrade's columns).
CREATE TABLE IF NOT EXISTS VisiterLog (
  emp_code INT,
  VisiterName VARCHAR(100),
  VisitPurpose VARCHAR(500),
  ExpectedDt DATETIME,
  ExpectedTime DATETIME
);

CREATE TABLE IF NOT EXISTS VisitorReqMast (
  VisitorReqId INT,
  VisitorReqType VARCHAR(20)
);

-- 006 HomePageComp.GetAssignedRoleCount: an employee's portal roles (EmpInfo.WebUserGroupIds), one row a role.
CREATE OR REPLACE VIEW WebUserGroupIdList AS
  WITH RECURSIVE GroupIds (emp_code, WebUserGroupId, Rest) AS (
    SELECT emp_code, SUBSTRING_INDEX(WebUserGroupIds, ',', 1), SUBSTRING(WebUserGroupIds, LENGTH(SUBSTRING_INDEX(WebUserGroupIds, ',', 1)) + 2)
    FROM EmpInfo WHERE WebUserGroupIds <> ''
    UNION ALL SELECT emp_code, SUBSTRING_INDEX(Rest, ',', 1), SUBSTRING(Rest, LENGTH(SUBSTRING_INDEX(Rest, ',', 1)) + 2)
    FROM GroupIds WHERE Rest <> '')
  SELECT emp_code, WebUserGroupId FROM GroupIds WHERE WebUserGroupId <> '';

-- 009 WorkFlowRules (and 001 TimeSheet's reports): each request's last stage and the date it was first made, from the workflow log.
CREATE OR REPLACE VIEW WorkflowMaxStageList AS
  SELECT App_ID AS app_id, WorkModule_ID AS workmodule_id, MAX(w_Stage) AS MaxStage FROM WorkFlow_Log GROUP BY App_ID, WorkModule_ID;
CREATE OR REPLACE VIEW WorkflowFirstStageList AS
  SELECT App_ID AS app_id, WorkModule_ID AS workmodule_id, MIN(App_Date) AS FirstApp_date FROM WorkFlow_Log GROUP BY App_ID, WorkModule_ID;

-- 009 WorkFlowRules.getAppRequestCount / getAppRequestDetails: the stages of the workflow log with who acted and when.
CREATE OR REPLACE VIEW WorkflowSummary AS
  SELECT App_ID, Action_ID, WorkModule_ID, Emp_Code, Apr_Emp_Code_Actual, App_Date, WorkLogDate, WorkLogTime, Feedback_Apr FROM WorkFlow_Log;
