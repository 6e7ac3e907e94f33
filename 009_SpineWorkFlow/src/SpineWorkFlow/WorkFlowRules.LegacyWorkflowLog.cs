/*
 * Records one routing step in the WorkFlow_Log table and, optionally, in an e-mail approval log,
 * sending every SQL statement through objDB.ExecTrans. Both methods follow the same path.
 * GetApprover yields the next stage, and a new enabled row is inserted for the next approver
 * unless the workflow is complete. The current stage's row is then closed with the action taken,
 * and an action-specific update stamps feedback and flags. Finally the e-mail record is closed and
 * a new one is opened. They share mCmd1, sb and fields such as _ApproverID, _TimeLimit,
 * _Feedback_Apr, _WorkflowCompleted and _GUID. Any exception rolls back and returns false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using System.Data.OleDb;
using PelriZa;
using System.Web;
using PelriZa.Interface;
using WebConnection;


namespace SpineWorkFlow
{
    public partial class WorkFlowRules
    {

        /// <summary>
        /// Moves an application from RuleStage to the next approver's stage. HRFinalAction true
        /// forces the workflow to be treated as complete, so no next-stage row or new e-mail record
        /// is created and only the current row is closed. Returns false when GetApprover reports
        /// stage 0 or when any step throws. Returns true otherwise, including when GetApprover
        /// itself returns false and nothing is written.
        /// </summary>
        public bool AddWorkflowLogOld(int wApp_ID, int empCode, int wWorkModule_ID, int wActionID, DateTime wApp_Date, int RuleStage, ref OleDbConnection wTransCon, ref OleDbTransaction wtr1, bool HRFinalAction = false)
        {
            // mCmd1 is obtained once and reused for every statement below. Each statement clears
            // its Parameters and replaces its CommandText, so parameters from an earlier statement
            // never carry over.
            BraneBex.GetCommand(ref mCmd1);

            // Holds the next stage from GetApprover. The insert uses it, while the close-out
            // updates use RuleStage, so the new row and the closed row are keyed by different
            // stages.
            int w_Stage = 0;

            // sb is a class field shared by all statements in the call, so it is replaced here and
            // emptied before each statement is built.
            sb = new StringBuilder();
            try
            {
                // GetApprover fills OnActionStage by reference. The code after it reads
                // _ApproverID, _TimeLimit and _WorkflowCompleted, so those fields must hold this
                // step's values by the time the insert is built. A false result skips the whole
                // body and still returns true.
                if (GetApprover(wWorkModule_ID, RuleStage, empCode, wActionID, ref OnActionStage, HRFinalAction))
                {
                    w_Stage = OnActionStage;
                    // A zero stage ends the call with false before any statement runs, so there is
                    // nothing to roll back.
                    if (w_Stage == 0)
                    {
                        return false;
                    }
                    // Once the flag is set, both the next-stage insert and the new e-mail record
                    // below are skipped; only the current row is closed.
                    if (HRFinalAction)
                        _WorkflowCompleted = true;
                    if (!_WorkflowCompleted)
                    {
                        // Only modules 7 and 19 look up a question sheet for the next approver.
                        // For them, a result of 0 is turned into null so that the insert writes
                        // DBNull instead of 0. Every other module clears _QSheet_Id, so a value
                        // left from an earlier call is not reused.
                        if (wWorkModule_ID == 19 || wWorkModule_ID == 7)
                        {
                            _QSheet_Id = GetQuestionSheetId(wWorkModule_ID, _ApproverID, empCode, 0);
                            if (_QSheet_Id == 0)
                                _QSheet_Id = null;
                        }
                        else
                            this._QSheet_Id = null;

                        // CHECK IF  RECORD ALREADY EXISTS
                        if (Validate_WorkflowLog(wWorkModule_ID, wApp_ID, w_Stage))
                        {

                            // INSERT INTO ROUTING LOG FOR NEXT APPROVER
                            sb.Remove(0, sb.Length);
                            // Runs only when Validate_WorkflowLog returns true for this module,
                            // application and next stage. The new row opens the next approver's
                            // step with Action_ID 0, Enabled_Flag 'Y', and Approved_Flag and
                            // Viewed_Flag 'N'.
                            sb.Append(" INSERT INTO WorkFlow_Log ");
                            sb.Append(" (App_ID,WorkModule_ID,w_Stage,App_Date,Apr_Emp_Code,Action_ID,");
                            sb.Append(" Exp_Date,Enabled_Flag,Approved_Flag,emp_code,Viewed_Flag,WorkLogDate,");
                            sb.Append(" WorkLogTime, QSheet_Id) VALUES ");
                            // OleDb binds '?' placeholders by position, not by name. The Add calls
                            // below must therefore follow the column list order exactly; 14
                            // placeholders match 14 columns.
                            sb.Append(" (?,?,?,?,?,?, ");
                            sb.Append(" ?,?,?,?,?,?,?,?)");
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
                            mCmd1.Parameters.Add("@WorkLogTime", OleDbType.DBTime);
                            mCmd1.Parameters.Add("@QSheet_Id", OleDbType.Integer);
                            // IsNullable lets this parameter carry DBNull when no question sheet
                            // applies.
                            mCmd1.Parameters["@QSheet_Id"].IsNullable = true;

                            mCmd1.Parameters["@App_ID"].Value = wApp_ID;
                            mCmd1.Parameters["@WorkModule_ID"].Value = wWorkModule_ID;
                            mCmd1.Parameters["@w_Stage"].Value = w_Stage;
                            mCmd1.Parameters["@App_Date"].Value = wApp_Date;
                            mCmd1.Parameters["@Apr_Emp_Code"].Value = _ApproverID;
                            mCmd1.Parameters["@Action_ID"].Value = 0;
                            // Expiry counts from the application date, not from today. An
                            // application dated day D with _TimeLimit 3 expires on D+3, and a
                            // _TimeLimit of 0 makes it expire on D itself.
                            mCmd1.Parameters["@Exp_Date"].Value = wApp_Date.AddDays(_TimeLimit);
                            mCmd1.Parameters["@Enabled_Flag"].Value = "Y";
                            mCmd1.Parameters["@Approved_Flag"].Value = "N";
                            mCmd1.Parameters["@emp_code"].Value = empCode;
                            mCmd1.Parameters["@Viewed_Flag"].Value = "N";
                            // The current moment is stored as two values: the date truncated to
                            // midnight, and the time since midnight as a TimeSpan for the DBTime
                            // column.
                            mCmd1.Parameters["@WorkLogDate"].Value = DateTime.Now.Date;
                            mCmd1.Parameters["@WorkLogTime"].Value = DateTime.Now.TimeOfDay;

                            // _QSheet_Id is null here either for modules other than 7 and 19 or
                            // when the lookup returned 0. Otherwise Convert.ToInt32 unwraps the
                            // value.
                            if (_QSheet_Id != null)
                                mCmd1.Parameters["@QSheet_Id"].Value = Convert.ToInt32(_QSheet_Id);
                            else
                                mCmd1.Parameters["@QSheet_Id"].Value = DBNull.Value;

                            // objDB.ExecTrans receives mCmd1's text and parameters. mCmd1 is never
                            // executed directly; it serves only as a holder.
                            objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                        }
                    }

                    //UPDATE CURRENT ROUTING RECORD
                    //UPDATE Action_Id (APPROVED /REJECTED) & Enabled_Flag to N
                    sb.Remove(0, sb.Length);
                    // Closes the current stage's row whether or not a next-stage row was inserted:
                    // Enabled_Flag becomes 'N' and Action_ID records wActionID. For example,
                    // RuleStage 1 with GetApprover giving stage 2 inserts an open stage-2 row
                    // above and disables the stage-1 row here.
                    sb.Append(" Update Workflow_log Set Enabled_Flag='N',Action_ID=?,WorkLogDate=?,WorkLogTime=? ");
                    sb.Append(" Where WorkModule_ID =? And App_ID =? and w_Stage =? ");
                    mCmd1.CommandText = sb.ToString();

                    mCmd1.Parameters.Clear();
                    // Parameters follow placeholder order: the three SET values first, then the
                    // three WHERE keys.
                    mCmd1.Parameters.Add("@Action_ID", OleDbType.Integer);
                    mCmd1.Parameters.Add("@WorkLogDate", OleDbType.Date);
                    mCmd1.Parameters.Add("@WorkLogTime", OleDbType.DBTime);
                    mCmd1.Parameters.Add("@WorkModule_ID", OleDbType.Integer);
                    mCmd1.Parameters.Add("@App_ID", OleDbType.Integer);
                    mCmd1.Parameters.Add("@w_Stage", OleDbType.Integer);

                    mCmd1.Parameters["@Action_ID"].Value = wActionID;
                    mCmd1.Parameters["@WorkLogDate"].Value = DateTime.Now.Date;
                    mCmd1.Parameters["@WorkLogTime"].Value = DateTime.Now.TimeOfDay;
                    mCmd1.Parameters["@WorkModule_ID"].Value = wWorkModule_ID;
                    mCmd1.Parameters["@App_ID"].Value = wApp_ID;
                    mCmd1.Parameters["@w_Stage"].Value = RuleStage;

                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                    // The action code picks a second update on the same current-stage row. Code 1
                    // marks it viewed, 2 marks it viewed and approved, 3 marks it viewed, and 4
                    // only refreshes the timestamp and feedback. Codes outside 1 to 4 get no
                    // second update.
                    if (wActionID == 0)
                    {
                        // Pending - add nothing here, as already added to wf_log
                    }
                    else if (wActionID == 1)
                    {
                        // Query - LEAVE/ESS APPLCN
                        sb.Remove(0, sb.Length);
                        // _Feedback_Apr must already be set on the instance, since all four
                        // branches store it as it stands.
                        sb.Append(" Update Workflow_log Set Viewed_Flag='Y',WorkLogDate=?,WorkLogTime=?,Feedback_Apr=? ");
                        sb.Append(" Where WorkModule_ID =? And App_ID =? and w_Stage =? ");

                      
                        
                        // Parameters are built before CommandText is assigned here. Both are
                        // passed together to ExecTrans below, so the order of these steps does not
                        // change the result.
                        mCmd1.Parameters.Clear();
                        mCmd1.Parameters.Add("@WorkLogDate", OleDbType.Date);
                        mCmd1.Parameters.Add("@WorkLogTime", OleDbType.DBTime);
                        mCmd1.Parameters.Add("@Feedback_Apr", OleDbType.VarChar);
                        mCmd1.Parameters.Add("@WorkModule_ID", OleDbType.Integer);
                        mCmd1.Parameters.Add("@App_ID", OleDbType.Integer);
                        mCmd1.Parameters.Add("@w_Stage", OleDbType.Integer);

                        mCmd1.Parameters["@WorkLogDate"].Value = DateTime.Now.Date;
                        mCmd1.Parameters["@WorkLogTime"].Value = DateTime.Now.TimeOfDay;
                        mCmd1.Parameters["@Feedback_Apr"].Value = _Feedback_Apr;
                        mCmd1.Parameters["@WorkModule_ID"].Value = wWorkModule_ID;
                        mCmd1.Parameters["@App_ID"].Value = wApp_ID;
                        mCmd1.Parameters["@w_Stage"].Value = RuleStage;

                        mCmd1.CommandText = sb.ToString();
                        objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                    }
                    else if (wActionID == 2)
                    {
                        // APPROVE - LEAVE
                        sb.Remove(0, sb.Length);
                        // Approval is the only branch that sets Approved_Flag to 'Y'; the other
                        // actions leave it unchanged.
                        sb.Append(" Update Workflow_log Set Viewed_Flag='Y', Approved_Flag='Y',WorkLogDate=?,WorkLogTime=?,Feedback_Apr=? ");
                        sb.Append(" Where WorkModule_ID =? And App_ID =? and w_Stage =? ");

                        mCmd1.Parameters.Clear();

                        mCmd1.Parameters.Add("@WorkLogDate", OleDbType.Date);
                        mCmd1.Parameters.Add("@WorkLogTime", OleDbType.DBTime);
                        mCmd1.Parameters.Add("@Feedback_Apr", OleDbType.VarChar);
                        mCmd1.Parameters.Add("@WorkModule_ID", OleDbType.Integer);
                        mCmd1.Parameters.Add("@App_ID", OleDbType.Integer);
                        mCmd1.Parameters.Add("@w_Stage", OleDbType.Integer);

                        mCmd1.Parameters["@WorkLogDate"].Value = DateTime.Now.Date;
                        mCmd1.Parameters["@WorkLogTime"].Value = DateTime.Now.TimeOfDay;
                        mCmd1.Parameters["@Feedback_Apr"].Value = _Feedback_Apr;
                        mCmd1.Parameters["@WorkModule_ID"].Value = wWorkModule_ID;
                        mCmd1.Parameters["@App_ID"].Value = wApp_ID;
                        mCmd1.Parameters["@w_Stage"].Value = RuleStage;

                        mCmd1.CommandText = sb.ToString();
                        objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                    }
                    else if (wActionID == 3)
                    {
                        // REJECT - LEAVE
                        sb.Remove(0, sb.Length);
                        // Reject writes the same columns as query. The two are told apart only by
                        // the Action_ID stored by the close-out update above.
                        sb.Append(" Update Workflow_log Set Viewed_Flag='Y', WorkLogDate=?,WorkLogTime=?,Feedback_Apr=? ");
                        sb.Append(" Where WorkModule_ID =? And App_ID =? and w_Stage =? ");
                        
                        mCmd1.Parameters.Clear();

                        mCmd1.Parameters.Add("@WorkLogDate", OleDbType.Date);
                        mCmd1.Parameters.Add("@WorkLogTime", OleDbType.DBTime);
                        mCmd1.Parameters.Add("@Feedback_Apr", OleDbType.VarChar);
                        mCmd1.Parameters.Add("@WorkModule_ID", OleDbType.Integer);
                        mCmd1.Parameters.Add("@App_ID", OleDbType.Integer);
                        mCmd1.Parameters.Add("@w_Stage", OleDbType.Integer);

                        mCmd1.Parameters["@WorkLogDate"].Value = DateTime.Now.Date;
                        mCmd1.Parameters["@WorkLogTime"].Value = DateTime.Now.TimeOfDay;
                        mCmd1.Parameters["@Feedback_Apr"].Value = _Feedback_Apr;
                        mCmd1.Parameters["@WorkModule_ID"].Value = wWorkModule_ID;
                        mCmd1.Parameters["@App_ID"].Value = wApp_ID;
                        mCmd1.Parameters["@w_Stage"].Value = RuleStage;

                        mCmd1.CommandText = sb.ToString();
                        objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                    }
                    else if (wActionID == 4)
                    {
                        // COMMENTS - LEAVE

                        sb.Remove(0, sb.Length);
                        // Comments leave Viewed_Flag and Approved_Flag untouched, and refresh only
                        // the timestamp and feedback.
                        sb.Append(" Update Workflow_log Set WorkLogDate=?,WorkLogTime=?,Feedback_Apr=? ");
                        sb.Append(" Where WorkModule_ID =? And App_ID =? and w_Stage =? ");

                        mCmd1.Parameters.Clear();

                        mCmd1.Parameters.Add("@WorkLogDate", OleDbType.Date);
                        mCmd1.Parameters.Add("@WorkLogTime", OleDbType.DBTime);
                        mCmd1.Parameters.Add("@Feedback_Apr", OleDbType.VarChar);
                        mCmd1.Parameters.Add("@WorkModule_ID", OleDbType.Integer);
                        mCmd1.Parameters.Add("@App_ID", OleDbType.Integer);
                        mCmd1.Parameters.Add("@w_Stage", OleDbType.Integer);

                        mCmd1.Parameters["@WorkLogDate"].Value = DateTime.Now.Date;
                        mCmd1.Parameters["@WorkLogTime"].Value = DateTime.Now.TimeOfDay;
                        mCmd1.Parameters["@Feedback_Apr"].Value = _Feedback_Apr;
                        mCmd1.Parameters["@WorkModule_ID"].Value = wWorkModule_ID;
                        mCmd1.Parameters["@App_ID"].Value = wApp_ID;
                        mCmd1.Parameters["@w_Stage"].Value = RuleStage;

                        mCmd1.CommandText = sb.ToString();

                        objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                    }
                    // E-mail bookkeeping runs after all table updates, so an exception thrown here
                    // still reaches the rollback below.
                    if (_AllowEmailAutoApprove)
                    {
                        EmailApproveLog objEmail = new EmailApproveLog(mProvider);
                        string appStatus = "";
                        // When _GUID is non-empty, the existing e-mail record is closed. Its
                        // status is 'A' for approve, 'R' for reject, and empty for any other
                        // action code.
                        if (this._GUID != "")
                        {
                            if (wActionID == 2)
                            {
                                appStatus = "A";
                            }
                            else if (wActionID == 3)
                            {
                                appStatus = "R";
                            }
                            objEmail.AppStatus = appStatus;
                            objEmail.AppRemark = _Feedback_Apr;
                            // IsClosed 1 marks the record identified by _GUID as finished, with
                            // the approver's remark.
                            objEmail.IsClosed = 1;
                            objEmail.EmId = this._GUID;
                            objEmail.UpdateEmailApproveLog();
                        }

                        // A new open record is created for the next approver only while the
                        // workflow continues. The same objEmail is reused, so status, remark and
                        // IsClosed are reset before saving.
                        if (!_WorkflowCompleted)
                        {
                            objEmail.AppId = wApp_ID;
                            objEmail.AprEmp_code = _ApproverID;
                            objEmail.WorkModule_id = wWorkModule_ID;
                            objEmail.AppStatus = "";
                            objEmail.AppRemark = "";
                            objEmail.IsClosed = 0;
                            if (objEmail.SaveEmailApproveLog())
                            {
                                // _NewGUID is assigned only after a successful save, so a failed
                                // save leaves its earlier value in place.
                                _NewGUID = objEmail.EmId;
                            }
                        }

                    }


                }

                return true;
            }
            catch (Exception ex)
            {
                // Exceptions from the lookups, statements or e-mail log all land here. The
                // rollback goes through objDB, and the exception is kept in the ex field for the
                // caller, who only sees false.
                objDB.RollbackTrans(true);

                this.ex = ex;
                return false;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Performs the same routing step as AddWorkflowLogOld but without the final-action option.
        /// GetApprover is always asked with false, and _WorkflowCompleted is never forced here, so
        /// whether a next-stage row is added depends only on that field's current value. On failure
        /// it rolls back through the wtr1 transaction passed by reference.
        /// </summary>
        public bool AddWorkflowLog_(int wApp_ID, int empCode, int wWorkModule_ID, int wActionID, DateTime wApp_Date, int RuleStage, ref OleDbConnection wTransCon, ref OleDbTransaction wtr1)
        {

            // As in the other method, mCmd1 is the single holder reused for every statement's text
            // and parameters.
            BraneBex.GetCommand(ref mCmd1);

            int w_Stage = 0;
            sb = new StringBuilder();

            try
            {

                // A false result skips all writes and still returns true. Only a zero stage or an
                // exception yields false.
                if (GetApprover(wWorkModule_ID, RuleStage, empCode, wActionID, ref OnActionStage, false))
                {
                    w_Stage = OnActionStage;

                    // A zero stage returns false before any statement runs.
                    if (w_Stage == 0)
                    {

                        return false;
                    }

                    // The next-stage row and the new e-mail record both depend on this field,
                    // which this method only reads.
                    if (!_WorkflowCompleted)
                    {
                        // Only modules 7 and 19 get a question sheet. A lookup result of 0 becomes
                        // null so that DBNull is written, and every other module clears the field.
                        if (wWorkModule_ID == 19 || wWorkModule_ID == 7)
                        {
                            _QSheet_Id = GetQuestionSheetId(wWorkModule_ID, _ApproverID, empCode, 0);
                            if (_QSheet_Id == 0)
                                _QSheet_Id = null;
                        }
                        else
                            this._QSheet_Id = null;

                        // CHECK IF  RECORD ALREADY EXISTS
                        if (Validate_WorkflowLog(wWorkModule_ID, wApp_ID, w_Stage))
                        {

                            // INSERT INTO ROUTING LOG FOR NEXT APPROVER
                            sb.Remove(0, sb.Length);
                            // Inserted only when Validate_WorkflowLog returns true for this
                            // module, application and next stage. The row opens the next step as
                            // enabled, unapproved and unviewed, with Action_ID 0.
                            sb.Append(" INSERT INTO WorkFlow_Log ");
                            sb.Append(" (App_ID,WorkModule_ID,w_Stage,App_Date,Apr_Emp_Code,Action_ID,");
                            sb.Append(" Exp_Date,Enabled_Flag,Approved_Flag,emp_code,Viewed_Flag,WorkLogDate,");
                            sb.Append(" WorkLogTime, QSheet_Id) VALUES ");
                            // Placeholders are positional, so the Add calls below must keep the
                            // column list order.
                            sb.Append(" (?,?,?,?,?,?, ");
                            sb.Append(" ?,?,?,?,?,?,?,?)");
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
                            mCmd1.Parameters.Add("@WorkLogTime", OleDbType.DBTime);
                            mCmd1.Parameters.Add("@QSheet_Id", OleDbType.Integer);
                            mCmd1.Parameters["@QSheet_Id"].IsNullable = true;

                            mCmd1.Parameters["@App_ID"].Value = wApp_ID;
                            mCmd1.Parameters["@WorkModule_ID"].Value = wWorkModule_ID;
                            mCmd1.Parameters["@w_Stage"].Value = w_Stage;
                            mCmd1.Parameters["@App_Date"].Value = wApp_Date;
                            mCmd1.Parameters["@Apr_Emp_Code"].Value = _ApproverID;
                            mCmd1.Parameters["@Action_ID"].Value = 0;
                            // For example, an application dated day D with _TimeLimit 5 gets an
                            // expiry of D+5.
                            mCmd1.Parameters["@Exp_Date"].Value = wApp_Date.AddDays(_TimeLimit);
                            mCmd1.Parameters["@Enabled_Flag"].Value = "Y";
                            mCmd1.Parameters["@Approved_Flag"].Value = "N";
                            mCmd1.Parameters["@emp_code"].Value = empCode;
                            mCmd1.Parameters["@Viewed_Flag"].Value = "N";
                            mCmd1.Parameters["@WorkLogDate"].Value = DateTime.Now.Date;
                            mCmd1.Parameters["@WorkLogTime"].Value = DateTime.Now.TimeOfDay;

                            // Null covers both other modules and a lookup result of 0.
                            if (_QSheet_Id != null)
                                mCmd1.Parameters["@QSheet_Id"].Value = Convert.ToInt32(_QSheet_Id);
                            else
                                mCmd1.Parameters["@QSheet_Id"].Value = DBNull.Value;

                            objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                        }
                    }

                    //UPDATE CURRENT ROUTING RECORD
                    //UPDATE Action_Id (APPROVED /REJECTED) & Enabled_Flag to N
                    sb.Remove(0, sb.Length);
                    // Disables the RuleStage row and records the action taken, whether or not a
                    // next-stage row was inserted above.
                    sb.Append(" Update Workflow_log Set Enabled_Flag='N',Action_ID=?,WorkLogDate=?,WorkLogTime=? ");
                    sb.Append(" Where WorkModule_ID =? And App_ID =? and w_Stage =? ");
                    mCmd1.CommandText = sb.ToString();

                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@Action_ID", OleDbType.Integer);
                    mCmd1.Parameters.Add("@WorkLogDate", OleDbType.Date);
                    mCmd1.Parameters.Add("@WorkLogTime", OleDbType.DBTime);
                    mCmd1.Parameters.Add("@WorkModule_ID", OleDbType.Integer);
                    mCmd1.Parameters.Add("@App_ID", OleDbType.Integer);
                    mCmd1.Parameters.Add("@w_Stage", OleDbType.Integer);

                    mCmd1.Parameters["@Action_ID"].Value = wActionID;
                    mCmd1.Parameters["@WorkLogDate"].Value = DateTime.Now.Date;
                    mCmd1.Parameters["@WorkLogTime"].Value = DateTime.Now.TimeOfDay;
                    mCmd1.Parameters["@WorkModule_ID"].Value = wWorkModule_ID;
                    mCmd1.Parameters["@App_ID"].Value = wApp_ID;
                    mCmd1.Parameters["@w_Stage"].Value = RuleStage;

                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                    // The action code selects a second update on the current-stage row. Only codes
                    // 1 to 4 trigger one, and each of those stores _Feedback_Apr.
                    if (wActionID == 0)
                    {
                        // Pending - add nothing here, as already added to wf_log
                    }
                    else if (wActionID == 1)
                    {
                        // Query - LEAVE/ESS APPLCN
                        sb.Remove(0, sb.Length);
                        sb.Append(" Update Workflow_log Set Viewed_Flag='Y',WorkLogDate=?,WorkLogTime=?,Feedback_Apr=? ");
                        sb.Append(" Where WorkModule_ID =? And App_ID =? and w_Stage =? ");

                        mCmd1.Parameters.Clear();
                        
                        
                        mCmd1.Parameters.Add("@WorkLogDate", OleDbType.Date);
                        mCmd1.Parameters.Add("@WorkLogTime", OleDbType.DBTime);
                        mCmd1.Parameters.Add("@Feedback_Apr", OleDbType.VarChar);
                        mCmd1.Parameters.Add("@WorkModule_ID", OleDbType.Integer);
                        mCmd1.Parameters.Add("@App_ID", OleDbType.Integer);
                        mCmd1.Parameters.Add("@w_Stage", OleDbType.Integer);

                        mCmd1.Parameters["@WorkLogDate"].Value = DateTime.Now.Date;
                        mCmd1.Parameters["@WorkLogTime"].Value = DateTime.Now.TimeOfDay;
                        mCmd1.Parameters["@Feedback_Apr"].Value = _Feedback_Apr;
                        mCmd1.Parameters["@WorkModule_ID"].Value = wWorkModule_ID;
                        mCmd1.Parameters["@App_ID"].Value = wApp_ID;
                        mCmd1.Parameters["@w_Stage"].Value = RuleStage;
                        mCmd1.CommandText = sb.ToString();

                        objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                    }
                    else if (wActionID == 2)
                    {
                        // APPROVE - LEAVE
                        sb.Remove(0, sb.Length);
                        // The only branch that marks the row approved.
                        sb.Append(" Update Workflow_log Set Viewed_Flag='Y', Approved_Flag='Y',WorkLogDate=?,WorkLogTime=?,Feedback_Apr=? ");
                        sb.Append(" Where WorkModule_ID =? And App_ID =? and w_Stage =? ");

                        mCmd1.Parameters.Clear();

                        mCmd1.Parameters.Add("@WorkLogDate", OleDbType.Date);
                        mCmd1.Parameters.Add("@WorkLogTime", OleDbType.DBTime);
                        mCmd1.Parameters.Add("@Feedback_Apr", OleDbType.VarChar);
                        mCmd1.Parameters.Add("@WorkModule_ID", OleDbType.Integer);
                        mCmd1.Parameters.Add("@App_ID", OleDbType.Integer);
                        mCmd1.Parameters.Add("@w_Stage", OleDbType.Integer);

                        mCmd1.Parameters["@WorkLogDate"].Value = DateTime.Now.Date;
                        mCmd1.Parameters["@WorkLogTime"].Value = DateTime.Now.TimeOfDay;
                        mCmd1.Parameters["@Feedback_Apr"].Value = _Feedback_Apr;
                        mCmd1.Parameters["@WorkModule_ID"].Value = wWorkModule_ID;
                        mCmd1.Parameters["@App_ID"].Value = wApp_ID;
                        mCmd1.Parameters["@w_Stage"].Value = RuleStage;

                        mCmd1.CommandText = sb.ToString();
                        objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                    }
                    else if (wActionID == 3)
                    {
                        // REJECT - LEAVE
                        sb.Remove(0, sb.Length);
                        // Same columns as query; reject differs only in the Action_ID already
                        // written.
                        sb.Append(" Update Workflow_log Set Viewed_Flag='Y', WorkLogDate=?,WorkLogTime=?,Feedback_Apr=? ");
                        sb.Append(" Where WorkModule_ID =? And App_ID =? and w_Stage =? ");

                        mCmd1.Parameters.Clear();

                        mCmd1.Parameters.Add("@WorkLogDate", OleDbType.Date);
                        mCmd1.Parameters.Add("@WorkLogTime", OleDbType.DBTime);
                        mCmd1.Parameters.Add("@Feedback_Apr", OleDbType.VarChar);
                        mCmd1.Parameters.Add("@WorkModule_ID", OleDbType.Integer);
                        mCmd1.Parameters.Add("@App_ID", OleDbType.Integer);
                        mCmd1.Parameters.Add("@w_Stage", OleDbType.Integer);

                        mCmd1.Parameters["@WorkLogDate"].Value = DateTime.Now.Date;
                        mCmd1.Parameters["@WorkLogTime"].Value = DateTime.Now.TimeOfDay;
                        mCmd1.Parameters["@Feedback_Apr"].Value = _Feedback_Apr;
                        mCmd1.Parameters["@WorkModule_ID"].Value = wWorkModule_ID;
                        mCmd1.Parameters["@App_ID"].Value = wApp_ID;
                        mCmd1.Parameters["@w_Stage"].Value = RuleStage;
                        mCmd1.CommandText = sb.ToString();

                        objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                    }
                    else if (wActionID == 4)
                    {
                        // COMMENTS - LEAVE

                        sb.Remove(0, sb.Length);
                        // Refreshes only the timestamp and feedback, leaving both flags as they
                        // were.
                        sb.Append(" Update Workflow_log Set WorkLogDate=?,WorkLogTime=?,Feedback_Apr=? ");
                        sb.Append(" Where WorkModule_ID =? And App_ID =? and w_Stage =? ");

                        mCmd1.Parameters.Clear();

                        mCmd1.Parameters.Add("@WorkLogDate", OleDbType.Date);
                        mCmd1.Parameters.Add("@WorkLogTime", OleDbType.DBTime);
                        mCmd1.Parameters.Add("@Feedback_Apr", OleDbType.VarChar);
                        mCmd1.Parameters.Add("@WorkModule_ID", OleDbType.Integer);
                        mCmd1.Parameters.Add("@App_ID", OleDbType.Integer);
                        mCmd1.Parameters.Add("@w_Stage", OleDbType.Integer);

                        mCmd1.Parameters["@WorkLogDate"].Value = DateTime.Now.Date;
                        mCmd1.Parameters["@WorkLogTime"].Value = DateTime.Now.TimeOfDay;
                        mCmd1.Parameters["@Feedback_Apr"].Value = _Feedback_Apr;
                        mCmd1.Parameters["@WorkModule_ID"].Value = wWorkModule_ID;
                        mCmd1.Parameters["@App_ID"].Value = wApp_ID;
                        mCmd1.Parameters["@w_Stage"].Value = RuleStage;
                        mCmd1.CommandText = sb.ToString();

                        objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                    }
                    // Closes the e-mail record named by _GUID with 'A', 'R' or an empty status. If
                    // the workflow continues, it then opens a new record for the next approver.
                    if (_AllowEmailAutoApprove)
                    {
                        EmailApproveLog objEmail = new EmailApproveLog(mProvider);
                        string appStatus = "";
                        if (this._GUID != "")
                        {
                            if (wActionID == 2)
                            {
                                appStatus = "A";
                            }
                            else if (wActionID == 3)
                            {
                                appStatus = "R";
                            }
                            objEmail.AppStatus = appStatus;
                            objEmail.AppRemark = _Feedback_Apr;
                            objEmail.IsClosed = 1;
                            objEmail.EmId = this._GUID;
                            objEmail.UpdateEmailApproveLog();
                        }

                        // objEmail is reused, so its status, remark and IsClosed are reset before
                        // the new record is saved.
                        if (!_WorkflowCompleted)
                        {
                            objEmail.AppId = wApp_ID;
                            objEmail.AprEmp_code = _ApproverID;
                            objEmail.WorkModule_id = wWorkModule_ID;
                            objEmail.AppStatus = "";
                            objEmail.AppRemark = "";
                            objEmail.IsClosed = 0;
                            if (objEmail.SaveEmailApproveLog())
                            {
                                // Assigned only on a successful save; otherwise _NewGUID keeps its
                                // previous value.
                                _NewGUID = objEmail.EmId;
                            }
                        }

                    }

                }

                return true;
            }
            catch (Exception ex)
            {
                // Rolls back through the transaction object handed in by the caller, then keeps
                // the exception in ex and returns false.
                wtr1.Rollback();
                this.ex = ex;
                return false;
            }
            finally
            {
            }
        }




    }
}
