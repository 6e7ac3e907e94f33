/*
 * Records approval steps for an application in the WorkFlow_Log table and reads them back for
 * screens and reports. AddWorkflowLogMulti drives the write path: it builds the stage's approver
 * list, rejects an actual approver not on it, inserts an open row for the stage when none exists,
 * then closes open rows and sets flags for the action taken. The other methods mark rows viewed,
 * delete an application's rows, build the history query for a grid data source, and list acted-on
 * or overdue rows. All methods share the instance fields mCmd1, sb and ex, so calls on one
 * instance must not run at the same time. Errors are stored in ex, or simply swallowed, and
 * reported to the caller as false or null. Queries use positional '?' placeholders, so parameters
 * must be added in the same order as the placeholders appear.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Linq;
using System.Text;
using WebConnection;
using PelriZa.Factory;
using PelriZa.Interface;
using TorriTix;
using Microsoft.VisualBasic;

namespace SpineWorkFlow
{
    public partial class WorkFlowRules
    {
        // Adding workflow log with code of multiple approvers
        public bool AddWorkflowLogMulti(
            int wApp_ID, 
            int empCode,
            int wWorkModule_ID,
            int wActionID,
            DateTime wApp_Date, 
            int RuleStage,
            int wApr_Emp_Code,
            int wStage)
        {
            // GetCommand hands back the shared mCmd1, whose text and parameters are overwritten by
            // each statement below, so the statements must run one after another.
            BraneBex.GetCommand(ref mCmd1);
            int j = 0;
            bool mRtn_workflow = false;
            sb = new StringBuilder();
            try
            {
                // Fetches the approvers defined for this module and employee; the view is then
                // narrowed to the requested stage.
                DataSet ds = this.GetApproverList(wWorkModule_ID, empCode, "", false);
                if (ds != null)
                {
                    availableApproverList = "";
                    // Filtering the DefaultView rather than the table keeps the rows intact and
                    // only limits what the loop below reads.
                    ds.Tables[0].DefaultView.RowFilter = "w_stage=" + wStage;
                    
                    sb.Remove(0, sb.Length);
                    if (ds.Tables[0].DefaultView.Count > 0)
                    {
                        // A leading comma, plus the trailing comma after every code, wraps each
                        // code in commas. For example, codes 101 and 205 give ",101,205,", so a
                        // search for ",101," cannot match 1101. With no approvers for the stage
                        // the list stays empty.
                        sb.Append(",");
                    }

                    for (j = 0; j < ds.Tables[0].DefaultView.Count; j++)
                    {
                        sb.Append(ds.Tables[0].DefaultView[j]["Apr_Emp_Code"]);
                        sb.Append(",");
                    }

                    availableApproverList = sb.ToString();
                }

                // The actual approver must appear in the stage's list. InStr returns 0 when the
                // text is not found, so a result below 1 means absent. A null or zero actual
                // approver skips this check entirely.
                if (ActualApproverCode != null && ActualApproverCode != 0 && Strings.InStr(availableApproverList, "," + ActualApproverCode.ToString() + ",", CompareMethod.Binary) < 1)
                {
                    return false;
                }

                // Validate_WorkflowLog returns true only when no row exists yet for this module,
                // application and stage, so repeat calls skip the insert and go straight to the
                // updates. It also returns false when its query fails.
                if (Validate_WorkflowLog(wWorkModule_ID, wApp_ID, wStage))
                {

                    // If chkInfo() returns false, the method returns false before anything is
                    // written.
                    if (!chkInfo())  return false;


                    bool bRtn = true;
                    sb.Remove(0, sb.Length);
                    sb.Append(" INSERT INTO WorkFlow_Log ");
                    sb.Append(" (App_ID,WorkModule_ID,w_Stage,App_Date,Apr_Emp_Code,Action_ID,");
                    sb.Append(" Exp_Date,Enabled_Flag,Approved_Flag,emp_code,Viewed_Flag,WorkLogDate,");
                    sb.Append(" WorkLogTime,QSheet_Id , Apr_Emp_Code_Actual, AvlbApproverList ) VALUES ");
                    // Sixteen placeholders in column order; the Parameters.Add calls below follow
                    // the same order because binding is by position.
                    sb.Append(" (?,?,?,?,?,?, ");
                    sb.Append(" ?,?,?,?,?,?,?,?, ?, ?)");
                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@App_ID", OleDbType.Integer);
                    mCmd1.Parameters.Add("@WorkModule_ID", OleDbType.Integer);
                    mCmd1.Parameters.Add("@w_Stage", OleDbType.Integer);
                    mCmd1.Parameters.Add("@App_Date", OleDbType.Date);
                    mCmd1.Parameters.Add("@Apr_Emp_Code", OleDbType.Integer);
                    mCmd1.Parameters.Add("@Action_ID", OleDbType.Integer);
                    mCmd1.Parameters.Add("@Exp_Date", OleDbType.Date);
                    mCmd1.Parameters.Add("@Enabled_Flag", OleDbType.VarChar);
                    mCmd1.Parameters.Add("@Approved_Flag", OleDbType.VarChar);
                    mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                    mCmd1.Parameters.Add("@Viewed_Flag", OleDbType.VarChar);
                    mCmd1.Parameters.Add("@WorkLogDate", OleDbType.Date);
                    mCmd1.Parameters.Add("@WorkLogTime", BraneBex.OleDbDateTime());
                    mCmd1.Parameters.Add("@QSheet_Id", OleDbType.Integer);
                    mCmd1.Parameters.Add("@Apr_Emp_Code_Actual", OleDbType.Integer);
                    mCmd1.Parameters.Add("@AvlbApproverList", OleDbType.VarChar);
                    mCmd1.Parameters["@QSheet_Id"].IsNullable = true;
                    mCmd1.Parameters["@App_ID"].Value = wApp_ID;
                    mCmd1.Parameters["@WorkModule_ID"].Value = wWorkModule_ID;
                    mCmd1.Parameters["@w_Stage"].Value = wStage;
                    mCmd1.Parameters["@App_Date"].Value = wApp_Date;
                    mCmd1.Parameters["@Apr_Emp_Code"].Value = wApr_Emp_Code;
                    // A new row starts with Action_ID 0, which the close-out update below and
                    // PendingApplication both treat as not yet acted on.
                    mCmd1.Parameters["@Action_ID"].Value = 0;
                    // Expiry is the application date plus _TimeLimit days. For example, an
                    // application dated the 1st with _TimeLimit 3 expires on the 4th.
                    // PendingApplication later selects open rows whose Exp_Date is before a given
                    // date.
                    mCmd1.Parameters["@Exp_Date"].Value = wApp_Date.AddDays(_TimeLimit);
                    mCmd1.Parameters["@Enabled_Flag"].Value = "Y";
                    mCmd1.Parameters["@Approved_Flag"].Value = "N";
                    mCmd1.Parameters["@emp_code"].Value = empCode;
                    mCmd1.Parameters["@Viewed_Flag"].Value = "N";
                    mCmd1.Parameters["@WorkLogDate"].Value = DateTime.Now.Date;
                    mCmd1.Parameters["@WorkLogTime"].Value = GlobalFunctions.getDateTimeNow();
                    // _QSheet_Id may be null, and a null is stored as DBNull, which is why the
                    // parameter was marked nullable above.
                    if (_QSheet_Id != null)
                    {
                        mCmd1.Parameters["@QSheet_Id"].Value = Convert.ToInt32(_QSheet_Id);
                    }
                    else
                    {
                        mCmd1.Parameters["@QSheet_Id"].Value = DBNull.Value;
                    }

                    // The actual approver starts equal to the assigned approver; the action update
                    // below may replace it with _ActualApproverCode.
                    mCmd1.Parameters["@Apr_Emp_Code_Actual"].Value = wApr_Emp_Code;
                    // The comma-wrapped list is stored so the later updates can match rows with
                    // LIKE '%,code,%'.
                    mCmd1.Parameters["@AvlbApproverList"].Value = availableApproverList;
                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                }

                //Update Workflow_log
                sb.Remove(0, sb.Length);
                // Closes every open row (Action_ID 0) of this stage, including one just inserted:
                // it sets Enabled_Flag to N and records the action, feedback and time. When
                // wActionID is 0, the rows keep Action_ID 0 and so still count as open for this
                // update and for PendingApplication.
                sb.Append(" Update Workflow_log Set Enabled_Flag='N',Action_ID=?,WorkLogDate=?,WorkLogTime=?,Feedback_Apr = ? ");
                sb.Append(" Where Action_ID=0 and WorkModule_ID =? And App_ID =? and w_Stage =? ");

                // With an actual approver set, only rows whose stored list contains that code are
                // touched. For example, code 205 adds LIKE '%,205,%', matching a list of
                // ",101,205," but not ",1205,".
                if (_ActualApproverCode != null && _ActualApproverCode != 0)
                {
                    sb.Append(" and AvlbApproverList ");
                    sb.Append(" like ");
                    sb.Append(" '%," );
                    sb.Append(_ActualApproverCode.ToString());
                    sb.Append(",%' ");
                }

                mCmd1.CommandText = sb.ToString();

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Action_ID", OleDbType.Integer);
                mCmd1.Parameters.Add("@WorkLogDate", OleDbType.Date);
                mCmd1.Parameters.Add("@WorkLogTime", BraneBex.OleDbDateTime());
                mCmd1.Parameters.Add("@Feedback_Apr", OleDbType.VarChar);
                mCmd1.Parameters.Add("@WorkModule_ID", OleDbType.Integer);
                mCmd1.Parameters.Add("@App_ID", OleDbType.Integer);
                mCmd1.Parameters.Add("@w_Stage", OleDbType.Integer);
                mCmd1.Parameters["@Action_ID"].Value = wActionID;
                mCmd1.Parameters["@WorkLogDate"].Value = DateTime.Now.Date;
                mCmd1.Parameters["@WorkLogTime"].Value = GlobalFunctions.getDateTimeNow();
                mCmd1.Parameters["@Feedback_Apr"].Value = _Feedback_Apr;
                mCmd1.Parameters["@WorkModule_ID"].Value = wWorkModule_ID;
                mCmd1.Parameters["@App_ID"].Value = wApp_ID;
                mCmd1.Parameters["@w_Stage"].Value = wStage;
                j = objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                //change workflow_log data corresponding to current workflow_log data.
                if (wActionID != 0)
                {
                    sb.Remove(0, sb.Length);
                    sb.Append(" Update Workflow_log Set ");
                    if (wActionID == 1)
                        sb.Append(" Viewed_Flag='Y', ");
                    if (wActionID == 2)
                        sb.Append(" Viewed_Flag='Y', Approved_Flag='Y', ");
                    if (wActionID == 3)
                        sb.Append(" Viewed_Flag='Y', ");
                    sb.Append(" WorkLogDate = ?,WorkLogTime = ? ");
                    // The actual-approver assignment is only written for actions 1 to 3, where it
                    // takes the place of the value copied from the assigned approver at insert
                    // time.
                    if (wActionID == 1 || wActionID == 2 || wActionID == 3)
                        sb.Append(", apr_emp_code_actual = ? ");
                    sb.Append(" Where WorkModule_ID = ? And App_ID = ? and w_Stage = ? ");

                    // Same approver-list restriction as the previous update, written as a HasValue
                    // check followed by a nonzero check.
                    if (_ActualApproverCode.HasValue)
                    {
                        if(_ActualApproverCode != 0)
                        {
                            sb.Append(" and AvlbApproverList ");
                            sb.Append(" like ");
                            sb.Append(" '%,");
                            sb.Append(_ActualApproverCode.ToString());
                            sb.Append(",%' ");
                        }
                    }

                    // Parameter order is date, time, actual approver, module, application, stage,
                    // matching the placeholders built above for actions 1 to 3.
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@WorkLogDate", OleDbType.Date);
                    mCmd1.Parameters.Add("@WorkLogTime", BraneBex.OleDbDateTime());
                    mCmd1.Parameters.Add("@Apr_Emp_Code_Actual", OleDbType.Integer);
                    if (wActionID == 1 || wActionID == 2 || wActionID == 3)
                    {
                        mCmd1.Parameters["@Apr_Emp_Code_Actual"].IsNullable = true;
                    }
                    mCmd1.Parameters.Add("@WorkModule_ID", OleDbType.Integer);
                    mCmd1.Parameters.Add("@App_ID", OleDbType.Integer);
                    mCmd1.Parameters.Add("@w_Stage", OleDbType.Integer);
                    mCmd1.Parameters["@WorkLogDate"].Value = DateTime.Now.Date;
                    mCmd1.Parameters["@WorkLogTime"].Value = GlobalFunctions.getDateTimeNow();

                    if (wActionID == 1 || wActionID == 2 || wActionID == 3)
                    {
                        // A null actual approver is written as DBNull so the column is cleared
                        // rather than set to 0.
                        if(_ActualApproverCode.HasValue)
                        {
                            mCmd1.Parameters["@Apr_Emp_Code_Actual"].Value = Convert.ToInt32(_ActualApproverCode);
                        }
                        else
                        {
                            mCmd1.Parameters["@Apr_Emp_Code_Actual"].Value = DBNull.Value;
                        }
                    }
                    mCmd1.Parameters["@WorkModule_ID"].Value = wWorkModule_ID;
                    mCmd1.Parameters["@App_ID"].Value = wApp_ID;
                    mCmd1.Parameters["@w_Stage"].Value = wStage;

                    mCmd1.CommandText = sb.ToString();
                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                }
                // True means every statement ran without throwing; a skipped insert is not
                // reported separately.
                return true;
            }
            catch (Exception ex)
            {
                // Any exception in the insert or either update rolls back through
                // objDB.RollbackTrans(true), keeps the exception in ex, and returns false.
                objDB.RollbackTrans(true);
                this.ex = ex;
                return false;
            }
            finally
            {
            }


        }

        /// <summary>
        /// Removes the application's rows for the module across all stages, returning false and
        /// keeping the exception in ex if the delete throws.
        /// </summary>
        public bool DeleteWorkFlowLog(int _WorkModule_ID, int _App_ID)
        {
            try {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append(" Delete from Workflow_Log WHERE WorkModule_ID = ? and App_ID = ?");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@WorkModule_ID", OleDbType.Integer);
                // The second parameter is named @Stage but carries _App_ID; since '?' placeholders
                // bind by position, it fills the App_ID condition.
                mCmd1.Parameters.Add("@Stage", OleDbType.Integer);
                mCmd1.Parameters["@WorkModule_ID"].Value = _WorkModule_ID;
                mCmd1.Parameters["@Stage"].Value = _App_ID;
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                return true;
            }
            catch (Exception ex)
            {
                this.ex = ex;
                return false;
            }
        }

        /// <summary>
        /// Marks every unviewed row of the application as viewed at every stage, stamping the
        /// current date and time.
        /// </summary>
        public bool UpdateViewFlag(int wWorkModule_ID, int wApp_ID)
        {
            try {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Remove(0, sb.Length);
                sb.Append(" Update Workflow_log Set Viewed_Flag='Y',WorkLogDate=?,WorkLogTime=? ");
                // The Viewed_Flag='N' condition leaves the date and time of rows that were already
                // viewed unchanged.
                sb.Append(" Where WorkModule_ID =? And App_ID =? And Viewed_Flag='N'  ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@WorkLogDate", OleDbType.Date);
                mCmd1.Parameters.Add("@WorkLogTime", BraneBex.OleDbDateTime());
                mCmd1.Parameters.Add("@WorkModule_ID", OleDbType.Integer);
                mCmd1.Parameters.Add("@App_ID", OleDbType.Integer);
                mCmd1.Parameters["@WorkLogDate"].Value = DateTime.Now.Date;
                mCmd1.Parameters["@WorkLogTime"].Value = GlobalFunctions.getDateTimeNow();
                mCmd1.Parameters["@WorkModule_ID"].Value = wWorkModule_ID;
                mCmd1.Parameters["@App_ID"].Value = wApp_ID;
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                return true;
            }
            catch (Exception ex)
            {
                this.ex = ex;
                return false;
            }
        }

        // update viewed one by one
        public bool UpdateViewFlagMulti(int wWorkModule_ID, int wApp_ID, int Ww_Stage)
        {
            // Same as UpdateViewFlag but limited to one stage, so only that stage's unviewed rows
            // are stamped.
            try {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Remove(0, sb.Length);
                sb.Append(" UPDATE Workflow_log SET ");
                sb.Append(" Viewed_Flag='Y', WorkLogDate=?, WorkLogTime=? ");
                sb.Append(" WHERE WorkModule_ID =? AND App_ID =? AND Viewed_Flag='N' AND w_Stage=? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@WorkLogDate", OleDbType.Date);
                mCmd1.Parameters.Add("@WorkLogTime", BraneBex.OleDbDateTime());
                mCmd1.Parameters.Add("@WorkModule_ID", OleDbType.Integer);
                mCmd1.Parameters.Add("@App_ID", OleDbType.Integer);
                mCmd1.Parameters.Add("@w_Stage", OleDbType.Integer);
                mCmd1.Parameters["@WorkLogDate"].Value = DateTime.Now.Date;
                mCmd1.Parameters["@WorkLogTime"].Value = GlobalFunctions.getDateTimeNow();
                mCmd1.Parameters["@WorkModule_ID"].Value = wWorkModule_ID;
                mCmd1.Parameters["@App_ID"].Value = wApp_ID;
                mCmd1.Parameters["@w_Stage"].Value = Ww_Stage;
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                return true;
            }
            catch (Exception ex)
            {
                this.ex = ex;
                return false;
            }
        }

        /// <summary>
        /// The result is inverted: true means no row exists for the module, application and stage,
        /// so an insert may proceed. False means a row exists or the query threw, with the
        /// exception kept in ex.
        /// </summary>
        private bool Validate_WorkflowLog(int _WorkModule_ID, int AppID, int wStage)
        {
            bool _rtn = false;
            DbDataReader reader = null;
            // The read goes through a database object created from mProvider by
            // GalroNor.CreateFactory, not through objDB.
            IDatabase rDB = GalroNor.CreateFactory(mProvider);
            
            try {
                BraneBex.GetCommand(ref mCmd1);
                String sql = "";
                sql = " Select App_ID from workflow_Log Where WorkModule_ID = ? And App_ID = ? And w_Stage= ? ";
                mCmd1.CommandText = sql;
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@WorkModule_ID", OleDbType.Integer);
                mCmd1.Parameters.Add("@App_ID", OleDbType.Integer);
                mCmd1.Parameters.Add("@w_Stage", OleDbType.Integer);
                mCmd1.Parameters["@WorkModule_ID"].Value = _WorkModule_ID;
                mCmd1.Parameters["@App_ID"].Value = AppID;
                mCmd1.Parameters["@w_Stage"].Value = wStage;
                reader = rDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                // HasRows alone decides the result, so the row count and the values read do not
                // matter.
                if (reader.HasRows)
                {
                    _rtn = true;
                }
                reader.Close();
                if (_rtn == true)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                this.ex = ex;
                return false;
            }
            finally
            {
                // Closes the reader if an exception was thrown before the explicit Close above.
                if (reader != null)
                {
                    if(!reader.IsClosed)
                        reader.Close();
                }
            }
        }

        /// <summary>
        /// Builds the history query for one application, turning codes into readable labels. It
        /// sets that query and its parameters on the given SqlDataSource and passes the data source
        /// to objDB.GetSqlDataSource. Errors are kept in ex, and the data source may then hold a
        /// partly set command.
        /// </summary>
        public void HistoryWorkFlow(ref System.Web.UI.WebControls.SqlDataSource mSqlDataSource, string appId, int workModuleId)
        {
            sb = new StringBuilder();
            try {
                switch (BraneBex.GDatabaseType)
                {
                    // The IIf branch maps Action_ID 0 to In Process, 1 to Pending, 2 to Approved
                    // and anything else to Canceled. It joins empinfo on Apr_Emp_Code, while the
                    // other branches join on Apr_Emp_Code_Actual.
                    case 1:
                        sb.Append(" SELECT WorkFlow_Log.App_ID, WorkFlow_Log.WorkModule_ID,");
                        sb.Append(" empinfo.emp_name, IIf(WorkFlow_Log.Action_ID=0,'In Process',");
                        sb.Append(" IIf(WorkFlow_Log.Action_ID=1,'Pending',");
                        sb.Append(" IIf(WorkFlow_Log.Action_ID=2,'Approved',");
                        sb.Append(" 'Canceled'))) AS ActionTaken, WorkFlow_Log.App_Date,");
                        sb.Append(" IIf(WorkFlow_Log.Approved_Flag='Y','Yes','No') AS Approved,");
                        sb.Append(" WorkFlow_Log.WorkLogDate, WorkFlow_Log.WorkLogTime,");
                        sb.Append(" IIf(WorkFlow_Log.Viewed_Flag='Y','Yes','No') AS Viewed,");
                        sb.Append(" WorkFlow_Log.Feedback_Apr FROM WorkFlow_Log INNER JOIN empinfo");
                        sb.Append(" ON WorkFlow_Log.Apr_Emp_Code = empinfo.emp_code ");
                        // WHERE 1=1 lets the shared AND clauses below be appended the same way in
                        // every branch; the DECODE branch instead starts its WHERE with the join
                        // condition.
                        sb.Append(" Where 1=1 ");
                        break;
                    case 2:
                    case 4:
                        sb.Append(" SELECT WorkFlow_Log.App_ID, WorkFlow_Log.WorkModule_ID,");
                        sb.Append(" empinfo.emp_name, CASE WorkFlow_Log.Action_ID WHEN 0 THEN 'In Process'");
                        sb.Append(" WHEN 1 THEN 'Pending'");
                        sb.Append(" WHEN 2 THEN 'Approved'");
                        sb.Append(" ELSE 'Canceled' END AS ActionTaken, WorkFlow_Log.App_Date,");
                        sb.Append(" CASE WorkFlow_Log.Approved_Flag WHEN 'Y' THEN 'Yes' ELSE 'No' END AS Approved,");
                        sb.Append(" WorkFlow_Log.WorkLogDate, WorkFlow_Log.WorkLogTime,");
                        sb.Append(" CASE WorkFlow_Log.Viewed_Flag WHEN 'Y' THEN 'Yes' ELSE 'No' END AS Viewed,");
                        sb.Append(" WorkFlow_Log.Feedback_Apr FROM WorkFlow_Log INNER JOIN empinfo");
                        sb.Append(" ON WorkFlow_Log.Apr_Emp_Code_Actual = empinfo.emp_code ");
                        sb.Append(" Where 1=1 ");
                        break;
                    case 3:
                        sb.Append(" SELECT WorkFlow_Log.App_ID, WorkFlow_Log.WorkModule_ID,");
                        sb.Append(" empinfo.emp_name, DECODE(WorkFlow_Log.Action_ID,0,'In Process',");
                        // DECODE lists 3 explicitly, so an Action_ID outside 0 to 3 yields NULL
                        // here rather than Canceled.
                        sb.Append(" 1,'Pending',2,'Approved',3,'Canceled') AS ActionTaken, WorkFlow_Log.App_Date,");
                        sb.Append(" DECODE(WorkFlow_Log.Approved_Flag,'Y','Yes','N','No') AS Approved,");
                        sb.Append(" WorkFlow_Log.WorkLogDate, WorkFlow_Log.WorkLogTime,");
                        sb.Append(" DECODE(WorkFlow_Log.Viewed_Flag,'Y','Yes','N','No') AS Viewed,");
                        sb.Append(" WorkFlow_Log.Feedback_Apr FROM WorkFlow_Log,empinfo");
                        sb.Append(" Where WorkFlow_Log.Apr_Emp_Code_Actual = empinfo.emp_code ");
                        break;
                }
                sb.Append(" AND WorkFlow_Log.App_ID=? ");
                // Module 14 expands to a fixed list of module IDs written into the SQL text with
                // no placeholder. Other modules get a placeholder, so the parameter list below
                // must add workModuleId only when it is not 14.
                if (workModuleId != 14)
                {
                    sb.Append(" AND WorkFlow_Log.WorkModule_ID=? ");
                }
                else
                {
                    sb.Append(" AND WorkFlow_Log.WorkModule_ID IN(");
                    sb.Append(14);
                    sb.Append(",");
                    sb.Append(5001);
                    sb.Append(",");
                    sb.Append(5002);
                    sb.Append(",");
                    sb.Append(5003);
                    sb.Append(",");
                    sb.Append(5004);
                    sb.Append(",");
                    sb.Append(5005);
                    sb.Append(",");
                    sb.Append(5006);
                    sb.Append(",");
                    sb.Append(5007);
                    sb.Append(",");
                    sb.Append(5008);
                    sb.Append(",");
                    sb.Append(5009);
                    sb.Append(",");
                    sb.Append(5010);
                    sb.Append(",");
                    sb.Append(5011);
                    sb.Append(",");
                    sb.Append(5012);
                    sb.Append(",");
                    sb.Append(5013);
                    sb.Append(",");
                    sb.Append(5014);
                    sb.Append(",");
                    sb.Append(5015);
                    sb.Append(") ");
                }
                // Sorted by application date, then log date and time, so rows read in the order
                // the steps were recorded.
                sb.Append(" ORDER BY WorkFlow_Log.App_Date,WorkFlow_Log.WorkLogDate,");
                sb.Append(" WorkFlow_Log.WorkLogTime");
                mSqlDataSource.SelectParameters.Clear();
                // appId arrives as a string and is declared Int32, so the data source converts it
                // when the query runs.
                mSqlDataSource.SelectParameters.Add(new System.Web.UI.WebControls.Parameter("@appId", System.TypeCode.Int32, appId));
                if (workModuleId != 14)
                {
                    mSqlDataSource.SelectParameters.Add(new System.Web.UI.WebControls.Parameter("@workModuleId", System.TypeCode.Int32, workModuleId.ToString()));
                }
                mSqlDataSource.SelectCommand = sb.ToString();
                objDB.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception ex)
            {
                this.ex = ex;
            }
        }

        /// <summary>
        /// Returns the application IDs and actions of rows already acted on (nonzero Action_ID and
        /// disabled) where the employee is either the assigned or the actual approver. Any
        /// exception is discarded without setting ex, and null is returned.
        /// </summary>
        public DataSet IsEditableEntry(int workModule_Id, int approver_emp_code)
        {
            DataSet IsEdit;
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append(" SELECT App_ID, Action_ID FROM WorkFlow_Log ");
                sb.Append(" WHERE (Action_ID <> 0 AND Enabled_Flag='N')");
                if (workModule_Id == 14)
                {
                    sb.Append(" And WorkFlow_Log.WorkModule_ID IN(");
                    sb.Append(14);
                    sb.Append(",");
                    sb.Append(5001);
                    sb.Append(",");
                    sb.Append(5002);
                    sb.Append(",");
                    sb.Append(5003);
                    sb.Append(",");
                    sb.Append(5004);
                    sb.Append(",");
                    sb.Append(5005);
                    sb.Append(",");
                    sb.Append(5006);
                    sb.Append(",");
                    sb.Append(5007);
                    sb.Append(",");
                    sb.Append(5008);
                    sb.Append(",");
                    sb.Append(5009);
                    sb.Append(",");
                    sb.Append(5010);
                    sb.Append(",");
                    sb.Append(5011);
                    sb.Append(",");
                    sb.Append(5012);
                    sb.Append(",");
                    sb.Append(5013);
                    sb.Append(",");
                    sb.Append(5014);
                    sb.Append(",");
                    sb.Append(5015);
                    sb.Append(")");
                }
                else
                {
                    sb.Append(" AND WorkModule_ID=? ");
                }
                // The same employee code is bound twice, once for each placeholder in this OR
                // condition.
                sb.Append(" AND (Apr_Emp_Code = ? OR Apr_Emp_Code_actual = ?) ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                // Module first, only when it is not 14, then the two approver codes, matching the
                // placeholder order in the text.
                if (workModule_Id != 14)
                {
                    mCmd1.Parameters.Add("@WorkModule_ID", OleDbType.Integer);
                    mCmd1.Parameters["@WorkModule_ID"].Value = workModule_Id;
                }
                mCmd1.Parameters.Add("@Apr_Emp_Code", OleDbType.Integer);
                mCmd1.Parameters["@Apr_Emp_Code"].Value = approver_emp_code;
                mCmd1.Parameters.Add("@Apr_Emp_Code_actual", OleDbType.Integer);
                mCmd1.Parameters["@Apr_Emp_Code_actual"].Value = approver_emp_code;

                IsEdit = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return IsEdit;
            }
            catch (Exception)
            {
                IsEdit = null;
                return null;
            }
        }

        /// <summary>
        /// Returns open rows (Action_ID 0) whose expiry is before mDate, for one module or the
        /// fixed list used for module 14, ordered by application. Any exception gives null.
        /// </summary>
        public DataSet PendingApplication(int workModule_Id, DateTime mDate)
        {
            DataSet Pending = null;
            try
            {
                // The filter text is appended as raw SQL after the module condition and before
                // ORDER BY, so it must be empty or a clause that continues the WHERE.
                string sqlRejectFilter = getRejectFilterForPendingApplications(workModule_Id);
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append(" SELECT WorkFlow_Log.App_ID,WorkFlow_Log.WorkModule_ID,");
                sb.Append(" WorkFlow_Log.w_Stage,WorkFlow_Log.App_Date,WorkFlow_Log.Apr_Emp_Code,");
                sb.Append(" WorkFlow_Log.Action_ID,WorkFlow_Log.Exp_Date,WorkFlow_Log.Enabled_Flag,");
                sb.Append(" WorkFlow_Log.Approved_Flag,WorkFlow_Log.emp_code,WorkFlow_Log.Viewed_Flag,");
                sb.Append(" WorkFlow_Log.WorkLogDate,WorkFlow_Log.WorkLogTime,WorkFlow_Log.Feedback_Apr");
                sb.Append(" FROM WorkFlow_Log");
                sb.Append(" Where WorkFlow_Log.Action_ID = 0 ");
                sb.Append(" and WorkFlow_Log.Exp_Date < ? ");
                if (workModule_Id == 14)
                {
                    sb.Append(" And WorkFlow_Log.WorkModule_ID IN(");
                    sb.Append(14);
                    sb.Append(",");
                    sb.Append(5001);
                    sb.Append(",");
                    sb.Append(5002);
                    sb.Append(",");
                    sb.Append(5003);
                    sb.Append(",");
                    sb.Append(5004);
                    sb.Append(",");
                    sb.Append(5005);
                    sb.Append(",");
                    sb.Append(5006);
                    sb.Append(",");
                    sb.Append(5007);
                    sb.Append(",");
                    sb.Append(5008);
                    sb.Append(",");
                    sb.Append(5009);
                    sb.Append(",");
                    sb.Append(5010);
                    sb.Append(",");
                    sb.Append(5011);
                    sb.Append(",");
                    sb.Append(5012);
                    sb.Append(",");
                    sb.Append(5013);
                    sb.Append(",");
                    sb.Append(5014);
                    sb.Append(",");
                    sb.Append(5015);
                    sb.Append(")");
                }
                else
                {
                    sb.Append(" AND WorkFlow_Log.WorkModule_ID=? ");
                }
                sb.Append(sqlRejectFilter);
                sb.Append(" order by WorkFlow_Log.App_ID ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                // Exp_Date is bound first because its placeholder comes before the optional module
                // placeholder.
                mCmd1.Parameters.Add("@Exp_Date", OleDbType.Date);
                mCmd1.Parameters["@Exp_Date"].Value = mDate;
                if (workModule_Id != 14)
                {
                    mCmd1.Parameters.Add("@WorkModule_ID", OleDbType.Integer);
                    mCmd1.Parameters["@WorkModule_ID"].Value = workModule_Id;
                }
                Pending = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return Pending;
            }
            catch (Exception)
            {
                Pending = null;
                return null;
            }
        }

        //========================== Functions ===========================//
        private int GetMaxID(string mTableName, string mFieldName, string mCondField, string mProvider)
        {
            // Returns the next ID, the column's maximum plus one, optionally under the condition
            // mCondField. The table, field and condition are placed into the SQL as text, so they
            // must be valid SQL fragments. Any error returns 0, which no successful call produces.
            DbDataReader mDataReader = null;
            OleDbConnection mCon = null;
            OleDbCommand mCmd = null;
            int mRtn = 0;
            BraneBex.GetCommand(ref mCmd);

            try
            {
                if (mCondField != "")
                {
                    mCmd.CommandText = "Select Max(" + mFieldName + ") as MaxNo from " + mTableName + " Where " + mCondField;
                }
                else
                {
                    mCmd.CommandText = "Select Max(" + mFieldName + ") as MaxNo from " + mTableName;
                }

                mDataReader = objDB.ExecReader(mCmd.CommandText, mCmd.Parameters);
                if (mDataReader.HasRows)
                {
                    mDataReader.Read();
                    // An empty table makes Max return NULL, which reads as an empty string, so
                    // Conversion.Val gives 0 and the result is 1. A maximum of 41 gives 42; the
                    // cast to int drops any fraction.
                    if (Conversion.Val(mDataReader[0].ToString()) == 0)
                    {
                        mRtn = 1;
                    }
                    else
                    {
                        mRtn = (int)Conversion.Val(mDataReader[0].ToString()) + 1;

                    }
                }
                // The reader is closed here on success, and the finally block closes it only if an
                // exception left it open.
                mDataReader.Close();
                return mRtn;
            }
            catch (Exception)
            {
                return 0;
            }
            finally
            {
                if (mDataReader != null)
                {
                    if (!mDataReader.IsClosed)
                        mDataReader.Close();
                }
            }
        }
    }
}
