/*
 * Builds and runs the swipe request report by assembling one SQL text in the shared builder sb
 * while adding the matching OLE DB parameters to the shared command mCmd1, then passing both to
 * objDB.ExecDataSet for a DataSet. The SELECT and its joins are chosen per database type, and
 * optional filters follow, each placing its ? placeholders and its parameters in the same order.
 * With feedback on, a UNION ALL adds a second SELECT for transactions that have no module 10
 * workflow log, repeating every filter with separately named parameters. AppendEmpCodeList writes
 * into the same sb and mCmd1, so it must be called exactly where its placeholders belong in the
 * text.
 */
using System;
using WebConnection;
using System.Data;
using System.Data.OleDb;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.Common;
using Microsoft.VisualBasic;
using System.Net.Mail;
using PelriZa;
using SpineWorkFlow;

namespace ValsaRel
{
    public partial class SwipeRequest:IEmail
    {
        /// <summary>
        /// Returns the report rows, or null when any step throws, for example on a date string
        /// Convert.ToDateTime cannot parse or a swipe type above 255, so callers must check for
        /// null. An empty string turns a filter off; paired date filters apply only when both ends
        /// are non-empty.
        /// </summary>
        public DataSet SwipeRequestReport(int mApproverEmpCode,string mFilter, string approveFromDt, string approvetoDt, string appFromDt, string apptoDt, string appStatus,
            string mOrderby, string SwipeFromDt, string SwipeToDt, string ModeType, string IsHOD, string pApproverEmpCode, string mSwipeType,string mSwipeCategory,bool showFeedback,string strEmpStatus)
        {
            try
            {
                // Fetches the shared command into mCmd1 by reference; every parameter below is
                // added to this same command object.
                BraneBex.GetCommand(ref mCmd1);
                DataSet ds = new DataSet();
                // A fresh builder each call, so no text is carried over from an earlier report;
                // AppendEmpCodeList also appends into this field.
                sb = new StringBuilder();
                // The three non-Oracle engines share one text; the Oracle case differs only in
                // writing table aliases without AS, which Oracle does not accept for tables.
                switch (BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                    case (int)BraneBex.GetDatabaseType.MySQL:
                    case (int)BraneBex.GetDatabaseType.PostgreeDB:
                        sb.Append(" SELECT AttenSwipeTrans.Emp_Code, empinfo.emp_name, empinfo.emp_t_code, AttenSwipeTrans.App_date, ");
                        sb.Append(" AttenSwipeTrans.InOutMode , AttenSwipeTrans.InTime, AttenSwipeTrans.OutTime, AttenSwipeTrans.FromDate,  AttenSwipeTrans.Remark,");
                        sb.Append(" AttenSwipeTrans.AppStatus, AttenSwipeTrans.Appr_Remark, AttenSwipeTrans.Appr_Date, SwipeApprover.emp_name as ApproverName ");
                        sb.Append(" , AttenSwipeTrans.ReqType, SwipeReqCategory.SwipeReqCategoryName ");
                        sb.Append(" , CurrentShift.ShiftCode AS Curr_Shift, CurrentShift.InTime AS CInTime, CurrentShift.OutTime AS COutTime, ");
                        sb.Append(" NewShift.ShiftCode AS New_Shift, NewShift.InTime AS NInTime, NewShift.OutTime AS NOutTime ");
                        sb.Append(" ,empgrade.grade, empbranch.branch, empdept.dept as deptName, DesigMaster.DesigName, ");
                        sb.Append(" EmpCategory.CategoryName, DivisionMaster.DivisionName,EmpUnit.UnitName, EmpGroup.GroupName ");
                        // The seven extra feedback columns here must match, in count and order,
                        // the seven columns the UNION ALL half produces below, or the union fails.
                        if (showFeedback == true)
                        {
                            sb.Append(", workflow_log.w_Stage,SwipeApprover.emp_name as ApproverName,workflow_emp.Emp_t_Code As Apr_emp_code,");
                            sb.Append("  workflow_log.Action_Id, workflow_log.Feedback_Apr,workflow_log.WorkLogTime,Transno ");
                        }
                        sb.Append(", AppliedBy.emp_name as Appliedby ");
                        // The inner join keeps only transactions whose employee exists in empinfo;
                        // every other join is LEFT, so missing lookup rows give NULL columns
                        // instead of dropping the transaction.
                        sb.Append(" From (AttenSwipeTrans inner join empinfo ");
                        sb.Append(" on AttenSwipeTrans.emp_code = empinfo.emp_code) ");
                        if (showFeedback == true)
                        {
                            // With feedback on, each transaction repeats once per matching
                            // workflow_log row, and the approver name comes from the log's
                            // approver rather than from AttenSwipeTrans.Appr_Id.
                            sb.Append(" LEFT JOIN workflow_log ON workflow_log.App_Id=AttenSwipeTrans.Transno ");
                            sb.Append(" LEFT JOIN empinfo AS SwipeApprover ON workflow_log.Apr_Emp_Code = SwipeApprover.emp_code ");
                            sb.Append(" LEFT JOIN empinfo workflow_emp on  workflow_log.Apr_emp_code=workflow_emp.emp_code ");
                        }
                        else
                        {
                            // Without feedback, the approver is taken directly from the
                            // transaction's Appr_Id, giving one row per transaction before
                            // filters.
                            sb.Append(" left join empinfo as SwipeApprover on AttenSwipeTrans.Appr_Id = SwipeApprover.emp_code ");
                        }
                        // The applicant name is read from HODEmpCode, so a request raised by a
                        // head of department for someone else shows who raised it.
                        sb.Append(" left join empinfo as AppliedBy on AttenSwipeTrans.HODEmpCode = AppliedBy.emp_code ");
                        sb.Append(" LEFT JOIN SwipeReqCategory ");
                        sb.Append(" on AttenSwipeTrans.SwipeReqCategoryId = SwipeReqCategory.SwipeReqCategoryId");
                        sb.Append(" LEFT JOIN Shifts CurrentShift ON ");
                        sb.Append(" AttenSwipeTrans.ShiftId_curr = CurrentShift.ShiftId ");
                        sb.Append(" LEFT JOIN Shifts NewShift ON ");
                        sb.Append(" AttenSwipeTrans.ShiftId_new = NewShift.ShiftId ");
                        sb.Append(" LEFT JOIN DivisionMaster ");
                        sb.Append(" ON empinfo.DivisionId = DivisionMaster.DivisionId LEFT JOIN EmpGroup ");
                        sb.Append(" ON empinfo.GroupId = EmpGroup.GroupID LEFT JOIN EmpCategory ");
                        sb.Append(" ON empinfo.CategoryID = EmpCategory.CategoryID LEFT JOIN EmpUnit ");
                        sb.Append(" ON empinfo.UnitID = EmpUnit.UnitID LEFT JOIN DesigMaster ");
                        sb.Append(" ON empinfo.DesigId = DesigMaster.DesigId LEFT JOIN empdept ");
                        sb.Append(" ON empinfo.dept  = empdept.dept  LEFT JOIN empgrade ");
                        sb.Append(" ON empinfo.gr_code = empgrade.grade  LEFT JOIN empbranch ");
                        sb.Append(" ON empinfo.br_code = empbranch.branch ");
                   
                        // An always-true start, so every filter below can begin with And whether
                        // or not any earlier filter was added.
                        sb.Append(" Where 1=1 ");
                        break;
                    case (int)BraneBex.GetDatabaseType.Oracle:
                        sb.Append(" SELECT AttenSwipeTrans.Emp_Code, empinfo.emp_name, empinfo.emp_t_code, AttenSwipeTrans.App_date, ");
                        sb.Append(" AttenSwipeTrans.InOutMode , AttenSwipeTrans.InTime, AttenSwipeTrans.OutTime, AttenSwipeTrans.FromDate,  AttenSwipeTrans.Remark,");
                        sb.Append(" AttenSwipeTrans.AppStatus, AttenSwipeTrans.Appr_Remark, AttenSwipeTrans.Appr_Date, SwipeApprover.emp_name as ApproverName ");
                        sb.Append(" ,AttenSwipeTrans.ReqType, SwipeReqCategory.SwipeReqCategoryName ");
                        sb.Append(" , CurrentShift.ShiftCode AS Curr_Shift, CurrentShift.InTime AS CInTime, CurrentShift.OutTime AS COutTime, ");
                        sb.Append(" NewShift.ShiftCode AS New_Shift, NewShift.InTime AS NInTime, NewShift.OutTime AS NOutTime ");
                        sb.Append(" ,empgrade.grade, empbranch.branch, empdept.dept as deptName, DesigMaster.DesigName, ");
                        sb.Append(" EmpCategory.CategoryName, DivisionMaster.DivisionName,EmpUnit.UnitName, EmpGroup.GroupName ");
                        if (showFeedback == true)
                        {
                            sb.Append(", workflow_log.w_Stage,SwipeApprover.emp_name as ApproverName,workflow_emp.Emp_t_Code As Apr_emp_code,");
                            sb.Append("  workflow_log.Action_Id, workflow_log.Feedback_Apr,workflow_log.WorkLogTime,Transno ");
                        }
                        sb.Append(", AppliedBy.emp_name as Appliedby ");
                        sb.Append(" From (AttenSwipeTrans inner join empinfo ");
                        sb.Append(" on AttenSwipeTrans.emp_code = empinfo.emp_code) ");
                        if (showFeedback == true)
                        {
                            sb.Append(" LEFT JOIN workflow_log ON workflow_log.App_Id=AttenSwipeTrans.Transno ");
                            // Same joins as the branch above, with the alias written directly
                            // after the table name for Oracle.
                            sb.Append(" LEFT JOIN empinfo SwipeApprover  ON workflow_log.Apr_Emp_Code = SwipeApprover.emp_code ");
                            sb.Append(" LEFT JOIN empinfo workflow_emp on  workflow_log.Apr_emp_code=workflow_emp.emp_code ");
                        }
                        else
                        {
                            sb.Append(" left join empinfo SwipeApprover  on AttenSwipeTrans.Appr_Id = SwipeApprover.emp_code ");
                        }
                        sb.Append(" left join empinfo AppliedBy on AttenSwipeTrans.HODEmpCode = AppliedBy.emp_code ");
                        sb.Append(" LEFT JOIN SwipeReqCategory ");
                        sb.Append(" on AttenSwipeTrans.SwipeReqCategoryId = SwipeReqCategory.SwipeReqCategoryId");
                        sb.Append(" LEFT JOIN Shifts CurrentShift ON ");
                        sb.Append(" AttenSwipeTrans.ShiftId_curr = CurrentShift.ShiftId ");
                        sb.Append(" LEFT JOIN Shifts NewShift ON ");
                        sb.Append(" AttenSwipeTrans.ShiftId_new = NewShift.ShiftId ");
                        sb.Append(" LEFT JOIN DivisionMaster ");
                        sb.Append(" ON empinfo.DivisionId = DivisionMaster.DivisionId LEFT JOIN EmpGroup ");
                        sb.Append(" ON empinfo.GroupId = EmpGroup.GroupID LEFT JOIN EmpCategory ");
                        sb.Append(" ON empinfo.CategoryID = EmpCategory.CategoryID LEFT JOIN EmpUnit ");
                        sb.Append(" ON empinfo.UnitID = EmpUnit.UnitID LEFT JOIN DesigMaster ");
                        sb.Append(" ON empinfo.DesigId = DesigMaster.DesigId LEFT JOIN empdept ");
                        sb.Append(" ON empinfo.dept  = empdept.dept  LEFT JOIN empgrade ");
                        sb.Append(" ON empinfo.gr_code = empgrade.grade  LEFT JOIN empbranch ");
                        sb.Append(" ON empinfo.br_code = empbranch.branch ");
                        sb.Append(" Where 1=1 ");
                        break;
                }

                // Testing a workflow_log column in WHERE keeps only rows that have a log entry for
                // module 10, so transactions without such a log appear only through the UNION ALL
                // half.
                if (showFeedback == true)
                {
                    sb.Append(" AND workflow_log.WorkModule_ID = 10 ");
                }

                // Maps the mode text to the stored code: "In" to I, "Out" to O, "Both" to B; any
                // other value, including empty, adds no mode filter.
                if (ModeType == "In")
                {
                    sb.Append(" And InOutMode='I' ");
                }
                else if (ModeType == "Out")
                {
                    sb.Append(" And InOutMode='O' ");
                }
                else if (ModeType == "Both")
                {
                    sb.Append(" And InOutMode='B' ");
                }

                // Clears parameters left on the shared command from an earlier use, because
                // placeholders are bound by position and the first ? added below must meet the
                // first parameter.
                mCmd1.Parameters.Clear();

                // Approval date range, inclusive at both ends; for example, 01-Mar to 31-Mar keeps
                // Appr_Date values from the first through the last of the month. Rows with a NULL
                // Appr_Date never match.
                if (approveFromDt != "" && approvetoDt != "")
                {
                    sb.Append(" And AttenSwipeTrans.Appr_Date >= ? ");
                    sb.Append(" And AttenSwipeTrans.Appr_Date <= ? ");
                    // The names only serve the lookups on the following lines; binding follows the
                    // order of Add, which matches the order of the two ? marks above.
                    mCmd1.Parameters.Add("@fromDt", OleDbType.DBDate);
                    mCmd1.Parameters.Add("@toDt", OleDbType.DBDate);
                    mCmd1.Parameters["@fromDt"].Value = Convert.ToDateTime(approveFromDt);
                    mCmd1.Parameters["@toDt"].Value = Convert.ToDateTime(approvetoDt);
                }
                if (appFromDt != "" && apptoDt != "")
                {
                    sb.Append(" And AttenSwipeTrans.App_date >= ? ");
                    sb.Append(" And AttenSwipeTrans.App_date <= ? ");
                    mCmd1.Parameters.Add("@afromDt", OleDbType.DBDate);
                    mCmd1.Parameters.Add("@atoDt", OleDbType.DBDate);
                    mCmd1.Parameters["@afromDt"].Value = Convert.ToDateTime(appFromDt);
                    mCmd1.Parameters["@atoDt"].Value = Convert.ToDateTime(apptoDt);
                }
                // Exact match on the stored status text; the value goes in as a parameter rather
                // than into the SQL text.
                if (appStatus != "")
                {
                    sb.Append(" And AttenSwipeTrans.AppStatus = ? ");
                    mCmd1.Parameters.Add("@AppStatus", OleDbType.VarChar);
                    mCmd1.Parameters["@AppStatus"].Value = appStatus;
                }

                // Appended as raw text, so it must start with its own And or Or and use no ?
                // marks, since no parameter is added for it here.
                if (mFilter != "")
                {
                    sb.Append(mFilter);
                }

                // Inclusive range on the swipe date FromDate, separate from the application and
                // approval date ranges, which can all apply at once.
                if (SwipeFromDt != "" && SwipeToDt != "")
                {
                    sb.Append(" and AttenSwipeTrans.FromDate >= ? ");
                    sb.Append(" and AttenSwipeTrans.FromDate <= ? ");
                    mCmd1.Parameters.Add("@FromDate1", OleDbType.DBDate);
                    mCmd1.Parameters.Add("@ToDate1", OleDbType.DBDate);
                    mCmd1.Parameters["@FromDate1"].Value = Convert.ToDateTime(SwipeFromDt);
                    mCmd1.Parameters["@ToDate1"].Value = Convert.ToDateTime(SwipeToDt);
                }


                // For a head of department, limits the rows to employees whose workflow rule for
                // module 10 names mApproverEmpCode as approver at a level above 1.
                if (IsHOD == "Y")
                {
                    sb.Append(" and AttenSwipeTrans.emp_code in (");
                    sb.Append(" SELECT WorkFlowEmpInfo.emp_code ");
                    sb.Append(" FROM WorkFlowEmpInfo ,WorkFlow_Rule ");
                    sb.Append(" Where WorkFlowEmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
                    sb.Append(" And WorkFlow_Rule.WorkModule_ID = 10 ");
                    sb.Append(" And WorkFlowEmpInfo.Apr_Emp_Code = ");
                    // Written as text rather than a parameter; being an int, it can only produce
                    // digits and an optional minus sign.
                    sb.Append(mApproverEmpCode);
                    sb.Append(" and WorkFlowEmpInfo.Apr_Level_Id > 1 )");
                }

                // Keeps employees with any module 10 log row where one of the listed codes is
                // either the assigned approver or the one who actually acted.
                if (pApproverEmpCode != "") 
                {
                    sb.Append(" and AttenSwipeTrans.emp_code in (");
                    sb.Append(" SELECT WorkFlow_log.emp_code ");
                    sb.Append(" FROM WorkFlow_log ");
                    sb.Append(" Where WorkFlow_log.WorkModule_ID = 10 ");
                    sb.Append(" And (WorkFlow_log.Apr_Emp_Code in (");
                    // Must run at this point in the text, because it appends both the ? marks and
                    // their parameters; the second call uses another prefix so the parameter names
                    // stay distinct.
                    AppendEmpCodeList(pApproverEmpCode, "@AprCode");
                    sb.Append(") OR WorkFlow_log.Apr_Emp_Code_actual in (");
                    AppendEmpCodeList(pApproverEmpCode, "@AprCodeAct");
                    sb.Append(")))");
                }

                // The text is converted to a byte, so values outside 0 to 255 or non-numeric text
                // throw and the method returns null.
                if (mSwipeType != "")
                {
                    sb.Append(" And AttenSwipeTrans.ReqType=?");
                    mCmd1.Parameters.Add("@ReqType", OleDbType.TinyInt);
                    mCmd1.Parameters["@ReqType"].Value =Convert.ToByte(mSwipeType);
                }

                // Category id as a whole number; a non-numeric value throws, and the caller gets
                // null.
                if (mSwipeCategory != "")
                {
                    sb.Append(" And AttenSwipeTrans.SwipeReqCategoryId=?");
                    mCmd1.Parameters.Add("@SwipeReqCategoryId", OleDbType.Integer);
                    mCmd1.Parameters["@SwipeReqCategoryId"].Value = Convert.ToInt32(mSwipeCategory);
                }

                // Runs before any UNION text, so whatever it appends to sb and mCmd1 belongs to
                // the first SELECT; the second SELECT applies its own inline employee status test
                // below.
                TorriTix.GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");

                // The second half lists transactions not yet in the workflow log for module 10, so
                // they still appear in a feedback report with one synthetic stage row each.
                if (showFeedback == true)
                {
                    // UNION ALL keeps duplicates; the two halves cannot overlap anyway, since the
                    // first requires a module 10 log row and the second excludes any transaction
                    // that has one.
                    sb.Append(" UNION ALL ");
                    switch (BraneBex.GDatabaseType)
                    {
                        case (int)BraneBex.GetDatabaseType.SqlServer:
                        case (int)BraneBex.GetDatabaseType.MySQL:
                        case (int)BraneBex.GetDatabaseType.PostgreeDB:
                            sb.Append(" SELECT AttenSwipeTrans.Emp_Code, empinfo.emp_name, empinfo.emp_t_code, AttenSwipeTrans.App_date, ");
                            sb.Append(" AttenSwipeTrans.InOutMode , AttenSwipeTrans.InTime, AttenSwipeTrans.OutTime, AttenSwipeTrans.FromDate,  AttenSwipeTrans.Remark,");
                            sb.Append(" AttenSwipeTrans.AppStatus, AttenSwipeTrans.Appr_Remark, AttenSwipeTrans.Appr_Date, SwipeApprover.emp_name as ApproverName ");
                            sb.Append(" , AttenSwipeTrans.ReqType, SwipeReqCategory.SwipeReqCategoryName ");
                            sb.Append(" , CurrentShift.ShiftCode AS Curr_Shift, CurrentShift.InTime AS CInTime, CurrentShift.OutTime AS COutTime, ");
                            sb.Append(" NewShift.ShiftCode AS New_Shift, NewShift.InTime AS NInTime, NewShift.OutTime AS NOutTime ");
                            sb.Append(" ,empgrade.grade, empbranch.branch, empdept.dept as deptName, DesigMaster.DesigName, ");
                            sb.Append(" EmpCategory.CategoryName, DivisionMaster.DivisionName,EmpUnit.UnitName, EmpGroup.GroupName ");
                            // Stage 0 and the fixed Action_Id 2 stand in for the log columns; the
                            // approver is joined from Appr_Id, and Apr_emp_code comes from that
                            // same employee.
                            sb.Append(", 0 AS w_Stage,SwipeApprover.emp_name as ApproverName,workflow_emp.Emp_t_Code As Apr_emp_code,");
                            // Feedback and log time come from the transaction's own approval
                            // remark and date, so these rows sort with the logged ones under the
                            // shared column names.
                            sb.Append("  2 As Action_Id, AttenSwipeTrans.Appr_Remark AS Feedback_Apr,AttenSwipeTrans.Appr_Date AS WorkLogTime,Transno ");
                            sb.Append(", AppliedBy.emp_name as Appliedby ");
                            sb.Append(" From (AttenSwipeTrans inner join empinfo ");
                            sb.Append(" on AttenSwipeTrans.emp_code = empinfo.emp_code) ");
                            sb.Append(" LEFT JOIN empinfo AS SwipeApprover ON AttenSwipeTrans.Appr_Id = SwipeApprover.emp_code ");
                            sb.Append(" LEFT JOIN empinfo workflow_emp on  AttenSwipeTrans.Appr_Id=workflow_emp.emp_code ");
                            sb.Append(" left join empinfo as AppliedBy on AttenSwipeTrans.HODEmpCode = AppliedBy.emp_code ");
                            sb.Append(" LEFT JOIN SwipeReqCategory ");
                            sb.Append(" on AttenSwipeTrans.SwipeReqCategoryId = SwipeReqCategory.SwipeReqCategoryId");
                            sb.Append(" LEFT JOIN Shifts CurrentShift ON ");
                            sb.Append(" AttenSwipeTrans.ShiftId_curr = CurrentShift.ShiftId ");
                            sb.Append(" LEFT JOIN Shifts NewShift ON ");
                            sb.Append(" AttenSwipeTrans.ShiftId_new = NewShift.ShiftId ");
                            sb.Append(" LEFT JOIN DivisionMaster ");
                            sb.Append(" ON empinfo.DivisionId = DivisionMaster.DivisionId LEFT JOIN EmpGroup ");
                            sb.Append(" ON empinfo.GroupId = EmpGroup.GroupID LEFT JOIN EmpCategory ");
                            sb.Append(" ON empinfo.CategoryID = EmpCategory.CategoryID LEFT JOIN EmpUnit ");
                            sb.Append(" ON empinfo.UnitID = EmpUnit.UnitID LEFT JOIN DesigMaster ");
                            sb.Append(" ON empinfo.DesigId = DesigMaster.DesigId LEFT JOIN empdept ");
                            sb.Append(" ON empinfo.dept  = empdept.dept  LEFT JOIN empgrade ");
                            sb.Append(" ON empinfo.gr_code = empgrade.grade  LEFT JOIN empbranch ");
                            sb.Append(" ON empinfo.br_code = empbranch.branch ");
                            break;
                        case (int)BraneBex.GetDatabaseType.Oracle:
                            sb.Append(" SELECT AttenSwipeTrans.Emp_Code, empinfo.emp_name, empinfo.emp_t_code, AttenSwipeTrans.App_date, ");
                            sb.Append(" AttenSwipeTrans.InOutMode , AttenSwipeTrans.InTime, AttenSwipeTrans.OutTime, AttenSwipeTrans.FromDate,  AttenSwipeTrans.Remark,");
                            sb.Append(" AttenSwipeTrans.AppStatus, AttenSwipeTrans.Appr_Remark, AttenSwipeTrans.Appr_Date, SwipeApprover.emp_name as ApproverName ");
                            sb.Append(" ,AttenSwipeTrans.ReqType, SwipeReqCategory.SwipeReqCategoryName ");
                            sb.Append(" , CurrentShift.ShiftCode AS Curr_Shift, CurrentShift.InTime AS CInTime, CurrentShift.OutTime AS COutTime, ");
                            sb.Append(" NewShift.ShiftCode AS New_Shift, NewShift.InTime AS NInTime, NewShift.OutTime AS NOutTime ");
                            sb.Append(" ,empgrade.grade, empbranch.branch, empdept.dept as deptName, DesigMaster.DesigName, ");
                            sb.Append(" EmpCategory.CategoryName, DivisionMaster.DivisionName,EmpUnit.UnitName, EmpGroup.GroupName ");
                            sb.Append(", 0 AS w_Stage,SwipeApprover.emp_name as ApproverName,workflow_emp.Emp_t_Code As Apr_emp_code,");
                            sb.Append("  2 AS Action_Id, AttenSwipeTrans.Appr_Remark AS Feedback_Apr,AttenSwipeTrans.Appr_Date AS WorkLogTime,Transno ");
                            sb.Append(", AppliedBy.emp_name as Appliedby ");
                            sb.Append(" From (AttenSwipeTrans inner join empinfo ");
                            sb.Append(" on AttenSwipeTrans.emp_code = empinfo.emp_code) ");
                            sb.Append(" LEFT JOIN empinfo SwipeApprover  ON AttenSwipeTrans.Appr_Id = SwipeApprover.emp_code ");
                            sb.Append(" LEFT JOIN empinfo workflow_emp on  AttenSwipeTrans.Appr_Id=workflow_emp.emp_code ");
                            sb.Append(" left join empinfo AppliedBy on AttenSwipeTrans.HODEmpCode = AppliedBy.emp_code ");
                            sb.Append(" LEFT JOIN SwipeReqCategory ");
                            sb.Append(" on AttenSwipeTrans.SwipeReqCategoryId = SwipeReqCategory.SwipeReqCategoryId");
                            sb.Append(" LEFT JOIN Shifts CurrentShift ON ");
                            sb.Append(" AttenSwipeTrans.ShiftId_curr = CurrentShift.ShiftId ");
                            sb.Append(" LEFT JOIN Shifts NewShift ON ");
                            sb.Append(" AttenSwipeTrans.ShiftId_new = NewShift.ShiftId ");
                            sb.Append(" LEFT JOIN DivisionMaster ");
                            sb.Append(" ON empinfo.DivisionId = DivisionMaster.DivisionId LEFT JOIN EmpGroup ");
                            sb.Append(" ON empinfo.GroupId = EmpGroup.GroupID LEFT JOIN EmpCategory ");
                            sb.Append(" ON empinfo.CategoryID = EmpCategory.CategoryID LEFT JOIN EmpUnit ");
                            sb.Append(" ON empinfo.UnitID = EmpUnit.UnitID LEFT JOIN DesigMaster ");
                            sb.Append(" ON empinfo.DesigId = DesigMaster.DesigId LEFT JOIN empdept ");
                            sb.Append(" ON empinfo.dept  = empdept.dept  LEFT JOIN empgrade ");
                            sb.Append(" ON empinfo.gr_code = empgrade.grade  LEFT JOIN empbranch ");
                            sb.Append(" ON empinfo.br_code = empbranch.branch ");
                            break;
                    }


                    sb.Append(" WHERE ");
                    // Unlike the first half, this half also drops transactions with mode X; the
                    // NOT IN subquery excludes every transaction that has any module 10 log row.
                    sb.Append("  InOutMode <> 'X' and transno not in (select app_id from WorkFlow_Log where WorkModule_ID  = 10) ");

                    // Same mode mapping as the first half, repeated because WHERE clauses do not
                    // carry across a UNION.
                    if (ModeType == "In")
                    {
                        sb.Append(" And InOutMode='I' ");
                    }
                    else if (ModeType == "Out")
                    {
                        sb.Append(" And InOutMode='O' ");
                    }
                    else if (ModeType == "Both")
                    {
                        sb.Append(" And InOutMode='B' ");
                    }

                    // Each filter is repeated with its own parameters because the ? marks in this
                    // half need values of their own, appended after all of the first half's
                    // parameters.
                    if (approveFromDt != "" && approvetoDt != "")
                    {
                        sb.Append(" And AttenSwipeTrans.Appr_Date >= ? ");
                        sb.Append(" And AttenSwipeTrans.Appr_Date <= ? ");
                        // The U suffix keeps these names apart from the first half's, so the name
                        // lookups on the next lines set these new parameters rather than the
                        // earlier ones.
                        mCmd1.Parameters.Add("@fromDt1U", OleDbType.DBDate);
                        mCmd1.Parameters.Add("@toDt1U", OleDbType.DBDate);
                        mCmd1.Parameters["@fromDt1U"].Value = Convert.ToDateTime(approveFromDt);
                        mCmd1.Parameters["@toDt1U"].Value = Convert.ToDateTime(approvetoDt);
                    }
                    if (appFromDt != "" && apptoDt != "")
                    {
                        sb.Append(" And AttenSwipeTrans.App_date >= ? ");
                        sb.Append(" And AttenSwipeTrans.App_date <= ? ");
                        mCmd1.Parameters.Add("@afromDtU", OleDbType.DBDate);
                        mCmd1.Parameters.Add("@atoDtU", OleDbType.DBDate);
                        mCmd1.Parameters["@afromDtU"].Value = Convert.ToDateTime(appFromDt);
                        mCmd1.Parameters["@atoDtU"].Value = Convert.ToDateTime(apptoDt);
                    }
                    if (appStatus != "")
                    {
                        sb.Append(" And AttenSwipeTrans.AppStatus = ? ");
                        mCmd1.Parameters.Add("@AppStatusU", OleDbType.VarChar);
                        mCmd1.Parameters["@AppStatusU"].Value = appStatus;
                    }

                    // The same raw filter text goes into both halves, so it must be valid in
                    // either context.
                    if (mFilter != "")
                    {
                        sb.Append(mFilter);
                    }

                    if (SwipeFromDt != "" && SwipeToDt != "")
                    {
                        sb.Append(" and AttenSwipeTrans.FromDate >= ? ");
                        sb.Append(" and AttenSwipeTrans.FromDate <= ? ");
                        mCmd1.Parameters.Add("@FromDate2U", OleDbType.DBDate);
                        mCmd1.Parameters.Add("@ToDate2U", OleDbType.DBDate);
                        mCmd1.Parameters["@FromDate2U"].Value = Convert.ToDateTime(SwipeFromDt);
                        mCmd1.Parameters["@ToDate2U"].Value = Convert.ToDateTime(SwipeToDt);
                    }


                    // Same head of department restriction as the first half, built again for this
                    // SELECT.
                    if (IsHOD == "Y")
                    {
                        sb.Append(" and AttenSwipeTrans.emp_code in (");
                        sb.Append(" SELECT WorkFlowEmpInfo.emp_code ");
                        sb.Append(" FROM WorkFlowEmpInfo ,WorkFlow_Rule ");
                        sb.Append(" Where WorkFlowEmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
                        sb.Append(" And WorkFlow_Rule.WorkModule_ID = 10 ");
                        sb.Append(" And WorkFlowEmpInfo.Apr_Emp_Code = ");
                        sb.Append(mApproverEmpCode);
                        sb.Append(" and WorkFlowEmpInfo.Apr_Level_Id > 1 )");
                    }

                    if (pApproverEmpCode != "")
                    {
                        sb.Append(" and AttenSwipeTrans.emp_code in (");
                        sb.Append(" SELECT WorkFlow_log.emp_code ");
                        sb.Append(" FROM WorkFlow_log ");
                        sb.Append(" Where WorkFlow_log.WorkModule_ID = 10 ");
                        sb.Append(" And (WorkFlow_log.Apr_Emp_Code in (");
                        // Adds a fresh set of ? marks and parameters for this half, in the order
                        // they appear here.
                        AppendEmpCodeList(pApproverEmpCode, "@AprCodeU");
                        sb.Append(") OR WorkFlow_log.Apr_Emp_Code_actual in (");
                        AppendEmpCodeList(pApproverEmpCode, "@AprCodeActU");
                        sb.Append(")))");
                    }

                    if (mSwipeType != "")
                    {
                        sb.Append(" And AttenSwipeTrans.ReqType=?");
                        mCmd1.Parameters.Add("@ReqTypeU", OleDbType.TinyInt);
                        mCmd1.Parameters["@ReqTypeU"].Value = Convert.ToByte(mSwipeType);
                    }

                    if (mSwipeCategory != "")
                    {
                        sb.Append(" And AttenSwipeTrans.SwipeReqCategoryId=?");
                        mCmd1.Parameters.Add("@SwipeReqCategoryIdU", OleDbType.Integer);
                        mCmd1.Parameters["@SwipeReqCategoryIdU"].Value = Convert.ToInt32(mSwipeCategory);
                    }

                    // Inline employee status test for this half: "1" keeps employees whose
                    // resignation date is today or later and whose join date is today or earlier;
                    // "2" keeps those whose resignation date is today or earlier. Any other value
                    // adds nothing.
                    if (strEmpStatus == "1")
                    {
                        sb.Append(" and " + "empinfo" + ".Do_resign >= ?");
                        sb.Append(" and " + "empinfo" + ".do_join <= ?");
                        // Both dates are today with the time part dropped, so an employee who
                        // resigns today still counts under "1".
                        mCmd1.Parameters.Add("@Do_resign1", OleDbType.DBDate).Value = System.DateTime.Today.Date;
                        mCmd1.Parameters.Add("@Do_Join1", OleDbType.DBDate).Value = System.DateTime.Today.Date;
                    }
                    else if (strEmpStatus == "2")
                    {
                        sb.Append(" and " + "empinfo" + ".Do_resign <= ? ");
                        mCmd1.Parameters.Add("@Do_resign1", OleDbType.DBDate).Value = System.DateTime.Today.Date;
                    }
                }

                // ORDER BY comes last and applies to the whole result, including both halves of a
                // union, which is why it names output columns without table prefixes.
                switch (BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                    case (int)BraneBex.GetDatabaseType.MySQL:
                    case (int)BraneBex.GetDatabaseType.PostgreeDB:
                        // The default order shows the newest applications first, with TransNo
                        // breaking ties among the same application date.
                        if (mOrderby == "")
                        {
                            sb.Append(" Order by App_date desc, TransNo desc");
                        }
                        // Separate from the empty check above; only these three labels give an
                        // alternative order.
                        if (mOrderby == "Employee Code")
                        {
                            sb.Append(" Order by Emp_Code,App_date ");
                        }
                        else if (mOrderby == "Employee Name")
                        {
                            sb.Append(" Order by emp_name,App_date ");
                        }
                        else if (mOrderby == "Approved Date")
                        {
                            sb.Append(" Order by Appr_Date desc,App_date ");
                        }
                        // With feedback on, w_Stage becomes the last sort key, so the log rows of
                        // one transaction fall in stage order after the earlier keys.
                        if (showFeedback == true)
                        {
                            sb.Append(",w_Stage");
                        }
                        break;
                    case (int)BraneBex.GetDatabaseType.Oracle:
                        if (mOrderby == "")
                        {
                            sb.Append(" Order by App_date desc, TransNo desc");
                        }
                        if (mOrderby == "Employee Code")
                        {
                            sb.Append(" Order by Emp_Code,App_date ");
                        }
                        else if (mOrderby == "Employee Name")
                        {
                            sb.Append(" Order by emp_name,App_date ");
                        }
                        else if (mOrderby == "Approved Date")
                        {
                            sb.Append(" Order by Appr_Date desc,App_date ");
                        }
                        if (showFeedback == true)
                        {
                            sb.Append(",w_Stage");
                        }
                        break;
                }

                // The command text and its parameter collection are handed over together, so the
                // collection's order must match the final position of every ? in the text.
                mCmd1.CommandText = sb.ToString();
                ds = objDB.ExecDataSet(mCmd1.CommandText,mCmd1.Parameters);
                return ds;
            }
            catch (Exception)
            {
                // Every failure, whether in parsing, conversion or the query, ends here with null
                // and no detail about the cause.
                return null;
            }
        }

        private void AppendEmpCodeList(string empCodes, string paramPrefix)
        {
            int count = 0;
            // Splitting on commas means an empty input still yields one empty part, which fails to
            // parse and is skipped.
            foreach (string part in empCodes.Split(','))
            {
                int code;
                // Spaces are trimmed first and then single quotes, so both 34 and '34' are
                // accepted; anything that is not an int is silently dropped.
                if (int.TryParse(part.Trim().Trim('\''), out code))
                {
                    if (count > 0)
                    {
                        sb.Append(",");
                    }
                    sb.Append("?");
                    // The index counts only accepted codes, so the names stay gapless and unique
                    // within one prefix.
                    mCmd1.Parameters.Add(paramPrefix + count, OleDbType.Integer).Value = code;
                    count++;
                }
            }
            // With no valid code, the list becomes IN (NULL), which matches no row, so the whole
            // approver filter excludes every transaction instead of leaving a syntax error.
            if (count == 0)
            {
                sb.Append("NULL");
            }
        }

        /// <summary>
        /// Plain settable values with no logic of their own; the report method above reads none of
        /// them.
        /// </summary>
        public int SwipeCategoryId { get; set; }

        public string SwipeCategoryName { get; set; }

        public string SwipeCategoryUserAttenType { get; set; }

        public int SwipeCatMaxReqAllow { get; set; }

        /// <summary>
        /// Stored as bytes; nothing in the code shown here limits them to particular values.
        /// </summary>
        public byte ShowIn { get; set; }

        public byte ShowOut { get; set; }

        public byte ShowInOut { get; set; }
    }
}
