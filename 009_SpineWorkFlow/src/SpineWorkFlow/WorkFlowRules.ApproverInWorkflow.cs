/*
 * Finds which workflow modules an employee approves in and tags each with a short module code,
 * reads the workflow log for a report, and looks up an approver's stage for one employee in one
 * module. Every method reuses the class-level command mCmd1 and string builder sb. Each one
 * prepares mCmd1 through WebConnection.BraneBex.GetCommand, builds SQL text with positional ?
 * markers, and clears then re-adds parameters in marker order. The command then runs through
 * objDB. Because mCmd1 and sb are shared fields, two calls running at once on one instance would
 * overwrite each other's command text and parameters. Every method catches all exceptions and
 * reports failure as null or zero rather than throwing.
 */
using System;
using System.Linq;
using System.Web;
using TorriTix;using WebConnection;using PelriZa;

namespace SpineWorkFlow
{
    public partial class WorkFlowRules
    {
        /// <summary>
        /// Returns one row per workflow module where pAprEmpCode is an approver above level 1, plus
        /// a Recruitment row when the employee sits on an interview panel. Each row gets a ModuleId
        /// code, and a PRODUCTIONBENEFITS row is added when an attendance-type module is found. For
        /// example, 3 leave rules, 2 attendance rules and 4 panel entries give LEAVE with count 3,
        /// ATTENDENCE with 2, RECRUITMENT with 4, and an added PRODUCTIONBENEFITS row with count 2.
        /// Returns null on any exception, so callers must tell null apart from an empty table.
        /// </summary>
        public System.Data.DataSet IsApproverInWorkflowPrimary(int pAprEmpCode)
        {
            System.Data.DataSet dstWorkFlow = null;
            try
            {
                // Filled while tagging rows and read after the loop to decide whether the extra
                // PRODUCTIONBENEFITS row is added.
                bool isAttendanceAvailable = false;
                int attendenceCount = 0;
                // mCmd1 is passed by reference so GetCommand can prepare or replace the shared
                // command before its text and parameters are set below.
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb = new System.Text.StringBuilder();

                // The first branch counts, per module, the rule rows whose approval level is
                // assigned to this approver, by joining the employee-level table to rules on
                // Apr_level_Id and rules to the module master on WorkModule_ID.
                sb.Append(" SELECT COUNT(*) as AprCount, WorkFlow_Rule.WorkModule_ID, workmodule_mast.WorkModule_name, Apr_Emp_Code ");
                sb.Append(" FROM WorkFlow_Empinfo,WorkFlow_Rule, workmodule_mast ");
                sb.Append(" where Apr_Emp_Code = ? ");
                sb.Append(" And WorkFlow_Rule.Apr_level_Id = WorkFlow_Empinfo.Apr_level_Id ");
                sb.Append(" And WorkFlow_Rule.WorkModule_ID = workmodule_mast.WorkModule_ID ");
                // Rules at approval level 1 are left out, so a level-1 assignment on its own never
                // makes the employee show up as an approver here.
                sb.Append(" And WorkFlow_Rule.Apr_level_Id<>1 ");
                sb.Append(" group by WorkFlow_Rule.WorkModule_ID, workmodule_mast.WorkModule_name, Apr_Emp_Code ");
                sb.Append(" having COUNT(*) > 0 ");

                sb.Append(" Union ALL ");

                // The second branch supplies a Recruitment row with WorkModule_ID 0 from
                // InterviewPanel. With GROUP BY and no matching panel rows it yields no row at
                // all, not a row with count 0. Its column types must line up with the first branch
                // for UNION ALL.
                sb.Append(" SELECT COUNT(*) as AprCount, 0 as WorkModule_ID,'Recruitment' as WorkModule_name, emp_code ");
                sb.Append(" FROM InterviewPanel where emp_code = ? group by emp_code ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                // OleDb binds ? markers by position, not by name, so the first parameter fills the
                // approver marker and the second the panel marker. Both carry the same employee
                // code.
                mCmd1.Parameters.Add("@Apr_Emp_Code", System.Data.OleDb.OleDbType.Integer);
                mCmd1.Parameters.Add("@Emp_Code", System.Data.OleDb.OleDbType.Integer);
                mCmd1.Parameters["@Apr_Emp_Code"].Value = pAprEmpCode;
                mCmd1.Parameters["@Emp_Code"].Value = pAprEmpCode;
                dstWorkFlow = new System.Data.DataSet();
                dstWorkFlow = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                // The ModuleId column is added only when rows exist. The PRODUCTIONBENEFITS block
                // below can rely on it, because isAttendanceAvailable becomes true only inside
                // this branch.
                if (dstWorkFlow.Tables[0].Rows.Count > 0)
                {
                    // ModuleId is a string column, and rows whose WorkModule_name matches none of
                    // the names below keep DBNull in it.
                    dstWorkFlow.Tables[0].Columns.Add(new System.Data.DataColumn("ModuleId", System.Type.GetType("System.String")));

                    for (int i = 0; i <= dstWorkFlow.Tables[0].Rows.Count - 1; i++)
                    {
                        // Names are compared exactly, case and spacing included, against
                        // Convert.ToString of the column, which gives an empty string for DBNull,
                        // so a missing name matches nothing. Several module names share one code,
                        // such as both leave names mapping to LEAVE.
                        if (Convert.ToString(dstWorkFlow.Tables[0].Rows[i]["WorkModule_name"]) == "Leave Application" || Convert.ToString(dstWorkFlow.Tables[0].Rows[i]["WorkModule_name"]) == "Leave Encashment")
                        {
                            dstWorkFlow.Tables[0].Rows[i]["ModuleId"] = "LEAVE";
                        }
                        else if (Convert.ToString(dstWorkFlow.Tables[0].Rows[i]["WorkModule_name"]) == "Training")
                        {
                            dstWorkFlow.Tables[0].Rows[i]["ModuleId"] = "TRAINING";
                        }
                        else if (Convert.ToString(dstWorkFlow.Tables[0].Rows[i]["WorkModule_name"]) == "Expense")
                        {
                            dstWorkFlow.Tables[0].Rows[i]["ModuleId"] = "EXPENSE";
                        }
                        else if (Convert.ToString(dstWorkFlow.Tables[0].Rows[i]["WorkModule_name"]) == "MIS HR")
                        {
                            dstWorkFlow.Tables[0].Rows[i]["ModuleId"] = "INCENTIVEHR";
                        }
                        else if (Convert.ToString(dstWorkFlow.Tables[0].Rows[i]["WorkModule_name"]) == "Loan Adjustment")
                        {
                            dstWorkFlow.Tables[0].Rows[i]["ModuleId"] = "ESSADV";
                        }
                        else if (Convert.ToString(dstWorkFlow.Tables[0].Rows[i]["WorkModule_name"]) == "QueryHR")
                        {
                            dstWorkFlow.Tables[0].Rows[i]["ModuleId"] = "QUERYHR";
                        }
                        else if (Convert.ToString(dstWorkFlow.Tables[0].Rows[i]["WorkModule_name"]) == "Appraisal Target")
                        {
                            dstWorkFlow.Tables[0].Rows[i]["ModuleId"] = "PMS";
                        }
                        else if (Convert.ToString(dstWorkFlow.Tables[0].Rows[i]["WorkModule_name"]) == "PMS")
                        {
                            dstWorkFlow.Tables[0].Rows[i]["ModuleId"] = "PMS";
                        }
                        else if (Convert.ToString(dstWorkFlow.Tables[0].Rows[i]["WorkModule_name"]) == "Attendance" 
                            || Convert.ToString(dstWorkFlow.Tables[0].Rows[i]["WorkModule_name"]) == "Short Time Off")
                        {
                            // Attendance and Short Time Off both map to ATTENDENCE, spelled as the
                            // callers expect it.
                            dstWorkFlow.Tables[0].Rows[i]["ModuleId"] = "ATTENDENCE";
                            // Val reads the leading number of the count text and gives 0 for text
                            // that is not numeric. If both attendance-type rows are present, the
                            // count from whichever comes later in the result overwrites the
                            // earlier one, so only one count survives.
                            attendenceCount = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(Convert.ToString(dstWorkFlow.Tables[0].Rows[i]["AprCount"])));
                            isAttendanceAvailable = true;
                        }
                        else if (Convert.ToString(dstWorkFlow.Tables[0].Rows[i]["WorkModule_name"]) == "OTApproval")
                        {
                            dstWorkFlow.Tables[0].Rows[i]["ModuleId"] = "OT";
                        }
                        else if (Convert.ToString(dstWorkFlow.Tables[0].Rows[i]["WorkModule_name"]) == "Reimbursement")
                        {
                            dstWorkFlow.Tables[0].Rows[i]["ModuleId"] = "REIM";
                        }
                        else if (Convert.ToString(dstWorkFlow.Tables[0].Rows[i]["WorkModule_name"]) == "Exit Route" || Convert.ToString(dstWorkFlow.Tables[0].Rows[i]["WorkModule_name"]) == "Exit Clearance")
                        {
                            dstWorkFlow.Tables[0].Rows[i]["ModuleId"] = "EXITREQ";
                        }
                        else if (Convert.ToString(dstWorkFlow.Tables[0].Rows[i]["WorkModule_name"]) == "Confirmation Request")
                        {
                            dstWorkFlow.Tables[0].Rows[i]["ModuleId"] = "EMPCONFIRM";
                        }
                        else if (Convert.ToString(dstWorkFlow.Tables[0].Rows[i]["WorkModule_name"]) == "SwipeRequest")
                        {
                            dstWorkFlow.Tables[0].Rows[i]["ModuleId"] = "SWIPE";
                        }
                        else if (Convert.ToString(dstWorkFlow.Tables[0].Rows[i]["WorkModule_name"]) == "TimeSheet")
                        {
                            dstWorkFlow.Tables[0].Rows[i]["ModuleId"] = "TIMESHEET";
                        }
                        else if (Convert.ToString(dstWorkFlow.Tables[0].Rows[i]["WorkModule_name"]) == "TravelDesk")
                        {
                            dstWorkFlow.Tables[0].Rows[i]["ModuleId"] = "TRAVELDESK";
                        }
                        else if (Convert.ToString(dstWorkFlow.Tables[0].Rows[i]["WorkModule_name"]) == "RequestDesk" || Convert.ToString(dstWorkFlow.Tables[0].Rows[i]["WorkModule_name"]) == "RequestDesk_0001" ||
                            Convert.ToString(dstWorkFlow.Tables[0].Rows[i]["WorkModule_name"]) == "RequestDesk_0002" ||
                            Convert.ToString(dstWorkFlow.Tables[0].Rows[i]["WorkModule_name"]) == "RequestDesk_0003" ||
                            Convert.ToString(dstWorkFlow.Tables[0].Rows[i]["WorkModule_name"]) == "RequestDesk_0004" ||
                            Convert.ToString(dstWorkFlow.Tables[0].Rows[i]["WorkModule_name"]) == "RequestDesk_0005" ||
                             Convert.ToString(dstWorkFlow.Tables[0].Rows[i]["WorkModule_name"]) == "RequestDesk_0006" ||
                             Convert.ToString(dstWorkFlow.Tables[0].Rows[i]["WorkModule_name"]) == "RequestDesk_0007" ||
                             Convert.ToString(dstWorkFlow.Tables[0].Rows[i]["WorkModule_name"]) == "RequestDesk_0008" ||
                             Convert.ToString(dstWorkFlow.Tables[0].Rows[i]["WorkModule_name"]) == "RequestDesk_0009" ||
                             Convert.ToString(dstWorkFlow.Tables[0].Rows[i]["WorkModule_name"]) == "RequestDesk_0010" ||
                             Convert.ToString(dstWorkFlow.Tables[0].Rows[i]["WorkModule_name"]) == "RequestDesk_0011" ||
                             Convert.ToString(dstWorkFlow.Tables[0].Rows[i]["WorkModule_name"]) == "RequestDesk_0012" ||
                             Convert.ToString(dstWorkFlow.Tables[0].Rows[i]["WorkModule_name"]) == "RequestDesk_0013" ||
                             Convert.ToString(dstWorkFlow.Tables[0].Rows[i]["WorkModule_name"]) == "RequestDesk_0014" ||
                             Convert.ToString(dstWorkFlow.Tables[0].Rows[i]["WorkModule_name"]) == "RequestDesk_0015"
                            )
                        {
                            // The plain RequestDesk name and the numbered RequestDesk_0001 to
                            // RequestDesk_0015 names all collapse into the single REQUESTDESK
                            // code.
                            dstWorkFlow.Tables[0].Rows[i]["ModuleId"] = "REQUESTDESK";
                        }
                        else if (Convert.ToString(dstWorkFlow.Tables[0].Rows[i]["WorkModule_name"]) == "Recruitment")
                        {
                            dstWorkFlow.Tables[0].Rows[i]["ModuleId"] = "RECRUITMENT";
                        }
                        else if (Convert.ToString(dstWorkFlow.Tables[0].Rows[i]["WorkModule_name"]) == "FlexiBasket")
                        {
                            dstWorkFlow.Tables[0].Rows[i]["ModuleId"] = "FLEXI";
                        }
                        else if (Convert.ToString(dstWorkFlow.Tables[0].Rows[i]["WorkModule_name"]) == "Lumpsum Conveyance_LB")
                        {
                            // These two modules and the Compensatory Off_LB one below keep their
                            // module name unchanged as their ModuleId.
                            dstWorkFlow.Tables[0].Rows[i]["ModuleId"] = "Lumpsum Conveyance_LB";
                        }
                        else if (Convert.ToString(dstWorkFlow.Tables[0].Rows[i]["WorkModule_name"]) == "Compensatory Off_LB")
                        {
                            dstWorkFlow.Tables[0].Rows[i]["ModuleId"] = "Compensatory Off_LB";
                        }
                        else if (Convert.ToString(dstWorkFlow.Tables[0].Rows[i]["WorkModule_name"]) == "Assets Booking")
                        {
                            dstWorkFlow.Tables[0].Rows[i]["ModuleId"] = "ASSETBOOKING";
                        }
                    }
                }

                // Runs after the loop so the added row is not itself tagged. It appears at most
                // once, even when both Attendance and Short Time Off rows were found.
                if (isAttendanceAvailable)
                {
                    System.Data.DataRow dr = dstWorkFlow.Tables[0].NewRow();
                    dr["AprCount"] = attendenceCount;
                    // WorkModule_ID is set to the literal text "26", which the DataTable converts
                    // to the column's type when the row is added.
                    dr["WorkModule_ID"] = "26";
                    dr["WorkModule_name"] = "PRODUCTIONBENEFITS";
                    // Apr_Emp_Code is the column name taken from the first branch of the union, so
                    // the added row uses it too.
                    dr["Apr_Emp_Code"] = pAprEmpCode;
                    dr["ModuleId"] = "PRODUCTIONBENEFITS";
                    dstWorkFlow.Tables[0].Rows.Add(dr);
                }
                
                // When no rows came back, the table is returned unchanged, with no ModuleId
                // column.
                return dstWorkFlow;
            }
            catch (System.Exception)
            {
                // Any failure, including a null result or a missing first table from ExecDataSet,
                // ends up here and yields null.
                dstWorkFlow = null;
                return null;
            }
        }

        /// <summary>
        /// Runs the same approver and interview-panel query as IsApproverInWorkflowPrimary but
        /// reads the employee levels from WorkFlowEmpinfo. It uses a smaller name-to-code mapping
        /// and never adds a PRODUCTIONBENEFITS row. Returns null on any exception.
        /// </summary>
        public System.Data.DataSet IsApproverInWorkflowNew(int pAprEmpCode)
        {
            System.Data.DataSet dstWorkFlow = null;
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb = new System.Text.StringBuilder();
                sb.Append(" SELECT COUNT(*) as AprCount, WorkFlow_Rule.WorkModule_ID, workmodule_mast.WorkModule_name, Apr_Emp_Code ");
                // The table name here is WorkFlowEmpinfo, without the underscore used by
                // IsApproverInWorkflowPrimary, so the two methods read different level
                // assignments.
                sb.Append(" FROM WorkFlowEmpinfo,WorkFlow_Rule, workmodule_mast ");
                sb.Append(" where Apr_Emp_Code = ? ");
                sb.Append(" And WorkFlow_Rule.Apr_level_Id = WorkFlowEmpinfo.Apr_level_Id ");
                sb.Append(" And WorkFlow_Rule.WorkModule_ID = workmodule_mast.WorkModule_ID ");
                sb.Append(" And WorkFlow_Rule.Apr_level_Id<>1 ");
                sb.Append(" group by WorkFlow_Rule.WorkModule_ID, workmodule_mast.WorkModule_name, Apr_Emp_Code ");
                sb.Append(" having COUNT(*) > 0 ");

                sb.Append(" Union ALL ");

                sb.Append(" SELECT COUNT(*) as AprCount, 0 as WorkModule_ID,'Recruitment' as WorkModule_name, emp_code ");
                sb.Append(" FROM InterviewPanel where emp_code = ? group by emp_code ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                // Parameters go in marker order, first approver code then panel employee code,
                // both set to pAprEmpCode.
                mCmd1.Parameters.Add("@Apr_Emp_Code", System.Data.OleDb.OleDbType.Integer);
                mCmd1.Parameters.Add("@Emp_Code", System.Data.OleDb.OleDbType.Integer);
                mCmd1.Parameters["@Apr_Emp_Code"].Value = pAprEmpCode;
                mCmd1.Parameters["@Emp_Code"].Value = pAprEmpCode;
                dstWorkFlow = new System.Data.DataSet();
                dstWorkFlow = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                if (dstWorkFlow.Tables[0].Rows.Count > 0)
                {
                    // Added only when rows exist, so an empty result comes back without a ModuleId
                    // column.
                    dstWorkFlow.Tables[0].Columns.Add(new System.Data.DataColumn("ModuleId", System.Type.GetType("System.String")));
                    
                    for (int i = 0; i <= dstWorkFlow.Tables[0].Rows.Count - 1; i++)
                    {
                        if (Convert.ToString(dstWorkFlow.Tables[0].Rows[i]["WorkModule_name"]) == "Leave Application" || Convert.ToString(dstWorkFlow.Tables[0].Rows[i]["WorkModule_name"]) == "Leave Encashment")
                        {
                            dstWorkFlow.Tables[0].Rows[i]["ModuleId"] = "LEAVE";
                        }
                        else if (Convert.ToString(dstWorkFlow.Tables[0].Rows[i]["WorkModule_name"]) == "Training")
                        {
                            dstWorkFlow.Tables[0].Rows[i]["ModuleId"] = "TRAINING";
                        }
                        else if (Convert.ToString(dstWorkFlow.Tables[0].Rows[i]["WorkModule_name"]) == "Expense")
                        {
                            dstWorkFlow.Tables[0].Rows[i]["ModuleId"] = "EXPENSE";
                        }
                        else if (Convert.ToString(dstWorkFlow.Tables[0].Rows[i]["WorkModule_name"]) == "MIS HR")
                        {
                            // MIS HR keeps its own name as ModuleId here, whereas
                            // IsApproverInWorkflowPrimary maps it to INCENTIVEHR.
                            dstWorkFlow.Tables[0].Rows[i]["ModuleId"] = "MIS HR";
                        }
                        else if (Convert.ToString(dstWorkFlow.Tables[0].Rows[i]["WorkModule_name"]) == "Loan Adjustment")
                        {
                            dstWorkFlow.Tables[0].Rows[i]["ModuleId"] = "ESSADV";
                        }
                        else if (Convert.ToString(dstWorkFlow.Tables[0].Rows[i]["WorkModule_name"]) == "QueryHR")
                        {
                            dstWorkFlow.Tables[0].Rows[i]["ModuleId"] = "QUERYHR";
                        }
                        else if (Convert.ToString(dstWorkFlow.Tables[0].Rows[i]["WorkModule_name"]) == "Appraisal Target")
                        {
                            dstWorkFlow.Tables[0].Rows[i]["ModuleId"] = "PMS";
                        }
                        else if (Convert.ToString(dstWorkFlow.Tables[0].Rows[i]["WorkModule_name"]) == "PMS")
                        {
                            dstWorkFlow.Tables[0].Rows[i]["ModuleId"] = "PMS";
                        }
                        else if (Convert.ToString(dstWorkFlow.Tables[0].Rows[i]["WorkModule_name"]) == "Attendance")
                        {
                            // Only Attendance is mapped in this method. Short Time Off rows get no
                            // ModuleId and no attendance count is gathered.
                            dstWorkFlow.Tables[0].Rows[i]["ModuleId"] = "ATTENDENCE";
                        }
                        else if (Convert.ToString(dstWorkFlow.Tables[0].Rows[i]["WorkModule_name"]) == "OTApproval")
                        {
                            dstWorkFlow.Tables[0].Rows[i]["ModuleId"] = "OT";
                        }
                        else if (Convert.ToString(dstWorkFlow.Tables[0].Rows[i]["WorkModule_name"]) == "Reimbursement")
                        {
                            dstWorkFlow.Tables[0].Rows[i]["ModuleId"] = "REIM";
                        }
                        else if (Convert.ToString(dstWorkFlow.Tables[0].Rows[i]["WorkModule_name"]) == "Exit Route" || Convert.ToString(dstWorkFlow.Tables[0].Rows[i]["WorkModule_name"]) == "Exit Clearance")
                        {
                            dstWorkFlow.Tables[0].Rows[i]["ModuleId"] = "EXITREQ";
                        }
                        else if (Convert.ToString(dstWorkFlow.Tables[0].Rows[i]["WorkModule_name"]) == "Confirmation Request")
                        {
                            dstWorkFlow.Tables[0].Rows[i]["ModuleId"] = "EMPCONFIRM";
                        }
                        else if (Convert.ToString(dstWorkFlow.Tables[0].Rows[i]["WorkModule_name"]) == "SwipeRequest")
                        {
                            dstWorkFlow.Tables[0].Rows[i]["ModuleId"] = "SWIPE";
                        }
                        else if (Convert.ToString(dstWorkFlow.Tables[0].Rows[i]["WorkModule_name"]) == "TimeSheet")
                        {
                            dstWorkFlow.Tables[0].Rows[i]["ModuleId"] = "TIMESHEET";
                        }
                        else if (Convert.ToString(dstWorkFlow.Tables[0].Rows[i]["WorkModule_name"]) == "TravelDesk")
                        {
                            dstWorkFlow.Tables[0].Rows[i]["ModuleId"] = "TRAVELDESK";
                        }
                        else if (Convert.ToString(dstWorkFlow.Tables[0].Rows[i]["WorkModule_name"]) == "RequestDesk")
                        {
                            // Only the plain RequestDesk name matches. RequestDesk_0001 and
                            // similar names keep a DBNull ModuleId here.
                            dstWorkFlow.Tables[0].Rows[i]["ModuleId"] = "REQUESTDESK";
                        }
                        else if (Convert.ToString(dstWorkFlow.Tables[0].Rows[i]["WorkModule_name"]) == "Recruitment")
                        {
                            dstWorkFlow.Tables[0].Rows[i]["ModuleId"] = "RECRUITMENT";
                        }
                        else if (Convert.ToString(dstWorkFlow.Tables[0].Rows[i]["WorkModule_name"]) == "FlexiBasket")
                        {
                            dstWorkFlow.Tables[0].Rows[i]["ModuleId"] = "FLEXI";
                        }
                    }
                }
                // Rows whose names fall outside this mapping, such as Lumpsum Conveyance_LB or
                // Assets Booking, are returned with DBNull in ModuleId.
                return dstWorkFlow;
            }
            catch (System.Exception)
            {
                dstWorkFlow = null;
                return null;
            }
        }

        /// <summary>
        /// Reads workflow log entries joined to the requesting employee, the approver and the
        /// module name, narrowed by an SQL fragment and an optional inclusive App_Date range.
        /// Returns an empty table when the data layer gives no DataSet or no tables, and null when
        /// anything throws, such as a date string that cannot be parsed.
        /// </summary>
        public System.Data.DataTable getWorkFlowLogReport(string mFromDate, string mToDate, string mFilter)
        {
            System.Data.DataTable dtData = new System.Data.DataTable();
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb = new System.Text.StringBuilder();

                sb.Append(" SELECT  WorkFlow_Log.App_ID, WorkFlow_Log.WorkModule_ID, WorkModule_Mast.WorkModule_Name, ");
                sb.Append(" WorkFlow_Log.w_Stage, WorkFlow_Log.App_Date, WorkFlow_Log.Apr_Emp_Code , Appr_empinfo.emp_name as Appr_Name, ");
                sb.Append(" Appr_empinfo.emp_t_code as Appr_t_code, WorkFlow_Log.Action_ID, WorkFlow_Log.Exp_Date, WorkFlow_Log.emp_code, ");
                sb.Append(" empinfo.emp_name, empinfo.emp_t_code, WorkFlow_Log.Enabled_Flag, WorkFlow_Log.Approved_Flag, ");
                sb.Append(" WorkFlow_Log.Viewed_Flag, WorkFlow_Log.WorkLogDate, WorkFlow_Log.WorkLogTime, WorkFlow_Log.Feedback_Apr ");
                sb.Append(" FROM WorkFlow_Log INNER JOIN empinfo ");
                sb.Append(" ON WorkFlow_Log.emp_code = empinfo.emp_code ");
                // empinfo is joined twice: once for the employee on the log entry and once,
                // aliased Appr_empinfo, for the approver, so both names and codes come back in one
                // row.
                sb.Append(" INNER JOIN empinfo AS Appr_empinfo ");
                sb.Append(" ON WorkFlow_Log.Apr_Emp_Code = Appr_empinfo.emp_code ");
                sb.Append(" INNER JOIN WorkModule_Mast ");
                sb.Append(" ON WorkFlow_Log.WorkModule_ID = WorkModule_Mast.WorkModule_ID ");
                // The always-true condition lets mFilter and the date clause each start with AND
                // without checking whether a condition came before.
                sb.Append(" Where 1=1 ");
                // mFilter is appended verbatim as SQL text, so it must be empty or begin with AND.
                // It must not contain ? markers, because only the date parameters are bound.
                sb.Append(mFilter);
                // Parameters are cleared before the optional date block, so a call without dates
                // runs with no bound parameters left over from an earlier query on mCmd1.
                mCmd1.Parameters.Clear();
                // The range is applied only when both dates are given; one empty date drops the
                // whole date filter and returns every matching date.
                if (mFromDate != "" && mToDate != "")
                {
                    sb.Append(" and WorkFlow_Log.App_Date >= ? and WorkFlow_Log.App_Date <= ? ");
                    mCmd1.Parameters.Add("@FromDt", System.Data.OleDb.OleDbType.Date);
                    mCmd1.Parameters.Add("@ToDt", System.Data.OleDb.OleDbType.Date);
                    // Convert.ToDateTime parses with the current culture, so a text like
                    // 03/04/2024 can be read as March or April depending on server settings. A
                    // parse failure is caught and returns null.
                    mCmd1.Parameters["@FromDt"].Value = Convert.ToDateTime(mFromDate);
                    mCmd1.Parameters["@ToDt"].Value = Convert.ToDateTime(mToDate);
                }
                mCmd1.CommandText = sb.ToString();
                System.Data.DataSet mDS = new System.Data.DataSet();
                // The DataSet created just above is replaced by whatever ExecDataSet returns,
                // which may be null, hence the checks that follow.
                mDS = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                if (mDS != null)
                {
                    if (mDS.Tables.Count > 0)
                    {
                        dtData = mDS.Tables[0];
                    }
                }

                // Only the first table of the result is returned.
                return dtData;
            }
            catch (System.Exception)
            {
                dtData = null;
                return null;
            }
        }

        /// <summary>
        /// Returns the w_Stage of the rule whose approval level links approver pApr_Emp_Code to
        /// employee pEmp_code in module pWorkModule_ID. Returns 0 when no row matches, when the
        /// stage text is not numeric, or when anything throws, so 0 cannot tell "not found" from
        /// failure. Note that the method takes the employee before the approver, while the query
        /// binds the approver first.
        /// </summary>
        public int GetApproverWStage(Int32 pWorkModule_ID, int pEmp_code, int pApr_Emp_Code)
        {
            var result = 0;
            System.Data.Common.DbDataReader objSDR = null;
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb = new System.Text.StringBuilder();

                // The join matches a rule to the level assigned in WorkFlow_EmpInfo, and the three
                // filters pick one module, one approver and one employee.
                sb.Append(" SELECT WorkFlow_Rule.w_Stage ");
                sb.Append(" FROM WorkFlow_Rule INNER JOIN WorkFlow_EmpInfo ");
                sb.Append(" ON WorkFlow_Rule.Apr_level_Id = WorkFlow_EmpInfo.Apr_Level_Id ");
                sb.Append(" WHERE WorkFlow_Rule.WorkModule_ID = ? AND WorkFlow_EmpInfo.Apr_Emp_Code = ? ");
                sb.Append(" AND WorkFlow_EmpInfo.Emp_Code = ? ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();

                // Added in the order of the ? markers: module, approver, then employee. Changing
                // this order would swap the approver and employee codes in the query.
                mCmd1.Parameters.Add("@WorkModule_ID", System.Data.OleDb.OleDbType.Integer);
                mCmd1.Parameters.Add("@Apr_Emp_Code", System.Data.OleDb.OleDbType.Integer);
                mCmd1.Parameters.Add("@Emp_Code", System.Data.OleDb.OleDbType.Integer);

                mCmd1.Parameters["@WorkModule_ID"].Value = pWorkModule_ID;
                mCmd1.Parameters["@Apr_Emp_Code"].Value = pApr_Emp_Code;
                mCmd1.Parameters["@Emp_Code"].Value = pEmp_code;

                // The reader stays open until closed here or in the finally block, which closes it
                // if an exception comes before the close below.
                objSDR = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                if (objSDR != null)
                {
                    // Only the first row is read. With no ORDER BY, if several rules match, which
                    // stage is returned depends on the order the database returns them in.
                    if (objSDR.HasRows == true)
                    {
                        objSDR.Read();
                        // Val turns numeric text into a number and anything else into 0, so a
                        // DBNull stage, read as an empty string, gives 0.
                        result = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(Convert.ToString(objSDR["w_Stage"])));
                    }
                }

                objSDR.Close();
                return result;
            }
            catch (System.Exception)
            {
                // Any exception returns 0, the same value as "no matching rule".
                return result = 0;
            }
            finally
            {
                // Checking IsClosed avoids a second Close when the normal path already closed the
                // reader before returning.
                if (objSDR != null)
                {
                    if (objSDR.IsClosed == false)
                    {
                        objSDR.Close();
                    }
                }
            }
        }
    }
}
