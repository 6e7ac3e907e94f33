/*
 * Creates a fixed set of tables whose names end in _2024: a user web log, a workflow log, a user
 * audit, an attendance image store, web page statistics, a location status list, raw attendance
 * entries and daily attendance summaries. BraneBex.GDatabaseType picks one of two dialect
 * branches, and every statement follows the same cycle: build the text in the shared StringBuilder
 * sb, copy it into the shared command mCmd1 with its parameters cleared, and pass both to
 * objDB.ExecNonQuery. Because sb, mCmd1 and objDB are instance members reused by every step, they
 * must be ready before this method is called. Each statement sits in its own try block whose
 * exception is discarded, so one failed CREATE or ALTER never stops the ones after it. Within each
 * table, the CREATE comes first and its key, unique and default constraints follow, because those
 * ALTERs need the table to exist.
 */
#region "IMPORTS"
using System;
using System.Data;
using System.Linq;
using WebConnection;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web;
using BridaFen;
#endregion
namespace SpineWorkFlow
{
    public partial class WebUpgrade
    {
        #region "Member Function"
        /// <summary> 
        /// This method is used to create history table for version 6.06.
        /// </summary>
        public bool CreateHistoryTableForVer606()
        {
            // The outer try only sees exceptions thrown outside the per-statement try blocks, such
            // as reading BraneBex.GDatabaseType or calling sb.Clear() and setting
            // mCmd1.CommandText when sb or mCmd1 is null. A failed CREATE or ALTER never reaches
            // this handler, so it cannot make the method return false.
            try
            {
                // Values 2 and 4 take the SQL Server statements and 3 takes the Oracle ones. Any
                // other value matches no case and there is no default, so nothing is executed and
                // the method still returns true; for example, a value of 1 creates no tables and
                // reports success.
                switch (BraneBex.GDatabaseType)
                {
                    // Case 2 has no body of its own, so it falls into case 4 and both values run
                    // the identical dbo-qualified SQL Server script below.
                    case 2://sql2000
                    case 4://sql2008
                        // Clearing first is what keeps each statement separate: sb is reused for
                        // every command, and without this call the new text would be appended to
                        // the previous statement and sent as one invalid batch.
                        sb.Clear();
                        // The table is created in the dbo schema explicitly. SrId is the only NOT
                        // NULL column because it is the one the primary key added next is built
                        // on, and SQL Server refuses a primary key over a nullable column.
                        sb.Append(" CREATE TABLE dbo.UserWebLog_2024( ");
                        sb.Append(" SrId int NOT NULL, ");
                        sb.Append(" Emp_code int NULL, ");
                        sb.Append(" UserType tinyint NULL, ");
                        sb.Append(" TopMenuName nvarchar(100) NULL,");
                        sb.Append(" ModuleName nvarchar(100) NULL,");
                        sb.Append(" LogDesc nvarchar(255) NULL,");
                        sb.Append(" LogDate datetime NULL , ");
                        sb.Append(" ActionId int Null, ");
                        sb.Append(" UserIP nvarchar(30) NULL,");
                        sb.Append(" ) ");
                        // objDB.ExecNonQuery receives the command text and its parameter
                        // collection as two separate arguments rather than the command object, so
                        // both must be set on mCmd1 before the call.
                        mCmd1.CommandText = sb.ToString();
                        // No parameters are ever added in this method; clearing the collection
                        // ensures that parameters left on the shared mCmd1 by an earlier use are
                        // not sent along with this parameterless DDL.
                        mCmd1.Parameters.Clear();
                        // The exception is caught and dropped so the steps below still run. If the
                        // table already exists, the CREATE fails quietly, and the following ALTERs
                        // then act on the existing table.
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }

                        sb.Clear();
                        // This runs after the CREATE because it needs the table. On a second run
                        // the constraint name pk_UserWebLog_2024 already exists, so this statement
                        // fails and the error is swallowed like every other one.
                        sb.Append(" Alter Table dbo.UserWebLog_2024 Add Constraint pk_UserWebLog_2024 Primary Key(SrId) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }

                        sb.Clear();
                        // A named default only fills UserType when an INSERT leaves the column
                        // out; an INSERT that lists UserType with an explicit NULL still stores
                        // NULL, since the column is nullable.
                        sb.Append(" alter table dbo.UserWebLog_2024 add constraint DF_UserWebLog_2024_UserType  default 1 for UserType ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }

                        sb.Clear();
                        // Only App_ID is declared NOT NULL, and no primary key is added for this
                        // table in this branch; uniqueness comes solely from the three-column
                        // UNIQUE constraint added further down.
                        sb.Append(" CREATE TABLE dbo.WorkFlow_Log_2024( ");
                        sb.Append(" App_ID int NOT NULL, ");
                        sb.Append(" WorkModule_ID int NULL, ");
                        sb.Append(" w_Stage int NULL, ");
                        // smalldatetime keeps only minutes, rounding by seconds: a value at
                        // 09:15:42 is stored as 09:16 and one at 09:15:20 as 09:15. The same
                        // applies to Exp_Date, WorkLogDate and WorkLogTime.
                        sb.Append(" App_Date smalldatetime NULL,");
                        sb.Append(" Apr_Emp_Code int NULL,");
                        sb.Append(" Action_ID int NULL,");
                        sb.Append(" Exp_Date smalldatetime NULL , ");
                        sb.Append(" emp_code int Null, ");
                        sb.Append(" Enabled_Flag nvarchar(1) NULL,");
                        sb.Append(" Approved_Flag nvarchar(1) NULL,");
                        sb.Append(" Viewed_Flag nvarchar(1) NULL,");
                        sb.Append(" WorkLogDate smalldatetime NULL,");
                        sb.Append(" WorkLogTime smalldatetime NULL,");
                        sb.Append(" Feedback_Apr nvarchar(255) NULL,");
                        sb.Append(" QSheet_Id int Null, ");
                        sb.Append(" Apr_Emp_Code_Actual int Null, ");
                        sb.Append(" AvlbApproverList nvarchar(500) NULL,");
                        sb.Append(" App_Details nvarchar(2000) NULL,");
                        // The column list closes here and the whole definition is sent as one
                        // CREATE TABLE before any of the flag defaults below are attached.
                        sb.Append(" ) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }

                        sb.Clear();
                        // Enabled_Flag gets 'Y' when an INSERT omits it, while the next two flags
                        // get 'N'; each default is a separately named constraint, so each can fail
                        // or succeed on its own.
                        sb.Append(" alter table dbo.WorkFlow_Log_2024 add constraint DF_WorkFlow_Log_2024_Enabled_Flag  default 'Y' for Enabled_Flag ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }

                        sb.Clear();
                        // Approved_Flag defaults to 'N' when omitted. Like the other flags it is
                        // nvarchar(1), so any single character fits, not only 'Y' and 'N'.
                        sb.Append(" alter table dbo.WorkFlow_Log_2024 add constraint DF_WorkFlow_Log_2024_Approved_Flag  default 'N' for Approved_Flag ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }

                        sb.Clear();
                        // Viewed_Flag defaults to 'N' when omitted; this is the last default added
                        // before the unique constraint for this table.
                        sb.Append(" alter table dbo.WorkFlow_Log_2024 add constraint DF_WorkFlow_Log_2024_Viewed_Flag  default 'N' for Viewed_Flag ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }

                        sb.Clear();
                        // A given combination of App_ID, WorkModule_ID and w_Stage may appear in
                        // only one row. SQL Server treats NULLs as equal for UNIQUE, so a second
                        // row with App_ID 5, WorkModule_ID 2 and a NULL w_Stage is rejected if one
                        // already exists.
                        sb.Append(" ALTER TABLE dbo.WorkFlow_Log_2024 ADD CONSTRAINT Uni_WorkFlow_Log_2024 UNIQUE(App_ID, WorkModule_ID, w_Stage) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }

                        sb.Clear();
                        // No primary key, unique or default constraint is added for this table in
                        // either branch, so identical rows can be inserted and UsersAuditID is not
                        // enforced as unique.
                        sb.Append(" CREATE TABLE dbo.UA_UserAudit_2024( ");
                        sb.Append(" UsersAuditID int NOT NULL, ");
                        sb.Append(" UserID int NOT NULL, ");
                        // SessionID and IPAddress are varchar, not nvarchar, so they hold
                        // non-Unicode text, while PageAccessed and LoginStatus are nvarchar.
                        sb.Append(" SessionID varchar(50) NULL, ");
                        sb.Append(" IPAddress varchar(50) NULL,");
                        sb.Append(" PageAccessed nvarchar(1000) NULL,");
                        sb.Append(" LoggedInAt datetime NULL,");
                        sb.Append(" LoggedOutAt datetime NULL,");
                        sb.Append(" LoginStatus nvarchar(50) NULL,");
                        sb.Append(" ControllerName varchar(100) Null, ");
                        sb.Append(" ActionName varchar(50) Null, ");
                        sb.Append(" ) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }

                        sb.Clear();
                        // EmpImage is nvarchar(max), so the image is held as text of up to about 2
                        // GB in a single column; the Oracle branch uses CLOB for the same column.
                        sb.Append(" CREATE TABLE dbo.Attendence_img_2024( ");
                        sb.Append(" srno int NOT NULL, ");
                        sb.Append(" emp_code int NOT NULL, ");
                        // Dt and EmpImage carry neither NULL nor NOT NULL, so their nullability
                        // follows the session's ANSI null default setting in effect when the
                        // CREATE runs.
                        sb.Append(" Dt smalldatetime , ");
                        sb.Append(" EmpImage nvarchar (max) , ");
                        sb.Append(" ) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }

                        sb.Clear();
                        // srno is NOT NULL in the CREATE above, which is what lets this primary
                        // key be added.
                        sb.Append(" Alter Table dbo.Attendence_img_2024 Add Constraint pk_Attendence_img_2024 Primary Key(srno) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }

                        sb.Clear();
                        // No primary key or other constraint is added for this table, so several
                        // rows can share the same emp_code and dt values.
                        sb.Append(" CREATE TABLE dbo.WebStats_2024( ");
                        sb.Append(" emp_code int NOT NULL, ");
                        sb.Append(" dt datetime NULL, ");
                        sb.Append(" UrlName nvarchar(255) NULL, ");
                        sb.Append(" VisitTime datetime NULL, ");
                        sb.Append(" PageDesc nvarchar(100) NULL, ");
                        sb.Append(" HODEmpCode int NULL, ");
                        sb.Append(" ) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }

                        sb.Clear();
                        // TransId is the only NOT NULL column and becomes the primary key below.
                        // LatiCoords and LangCoords are float, an approximate binary type, so a
                        // stored coordinate may read back with tiny rounding differences.
                        sb.Append(" CREATE TABLE dbo.LocationStatusList_2024( ");
                        sb.Append(" TransId int NOT NULL, ");
                        sb.Append(" emp_code int NULL, ");
                        sb.Append(" LatiCoords float NULL, ");
                        sb.Append(" LangCoords float NULL, ");
                        sb.Append(" locationInfo nvarchar(300) NULL, ");
                        sb.Append(" EntryDt datetime NULL, ");
                        sb.Append(" EntryTime datetime NULL, ");
                        sb.Append(" InOutFlag tinyint NULL, ");
                        sb.Append(" SrNo int NULL, ");
                        sb.Append(" FenceFlag tinyint NULL, ");
                        sb.Append(" FenceId int NULL, ");
                        sb.Append(" Timezoneid int NULL, ");
                        sb.Append(" ContainmentZone int NULL, ");
                        // money holds exactly four decimal places, so a body temperature of 98.6
                        // is stored as 98.6000 and one of 37.12345 as 37.1235.
                        sb.Append(" BodyTemp money NULL, ");
                        sb.Append(" AppliedBy int NULL, ");
                        sb.Append(" AppliedByEmpCode int NULL, ");
                        sb.Append(" ) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }

                        sb.Clear();
                        // The key constraint is added only after the table exists; if the CREATE
                        // failed because the table is already there, this still runs against the
                        // existing table.
                        sb.Append(" Alter Table dbo.LocationStatusList_2024 Add Constraint pk_LocationStatusList_2024 Primary Key(TransId) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }

                        sb.Clear();
                        // Unlike DailyAtten_2024 further down, this table declares no inline
                        // defaults; its defaults are attached afterward as separately named
                        // constraints, each in its own try block.
                        sb.Append(" CREATE TABLE dbo.Attendence_2024( ");
                        sb.Append(" srno int NOT NULL, ");
                        sb.Append(" emp_code int NOT NULL, ");
                        sb.Append(" Dt smalldatetime NULL, ");
                        sb.Append(" ShiftId int NULL, ");
                        sb.Append(" In_Out nvarchar(1) NULL, ");
                        sb.Append(" Entry_Time smalldatetime NULL, ");
                        sb.Append(" OfficeWork nvarchar(1) NULL, ");
                        sb.Append(" OriIn_out nvarchar(1) NULL, ");
                        sb.Append(" SwipeUsed tinyint NULL, ");
                        sb.Append(" Swipedt datetime NULL, ");
                        // EntryDateTime, Swipedt, AprDateTime and AltSwipeDt are datetime rather
                        // than smalldatetime, so they keep seconds and fractions, while Dt and
                        // Entry_Time are rounded to the minute.
                        sb.Append(" EntryDateTime datetime NULL, ");
                        sb.Append(" UserIPAdd nvarchar(25) NULL, ");
                        sb.Append(" UserMacName nvarchar(100) NULL, ");
                        sb.Append(" LoginSysUser nvarchar(100) NULL, ");
                        sb.Append(" AprCode int NULL, ");
                        sb.Append(" AprDateTime datetime NULL, ");
                        sb.Append(" MobEmpRemark nvarchar(255) NULL, ");
                        sb.Append(" MobApprRemark nvarchar(255) NULL, ");
                        sb.Append(" Timezoneid int NULL, ");
                        sb.Append(" BodyTemp money NULL, ");
                        sb.Append(" ReqFrom int NULL, ");
                        sb.Append(" AltSwipeDt datetime NULL, ");
                        sb.Append(" ) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }

                        sb.Clear();
                        // Primary key on srno, which is declared NOT NULL in the CREATE above.
                        sb.Append(" Alter Table dbo.Attendence_2024 Add Constraint PK_Attendence_2024 Primary Key(srno) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }

                        sb.Clear();
                        // Because srno is also the primary key, only one row can rely on this
                        // default: a first INSERT omitting srno stores 0, and a second such INSERT
                        // is rejected as a duplicate key.
                        sb.Append(" alter table dbo.Attendence_2024 add constraint DF_Attendence_2024_srno  default 0 for srno ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }

                        sb.Clear();
                        // emp_code becomes 0 when an INSERT leaves it out, so a row never fails
                        // the NOT NULL rule just for lacking emp_code.
                        sb.Append(" alter table dbo.Attendence_2024 add constraint DF_Attendence_2024_emp_code  default 0 for emp_code ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }

                        sb.Clear();
                        // ShiftId becomes 0 when omitted, but an explicit NULL is still accepted,
                        // since the column is nullable.
                        sb.Append(" alter table dbo.Attendence_2024 add constraint DF_Attendence_2024_ShiftId  default 0 for ShiftId ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }

                        sb.Clear();
                        // In_Out becomes 'Z' when an INSERT omits it; OriIn_out, the neighbouring
                        // flag column, gets no default.
                        sb.Append(" alter table dbo.Attendence_2024 add constraint DF_Attendence_2024_In_Out  default 'Z' for In_Out ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }

                        sb.Clear();
                        // OfficeWork also becomes 'Z' when omitted, matching In_Out.
                        sb.Append(" alter table dbo.Attendence_2024 add constraint DF_Attendence_2024_OfficeWork  default 'Z' for OfficeWork ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }

                        sb.Clear();
                        // SwipeUsed is tinyint, so any value given must lie in 0 to 255; the
                        // default stored when it is omitted is 0.
                        sb.Append(" alter table dbo.Attendence_2024 add constraint DF_Attendence_2024_SwipeUsed  default 0 for SwipeUsed ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }

                        sb.Clear();
                        // Defaults are written inline here rather than as named ALTER statements,
                        // so SQL Server generates each default constraint's name itself, and no
                        // separate statement is needed per column.
                        sb.Append(" CREATE TABLE dbo.DailyAtten_2024( ");
                        sb.Append(" srno int NOT NULL DEFAULT ((0)), ");
                        sb.Append(" emp_code int NOT NULL DEFAULT ((0)), ");
                        sb.Append(" Dt smalldatetime NULL, ");
                        sb.Append(" ShiftId int NULL DEFAULT ((0)), ");
                        sb.Append(" ShiftInTime smalldatetime NULL, ");
                        sb.Append(" ShiftOutTime smalldatetime NULL, ");
                        sb.Append(" InTime smalldatetime NULL, ");
                        sb.Append(" OutTime smalldatetime NULL, ");
                        // The hour columns are money with default 0, so a value such as 7.75 hours
                        // is stored exactly as 7.7500, with no binary rounding.
                        sb.Append(" TotHrs money NULL DEFAULT ((0)), ");
                        sb.Append(" LateHrs money NULL DEFAULT ((0)), ");
                        sb.Append(" EarlyHrs money NULL DEFAULT ((0)), ");
                        sb.Append(" ExtraHrs money NULL DEFAULT ((0)), ");
                        sb.Append(" OtHrs money NULL DEFAULT ((0)), ");
                        // DAType1 and DAType2 default to 'DP' when omitted; nvarchar(3) allows at
                        // most three characters. UDAType1, UDAType2, OldDaType1 and OldDaType2
                        // share that length but have no default.
                        sb.Append(" DAType1 nvarchar(3) NULL DEFAULT ('DP'), ");
                        sb.Append(" Portion money NULL DEFAULT ((0)), ");
                        sb.Append(" DAType2 nvarchar(3) NULL DEFAULT ('DP'), ");
                        sb.Append(" Remarks nvarchar(255) NULL, ");
                        sb.Append(" VehicleID int NULL DEFAULT ((0)), ");
                        sb.Append(" LateMark money NULL DEFAULT ((0)), ");
                        sb.Append(" gr_code nvarchar(20) NULL, ");
                        sb.Append(" br_code nvarchar(20) NULL, ");
                        sb.Append(" dept nvarchar(35) NULL, ");
                        sb.Append(" CardPunch money NULL DEFAULT ((0)), ");
                        // The four approval flags each default to 'N' when an INSERT leaves them
                        // out.
                        sb.Append(" InTimeApprov nvarchar(1) NULL DEFAULT ('N'), ");
                        sb.Append(" OutTimeApprov nvarchar(1) NULL DEFAULT ('N'), ");
                        sb.Append(" InOTApprov nvarchar(1) NULL DEFAULT ('N'), ");
                        sb.Append(" OutOTApprov nvarchar(1) NULL DEFAULT ('N'), ");
                        sb.Append(" nOtHrs money NULL  DEFAULT ((0)), ");
                        sb.Append(" UploadId int NULL, ");
                        sb.Append(" UDAType1 nvarchar(3) NULL, ");
                        sb.Append(" UDAType2 nvarchar(3) NULL, ");
                        sb.Append(" IsTransferred tinyint NULL  DEFAULT ((0)), ");
                        sb.Append(" ActOTHrs money NULL  DEFAULT ((0)), ");
                        sb.Append(" EffectiveHrs money NULL  DEFAULT ((0)), ");
                        sb.Append(" mnth_year int NULL, ");
                        sb.Append(" BusRouteId int NULL, ");
                        sb.Append(" EffectiveHrsOT money NULL  DEFAULT ((0)), ");
                        sb.Append(" EffectiveHrsShift money NULL  DEFAULT ((0)), ");
                        sb.Append(" CompMinHrs money NULL  DEFAULT ((0)), ");
                        sb.Append(" LatemarkIn money NULL  DEFAULT ((0)), ");
                        sb.Append(" LatemarkOut money NULL  DEFAULT ((0)), ");
                        sb.Append(" DayLock tinyint NULL  DEFAULT ((0)), ");
                        sb.Append(" Co_plus_credit money NULL  DEFAULT ((0)), ");
                        sb.Append(" LM_ABS money NULL  DEFAULT ((0)), ");
                        sb.Append(" InLateMark money NULL  DEFAULT ((0)), ");
                        sb.Append(" OutLateMark money NULL  DEFAULT ((0)), ");
                        sb.Append(" emp_code_HR int NULL, ");
                        sb.Append(" ModDate datetime NULL, ");
                        sb.Append(" IsWO tinyint NULL, ");
                        sb.Append(" IsPH tinyint NULL, ");
                        sb.Append(" IsLeave tinyint NULL, ");
                        sb.Append(" ISSwipe tinyint NULL, ");
                        sb.Append(" IsFirstHalfDP tinyint NULL, ");
                        sb.Append(" IsSecondHalfDP tinyint NULL, ");
                        sb.Append(" CutOffRollOverTime money NULL, ");
                        sb.Append(" OldDaType1 nvarchar(3)  NULL, ");
                        sb.Append(" OldDaType2 nvarchar(3)  NULL, ");
                        // AF1 through AT10 are ten pairs of money columns, all defaulting to 0.
                        sb.Append(" AF1 money NULL  DEFAULT ((0)), ");
                        sb.Append(" AT1 money NULL  DEFAULT ((0)), ");
                        sb.Append(" AF2 money NULL  DEFAULT ((0)), ");
                        sb.Append(" AT2 money NULL  DEFAULT ((0)), ");
                        sb.Append(" AF3 money NULL  DEFAULT ((0)), ");
                        sb.Append(" AT3 money NULL  DEFAULT ((0)), ");
                        sb.Append(" AF4 money NULL  DEFAULT ((0)), ");
                        sb.Append(" AT4 money NULL  DEFAULT ((0)), ");
                        sb.Append(" AF5 money NULL  DEFAULT ((0)), ");
                        sb.Append(" AT5 money NULL  DEFAULT ((0)), ");
                        sb.Append(" AF6 money NULL  DEFAULT ((0)), ");
                        sb.Append(" AT6 money NULL  DEFAULT ((0)), ");
                        sb.Append(" AF7 money NULL  DEFAULT ((0)), ");
                        sb.Append(" AT7 money NULL  DEFAULT ((0)), ");
                        sb.Append(" AF8 money NULL  DEFAULT ((0)), ");
                        sb.Append(" AT8 money NULL  DEFAULT ((0)), ");
                        sb.Append(" AF9 money NULL  DEFAULT ((0)), ");
                        sb.Append(" AT9 money NULL  DEFAULT ((0)), ");
                        sb.Append(" AF10 money NULL  DEFAULT ((0)), ");
                        sb.Append(" AT10 money NULL  DEFAULT ((0)), ");
                        sb.Append(" GradeId int NULL, ");
                        sb.Append(" BranchId int NULL, ");
                        sb.Append(" DeptId int NULL, ");
                        sb.Append(" BodyTemp money NULL, ");
                        // The column list closes here, and the single CREATE carries every
                        // default, so a failure here means none of the DailyAtten_2024 columns or
                        // defaults exist.
                        sb.Append(" ) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }

                        sb.Clear();
                        // srno defaults to 0 and is the primary key, so a second INSERT that omits
                        // srno gets 0 again and is rejected as a duplicate.
                        sb.Append(" Alter Table dbo.DailyAtten_2024 Add Constraint PK_DailyAtten_2024 Primary Key(srno) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }

                        sb.Clear();
                        // Each emp_code may have only one row per Dt value. Dt is smalldatetime,
                        // so two values in the same minute round to the same stored value and
                        // collide; NULLs count as equal here, so a second row for emp_code 101
                        // with a NULL Dt is also rejected.
                        sb.Append(" ALTER TABLE dbo.DailyAtten_2024 ADD CONSTRAINT uk_DailyAtten_2024 UNIQUE(emp_code, Dt) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }
                        // Ends the SQL Server path; none of the Oracle statements below run for
                        // values 2 or 4.
                        break;

                    // Table names carry no schema prefix, so they land in the schema of the
                    // connected user. The types map as follows: int to Number(10), tinyint to
                    // Number(3), nvarchar to varchar2, datetime and smalldatetime to Date, money
                    // to Number(15,4) and nvarchar(max) to CLOB. Defaults are declared inline.
                    case 3://ORACLE 10g
                        sb.Clear();
                        sb.Append(" CREATE TABLE UserWebLog_2024( ");
                        sb.Append(" SrId Number(10) NOT NULL, ");
                        sb.Append(" Emp_code Number(10) NULL, ");
                        // The default for UserType is written inline before NULL, so no separate
                        // default statement follows for this table in this branch.
                        sb.Append(" UserType Number(3) DEFAULT 1 NULL, ");
                        sb.Append(" TopMenuName varchar2(100) NULL,");
                        sb.Append(" ModuleName varchar2(100) NULL,");
                        sb.Append(" LogDesc varchar2(255) NULL,");
                        sb.Append(" LogDate Date NULL , ");
                        sb.Append(" ActionId Number(10) Null, ");
                        // The last column has no trailing comma, so the list closes cleanly with
                        // the parenthesis on the next line.
                        sb.Append(" UserIP varchar2(30) NULL");
                        sb.Append(" ) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }
                        sb.Clear();
                        // Primary key on SrId, which is declared NOT NULL above; it fails quietly
                        // if the constraint already exists.
                        sb.Append(" Alter Table UserWebLog_2024 Add Constraint pk_UserWebLog_2024 Primary Key(SrId) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }

                        sb.Clear();
                        // The three flag defaults ('Y', 'N', 'N') are part of this CREATE, so
                        // there are no separate ALTER statements for them in this branch.
                        sb.Append(" CREATE TABLE WorkFlow_Log_2024( ");
                        sb.Append(" App_ID Number(10) NOT NULL, ");
                        sb.Append(" WorkModule_ID Number(10) NULL, ");
                        sb.Append(" w_Stage Number(10) NULL, ");
                        // Oracle Date stores date and time to the whole second, so the times in
                        // these columns keep seconds, unlike the smalldatetime columns in the SQL
                        // Server branch.
                        sb.Append(" App_Date Date NULL,");
                        sb.Append(" Apr_Emp_Code Number(10) NULL,");
                        sb.Append(" Action_ID Number(10) NULL,");
                        sb.Append(" Exp_Date Date NULL , ");
                        sb.Append(" emp_code Number(10) Null, ");
                        sb.Append(" Enabled_Flag varchar2(1) default 'Y' NULL,");
                        sb.Append(" Approved_Flag varchar2(1) default 'N' NULL,");
                        sb.Append(" Viewed_Flag varchar2(1) default 'N' NULL,");
                        sb.Append(" WorkLogDate Date NULL,");
                        sb.Append(" WorkLogTime Date NULL,");
                        sb.Append(" Feedback_Apr varchar2(255) NULL,");
                        sb.Append(" QSheet_Id Number(10) Null, ");
                        sb.Append(" Apr_Emp_Code_Actual Number(10) Null, ");
                        sb.Append(" AvlbApproverList varchar2(500) NULL,");
                        sb.Append(" App_Details varchar2(2000) NULL");
                        sb.Append(" ) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }
                        sb.Clear();
                        // The triple App_ID, WorkModule_ID, w_Stage must be unique. Rows are
                        // exempt only when all three are NULL, and App_ID is NOT NULL, so every
                        // row is checked; two rows with App_ID 5 and NULL in the other two columns
                        // conflict.
                        sb.Append(" ALTER TABLE WorkFlow_Log_2024 ADD Constraint Uni_WorkFlow_Log_2024 UNIQUE(App_ID, WorkModule_ID, w_Stage) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }
                        

                        sb.Clear();
                        // As in the SQL Server branch, no key or other constraint is added for
                        // this table.
                        sb.Append(" CREATE TABLE UA_UserAudit_2024( ");
                        sb.Append(" UsersAuditID Number(10) NOT NULL, ");
                        sb.Append(" UserID Number(10) NOT NULL, ");
                        // varchar is used here for SessionID, IPAddress, ControllerName and
                        // ActionName, alongside varchar2 for the other text columns in the same
                        // table.
                        sb.Append(" SessionID varchar(50) NULL, ");
                        sb.Append(" IPAddress varchar(50) NULL,");
                        sb.Append(" PageAccessed varchar2(1000) NULL,");
                        sb.Append(" LoggedInAt Date NULL,");
                        sb.Append(" LoggedOutAt Date NULL,");
                        sb.Append(" LoginStatus varchar2(50) NULL,");
                        sb.Append(" ControllerName varchar(100) Null, ");
                        sb.Append(" ActionName varchar(50) Null ");
                        sb.Append(" ) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }

                        sb.Clear();
                        sb.Append(" CREATE TABLE Attendence_img_2024( ");
                        sb.Append(" srno Number(10) NOT NULL, ");
                        sb.Append(" emp_code Number(10) NOT NULL, ");
                        sb.Append(" Dt Date , ");
                        // EMPIMAGE is a CLOB, which can hold far more text than the varchar2
                        // columns elsewhere; Dt has no nullability keyword, so it is nullable.
                        sb.Append(" EMPIMAGE CLOB  ");
                        sb.Append(" ) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }

                        sb.Clear();
                        // Primary key on srno, which is declared NOT NULL in the CREATE above.
                        sb.Append(" Alter Table Attendence_img_2024 Add Constraint pk_Attendence_img_2024 Primary Key(srno) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }

                        sb.Clear();
                        // No key or constraint is added for this table, so repeated emp_code and
                        // dt values are allowed.
                        sb.Append(" CREATE TABLE WebStats_2024( ");
                        sb.Append(" emp_code Number(10) NOT NULL, ");
                        sb.Append(" dt Date NULL, ");
                        sb.Append(" UrlName varchar2(255) NULL, ");
                        sb.Append(" VisitTime Date NULL, ");
                        sb.Append(" PageDesc varchar2(100) NULL, ");
                        sb.Append(" HODEmpCode Number(10) NULL ");
                        sb.Append(" ) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }

                        sb.Clear();
                        // TransId is the only NOT NULL column and the primary key below. Oracle
                        // FLOAT is a NUMBER stored with binary precision.
                        sb.Append(" CREATE TABLE LocationStatusList_2024( ");
                        sb.Append(" TransId Number(10) NOT NULL, ");
                        sb.Append(" emp_code Number(10) NULL, ");
                        sb.Append(" LatiCoords float NULL, ");
                        sb.Append(" LangCoords float NULL, ");
                        sb.Append(" locationInfo varchar2(300) NULL, ");
                        sb.Append(" EntryDt Date NULL, ");
                        sb.Append(" EntryTime Date NULL, ");
                        sb.Append(" InOutFlag Number(3) NULL, ");
                        sb.Append(" SrNo Number(10) NULL, ");
                        sb.Append(" FenceFlag Number(3) NULL, ");
                        sb.Append(" FenceId Number(10) NULL, ");
                        sb.Append(" Timezoneid Number(10) NULL, ");
                        sb.Append(" ContainmentZone Number(10) NULL, ");
                        // Number(15,4) allows 11 digits before the decimal point (15 minus 4) and
                        // four after it, so 98.6 is stored as 98.6, and any value with a 12-digit
                        // integer part is rejected.
                        sb.Append(" BodyTemp Number(15,4) NULL, ");
                        sb.Append(" AppliedBy Number(10) NULL, ");
                        sb.Append(" AppliedByEmpCode Number(10) NULL ");
                        sb.Append(" ) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }

                        sb.Clear();
                        // Added after the CREATE; on a rerun it fails on the existing constraint
                        // name, and that error is swallowed too.
                        sb.Append(" Alter Table LocationStatusList_2024 Add Constraint pk_LocationStatusList_2024 Primary Key(TransId) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }

                        sb.Clear();
                        // srno and emp_code default to 0 and are NOT NULL, while ShiftId, In_Out,
                        // OfficeWork and SwipeUsed get their defaults inline here as well.
                        sb.Append(" CREATE TABLE Attendence_2024( ");
                        sb.Append(" srno Number(10) default 0 NOT NULL, ");
                        sb.Append(" emp_code Number(10) default 0 NOT NULL, ");
                        sb.Append(" Dt Date NULL, ");
                        sb.Append(" ShiftId Number(10) default 0 NULL, ");
                        sb.Append(" In_Out varchar2(1) default 'Z' NULL, ");
                        sb.Append(" Entry_Time Date NULL, ");
                        sb.Append(" OfficeWork varchar2(1) default 'Z' NULL, ");
                        sb.Append(" OriIn_out varchar2(1) NULL, ");
                        sb.Append(" SwipeUsed Number(3) default 0 NULL, ");
                        sb.Append(" Swipedt Date NULL, ");
                        // The columns at this point are named EntryDate and AprDate, where the SQL
                        // Server table uses EntryDateTime and AprDateTime; code that reads either
                        // table by column name has to follow the branch in use.
                        sb.Append(" EntryDate Date NULL, ");
                        sb.Append(" UserIPAdd varchar2(25) NULL, ");
                        sb.Append(" UserMacName varchar2(100) NULL, ");
                        sb.Append(" LoginSysUser varchar2(100) NULL, ");
                        sb.Append(" AprCode Number(10) NULL, ");
                        sb.Append(" AprDate Date NULL, ");
                        sb.Append(" MobEmpRemark varchar2(255) NULL, ");
                        sb.Append(" MobApprRemark varchar2(255) NULL, ");
                        sb.Append(" Timezoneid Number(10) NULL, ");
                        sb.Append(" BodyTemp Number(15,4) NULL, ");
                        sb.Append(" ReqFrom Number(10) NULL, ");
                        sb.Append(" AltSwipeDt Date NULL ");
                        sb.Append(" ) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }

                        sb.Clear();
                        // Primary key on srno; with srno defaulting to 0, only one row can rely on
                        // that default.
                        sb.Append(" Alter Table Attendence_2024 Add Constraint PK_Attendence_2024 Primary Key(srno) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }

                        sb.Clear();
                        sb.Append(" alter table Attendence_2024 add Constraint DF_Attendence_2024_srno  default ((0)) for srno ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }

                        sb.Clear();
                        sb.Append(" alter table Attendence_2024 add Constraint DF_Attendence_2024_emp_code  default ((0)) for emp_code ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }

                        sb.Clear();
                        sb.Append(" alter table Attendence_2024 add Constraint DF_Attendence_2024_ShiftId  default ((0)) for ShiftId ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }

                        sb.Clear();
                        sb.Append(" alter table Attendence_2024 add Constraint DF_Attendence_2024_In_Out  default 'Z' for In_Out ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }

                        sb.Clear();
                        sb.Append(" alter table Attendence_2024 add Constraint DF_Attendence_2024_OfficeWork  default 'Z' for OfficeWork ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }

                        sb.Clear();
                        sb.Append(" alter table Attendence_2024 add Constraint DF_Attendence_2024_SwipeUsed  default ((0)) for SwipeUsed ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }

                        sb.Clear();
                        // Every default is inline, as in the SQL Server version of this table; the
                        // only differences are the Oracle types and the omitted schema prefix.
                        sb.Append(" CREATE TABLE DailyAtten_2024( ");
                        sb.Append(" srno Number(10) DEFAULT ((0)) NOT NULL, ");
                        sb.Append(" emp_code Number(10) DEFAULT ((0)) NOT NULL, ");
                        sb.Append(" Dt Date NULL, ");
                        sb.Append(" ShiftId Number(10) DEFAULT 0 NULL, ");
                        sb.Append(" ShiftInTime Date NULL, ");
                        sb.Append(" ShiftOutTime Date NULL, ");
                        sb.Append(" InTime Date NULL, ");
                        sb.Append(" OutTime Date NULL, ");
                        // The hour columns use Number(15,4), matching the four decimal places of
                        // money in the SQL Server branch, so 7.75 hours round-trips exactly.
                        sb.Append(" TotHrs Number(15,4) DEFAULT 0 NULL, ");
                        sb.Append(" LateHrs Number(15,4) DEFAULT 0 NULL, ");
                        sb.Append(" EarlyHrs Number(15,4) DEFAULT 0 NULL, ");
                        sb.Append(" ExtraHrs Number(15,4) DEFAULT 0 NULL, ");
                        sb.Append(" OtHrs Number(15,4) DEFAULT 0 NULL, ");
                        sb.Append(" DAType1 varchar2(3) DEFAULT 'DP' NULL, ");
                        sb.Append(" Portion Number(15,4) DEFAULT 0 NULL, ");
                        sb.Append(" DAType2 varchar2(3) DEFAULT 'DP' NULL, ");
                        sb.Append(" Remarks varchar2(255) NULL, ");
                        sb.Append(" VehicleID Number(10) DEFAULT 0 NULL, ");
                        sb.Append(" LateMark Number(15,4) DEFAULT 0 NULL, ");
                        sb.Append(" gr_code varchar2(20) NULL, ");
                        sb.Append(" br_code varchar2(20) NULL, ");
                        sb.Append(" dept varchar2(35) NULL, ");
                        sb.Append(" CardPunch Number(15,4) DEFAULT 0 NULL, ");
                        sb.Append(" InTimeApprov varchar2(1) DEFAULT 'N' NULL, ");
                        sb.Append(" OutTimeApprov varchar2(1) DEFAULT 'N' NULL, ");
                        sb.Append(" InOTApprov varchar2(1) DEFAULT 'N' NULL, ");
                        sb.Append(" OutOTApprov varchar2(1) DEFAULT 'N' NULL, ");
                        sb.Append(" nOtHrs Number(15,4) DEFAULT 0 NULL, ");
                        sb.Append(" UploadId Number(10) NULL, ");
                        sb.Append(" UDAType1 varchar2(3) NULL, ");
                        sb.Append(" UDAType2 varchar2(3) NULL, ");
                        sb.Append(" IsTransferred Number(3) DEFAULT 0 NULL, ");
                        sb.Append(" ActOTHrs Number(15,4) DEFAULT 0 NULL, ");
                        sb.Append(" EffectiveHrs Number(15,4) DEFAULT 0 NULL, ");
                        sb.Append(" mnth_year Number(10) NULL, ");
                        sb.Append(" BusRouteId Number(10) NULL, ");
                        sb.Append(" EffectiveHrsOT Number(15,4) DEFAULT 0 NULL, ");
                        sb.Append(" EffectiveHrsShift Number(15,4) DEFAULT 0 NULL, ");
                        sb.Append(" CompMinHrs Number(15,4) DEFAULT 0 NULL, ");
                        sb.Append(" LatemarkIn Number(15,4) DEFAULT 0 NULL, ");
                        sb.Append(" LatemarkOut Number(15,4) DEFAULT 0 NULL, ");
                        sb.Append(" DayLock Number(3) DEFAULT 0 NULL, ");
                        sb.Append(" Co_plus_credit Number(15,4) DEFAULT 0 NULL, ");
                        sb.Append(" LM_ABS Number(15,4) DEFAULT 0 NULL, ");
                        sb.Append(" InLateMark Number(15,4) DEFAULT 0 NULL, ");
                        sb.Append(" OutLateMark Number(15,4) DEFAULT 0 NULL, ");
                        sb.Append(" emp_code_HR Number(10) NULL, ");
                        sb.Append(" ModDate Date NULL, ");
                        sb.Append(" IsWO Number(3) NULL, ");
                        sb.Append(" IsPH Number(3) NULL, ");
                        sb.Append(" IsLeave Number(3) NULL, ");
                        sb.Append(" ISSwipe Number(3) NULL, ");
                        sb.Append(" IsFirstHalfDP Number(3) NULL, ");
                        sb.Append(" IsSecondHalfDP Number(3) NULL, ");
                        sb.Append(" CutOffRollOverTime Number(15,4) NULL, ");
                        sb.Append(" OldDaType1 varchar2(3)  NULL, ");
                        sb.Append(" OldDaType2 varchar2(3)  NULL, ");
                        sb.Append(" AF1 Number(15,4) DEFAULT 0 NULL, ");
                        sb.Append(" AT1 Number(15,4) DEFAULT 0 NULL, ");
                        sb.Append(" AF2 Number(15,4) DEFAULT 0 NULL, ");
                        sb.Append(" AT2 Number(15,4) DEFAULT 0 NULL, ");
                        sb.Append(" AF3 Number(15,4) DEFAULT 0 NULL, ");
                        sb.Append(" AT3 Number(15,4) DEFAULT 0 NULL, ");
                        sb.Append(" AF4 Number(15,4) DEFAULT 0 NULL, ");
                        sb.Append(" AT4 Number(15,4) DEFAULT 0 NULL, ");
                        sb.Append(" AF5 Number(15,4) DEFAULT 0 NULL, ");
                        sb.Append(" AT5 Number(15,4) DEFAULT 0 NULL, ");
                        sb.Append(" AF6 Number(15,4) DEFAULT 0 NULL, ");
                        sb.Append(" AT6 Number(15,4) DEFAULT 0 NULL, ");
                        sb.Append(" AF7 Number(15,4) DEFAULT 0 NULL, ");
                        sb.Append(" AT7 Number(15,4) DEFAULT 0 NULL, ");
                        sb.Append(" AF8 Number(15,4) DEFAULT 0 NULL, ");
                        sb.Append(" AT8 Number(15,4) DEFAULT 0 NULL, ");
                        sb.Append(" AF9 Number(15,4) DEFAULT 0 NULL, ");
                        sb.Append(" AT9 Number(15,4) DEFAULT 0 NULL, ");
                        sb.Append(" AF10 Number(15,4) DEFAULT 0 NULL, ");
                        sb.Append(" AT10 Number(15,4) DEFAULT 0 NULL, ");
                        sb.Append(" GradeId Number(10) NULL, ");
                        sb.Append(" BranchId Number(10) NULL, ");
                        sb.Append(" DeptId Number(10) NULL, ");
                        // BodyTemp is the last column, with no trailing comma before the closing
                        // parenthesis.
                        sb.Append(" BodyTemp Number(15,4) NULL ");
                        sb.Append(" ) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }

                        sb.Clear();
                        // Primary key on srno; as with the other tables, this runs even when the
                        // CREATE above failed.
                        sb.Append(" Alter Table DailyAtten_2024 Add Constraint PK_DailyAtten_2024 Primary Key(srno) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }

                        sb.Clear();
                        // emp_code is NOT NULL, so every row is checked: two rows for the same
                        // emp_code with NULL Dt conflict in Oracle, and two rows with the same
                        // emp_code and the same Dt to the second also conflict.
                        sb.Append(" ALTER TABLE DailyAtten_2024 ADD CONSTRAINT uk_DailyAtten_2024 UNIQUE(emp_code, Dt) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }
                        // Ends the Oracle path; control passes to the return below.
                        break;
                }
                // Reached whenever the switch completes. Because each statement's error was
                // swallowed, true means only that the script ran, not that any of the tables or
                // constraints were actually created.
                return true;
            }
            catch (Exception ex)
            {
                // Only an exception from outside the per-statement try blocks ends up here; the
                // statements already executed before it are not undone.
                return false;
            }
        }
        #endregion
    }
}
