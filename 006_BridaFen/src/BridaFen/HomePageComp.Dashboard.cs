/*
 * Runs the dashboard's database work for the HomePageComp partial class: bulk deletes that empty
 * several workflow, appraisal, poll, policy-document and change-request tables, a reset of
 * onboarding agreement fields, a union query that counts pending approval items per module,
 * queries that list work anniversaries, and a numeric one-time-password generator. Each database
 * method gets a command from WebConnection.BraneBex.GetCommand, builds SQL text in a
 * StringBuilder, and passes the text and the command's parameter collection to objDB. The bool
 * methods store any exception in the shared field ex and return false, while the query methods
 * return null. Where SQL syntax differs between engines, a switch on BraneBex.GDatabaseType
 * appends one variant per supported database. The fields mCmd1, sb, dt and ex are shared by all
 * methods, so every call overwrites them and a caller must read ex straight after a failing call.
 */
using System;
using System.Data;
using System.Text;
using System.Data.OleDb;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web;
using System.Configuration;
using WebConnection;
using TorriTix;
using PelriZa;
using SpineEssData;
using System.Net.Mail;
using System.Net.Mime;
using System.Security.Cryptography;
using Microsoft.VisualBasic;

namespace BridaFen
{
    public partial class HomePageComp
    {
        /// <summary>
        /// Deletes the workflow_log rows whose workModule_Id is 20 and every row of LoanAdjTrans
        /// inside one transaction, so either both deletes are committed or the rollback in the
        /// catch undoes both; returns true on commit and false on any exception.
        /// </summary>
        public bool DeleteforLoanAdjustment()
        {
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                // A fresh builder replaces the shared sb so that text left over from an earlier
                // method cannot end up in front of this statement.
                sb = new System.Text.StringBuilder();

                sb.Append(" DELETE FROM workflow_log WHERE workModule_Id=20 ");
                mCmd1.CommandText = sb.ToString();
                // mCmd1 is shared, so parameters from an earlier call are cleared; these deletes
                // take none, and the same empty collection is passed again for the second
                // statement.
                mCmd1.Parameters.Clear();
                // The transaction starts only after the first command text is ready, and both
                // ExecTrans calls run inside it until CommitTrans.
                objDB.BeginTrans();
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                // Without this Clear the second delete would be appended to the first statement's
                // text and sent as one string.
                sb.Clear();
                sb.Append(" Delete from LoanAdjTrans ");
                mCmd1.CommandText = sb.ToString();
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                objDB.CommitTrans(true);
                return true;
            }
            catch (Exception exc)
            {
                ex = exc;
                // The rollback covers the case where the workflow_log delete succeeded and the
                // LoanAdjTrans delete then failed, leaving both tables as they were.
                objDB.RollbackTrans(true);
                return false;
            }
        }
        /// <summary>
        /// pType picks the table to empty: "A" Achievements, "O" Offence, "S" Medical, "C"
        /// EmpComments, each with no WHERE, so every row goes. Comparison is exact and
        /// case-sensitive; any other value, including null or "a", matches no branch, so an empty
        /// transaction is committed and the method still returns true.
        /// </summary>
        public bool DeleteforPMSeRecordss(string pType)
        {
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb = new System.Text.StringBuilder();

                mCmd1.Parameters.Clear();
                // The transaction is opened before the branch so the single delete, whichever
                // table it targets, runs inside it.
                objDB.BeginTrans();

                if (pType == "A")
                {
                    sb.Append(" DELETE FROM Achievements ");
                    mCmd1.CommandText = sb.ToString();
                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                }
                else if (pType == "O")
                {
                    sb.Append(" DELETE FROM Offence ");
                    mCmd1.CommandText = sb.ToString();
                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                }
                else if (pType == "S")
                {
                    sb.Append(" DELETE FROM Medical ");
                    mCmd1.CommandText = sb.ToString();
                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                }
                else if (pType == "C")
                {
                    sb.Append(" DELETE FROM EmpComments ");
                    mCmd1.CommandText = sb.ToString();
                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                }
                // Reached both after one of the four deletes and when pType matched nothing, so
                // true alone does not prove that a table was emptied.
                objDB.CommitTrans(true);
                return true;
            }
            catch (Exception exc)
            {
                ex = exc;
                objDB.RollbackTrans(true);
                return false;
            }
        }
        /// <summary>
        /// Empties PollTrans and then PollMast in one transaction; if the second delete fails, the
        /// rollback restores the PollTrans rows as well, so neither table is left emptied on its
        /// own.
        /// </summary>
        public bool DeleteforPollMast()
        {
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb = new System.Text.StringBuilder();

                mCmd1.Parameters.Clear();
                // PollTrans is deleted first, so its rows are already gone when the PollMast rows
                // are removed.
                sb.Append(" DELETE FROM PollTrans ");
                mCmd1.CommandText = sb.ToString();
                objDB.BeginTrans();
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                sb.Clear();
                sb.Append(" DELETE FROM PollMast ");
                mCmd1.CommandText = sb.ToString();
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                objDB.CommitTrans(true);
                return true;
            }
            catch (Exception exc)
            {
                ex = exc;
                objDB.RollbackTrans(true);
                return false;
            }
        }

        /// <summary>
        /// Deletes only the CompPolicyDocs rows whose DocType is 'C'; rows of every other DocType
        /// are kept. The single statement still runs through a transaction so the catch can roll it
        /// back.
        /// </summary>
        public bool DeleteforCorporateGuidelinesDoc()
        {
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb = new System.Text.StringBuilder();
                mCmd1.Parameters.Clear();
                sb.Append(" DELETE FROM CompPolicyDocs where DocType = 'C' ");
                mCmd1.CommandText = sb.ToString();
                objDB.BeginTrans();
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                objDB.CommitTrans(true);
                return true;
            }
            catch (Exception exc)
            {
                ex = exc;
                objDB.RollbackTrans(true);
                return false;
            }
        }
        /// <summary>
        /// Sets the agreement, submission and approval columns of Empuserlogin to null; the UPDATE
        /// has no WHERE, so every row is reset. It goes through ExecNonQuery without a transaction,
        /// so the catch has nothing to roll back and only records the exception in ex.
        /// </summary>
        public bool EmpLifeCycleOnboard()
        {
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb = new System.Text.StringBuilder();
                mCmd1.Parameters.Clear();

                sb.Append(" Update Empuserlogin set CheckAgree=null,AgreeDate=null, ");
                sb.Append(" SubmitDetails=null,SubmitDate=null, ");
                sb.Append(" emp_code_Apr=null,ApproveDate=null, ");
                sb.Append(" ApproveStatus=null,Appr_Remark=null ");
                mCmd1.CommandText = sb.ToString();
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                return true;
            }
            catch (Exception exc)
            {
                ex = exc;
                return false;
            }
        }
        /// <summary>
        /// Runs five separate deletes that empty the pending change-request tables EmpInfoReq,
        /// PersonalDetailReq, EmpflagSett_req, TempUpdateReq and EMPMILESTONE, using ExecNonQuery
        /// with no transaction. If a later statement fails, the tables already processed stay
        /// emptied and the method returns false, so a retry simply repeats the deletes that are
        /// already done.
        /// </summary>
        public bool OtherDataChangeRequest()
        {
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb = new System.Text.StringBuilder();

                // The parameter collection is cleared once and then reused, empty, for all five
                // statements.
                mCmd1.Parameters.Clear();

                // SQL Server and MySQL accept the "DELETE alias FROM joined tables" form, while
                // Oracle deletes through an inline view over the same join. Any other database
                // type matches no case, so no text is appended for it.
                switch (WebConnection.BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                    case (int)BraneBex.GetDatabaseType.MySQL:
                        // The inner join limits the delete to requests whose emp_code exists in
                        // empinfo. The left join to the approver's row never removes rows, and
                        // "Where 1=1" adds no filter.
                        sb.Append(" delete EmpInfoReq FROM (empinfo INNER JOIN EmpInfoReq ON empinfo.emp_code = EmpInfoReq.emp_code)  ");
                        sb.Append(" LEFT JOIN empinfo ApproverInfo ON EmpInfoReq.ApproverCode = ApproverInfo.emp_code Where 1=1 ");
                        break;
                    case (int)BraneBex.GetDatabaseType.Oracle:
                        sb.Append(" delete (select * FROM (empinfo INNER JOIN EmpInfoReq ON empinfo.emp_code = EmpInfoReq.emp_code)  ");
                        sb.Append(" LEFT JOIN empinfo ApproverInfo ON EmpInfoReq.ApproverCode = ApproverInfo.emp_code Where 1=1) ");
                        break;
                }
                mCmd1.CommandText = sb.ToString();
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                // The builder is cleared before each following statement; otherwise the next
                // delete would be appended to the one just executed.
                sb.Clear();
                switch (WebConnection.BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                    case (int)BraneBex.GetDatabaseType.MySQL:
                        sb.Append(" delete PersonalDetailReq FROM (empinfo INNER JOIN PersonalDetailReq ON empinfo.emp_code = PersonalDetailReq.emp_code) ");
                        sb.Append(" LEFT JOIN empinfo ApproverInfo ON PersonalDetailReq.ApproverCode = ApproverInfo.emp_code Where 1=1 ");
                        break;
                    case (int)BraneBex.GetDatabaseType.Oracle:
                        sb.Append(" delete (select * FROM (empinfo INNER JOIN PersonalDetailReq ON empinfo.emp_code = PersonalDetailReq.emp_code) ");
                        sb.Append(" LEFT JOIN empinfo ApproverInfo ON PersonalDetailReq.ApproverCode = ApproverInfo.emp_code Where 1=1) ");
                        break;
                }
                mCmd1.CommandText = sb.ToString();
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                sb.Clear();
                switch (WebConnection.BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                    case (int)BraneBex.GetDatabaseType.MySQL:
                        sb.Append(" delete EmpflagSett_req FROM (empinfo INNER JOIN EmpflagSett_req ON empinfo.emp_code = EmpflagSett_req.emp_code) LEFT JOIN empinfo ApproverInfo ");
                        sb.Append(" ON EmpflagSett_req.ApproverCode = ApproverInfo.emp_code Where 1=1 ");
                        break;
                    case (int)BraneBex.GetDatabaseType.Oracle:
                        sb.Append(" delete (select * FROM (empinfo INNER JOIN EmpflagSett_req ON empinfo.emp_code = EmpflagSett_req.emp_code) LEFT JOIN empinfo ApproverInfo ");
                        sb.Append(" ON EmpflagSett_req.ApproverCode = ApproverInfo.emp_code Where 1=1 ) ");
                        break;
                }
                mCmd1.CommandText = sb.ToString();
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                sb.Clear();
                switch (WebConnection.BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                    case (int)BraneBex.GetDatabaseType.MySQL:
                        // Only TempUpdateReq rows that match both an EmpInfo row and a menu_info
                        // row, and whose RecordStatus is null or 'SV', are deleted; rows with any
                        // other status survive. This is the same status test the pending counts
                        // below use.
                        sb.Append(" delete TempUpdateReq FROM TempUpdateReq, EmpInfo, menu_info   WHERE TempUpdateReq.Emp_Code=EmpInfo.Emp_Code ");
                        sb.Append(" and TempUpdateReq.menuId=menu_info.SrId  AND ( TempUpdateReq.RecordStatus IS NULL OR TempUpdateReq.RecordStatus = 'SV' ) ");
                        break;
                    case (int)BraneBex.GetDatabaseType.Oracle:
                        sb.Append(" delete (select * FROM TempUpdateReq, EmpInfo, menu_info   WHERE TempUpdateReq.Emp_Code=EmpInfo.Emp_Code ");
                        sb.Append(" and TempUpdateReq.menuId=menu_info.SrId  AND ( TempUpdateReq.RecordStatus IS NULL OR TempUpdateReq.RecordStatus = 'SV' )) ");
                        break;
                }
                mCmd1.CommandText = sb.ToString();
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                sb.Clear();
                switch (WebConnection.BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                    case (int)BraneBex.GetDatabaseType.MySQL:
                        // Removes only milestone rows with ME_FLAG = 1 that have both a
                        // MILESTONEMAST row and an empinfo row; milestones with any other flag are
                        // kept.
                        sb.Append(" delete EMPMILESTONE FROM EMPMILESTONE INNER JOIN MILESTONEMAST  ON EMPMILESTONE.MM_ID = MILESTONEMAST.MM_ID INNER JOIN empinfo ");
                        sb.Append(" ON EMPMILESTONE.EMP_CODE = empinfo.emp_code  WHERE EMPMILESTONE.ME_FLAG = 1 ");
                        break;
                    case (int)BraneBex.GetDatabaseType.Oracle:
                        sb.Append(" delete (select * FROM EMPMILESTONE INNER JOIN MILESTONEMAST  ON EMPMILESTONE.MM_ID = MILESTONEMAST.MM_ID INNER JOIN empinfo ");
                        sb.Append(" ON EMPMILESTONE.EMP_CODE = empinfo.emp_code  WHERE EMPMILESTONE.ME_FLAG = 1) ");
                        break;
                }
                mCmd1.CommandText = sb.ToString();
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                // True is returned only after all five statements have run without an exception.
                return true;
            }
            catch (Exception exc)
            {
                ex = exc;
                return false;
            }
        }

        /// <summary>
        /// Returns one row per approval module, each with a literal ModuleName and a NoOfRecord
        /// count, built as a UNION ALL so rows keep the order in which they are appended here. On
        /// any failure it returns null, and unlike the delete methods it does not store the
        /// exception in ex.
        /// </summary>
        public DataTable GetPendingApprovalsCount()
        {
            string mFromDt, mTodt;
            mFromDt = "";
            // dt is a shared field and is reset here, so an earlier result is dropped even if this
            // call later fails.
            mTodt = ""; dt = new DataTable();
            try
            {
                sb = new System.Text.StringBuilder();
                WebConnection.BraneBex.GetCommand(ref mCmd1);

                StringBuilder mWhereRest = new StringBuilder();
                // The extra restriction applies only when both session keys are present; if either
                // is missing, no branch gets any extra condition. Each session value is appended
                // as raw SQL after " And ", so it must be a complete boolean condition that can
                // refer to empinfo, which every branch joins.
                if (HttpContext.Current.Session["RestrictALL"] != null && HttpContext.Current.Session["AllowALL"] != null)
                {
                    mWhereRest.Append(" And ");
                    mWhereRest.Append(Convert.ToString(HttpContext.Current.Session["RestrictALL"]));
                    mWhereRest.Append(" And ");
                    mWhereRest.Append(Convert.ToString(HttpContext.Current.Session["AllowALL"]));
                }

                // Counts EmpInfoReq rows with ApproveFlag 'P'; every branch counts only pending
                // rows joined to an existing empinfo row.
                sb.Append(" SELECT 'Contact Details' ModuleName, Count(*) NoOfRecord ");
                sb.Append(" FROM EmpInfoReq inner join empinfo ");
                sb.Append(" ON empinfo.emp_code = EmpInfoReq.emp_code ");
                sb.Append(" WHERE ApproveFlag='P' ");
                sb.Append(mWhereRest.ToString());
                sb.Append(" UNION ALL ");
                sb.Append(" SELECT 'Personal Details' ModuleName, Count(*) NoOfRecord  ");
                sb.Append(" FROM PersonalDetailReq inner join  empinfo ");
                sb.Append(" ON empinfo.emp_code = PersonalDetailReq.emp_code ");
                // PersonalDetailReq appears in three branches, split by ReqType: 'R' for personal
                // details, 'P' for passport and 'D' for driving licence, so one table yields three
                // dashboard rows.
                sb.Append(" WHERE ReqType='R' and ApproveFlag='P' ");
                sb.Append(mWhereRest.ToString());
                sb.Append(" UNION ALL ");
                sb.Append(" SELECT 'Passport Details' ModuleName,Count(*) NoOfRecord  ");
                sb.Append(" FROM PersonalDetailReq inner join  empinfo ");
                sb.Append(" ON empinfo.emp_code = PersonalDetailReq.emp_code ");
                sb.Append(" where ReqType='P' and ApproveFlag='P' ");
                sb.Append(mWhereRest.ToString());
                sb.Append(" UNION ALL ");
                sb.Append(" SELECT 'Driving License Details' ModuleName, Count(*) NoOfRecord  ");
                sb.Append(" FROM PersonalDetailReq inner join  empinfo ");
                sb.Append(" ON empinfo.emp_code = PersonalDetailReq.emp_code ");
                sb.Append(" WHERE ReqType='D' and ApproveFlag='P' ");
                sb.Append(mWhereRest.ToString());
                sb.Append(" UNION ALL ");
                sb.Append(" SELECT 'Employee Flag Setting' ModuleName,Count(*) NoOfRecord  ");
                sb.Append(" FROM EmpflagSett_req inner join  empinfo ");
                sb.Append(" ON empinfo.emp_code = EmpflagSett_req.emp_code ");
                sb.Append(" WHERE ApproveFlag='P' ");
                sb.Append(mWhereRest.ToString());
                sb.Append(" UNION ALL ");
                // The TempUpdateReq branches differ only in the menuid they count; each also
                // requires AppStatus 'P' and a RecordStatus that is null or 'SV'. A new module of
                // this kind needs its own branch with its menuid.
                sb.Append(" SELECT 'Family Details' ModuleName, count(*) NoOfRecord ");
                sb.Append(" FROM TempUpdateReq inner join EmpInfo ");
                sb.Append(" ON TempUpdateReq.Emp_Code=EmpInfo.Emp_Code inner join menu_info ");
                sb.Append(" ON TempUpdateReq.menuId=menu_info.SrId ");
                sb.Append(" WHERE menuid=123  and TempUpdateReq.AppStatus='P' ");
                sb.Append(" AND ( TempUpdateReq.RecordStatus IS NULL OR TempUpdateReq.RecordStatus = 'SV' ) ");
                sb.Append(mWhereRest.ToString());
                sb.Append(" UNION ALL ");
                sb.Append(" SELECT 'Nominee Details' ModuleName, count(*) NoOfRecord ");
                sb.Append(" FROM TempUpdateReq inner join EmpInfo ");
                sb.Append(" ON TempUpdateReq.Emp_Code=EmpInfo.Emp_Code inner join menu_info ");
                sb.Append(" ON TempUpdateReq.menuId=menu_info.SrId ");
                sb.Append(" WHERE menuid=246  and TempUpdateReq.AppStatus='P' ");
                sb.Append(" AND ( TempUpdateReq.RecordStatus IS NULL OR TempUpdateReq.RecordStatus = 'SV' ) ");
                sb.Append(mWhereRest.ToString());
                sb.Append(" UNION ALL ");
                sb.Append(" SELECT 'Skills' ModuleName, count(*) NoOfRecord ");
                sb.Append(" FROM TempUpdateReq inner join EmpInfo ");
                sb.Append(" ON TempUpdateReq.Emp_Code=EmpInfo.Emp_Code inner join menu_info ");
                sb.Append(" ON TempUpdateReq.menuId=menu_info.SrId ");
                sb.Append(" WHERE menuid=247  and TempUpdateReq.AppStatus='P' ");
                sb.Append(" AND ( TempUpdateReq.RecordStatus IS NULL OR RecordStatus = 'SV' ) ");
                sb.Append(mWhereRest.ToString());
                sb.Append(" UNION ALL ");
                sb.Append(" SELECT 'Languages' ModuleName, count(*) NoOfRecord ");
                sb.Append(" FROM TempUpdateReq  inner join EmpInfo ");
                sb.Append(" ON TempUpdateReq.Emp_Code=EmpInfo.Emp_Code inner join menu_info ");
                sb.Append(" ON TempUpdateReq.menuId=menu_info.SrId ");
                sb.Append(" WHERE menuid=185 and TempUpdateReq.AppStatus='P' ");
                // In this branch mWhereRest comes before the RecordStatus condition, but since
                // every part is joined by AND, the rows counted are the same as in the other
                // branches.
                sb.Append(mWhereRest.ToString());
                sb.Append(" AND ( TempUpdateReq.RecordStatus IS NULL OR TempUpdateReq.RecordStatus = 'SV' ) ");
                sb.Append(" UNION ALL ");
                sb.Append(" SELECT 'Previous Salary Details' ModuleName, count(*) NoOfRecord ");
                sb.Append(" FROM TempUpdateReq  inner join EmpInfo ");
                sb.Append(" ON TempUpdateReq.Emp_Code=EmpInfo.Emp_Code inner join menu_info ");
                sb.Append(" ON TempUpdateReq.menuId=menu_info.SrId ");
                sb.Append(" WHERE menuid=777 and TempUpdateReq.AppStatus='P' ");
                sb.Append(" AND ( TempUpdateReq.RecordStatus IS NULL OR TempUpdateReq.RecordStatus = 'SV' ) ");
                sb.Append(mWhereRest.ToString());
                sb.Append(" UNION ALL ");
                sb.Append(" SELECT 'Qualification Details' ModuleName, count(*) NoOfRecord ");
                sb.Append(" FROM TempUpdateReq  inner join EmpInfo ");
                sb.Append(" ON TempUpdateReq.Emp_Code=EmpInfo.Emp_Code inner join menu_info ");
                sb.Append(" ON TempUpdateReq.menuId=menu_info.SrId ");
                sb.Append(" WHERE menuid=549 and TempUpdateReq.AppStatus='P' ");
                sb.Append(" AND ( TempUpdateReq.RecordStatus IS NULL OR TempUpdateReq.RecordStatus = 'SV' ) ");
                sb.Append(mWhereRest.ToString());
                sb.Append(" UNION ALL ");
                sb.Append(" SELECT 'Previous Experience Details' ModuleName, count(*) NoOfRecord ");
                sb.Append(" FROM TempUpdateReq  inner join EmpInfo ");
                sb.Append(" ON TempUpdateReq.Emp_Code=EmpInfo.Emp_Code inner join menu_info ");
                sb.Append(" ON TempUpdateReq.menuId=menu_info.SrId ");
                sb.Append(" WHERE menuid=550 and TempUpdateReq.AppStatus='P' ");
                sb.Append(" AND ( TempUpdateReq.RecordStatus IS NULL OR TempUpdateReq.RecordStatus = 'SV' ) ");
                sb.Append(mWhereRest.ToString());
                sb.Append(" UNION ALL ");
                sb.Append(" SELECT 'Visa Details' ModuleName, count(*) NoOfRecord ");
                sb.Append(" FROM TempUpdateReq  inner join EmpInfo ");
                sb.Append(" ON TempUpdateReq.Emp_Code=EmpInfo.Emp_Code inner join menu_info ");
                sb.Append(" ON TempUpdateReq.menuId=menu_info.SrId ");
                sb.Append(" WHERE menuid=779 and TempUpdateReq.AppStatus='P' ");
                sb.Append(" AND ( TempUpdateReq.RecordStatus IS NULL OR TempUpdateReq.RecordStatus = 'SV' ) ");
                sb.Append(mWhereRest.ToString());
                sb.Append(" UNION ALL ");
                // Counts milestone rows with ME_FLAG 1 that are not completed ('N'), whose master
                // row has MM_DOCFLAG 'Y', and that carry a document name.
                sb.Append(" SELECT 'Employee Docs' ModuleName, count(*) NoOfRecord ");
                sb.Append(" FROM EMPMILESTONE INNER JOIN MILESTONEMAST ");
                sb.Append(" ON EMPMILESTONE.MM_ID = MILESTONEMAST.MM_ID INNER JOIN empinfo ");
                sb.Append(" ON EMPMILESTONE.EMP_CODE = empinfo.emp_code ");
                sb.Append(" WHERE EMPMILESTONE.ME_FLAG = 1  and ME_COMPLETED='N' ");
                sb.Append(" AND MILESTONEMAST.MM_DOCFLAG = 'Y' ");
                // Oracle stores an empty string as NULL, so IS NOT NULL alone excludes both cases
                // there, while SQL Server and MySQL also need the explicit "<> ''" test. Other
                // database types get no document-name condition.
                switch (WebConnection.BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                    case (int)BraneBex.GetDatabaseType.MySQL:
                        sb.Append(" AND (EMPMILESTONE.ME_DOCNAME IS NOT NULL AND EMPMILESTONE.ME_DOCNAME <> '') ");
                        break;
                    case (int)BraneBex.GetDatabaseType.Oracle:
                        sb.Append(" AND (EMPMILESTONE.ME_DOCNAME IS NOT NULL) ");
                        break;
                }
                sb.Append(mWhereRest.ToString());

                sb.Append(" UNION ALL ");
                sb.Append(" SELECT 'Tax Declaration (Declared)' ModuleName, Count(*) NoOfRecord ");
                sb.Append(" FROM expenses ");
                sb.Append(" INNER JOIN empinfo on expenses.emp_code = empinfo.emp_code ");
                // The "?" placeholders are positional: OLE DB binds them in the order the
                // parameters are added, not by name. The four Add calls below must therefore stay
                // in the order declared-from, declared-to, made-from, made-to.
                sb.Append(" WHERE 1=1 and dt >= ? and dt <= ? ");
                // Counts rows where a declared amount was entered (webdecamt not zero) but decamt
                // is still zero, skipping rows whose IsProjOnly is anything other than 0 or NULL.
                sb.Append(" AND webdecamt <> 0 AND decamt = 0  AND (IsProjOnly=0 or IsProjOnly IS NULL) ");
                sb.Append(mWhereRest.ToString());
                sb.Append(" Union All ");
                sb.Append(" SELECT 'Tax Declaration (Made)' ModuleName, Count(*) NoOfRecord ");
                sb.Append(" FROM expenses ");
                sb.Append(" INNER JOIN empinfo  ON expenses.emp_code = empinfo.emp_code ");
                // Applies the same test to made amounts: webmadeamt is not zero while amt is still
                // zero, within the same date window.
                sb.Append(" WHERE 1=1 AND dt >= ? AND dt <= ? AND webmadeamt <> 0 AND amt = 0  AND (IsProjOnly=0 or IsProjOnly IS NULL) ");
                sb.Append(mWhereRest.ToString());

                // The window runs from April 1 to March 31 of the year that contains today.
                // January to March belong to the year that began the previous April: in February
                // of year Y the window is April of Y−1 to March of Y, and in June of Y it is April
                // of Y to March of Y+1.
                if (System.DateTime.Today.Month < 4)
                {
                    mFromDt = TorriTix.GlobalFunctions.FormatDate("04/01/" + Convert.ToString(System.DateTime.Today.Year - 1), 6);
                    mTodt = TorriTix.GlobalFunctions.FormatDate("03/31/" + Convert.ToString(System.DateTime.Today.Year), 6);
                }
                else
                {
                    mFromDt = TorriTix.GlobalFunctions.FormatDate("04/01/" + Convert.ToString(System.DateTime.Today.Year), 6);
                    mTodt = TorriTix.GlobalFunctions.FormatDate("03/31/" + Convert.ToString(System.DateTime.Today.Year + 1), 6);
                }
                mCmd1.Parameters.Clear();
                // Each bound is formatted by FormatDate with format 6 and parsed back by
                // Convert.ToDateTime, so that format must be readable under the current culture or
                // the call fails and the method returns null.
                mCmd1.Parameters.Add("@TaxDecFromDt", OleDbType.Date).Value = Convert.ToDateTime(mFromDt);
                mCmd1.Parameters.Add("@TaxDecToDt", OleDbType.Date).Value = Convert.ToDateTime(mTodt);
                mCmd1.Parameters.Add("@TaxMadeFromDt", OleDbType.Date).Value = Convert.ToDateTime(mFromDt);
                mCmd1.Parameters.Add("@TaxMadeToDt", OleDbType.Date).Value = Convert.ToDateTime(mTodt);

                mCmd1.CommandText = sb.ToString();
                // The DataSet returned by ExecDataSet is reduced to a DataTable by getDataTable
                // and also left in the shared dt field.
                dt = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                return dt;
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Lists employees who have a do_join date and a PersonalDetail row (the join drops anyone
        /// without one), returning one DataSet row per employee with a month-day key mday. mfilter
        /// is appended directly after "do_resign &gt;=?", so a caller's filter must start with a
        /// connector such as " and ".
        /// </summary>
        public DataSet EmpAnniversaryDayReminders_Old(string mfilter = "")
        {
            OleDbCommand cmd = null;
            OleDbDataAdapter da = null;
            StringBuilder SQLString = new StringBuilder();
            DataSet ds = new DataSet();
            try
            {
                WebConnection.BraneBex.GetCommand(ref cmd);
                SQLString = new StringBuilder();
                ds = new DataSet();
                // The employee checker filter is added after the caller's filter, so both end up
                // after the do_resign condition.
                mfilter += TorriTix.GlobalFunctions.SetEmpCheckerFilter("empinfo");
                switch (WebConnection.BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.MsAccess:
                        SQLString.Append(" Select empinfo.emp_code,emp_t_code,emp_name,do_join as RemDate,'W' as mType,empinfo.Email, ");
                        SQLString.Append(" iif( ");
                        SQLString.Append(" len(cstr(day(do_join)))=1, ");
                        SQLString.Append(" cstr(month(do_join))+'0'+ cstr(day(AnvDt)), ");
                        SQLString.Append(" cstr(month(do_join))+ cstr(day(AnvDt))) as mday ");
                        SQLString.Append(" from empinfo, PersonalDetail ");
                        SQLString.Append(" where empinfo.emp_code = PersonalDetail.emp_code and do_join is not null and ");
                        SQLString.Append(" do_resign >=? ");
                        SQLString.Append(mfilter);
                        break;
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                        SQLString.Append(" Select empinfo.emp_code,emp_t_code,emp_name,do_join as RemDate,'W' as mType,empinfo.Email, ");
                        // datediff(year, ...) counts calendar-year boundaries, not completed
                        // years: joining in December and checking the following January gives 1.
                        SQLString.Append(" datediff(year,do_join,getdate()) NoOfYear, ");
                        // Style 101 renders mm/dd/yyyy and style 103 renders dd/mm/yyyy, and
                        // VARCHAR(2) keeps only the first two characters, so these are the month
                        // and the day. A join on 7 March gives "03" + "07", which becomes the
                        // integer 307, so the key orders rows by calendar day regardless of year.
                        SQLString.Append(" CONVERT(INT, CONVERT(VARCHAR(2), do_join, 101) + CONVERT(VARCHAR(2), do_join, 103)) ");
                        SQLString.Append(" as  mday, ");
                        SQLString.Append(" empinfo.photo, DesigMaster.DesigName, empinfo.dept ");
                        SQLString.Append(" from empinfo INNER JOIN PersonalDetail ");
                        SQLString.Append(" ON empinfo.emp_code = PersonalDetail.emp_code LEFT JOIN DesigMaster ");
                        SQLString.Append(" ON empinfo.DesigId = DesigMaster.DesigId ");
                        SQLString.Append(" WHERE do_join is not null and ");
                        SQLString.Append(" do_resign >=? ");
                        SQLString.Append(mfilter);
                        break;
                    case (int)BraneBex.GetDatabaseType.MySQL:
                        SQLString.Append(" Select empinfo.emp_code,emp_t_code,emp_name,do_join as RemDate,'W' as mType,empinfo.Email, ");
                        // MySQL builds the same month-day integer, 307 for 7 March, but this
                        // branch returns no NoOfYear column, so callers reading it must allow for
                        // its absence.
                        SQLString.Append(" CAST(CONCAT(date_format(do_join, '%m'), date_format(do_join, '%d')) as UNSIGNED) as  mday, ");
                        SQLString.Append(" empinfo.photo, DesigMaster.DesigName, empinfo.dept ");
                        SQLString.Append(" from empinfo INNER JOIN PersonalDetail ");
                        SQLString.Append(" ON empinfo.emp_code = PersonalDetail.emp_code LEFT JOIN DesigMaster ");
                        SQLString.Append(" ON empinfo.DesigId = DesigMaster.DesigId ");
                        SQLString.Append(" WHERE do_join is not null and ");
                        SQLString.Append(" do_resign >=? ");
                        SQLString.Append(mfilter);
                        break;
                    case (int)BraneBex.GetDatabaseType.Oracle:
                        SQLString.Append(" Select empinfo.emp_code,emp_t_code,emp_name,do_join as RemDate,'W' as mType,empinfo.Email, ");
                        // Oracle subtracts the year parts, which gives the same calendar-year
                        // difference as the SQL Server branch, and builds the mday key from 'mm'
                        // and 'dd' the same way.
                        SQLString.Append(" extract(year from sysdate) - extract(year from  do_join) NoOfYear, ");
                        SQLString.Append(" to_number(to_char(to_char(do_join,'mm'))||to_char(to_char(do_join,'dd'))) as mday, ");
                        SQLString.Append(" empinfo.photo, DesigMaster.DesigName, empinfo.dept ");
                        SQLString.Append(" from empinfo INNER JOIN PersonalDetail ");
                        SQLString.Append(" ON empinfo.emp_code = PersonalDetail.emp_code LEFT JOIN DesigMaster ");
                        SQLString.Append(" ON empinfo.DesigId = DesigMaster.DesigId ");
                        SQLString.Append(" WHERE do_join is not null and ");
                        SQLString.Append(" do_resign >=? ");
                        SQLString.Append(mfilter);
                        break;
                }
                cmd.Parameters.Clear();
                // The single "?" is bound to today's date, so only employees whose do_resign is
                // today or later are listed; a NULL do_resign fails the comparison under SQL rules
                // and the row is dropped.
                cmd.Parameters.Add("@do_resign", OleDbType.DBDate);
                cmd.Parameters["@do_resign"].Value = System.DateTime.Today.Date;
                cmd.CommandText = SQLString.ToString();
                ds = objDB.ExecDataSet(cmd.CommandText, cmd.Parameters);

                return ds;
            }
            catch (Exception)
            {
                // Any failure yields null rather than an empty DataSet, so callers must check for
                // null.
                ds = null;
                return null;
            }
            finally { }
        }

        /// <summary>
        /// Lists work-anniversary candidates from empinfo alone, using either do_join or
        /// groupjoindt as the anniversary date according to the web user setup. The same mfilter,
        /// checker-filter and do_resign rules apply as in EmpAnniversaryDayReminders_Old.
        /// </summary>
        public DataSet EmpAnniversaryDayReminders(string mfilter = "")
        {
            OleDbCommand cmd = null;
            OleDbDataAdapter da = null;
            StringBuilder SQLString = new StringBuilder();
            DataSet ds = new DataSet();
            try
            {
                WebConnection.BraneBex.GetCommand(ref cmd);
                SQLString = new StringBuilder();
                ds = new DataSet();
                mfilter += TorriTix.GlobalFunctions.SetEmpCheckerFilter("empinfo");
                // The setup is loaded through mProvider on every call. Only a
                // ShowWorkAnniversaryAsPer value of exactly "GroupJoiningDate" switches to
                // groupjoindt; any other value keeps do_join.
                HRUserSetup.PayslipUserSetUp pay = new HRUserSetup.PayslipUserSetUp(mProvider);
                pay.GetOtherWebUserSetup();
                string mFldNmae = "do_join";
                if (pay.ShowWorkAnniversaryAsPer == "GroupJoiningDate")
                {
                    mFldNmae = "groupjoindt";
                }
                switch (WebConnection.BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.MsAccess:
                        // The chosen column name is placed into every expression, so RemDate,
                        // mday, NoOfYear and the not-null test all refer to the same date.
                        SQLString.Append(" Select empinfo.emp_code,emp_t_code,emp_name, " + mFldNmae + " as RemDate,'W' as mType,empinfo.Email, ");
                        SQLString.Append(" iif( ");
                        // Access pads the day to two digits but not the month, and returns text: 7
                        // March gives "3" + "0" + "7" = "307", and 15 December gives "1215".
                        SQLString.Append(" len(cstr(day( " + mFldNmae + " )))=1, ");
                        SQLString.Append(" cstr(month( " + mFldNmae + " ))+'0'+ cstr(day(" + mFldNmae + ")), ");
                        SQLString.Append(" cstr(month( " + mFldNmae + " ))+ cstr(day(" + mFldNmae + "))) as mday ");
                        SQLString.Append(" , empinfo.photo, DesigMaster.DesigName, empinfo.dept ");
                        SQLString.Append(" from empinfo ");
                        SQLString.Append(" LEFT JOIN DesigMaster ON empinfo.DesigId = DesigMaster.DesigId ");
                        SQLString.Append(" where " + mFldNmae + "  is not null and ");
                        SQLString.Append(" do_resign >=? ");
                        SQLString.Append(mfilter);
                        break;
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                        SQLString.Append(" Select empinfo.emp_code,emp_t_code,emp_name, " + mFldNmae + "  as RemDate,'W' as mType,empinfo.Email, ");
                        // As in the SQL Server branch of the older query, NoOfYear is a difference
                        // in calendar years, and mday is month times 100 plus day, as an integer.
                        SQLString.Append(" datediff(year, " + mFldNmae + " ,getdate()) NoOfYear, ");
                        SQLString.Append(" CONVERT(INT, CONVERT(VARCHAR(2),  " + mFldNmae + " , 101) + CONVERT(VARCHAR(2),  " + mFldNmae + " , 103)) ");
                        SQLString.Append(" as  mday, ");
                        SQLString.Append(" empinfo.photo, DesigMaster.DesigName, empinfo.dept ");
                        SQLString.Append(" from empinfo ");
                        SQLString.Append(" LEFT JOIN DesigMaster ON empinfo.DesigId = DesigMaster.DesigId ");
                        SQLString.Append(" WHERE  " + mFldNmae + "  is not null and ");
                        SQLString.Append(" do_resign >=? ");
                        SQLString.Append(mfilter);
                        break;
                    case (int)BraneBex.GetDatabaseType.MySQL:
                        SQLString.Append(" Select empinfo.emp_code,emp_t_code,emp_name, " + mFldNmae + "  as RemDate,'W' as mType,empinfo.Email, ");
                        // MySQL again returns no NoOfYear column; mday is the same integer key as
                        // in the other branches.
                        SQLString.Append(" CAST(CONCAT(date_format( " + mFldNmae + " , '%m'), date_format( " + mFldNmae + " , '%d')) as UNSIGNED) as  mday, ");
                        SQLString.Append(" empinfo.photo, DesigMaster.DesigName, empinfo.dept ");
                        SQLString.Append(" from empinfo ");
                        SQLString.Append(" LEFT JOIN DesigMaster ON empinfo.DesigId = DesigMaster.DesigId ");
                        SQLString.Append(" WHERE  " + mFldNmae + "  is not null and ");
                        SQLString.Append(" do_resign >=? ");
                        SQLString.Append(mfilter);
                        break;
                    case (int)BraneBex.GetDatabaseType.Oracle:
                        SQLString.Append(" Select empinfo.emp_code,emp_t_code,emp_name, " + mFldNmae + "  as RemDate,'W' as mType,empinfo.Email, ");
                        SQLString.Append(" extract(year from sysdate) - extract(year from   " + mFldNmae + " ) NoOfYear, ");
                        SQLString.Append(" to_number(to_char(to_char( " + mFldNmae + " ,'mm'))||to_char(to_char( " + mFldNmae + " ,'dd'))) as mday, ");
                        SQLString.Append(" empinfo.photo, DesigMaster.DesigName, empinfo.dept ");
                        SQLString.Append(" from empinfo ");
                        SQLString.Append(" LEFT JOIN DesigMaster ON empinfo.DesigId = DesigMaster.DesigId ");
                        SQLString.Append(" WHERE  " + mFldNmae + "  is not null and ");
                        SQLString.Append(" do_resign >=? ");
                        SQLString.Append(mfilter);
                        break;
                }
                cmd.Parameters.Clear();
                cmd.Parameters.Add("@do_resign", OleDbType.DBDate);
                // Today's date is bound to the one positional placeholder; rows with a NULL
                // do_resign are excluded as in the older query.
                cmd.Parameters["@do_resign"].Value = System.DateTime.Today.Date;
                cmd.CommandText = SQLString.ToString();
                ds = objDB.ExecDataSet(cmd.CommandText, cmd.Parameters);

                return ds;
            }
            catch (Exception)
            {
                ds = null;
                return null;
            }
            finally { }
        }
        /// <summary>
        /// Builds an 8-character code from the digits 0–9 in which no digit repeats: the do-while
        /// draws again whenever the picked digit is already in OTP. With 10 candidates and a length
        /// of 8, a free digit always exists, but a length above 10 would never finish. The code can
        /// start with '0' and is returned as a string, so the leading zero is kept.
        /// </summary>
        public String GenerateNumericOTP()
        {
            string OTP = string.Empty;
            string src = "1234567890";
            string str = src;
            int iOTPLength = 8;
            for (int i = 0; i < iOTPLength; i++)
            {
                string sTempChars = string.Empty;

                do
                {
                    // Each draw is an index from 0 to 9 into the ten-character source string.
                    int position = GetRandomIndex(str.Length);
                    sTempChars = str.ToCharArray()[position].ToString();
                }
                while (OTP.IndexOf(sTempChars) != -1);

                OTP += sTempChars;


            }
            return OTP.Trim();

        }

        /// <summary>
        /// Reads four random bytes from RNGCryptoServiceProvider as an unsigned integer and reduces
        /// it modulo maxExclusive, giving a value from 0 to maxExclusive−1; with 10, a raw value of
        /// 4000000007 gives 7. A maxExclusive of 0 throws DivideByZeroException. A new provider is
        /// created and disposed on each call.
        /// </summary>
        private static int GetRandomIndex(int maxExclusive)
        {
            byte[] buffer = new byte[4];
            using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
            {
                rng.GetBytes(buffer);
            }
            return (int)(BitConverter.ToUInt32(buffer, 0) % (uint)maxExclusive);
        }
    }
}
