/*
 * Upgrades a web module's database schema to release 6.0.3 by sending a fixed series of DDL and
 * seed-data statements through objDB, then records the new version. UpgradeWeb603 picks either a
 * SQL Server/MySQL statement list or an Oracle statement list from BraneBex.GDatabaseType. Both
 * lists make the same changes in the same order, using dialect-specific types and functions. Every
 * step reuses the instance members sb, mCmd1 and dt, and each statement has its own empty catch,
 * so a failed step is skipped and the run continues. Only UpgradeDbadminForGoogleAzureAD, the
 * version update and exceptions outside the per-step catches decide the returned code.
 */
using Microsoft.VisualBasic;
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using WebConnection;
using TorriTix;
using System.Data.Common;


namespace SpineWorkFlow
{
    public partial class WebUpgrade
    {
        /// <summary>
        /// Returns 603 when the run completes and the version row is updated, and -1 otherwise,
        /// with errMsg holding the reason when one is known. Each statement's failure is swallowed,
        /// so the method can be run again on a partly or fully upgraded database. Adds of existing
        /// columns and creates of existing tables fail quietly, and the guarded renames and inserts
        /// check before they write.
        /// </summary>
        public int UpgradeWeb603(ref string errMsg, string Previous_MajorVer)
        {
            try
            {
                string ProgVersion = "6.0.3";
                // Removing the dots turns "6.0.3" into "603", so UpgradeNo is 603. This is the
                // value returned on success, while ProgVersion itself is passed on to
                // UpdateUser_Info.
                int UpgradeNo = Convert.ToInt32(ProgVersion.Replace(".", ""));
                bool Output = true;
                bool isdowngradefrom602 = false;
                if (Previous_MajorVer == "6.0.2")
                {
                    isdowngradefrom602 = true;
                }

                // Passed to UpdateUser_Info together with ProgVersion once the schema steps
                // finish; it is not the value this method returns.
                Int32 ProgUpgradeNo = 6329;

                SpineEssData.SpineEssData Sess = new SpineEssData.SpineEssData();
                // The key check runs before any statement is sent. If it throws, control jumps to
                // the outer catch and the method returns -1 with no schema change made. For
                // example, HttpContext.Current is null outside a request, so reading Session
                // fails.
                Sess.ValidateEssKey((Convert.ToString(HttpContext.Current.Session["ModuleKey"])));

                // Perround 601 to 603

                errMsg = string.Empty;
                // Chooses the statement list by database type. There is no default case, so for
                // any other type value no schema statement runs. The steps after the switch still
                // execute and can record the version.
                switch (BraneBex.GDatabaseType)
                {
                    case (int)(BraneBex.GetDatabaseType.SqlServer):
                    // MySQL falls through to the same statement list as SQL Server.
                    case (int)(BraneBex.GetDatabaseType.MySQL):
                        // Each step follows the same pattern: clear the shared sb, append the SQL
                        // text, copy it into mCmd1.CommandText, clear mCmd1.Parameters and run it
                        // through objDB. Clearing the parameters means nothing bound by an earlier
                        // step is sent, and all values are literals, so none are added. Clearing
                        // sb first matters because Append would otherwise join the new text onto
                        // the previous statement.
                        sb.Clear();
                        // Software Execution
                        sb.Append(" select DATA_TYPE from INFORMATION_SCHEMA.COLUMNS where TABLE_NAME='TRAININGMAST' and COLUMN_NAME='TR_DAYS' ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        // Guards the whole TR_DAYS type change. Any failure in the lookups or
                        // statements inside is ignored and the run moves on to the SMTPConfig
                        // step.
                        try
                        {
                            dt = new System.Data.DataTable();
                            // getDataTable turns the DataSet from ExecDataSet into a table, and
                            // the result is checked for null before rows are read, so an empty or
                            // missing result skips the change. The new DataTable assigned on the
                            // line before is replaced at once by this result.
                            dt = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));

                            if (dt != null)
                            {
                                if (dt.Rows.Count > 0)
                                {
                                    // Only a column whose type is not already money is changed,
                                    // which keeps a rerun from dropping and recreating the
                                    // default. For example, a column reported as decimal goes on
                                    // to the constraint lookup, while one reported as money is
                                    // left as it is.
                                    if (Convert.ToString(dt.Rows[0]["DATA_TYPE"]) != "money")
                                    {
                                        sb.Clear();
                                        // Finds the default constraint bound to
                                        // TRAININGMAST.TR_DAYS by joining sys.default_constraints
                                        // to the owning object, and to the column on both parent
                                        // object id and column id. Only constraint_name is read
                                        // below; the table and column_name columns are returned
                                        // but not used.
                                        sb.Append(" select con.[name] as constraint_name, schema_name(t.schema_id) + '.' + t.[name]  as [table], col.[name] as column_name ");
                                        sb.Append(" from sys.default_constraints con left outer join sys.objects t ");
                                        sb.Append(" on con.parent_object_id = t.object_id left outer join sys.all_columns col ");
                                        sb.Append(" on con.parent_column_id = col.column_id and con.parent_object_id = col.object_id ");
                                        sb.Append(" where t.[name]='TRAININGMAST' and col.[name]='TR_DAYS' ");
                                        mCmd1.CommandText = sb.ToString();
                                        mCmd1.Parameters.Clear();
                                        dt = new DataTable();
                                        dt = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                                        // SQL Server refuses to change a column's type while a
                                        // default constraint depends on it, so the drop, the alter
                                        // and the re-add run as a set, in this order. All three
                                        // sit inside this check, so when no default constraint is
                                        // found the column type is not changed here.
                                        if (dt != null && dt.Rows.Count > 0)
                                        {
                                            sb.Clear();
                                            sb.Append(" Alter table TRAININGMAST drop Constraint ");
                                            // The constraint name comes from the lookup's first
                                            // row and is appended as it stands to the DROP
                                            // CONSTRAINT statement.
                                            sb.Append(Convert.ToString(dt.Rows[0]["constraint_name"]));
                                            mCmd1.CommandText = sb.ToString();
                                            mCmd1.Parameters.Clear();
                                            try
                                            {
                                                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                            }
                                            catch (Exception ex0)
                                            {
                                            }

                                            sb.Clear();
                                            // Runs after the drop, so the default no longer blocks
                                            // the type change. If the drop failed, this statement
                                            // fails too and its error is also swallowed.
                                            sb.Append(" ALTER TABLE TRAININGMAST ALTER  COLUMN TR_DAYS money ");
                                            mCmd1.CommandText = sb.ToString();
                                            mCmd1.Parameters.Clear();
                                            try
                                            {
                                                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                            }
                                            catch (Exception ex1)
                                            {
                                            }

                                            sb.Clear();
                                            // Restores a default of 0 under a fixed name, so after
                                            // this step the constraint name no longer depends on
                                            // what the lookup returned. If a constraint with this
                                            // name is already present, the add fails quietly.
                                            sb.Append(" alter table TRAININGMAST add constraint DF_TRAININGMAST_TR_DAYS  default 0 for TR_DAYS ");
                                            mCmd1.CommandText = sb.ToString();
                                            mCmd1.Parameters.Clear();
                                            try
                                            {
                                                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                            }
                                            catch (Exception ex1)
                                            {
                                            }

                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                        }

                        sb.Clear();
                        // Creates SMTPConfig with a 50-character Password column. If the table
                        // already exists the create fails and is ignored, and the two statements
                        // that follow still apply to the existing table.
                        sb.Append(" create table dbo.SMTPConfig ");
                        sb.Append(" ( ");
                        sb.Append(" Host nvarchar(100), ");
                        sb.Append(" Port int, ");
                        sb.Append(" UserName nvarchar(100), ");
                        sb.Append(" Password nvarchar(50), ");
                        sb.Append(" EnableSSL tinyint, ");
                        sb.Append(" LastModifiedDate datetime ");
                        sb.Append(" ) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex)
                        {

                        }
                        sb.Clear();
                        // Widens Password from 50 to 150 characters. It must run after the create
                        // so that a freshly created table also ends up with the wider column.
                        sb.Append(" alter table SMTPConfig Alter Column Password nvarchar(150) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex1)
                        {

                        }
                        sb.Clear();
                        // Adds EnableTLS12 as a text column of up to 10 characters. On a rerun the
                        // add fails because the column exists, and the error is ignored.
                        sb.Append(" alter table SMTPConfig Add EnableTLS12 nvarchar(10) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex2)
                        {

                        }

                        sb.Clear();
                        // Looks in ConstMast for a BloodGroup entry with ItemVal 'N.A'. A null
                        // result or zero rows leads to the insert below; any rows found skip it.
                        sb.Append(" SELECT ItemText, ItemVal FROM ConstMast ");
                        sb.Append(" WHERE TabName='PersonalDetail' AND FieldName='BloodGroup' and ItemVal='N.A' ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            dt = new System.Data.DataTable();
                            dt = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));

                            if (dt == null || dt.Rows.Count == 0)
                            {
                                sb.Clear();
                                // Inserts without a column list, so the four values map to
                                // constmast's columns by position. The statement fails, silently,
                                // if the table has a different number of columns.
                                sb.Append(" insert into constmast values('PersonalDetail','BloodGroup','NA','NA')  ");
                                mCmd1.CommandText = sb.ToString();
                                mCmd1.Parameters.Clear();
                                try
                                {
                                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                }
                                catch (Exception ex1)
                                {

                                }

                            }
                        }
                        catch (Exception ex)
                        {
                        }

                        sb.Clear();
                        // Adds TaxRegime_2223 as tinyint to EmpUserLogin here and to
                        // EmpFlagSett_req next. Each add is a separate statement, so one table
                        // already having the column does not stop the other.
                        sb.Append(" alter table dbo.EmpUserLogin add TaxRegime_2223 tinyint   ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex2)
                        {

                        }
                        sb.Clear();
                        sb.Append(" alter table dbo.EmpFlagSett_req add TaxRegime_2223 tinyint ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex2)
                        {

                        }

                        sb.Clear();
                        // Checks module 17 of ControlMast for a control already named
                        // TaxRegime_2223 before renaming, so a rerun never renames a second row
                        // into that name.
                        sb.Append(" select * from controlmast where controlname='TaxRegime_2223' and Moduleid=17 ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            dt = new System.Data.DataTable();
                            dt = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                            if (dt == null || dt.Rows.Count == 0)
                            {
                                sb.Clear();
                                // Renames the module 17 TaxRegime_2122 control in place, keeping
                                // its ControlID, position and other settings. When no such row
                                // exists the update changes nothing.
                                sb.Append(" update ControlMast set ControlName='TaxRegime_2223' where Moduleid=17 and ControlName='TaxRegime_2122' ");
                                mCmd1.CommandText = sb.ToString();
                                mCmd1.Parameters.Clear();
                                try
                                {
                                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                }
                                catch (Exception ex)
                                {
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                        }

                        sb.Clear();
                        // Adds EmpIds to RestrictMast as text of up to 2000 characters.
                        sb.Append(" alter table RestrictMast add EmpIds nvarchar(2000) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex2)
                        {

                        }

                        sb.Clear();
                        // Adds a tinyint AppraisalCommentIsMandatory column to PMSWebSetUp; like
                        // the other adds, it is skipped silently when the column exists.
                        sb.Append(" alter table PMSWebSetUp add AppraisalCommentIsMandatory tinyint ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex)
                        {

                        }


                        sb.Clear();
                        // The three booster columns are added one at a time: a tinyint, a text of
                        // up to 100 characters and a datetime. Each has its own failure handling,
                        // so one column already existing does not block the others.
                        sb.Append(" alter table EmpUserLogin add IsBoosterVac1  tinyint  ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex)
                        {

                        }
                        

                        sb.Clear();
                        sb.Append(" alter table EmpUserLogin add BoosterVac1Certi  nVarchar(100) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex)
                        {

                        }

                        sb.Clear();
                        sb.Append(" alter table EmpUserLogin add BoosterVacDate1 datetime ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex)
                        {

                        }

                        //Upgrade flag
                        sb.Clear();
                        // Adds three int columns to User_info, each in its own statement, so any
                        // that already exist are skipped without affecting the rest.
                        sb.Append(" Alter Table User_info Add da_upgradeno int  ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex2)
                        {
                        }
                        sb.Clear();
                        sb.Append(" Alter Table User_info Add dar_upgradeno int  ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex2)
                        {
                        }
                        sb.Clear();
                        sb.Append(" Alter Table User_info Add eds_upgradeno int  ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex2)
                        {
                        }


                        sb.Clear();
                        // Drops ExpenseJVView so the CREATE VIEW below can define it afresh, since
                        // CREATE VIEW fails when the view already exists. If the view is missing,
                        // the drop fails quietly and the create still runs.
                        sb.Append(" drop view ExpenseJVView ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex0)
                        {
                        }

                        sb.Clear();
                        // Defines the journal view as two grouped SELECTs joined by UNION, one for
                        // each side of the entry. Both halves group the same approved voucher
                        // lines. Each group therefore yields a pair of rows with the same Amount
                        // but the opposite ledger code and the opposite DR/CR placement.
                        sb.Append(" create View dbo.ExpenseJVView as ( ");
                        // In T-SQL, single-quoted text after a column acts as its alias, which
                        // gives column names with spaces such as 'Employee Code'.
                        sb.Append(" Select TravelExpenseMast.VouchNo As 'Vouch No',TravelExpenseTrans.ExpenseDt 'Date',empinfo.Emp_T_code 'Employee Code', ");
                        sb.Append(" empinfo.Emp_Name 'Employee Name', DesigMaster.DesigName 'Designation', EmpGrade.Grade 'Grade',OtherExpense.ExpenseName 'Expense Name',  ");
                        // The ledger code depends on the sign of the group's ApproveAmt total:
                        // AccCode when the total is zero or more, OppAccCode when it is negative.
                        // The sign test sums ApproveAmt alone, while Amount, DR and CR multiply
                        // each line by ConvRate.
                        sb.Append(" LeaveReasons.Remark 'Expense Category',(Case When Sum(TravelExpenseTrans.ApproveAmt)>=0 THEN OtherExpense.AccCode ELSE OtherExpense.OppAccCode END) AS 'Ledger Code', ");
                        sb.Append(" Sum(TravelExpenseTrans.ApproveAmt * TravelExpenseTrans.ConvRate) AS Amount , ");
                        // Worked example: two lines with ApproveAmt 100 and 50 at ConvRate 2 give
                        // a total of 150, which is not negative, so this half reports AccCode with
                        // DR 300 and CR null. A group totalling -40 at rate 1 instead reports
                        // OppAccCode with DR null and CR -40.
                        sb.Append(" (Case When Sum(TravelExpenseTrans.ApproveAmt)>=0 THEN Sum(TravelExpenseTrans.ApproveAmt * TravelExpenseTrans.ConvRate) ELSE null END) AS DR ,  ");
                        sb.Append(" (Case When Sum(TravelExpenseTrans.ApproveAmt)>=0 THEN null ELSE Sum(TravelExpenseTrans.ApproveAmt * TravelExpenseTrans.ConvRate) END) AS CR , ");
                        sb.Append(" empGroup.GroupName 'Project', EmpBranch.Branch,EmpUnit.UnitName 'Unit',EmpCategory.CategoryName 'Category',TravelExpenseMast.Narrration, ");
                        // The three custom fields are always null here; they only reserve column
                        // positions in the view's output.
                        sb.Append(" empinfo.bank_acno 'Bank Account Number', null as 'Custom Field 1',null as 'Custom Field 2',null as 'Custom Field 3' ");
                        sb.Append(" ,VendorName, Location ,GSTNo, GST_GrossAmt, IGSTAmt, SGSTAmt, CGSTAmt, UGSTAmt ");
                        sb.Append(" ,DivisionMaster.DivisionName ");
                        sb.Append(" , empinfo.AltBankAccNo,empinfo.AltBankAccNo1,empinfo.AltBankAccNo2 ");
                        sb.Append(" , TravelExpenseMast.AprroveDate ");
                        // The inner joins drop any voucher whose lines, employee, expense type or
                        // login row is missing. The left joins keep the row and leave grade,
                        // branch, designation, unit, category, project, expense category or
                        // division null when no match exists.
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
                        // Only vouchers with ApproveFlag 'A', belonging to employees whose checker
                        // value is 'Y', reach the view.
                        sb.Append(" WHERE TravelExpenseMast.ApproveFlag='A' ");
                        sb.Append(" and empinfo.checker = 'Y'  ");
                        // Amount is summed per combination of the grouped columns: voucher,
                        // expense date, employee, expense type, project and the rest. Two lines
                        // that differ in any grouped column, such as the project, stay in separate
                        // groups.
                        sb.Append(" Group By  TravelExpenseMast.VouchNo,TravelExpenseTrans.ExpenseDt,empinfo.Emp_T_code,empinfo.Emp_Name, ");
                        sb.Append(" OtherExpense.ExpenseName,empGroup.GroupName,EmpBranch.Branch,LeaveReasons.Remark, ");
                        sb.Append(" TravelExpenseMast.Narrration,EmpGrade.Grade,EmpUnit.UnitName,EmpCategory.CategoryName,DesigMaster.DesigName, ");
                        // AccCode and OppAccCode are both grouped, which lets the CASE expressions
                        // pick either one per group. EmpInfo.AccountCode is grouped as well,
                        // although it is not selected.
                        sb.Append(" empinfo.bank_acno, EmpInfo.AccountCode,OtherExpense.AccCode, OtherExpense.OppAccCode , LeaveReasons.Remark ");
                        sb.Append(" ,VendorName, Location ,GSTNo, GST_GrossAmt, IGSTAmt, SGSTAmt, CGSTAmt, UGSTAmt ");
                        sb.Append(" ,DivisionMaster.DivisionName ");
                        sb.Append(" , empinfo.AltBankAccNo,empinfo.AltBankAccNo1,empinfo.AltBankAccNo2 ");
                        sb.Append(" , TravelExpenseMast.AprroveDate ");
                        // UNION, rather than UNION ALL, removes rows that are identical in every
                        // column. The output column names come from the first SELECT, so the
                        // second half's 'Voucher No' alias does not appear, and its unaliased
                        // EmpGrade.Grade is reported as Grade.
                        sb.Append(" UNION  ");
                        // Mirror half: for the same group, a non-negative total puts OppAccCode on
                        // the ledger with the amount in CR, and a negative total puts AccCode with
                        // the amount in DR. With the 150 total at rate 2 from above, this half
                        // reports OppAccCode with DR null and CR 300, balancing the first row.
                        sb.Append(" Select TravelExpenseMast.VouchNo 'Voucher No',TravelExpenseTrans.ExpenseDt 'Date',empinfo.Emp_T_code 'Employee Code', ");
                        sb.Append(" empinfo.Emp_Name 'Employee Name',DesigMaster.DesigName 'Designation',EmpGrade.Grade,OtherExpense.ExpenseName 'Expense Name',  ");
                        sb.Append(" LeaveReasons.Remark 'Expense Category', (Case When Sum(TravelExpenseTrans.ApproveAmt)>=0 THEN OtherExpense.OppAccCode ELSE OtherExpense.AccCode END) AS 'Ledger Code', ");
                        sb.Append(" Sum(TravelExpenseTrans.ApproveAmt * TravelExpenseTrans.ConvRate) AS Amount, ");
                        sb.Append(" (Case When Sum(TravelExpenseTrans.ApproveAmt)>=0 THEN null ELSE Sum(TravelExpenseTrans.ApproveAmt * TravelExpenseTrans.ConvRate) END) AS DR , ");
                        sb.Append(" (Case When Sum(TravelExpenseTrans.ApproveAmt)>=0 THEN Sum(TravelExpenseTrans.ApproveAmt * TravelExpenseTrans.ConvRate) ELSE null END) AS CR , ");
                        sb.Append(" empGroup.GroupName 'Project', EmpBranch.Branch, EmpUnit.UnitName  'Unit', EmpCategory.CategoryName 'Category', TravelExpenseMast.Narrration, ");
                        sb.Append(" empinfo.bank_acno 'Bank Account Number', null as 'Custom Field 1',null as 'Custom Field 2',null as 'Custom Field 3' ");
                        sb.Append(" ,VendorName, Location ,GSTNo, GST_GrossAmt, IGSTAmt, SGSTAmt, CGSTAmt, UGSTAmt ");
                        sb.Append(" ,DivisionMaster.DivisionName ");
                        sb.Append(" , empinfo.AltBankAccNo,empinfo.AltBankAccNo1,empinfo.AltBankAccNo2 ");
                        sb.Append(" , TravelExpenseMast.AprroveDate ");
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
                        sb.Append(" Group By  TravelExpenseMast.VouchNo,TravelExpenseTrans.ExpenseDt,empinfo.Emp_T_code,empinfo.Emp_Name,OtherExpense.ExpenseName, ");
                        sb.Append(" empGroup.GroupName,EmpBranch.Branch,LeaveReasons.Remark,TravelExpenseMast.Narrration,EmpGrade.Grade,EmpUnit.UnitName, ");
                        sb.Append(" EmpCategory.CategoryName,DesigMaster.DesigName,empinfo.bank_acno, ");
                        sb.Append(" EmpInfo.AccountCode,OtherExpense.AccCode, OtherExpense.OppAccCode , LeaveReasons.Remark ");
                        sb.Append(" ,VendorName, Location ,GSTNo, GST_GrossAmt, IGSTAmt, SGSTAmt, CGSTAmt, UGSTAmt ");
                        sb.Append(" ,DivisionMaster.DivisionName ");
                        sb.Append(" , empinfo.AltBankAccNo,empinfo.AltBankAccNo1,empinfo.AltBankAccNo2 ");
                        sb.Append(" , TravelExpenseMast.AprroveDate ");
                        sb.Append(" ) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex2)
                        {
                        }

                        sb.Clear();
                        // Changes empinfo.SysUserName in place to nvarchar of 100 characters.
                        sb.Append(" Alter Table empinfo Alter Column SysUserName nvarchar(100) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex2)
                        {

                        }

                        sb.Clear();
                        // Adds DocName of up to 255 characters to ExtReferenceMaster.
                        sb.Append(" Alter table ExtReferenceMaster Add DocName nvarchar (255)  ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex0)
                        {
                        }

                        sb.Clear();
                        // Same drop-then-create order as the journal view: the drop clears an
                        // existing ExpensePaymentView so the new definition can be created.
                        sb.Append(" drop view ExpensePaymentView ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex0)
                        {
                        }

                        sb.Clear();
                        // Lists an employee's expense movements as one row per source record.
                        // Approved vouchers of ClaimType 0 are dated by approval and carry
                        // TotApproveAmt in ExpAmount with OrderType 1. Payments of type 'P' fill
                        // PaidAmount and receipts of type 'R' fill ExpAmount, both with VouchNo 0
                        // and OrderType 0. Payment Remark values appear under the first SELECT's
                        // Narrration column name.
                        sb.Append(" CREATE VIEW [dbo].[ExpensePaymentView] as (  ");
                        sb.Append(" SELECT Emp_Code, AprroveDate as ExpDate, 'Voucher' as ReportType, VouchNo, TotApproveAmt as ExpAmount , 0 As PaidAmount,Narrration, 1 As OrderType ");
                        sb.Append(" FROM TravelExpenseMast ");
                        sb.Append(" Where ClaimType=0 and ApproveFlag='A' ");
                        // UNION ALL keeps every row, including two payments with the same date,
                        // amount and remark, which UNION would merge. Example: a voucher approved
                        // for 500, a payment of 300 and a receipt of 50 for one employee yield
                        // three rows: ExpAmount 500, PaidAmount 300 and ExpAmount 50.
                        sb.Append(" UNION ALL ");
                        sb.Append(" SELECT Emp_Code,ExPaymentDate as ExpDate, 'Paid' as ReportType, 0 As VouchNo, 0 as ExpAmount , Amount As PaidAmount,Remark, 0 As OrderType ");
                        sb.Append(" FROM ExpensePayment  Where ExPaymentType='P' ");
                        sb.Append(" UNION ALL ");
                        sb.Append(" SELECT Emp_Code,ExPaymentDate as ExpDate , 'Received Back' as ReportType, 0 As VouchNo, Amount as ExpAmount , 0 As PaidAmount,Remark, 0 As OrderType ");
                        sb.Append(" FROM ExpensePayment WHERE ExPaymentType='R' ");
                        sb.Append(" )  ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex0)
                        {
                        }

                        //******** 602 To 603 
                        sb.Clear();
                        // The steps from here run on every call, whatever Previous_MajorVer holds,
                        // and always after the steps above in the same pass. A database starting
                        // from an older release therefore receives both sets of changes in order.
                        sb.Append(" alter table EmpFlagSett_req add Taxregime_2324 tinyint ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex2)
                        {

                        }
                        sb.Clear();
                        // SpouseSrCitizen is added as tinyint to EmpFlagSett_req here and to
                        // EmpUserLogin below, matching the TaxRegime_2324 columns on both tables.
                        sb.Append(" alter table EmpFlagSett_req add SpouseSrCitizen tinyint ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex2)
                        {

                        }

                        sb.Clear();
                        sb.Append(" alter table EmpUserLogin add Taxregime_2324 tinyint ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex2)
                        {

                        }
                        sb.Clear();
                        sb.Append(" alter table EmpUserLogin add SpouseSrCitizen tinyint ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex2)
                        {

                        }
                        sb.Clear();
                        // This rename must follow the 2122-to-2223 rename above. Trace: a database
                        // holding only TaxRegime_2122 has it renamed to TaxRegime_2223 earlier.
                        // This check then finds no TaxRegime_2324 and renames it again, so it ends
                        // at TaxRegime_2324 in a single run. A database already at TaxRegime_2324
                        // skips the update.
                        sb.Append(" select * from controlmast where controlname='TaxRegime_2324' and Moduleid=17 ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            dt = new System.Data.DataTable();
                            dt = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                            if (dt == null || dt.Rows.Count == 0)
                            {
                                sb.Clear();
                                sb.Append(" update ControlMast set ControlName='TaxRegime_2324' where Moduleid=17 and ControlName='TaxRegime_2223' ");
                                mCmd1.CommandText = sb.ToString();
                                mCmd1.Parameters.Clear();
                                try
                                {
                                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                }
                                catch (Exception ex)
                                {
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                        }

                        sb.Clear();
                        // The SpouseSrCitizen control is inserted only when module 17 has none, so
                        // reruns do not add duplicates.
                        sb.Append(" select ControlID from controlmast where controlname='SpouseSrCitizen' and Moduleid=17 ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            dt = new System.Data.DataTable();
                            dt = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                            if (dt == null || dt.Rows.Count == 0)
                            {
                                sb.Clear();
                                sb.Append(" Insert Into ControlMast(ControlID,ModuleID,ControlName,DisplayName,DataTypeID,webFlag,orderno,AtRow,AtCol) ");
                                // ControlID is the highest ControlID in the whole table plus one,
                                // while orderno and AtRow are the highest values within module 17
                                // plus one, which places the new control after the existing ones.
                                // Example: maxima of 240, 30 and 12 give ControlID 241, orderno 31
                                // and AtRow 13, with AtCol 1. If module 17 had no rows, MAX would
                                // return null, and so would the sums.
                                sb.Append(" values ((select max(controlid)+1 from controlmast),17,'SpouseSrCitizen','Spouse Senior Citizen',5,1, ");
                                sb.Append(" (select max(orderno)+1 from controlmast where Moduleid=17),(select max(Atrow)+1 from controlmast where Moduleid=17),1) ");
                                mCmd1.CommandText = sb.ToString();
                                mCmd1.Parameters.Clear();
                                try
                                {
                                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                }
                                catch (Exception ex)
                                {
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                        }

                        sb.Clear();
                        // Drops the employee data list view so it can be recreated below; a
                        // missing view makes the drop fail silently.
                        sb.Append(" DROP VIEW dbo.empinfo_datalist ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex)
                        {
                        }

                        sb.Clear();
                        // Builds one row per employee from empinfo and EmpUserLogin, both required
                        // by the inner join. Personal, division, category, group, unit,
                        // designation, bank and company columns come through left joins, which
                        // leave nulls when no match exists.
                        sb.Append(" CREATE VIEW dbo.empinfo_datalist AS( ");
                        sb.Append(" SELECT empinfo.emp_code, empinfo.emp_t_code, empinfo.emp_name, empinfo.Email, empinfo.AltEmailID, empinfo.off_tel ");
                        sb.Append(" ,empinfo.ext_no, empinfo.mob_tel,  EmpUserLogin.per_add1, EmpUserLogin.per_add2, EmpUserLogin.per_add3 ");
                        sb.Append(" ,EmpUserLogin.per_add4,    empinfo.P_CITY, empinfo.P_PIN, empinfo.P_STATE, empinfo.do_birth, empinfo.do_join ");
                        sb.Append(" ,empinfo.NameTitle, empinfo.sex,  PersonalDetail.AnvDt,  EmpUnit.UnitName, EmpGroup.GroupName, empinfo.EmpStatus ");
                        sb.Append(" ,empinfo.gr_code, EmpCategory.CategoryName,    DesigMaster.DesigName, empinfo.dept , DivisionMaster.DivisionName ");
                        sb.Append(" ,empinfo.do_resign, empinfo.do_resignOffer,   empinfo.ReasonOfLeave, empinfo.marital_status, PersonalDetail.BloodGroup ");
                        sb.Append(" ,PersonalDetail.Religion, empinfo.NickName,  PersonalDetail.Handicappe, PersonalDetail.PassportNo, PersonalDetail.ExpiryDate ");
                        sb.Append(" ,PersonalDetail.IssuedDate,PersonalDetail.IssuePlace, PersonalDetail.DrvLicenseNo,  PersonalDetail.LicIssueDate ");
                        sb.Append(" ,PersonalDetail.LicExpDate,PersonalDetail.VehicleDet, empinfo.date_cm, empinfo.no_years, empinfo.mode as PayMode ");
                        sb.Append(" ,empinfo.bank_acno,  empinfo.pf_empcode, empinfo.fpf_no, empinfo.esic_empcode_t,EmpUserLogin.UANNO, empinfo.br_code ");
                        sb.Append(" ,BankMaster.BankName, BankMaster.MICRCode, BankMaster.IFSCCode,  BankMaster.Branch BankBranch, empinfo.ticket_no ");
                        sb.Append(" ,empinfo.pt_no,EmpUserLogin.ServiceData, EmpUserLogin.AadharNo_new, EmpUserLogin.Pan_No_new,empuserlogin.CreatedOn ");
                        // TotalWorkExp adds no_years to the summed months of previous experience.
                        // ISNULL turns a missing pre_exp total into 0, so an employee with no
                        // earlier jobs gets no_years instead of null.
                        sb.Append(" ,user_info.compcode, (empinfo.no_years + Isnull(PExp.PreExp,0)) As TotalWorkExp, empinfo.pf_flag,empinfo.esic_flag ");
                        sb.Append(" ,EmpUserLogin.EmpFirstName,EmpUserLogin.EmpMiddleName,EmpUserLogin.EmpLastName ");
                        sb.Append(" FROM empinfo INNER JOIN EmpUserLogin  ON empinfo.EMP_CODE = EmpUserLogin.EMP_CODE ");
                        sb.Append(" LEFT JOIN PersonalDetail  ON empinfo.emp_code = PersonalDetail.emp_code ");
                        sb.Append(" LEFT JOIN DivisionMaster  ON empinfo.DivisionId = DivisionMaster.DivisionId ");
                        sb.Append(" LEFT JOIN EmpCategory ON empinfo.CategoryID = EmpCategory.CategoryID ");
                        sb.Append(" LEFT JOIN EmpGroup  ON empinfo.GroupId = EmpGroup.GroupID ");
                        sb.Append(" LEFT JOIN EmpUnit  ON empinfo.UnitID = EmpUnit.UnitID ");
                        sb.Append(" LEFT JOIN DesigMaster  ON empinfo.DesigId = DesigMaster.DesigId ");
                        sb.Append(" LEFT JOIN BankMaster  ON empinfo.BankId = BankMaster.BankId ");
                        sb.Append(" LEFT JOIN user_info  ON user_info.compId = empinfo.compid  ");
                        // Sums previous experience per employee in months. DATEDIFF with mm counts
                        // month boundaries crossed, so a job from 15 Jan 2020 to 10 Jul 2021
                        // counts 18 months whatever the days. The \t escape is a tab character,
                        // which SQL reads as whitespace between Select and emp_code.
                        sb.Append(" Left Join ( Select\temp_code, Sum(DateDiff(mm,join_dt,left_dt)) As PreExp ");
                        sb.Append(" From pre_exp Group By emp_code ");
                        sb.Append(" ) As PExp On PExp.emp_code = empinfo.emp_code ");
                        // An employee is listed when either ServiceFlag is 0. PersonalDetail is
                        // left joined, so when an employee has no PersonalDetail row that flag is
                        // null and only the EmpUserLogin flag decides.
                        sb.Append(" Where (EmpUserLogin.ServiceFlag = 0 Or PersonalDetail.ServiceFlag = 0) ");
                        sb.Append(" ) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex)
                        {
                        }

                        // Ends the SQL Server and MySQL list; control continues after the switch.
                        break;
                    // Oracle list: the same changes in the same order, written with Oracle types
                    // such as Varchar2 and Number, and with MODIFY in place of ALTER COLUMN.
                    case (int)BraneBex.GetDatabaseType.Oracle:
                        //Software execution
                        sb.Clear();
                        // Changes TR_DAYS directly to Number(15,4), with no type check or
                        // constraint handling; a failure is ignored. Number(15,4) keeps four
                        // decimal places and up to eleven digits before the point, so 2.5 is held
                        // as 2.5000.
                        sb.Append(" alter table TRAININGMAST modify(TR_DAYS Number(15,4)) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex0)
                        {
                        }

                        sb.Clear();
                        // Same table as in the SQL Server list, with Number(10) for Port,
                        // Number(3) for EnableSSL and date for LastModifiedDate. If the table
                        // already exists, the create fails quietly.
                        sb.Append(" create table SMTPConfig ");
                        sb.Append(" ( ");
                        sb.Append(" Host Varchar2(100), ");
                        sb.Append(" Port Number(10), ");
                        sb.Append(" UserName Varchar2(100), ");
                        sb.Append(" Password Varchar2(50), ");
                        sb.Append(" EnableSSL Number(3), ");
                        sb.Append(" LastModifiedDate date ");
                        sb.Append(" ) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex2)
                        {

                        }


                        sb.Clear();
                        // Widens Password from 50 to 150 characters, placed after the create for
                        // the same reason as in the SQL Server list.
                        sb.Append(" alter table SMTPConfig modify(Password Varchar2(150)) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex2)
                        {

                        }

                        sb.Clear();
                        sb.Append(" alter table SMTPConfig add EnableTLS12 Varchar2(10) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex2)
                        {

                        }

                        //3.07.021
                        sb.Clear();
                        sb.Append(" SELECT ItemText, ItemVal FROM ConstMast ");
                        // This lookup matches ItemVal 'NA', the same value the insert below
                        // writes, so once that row exists a rerun skips the insert.
                        sb.Append(" WHERE TabName='PersonalDetail' AND FieldName='BloodGroup' and ItemVal='NA' ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            dt = new System.Data.DataTable();
                            dt = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));

                            if (dt == null || dt.Rows.Count == 0)
                            {
                                sb.Clear();
                                // Positional insert again: the four values must match constmast's
                                // column count and order.
                                sb.Append(" insert into constmast values('PersonalDetail','BloodGroup','NA','NA')  ");
                                mCmd1.CommandText = sb.ToString();
                                mCmd1.Parameters.Clear();
                                try
                                {
                                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                }
                                catch (Exception ex1)
                                {

                                }

                            }
                        }
                        catch (Exception ex)
                        {
                        }

                        sb.Clear();
                        // Number(3) takes the place of tinyint for the TaxRegime_2223 columns on
                        // EmpUserLogin and EmpFlagSett_req.
                        sb.Append(" alter table EmpUserLogin add TaxRegime_2223 Number(3) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                        }
                        catch (Exception ex2)
                        {

                        }
                        sb.Clear();
                        sb.Append(" alter table EmpFlagSett_req add TaxRegime_2223 Number(3) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                        }
                        catch (Exception ex2)
                        {

                        }
                        sb.Clear();
                        // Same guarded rename as in the SQL Server list: TaxRegime_2122 becomes
                        // TaxRegime_2223 in module 17 only when no TaxRegime_2223 control exists
                        // yet.
                        sb.Append(" select * from controlmast where controlname='TaxRegime_2223' and Moduleid=17 ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            dt = new System.Data.DataTable();
                            dt = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                            if (dt == null || dt.Rows.Count == 0)
                            {
                                sb.Clear();
                                sb.Append(" update ControlMast set ControlName='TaxRegime_2223' where Moduleid=17 and ControlName='TaxRegime_2122' ");
                                mCmd1.CommandText = sb.ToString();
                                mCmd1.Parameters.Clear();
                                try
                                {
                                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                }
                                catch (Exception ex)
                                {
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                        }

                        sb.Clear();
                        // Adds EmpIds to RestrictMast as Varchar2(2000).
                        sb.Append(" alter table RestrictMast add EmpIds Varchar2(2000) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex2)
                        {

                        }

                        sb.Clear();
                        sb.Append(" alter table PMSWebSetUp add AppraisalCommentIsMandatory Number(3) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex)
                        {

                        }


                        sb.Clear();
                        // The booster columns are added one at a time as Number(3), Varchar2(100)
                        // and date, each with its own ignored failure.
                        sb.Append(" alter table EmpUserLogin add IsBoosterVac1 Number(3) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex)
                        {

                        }


                        sb.Clear();
                        sb.Append(" alter table EmpUserLogin add BoosterVac1Certi Varchar2(100) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex)
                        {

                        }

                        sb.Clear();
                        sb.Append(" alter table EmpUserLogin add BoosterVacDate1 date ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex)
                        {

                        }

                        //Upgrade flag
                        sb.Clear();
                        // The three User_info columns use Number(10,0) as the Oracle form of int.
                        sb.Append(" Alter Table User_info Add da_upgradeno Number(10,0)  ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex2)
                        {
                        }
                        sb.Clear();
                        sb.Append(" Alter Table User_info Add dar_upgradeno Number(10,0)  ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex2)
                        {
                        }
                        sb.Clear();
                        sb.Append(" Alter Table User_info Add eds_upgradeno Number(10,0)  ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex2)
                        {
                        }

                        sb.Clear();
                        // Drops ExpenseJVView ahead of the create, as in the SQL Server list.
                        sb.Append(" drop view ExpenseJVView ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex0)
                        {
                        }
                        sb.Clear();
                        sb.Append(" create View ExpenseJVView as ( ");
                        // Oracle quotes aliases that contain spaces or reserved words, such as
                        // "Date", with double quotes, written as \" inside the C# string.
                        // Otherwise the SELECT matches the SQL Server definition, including the
                        // paired ledger rows and the sign-based DR/CR placement.
                        sb.Append(" Select TravelExpenseMast.VouchNo As \"Vouch No\",TravelExpenseTrans.ExpenseDt \"Date\",empinfo.Emp_T_code \"Employee Code\", ");
                        sb.Append(" empinfo.Emp_Name \"Employee Name\", DesigMaster.DesigName \"Designation\", EmpGrade.Grade \"Grade\",OtherExpense.ExpenseName \"Expense Name\",  ");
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
                        // Column names again come from the first SELECT, so "Vouch No" heads the
                        // voucher column of the combined result.
                        sb.Append(" UNION  ");
                        sb.Append(" Select TravelExpenseMast.VouchNo \"Voucher No\",TravelExpenseTrans.ExpenseDt \"Date\",empinfo.Emp_T_code \"Employee Code\", ");
                        sb.Append(" empinfo.Emp_Name \"Employee Name\",DesigMaster.DesigName \"Designation\",EmpGrade.Grade,OtherExpense.ExpenseName \"Expense Name\",  ");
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
                        sb.Append(" Group By  TravelExpenseMast.VouchNo,TravelExpenseTrans.ExpenseDt,empinfo.Emp_T_code,empinfo.Emp_Name,OtherExpense.ExpenseName, ");
                        sb.Append(" empGroup.GroupName,EmpBranch.Branch,LeaveReasons.Remark,TravelExpenseMast.Narrration,EmpGrade.Grade,EmpUnit.UnitName, ");
                        sb.Append(" EmpCategory.CategoryName,DesigMaster.DesigName,empinfo.bank_acno, ");
                        sb.Append(" EmpInfo.AccountCode,OtherExpense.AccCode, OtherExpense.OppAccCode , LeaveReasons.Remark ");
                        sb.Append(" ,VendorName, Location ,GSTNo, GST_GrossAmt, IGSTAmt, SGSTAmt, CGSTAmt, UGSTAmt ");
                        sb.Append(" ,DivisionMaster.DivisionName ");
                        sb.Append(" , empinfo.AltBankAccNo,empinfo.AltBankAccNo1,empinfo.AltBankAccNo2 ");
                        sb.Append(" , TravelExpenseMast.AprroveDate ");
                        sb.Append(" ) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex2)
                        {
                        }

                        sb.Clear();
                        // MODIFY sets SysUserName to varchar2 of 100 characters.
                        sb.Append(" alter table empinfo modify (SysUserName varchar2(100)) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex2)
                        {

                        }

                        sb.Clear();
                        sb.Append(" Alter table ExtReferenceMaster Add DocName Varchar2 (255) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex2)
                        {

                        }

                        sb.Clear();
                        // Drops ExpensePaymentView so the create below can replace it; a missing
                        // view makes the drop fail quietly.
                        sb.Append(" drop view ExpensePaymentView ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex0)
                        {
                        }

                        sb.Clear();
                        // Same three-part UNION ALL as the SQL Server definition, without the dbo
                        // schema prefix.
                        sb.Append("  CREATE VIEW ExpensePaymentView as ( ");
                        sb.Append(" SELECT Emp_Code, AprroveDate as ExpDate, 'Voucher' as ReportType, VouchNo, TotApproveAmt as ExpAmount , 0 As PaidAmount,Narrration, 1 As OrderType ");
                        sb.Append(" FROM TravelExpenseMast ");
                        sb.Append(" Where ClaimType=0 and ApproveFlag='A' ");
                        sb.Append(" UNION ALL ");
                        sb.Append(" SELECT Emp_Code,ExPaymentDate as ExpDate, 'Paid' as ReportType, 0 As VouchNo, 0 as ExpAmount , Amount As PaidAmount,Remark, 0 As OrderType ");
                        sb.Append(" FROM ExpensePayment  Where ExPaymentType='P' ");
                        sb.Append(" UNION ALL ");
                        sb.Append(" SELECT Emp_Code,ExPaymentDate as ExpDate , 'Received Back' as ReportType, 0 As VouchNo, Amount as ExpAmount , 0 As PaidAmount,Remark, 0 As OrderType ");
                        sb.Append(" FROM ExpensePayment WHERE ExPaymentType='R' ");
                        sb.Append(" )  ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex0)
                        {
                        }

                        //*** 6.0.2 to 603 

                        sb.Clear();
                        // The Oracle 6.0.2-to-6.0.3 steps, in the same order as the SQL Server
                        // list, with Number(3) columns.
                        sb.Append(" alter table EmpFlagSett_req add TaxRegime_2324 Number(3) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex2)
                        {

                        }
                        sb.Clear();
                        sb.Append(" alter table EmpFlagSett_req add SpouseSrCitizen Number(3) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex2)
                        {

                        }

                        sb.Clear();
                        sb.Append(" alter table EmpUserLogin add Taxregime_2324 Number(3) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex2)
                        {

                        }

                        sb.Clear();
                        sb.Append(" alter table EmpUserLogin add SpouseSrCitizen Number(3) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex2)
                        {

                        }

                        sb.Clear();
                        // Second rename of the chain. Like its SQL Server counterpart, it depends
                        // on running after the TaxRegime_2223 rename above.
                        sb.Append(" select * from controlmast where controlname='TaxRegime_2324' and Moduleid=17 ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            dt = new System.Data.DataTable();
                            dt = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                            if (dt == null || dt.Rows.Count == 0)
                            {
                                sb.Clear();
                                sb.Append(" update ControlMast set ControlName='TaxRegime_2324' where Moduleid=17 and ControlName='TaxRegime_2223' ");
                                mCmd1.CommandText = sb.ToString();
                                mCmd1.Parameters.Clear();
                                try
                                {
                                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                }
                                catch (Exception ex)
                                {
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                        }

                        sb.Clear();
                        sb.Append(" select ControlID from controlmast where controlname='SpouseSrCitizen' and Moduleid=17 ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            dt = new System.Data.DataTable();
                            dt = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                            if (dt == null || dt.Rows.Count == 0)
                            {
                                sb.Clear();
                                // Same max-plus-one numbering for ControlID, orderno and AtRow as
                                // the SQL Server insert; the nested selects and the insert run as
                                // one statement.
                                sb.Append(" Insert Into ControlMast(ControlID,ModuleID,ControlName,DisplayName,DataTypeID,webFlag,orderno,AtRow,AtCol) ");
                                sb.Append(" values ((select max(controlid)+1 from controlmast),17,'SpouseSrCitizen','Spouse Senior Citizen',5,1, ");
                                sb.Append(" (select max(orderno)+1 from controlmast where Moduleid=17),(select max(Atrow)+1 from controlmast where Moduleid=17),1) ");
                                mCmd1.CommandText = sb.ToString();
                                mCmd1.Parameters.Clear();
                                try
                                {
                                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                }
                                catch (Exception ex)
                                {
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                        }

                        sb.Clear();
                        // Drops empinfo_datalist so the create below can replace it; a missing
                        // view makes the drop fail quietly.
                        sb.Append(" DROP VIEW empinfo_datalist ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex)
                        {
                        }

                        sb.Clear();
                        // Oracle form of the employee data list: the same joins and columns,
                        // except that empinfo.mode_pay supplies PayMode. NVL replaces ISNULL and
                        // MONTHS_BETWEEN replaces DATEDIFF.
                        sb.Append(" CREATE VIEW empinfo_datalist AS( ");
                        sb.Append(" SELECT empinfo.emp_code, empinfo.emp_t_code, empinfo.emp_name, empinfo.Email, empinfo.AltEmailID, empinfo.off_tel ");
                        sb.Append(" ,empinfo.ext_no, empinfo.mob_tel,  EmpUserLogin.per_add1, EmpUserLogin.per_add2, EmpUserLogin.per_add3 ");
                        sb.Append(" ,EmpUserLogin.per_add4,    empinfo.P_CITY, empinfo.P_PIN, empinfo.P_STATE, empinfo.do_birth, empinfo.do_join ");
                        sb.Append(" ,empinfo.NameTitle, empinfo.sex,  PersonalDetail.AnvDt,  EmpUnit.UnitName, EmpGroup.GroupName, empinfo.EmpStatus ");
                        sb.Append(" ,empinfo.gr_code, EmpCategory.CategoryName,    DesigMaster.DesigName, empinfo.dept , DivisionMaster.DivisionName ");
                        sb.Append(" ,empinfo.do_resign, empinfo.do_resignOffer,   empinfo.ReasonOfLeave, empinfo.marital_status, PersonalDetail.BloodGroup ");
                        sb.Append(" ,PersonalDetail.Religion, empinfo.NickName,  PersonalDetail.Handicappe, PersonalDetail.PassportNo, PersonalDetail.ExpiryDate ");
                        sb.Append(" ,PersonalDetail.IssuedDate,PersonalDetail.IssuePlace, PersonalDetail.DrvLicenseNo,  PersonalDetail.LicIssueDate ");
                        sb.Append(" ,PersonalDetail.LicExpDate,PersonalDetail.VehicleDet, empinfo.date_cm, empinfo.no_years, empinfo.mode_pay as PayMode ");
                        sb.Append(" ,empinfo.bank_acno,  empinfo.pf_empcode, empinfo.fpf_no, empinfo.esic_empcode_t,EmpUserLogin.UANNO, empinfo.br_code ");
                        sb.Append(" ,BankMaster.BankName, BankMaster.MICRCode, BankMaster.IFSCCode,  BankMaster.Branch BankBranch, empinfo.ticket_no ");
                        sb.Append(" ,empinfo.pt_no,EmpUserLogin.ServiceData, EmpUserLogin.AadharNo_new, EmpUserLogin.Pan_No_new,empuserlogin.CreatedOn ");
                        sb.Append(" ,user_info.compcode, (empinfo.no_years + Nvl(PExp.PreExp,0)) As TotalWorkExp, empinfo.pf_flag,empinfo.esic_flag ");
                        sb.Append(" ,EmpUserLogin.EmpFirstName,EmpUserLogin.EmpMiddleName,EmpUserLogin.EmpLastName ");
                        sb.Append(" FROM empinfo INNER JOIN EmpUserLogin  ON empinfo.EMP_CODE = EmpUserLogin.EMP_CODE ");
                        sb.Append(" LEFT JOIN PersonalDetail  ON empinfo.emp_code = PersonalDetail.emp_code ");
                        sb.Append(" LEFT JOIN DivisionMaster  ON empinfo.DivisionId = DivisionMaster.DivisionId ");
                        sb.Append(" LEFT JOIN EmpCategory ON empinfo.CategoryID = EmpCategory.CategoryID ");
                        sb.Append(" LEFT JOIN EmpGroup  ON empinfo.GroupId = EmpGroup.GroupID ");
                        sb.Append(" LEFT JOIN EmpUnit  ON empinfo.UnitID = EmpUnit.UnitID ");
                        sb.Append(" LEFT JOIN DesigMaster  ON empinfo.DesigId = DesigMaster.DesigId ");
                        sb.Append(" LEFT JOIN BankMaster  ON empinfo.BankId = BankMaster.BankId ");
                        sb.Append(" LEFT JOIN user_info  ON user_info.compId = empinfo.compid  ");
                        // MONTHS_BETWEEN(left_dt, join_dt) returns fractional months. A job from
                        // 15 Jan 2020 to 10 Jul 2021 gives about 17.8 here, not the 18 that
                        // DATEDIFF counts on SQL Server.
                        sb.Append(" Left Join ( Select\temp_code, Sum(MONTHS_BETWEEN(left_dt,join_dt)) As PreExp ");
                        sb.Append(" From pre_exp Group By emp_code ");
                        // Oracle does not accept AS before a table alias, so the derived table is
                        // named PExp directly.
                        sb.Append(" ) PExp On PExp.emp_code = empinfo.emp_code ");
                        sb.Append(" Where (EmpUserLogin.ServiceFlag = 0 Or PersonalDetail.ServiceFlag = 0) ");
                        sb.Append(" ) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex)
                        {
                        }
                        // End of the Oracle list; control continues after the switch.
                        break;
                }

                // Runs for every database type once the statement list has finished. A false
                // result marks the whole run as failed, even if every schema step above succeeded.
                if (UpgradeDbadminForGoogleAzureAD() == false)
                {
                    Output = false;
                }

                if (Output == false)
                {
                    // Returns -1 without updating the version. errMsg stays empty here because it
                    // was cleared before the switch and nothing on this path sets it.
                    return -1;


                }
                else if (this.UpdateUser_Info(ProgVersion, ProgUpgradeNo) == true)
                {
                    // Reached only when UpdateUser_Info reports success, so this API-side update
                    // never runs after a failed version write. Its outcome does not change what
                    // this method returns.
                    this.UpdateUser_InfoForAPI();
                    // Returns 603, the dotted version with its dots removed.
                    return UpgradeNo;
                }
                else
                {
                    // The schema steps have already run by this point; only the version record
                    // failed, and the caller gets -1 with this message.
                    errMsg = "Failed to update upgrade version.";
                    return -1;
                }

            }
            catch (Exception ex)
            {
                // Catches anything the per-step handlers did not, such as a failure in the session
                // key check or in the calls after the switch, and reports its message with -1.
                errMsg = ex.Message;
                return -1;
            }
        }
    }
}
