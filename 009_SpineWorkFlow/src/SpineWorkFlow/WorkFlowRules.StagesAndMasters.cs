/*
 * Builds and runs the SQL that reads workflow rules and their master lists: the rule grid of one
 * work module bound through an SqlDataSource, dropdown sources for approval levels and
 * workflow-enabled modules, and integer lookups of stage numbers and question sheet ids. Instance
 * methods share the fields sb, mCmd1, objDB and ex; each call takes a command from
 * BraneBex.GetCommand into mCmd1 and starts a new builder, and most clear the command's parameters
 * before adding their own. Failures are caught, stored in ex or swallowed, and turned into 0 or
 * null. GetMaxStage also leaves the cut-off value and application type of the stage it finds in
 * _cutOffVal and _AppType.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using Microsoft.VisualBasic;
using WebConnection;
using PelriZa.Factory;
using PelriZa.Interface;

namespace SpineWorkFlow
{
    public partial class WorkFlowRules
    {

        /// <summary>
        /// Loads every rule of one work module into the given data source, one row per stage in
        /// stage order, with the rule's level and each action id also resolved to a level name and
        /// each question sheet id to its title. Nothing is returned: the query, its single
        /// parameter and the data are left on mSqlDataSource.
        /// </summary>
        public void WorkflowRuleList(string _WorkModule_ID, ref SqlDataSource mSqlDataSource)
        {
            try
            {
                sb = new StringBuilder();

                // The join syntax depends on the database kind in BraneBex.GDatabaseType; both
                // branches select the same columns in the same order, so the bound grid sees one
                // row shape.
                switch (BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.MsAccess:
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                    case (int)BraneBex.GetDatabaseType.MySQL:
                        sb.Append(" SELECT WorkFlow_Rule.WorkModule_ID,WorkFlow_Rule.w_Stage, WorkFlow_Rule.Apr_level_Id,");
                        sb.Append(" WorkFlow_Rule.Emp_Code,WorkFlow_Rule.TimeLimit,WorkFlow_Rule.OnPending,WorkFlow_Rule.OnApproved,WorkFlow_Rule.OnCancel,");
                        sb.Append(" WorkFlow_Rule.OnPending1, WorkFlow_Rule.OnApproved1, WorkFlow_Rule.OnCancel1,");
                        sb.Append(" WorkModule_Mast.WorkModule_Name, Aprlevel_Mast.Apr_level_Name,");
                        sb.Append(" OnPendingApr.Apr_level_Name as goto_OnPending, OnApprovalApr.Apr_level_Name as goto_OnApproval,OnCancelApr.Apr_level_Name as goto_OnCancel,WorkFlow_Rule.CutOffVal,");
                        sb.Append(" OnPendingApr1.Apr_level_Name as goto_OnPending1, OnApprovalApr1.Apr_level_Name as goto_OnApproval1,OnCancelApr1.Apr_level_Name as goto_OnCancel1, WorkFlow_Rule.AppType ");
                        sb.Append(",WorkFlow_Rule.QSheet_Id, QuestionSheet.Qtitle, ");
                        sb.Append(" WorkFlow_Rule.PostQSheet_Id, PostQuestionSheet.Qtitle PostQAS ");
                        // Access accepts several joins only when each earlier pair is wrapped in
                        // parentheses, which is why the first eight ON clauses each close one.
                        // Aprlevel_Mast is joined seven times under different aliases, once for
                        // the rule's own level and once for each of the six action columns, so
                        // each target gets its own name column; left joins keep rules whose target
                        // has no master row.
                        sb.Append(" FROM ((((((((WorkFlow_Rule INNER JOIN WorkModule_Mast ");
                        sb.Append(" ON WorkFlow_Rule.WorkModule_ID = WorkModule_Mast.WorkModule_ID) LEFT JOIN Aprlevel_Mast ");
                        sb.Append(" ON WorkFlow_Rule.Apr_level_Id = Aprlevel_Mast.Apr_level_Id) LEFT JOIN Aprlevel_Mast AS OnPendingApr ");
                        sb.Append(" ON WorkFlow_Rule.OnPending = OnPendingApr.Apr_level_Id) LEFT JOIN Aprlevel_Mast AS OnApprovalApr ");
                        sb.Append(" ON WorkFlow_Rule.OnApproved = OnApprovalApr.Apr_level_Id) LEFT JOIN Aprlevel_Mast AS OnCancelApr ");
                        sb.Append(" ON WorkFlow_Rule.OnCancel = OnCancelApr.Apr_level_Id)LEFT JOIN Aprlevel_Mast AS OnPendingApr1  ");
                        sb.Append(" ON WorkFlow_Rule.OnPending1 = OnPendingApr1.Apr_level_Id) LEFT JOIN Aprlevel_Mast AS OnApprovalApr1 ");
                        sb.Append(" ON WorkFlow_Rule.OnApproved1 = OnApprovalApr1.Apr_level_Id) LEFT JOIN Aprlevel_Mast AS OnCancelApr1 ");
                        sb.Append(" ON WorkFlow_Rule.OnCancel1 = OnCancelApr1.Apr_level_Id) LEFT JOIN QuestionSheet ");
                        sb.Append(" ON WorkFlow_Rule.QSheet_Id = QuestionSheet.QSheet_Id LEFT JOIN QuestionSheet PostQuestionSheet ");
                        sb.Append(" ON WorkFlow_Rule.PostQSheet_Id = PostQuestionSheet.QSheet_Id ");
                        // Where 1=1 gives the shared module filter, appended after the switch, a
                        // condition to follow with And.
                        sb.Append(" Where 1=1 ");
                        break;
                    // The Oracle branch uses comma joins, with the (+) outer-join marker on the
                    // optional side of each condition.
                    case (int)BraneBex.GetDatabaseType.Oracle:
                        sb.Append(" SELECT WorkFlow_Rule.WorkModule_ID,WorkFlow_Rule.w_Stage, WorkFlow_Rule.Apr_level_Id,");
                        sb.Append(" WorkFlow_Rule.Emp_Code,WorkFlow_Rule.TimeLimit,WorkFlow_Rule.OnPending,WorkFlow_Rule.OnApproved,WorkFlow_Rule.OnCancel,");
                        sb.Append(" WorkFlow_Rule.OnPending1, WorkFlow_Rule.OnApproved1, WorkFlow_Rule.OnCancel1,");
                        sb.Append(" WorkModule_Mast.WorkModule_Name, Aprlevel_Mast.Apr_level_Name,");
                        sb.Append(" OnPendingApr.Apr_level_Name as goto_OnPending, OnApprovalApr.Apr_level_Name as goto_OnApproval,OnCancelApr.Apr_level_Name as goto_OnCancel,WorkFlow_Rule.CutOffVal,");
                        sb.Append(" OnPendingApr1.Apr_level_Name as goto_OnPending1, OnApprovalApr1.Apr_level_Name as goto_OnApproval1,OnCancelApr1.Apr_level_Name as goto_OnCancel1, WorkFlow_Rule.AppType ");
                        sb.Append(",WorkFlow_Rule.QSheet_Id, QuestionSheet.Qtitle ");
                        sb.Append(",WorkFlow_Rule.PostQSheet_Id, PostQuestionSheet.Qtitle PostQAS ");
                        sb.Append(" FROM WorkFlow_Rule,WorkModule_Mast,Aprlevel_Mast,");
                        sb.Append(" Aprlevel_Mast OnPendingApr,Aprlevel_Mast OnApprovalApr,Aprlevel_Mast OnCancelApr, ");
                        sb.Append(" Aprlevel_Mast OnPendingApr1,Aprlevel_Mast OnApprovalApr1,Aprlevel_Mast OnCancelApr1, QuestionSheet,QuestionSheet PostQuestionSheet ");
                        sb.Append(" Where WorkFlow_Rule.WorkModule_ID = WorkModule_Mast.WorkModule_ID ");
                        sb.Append(" And WorkFlow_Rule.Apr_level_Id = Aprlevel_Mast.Apr_level_Id");
                        sb.Append(" And WorkFlow_Rule.OnPending = OnPendingApr.Apr_level_Id(+)");
                        sb.Append(" And WorkFlow_Rule.OnApproved = OnApprovalApr.Apr_level_Id(+)");
                        sb.Append(" And WorkFlow_Rule.OnCancel = OnCancelApr.Apr_level_Id(+) ");
                        sb.Append(" And WorkFlow_Rule.OnPending1 = OnPendingApr1.Apr_level_Id(+)  ");
                        sb.Append(" And WorkFlow_Rule.OnApproved1 = OnApprovalApr1.Apr_level_Id(+)  ");
                        sb.Append(" And WorkFlow_Rule.OnCancel1 = OnCancelApr1.Apr_level_Id(+) ");
                        sb.Append(" And WorkFlow_Rule.QSheet_Id = QuestionSheet.QSheet_Id(+) ");
                        sb.Append(" And WorkFlow_Rule.PostQSheet_Id = PostQuestionSheet.QSheet_Id(+) ");
                        break;
                }
                // The module filter and ordering are common to both dialects; the ? is filled by
                // position from the single select parameter added below.
                sb.Append(" And WorkFlow_Rule.WorkModule_ID = ? ");
                sb.Append(" Order by WorkFlow_Rule.WorkModule_ID,WorkFlow_Rule.w_Stage");
                // Clearing first keeps a reused data source from holding a parameter from an
                // earlier call, which would shift the positional binding. The id arrives as a
                // string and is declared Int32, so the data source converts it when the select
                // runs.
                mSqlDataSource.SelectParameters.Clear();
                Parameter Param1 = new Parameter("@WorkModule_ID", System.TypeCode.Int32, _WorkModule_ID);
                mSqlDataSource.SelectParameters.Add(Param1);
                mSqlDataSource.SelectCommand = sb.ToString();
                objDB.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception ex1)
            {
                // Errors are kept in the ex field instead of being thrown, so callers must read ex
                // to learn of a failure.
                ex = ex1;
            }
        }

        /// <summary>
        /// Static dropdown source for all approval levels, sorted by name, with the name column
        /// first and the id second. Being static it cannot reach the instance objDB, so it builds
        /// its own database object from mProvider. Colpos is set to 1 before the query runs, and
        /// any exception is swallowed.
        /// </summary>
        public static void Aprlevel_Mast(ref int Colpos, ref SqlDataSource mSqlDataSource, string mProvider)
        {
            IDatabase objDB = GalroNor.CreateFactory(mProvider);
            string SQL;
            Colpos = 1;

            try
            {
                SQL = " Select Apr_level_Name,Apr_level_Id from Aprlevel_Mast order by Apr_level_Name";
                mSqlDataSource.SelectCommand = SQL;

                objDB.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Instance form of the same level list, returned as a DataSet through objDB; any exception
        /// gives null, so callers need a null check. No parameters are added, so the command's
        /// parameter collection is passed as GetCommand left it.
        /// </summary>
        public DataSet Aprlevel_Mast()
        {
            DataSet ds = new DataSet();

            try
            {
                BraneBex.GetCommand(ref mCmd1);

                mCmd1.CommandText = " Select Apr_level_Name,Apr_level_Id from Aprlevel_Mast order by Apr_level_Name";

                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                return ds;
            }
            catch (Exception ex)
            {
                ds = null;
                return null;
            }
        }

        /// <summary>
        /// Static dropdown source for work modules, limited to rows flagged IsWorkflow=1 and sorted
        /// by name, name column before id. Like the static level list it builds its own database
        /// object from mProvider, sets Colpos to 1 and swallows any failure.
        /// </summary>
        public static void WorkModule_Mast(ref int Colpos, ref SqlDataSource mSqlDataSource, string mProvider)
        {
            IDatabase objDB = GalroNor.CreateFactory(mProvider);
            string SQL;
            Colpos = 1;

            try
            {
                SQL = " select WorkModule_Name,WorkModule_ID from WorkModule_Mast Where IsWorkflow=1 order by WorkModule_Name";
                mSqlDataSource.SelectCommand = SQL;
                objDB.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Returns the question sheet id of one rule stage of a work module. With wStage left at 0
        /// the stage is taken from the approver mapping: the highest w_stage whose level is mapped
        /// in WorkFlowEmpInfo to this approver for this employee. Example: approver 10 mapped for
        /// employee 20 on the levels of stages 2 and 4 makes the subquery yield 4, so stage 4's
        /// sheet id is returned. A non-zero wStage reads that stage directly. Returns 0 on no row,
        /// a null sheet id, or any exception.
        /// </summary>
        public int GetQuestionSheetId(int wWorkModule_ID, int wApproverCode, int wEmpCode, int wStage = 0)
        {
            DataSet ds = new DataSet();
            sb = new StringBuilder();
            int mCount;
            int mQusetionSheetId=0;
            
            try
            {

                BraneBex.GetCommand(ref mCmd1);

                sb.Append(" SELECT WorkFlow_Rule.Qsheet_id ");
                sb.Append(" FROM workflow_rule WHERE 1=1 ");
                // The subquery also filters on the module, so the maximum comes only from stages
                // of this module.
                if (wStage == 0)
                {
                    sb.Append(" AND w_stage IN (select max(w_stage) FROM WorkFlowEmpInfo, workflow_rule ");
                    sb.Append(" where workflow_rule.workmodule_id = ? ");
                    sb.Append(" and workflow_rule.apr_level_id = WorkFlowEmpInfo.apr_level_id ");
                    sb.Append(" and WorkFlowEmpInfo.apr_emp_code = ? and WorkFlowEmpInfo.emp_code = ?) ");
                }
                else
                {
                    sb.Append(" AND w_stage = ? ");
                }
                sb.Append(" AND workflow_rule.workmodule_id = ? ");

                mCmd1.CommandText = sb.ToString();

                // OleDb binds ? placeholders by position, not by name, so values are added in
                // placeholder order: the three subquery values (or the single stage value) first,
                // then the module id for the outer filter that ends the text; the module id is
                // therefore added twice under different names.
                mCmd1.Parameters.Clear();
                if (wStage == 0)
                {
                    mCmd1.Parameters.Add("@WorkModule_ID", OleDbType.Integer);
                    mCmd1.Parameters["@WorkModule_ID"].Value = wWorkModule_ID;
                    mCmd1.Parameters.Add("@apr_emp_code", OleDbType.Integer);
                    mCmd1.Parameters["@apr_emp_code"].Value = wApproverCode;
                    mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                    mCmd1.Parameters["@emp_code"].Value = wEmpCode;
                }
                else
                {
                    mCmd1.Parameters.Add("@w_stage", OleDbType.Integer);
                    mCmd1.Parameters["@w_stage"].Value = wStage;
                }
                mCmd1.Parameters.Add("@WorkModule_ID1", OleDbType.Integer);
                mCmd1.Parameters["@WorkModule_ID1"].Value = wWorkModule_ID;

                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                if (ds != null)
                {
                    // If several rows share the chosen stage, the loop keeps the last non-null
                    // sheet id; a null row leaves the earlier value, so the result stays 0 only
                    // when none has one.
                    for (mCount = 0; mCount < ds.Tables[0].Rows.Count; mCount++)
                    {
                        if (ds.Tables[0].Rows[mCount]["Qsheet_id"] != System.DBNull.Value)
                        {
                            mQusetionSheetId = Convert.ToInt32(ds.Tables[0].Rows[mCount]["Qsheet_id"]);
                        }
                    }
                }

                return mQusetionSheetId;
            }
            catch (Exception ex)
            {
                return 0;
            }

        }

        /// <summary>
        /// Same lookup as GetQuestionSheetId with wStage fixed at 0, but the approver mapping is
        /// read from WorkFlow_EmpInfo instead of WorkFlowEmpInfo. The four values follow
        /// placeholder order: module, approver code and employee code for the subquery, then the
        /// module again for the outer filter. Returns 0 on no match, a null sheet id or failure.
        /// </summary>
        public int GetQuestionSheetIdOld(int wWorkModule_ID, int wApproverCode, int wEmpCode)
        {
            DataSet ds = new DataSet();
            sb = new StringBuilder();
            int mCount;
            int mQusetionSheetId=0;

            try
            {

                BraneBex.GetCommand(ref mCmd1);

                sb.Append(" select WorkFlow_Rule.Qsheet_id ");
                sb.Append(" from workflow_rule where 1=1 and w_stage in (select max(w_stage) FROM WorkFlow_EmpInfo,workflow_rule ");
                sb.Append(" where workflow_rule.workmodule_id = ? ");
                sb.Append(" and workflow_rule.apr_level_id=WorkFlow_EmpInfo.apr_level_id ");
                sb.Append(" and WorkFlow_EmpInfo.apr_emp_code = ? and WorkFlow_EmpInfo.emp_code = ? ) And workflow_rule.workmodule_id = ? ");

                mCmd1.CommandText = sb.ToString();

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@WorkModule_ID", OleDbType.Integer);
                mCmd1.Parameters.Add("@apr_emp_code", OleDbType.Integer);
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters.Add("@WorkModule_ID1", OleDbType.Integer);
                mCmd1.Parameters["@WorkModule_ID"].Value = wWorkModule_ID;
                mCmd1.Parameters["@apr_emp_code"].Value = wApproverCode;
                mCmd1.Parameters["@emp_code"].Value = wEmpCode;
                mCmd1.Parameters["@WorkModule_ID1"].Value = wWorkModule_ID;

                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                if (ds != null)
                {
                    for (mCount = 0; mCount < ds.Tables[0].Rows.Count; mCount++)
                    {
                        if (ds.Tables[0].Rows[mCount]["Qsheet_id"] != System.DBNull.Value)
                        {
                            mQusetionSheetId = Convert.ToInt32(ds.Tables[0].Rows[mCount]["Qsheet_id"]);
                        }
                    }
                }

                return mQusetionSheetId;
            }
            catch (Exception ex)
            {
                return 0;
            }

        }

        /// <summary>
        /// Returns a stage number for a module and, as a side effect, loads that stage's CutOffVal
        /// and AppType from workflow_rule into _cutOffVal and _AppType. With mMaxStage at 0 the
        /// stage is the highest w_stage in the caller-named table for the module, narrowed to
        /// App_ID when AppID is positive and by any extra filter text; a non-zero mMaxStage is used
        /// as given. When the stage ends up 0 the second query is skipped and both fields keep
        /// their earlier values.
        /// </summary>
        public int GetMaxStage(int _WorkModule_ID, int AppID, string wTableName, string wFilterCond, int mMaxStage = 0)
        {
            int mCount = 0;
            DbDataReader mDataReader = null;
            
            try
            {

                BraneBex.GetCommand(ref mCmd1);

                sb = new StringBuilder();

                if (mMaxStage == 0)
                {

                    sb.Append(" Select max(w_stage) as MaxStage from ");
                    // wTableName and wFilterCond are placed into the text as given, and no
                    // parameter is added for the filter, so it must be complete SQL that starts
                    // with a connector such as And and follows the App_ID condition.
                    sb.Append(wTableName);
                    sb.Append(" Where WorkModule_ID = ? ");
                    if (AppID > 0)
                    {
                        sb.Append(" And App_ID =? ");
                    }
                    if (wFilterCond != "")
                    {
                        sb.Append(wFilterCond);
                    }

                    mCmd1.CommandText = sb.ToString();

                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@WorkModule_ID", OleDbType.Integer);
                    mCmd1.Parameters["@WorkModule_ID"].Value = _WorkModule_ID;
                    // The App_ID value is added only when its placeholder was appended above, so
                    // the count and order of values match the ? marks.
                    if (AppID > 0)
                    {
                        mCmd1.Parameters.Add("@App_ID", OleDbType.Integer);
                        mCmd1.Parameters["@App_ID"].Value = AppID;
                    }

                    mDataReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                    // MAX over no matching rows still yields one row holding null, which the
                    // DBNull check turns into 0.
                    if (mDataReader.HasRows)
                    {
                        mDataReader.Read();
                        if (mDataReader["MaxStage"] != System.DBNull.Value)
                        {
                            mCount = Convert.ToInt32(mDataReader["MaxStage"]);
                        }
                        else
                        {
                            mCount = 0;
                        }
                    }
                    // This reader has to be closed here because the variable is reassigned by the
                    // second query, and the finally block only sees the last reader assigned.
                    mDataReader.Close();
                }
                else
                {
                    // Example: mMaxStage 3 skips the max query and reads the CutOffVal and AppType
                    // of stage 3.
                    mCount = mMaxStage;
                }
                if (mCount != 0)
                {
                    sb.Remove(0, sb.Length);

                    sb.Append(" Select CutOffVal,AppType from workflow_rule ");
                    sb.Append(" Where WorkModule_ID = ? and w_Stage = ? ");

                    mCmd1.CommandText = sb.ToString();

                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@WorkModule_ID", OleDbType.Integer);
                    mCmd1.Parameters.Add("@w_Stage", OleDbType.Integer);
                    mCmd1.Parameters["@WorkModule_ID"].Value = _WorkModule_ID;
                    mCmd1.Parameters["@w_Stage"].Value = mCount;

                    mDataReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                    // If the stage has no workflow_rule row the fields stay as they were; a null
                    // column sets the cut-off to 0 or the type to an empty string.
                    if (mDataReader.HasRows)
                    {
                        mDataReader.Read();
                        if (mDataReader["CutOffVal"] != System.DBNull.Value)
                        {
                            _cutOffVal = Convert.ToDouble(mDataReader["CutOffVal"]);
                        }
                        else
                        {
                            _cutOffVal = 0;
                        }
                        if (mDataReader["AppType"] != System.DBNull.Value)
                        {
                            _AppType = Convert.ToString(mDataReader["AppType"] + "");
                        }
                        else
                        {
                            _AppType = "";
                        }

                    }
                    mDataReader.Close();
                }
                return mCount;
            }
            catch (Exception ex)
            {
                // On failure the stage reached so far is returned, so a throw in the second query
                // still returns the stage found by the first; the exception is kept in ex.
                this.ex = ex;
                return mCount;
            }
            finally
            {
                if (mDataReader != null)
                {
                    if (!mDataReader.IsClosed)
                    {
                        mDataReader.Close();
                    }
                }
            }

        }

        /// <summary>
        /// Overload without extra filter; the empty string is treated as no filter by the full
        /// overload.
        /// </summary>
        public int GetEmployeeStage(int _WorkModule_ID, int _ApproverEmpCode, int _EmpCode)
        {
            return GetEmployeeStage(_WorkModule_ID, _ApproverEmpCode, _EmpCode, "");
        }

        /// <summary>
        /// Returns the highest stage of the module whose level is mapped in WorkFlowEmpInfo to the
        /// given approver for the given employee, optionally narrowed by wFilterCond appended as
        /// raw SQL. Example: an approver covering the employee on the levels of stages 1 and 3
        /// gives 3. No mapping yields a single null MAX row and so 0; on an exception the current
        /// value is returned and the exception stored in ex.
        /// </summary>
        public int GetEmployeeStage(int _WorkModule_ID, int _ApproverEmpCode, int _EmpCode, string wFilterCond)
        {
            int mCount = 0;
            DbDataReader mDataReader = null;
            
            try
            {

                BraneBex.GetCommand(ref mCmd1);

                sb = new StringBuilder();

                sb.Append(" SELECT max(WorkFlow_Rule.w_Stage) as EmpStage ");
                sb.Append(" FROM WorkFlow_Rule, WorkFlowEmpInfo ");
                sb.Append(" Where WorkFlow_Rule.Apr_level_Id = WorkFlowEmpInfo.Apr_Level_Id ");
                sb.Append(" And WorkFlow_Rule.WorkModule_ID = ? ");
                sb.Append(" And WorkFlowEmpInfo.Apr_Emp_Code = ?");
                sb.Append(" And WorkFlowEmpInfo.emp_code = ? ");

                // The three values match the three ? in order; no parameter is added for
                // wFilterCond, so its text must not bring placeholders of its own.
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@WorkModule_ID", OleDbType.Integer);
                mCmd1.Parameters.Add("@Apr_Emp_Code", OleDbType.Integer);
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters["@WorkModule_ID"].Value = _WorkModule_ID;
                mCmd1.Parameters["@Apr_Emp_Code"].Value = _ApproverEmpCode;
                mCmd1.Parameters["@emp_code"].Value = _EmpCode;
                if (wFilterCond != "")
                {
                    sb.Append(wFilterCond);
                }


                mCmd1.CommandText = sb.ToString();



                mDataReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                if (mDataReader.HasRows)
                {
                    mDataReader.Read();
                    if (mDataReader["EmpStage"] != System.DBNull.Value)
                    {
                        mCount = Convert.ToInt32(mDataReader["EmpStage"]);
                    }
                    else
                    {
                        mCount = 0;
                    }
                }
                mDataReader.Close();
                return mCount;
            }
            catch (Exception ex)
            {
                this.ex = ex;
                return mCount;
            }
            finally
            {
                if (mDataReader != null)
                {
                    if (!mDataReader.IsClosed)
                    {
                        mDataReader.Close();
                    }
                }
            }

        }

        /// <summary>
        /// Same as the four-argument GetEmployeeStage except that the approver mapping comes from
        /// WorkFlow_EmpInfo instead of WorkFlowEmpInfo; the 0 default and the error handling are
        /// identical.
        /// </summary>
        public int GetEmployeeStageOld(int _WorkModule_ID, int _ApproverEmpCode, int _EmpCode, string wFilterCond)
        {
            int mCount = 0;
            DbDataReader mDataReader = null;

            try
            {

                BraneBex.GetCommand(ref mCmd1);

                sb = new StringBuilder();

                sb.Append(" SELECT max(WorkFlow_Rule.w_Stage) as EmpStage ");
                sb.Append(" FROM WorkFlow_Rule, WorkFlow_EmpInfo ");
                sb.Append(" Where WorkFlow_Rule.Apr_level_Id = WorkFlow_EmpInfo.Apr_Level_Id ");
                sb.Append(" And WorkFlow_Rule.WorkModule_ID = ? ");
                sb.Append(" And WorkFlow_EmpInfo.Apr_Emp_Code = ?");
                sb.Append(" And WorkFlow_EmpInfo.emp_code = ? ");

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@WorkModule_ID", OleDbType.Integer);
                mCmd1.Parameters.Add("@Apr_Emp_Code", OleDbType.Integer);
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters["@WorkModule_ID"].Value = _WorkModule_ID;
                mCmd1.Parameters["@Apr_Emp_Code"].Value = _ApproverEmpCode;
                mCmd1.Parameters["@emp_code"].Value = _EmpCode;
                if (wFilterCond != "")
                {
                    sb.Append(wFilterCond);
                }


                mCmd1.CommandText = sb.ToString();



                mDataReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                if (mDataReader.HasRows)
                {
                    mDataReader.Read();
                    if (mDataReader["EmpStage"] != System.DBNull.Value)
                    {
                        mCount = Convert.ToInt32(mDataReader["EmpStage"]);
                    }
                    else
                    {
                        mCount = 0;
                    }
                }
                mDataReader.Close();
                return mCount;
            }
            catch (Exception ex)
            {
                this.ex = ex;
                return mCount;
            }
            finally
            {
                if (mDataReader != null)
                {
                    if (!mDataReader.IsClosed)
                    {
                        mDataReader.Close();
                    }
                }
            }

        }

        /// <summary>
        /// Counts matching stages instead of taking the highest: stages of the module whose level
        /// is mapped in WorkFlow_EmpInfo to the approver for the employee. The count runs over
        /// joined rows, so a level used by two stages counts twice, as do two mapping rows for one
        /// level. Example: levels of stages 1 and 3 mapped once each give 2. Returns 0 when nothing
        /// matches or on failure, with the exception kept in ex.
        /// </summary>
        public int GetApproverStageCount(int _WorkModule_ID, int _ApproverEmpCode, int _EmpCode, string wFilterCond)
        {
            int mCount = 0;
            DbDataReader mDataReader = null;
            
            try
            {

                BraneBex.GetCommand(ref mCmd1);

                sb = new StringBuilder();

                sb.Append(" SELECT Count(WorkFlow_Rule.w_Stage) as EmpStage ");
                sb.Append(" FROM WorkFlow_Rule, WorkFlow_EmpInfo ");
                sb.Append(" Where WorkFlow_Rule.Apr_level_Id = WorkFlow_EmpInfo.Apr_Level_Id ");
                sb.Append(" And WorkFlow_Rule.WorkModule_ID = ? ");
                sb.Append(" And WorkFlow_EmpInfo.Apr_Emp_Code = ?");
                sb.Append(" And WorkFlow_EmpInfo.emp_code = ? ");

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@WorkModule_ID", OleDbType.Integer);
                mCmd1.Parameters.Add("@Apr_Emp_Code", OleDbType.Integer);
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters["@WorkModule_ID"].Value = _WorkModule_ID;
                mCmd1.Parameters["@Apr_Emp_Code"].Value = _ApproverEmpCode;
                mCmd1.Parameters["@emp_code"].Value = _EmpCode;
                if (wFilterCond != "")
                {
                    sb.Append(wFilterCond);
                }

                mCmd1.CommandText = sb.ToString();



                mDataReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                if (mDataReader.HasRows)
                {
                    mDataReader.Read();
                    if (mDataReader["EmpStage"] != System.DBNull.Value)
                    {
                        mCount = Convert.ToInt32(mDataReader["EmpStage"]);
                    }
                    else
                    {
                        mCount = 0;
                    }
                }
                mDataReader.Close();
                return mCount;
            }
            catch (Exception ex)
            {
                this.ex = ex;
                return mCount;
            }
            finally
            {
                if (mDataReader != null)
                {
                    if (!mDataReader.IsClosed)
                    {
                        mDataReader.Close();
                    }
                }
            }

        }

        /// <summary>
        /// Finds the highest stage of the module whose rule uses the given approval level, or 0
        /// when no rule uses it. The aggregate returns one row, so the loop reads once and that
        /// value is the answer.
        /// </summary>
        private int GetNextAvailableStage(int _WorkModule_ID, int ApproverLevelID)
        {
            /// It returns latest stage available for approver
            int wStage=0;
            DbDataReader wDataReader = null;

            try
            {


                BraneBex.GetCommand(ref mCmd1);

                string SQL = "";

                SQL = " Select max(w_Stage) as w_stage from workflow_Rule Where WorkModule_ID = ? and Apr_level_Id =? ";

                mCmd1.CommandText = SQL;

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@WorkModule_ID", OleDbType.Integer);
                mCmd1.Parameters.Add("@Apr_level_Id", OleDbType.Integer);

                mCmd1.Parameters["@WorkModule_ID"].Value = _WorkModule_ID;
                mCmd1.Parameters["@Apr_level_Id"].Value = ApproverLevelID;

                wDataReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                if (wDataReader.HasRows)
                {
                    while (wDataReader.Read())
                    {
                        if (wDataReader["w_Stage"] != System.DBNull.Value)
                        {
                            wStage = Convert.ToInt32(wDataReader["w_Stage"]);
                        }
                        else
                        {
                            wStage = 0;
                        }
                    }
                }

                wDataReader.Close();

                return wStage;
            }
            catch (Exception ex)
            {
                // An error leaves wStage as it stood, 0 unless the read already succeeded, and
                // stores the exception in ex; the finally block closes the reader if it is still
                // open.
                this.ex = ex;

                return wStage;
            }
            finally
            {
                if (wDataReader != null)
                {
                    if (!wDataReader.IsClosed)
                    {
                        wDataReader.Close();
                    }
                }
            }
        }
    }
}
