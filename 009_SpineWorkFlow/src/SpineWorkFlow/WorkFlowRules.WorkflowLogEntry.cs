/*
 * Records one workflow action on an application and moves the application to its next approval
 * stage. AddWorkflowLog loads the web setup flags and calls GetApprover, which resolves the target
 * stage, approver and time limit into shared instance fields. It then builds a comma-wrapped list
 * of the approvers at the relevant stage. Unless the workflow has ended, it inserts a new pending
 * WorkFlow_Log row, then closes and stamps the open rows of the stage that was acted on. The
 * methods share mCmd1, sb and the underscore fields, so GetApprover must run before the insert,
 * and each statement resets the builder and parameters first. Errors go into the ex field and come
 * back as false or null instead of being thrown.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.IO;
using System.Text;
using PelriZa.Factory;

using WebConnection;
using TorriTix;

namespace SpineWorkFlow
{
    public partial class WorkFlowRules
    {
        #region GetApprover New Version
        /// <summary>
        /// Looks up the rule and approver for a module, stage and applicant, and fills the approver
        /// and rule fields from every returned row. Returns true only when the first query finds
        /// rows. OnActionStage first receives the target stage from the column chosen by the
        /// action. The second query then overwrites it if it finds rows. With HRFinalAction set, no
        /// query runs: the result is stage 1 and true, and the approver fields keep whatever
        /// earlier calls left in them.
        /// </summary>
        private bool GetApprover(int wWorkModule_ID, int wStage, int empcode, int wActionID, ref int OnActionStage, bool HRFinalAction = false)
        {
            PelriZa.Interface.IDatabase objDB = null;
            objDB = GalroNor.CreateFactory(mProvider);

            if (HRFinalAction == true)
            {
                OnActionStage = 1;
                return true;
            }

            BraneBex.GetCommand(ref mCmd1);
            sb = new StringBuilder();

            DbDataReader reader = null;
            // sMapColumnName is appended into the SQL text, not bound as a parameter, so it must
            // only ever hold one of the fixed column names chosen below.
            string sMapColumnName = "";
            System.Data.OleDb.OleDbCommand oCmd = null;
            System.Data.DataSet ds = new DataSet();
            int i = 0;
            bool ret = false;

            //if Cut Off & Application Type Matching then use the CutOff approvals(OnPending1, OnApproved1, OnCancel1) (If found only),
            //else use the Normal Approval Path(OnPending, OnApproved, OnCancel) (AppLevel Based)
            if ((Cutoff_AND_CatBasedWorkflow == "N" && ((_cutOffVal > 0.00 && _AppValue >= _cutOffVal) || _AppType.Contains(("," + _UserAppType + ",")))) ||
                (Cutoff_AND_CatBasedWorkflow == "Y" && _cutOffVal > 0.00 && _AppValue >= _cutOffVal && _AppType.Contains(("," + _UserAppType + ",")))
                )
            {
                // This branch is taken when the setup flag is "N" and either test passes, or when
                // the flag is "Y" and both pass. For example, with cutoff 1000, value 1500 and a
                // type not in _AppType, "N" takes this branch and "Y" falls to the normal one.
                // _AppType is matched as a comma-wrapped list, so ",3,5," matches user type 5 but
                // not 35. Action IDs 1 and 4 share the pending column.
                if (wActionID == 0)
                {
                    sMapColumnName = "Apr_level_Id";
                }
                else if (wActionID == 1 || wActionID == 4)
                {
                    sMapColumnName = "OnPending1";
                }
                else if (wActionID == 2)
                {
                    sMapColumnName = "OnApproved1";
                }
                else if (wActionID == 3)
                {
                    sMapColumnName = "OnCancel1";
                }
            }
            else
            {
                if (wActionID == 0)
                {
                    sMapColumnName = "Apr_level_Id";
                }
                else if (wActionID == 1 || wActionID == 4)
                {
                    sMapColumnName = "OnPending";
                }
                else if (wActionID == 2)
                {
                    sMapColumnName = "OnApproved";
                }
                else if (wActionID == 3)
                {
                    sMapColumnName = "OnCancel";
                }
            }

            try
            {
                // Both branches return the same columns and bind the same three placeholders in
                // the same order (module, stage, applicant). One parameter set therefore serves
                // either SQL text. Oracle gets comma joins in the WHERE clause instead of INNER
                // JOIN.
                switch (BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.MsAccess:
                    case (int)BraneBex.GetDatabaseType.MySQL:
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                        
                        sb.Append(" SELECT WorkFlow_EmpInfo.Apr_Emp_Code,empinfo.emp_name as Emp_Approver,");
                        sb.Append(" WorkFlow_EmpInfo.Apr_Emp_Code,");
                        sb.Append(" WorkFlow_Rule.WorkModule_ID,WorkFlow_Rule.w_Stage,WorkFlow_Rule.Apr_level_Id,");
                        sb.Append(" WorkFlow_Rule.Emp_Code,WorkFlow_Rule.TimeLimit,WorkFlow_Rule.OnPending,");
                        sb.Append(" WorkFlow_Rule.OnApproved, WorkFlow_Rule.OnCancel, empinfo.email as ApproverMail, empinfo.mob_tel as ApproverMob ");
                        sb.Append(" FROM ((WorkFlow_Rule INNER JOIN WorkFlow_EmpInfo");
                        sb.Append(" ON WorkFlow_Rule.");
                        sb.Append(sMapColumnName);
                        sb.Append(" = WorkFlow_EmpInfo.Apr_Level_Id) INNER JOIN Aprlevel_Mast");
                        sb.Append(" ON WorkFlow_Rule.");
                        sb.Append(sMapColumnName);
                        sb.Append(" = Aprlevel_Mast.Apr_level_Id) INNER JOIN empinfo");
                        sb.Append(" ON WorkFlow_EmpInfo.Apr_Emp_Code = empinfo.emp_code");
                        // WorkFlow_EmpInfo.Emp_Code is the applicant, and Apr_Emp_Code is the
                        // approver mapped to that applicant at the rule's level.
                        sb.Append(" Where WorkFlow_Rule.WorkModule_ID=? And WorkFlow_Rule.w_Stage=? And WorkFlow_EmpInfo.Emp_Code=?");
                        sb.Append(" And WorkFlow_Rule.");
                        sb.Append(sMapColumnName);
                        sb.Append(" is not null");
                        
                        break;

                    case (int)BraneBex.GetDatabaseType.Oracle:
                        
                        sb.Append(" SELECT WorkFlow_EmpInfo.Apr_Emp_Code,empinfo.emp_name as Emp_Approver,");
                        sb.Append(" WorkFlow_EmpInfo.Apr_Emp_Code,");
                        sb.Append(" WorkFlow_Rule.WorkModule_ID,WorkFlow_Rule.w_Stage,WorkFlow_Rule.Apr_level_Id,");
                        sb.Append(" WorkFlow_Rule.Emp_Code,WorkFlow_Rule.TimeLimit,WorkFlow_Rule.OnPending,");
                        sb.Append(" WorkFlow_Rule.OnApproved, WorkFlow_Rule.OnCancel,empinfo.email as ApproverMail, empinfo.mob_tel as ApproverMob ");
                        sb.Append(" FROM WorkFlow_Rule,WorkFlow_EmpInfo,Aprlevel_Mast, empinfo");
                        sb.Append(" Where WorkFlow_Rule.WorkModule_ID=? And WorkFlow_Rule.");
                        sb.Append(sMapColumnName);
                        sb.Append(" = WorkFlow_EmpInfo.Apr_Level_Id ");
                        sb.Append(" And WorkFlow_Rule.");
                        sb.Append(sMapColumnName);
                        sb.Append(" = Aprlevel_Mast.Apr_level_Id  ");
                        sb.Append(" And WorkFlow_EmpInfo.Apr_Emp_Code = empinfo.emp_code");
                        sb.Append(" And WorkFlow_Rule.w_Stage=? And WorkFlow_EmpInfo.Emp_Code=?");
                        sb.Append(" And WorkFlow_Rule.");
                        sb.Append(sMapColumnName);
                        sb.Append(" is not null");
                        
                        break;
                }

                // OleDb binds ? placeholders by position, so the Add order below must follow the
                // placeholder order in the text; the names are only labels.
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@WorkModule_ID", OleDbType.Integer);
                mCmd1.Parameters.Add("@w_Stage", OleDbType.Integer);
                mCmd1.Parameters.Add("@Emp_Code", OleDbType.Integer);
                mCmd1.Parameters["@WorkModule_ID"].Value = wWorkModule_ID;
                mCmd1.Parameters["@w_Stage"].Value = wStage;
                mCmd1.Parameters["@Emp_Code"].Value = empcode;

                reader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                // Every row overwrites the same fields, so when several approvers share the level,
                // the last row read decides _ApproverID, name, email and mobile.
                if (reader.HasRows == true)
                {
                    while (reader.Read())
                    {
                        _ApproverID = Convert.ToInt32(reader["Apr_Emp_Code"]);
                        _approverName = Convert.ToString(reader["Emp_Approver"]);
                        _approverEmail = Convert.ToString(reader["ApproverMail"]);
                        _approverMobile = Convert.ToString(reader["ApproverMob"]);

                        // _WorkflowCompleted is only ever set to true here, never cleared, so a
                        // true value left by an earlier call carries over.
                        if (_ApproverID == empcode)
                        {
                            _WorkflowCompleted = true;
                        }

                        // The level ID is captured only for action 0, the one that joins on
                        // Apr_level_Id itself.
                        if (wActionID == 0)
                        {
                            _Apr_level_Id = Convert.ToInt32(reader["Apr_level_Id"]);
                        }
                        
                        _TimeLimit = Convert.ToInt32(reader["TimeLimit"]);
                        _WorkModule_ID = Convert.ToInt32(reader["WorkModule_ID"]);
                        _Stage = Convert.ToInt32(reader["w_Stage"]);

                        // Nullable rule columns map DBNull to null, so callers can tell an unset
                        // target stage apart from a real one.
                        if (reader["Emp_Code"] == DBNull.Value)
                        {
                            _Emp_Code = null;
                        }
                        else
                        {
                            _Emp_Code = Convert.ToInt32(reader["Emp_Code"]);
                        }

                        if (reader["OnPending"] == DBNull.Value)
                        {
                            _OnPending = null;
                        }
                        else
                        {
                            _OnPending = Convert.ToInt32(reader["OnPending"]);
                        }
                        if (wActionID == 1 || wActionID == 4)
                        {
                            // Convert.ToInt32 on a null nullable gives 0. A missing OnPending
                            // therefore yields stage 0, which AddWorkflowLog treats as nothing to
                            // log.
                            OnActionStage = Convert.ToInt32(_OnPending);
                        }

                        if (reader["OnApproved"] == DBNull.Value)
                        {
                            _OnApproved = null;
                        }
                        else
                        {
                            _OnApproved = Convert.ToInt32(reader["OnApproved"]);
                        }
                        if (wActionID == 2)
                        {
                            OnActionStage = Convert.ToInt32(_OnApproved);
                        }
                        
                        if (reader["OnCancel"] == DBNull.Value)
                        {
                            _OnCancel = null;
                        }
                        else
                        {
                            _OnCancel = Convert.ToInt32(reader["OnCancel"]);
                        }
                        if (wActionID == 3)
                        {
                            OnActionStage = Convert.ToInt32(_OnCancel);
                        }
                    }
                    // ret is set only inside the HasRows branch, so an empty first result returns
                    // false even if the second query finds a stage.
                    ret = true;
                }
                reader.Close();

                // Finds the highest stage in this module at which the resolved approver is mapped
                // to this applicant, and reads that stage's time limit. The module ID is bound
                // twice because the placeholder appears twice. For example, an approver mapped at
                // stages 2 and 3 makes OnActionStage 3.
                sb.Remove(0, sb.Length);
                sb.Append(" select workflow_rule.w_stage,WorkFlow_Rule.TimeLimit from workflow_rule where 1=1 ");
                sb.Append(" and w_stage in ( select max(w_stage) FROM WorkFlow_EmpInfo,workflow_rule ");
                sb.Append(" where workflow_rule.workmodule_id=? ");
                sb.Append(" and workflow_rule.apr_level_id=WorkFlow_EmpInfo.apr_level_id ");
                sb.Append(" and WorkFlow_EmpInfo.apr_emp_code=? and WorkFlow_EmpInfo.emp_code=? ) And workflow_rule.workmodule_id = ? ");
                
                BraneBex.GetCommand(ref oCmd);
                oCmd.CommandText = sb.ToString();
                oCmd.Parameters.Clear();
                oCmd.Parameters.Add("@WorkModule_ID", System.Data.OleDb.OleDbType.Integer);
                oCmd.Parameters.Add("@apr_emp_code", System.Data.OleDb.OleDbType.Integer);
                oCmd.Parameters.Add("@emp_code", System.Data.OleDb.OleDbType.Integer);
                oCmd.Parameters.Add("@WorkModule_ID1", System.Data.OleDb.OleDbType.Integer);
                oCmd.Parameters["@WorkModule_ID"].Value = wWorkModule_ID;
                oCmd.Parameters["@apr_emp_code"].Value = _ApproverID;
                oCmd.Parameters["@emp_code"].Value = empcode;
                oCmd.Parameters["@WorkModule_ID1"].Value = wWorkModule_ID;

                // The second query runs whether or not the first returned rows, and it uses
                // whatever _ApproverID holds at this point.
                ds = objDB.ExecDataSet(oCmd.CommandText, oCmd.Parameters);

                if (ds != null)
                {
                    // The last row wins for both OnActionStage and _TimeLimit, replacing the
                    // values taken from the first query.
                    for (i = 0; i <= ds.Tables[0].Rows.Count - 1;i++ )
                    {
                        OnActionStage = Convert.ToInt32(ds.Tables[0].Rows[i][0]);
                        _TimeLimit = Convert.ToInt32(ds.Tables[0].Rows[i][1]);
                    }
                }

                return ret;
            }
            catch (Exception ex)
            {
                // The exception is kept in ex, and the current ret is returned. A failure in the
                // second query after a successful first one still returns true.
                this.ex = ex;
                return ret;
            }
            finally
            {
                // Closes the reader when an exception skipped the explicit Close after the first
                // query.
                if (reader != null)
                {
                    if (!(reader.IsClosed))
                    {
                        reader.Close();
                    }
                }
            }

        }
        #endregion

        /// <summary>
        /// Returns the active approvers (EmpStatus 'A') of an applicant for a module, drawn from
        /// both WorkFlow_EmpInfo and WorkFlow_EmpInfo_Extn, excluding level 1. UNION drops
        /// duplicate rows, so an approver present in both tables appears once. On error it stores
        /// the exception in ex and returns null.
        /// </summary>
        public DataSet GetAllApprover(int wWorkModule_ID, int empcode)
        {
            PelriZa.Interface.IDatabase objDatabase = null;

            objDatabase = GalroNor.CreateFactory(mProvider);

            BraneBex.GetCommand(ref mCmd1);
            sb = new StringBuilder();

            DataSet ds = new DataSet();

            try
            {
                switch (BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.MsAccess:
                    case (int)BraneBex.GetDatabaseType.MySQL:
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                    // Every database type shares one SQL text here.
                    case (int)BraneBex.GetDatabaseType.Oracle:
                        //after added WorkFlow_EmpInfo_Extn table we need to fetch from WorkFlow_EmpInfo and WorkFlow_EmpInfo_Extn Table
                        sb.Append(" SELECT	empInfo.emp_Name As ApproverName,  empInfo.Emp_t_Code As ApproverTCode, empInfo.Email ");
                        sb.Append(" FROM	WorkFlow_Rule ");
                        sb.Append(" INNER JOIN WorkFlow_EmpInfo  ON WorkFlow_Rule.Apr_level_Id = WorkFlow_EmpInfo.Apr_Level_Id ");
                        sb.Append(" INNER JOIN empInfo  ON empInfo.emp_code = WorkFlow_EmpInfo.Apr_Emp_Code ");
                        sb.Append(" WHERE	WorkFlow_Rule.WorkModule_ID = ? AND WorkFlow_EmpInfo.Emp_Code = ? ");
                        sb.Append(" AND WorkFlow_EmpInfo.Apr_Level_Id <> 1 AND empinfo.EmpStatus = 'A'");
                        sb.Append(" Union ");
                        sb.Append(" SELECT	empInfo.emp_Name As ApproverName,  empInfo.Emp_t_Code As ApproverTCode, empInfo.Email ");
                        sb.Append(" FROM	WorkFlow_Rule ");
                        sb.Append(" INNER JOIN WorkFlow_EmpInfo_Extn  ON WorkFlow_Rule.Apr_level_Id = WorkFlow_EmpInfo_Extn.Apr_Level_Id ");
                        sb.Append(" INNER JOIN empInfo  ON empInfo.emp_code = WorkFlow_EmpInfo_Extn.Apr_Emp_Code ");
                        sb.Append(" WHERE	WorkFlow_Rule.WorkModule_ID = ? AND WorkFlow_EmpInfo_Extn.Emp_Code = ? ");
                        sb.Append(" AND WorkFlow_EmpInfo_Extn.Apr_Level_Id <> 1  AND empinfo.EmpStatus = 'A'");
                        break;
                }

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                // Four positional parameters match the module and applicant placeholders of the
                // first SELECT, then those of the second.
                mCmd1.Parameters.Add("@WorkModule_ID", OleDbType.Integer);
                mCmd1.Parameters.Add("@Emp_Code", OleDbType.Integer);
                mCmd1.Parameters.Add("@WorkModule_ID1", OleDbType.Integer);
                mCmd1.Parameters.Add("@Emp_Code1", OleDbType.Integer);
                mCmd1.Parameters["@WorkModule_ID"].Value = wWorkModule_ID;
                mCmd1.Parameters["@Emp_Code"].Value = empcode;
                mCmd1.Parameters["@WorkModule_ID1"].Value = wWorkModule_ID;
                mCmd1.Parameters["@Emp_Code1"].Value = empcode;

                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                return ds;
            }
            catch (Exception ex)
            {
                this.ex = ex;
                ds = null;
                return null; ;
            }

        }

        /// <summary>
        /// Returns false only when a key is set, validates, has a non-empty ExpDate, and that date
        /// plus 270 days falls before today. An empty or null key, a key that fails validation, or
        /// an empty ExpDate all return true.
        /// </summary>
        private bool chkInfo()
        {
            bool isValidKey = true;
            if (mUserKey != "" && mUserKey != null)
            {
                SpineEssData.SpineEssData objkey = new SpineEssData.SpineEssData();
                if (objkey.ValidateEssKey(mUserKey))
                {
                    if (objkey.ExpDate != "")
                    {
                        // Empty parts are dropped and the first two parts swap places, so a value
                        // "A/B/C" is parsed as "B/A/C". Convert.ToDateTime parses with the current
                        // culture, and at least three parts are needed.
                        string[] cVal_d = objkey.ExpDate.Split(new string[] { "/" }, StringSplitOptions.RemoveEmptyEntries);
                        string _exp_date = cVal_d[1] + "/" + cVal_d[0] + "/" + cVal_d[2];

                        // DateTime.Now.Date drops the time of day, so the key still counts as
                        // valid on the last day itself.
                        if ((Convert.ToDateTime(_exp_date).AddDays(270) < DateTime.Now.Date))
                        {
                            isValidKey = false;
                        }
                        else
                        {
                            isValidKey = true;
                        }
                    }
                }
            }
            else
            {
                isValidKey = true;
            }
            return isValidKey;
        }

        /// <summary>
        /// Logs an action on application wApp_ID at stage RuleStage, adding a pending row for the
        /// next stage and closing the acted-on stage. Returns false in these cases: no rule row, a
        /// target stage of 0, a failed key check, an actual approver who matches no open row, or an
        /// exception. Returns true otherwise, even when no new row is inserted.
        /// </summary>
        public bool AddWorkflowLog(int wApp_ID, int empCode, int wWorkModule_ID, int wActionID, DateTime wApp_Date, int RuleStage, bool HRFinalAction = false)
        {
            BraneBex.GetCommand(ref mCmd1);
            int tstage = 0;
            bool actionApprover = false;
            DataSet ds = null;
            int cutoffdays = 0;

            sb = new StringBuilder();
            try
            {
                HRUserSetup.WebSetUp wbSetUp = new HRUserSetup.WebSetUp(mProvider);
                wbSetUp.ReturnWebSetup();
                // The setup is reloaded on every call, and this flag must be set before
                // GetApprover reads it to choose the approval path.
                Cutoff_AND_CatBasedWorkflow = System.Convert.ToString(wbSetUp.CutoffBasedWorkflow ?? "");

                // The OnActionStage field itself is passed by ref, so GetApprover writes the
                // resolved stage straight into it.
                if (GetApprover(wWorkModule_ID, RuleStage, empCode, wActionID, ref OnActionStage, HRFinalAction))
                {
                    tstage = OnActionStage;

                    // Stage 0 comes from a null target column, so nothing is inserted or updated.
                    if (tstage == 0)
                    {
                        return false;
                    }
                    if (HRFinalAction == true)
                    {
                        _WorkflowCompleted = true;
                    }
                    
                    ds = GetApproverList(wWorkModule_ID, empCode, "", false);

                    int i;
                    if (ds != null)
                    {
                        availableApproverList = "";
                        ds.Tables[0].DefaultView.RowFilter = "w_stage=" + (_WorkflowCompleted ? RuleStage : tstage); // the acting stage's approvers when the workflow ends
                        sb.Remove(0, sb.Length);
                        // The list is built as ",12,34," with a leading comma and one after each
                        // code. A test for ",code," therefore cannot match part of another number;
                        // 3 does not match inside ",34,". An empty view leaves the list as an
                        // empty string.
                        if (ds.Tables[0].DefaultView.Count > 0)
                        {
                            sb.Append(",");
                        }
                        for (i = 0; i <= ds.Tables[0].DefaultView.Count - 1; i++)
                        {
                            sb.Append(ds.Tables[0].DefaultView[i]["Apr_Emp_Code"]);
                            sb.Append(",");
                        }
                        availableApproverList = sb.ToString();
                    }

                    // Completion stands only if the approver who acted is in the list. InStr
                    // returns a 1-based position and 0 when the text is absent, and Binary
                    // compares exactly. A null ActualApproverCode leaves the completion unchanged.
                    if (_WorkflowCompleted == true)
                    {
                        if (ActualApproverCode != null)
                        {
                            if (Microsoft.VisualBasic.Strings.InStr(availableApproverList, "," + ActualApproverCode.ToString() + ",", Microsoft.VisualBasic.CompareMethod.Binary) <= 0)
                            {
                                _WorkflowCompleted = false;
                            }
                        }
                    }

                    if (_WorkflowCompleted != true)
                    {
                        // Only these two module IDs look up a question sheet. A returned 0 becomes
                        // null so that the insert writes NULL.
                        if (wWorkModule_ID == 19 || wWorkModule_ID == 7)
                        {
                            _QSheet_Id = GetQuestionSheetId(wWorkModule_ID, _ApproverID, empCode, 0);
                            if (_QSheet_Id == 0)
                            {
                                _QSheet_Id = null;
                            }
                        }
                        else
                        {
                            _QSheet_Id = null;
                        }

                        // The insert runs only when Validate_WorkflowLog accepts the module,
                        // application and target stage. Otherwise the method goes on to close the
                        // current stage without adding a row.
                        if (Validate_WorkflowLog(wWorkModule_ID, wApp_ID, tstage) == true)
                        {
                            // A failed key check returns before the closing updates, so the
                            // current stage's rows stay open as well.
                            if (chkInfo() == false)
                            {
                                return false;
                            }

                            bool TrueVal = true;

                            // Extra days are counted only when this setup flag is "Y". They are
                            // counted for the resolved approver over the window from the
                            // application date to that date plus the time limit.
                            if (Convert.ToString(wbSetUp.HOD_WO_PH_LapsedUtility ?? "") == "Y")
                            {
                                cutoffdays = GetHOD_WO_PH_DaysCount(_ApproverID, wApp_Date, wApp_Date.AddDays(_TimeLimit));
                            }

                            sb.Remove(0, sb.Length);

                            sb.Append(" INSERT INTO WorkFlow_Log ");
                            sb.Append(" (App_ID,WorkModule_ID,w_Stage,App_Date,Apr_Emp_Code,Action_ID,");
                            sb.Append(" Exp_Date,Enabled_Flag,Approved_Flag,emp_code,Viewed_Flag,WorkLogDate,");
                            sb.Append(" WorkLogTime, QSheet_Id, Apr_Emp_Code_Actual, AvlbApproverList, App_Details ) VALUES ");
                            // Seventeen positional placeholders; the Add calls below must keep the
                            // same order as the column list.
                            sb.Append(" (?,?,?,?,?,?, ");
                            sb.Append(" ?,?,?,?,?,?,?,?,?,?,? )");
                            
                            mCmd1.CommandText = sb.ToString();
                            mCmd1.Parameters.Clear();
                            mCmd1.Parameters.Add("@App_ID", OleDbType.Integer); //1
                            mCmd1.Parameters.Add("@WorkModule_ID", OleDbType.Integer);
                            mCmd1.Parameters.Add("@w_Stage", OleDbType.Integer);
                            mCmd1.Parameters.Add("@App_Date", OleDbType.Date);
                            mCmd1.Parameters.Add("@Apr_Emp_Code", OleDbType.Integer);
                            mCmd1.Parameters.Add("@Action_ID", OleDbType.Integer);//6
                            mCmd1.Parameters.Add("@Exp_Date", OleDbType.Date);//*7
                            mCmd1.Parameters.Add("@Enabled_Flag", OleDbType.VarChar);
                            mCmd1.Parameters.Add("@Approved_Flag", OleDbType.VarChar);
                            mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                            mCmd1.Parameters.Add("@Viewed_Flag", OleDbType.VarChar);//11
                            mCmd1.Parameters.Add("@WorkLogDate", OleDbType.Date); //12
                            mCmd1.Parameters.Add("@WorkLogTime", BraneBex.OleDbDateTime()); //13
                            mCmd1.Parameters.Add("@QSheet_Id", OleDbType.Integer);
                            mCmd1.Parameters.Add("@Apr_Emp_Code_Actual", OleDbType.Integer); //15
                            mCmd1.Parameters.Add("@AvlbApproverList", OleDbType.VarChar); //16
                            mCmd1.Parameters.Add("@App_Details", OleDbType.VarChar); //17
                            mCmd1.Parameters["@App_Details"].IsNullable = true;
                            mCmd1.Parameters["@QSheet_Id"].IsNullable = true; 

                            mCmd1.Parameters["@App_ID"].Value = wApp_ID; //1
                            mCmd1.Parameters["@WorkModule_ID"].Value = wWorkModule_ID;
                            mCmd1.Parameters["@w_Stage"].Value = tstage;
                            mCmd1.Parameters["@App_Date"].Value = wApp_Date;
                            mCmd1.Parameters["@Apr_Emp_Code"].Value = _ApproverID;
                            // A new row starts with Action_ID 0 and Enabled_Flag "Y", which is
                            // what the closing update's Action_ID = 0 filter later selects.
                            mCmd1.Parameters["@Action_ID"].Value = 0; //6
                            // For example, with _TimeLimit 3 and cutoffdays 2, the row expires
                            // five days after the application date.
                            mCmd1.Parameters["@Exp_Date"].Value = wApp_Date.AddDays(_TimeLimit + cutoffdays); //7
                            mCmd1.Parameters["@Enabled_Flag"].Value = "Y";
                            mCmd1.Parameters["@Approved_Flag"].Value = "N";
                            mCmd1.Parameters["@emp_code"].Value = empCode;
                            mCmd1.Parameters["@Viewed_Flag"].Value = "N"; //11
                            mCmd1.Parameters["@WorkLogDate"].Value = System.DateTime.Now.Date;//12
                            mCmd1.Parameters["@WorkLogTime"].Value = GlobalFunctions.getDateTimeNow(); //13
                            if (_QSheet_Id != null)
                            {
                                mCmd1.Parameters["@QSheet_Id"].Value = Convert.ToInt32(_QSheet_Id); //14
                            }
                            else
                            {
                                mCmd1.Parameters["@QSheet_Id"].Value = DBNull.Value; //14
                            }
                            // The actual approver starts out as the resolved approver. The second
                            // update below replaces it with the approver who really acted.
                            mCmd1.Parameters["@Apr_Emp_Code_Actual"].Value = _ApproverID; //15
                            mCmd1.Parameters["@AvlbApproverList"].Value = availableApproverList; //16
                            if (Convert.ToString(App_Details ?? "").Trim() == string.Empty)
                            {
                                mCmd1.Parameters["@App_Details"].Value = DBNull.Value; //17
                            }
                            else
                            {
                                mCmd1.Parameters["@App_Details"].Value = App_Details; //17
                            }

                            objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                        }
                    }

                    // Closes the open rows at RuleStage, the stage being acted on, not tstage. The
                    // row just inserted stays open unless the two stages are equal.
                    sb.Remove(0, sb.Length);
                    sb.Append(" Update Workflow_log Set Enabled_Flag='N',Action_ID=?,WorkLogDate=?,WorkLogTime=?, App_Details = ? ");

                    sb.Append(" Where Action_ID = 0 And WorkModule_ID =? And App_ID =? and w_Stage =?  ");
                    // When a non-zero actual approver acts outside an HR final action, only rows
                    // whose stored list contains ",code," are closed.
                    if (_ActualApproverCode != null && HRFinalAction == false)
                    {
                        if (_ActualApproverCode != 0)
                        {
                            sb.Append(" and AvlbApproverList ");
                            sb.Append(" like ");
                            sb.Append(" '%,");
                            sb.Append(_ActualApproverCode.ToString());
                            sb.Append(",%' ");
                        }
                    }

                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@Action_ID", OleDbType.Integer);
                    mCmd1.Parameters.Add("@WorkLogDate", OleDbType.Date);
                    mCmd1.Parameters.Add("@WorkLogTime", BraneBex.OleDbSmallDateTime());
                    mCmd1.Parameters.Add("@App_Details", OleDbType.VarChar);
                    mCmd1.Parameters["@App_Details"].IsNullable = true;
                    mCmd1.Parameters.Add("@WorkModule_ID", OleDbType.Integer);
                    mCmd1.Parameters.Add("@App_ID", OleDbType.Integer);
                    mCmd1.Parameters.Add("@w_Stage", OleDbType.Integer);

                    mCmd1.Parameters["@Action_ID"].Value = wActionID;
                    mCmd1.Parameters["@WorkLogDate"].Value = System.DateTime.Now.Date;
                    mCmd1.Parameters["@WorkLogTime"].Value = GlobalFunctions.getDateTimeNow(); //13
                    if (Convert.ToString(App_Details ?? "").Trim() == string.Empty)
                    {
                        mCmd1.Parameters["@App_Details"].Value = DBNull.Value; //17
                    }
                    else
                    {
                        mCmd1.Parameters["@App_Details"].Value = App_Details; //17
                    }
                    mCmd1.Parameters["@WorkModule_ID"].Value = wWorkModule_ID;
                    mCmd1.Parameters["@App_ID"].Value = wApp_ID;
                    mCmd1.Parameters["@w_Stage"].Value = RuleStage;
                    
                    // ExecTrans's return value is reused as the affected-row count in i.
                    i = objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                    if (_ActualApproverCode != null && HRFinalAction == false)
                    {
                        if (_ActualApproverCode != 0)
                        {
                            // No closed row means the acting approver was not listed on any open
                            // row at this stage. The method returns false before stamping flags or
                            // touching the email log.
                            if (i == 0)
                            {
                                wActionID = 0;
                                return false;
                            }
                        }
                    }

                    // Action 0 only opens the next stage, so flags are stamped only for real
                    // actions. Action 4 adds no flag but still updates the log time and feedback.
                    // Action_ID is not filtered here, so this reaches every row of the stage that
                    // passes the approver filter, including rows just closed.
                    if (wActionID != 0)
                    {
                        sb.Remove(0, sb.Length);
                        sb.Append(" Update Workflow_log Set ");
                        if (wActionID == 1)
                        {
                            sb.Append(" Viewed_Flag='Y', ");
                        }
                        if (wActionID == 2)
                        {
                            sb.Append(" Viewed_Flag='Y', Approved_Flag='Y', ");
                        }
                        if (wActionID == 3)
                        {
                            sb.Append(" Viewed_Flag='Y', ");
                        }
                        sb.Append(" WorkLogDate = ?,WorkLogTime = ?,Feedback_Apr = ? ");
                        // This condition must stay the same at each of its three uses. Otherwise
                        // the extra placeholder and its parameter fall out of step and every later
                        // positional value shifts.
                        if ((wActionID == 1 || wActionID == 2 || wActionID == 3) && HRFinalAction == false)
                        {
                            sb.Append(", apr_emp_code_actual = ? ");
                        }
                       
                        sb.Append(" Where WorkModule_ID = ? And App_ID = ? and w_Stage = ? ");
                        if (_ActualApproverCode != null && HRFinalAction == false)
                        {
                            if (_ActualApproverCode != 0)
                            {
                                sb.Append(" and AvlbApproverList ");
                                sb.Append(" like ");
                                sb.Append(" '%,");
                                sb.Append(_ActualApproverCode.ToString());
                                sb.Append(",%' ");
                            }
                        }

                        mCmd1.Parameters.Clear();
                        mCmd1.Parameters.Add("@WorkLogDate", OleDbType.Date);
                        mCmd1.Parameters.Add("@WorkLogTime", BraneBex.OleDbDateTime());
                        mCmd1.Parameters.Add("@Feedback_Apr", OleDbType.VarChar);
                        mCmd1.Parameters["@Feedback_Apr"].IsNullable = true;
                        if ((wActionID == 1 || wActionID == 2 || wActionID == 3) && HRFinalAction == false)
                        {
                            mCmd1.Parameters.Add("@Apr_Emp_Code_Actual", OleDbType.Integer);
                            mCmd1.Parameters["@Apr_Emp_Code_Actual"].IsNullable = true;
                        }
                        mCmd1.Parameters.Add("@WorkModule_ID", OleDbType.Integer);
                        mCmd1.Parameters.Add("@App_ID", OleDbType.Integer);
                        mCmd1.Parameters.Add("@w_Stage", OleDbType.Integer);

                        mCmd1.Parameters["@WorkLogDate"].Value = System.DateTime.Now.Date;
                        mCmd1.Parameters["@WorkLogTime"].Value = GlobalFunctions.getDateTimeNow();
                        // Empty or null feedback is written as NULL.
                        if (_Feedback_Apr == "" || _Feedback_Apr == null)
                        {
                            mCmd1.Parameters["@Feedback_Apr"].Value = DBNull.Value;
                        }
                        else
                        {
                            mCmd1.Parameters["@Feedback_Apr"].Value = _Feedback_Apr;
                        }
                        if ((wActionID == 1 || wActionID == 2 || wActionID == 3) && HRFinalAction == false)
                        {
                            if (_ActualApproverCode != null)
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
                        mCmd1.Parameters["@w_Stage"].Value = RuleStage;

                        mCmd1.CommandText = sb.ToString();
                        objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                    }

                    // With email approval on, a non-empty _GUID closes that email entry as "A" for
                    // action 2, "R" for action 3, and an empty status for any other action. For a
                    // workflow that continues, one new open entry is created for each approver at
                    // tstage.
                    if (_AllowEmailAutoApprove == true)
                    {
                        //Email approval fill this table with select Emails only
                        SpineWorkFlow.EmailApproveLog emailLog = new EmailApproveLog(mProvider);
                        string _sStatus = "";

                        if (_GUID != "")
                        {
                            if (wActionID == 2)
                            {
                                _sStatus = "A";
                            }
                            else if(wActionID == 3)
                            {
                                _sStatus = "R";    
                            }
                            
                            emailLog.AppStatus = _sStatus;
                            emailLog.AppRemark = _Feedback_Apr;
                            emailLog.IsClosed = 1;
                            emailLog.EmId = _GUID;

                            emailLog.UpdateEmailApproveLog();
                        }

                        if (_WorkflowCompleted != true)
                        {
                            if (ds != null)
                            {
                                // This replaces the RuleStage or tstage filter set earlier, so
                                // that email entries go only to the next stage's approvers.
                                ds.Tables[0].DefaultView.RowFilter = "w_stage=" + tstage;
                                for (int iRow = 0; iRow < ds.Tables[0].DefaultView.Count; iRow++)
                                {
                                    emailLog.AppId = wApp_ID;
                                    emailLog.AprEmp_code = Convert.ToInt32(ds.Tables[0].DefaultView[iRow]["apr_emp_code"]);
                                    emailLog.WorkModule_id = wWorkModule_ID;
                                    emailLog.AppStatus = "";
                                    emailLog.AppRemark = "";
                                    emailLog.IsClosed = 0;
                                    if (emailLog.SaveEmailApproveLog() == true)
                                    {
                                        // The id returned by SaveEmailApproveLog is written into
                                        // the view's guid column, so _dsApproverList carries it to
                                        // callers.
                                        ds.Tables[0].DefaultView[iRow]["guid"] = emailLog.EmId;
                                    }
                                }
                            }
                            _dsApproverList = ds.Tables[0].DefaultView;
                        }
                    }
                    else
                    {
                        // Without email approval, the caller gets the same next-stage approver
                        // view, but with no email entries and no guid values.
                        if (_WorkflowCompleted != true)
                        {
                            if (ds != null)
                            {
                                if (ds.Tables.Count > 0)
                                {
                                    ds.Tables[0].DefaultView.RowFilter = "w_stage=" + tstage;
                                    _dsApproverList = ds.Tables[0].DefaultView;
                                }
                            }
                        }
                    }

                    // Reached after a completed workflow or a rejected validation too, so true
                    // does not mean a new row was inserted.
                    return true;
                }
                // GetApprover found no rule row for this module, stage, applicant and action.
                return false;

            }
            catch (Exception ex)
            {
                // Any failure in the setup load, the queries or the email log ends here, and the
                // exception is kept in ex.
                this.ex = ex;
                return false;
            }
            finally
            {
                
            }
        }
    }
}
