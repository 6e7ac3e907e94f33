/*
 * Brings a database schema and its seed data up to level 5.0.1 by running a fixed list of SQL
 * statements. There is one branch for SQL Server and one for Oracle, and BraneBex's reported
 * database type picks between them. Each statement is built in the shared StringBuilder sb, copied
 * into the shared command mCmd1, and run through objDB with its parameters cleared, so sb, mCmd1,
 * dt and objDB are state reused from step to step. Every step sits in its own try block whose
 * exception is dropped, so a step that fails does not stop the later ones. After the branch,
 * UpdateUser_Info records the version and the method returns 501, or -1 with a message in errMsg.
 */
using System;
using System.Data;
using System.Text;
using Microsoft.VisualBasic;
using System.Data.SqlClient;
using System.Web.Configuration;
using WebConnection;
namespace SpineWorkFlow
{
    public partial class WebUpgrade
    {
        /// <summary>
        /// Returns the numeric form of the version string (501) when the version record is written,
        /// and -1 otherwise. errMsg carries the reason on -1 and is empty after a successful run.
        /// Because each statement's failure is absorbed inside the branch, a return of 501 shows
        /// that the version was recorded, not that every schema step took effect.
        /// </summary>
        public int UpgradeWeb501(ref string errMsg)
        {
            // This outer try only sees exceptions raised outside the per-statement blocks, such as
            // from GetCommand, the version conversion or UpdateUser_Info, and turns them into a -1
            // result.
            try
            {
                // The version string is used twice: stripped of its dots for the return value, and
                // passed whole to UpdateUser_Info.
                string strFormat = "5.0.1";
                // Removing the dots and parsing gives the integer form: "5.0.1" becomes "501",
                // which Convert.ToInt32 turns into 501, the value returned on success.
                int iAsIsVersNo = (Convert.ToInt32(strFormat.Replace(".", "")));
                // Passed along with strFormat to UpdateUser_Info when the version is recorded; it
                // is used nowhere else in this method.
                int nCurMajorVer = 5114;


                // Cleared first because errMsg is passed by reference, so a caller reading it
                // after a 501 return sees an empty string rather than text left from an earlier
                // call.
                errMsg = string.Empty;
                // mCmd1 is filled by reference here; from then on the method only uses its
                // CommandText and Parameters as carriers for each statement handed to objDB.
                WebConnection.BraneBex.GetCommand(ref this.mCmd1);
                // A fresh builder is assigned to the shared field, and every step below calls
                // Clear before appending, so text from one statement never leaks into the next.
                sb = new StringBuilder();

                // Only SqlServer and Oracle have cases. For any other type no statement runs, yet
                // control still falls through to UpdateUser_Info and the method can return 501.
                switch (WebConnection.BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.SqlServer:

                        // Each step follows the same pattern: clear the builder, append the SQL,
                        // copy it to mCmd1, clear the parameters so none remain from before, then
                        // execute inside its own try so that a failure is ignored and the next
                        // step still runs.
                        sb.Clear();
                        // Sets the stored value of the 'Goal' entry of GOALMAST.GOALTYPE to '2'; a
                        // repeat run writes the same value again and leaves the row unchanged.
                        sb.Append(" update CONSTMAST set itemval='2' ");
                        sb.Append(" where TabName='GOALMAST'and FieldName='GOALTYPE' and ItemText='Goal' ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            // ExecNonQuery receives the text and the just-cleared parameter
                            // collection, so the statement runs with no bound parameters.
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }


                        sb.Clear();
                        // A positional insert with no column list, so the four values are matched
                        // to CONSTMAST's columns in table order; it adds a 'FEEDBACK' goal type
                        // with value '4'.
                        sb.Append(" Insert into CONSTMAST values ('GOALMAST','GOALTYPE','FEEDBACK','4') ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }


                        sb.Clear();
                        // Adding a column that already exists raises an error, which the
                        // surrounding catch absorbs; this is what lets the same ALTER steps be run
                        // against a database that already has the columns.
                        sb.Append(" Alter Table LocationStatusList Add FenceId int ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }


                        sb.Clear();
                        // SQL Server runs this five-column ALTER as one statement, so it adds all
                        // of emp_code, createdOn, HR_emp_code, ActionOn and ReqStatus or none of
                        // them. The Oracle branch adds each column in its own statement.
                        sb.Append(" Alter Table fenceMaster Add emp_code int, createdOn datetime, HR_emp_code int, ");
                        sb.Append(" ActionOn datetime, ReqStatus tinyint ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }


                        sb.Clear();
                        sb.Append(" Alter Table REIM_TRANS Add Qsheet_id int ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }


                        sb.Clear();
                        // Must come after the ALTER that adds ReqStatus, because before it the
                        // column does not exist and the update fails. Rows with no status get 2
                        // and rows with a status keep it: a row with ReqStatus NULL becomes 2,
                        // while one with 1 stays 1.
                        sb.Append(" Update FenceMaster Set ReqStatus = 2 where ReqStatus is null ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }


                        sb.Clear();
                        // Changes ProjectIds to nvarchar(max) in place; the Oracle branch uses
                        // varchar2(4000) for the same column.
                        sb.Append(" alter table TimeSheetProjList alter column ProjectIds nvarchar(max) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }


                        sb.Clear();
                        // Adds the flag column that the next step fills; existing rows start with
                        // NULL in it.
                        sb.Append(" alter table expenses add IsProjOnly tinyint ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }


                        sb.Clear();
                        // Backfills the new flag to 0 for every existing expense row, so after
                        // these two steps no row holds NULL. The IS NULL filter leaves rows that
                        // already carry a value untouched.
                        sb.Append("  update expenses set IsProjOnly=0 where IsProjOnly is NULL ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }


                        sb.Clear();
                        // Created in the dbo schema. If the table already exists, CREATE TABLE
                        // fails and the catch skips the step, leaving the existing table as it is.
                        sb.Append(" create table dbo.VisitorReg ");
                        sb.Append(" ( ");
                        sb.Append(" VisitorId int, ");
                        sb.Append(" VisitorName nvarchar(40), ");
                        sb.Append(" VisitorMobileNo nvarchar(20), ");
                        sb.Append(" VisitorFlag tinyint ");
                        sb.Append(" ) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }


                        sb.Clear();
                        // Same create-once behavior as VisitorReg: on a second run the create
                        // fails against the existing table and changes nothing.
                        sb.Append(" create table dbo.VisitorReqMast ");
                        sb.Append(" ( ");
                        sb.Append(" VisitorReqId int, ");
                        sb.Append(" VisitorReqType nvarchar(20) ");
                        sb.Append(" ) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }


                        sb.Clear();
                        // Separate ALTERs extend visiterlog, and each succeeds or fails on its
                        // own, so an existing AccessCardNo does not stop the OTP or visiterTypeID
                        // columns from being added.
                        sb.Append(" Alter table visiterlog add AccessCardNo nvarchar(100) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }

                        sb.Clear();
                        // Adds OTP and OTPCreatedTime in one statement, so if either already
                        // exists this statement adds neither.
                        sb.Append(" alter table visiterlog add OTP nVarchar(50), OTPCreatedTime datetime ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }

                        sb.Clear();
                        sb.Append(" alter table visiterlog add visiterTypeID int ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }

                        sb.Clear();
                        // Checks for an existing EditReqEmail setting before inserting one; this
                        // read-then-insert keeps repeated runs from adding a second row for the
                        // same SetupType.
                        sb.Append(" SELECT SetupValue FROM usersetup WHERE SetupType='EditReqEmail' ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            // dt is a shared field that each lookup overwrites; only the result of
                            // the current select is tested.
                            dt = new DataTable();
                            dt = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                            // A null result and an empty table both count as 'setting absent', so
                            // either leads to the insert. If the select itself throws, the outer
                            // catch of this step skips the insert too.
                            if (dt == null || dt.Rows.Count == 0)
                            {
                                sb.Clear();
                                sb.Append(" insert into usersetup(SetupType,SetupValue,DisplayValue) ");
                                // The new setting is created with value 'Y' under 'WebHomePage';
                                // an existing row is left alone even if its value differs.
                                sb.Append(" values('EditReqEmail','Y','WebHomePage') ");
                                mCmd1.CommandText = sb.ToString();
                                mCmd1.Parameters.Clear();
                                try
                                {
                                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                }
                                catch (Exception ex) { }
                            }
                        }
                        catch (Exception ex) { }



                        sb.Clear();
                        // Adds the column that the next statement fills; the update depends on
                        // running after this step.
                        sb.Append(" alter table EmpUserLogin add  CreatedOn smalldatetime ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }

                        sb.Clear();
                        // SQL Server's UPDATE ... FROM join copies empinfo.do_join into each login
                        // row whose emp_code matches. Logins with no matching empinfo row keep
                        // CreatedOn as NULL. For example, a login with emp_code 12 gets the
                        // do_join of the empinfo row with emp_code 12.
                        sb.Append(" update EmpUserLogin set EmpUserLogin.CreatedOn = empinfo.do_join ");
                        sb.Append(" from EmpUserLogin ,empinfo where EmpUserLogin.emp_code= empinfo.emp_code ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }


                        sb.Clear();
                        // Both filter columns are added in one statement here; the Oracle branch
                        // adds them one per statement.
                        sb.Append(" alter table EmailConfigMast ");
                        sb.Append(" add CreatedFrmDtFilter smalldatetime,CreatedToDtFilter smalldatetime ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }



                        sb.Clear();
                        // The new column is added with no backfill, so existing OthExpenseAssign
                        // rows hold NULL in IsCheckAttenProcess.
                        sb.Append(" Alter table OthExpenseAssign Add IsCheckAttenProcess tinyint ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }


                        sb.Clear();
                        // Same existence check and conditional insert as for EditReqEmail, here
                        // for the AprRemarkMandShiftChangeReq setting stored with value 'Y' under
                        // 'AttenWebSetUp'.
                        sb.Append(" select SetupValue from usersetup where SetupType='AprRemarkMandShiftChangeReq' ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            dt = new DataTable();
                            dt = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                            if (dt == null || dt.Rows.Count == 0)
                            {
                                sb.Clear();
                                sb.Append(" insert into usersetup(SetupType,SetupValue,DisplayValue) ");
                                sb.Append(" values('AprRemarkMandShiftChangeReq','Y','AttenWebSetUp') ");
                                mCmd1.CommandText = sb.ToString();
                                mCmd1.Parameters.Clear();
                                try
                                {
                                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                }
                                catch (Exception ex) { }
                            }
                        }
                        catch (Exception ex) { }



                        sb.Clear();
                        // Rewrites the display text of the REFBY entry with ItemVal 'A'. The match
                        // is on ItemVal, so the text is replaced whatever it held before, and a
                        // repeat run changes nothing.
                        sb.Append(" update CONSTMAST set itemText ='SOCIAL MEDIA' ");
                        sb.Append(" where ItemVal='A' and TABNAME = 'CANDIDATEMASTER' AND FIELDNAME = 'REFBY' ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }


                        sb.Clear();
                        // Matches only ItemVal 'C', so the 'A' row updated just above is not
                        // touched.
                        sb.Append(" update CONSTMAST set itemText ='Staffing Partner' ");
                        sb.Append(" where ItemVal='C' and TABNAME = 'CANDIDATEMASTER' AND FIELDNAME = 'REFBY' ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }


                        sb.Clear();
                        // Declared as nvarchar(2) here and as Varchar2(255) in the Oracle branch.
                        sb.Append(" Alter Table PMSWebSetup Add EmpDescMandotary nvarchar(2) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }

                        sb.Clear();
                        // The view is dropped before it is recreated because CREATE VIEW fails
                        // when the name already exists. On a first run the drop fails instead,
                        // that failure is ignored, and the create still runs.
                        sb.Append(" drop view ExpensePaymentView ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }


                        sb.Clear();
                        // The view stacks three sources with UNION ALL, which keeps duplicate
                        // rows. Approved vouchers come from TravelExpenseMast (ClaimType 0,
                        // ApproveFlag 'A') with OrderType 1, and ExpensePayment rows of type 'P'
                        // and 'R' come with OrderType 0. Column names come from the first arm, so
                        // each payment's Remark appears under the Narrration column.
                        sb.Append(" CREATE VIEW [dbo].[ExpensePaymentView] as (  ");
                        sb.Append(" SELECT Emp_Code, AprroveDate as ExpDate, 'Voucher' as ReportType, TotApproveAmt as ExpAmount , 0 As PaidAmount,Narrration, 1 As OrderType ");
                        sb.Append(" FROM TravelExpenseMast ");
                        sb.Append(" Where ClaimType=0 and ApproveFlag='A' ");
                        sb.Append(" UNION ALL ");
                        // A paid row puts its Amount in PaidAmount and 0 in ExpAmount, and the
                        // received-back arm below does the opposite. For example, a 'P' payment of
                        // 500 shows ExpAmount 0 and PaidAmount 500, while an 'R' row of 500 shows
                        // ExpAmount 500 and PaidAmount 0.
                        sb.Append(" SELECT Emp_Code,ExPaymentDate as ExpDate, 'Paid' as ReportType, 0 as ExpAmount , Amount As PaidAmount,Remark, 0 As OrderType ");
                        sb.Append(" FROM ExpensePayment  Where ExPaymentType='P' ");
                        sb.Append(" UNION ALL ");
                        sb.Append(" SELECT Emp_Code,ExPaymentDate as ExpDate , 'Received Back' as ReportType, Amount as ExpAmount , 0 As PaidAmount,Remark, 0 As OrderType ");
                        sb.Append(" FROM ExpensePayment WHERE ExPaymentType='R' ");
                        sb.Append(" )  ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }


                        sb.Clear();
                        // SrNo is the only key and is NOT NULL, so every row inserted later must
                        // supply a distinct SrNo. Names and types are separated by tab characters
                        // inside the strings, which SQL reads as ordinary whitespace.
                        sb.Append(" CREATE TABLE dbo.EmpHrsData ( ");
                        sb.Append(" SrNo INT Not Null Primary key, ");
                        sb.Append(" ED_ReqId\tint, ");
                        sb.Append(" ED_Emp_code\tint, ");
                        sb.Append(" ED_dt\tdatetime, ");
                        sb.Append(" ED_OtHrsByHOD\tmoney, ");
                        sb.Append(" ED_AppStatus\tnvarchar(2), ");
                        sb.Append(" ED_IsEditable\tnvarchar(2), ");
                        sb.Append(" ED_Remark\tnvarchar(510), ");
                        sb.Append(" ED_AprFeedbck\tnvarchar(510), ");
                        sb.Append(" ED_ReqDt\tdatetime, ");
                        sb.Append(" ED_AprDt\tdatetime, ");
                        sb.Append(" ED_hod_empCode\tint, ");
                        sb.Append(" ED_AprOTHrs\tmoney, ");
                        sb.Append(" ED_InOTHrsActual\tmoney, ");
                        sb.Append(" ED_OutOTHrsActual\tmoney, ");
                        sb.Append(" ED_OTHrsActual\tmoney, ");
                        sb.Append(" ED_InOTHrsByEMP\tmoney, ");
                        sb.Append(" ED_OutOTHrsByEMP\tmoney, ");
                        sb.Append(" ED_OTHrsByEMP\tmoney, ");
                        sb.Append(" ED_InOTHrsByHOD\tmoney, ");
                        sb.Append(" ED_OutOTHrsByHOD\tmoney, ");
                        sb.Append(" ED_AprInOTHrs\tmoney, ");
                        sb.Append(" ED_AprOutOTHrs\tmoney, ");
                        sb.Append(" ED_OTCategoryId\tint, ");
                        sb.Append(" ED_COPlusHrsEmp\tmoney, ");
                        sb.Append(" ED_COPlusHrsHOD\tmoney, ");
                        sb.Append(" ED_Action nvarchar(5),  ");
                        sb.Append(" ED_AccessPageName nvarchar(510), ");
                        sb.Append(" ED_ActionEmpCode Int, ");
                        sb.Append(" ED_ActionEmpRole nvarchar(50),  ");
                        sb.Append(" ED_ApproverAction Int,  ");
                        sb.Append(" ED_Actiondate Datetime ");
                        sb.Append(" )  ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }

                        // Ends the SQL Server branch; both branches then reach the version update
                        // below.
                        break;

                    // The Oracle branch runs the same changes in the same order with Oracle types:
                    // int becomes Number(10), tinyint Number(3), money Number(15,4), datetime and
                    // smalldatetime date, and nvarchar Varchar2. It also removes duplicate
                    // controlmast entries, which the SQL Server branch does not do.
                    case (int)BraneBex.GetDatabaseType.Oracle:

                        sb.Clear();
                        sb.Append(" update CONSTMAST set itemval='2' ");
                        sb.Append(" where TabName='GOALMAST'and FieldName='GOALTYPE' and ItemText='Goal' ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }


                        sb.Clear();
                        sb.Append(" Insert into CONSTMAST values ('GOALMAST','GOALTYPE','FEEDBACK','4') ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }


                        sb.Clear();
                        sb.Append(" Alter Table LocationStatusList Add FenceId Number(10) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }


                        sb.Clear();
                        // Oracle gets one ALTER per column, so an existing column makes only its
                        // own statement fail, and the remaining fenceMaster columns are still
                        // added.
                        sb.Append(" Alter Table fenceMaster Add emp_code Number(10) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }


                        sb.Clear();
                        sb.Append(" Alter Table fenceMaster Add createdOn date ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }


                        sb.Clear();
                        sb.Append(" Alter Table fenceMaster Add HR_emp_code Number(10) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }


                        sb.Clear();
                        sb.Append(" Alter Table fenceMaster Add ActionOn date ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }


                        sb.Clear();
                        // ReqStatus is added here, before the backfill of status 2 that depends on
                        // it.
                        sb.Append(" Alter Table fenceMaster Add ReqStatus Number(3) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }


                        sb.Clear();
                        sb.Append(" Alter Table REIM_TRANS Add Qsheet_id Number(10) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }


                        sb.Clear();
                        // NULL statuses become 2 and other statuses keep their value, as in the
                        // SQL Server branch.
                        sb.Append(" Update FenceMaster Set ReqStatus = 2 where ReqStatus is null ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }


                        sb.Clear();
                        // Oracle's MODIFY changes ProjectIds' type in place; if the existing data
                        // cannot fit the new definition, the statement errors and the catch skips
                        // it.
                        sb.Append(" alter table TimeSheetProjList modify (ProjectIds varchar2(4000)) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }


                        sb.Clear();
                        sb.Append(" alter table expenses add IsProjOnly Number(3) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }


                        sb.Clear();
                        // Backfills IsProjOnly to 0 once the column exists; rows that already have
                        // a value are untouched.
                        sb.Append("  update expenses set IsProjOnly=0 where IsProjOnly is NULL ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }


                        sb.Clear();
                        // Without a schema prefix, Oracle creates the table in the connected
                        // user's schema.
                        sb.Append(" create table VisitorReg ");
                        sb.Append(" ( ");
                        sb.Append(" VisitorId Number(10), ");
                        sb.Append(" VisitorName Varchar2(40), ");
                        sb.Append(" VisitorMobileNo Varchar2(20), ");
                        sb.Append(" VisitorFlag Number(3) ");
                        sb.Append(" ) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }


                        sb.Clear();
                        sb.Append(" create table VisitorReqMast ");
                        sb.Append(" ( ");
                        sb.Append(" VisitorReqId Number(10), ");
                        sb.Append(" VisitorReqType Varchar2(20) ");
                        sb.Append(" ) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }

                        sb.Clear();
                        sb.Append(" Alter table visiterlog add AccessCardNo Varchar2(100) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }

                        sb.Clear();
                        // OTP and OTPCreatedTime are added in separate statements here, so one can
                        // succeed when the other already exists.
                        sb.Append(" alter table visiterlog add OTP Varchar2(50) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }

                        sb.Clear();
                        sb.Append(" alter table visiterlog add OTPCreatedTime date ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }

                        sb.Clear();
                        sb.Append(" alter table visiterlog add visiterTypeID Number(10) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }

                        sb.Clear();
                        // Same guarded insert as in the SQL Server branch: the row is added only
                        // when the select returns null or no rows.
                        sb.Append(" SELECT SetupValue FROM usersetup WHERE SetupType='EditReqEmail' ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            dt = new DataTable();
                            dt = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                            if (dt == null || dt.Rows.Count == 0)
                            {
                                sb.Clear();
                                sb.Append(" insert into usersetup(SetupType,SetupValue,DisplayValue) ");
                                sb.Append(" values('EditReqEmail','Y','WebHomePage') ");
                                mCmd1.CommandText = sb.ToString();
                                mCmd1.Parameters.Clear();
                                try
                                {
                                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                }
                                catch (Exception ex) { }
                            }
                        }
                        catch (Exception ex) { }



                        sb.Clear();
                        // Must precede the join update below, which writes into this column.
                        sb.Append(" alter table EmpUserLogin add  CreatedOn date ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }



                        sb.Clear();
                        // Oracle has no UPDATE ... FROM, so the join is written as an inline view
                        // and updated through it. Oracle accepts this only when EmpUserLogin is
                        // key-preserved, meaning each login row joins at most one empinfo row by
                        // emp_code; otherwise the statement raises an error and the catch skips
                        // it.
                        sb.Append(" UPDATE ( select EmpUserLogin.CreatedOn,empinfo.do_join from EmpUserLogin ,empinfo where EmpUserLogin.emp_code= empinfo.emp_code ) ");
                        sb.Append(" SET CreatedOn = do_join ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }


                        sb.Clear();
                        sb.Append(" alter table EmailConfigMast add CreatedFrmDtFilter date ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }

                        sb.Clear();
                        // Added in its own statement, so it still succeeds if CreatedFrmDtFilter
                        // already existed.
                        sb.Append(" alter table EmailConfigMast add CreatedToDtFilter date ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }


                        sb.Clear();
                        sb.Append(" Alter table OthExpenseAssign Add IsCheckAttenProcess Number(3) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }


                        sb.Clear();
                        // Guarded insert of the AprRemarkMandShiftChangeReq setting, matching the
                        // SQL Server branch.
                        sb.Append(" select SetupValue from usersetup where SetupType='AprRemarkMandShiftChangeReq' ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            dt = new DataTable();
                            dt = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                            if (dt == null || dt.Rows.Count == 0)
                            {
                                sb.Clear();
                                sb.Append(" insert into usersetup(SetupType,SetupValue,DisplayValue) ");
                                sb.Append(" values('AprRemarkMandShiftChangeReq','Y','AttenWebSetUp') ");
                                mCmd1.CommandText = sb.ToString();
                                mCmd1.Parameters.Clear();
                                try
                                {
                                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                }
                                catch (Exception ex) { }
                            }
                        }
                        catch (Exception ex) { }



                        sb.Clear();
                        sb.Append(" update CONSTMAST set itemText ='SOCIAL MEDIA' ");
                        sb.Append(" where ItemVal='A' and TABNAME = 'CANDIDATEMASTER' AND FIELDNAME = 'REFBY' ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }


                        sb.Clear();
                        sb.Append(" update CONSTMAST set itemText ='Staffing Partner' ");
                        sb.Append(" where ItemVal='C' and TABNAME = 'CANDIDATEMASTER' AND FIELDNAME = 'REFBY' ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }


                        sb.Clear();
                        sb.Append(" Alter Table PMSWebSetup Add EmpDescMandotary Varchar2(255) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }

                        sb.Clear();
                        // Dropped first for the same reason as in the SQL Server branch: CREATE
                        // VIEW fails on an existing view, and a failed drop on a first run is
                        // ignored.
                        sb.Append(" drop view ExpensePaymentView ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }

                        sb.Clear();
                        sb.Append("  CREATE VIEW ExpensePaymentView as ( ");
                        sb.Append(" SELECT Emp_Code, AprroveDate as ExpDate, 'Voucher' as ReportType, TotApproveAmt as ExpAmount , 0 As PaidAmount,Narrration, 1 As OrderType ");
                        sb.Append(" FROM TravelExpenseMast ");
                        sb.Append(" Where ClaimType=0 and ApproveFlag='A' ");
                        sb.Append(" UNION ALL ");
                        sb.Append(" SELECT Emp_Code,ExPaymentDate as ExpDate, 'Paid' as ReportType, 0 as ExpAmount , Amount As PaidAmount,Remark, 0 As OrderType ");
                        sb.Append(" FROM ExpensePayment  Where ExPaymentType='P' ");
                        sb.Append(" UNION ALL ");
                        sb.Append(" SELECT Emp_Code,ExPaymentDate as ExpDate , 'Received Back' as ReportType, Amount as ExpAmount , 0 As PaidAmount,Remark, 0 As OrderType ");
                        sb.Append(" FROM ExpensePayment WHERE ExPaymentType='R' ");
                        sb.Append(" )  ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }

                        sb.Clear();
                        // Looks for both spellings of the PIN control in module 1. Oracle compares
                        // strings case-sensitively by default, so 'P_PIN' and 'p_Pin' match
                        // different rows.
                        sb.Append(" select * from controlmast where controlname in ('P_PIN','p_Pin') and Moduleid=1 ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            dt = new DataTable();
                            dt = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                            // A null table skips the cleanup entirely, and a select that throws
                            // lands in this step's catch, so no delete runs.
                            if(dt != null)
                            {
                                // Only an exact count of two triggers the delete. With rows
                                // 'P_PIN' and 'p_Pin' present, the count is 2 and the 'p_Pin' row
                                // is removed, leaving 'P_PIN'. With only one spelling, or with
                                // three or more rows, nothing is deleted.
                                if(dt.Rows.Count == 2)
                                {
                                    sb.Clear();
                                    sb.Append(" delete from controlmast where controlname='p_Pin' and Moduleid=1 ");
                                    mCmd1.CommandText = sb.ToString();
                                    mCmd1.Parameters.Clear();
                                    try
                                    {
                                        objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                    }
                                    catch (Exception ex) { }
                                }
                            }
                        }
                        catch (Exception ex) { }

                        sb.Clear();
                        // Repeats the PIN cleanup for the city control: when exactly two rows
                        // match 'P_CITY' or 'p_City' in module 1, the 'p_City' row is deleted.
                        sb.Append(" select * from controlmast where controlname in ('P_CITY','p_City') and Moduleid=1 ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            dt = new DataTable();
                            dt = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                            if (dt != null)
                            {
                                if (dt.Rows.Count == 2)
                                {
                                    sb.Clear();
                                    sb.Append(" delete from controlmast where controlname='p_City' and Moduleid=1 ");
                                    mCmd1.CommandText = sb.ToString();
                                    mCmd1.Parameters.Clear();
                                    try
                                    {
                                        objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                    }
                                    catch (Exception ex) { }
                                }
                            }
                        }
                        catch (Exception ex) { }


                        sb.Clear();
                        // Same columns in the same order as the SQL Server EmpHrsData, with
                        // Number(15,4) in place of money and Varchar2(255) for the longer text
                        // columns. The create fails on an existing table and the catch skips it.
                        sb.Append(" Create Table EmpHrsData ");
                        sb.Append(" ( ");
                        sb.Append(" SrNo Number(10) primary key, ");
                        sb.Append(" ED_ReqId\tNumber(10), ");
                        sb.Append(" ED_Emp_code\tNumber(10), ");
                        sb.Append(" ED_dt\tdate, ");
                        sb.Append(" ED_OtHrsByHOD\tNumber(15,4), ");
                        sb.Append(" ED_AppStatus\tVarchar2(2), ");
                        sb.Append(" ED_IsEditable\tVarchar2(2), ");
                        sb.Append(" ED_Remark\tVarchar2(255), ");
                        sb.Append(" ED_AprFeedbck\tVarchar2(255), ");
                        sb.Append(" ED_ReqDt\tdate, ");
                        sb.Append(" ED_AprDt\tdate, ");
                        sb.Append(" ED_hod_empCode\tNumber(10), ");
                        sb.Append(" ED_AprOTHrs\tNumber(15,4), ");
                        sb.Append(" ED_InOTHrsActual\tNumber(15,4), ");
                        sb.Append(" ED_OutOTHrsActual\tNumber(15,4), ");
                        sb.Append(" ED_OTHrsActual\tNumber(15,4), ");
                        sb.Append(" ED_InOTHrsByEMP\tNumber(15,4), ");
                        sb.Append(" ED_OutOTHrsByEMP\tNumber(15,4), ");
                        sb.Append(" ED_OTHrsByEMP\tNumber(15,4), ");
                        sb.Append(" ED_InOTHrsByHOD\tNumber(15,4), ");
                        sb.Append(" ED_OutOTHrsByHOD\tNumber(15,4), ");
                        sb.Append(" ED_AprInOTHrs\tNumber(15,4), ");
                        sb.Append(" ED_AprOutOTHrs\tNumber(15,4), ");
                        sb.Append(" ED_OTCategoryId\tNumber(10), ");
                        sb.Append(" ED_COPlusHrsEmp\tNumber(15,4), ");
                        sb.Append(" ED_COPlusHrsHOD\tNumber(15,4), ");
                        sb.Append(" ED_Action Varchar2(5), ");
                        sb.Append(" ED_AccessPageName Varchar2(255), ");
                        sb.Append(" ED_ActionEmpCode Number(10), ");
                        sb.Append(" ED_ActionEmpRole Varchar2(50), ");
                        sb.Append(" ED_ApproverAction Number(10),  ");
                        sb.Append(" ED_Actiondate date ");
                        sb.Append(" ) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex) { }

                        // Ends the Oracle branch.
                        break;
                }


                // Runs after either branch, or directly when the database type matched no case. A
                // true result returns 501; the outcomes of the schema steps play no part in this
                // decision.
                if (UpdateUser_Info(strFormat, nCurMajorVer) == true)
                    return iAsIsVersNo;
                else
                {
                    // The only failure reported from the normal path; errMsg is set so the caller
                    // can tell why -1 came back.
                    errMsg = "Failed to update upgrade version.";
                    return -1;
                }
            }
            catch (Exception ex)
            {
                // Exceptions that escaped the per-step blocks end here: their message replaces
                // errMsg and -1 is returned, the same code as a failed version update.
                errMsg = ex.Message;
                return -1;
            }
        }

    }
}
