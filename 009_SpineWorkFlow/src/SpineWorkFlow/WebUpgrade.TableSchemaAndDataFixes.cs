/*
 * Schema and data upgrade steps for the WebUpgrade class, all run through the shared command
 * mCmd1, the shared StringBuilder sb, the shared DataTable dt and the objDB wrapper, so each
 * method overwrites what the one before it left there and calls on one instance must not overlap.
 * AlterTableSchema and CheckTableExist look up a table name in the SQL Server catalog views, and
 * AlterTableSchema moves a single match that sits outside dbo into dbo.
 * PushAadhar_Pan_NoToEmpUserLogin copies identity numbers, passed through
 * GlobalFunctions.EnCodePwd, into new columns, filling only those that are still null, so it can
 * be run again. getMileStonesFileCopy lists milestone rows that carry a document name, and
 * InsertLapsedAppInWorkflow adds closed workflow_log entries for leave transactions that have
 * none.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Text;
using System.Linq;
using System.Net.Mail;
using System.Security.Cryptography;
using Microsoft.VisualBasic;
using TorriTix;
using WebConnection;
using PelriZa.Interface;

namespace SpineWorkFlow
{
    public partial class WebUpgrade
    {
        /// <summary>
        /// Returns true when no table has this name, when the only match is already in dbo, or when
        /// the transfer succeeds. It returns false when several schemas hold the name, when the
        /// transfer fails, or when the lookup throws. errMsg is reset first, so it is empty on
        /// every true result.
        /// </summary>
        public bool AlterTableSchema(string TableName, ref string errMsg)
        {
            bool res = true;
            errMsg = "";
            sb = new StringBuilder();
            sb.Clear();
            // Lists every schema that holds a table with this name, newest first, so row 0 is the
            // most recently created one.
            sb.Append(" SELECT t.name,s.name schemaname, t.create_date, t.modify_date ,t.schema_id ");
            sb.Append(" FROM sys.tables AS t INNER JOIN sys.schemas AS s ");
            sb.Append(" ON t.[schema_id] = s.[schema_id] ");
            sb.Append(" WHERE t.name = ? ");
            sb.Append(" order by create_date desc ");
            mCmd1.CommandText = sb.ToString();
            mCmd1.Parameters.Clear();
            // OleDb binds by the position of each ? and not by name, so the label only describes
            // the value.
            mCmd1.Parameters.Add("@TabName", OleDbType.VarChar).Value = (object)TableName;
            try
            {
                dt = new DataTable();
                dt = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                // With no rows res stays true, so a missing table counts as success.
                if (dt != null && dt.Rows.Count > 0)
                {
                    if (dt.Rows.Count == 1)
                    {
                        // Only a table outside dbo is moved, and a table already in dbo is left as
                        // it is.
                        if (Convert.ToString(dt.Rows[0]["schemaname"]) != "dbo")
                        {
                            sb.Clear();
                            sb.Append(" ALTER SCHEMA dbo TRANSFER ");
                            // Schema and table names cannot be parameters, so they are
                            // bracket-quoted with each ] doubled, e.g. a]b becomes [a]]b].
                            sb.Append("[" + Convert.ToString(dt.Rows[0]["schemaname"]).Replace("]", "]]") + "]");
                            sb.Append(".");
                            sb.Append("[" + Convert.ToString(dt.Rows[0]["name"]).Replace("]", "]]") + "]");
                            mCmd1.CommandText = sb.ToString();
                            // The ALTER statement has no placeholders, so the @TabName parameter
                            // left from the lookup is removed before it runs.
                            mCmd1.Parameters.Clear();

                            try
                            {
                                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                            }
                            catch (Exception Ex)
                            {
                                // When dicSchemaUpdateTables is set, the entry stored for this
                                // table name is added to the message that the caller shows.
                                errMsg = "Schema not updated " + (dicSchemaUpdateTables != null ? dicSchemaUpdateTables[TableName] : "") + ".";
                                res = false;
                                GlobalFunctions.ClassExceptionLog("Schema not updated for table : " + Convert.ToString(dt.Rows[0]["name"]), Ex);
                            }

                        }
                    }
                    else
                    {
                        // With two or more matches, e.g. 2, the message reads "2 schema(s) found
                        // …" and no transfer is tried.
                        errMsg = string.Format("{0} schema(s) found {1}.", dt.Rows.Count, (dicSchemaUpdateTables != null ? dicSchemaUpdateTables[TableName] : ""));
                        res = false;
                        // Row 0 is the newest match because of the sort order, so the log names
                        // that one.
                        GlobalFunctions.ClassExceptionLog(string.Format("{0} schema(s) found for table : {1}", dt.Rows.Count, Convert.ToString(dt.Rows[0]["name"])), new Exception(errMsg));
                    }
                }
                return res;

            }
            catch (Exception Ex)
            {
                // Lookup failures return false without logging and without setting errMsg.
                return res = false;
            }
        }

        /// <summary>
        /// Returns true if any schema holds an entry with this name. A query error also returns
        /// false, so a caller cannot tell a failure from a missing table.
        /// </summary>
        public bool CheckTableExist(string TableName)
        {
            bool res = false;
            sb = new StringBuilder();
            sb.Append(" SELECT * FROM INFORMATION_SCHEMA.TABLES ");
            sb.Append(" WHERE TABLE_NAME = ? ");
            mCmd1.CommandText = sb.ToString();
            mCmd1.Parameters.Clear();
            mCmd1.Parameters.Add("@TabName", OleDbType.VarChar).Value = (object)TableName;
            try
            {
                dt = new DataTable();
                dt = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                if (dt != null && dt.Rows.Count > 0)
                {
                    res = true;
                }
                return res;
            }
            catch (Exception Ex)
            {
                return false;
            }
        }
        /// <summary>
        /// Returns the rows affected by the last update that ran, not a total: 0 when nothing ran,
        /// and -1 on any exception. Updates made before a failure are not undone here.
        /// </summary>
        public int PushAadhar_Pan_NoToEmpUserLogin()
        {
            int result = 0;
            try
            {
                sb = new StringBuilder();
                BraneBex.GetCommand(ref mCmd1);
                mCmd1.CommandText = @"SELECT emp_code, AdharNo, pan_no FROM EMPINFO";
                mCmd1.Parameters.Clear();
                // This local dt hides the shared dt field, so the field is not changed by this
                // pass.
                DataTable dt = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                if (dt != null && dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        mCmd1.Parameters.Clear();
                        // A DBNull emp_code makes Convert.ToInt32 throw, which ends the whole
                        // method with -1.
                        mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = Convert.ToInt32(dr["emp_code"]);
                        // Convert.ToString turns DBNull into "", so both null and empty values are
                        // skipped and no blank is written.
                        if (!String.IsNullOrEmpty(Convert.ToString(dr["AdharNo"])))
                        {
                            sb.Clear();
                            sb.Append(" update empuserlogin set");
                            sb.Append(" AadharNo_new = ?");
                            // The IS NULL guard means a value that is already filled is never
                            // replaced, so running this again leaves those rows as they are.
                            sb.Append(" where emp_code = ? and AadharNo_new IS NULL ");
                            mCmd1.CommandText = sb.ToString();
                            mCmd1.Parameters.Clear();
                            // The value is added before emp_code to match the order of the ? marks
                            // in the statement.
                            mCmd1.Parameters.Add("@AadharNo_new", OleDbType.VarChar).Value = GlobalFunctions.EnCodePwd(Convert.ToString(dr["AdharNo"]), 27);
                            mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = Convert.ToInt32(dr["emp_code"]);
                            result = objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        if (!String.IsNullOrEmpty(Convert.ToString(dr["pan_no"])))
                        {
                            sb.Clear();
                            sb.Append(" update empuserlogin set");
                            sb.Append(" Pan_no_new = ?");
                            sb.Append(" where emp_code = ? and Pan_no_new IS NULL ");
                            mCmd1.CommandText = sb.ToString();
                            mCmd1.Parameters.Clear();
                            mCmd1.Parameters.Add("@Pan_no_new", OleDbType.VarChar).Value = GlobalFunctions.EnCodePwd(Convert.ToString(dr["pan_no"]), 27);
                            mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = Convert.ToInt32(dr["emp_code"]);
                            result = objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                        }
                    }
                }
                // A second pass applies the same rules to EmpinfoReq and updates that table's own
                // rows instead of empuserlogin.
                mCmd1.CommandText = @"SELECT emp_code, AdharNo, pan_no FROM EmpinfoReq";
                mCmd1.Parameters.Clear();
                DataTable drEmpInfo = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                if (drEmpInfo != null && drEmpInfo.Rows.Count > 0)
                {
                    foreach (DataRow dr in drEmpInfo.Rows)
                    {
                        mCmd1.Parameters.Clear();
                        mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = Convert.ToInt32(dr["emp_code"]);
                        if (!String.IsNullOrEmpty(Convert.ToString(dr["AdharNo"])))
                        {
                            sb.Clear();
                            sb.Append(" update EmpinfoReq set");
                            sb.Append(" AadharNo_new = ?");
                            sb.Append(" where emp_code = ? and AadharNo_new IS NULL ");
                            mCmd1.CommandText = sb.ToString();
                            mCmd1.Parameters.Clear();
                            mCmd1.Parameters.Add("@AadharNo_new", OleDbType.VarChar).Value = GlobalFunctions.EnCodePwd(Convert.ToString(dr["AdharNo"]), 27);
                            mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = Convert.ToInt32(dr["emp_code"]);
                            result = objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        if (!String.IsNullOrEmpty(Convert.ToString(dr["pan_no"])))
                        {
                            sb.Clear();
                            sb.Append(" update EmpinfoReq set");
                            sb.Append(" Pan_no_new = ?");
                            sb.Append(" where emp_code = ? and Pan_no_new IS NULL ");
                            mCmd1.CommandText = sb.ToString();
                            mCmd1.Parameters.Clear();
                            mCmd1.Parameters.Add("@Pan_no_new", OleDbType.VarChar).Value = GlobalFunctions.EnCodePwd(Convert.ToString(dr["pan_no"]), 27);
                            mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = Convert.ToInt32(dr["emp_code"]);
                            result = objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                        }
                    }
                }
                return result;
            }
            catch (Exception Ex)
            {
                return -1;
            }
        }

        /// <summary>
        /// Returns rows from EMPMILESTONE whose milestone master has MM_DOCFLAG 'Y' and a non-empty
        /// ME_DOCNAME, sorted by document name. It returns null on any error.
        /// </summary>
        public DataTable getMileStonesFileCopy()
        {
            DataTable dt = new DataTable();

            try
            {
                BraneBex.GetCommand(ref mCmd1);
                mCmd1.Parameters.Clear();
                sb = new StringBuilder();
                // The comma join with the MM_ID equality acts as an inner join, so milestones with
                // no master row are left out. MM_NAME comes first, followed by every EMPMILESTONE
                // column.
                sb.Append(" SELECT MM_NAME,EMPMILESTONE.* FROM EMPMILESTONE,MILESTONEMAST  ");
                sb.Append(" WHERE EMPMILESTONE.MM_ID=MILESTONEMAST.MM_ID AND MILESTONEMAST.MM_DOCFLAG='Y' ");
                sb.Append(" and ME_DOCNAME is not null and ME_DOCNAME <> '' ORDER BY ME_DOCNAME ");
                mCmd1.CommandText = sb.ToString();
                return GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
            }
            catch (Exception ex)
            {
                dt = null;
                return null;
            }

        }

        /// <summary>
        /// Finds the highest workflow stage for module 1. For each leave transaction with an HOD
        /// but no log entry for that module, it writes a finished, approved log row at that stage.
        /// </summary>
        private void InsertLapsedAppInWorkflow()
        {

            DbDataReader dr = null;
            int MaxStage = 0;
            // Clear is called on the shared sb and no new builder is created, so an earlier method
            // must already have created it.
            sb.Clear();
            sb.Append(" select max(w_Stage) MaxStage from workflow_rule ");
            sb.Append(" where workmodule_id = 1 and Apr_level_id <> 1 ");
            mCmd1.CommandText = sb.ToString();
            mCmd1.Parameters.Clear();
            try
            {
                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
            }
            catch (Exception ex)
            {

            }

            if (dr.HasRows)
            {
                while (dr.Read())
                {
                    // Conversion.Val returns 0 for the "" that a NULL maximum gives, so when no
                    // rules match, MaxStage stays 0. The aggregate returns one row, so the loop
                    // keeps that single value.
                    MaxStage = Convert.ToInt32(Conversion.Val(Convert.ToString(dr["MaxStage"])));
                }
            }
            dr.Close();

            // A stage of 0 means there are no matching rules, so nothing is inserted.
            if (MaxStage > 0)
            {

                sb.Clear();
                sb.Append(" select * from leavetrans where HodEmpCode is not null and Transno not in (");
                sb.Append(" select app_id from WorkFlow_Log where workmodule_id = 1 ) ");
                mCmd1.CommandText = sb.ToString();
                dt = new DataTable();
                // The parameters were cleared before the stage query and this query has no
                // placeholders, so it runs with none.
                dt = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                if (dt.Rows.Count > 0)
                {

                    sb.Clear();
                    sb.Append(" insert into workflow_log ( ");
                    sb.Append(" App_ID, App_Date, Apr_Emp_Code, Exp_Date, emp_code, WorkLogDate, WorkLogTime, ");
                    sb.Append(" Apr_Emp_Code_Actual, AvlbApproverList, Action_ID, w_Stage, WorkModule_ID, Enabled_Flag ,Approved_Flag, Viewed_Flag ) ");
                    // The fifteen ? marks bind in order to the fifteen parameters added below, so
                    // their order must stay the same.
                    sb.Append(" values (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ? ) ");
                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();
                    // Each parameter is created once without a value and reused for every row, and
                    // only its Value changes in the loop.
                    mCmd1.Parameters.Add("@App_ID", OleDbType.Integer);
                    mCmd1.Parameters.Add("@App_Date", OleDbType.Date);
                    mCmd1.Parameters.Add("@Apr_Emp_Code", OleDbType.Integer);
                    mCmd1.Parameters.Add("@Exp_Date", OleDbType.Date);
                    mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                    mCmd1.Parameters.Add("@WorkLogDate", OleDbType.Date);
                    mCmd1.Parameters.Add("@WorkLogTime", OleDbType.Date);
                    mCmd1.Parameters.Add("@Apr_Emp_Code_Actual", OleDbType.Integer);
                    mCmd1.Parameters.Add("@AvlbApproverList", OleDbType.VarChar);
                    mCmd1.Parameters.Add("@Action_ID", OleDbType.Integer);
                    mCmd1.Parameters.Add("@w_Stage", OleDbType.Integer);
                    mCmd1.Parameters.Add("@WorkModule_ID", OleDbType.Integer);
                    mCmd1.Parameters.Add("@Enabled_Flag", OleDbType.VarChar);
                    mCmd1.Parameters.Add("@Approved_Flag", OleDbType.VarChar);
                    mCmd1.Parameters.Add("@Viewed_Flag", OleDbType.VarChar);

                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // Example: transno 101, HODEmpCode 55 and emp_code 7 give App_ID 101,
                        // Apr_Emp_Code 55, Apr_Emp_Code_Actual 55 and emp_code 7, at stage
                        // MaxStage.
                        mCmd1.Parameters["@App_ID"].Value = Convert.ToInt32(dt.Rows[i]["transno"]);
                        mCmd1.Parameters["@App_Date"].Value = Convert.ToDateTime(dt.Rows[i]["Appdate"]);

                        mCmd1.Parameters["@Apr_Emp_Code"].Value = Convert.ToInt32(dt.Rows[i]["HODEmpCode"]);
                        // The expiry date is set to the application date as well.
                        mCmd1.Parameters["@Exp_Date"].Value = Convert.ToDateTime(dt.Rows[i]["Appdate"]);
                        mCmd1.Parameters["@emp_code"].Value = Convert.ToInt32(dt.Rows[i]["emp_code"]);
                        mCmd1.Parameters["@WorkLogDate"].Value = DateTime.Now.Date;
                        mCmd1.Parameters["@WorkLogTime"].Value = GlobalFunctions.getDateTimeNow();
                        mCmd1.Parameters["@Apr_Emp_Code_Actual"].Value = Convert.ToInt32(dt.Rows[i]["HODEmpCode"]);
                        // The approver code is wrapped in commas on both ends, e.g. ",55,".
                        mCmd1.Parameters["@AvlbApproverList"].Value = "," + Convert.ToString(dt.Rows[i]["HODEmpCode"]) + ",";
                        mCmd1.Parameters["@Action_ID"].Value = 2;
                        mCmd1.Parameters["@w_Stage"].Value = MaxStage;
                        mCmd1.Parameters["@WorkModule_ID"].Value = 1;
                        // The row is written as not enabled, approved and viewed, so it is
                        // recorded as already handled.
                        mCmd1.Parameters["@Enabled_Flag"].Value = 'N';
                        mCmd1.Parameters["@Approved_Flag"].Value = 'Y';
                        mCmd1.Parameters["@Viewed_Flag"].Value = 'Y';
                        try
                        {
                            // A failed insert is ignored and the loop goes on to the next
                            // transaction.
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception ex)
                        {

                        }
                    }
                }

            }

        }



    }
}
