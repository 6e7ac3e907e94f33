/*
 * Builds and runs the reporting queries of the approval workflow: applications still waiting at
 * their latest stage, the modules that have log rows, yesterday's log movements, and absentee
 * lists paired with each employee's shift-module approver. It also sends a caller-supplied mail to
 * approvers when a settings switch allows it. Each query is written into the shared sb builder,
 * with positional ? parameters bound through mCmd1 or the caller's SqlDataSource in the order the
 * placeholders appear, and runs through objDB. Every method reuses the instance fields sb and
 * mCmd1, so calls on one instance must not overlap. Exceptions are swallowed: table methods return
 * null, the mail method returns false and GetPendingAppsForHR simply returns.
 */
using System;
using System.Data;
using System.Data.OleDb;
using WebConnection;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web;

namespace SpineWorkFlow
{
    public partial class WorkFlowRules
    {
        /// <summary>
        /// Points mSqlDataSource1 at the pending-application query and loads it through
        /// objDB.GetSqlDataSource. An application is pending when its workflow_log row at
        /// WorkflowMaxStageList.MaxStage has Action_id 0, so each row shows who holds it now.
        /// mApproverCode and mEmpCode are comma-separated code lists placed as written inside IN
        /// (...), and mFilterCond is appended as SQL text that must begin with its own AND.
        /// strAppType narrows module 1 to "OD" or "Leave" and module 10 to "Swipe Request" or
        /// "Shift Change Request".
        /// </summary>
        public void GetPendingAppsForHR(ref SqlDataSource mSqlDataSource1, int mModuleId, string mApproverCode,
                                   string mEmpCode, string mFrmDt, string mToDt,

                                 string mEmpStatus, string mFilterCond, string mAppFrmDt, string mAppToDt, string strAppType)
        {
            // Any failure, including an unparsable date, is swallowed, so the caller gets neither
            // a result nor a signal.
            try
            {
                // Its text names WorkFlow_Log. Those names are rewritten to WorkflowMaxStageList
                // before it joins the WHERE clause, so its column references point at the
                // max-stage list.
                string aStrFilterCondition = getRejectFilterForPendingApplications(mModuleId);
                sb = new StringBuilder();
                {
                    // command text for Select query
                    sb.Append(" SELECT WorkflowMaxStageList.app_id, empinfo.emp_code, ");
                    sb.Append(" empinfo.emp_t_code AS Emp_T_Code, empinfo.emp_name AS Emp_Name, ");
                    sb.Append(" empinfo.dept, DesigMaster.DesigName, ");

                    sb.Append(" AppoverEmpinfo.emp_code Approver_Code, AppoverEmpinfo.emp_t_code AS Approver_T_Code, ");
                    sb.Append(" AppoverEmpinfo.emp_name AS approver_Name, ");

                    // RequestMadeDate is the first-stage date. RequestPassOnDate is the app_date
                    // of the current-stage log row, the point at which the request reached the
                    // approver who now holds it.
                    sb.Append(" WorkflowFirstStageList.FirstApp_date AS RequestMadeDate, ");
                    sb.Append(" workflow_log.app_date AS RequestPassOnDate, ");
                    sb.Append(" workflow_log.Viewed_flag AS CurrentApproverViewed, ");
                    sb.Append(" WorkflowMaxStageList.MaxStage, WorkflowMaxStageList.workmodule_id ");
                    sb.Append(" , workflow_log.App_Details ");
                 sb.Append(" FROM WorkflowMaxStageList ");

                    // Matching on app_id, module and MaxStage keeps only the log rows of each
                    // application's current stage, so earlier stages never appear.
                    sb.Append(" INNER JOIN workflow_log ");
                    sb.Append(" ON WorkflowMaxStageList.app_id = workflow_log.App_ID ");
                    sb.Append(" AND WorkflowMaxStageList.workmodule_id = workflow_log.WorkModule_ID ");
                    sb.Append(" AND WorkflowMaxStageList.MaxStage = workflow_log.w_Stage ");

                    sb.Append(" INNER JOIN WorkflowFirstStageList ");
                    sb.Append(" ON WorkflowMaxStageList.workmodule_id = WorkflowFirstStageList.workmodule_id ");
                    sb.Append(" AND WorkflowMaxStageList.app_id = WorkflowFirstStageList.app_id INNER JOIN empinfo ");

                    // empinfo is joined twice: as the applicant through Emp_Code and, under the
                    // alias AppoverEmpinfo, as the approver through apr_emp_code. A code missing
                    // from empinfo drops the row.
                    sb.Append(" ON workflow_log.Emp_Code = empinfo.emp_code INNER JOIN Empinfo AppoverEmpinfo ");
                    sb.Append(" ON workflow_log.apr_emp_code = AppoverEmpinfo.emp_code ");
                    // A LEFT JOIN, so an employee without a designation still appears, with
                    // DesigName null.
                    sb.Append(" LEFT JOIN DesigMaster ON empinfo.DesigId = DesigMaster.DesigId ");

                    // The leavetrans join is added only when the leave-type filters below need it.
                    // Because it is INNER, it also drops module 1 log rows whose App_ID has no
                    // matching Transno.
                    if ((strAppType == "OD" || strAppType == "Leave") && mModuleId == 1)
                    {
                        sb.Append("  INNER join leavetrans on workflow_log.App_ID = leavetrans.Transno ");

                    }

                    // Same pattern for module 10: AttenSwipeTrans is joined only when the ReqType
                    // filters below will reference it.
                    if ((strAppType == "Swipe Request" || strAppType == "Shift Change Request") && mModuleId == 10)
                    {
                        sb.Append("   INNER JOIN AttenSwipeTrans   ON workflow_log.App_ID   = AttenSwipeTrans.TransNo  ");
                    }



                    // WHERE 1=1 lets every later condition start with AND, whether or not an
                    // earlier one was added. Action_id 0 is what this query treats as not yet
                    // acted on.
                    sb.Append(" WHERE 1=1 AND workflow_log.Action_id = 0 ");

                    if (strAppType == "OD" && mModuleId == 1)
                    {
                        // OD requests are leavetrans rows with leaveType 'O'; "Leave" selects rows
                        // whose leaveType holds the literal '---'.
                        sb.Append("   And Leavetrans.leaveType='O' ");
                    }

                    if (strAppType == "Leave" && mModuleId == 1)
                    {
                        sb.Append("   And Leavetrans.leaveType='---' ");
                    }



                    // ReqType splits module 10: value 2 is a shift change request and every other
                    // value is a swipe request, so the two filters together cover all rows.
                    if (strAppType == "Swipe Request" && mModuleId == 10)
                    {
                        sb.Append("   And AttenSwipeTrans.ReqType <> 2  ");
                    }

                    if (strAppType == "Shift Change Request" && mModuleId == 10)
                    {
                        sb.Append("  And AttenSwipeTrans.ReqType = 2 ");
                    }


                    if (aStrFilterCondition.Trim() != string.Empty)
                    {
                        sb.Append(aStrFilterCondition.Replace("WorkFlow_Log", "WorkflowMaxStageList"));
                    }
                    // Cleared before any Add so that parameters from an earlier call on the same
                    // data source cannot shift the positional binding. The order below must stay:
                    // submission dates, then whatever SetEmployeeStatus adds, then application
                    // dates.
                    mSqlDataSource1.SelectParameters.Clear();
                    // Module id 0 skips this filter and lists pending rows of every module.
                    if (mModuleId != 0)
                    {
                        sb.Append(" AND WorkflowMaxStageList.workmodule_id =  " + mModuleId.ToString());
                    }
                    // The list is inserted as given, so "101,102" becomes IN (101,102); a blank
                    // string skips the filter.
                    if (mApproverCode.Trim() != string.Empty)
                    {
                        sb.Append(" AND AppoverEmpinfo.emp_code IN (");
                        sb.Append(mApproverCode);
                        sb.Append(")");
                    }

                    if (mEmpCode.Trim() != string.Empty)
                    {
                        sb.Append(" AND empinfo.emp_code IN (");
                        sb.Append(mEmpCode);
                        sb.Append(")");
                    }

                    // Both bounds are needed; if either is blank the range is ignored. Both ends
                    // are inclusive against the first-stage date.
                    if (mFrmDt.Trim() != string.Empty && mToDt.Trim() != string.Empty)
                    {
                        sb.Append(" AND WorkflowFirstStageList.FirstApp_date >= ? ");
                        sb.Append(" AND WorkflowFirstStageList.FirstApp_date <= ? ");

                        mSqlDataSource1.SelectParameters.Add("@frmDate", System.TypeCode.DateTime, mFrmDt);
                        mSqlDataSource1.SelectParameters.Add("@toDate", System.TypeCode.DateTime, mToDt);
                    }

                    // Kept between the two date blocks so that anything it appends keeps its place
                    // in the positional parameter order.
                    TorriTix.GlobalFunctions.SetEmployeeStatus(ref mSqlDataSource1, ref sb, mEmpStatus, "empinfo");

                    sb.Append(mFilterCond);

                    // Filters on the from-date stored inside App_Details after the 10-character
                    // marker data-Frdt>, as 9 characters in dd-Mon-yy form. For example,
                    // App_Details holding data-Frdt>05-Jan-24 yields 05-Jan-24, which is compared
                    // inclusively with both bounds. This check compares against string.Empty
                    // without Trim, so whitespace-only bounds still turn it on.
                    if (mAppFrmDt != string.Empty && mAppToDt != string.Empty)
                    {
                        switch (BraneBex.GDatabaseType)
                        {
                            case 2://Sql
                                // PATINDEX returns the 1-based start of the marker plus date
                                // pattern. Adding 10 skips data-Frdt>, so SUBSTRING takes the 9
                                // date characters for Convert(date, ...).
                                sb.Append(" AND (Convert(date, SUBSTRING(App_Details, PATINDEX('%data-Frdt>[0-9][0-9]-[A-z][a-z][a-z]-[0-9][0-9]%', App_Details)+10, 9)) >= ? ");
                                sb.Append(" AND Convert(date, SUBSTRING(App_Details, PATINDEX('%data-Frdt>[0-9][0-9]-[A-z][a-z][a-z]-[0-9][0-9]%', App_Details)+10, 9)) <= ? ");
                                // PATINDEX returns 0 when the marker is absent, and SUBSTRING from
                                // 0 for 9 yields only 8 characters, which can never equal
                                // data-Frdt, so such rows are excluded. This line also closes the
                                // bracket opened two lines above.
                                sb.Append(@" AND SUBSTRING(App_Details, PATINDEX('%data-Frdt%', App_Details), 9) ='data-Frdt') ");

                                break;
                            case 3: //Oracle

                                // REGEXP_SUBSTR returns the marker with its date, e.g.
                                // data-Frdt>05-Jan-24. SUBSTR from position 11 drops the marker,
                                // and TO_DATE reads the rest as DD-Mon-YY.
                                sb.Append(" AND (To_DATE(SUBSTR(REGEXP_SUBSTR(app_details,'data-Frdt>[0-9][0-9]-[A-z][a-z][a-z]-[0-9][0-9]'), 11), 'DD-Mon-YY') >= ? ");
                                sb.Append(" AND To_DATE(SUBSTR(REGEXP_SUBSTR(app_details,'data-Frdt>[0-9][0-9]-[A-z][a-z][a-z]-[0-9][0-9]'), 11), 'DD-Mon-YY') <= ? ");

                                // INSTR above 0 keeps only rows that hold the marker, and the line
                                // closes the bracket.
                                sb.Append(" AND INSTR(App_details,'data-Frdt>',1) > 0) ");

                                break;

                            case 4: //MySQL

                                // substring_index with -1 returns the text after the last
                                // data-Frdt>, and its first 9 characters go to STR_TO_DATE with
                                // the format shown.
                                sb.Append(" AND (STR_TO_DATE(SUBSTRING(substring_index(App_details, 'data-Frdt>',-1),1,9), '%d-%M-%Y') >= ? ");
                                sb.Append(" AND STR_TO_DATE(SUBSTRING(substring_index(App_details, 'data-Frdt>',-1),1,9), '%d-%M-%Y') <= ? ");

                                sb.Append(" AND POSITION('data-Frdt>' in App_details) > 0) ");

                                break;
                        }



                        // Added last, matching the two ? placeholders that follow the employee
                        // status and mFilterCond text.
                        mSqlDataSource1.SelectParameters.Add("@mAppFrmDt", System.Data.DbType.Date, mAppFrmDt);
                        mSqlDataSource1.SelectParameters.Add("@mAppToDt", System.Data.DbType.Date, mAppToDt);
                    }

                    sb.Append(" ORDER BY WorkflowFirstStageList.FirstApp_date");
                    mSqlDataSource1.SelectCommand = sb.ToString();

                }

                objDB.GetSqlDataSource(ref mSqlDataSource1);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns the id and name of each module that has at least one WorkFlow_Log row, sorted by
        /// name. mFilter goes straight after the join's ON clause, so it must start with WHERE,
        /// e.g. " WHERE WorkFlow_Log.Action_ID = 0". A missing data set leaves the empty table
        /// created above, while an exception returns null, so callers should check both.
        /// </summary>
        public DataTable FillModules(string mFilter = "")
        {
            DataTable objDt = new DataTable();
            try
            {
                BraneBex.GetCommand(ref mCmd1);

                sb = new StringBuilder();

                sb.Append(" SELECT DISTINCT WorkFlow_Log.WorkModule_ID, WorkModule_Mast.WorkModule_Name ");
                sb.Append(" FROM WorkFlow_Log INNER JOIN WorkModule_Mast ");
                sb.Append(" ON WorkFlow_Log.WorkModule_ID = WorkModule_Mast.WorkModule_ID ");
                sb.Append(mFilter);
                sb.Append(" ORDER BY WorkModule_Mast.WorkModule_Name ");


                mCmd1.CommandText = sb.ToString();
                DataSet objDataset = new DataSet();
                objDataset = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                if ((objDataset != null))
                {
                    if (objDataset.Tables.Count > 0)
                    {
                        objDt = objDataset.Tables[0];
                    }
                }

                return objDt;
            }

            catch (Exception)
            {
                objDt = null;
                return null;
            }

        }

        /// <summary>
        /// Returns pending items for approver reminders, with each approver's Email and mob_tel.
        /// The first SELECT lists log rows of any module still at Action_id 0 at their latest
        /// stage. The UNION adds Attendence entries with In_Out 'Y', paired with the applicant's
        /// module 4 approvers above level 1. mFilter lands in the first SELECT only and must begin
        /// with AND.
        /// </summary>
        public DataTable GetPendingAppsForHODEmail(string mFilter)
        {
            DataTable objDt = new DataTable();

            try
            {

                string aStrFilterCondition = getRejectFilterForPendingApplications(0);

                BraneBex.GetCommand(ref mCmd1);

                sb = new StringBuilder();

                // Cleared so that only parameters added for this query are bound.
                mCmd1.Parameters.Clear();

                // command text for Select query
                sb.Append(" SELECT WorkflowMaxStageList.app_id, empinfo.emp_code, empinfo.emp_t_code AS Emp_T_Code, ");
                sb.Append(" empinfo.emp_name AS Emp_Name, AppoverEmpinfo.emp_code Approver_Code, ");
                sb.Append(" AppoverEmpinfo.emp_t_code AS Approver_T_Code, AppoverEmpinfo.emp_name AS approver_Name, ");
                sb.Append(" AppoverEmpinfo.Email, AppoverEmpinfo.mob_tel, WorkflowFirstStageList.FirstApp_date AS RequestMadeDate, ");
                sb.Append(" workflow_log.WorkLogDate AS RequestPassOnDate, ");
                sb.Append(" workflow_log.Viewed_flag AS CurrentApproverViewed, ");
                sb.Append(" WorkflowMaxStageList.MaxStage, WorkflowMaxStageList.workmodule_id, WorkModule_Mast.WorkModule_Name ");
                sb.Append(" FROM WorkflowMaxStageList ");

                sb.Append(" INNER JOIN workflow_log ");
                sb.Append(" ON WorkflowMaxStageList.app_id = workflow_log.App_ID ");
                sb.Append(" AND WorkflowMaxStageList.workmodule_id = workflow_log.WorkModule_ID ");
                sb.Append(" AND WorkflowMaxStageList.MaxStage = workflow_log.w_Stage ");

                sb.Append(" INNER JOIN WorkflowFirstStageList ");
                sb.Append(" ON WorkflowMaxStageList.workmodule_id = WorkflowFirstStageList.workmodule_id ");
                sb.Append(" AND WorkflowMaxStageList.app_id = WorkflowFirstStageList.app_id INNER JOIN empinfo ");

                sb.Append(" ON workflow_log.Emp_Code = empinfo.emp_code INNER JOIN Empinfo AppoverEmpinfo ");
                sb.Append(" ON workflow_log.apr_emp_code = AppoverEmpinfo.emp_code ");

                sb.Append(" INNER JOIN WorkModule_Mast ");
                sb.Append(" ON WorkflowMaxStageList.workmodule_id = WorkModule_Mast.workmodule_id ");

                sb.Append(" WHERE 1=1 ");
                sb.Append(" AND workflow_log.action_id = 0 ");
                sb.Append(mFilter);
                if (aStrFilterCondition.Trim() != string.Empty)
                {
                    sb.Append(aStrFilterCondition.Replace("WorkFlow_Log", "WorkflowMaxStageList"));
                }

                // Each SELECT of a UNION has its own WHERE, so the applicant and approver status
                // filters (status "1") are applied here and again for the second branch.
                TorriTix.GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, "1", "empinfo");
                TorriTix.GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, "1", "AppoverEmpinfo");

                sb.Append(" UNION ");
                sb.Append(" SELECT Distinct Attendence.SrNo as app_id, empinfo.emp_code, empinfo.emp_t_code AS Emp_T_Code, empinfo.emp_name AS Emp_Name, AppoverEmpinfo.emp_code Approver_Code, ");
                sb.Append(" AppoverEmpinfo.Emp_T_Code As Approver_T_Code, AppoverEmpinfo.Emp_Name As approver_Name,  AppoverEmpinfo.Email, AppoverEmpinfo.mob_tel, ");
                // Both branches must return the same 15 columns in the same order, and these lines
                // fill the attendance branch's date and view columns. Oracle keeps the full
                // EntryDateTime as RequestPassOnDate, while SQL Server and MySQL keep only its
                // date part.
                switch (BraneBex.GDatabaseType)
                {
                    case 2://Sql
                        sb.Append(" EntryDateTime AS RequestMadeDate, CONVERT(date, EntryDateTime) AS RequestPassOnDate, NULL AS CurrentApproverViewed, ");
                        break;
                    case 3: //Oracle
                        sb.Append(" EntryDateTime AS RequestMadeDate,  EntryDateTime AS RequestPassOnDate, NULL AS CurrentApproverViewed, ");
                        break;
                    case 4: //MySQL
                        sb.Append(" EntryDateTime AS RequestMadeDate, DATE(EntryDateTime) AS RequestPassOnDate, NULL AS CurrentApproverViewed, ");
                        break;
                }
                // NULL MaxStage pads the column so this branch lines up with the first. Here
                // app_id is Attendence.SrNo, not a workflow application id.
                sb.Append(" NULL as MaxStage, WorkFlow_Rule.WorkModule_ID , WorkModule_Mast.WorkModule_Name ");
                sb.Append(" FROM empinfo INNER JOIN WorkFlow_EmpInfo  ON empinfo.emp_code = WorkFlow_EmpInfo.Emp_Code ");
                sb.Append(" INNER JOIN WorkFlow_Rule  ON WorkFlow_EmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
                sb.Append(" INNER JOIN Attendence ON empinfo.emp_code=Attendence.Emp_Code ");
                sb.Append(" INNER JOIN WorkModule_Mast on WorkFlow_Rule.WorkModule_ID=WorkModule_Mast.WorkModule_ID ");
                sb.Append(" INNER JOIN empinfo AppoverEmpinfo ON WorkFlow_EmpInfo.Apr_Emp_Code=AppoverEmpinfo.Emp_Code ");
                // 4 is the shift module in Modules. Level 1 approvers are left out, and rows whose
                // UserIPAdd equals the literal 'API Data [For approval]' are skipped.
                sb.Append(" WHERE WorkFlow_Rule.WorkModule_ID = " + 4);
                sb.Append(" And WorkFlow_EmpInfo.Apr_level_id <> 1 ");
                sb.Append(" AND Attendence.In_Out='Y' AND Attendence.UserIPAdd <> 'API Data [For approval]' ");
                TorriTix.GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, "1", "empinfo");
                TorriTix.GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, "1", "AppoverEmpinfo");
                // ORDER BY sorts the whole union. SQL Server uses first-branch names, so rows
                // group by approver and then module. MySQL orders by the output column
                // Approver_Code. Oracle orders by the output column emp_code, which is the
                // applicant.
                switch (BraneBex.GDatabaseType)
                {
                    case 2://Sql
                        sb.Append(" ORDER BY AppoverEmpinfo.emp_code, WorkflowMaxStageList.workmodule_id ");
                        break;
                    case 3: //Oracle
                        sb.Append(" ORDER BY emp_code, workmodule_id ");
                        break;
                    case 4: //MySQL
                        sb.Append(" ORDER BY Approver_Code, workmodule_id ");
                        break;
                }


                mCmd1.CommandText = sb.ToString();

                objDt = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));




                return objDt;

            }

            catch (Exception)
            {
                objDt = null;
                return null;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Lists every workflow log row written yesterday, with applicant and approver details and
        /// the applicant's Email and mob_tel. Rows are ordered by applicant, module and stage, so
        /// one employee's steps read in sequence. Returns an empty table when no data set comes
        /// back and null on an exception.
        /// </summary>
        public DataTable GetAppsMovementForEmpEmail()
        {
            DataTable objDt = new DataTable();

            try
            {

                BraneBex.GetCommand(ref mCmd1);

                sb = new StringBuilder();

                // command text for Select query
                sb.Append(" SELECT WorkFlow_Log.App_ID, WorkFlow_Log.WorkModule_ID, WorkModule_Mast.WorkModule_Name, ");
                sb.Append(" WorkFlow_Log.w_Stage, WorkFlow_Log.App_Date, WorkFlow_Log.WorkLogDate, WorkFlow_Log.WorkLogTime, ");
                sb.Append(" WorkFlow_Log.emp_code, empinfo.emp_t_code, empinfo.emp_name, empinfo.Email, empinfo.mob_tel, ");
                sb.Append(" WorkFlow_Log.Apr_Emp_Code, AppoverEmpinfo.emp_t_code AS Approver_T_Code, AppoverEmpinfo.emp_name AS approver_Name, ");
                sb.Append(" WorkFlow_Log.Viewed_Flag, WorkFlow_Log.Action_ID, Feedback_Apr ");
                sb.Append(" FROM WorkFlow_Log INNER JOIN empinfo ");
                sb.Append(" ON WorkFlow_Log.emp_code=empinfo.emp_code INNER JOIN empinfo AppoverEmpinfo ");
                sb.Append(" ON WorkFlow_Log.Apr_Emp_Code = AppoverEmpinfo.emp_code INNER JOIN WorkModule_Mast ");
                sb.Append(" ON WorkFlow_Log.workmodule_id = WorkModule_Mast.workmodule_id ");
                // The match is an equality on WorkLogDate. The value bound below is midnight of
                // the day before the server's local date, so a row matches only if its WorkLogDate
                // holds that date with no time part: a run on day D returns rows logged on D−1.
                sb.Append(" WHERE WorkLogDate = ? ");
                sb.Append(" ORDER BY WorkFlow_Log.emp_code, WorkFlow_Log.WorkModule_ID, WorkFlow_Log.w_Stage ");

                mCmd1.CommandText = sb.ToString();

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@WorkLogDate", OleDbType.Date).Value = DateTime.Now.Date.AddDays(-1);


                DataSet objDataset = new DataSet();
                objDataset = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                if ((objDataset != null))
                {
                    if (objDataset.Tables.Count > 0)
                    {
                        objDt = objDataset.Tables[0];
                    }
                }

                return objDt;

            }

            catch (Exception)
            {
                objDt = null;
                return null; ;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Mails Message from AdminEmail to each distinct approver that GetApproverList returns for
        /// ModuleId and EmpCode, when FinalAppMailHOD is "Y" or pSendEmailWithoutSett is "Y".
        /// mfilterCond is a DataView RowFilter expression, not SQL. The result is the outcome of
        /// the last send only: with sends that succeed, fail and then succeed, it returns true. It
        /// returns false when mail is off, AdminEmail or Message is blank, no approver remains, or
        /// anything throws.
        /// </summary>
        public bool SendMailAllHODFinalAppStatus(string AdminEmail, string Message, string Subject, int ModuleId, int EmpCode, string mfilterCond = "", string pSendEmailWithoutSett = "N")
        {
            try
            {
                bool bln = false;
                DataSet objds = null;

                HRUserSetup.PayslipUserSetUp objPay = new HRUserSetup.PayslipUserSetUp(mProvider);
                objPay.GetAdminStdSendEmailToHrSettings();
                // Convert.ToString turns a null setting into an empty string, which counts as off.
                if (Convert.ToString(objPay.FinalAppMailHOD) == "Y" || pSendEmailWithoutSett=="Y")
                {
                    if (AdminEmail.Trim() != string.Empty && Message.Trim() != string.Empty)
                    {
                        objds = GetApproverList(ModuleId, EmpCode, "", true);

                        if (objds != null)
                        {
                            if (objds.Tables.Count > 0)
                            {
                                DataView objFilteredDataView = new DataView(objds.Tables[0]);
                                // A blank mfilterCond keeps every approver row.
                                if (mfilterCond.Trim() != string.Empty)
                                {
                                    objFilteredDataView.RowFilter = mfilterCond;
                                }

                                // The first table is replaced by a distinct projection on name,
                                // mobile, Email and emp_t_code, so an approver listed several
                                // times with the same details gets one mail. The new table lands
                                // at index 0 for the loop below.
                                objds.Tables.RemoveAt(0);
                                objds.Tables.Add(objFilteredDataView.ToTable(true, "emp_name", "mob_tel", "Email", "emp_t_code"));

                                if (objds.Tables.Count > 0)
                                {
                                    for (int i = 0; i < objds.Tables[0].Rows.Count; i++)
                                    {
                                        // bln is overwritten on each pass, so earlier failures do
                                        // not show in the returned value.
                                        bln = TorriTix.GlobalFunctions.SendEMail(AdminEmail, Convert.ToString(objds.Tables[0].Rows[i]["Email"]), Subject,
                                            Message, true);
                                    }
                                }
                            }
                        }
                    }
                }
                return bln;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Lists absent employee days from DailyAtten, marked 'ABS' in either DAType1 or DAType2.
        /// Each day is paired with the employee's approver for shift module 4 and that approver's
        /// contact details. The day range comes from FromDt and ToDt rather than today's date, and
        /// blank bounds list every date. An employee with several module 4 approver levels appears
        /// once per level per absent day.
        /// </summary>
        public DataTable GetYesterDayABSEmpList(string FromDt, string ToDt)
        {
            DataTable objDt = new DataTable();
            try
            {
                BraneBex.GetCommand(ref mCmd1);

                // command text for Select query
                mCmd1.Parameters.Clear();
                sb = new StringBuilder();

                sb.Append(" SELECT WorkFlow_EmpInfo.Emp_Code, empinfo.emp_t_code, empinfo.emp_name, ");
                sb.Append(" WorkFlow_EmpInfo.Apr_Level_Id, WorkFlow_EmpInfo.Apr_Emp_Code, ");
                sb.Append(" HOD_empinfo.emp_t_code HODemp_t_code, HOD_empinfo.emp_name HODemp_name, ");
                sb.Append(" HOD_empinfo.Email, HOD_empinfo.mob_tel, ");
                sb.Append(" DailyAtten.Dt, DailyAtten.ShiftId, DailyAtten.ShiftInTime, DailyAtten.ShiftOutTime, ");
                sb.Append(" DailyAtten.InTime, DailyAtten.OutTime, DailyAtten.TotHrs, DailyAtten.LateHrs, ");
                sb.Append(" DailyAtten.EarlyHrs, DailyAtten.ExtraHrs, DailyAtten.OtHrs, ");
                sb.Append(" DailyAtten.DAType1, DailyAtten.Portion, DailyAtten.DAType2 ");
                sb.Append(" FROM DailyAtten INNER JOIN empinfo ");
                sb.Append(" ON DailyAtten.emp_code = empinfo.emp_code INNER JOIN WorkFlow_EmpInfo ");
                sb.Append(" ON DailyAtten.emp_code = WorkFlow_EmpInfo.emp_code INNER JOIN WorkFlow_Rule ");
                sb.Append(" ON WorkFlow_EmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id INNER JOIN empinfo HOD_empinfo ");
                sb.Append(" ON WorkFlow_EmpInfo.Apr_Emp_Code = HOD_empinfo.emp_code ");
                sb.Append(" WHERE (DailyAtten.DAType1 = 'ABS' OR DailyAtten.DAType2 = 'ABS') ");
                sb.Append(" AND WorkFlow_Rule.WorkModule_ID = ? ");

                // Bound first because its ? comes before the date placeholders. OleDb binds by
                // position, so the parameter names are only labels.
                mCmd1.Parameters.Add("@WorkModule_ID", OleDbType.Integer);
                mCmd1.Parameters["@WorkModule_ID"].Value = 4;


                // Convert.ToDateTime throws on text it cannot parse, and the catch turns that into
                // a null return.
                if (FromDt.Trim() != string.Empty && ToDt.Trim() != string.Empty)
                {
                    sb.Append(" AND DailyAtten.Dt >= ? AND DailyAtten.Dt <= ? ");

                    mCmd1.Parameters.Add("@FromDt", OleDbType.Date);
                    mCmd1.Parameters.Add("@ToDt", OleDbType.Date);

                    mCmd1.Parameters["@FromDt"].Value = Convert.ToDateTime(FromDt);
                    mCmd1.Parameters["@ToDt"].Value = Convert.ToDateTime(ToDt);

                }

                TorriTix.GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, "1", "empinfo");

                mCmd1.CommandText = sb.ToString();

                DataSet objDataset = new DataSet();
                objDataset = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                if ((objDataset != null))
                {
                    if (objDataset.Tables.Count > 0)
                    {
                        objDt = objDataset.Tables[0];
                    }
                }

                return objDt;

            }

            catch (Exception)
            {
                objDt = null;
                return null; ;
            }
            finally
            {
            }
        }

        /// <summary>
        /// When IsCalFrom is exactly "HR" (case-sensitive), it lists distinct absent employee-days
        /// from DailyAttenView with no approver join. Any other value adds each module 4 approver
        /// with their Email and mob_tel, giving one row per approver per absent day. Both forms
        /// sort by employee name and leave the date range open when either bound is blank.
        /// </summary>
        public DataTable GetPreviousDayABSEmpList(string FromDt, string ToDt, int NoOfdays,string IsCalFrom)
        {
            DataTable objDt = new DataTable();
            try
            {
                BraneBex.GetCommand(ref mCmd1);

                // command text for Select query
                mCmd1.Parameters.Clear();
                sb = new StringBuilder();

                if (IsCalFrom == "HR")
                {
                    sb.Append(" SELECT DISTINCT empinfo.emp_t_code, empinfo.emp_name, DAType, dt ");
                    sb.Append(" FROM DailyAttenView INNER JOIN empinfo ");
                    sb.Append(" ON DailyAttenView.emp_code = empinfo.emp_code ");
                    sb.Append(" WHERE (DailyAttenView.DAType = 'ABS') ");

                    if (FromDt.Trim() != string.Empty && ToDt.Trim() != string.Empty)
                    {
                        sb.Append(" AND DailyAttenView.Dt >= ? AND DailyAttenView.Dt <= ? ");

                        mCmd1.Parameters.Add("@FromDt", OleDbType.Date);
                        mCmd1.Parameters.Add("@ToDt", OleDbType.Date);

                        mCmd1.Parameters["@FromDt"].Value = Convert.ToDateTime(FromDt);
                        mCmd1.Parameters["@ToDt"].Value = Convert.ToDateTime(ToDt);
                    }

                    TorriTix.GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, "1", "empinfo");

                    sb.Append(" ORDER BY empinfo.emp_name ASC ");
                }
                else
                {
                    // DISTINCT removes the duplicate rows that the approver and rule joins can
                    // produce for the same employee, approver and day.
                    sb.Append(" SELECT DISTINCT WorkFlow_EmpInfo.Emp_Code, empinfo.emp_t_code, empinfo.emp_name, ");
                    sb.Append(" WorkFlow_EmpInfo.Apr_Emp_Code, ");
                    sb.Append(" HOD_empinfo.emp_t_code HODemp_t_code, HOD_empinfo.emp_name HODemp_name, ");
                    sb.Append(" HOD_empinfo.Email, HOD_empinfo.mob_tel, DAType, dt ");
                    sb.Append(" FROM DailyAttenView INNER JOIN empinfo ");
                    sb.Append(" ON DailyAttenView.emp_code = empinfo.emp_code INNER JOIN WorkFlow_EmpInfo ");
                    sb.Append(" ON DailyAttenView.emp_code = WorkFlow_EmpInfo.emp_code INNER JOIN WorkFlow_Rule ");
                    sb.Append(" ON WorkFlow_EmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id INNER JOIN empinfo HOD_empinfo ");
                    sb.Append(" ON WorkFlow_EmpInfo.Apr_Emp_Code = HOD_empinfo.emp_code ");
                    sb.Append(" WHERE (DailyAttenView.DAType = 'ABS') ");
                    sb.Append(" AND WorkFlow_Rule.WorkModule_ID = ? ");

                    mCmd1.Parameters.Add("@WorkModule_ID", OleDbType.Integer);
                    mCmd1.Parameters["@WorkModule_ID"].Value = 4;


                    if (FromDt.Trim() != string.Empty && ToDt.Trim() != string.Empty)
                    {
                        sb.Append(" AND DailyAttenView.Dt >= ? AND DailyAttenView.Dt <= ? ");

                        mCmd1.Parameters.Add("@FromDt", OleDbType.Date);
                        mCmd1.Parameters.Add("@ToDt", OleDbType.Date);

                        mCmd1.Parameters["@FromDt"].Value = Convert.ToDateTime(FromDt);
                        mCmd1.Parameters["@ToDt"].Value = Convert.ToDateTime(ToDt);

                    }

                    TorriTix.GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, "1", "empinfo");

                    sb.Append(" ORDER BY empinfo.emp_name ASC ");
                }

                mCmd1.CommandText = sb.ToString();

                DataSet objDataset = new DataSet();
                objDataset = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                if ((objDataset != null))
                {
                    if (objDataset.Tables.Count > 0)
                    {
                        objDt = objDataset.Tables[0];
                    }
                }

                return objDt;

            }

            catch (Exception)
            {
                objDt = null;
                return null; ;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Sums each absent employee's DailyAttenView portion over the date range, per module 4
        /// approver and DAType, and keeps only groups whose total reaches NoOfdays. For example,
        /// portions 1, 0.5 and 1 sum to 2.5, which is kept with NoOfdays 2 and dropped with 3. Rows
        /// carry no date, so each employee appears once per approver.
        /// </summary>
        public DataTable GetPreviousDayABSEmpList(string FromDt, string ToDt, int NoOfdays,bool CallforContinue)
        {
            DataTable objDt = new DataTable();
            try
            {
                BraneBex.GetCommand(ref mCmd1);

                // command text for Select query
                mCmd1.Parameters.Clear();
                sb = new StringBuilder();


                sb.Append(" SELECT DISTINCT WorkFlow_EmpInfo.Emp_Code, empinfo.emp_t_code, empinfo.emp_name, ");
                sb.Append(" WorkFlow_EmpInfo.Apr_Emp_Code, ");
                sb.Append(" HOD_empinfo.emp_t_code HODemp_t_code, HOD_empinfo.emp_name HODemp_name, ");
                sb.Append(" HOD_empinfo.Email, HOD_empinfo.mob_tel, DAType ");
                sb.Append(" FROM DailyAttenView INNER JOIN empinfo ");
                sb.Append(" ON DailyAttenView.emp_code = empinfo.emp_code INNER JOIN WorkFlow_EmpInfo ");
                sb.Append(" ON DailyAttenView.emp_code = WorkFlow_EmpInfo.emp_code INNER JOIN WorkFlow_Rule ");
                sb.Append(" ON WorkFlow_EmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id INNER JOIN empinfo HOD_empinfo ");
                sb.Append(" ON WorkFlow_EmpInfo.Apr_Emp_Code = HOD_empinfo.emp_code ");
                sb.Append(" WHERE (DailyAttenView.DAType = 'ABS') ");
                sb.Append(" AND WorkFlow_Rule.WorkModule_ID = ? ");

                mCmd1.Parameters.Add("@WorkModule_ID", OleDbType.Integer);
                mCmd1.Parameters["@WorkModule_ID"].Value = 4;


                if (FromDt.Trim() != string.Empty && ToDt.Trim() != string.Empty)
                {
                    sb.Append(" AND DailyAttenView.Dt >= ? AND DailyAttenView.Dt <= ? ");

                    mCmd1.Parameters.Add("@FromDt", OleDbType.Date);
                    mCmd1.Parameters.Add("@ToDt", OleDbType.Date);

                    mCmd1.Parameters["@FromDt"].Value = Convert.ToDateTime(FromDt);
                    mCmd1.Parameters["@ToDt"].Value = Convert.ToDateTime(ToDt);

                }

                // Its condition lands before GROUP BY, so it filters rows before they are summed.
                TorriTix.GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, "1", "empinfo");

                // GROUP BY must list every selected column that is not aggregated, so a column
                // added to the SELECT must be added here too.
                sb.Append(" group by  WorkFlow_EmpInfo.Emp_Code, empinfo.emp_t_code, empinfo.emp_name, ");
                sb.Append(" WorkFlow_EmpInfo.Apr_Emp_Code, ");
                sb.Append(" HOD_empinfo.emp_t_code, HOD_empinfo.emp_name, ");
                sb.Append(" HOD_empinfo.Email, HOD_empinfo.mob_tel, DAType ");

                // NoOfdays is an int, so it is written into the text as a plain number rather than
                // bound as a parameter.
                sb.Append(" HAVING sum(DailyAttenView.portion) >=");
                sb.Append(NoOfdays);

                sb.Append(" ORDER BY empinfo.emp_name ASC ");

                mCmd1.CommandText = sb.ToString();

                DataSet objDataset = new DataSet();
                objDataset = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                if ((objDataset != null))
                {
                    if (objDataset.Tables.Count > 0)
                    {
                        objDt = objDataset.Tables[0];
                    }
                }

                return objDt;

            }

            catch (Exception)
            {
                objDt = null;
                return null; ;
            }
            finally
            {
            }
        }
    }
}
