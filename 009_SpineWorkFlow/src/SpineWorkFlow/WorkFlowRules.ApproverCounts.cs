/*
 * Builds and runs single-row aggregate queries over Workflow_log that count workflow entries by
 * action, either for one approver or for one requesting employee, optionally limited to a module's
 * records dated on or after a configured start date. Each method first derives that start date
 * from an ESSDataFilter month value or from a PayslipUserSetUp web filter setting. It then
 * assembles the SQL text in the shared builder sb, quoting column aliases according to
 * BraneBex.GDatabaseType, and binds values on the shared command mCmd1. Placeholders are
 * positional, so parameters are always added in the order their question marks appear: start date
 * first when present, then module id, then employee code. objDB.ExecDataSet runs the text, and any
 * exception while building or running the query yields null instead of a DataSet.
 */
using Microsoft.VisualBasic;
using System;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Linq;
using System.Text;
using PelriZa.Interface;
using PelriZa;
using HRUserSetup;
using BridaFen;
using WebConnection;
	
namespace SpineWorkFlow
{
	public partial class WorkFlowRules
	{

		/// <summary>
		/// Counts the entries that approver pAprEmpCode holds or has acted on in module
		/// pWorkModuleId. Leave and Reimbursement take their start date from ESSDataFilter, while
		/// Training, Expense, Timesheet and HelpDesk read it from a web filter setting. Every other
		/// module gets no date filter. The result has one row with the columns In Process,
		/// Approved, Rejected, Lapsed and All.
		/// </summary>
		public DataSet GetApproverCountList(int pWorkModuleId, int pAprEmpCode)
		{
			try {

			DataSet ds = null;
			string aFilterFromDate = "";
			PayslipUserSetUp userset = new PayslipUserSetUp();

			// The start date is chosen by module id alone and stays empty for modules not listed
			// here, which later skips both the module-table join and the date placeholder.
			if (pWorkModuleId == (int)(WorkFlowRules.Modules.Leave)) {
				if (ESSDataFilter.LeaveMnthYear != 0) {
					// The month value is read as digits in year-then-month order. For example,
					// 202403 becomes "202403"; Substring(4,2) gives "03" and Substring(0,4) gives
					// "2024", so the filter is "03/01/2024", the first day of that month. A value
					// with fewer than six digits makes Substring throw, which the catch turns into
					// a null result.
					aFilterFromDate = Convert.ToString(ESSDataFilter.LeaveMnthYear).Substring (4, 2) + "/01/" + Convert.ToString(ESSDataFilter.LeaveMnthYear).Substring(0,4);
				}
			} else if (pWorkModuleId == (int)(WorkFlowRules.Modules.Training)) {
				// getWebDataFilter is called with a group name and a setting name, and its string
				// is used as the start date only when it is not empty.
				aFilterFromDate = userset.getWebDataFilter ("TrainingWebDataFilter", "TrainingDtFilter");
			} else if (pWorkModuleId == (int)(WorkFlowRules.Modules.Expense)) {
				aFilterFromDate = userset.getWebDataFilter ("ClaimsWebDataFilter", "ExpenseDtFilter");
			} else if (pWorkModuleId == (int)(WorkFlowRules.Modules.Reimbursement)) {
				if (ESSDataFilter.ReimMnthYear != 0) {
					aFilterFromDate = Convert.ToString(ESSDataFilter.ReimMnthYear).Substring (4, 2) + "/01/" + Convert.ToString(ESSDataFilter.ReimMnthYear).Substring(0,4);
				}
			}else if (pWorkModuleId == (int)(WorkFlowRules.Modules.Timesheet)) {
				aFilterFromDate = userset.getWebDataFilter ("TimeWebDataFilter", "TimeSheetDtFilter");
			}else if (pWorkModuleId == (int)(WorkFlowRules.Modules.HelpDesk)) {
				aFilterFromDate = userset.getWebDataFilter ("HelpDeskWebDataFilter", "RequestDeskDtFilter");
			}
				// mCmd1 and sb are shared by every method here and overwritten on each call.
				// Clearing the parameters right away keeps values bound by an earlier query from
				// shifting the positional placeholders.
				BraneBex.GetCommand(ref mCmd1);
				mCmd1.Parameters.Clear();
				sb = new StringBuilder();

				sb.Append(" SELECT ");
				// Action_Id 0 is counted as In Process, 2 as Approved, 3 as Rejected and 4 as
				// Lapsed. Rows with any other action id still count toward All, so All can exceed
				// the sum of the four.
				sb.Append(" SUM(CASE Workflow_log.Action_Id WHEN 0 THEN 1 ELSE 0 END) AS ");
				// The In Process alias contains a space, so it is quoted per database: brackets
				// for SQL Server, double quotes for MySQL, and Chr(34), a double quote character,
				// for Oracle.
				switch (BraneBex.GDatabaseType) {
					case (int)BraneBex.GetDatabaseType.SqlServer:
						sb.Append (" [In Process], ");
						break;
					case (int)BraneBex.GetDatabaseType.MySQL:
						sb.Append (" \"In Process\", ");
						break;
					case (int)BraneBex.GetDatabaseType.Oracle:
						sb.Append (Strings.Chr (34));
						sb.Append ("In Process");
						sb.Append (Strings.Chr (34));
						sb.Append (", ");
						break;
				}
                sb.Append(" SUM(CASE Workflow_log.Action_Id WHEN 2 THEN 1 ELSE 0 END) as Approved, ");
				sb.Append (" SUM(CASE Workflow_log.Action_Id WHEN 3 THEN 1 ELSE 0 END) as Rejected, ");
				sb.Append (" SUM(CASE Workflow_log.Action_Id WHEN 4 THEN 1 ELSE 0 END) as Lapsed, ");
				
				// Without a GROUP BY the query returns exactly one row. When nothing matches,
				// COUNT gives 0 while the SUM columns come back as NULL rather than 0.
				sb.Append (" COUNT(*) AS ");
				switch (BraneBex.GDatabaseType) {
					case (int)BraneBex.GetDatabaseType.SqlServer:
						sb.Append (" [All] ");
						break;
					case (int)BraneBex.GetDatabaseType.MySQL:
						sb.Append (" \"All\" ");
						break;
					case (int)BraneBex.GetDatabaseType.Oracle:
						sb.Append (Strings.Chr (34));
						sb.Append ("All");
						sb.Append (Strings.Chr (34));
						break;
				}

				sb.Append (" from Workflow_log ");
				
				// The module's own table is joined only when a start date is set, because its date
				// column is what the placeholder compares against. Without a date only
				// Workflow_log is read, except for HelpDesk.
				if (aFilterFromDate != "") {
					if (pWorkModuleId == (int)(WorkFlowRules.Modules.Leave)) {
						sb.Append (" , leavetrans Where ");
						sb.Append (" leavetrans.transno = WorkFlow_Log.App_ID ");
						sb.Append (" And LeaveTrans.FromDate >= ? ");
					} 
					if (pWorkModuleId == (int)(WorkFlowRules.Modules.Training)) {
						sb.Append (" , TrainingRequest Where ");
						sb.Append (" TrainingRequest.ReqNo = WorkFlow_Log.App_ID ");
						sb.Append (" And TrainingRequest.ReqDt >= ? ");
					} else if (pWorkModuleId == (int)(WorkFlowRules.Modules.Expense)) {
						sb.Append (" , TravelExpenseMast Where ");
						sb.Append (" TravelExpenseMast.VouchNo = WorkFlow_Log.App_ID ");
						sb.Append (" And TravelExpenseMast.ExpFromDate >= ? ");
					} else if (pWorkModuleId == (int)(WorkFlowRules.Modules.Reimbursement)) {
						sb.Append (" , WebReimMast Where ");
						sb.Append (" WebReimMast.SrNo = WorkFlow_log.App_Id ");
						sb.Append (" And WebReimMast.VouchDate >= ? ");
					}else if (pWorkModuleId == (int)(WorkFlowRules.Modules.Timesheet)) {
						// Timesheet rows are counted only when the master sheet does not have
						// AppStatus 'R', which the NOT IN subquery checks. The date is taken from
						// TimeSheetDef.fromdt, reached through SheetId.
						sb.Append (" , TimeSheetMast, TimeSheetDef Where ");
						sb.Append (" TimeSheetMast.SheetMastId = WorkFlow_Log.App_ID and ");
						sb.Append (" TimeSheetDef.SheetId = TimeSheetMast.SheetId ");
						sb.Append (" AND TimeSheetMast.SheetMastId NOT IN (");
						sb.Append (" Select TimeSheetMast.SheetMastId from TimeSheetMast where AppStatus = 'R' )");
						sb.Append (" and TimeSheetDef.fromdt >= ? ");
					}else if (pWorkModuleId == (int)(WorkFlowRules.Modules.HelpDesk)) {
                        // HelpDesk joins WorkflowEmpinfo and WorkFlow_Rule, matched on stage,
                        // module and approval level, so the approver is taken from
                        // workflowempinfo.Apr_emp_code rather than from the log row.
                        sb.Append (" , HelpDeskQuery,WorkflowEmpinfo,WorkFlow_Rule Where ");
                        sb.Append(" HelpDeskQuery.TransNo = WorkFlow_Log.App_ID ");
                        sb.Append(" AND workflowempinfo.emp_code = WorkFlow_Log.Emp_Code  ");
                        sb.Append(" AND WorkFlow_Rule.w_Stage = WorkFlow_Log.w_Stage AND  WorkFlow_Log.WorkModule_ID = WorkFlow_Rule.WorkModule_ID AND WorkFlow_Rule.Apr_level_Id = workflowempinfo.Apr_Level_Id ");
						sb.Append (" And HelpDeskQuery.ReqDate >= ? ");

					}


					// This parameter is added before the module and employee parameters because
					// its placeholder comes first in the text.
					mCmd1.Parameters.Add("@FilterFromDate",OleDbType.Date);
					mCmd1.Parameters["@FilterFromDate"].Value= (string)aFilterFromDate;
				} else {
					// HelpDesk needs its joins even when no date is set, because the approver
					// condition added later refers to workflowempinfo.
					if (pWorkModuleId == (int)(WorkFlowRules.Modules.HelpDesk)) {
                        sb.Append(" , HelpDeskQuery,WorkflowEmpinfo,WorkFlow_Rule Where ");
                        sb.Append(" HelpDeskQuery.TransNo = WorkFlow_Log.App_ID ");
                        sb.Append(" AND workflowempinfo.emp_code = WorkFlow_Log.Emp_Code  ");
                        sb.Append(" AND WorkFlow_Rule.w_Stage = WorkFlow_Log.w_Stage AND  WorkFlow_Log.WorkModule_ID = WorkFlow_Rule.WorkModule_ID AND WorkFlow_Rule.Apr_level_Id = workflowempinfo.Apr_Level_Id ");
                    }
					else {
						// Where 1=1 lets every later condition start with And, whether or not a
						// join clause came first.
						sb.Append (" Where 1=1 ");
					}
				}

				// For HelpDesk the module ids are written as a literal IN list (the HelpDesk id
				// plus the fixed ids shown) instead of a placeholder. No @WorkModule_ID parameter
				// is added, so @emp_code becomes the second or only parameter.
				if (pWorkModuleId != (int)(WorkFlowRules.Modules.HelpDesk)) {
					sb.Append (" And Workflow_log.WorkModule_id = ? ");
					mCmd1.Parameters.Add("@WorkModule_ID",OleDbType.Integer);
					mCmd1.Parameters ["@WorkModule_ID"].Value = (int)pWorkModuleId;
				} else {
					sb.Append(" AND WorkFlow_Log.WorkModule_ID IN(" + (int)(WorkFlowRules.Modules.HelpDesk) +
						",5001,5002,5003,5004,5005,5006,5007,5008,5009,5010,5011,5012,5013,5014,5015" +
						") ");
				}

				if (pWorkModuleId != (int)(WorkFlowRules.Modules.HelpDesk)) {
					sb.Append (" AND Workflow_log.Apr_emp_code = ? ");
				} else {
					sb.Append (" AND workflowempinfo.Apr_emp_code = ? ");
				}
				// @emp_code is bound last for every module, matching the final placeholder added
				// just above.
				mCmd1.CommandText = sb.ToString();
				mCmd1.Parameters.Add("@emp_code",OleDbType.Integer);
				mCmd1.Parameters["@emp_code"].Value= (int)pAprEmpCode;
				
				ds = new DataSet();
				// The DataSet created on the line above is replaced by the one ExecDataSet
				// returns.
				ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
				
				return ds;

			} catch (Exception ex) {
				// Any exception, from parsing the month value to running the query, reaches
				// callers only as a null result.
				return null;
			}
		}

		/// <summary>
		/// Variant keyed by the pModule name as well as the module id. pModule picks the
		/// transaction table joined to Workflow_log, while pWorkModuleId picks the date filter and
		/// is bound as a parameter, so both must describe the same module. Only Leave and the Swipe
		/// and ShiftSwap ids get a start date. pFilterCond adds extra conditions at the end of the
		/// WHERE clause.
		/// </summary>
		public DataSet GetApproverCountList(int pWorkModuleId, int pAprEmpCode, string pModule, string pFilterCond)
		{

			try {

			DataSet ds = null;
			string aFilterFromDate = "";
			PayslipUserSetUp userset = new PayslipUserSetUp();

			if (pWorkModuleId == (int)(WorkFlowRules.Modules.Leave)) {
				if (ESSDataFilter.LeaveMnthYear != 0) {
					aFilterFromDate = Convert.ToString(ESSDataFilter.LeaveMnthYear).Substring (4, 2) + "/01/" + Convert.ToString(ESSDataFilter.LeaveMnthYear).Substring(0,4);
				}
			} else if (pWorkModuleId == (int)(WorkFlowRules.Modules.Swipe) || pWorkModuleId == (int)(WorkFlowRules.Modules.ShiftSwap)) {
				// Swipe and ShiftSwap share one date setting.
				aFilterFromDate = userset.getWebDataFilter ("TimeWebDataFilter", "AttenSWOTDtFilter");
			}


			BraneBex.GetCommand(ref mCmd1);

			sb = new StringBuilder();

			sb.Append (" SELECT  ");
			// For AppraisalTarget, In Process counts only entries still at action 0 whose target
			// has AppStatus 'I'. Rejected, below, counts targets with AppStatus 'R' instead of
			// action 3.
			if (pModule == "AppraisalTarget") {
				sb.Append (" SUM(CASE WHEN (AppraisalTargetMast.AppStatus = 'I' AND Workflow_log.Action_Id = 0) THEN 1 ELSE 0 END) AS ");
			} else {
				sb.Append (" SUM(CASE Workflow_log.Action_Id WHEN 0 THEN 1 ELSE 0 END) AS ");
			}
			switch (BraneBex.GDatabaseType) {
				case (int)BraneBex.GetDatabaseType.SqlServer:
					sb.Append (" [In Process], ");
					break;
				case (int)BraneBex.GetDatabaseType.MySQL:
					sb.Append (" \"In Process\", ");
					break;
				case (int)BraneBex.GetDatabaseType.Oracle:
					sb.Append (Strings.Chr (34));
					sb.Append ("In Process");
					sb.Append (Strings.Chr (34));
					sb.Append (" , ");
					break;
			}
			sb.Append (" SUM( CASE Workflow_log.Action_Id WHEN 2 THEN 1 ELSE 0 END) AS Approved, ");
			if (pModule == "AppraisalTarget") {
				sb.Append (" SUM(CASE AppraisalTargetMast.AppStatus WHEN 'R' THEN 1 ELSE 0 END) AS Rejected, ");
			} else {
				sb.Append (" SUM(CASE Workflow_log.Action_Id WHEN 3 THEN 1 ELSE 0 END) AS Rejected, ");
			}
			sb.Append (" SUM(CASE Workflow_log.Action_Id WHEN 4 THEN 1 ELSE 0 END) AS Lapsed, ");
			sb.Append (" COUNT(*) AS ");
			
			switch (BraneBex.GDatabaseType) {
				case (int)BraneBex.GetDatabaseType.SqlServer:
					sb.Append (" [All] ");
					break;
				case (int)BraneBex.GetDatabaseType.MySQL:
					sb.Append (" \"All\" ");
					break;
				case (int)BraneBex.GetDatabaseType.Oracle:
					sb.Append (Strings.Chr (34));
					sb.Append ("All");
					sb.Append (Strings.Chr (34));
					break;
			}

			// Each pModule branch ends inside a WHERE clause, so the module and employee
			// conditions added afterwards can start with And.
			if (pModule == "Leave") {
				sb.Append (" from Workflow_log, LeaveTrans ");
				sb.Append (" Where Workflow_log.App_ID=LeaveTrans.Transno ");
				if (aFilterFromDate != "") {
					sb.Append (" And LeaveTrans.FromDate >= ? ");
				}
				// The Leave keywords are replaced by SQL fragments. LEAVE excludes LeaveType 'O'
				// and AppType CO+; CO+ keeps only LeaveType 'O' with AppType CO+; OD keeps
				// LeaveType 'O' with no AppType.
				if (pFilterCond == "LEAVE") {
					// Oracle stores an empty string as NULL, so its fragments test with IS NULL or
					// IS NOT NULL where the other databases also compare against ''.
					if (BraneBex.GDatabaseType == (int)BraneBex.GetDatabaseType.Oracle) {
						pFilterCond = " And LeaveType<>'O' and AppType not in ('CO+') and AppType is not null ";
					} else {
						pFilterCond = " And LeaveType<>'O' and AppType not in ('','CO+') ";
					}
				} else if (pFilterCond == "CO+") {
					pFilterCond = "And LeaveType='O' and (AppType='CO+')";
				} else if (pFilterCond == "OD") {
					if (BraneBex.GDatabaseType == (int)BraneBex.GetDatabaseType.Oracle) {
						pFilterCond = "And LeaveType='O' and AppType is NULL";
					} else {
						pFilterCond = "And LeaveType='O' and (AppType='' or AppType is NULL)";
					}
				}
			} else if (pModule == "Swipe") {
				sb.Append (" from Workflow_log, AttenSwipeTrans ");
				sb.Append (" Where Workflow_log.App_ID=AttenSwipeTrans.TransNo ");
				// mRequestForShift splits swipe requests into two disjoint sets: only ReqType 2
				// when it is true, and every other ReqType when it is false.
				if (mRequestForShift == true) {
					sb.Append (" AND AttenSwipeTrans.ReqType=2 ");
				} else {
					sb.Append (" AND AttenSwipeTrans.ReqType<>2 ");
				}
				if (aFilterFromDate != "") {
					sb.Append (" And AttenSwipeTrans.FromDate >= ? ");
				}
			} else if (pModule == "OT") {
				sb.Append (" from Workflow_log, OTApproval ");
				sb.Append (" Where Workflow_log.App_ID=OTApproval.ReqId ");
				if (aFilterFromDate != "") {
					sb.Append (" And OTApproval.ReqDt >= ? ");
				}
			} else if (pModule == "Loan Adjustment") {
				sb.Append (" from Workflow_log, LoanAdjTrans");
				sb.Append (" Where Workflow_log.App_ID=LoanAdjTrans.TransNo ");
				if (aFilterFromDate != "") {
					sb.Append (" And LoanAdjTrans.RequestDt >= ? ");
				}
			}else if (pModule == "LeaveAdjustment") {
				sb.Append (" from Workflow_log, LeaveAdjTrans");
				sb.Append (" Where Workflow_log.App_ID=LeaveAdjTrans.TransNo ");
				if (aFilterFromDate != "") {
					sb.Append (" And LeaveAdjTrans.RequestDt >= ? ");
				}
			}else if (pModule == "Confirmation Request") {
				sb.Append (" from Workflow_log, ConfRequestTrans");
				sb.Append (" Where Workflow_log.App_ID=ConfRequestTrans.TransNo ");
				if (aFilterFromDate != "") {
					sb.Append (" And ConfRequestTrans.ConfReqDate >= ? ");
				}
			}else if (pModule == "AppraisalTarget") {
				// Appraisal targets are counted only when their period's IsActive is not 4. This
				// branch adds no date placeholder.
				sb.Append (" From Workflow_log, AppraisalTargetMast, AppraisalPeriod ");
				sb.Append (" WHERE Workflow_log.App_Id = AppraisalTargetMast.TargetTransNo ");
				sb.Append (" AND AppraisalTargetMast.PeriodId = AppraisalPeriod.PeriodId ");
				sb.Append (" AND AppraisalPeriod.IsActive <> 4 ");
			}

			// Parameters are cleared here, after the text is built, and then added in placeholder
			// order.
			mCmd1.Parameters.Clear();
			if (aFilterFromDate != "") {
				mCmd1.Parameters.Add("@FilterFromDate",OleDbType.Date);
				mCmd1.Parameters["@FilterFromDate"].Value= (string)aFilterFromDate;
			}
			sb.Append (" and Workflow_log.WorkModule_id = ? ");
			sb.Append (" And Workflow_log.Apr_emp_code = ? ");
			// pFilterCond follows the employee condition. Any value other than the Leave keywords,
			// including an empty string, is appended as it stands, so it must be empty or a
			// fragment that begins with And.
			sb.Append (pFilterCond);
			mCmd1.CommandText = sb.ToString();
			mCmd1.Parameters.Add("@WorkModule_ID",OleDbType.Integer);
			mCmd1.Parameters.Add("@emp_code",OleDbType.Integer);
			mCmd1.Parameters["@WorkModule_ID"].Value= (int)pWorkModuleId;
			mCmd1.Parameters["@emp_code"].Value= (int)pAprEmpCode;

			ds = new DataSet();
			ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
			
			return ds;
			} catch (Exception ex) {
				return null;
			}
		}

		/// <summary>
		/// Same shape and parameter order as the four-argument GetApproverCountList, with
		/// differences in two modules. AppraisalTarget counts In Process from AppStatus 'I' alone
		/// and has no period join. Leave joins workflowempinfo and WorkFlow_Rule, so only log rows
		/// that match a rule for the employee's approval level are counted.
		/// </summary>
		public DataSet GetApproverCountListNew(int pWorkModuleId, int pAprEmpCode, string pModule, string pFilterCond)
		{

			try {

			DataSet ds = null;
			string aFilterFromDate = "";

			PayslipUserSetUp userset = new PayslipUserSetUp();

			if (pWorkModuleId == (int)(WorkFlowRules.Modules.Leave)) {
				if (ESSDataFilter.LeaveMnthYear != 0) {
					aFilterFromDate = Convert.ToString(ESSDataFilter.LeaveMnthYear).Substring (4, 2) + "/01/" + Convert.ToString(ESSDataFilter.LeaveMnthYear).Substring(0,4);
				}
			} else if (pWorkModuleId == (int)(WorkFlowRules.Modules.Swipe) || pWorkModuleId == (int)(WorkFlowRules.Modules.ShiftSwap)) {
				aFilterFromDate = userset.getWebDataFilter ("TimeWebDataFilter", "AttenSWOTDtFilter");
			}


			BraneBex.GetCommand(ref mCmd1);

			sb = new StringBuilder();

			sb.Append (" SELECT ");
			if (pModule == "AppraisalTarget") {
				// Unlike the four-argument GetApproverCountList, this counts every target with
				// AppStatus 'I', whatever its action id.
				sb.Append (" SUM(CASE AppraisalTargetMast.AppStatus WHEN 'I' THEN 1 ELSE 0 END) AS ");
			} else {
                sb.Append(" SUM(CASE Workflow_log.Action_Id WHEN 0 THEN 1 ELSE 0 END) AS ");
			}
			switch (BraneBex.GDatabaseType) {
				case (int)BraneBex.GetDatabaseType.SqlServer:
					sb.Append (" [In Process], ");
					break;
				case (int)BraneBex.GetDatabaseType.MySQL:
					sb.Append (" \"In Process\", ");
					break;
				case (int)BraneBex.GetDatabaseType.Oracle:
					sb.Append (Strings.Chr (34));
					sb.Append ("In Process");
					sb.Append (Strings.Chr (34));
					sb.Append (", ");
					break;
			}
			sb.Append (" SUM(CASE Workflow_log.Action_Id WHEN 2 THEN 1 ELSE 0 END) AS Approved, ");
			if (pModule == "AppraisalTarget") {
				sb.Append (" SUM(CASE AppraisalTargetMast.AppStatus WHEN 'R' THEN 1 ELSE 0 END) AS Rejected, ");
			} else {
				sb.Append (" SUM(CASE Workflow_log.Action_Id WHEN 3 THEN 1 ELSE 0 END ) AS Rejected, ");
			}
			sb.Append (" SUM(CASE Workflow_log.Action_Id WHEN 4 THEN 1 ELSE 0 END ) AS Lapsed, ");
			sb.Append (" count(*) AS ");
			
			switch (BraneBex.GDatabaseType) {
				case (int)BraneBex.GetDatabaseType.SqlServer:
					sb.Append (" [All] ");
					break;
				case (int)BraneBex.GetDatabaseType.MySQL:
					sb.Append (" \"All\" ");
					break;
				case (int)BraneBex.GetDatabaseType.Oracle:
					sb.Append (Strings.Chr (34));
					sb.Append ("All");
					sb.Append (Strings.Chr (34));
					break;
			}

			if (pModule == "Leave") {
				// The extra joins keep a log row only when WorkFlow_Rule has an entry for the same
				// stage and module at the employee's Apr_Level_Id from workflowempinfo. The
				// approver is still taken from Workflow_log.Apr_emp_code.
				sb.Append (" FROM leaveTrans, WorkFlow_Log, workflowempinfo, WorkFlow_Rule ");
				sb.Append (" Where leaveTrans.Transno = workflow_log.app_id  ");
				sb.Append (" and workflowempinfo.emp_code = WorkFlow_Log.Emp_Code ");
				sb.Append (" and WorkFlow_Rule.w_Stage = WorkFlow_Log.w_Stage ");
				sb.Append (" and WorkFlow_Rule.Apr_level_Id = workflowempinfo.Apr_Level_Id ");
				sb.Append (" And WorkFlow_Log.WorkModule_ID = WorkFlow_Rule.WorkModule_ID ");
				if (aFilterFromDate != "") {
					sb.Append (" And LeaveTrans.FromDate >= ? ");
				}
				// Here LEAVE maps to the LeaveType value '---', and the CO+ and OD fragments
				// qualify their columns with LeaveTrans.
				if (pFilterCond == "LEAVE") {
					pFilterCond = " And LeaveTrans.LeaveType='---'";
				} else if (pFilterCond == "CO+") {
					pFilterCond = "And LeaveTrans.LeaveType='O' and (LeaveTrans.AppType='CO+')";
				} else if (pFilterCond == "OD") {
					if (BraneBex.GDatabaseType == (int)BraneBex.GetDatabaseType.Oracle) {
						pFilterCond = "And LeaveTrans.LeaveType='O' and LeaveTrans.AppType is NULL";
					} else {
						pFilterCond = "And LeaveTrans.LeaveType='O' and (LeaveTrans.AppType='' or LeaveTrans.AppType is NULL)";
					}
				}
			} else if (pModule == "Swipe") {
				sb.Append (" from Workflow_log, AttenSwipeTrans ");
				sb.Append (" Where Workflow_log.App_ID=AttenSwipeTrans.TransNo ");
				// As in the other variant, true selects only ReqType 2 and false selects every
				// other ReqType.
				if (mRequestForShift == true) {
					sb.Append (" AND AttenSwipeTrans.ReqType=2 ");
				} else {
					sb.Append (" AND AttenSwipeTrans.ReqType<>2 ");
				}
				if (aFilterFromDate != "") {
					sb.Append (" And AttenSwipeTrans.FromDate >= ? ");
				}
			} else if (pModule == "OT") {
				sb.Append (" from Workflow_log, OTApproval ");
				sb.Append (" Where Workflow_log.App_ID=OTApproval.ReqId ");
				if (aFilterFromDate != "") {
					sb.Append (" And OTApproval.ReqDt >= ? ");
				}
			} else if (pModule == "Loan Adjustment") {
				sb.Append (" from Workflow_log, LoanAdjTrans");
				sb.Append (" Where Workflow_log.App_ID=LoanAdjTrans.TransNo ");
				if (aFilterFromDate != "") {
					sb.Append (" And LoanAdjTrans.RequestDt >= ? ");
				}
			}else if (pModule == "LeaveAdjustment") {
				sb.Append (" from Workflow_log, LeaveAdjTrans");
				sb.Append (" Where Workflow_log.App_ID=LeaveAdjTrans.TransNo ");
				if (aFilterFromDate != "") {
					sb.Append (" And LeaveAdjTrans.RequestDt >= ? ");
				}
			}else if (pModule == "Confirmation Request") {
				sb.Append (" from Workflow_log, ConfRequestTrans");
				sb.Append (" Where Workflow_log.App_ID=ConfRequestTrans.TransNo ");
				if (aFilterFromDate != "") {
					sb.Append (" And ConfRequestTrans.ConfReqDate >= ? ");
				}
			} else if (pModule == "AppraisalTarget") {
				// There is no period join here, so targets in every period are counted.
				sb.Append (" From Workflow_log, AppraisalTargetMast ");
				sb.Append (" WHERE Workflow_log.App_Id = AppraisalTargetMast.TargetTransNo ");
			}

			// The date parameter, when present, is added before the module and employee parameters
			// so that it matches the first placeholder.
			mCmd1.Parameters.Clear();
			if (aFilterFromDate != "") {
				mCmd1.Parameters.Add("@FilterFromDate",OleDbType.Date);
				mCmd1.Parameters["@FilterFromDate"].Value= (string)aFilterFromDate;
			}
			sb.Append (" and Workflow_log.WorkModule_id = ? ");
			sb.Append (" And Workflow_log.Apr_emp_code = ? ");
			sb.Append (pFilterCond);
			mCmd1.CommandText = sb.ToString();
			mCmd1.Parameters.Add("@WorkModule_ID",OleDbType.Integer);
			mCmd1.Parameters.Add("@emp_code",OleDbType.Integer);
			mCmd1.Parameters["@WorkModule_ID"].Value= (int)pWorkModuleId;
			mCmd1.Parameters["@emp_code"].Value= (int)pAprEmpCode;

			ds = new DataSet();
			ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

			return ds;
			} catch (Exception ex) {
				return null;
			}
		}

		/// <summary>
		/// Counts the workflow entries raised by employee pEmpCode, filtering on
		/// Workflow_log.emp_code rather than on the approver code. Leave has no branch here, so
		/// Leave counts are never date-filtered. HelpDesk joins only HelpDeskQuery and takes its
		/// module id as a parameter, like every other module.
		/// </summary>
		public DataSet GetEmployeeCountList(int pWorkModuleId, int pEmpCode)
		{
			DataSet ds = null;
			string aFilterFromDate = "";

			try {
			PayslipUserSetUp userset = new PayslipUserSetUp();

			if (pWorkModuleId == (int)(WorkFlowRules.Modules.Training)) {
				aFilterFromDate = userset.getWebDataFilter ("TrainingWebDataFilter", "TrainingDtFilter");
			} else if (pWorkModuleId == (int)(WorkFlowRules.Modules.Expense)) {
				aFilterFromDate = userset.getWebDataFilter ("ClaimsWebDataFilter", "ExpenseDtFilter");
			} else if (pWorkModuleId == (int)(WorkFlowRules.Modules.Reimbursement)) {
				if (ESSDataFilter.ReimMnthYear != 0) {
					aFilterFromDate = Convert.ToString(ESSDataFilter.ReimMnthYear).Substring (4, 2) + "/01/" + Convert.ToString(ESSDataFilter.ReimMnthYear).Substring(0,4);
				}
			}else if (pWorkModuleId == (int)(WorkFlowRules.Modules.Timesheet)) {
				aFilterFromDate = userset.getWebDataFilter ("TimeWebDataFilter", "TimeSheetDtFilter");
			}else if (pWorkModuleId == (int)(WorkFlowRules.Modules.HelpDesk)) {
				aFilterFromDate = userset.getWebDataFilter ("HelpDeskWebDataFilter", "RequestDeskDtFilter");
			}

			BraneBex.GetCommand(ref mCmd1);

			mCmd1.Parameters.Clear();
			sb = new StringBuilder();

			sb.Append (" select  ");
			// Each database gets its own conditional sum: iif for MsAccess, CASE for SQL Server
			// and MySQL (which share the bracketed aliases), and decode for Oracle, with every
			// alias quoted by Chr(34). All five columns are built inside this switch.
			switch (BraneBex.GDatabaseType) {
				case (int)BraneBex.GetDatabaseType.MsAccess:
					sb.Append (" sum(iif(Workflow_log.Action_Id=0,1,0)) as [In Process], ");
					sb.Append (" sum(iif(Workflow_log.Action_Id=2,1,0)) as [Approved], ");
					sb.Append (" sum(iif(Workflow_log.Action_Id=3,1,0)) as [Rejected], ");
					sb.Append (" sum(iif(Workflow_log.Action_Id=4,1,0)) as [Lapsed], ");
					sb.Append (" count(*) as [All] ");
					break;
				case (int)BraneBex.GetDatabaseType.SqlServer:
				case (int)BraneBex.GetDatabaseType.MySQL:
					sb.Append (" sum( case Workflow_log.Action_Id when 0 then 1 else 0 end ) as [In Process], ");
					sb.Append (" sum( case Workflow_log.Action_Id when 2 then 1 else 0 end ) as [Approved], ");
					sb.Append (" sum( case Workflow_log.Action_Id when 3 then 1 else 0 end ) as [Rejected], ");
					sb.Append (" sum( case Workflow_log.Action_Id when 4 then 1 else 0 end ) as [Lapsed], ");
					sb.Append (" count(*) as [All] ");
					break;
				case (int)BraneBex.GetDatabaseType.Oracle:
					sb.Append (" sum(decode(Workflow_log.Action_Id,0,1,0)) as ");
					sb.Append (Strings.Chr (34));
					sb.Append ("In Process");
					sb.Append (Strings.Chr (34));
					sb.Append (", sum(decode(Workflow_log.Action_Id,2,1,0)) as ");
					sb.Append (Strings.Chr (34));
					sb.Append ("Approved");
					sb.Append (Strings.Chr (34));
					sb.Append (", sum(decode(Workflow_log.Action_Id,3,1,0)) as ");
					sb.Append (Strings.Chr (34));
					sb.Append ("Rejected");
					sb.Append (Strings.Chr (34));
					sb.Append (", sum(decode(Workflow_log.Action_Id,4,1,0)) as ");
					sb.Append (Strings.Chr (34));
					sb.Append ("Lapsed");
					sb.Append (Strings.Chr (34));
					sb.Append (",count(*) as ");
					sb.Append (Strings.Chr (34));
					sb.Append ("All");
					sb.Append (Strings.Chr (34));
					break;
			}

			sb.Append (" from Workflow_log ");
			
			// When a start date is set, the module's table is joined for its date column.
			// Otherwise Where 1=1 keeps the following And clauses valid.
			if (aFilterFromDate != "") {
				if (pWorkModuleId == (int)(WorkFlowRules.Modules.Training)) {
					sb.Append (" , TrainingRequest Where ");
					sb.Append (" TrainingRequest.ReqNo = WorkFlow_Log.App_ID ");
					sb.Append (" And TrainingRequest.ReqDt >= ? ");
				} else if (pWorkModuleId == (int)(WorkFlowRules.Modules.Expense)) {
					sb.Append (" , TravelExpenseMast Where ");
					sb.Append (" TravelExpenseMast.VouchNo = WorkFlow_Log.App_ID ");
					sb.Append (" And TravelExpenseMast.ExpFromDate >= ? ");
				} else if (pWorkModuleId == (int)(WorkFlowRules.Modules.Reimbursement)) {
					sb.Append (" , WebReimMast Where ");
					sb.Append (" WebReimMast.SrNo = WorkFlow_log.App_Id ");
					sb.Append (" And WebReimMast.VouchDate >= ? ");
				}else if (pWorkModuleId == (int)(WorkFlowRules.Modules.Timesheet)) {
					sb.Append (" , TimeSheetMast, TimeSheetDef Where ");
					sb.Append (" TimeSheetMast.SheetMastId = WorkFlow_Log.App_ID and ");
					sb.Append (" TimeSheetDef.SheetId = TimeSheetMast.SheetId ");
					sb.Append (" AND TimeSheetMast.SheetMastId NOT IN (");
					sb.Append (" Select TimeSheetMast.SheetMastId from TimeSheetMast where AppStatus = 'R' )");
					sb.Append (" and TimeSheetDef.fromdt >= ? ");
				}else if (pWorkModuleId == (int)(WorkFlowRules.Modules.HelpDesk)) {
					sb.Append (" , HelpDeskQuery Where ");
                    sb.Append(" HelpDeskQuery.TransNo = WorkFlow_Log.App_ID ");
					sb.Append (" And HelpDeskQuery.ReqDate >= ? ");
				}

				mCmd1.Parameters.Add("@FilterFromDate",OleDbType.Date);
				mCmd1.Parameters["@FilterFromDate"].Value= (string)aFilterFromDate;
			} else {
				sb.Append (" Where 1=1 ");
			}

			// Module id and employee code are always bound after the optional date, so this query
			// has two or three parameters.
			sb.Append (" And Workflow_log.WorkModule_id = ? ");
			sb.Append (" And Workflow_log.emp_code = ? ");
			
			mCmd1.CommandText = sb.ToString();
			mCmd1.Parameters.Add("@WorkModule_ID",OleDbType.Integer);
			mCmd1.Parameters.Add("@emp_code",OleDbType.Integer);
			mCmd1.Parameters["@WorkModule_ID"].Value= (int)pWorkModuleId;
			mCmd1.Parameters["@emp_code"].Value= (int)pEmpCode;
			
			ds = new DataSet();
			ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
			
			return ds;
			} catch (Exception ex) {
				// On any exception ds is reset and the method returns null, the same result the
				// approver queries give.
				ds = null;
				return null;
			}
		}
	}
}
