/*
 * Records approver reassignments in an approval workflow, applies them to the workflow tables, and
 * builds the list queries that pages bind to grids. A caller sets the properties and calls
 * SaveWorkLoadMast. It writes a WorkLoad_Mast row, then ApproverTransfer rewrites Workflow_Empinfo
 * and pending Workflow_Log rows through the same DB transaction, which is committed only when
 * every step finishes without an exception. For flag "T" the affected employees are first copied
 * to WorkLoad_Trans so that a later "R" call can hand them back, and both "P" and "R" delete those
 * copies. ApproverList and WorkLoadMastList only fill a SqlDataSource with query text, a parameter
 * and the connection string. All SQL uses OLE DB positional ? placeholders, so the order in which
 * parameters are added, not their names, decides what each placeholder receives.
 */
using System;
using System.Data;
using System.Text;
using System.Data.OleDb;
using PelriZa;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI.WebControls;
using TorriTix;
using System.Web;
using PelriZa.Interface;
using WebConnection;

namespace SpineWorkFlow
{
    /// <summary>
    /// Holds one workload record's values between the property setters and SaveWorkLoadMast. The sb
    /// builder and the mCmd1 command are shared by every method, so each method rebuilds or refills
    /// them before use.
    /// </summary>
    public class WorkLoad
    {
        private int _WorkLoadId = 0;
        private DateTime _TransDt, _TransTime;
        private int _Apr_Level_Id = 0;
        private int _OldApr_EmpCode = 0;
        private int _NewApr_EmpCode = 0;
        /// <summary>
        /// The code branches on "T", "P" and "R". Any other value writes or updates the master row,
        /// passes through ApproverTransfer without touching other tables, and still commits.
        /// </summary>
        private string _AprFlag = "";
        /// <summary>
        /// Written as given into the master row, and in the "R" path also onto the original master
        /// row after the revert.
        /// </summary>
        private string _IsRevoke = "";

        private int _Apr_emp_code = 0;

        private OleDbConnection mCon;
        private OleDbCommand mCmd1;
        private StringBuilder sb;
        /// <summary>
        /// The same string is passed to the database factory and used as the SqlDataSource
        /// connection string in the list methods, so it must be a valid OLE DB connection string.
        /// </summary>
        string mProvider = "";
        /// <summary>
        /// The single IDatabase that owns the transaction. SaveWorkLoadMast opens it, and
        /// ApproverTransfer's writes go through it so they commit or roll back together with the
        /// master row.
        /// </summary>
        IDatabase DB = null;
        public WorkLoad(string mProvider)
        {
            this.mProvider = mProvider;
            DB = PelriZa.Factory.GalroNor.CreateFactory(this.mProvider);
        }

        public int WorkLoadId
        { get { return _WorkLoadId; } set { _WorkLoadId = value; } }
        public DateTime TransDt
        { get { return _TransDt; } set { _TransDt = value; } }
        public DateTime TransTime
        { get { return _TransTime; } set { _TransTime = value; } }
        public int ApproverLevelId
        { get { return _Apr_Level_Id; } set { _Apr_Level_Id = value; } }
        public int OldApproverCode
        { get { return _OldApr_EmpCode; } set { _OldApr_EmpCode = value; } }
        public int NewApproverCode
        { get { return _NewApr_EmpCode; } set { _NewApr_EmpCode = value; } }
        public string AprFlag
        { get { return _AprFlag; } set { _AprFlag = value; } }
        public int ApproverEmpCode
        { get { return _Apr_emp_code; } set { _Apr_emp_code = value; } }
        public string IsRevoke
        { get { return _IsRevoke; } set { _IsRevoke = value; } }

        /// <summary>
        /// Set by SaveWorkLoadMast for "P" and "R", then read by ApproverTransfer to decide whether
        /// the WorkLoad_Trans copies are deleted.
        /// </summary>
        bool ChangeToPermanent = false;
        /// <summary>
        /// Returns true only when the master row write and every ApproverTransfer step succeed and
        /// the transaction commits. Otherwise it rolls back and returns false; exceptions never
        /// escape to the caller.
        /// </summary>
        public bool SaveWorkLoadMast()
        {
            int val = 0, valpermanent = 0;
            try
            {
                sb = new StringBuilder();
                BraneBex.GetCommand(ref mCmd1);
                // "P" and "R" always insert a fresh master row instead of updating, so the
                // workload being made permanent or reverted keeps its own row and the new row
                // records this action.
                if (_AprFlag == "P" || _AprFlag == "R")
                { ChangeToPermanent = true; }
                // A zero id means the record has never been saved, so it is inserted. A nonzero id
                // with "T" or any other flag updates that row in place.
                if (_WorkLoadId == 0 || ChangeToPermanent == true)
                {
                    sb.Append(" Insert into WorkLoad_Mast (TransDt,TransTime,");
                    sb.Append(" Apr_Level_Id,OldApr_EmpCode,NewApr_EmpCode,AprFlag,IsRevoke,WorkLoadId)");
                    sb.Append(" Values (?, ?, ?, ?, ?, ?, ?, ?) ");
                    // The id for the new row comes from DbCommon.GetMaxID on
                    // WorkLoad_Mast.WorkLoadId and is read before the transaction begins.
                    val = DbCommon.GetMaxID("WorkLoad_Mast", "WorkLoadId", mProvider);
                    // Keeps the id of the workload being acted on, because ApproverTransfer must
                    // look up and delete WorkLoad_Trans rows under that id, not the new one.
                    if (ChangeToPermanent == true)
                    { valpermanent = _WorkLoadId; }
                    // The new id goes into the field so that the @WorkLoadId parameter below
                    // writes it into the inserted row.
                    _WorkLoadId = val;
                }
                else
                {
                    sb.Append(" Update WorkLoad_Mast Set TransDt=?, TransTime=?,");
                    sb.Append(" Apr_Level_Id=?, OldApr_EmpCode=?, NewApr_EmpCode=?,");
                    sb.Append(" AprFlag=?, IsRevoke=? Where WorkLoadId=? ");
                }
                // Both statements put WorkLoadId in the last position (last insert column, or the
                // WHERE of the update), so one parameter list in one order serves either
                // statement.
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();

                // These Add calls must follow the order of the ? placeholders in the SQL above.
                // Renaming a parameter has no effect on binding, but reordering the calls breaks
                // it.
                mCmd1.Parameters.Add("@TransDt", OleDbType.Date);
                // TransTime takes its OleDbType from BraneBex.OleDbDateTime() rather than a fixed
                // type, unlike TransDt.
                mCmd1.Parameters.Add("@TransTime", BraneBex.OleDbDateTime());
                mCmd1.Parameters.Add("@Apr_Level_Id", OleDbType.Integer);
                mCmd1.Parameters.Add("@OldApr_EmpCode", OleDbType.Integer);
                mCmd1.Parameters.Add("@NewApr_EmpCode", OleDbType.Integer);
                mCmd1.Parameters.Add("@AprFlag", OleDbType.VarChar);
                mCmd1.Parameters.Add("@IsRevoke", OleDbType.VarChar);
                mCmd1.Parameters.Add("@WorkLoadId", OleDbType.Integer);
               


                mCmd1.Parameters["@TransDt"].Value = _TransDt;
                mCmd1.Parameters["@TransTime"].Value = _TransTime;
                mCmd1.Parameters["@Apr_Level_Id"].Value = _Apr_Level_Id;
                mCmd1.Parameters["@OldApr_EmpCode"].Value = _OldApr_EmpCode;
                mCmd1.Parameters["@NewApr_EmpCode"].Value = _NewApr_EmpCode;
                mCmd1.Parameters["@AprFlag"].Value = _AprFlag;
                mCmd1.Parameters["@IsRevoke"].Value = _IsRevoke;
                mCmd1.Parameters["@WorkLoadId"].Value = _WorkLoadId;
                
                // The transaction starts only after the parameters are set. Every DB.ExecTrans
                // from here on, including those inside ApproverTransfer, belongs to it until the
                // commit or rollback below.
                DB.BeginTrans();
                val = DB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                // Restores the original id for the "P"/"R" path. Example: workload 7 is made
                // permanent, and GetMaxID yields 12. Row 12 is inserted, then _WorkLoadId goes
                // back to 7, so ApproverTransfer deletes the WorkLoad_Trans rows of 7, and the
                // object reports 7 afterwards.
                if (ChangeToPermanent == true)
                { _WorkLoadId = valpermanent; }
                // ApproverTransfer catches its own exceptions and returns false, so any failure
                // there also rolls back the master row written above.
                if (ApproverTransfer(_WorkLoadId, _Apr_Level_Id, _OldApr_EmpCode, _NewApr_EmpCode) == true)
                {
                    DB.CommitTrans(true);
                    return true;
                }
                else
                {
                    DB.RollbackTrans(true);
                    return false;
                }

            }
            catch (Exception)
            {
                // Reached for exceptions before or after BeginTrans, such as a failed GetMaxID or
                // a failed insert; the caller only sees false.
                DB.RollbackTrans(true);
                return false;
            }
        }

        /// <summary>
        /// The ids come from the arguments, while the flag, ChangeToPermanent, _IsRevoke and
        /// _WorkLoadId are read from fields. Writes go through DB's open transaction, and the
        /// method returns false on any exception so that SaveWorkLoadMast rolls back.
        /// </summary>
        bool ApproverTransfer(int WorkLoadId, int ApproverLevelId, int OldApprover, int NewApprover)
        {
            try
            {
                sb = new StringBuilder();
                DataSet objDs = new DataSet(), objDsWorkFlow_Log = new DataSet();

                // A second IDatabase from the factory, used only for the two employee lookups. The
                // workflow_log module lists and all writes go through DB.
                IDatabase DBQuery = PelriZa.Factory.GalroNor.CreateFactory(mProvider);

                int val = 0, i = 0, j = 0;
                BraneBex.GetCommand(ref mCmd1);

                // "T" and "P" share the reassignment of Workflow_Empinfo and Workflow_Log; only
                // "T" first takes a copy of the affected employees.
                if (_AprFlag == "T" || _AprFlag == "P")  // T Transfer
                {
                    if (_AprFlag == "T")
                    {
                        sb.Remove(0, sb.Length);
                        // Finds employees whose approver at this level is the outgoing one,
                        // skipping the incoming approver's own row. Example: employees 101 and 102
                        // report to approver 50 and the new approver is 102, so only 101 is
                        // returned.
                        sb.Append(" Select Emp_Code,Apr_Emp_Code from Workflow_Empinfo");
                        sb.Append(" Where Apr_Level_Id=? and Apr_Emp_Code=? and Emp_Code <> ? ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();

                        mCmd1.Parameters.Add("@Apr_Level_Id", OleDbType.Integer);
                        mCmd1.Parameters.Add("@Apr_Emp_Code", OleDbType.Integer);
                        mCmd1.Parameters.Add("@Emp_Code", OleDbType.Integer);

                        mCmd1.Parameters["@Apr_Level_Id"].Value = ApproverLevelId;
                        mCmd1.Parameters["@Apr_Emp_Code"].Value = OldApprover;
                        mCmd1.Parameters["@Emp_Code"].Value = NewApprover;

                        objDs = DBQuery.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                        sb.Remove(0, sb.Length);
                        sb.Append(" Insert into WorkLoad_Trans (WorkLoadID,emp_code,Apr_emp_code)");
                        sb.Append(" VALUES (? , ?, ?)");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();

                        mCmd1.Parameters.Add("@WorkLoadID", OleDbType.Integer);
                        mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                        mCmd1.Parameters.Add("@Apr_Emp_Code", OleDbType.Integer);

                        // Only a null dataset is guarded; a non-null one is assumed to hold the
                        // result in table 0.
                        if (objDs != null)
                        {
                            for (i = 0; i < objDs.Tables[0].Rows.Count; i++)
                            {
                                mCmd1.Parameters["@WorkLoadID"].Value = WorkLoadId;
                                mCmd1.Parameters["@emp_code"].Value = Convert.ToInt32(objDs.Tables[0].Rows[i]["Emp_Code"]);
                                // Each copy records the outgoing approver. A later "R" call finds
                                // these rows by matching that value against its own NewApprover.
                                mCmd1.Parameters["@Apr_Emp_Code"].Value = OldApprover;

                                DB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                            }
                            // Drops the lookup table once every row has been copied into
                            // WorkLoad_Trans.
                            objDs.Tables.RemoveAt(0);
                        }

                    }

                    sb.Remove(0, sb.Length);
                    sb.Append(" Update Workflow_Empinfo Set ");
                    // Moves every employee at this level from the old approver to the new one and
                    // sets ServiceFlag to 0. Excluding emp_code equal to the new approver keeps
                    // that person from becoming their own approver.
                    sb.Append(" ServiceFlag=?, Apr_Emp_Code=? Where Apr_Level_Id=? and Apr_Emp_Code=? and emp_code <> ? ");
                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@ServiceFlag", OleDbType.TinyInt).Value = 0;
                    mCmd1.Parameters.Add("@Apr_Emp_Code", OleDbType.Integer);
                    mCmd1.Parameters.Add("@Apr_Level_Id", OleDbType.Integer);
                    mCmd1.Parameters.Add("@Apr_Emp_Code1", OleDbType.Integer);
                    mCmd1.Parameters.Add("@Emp_Code", OleDbType.Integer);

                    mCmd1.Parameters["@Apr_Emp_Code"].Value = NewApprover;
                    mCmd1.Parameters["@Apr_Level_Id"].Value = ApproverLevelId;
                    mCmd1.Parameters["@Apr_Emp_Code1"].Value = OldApprover;
                    mCmd1.Parameters["@Emp_Code"].Value = NewApprover;

                    DB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);


                    sb.Remove(0, sb.Length);
                    // The pending log update below runs once per distinct workmodule_id found
                    // here, in ascending order.
                    sb.Append(" select distinct workmodule_id from workflow_log order by workmodule_id ");
                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();

                    objDsWorkFlow_Log = DB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                    if (objDsWorkFlow_Log != null)
                    {
                        sb.Remove(0, sb.Length);
                        // Only SqlServer, MySQL and MsAccess have a case here; for any other
                        // database type no Workflow_Log row is changed, and the method still
                        // returns true.
                        switch (BraneBex.GDatabaseType)
                        {
                            case (int)BraneBex.GetDatabaseType.SqlServer:
                            case (int)BraneBex.GetDatabaseType.MySQL:
                                if (BraneBex.GDatabaseType == (int)BraneBex.GetDatabaseType.MySQL)
                                {
                                    // MySQL joins the rule before SET: it has no UPDATE ... FROM.
                                    sb.Append(" Update Workflow_Log INNER JOIN WorkFlow_Rule ON WorkFlow_Log.WorkModule_ID = WorkFlow_Rule.WorkModule_ID AND WorkFlow_Log.w_Stage = WorkFlow_Rule.w_Stage ");
                                    sb.Append(" Set Apr_Emp_Code = ?, Apr_Emp_Code_Actual= ?,  AvlbApproverList = Replace(AvlbApproverList, ? , ?) ");
                                }
                                else
                                {
                                // SQL Server form: UPDATE ... SET ... FROM with the join, keeping
                                // the same placeholder order as the MySQL form above it.
                                sb.Append(" Update Workflow_Log Set Apr_Emp_Code = ?, Apr_Emp_Code_Actual= ?,  AvlbApproverList = Replace(AvlbApproverList, ? , ?) ");
                                sb.Append(" FROM Workflow_Log  ");
                                sb.Append(" INNER JOIN WorkFlow_Rule ON WorkFlow_Log.WorkModule_ID = WorkFlow_Rule.WorkModule_ID AND WorkFlow_Log.w_Stage = WorkFlow_Rule.w_Stage ");
                                }
                                // Limits the change to pending steps (action_id 0) in this module
                                // that are still with the old approver, and to applications that
                                // the subquery finds at this level whose applicant is not the new
                                // approver.
                                sb.Append(" Where WorkFlow_Log.workmodule_id = ? And action_id=0 And Apr_Emp_Code = ? AND APP_ID IN ( ");
                                switch (BraneBex.GDatabaseType)
                                {
                                    case (int)BraneBex.GetDatabaseType.MySQL:
                                    // MySQL rejects an UPDATE whose subquery reads the table being
                                    // updated directly, and wrapping the subquery in a derived
                                    // table is the accepted way around that. SQL Server takes the
                                    // same wrapping unchanged.
                                    case (int)BraneBex.GetDatabaseType.SqlServer: sb.Append(" SELECT * FROM ("); break;
                                }
                                sb.Append(" SELECT DISTINCT app_id ");
                                sb.Append(" FROM WorkFlow_Log ,WorkFlow_Rule ");
                                sb.Append(" Where WorkFlow_Log.WorkModule_ID = WorkFlow_Rule.WorkModule_ID ");
                                sb.Append(" AND WorkFlow_Log.w_Stage = WorkFlow_Rule.w_Stage ");
                                sb.Append(" And Apr_Emp_Code = ? ");
                                sb.Append(" AND Apr_level_id = ? ");
                                sb.Append(" AND action_id = 0 AND WorkFlow_Log.emp_code <> ? AND WorkFlow_Log.workmodule_id = ? ) ");
                                switch (BraneBex.GDatabaseType)
                                {
                                    case (int)BraneBex.GetDatabaseType.MySQL:
                                    case (int)BraneBex.GetDatabaseType.SqlServer: sb.Append("  AS app_id) "); break;
                                }
                                // The outer level filter applies to the rows being updated; the
                                // one inside the subquery only selects which applications qualify.
                                sb.Append(" AND Apr_level_id = ? ");
                                mCmd1.CommandText = sb.ToString();
                                mCmd1.Parameters.Clear();
                                // Eleven parameters in placeholder order: the four SET values,
                                // then module and old approver from the outer WHERE, then four
                                // subquery values, then the outer level.
                                mCmd1.Parameters.Add("@Apr_Emp_Code", OleDbType.Integer);
                                mCmd1.Parameters.Add("@Apr_Emp_Code_Actual", OleDbType.Integer);
                                mCmd1.Parameters.Add("@existingApprover", OleDbType.VarChar);
                                mCmd1.Parameters.Add("@RepalceApprover", OleDbType.VarChar);
                                mCmd1.Parameters.Add("@workmodule_id", OleDbType.Integer);
                                mCmd1.Parameters.Add("@OLDApr_Emp_Code", OleDbType.Integer);
                                mCmd1.Parameters.Add("@OldApprover", OleDbType.Integer);
                                mCmd1.Parameters.Add("@Apr_Level_Id", OleDbType.Integer);
                                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                                mCmd1.Parameters.Add("@workmodule_id1", OleDbType.Integer);
                                mCmd1.Parameters.Add("@Apr_Level_Id1", OleDbType.Integer);

                                for (i = 0; i < objDsWorkFlow_Log.Tables[0].Rows.Count; i++)
                                {
                                    mCmd1.Parameters["@Apr_Emp_Code"].Value = NewApprover;
                                    mCmd1.Parameters["@Apr_Emp_Code_Actual"].Value = NewApprover;
                                    // Both ids are wrapped in commas so Replace matches whole
                                    // entries only. Example: old 15 and new 30 turn ",15,22," into
                                    // ",30,22,", while ",115," is left alone because it does not
                                    // contain ",15,".
                                    mCmd1.Parameters["@existingApprover"].Value = "," + OldApprover.ToString() + ",";
                                    mCmd1.Parameters["@RepalceApprover"].Value = "," + NewApprover.ToString() + ",";
                                    mCmd1.Parameters["@workmodule_id"].Value = Convert.ToInt32(objDsWorkFlow_Log.Tables[0].Rows[i]["workmodule_id"]);
                                    mCmd1.Parameters["@OLDApr_Emp_Code"].Value = OldApprover;
                                    mCmd1.Parameters["@OldApprover"].Value = OldApprover;
                                    mCmd1.Parameters["@Apr_Level_Id"].Value = ApproverLevelId;
                                    mCmd1.Parameters["@emp_code"].Value = NewApprover;
                                    mCmd1.Parameters["@workmodule_id1"].Value = Convert.ToInt32(objDsWorkFlow_Log.Tables[0].Rows[i]["workmodule_id"]);
                                    mCmd1.Parameters["@Apr_Level_Id1"].Value = ApproverLevelId;
                                    DB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                                }
                                break;
                            // Access updates a joined select aliased t and puts SET after it, so
                            // the WHERE placeholders come before the SET values. The parameters
                            // below are added in that different order on purpose.
                            case (int)BraneBex.GetDatabaseType.MsAccess:
                                sb.Append(" Update ( ");
                                sb.Append(" Select Apr_Emp_Code,Apr_Emp_Code_Actual,AvlbApproverList From Workflow_Log ");
                                sb.Append(" inner join WorkFlow_Rule on WorkFlow_Log.WorkModule_ID = WorkFlow_Rule.WorkModule_ID ");
                                sb.Append(" AND WorkFlow_Log.w_Stage = WorkFlow_Rule.w_Stage ");
                                sb.Append(" Where WorkFlow_Log.workmodule_id = ? And action_id=0 And Apr_Emp_Code = ? ");
                                sb.Append(" AND APP_ID IN ( ");
                                sb.Append(" SELECT DISTINCT app_id FROM WorkFlow_Log ,WorkFlow_Rule ");
                                sb.Append(" Where WorkFlow_Log.WorkModule_ID = WorkFlow_Rule.WorkModule_ID ");
                                sb.Append(" AND WorkFlow_Log.w_Stage = WorkFlow_Rule.w_Stage ");
                                sb.Append(" And Apr_Emp_Code = ? ");
                                sb.Append(" AND Apr_level_id = ? ");
                                sb.Append(" AND action_id = 0 AND WorkFlow_Log.emp_code <> ? AND WorkFlow_Log.workmodule_id = ? ) ");
                                sb.Append(" AND Apr_level_id = ?) t ");
                                sb.Append(" SET Apr_Emp_Code = ?, Apr_Emp_Code_Actual= ?,  AvlbApproverList = Replace(AvlbApproverList, ? , ?) ");
                                mCmd1.CommandText = sb.ToString();
                                mCmd1.Parameters.Clear();
                                // Same eleven values as the other dialect, reordered: seven filter
                                // values first, then the four SET values.
                                mCmd1.Parameters.Add("@workmodule_id", OleDbType.Integer);
                                mCmd1.Parameters.Add("@OLDApr_Emp_Code", OleDbType.Integer);
                                mCmd1.Parameters.Add("@OldApprover", OleDbType.Integer);
                                mCmd1.Parameters.Add("@Apr_Level_Id", OleDbType.Integer);
                                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                                mCmd1.Parameters.Add("@workmodule_id1", OleDbType.Integer);
                                mCmd1.Parameters.Add("@Apr_Level_Id1", OleDbType.Integer);
                                mCmd1.Parameters.Add("@Apr_Emp_Code", OleDbType.Integer);
                                mCmd1.Parameters.Add("@Apr_Emp_Code_Actual", OleDbType.Integer);
                                mCmd1.Parameters.Add("@existingApprover", OleDbType.VarChar);
                                mCmd1.Parameters.Add("@RepalceApprover", OleDbType.VarChar);

                                for (i = 0; i < objDsWorkFlow_Log.Tables[0].Rows.Count; i++)
                                {
                                    mCmd1.Parameters["@workmodule_id"].Value = Convert.ToInt32(objDsWorkFlow_Log.Tables[0].Rows[i]["workmodule_id"]);
                                    mCmd1.Parameters["@OLDApr_Emp_Code"].Value = OldApprover;
                                    mCmd1.Parameters["@OldApprover"].Value = OldApprover;
                                    mCmd1.Parameters["@Apr_Level_Id"].Value = ApproverLevelId;
                                    mCmd1.Parameters["@emp_code"].Value = NewApprover;
                                    mCmd1.Parameters["@workmodule_id1"].Value = Convert.ToInt32(objDsWorkFlow_Log.Tables[0].Rows[i]["workmodule_id"]);
                                    mCmd1.Parameters["@Apr_Level_Id1"].Value = ApproverLevelId;
                                    mCmd1.Parameters["@Apr_Emp_Code"].Value = NewApprover;
                                    mCmd1.Parameters["@Apr_Emp_Code_Actual"].Value = NewApprover;
                                    mCmd1.Parameters["@existingApprover"].Value = "," + OldApprover.ToString() + ",";
                                    mCmd1.Parameters["@RepalceApprover"].Value = "," + NewApprover.ToString() + ",";
                                    DB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                                }
                                break;
                        }
                    }
                }    // End of "T" or "P"

                else if (_AprFlag == "R")  // Rollback/Revert
                {
                    // Revert path: reads the employees that a "T" transfer under this workload id
                    // copied to WorkLoad_Trans, together with the level stored on that workload's
                    // master row.
                    sb.Remove(0, sb.Length);
                    sb.Append(" Select WorkLoad_Trans.emp_code,WorkLoad_Mast.Apr_Level_Id ");
                    sb.Append(" from WorkLoad_Mast,WorkLoad_Trans Where ");
                    sb.Append(" WorkLoad_Mast.WorkLoadId=WorkLoad_Trans.WorkLoadId ");
                    sb.Append(" And WorkLoad_Trans.WorkLoadID = ? ");
                    sb.Append(" And WorkLoad_Trans.Apr_emp_code= ?");

                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@WorkLoadID", OleDbType.Integer);
                    mCmd1.Parameters.Add("@Apr_Emp_Code", OleDbType.Integer);
                    mCmd1.Parameters["@WorkLoadID"].Value = WorkLoadId;
                    // Matches the approver recorded in WorkLoad_Trans against this call's
                    // NewApprover, so the approver being restored must be passed as NewApprover.
                    mCmd1.Parameters["@Apr_Emp_Code"].Value = NewApprover;
                    objDs = DBQuery.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                    if (objDs != null)
                    {
                        sb.Remove(0, sb.Length);
                        sb.Append(" select distinct workmodule_id from workflow_log order by workmodule_id ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        // The module list is read once, outside the employee loop, and reused for
                        // every employee.
                        objDsWorkFlow_Log = DB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                        // For each recorded employee, first restore the Workflow_Empinfo approver,
                        // then move that employee's pending log steps module by module.
                        for (i = 0; i < objDs.Tables[0].Rows.Count; i++)
                        {
                            sb.Remove(0, sb.Length);
                            sb.Append(" Update Workflow_Empinfo Set ");
                            // Unlike the transfer path, this targets exactly one employee at the
                            // level taken from WorkLoad_Mast, not every employee reporting to an
                            // approver.
                            sb.Append(" ServiceFlag=?, Apr_Emp_Code=? Where Emp_Code =? and Apr_Level_Id=? ");
                            mCmd1.CommandText = sb.ToString();
                            mCmd1.Parameters.Clear();
                            mCmd1.Parameters.Add("@ServiceFlag", OleDbType.Integer).Value = 0;
                            mCmd1.Parameters.Add("@Apr_Emp_Code", OleDbType.Integer);
                            mCmd1.Parameters.Add("@Emp_Code", OleDbType.Integer);
                            mCmd1.Parameters.Add("@Apr_Level_Id", OleDbType.Integer);

                            mCmd1.Parameters["@Apr_Emp_Code"].Value = NewApprover;
                            mCmd1.Parameters["@Emp_Code"].Value = Convert.ToInt32(objDs.Tables[0].Rows[i]["emp_code"]);
                            mCmd1.Parameters["@Apr_Level_Id"].Value = Convert.ToInt32(objDs.Tables[0].Rows[i]["Apr_Level_Id"]);

                            val = DB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                            if (objDsWorkFlow_Log != null)
                            {
                                sb.Remove(0, sb.Length);
                                // This statement has no join to WorkFlow_Rule in the outer update;
                                // the level check happens only inside the subquery.
                                sb.Append(" Update Workflow_Log Set Apr_Emp_Code = ? , Apr_Emp_Code_Actual= ?,  AvlbApproverList = Replace(AvlbApproverList, ? , ?)  ");
                                sb.Append(" Where WorkFlow_Log.workmodule_id = ? and action_id=0 And Apr_Emp_Code=? And APP_ID IN ( ");
                                switch (BraneBex.GDatabaseType)
                                {
                                    case (int)BraneBex.GetDatabaseType.MySQL:
                                    case (int)BraneBex.GetDatabaseType.SqlServer: sb.Append(" SELECT * FROM ("); break;
                                }
                                sb.Append(" SELECT DISTINCT app_id ");
                                sb.Append(" FROM WorkFlow_Log, WorkFlow_Rule ");
                                sb.Append(" Where WorkFlow_Log.WorkModule_ID = WorkFlow_Rule.WorkModule_ID ");
                                sb.Append(" AND WorkFlow_Log.w_Stage = WorkFlow_Rule.w_Stage ");
                                sb.Append(" AND Apr_Emp_Code = ? ");
                                sb.Append(" AND Apr_level_id = ? ");
                                // Matching emp_code to the current employee restricts the revert
                                // to that employee's own applications, where the transfer path
                                // excluded only the new approver.
                                sb.Append(" AND action_id = 0 AND WorkFlow_Log.emp_code = ? AND WorkFlow_Log.workmodule_id = ? ) ");
                                switch (BraneBex.GDatabaseType)
                                {
                                        case (int)BraneBex.GetDatabaseType.MySQL:
                                        case (int)BraneBex.GetDatabaseType.SqlServer: sb.Append("  AS app_id) "); break;
                                }
                                mCmd1.CommandText = sb.ToString();
                                mCmd1.Parameters.Clear();
                                // Ten parameters in placeholder order: four SET values, module and
                                // OldApprover from the outer WHERE, then approver, level, employee
                                // and module for the subquery.
                                mCmd1.Parameters.Add("@Apr_Emp_Code", OleDbType.Integer);
                                mCmd1.Parameters.Add("@Apr_Emp_Code_Actual", OleDbType.Integer);
                                mCmd1.Parameters.Add("@existingApprover", OleDbType.VarChar);
                                mCmd1.Parameters.Add("@RepalceApprover", OleDbType.VarChar);
                                mCmd1.Parameters.Add("@workmodule_id", OleDbType.Integer);
                                mCmd1.Parameters.Add("@OLDApr_Emp_Code", OleDbType.Integer);
                                mCmd1.Parameters.Add("@OldApprover", OleDbType.Integer);
                                mCmd1.Parameters.Add("@Apr_Level_Id", OleDbType.Integer);
                                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                                mCmd1.Parameters.Add("@workmodule_id1", OleDbType.Integer);
                                for (j = 0; j < objDsWorkFlow_Log.Tables[0].Rows.Count; j++)
                                {
                                    mCmd1.Parameters["@Apr_Emp_Code"].Value = NewApprover;
                                    mCmd1.Parameters["@Apr_Emp_Code_Actual"].Value = NewApprover;
                                    // The same comma-wrapped Replace as in the transfer path, with
                                    // this call's OldApprover replaced by its NewApprover in
                                    // AvlbApproverList.
                                    mCmd1.Parameters["@existingApprover"].Value = "," + OldApprover.ToString() + ",";
                                    mCmd1.Parameters["@RepalceApprover"].Value = "," + NewApprover.ToString() + ",";
                                    mCmd1.Parameters["@workmodule_id"].Value = Convert.ToInt32(objDsWorkFlow_Log.Tables[0].Rows[j]["workmodule_id"]);
                                    mCmd1.Parameters["@OLDApr_Emp_Code"].Value = OldApprover;
                                    mCmd1.Parameters["@OldApprover"].Value = OldApprover;
                                    mCmd1.Parameters["@Apr_Level_Id"].Value = ApproverLevelId;
                                    mCmd1.Parameters["@emp_code"].Value = Convert.ToInt32(objDs.Tables[0].Rows[i]["emp_code"]);
                                    mCmd1.Parameters["@workmodule_id1"].Value = Convert.ToInt32(objDsWorkFlow_Log.Tables[0].Rows[j]["workmodule_id"]);
                                    DB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                                }

                            }

                            val = DB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        sb.Remove(0, sb.Length);
                        // Sets IsRevoke on the original master row, since _WorkLoadId was restored
                        // to that id before this method was called.
                        sb.Append(" Update WorkLoad_Mast Set IsRevoke = ? Where WorkLoadId = ?");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        mCmd1.Parameters.Add("@IsRevoke", OleDbType.VarChar);
                        mCmd1.Parameters.Add("@WorkLoadId", OleDbType.Integer);
                        mCmd1.Parameters["@IsRevoke"].Value = _IsRevoke;
                        mCmd1.Parameters["@WorkLoadId"].Value = _WorkLoadId;
                        val = DB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                    }
                }
                // Deletes the copies for both "P" and "R". In the "R" path the lookup above must
                // run before this delete, or no employees would be found to restore.
                if (ChangeToPermanent == true)
                {
                    sb.Remove(0, sb.Length);
                    sb.Append(" Delete from WorkLoad_Trans Where WorkLoadId = ? ");
                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@WorkLoadId", OleDbType.Integer);
                    mCmd1.Parameters["@WorkLoadId"].Value = _WorkLoadId;
                    val = DB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                }
                // Empty lookups and an empty module list still end here, so nothing changing
                // counts as success.
                return true;
            }
            catch (Exception)
            {
                // The exception is discarded; the false result makes SaveWorkLoadMast roll back
                // the whole transaction.
                return false;
            }
        }
        /// <summary>
        /// Fills the supplied data source with the levels at which one employee approves, one
        /// distinct row per level, but runs no query itself. Errors are stored rather than thrown.
        /// </summary>
        public void ApproverList(ref SqlDataSource mSqlDataSource, int ApproverEmpCode)
        {
            sb = new StringBuilder();
            
            try
            {
               
                switch (BraneBex.GDatabaseType)
                {
                    // Access gets implicit joins in the WHERE clause; the default branch expresses
                    // the same joins with parenthesised INNER JOINs. Both return the same columns.
                    case (int)BraneBex.GetDatabaseType.MsAccess:

                        sb.Append(" SELECT DISTINCT WorkFlow_EmpInfo.Apr_Level_Id,");
                        sb.Append(" WorkFlow_EmpInfo.Apr_Emp_Code, Aprlevel_Mast.Apr_level_Name,");
                        // The constant columns give every row a NewApproverId of 0 and an empty
                        // NewApprover field.
                        sb.Append(" ApproverEmpInfo.emp_name,0 as NewApproverId,'' as NewApprover FROM WorkFlow_EmpInfo");
                        sb.Append(" ,Aprlevel_Mast,empinfo ApproverEmpInfo ");
                        sb.Append(" WHERE WorkFlow_EmpInfo.Apr_Level_Id = Aprlevel_Mast.Apr_level_Id ");
                        sb.Append(" AND WorkFlow_EmpInfo.Apr_Emp_Code = ApproverEmpInfo.emp_code ");
                        // Level 1 assignments are always left out of the list.
                        sb.Append(" AND WorkFlow_EmpInfo.Apr_Emp_Code = ?  And WorkFlow_EmpInfo.Apr_Level_Id <> 1 ");
                        break;
                    default:
                        sb.Append(" SELECT DISTINCT WorkFlow_EmpInfo.Apr_Level_Id,");
                        sb.Append(" WorkFlow_EmpInfo.Apr_Emp_Code, Aprlevel_Mast.Apr_level_Name,");
                        sb.Append(" ApproverEmpInfo.emp_name,0 as NewApproverId,'' as NewApprover FROM (WorkFlow_EmpInfo");
                        sb.Append(" INNER JOIN Aprlevel_Mast");
                        sb.Append(" ON WorkFlow_EmpInfo.Apr_Level_Id = Aprlevel_Mast.Apr_level_Id)");
                        sb.Append(" INNER JOIN empinfo AS ApproverEmpInfo");
                        sb.Append(" ON WorkFlow_EmpInfo.Apr_Emp_Code = ApproverEmpInfo.emp_code");
                        sb.Append(" WHERE WorkFlow_EmpInfo.Apr_Emp_Code=? And WorkFlow_EmpInfo.Apr_Level_Id <> 1 ");
                        break;
                }

                // The only parameter. With the OLE DB provider set below, it binds by position to
                // the single ? in the query.
                Parameter param = new Parameter("@Apr_Emp_Code", TypeCode.Int32, ApproverEmpCode.ToString());
                mSqlDataSource.SelectParameters.Clear();
                mSqlDataSource.SelectParameters.Add(param);
                mSqlDataSource.SelectCommand = sb.ToString();
                mSqlDataSource.ProviderName = "System.Data.OleDb";
                mSqlDataSource.ConnectionString = mProvider;
                DB.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception ex)
            {
                // The exception is kept in GlobalFunctions.gException and the method returns
                // normally, so the data source may be only partly configured.
                GlobalFunctions.gException = ex;
            }
        }

        /// <summary>
        /// Fills the data source with workload records joined to the level name and to the old and
        /// new approvers' names, optionally filtered by flag and by a caller-supplied SQL fragment.
        /// </summary>
        public void WorkLoadMastList(string mTransferType, ref SqlDataSource mSqlDataSource, string mFilter)
        {
            sb = new StringBuilder();
            try
            {
                switch (BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.MsAccess:
                        sb.Append(" SELECT WorkLoad_Mast.WorkLoadId, WorkLoad_Mast.TransDt, WorkLoad_Mast.TransTime,");
                        sb.Append(" Aprlevel_Mast.Apr_level_Name, OldApprover.emp_name as OldApprover, NewApprover.emp_name as NewApprover,");
                        sb.Append(" WorkLoad_Mast.Apr_Level_Id, WorkLoad_Mast.OldApr_EmpCode, WorkLoad_Mast.NewApr_EmpCode,");
                        sb.Append(" WorkLoad_Mast.AprFlag,WorkLoad_Mast.IsRevoke ");
                        sb.Append(" FROM WorkLoad_Mast,Aprlevel_Mast,empinfo OldApprover,empinfo NewApprover ");
                        sb.Append(" Where WorkLoad_Mast.Apr_Level_Id = Aprlevel_Mast.Apr_level_Id ");
                        sb.Append(" And WorkLoad_Mast.OldApr_EmpCode = OldApprover.emp_code  ");
                        sb.Append(" And WorkLoad_Mast.NewApr_EmpCode = NewApprover.emp_code ");
                        break;

                    default:
                        sb.Append(" SELECT WorkLoad_Mast.WorkLoadId, WorkLoad_Mast.TransDt, WorkLoad_Mast.TransTime,");
                        sb.Append(" Aprlevel_Mast.Apr_level_Name, OldApprover.emp_name as OldApprover, NewApprover.emp_name as NewApprover,");
                        sb.Append(" WorkLoad_Mast.Apr_Level_Id, WorkLoad_Mast.OldApr_EmpCode, WorkLoad_Mast.NewApr_EmpCode,");
                        sb.Append(" WorkLoad_Mast.AprFlag,WorkLoad_Mast.IsRevoke FROM ((WorkLoad_Mast INNER JOIN Aprlevel_Mast");
                        sb.Append(" ON WorkLoad_Mast.Apr_Level_Id = Aprlevel_Mast.Apr_level_Id) INNER JOIN empinfo AS OldApprover ");
                        sb.Append(" ON WorkLoad_Mast.OldApr_EmpCode = OldApprover.emp_code) INNER JOIN empinfo AS NewApprover ");
                        // "Where 1=1" lets every later fragment start with "And"; the Access
                        // branch already ends in WHERE conditions, so the same fragments fit both.
                        sb.Append(" ON WorkLoad_Mast.NewApr_EmpCode = NewApprover.emp_code Where 1=1 ");
                        break;
                }

                // mFilter is raw SQL that must begin with a conjunction such as " And". It is
                // written against empinfo and appended once with empinfo renamed to each approver
                // alias.
                if (mFilter.Trim() != string.Empty)
                {
                    sb.Append(mFilter.ToLower().Replace("empinfo", "OldApprover"));
                    sb.Append(mFilter.ToLower().Replace("empinfo", "NewApprover"));
                }
                mSqlDataSource.SelectParameters.Clear();
                // Any value other than "all" (in any case) filters by its first letter uppercased.
                // For example, "transfer" becomes "T". An empty string throws on Substring, and
                // the exception lands in gException.
                if (mTransferType.ToLower() != "all")
                {
                    sb.Append(" And WorkLoad_Mast.AprFlag=? ");
                    mSqlDataSource.SelectParameters.Add("@AprFlag", TypeCode.String, mTransferType.Substring(0, 1).ToUpper());
                }

                // The checker filter from GlobalFunctions is appended once for each approver
                // alias.
                sb.Append(GlobalFunctions.SetEmpCheckerFilter("OldApprover"));
                sb.Append(GlobalFunctions.SetEmpCheckerFilter("NewApprover"));

               // Only TransTime is descending; TransDt sorts ascending.
               sb.Append(" ORDER BY  TransDt,TransTime desc ");

                mSqlDataSource.SelectCommand = sb.ToString();
                mSqlDataSource.ProviderName = "System.Data.OleDb";
                mSqlDataSource.ConnectionString = mProvider;
                DB.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception ex)
            {
                // As in ApproverList, the error is stored and not rethrown, so callers must check
                // GlobalFunctions.gException.
                GlobalFunctions.gException = ex;
            }
        }

    }
}
