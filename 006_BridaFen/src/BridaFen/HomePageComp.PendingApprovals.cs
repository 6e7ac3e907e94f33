/*
 * Builds one large UNION ALL query that counts, for each workflow module, the items at Action_ID 0
 * tied to one employee code, and returns its rows of mCount and WorkModule_Name as a DataSet. The
 * isApprover flag switches almost every sub-select between two forms: items waiting on that code
 * as an approver, matched through workflowempinfo, WorkFlow_Rule and the AvlbApproverList text,
 * and items the code raised itself. The ishr flag only changes the query-management part of the
 * approver path. The SQL text and the OleDb parameter list are built side by side, and OleDb binds
 * ? placeholders by position, so each parameter must be added in the order its ? appears in the
 * text. Optional date floors come from ESSDataFilter and HRUserSetup.PayslipUserSetUp, and any
 * failure while building or running the query returns null.
 */
using System;
using System.Text;
using System.Data.OleDb;
using System.Data;

namespace BridaFen
{
    public partial class HomePageComp
    {
        /// <summary>
        /// Returns null on any exception, so callers must check the result before reading its
        /// tables. mEmpCode is used in two ways: it is bound as an integer parameter, and it is
        /// written as text into the AvlbApproverList LIKE patterns of the approver branches. A
        /// module with nothing matching produces no row at all. The exception is PMS, whose
        /// sub-selects return a row even when the count is zero, or NULL in the approver form.
        /// </summary>
        public DataSet ApproverPendingList(int mEmpCode, bool isApprover, Boolean ishr)
        {
            // Filled by WebConnection.BraneBex.GetCommand below. It only holds the parameter
            // collection and the final text, because execution goes through objDB.ExecDataSet
            // rather than through this command.
            OleDbCommand objcom = null;
            OleDbDataAdapter objda = null;
            StringBuilder mQryStr = new StringBuilder();
            DataSet mCount = null;

            try
            {
                // GetCommand fills objcom through ref, and everything after this line assumes the
                // result is non-null. A null here would raise inside the try block and end in the
                // null return.
                WebConnection.BraneBex.GetCommand(ref objcom);
                mQryStr = new StringBuilder();
                mCount = new DataSet();

                // mMnthYear is shared by every leave sub-select. Each block rebuilds it from
                // ESSDataFilter.LeaveMnthYear just before parsing it, so one block's value never
                // carries into another.
                String mMnthYear = "";
                String mLeavePmtDt = "";
                String vouchdt = "";
                String tsdt = "";
                string with_nolock = string.Empty;

                // The NOLOCK hint is produced only when GDatabaseType is 2. For every other type
                // with_nolock stays empty, and appending it adds nothing to the text. As a SQL
                // Server table hint placed right after a comma-separated FROM list, it attaches
                // only to the last table named in that list.
                if (WebConnection.BraneBex.GDatabaseType == 2)
                {
                    with_nolock = " WITH (NOLOCK) ";
                }

                // Supplies the training, claims, time sheet and help desk date floors through
                // getWebDataFilter, each returned as a string. The code adds a floor only when
                // that string is non-empty.
                HRUserSetup.PayslipUserSetUp mPayDate = new HRUserSetup.PayslipUserSetUp();
                // Runs before any read of ESSDataFilter.LeaveMnthYear or
                // ESSDataFilter.ReimMnthYear below, so this call must stay ahead of the first
                // leave sub-select.
                ESSDataFilter.GetDataFilter(mProvider);
                // Clearing leaves the positional list holding only what this method adds, so the
                // Nth parameter lines up with the Nth ? in the finished text.
                objcom.Parameters.Clear();
                // Approver form of the leave-application count. An item counts when three things
                // hold: the WorkFlow_Rule row for its current w_Stage matches the approver level
                // that workflowempinfo records for the applicant, that workflowempinfo row belongs
                // to this code, and the code also appears in AvlbApproverList. 'Where 1=1' lets
                // every later condition start with And.
                if (isApprover == true)
                {
                    mQryStr.Append(" SELECT Count(WorkFlow_Log.app_id) AS mCount, ");
                    mQryStr.Append(" 'Leave Application' as WorkModule_Name ");
                    // with_nolock is appended right after this list, so it attaches to
                    // WorkFlow_Rule, the last table named, and not to LeaveTrans, WorkFlow_Log or
                    // workflowempinfo.
                    mQryStr.Append(" FROM LeaveTrans, WorkFlow_Log, workflowempinfo, WorkFlow_Rule ");
                    mQryStr.Append(with_nolock);
                    mQryStr.Append(" Where 1=1 ");
                    mQryStr.Append(" and workflowempinfo.emp_code = WorkFlow_Log.Emp_Code  ");
                    // These joins together tie the item's current stage to the level that
                    // workflowempinfo gives this code for the applicant. The result is that the
                    // code counts only items sitting at one of its own approval levels.
                    mQryStr.Append(" and WorkFlow_Rule.w_Stage = WorkFlow_Log.w_Stage ");
                    mQryStr.Append(" and WorkFlow_Rule.Apr_level_Id = workflowempinfo.Apr_Level_Id ");
                    mQryStr.Append(" And LeaveTrans.TransNo = WorkFlow_Log.App_ID ");
                    mQryStr.Append(" And WorkFlow_Log.WorkModule_ID = WorkFlow_Rule.WorkModule_ID ");
                    mQryStr.Append(" And WorkFlow_Log.WorkModule_ID = 1 ");
                    // Leave applications and leave cancellations share LeaveType '---' and
                    // WorkModule_ID 1. They are told apart only by RefTransNo, which must be null
                    // here and not null in the cancellation sub-selects further down.
                    mQryStr.Append(" And LeaveTRans.LeaveType = '---' and Workflow_log.action_id = 0 ");
                    // A zero LeaveMnthYear means no date floor. Otherwise the value is read as a
                    // yyyyMM number. For example, 202403 gives Substring(4,2) = "03" and
                    // Substring(0,4) = "2024", so the text "03/01/2024" parses under
                    // InvariantCulture, month first, as 1 March 2024. Only leaves starting on or
                    // after that day then count. A value shorter than six digits makes Substring
                    // throw, which ends in the null return.
                    if (ESSDataFilter.LeaveMnthYear != 0)
                    {
                        mQryStr.Append(" And LeaveTrans.FromDate >= ? ");
                        mMnthYear = Convert.ToString(ESSDataFilter.LeaveMnthYear).Substring(4, 2) + "/01/" + Convert.ToString(ESSDataFilter.LeaveMnthYear).Substring(0, 4);
                        // This date ? sits before the Apr_Emp_Code ? in the text, so its parameter
                        // must be added first. Swapping the two Add calls would bind the employee
                        // code into the date slot.
                        objcom.Parameters.Add("@leaveFrDateApr", OleDbType.DBDate).Value = Convert.ToDateTime(mMnthYear, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    mQryStr.Append(" AND WorkflowEmpinfo.Apr_Emp_Code = ? ");
                    mQryStr.Append(" AND LeaveTrans.RefTransNo Is Null ");
                    // The code is written straight into the pattern as '%,<code>,%', so it matches
                    // only when the code sits between commas. For code 15, the list ',115,15,'
                    // matches while ',115,' does not. A code at the very start or end of the list
                    // matches only if the stored text has a comma on both sides of it.
                    mQryStr.Append(" AND WorkFlow_Log.AvlbApproverList ");
                    mQryStr.Append(" LIKE ");
                    mQryStr.Append(" '%,");
                    mQryStr.Append(Convert.ToString(mEmpCode));
                    mQryStr.Append(",%' ");
                    // Grouping on the one Apr_Emp_Code value leaves at most one row for this
                    // sub-select. Count(app_id) counts joined rows, so an application that joins
                    // to several workflowempinfo or WorkFlow_Rule rows is counted once per joined
                    // row.
                    mQryStr.Append(" GROUP BY WorkflowEmpinfo.Apr_Emp_Code ");
                }
                else
                {
                    // Employee form: counts the code's own leave applications at Action_ID 0 by
                    // filtering on WorkFlow_Log.emp_code, with no approver-level tables.
                    // WorkModule_Mast is joined and grouped on, but the row label is still the
                    // literal, so the name shown never comes from WorkModule_Mast.
                    mQryStr.Append(" SELECT Count(WorkFlow_Log.app_id) AS mCount, ");
                    mQryStr.Append(" 'Leave Application' as WorkModule_Name ");
                    mQryStr.Append("  FROM WorkFlow_Log, WorkModule_Mast , LeaveTrans ");
                    mQryStr.Append(with_nolock);
                    mQryStr.Append("  WHERE LeaveTrans.Transno=WorkFlow_Log.App_ID  ");
                    mQryStr.Append("  And LeaveTrans.LeaveType='---' ");
                    mQryStr.Append("  And WorkFlow_Log.Action_ID=0 ");
                    mQryStr.Append("  and WorkFlow_Log.WorkModule_ID = 1 and WorkModule_Mast.WorkModule_id=WorkFlow_Log.WorkModule_ID");
                    if (ESSDataFilter.LeaveMnthYear != 0)
                    {
                        mQryStr.Append(" And LeaveTrans.FromDate >= ? ");
                        mMnthYear = Convert.ToString(ESSDataFilter.LeaveMnthYear).Substring(4, 2) + "/01/" + Convert.ToString(ESSDataFilter.LeaveMnthYear).Substring(0, 4);
                        objcom.Parameters.Add("@leaveFrDateEmp", OleDbType.DBDate).Value = Convert.ToDateTime(mMnthYear, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    mQryStr.Append(" AND WorkFlow_Log.emp_code = ? ");
                    mQryStr.Append(" AND LeaveTrans.RefTransNo Is Null ");
                    mQryStr.Append(" GROUP BY WorkFlow_Log.emp_code, WorkModule_Mast.WorkModule_Name ");
                }
                // One integer parameter serves whichever branch ran, because each branch ends with
                // exactly one employee-code ?. The name is only a label, since OleDb matches ?
                // placeholders by position and not by name.
                objcom.Parameters.Add("@Apr_Emp_Code_WFLeave", OleDbType.Integer).Value = mEmpCode;
                // HAVING is appended after the if/else, so it closes the GROUP BY of either
                // branch. A group survives only with a positive count, which means modules with
                // nothing outstanding are absent from the result rather than shown as zero.
                mQryStr.Append(" having Count(WorkFlow_Log.app_id) > 0 ");
                // Every sub-select but the last ends with Union All, so each following block must
                // append a complete SELECT. The chain stops only at the leave adjustment block,
                // which has no trailing Union All.
                mQryStr.Append(" Union All ");
                if (isApprover == true)
                {
                    // Approver OD-application count. It follows the same join pattern as the leave
                    // block, but uses LeaveType 'O' and an appType test in place of '---'.
                    mQryStr.Append(" SELECT Count(WorkFlow_Log.app_id) AS mCount, ");
                    mQryStr.Append("  'OD Application' as WorkModule_Name ");
                    mQryStr.Append(" FROM LeaveTrans, WorkFlow_Log, workflowempinfo, WorkFlow_Rule ");
                    mQryStr.Append(with_nolock);
                    mQryStr.Append(" Where 1=1 ");
                    mQryStr.Append(" and workflowempinfo.emp_code = WorkFlow_Log.Emp_Code  ");
                    mQryStr.Append(" and WorkFlow_Rule.w_Stage = WorkFlow_Log.w_Stage ");
                    mQryStr.Append(" and WorkFlow_Rule.Apr_level_Id = workflowempinfo.Apr_Level_Id ");
                    mQryStr.Append(" And LeaveTrans.TransNo = WorkFlow_Log.App_ID ");
                    mQryStr.Append(" And WorkFlow_Log.WorkModule_ID = WorkFlow_Rule.WorkModule_ID ");
                    mQryStr.Append(" And WorkFlow_Log.WorkModule_ID = 1 And WorkFlow_Log.Action_ID = 0 ");
                    mQryStr.Append(" And LeaveTrans.LeaveType = 'O' ");
                    // OD items are LeaveType 'O' with a blank appType. When GDatabaseType is 3
                    // that blank is tested as IS NULL instead of = '', so rows with an
                    // empty-string appType and rows with a null appType are matched under
                    // different database types.
                    if (WebConnection.BraneBex.GDatabaseType != 3)
                    {
                        mQryStr.Append(" And LeaveTrans.appType='' ");
                    }
                    else
                    {
                        mQryStr.Append(" And LeaveTrans.appType is null ");
                    }
                    if (ESSDataFilter.LeaveMnthYear != 0)
                    {
                        // Uses the same yyyyMM conversion as the leave block. The date ? again
                        // precedes the Apr_Emp_Code ?. The RefTransNo test between them has no
                        // placeholder, so it does not move the binding.
                        mQryStr.Append(" And LeaveTrans.FromDate >= ? ");
                        mMnthYear = Convert.ToString(ESSDataFilter.LeaveMnthYear).Substring(4, 2) + "/01/" + Convert.ToString(ESSDataFilter.LeaveMnthYear).Substring(0, 4);
                        objcom.Parameters.Add("@leaveFrDateOD", OleDbType.DBDate).Value = Convert.ToDateTime(mMnthYear, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    mQryStr.Append(" AND LeaveTrans.RefTransNo Is Null ");
                    mQryStr.Append(" AND WorkflowEmpinfo.Apr_Emp_Code = ? ");
                    mQryStr.Append(" AND WorkFlow_Log.AvlbApproverList ");
                    mQryStr.Append(" LIKE ");
                    mQryStr.Append(" '%,");
                    mQryStr.Append(Convert.ToString(mEmpCode));
                    mQryStr.Append(",%' ");
                    mQryStr.Append(" GROUP BY WorkflowEmpinfo.Apr_Emp_Code ");
                }
                else
                {
                    mQryStr.Append(" SELECT Count(WorkFlow_Log.app_id) AS mCount, ");
                    mQryStr.Append(" 'OD Application' as WorkModule_Name ");
                    // Employee OD count. It applies the same database-type split on appType as the
                    // approver form, and filters on WorkFlow_Log.emp_code.
                    mQryStr.Append(" FROM WorkFlow_Log, WorkModule_Mast, LeaveTrans ");
                    mQryStr.Append(with_nolock);
                    mQryStr.Append(" WHERE LeaveTrans.Transno = WorkFlow_Log.App_ID ");
                    mQryStr.Append(" And LeaveTrans.LeaveType='O'  ");
                    if (WebConnection.BraneBex.GDatabaseType != 3)
                    {
                        mQryStr.Append(" and LeaveTrans.appType='' ");
                    }
                    else
                    {
                        mQryStr.Append(" and LeaveTrans.appType is null ");
                    }
                    mQryStr.Append(" And WorkFlow_Log.Action_ID=0 ");
                    mQryStr.Append(" and WorkFlow_Log.WorkModule_ID=1 and WorkModule_Mast.WorkModule_id=WorkFlow_Log.WorkModule_ID");
                    if (ESSDataFilter.LeaveMnthYear != 0)
                    {
                        mQryStr.Append(" And LeaveTrans.FromDate >= ? ");
                        mMnthYear = Convert.ToString(ESSDataFilter.LeaveMnthYear).Substring(4, 2) + "/01/" + Convert.ToString(ESSDataFilter.LeaveMnthYear).Substring(0, 4);
                        // Reuses the parameter name from the approver branch. Only one branch runs
                        // per call and OleDb ignores names when binding, so the shared label has
                        // no effect.
                        objcom.Parameters.Add("@leaveFrDateOD", OleDbType.DBDate).Value = Convert.ToDateTime(mMnthYear, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    mQryStr.Append(" AND LeaveTrans.RefTransNo Is Null ");
                    mQryStr.Append(" AND WorkFlow_Log.emp_code = ? ");
                    mQryStr.Append(" GROUP BY WorkFlow_Log.emp_code, WorkModule_Mast.WorkModule_Name ");
                }
                objcom.Parameters.Add("@Apr_Emp_Code_WFOD", OleDbType.Integer).Value = mEmpCode;
                mQryStr.Append(" having Count(WorkFlow_Log.app_id) > 0 ");
                mQryStr.Append(" Union All ");
                // Approver CO+ count. It requires LeaveType 'O' with appType 'CO+', so it never
                // overlaps the OD blocks, which require an empty or null appType.
                if (isApprover == true)
                {
                    mQryStr.Append(" SELECT Count(WorkFlow_Log.app_id) AS mCount, ");
                    mQryStr.Append(" 'CO+ Application' as WorkModule_Name ");
                    mQryStr.Append(" FROM LeaveTrans, WorkFlow_Log, workflowempinfo, WorkFlow_Rule ");
                    mQryStr.Append(with_nolock);
                    mQryStr.Append(" Where 1=1 ");
                    mQryStr.Append(" and workflowempinfo.emp_code = WorkFlow_Log.Emp_Code  ");
                    mQryStr.Append(" and WorkFlow_Rule.w_Stage = WorkFlow_Log.w_Stage ");
                    mQryStr.Append(" and WorkFlow_Rule.Apr_level_Id = workflowempinfo.Apr_Level_Id ");
                    mQryStr.Append(" And LeaveTrans.TransNo = WorkFlow_Log.App_ID ");
                    mQryStr.Append(" And WorkFlow_Log.WorkModule_ID = WorkFlow_Rule.WorkModule_ID ");
                    mQryStr.Append(" And WorkFlow_Log.WorkModule_ID = 1 ");
                    mQryStr.Append(" And LeaveTrans.LeaveType = 'O' and LeaveTrans.appType = 'CO+' ");
                    mQryStr.Append(" And WorkFlow_Log.Action_ID=0 ");
                    if (ESSDataFilter.LeaveMnthYear != 0)
                    {
                        mQryStr.Append(" And LeaveTrans.FromDate >= ? ");
                        mMnthYear = Convert.ToString(ESSDataFilter.LeaveMnthYear).Substring(4, 2) + "/01/" + Convert.ToString(ESSDataFilter.LeaveMnthYear).Substring(0, 4);
                        objcom.Parameters.Add("@leaveFrDateCOPlus", OleDbType.DBDate).Value = Convert.ToDateTime(mMnthYear, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    mQryStr.Append(" AND LeaveTrans.RefTransNo Is Null ");
                    mQryStr.Append(" AND WorkflowEmpinfo.Apr_Emp_Code = ? ");
                    mQryStr.Append(" AND WorkFlow_Log.AvlbApproverList ");
                    mQryStr.Append(" LIKE ");
                    mQryStr.Append(" '%,");
                    mQryStr.Append(Convert.ToString(mEmpCode));
                    mQryStr.Append(",%' ");
                    mQryStr.Append(" GROUP BY WorkflowEmpinfo.Apr_Emp_Code ");
                }
                else
                {
                    // Employee CO+ count. As in the other employee forms, the label is a literal
                    // and the rows are restricted to the code's own WorkFlow_Log.emp_code.
                    mQryStr.Append(" SELECT Count(WorkFlow_Log.app_id) AS mCount, ");
                    mQryStr.Append(" 'CO+ Application' as WorkModule_Name ");
                    mQryStr.Append(" FROM WorkFlow_Log, WorkModule_Mast, LeaveTrans ");
                    mQryStr.Append(with_nolock);
                    mQryStr.Append(" WHERE LeaveTrans.Transno=WorkFlow_Log.App_ID  ");
                    mQryStr.Append(" And LeaveTrans.LeaveType='O' and appType='CO+' ");
                    mQryStr.Append(" And WorkFlow_Log.Action_ID=0 ");
                    mQryStr.Append(" and WorkFlow_Log.WorkModule_ID=1 and WorkModule_Mast.WorkModule_id=WorkFlow_Log.WorkModule_ID");
                    if (ESSDataFilter.LeaveMnthYear != 0)
                    {
                        mQryStr.Append(" And LeaveTrans.FromDate >= ? ");
                        mMnthYear = Convert.ToString(ESSDataFilter.LeaveMnthYear).Substring(4, 2) + "/01/" + Convert.ToString(ESSDataFilter.LeaveMnthYear).Substring(0, 4);
                        objcom.Parameters.Add("@leaveFrDateCOPlus", OleDbType.DBDate).Value = Convert.ToDateTime(mMnthYear, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    mQryStr.Append(" AND LeaveTrans.RefTransNo Is Null ");
                    mQryStr.Append(" AND WorkFlow_Log.emp_code = ? ");
                    mQryStr.Append(" GROUP BY WorkFlow_Log.emp_code, WorkModule_Mast.WorkModule_Name ");
                }
                objcom.Parameters.Add("@Apr_Emp_Code_WFCOPlus", OleDbType.Integer).Value = mEmpCode;
                mQryStr.Append(" having Count(WorkFlow_Log.app_id) > 0 ");
                mQryStr.Append(" Union All ");

                // Leave Cancellation repeats the leave-application query with RefTransNo IS NOT
                // NULL instead of IS NULL. Every '---' item that meets the other conditions is
                // therefore counted in exactly one of the two rows.
                if (isApprover == true)
                {
                    mQryStr.Append(" SELECT Count(WorkFlow_Log.app_id) AS mCount, ");
                    mQryStr.Append(" 'Leave Cancellation' as WorkModule_Name ");
                    mQryStr.Append(" FROM LeaveTrans, WorkFlow_Log, workflowempinfo, WorkFlow_Rule ");
                    mQryStr.Append(with_nolock);
                    mQryStr.Append(" Where 1=1 ");
                    mQryStr.Append(" and workflowempinfo.emp_code = WorkFlow_Log.Emp_Code  ");
                    mQryStr.Append(" and WorkFlow_Rule.w_Stage = WorkFlow_Log.w_Stage ");
                    mQryStr.Append(" and WorkFlow_Rule.Apr_level_Id = workflowempinfo.Apr_Level_Id ");
                    mQryStr.Append(" And LeaveTrans.TransNo = WorkFlow_Log.App_ID ");
                    mQryStr.Append(" And WorkFlow_Log.WorkModule_ID = WorkFlow_Rule.WorkModule_ID ");
                    mQryStr.Append(" And WorkFlow_Log.WorkModule_ID = 1 ");
                    mQryStr.Append(" And LeaveTRans.LeaveType = '---' and Workflow_log.action_id = 0 ");
                    if (ESSDataFilter.LeaveMnthYear != 0)
                    {
                        mQryStr.Append(" And LeaveTrans.FromDate >= ? ");
                        mMnthYear = Convert.ToString(ESSDataFilter.LeaveMnthYear).Substring(4, 2) + "/01/" + Convert.ToString(ESSDataFilter.LeaveMnthYear).Substring(0, 4);
                        objcom.Parameters.Add("@leaveFrDateLeaveCan", OleDbType.DBDate).Value = Convert.ToDateTime(mMnthYear, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    // Here the Apr_Emp_Code ? comes before the RefTransNo test, while the OD
                    // blocks place it after. Only ? order matters for binding, so in every layout
                    // the date binds first and the code second.
                    mQryStr.Append(" AND WorkflowEmpinfo.Apr_Emp_Code = ? ");
                    mQryStr.Append(" AND LeaveTrans.RefTransNo Is Not Null ");
                    mQryStr.Append(" AND WorkFlow_Log.AvlbApproverList ");
                    mQryStr.Append(" LIKE ");
                    mQryStr.Append(" '%,");
                    mQryStr.Append(Convert.ToString(mEmpCode));
                    mQryStr.Append(",%' ");
                    mQryStr.Append(" GROUP BY WorkflowEmpinfo.Apr_Emp_Code ");
                }
                else
                {
                    // Employee cancellation count differs from the employee application count only
                    // in requiring RefTransNo to be present. Its date ? also precedes its emp_code
                    // ?.
                    mQryStr.Append(" SELECT Count(WorkFlow_Log.app_id) AS mCount, ");
                    mQryStr.Append(" 'Leave Cancellation' as WorkModule_Name ");
                    mQryStr.Append("  FROM WorkFlow_Log, WorkModule_Mast , LeaveTrans ");
                    mQryStr.Append(with_nolock);
                    mQryStr.Append("  WHERE LeaveTrans.Transno=WorkFlow_Log.App_ID  ");
                    mQryStr.Append("  And LeaveTrans.LeaveType='---' ");
                    mQryStr.Append("  And WorkFlow_Log.Action_ID=0 ");
                    mQryStr.Append("  and WorkFlow_Log.WorkModule_ID = 1 and WorkModule_Mast.WorkModule_id=WorkFlow_Log.WorkModule_ID");
                    if (ESSDataFilter.LeaveMnthYear != 0)
                    {
                        mQryStr.Append(" And LeaveTrans.FromDate >= ? ");
                        mMnthYear = Convert.ToString(ESSDataFilter.LeaveMnthYear).Substring(4, 2) + "/01/" + Convert.ToString(ESSDataFilter.LeaveMnthYear).Substring(0, 4);
                        objcom.Parameters.Add("@leaveFrDateLeaveCan", OleDbType.DBDate).Value = Convert.ToDateTime(mMnthYear, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    mQryStr.Append(" AND WorkFlow_Log.emp_code = ? ");
                    mQryStr.Append(" AND LeaveTrans.RefTransNo Is Not Null ");
                    mQryStr.Append(" GROUP BY WorkFlow_Log.emp_code, WorkModule_Mast.WorkModule_Name ");
                }
                objcom.Parameters.Add("@Apr_Emp_Code_WFLCan", OleDbType.Integer).Value = mEmpCode;
                mQryStr.Append(" having Count(WorkFlow_Log.app_id) > 0 ");
                mQryStr.Append(" Union All ");
                // OD Cancellation matches OD Application except that RefTransNo must be present.
                // It includes the same database-type switch on appType.
                if (isApprover == true)
                {
                    mQryStr.Append(" SELECT Count(WorkFlow_Log.app_id) AS mCount, ");
                    mQryStr.Append("  'OD Cancellation' as WorkModule_Name ");
                    mQryStr.Append(" FROM LeaveTrans, WorkFlow_Log, workflowempinfo, WorkFlow_Rule ");
                    mQryStr.Append(with_nolock);
                    mQryStr.Append(" Where 1=1 ");
                    mQryStr.Append(" and workflowempinfo.emp_code = WorkFlow_Log.Emp_Code  ");
                    mQryStr.Append(" and WorkFlow_Rule.w_Stage = WorkFlow_Log.w_Stage ");
                    mQryStr.Append(" and WorkFlow_Rule.Apr_level_Id = workflowempinfo.Apr_Level_Id ");
                    mQryStr.Append(" And LeaveTrans.TransNo = WorkFlow_Log.App_ID ");
                    mQryStr.Append(" And WorkFlow_Log.WorkModule_ID = WorkFlow_Rule.WorkModule_ID ");
                    mQryStr.Append(" And WorkFlow_Log.WorkModule_ID = 1 And WorkFlow_Log.Action_ID = 0 ");
                    mQryStr.Append(" And LeaveTrans.LeaveType = 'O' ");
                    if (WebConnection.BraneBex.GDatabaseType != 3)
                    {
                        mQryStr.Append(" And LeaveTrans.appType='' ");
                    }
                    else
                    {
                        mQryStr.Append(" And LeaveTrans.appType is null ");
                    }
                    if (ESSDataFilter.LeaveMnthYear != 0)
                    {
                        mQryStr.Append(" And LeaveTrans.FromDate >= ? ");
                        mMnthYear = Convert.ToString(ESSDataFilter.LeaveMnthYear).Substring(4, 2) + "/01/" + Convert.ToString(ESSDataFilter.LeaveMnthYear).Substring(0, 4);
                        objcom.Parameters.Add("@leaveFrDateODCan", OleDbType.DBDate).Value = Convert.ToDateTime(mMnthYear, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    mQryStr.Append(" AND LeaveTrans.RefTransNo Is NOT Null ");
                    mQryStr.Append(" AND WorkflowEmpinfo.Apr_Emp_Code = ? ");
                    mQryStr.Append(" AND WorkFlow_Log.AvlbApproverList ");
                    mQryStr.Append(" LIKE ");
                    mQryStr.Append(" '%,");
                    mQryStr.Append(Convert.ToString(mEmpCode));
                    mQryStr.Append(",%' ");
                    mQryStr.Append(" GROUP BY WorkflowEmpinfo.Apr_Emp_Code ");
                }
                else
                {
                    mQryStr.Append(" SELECT Count(WorkFlow_Log.app_id) AS mCount, ");
                    mQryStr.Append(" 'OD Cancellation' as WorkModule_Name ");
                    mQryStr.Append(" FROM WorkFlow_Log, WorkModule_Mast, LeaveTrans ");
                    mQryStr.Append(with_nolock);
                    mQryStr.Append(" WHERE LeaveTrans.Transno = WorkFlow_Log.App_ID ");
                    mQryStr.Append(" And LeaveTrans.LeaveType='O'  ");
                    if (WebConnection.BraneBex.GDatabaseType != 3)
                    {
                        mQryStr.Append(" and LeaveTrans.appType='' ");
                    }
                    else
                    {
                        mQryStr.Append(" and LeaveTrans.appType is null ");
                    }
                    mQryStr.Append(" And WorkFlow_Log.Action_ID=0 ");
                    mQryStr.Append(" and WorkFlow_Log.WorkModule_ID=1 and WorkModule_Mast.WorkModule_id=WorkFlow_Log.WorkModule_ID");
                    if (ESSDataFilter.LeaveMnthYear != 0)
                    {
                        mQryStr.Append(" And LeaveTrans.FromDate >= ? ");
                        mMnthYear = Convert.ToString(ESSDataFilter.LeaveMnthYear).Substring(4, 2) + "/01/" + Convert.ToString(ESSDataFilter.LeaveMnthYear).Substring(0, 4);
                        objcom.Parameters.Add("@leaveFrDateODCan", OleDbType.DBDate).Value = Convert.ToDateTime(mMnthYear, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    mQryStr.Append(" AND LeaveTrans.RefTransNo Is NOT Null ");
                    mQryStr.Append(" AND WorkFlow_Log.emp_code = ? ");
                    mQryStr.Append(" GROUP BY WorkFlow_Log.emp_code, WorkModule_Mast.WorkModule_Name ");
                }
                objcom.Parameters.Add("@Apr_Emp_Code_WFODCan", OleDbType.Integer).Value = mEmpCode;
                mQryStr.Append(" having Count(WorkFlow_Log.app_id) > 0 ");
                mQryStr.Append(" Union All ");
                // CO+ Cancellation matches CO+ Application except that RefTransNo must be present,
                // so CO+ items are also split between the two rows by that column alone.
                if (isApprover == true)
                {
                    mQryStr.Append(" SELECT Count(WorkFlow_Log.app_id) AS mCount, ");
                    mQryStr.Append(" 'CO+ Cancellation' as WorkModule_Name ");
                    mQryStr.Append(" FROM LeaveTrans, WorkFlow_Log, workflowempinfo, WorkFlow_Rule ");
                    mQryStr.Append(with_nolock);
                    mQryStr.Append(" Where 1=1 ");
                    mQryStr.Append(" and workflowempinfo.emp_code = WorkFlow_Log.Emp_Code  ");
                    mQryStr.Append(" and WorkFlow_Rule.w_Stage = WorkFlow_Log.w_Stage ");
                    mQryStr.Append(" and WorkFlow_Rule.Apr_level_Id = workflowempinfo.Apr_Level_Id ");
                    mQryStr.Append(" And LeaveTrans.TransNo = WorkFlow_Log.App_ID ");
                    mQryStr.Append(" And WorkFlow_Log.WorkModule_ID = WorkFlow_Rule.WorkModule_ID ");
                    mQryStr.Append(" And WorkFlow_Log.WorkModule_ID = 1 ");
                    mQryStr.Append(" And LeaveTrans.LeaveType = 'O' and LeaveTrans.appType = 'CO+' ");
                    mQryStr.Append(" And WorkFlow_Log.Action_ID=0 ");
                    if (ESSDataFilter.LeaveMnthYear != 0)
                    {
                        mQryStr.Append(" And LeaveTrans.FromDate >= ? ");
                        mMnthYear = Convert.ToString(ESSDataFilter.LeaveMnthYear).Substring(4, 2) + "/01/" + Convert.ToString(ESSDataFilter.LeaveMnthYear).Substring(0, 4);
                        objcom.Parameters.Add("@leaveFrDateCOCan", OleDbType.DBDate).Value = Convert.ToDateTime(mMnthYear, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    mQryStr.Append(" AND LeaveTrans.RefTransNo Is NOT Null ");
                    mQryStr.Append(" AND WorkflowEmpinfo.Apr_Emp_Code = ? ");
                    mQryStr.Append(" AND WorkFlow_Log.AvlbApproverList ");
                    mQryStr.Append(" LIKE ");
                    mQryStr.Append(" '%,");
                    mQryStr.Append(Convert.ToString(mEmpCode));
                    mQryStr.Append(",%' ");
                    mQryStr.Append(" GROUP BY WorkflowEmpinfo.Apr_Emp_Code ");
                }
                else
                {
                    mQryStr.Append(" SELECT Count(WorkFlow_Log.app_id) AS mCount, ");
                    mQryStr.Append(" 'CO+ Cancellation' as WorkModule_Name ");
                    mQryStr.Append(" FROM WorkFlow_Log, WorkModule_Mast, LeaveTrans ");
                    mQryStr.Append(with_nolock);
                    mQryStr.Append(" WHERE LeaveTrans.Transno=WorkFlow_Log.App_ID  ");
                    mQryStr.Append(" And LeaveTrans.LeaveType='O' and appType='CO+' ");
                    mQryStr.Append(" And WorkFlow_Log.Action_ID=0 ");
                    mQryStr.Append(" and WorkFlow_Log.WorkModule_ID=1 and WorkModule_Mast.WorkModule_id=WorkFlow_Log.WorkModule_ID");
                    if (ESSDataFilter.LeaveMnthYear != 0)
                    {
                        mQryStr.Append(" And LeaveTrans.FromDate >= ? ");
                        mMnthYear = Convert.ToString(ESSDataFilter.LeaveMnthYear).Substring(4, 2) + "/01/" + Convert.ToString(ESSDataFilter.LeaveMnthYear).Substring(0, 4);
                        objcom.Parameters.Add("@leaveFrDateCOCan", OleDbType.DBDate).Value = Convert.ToDateTime(mMnthYear, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    mQryStr.Append(" AND LeaveTrans.RefTransNo Is NOT Null ");
                    mQryStr.Append(" AND WorkFlow_Log.emp_code = ? ");
                    mQryStr.Append(" GROUP BY WorkFlow_Log.emp_code, WorkModule_Mast.WorkModule_Name ");
                }
                objcom.Parameters.Add("@Apr_Emp_Code_WFCOCan", OleDbType.Integer).Value = mEmpCode;
                mQryStr.Append(" having Count(WorkFlow_Log.app_id) > 0 ");
                mQryStr.Append(" Union All ");
                // Training requests (WorkModule_ID 2) use Count(DISTINCT app_id), so one request
                // counts once even if the joins repeat it. Unlike the leave blocks, this SELECT,
                // FROM and WHERE are shared by both modes; only the final filter and grouping
                // differ.
                mQryStr.Append(" SELECT Count(DISTINCT WorkFlow_Log.app_id) AS mCount, ");
                mQryStr.Append(" WorkModule_Mast.WorkModule_Name FROM WorkFlow_Log, WorkModule_Mast, TrainingRequest ");
                mQryStr.Append(with_nolock);
                mQryStr.Append(" WHERE WorkFlow_Log.WorkModule_ID =2  ");
                mQryStr.Append(" And WorkModule_Mast.WorkModule_id=WorkFlow_Log.WorkModule_ID ");
                mQryStr.Append(" And WorkFlow_Log.Action_ID=0  ");
                mQryStr.Append(" and TrainingRequest.ReqNo = WorkFlow_Log.App_ID ");
                // The training floor comes from HRUserSetup settings, not from ESSDataFilter.
                // Convert.ToDateTime is called without a culture here, so the text is parsed with
                // the current thread culture, unlike the InvariantCulture parse used for the leave
                // month.
                mLeavePmtDt = mPayDate.getWebDataFilter("TrainingWebDataFilter", "TrainingDtFilter");
                if (mLeavePmtDt != "")
                {
                    mQryStr.Append(" And TrainingRequest.ReqDt >= ? ");
                    objcom.Parameters.Add("@ReqDt", OleDbType.DBDate).Value = Convert.ToDateTime(mLeavePmtDt);
                }
                // Training approvers are matched on WorkFlow_Log.Apr_Emp_Code directly, without
                // workflowempinfo, WorkFlow_Rule or AvlbApproverList. Only the approver recorded
                // on the log row sees these items.
                if (isApprover == true)
                {
                    mQryStr.Append(" AND WorkFlow_Log.Apr_Emp_Code = ? ");
                    mQryStr.Append(" GROUP BY WorkFlow_Log.Apr_Emp_Code, WorkModule_Mast.WorkModule_Name ");
                }
                else
                {
                    mQryStr.Append(" AND WorkFlow_Log.emp_code = ? ");
                    mQryStr.Append(" GROUP BY WorkFlow_Log.emp_code, WorkModule_Mast.WorkModule_Name ");
                }
                // Added after the optional @ReqDt parameter, matching the text, where the training
                // date ? precedes the employee-code ?.
                objcom.Parameters.Add("@Apr_Emp_Code_WFTrain", OleDbType.Integer).Value = mEmpCode;
                mQryStr.Append(" having Count(WorkFlow_Log.app_id) > 0 ");
                mQryStr.Append(" Union All ");

                // The travel-expense approver form (WorkModule_ID 3) adds WorkModule_Mast to the
                // usual approver joins, because its row label is WorkModule_Name rather than a
                // literal. The grouping therefore includes the name as well.
                if (isApprover == true)
                {
                    mQryStr.Append(" SELECT Count(DISTINCT WorkFlow_Log.app_id) AS mCount, ");
                    mQryStr.Append(" WorkModule_Mast.WorkModule_Name ");
                    mQryStr.Append(" FROM TravelExpenseMast, WorkFlow_Log, workflowempinfo, WorkFlow_Rule, WorkModule_Mast ");
                    mQryStr.Append(with_nolock);
                    mQryStr.Append(" WHERE 1 = 1 ");
                    mQryStr.Append(" and workflowempinfo.emp_code = WorkFlow_Log.Emp_Code  ");
                    mQryStr.Append(" and WorkFlow_Rule.w_Stage = WorkFlow_Log.w_Stage ");
                    mQryStr.Append(" and WorkFlow_Rule.Apr_level_Id = workflowempinfo.Apr_Level_Id ");
                    mQryStr.Append(" And WorkFlow_Rule.WorkModule_id=WorkFlow_Log.WorkModule_ID ");
                    mQryStr.Append(" And WorkModule_Mast.WorkModule_id=WorkFlow_Log.WorkModule_ID ");
                    mQryStr.Append(" and TravelExpenseMast.VouchNo = WorkFlow_Log.App_ID ");
                    mQryStr.Append(" And WorkFlow_Log.WorkModule_ID = 3 And WorkFlow_Log.Action_ID = 0 ");
                    // Each branch fetches the claims floor on its own and adds @ExpFromDate before
                    // its employee-code ?, matching the text order. The parse uses the current
                    // culture.
                    vouchdt = mPayDate.getWebDataFilter("ClaimsWebDataFilter", "ExpenseDtFilter");
                    if (vouchdt != "")
                    {
                        mQryStr.Append(" And TravelExpenseMast.ExpFromDate >= ? ");
                        objcom.Parameters.Add("@ExpFromDate", OleDbType.DBDate).Value = Convert.ToDateTime(vouchdt);
                    }
                    mQryStr.Append(" AND WorkflowEmpinfo.Apr_Emp_Code = ? ");
                    mQryStr.Append(" AND WorkFlow_Log.AvlbApproverList ");
                    mQryStr.Append(" LIKE ");
                    mQryStr.Append(" '%,");
                    mQryStr.Append(Convert.ToString(mEmpCode));
                    mQryStr.Append(",%' ");
                    mQryStr.Append(" GROUP BY WorkflowEmpinfo.Apr_Emp_Code, WorkModule_Mast.WorkModule_Name ");
                }
                else
                {
                    mQryStr.Append(" SELECT Count(DISTINCT WorkFlow_Log.app_id) AS mCount, ");
                    mQryStr.Append(" WorkModule_Mast.WorkModule_Name FROM WorkFlow_Log, WorkModule_Mast, TravelExpenseMast ");
                    mQryStr.Append(with_nolock);
                    mQryStr.Append(" WHERE WorkFlow_Log.WorkModule_ID =3  ");
                    mQryStr.Append(" And WorkModule_Mast.WorkModule_id=WorkFlow_Log.WorkModule_ID ");
                    mQryStr.Append(" And WorkFlow_Log.Action_ID=0  ");
                    mQryStr.Append(" and TravelExpenseMast.VouchNo = WorkFlow_Log.App_ID ");
                    vouchdt = mPayDate.getWebDataFilter("ClaimsWebDataFilter", "ExpenseDtFilter");
                    if (vouchdt != "")
                    {
                        mQryStr.Append(" And TravelExpenseMast.ExpFromDate >= ? ");
                        objcom.Parameters.Add("@ExpFromDate", OleDbType.DBDate).Value = Convert.ToDateTime(vouchdt);
                    }
                    mQryStr.Append(" AND WorkFlow_Log.emp_code = ? ");
                    mQryStr.Append(" GROUP BY WorkFlow_Log.emp_code, WorkModule_Mast.WorkModule_Name ");
                }
                objcom.Parameters.Add("@Apr_Emp_Code_WFExp", OleDbType.Integer).Value = mEmpCode;
                mQryStr.Append(" having Count(WorkFlow_Log.app_id) > 0 ");
                mQryStr.Append(" Union All ");
                // Reimbursement approvals (WorkModule_ID 5) use the full approver pattern,
                // including the AvlbApproverList check, and label rows with WorkModule_Name.
                if (isApprover == true)
                {
                    mQryStr.Append(" SELECT Count(DISTINCT WorkFlow_Log.app_id) AS mCount, ");
                    mQryStr.Append(" WorkModule_Mast.WorkModule_Name ");
                    mQryStr.Append(" FROM WorkFlow_Log, WorkModule_Mast, WebReimMast, workflowempinfo, WorkFlow_Rule ");
                    mQryStr.Append(with_nolock);
                    mQryStr.Append(" WHERE 1=1 ");
                    mQryStr.Append(" and workflowempinfo.emp_code = WorkFlow_Log.Emp_Code  ");
                    mQryStr.Append(" and WorkFlow_Rule.w_Stage = WorkFlow_Log.w_Stage ");
                    mQryStr.Append(" and WorkFlow_Rule.Apr_level_Id = workflowempinfo.Apr_Level_Id ");
                    mQryStr.Append(" And WorkFlow_Log.WorkModule_ID = WorkFlow_Rule.WorkModule_ID ");
                    mQryStr.Append(" And WorkModule_Mast.WorkModule_id=WorkFlow_Log.WorkModule_ID ");
                    mQryStr.Append(" and WebReimMast.SrNo = WorkFlow_log.App_Id ");
                    mQryStr.Append(" AND WorkFlow_Log.WorkModule_ID =5  ");
                    mQryStr.Append(" And WorkFlow_Log.Action_ID=0 ");
                    // ReimMnthYear uses the same yyyyMM form as the leave month. For example,
                    // 202311 becomes "11/01/2023", which is 1 November 2023, compared with
                    // WebReimMast.VouchDate. Zero skips the floor, and fewer than six digits
                    // throws into the null return.
                    if (ESSDataFilter.ReimMnthYear != 0)
                    {
                        // vouchdt may still hold the claims text at this point. It is overwritten
                        // before use, so that earlier value never reaches this parameter.
                        vouchdt = Convert.ToString(ESSDataFilter.ReimMnthYear).Substring(4, 2) + "/01/" + Convert.ToString(ESSDataFilter.ReimMnthYear).Substring(0, 4);
                        mQryStr.Append(" And WebReimMast.VouchDate >= ? ");
                        objcom.Parameters.Add("@VouchDate", OleDbType.DBDate).Value = Convert.ToDateTime(vouchdt, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    mQryStr.Append(" AND WorkflowEmpinfo.Apr_Emp_Code = ? ");
                    mQryStr.Append(" AND WorkFlow_Log.AvlbApproverList ");
                    mQryStr.Append(" LIKE ");
                    mQryStr.Append(" '%,");
                    mQryStr.Append(Convert.ToString(mEmpCode));
                    mQryStr.Append(",%' ");
                    mQryStr.Append(" GROUP BY WorkflowEmpinfo.Apr_Emp_Code, WorkModule_Mast.WorkModule_Name ");
                }
                else
                {
                    mQryStr.Append(" SELECT Count(DISTINCT WorkFlow_Log.app_id) AS mCount, ");
                    mQryStr.Append(" WorkModule_Mast.WorkModule_Name FROM WorkFlow_Log, WorkModule_Mast, WebReimMast ");
                    mQryStr.Append(with_nolock);
                    mQryStr.Append(" WHERE WorkFlow_Log.WorkModule_ID =5  ");
                    mQryStr.Append(" And WorkModule_Mast.WorkModule_id=WorkFlow_Log.WorkModule_ID ");
                    mQryStr.Append(" And WorkFlow_Log.Action_ID=0  ");
                    mQryStr.Append(" and WebReimMast.SrNo = WorkFlow_log.App_Id ");
                    if (ESSDataFilter.ReimMnthYear != 0)
                    {
                        vouchdt = Convert.ToString(ESSDataFilter.ReimMnthYear).Substring(4, 2) + "/01/" + Convert.ToString(ESSDataFilter.ReimMnthYear).Substring(0, 4);
                        mQryStr.Append(" And WebReimMast.VouchDate >= ? ");
                        objcom.Parameters.Add("@VouchDate", OleDbType.DBDate).Value = Convert.ToDateTime(vouchdt, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    mQryStr.Append(" AND WorkFlow_Log.emp_code = ? ");
                    mQryStr.Append(" GROUP BY WorkFlow_Log.emp_code, WorkModule_Mast.WorkModule_Name ");
                }
                objcom.Parameters.Add("@Apr_Emp_Code_WFVouch", OleDbType.Integer).Value = mEmpCode;
                mQryStr.Append(" having Count(WorkFlow_Log.app_id) > 0 ");
                mQryStr.Append(" Union All ");
                // Time sheets (WorkModule_ID 12) join TimeSheetDef only for its fromdt floor. They
                // exclude any SheetMastId that has a TimeSheetMast row with AppStatus 'R' or
                // SubmitToHOD1 = 0. That subquery has no placeholder, so it does not shift
                // parameter positions.
                mQryStr.Append(" SELECT Count(DISTINCT WorkFlow_Log.app_id) AS mCount, ");
                mQryStr.Append(" WorkModule_Mast.WorkModule_Name FROM WorkFlow_Log, WorkModule_Mast, TimeSheetMast, TimeSheetDef ");
                mQryStr.Append(with_nolock);
                mQryStr.Append(" WHERE WorkFlow_Log.WorkModule_ID = 12  ");
                mQryStr.Append(" And WorkModule_Mast.WorkModule_id=WorkFlow_Log.WorkModule_ID ");
                mQryStr.Append(" And WorkFlow_Log.Action_ID=0  ");
                mQryStr.Append(" and TimeSheetMast.SheetMastId = WorkFlow_Log.App_ID ");
                mQryStr.Append(" and TimeSheetDef.SheetId = TimeSheetMast.SheetId ");
                mQryStr.Append(" AND TimeSheetMast.SheetMastId NOT IN (");
                mQryStr.Append(" Select TimeSheetMast.SheetMastId from TimeSheetMast where AppStatus = 'R' OR SubmitToHOD1=0  )");
                tsdt = mPayDate.getWebDataFilter("TimeWebDataFilter", "TimeSheetDtFilter");
                if (tsdt != "")
                {
                    mQryStr.Append(" and TimeSheetDef.fromdt >= ? ");
                    objcom.Parameters.Add("@TSfromdt", OleDbType.DBDate).Value = Convert.ToDateTime(tsdt);
                }
                // As with training, time-sheet approvers are matched on the log's own
                // Apr_Emp_Code, without the AvlbApproverList check.
                if (isApprover == true)
                {
                    mQryStr.Append(" AND WorkFlow_Log.Apr_Emp_Code = ? ");
                    mQryStr.Append(" GROUP BY WorkFlow_Log.Apr_Emp_Code, WorkModule_Mast.WorkModule_Name ");
                }
                else
                {
                    mQryStr.Append(" AND WorkFlow_Log.emp_code = ? ");
                    mQryStr.Append(" GROUP BY WorkFlow_Log.emp_code, WorkModule_Mast.WorkModule_Name ");
                }
                objcom.Parameters.Add("@Apr_Emp_Code_WFTSheet", OleDbType.Integer).Value = mEmpCode;
                mQryStr.Append(" having Count(WorkFlow_Log.app_id) > 0 ");
                mQryStr.Append(" Union All ");

                // Help desk (WorkModule_ID 14) joins workflowempinfo and WorkFlow_Rule in both
                // modes, so even the employee count covers only items whose current stage has a
                // matching rule. The approver form filters on WorkflowEmpinfo.Apr_Emp_Code but
                // does not check AvlbApproverList.
                mQryStr.Append(" SELECT Count(DISTINCT WorkFlow_Log.app_id) AS mCount, ");
                mQryStr.Append(" WorkModule_Mast.WorkModule_Name FROM WorkFlow_Log, WorkModule_Mast, HelpDeskQuery ");
                // with_nolock follows this second FROM fragment, so the hint lands after
                // WorkFlow_Rule.
                mQryStr.Append(" ,WorkflowEmpinfo,WorkFlow_Rule ");
                mQryStr.Append(with_nolock);
                mQryStr.Append(" WHERE WorkFlow_Log.WorkModule_ID = 14  ");
                mQryStr.Append(" And WorkModule_Mast.WorkModule_id=WorkFlow_Log.WorkModule_ID ");
                mQryStr.Append(" AND workflowempinfo.emp_code = WorkFlow_Log.Emp_Code  ");
                mQryStr.Append(" AND WorkFlow_Rule.w_Stage = WorkFlow_Log.w_Stage AND  WorkFlow_Log.WorkModule_ID = WorkFlow_Rule.WorkModule_ID AND WorkFlow_Rule.Apr_level_Id = workflowempinfo.Apr_Level_Id ");
                mQryStr.Append(" And WorkFlow_Log.Action_ID=0  ");
                mQryStr.Append(" And HelpDeskQuery.TransNo = WorkFlow_Log.App_ID ");
                // The help desk floor reuses vouchdt for its own settings text. It is parsed with
                // the current culture and compared with HelpDeskQuery.ReqDate.
                vouchdt = mPayDate.getWebDataFilter("HelpDeskWebDataFilter", "RequestDeskDtFilter");
                if (vouchdt != "")
                {
                    mQryStr.Append(" And HelpDeskQuery.ReqDate >= ? ");
                    objcom.Parameters.Add("@ReqDateHelp", OleDbType.DBDate).Value = Convert.ToDateTime(vouchdt);
                }
                if (isApprover == true)
                {
                    mQryStr.Append(" AND WorkflowEmpinfo.Apr_Emp_Code = ? ");
                    mQryStr.Append(" GROUP BY WorkflowEmpinfo.Apr_Emp_Code, WorkModule_Mast.WorkModule_Name ");
                }
                else
                {
                    mQryStr.Append(" AND WorkFlow_Log.emp_code = ? ");
                    mQryStr.Append(" GROUP BY WorkFlow_Log.emp_code, WorkModule_Mast.WorkModule_Name ");
                }
                objcom.Parameters.Add("@Apr_Emp_Code_WFHelp", OleDbType.Integer).Value = mEmpCode;
                mQryStr.Append(" having Count(WorkFlow_Log.app_id) > 0 ");
                mQryStr.Append(" Union All ");

                // Catch-all for every module that has no block of its own; the NOT IN list holds
                // the ids handled elsewhere in this method. A module that later gets its own block
                // must be added to both NOT IN lists, or its items are counted twice. Grouping by
                // WorkModule_Name yields one row per remaining module.
                if (isApprover == true)
                {
                    mQryStr.Append(" SELECT COUNT(DISTINCT WorkFlow_Log.app_id) AS mCount, ");
                    mQryStr.Append(" WorkModule_Mast.WorkModule_Name ");
                    mQryStr.Append(" FROM WorkFlow_Log, WorkModule_Mast, workflowempinfo, WorkFlow_Rule ");
                    mQryStr.Append(with_nolock);
                    mQryStr.Append(" WHERE WorkFlow_Log.WorkModule_ID NOT IN (1, 2, 3, 5, 10 , 12, 14,15, 21) ");
                    mQryStr.Append(" AND WorkModule_Mast.WorkModule_id=WorkFlow_Log.WorkModule_ID ");
                    mQryStr.Append(" AND workflowempinfo.emp_code = WorkFlow_Log.Emp_Code  ");
                    mQryStr.Append(" AND WorkFlow_Rule.w_Stage = WorkFlow_Log.w_Stage ");
                    mQryStr.Append(" AND WorkFlow_Rule.Apr_level_Id = workflowempinfo.Apr_Level_Id ");
                    mQryStr.Append(" AND WorkFlow_Log.WorkModule_ID = WorkFlow_Rule.WorkModule_ID ");
                    mQryStr.Append(" AND Workflow_log.action_id = 0 ");
                    mQryStr.Append(" AND WorkflowEmpinfo.Apr_Emp_Code = ? ");
                    mQryStr.Append(" AND WorkFlow_Log.AvlbApproverList ");
                    mQryStr.Append(" LIKE ");
                    mQryStr.Append(" '%,");
                    mQryStr.Append(Convert.ToString(mEmpCode));
                    mQryStr.Append(",%' ");
                    mQryStr.Append(" GROUP BY WorkflowEmpinfo.Apr_Emp_Code, WorkModule_Mast.WorkModule_Name ");
                }
                else
                {
                    // The employee catch-all reads only WorkFlow_Log and WorkModule_Mast. It
                    // counts the code's own items at Action_ID 0 for any remaining module, with no
                    // stage or level checks.
                    mQryStr.Append(" SELECT Count(DISTINCT WorkFlow_Log.app_id) AS mCount, ");
                    mQryStr.Append(" WorkModule_Mast.WorkModule_Name FROM WorkFlow_Log, WorkModule_Mast ");
                    mQryStr.Append(with_nolock);
                    mQryStr.Append(" WHERE WorkFlow_Log.WorkModule_ID NOT IN (1, 2, 3, 5, 10 , 12, 14, 15, 21) ");
                    mQryStr.Append(" And WorkModule_Mast.WorkModule_id=WorkFlow_Log.WorkModule_ID ");
                    mQryStr.Append(" And WorkFlow_Log.Action_ID=0  ");
                    mQryStr.Append(" AND WorkFlow_Log.emp_code = ? ");
                    mQryStr.Append(" GROUP BY WorkFlow_Log.emp_code, WorkModule_Mast.WorkModule_Name ");
                }
                objcom.Parameters.Add("@Apr_Emp_Code_WFOther", OleDbType.Integer).Value = mEmpCode;
                mQryStr.Append(" having Count(WorkFlow_Log.app_id) > 0 ");
                mQryStr.Append(" Union All ");
                // Swipe and shift change requests both live in AttenSwipeTrans under WorkModule_ID
                // 10 and are split by ReqType. Any value other than 2 counts as a swipe, and 2
                // counts as a shift change. A null ReqType satisfies neither test.
                if (isApprover == true)
                {
                    mQryStr.Append(" SELECT Count(WorkFlow_Log.app_id) AS mCount, ");
                    mQryStr.Append(" 'Swipe Request' as WorkModule_Name ");
                    mQryStr.Append(" FROM AttenSwipeTrans, WorkFlow_Log, workflowempinfo, WorkFlow_Rule  ");
                    mQryStr.Append(with_nolock);
                    mQryStr.Append(" WHERE 1=1 ");
                    mQryStr.Append(" and workflowempinfo.emp_code = WorkFlow_Log.Emp_Code  ");
                    mQryStr.Append(" and WorkFlow_Rule.w_Stage = WorkFlow_Log.w_Stage ");
                    mQryStr.Append(" and WorkFlow_Rule.Apr_level_Id = workflowempinfo.Apr_Level_Id ");
                    mQryStr.Append(" And WorkFlow_Log.WorkModule_ID = WorkFlow_Rule.WorkModule_ID ");
                    mQryStr.Append(" And AttenSwipeTrans.TransNo=WorkFlow_Log.App_ID  ");
                    mQryStr.Append(" And AttenSwipeTrans.ReqType<>2 ");
                    mQryStr.Append(" And WorkFlow_Log.Action_ID=0 ");
                    mQryStr.Append(" and WorkFlow_Log.WorkModule_ID=10 ");
                    mQryStr.Append(" AND workflowempinfo.Apr_Emp_Code = ? ");
                    mQryStr.Append(" AND WorkFlow_Log.AvlbApproverList ");
                    mQryStr.Append(" LIKE ");
                    mQryStr.Append(" '%,");
                    mQryStr.Append(Convert.ToString(mEmpCode));
                    mQryStr.Append(",%' ");
                    mQryStr.Append(" GROUP BY workflowempinfo.Apr_Emp_Code ");
                }
                else
                {
                    // The row is labelled with the literal 'Swipe Request' even though it groups
                    // by WorkModule_Name, so the label stays fixed whatever WorkModule_Mast holds
                    // for module 10.
                    mQryStr.Append(" SELECT Count(WorkFlow_Log.app_id) AS mCount, ");
                    mQryStr.Append(" 'Swipe Request' as WorkModule_Name FROM WorkFlow_Log, WorkModule_Mast, AttenSwipeTrans ");
                    mQryStr.Append(with_nolock);
                    mQryStr.Append(" WHERE AttenSwipeTrans.TransNo=WorkFlow_Log.App_ID  ");
                    mQryStr.Append("  And AttenSwipeTrans.ReqType<>2 ");
                    mQryStr.Append("  And WorkFlow_Log.Action_ID=0 ");
                    mQryStr.Append(" and WorkFlow_Log.WorkModule_ID=10 and WorkModule_Mast.WorkModule_id=WorkFlow_Log.WorkModule_ID");
                    mQryStr.Append(" AND WorkFlow_Log.emp_code = ? ");
                    mQryStr.Append(" GROUP BY WorkFlow_Log.emp_code, WorkModule_Mast.WorkModule_Name ");
                }
                objcom.Parameters.Add("@Apr_Emp_Code_WFSwipe", OleDbType.Integer).Value = mEmpCode;
                mQryStr.Append(" having Count(WorkFlow_Log.app_id) > 0 ");
                mQryStr.Append(" Union All ");
                if (isApprover == true)
                {
                    mQryStr.Append(" SELECT Count(WorkFlow_Log.app_id) AS mCount, ");
                    mQryStr.Append(" 'Shift Change Request' as WorkModule_Name ");
                    mQryStr.Append(" FROM WorkFlow_Log, AttenSwipeTrans, workflowempinfo, WorkFlow_Rule ");
                    mQryStr.Append(with_nolock);
                    mQryStr.Append(" WHERE 1=1 ");
                    mQryStr.Append(" and workflowempinfo.emp_code = WorkFlow_Log.Emp_Code  ");
                    mQryStr.Append(" and WorkFlow_Rule.w_Stage = WorkFlow_Log.w_Stage ");
                    mQryStr.Append(" and WorkFlow_Rule.Apr_level_Id = workflowempinfo.Apr_Level_Id ");
                    mQryStr.Append(" And WorkFlow_Log.WorkModule_ID = WorkFlow_Rule.WorkModule_ID ");
                    mQryStr.Append(" And AttenSwipeTrans.TransNo=WorkFlow_Log.App_ID ");
                    mQryStr.Append(" And AttenSwipeTrans.ReqType=2 ");
                    mQryStr.Append(" And WorkFlow_Log.Action_ID=0 ");
                    mQryStr.Append(" and WorkFlow_Log.WorkModule_ID=10 ");

                    mQryStr.Append(" AND workflowempinfo.Apr_Emp_Code = ? ");
                    mQryStr.Append(" AND WorkFlow_Log.AvlbApproverList ");
                    mQryStr.Append(" LIKE ");
                    mQryStr.Append(" '%,");
                    mQryStr.Append(Convert.ToString(mEmpCode));
                    mQryStr.Append(",%' ");
                    mQryStr.Append(" GROUP BY workflowempinfo.Apr_Emp_Code ");
                }
                else
                {
                    mQryStr.Append(" SELECT Count(WorkFlow_Log.app_id) AS mCount, ");
                    mQryStr.Append("  'Shift Change Request' as WorkModule_Name FROM WorkFlow_Log, WorkModule_Mast, AttenSwipeTrans ");
                    mQryStr.Append(with_nolock);
                    mQryStr.Append(" WHERE AttenSwipeTrans.TransNo=WorkFlow_Log.App_ID  ");
                    mQryStr.Append("  And AttenSwipeTrans.ReqType=2 ");
                    mQryStr.Append("  And WorkFlow_Log.Action_ID=0 ");
                    mQryStr.Append(" and WorkFlow_Log.WorkModule_ID=10 and WorkModule_Mast.WorkModule_id=WorkFlow_Log.WorkModule_ID");
                    mQryStr.Append(" AND WorkFlow_Log.emp_code = ? ");
                    mQryStr.Append(" GROUP BY WorkFlow_Log.emp_code, WorkModule_Mast.WorkModule_Name ");
                }
                objcom.Parameters.Add("@Apr_Emp_Code_WFSftChg", OleDbType.Integer).Value = mEmpCode;
                mQryStr.Append(" having Count(WorkFlow_Log.app_id) > 0 ");
                mQryStr.Append(" Union All ");
                // Appraisal target (WorkModule_ID 15) counts only targets whose AppraisalPeriod
                // has IsActive 3. This is a different IsActive value from the PMS blocks below,
                // which require 1.
                mQryStr.Append(" SELECT Count(WorkFlow_Log.app_id) AS mCount, ");
                mQryStr.Append(" 'Appraisal Target' as WorkModule_Name ");
                mQryStr.Append(" FROM WorkFlow_Log, WorkModule_Mast, AppraisalTargetMast ");
                mQryStr.Append(" , AppraisalPeriod ");
                mQryStr.Append(with_nolock);
                mQryStr.Append(" WHERE AppraisalTargetMast.PeriodId = AppraisalPeriod.PeriodId ");
                mQryStr.Append(" AND AppraisalTargetMast.TargetTransNo = WorkFlow_Log.App_ID ");
                mQryStr.Append(" AND AppraisalPeriod.IsActive = 3 ");
                mQryStr.Append(" AND WorkFlow_Log.Action_ID=0 ");
                mQryStr.Append(" AND WorkFlow_Log.WorkModule_ID=15 AND WorkModule_Mast.WorkModule_id = WorkFlow_Log.WorkModule_ID");
                // The FROM and WHERE built above are shared by both modes. Approvers also skip
                // targets with AppStatus 'R' and are matched on WorkFlow_Log.Apr_Emp_Code. Each
                // tail ends with exactly one ?, bound by the Add that follows.
                if (isApprover == true)
                {
                    mQryStr.Append(" And AppraisalTargetMast.AppStatus<>'R' ");
                    mQryStr.Append(" AND WorkFlow_Log.Apr_Emp_Code = ? ");
                    mQryStr.Append(" GROUP BY WorkFlow_Log.Apr_Emp_Code, WorkModule_Mast.WorkModule_Name ");
                }
                else
                {
                    mQryStr.Append(" AND WorkFlow_Log.emp_code = ? ");
                    mQryStr.Append(" GROUP BY WorkFlow_Log.emp_code, WorkModule_Mast.WorkModule_Name ");
                }
                objcom.Parameters.Add("@Apr_Emp_Code_WFApr", OleDbType.Integer).Value = mEmpCode;
                mQryStr.Append(" having Count(WorkFlow_Log.app_id) > 0 ");
                mQryStr.Append(" Union All ");
                if (isApprover == true)
                {
                    // The approver PMS count has no GROUP BY or HAVING, so it always returns one
                    // row. Each joined row adds 1 in the SUM whose stage matches. For example, a
                    // row at rule stage 2 with SubmitHODFlag2 = 1, HeadEmp_Code2 = 0 and this code
                    // as approver adds 1 through the second SUM only. With no joined rows the SUMs
                    // are NULL, so mCount is NULL rather than 0.
                    mQryStr.Append(" SELECT (SUM(CASE WHEN WorkFlow_Rule.w_Stage = 1 AND AppraisalSubmit.SubmitHODFlag1 = 1 AND WorkFlow_EmpInfo.Apr_Emp_Code=? AND AppraisalSubmit.HeadEmp_Code1=0  THEN 1 ELSE 0 END) ");
                    mQryStr.Append(" + SUM(CASE WHEN WorkFlow_Rule.w_Stage = 2 AND AppraisalSubmit.SubmitHODFlag2 = 1 AND WorkFlow_EmpInfo.Apr_Emp_Code = ? AND AppraisalSubmit.HeadEmp_Code2 = 0 THEN 1 ELSE 0 END) ");
                    mQryStr.Append(" + SUM(CASE WHEN WorkFlow_Rule.w_Stage = 3 AND AppraisalSubmit.SubmitHODFlag3 = 1 AND WorkFlow_EmpInfo.Apr_Emp_Code = ? AND AppraisalSubmit.HeadEmp_Code3 = 0 THEN 1 ELSE 0 END) ");
                    mQryStr.Append(" + SUM(CASE WHEN WorkFlow_Rule.w_Stage = 4 AND AppraisalSubmit.SubmitHODFlag4 = 1 AND WorkFlow_EmpInfo.Apr_Emp_Code = ? AND AppraisalSubmit.HeadEmp_Code4 = 0 THEN 1 ELSE 0 END) ");
                    mQryStr.Append(" + SUM(CASE WHEN WorkFlow_Rule.w_Stage = 5 AND AppraisalSubmit.SubmitHODFlag5 = 1 AND WorkFlow_EmpInfo.Apr_Emp_Code = ? AND AppraisalSubmit.HeadEmp_Code5 = 0 THEN 1 ELSE 0 END)) AS mCount, ");
                    mQryStr.Append(" 'PMS' as WorkModule_Name ");
                    // empinfo is joined only to keep employees with empstatus 'A'. with_nolock
                    // follows it, the last table listed.
                    mQryStr.Append(" FROM AppraisalSubmit, WorkFlow_Rule, WorkFlow_EmpInfo, AppraisalPeriod,empinfo ");
                    mQryStr.Append(with_nolock);

                    mQryStr.Append(" WHERE WorkFlow_Rule.Apr_level_Id = WorkFlow_EmpInfo.Apr_Level_Id ");
                    mQryStr.Append(" AND AppraisalSubmit.emp_code = WorkFlow_EmpInfo.Emp_Code ");
                    mQryStr.Append(" AND AppraisalSubmit.PeriodId = AppraisalPeriod.PeriodId ");
                    mQryStr.Append(" AND  AppraisalSubmit.emp_code=empinfo.emp_code ");
                    mQryStr.Append(" AND AppraisalPeriod.IsActive = 1 ");
                    // Rows at approver level 1 in WorkFlow_EmpInfo are excluded. Only rules for
                    // WorkModule_ID 9 and periods with IsActive 1 count.
                    mQryStr.Append(" AND WorkFlow_EmpInfo.Apr_Level_Id <> 1 ");
                    mQryStr.Append(" AND WorkFlow_Rule.WorkModule_ID = 9 ");
                    mQryStr.Append(" AND empinfo.empstatus='A' ");
                    // The five ? placeholders sit in this sub-select's SELECT list, after every
                    // placeholder of the earlier blocks. These Adds must therefore follow all
                    // earlier ones and stay in stage order 1 to 5; they all carry the same value.
                    objcom.Parameters.Add("@Apr_Emp_Code_hod1", OleDbType.Integer).Value = mEmpCode;
                    objcom.Parameters.Add("@Apr_Emp_Code_hod2", OleDbType.Integer).Value = mEmpCode;
                    objcom.Parameters.Add("@Apr_Emp_Code_hod3", OleDbType.Integer).Value = mEmpCode;
                    objcom.Parameters.Add("@Apr_Emp_Code_hod4", OleDbType.Integer).Value = mEmpCode;
                    objcom.Parameters.Add("@Apr_Emp_Code_hod5", OleDbType.Integer).Value = mEmpCode;
                }
                else
                {
                    // The employee PMS part yields two rows, 'PMS' and 'PMS1', neither with
                    // HAVING, so both appear even with a count of 0. 'PMS' counts active periods
                    // with an active AppraisalMast row for this code or for emp_code 0. A period
                    // also needs no AppraisalSubmit row for this code and must be in the list from
                    // EmpAprPeriod_PMSCatWise.
                    mQryStr.Append(" SELECT COUNT(DISTINCT AppraisalMast.PeriodId) AS mCount, 'PMS' AS WorkModule_Name ");

                    mQryStr.Append(" FROM AppraisalMast INNER JOIN AppraisalPeriod ");
                    mQryStr.Append(" ON AppraisalMast.PeriodId = AppraisalPeriod.PeriodId ");
                    mQryStr.Append(" WHERE (emp_code = ? OR emp_code = 0) AND AppraisalPeriod.IsActive = 1 AND AppraisalMast.IsActive = 1 ");
                    mQryStr.Append(" AND AppraisalMast.PeriodId NOT IN (SELECT PeriodId FROM ");
                    mQryStr.Append(" AppraisalSubmit ");
                    mQryStr.Append(with_nolock);
                    mQryStr.Append(" WHERE emp_code = ? ) ");
                    mQryStr.Append(" AND AppraisalMast.PeriodId IN (");

                    // The text returned by EmpAprPeriod_PMSCatWise is spliced inside the IN (...)
                    // as it stands, with the same hint value passed in.
                    mQryStr.Append(EmpAprPeriod_PMSCatWise(mEmpCode, with_nolock));
                    
                    mQryStr.Append(")");
                   
                    mQryStr.Append(" UNION ALL ");
                    // 'PMS1' counts active periods in which this code has a submission whose
                    // SubmitHODFlag1 is still 0.
                    mQryStr.Append(" SELECT COUNT(DISTINCT AppraisalSubmit.PeriodId) AS mCount, 'PMS1' AS WorkModule_Name ");
                    mQryStr.Append(" FROM AppraisalSubmit INNER JOIN AppraisalPeriod ");
                    mQryStr.Append(" ON AppraisalSubmit.PeriodId = AppraisalPeriod.PeriodId ");
                    mQryStr.Append(" WHERE emp_code = ? AND SubmitHODFlag1 = 0 AND AppraisalPeriod.IsActive = 1 ");
                    // These three Adds cover the three ? placeholders written in this branch: two
                    // in the 'PMS' WHERE clause and one in 'PMS1'. A placeholder inside the
                    // spliced period text would shift their positions.
                    objcom.Parameters.Add("@Apr_Emp_Code_PMS1", OleDbType.Integer).Value = mEmpCode;
                    objcom.Parameters.Add("@Apr_Emp_Code_PMS2", OleDbType.Integer).Value = mEmpCode;
                    objcom.Parameters.Add("@Apr_Emp_Code_PMS3", OleDbType.Integer).Value = mEmpCode;
                }
                // Unlike the other blocks, Union All is appended here after the if/else, because
                // neither PMS form ends with a HAVING.
                mQryStr.Append(" Union All ");
                if (isApprover == true)
                {
                    // ishr matters only for approvers. For HR the query counts every open head
                    // query across all employees, meaning IsEditMode 1, IsClosed 0 and HRQueryId
                    // equal to HeadQueryId. That form has no placeholder and adds no parameter.
                    if (ishr == true)
                    {
                        HRUserSetup.WebSetUp mWebSetUp = new HRUserSetup.WebSetUp();
                        // ReturnWebSetup must run before HideQueryCountToHR is read. When the
                        // setting is "Y", the row still appears whenever open head queries exist,
                        // because the HAVING below tests Count(HRQueryId), but the count it shows
                        // is 0.
                        mWebSetUp.ReturnWebSetup();
                        if (mWebSetUp.HideQueryCountToHR == "Y")
                        {
                            mQryStr.Append(" SELECT 0  AS mCount, ");
                        }
                        else
                        {
                            mQryStr.Append(" SELECT count(HRQueryId)  AS mCount, ");
                        }
                        mQryStr.Append(" 'Query Mgmt' as WorkModule_Name ");
                        mQryStr.Append(" FROM  HRQueryMast ");
                        mQryStr.Append(with_nolock);
                        mQryStr.Append(" WHERE IsEditMode=1 AND HRQueryMast.IsClosed = 0 ");
                        mQryStr.Append(" And  HRQueryMast.HRQueryId = HRQueryMast.HeadQueryId ");
                    }
                    else
                    {
                        // Non-HR approvers count open head queries from employees for whom this
                        // code is approver under a WorkModule_ID 8 rule whose AppType equals the
                        // query category. The cases differ only in that comparison and the hint.
                        // Type 1 wraps QueHRCategoryId in cstr() to compare it as text, types 2
                        // and 4 compare directly, and type 3 omits with_nolock, which is empty for
                        // that type anyway.
                        switch (WebConnection.BraneBex.GDatabaseType)
                        {
                            case 1:
                                mQryStr.Append(" SELECT count(HRQueryId)  AS mCount, 'Query Mgmt' as WorkModule_Name ");
                                mQryStr.Append(" FROM HRQueryMast,WorkFlow_Rule,WorkFlow_EmpInfo ");
                                mQryStr.Append(with_nolock);
                                mQryStr.Append("Where ");
                                mQryStr.Append(" WorkFlow_Rule.Apr_level_Id = WorkFlow_EmpInfo.Apr_Level_Id ");
                                mQryStr.Append(" And HRQueryMast.emp_code = WorkFlow_EmpInfo.Emp_Code ");
                                mQryStr.Append(" And WorkFlow_Rule.WorkModule_ID =8 And IsEditMode=1 AND HRQueryMast.IsClosed = 0 ");
                                mQryStr.Append(" AND WorkFlow_EmpInfo.Apr_Emp_Code = ? ");
                                mQryStr.Append(" And WorkFlow_Rule.AppType = cstr(HRQueryMast.QueHRCategoryId) ");
                                mQryStr.Append(" And  HRQueryMast.HRQueryId = HRQueryMast.HeadQueryId ");
                                mQryStr.Append(" group by WorkFlow_EmpInfo.Apr_Emp_Code ");
                                break;
                            case 2:
                            case 4:
                                mQryStr.Append(" SELECT count(HRQueryId)  AS mCount, 'Query Mgmt' as WorkModule_Name ");
                                mQryStr.Append(" FROM HRQueryMast,WorkFlow_Rule,WorkFlow_EmpInfo ");
                                mQryStr.Append(with_nolock);
                                mQryStr.Append(" Where ");
                                mQryStr.Append(" WorkFlow_Rule.Apr_level_Id = WorkFlow_EmpInfo.Apr_Level_Id ");
                                mQryStr.Append(" And HRQueryMast.emp_code = WorkFlow_EmpInfo.Emp_Code ");
                                mQryStr.Append(" And WorkFlow_Rule.WorkModule_ID =8 And IsEditMode=1 AND HRQueryMast.IsClosed = 0 ");
                                mQryStr.Append(" AND WorkFlow_EmpInfo.Apr_Emp_Code = ? ");
                                mQryStr.Append(" And WorkFlow_Rule.AppType = HRQueryMast.QueHRCategoryId ");
                                mQryStr.Append(" And  HRQueryMast.HRQueryId = HRQueryMast.HeadQueryId ");
                                mQryStr.Append(" group by WorkFlow_EmpInfo.Apr_Emp_Code ");
                                break;
                            case 3:
                                mQryStr.Append(" SELECT count(HRQueryId)  AS mCount, 'Query Mgmt' as WorkModule_Name ");
                                mQryStr.Append(" FROM HRQueryMast,WorkFlow_Rule,WorkFlow_EmpInfo Where ");
                                mQryStr.Append(" WorkFlow_Rule.Apr_level_Id = WorkFlow_EmpInfo.Apr_Level_Id ");
                                mQryStr.Append(" And HRQueryMast.emp_code = WorkFlow_EmpInfo.Emp_Code ");
                                mQryStr.Append(" And WorkFlow_Rule.WorkModule_ID =8 And IsEditMode=1 AND HRQueryMast.IsClosed = 0 ");
                                mQryStr.Append(" AND WorkFlow_EmpInfo.Apr_Emp_Code = ? ");
                                mQryStr.Append(" And WorkFlow_Rule.AppType = HRQueryMast.QueHRCategoryId ");
                                mQryStr.Append(" And  HRQueryMast.HRQueryId = HRQueryMast.HeadQueryId ");
                                mQryStr.Append(" group by WorkFlow_EmpInfo.Apr_Emp_Code ");
                                break;
                        }
                        // Added once after the switch, matching the single ? in whichever case
                        // ran.
                        objcom.Parameters.Add("@Apr_Emp_Code_WFQry", OleDbType.Integer).Value = mEmpCode;
                    }
                }
                else
                {
                    // The employee form counts this code's own open head queries. It has no GROUP
                    // BY, so the shared HAVING below decides whether a row appears at all.
                    mQryStr.Append(" SELECT count(HRQueryId)  AS mCount, 'Query Mgmt' as WorkModule_Name ");
                    mQryStr.Append(" FROM  HRQueryMast ");
                    mQryStr.Append(with_nolock);
                    mQryStr.Append(" WHERE IsEditMode=1 AND HRQueryMast.IsClosed = 0 ");
                    mQryStr.Append(" And  HRQueryMast.HRQueryId = HRQueryMast.HeadQueryId ");
                    mQryStr.Append(" AND HRQueryMast.Emp_Code = ? ");
                    objcom.Parameters.Add("@Apr_Emp_Code_WFQry", OleDbType.Integer).Value = mEmpCode;
                }

                // This HAVING is shared by all query-management forms. It tests Count(HRQueryId)
                // rather than Count(app_id), because none of these sub-selects reads WorkFlow_Log.
                mQryStr.Append(" having Count(HRQueryId) > 0 ");
                mQryStr.Append(" Union All ");

                // Leave encashment and leave adjustment share LeaveAdjTrans and WorkModule_ID 21
                // and are split by AdjType, 1 here and 2 below. The 21 in both catch-all NOT IN
                // lists keeps them out of the generic count.
                if (isApprover == true)
                {
                    mQryStr.Append(" SELECT Count(WorkFlow_Log.app_id) AS mCount, ");
                    mQryStr.Append(" 'Leave Encashment' as WorkModule_Name ");
                    mQryStr.Append(" FROM LeaveAdjTrans, WorkFlow_Log, workflowempinfo, WorkFlow_Rule  ");
                    mQryStr.Append(with_nolock);
                    mQryStr.Append(" WHERE 1=1 ");
                    mQryStr.Append(" and workflowempinfo.emp_code = WorkFlow_Log.Emp_Code  ");
                    mQryStr.Append(" and WorkFlow_Rule.w_Stage = WorkFlow_Log.w_Stage ");
                    mQryStr.Append(" and WorkFlow_Rule.Apr_level_Id = workflowempinfo.Apr_Level_Id ");
                    mQryStr.Append(" And WorkFlow_Log.WorkModule_ID = WorkFlow_Rule.WorkModule_ID ");
                    mQryStr.Append(" And LeaveAdjTrans.TransNo=WorkFlow_Log.App_ID  ");
                    mQryStr.Append(" And LeaveAdjTrans.AdjType=1 ");
                    mQryStr.Append(" And WorkFlow_Log.Action_ID=0 ");
                    mQryStr.Append(" and WorkFlow_Log.WorkModule_ID=21 ");

                    mQryStr.Append(" AND workflowempinfo.Apr_Emp_Code = ? ");
                    mQryStr.Append(" AND WorkFlow_Log.AvlbApproverList ");
                    mQryStr.Append(" LIKE ");
                    mQryStr.Append(" '%,");
                    mQryStr.Append(Convert.ToString(mEmpCode));
                    mQryStr.Append(",%' ");
                    mQryStr.Append(" GROUP BY workflowempinfo.Apr_Emp_Code ");
                }
                else
                {
                    // The employee encashment count follows the swipe layout: a literal label,
                    // grouping with WorkModule_Name, and one emp_code ?.
                    mQryStr.Append(" SELECT Count(WorkFlow_Log.app_id) AS mCount, ");
                    mQryStr.Append(" 'Leave Encashment' as WorkModule_Name FROM WorkFlow_Log, WorkModule_Mast, LeaveAdjTrans ");
                    mQryStr.Append(with_nolock);
                    mQryStr.Append(" WHERE LeaveAdjTrans.TransNo=WorkFlow_Log.App_ID  ");
                    mQryStr.Append("  And LeaveAdjTrans.AdjType=1 ");
                    mQryStr.Append("  And WorkFlow_Log.Action_ID=0 ");
                    mQryStr.Append(" and WorkFlow_Log.WorkModule_ID=21 and WorkModule_Mast.WorkModule_id=WorkFlow_Log.WorkModule_ID");
                    mQryStr.Append(" AND WorkFlow_Log.emp_code = ? ");
                    mQryStr.Append(" GROUP BY WorkFlow_Log.emp_code, WorkModule_Mast.WorkModule_Name ");
                }
                objcom.Parameters.Add("@Apr_Emp_Code_LeaveEnch", OleDbType.Integer).Value = mEmpCode;
                mQryStr.Append(" having Count(WorkFlow_Log.app_id) > 0 ");
                mQryStr.Append(" Union All ");


                // Approver leave-adjustment count, identical to the encashment block apart from
                // AdjType 2 and its label.
                if (isApprover == true)
                {
                    mQryStr.Append(" SELECT Count(WorkFlow_Log.app_id) AS mCount, ");
                    mQryStr.Append(" 'Leave Adjustment' as WorkModule_Name ");
                    mQryStr.Append(" FROM WorkFlow_Log, LeaveAdjTrans, workflowempinfo, WorkFlow_Rule ");
                    mQryStr.Append(with_nolock);
                    mQryStr.Append(" WHERE 1=1 ");
                    mQryStr.Append(" and workflowempinfo.emp_code = WorkFlow_Log.Emp_Code  ");
                    mQryStr.Append(" and WorkFlow_Rule.w_Stage = WorkFlow_Log.w_Stage ");
                    mQryStr.Append(" and WorkFlow_Rule.Apr_level_Id = workflowempinfo.Apr_Level_Id ");
                    mQryStr.Append(" And WorkFlow_Log.WorkModule_ID = WorkFlow_Rule.WorkModule_ID ");
                    mQryStr.Append(" And LeaveAdjTrans.TransNo=WorkFlow_Log.App_ID ");
                    mQryStr.Append(" And LeaveAdjTrans.AdjType=2 ");
                    mQryStr.Append(" And WorkFlow_Log.Action_ID=0 ");
                    mQryStr.Append(" and WorkFlow_Log.WorkModule_ID=21 ");

                    mQryStr.Append(" AND workflowempinfo.Apr_Emp_Code = ? ");
                    mQryStr.Append(" AND WorkFlow_Log.AvlbApproverList ");
                    mQryStr.Append(" LIKE ");
                    mQryStr.Append(" '%,");
                    mQryStr.Append(Convert.ToString(mEmpCode));
                    mQryStr.Append(",%' ");
                    mQryStr.Append(" GROUP BY workflowempinfo.Apr_Emp_Code ");
                }
                else
                {
                    mQryStr.Append(" SELECT Count(WorkFlow_Log.app_id) AS mCount, ");
                    mQryStr.Append("  'Leave Adjustment' as WorkModule_Name FROM WorkFlow_Log, WorkModule_Mast, LeaveAdjTrans ");
                    mQryStr.Append(with_nolock);
                    mQryStr.Append(" WHERE LeaveAdjTrans.TransNo=WorkFlow_Log.App_ID  ");
                    mQryStr.Append("  And LeaveAdjTrans.AdjType=2 ");
                    mQryStr.Append("  And WorkFlow_Log.Action_ID=0 ");
                    mQryStr.Append(" and WorkFlow_Log.WorkModule_ID=21 and WorkModule_Mast.WorkModule_id=WorkFlow_Log.WorkModule_ID");
                    mQryStr.Append(" AND WorkFlow_Log.emp_code = ? ");
                    mQryStr.Append(" GROUP BY WorkFlow_Log.emp_code, WorkModule_Mast.WorkModule_Name ");
                }
                objcom.Parameters.Add("@Apr_Emp_Code_LeaveAdj", OleDbType.Integer).Value = mEmpCode;
                // This is the last sub-select, so no Union All follows and the chain closes with
                // this HAVING.
                mQryStr.Append(" having Count(WorkFlow_Log.app_id) > 0 ");

                // The finished text is copied onto objcom and passed with its parameter list to
                // objDB.ExecDataSet. By this point the number and order of parameters must match
                // the ? placeholders, and this method does not check them.
                objcom.CommandText = mQryStr.ToString();
                mCount = objDB.ExecDataSet(objcom.CommandText, objcom.Parameters);
                // mCount is returned as ExecDataSet produced it, with no renaming or
                // post-processing here.
                return mCount;
            }
            catch (Exception)
            {
                // Any exception is swallowed and turned into null, whether it comes from
                // GetCommand, a Substring or date parse, a settings call or the database, and its
                // details are not kept.
                mCount = null;
                return null;
            }
            finally
            {
            }


        }
    }
}
