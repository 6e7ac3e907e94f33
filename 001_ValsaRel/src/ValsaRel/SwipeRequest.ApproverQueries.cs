/*
 * Builds the attendance-request lookups that an approver screen and its mail step use, for the
 * swipe, regularization, OD and shift-change requests held in AttenSwipeTrans. GetEmp_ApprDetails
 * reads one request and its workflow log row. It fills the applicant code, approver code, a
 * readable message and a request type through ref parameters, then fetches the approvers at the
 * logged level. GetEmpSql, GetAdminSql and GetAdminSqlNew write SELECT text, positional
 * parameters, the provider name and the connection string into a caller's SqlDataSource, then pass
 * it to objDB.GetSqlDataSource. The shared mRequestForShift flag switches every query between
 * shift-change rows (ReqType 2) and all other requests, and it adds the current and new Shifts
 * joins and columns. The date string from getWebDataFilter, when not blank, limits rows by
 * FromDate.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Data.OleDb;
using System.Web.UI.WebControls;
using PelriZa.Interface;
using WebConnection;

namespace ValsaRel
{
    public partial class SwipeRequest : SpineWorkFlow.IEmail
    {
        /// <summary>
        /// Function to get applicant employee code and approver employee code to send mail
        /// The application status is changed
        /// </summary>
        /// <param name="DelTransNo"></param>
        /// <param name="DelEmp_Code"></param>
        /// <param name="DelAppr_Emp_Code"></param>
        /// <param name="DelAppMsg"></param>
        /// <param name="DelAppType"></param>
        /// <returns></returns>
        public DataSet GetEmp_ApprDetails(Int32 DelTransNo, ref Int32 DelEmp_Code, ref Int32 DelAppr_Emp_Code, ref string DelAppMsg, ref string DelAppType, Boolean isCallFromShiftChange = false)
        {
            // ds stays null unless an approval level is found, and it is the only value returned
            // on success.
            DataSet ds = null;
            // Declared outside the try so the finally block can close a reader that an exception
            // left open.
            System.Data.Common.DbDataReader dr = null;
            try
            {
                string mAprLevelId = string.Empty;
                StringBuilder mySql = new StringBuilder();

                // mCmd1 is filled by reference and then reused for both queries, and each query
                // clears its parameters before adding its own.
                BraneBex.GetCommand(ref mCmd1);

                mySql.Remove(0, mySql.Length);
                mySql.Append("SELECT Emp_code, ReqType, FromDate, InOutMode, ");
                mySql.Append(" InTime, OutTime FROM AttenSwipeTrans ");
                // The ? marker is positional, so the single parameter added below fills it.
                mySql.Append(" WHERE TransNo = ? ");

                mCmd1.CommandText = mySql.ToString();
                mCmd1.Parameters.Clear();

                mCmd1.Parameters.Add("@TransNo", OleDbType.Integer);
                mCmd1.Parameters["@TransNo"].Value = DelTransNo;

                // Only the command text and parameter collection are handed to objDB, which runs
                // them and returns the reader.
                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (dr.HasRows)
                {
                    // Only the first row is read. When no row exists, the ref values keep whatever
                    // the caller passed in, and the second query runs with that DelEmp_Code.
                    dr.Read();
                    // Appending an empty string turns DBNull into an empty string, and Val reads
                    // the leading number, so a missing or non-numeric code becomes 0 instead of
                    // throwing.
                    DelEmp_Code = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(dr["Emp_code"] + ""));
                    // For ordinary requests the message ends with " for" so the time clauses read
                    // after it, while shift-change messages carry the bare date.
                    if (isCallFromShiftChange == false)
                    {
                        DelAppMsg = TorriTix.GlobalFunctions.FormatDate(Convert.ToString(dr["FromDate"] + ""), 6) + " for";
                    }
                    else {
                        DelAppMsg = TorriTix.GlobalFunctions.FormatDate(Convert.ToString(dr["FromDate"] + ""), 6);
                    }
                    if (Convert.ToString(dr["InOutMode"] + "") == "I" || Convert.ToString(dr["InOutMode"] + "") == "B")
                    {
                        DelAppMsg = DelAppMsg + " In time " + TorriTix.GlobalFunctions.FormatDate(Convert.ToString(dr["InTime"] + ""), 106);
                    }
                    if (Convert.ToString(dr["InOutMode"] + "") == "B")
                    {
                        DelAppMsg = DelAppMsg + " and";
                    }
                    if (Convert.ToString(dr["InOutMode"] + "") == "O" || Convert.ToString(dr["InOutMode"] + "") == "B")
                    {
                        DelAppMsg = DelAppMsg + " Out time " + TorriTix.GlobalFunctions.FormatDate(Convert.ToString(dr["OutTime"] + ""), 106);
                    }
                    if (isCallFromShiftChange == false)
                    {
                        // ReqType 0 gives "Swipe Request", and every other value, including an
                        // empty one, gives "Regularization Request".
                        DelAppType = (Convert.ToString(dr["ReqType"] + "") == "0" ? "Swipe" : "Regularization") + " Request";
                    }
                    // Shift-change calls always get the fixed type, whatever ReqType holds.
                    if (isCallFromShiftChange == true)
                    {
                        DelAppType = "Shift Change Request";
                    }
                }
                // Closed before dr is reassigned so the second query can use the command.
                dr.Close();

                mySql.Clear();
                // Joins the log to its rule on both stage and module, so the approver level
                // belongs to this request's current stage within one module.
                mySql.Append(" SELECT WorkFlow_Log.App_ID, WorkFlow_Log.WorkModule_ID, ");
                mySql.Append(" WorkFlow_Log.w_Stage, WorkFlow_Log.Apr_Emp_Code, WorkFlow_Rule.Apr_level_Id ");
                mySql.Append(" FROM WorkFlow_Log INNER JOIN WorkFlow_Rule ");
                mySql.Append(" ON WorkFlow_Log.w_Stage = WorkFlow_Rule.w_Stage ");
                mySql.Append(" AND WorkFlow_Log.WorkModule_ID = WorkFlow_Rule.WorkModule_ID ");
                mySql.Append(" WHERE WorkFlow_Log.workmodule_id  = ? ");
                mySql.Append(" AND WorkFlow_Log.Emp_code = ? AND WorkFlow_Log.App_id = ? ");

                mCmd1.CommandText = mySql.ToString();
                mCmd1.Parameters.Clear();

                mCmd1.Parameters.Add("@WorkModule_ID", OleDbType.Integer);
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters.Add("@App_ID", OleDbType.Integer);

                // Values follow the order of the three ? markers: module, applicant, request
                // number.
                mCmd1.Parameters["@WorkModule_ID"].Value = (int)SpineWorkFlow.WorkFlowRules.Modules.Attendance;
                mCmd1.Parameters["@emp_code"].Value = DelEmp_Code;
                mCmd1.Parameters["@App_ID"].Value = DelTransNo;

                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (dr.HasRows)
                {
                    // Only the first matching log row supplies the approver code and the level.
                    dr.Read();

                    DelAppr_Emp_Code = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(dr["Apr_Emp_Code"] + ""));
                    mAprLevelId = Convert.ToString(dr["Apr_level_Id"] + "").Trim();
                }
                dr.Close();

                // Without a level id no approver list is fetched and null is returned, even though
                // the ref values have already been filled.
                if (mAprLevelId.Trim() != string.Empty)
                {
                    objWorkflow = new SpineWorkFlow.WorkFlowRules(mProvider);
                    // The level id goes through Val and Convert.ToInt32 before being joined into
                    // the extra filter text, so only a number reaches it, and a non-numeric level
                    // becomes 0.
                    ds = objWorkflow.GetApproverList((int)SpineWorkFlow.WorkFlowRules.Modules.Attendance, DelEmp_Code, " AND WorkFlowEmpInfo.apr_level_id=" + Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(mAprLevelId)), true);
                }
                return ds;
            }
            catch (Exception)
            {
                // Any failure in either query or in the approver lookup resets every ref value to
                // zero or empty and returns null, so callers see one failure shape.
                DelEmp_Code = 0;
                DelAppr_Emp_Code = 0;
                DelAppMsg = "";
                DelAppType = "";
                ds = null;
                return null;
            }
            finally
            {
                // Runs on every path and closes a reader left open by an exception; readers
                // already closed in the try are skipped.
                if (dr != null)
                {
                    if (!dr.IsClosed)
                    {
                        dr.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Function to get individual user request
        /// </summary>
        /// <param name="mSqlDataSource1"></param>
        /// <param name="EmpCode"></param>
        /// <param name="reportType"></param>
        public void GetEmpSql(ref System.Web.UI.WebControls.SqlDataSource mSqlDataSource1, Int32 EmpCode, string reportType)
        {
            string str = "";
            HRUserSetup.PayslipUserSetUp objPayslipUserSetUp = new HRUserSetup.PayslipUserSetUp();

            // When this string is not blank it becomes a lower bound on FromDate further down; a
            // blank string means no date limit.
            str = objPayslipUserSetUp.getWebDataFilter("TimeWebDataFilter", "AttenSWOTDtFilter");

            sb = new StringBuilder();

            // The three branches write the same leading columns and differ only in how the
            // one-letter AppStatus becomes the AppFlag label: nested iif for SQLCE, CASE for MSSQL
            // and MySQL, DECODE for Oracle. For example, AppStatus R yields "Rejected" in all
            // three.
            switch (BraneBex.GDatabaseType)
            {
                case (int)TorriTix.GlobalVariables.DatabaseType.SQLCE:
                    sb.Append(" SELECT AttenSwipeTrans.TransNo,AttenSwipeTrans.Emp_code, ");
                    sb.Append(" AttenSwipeTrans.FromDate,AttenSwipeTrans.InOutMode, ");
                    sb.Append(" AttenSwipeTrans.InTime,AttenSwipeTrans.OutTime, ");
                    // These shift columns only resolve when the Shifts_curr and Shifts_new joins
                    // below are added, and both steps test the same flag.
                    if (mRequestForShift == true)
                    {
                        sb.Append(" Shifts_curr.ShiftCode, Shifts_curr.InTime, Shifts_curr.OutTime, ");
                        sb.Append(" Shifts_new.ShiftCode, Shifts_new.InTime, Shifts_new.OutTime, ");
                    }
                    sb.Append(" AttenSwipeTrans.Remark,AttenSwipeTrans.Appr_Date ");
                    sb.Append(" ,iif(AppStatus='I','In Process',iif(AppStatus='O','On Hold',");
                    sb.Append(" iif(AppStatus='R','Rejected',iif(AppStatus='A','Approved',");
                    sb.Append(" iif(AppStatus='L','Lapsed'))))) AS AppFlag,IsEditable  ");
                    break;
                case (int)TorriTix.GlobalVariables.DatabaseType.MSSQL:
                case (int)TorriTix.GlobalVariables.DatabaseType.MYSQL:
                    sb.Append(" SELECT AttenSwipeTrans.TransNo,AttenSwipeTrans.Emp_code, ");
                    sb.Append(" AttenSwipeTrans.FromDate,AttenSwipeTrans.InOutMode, ");
                    sb.Append(" AttenSwipeTrans.InTime,AttenSwipeTrans.OutTime, ");
                    if (mRequestForShift == true)
                    {
                        sb.Append(" Shifts_curr.ShiftCode, Shifts_curr.InTime, Shifts_curr.OutTime, ");
                        sb.Append(" Shifts_new.ShiftCode, Shifts_new.InTime, Shifts_new.OutTime, ");
                    }
                    sb.Append(" AttenSwipeTrans.Remark,AttenSwipeTrans.Appr_Date ");
                    sb.Append(" ,CASE AppStatus ");
                    sb.Append(" WHEN 'I' THEN 'In Process' ");
                    sb.Append(" WHEN 'O' THEN 'On Hold' ");
                    sb.Append(" WHEN 'R' THEN 'Rejected'");
                    sb.Append(" WHEN 'A' THEN 'Approved'");
                    sb.Append(" WHEN 'L' THEN 'Lapsed' END AS AppFlag, IsEditable ");
                    break;
                case (int)TorriTix.GlobalVariables.DatabaseType.ORACLE:
                    sb.Append(" SELECT AttenSwipeTrans.TransNo,AttenSwipeTrans.Emp_code, ");
                    sb.Append(" AttenSwipeTrans.FromDate,AttenSwipeTrans.InOutMode, ");
                    sb.Append(" AttenSwipeTrans.InTime,AttenSwipeTrans.OutTime, ");
                    if (mRequestForShift == true)
                    {
                        sb.Append(" Shifts_curr.ShiftCode, Shifts_curr.InTime, Shifts_curr.OutTime, ");
                        sb.Append(" Shifts_new.ShiftCode, Shifts_new.InTime, Shifts_new.OutTime, ");
                    }
                    sb.Append(" AttenSwipeTrans.Remark,AttenSwipeTrans.Appr_Date ");
                    sb.Append(" ,DECODE (AppStatus, ");
                    sb.Append(" 'I','In Process', ");
                    sb.Append(" 'O','On Hold',");
                    sb.Append(" 'R','Rejected',");
                    sb.Append(" 'A','Approved',");
                    sb.Append(" 'L','Lapsed') AS AppFlag, IsEditable ");
                    break;
            }

            // Cleared so parameters from an earlier call on this data source do not sit ahead of
            // the new ones, because the ? markers are filled in the order the parameters are
            // added.
            mSqlDataSource1.SelectParameters.Clear();

            Parameter employeeParameter = new Parameter("@Emp_code", TypeCode.Int32, EmpCode.ToString());
            mSqlDataSource1.SelectParameters.Add(employeeParameter);

            sb.Append(", appr_remark, ");
            // ReqType 2 gets no label here; shift-change rows are separated by the ReqType filter
            // further down instead.
            sb.Append(" CASE AttenSwipeTrans.ReqType WHEN 0 THEN 'Swipe' WHEN 1 THEN 'Regularization' WHEN 3 THEN 'OD' END AS SWIPETYPE, ");
            sb.Append(" AttenSwipeTrans.SwipeReqCategoryId, SwipeReqCategory.SwipeReqCategoryName, AttenSwipeTrans.ReqType, ");
            // Emp_T_Code and emp_name come from the empinfo join on HODEmpCode. The Emp_EmpInfo
            // alias joins the applicant, and the LEFT JOINs keep requests that have no HOD or no
            // category.
            sb.Append(" AttenSwipeTrans.HODEMPCODE,Empinfo.Emp_T_Code, Empinfo.emp_name ");
            sb.Append(" FROM AttenSwipeTrans LEFT JOIN SwipeReqCategory ");
            sb.Append(" ON AttenSwipeTrans.SwipeReqCategoryId = SwipeReqCategory.SwipeReqCategoryId ");
            sb.Append(" LEFT JOIN empinfo on AttenSwipeTrans.HODEmpCode = Empinfo.emp_code ");
            sb.Append(" INNER JOIN Empinfo Emp_EmpInfo on AttenSwipeTrans.Emp_code = Emp_EmpInfo.Emp_code ");
            if (mRequestForShift == true)
            {
                sb.Append(" INNER JOIN Shifts Shifts_curr ");
                sb.Append(" ON AttenSwipeTrans.ShiftId_curr = Shifts_curr.ShiftId INNER JOIN Shifts Shifts_new ");
                sb.Append(" ON AttenSwipeTrans.ShiftId_new = Shifts_new.ShiftId ");
            }
            // This first ? takes the employee parameter that was added above, before the rest of
            // the text was written.
            sb.Append(" WHERE AttenSwipeTrans.Emp_code = ? ");
            if (mRequestForShift == true)
            {
                sb.Append(" AND AttenSwipeTrans.ReqType=2 ");
            }
            else {
                sb.Append(" AND AttenSwipeTrans.ReqType<>2 ");
            }
            // History lists every status. Any other report type adds an AppStatus parameter,
            // second in order, whose value comes from the label; for example, "On Hold" sets O.
            if (reportType != "History")
            {
                sb.Append(" AND AppStatus=?  ");
                Parameter apprStatusParameter = new Parameter("@AppStatus", TypeCode.String);
                mSqlDataSource1.SelectParameters.Add(apprStatusParameter);

                if (reportType == "In Process")
                {
                    apprStatusParameter.DefaultValue = "I";
                }
                else if (reportType == "On Hold")
                {
                    apprStatusParameter.DefaultValue = "O";
                }
                else if (reportType == "Rejected")
                {
                    apprStatusParameter.DefaultValue = "R";
                }
                else if (reportType == "Approved")
                {
                    apprStatusParameter.DefaultValue = "A";
                }
                else if (reportType == "Lapsed")
                {
                    apprStatusParameter.DefaultValue = "L";
                }
            }
            // The date parameter is added last, matching the last ? in the text.
            if (str.Trim() != "")
            {
                sb.Append(" And AttenSwipeTrans.FromDate >= ? ");
            
                mSqlDataSource1.SelectParameters.Add("@FilterFromDate", DbType.Date, str);
            }

            // The checker filter is keyed to the Emp_EmpInfo alias, so it limits rows by the
            // applicant rather than by the HOD.
            sb.Append(TorriTix.GlobalFunctions.SetEmpCheckerFilter("Emp_EmpInfo"));

            sb.Append(" ORDER BY AttenSwipeTrans.FromDate DESC");

            // Text, provider and connection string are all set before GetSqlDataSource receives
            // the data source by reference.
            mSqlDataSource1.SelectCommand = sb.ToString();
            mSqlDataSource1.ProviderName = objDB.ProviderName;
            mSqlDataSource1.ConnectionString = mProvider;

            objDB.GetSqlDataSource(ref mSqlDataSource1);
        }

        /// <summary>
        /// Function to get other employees requests
        /// </summary>
        /// <param name="mSqlDataSource"></param>
        /// <param name="reportType"></param>
        /// <param name="empCode"></param>
        public void GetAdminSql(SqlDataSource mSqlDataSource, string reportType, string empCode)
        {
           
            string str = "";
            HRUserSetup.PayslipUserSetUp objPayslipUserSetUp = new HRUserSetup.PayslipUserSetUp();
           
            str = objPayslipUserSetUp.getWebDataFilter("TimeWebDataFilter", "AttenSWOTDtFilter");
            string appStatusCode = "";
            Parameter objModuleTypeParameter = null;
            Parameter objEmployeeCodeParameter = null;
            Parameter objActionIdParameter = null;

            StringBuilder sb = new StringBuilder();
            sb.Remove(0, sb.Length);

            // Report labels map to numeric WorkFlow_Log.Action_ID codes: Recent 0, Approved 2,
            // Rejected 3, Lapsed 4. Any other label leaves the code empty.
            if (reportType == "Recent Applications")
            {
                appStatusCode = "0";
            }
            else if (reportType == "Approved Applications")
            {
                appStatusCode = "2";
            }
            else if (reportType == "Rejected Applications")
            {
                appStatusCode = "3";
            }
            else if (reportType == "Lapsed Applications")
            {
                appStatusCode = "4";
            }


            sb.Append(" SELECT empinfo.emp_t_code, empinfo.emp_name, AttenSwipeTrans.App_date, ");
            sb.Append(" AttenSwipeTrans.FromDate, AttenSwipeTrans.InOutMode, ");
            sb.Append(" AttenSwipeTrans.InTime, AttenSwipeTrans.OutTime, ");
            if (mRequestForShift == true)
            {
                sb.Append(" Shifts_curr.ShiftCode, Shifts_curr.InTime, Shifts_curr.OutTime, ");
                sb.Append(" Shifts_new.ShiftCode, Shifts_new.InTime, Shifts_new.OutTime, ");
            }
            sb.Append(" AttenSwipeTrans.Remark, AttenSwipeTrans.Emp_code, AttenSwipeTrans.TransNo, ");
            sb.Append(" AttenSwipeTrans.ReqType, AttenSwipeTrans.SwipeReqCategoryId, ");
            sb.Append(" SwipeReqCategory.SwipeReqCategoryName ");
            sb.Append(" FROM empinfo INNER JOIN AttenSwipeTrans ");
            // The inner join to WorkFlow_Log means a request appears only when a log row links it,
            // and it appears once for each such row that passes the filters.
            sb.Append(" ON empinfo.emp_code = AttenSwipeTrans.Emp_code INNER JOIN WorkFlow_Log ");
            sb.Append(" ON AttenSwipeTrans.TransNo = WorkFlow_Log.App_ID LEFT JOIN SwipeReqCategory ");
            sb.Append(" ON AttenSwipeTrans.SwipeReqCategoryId = SwipeReqCategory.SwipeReqCategoryId ");
            if (mRequestForShift == true)
            {
                sb.Append(" INNER JOIN Shifts Shifts_curr ");
                sb.Append(" ON AttenSwipeTrans.ShiftId_curr = Shifts_curr.ShiftId INNER JOIN Shifts Shifts_new ");
                sb.Append(" ON AttenSwipeTrans.ShiftId_new = Shifts_new.ShiftId ");
            }
            // Rows are limited to log entries for the attendance module in which the given
            // employee is the approver.
            sb.Append(" Where WorkFlow_Log.WorkModule_ID = ? ");
            sb.Append(" AND WorkFlow_Log.Apr_Emp_Code = ? ");
            if (mRequestForShift == true)
            {
                sb.Append(" AND AttenSwipeTrans.ReqType=2 ");
            }
            else {
                sb.Append(" AND AttenSwipeTrans.ReqType<>2 ");
            }

            // The text written so far holds two ? markers, and these two parameters fill them in
            // that order.
            objModuleTypeParameter = new Parameter("@WorkModule_ID", DbType.Int32, Convert.ToInt32(SpineWorkFlow.WorkFlowRules.Modules.Attendance).ToString());
            objEmployeeCodeParameter = new Parameter("@Apr_Emp_Code", DbType.Int32, empCode);
                       
			// Clearing before adding keeps the positional order: module, approver, then the
			// optional action id and date.
			mSqlDataSource.SelectParameters.Clear();
			mSqlDataSource.SelectParameters.Add(objModuleTypeParameter);
			mSqlDataSource.SelectParameters.Add(objEmployeeCodeParameter);

            // History skips the action filter and shows every log state for this approver.
            if (reportType != "History")
            {
                sb.Append(" And Action_ID = ? ");
                objActionIdParameter = new Parameter("@Action_ID", DbType.Int32, appStatusCode);
			    mSqlDataSource.SelectParameters.Add(objActionIdParameter); 
            }

            // Added last so its ? stays the final marker, whether or not the action filter was
            // written.
            if (str.Trim() != "")
            {
                sb.Append(" And AttenSwipeTrans.FromDate >= ? ");

                mSqlDataSource.SelectParameters.Add("@FilterFromDate", DbType.Date, str);
            }
            
            // Newest applications come first, and TransNo breaks ties between requests applied on
            // the same date.
            sb.Append(" Order by App_date desc, TransNo ");

            mSqlDataSource.SelectCommand = sb.ToString();
            mSqlDataSource.ProviderName = objDB.ProviderName;
            mSqlDataSource.ConnectionString = mProvider;

            objDB.GetSqlDataSource(ref mSqlDataSource);
        }

        /// <summary>
        /// Function to get other employees requests
        /// </summary>
        /// <param name="mSqlDataSource"></param>
        /// <param name="reportType"></param>
        /// <param name="empCode"></param>
        public void GetAdminSqlNew(SqlDataSource mSqlDataSource, string reportType, string empCode)
        {
            string str = string.Empty;
            string appStatusCode = string.Empty;
            HRUserSetup.PayslipUserSetUp objPayslipUserSetUp = new HRUserSetup.PayslipUserSetUp();

            str = objPayslipUserSetUp.getWebDataFilter("TimeWebDataFilter", "AttenSWOTDtFilter");
          
            // Same label-to-Action_ID mapping as GetAdminSql: Recent 0, Approved 2, Rejected 3,
            // Lapsed 4.
            if (reportType == "Recent Applications")
            {
                appStatusCode = "0";
            }
            else if (reportType == "Approved Applications")
            {
                appStatusCode = "2";
            }
            else if (reportType == "Rejected Applications")
            {
                appStatusCode = "3";
            }
            else if (reportType == "Lapsed Applications")
            {
                appStatusCode = "4";
            }

            sb = new StringBuilder();
            mSqlDataSource.SelectParameters.Clear();

            // Recent and History use the pending branch. It finds requests through
            // WorkflowEmpinfo: the approver is whoever is set up for the applicant at the level
            // that the log's current stage requires, not the approver stored in the log row.
            if (reportType == "Recent Applications" || reportType == "History")
            {

                // Column aliases such as appDate and CurrShiftCode match the second SELECT, so
                // History's UNION lines up column for column.
                sb.Append(" SELECT empinfo.emp_t_code, empinfo.emp_name, AttenSwipeTrans.App_date as appDate, ");
                sb.Append(" AttenSwipeTrans.FromDate, AttenSwipeTrans.InOutMode, ");
                sb.Append(" AttenSwipeTrans.InTime, AttenSwipeTrans.OutTime, ");
                   
                if (mRequestForShift == true)
                {
                    sb.Append(" Shifts_curr.ShiftCode as CurrShiftCode, Shifts_curr.InTime as CurrInTime, Shifts_curr.OutTime as CurrOutTime, ");
                    sb.Append(" Shifts_new.ShiftCode as NewShiftCode, Shifts_new.InTime as NewInTime, Shifts_new.OutTime as NewOutTime, ");
                }
                sb.Append(" AttenSwipeTrans.Remark, AttenSwipeTrans.Emp_code, AttenSwipeTrans.TransNo, ");
                sb.Append(" CASE AttenSwipeTrans.ReqType WHEN 0 THEN 'Swipe' WHEN 1 THEN 'Regularization' WHEN 3 THEN 'OD' END AS SWIPETYPE, ");
                sb.Append(" AttenSwipeTrans.SwipeReqCategoryId, ");
                sb.Append(" SwipeReqCategory.SwipeReqCategoryName, WorkFlow_Log.Action_Id ");
                sb.Append(" , WorkFlow_Log.Feedback_Apr, AttenSwipeTrans.ReqType ");

                if (mRequestForShift == true)
                {
                    // Double-quoted aliases fix the exact names ShiftId_curr and ShiftId_new for
                    // the result columns.
                    sb.Append(" , Shifts_curr.ShiftID  \"ShiftId_curr\" , Shifts_new.ShiftID \"ShiftId_new\" ");
                }
                sb.Append(" ,AttenSwipeTrans.BodyTemp  ");

                sb.Append(" FROM WorkflowEmpinfo INNER JOIN WorkFlow_Log ");
                sb.Append(" ON WorkflowEmpinfo.emp_code = WorkFlow_Log.emp_code INNER JOIN WorkFlow_Rule ");
                sb.Append(" ON WorkFlow_Log.w_Stage = WorkFlow_Rule.w_Stage AND ");
                sb.Append(" WorkflowEmpinfo.apr_level_id = WorkFlow_Rule.Apr_level_Id ");
                sb.Append(" AND WorkFlow_Log.WorkModule_ID = WorkFlow_Rule.WorkModule_ID ");
                sb.Append(" inner join AttenSwipeTrans  ON WorkFlow_Log.App_ID = AttenSwipeTrans.Transno ");
                sb.Append(" INNER JOIN empinfo ON  empinfo.emp_code = AttenSwipeTrans.emp_code ");
                sb.Append(" LEFT JOIN SwipeReqCategory ");
                sb.Append(" ON AttenSwipeTrans.SwipeReqCategoryId = SwipeReqCategory.SwipeReqCategoryId ");
                if (mRequestForShift == true)
                {
                    sb.Append(" INNER JOIN Shifts Shifts_curr ");
                    sb.Append(" ON AttenSwipeTrans.ShiftId_curr = Shifts_curr.ShiftId INNER JOIN Shifts Shifts_new ");
                    sb.Append(" ON AttenSwipeTrans.ShiftId_new = Shifts_new.ShiftId ");
                }
                sb.Append(" WHERE WorkFlow_Log.WorkModule_ID = ? ");
                sb.Append(" AND WorkflowEmpinfo.Apr_Emp_Code = ? ");
                if (mRequestForShift == true)
                {
                    sb.Append(" AND AttenSwipeTrans.ReqType=2 ");
                }
                else {
                    sb.Append(" AND AttenSwipeTrans.ReqType<>2 ");
                }

                // These fill the two ? markers just written, which are the first and second in the
                // whole query.
                mSqlDataSource.SelectParameters.Add("@WorkModule_ID", DbType.Int32, Convert.ToInt32(SpineWorkFlow.WorkFlowRules.Modules.Attendance).ToString());
                mSqlDataSource.SelectParameters.Add("@Apr_Emp_Code", DbType.Int32, empCode);

                //Included for Availble approver list
                sb.Append(" AND WorkFlow_Log.AvlbApproverList ");
                // The pattern wraps the code in commas, so for empCode 123 it matches a stored
                // list such as ",45,123,67," but not ",1234,". A code matches only when commas sit
                // on both sides of it in the list.
                sb.Append(" LIKE ");
                sb.Append(" ? ");
                mSqlDataSource.SelectParameters.Add("@AvlbApproverList", DbType.String, "%," + empCode + ",%");

                // History closes the pending branch here with Action_ID 0 and its own date
                // parameter, because the Action_ID and date clauses added near the end attach only
                // to the last SELECT.
                if (reportType == "History")
                {
                    sb.Append(" AND WorkFlow_Log.Action_ID = 0 ");
                    if (str.Trim() != string.Empty)
                    {
                        sb.Append(" AND AttenSwipeTrans.FromDate >= ? ");

                        mSqlDataSource.SelectParameters.Add("@FilterFromDate1", DbType.Date, str);
                    }
                }
            }

            // Approved, Rejected, Lapsed and History use the acted-on branch. In History it is
            // joined to the pending rows by UNION, which also removes rows that are identical
            // across both.
            if (reportType != "Recent Applications")
            {
                if (reportType == "History")
                {
                    sb.Append(" UNION ");
                }

                sb.Append(" SELECT empinfo.emp_t_code, empinfo.emp_name, AttenSwipeTrans.App_date as appDate, ");
                sb.Append(" AttenSwipeTrans.FromDate, AttenSwipeTrans.InOutMode, ");
                sb.Append(" AttenSwipeTrans.InTime, AttenSwipeTrans.OutTime, ");

                if (mRequestForShift == true)
                {
                    sb.Append(" Shifts_curr.ShiftCode as CurrShiftCode, Shifts_curr.InTime as CurrInTime, Shifts_curr.OutTime as CurrOutTime, ");
                    sb.Append(" Shifts_new.ShiftCode as NewShiftCode, Shifts_new.InTime as NewInTime, Shifts_new.OutTime as NewOutTime, ");
                }
                sb.Append(" AttenSwipeTrans.Remark, AttenSwipeTrans.Emp_code, AttenSwipeTrans.TransNo, ");
                sb.Append(" CASE AttenSwipeTrans.ReqType WHEN 0 THEN 'Swipe' WHEN 1 THEN 'Regularization' WHEN 3 THEN 'OD' END AS SWIPETYPE, ");
                sb.Append(" AttenSwipeTrans.SwipeReqCategoryId, ");
                sb.Append(" SwipeReqCategory.SwipeReqCategoryName, WorkFlow_Log.Action_Id ");
                sb.Append(" , WorkFlow_Log.Feedback_Apr, AttenSwipeTrans.ReqType ");
                if (mRequestForShift == true)
                {
                    sb.Append(" , Shifts_curr.ShiftID \"ShiftId_curr\" , Shifts_new.ShiftID \"ShiftId_new\" ");
                }
                sb.Append(" ,AttenSwipeTrans.BodyTemp  ");

                sb.Append(" FROM empinfo INNER JOIN AttenSwipeTrans ");
                sb.Append(" ON empinfo.emp_code = AttenSwipeTrans.Emp_code INNER JOIN WorkFlow_Log ");
                sb.Append(" ON AttenSwipeTrans.TransNo = WorkFlow_Log.App_ID LEFT JOIN SwipeReqCategory ");
                sb.Append(" ON AttenSwipeTrans.SwipeReqCategoryId = SwipeReqCategory.SwipeReqCategoryId ");
                if (mRequestForShift == true)
                {
                    sb.Append(" INNER JOIN Shifts Shifts_curr ");
                    sb.Append(" ON AttenSwipeTrans.ShiftId_curr = Shifts_curr.ShiftId INNER JOIN Shifts Shifts_new ");
                    sb.Append(" ON AttenSwipeTrans.ShiftId_new = Shifts_new.ShiftId ");
                }
                sb.Append(" Where WorkFlow_Log.WorkModule_ID = ? ");
                // Matches either Apr_Emp_Code or Apr_Emp_Code_Actual, so a request shows for this
                // employee under either column, and both ? markers take the same empCode.
                sb.Append(" AND (WorkFlow_Log.Apr_Emp_Code = ? or WorkFlow_Log.Apr_Emp_Code_Actual = ?) ");
                if (mRequestForShift == true)
                {
                    sb.Append(" AND AttenSwipeTrans.ReqType=2 ");
                }
                else {
                    sb.Append(" AND AttenSwipeTrans.ReqType<>2 ");
                }
                if (reportType == "History")
                {
                    // History takes the acted-on states 2, 3 and 4 here, while the pending branch
                    // took state 0.
                    sb.Append(" AND (WorkFlow_Log.Action_ID = 2 OR WorkFlow_Log.Action_ID = 3 OR WorkFlow_Log.Action_ID = 4) ");
                }
                // The suffixed names keep these apart from the first branch's parameters in the
                // same collection; their positions follow the three ? markers of this SELECT.
                mSqlDataSource.SelectParameters.Add("@WorkModule_ID_his", DbType.Int32, Convert.ToInt32(SpineWorkFlow.WorkFlowRules.Modules.Attendance).ToString());
                mSqlDataSource.SelectParameters.Add("@Apr_Emp_Code_his", DbType.Int32, empCode);
                mSqlDataSource.SelectParameters.Add("@Apr_Emp_Code_Actual", DbType.Int32, empCode);
            }
            // For Recent this applies to the pending SELECT with code 0. For Approved, Rejected
            // and Lapsed it applies to the acted-on SELECT with 2, 3 or 4.
            if (reportType != "History")
            {
                sb.Append(" AND WorkFlow_Log.Action_ID = ? ");

                mSqlDataSource.SelectParameters.Add("@Action_ID", DbType.Int32, appStatusCode);
            }
            // Appended after the branches, so in History it filters only the second SELECT; the
            // first branch got its own copy above.
            if (str.Trim() != string.Empty)
            {
                sb.Append(" AND AttenSwipeTrans.FromDate >= ? ");

                mSqlDataSource.SelectParameters.Add("@FilterFromDate", DbType.Date, str);
            }
            // Keyed to empinfo, which both branches join on AttenSwipeTrans.emp_code, the
            // applicant. In History this text follows the second SELECT.
            sb.Append(TorriTix.GlobalFunctions.SetEmpCheckerFilter("empinfo"));

            // appDate is the alias both SELECTs share, so the ordering also applies to combined
            // History rows: newest first, then by TransNo.
            sb.Append(" ORDER BY appDate DESC, TransNo ");

            mSqlDataSource.SelectCommand = sb.ToString();
            mSqlDataSource.ProviderName = objDB.ProviderName;
            mSqlDataSource.ConnectionString = mProvider;

            objDB.GetSqlDataSource(ref mSqlDataSource);
        }
    }
}
