/*
 * Upgrades a database schema and its stored version record to web component level 6.0.5. A single
 * method picks a SQL Server or an Oracle script from BraneBex.GDatabaseType. It runs each DDL or
 * data statement on its own through the class's shared command mCmd1 and executor objDB, and
 * ignores every statement's failure, so a rerun or a partly upgraded database still goes through
 * every step. Inside each script, columns are added before the views that select them, views are
 * dropped before being recreated, and defaults are set before null back-fill updates. After the
 * schema work it runs the Google Azure AD upgrade and then writes the new version, returning 605
 * on success or -1 with errMsg filled on failure.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using System.Data.OleDb;
using WebConnection;
using TorriTix;
using System.Net.Mail;
using System.Web.Configuration;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Data.Common;
using PelriZa;

namespace SpineWorkFlow
{
    public partial class WebUpgrade
    {
        /// <summary>
        /// Runs the 6.0.5 schema steps for the active database type. Returns 605 only when both the
        /// Google Azure AD step and the version record update report success; every other path
        /// returns -1. errMsg is reset to empty before any schema work. It is then set to a fixed
        /// text when the version update fails, or to the exception message when anything escapes
        /// the individual steps. It stays empty when -1 comes from the Google Azure AD step.
        /// </summary>
        public int UpgradeWeb605(ref string errMsg, string Previous_MajorVer)
        {
            // Any exception that no per-statement catch swallows ends here and becomes -1 with its
            // message in errMsg. That covers reading the session, the ValidateEssKey call and the
            // two version calls at the end.
            try
            {
                #region Defining varibles

                // Target version in dotted form; it goes as text to UpdateUser_Info and is also
                // turned into the integer return value.
                string TargetWebCompVersion = "6.0.5";
                // Removing the dots and parsing gives the numeric form: "6.0.5" becomes "605" and
                // then 605, which the method returns on success. The mapping only stays distinct
                // while each part is one digit; "6.1.10" would give 6110.
                int TargetWebCompVersion_Numeric = Convert.ToInt32((TargetWebCompVersion.Replace(".", "")));
                // Overall success flag. Only the Google Azure AD step can clear it; no schema
                // statement touches it, so their failures do not affect the result.
                bool Sta = true;
                // Fixed number handed to UpdateUser_Info together with the dotted target version;
                // nothing else in this method reads it.
                int DBCompVersion = 6517;
                #endregion

                // A new SpineEssData instance is created on every run and used only for the key
                // check below.
                SpineEssData.SpineEssData objUpgrade = new SpineEssData.SpineEssData();
                // The key comes from the current HTTP session, so this method has to run inside a
                // web request. Without HttpContext.Current the property access throws and the
                // outer catch returns -1 before any schema statement runs. Convert.ToString turns
                // a missing session entry into a string instead of throwing.
                objUpgrade.ValidateEssKey(Convert.ToString(HttpContext.Current.Session["ModuleKey"]));

                // Reset here so that a caller reusing the variable sees no stale text after a
                // successful run or after a failure in the Google Azure AD step.
                errMsg = string.Empty;
                // Chooses the script. A value other than SqlServer or Oracle matches no case, so
                // no schema statement runs and control goes straight to the Google Azure AD step
                // and the version update, which can still report 605.
                switch (BraneBex.GDatabaseType)
                {
                    #region SQL

                    // SQL Server script. Every statement follows the same pattern: build the text,
                    // put it on mCmd1 with an empty parameter list, run it through
                    // objDB.ExecNonQuery and discard any exception. A rerun where a column, table,
                    // constraint or view already exists therefore fails only that one statement
                    // and moves on to the next.
                    case (int)BraneBex.GetDatabaseType.SqlServer:

                        #region Upgrade web to 6.0.5.

                        // The new OtherExpense.AddAccountCode column must exist before
                        // ExpenseJVView is recreated below, because both halves of that view
                        // select and group by it. If the column is already there, the error is
                        // ignored and the view still builds.
                        sb.Clear();
                        sb.Append(" Alter Table OtherExpense Add AddAccountCode NVarchar(255) null ");
                        // Each step reassigns CommandText on the shared mCmd1. A step that skipped
                        // this assignment would run the previous statement again.
                        mCmd1.CommandText = sb.ToString();
                        // None of these statements take parameters. Clearing the collection keeps
                        // any parameter left on the shared mCmd1 from being sent along with the
                        // DDL.
                        mCmd1.Parameters.Clear();
                        try
                        {
                            // The result of ExecNonQuery is not read, so the affected-row counts
                            // of the update statements further down are discarded as well.
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        // The old view is dropped first because CREATE VIEW fails when the name is
                        // already taken. On a database without the view the drop fails and the
                        // error is ignored.
                        sb.Clear();
                        sb.Append(" drop view ExpenseJVView ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        // Recreates ExpenseJVView as two grouped selects combined with UNION,
                        // which gives each group of approved expense lines a pair of rows on
                        // opposite ledger sides.
                        sb.Clear();
                        sb.Append(" create View dbo.ExpenseJVView as ( ");
                        // The column names of a UNION come from its first select, so the view
                        // exposes 'Vouch No' and 'Grade'. The second select labels the voucher
                        // 'Voucher No' and leaves the grade without an alias, and neither name
                        // reaches the view.
                        sb.Append(" Select TravelExpenseMast.VouchNo As 'Vouch No',TravelExpenseTrans.ExpenseDt 'Date',empinfo.Emp_T_code 'Employee Code', ");
                        sb.Append(" empinfo.Emp_Name 'Employee Name', DesigMaster.DesigName 'Designation', EmpGrade.Grade 'Grade',OtherExpense.ExpenseName 'Expense Name',  ");
                        // First half: when the group's unconverted ApproveAmt total is zero or
                        // positive, the ledger is OtherExpense.AccCode, otherwise OppAccCode. A
                        // total of exactly zero counts as positive.
                        sb.Append(" LeaveReasons.Remark 'Expense Category',(Case When Sum(TravelExpenseTrans.ApproveAmt)>=0 THEN OtherExpense.AccCode ELSE OtherExpense.OppAccCode END) AS 'Ledger Code', ");
                        // Amount converts each line with its own ConvRate before summing. Example:
                        // lines of 100 at rate 2 and 50 at rate 3 give 100*2 + 50*3 = 350.
                        sb.Append(" Sum(TravelExpenseTrans.ApproveAmt * TravelExpenseTrans.ConvRate) AS Amount , ");
                        // DR carries the converted total when the unconverted total is zero or
                        // positive. For the 100 and 50 example the ApproveAmt total is 150, so DR
                        // is 350 and CR is null.
                        sb.Append(" (Case When Sum(TravelExpenseTrans.ApproveAmt)>=0 THEN Sum(TravelExpenseTrans.ApproveAmt * TravelExpenseTrans.ConvRate) ELSE null END) AS DR ,  ");
                        // CR takes the converted total only when the unconverted total is
                        // negative, and it keeps the minus sign. Example: a single line of -40 at
                        // rate 1 gives CR -40, DR null and ledger OppAccCode.
                        sb.Append(" (Case When Sum(TravelExpenseTrans.ApproveAmt)>=0 THEN null ELSE Sum(TravelExpenseTrans.ApproveAmt * TravelExpenseTrans.ConvRate) END) AS CR , ");
                        // The project comes from the expense line's group, while branch, unit and
                        // category come from the employee record.
                        sb.Append(" empGroup.GroupName 'Project', EmpBranch.Branch,EmpUnit.UnitName 'Unit',EmpCategory.CategoryName 'Category',TravelExpenseMast.Narrration, ");
                        // The three custom field columns are null in every row of both halves.
                        sb.Append(" empinfo.bank_acno 'Bank Account Number', null as 'Custom Field 1',null as 'Custom Field 2',null as 'Custom Field 3' ");
                        // These columns are unqualified, so each name has to belong to exactly one
                        // joined table for the statement to compile.
                        sb.Append(" ,VendorName, Location ,GSTNo, GST_GrossAmt, IGSTAmt, SGSTAmt, CGSTAmt, UGSTAmt ");
                        sb.Append(" ,DivisionMaster.DivisionName ");
                        // Alternate bank accounts, approval date, JobID and AddAccountCode are
                        // appended in the same order in both halves. UNION pairs columns by
                        // position, so the two lists must stay aligned whenever either one
                        // changes.
                        sb.Append(" , empinfo.AltBankAccNo,empinfo.AltBankAccNo1,empinfo.AltBankAccNo2 ");
                        sb.Append(" , TravelExpenseMast.AprroveDate ");
                        // JobID comes from each expense line and is also a grouping key, so lines
                        // of one voucher with different JobIDs form separate pairs.
                        sb.Append(" , TravelExpenseTrans.JobID ");
                        sb.Append(" , OtherExpense.AddAccountCode ");
                        // Inner joins keep only lines whose voucher header, employee, expense type
                        // and EmpUserLogin row all exist. An employee with no EmpUserLogin row
                        // drops out of the view entirely.
                        sb.Append(" From TravelExpenseMast INNER JOIN TravelExpenseTrans  ");
                        sb.Append(" ON TravelExpenseMast.VouchNo=TravelExpenseTrans.VouchNo INNER JOIN EmpInfo  ");
                        sb.Append(" ON EmpInfo.Emp_code=TravelExpenseMast.Emp_Code INNER JOIN OtherExpense  ");
                        sb.Append(" ON OtherExpense.ExpenseID=TravelExpenseTrans.ExpenseID  INNER JOIN EmpUserLogin  ");
                        // The remaining lookups are left joins. A missing grade, branch,
                        // designation, unit, category, project group, reason or division leaves
                        // that column null instead of losing the line.
                        sb.Append(" ON EmpUserLogin.Emp_code = empinfo.emp_code LEFT JOIN EmpGrade  ");
                        sb.Append(" ON empinfo.gr_code=EmpGrade.Grade LEFT JOIN EmpBranch  ");
                        sb.Append(" ON empinfo.br_Code=EmpBranch.Branch LEFT JOIN EmpDept ");
                        sb.Append(" ON empinfo.dept=EmpDept.Dept LEFT JOIN DesigMaster ");
                        sb.Append(" ON EmpInfo.DesigId=DesigMaster.DesigId LEFT JOIN EmpUnit  ");
                        sb.Append(" ON EmpInfo.UnitID= EmpUnit.UnitID LEFT JOIN EmpCategory ");
                        sb.Append(" ON EmpInfo.CategoryID= EmpCategory.CategoryID LEFT JOIN EmpGroup  ");
                        sb.Append(" ON TravelExpenseTrans.GroupID= EmpGroup.GroupID LEFT JOIN LeaveReasons  ");
                        // LeaveReasons is matched on the voucher header's ReasonID, and its Remark
                        // is shown as 'Expense Category'.
                        sb.Append(" ON TravelExpenseMast.ReasonID= LeaveReasons.ReasonID ");
                        sb.Append(" LEFT JOIN DivisionMaster ON empinfo.DivisionId = DivisionMaster.DivisionId ");
                        // Only headers with ApproveFlag 'A' and employees with checker 'Y'
                        // contribute; any other value, including null, excludes the row.
                        sb.Append(" WHERE TravelExpenseMast.ApproveFlag='A' ");
                        sb.Append(" and empinfo.checker = 'Y'  ");
                        // Grouping is by voucher, expense date, employee, expense type, project
                        // and the other listed attributes. Lines that differ in any of them
                        // produce separate pairs of rows.
                        sb.Append(" Group By  TravelExpenseMast.VouchNo,TravelExpenseTrans.ExpenseDt,empinfo.Emp_T_code,empinfo.Emp_Name, ");
                        sb.Append(" OtherExpense.ExpenseName,empGroup.GroupName,EmpBranch.Branch,LeaveReasons.Remark, ");
                        sb.Append(" TravelExpenseMast.Narrration,EmpGrade.Grade,EmpUnit.UnitName,EmpCategory.CategoryName,DesigMaster.DesigName, ");
                        // EmpInfo.AccountCode is a grouping key even though it is not selected, so
                        // groups split on it without showing it.
                        sb.Append(" empinfo.bank_acno, EmpInfo.AccountCode,OtherExpense.AccCode, OtherExpense.OppAccCode , LeaveReasons.Remark ");
                        sb.Append(" ,VendorName, Location ,GSTNo, GST_GrossAmt, IGSTAmt, SGSTAmt, CGSTAmt, UGSTAmt ");
                        sb.Append(" ,DivisionMaster.DivisionName ");
                        sb.Append(" , empinfo.AltBankAccNo,empinfo.AltBankAccNo1,empinfo.AltBankAccNo2 ");
                        sb.Append(" , TravelExpenseMast.AprroveDate ");
                        sb.Append(" , TravelExpenseTrans.JobID ");
                        sb.Append(" , OtherExpense.AddAccountCode ");
                        // UNION, unlike UNION ALL, removes rows that are identical in every column
                        // across both halves.
                        sb.Append(" UNION  ");
                        // Second half, the balancing side: same joins, filters and grouping, with
                        // the ledger codes and the DR and CR sides swapped.
                        sb.Append(" Select TravelExpenseMast.VouchNo 'Voucher No',TravelExpenseTrans.ExpenseDt 'Date',empinfo.Emp_T_code 'Employee Code', ");
                        sb.Append(" empinfo.Emp_Name 'Employee Name',DesigMaster.DesigName 'Designation',EmpGrade.Grade,OtherExpense.ExpenseName 'Expense Name',  ");
                        // For a zero or positive total the ledger here is OppAccCode and the
                        // amount goes to CR; for a negative total it is AccCode with the amount in
                        // DR. In the 100 and 50 example this half gives OppAccCode with CR 350,
                        // which balances the first half's DR 350.
                        sb.Append(" LeaveReasons.Remark 'Expense Category', (Case When Sum(TravelExpenseTrans.ApproveAmt)>=0 THEN OtherExpense.OppAccCode ELSE OtherExpense.AccCode END) AS 'Ledger Code', ");
                        sb.Append(" Sum(TravelExpenseTrans.ApproveAmt * TravelExpenseTrans.ConvRate) AS Amount, ");
                        // DR and CR trade places relative to the first half, while the Amount
                        // column holds the same signed total in both rows of a pair.
                        sb.Append(" (Case When Sum(TravelExpenseTrans.ApproveAmt)>=0 THEN null ELSE Sum(TravelExpenseTrans.ApproveAmt * TravelExpenseTrans.ConvRate) END) AS DR , ");
                        sb.Append(" (Case When Sum(TravelExpenseTrans.ApproveAmt)>=0 THEN Sum(TravelExpenseTrans.ApproveAmt * TravelExpenseTrans.ConvRate) ELSE null END) AS CR , ");
                        sb.Append(" empGroup.GroupName 'Project', EmpBranch.Branch, EmpUnit.UnitName  'Unit', EmpCategory.CategoryName 'Category', TravelExpenseMast.Narrration, ");
                        sb.Append(" empinfo.bank_acno 'Bank Account Number', null as 'Custom Field 1',null as 'Custom Field 2',null as 'Custom Field 3' ");
                        sb.Append(" ,VendorName, Location ,GSTNo, GST_GrossAmt, IGSTAmt, SGSTAmt, CGSTAmt, UGSTAmt ");
                        sb.Append(" ,DivisionMaster.DivisionName ");
                        sb.Append(" , empinfo.AltBankAccNo,empinfo.AltBankAccNo1,empinfo.AltBankAccNo2 ");
                        sb.Append(" , TravelExpenseMast.AprroveDate ");
                        sb.Append(" , TravelExpenseTrans.JobID ");
                        sb.Append(" , OtherExpense.AddAccountCode ");
                        sb.Append(" From TravelExpenseMast INNER JOIN TravelExpenseTrans  ");
                        sb.Append(" ON TravelExpenseMast.VouchNo=TravelExpenseTrans.VouchNo INNER JOIN EmpInfo  ");
                        sb.Append(" ON EmpInfo.Emp_code=TravelExpenseMast.Emp_Code INNER JOIN OtherExpense  ");
                        sb.Append(" ON OtherExpense.ExpenseID=TravelExpenseTrans.ExpenseID  INNER JOIN EmpUserLogin ");
                        sb.Append(" ON EmpUserLogin.Emp_code = empinfo.emp_code LEFT JOIN EmpGrade  ");
                        sb.Append(" ON empinfo.gr_code=EmpGrade.Grade LEFT JOIN EmpBranch ");
                        sb.Append(" ON empinfo.br_Code=EmpBranch.Branch LEFT JOIN EmpDept  ");
                        sb.Append(" ON empinfo.dept=EmpDept.Dept LEFT JOIN DesigMaster  ");
                        sb.Append(" ON EmpInfo.DesigId=DesigMaster.DesigId LEFT JOIN EmpUnit ");
                        sb.Append(" ON EmpInfo.UnitID= EmpUnit.UnitID LEFT JOIN EmpCategory ");
                        sb.Append(" ON EmpInfo.CategoryID= EmpCategory.CategoryID LEFT JOIN EmpGroup ");
                        sb.Append(" ON TravelExpenseTrans.GroupID= EmpGroup.GroupID LEFT JOIN LeaveReasons ");
                        sb.Append(" ON TravelExpenseMast.ReasonID= LeaveReasons.ReasonID  ");
                        sb.Append(" LEFT JOIN DivisionMaster ON empinfo.DivisionId = DivisionMaster.DivisionId ");
                        // The filters repeat the first half's, so each voucher group produces
                        // exactly one row in each half.
                        sb.Append(" WHERE TravelExpenseMast.ApproveFlag='A' ");
                        sb.Append(" and empinfo.checker = 'Y'  ");
                        // These grouping keys must match the first half's list, or the two rows of
                        // a pair stop corresponding.
                        sb.Append(" Group By  TravelExpenseMast.VouchNo,TravelExpenseTrans.ExpenseDt,empinfo.Emp_T_code,empinfo.Emp_Name,OtherExpense.ExpenseName, ");
                        sb.Append(" empGroup.GroupName,EmpBranch.Branch,LeaveReasons.Remark,TravelExpenseMast.Narrration,EmpGrade.Grade,EmpUnit.UnitName, ");
                        sb.Append(" EmpCategory.CategoryName,DesigMaster.DesigName,empinfo.bank_acno, ");
                        sb.Append(" EmpInfo.AccountCode,OtherExpense.AccCode, OtherExpense.OppAccCode , LeaveReasons.Remark ");
                        sb.Append(" ,VendorName, Location ,GSTNo, GST_GrossAmt, IGSTAmt, SGSTAmt, CGSTAmt, UGSTAmt ");
                        sb.Append(" ,DivisionMaster.DivisionName ");
                        sb.Append(" , empinfo.AltBankAccNo,empinfo.AltBankAccNo1,empinfo.AltBankAccNo2 ");
                        sb.Append(" , TravelExpenseMast.AprroveDate ");
                        sb.Append(" , TravelExpenseTrans.JobID ");
                        sb.Append(" , OtherExpense.AddAccountCode ");
                        sb.Append(" ) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            // If the create fails, for instance because a referenced column is
                            // missing, the view stays dropped and the error is still ignored.
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        // empinfo_datalist is dropped and recreated for the same reason as
                        // ExpenseJVView; the drop error on a database without the view is ignored.
                        sb.Clear();
                        sb.Append(" DROP VIEW dbo.empinfo_datalist ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        sb.Clear();
                        // Builds a flat employee listing from the empinfo rows that have a
                        // matching EmpUserLogin row and pass the filter below. Personal,
                        // organisational, bank and company details are joined on.
                        sb.Append(" CREATE VIEW dbo.empinfo_datalist AS( ");
                        // Contact fields come from empinfo, while the four permanent address lines
                        // come from EmpUserLogin.
                        sb.Append(" SELECT empinfo.emp_code, empinfo.emp_t_code, empinfo.emp_name, empinfo.Email, empinfo.AltEmailID, empinfo.off_tel ");
                        sb.Append(" ,empinfo.ext_no, empinfo.mob_tel,  EmpUserLogin.per_add1, EmpUserLogin.per_add2, EmpUserLogin.per_add3 ");
                        sb.Append(" ,EmpUserLogin.per_add4,    empinfo.P_CITY, empinfo.P_PIN, empinfo.P_STATE, empinfo.do_birth, empinfo.do_join ");
                        sb.Append(" ,empinfo.NameTitle, empinfo.sex,  PersonalDetail.AnvDt,  EmpUnit.UnitName, EmpGroup.GroupName, empinfo.EmpStatus ");
                        // Grade appears as the raw gr_code and department as the raw dept value,
                        // without any lookup.
                        sb.Append(" ,empinfo.gr_code, EmpCategory.CategoryName,    DesigMaster.DesigName, empinfo.dept , DivisionMaster.DivisionName ");
                        sb.Append(" ,empinfo.do_resign, empinfo.do_resignOffer,   empinfo.ReasonOfLeave, empinfo.marital_status, PersonalDetail.BloodGroup ");
                        sb.Append(" ,PersonalDetail.Religion, empinfo.NickName,  PersonalDetail.Handicappe, PersonalDetail.PassportNo, PersonalDetail.ExpiryDate ");
                        sb.Append(" ,PersonalDetail.IssuedDate,PersonalDetail.IssuePlace, PersonalDetail.DrvLicenseNo,  PersonalDetail.LicIssueDate ");
                        // On SQL Server the pay mode is read from empinfo.mode; the Oracle script
                        // reads empinfo.mode_pay. Each database keeps its own column name behind
                        // the shared PayMode alias.
                        sb.Append(" ,PersonalDetail.LicExpDate,PersonalDetail.VehicleDet, empinfo.date_cm, empinfo.no_years, empinfo.mode as PayMode ");
                        sb.Append(" ,empinfo.bank_acno,  empinfo.pf_empcode, empinfo.fpf_no, empinfo.esic_empcode_t,EmpUserLogin.UANNO, empinfo.br_code ");
                        // BankMaster.Branch is renamed BankBranch so the column is labelled as the
                        // bank's branch in the listing.
                        sb.Append(" ,BankMaster.BankName, BankMaster.MICRCode, BankMaster.IFSCCode,  BankMaster.Branch BankBranch, empinfo.ticket_no ");
                        sb.Append(" ,empinfo.pt_no,EmpUserLogin.ServiceData, EmpUserLogin.AadharNo_new, EmpUserLogin.Pan_No_new,empuserlogin.CreatedOn ");
                        // TotalWorkExp adds empinfo.no_years to the summed pre_exp figure, and
                        // IsNull turns a missing pre_exp total into 0. Example: no_years 4 and
                        // PreExp 18 give 22; with no pre_exp rows the result stays 4.
                        sb.Append(" ,user_info.compcode, (empinfo.no_years + Isnull(PExp.PreExp,0)) As TotalWorkExp, empinfo.pf_flag,empinfo.esic_flag ");
                        sb.Append(" ,EmpUserLogin.EmpFirstName,EmpUserLogin.EmpMiddleName,EmpUserLogin.EmpLastName ");
                        sb.Append(" ,PersonalDetail.PF_OriginCountry ");
                        sb.Append(" , user_info.com_name ");
                        sb.Append(" , empinfo.AltBankAccNo, empinfo.AltBankAccNo1, empinfo.AltBankAccNo2 ");
                        // EmpUserLogin is an inner join, so employees without a login row are not
                        // listed. Every other table is a left join that only supplies nulls when
                        // it has no matching row.
                        sb.Append(" FROM empinfo INNER JOIN EmpUserLogin  ON empinfo.EMP_CODE = EmpUserLogin.EMP_CODE ");
                        sb.Append(" LEFT JOIN PersonalDetail  ON empinfo.emp_code = PersonalDetail.emp_code ");
                        sb.Append(" LEFT JOIN DivisionMaster  ON empinfo.DivisionId = DivisionMaster.DivisionId ");
                        sb.Append(" LEFT JOIN EmpCategory ON empinfo.CategoryID = EmpCategory.CategoryID ");
                        // The group comes from empinfo.GroupId here, whereas ExpenseJVView takes
                        // it from each expense line.
                        sb.Append(" LEFT JOIN EmpGroup  ON empinfo.GroupId = EmpGroup.GroupID ");
                        sb.Append(" LEFT JOIN EmpUnit  ON empinfo.UnitID = EmpUnit.UnitID ");
                        sb.Append(" LEFT JOIN DesigMaster  ON empinfo.DesigId = DesigMaster.DesigId ");
                        sb.Append(" LEFT JOIN BankMaster  ON empinfo.BankId = BankMaster.BankId ");
                        // Company code and name come from user_info, matched on empinfo.compid.
                        sb.Append(" LEFT JOIN user_info  ON user_info.compId = empinfo.compid  ");
                        // The derived table PExp sums DateDiff(mm, join_dt, left_dt) per employee
                        // over all pre_exp rows. DateDiff in months counts month boundaries
                        // crossed, so a stint that starts late in one month and ends early in the
                        // next still counts as 1. The \t in the literal is a tab between Select
                        // and emp_code, which SQL treats as ordinary whitespace.
                        sb.Append(" Left Join ( Select\temp_code, Sum(DateDiff(mm,join_dt,left_dt)) As PreExp ");
                        sb.Append(" From pre_exp Group By emp_code ");
                        sb.Append(" ) As PExp On PExp.emp_code = empinfo.emp_code ");
                        // An employee is listed when either flag is 0. PersonalDetail is left
                        // joined, so without a PersonalDetail row its flag is null and
                        // EmpUserLogin.ServiceFlag alone decides.
                        sb.Append(" Where (EmpUserLogin.ServiceFlag = 0 Or PersonalDetail.ServiceFlag = 0) ");
                        sb.Append(" ) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        // Creates Attendence_imgHis with srno and emp_code required and the date
                        // and image text optional. On a rerun the table already exists, this
                        // statement fails, and the existing table is left as it is.
                        sb.Clear();
                        sb.Append(" CREATE TABLE dbo.Attendence_imgHis( ");
                        sb.Append(" srno int NOT NULL, ");
                        sb.Append(" emp_code int NOT NULL, ");
                        sb.Append(" Dt smalldatetime , ");
                        sb.Append(" EmpImage nvarchar (max) , ");
                        sb.Append(" ) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        // The primary key is added in a separate statement after the table exists.
                        // If the table was already there, this either adds the key to it or fails
                        // silently, for example when a key is already present or srno holds
                        // duplicates.
                        sb.Clear();
                        sb.Append(" Alter Table Attendence_imgHis Add Constraint pk_Attendence_imgHis Primary Key(srno) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        // Creates LocationStatusListHis with TransId required and every other
                        // column nullable; BodyTemp uses money, which keeps four fixed decimal
                        // places. locationInfo is 300 characters here and 200 in the Oracle
                        // script.
                        sb.Clear();
                        sb.Append(" CREATE TABLE dbo.LocationStatusListHis( ");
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
                        catch (Exception )
                        {
                        }

                        // The primary key on TransId is added separately, so table creation and
                        // key creation succeed or fail independently.
                        sb.Clear();
                        sb.Append(" Alter Table LocationStatusListHis Add Constraint pk_LocationStatusListHis Primary Key(TransId) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        // No default is given, so existing InterviewMaster rows hold null in the
                        // new column.
                        sb.Clear();
                        sb.Append(" alter table InterviewMaster add InterviewLink nvarchar(255) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        // stdreim gets a flag column with no default and no back-fill, so existing
                        // rows stay null until a value is written.
                        sb.Clear();
                        sb.Append(" ALTER TABLE stdreim ADD Isattachmentmandatory TINYINT ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        // Redefines Offence.Action1 as nullable nvarchar(255). If any existing
                        // value is longer than 255 characters, the alter fails and the old
                        // definition stays in place.
                        sb.Clear();
                        sb.Append(" alter table Offence alter column Action1 nvarchar(255) null ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        sb.Clear();
                        sb.Append(" alter table ConfRequestTrans add ConfDocName nvarchar(255) null ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        // Three nullable columns are added to letters in separate statements, so a
                        // column that already exists does not block the others.
                        sb.Clear();
                        sb.Append(" alter table letters add AppDate datetime null ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        sb.Clear();
                        sb.Append(" alter table letters add AppCode int null ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        sb.Clear();
                        sb.Append(" alter table letters add AppStatus nvarchar(1) null ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        // IsOfferAccepted is added nullable and without a default; the named
                        // default constraint follows in its own statement.
                        sb.Clear();
                        sb.Append(" ALTER TABLE letters ADD IsOfferAccepted TINYINT ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        // A default constraint only applies to rows inserted later without a
                        // value, so existing letters rows keep null. Unlike CandidateMaster and
                        // the AllowAddAmt columns, no update back-fills them.
                        sb.Clear();
                        sb.Append(" ALTER TABLE letters ADD CONSTRAINT [DF_letters_IsOfferAccepted] DEFAULT ((0)) FOR [IsOfferAccepted] ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        // IsWeblock is added first, then given a named default of 0, then existing
                        // nulls are filled. The update needs the column to exist, and the default
                        // has to be in place for rows inserted afterwards.
                        sb.Clear();
                        sb.Append(" ALTER TABLE [dbo].[CandidateMaster] ADD IsWeblock TINYINT ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        sb.Clear();
                        // The constraint name is fixed, so on a rerun this statement fails on the
                        // duplicate name and the first default stays in place.
                        sb.Append(" ALTER TABLE [dbo].[CandidateMaster] ADD CONSTRAINT [DF_CandidateMaster_IsWeblock] DEFAULT ((0)) FOR [IsWeblock] ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        // Back-fills the rows that existed before the column was added: they get
                        // 1, while rows inserted later without a value get the default 0. Example:
                        // a candidate present before the upgrade reads IsWeblock 1, and one
                        // inserted afterwards with no value reads 0. A rerun changes only rows
                        // that have received explicit nulls since.
                        sb.Clear();
                        sb.Append(" Update CandidateMaster set IsWeblock = 1 where IsWeblock is null ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        // IsProfilelock follows the same sequence as IsWeblock: add the column,
                        // set a default of 0, back-fill existing rows with 1.
                        sb.Clear();
                        sb.Append(" ALTER TABLE CandidateMaster ADD IsProfilelock TINYINT ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        sb.Clear();
                        sb.Append(" ALTER TABLE [dbo].[CandidateMaster] ADD CONSTRAINT [DF_CandidateMaster_IsProfilelock] DEFAULT ((0)) FOR [IsProfilelock] ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        // Same split as IsWeblock: candidates that existed before the upgrade get
                        // 1, and later inserts default to 0.
                        sb.Clear();
                        sb.Append(" Update CandidateMaster set IsProfilelock = 1 where IsProfilelock is null ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        // Nine generic value columns are added to HelpDeskQuery: three text
                        // columns of 100 characters, three money columns and three DateTime
                        // columns. Each is its own statement, so one column that already exists
                        // does not stop the rest.
                        sb.Clear();
                        sb.Append(" alter table HelpDeskQuery add ReqCol1Value nvarchar(100) null ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        sb.Clear();
                        sb.Append(" alter table HelpDeskQuery add ReqCol2Value nvarchar(100) null ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        sb.Clear();
                        sb.Append(" alter table HelpDeskQuery add ReqCol3Value nvarchar(100) null ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        // ReqCol4Value to ReqCol6Value are money, which SQL Server stores with
                        // four decimal places; the Oracle script uses Number(15,4) for the same
                        // columns.
                        sb.Clear();
                        sb.Append(" alter table HelpDeskQuery add ReqCol4Value money null ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        sb.Clear();
                        sb.Append(" alter table HelpDeskQuery add ReqCol5Value money null ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        sb.Clear();
                        sb.Append(" alter table HelpDeskQuery add ReqCol6Value money null ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        // ReqCol7Value to ReqCol9Value are DateTime here and Date in the Oracle
                        // script.
                        sb.Clear();
                        sb.Append(" alter table HelpDeskQuery add ReqCol7Value DateTime ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        sb.Clear();
                        sb.Append(" alter table HelpDeskQuery add ReqCol8Value DateTime ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        sb.Clear();
                        sb.Append(" alter table HelpDeskQuery add ReqCol9Value DateTime ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }


                        // GoalMast and GoalMastLib get the same three sizes, all nullable: GoalDef
                        // 300, GoalDesc 2500 and MeasureVal 60. An alter that would cut existing
                        // longer text fails on its own, and the other alters still run.
                        sb.Clear();
                        sb.Append(" alter table GoalMast alter column GoalDef nvarchar(300) null ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        sb.Clear();
                        sb.Append(" alter table GoalMast alter column GoalDesc nvarchar(2500) null ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        sb.Clear();
                        sb.Append(" alter table GoalMast alter column MeasureVal nvarchar(60) null ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        // GoalMastLib repeats GoalMast's definitions, so both tables accept the
                        // same lengths.
                        sb.Clear();
                        sb.Append(" alter table GoalMastLib alter column GoalDef nvarchar(300) null ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        sb.Clear();
                        sb.Append(" alter table GoalMastLib alter column GoalDesc nvarchar(2500) null ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        sb.Clear();
                        sb.Append(" alter table GoalMastLib alter column MeasureVal nvarchar(60) null ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        // BIK_ItemTrans gains an optional Remark of up to 255 characters.
                        sb.Clear();
                        sb.Append(" alter table BIK_ItemTrans add Remark nvarchar(255) null");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }
                        
                        // AllowAddAmt is added to TravelExpenseTrans, OthExpenseAssign and
                        // MobTravelExpenseTrans with the same add, default 0 and back-fill 0
                        // sequence. After the run every existing and future row holds 0 unless a
                        // value is set.
                        sb.Clear();
                        sb.Append(" ALTER TABLE TravelExpenseTrans ADD AllowAddAmt tinyint ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        // The default covers rows inserted later; existing rows are handled by the
                        // update that follows.
                        sb.Clear();
                        sb.Append(" ALTER TABLE TravelExpenseTrans ADD CONSTRAINT [DF_TravelExpenseTrans_AllowAddAmt] DEFAULT ((0)) FOR [AllowAddAmt] ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        // Sets the rows that existed before the column to 0, matching the default;
                        // a rerun finds no nulls and changes nothing.
                        sb.Clear();
                        sb.Append(" Update TravelExpenseTrans set AllowAddAmt = 0 where AllowAddAmt is null ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        // Here the default is written inline. SQL Server still leaves existing
                        // rows null when a nullable column is added with a default but without
                        // WITH VALUES, so the update below is needed as well.
                        sb.Clear();
                        sb.Append(" ALTER TABLE OthExpenseAssign ADD AllowAddAmt tinyint default 0 ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        sb.Clear();
                        sb.Append(" ALTER TABLE OthExpenseAssign ADD CONSTRAINT [DF_OthExpenseAssign_AllowAddAmt] DEFAULT ((0)) FOR [AllowAddAmt] ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        // Fills the nulls left by the add above with 0, matching the default.
                        sb.Clear();
                        sb.Append(" Update OthExpenseAssign set AllowAddAmt = 0 where AllowAddAmt is null ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        // MobTravelExpenseTrans gets the same AllowAddAmt column, default and
                        // back-fill as TravelExpenseTrans, which keeps both tables aligned.
                        sb.Clear();
                        sb.Append(" ALTER TABLE MobTravelExpenseTrans ADD AllowAddAmt tinyint ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        sb.Clear();
                        sb.Append(" ALTER TABLE MobTravelExpenseTrans ADD CONSTRAINT [DF_MobTravelExpenseTrans_AllowAddAmt] DEFAULT ((0)) FOR [AllowAddAmt] ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        // Back-fill for MobTravelExpenseTrans; after it, no existing row has a
                        // null AllowAddAmt.
                        sb.Clear();
                        sb.Append(" Update MobTravelExpenseTrans set AllowAddAmt = 0 where AllowAddAmt is null ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        // ExpensePaymentView is dropped before being recreated; when the view is
                        // absent the drop fails and the error is ignored.
                        sb.Clear();
                        sb.Append(" drop view ExpensePaymentView ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        sb.Clear();
                        // Combines three sources into one list per employee with UNION ALL, which
                        // keeps duplicate rows. Approved vouchers with ClaimType 0 count as
                        // expense, 'P' payments as paid and 'R' payments as received back.
                        sb.Append(" CREATE VIEW [dbo].[ExpensePaymentView] as (    ");
                        // VouchNo is cast to Varchar(100) so the column is text, like
                        // ExpensePayment.VoucherNo in the other branches. OrderType is 1 for
                        // vouchers and 0 for both payment kinds. Column names come from this first
                        // select, so remark text from the other branches appears under Narrration.
                        sb.Append(" SELECT Emp_Code, AprroveDate as ExpDate, 'Voucher' as ReportType, Cast(VouchNo As Varchar(100)) As VouchNo, TotApproveAmt as ExpAmount , 0 As PaidAmount,Narrration, 1 As OrderType ");
                        sb.Append(" FROM TravelExpenseMast ");
                        sb.Append(" Where ClaimType=0 and ApproveFlag='A' ");
                        sb.Append(" UNION ALL ");
                        // 'P' rows put Amount into PaidAmount and 0 into ExpAmount.
                        sb.Append(" SELECT Emp_Code,ExPaymentDate as ExpDate, 'Paid' as ReportType, VoucherNo As VouchNo, 0 as ExpAmount , Amount As PaidAmount,Remark, 0 As OrderType  ");
                        sb.Append(" FROM ExpensePayment  Where ExPaymentType='P' ");
                        sb.Append(" UNION ALL ");
                        // 'R' rows put Amount into ExpAmount, the same column as vouchers.
                        // Example: a voucher of 500, a 'P' payment of 500 and an 'R' refund of 20
                        // give an ExpAmount total of 520 and a PaidAmount total of 500.
                        sb.Append(" SELECT Emp_Code,ExPaymentDate as ExpDate , 'Received Back' as ReportType, VoucherNo As VouchNo, Amount as ExpAmount , 0 As PaidAmount,Remark, 0 As OrderType   ");
                        // ExpensePayment rows with any other ExPaymentType appear in neither
                        // payment branch.
                        sb.Append(" FROM ExpensePayment WHERE ExPaymentType='R' ");
                        sb.Append(" )  ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        // From here on the handlers catch without naming an exception type; in C#
                        // that still catches every exception, so the behaviour matches the steps
                        // above.
                        sb.Clear();
                        // PMSWebSetup gets a one-character DocSelfAppr and AppraisalValues a
                        // 255-character DocSelfAppr. Neither gets a default, so existing rows hold
                        // null.
                        sb.Append(" alter table PMSWebSetup add  DocSelfAppr nvarchar(1) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch 
                        {
                        }

                        sb.Clear();
                        sb.Append(" alter table AppraisalValues add  DocSelfAppr nvarchar(255) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch 
                        {
                        }

                        // Document name columns of 100 characters are added to Offence,
                        // Achievements, Medical and GoalAchieveList, one statement each.
                        sb.Clear();
                        sb.Append(" alter table Offence Add  OffenceDoc  nvarchar(100) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch
                        {
                        }

                        sb.Clear();
                        sb.Append(" alter table Achievements Add AchievDoc nvarchar(100) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch 
                        {
                        }

                        sb.Clear();
                        sb.Append(" alter table Medical Add SickDoc nvarchar(100) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch 
                        {
                        }

                        sb.Clear();
                        sb.Append(" alter table GoalAchieveList Add GoalAchieveDoc nvarchar(100) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch
                        {
                        }
                        #endregion
                        // Leaves the switch, so the Oracle script never runs for a SQL Server
                        // database.
                        break;

                    #endregion SQL

                    #region Oracle

                    // Oracle script: the same changes in the same order, written with Oracle types
                    // (Varchar2, Number, Date, CLOB). It also uses Oracle syntax: MODIFY instead
                    // of ALTER COLUMN, double-quoted aliases, Nvl, MONTHS_BETWEEN and To_char.
                    // Failures are ignored in the same way, and Oracle commits each DDL statement
                    // implicitly, so completed steps stay in place even when later ones fail.
                    case (int)BraneBex.GetDatabaseType.Oracle:

                        #region Upgrade web to 6.0.5.

                        // As on SQL Server, AddAccountCode has to exist before ExpenseJVView is
                        // rebuilt, because the view selects and groups by it.
                        sb.Clear();
                        sb.Append(" Alter Table OtherExpense Add AddAccountCode Varchar2(255) null ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        sb.Clear();
                        // A missing view makes the drop raise an error, which the empty catch
                        // absorbs.
                        sb.Append(" drop view ExpenseJVView ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        sb.Clear();
                        // Without a schema prefix, the view is created in the connecting user's
                        // current schema.
                        sb.Append(" create View ExpenseJVView as ( ");
                        // Aliases use double quotes, which Oracle requires for names containing
                        // spaces. Quoted names keep their exact case, so queries have to quote
                        // them the same way, as in "Vouch No".
                        sb.Append(" Select TravelExpenseMast.VouchNo As \"Vouch No\",TravelExpenseTrans.ExpenseDt \"Date\",empinfo.Emp_T_code \"Employee Code\", ");
                        sb.Append(" empinfo.Emp_Name \"Employee Name\", DesigMaster.DesigName \"Designation\", EmpGrade.Grade \"Grade\",OtherExpense.ExpenseName \"Expense Name\",  ");
                        // The ledger and DR/CR choice follow the SQL Server version: in this half,
                        // a zero or positive unconverted total puts the converted sum in DR
                        // against AccCode.
                        sb.Append(" LeaveReasons.Remark \"Expense Category\",(Case When Sum(TravelExpenseTrans.ApproveAmt)>=0 THEN OtherExpense.AccCode ELSE OtherExpense.OppAccCode END) AS \"Ledger Code\", ");
                        sb.Append(" Sum(TravelExpenseTrans.ApproveAmt * TravelExpenseTrans.ConvRate) AS Amount , ");
                        sb.Append(" (Case When Sum(TravelExpenseTrans.ApproveAmt)>=0 THEN Sum(TravelExpenseTrans.ApproveAmt * TravelExpenseTrans.ConvRate) ELSE null END) AS DR ,  ");
                        sb.Append(" (Case When Sum(TravelExpenseTrans.ApproveAmt)>=0 THEN null ELSE Sum(TravelExpenseTrans.ApproveAmt * TravelExpenseTrans.ConvRate) END) AS CR , ");
                        sb.Append(" empGroup.GroupName \"Project\", EmpBranch.Branch,EmpUnit.UnitName \"Unit\",EmpCategory.CategoryName \"Category\",TravelExpenseMast.Narrration, ");
                        sb.Append(" empinfo.bank_acno \"Bank Account Number\", null as \"Custom Field 1\",null as \"Custom Field 2\",null as \"Custom Field 3\" ");
                        sb.Append(" ,VendorName, Location ,GSTNo, GST_GrossAmt, IGSTAmt, SGSTAmt, CGSTAmt, UGSTAmt ");
                        sb.Append(" ,DivisionMaster.DivisionName ");
                        sb.Append(" , empinfo.AltBankAccNo,empinfo.AltBankAccNo1,empinfo.AltBankAccNo2 ");
                        sb.Append(" , TravelExpenseMast.AprroveDate ");
                        sb.Append(" , TravelExpenseTrans.JobID ");
                        sb.Append(" , OtherExpense.AddAccountCode ");
                        sb.Append(" From TravelExpenseMast INNER JOIN TravelExpenseTrans  ");
                        sb.Append(" ON TravelExpenseMast.VouchNo=TravelExpenseTrans.VouchNo INNER JOIN EmpInfo  ");
                        sb.Append(" ON EmpInfo.Emp_code=TravelExpenseMast.Emp_Code INNER JOIN OtherExpense  ");
                        sb.Append(" ON OtherExpense.ExpenseID=TravelExpenseTrans.ExpenseID  INNER JOIN EmpUserLogin  ");
                        sb.Append(" ON EmpUserLogin.Emp_code = empinfo.emp_code LEFT JOIN EmpGrade  ");
                        sb.Append(" ON empinfo.gr_code=EmpGrade.Grade LEFT JOIN EmpBranch  ");
                        sb.Append(" ON empinfo.br_Code=EmpBranch.Branch LEFT JOIN EmpDept ");
                        sb.Append(" ON empinfo.dept=EmpDept.Dept LEFT JOIN DesigMaster ");
                        sb.Append(" ON EmpInfo.DesigId=DesigMaster.DesigId LEFT JOIN EmpUnit  ");
                        sb.Append(" ON EmpInfo.UnitID= EmpUnit.UnitID LEFT JOIN EmpCategory ");
                        sb.Append(" ON EmpInfo.CategoryID= EmpCategory.CategoryID LEFT JOIN EmpGroup  ");
                        sb.Append(" ON TravelExpenseTrans.GroupID= EmpGroup.GroupID LEFT JOIN LeaveReasons  ");
                        sb.Append(" ON TravelExpenseMast.ReasonID= LeaveReasons.ReasonID ");
                        sb.Append(" LEFT JOIN DivisionMaster ON empinfo.DivisionId = DivisionMaster.DivisionId ");
                        // Only headers with ApproveFlag 'A' and employees with checker 'Y'
                        // contribute, as in the SQL Server script.
                        sb.Append(" WHERE TravelExpenseMast.ApproveFlag='A' ");
                        sb.Append(" and empinfo.checker = 'Y'  ");
                        sb.Append(" Group By  TravelExpenseMast.VouchNo,TravelExpenseTrans.ExpenseDt,empinfo.Emp_T_code,empinfo.Emp_Name, ");
                        sb.Append(" OtherExpense.ExpenseName,empGroup.GroupName,EmpBranch.Branch,LeaveReasons.Remark, ");
                        sb.Append(" TravelExpenseMast.Narrration,EmpGrade.Grade,EmpUnit.UnitName,EmpCategory.CategoryName,DesigMaster.DesigName, ");
                        sb.Append(" empinfo.bank_acno, EmpInfo.AccountCode,OtherExpense.AccCode, OtherExpense.OppAccCode , LeaveReasons.Remark ");
                        sb.Append(" ,VendorName, Location ,GSTNo, GST_GrossAmt, IGSTAmt, SGSTAmt, CGSTAmt, UGSTAmt ");
                        sb.Append(" ,DivisionMaster.DivisionName ");
                        sb.Append(" , empinfo.AltBankAccNo,empinfo.AltBankAccNo1,empinfo.AltBankAccNo2 ");
                        sb.Append(" , TravelExpenseMast.AprroveDate ");
                        sb.Append(" , TravelExpenseTrans.JobID ");
                        sb.Append(" , OtherExpense.AddAccountCode ");
                        // UNION removes identical rows; the second half supplies the balancing
                        // row, with OppAccCode for a zero or positive total.
                        sb.Append(" UNION  ");
                        sb.Append(" Select TravelExpenseMast.VouchNo \"Voucher No\",TravelExpenseTrans.ExpenseDt \"Date\",empinfo.Emp_T_code \"Employee Code\", ");
                        sb.Append(" empinfo.Emp_Name \"Employee Name\",DesigMaster.DesigName \"Designation\",EmpGrade.Grade,OtherExpense.ExpenseName \"Expense Name\",  ");
                        // Example: a group whose lines total -40 at rate 1 gives AccCode with DR
                        // -40 in this half, against OppAccCode with CR -40 in the first half.
                        sb.Append(" LeaveReasons.Remark \"Expense Category\", (Case When Sum(TravelExpenseTrans.ApproveAmt)>=0 THEN OtherExpense.OppAccCode ELSE OtherExpense.AccCode END) AS \"Ledger Code\", ");
                        sb.Append(" Sum(TravelExpenseTrans.ApproveAmt * TravelExpenseTrans.ConvRate) AS Amount, ");
                        sb.Append(" (Case When Sum(TravelExpenseTrans.ApproveAmt)>=0 THEN null ELSE Sum(TravelExpenseTrans.ApproveAmt * TravelExpenseTrans.ConvRate) END) AS DR , ");
                        sb.Append(" (Case When Sum(TravelExpenseTrans.ApproveAmt)>=0 THEN Sum(TravelExpenseTrans.ApproveAmt * TravelExpenseTrans.ConvRate) ELSE null END) AS CR , ");
                        sb.Append(" empGroup.GroupName \"Project\", EmpBranch.Branch, EmpUnit.UnitName  \"Unit\", EmpCategory.CategoryName \"Category\", TravelExpenseMast.Narrration, ");
                        sb.Append(" empinfo.bank_acno \"Bank Account Number\", null as \"Custom Field 1\",null as \"Custom Field 2\",null as \"Custom Field 3\" ");
                        sb.Append(" ,VendorName, Location ,GSTNo, GST_GrossAmt, IGSTAmt, SGSTAmt, CGSTAmt, UGSTAmt ");
                        sb.Append(" ,DivisionMaster.DivisionName ");
                        sb.Append(" , empinfo.AltBankAccNo,empinfo.AltBankAccNo1,empinfo.AltBankAccNo2 ");
                        sb.Append(" , TravelExpenseMast.AprroveDate ");
                        sb.Append(" , TravelExpenseTrans.JobID ");
                        sb.Append(" , OtherExpense.AddAccountCode ");
                        sb.Append(" From TravelExpenseMast INNER JOIN TravelExpenseTrans  ");
                        sb.Append(" ON TravelExpenseMast.VouchNo=TravelExpenseTrans.VouchNo INNER JOIN EmpInfo  ");
                        sb.Append(" ON EmpInfo.Emp_code=TravelExpenseMast.Emp_Code INNER JOIN OtherExpense  ");
                        sb.Append(" ON OtherExpense.ExpenseID=TravelExpenseTrans.ExpenseID  INNER JOIN EmpUserLogin ");
                        sb.Append(" ON EmpUserLogin.Emp_code = empinfo.emp_code LEFT JOIN EmpGrade  ");
                        sb.Append(" ON empinfo.gr_code=EmpGrade.Grade LEFT JOIN EmpBranch ");
                        sb.Append(" ON empinfo.br_Code=EmpBranch.Branch LEFT JOIN EmpDept  ");
                        sb.Append(" ON empinfo.dept=EmpDept.Dept LEFT JOIN DesigMaster  ");
                        sb.Append(" ON EmpInfo.DesigId=DesigMaster.DesigId LEFT JOIN EmpUnit ");
                        sb.Append(" ON EmpInfo.UnitID= EmpUnit.UnitID LEFT JOIN EmpCategory ");
                        sb.Append(" ON EmpInfo.CategoryID= EmpCategory.CategoryID LEFT JOIN EmpGroup ");
                        sb.Append(" ON TravelExpenseTrans.GroupID= EmpGroup.GroupID LEFT JOIN LeaveReasons ");
                        sb.Append(" ON TravelExpenseMast.ReasonID= LeaveReasons.ReasonID  ");
                        sb.Append(" LEFT JOIN DivisionMaster ON empinfo.DivisionId = DivisionMaster.DivisionId ");
                        sb.Append(" WHERE TravelExpenseMast.ApproveFlag='A' ");
                        sb.Append(" and empinfo.checker = 'Y'  ");
                        // The grouping list must match the first half's, so that each group yields
                        // one row per half.
                        sb.Append(" Group By  TravelExpenseMast.VouchNo,TravelExpenseTrans.ExpenseDt,empinfo.Emp_T_code,empinfo.Emp_Name,OtherExpense.ExpenseName, ");
                        sb.Append(" empGroup.GroupName,EmpBranch.Branch,LeaveReasons.Remark,TravelExpenseMast.Narrration,EmpGrade.Grade,EmpUnit.UnitName, ");
                        sb.Append(" EmpCategory.CategoryName,DesigMaster.DesigName,empinfo.bank_acno, ");
                        sb.Append(" EmpInfo.AccountCode,OtherExpense.AccCode, OtherExpense.OppAccCode , LeaveReasons.Remark ");
                        sb.Append(" ,VendorName, Location ,GSTNo, GST_GrossAmt, IGSTAmt, SGSTAmt, CGSTAmt, UGSTAmt ");
                        sb.Append(" ,DivisionMaster.DivisionName ");
                        sb.Append(" , empinfo.AltBankAccNo,empinfo.AltBankAccNo1,empinfo.AltBankAccNo2 ");
                        sb.Append(" , TravelExpenseMast.AprroveDate ");
                        sb.Append(" , TravelExpenseTrans.JobID ");
                        sb.Append(" , OtherExpense.AddAccountCode ");
                        sb.Append(" ) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        sb.Clear();
                        // empinfo_datalist is rebuilt the same way; a drop that fails because the
                        // view is absent is ignored.
                        sb.Append(" DROP VIEW empinfo_datalist ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        sb.Clear();
                        sb.Append(" CREATE VIEW empinfo_datalist AS( ");
                        // The column list matches the SQL Server view except for the pay mode
                        // source, the null function and the month function.
                        sb.Append(" SELECT empinfo.emp_code, empinfo.emp_t_code, empinfo.emp_name, empinfo.Email, empinfo.AltEmailID, empinfo.off_tel ");
                        sb.Append(" ,empinfo.ext_no, empinfo.mob_tel,  EmpUserLogin.per_add1, EmpUserLogin.per_add2, EmpUserLogin.per_add3 ");
                        sb.Append(" ,EmpUserLogin.per_add4,    empinfo.P_CITY, empinfo.P_PIN, empinfo.P_STATE, empinfo.do_birth, empinfo.do_join ");
                        sb.Append(" ,empinfo.NameTitle, empinfo.sex,  PersonalDetail.AnvDt,  EmpUnit.UnitName, EmpGroup.GroupName, empinfo.EmpStatus ");
                        sb.Append(" ,empinfo.gr_code, EmpCategory.CategoryName,    DesigMaster.DesigName, empinfo.dept , DivisionMaster.DivisionName ");
                        sb.Append(" ,empinfo.do_resign, empinfo.do_resignOffer,   empinfo.ReasonOfLeave, empinfo.marital_status, PersonalDetail.BloodGroup ");
                        sb.Append(" ,PersonalDetail.Religion, empinfo.NickName,  PersonalDetail.Handicappe, PersonalDetail.PassportNo, PersonalDetail.ExpiryDate ");
                        sb.Append(" ,PersonalDetail.IssuedDate,PersonalDetail.IssuePlace, PersonalDetail.DrvLicenseNo,  PersonalDetail.LicIssueDate ");
                        // Oracle reads the pay mode from empinfo.mode_pay under the PayMode alias.
                        sb.Append(" ,PersonalDetail.LicExpDate,PersonalDetail.VehicleDet, empinfo.date_cm, empinfo.no_years, empinfo.mode_pay as PayMode ");
                        sb.Append(" ,empinfo.bank_acno,  empinfo.pf_empcode, empinfo.fpf_no, empinfo.esic_empcode_t,EmpUserLogin.UANNO, empinfo.br_code ");
                        sb.Append(" ,BankMaster.BankName, BankMaster.MICRCode, BankMaster.IFSCCode,  BankMaster.Branch BankBranch, empinfo.ticket_no ");
                        sb.Append(" ,empinfo.pt_no,EmpUserLogin.ServiceData, EmpUserLogin.AadharNo_new, EmpUserLogin.Pan_No_new,empuserlogin.CreatedOn ");
                        // Nvl plays the role of IsNull here: employees without pre_exp rows add 0
                        // to no_years.
                        sb.Append(" ,user_info.compcode, (empinfo.no_years + Nvl(PExp.PreExp,0)) As TotalWorkExp, empinfo.pf_flag,empinfo.esic_flag ");
                        sb.Append(" ,EmpUserLogin.EmpFirstName,EmpUserLogin.EmpMiddleName,EmpUserLogin.EmpLastName ");
                        sb.Append(" ,PersonalDetail.PF_OriginCountry ");
                        sb.Append(" , user_info.com_name ");
                        sb.Append(" , empinfo.AltBankAccNo, empinfo.AltBankAccNo1, empinfo.AltBankAccNo2 ");
                        sb.Append(" FROM empinfo INNER JOIN EmpUserLogin  ON empinfo.EMP_CODE = EmpUserLogin.EMP_CODE ");
                        // Same join structure as the SQL Server view: only the EmpUserLogin row is
                        // required.
                        sb.Append(" LEFT JOIN PersonalDetail  ON empinfo.emp_code = PersonalDetail.emp_code ");
                        sb.Append(" LEFT JOIN DivisionMaster  ON empinfo.DivisionId = DivisionMaster.DivisionId ");
                        sb.Append(" LEFT JOIN EmpCategory ON empinfo.CategoryID = EmpCategory.CategoryID ");
                        sb.Append(" LEFT JOIN EmpGroup  ON empinfo.GroupId = EmpGroup.GroupID ");
                        sb.Append(" LEFT JOIN EmpUnit  ON empinfo.UnitID = EmpUnit.UnitID ");
                        sb.Append(" LEFT JOIN DesigMaster  ON empinfo.DesigId = DesigMaster.DesigId ");
                        sb.Append(" LEFT JOIN BankMaster  ON empinfo.BankId = BankMaster.BankId ");
                        sb.Append(" LEFT JOIN user_info  ON user_info.compId = empinfo.compid  ");
                        // MONTHS_BETWEEN(left_dt, join_dt) subtracts its second date from its
                        // first, giving a fractional month count that is positive when left_dt is
                        // later. Unlike DateDiff it does not count whole boundaries, so PreExp and
                        // TotalWorkExp can be non-integers here. The \t is a tab separating Select
                        // from emp_code.
                        sb.Append(" Left Join ( Select\temp_code, Sum(MONTHS_BETWEEN(left_dt,join_dt)) As PreExp ");
                        sb.Append(" From pre_exp Group By emp_code ");
                        // Oracle does not accept AS before a table alias, so the derived table is
                        // named with a bare PExp.
                        sb.Append(" ) PExp On PExp.emp_code = empinfo.emp_code ");
                        // The same either-flag rule as on SQL Server: with no PersonalDetail row,
                        // EmpUserLogin.ServiceFlag alone decides.
                        sb.Append(" Where (EmpUserLogin.ServiceFlag = 0 Or PersonalDetail.ServiceFlag = 0) ");
                        sb.Append(" ) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        sb.Clear();
                        // Oracle types for Attendence_imgHis: Number(10) for the ids, Date for the
                        // timestamp and CLOB for the image text.
                        sb.Append(" CREATE TABLE Attendence_imgHis( ");
                        sb.Append(" srno Number(10) NOT NULL, ");
                        sb.Append(" emp_code Number(10) NOT NULL, ");
                        sb.Append(" Dt Date , ");
                        sb.Append(" EmpImage CLOB ");
                        sb.Append(" ) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        sb.Clear();
                        // The primary key is added separately, as on SQL Server; the error is
                        // ignored when the key already exists or the table was not created.
                        sb.Append(" Alter Table Attendence_imgHis Add Constraint pk_Attendence_imgHis Primary Key(srno) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }
                        
                        sb.Clear();
                        // Oracle column types for the location history: Float for the coordinates,
                        // Date for both entry columns (Oracle Date keeps the time as well) and
                        // Number(15,4) for BodyTemp.
                        sb.Append(" CREATE TABLE LocationStatusListHis( ");
                        sb.Append(" TransId Number(10) NOT NULL, ");
                        sb.Append(" emp_code Number(10) NULL, ");
                        sb.Append(" LatiCoords Float NULL, ");
                        sb.Append(" LangCoords Float NULL, ");
                        sb.Append(" locationInfo Varchar2(200) NULL, ");
                        sb.Append(" EntryDt Date NULL, ");
                        sb.Append(" EntryTime Date NULL, ");
                        sb.Append(" InOutFlag Number(3) NULL, ");
                        sb.Append(" SrNo Number(10) NULL, ");
                        sb.Append(" FenceFlag Number(10) NULL, ");
                        sb.Append(" FenceId Number(10) NULL, ");
                        sb.Append(" Timezoneid Number(10) NULL, ");
                        sb.Append(" ContainmentZone Number(10) NULL, ");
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
                        catch (Exception )
                        {
                        }

                        sb.Clear();
                        sb.Append(" Alter Table LocationStatusListHis Add Constraint pk_LocationStatusListHis Primary Key(TransId) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }
                        
                        sb.Clear();
                        sb.Append(" alter table InterviewMaster add InterviewLink Varchar2(255) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        sb.Clear();
                        // Number(3) is used wherever the SQL Server script uses TINYINT; it holds
                        // integers up to 999 rather than 255.
                        sb.Append(" ALTER TABLE stdreim ADD Isattachmentmandatory Number(3) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        sb.Clear();
                        // MODIFY changes only the type, here to varchar2(300), and leaves the
                        // column's nullability as it was; the SQL Server script uses 255
                        // characters and nullable.
                        sb.Append(" alter table Offence MODIFY Action1 varchar2(300) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        sb.Clear();
                        sb.Append(" alter table ConfRequestTrans add ConfDocName varchar2(255) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        sb.Clear();
                        // letters gains AppDate, AppCode and AppStatus, each nullable and each in
                        // its own statement.
                        sb.Append(" alter table letters add AppDate Date null ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        sb.Clear();
                        sb.Append(" alter table letters add AppCode Number(10) null ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        sb.Clear();
                        sb.Append(" alter table letters add AppStatus varchar2(1) null ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        sb.Clear();
                        sb.Append(" ALTER TABLE letters ADD IsOfferAccepted Number(3)  ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        sb.Clear();
                        // MODIFY with DEFAULT 0 only affects rows inserted afterwards; existing
                        // letters rows keep null, and no back-fill follows for IsOfferAccepted.
                        sb.Append(" ALTER TABLE letters MODIFY IsOfferAccepted DEFAULT 0 ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        sb.Clear();
                        // Unquoted Oracle identifiers are case-insensitive, so IsWebLock here and
                        // IsWeblock in the next statements name the same column.
                        sb.Append(" ALTER TABLE CandidateMaster ADD IsWebLock Number(3) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        sb.Clear();
                        // The default of 0 applies to later inserts; the update below gives
                        // existing candidates 1, as in the SQL Server script.
                        sb.Append(" ALTER TABLE CandidateMaster MODIFY IsWeblock DEFAULT 0 ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        sb.Clear();
                        // The back-fill runs after the default is set; rows present before the
                        // upgrade become 1.
                        sb.Append(" Update CandidateMaster set IsWeblock = 1 where IsWeblock is null ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        sb.Clear();
                        // IsProfilelock repeats the sequence: add the column, default 0, back-fill
                        // 1.
                        sb.Append(" ALTER TABLE CandidateMaster ADD IsProfilelock Number(3)  ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        sb.Clear();
                        sb.Append(" ALTER TABLE CandidateMaster MODIFY IsProfilelock DEFAULT 0 ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        sb.Clear();
                        // Back-fill to 1 for candidates that existed before IsProfilelock was
                        // added.
                        sb.Append(" Update CandidateMaster set IsProfilelock = 1 where IsProfilelock is null ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        sb.Clear();
                        // HelpDeskQuery's nine value columns are varchar2(100) text, Number(15,4)
                        // amounts and Date values, each added separately.
                        sb.Append(" alter table HelpDeskQuery add ReqCol1Value varchar2(100) null ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        sb.Clear();
                        sb.Append(" alter table HelpDeskQuery add ReqCol2Value varchar2(100) null ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        sb.Clear();
                        sb.Append(" alter table HelpDeskQuery add ReqCol3Value varchar2(100) null ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        sb.Clear();
                        // Number(15,4) allows eleven digits before the decimal point and four
                        // after, for example 12345678901.1234.
                        sb.Append(" alter table HelpDeskQuery add ReqCol4Value Number(15,4) null ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        sb.Clear();
                        sb.Append(" alter table HelpDeskQuery add ReqCol5Value Number(15,4) null ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        sb.Clear();
                        sb.Append(" alter table HelpDeskQuery add ReqCol6Value Number(15,4) null ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        sb.Clear();
                        // Oracle Date stores both date and time, so it covers the DateTime columns
                        // of the SQL Server script.
                        sb.Append(" alter table HelpDeskQuery add ReqCol7Value Date ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        sb.Clear();
                        sb.Append(" alter table HelpDeskQuery add ReqCol8Value Date ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        sb.Clear();
                        sb.Append(" alter table HelpDeskQuery add ReqCol9Value Date ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        sb.Clear();
                        // MODIFY sets the same GoalMast and GoalMastLib lengths as on SQL Server.
                        // Shrinking a column below its existing data raises an error, which the
                        // catch ignores, and the column keeps its old size.
                        sb.Append(" alter table GoalMast MODIFY GoalDef varchar2(300) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        sb.Clear();
                        sb.Append(" alter table GoalMast MODIFY GoalDesc varchar2(2500) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        sb.Clear();
                        sb.Append(" alter table GoalMast MODIFY MeasureVal varchar2(60) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        sb.Clear();
                        sb.Append(" alter table GoalMastLib MODIFY GoalDef varchar2(300) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        sb.Clear();
                        sb.Append(" alter table GoalMastLib MODIFY GoalDesc varchar2(2500) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        sb.Clear();
                        sb.Append(" alter table GoalMastLib MODIFY MeasureVal varchar2(60) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        sb.Clear();
                        // BIK_ItemTrans.Remark holds up to 255 characters, and the explicit null
                        // keyword keeps it nullable.
                        sb.Append(" alter table BIK_ItemTrans add Remark varchar2(255) null");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        sb.Clear();
                        // AllowAddAmt on TravelExpenseTrans is added without a default, then given
                        // DEFAULT 0 for later inserts, then existing nulls are set to 0.
                        sb.Append(" ALTER TABLE TravelExpenseTrans ADD AllowAddAmt Number(3) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        sb.Clear();
                        // Oracle sets a column default through MODIFY rather than a named
                        // constraint, so a rerun replaces the default instead of failing on a
                        // duplicate name.
                        sb.Append(" ALTER TABLE TravelExpenseTrans MODIFY AllowAddAmt DEFAULT 0 ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        sb.Clear();
                        // Sets the rows that existed before the column to 0.
                        sb.Append(" Update TravelExpenseTrans set AllowAddAmt = 0 where AllowAddAmt is null ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        sb.Clear();
                        // Here the add includes default 0. Oracle fills existing rows with the
                        // default when a column is added with one, so the update below normally
                        // finds no nulls on a first run.
                        sb.Append(" ALTER TABLE OthExpenseAssign ADD AllowAddAmt Number(3) default 0 ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        sb.Clear();
                        // Sets default 0 again; when the column already existed without a default,
                        // this is the statement that sets one.
                        sb.Append(" ALTER TABLE OthExpenseAssign MODIFY AllowAddAmt DEFAULT 0 ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        sb.Clear();
                        // Catches any nulls left in OthExpenseAssign, for example in a column that
                        // existed before this run.
                        sb.Append(" Update OthExpenseAssign set AllowAddAmt = 0 where AllowAddAmt is null ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        sb.Clear();
                        // MobTravelExpenseTrans follows TravelExpenseTrans step for step.
                        sb.Append(" ALTER TABLE MobTravelExpenseTrans ADD AllowAddAmt Number(3) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        sb.Clear();
                        sb.Append(" ALTER TABLE MobTravelExpenseTrans MODIFY AllowAddAmt DEFAULT 0 ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        sb.Clear();
                        // Back-fill for MobTravelExpenseTrans, matching the default of 0.
                        sb.Append(" Update MobTravelExpenseTrans set AllowAddAmt = 0 where AllowAddAmt is null ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        sb.Clear();
                        // Drop before recreate, as above; the error when the view is absent is
                        // ignored.
                        sb.Append(" drop view ExpensePaymentView ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        sb.Clear();
                        sb.Append(" CREATE VIEW ExpensePaymentView as (    ");
                        // To_char turns VouchNo into text, so the column matches VoucherNo from
                        // ExpensePayment in the UNION ALL branches.
                        sb.Append(" SELECT Emp_Code, AprroveDate as ExpDate, 'Voucher' as ReportType, To_char(VouchNo) As VouchNo, TotApproveAmt as ExpAmount , 0 As PaidAmount,Narrration, 1 As OrderType ");
                        sb.Append(" FROM TravelExpenseMast ");
                        sb.Append(" Where ClaimType=0 and ApproveFlag='A' ");
                        sb.Append(" UNION ALL ");
                        // The payment branches are the same as on SQL Server: 'P' amounts go to
                        // PaidAmount and 'R' amounts to ExpAmount.
                        sb.Append(" SELECT Emp_Code,ExPaymentDate as ExpDate, 'Paid' as ReportType, VoucherNo  As VouchNo, 0 as ExpAmount , Amount As PaidAmount,Remark, 0 As OrderType  ");
                        sb.Append(" FROM ExpensePayment  Where ExPaymentType='P' ");
                        sb.Append(" UNION ALL ");
                        sb.Append(" SELECT Emp_Code,ExPaymentDate as ExpDate , 'Received Back' as ReportType, VoucherNo As VouchNo, Amount as ExpAmount , 0 As PaidAmount,Remark, 0 As OrderType   ");
                        sb.Append(" FROM ExpensePayment WHERE ExPaymentType='R' ");
                        sb.Append(" )  ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception )
                        {
                        }

                        sb.Clear();
                        // The untyped catch blocks return here; their behaviour is the same as the
                        // typed ones.
                        sb.Append(" alter table PMSWebSetup add  DocSelfAppr varchar2(1) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch
                        {
                        }

                        sb.Clear();
                        // DocSelfAppr is varchar2(1) in PMSWebSetup and varchar2(255) in
                        // AppraisalValues, the same sizes as in the SQL Server script.
                        sb.Append(" alter table AppraisalValues add  DocSelfAppr varchar2(255) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch
                        {
                        }

                        sb.Clear();
                        // Document name columns of varchar2(100) for Offence, Achievements,
                        // Medical and GoalAchieveList.
                        sb.Append(" alter table Offence Add  OffenceDoc  varchar2(100) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch 
                        {
                        }

                        sb.Clear();
                        sb.Append(" alter table Achievements Add AchievDoc varchar2(100) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch 
                        {
                        }

                        sb.Clear();
                        sb.Append(" alter table Medical Add SickDoc varchar2(100) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch 
                        {
                        }

                        sb.Clear();
                        sb.Append(" alter table GoalAchieveList Add GoalAchieveDoc varchar2(100) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch 
                        {
                        }
                        #endregion
                        // Ends the Oracle script; the switch has no default branch.
                        break;

                        #endregion Oracle

                }

                #region Google Azure AD
                // Runs after whichever script ran, and also when no script matched. Only its
                // result can make the method fail before the version update, and any exception
                // from it goes to the outer catch.
                if (UpgradeDbadminForGoogleAzureAD() == false)
                {
                    // Records the failure without stopping; the check below acts on it.
                    Sta = false;
                }
                #endregion Google Azure AD

                // Returns -1 without writing the version, so the database stays marked at its
                // earlier version even though the schema statements above may already have
                // applied. errMsg stays empty on this path. Running the upgrade again repeats the
                // schema steps, and their errors on existing objects are ignored.
                if (Sta == false)
                {
                    return -1;
                }

                // UpdateUser_Info receives "6.0.5" and 6517; only a true result lets the method
                // report success.
                if (UpdateUser_Info(TargetWebCompVersion, DBCompVersion))
                {
                    // Runs only after a successful version update, and its return value is not
                    // checked; only an exception from it would turn the result into -1.
                    UpdateUser_InfoForAPI();
                    // 605, the numeric form derived at the top, tells the caller that the upgrade
                    // reached 6.0.5.
                    return TargetWebCompVersion_Numeric;
                }
                else
                {
                    // Fixed message for this case only; the caller receives -1 either way.
                    errMsg = "Failed to update upgrade version.";
                    return -1;
                }
            }
            catch (Exception exy)
            {
                // Only the exception message is kept; its type and stack trace are not passed
                // back.
                errMsg = exy.Message;

                return -1;
            }
        }
    }
}
