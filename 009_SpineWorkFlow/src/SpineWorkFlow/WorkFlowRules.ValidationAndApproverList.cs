/*
 * Checks whether the workflow rule definition of a work module is complete before it is saved, and
 * lists the approvers who act for an employee in it. The boolean checks compare stage counts and
 * test that the highest stage uses approval level 1, which the messages here call SELF; the string
 * checks gather HTML error lines ending in </br> tags, an empty string meaning nothing was found.
 * Every method takes a command from BraneBex.GetCommand into the shared mCmd1 field and a new
 * builder in sb, and some modules listed in WorkFlowRules.Modules get hard-coded exemptions or a
 * different mapping table.
 */
namespace SpineWorkFlow
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System.Data.OleDb;
    using System.Linq;
    using System.Text;
    using WebConnection;
    using TorriTix;
    using Microsoft.VisualBasic;

    /// <summary>
    /// Class created to check the workflow Validation.
    /// This class is helpful to check whether Workflow already created for employee or not.
    /// </summary>
    public partial class WorkFlowRules
    {
        /// <summary>
        /// This function validates the data that the approval action for that particular employee is valid or not.
        /// Function will return TRUE if we go ahead and save workflow definition for employee
        /// </summary>
        /// <param name="WorkModule_Id">Workmodule Id.</param>
        /// <returns>Yes or No in boolean.</returns>
        public bool ValidateWorkflow(int workModule_Id, int mEmpCode)
        {
            DataSet mdsTemp;
            bool Val = false;
            // mRCount counts all rule stages of the module and mRCount1 counts the joined rows
            // where a stage's level is mapped for the employee; the result comes from comparing
            // the two.
            int mRCount = 0;
            int mRCount1 = 0;
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append(" Select Count(w_Stage) from Workflow_Rule ");
                sb.Append(" Where WorkModule_ID= ? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@WorkModule_ID", OleDbType.Integer);
                mCmd1.Parameters["@WorkModule_ID"].Value = workModule_Id;
                mdsTemp = new DataSet();
                mdsTemp = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                if (mdsTemp != null)
                {
                    // string.Concat turns a null cell into an empty string and Conversion.Val
                    // reads that as 0, so a null count cannot throw here.
                    mRCount = Convert.ToInt32(Conversion.Val(string.Concat(mdsTemp.Tables[0].Rows[0][0])));
                }
                else
                {
                    Val = false;
                }

                sb.Remove(0, sb.Length);
                sb.Append(" Select Count(w_Stage) from Workflow_Rule,Workflow_EmpInfo ");
                sb.Append(" Where Workflow_Rule.Apr_Level_Id=Workflow_EmpInfo.Apr_Level_Id ");
                sb.Append(" And WorkModule_ID= ? And Workflow_EmpInfo.Emp_Code = ? ");
                // Parameters are not cleared: the module id from the first query stays first and
                // the employee code follows it, matching the two ? in order.
                mCmd1.Parameters.Add("@Emp_Code", OleDbType.Integer);
                mCmd1.Parameters["@Emp_Code"].Value = mEmpCode;
                mCmd1.CommandText = sb.ToString();
                // If the first query returned null this line throws, and the catch returns false.
                mdsTemp.Tables.Clear();
                mdsTemp = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                if (mdsTemp != null)
                {
                    mRCount1 = Convert.ToInt32(Conversion.Val(string.Concat(mdsTemp.Tables[0].Rows[0][0])));
                }
                else
                {
                    Val = false;
                }

                // Valid only when the module has stages and every stage has a level mapped for the
                // employee. Example: 4 stages with mappings covering 3 give 4 and 3, so false; 4
                // and 4 give true; 0 and 0 give false. The join counts one row per matching
                // mapping, so two mappings on one stage's level also break the equality.
                if (mRCount != mRCount1 || (mRCount == 0 && mRCount1 == 0))
                {
                    Val = false;
                }
                else
                {
                    Val = true;
                }
                // Exit clearance is accepted when the module has no rules at all, whatever the
                // employee mapping holds.
                if (workModule_Id == System.Convert.ToInt32(WorkFlowRules.Modules.ExitClearance))
                {
                    if (mRCount == 0)
                    {
                        Val = true;
                    }
                }

                // Attendance needs only at least one rule and one mapped stage; the two counts
                // need not match.
                if (workModule_Id == System.Convert.ToInt32(WorkFlowRules.Modules.Attendance))
                {
                    if ((mRCount > 0 && mRCount1 > 0))
                    {
                        Val = true;
                    }
                }
                return Val;
            }
            catch (System.Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// This function validates the data whether the Workflow definition is proper or not.
        /// Function will return TRUE if we go ahead and save workflow definition.
        /// </summary>
        /// <param name="WorkModule_Id">Workmodule Id.</param>
        /// <returns>Yes or No in boolean.</returns>
        public bool ValidateWorkflowRule(int workModule_Id)
        {
            DataSet mdsTemp;
            bool Val = false;

            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                // Returns a row only when a rule at the module's highest stage uses level 1.
                // Example: stage 1 on level 5 and stage 2 on level 1 give one row; stage 1 on
                // level 1 and stage 2 on level 5 give none.
                sb.Append(" select apr_level_id from workflow_rule  ");
                sb.Append("  Where w_stage in ( select max(w_stage) from workflow_rule where workmodule_id = ? )   ");
                sb.Append(" And workmodule_id =? " + " " + " and apr_level_id=1 ");


                // The subquery's ? comes before the outer one, so the two copies of the module id
                // are added in that order.
                mCmd1.Parameters.Add("@WorkModule_ID", OleDbType.Integer);
                mCmd1.Parameters.Add("@WorkModule_ID1", OleDbType.Integer);
                mCmd1.Parameters["@WorkModule_ID"].Value = workModule_Id;
                mCmd1.Parameters["@WorkModule_ID1"].Value = workModule_Id;
                mCmd1.CommandText = sb.ToString();
                mdsTemp = new DataSet();
                mdsTemp.Tables.Clear();
                mdsTemp = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                if (mdsTemp.Tables[0].Rows.Count > 0)
                {
                    Val = true;
                }
                else
                {
                    Val = false;
                }

                // A module that passed the first check must also have at least one rule on a level
                // other than 1, so a definition made of level 1 alone fails.
                if (Val)
                {
                    sb.Remove(0, sb.Length);
                    sb.Append(" Select Count(w_Stage) as W_Stage from Workflow_Rule ");
                    sb.Append(" Where WorkModule_ID= ? and Workflow_Rule.Apr_Level_Id <> 1  ");
                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@WorkModule_ID", OleDbType.Integer);
                    mCmd1.Parameters["@WorkModule_ID"].Value = workModule_Id;
                    mdsTemp = new DataSet();
                    mdsTemp = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                    if (mdsTemp.Tables[0].Rows.Count > 0)
                    {
                        if (Convert.ToInt32(mdsTemp.Tables[0].Rows[0]["W_Stage"]) > 0)
                        {
                            Val = true;
                        }
                        else
                        {
                            Val = false;
                        }
                    }
                    else
                    {
                        Val = false;
                    }
                }

                // These three modules pass whatever the queries found, even with no rules; the
                // overrides run after both checks, so only an exception still gives false for
                // them.
                if (workModule_Id == System.Convert.ToInt32(WorkFlowRules.Modules.ExitClearance))
                {
                    Val = true;
                }

                if (workModule_Id == System.Convert.ToInt32(WorkFlowRules.Modules.Attendance))
                {
                    Val = true;
                }
                if (workModule_Id == System.Convert.ToInt32(WorkFlowRules.Modules.PMS)) //Added for PMS as no WorkFlow Rule is required for PMS.
                {
                    Val = true;
                }

                return Val;
            }
            catch (System.Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// This function validates the data whether the Workflow definition is proper or not.
        /// </summary>
        /// <param name="WorkModule_Id">Workmodule Id.</param>
        /// <returns>Yes or No in boolean.</returns>
        public string ValidateWorkflowRuleDef(int mWorkModule_Id, Boolean IsMultiFlow)
        {
            DataSet mdsTemp;
            bool Val = false;
            bool IsBreak = false;
            int i = 0;
            int j = 0;
            int k = 0;
            // Each check below appends lines to sbError and the whole text is returned, so the
            // caller treats an empty string as a valid definition.
            StringBuilder sbError = new StringBuilder();
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                // First check: the final stage must be on level 1 with its three primary actions
                // also pointing to level 1. Only the first row at the highest stage is examined,
                // and a module with no rules raises no error here.
                sb.Append(" select apr_level_id, onPending, onApproved, onCancel from workflow_rule ");
                sb.Append(" Where w_stage in ( select max(w_stage) from workflow_rule where workmodule_id = ? ) ");
                sb.Append(" And workmodule_id = ? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@WorkModule_ID", OleDbType.Integer);
                mCmd1.Parameters.Add("@WorkModule_ID1", OleDbType.Integer);
                mCmd1.Parameters["@WorkModule_ID"].Value = mWorkModule_Id;
                mCmd1.Parameters["@WorkModule_ID1"].Value = mWorkModule_Id;
                mdsTemp = new DataSet();
                mdsTemp = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                if (mdsTemp != null)
                {
                    if (mdsTemp.Tables[0].Rows.Count > 0)
                    {
                        if (!(Convert.ToInt32(mdsTemp.Tables[0].Rows[0]["apr_level_id"]) == 1 && Convert.ToInt32(mdsTemp.Tables[0].Rows[0]["onPending"]) == 1 &&
                                Convert.ToInt32(mdsTemp.Tables[0].Rows[0]["onApproved"]) == 1 && Convert.ToInt32(mdsTemp.Tables[0].Rows[0]["onCancel"]) == 1))
                        {
                            sbError.Append("* Workflow should end with SELF definition. </br>");

                            // Once set, the per-stage loop below skips every stage, so this
                            // message appears without the action checks; the unused-level,
                            // duplicate and self-only checks still run.
                            IsBreak = true;
                        }
                    }
                }

                sb.Remove(0, sb.Length);
                // Lists approval levels that ApproverDefList holds for the module but that no rule
                // of the module uses, each name on its own line. Parameters are not cleared, so
                // the two module id values from the first query fill the subquery's and the outer
                // ? in the same order.
                sb.Append(" select AprLevelId, Apr_level_name from ApproverDefList , aprlevel_mast ");
                sb.Append(" Where ApproverDefList.AprLevelId = aprlevel_mast.apr_level_id ");
                sb.Append(" and AprLevelId not in (select apr_level_id from workflow_rule ");
                sb.Append(" Where workmodule_id = ?) and workmodule_id = ? ");
                mCmd1.CommandText = sb.ToString();

                mdsTemp = new DataSet();
                mdsTemp = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                if (mdsTemp != null)
                {
                    if (mdsTemp.Tables[0].Rows.Count > 0)
                    {
                        sbError.Append("* Workflow definition is not proper. </br>");
                        sbError.Append("&nbsp;&nbsp;&nbsp;Following Approver Level are not defined.</br>");
                        for (int mRow = 0; mRow < mdsTemp.Tables[0].Rows.Count; mRow++)
                        {
                            sbError.Append(Convert.ToString(mdsTemp.Tables[0].Rows[mRow]["Apr_level_name"]));
                            sbError.Append("</br>");
                        }
                    }
                }

                sb.Remove(0, sb.Length);
                sb.Append(" SELECT w_Stage, Apr_level_Id, Emp_Code, TimeLimit,");
                sb.Append(" OnPending, OnApproved, OnCancel, CutOffVal, OnPending1, OnApproved1, OnCancel1, ");
                // Rules are loaded in ascending stage order so the last row index is the final
                // stage, and the view wraps the same table so later stages can be looked up for
                // each row.
                sb.Append(" AppType FROM WorkFlow_Rule where workmodule_id = ? order by w_Stage asc ");
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@WorkModule_ID", OleDbType.Integer);
                mCmd1.Parameters["@WorkModule_ID"].Value = mWorkModule_Id;
                mCmd1.CommandText = sb.ToString();
                mdsTemp.Tables.Clear();
                mdsTemp = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                DataView dv = new DataView();
                if (mdsTemp != null)
                {
                    dv.Table = mdsTemp.Tables[0];
                    for (int mRow = 0; mRow < mdsTemp.Tables[0].Rows.Count; mRow++)
                    {
                        // The last row is skipped: the final stage is covered by the SELF check
                        // above and has no later stage for its actions to point to.
                        if (mRow != mdsTemp.Tables[0].Rows.Count - 1)
                        {
                            if (!IsBreak)
                            {
                                // The negated And chain plus the trailing Or amounts to one rule:
                                // the stage's own level equals any of its six action targets.
                                // Example: a stage on level 5 with OnApproved 5 gets this message.
                                if (!(Convert.ToInt32(mdsTemp.Tables[0].Rows[mRow]["Apr_level_Id"]) != Convert.ToInt32(mdsTemp.Tables[0].Rows[mRow]["OnPending"]) && 
                                        Convert.ToInt32(mdsTemp.Tables[0].Rows[mRow]["Apr_level_Id"]) != Convert.ToInt32(mdsTemp.Tables[0].Rows[mRow]["OnApproved"]) && 
                                        Convert.ToInt32(mdsTemp.Tables[0].Rows[mRow]["Apr_level_Id"]) != Convert.ToInt32(mdsTemp.Tables[0].Rows[mRow]["OnCancel"]) && 
                                        Convert.ToInt32(mdsTemp.Tables[0].Rows[mRow]["Apr_level_Id"]) != Convert.ToInt32(mdsTemp.Tables[0].Rows[mRow]["OnPending1"]) && 
                                        Convert.ToInt32(mdsTemp.Tables[0].Rows[mRow]["Apr_level_Id"]) != Convert.ToInt32(mdsTemp.Tables[0].Rows[mRow]["OnApproved1"])) || 
                                        Convert.ToInt32(mdsTemp.Tables[0].Rows[mRow]["Apr_level_Id"]) == Convert.ToInt32(mdsTemp.Tables[0].Rows[mRow]["OnCancel1"]))
                                {
                                    sbError.Append("* Approver Level definition can not be same as workflow Action.  </br>");
                                    sbError.Append("Check the Workflow Stage : ");
                                    sbError.Append(Convert.ToInt32(mdsTemp.Tables[0].Rows[mRow]["w_Stage"]));
                                    sbError.Append("</br>");
                                }

                                // Each primary action target must be the level of some later
                                // stage. The filter keeps rows whose Apr_level_Id equals the
                                // target and whose w_Stage is higher than this one; an empty view
                                // means the action leads to no later stage. Example: stage 1 with
                                // OnApproved 7 passes only if stage 2 or above uses level 7.
                                dv.RowFilter = "Apr_level_Id = " + Convert.ToString(mdsTemp.Tables[0].Rows[mRow]["OnPending"]) + " and w_Stage > " + Convert.ToInt32(mdsTemp.Tables[0].Rows[mRow]["w_Stage"]).ToString();
                                dv.RowStateFilter = DataViewRowState.CurrentRows;
                                if (dv.Count == 0)
                                {
                                    sbError.Append(" Check On Pending action for the stage : ");
                                    sbError.Append(Convert.ToInt32(mdsTemp.Tables[0].Rows[mRow]["w_Stage"]));
                                    sbError.Append("</br>");
                                }

                                dv.RowFilter = "Apr_level_Id = " + Convert.ToString(mdsTemp.Tables[0].Rows[mRow]["OnApproved"]) + " and w_Stage > " + Convert.ToInt32(mdsTemp.Tables[0].Rows[mRow]["w_Stage"]).ToString();
                                dv.RowStateFilter = DataViewRowState.CurrentRows;
                                if (dv.Count == 0)
                                {
                                    sbError.Append(" Check On Approved action for the stage : ");
                                    sbError.Append(Convert.ToInt32(mdsTemp.Tables[0].Rows[mRow]["w_Stage"]));
                                    sbError.Append("</br>");
                                }

                                dv.RowFilter = "Apr_level_Id = " + Convert.ToString(mdsTemp.Tables[0].Rows[mRow]["OnCancel"]) + " and w_Stage > " + Convert.ToInt32(mdsTemp.Tables[0].Rows[mRow]["w_Stage"]).ToString();
                                dv.RowStateFilter = DataViewRowState.CurrentRows;
                                if (dv.Count == 0)
                                {
                                    sbError.Append(" Check On Cancel action for the stage : ");
                                    sbError.Append(Convert.ToInt32(mdsTemp.Tables[0].Rows[mRow]["w_Stage"]));
                                    sbError.Append("</br>");
                                }

                                // The three secondary actions are checked the same way, but only
                                // when non-zero, so a 0 in those columns raises nothing.
                                if (Convert.ToInt32(mdsTemp.Tables[0].Rows[mRow]["OnPending1"]) != 0)
                                {
                                    dv.RowFilter = "Apr_level_Id = " + Convert.ToString(mdsTemp.Tables[0].Rows[mRow]["OnPending1"]) + " and w_Stage > " + Convert.ToInt32(mdsTemp.Tables[0].Rows[mRow]["w_Stage"]).ToString();
                                    dv.RowStateFilter = DataViewRowState.CurrentRows;
                                    if (dv.Count == 0)
                                    {
                                        sbError.Append(" Check On Pending1 action for the stage : ");
                                        sbError.Append(Convert.ToInt32(mdsTemp.Tables[0].Rows[mRow]["w_Stage"]));
                                        sbError.Append("</br>");
                                    }
                                }

                                if (Convert.ToInt32(mdsTemp.Tables[0].Rows[mRow]["OnApproved1"]) != 0)
                                {
                                    dv.RowFilter = "Apr_level_Id = " + Convert.ToString(mdsTemp.Tables[0].Rows[mRow]["OnApproved1"]) + " and w_Stage > " + Convert.ToInt32(mdsTemp.Tables[0].Rows[mRow]["w_Stage"]).ToString();
                                    dv.RowStateFilter = DataViewRowState.CurrentRows;
                                    if (dv.Count == 0)
                                    {
                                        sbError.Append(" Check On Approved1 action for the stage : ");
                                        sbError.Append(Convert.ToInt32(mdsTemp.Tables[0].Rows[mRow]["w_Stage"]));
                                        sbError.Append("</br>");
                                    }
                                }

                                if (Convert.ToInt32(mdsTemp.Tables[0].Rows[mRow]["OnCancel1"]) != 0)
                                {
                                    dv.RowFilter = "Apr_level_Id = " + Convert.ToString(mdsTemp.Tables[0].Rows[mRow]["OnCancel1"]) + " and w_Stage > " + Convert.ToInt32(mdsTemp.Tables[0].Rows[mRow]["w_Stage"]).ToString();
                                    dv.RowStateFilter = DataViewRowState.CurrentRows;
                                    if (dv.Count == 0)
                                    {
                                        sbError.Append(" Check On Cancel1 action for the stage : ");
                                        sbError.Append(Convert.ToInt32(mdsTemp.Tables[0].Rows[mRow]["w_Stage"]));
                                        sbError.Append("</br>");
                                    }
                                }
                                // Clearing the filter leaves the view holding all rows between
                                // iterations; each check sets its own filter before counting.
                                dv.RowFilter = "";
                            }
                        }
                    }
                }
                // Adds whatever text CheckDuplicateWorkFlowRule returns for this module and
                // IsMultiFlow after the per-stage messages.
                sbError.Append(CheckDuplicateWorkFlowRule(mWorkModule_Id, IsMultiFlow));

                #region Checking self level approval

                sb.Clear();
                // Returns a row only when the module has a level 1 rule and exactly one rule in
                // all. Example: a single stage on level 1 counts 1 and is reported; adding a stage
                // on level 5 makes the count 2, so the having clause drops the row.
                sb.Append(" select WorkModule_ID, count(w_Stage) w_Stage from WorkFlow_Rule ");
                sb.Append(" Where WorkModule_ID IN (Select WorkModule_ID FROM WorkFlow_Rule Where Apr_level_Id = 1 AND WorkModule_ID = ?) ");
                sb.Append(" group by WorkModule_ID having count(w_Stage) = 1  ");
                sb.Append(" order by WorkModule_ID ");
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@WorkModuleID", OleDbType.Integer);
                mCmd1.Parameters["@WorkModuleID"].Value = mWorkModule_Id;
                mCmd1.CommandText = sb.ToString();
                // If the previous query returned null, clearing its tables throws and the catch
                // below adds its message.
                mdsTemp.Tables.Clear();
                mdsTemp = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                if (mdsTemp != null)
                {
                    if (mdsTemp.Tables.Count > 0)
                    {
                        if (mdsTemp.Tables[0].Rows.Count == 1)
                        {
                            sbError.Append("* Workflow definition is not proper. </br>Only Self Level Workflow is not allowed.");
                            sbError.Append("</br>");
                        }
                    }
                }

                #endregion

                return sbError.ToString();
            }
            catch (System.Exception ex)
            {
                // On any failure, including a null action column that makes Convert.ToInt32 throw,
                // the messages gathered so far are kept and this line is added, so the result is
                // never empty after an error.
                sbError.Append("* Workflow definition could not be validated. </br>");
                return sbError.ToString();
            }
        }

        /// <summary>
        /// This function validates the data whether the Workflow definition is proper or not.
        /// </summary>
        /// <param name="WorkModule_Id">Workmodule Id.</param>
        /// <returns>Yes or No in boolean.</returns>
        public string ValidateWorkflowRuleDef(int mWorkModule_Id)
        {
            // Here the opposite rule holds: any rule on level 1 in the module is reported, then
            // duplicates are checked with IsMultiFlow false. Failure handling matches the
            // two-argument form.
            DataSet mdsTemp = null;
            StringBuilder sbError = new StringBuilder();
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append(" select apr_level_id, onPending, onApproved, onCancel from workflow_rule ");
                sb.Append(" Where apr_level_id = 1  ");
                sb.Append(" And workmodule_id = ? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@WorkModule_ID", OleDbType.Integer);
                mCmd1.Parameters["@WorkModule_ID"].Value = mWorkModule_Id;
                mdsTemp = new DataSet();
                mdsTemp = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                if (mdsTemp != null)
                {
                    if (mdsTemp.Tables[0].Rows.Count > 0)
                    {
                        sbError.Append("* SELF definition is not allowed here. </br>");
                    }
                }

                sbError.Append(CheckDuplicateWorkFlowRule(mWorkModule_Id, false));  

                return sbError.ToString();
            }
            catch (System.Exception ex)
            {
                sbError.Append("* Workflow definition could not be validated. </br>");
                return sbError.ToString();
            }
        }

        /// <summary>
        /// This function shows the details of WorkFlow Rules.
        /// </summary>
        /// <param name="WorkModule_Id">Workmodule Id.</param>
        /// <param name="mEmpCode">Employee code.</param>
        /// <param name="mFilterCond">Filter condition.</param>
        /// <param name="IsEmpStatusChecked">EmpStatus is checked or not.</param>
        /// <returns>Dataset.</returns>
        public DataSet GetApproverList(int workModule_Id, int mEmpCode, string mFilterCond = "", bool IsEmpStatusChecked = true)
        {
            DataSet mdsTemp = null;
            // Uses its own database object built from mProvider instead of the objDB field.
            PelriZa.Interface.IDatabase objDatabase = PelriZa.Factory.GalroNor.CreateFactory(mProvider);
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                // Each row is one approver mapped in WorkFlowEmpInfo for the employee on a level
                // used by a stage of the module, with contact fields from empinfo and an empty
                // guid column. Level 1 is excluded, so the self level never appears; an approver
                // on a level used by two stages yields two rows.
                sb.Append(" SELECT WorkFlowEmpInfo.Apr_Level_Id, empinfo.emp_name, empinfo.mob_tel,");
                sb.Append(" empinfo.Email, empinfo.emp_t_code, WorkFlow_Rule.w_stage, '' as guid, WorkFlowEmpInfo.apr_emp_code ");
                sb.Append(" , empinfo.EmpStatus ");
                sb.Append(" FROM WorkFlowEmpInfo, WorkFlow_Rule, empinfo ");
                sb.Append(" Where WorkFlowEmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
                sb.Append(" And WorkFlowEmpInfo.Apr_Emp_Code = empinfo.emp_code ");
                sb.Append(" And WorkFlowEmpInfo.Apr_Level_Id <> 1 ");
                sb.Append(" And WorkFlow_Rule.WorkModule_ID = ? ");
                sb.Append(" And WorkFlowEmpInfo.emp_code = ? ");
                // mFilterCond is appended as raw SQL before the employee status condition, and no
                // parameter is added for it.
                sb.Append(mFilterCond);
                if (IsEmpStatusChecked)
                {
                    // SetEmployeeStatus_Paramwise is called once with the builder before the text
                    // is copied and again after the two parameters are added; any value it adds
                    // must come after them because OleDb binds ? by position.
                    GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, "1", "empinfo", "");
                }
                mCmd1.CommandText = sb.ToString();
                if (workModule_Id == System.Convert.ToInt32(WorkFlowRules.Modules.AssetsAllocation) ||
                workModule_Id == System.Convert.ToInt32(WorkFlowRules.Modules.AssetsReturn) ||
                workModule_Id == System.Convert.ToInt32(WorkFlowRules.Modules.ResourceAllocation) ||
                workModule_Id == System.Convert.ToInt32(WorkFlowRules.Modules.ResourceCloseIssue) ||
                workModule_Id == System.Convert.ToInt32(WorkFlowRules.Modules.ResourceEquip) ||
                workModule_Id == System.Convert.ToInt32(WorkFlowRules.Modules.InvManForce) ||
                workModule_Id == System.Convert.ToInt32(WorkFlowRules.Modules.Bririlia) ||
                workModule_Id == System.Convert.ToInt32(WorkFlowRules.Modules.BdgRevision) ||
                workModule_Id == System.Convert.ToInt32(WorkFlowRules.Modules.InsManFeeDiscRefund) ||
                workModule_Id == System.Convert.ToInt32(WorkFlowRules.Modules.FinsAppPO) ||
                workModule_Id == System.Convert.ToInt32(WorkFlowRules.Modules.FinsInvPymnt) )
                {
                    // For the listed modules every occurrence of WorkFlowEmpInfo in the finished
                    // text, table name and column qualifiers alike, becomes WorkFlow_EmpInfo, so
                    // those modules read the approver mapping from that table.
                    mCmd1.CommandText = mCmd1.CommandText.Replace("WorkFlowEmpInfo", "WorkFlow_EmpInfo");
                }

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@WorkModule_ID", OleDbType.Integer);
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters["@WorkModule_ID"].Value = workModule_Id;
                mCmd1.Parameters["@emp_code"].Value = mEmpCode;
                if (IsEmpStatusChecked)
                {
                    GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, "1", "empinfo", "1");
                }
                mdsTemp = new DataSet();
                mdsTemp = objDatabase.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return mdsTemp; 
            }
            catch (System.Exception Excep)
            {
                // Any exception returns null, so callers must check before reading tables.
                mdsTemp = null;
                return null;
            }
        }

        /// <summary>
        /// This function shows the details of WorkFlow Rules.
        /// </summary>
        /// <param name="WorkModule_Id">Workmodule Id.</param>
        /// <param name="mEmpCode">Employee code.</param>
        /// <param name="mFilterCond">Filter condition.</param>
        /// <param name="IsEmpStatusChecked">EmpStatus is checked or not.</param>
        /// <returns>Dataset.</returns>
        /// <remarks>Similar to GetApproverList() but checks secondary approvers as well.</remarks>
        public DataSet GetApproverListIncludingSecondary(int workModule_Id, int mEmpCode, string mFilterCond = "", bool IsEmpStatusChecked = true)
        {
            DataSet mdsTemp = null;
            PelriZa.Interface.IDatabase objDatabase = PelriZa.Factory.GalroNor.CreateFactory(mProvider);
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append(" SELECT WorkFlowEmpInfo.Apr_Level_Id, empinfo.emp_name, empinfo.mob_tel,");
                sb.Append(" empinfo.Email, empinfo.emp_t_code, WorkFlow_Rule.w_stage, '' as guid, WorkFlowEmpInfo.apr_emp_code ");
                sb.Append(" , empinfo.EmpStatus ");
                sb.Append(" FROM WorkFlowEmpInfo, WorkFlow_Rule, empinfo ");
                sb.Append(" Where WorkFlowEmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
                sb.Append(" And WorkFlowEmpInfo.Apr_Emp_Code = empinfo.emp_code ");
                sb.Append(" And WorkFlowEmpInfo.Apr_Level_Id <> 1 ");
                sb.Append(" And WorkFlow_Rule.WorkModule_ID = ? ");
                sb.Append(" And WorkFlowEmpInfo.emp_code = ? ");
                sb.Append(mFilterCond);
                if (IsEmpStatusChecked)
                {
                    GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, "1", "empinfo", "");
                }
                // The second branch repeats the query on WorkFlow_EmpInfo_Extn. UNION drops rows
                // identical in both branches, so an approver mapped the same way in both tables
                // appears once.
                sb.Append(" Union ");
                sb.Append(" SELECT WorkFlow_EmpInfo_Extn.Apr_Level_Id, empinfo.emp_name, empinfo.mob_tel,");
                sb.Append(" empinfo.Email, empinfo.emp_t_code, WorkFlow_Rule.w_stage, '' as guid, WorkFlow_EmpInfo_Extn.apr_emp_code ");
                sb.Append(" , empinfo.EmpStatus ");
                sb.Append(" FROM WorkFlow_EmpInfo_Extn, WorkFlow_Rule, empinfo ");
                sb.Append(" Where WorkFlow_EmpInfo_Extn.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
                sb.Append(" And WorkFlow_EmpInfo_Extn.Apr_Emp_Code = empinfo.emp_code ");
                sb.Append(" And WorkFlow_EmpInfo_Extn.Apr_Level_Id <> 1 ");
                sb.Append(" And WorkFlow_Rule.WorkModule_ID = ? ");
                sb.Append(" And WorkFlow_EmpInfo_Extn.emp_code = ? ");
                sb.Append(mFilterCond);
                if (IsEmpStatusChecked)
                {
                    GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, "1", "empinfo", "");
                }
                mCmd1.CommandText = sb.ToString();
                if (workModule_Id == System.Convert.ToInt32(WorkFlowRules.Modules.AssetsAllocation) ||
                workModule_Id == System.Convert.ToInt32(WorkFlowRules.Modules.AssetsReturn) ||
                workModule_Id == System.Convert.ToInt32(WorkFlowRules.Modules.ResourceAllocation) ||
                workModule_Id == System.Convert.ToInt32(WorkFlowRules.Modules.ResourceCloseIssue) ||
                workModule_Id == System.Convert.ToInt32(WorkFlowRules.Modules.ResourceEquip) ||
                workModule_Id == System.Convert.ToInt32(WorkFlowRules.Modules.InvManForce) ||
                workModule_Id == System.Convert.ToInt32(WorkFlowRules.Modules.Bririlia) ||
                workModule_Id == System.Convert.ToInt32(WorkFlowRules.Modules.BdgRevision) ||
                workModule_Id == System.Convert.ToInt32(WorkFlowRules.Modules.InsManFeeDiscRefund) ||
                workModule_Id == System.Convert.ToInt32(WorkFlowRules.Modules.FinsAppPO) ||
                workModule_Id == System.Convert.ToInt32(WorkFlowRules.Modules.FinsInvPymnt))
                {
                    // The replacement leaves WorkFlow_EmpInfo_Extn untouched because that name
                    // does not contain WorkFlowEmpInfo, so only the first branch switches table.
                    mCmd1.CommandText = mCmd1.CommandText.Replace("WorkFlowEmpInfo", "WorkFlow_EmpInfo");
                }

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@WorkModule_ID", OleDbType.Integer);
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters["@WorkModule_ID"].Value = workModule_Id;
                mCmd1.Parameters["@emp_code"].Value = mEmpCode;
                if (IsEmpStatusChecked)
                {
                    GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, "1", "empinfo", "1");
                }

                // The second branch's module and employee values follow the first branch's values
                // and its status call, matching the order of ? in the union text; the status call
                // after them does the same for the second branch.
                mCmd1.Parameters.Add("@WorkModule_ID1", OleDbType.Integer);
                mCmd1.Parameters.Add("@emp_code1", OleDbType.Integer);
                mCmd1.Parameters["@WorkModule_ID1"].Value = workModule_Id;
                mCmd1.Parameters["@emp_code1"].Value = mEmpCode;
                if (IsEmpStatusChecked)
                {
                    GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, "1", "empinfo", "1");
                }
                mdsTemp = new DataSet();
                mdsTemp = objDatabase.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return mdsTemp;
            } 
            catch (System.Exception Excep)
            {
                // Returns null on any failure, as GetApproverList does.
                mdsTemp = null;
                return null;
            }
        }
    }
}
