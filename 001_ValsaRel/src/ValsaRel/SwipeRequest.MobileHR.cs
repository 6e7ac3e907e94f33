/*
 * Builds the SQL that lists swipe and regularization requests for mobile HR screens and binds it,
 * with its parameters, onto SqlDataSource controls. It also returns the requests an employee can
 * no longer edit and looks up shift details. The methods share the instance fields sb, mCmd1,
 * objDB and mProvider. The flag mRequestForShift switches every listing between shift-change
 * requests (ReqType 2) and all other request types. Every query uses positional '?' placeholders,
 * so parameters must be added in exactly the order their placeholders appear in the final SQL
 * text.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using WebConnection;
using TorriTix;
using System.Text;
using SpineWorkFlow;
using HRUserSetup;
using PelriZa.Interface;

namespace ValsaRel
{
    public partial class SwipeRequest : IEmail
    {
        #region "PunchSlip Details"

        /// <summary>
        /// Lists the requests raised by EmpCode, filtered by reportType and by the configured start
        /// date, newest FromDate first.
        /// </summary>
        public void GetEmpSqlForMobileHR(ref SqlDataSource mSqlDataSource1, int EmpCode, string reportType)
        {
            // An empty filter means no lower date limit; otherwise it becomes the value for the
            // FromDate condition added below.
            string dateFilter = "";
            var objPayUserSetup = new HRUserSetup.PayslipUserSetUp();
            dateFilter = objPayUserSetup.getWebDataFilter("TimeWebDataFilter", "AttenSWOTDtFilter");

            // sb is a shared field, so it is replaced here rather than appended to, which would
            // carry over text from an earlier query.
            sb = new StringBuilder();

            // Every branch selects the same columns; only the expression that turns AppStatus
            // codes into labels differs, using iif for type 1, CASE for types 2 and 4, and DECODE
            // for type 3.
            switch (WebConnection.BraneBex.GDatabaseType)
            {
                case 1:
                    sb.Append(" SELECT AttenSwipeTrans.TransNo,AttenSwipeTrans.Emp_code, ");
                    sb.Append(" AttenSwipeTrans.FromDate,AttenSwipeTrans.InOutMode, ");
                    sb.Append(" AttenSwipeTrans.InTime,AttenSwipeTrans.OutTime, ");
                    // These shift columns come from the Shifts_curr and Shifts_new aliases, which
                    // exist only because the joins below are added under the same flag.
                    if (mRequestForShift)
                    {
                        sb.Append(" Shifts_curr.ShiftCode As CurrShiftCode, Shifts_curr.InTime As CurrInTime, Shifts_curr.OutTime As CurrOutTime, ");
                        sb.Append(" Shifts_new.ShiftCode As NewShiftCode, Shifts_new.InTime As NewInTime, Shifts_new.OutTime As NewOutTime, ");
                    }
                    sb.Append(" AttenSwipeTrans.Remark,AttenSwipeTrans.Appr_Date ");
                    sb.Append(" ,iif(AppStatus='I','In Process',iif(AppStatus='O','On Hold',");
                    sb.Append(" iif(AppStatus='R','Rejected',iif(AppStatus='A','Approved',");
                    sb.Append(" iif(AppStatus='L','Lapsed'))))) AS AppFlag,IsEditable  ");
                    break;

                case 2:
                case 4:
                    sb.Append(" SELECT AttenSwipeTrans.TransNo,AttenSwipeTrans.Emp_code, ");
                    sb.Append(" AttenSwipeTrans.FromDate,AttenSwipeTrans.InOutMode, ");
                    sb.Append(" AttenSwipeTrans.InTime,AttenSwipeTrans.OutTime, ");
                    if (mRequestForShift)
                    {
                        sb.Append(" Shifts_curr.ShiftCode As CurrShiftCode, Shifts_curr.InTime As CurrInTime, Shifts_curr.OutTime As CurrOutTime, ");
                        sb.Append(" Shifts_new.ShiftCode As NewShiftCode, Shifts_new.InTime As NewInTime, Shifts_new.OutTime As NewOutTime, ");
                    }
                    sb.Append(" AttenSwipeTrans.Remark,AttenSwipeTrans.Appr_Date ");
                    // With no ELSE, a status code outside I, O, R, A and L gives a NULL AppFlag.
                    sb.Append(" ,CASE AppStatus ");
                    sb.Append(" WHEN 'I' THEN 'In Process' ");
                    sb.Append(" WHEN 'O' THEN 'On Hold' ");
                    sb.Append(" WHEN 'R' THEN 'Rejected'");
                    sb.Append(" WHEN 'A' THEN 'Approved'");
                    sb.Append(" WHEN 'L' THEN 'Lapsed' END AS AppFlag, IsEditable ");
                    break;

                case 3:
                    sb.Append(" SELECT AttenSwipeTrans.TransNo,AttenSwipeTrans.Emp_code, ");
                    sb.Append(" AttenSwipeTrans.FromDate,AttenSwipeTrans.InOutMode, ");
                    sb.Append(" AttenSwipeTrans.InTime,AttenSwipeTrans.OutTime, ");
                    if (mRequestForShift)
                    {
                        sb.Append(" Shifts_curr.ShiftCode As CurrShiftCode, Shifts_curr.InTime As CurrInTime, Shifts_curr.OutTime As CurrOutTime, ");
                        sb.Append(" Shifts_new.ShiftCode As NewShiftCode, Shifts_new.InTime As NewInTime, Shifts_new.OutTime As NewOutTime, ");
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
            // Clearing first makes @Emp_code the first parameter, matching the first '?', which is
            // the Emp_code condition in the WHERE clause.
            mSqlDataSource1.SelectParameters.Clear();
            Parameter p = new Parameter("@Emp_code", TypeCode.Int32, EmpCode.ToString());
            mSqlDataSource1.SelectParameters.Add(p);
            sb.Append(", appr_remark, ");
            // ReqType 2 has no label here, so shift requests get a NULL SWIPETYPE.
            sb.Append(" CASE AttenSwipeTrans.ReqType WHEN 0 THEN 'Swipe' WHEN 1 THEN 'Regularization' WHEN 3 THEN 'OD' END AS SWIPETYPE, ");
            sb.Append(" AttenSwipeTrans.SwipeReqCategoryId, SwipeReqCategory.SwipeReqCategoryName, AttenSwipeTrans.ReqType, ");
            sb.Append(" AttenSwipeTrans.HODEMPCODE,Empinfo.Emp_T_Code, Empinfo.emp_name ");
            sb.Append(" FROM AttenSwipeTrans LEFT JOIN SwipeReqCategory ");
            sb.Append(" ON AttenSwipeTrans.SwipeReqCategoryId = SwipeReqCategory.SwipeReqCategoryId ");
            // Emp_T_Code and emp_name in the select list come from this HOD join, not from the
            // requester; they are NULL when HODEmpCode matches no employee.
            sb.Append(" LEFT JOIN empinfo on AttenSwipeTrans.HODEmpCode = Empinfo.emp_code ");
            // The requester is joined under its own alias so the checker filter appended later
            // applies to the requester rather than the HOD.
            sb.Append(" INNER JOIN Empinfo Emp_EmpInfo on AttenSwipeTrans.Emp_code = Emp_EmpInfo.Emp_code ");
            if (mRequestForShift)
            {
                // These are inner joins, so a shift request whose current or new shift id has no
                // Shifts row is dropped from the list.
                sb.Append(" INNER JOIN Shifts Shifts_curr ");
                sb.Append(" ON AttenSwipeTrans.ShiftId_curr = Shifts_curr.ShiftId INNER JOIN Shifts Shifts_new ");
                sb.Append(" ON AttenSwipeTrans.ShiftId_new = Shifts_new.ShiftId ");
            }
            sb.Append(" WHERE AttenSwipeTrans.Emp_code = ? ");

            if (mRequestForShift)
                sb.Append(" AND AttenSwipeTrans.ReqType=2 ");
            else
                sb.Append(" AND AttenSwipeTrans.ReqType<>2 ");


            // "History" adds no status condition. Any other value adds an AppStatus parameter; for
            // example "On Hold" sets it to 'O', and text matching none of the listed values leaves
            // it without a default value.
            if (reportType != "History")
            {
                sb.Append(" AND AppStatus=?  ");
                Parameter ps2 = new Parameter("@AppStatus", TypeCode.String);
                mSqlDataSource1.SelectParameters.Add(ps2);
                if (reportType == "In Process")
                    ps2.DefaultValue = "I";
                else if (reportType == "On Hold")
                    ps2.DefaultValue = "O";
                else if (reportType == "Rejected")
                    ps2.DefaultValue = "R";
                else if (reportType == "Approved")
                    ps2.DefaultValue = "A";
                else if (reportType == "Lapsed")
                    ps2.DefaultValue = "L";
            }
            // The date parameter is added after the status parameter because its '?' comes later
            // in the text.
            if (dateFilter != "")
            {
                sb.Append(" And AttenSwipeTrans.FromDate >= ? ");
                mSqlDataSource1.SelectParameters.Add("@FilterFromDate", DbType.Date, dateFilter);
            }

            // The alias passed here must match the requester join above.
            sb.Append(TorriTix.GlobalFunctions.SetEmpCheckerFilter("Emp_EmpInfo"));

            sb.Append(" ORDER BY AttenSwipeTrans.FromDate DESC");
            // The command, provider and connection are all set before the source is passed to
            // objDB.
            mSqlDataSource1.SelectCommand = sb.ToString();
            mSqlDataSource1.ProviderName = objDB.ProviderName;
            mSqlDataSource1.ConnectionString = mProvider;
            objDB.GetSqlDataSource(ref mSqlDataSource1);
        }
        #endregion

        /// <summary>
        /// Lists requests routed to approver empCode through the workflow log, with reportType
        /// selecting the log action.
        /// </summary>
        public void GetAdminSqlForHRMobi(SqlDataSource mSqlDataSource, string reportType, string empCode)
        {
            string dateFilter = "";
            var objPayUserSetup = new HRUserSetup.PayslipUserSetUp();
            dateFilter = objPayUserSetup.getWebDataFilter("TimeWebDataFilter", "AttenSWOTDtFilter");

            string appAction = "";
            Parameter p = null;
            Parameter p1 = null;
            Parameter ps = null;
            StringBuilder SqlBuilder = new StringBuilder();

            SqlBuilder.Remove(0, SqlBuilder.Length);

            // Maps the report name to an Action_ID value: Recent gives 0, Approved 2, Rejected 3
            // and Lapsed 4.
            if (reportType == "Recent Applications")
                appAction = "0";
            else if (reportType == "Approved Applications")
                appAction = "2";
            else if (reportType == "Rejected Applications")
                appAction = "3";
            else if (reportType == "Lapsed Applications")
                appAction = "4";

            SqlBuilder.Append(" SELECT empinfo.emp_t_code,empinfo.emp_name,");
            SqlBuilder.Append(" AttenSwipeTrans.App_date,AttenSwipeTrans.FromDate,");
            SqlBuilder.Append(" AttenSwipeTrans.InOutMode,AttenSwipeTrans.InTime,");
            SqlBuilder.Append(" AttenSwipeTrans.OutTime,AttenSwipeTrans.Remark,");
            SqlBuilder.Append(" AttenSwipeTrans.Emp_code,AttenSwipeTrans.TransNo, ");
            SqlBuilder.Append(" AttenSwipeTrans.ReqType, AttenSwipeTrans.SwipeReqCategoryId, ");
            SqlBuilder.Append(" SwipeReqCategory.SwipeReqCategoryName, WorkFlow_Log.Feedback_Apr ");
            // The inner join keeps only requests with a WorkFlow_Log row; a request with several
            // matching log rows appears once per row.
            SqlBuilder.Append(" FROM empinfo INNER JOIN AttenSwipeTrans ");
            SqlBuilder.Append(" ON empinfo.emp_code = AttenSwipeTrans.Emp_code INNER JOIN WorkFlow_Log ");
            SqlBuilder.Append(" ON AttenSwipeTrans.TransNo = WorkFlow_Log.App_ID LEFT JOIN SwipeReqCategory ");
            SqlBuilder.Append(" ON AttenSwipeTrans.SwipeReqCategoryId = SwipeReqCategory.SwipeReqCategoryId ");
            SqlBuilder.Append(" Where WorkFlow_Log.WorkModule_ID = ? ");
            SqlBuilder.Append(" AND WorkFlow_Log.Apr_Emp_Code = ? ");
            if (mRequestForShift)
                SqlBuilder.Append(" AND AttenSwipeTrans.ReqType=2 ");
            else
                SqlBuilder.Append(" AND AttenSwipeTrans.ReqType<>2 ");


            // The parameters are added as module, approver, action and date, the same order as
            // their placeholders.
            p = new Parameter("@WorkModule_ID", DbType.Int32, ((int)WorkFlowRules.Modules.Time_SWOT).ToString());
            p1 = new Parameter("@Apr_Emp_Code", DbType.Int32, empCode);
            mSqlDataSource.SelectParameters.Clear();
            mSqlDataSource.SelectParameters.Add(p);
            mSqlDataSource.SelectParameters.Add(p1);
            // "History" skips the action condition, so every logged action for this approver is
            // listed.
            if (reportType != "History")
            {
                SqlBuilder.Append(" And Action_ID = ? ");
                ps = new Parameter("@Action_ID", DbType.Int32, appAction);
                mSqlDataSource.SelectParameters.Add(ps);
            }
            if (dateFilter != "")
            {
                SqlBuilder.Append(" And AttenSwipeTrans.FromDate >= ? ");
                mSqlDataSource.SelectParameters.Add("@FilterFromDate", DbType.Date, dateFilter);
            }

            SqlBuilder.Append(" Order by AttenSwipeTrans.App_date desc, AttenSwipeTrans.TransNo ");

            mSqlDataSource.SelectCommand = SqlBuilder.ToString();
            mSqlDataSource.ProviderName = objDB.ProviderName;
            mSqlDataSource.ConnectionString = mProvider;
            objDB.GetSqlDataSource(ref mSqlDataSource);
        }

        /// <summary>
        /// Returns the distinct TransNo values of this employee's requests that are locked because
        /// an approver has viewed them, they are flagged not editable, or they are no longer In
        /// Process. It returns null on any exception, so callers must check for null.
        /// </summary>
        public DataSet DataEditable()
        {
            // Prepares the shared mCmd1; its parameter collection is then reused to carry the
            // values to ExecDataSet.
            BraneBex.GetCommand(ref mCmd1);
            sb = new StringBuilder();

            DataSet ds = new DataSet();

            try
            {
                sb.Append(" SELECT distinct AttenSwipeTrans.TransNo ");
                sb.Append(" FROM AttenSwipeTrans, WorkFlow_Log  ");
                sb.Append(" where AttenSwipeTrans.TransNo = WorkFlow_Log.App_ID ");
                sb.Append(" And WorkFlow_Log.WorkModule_ID = ? ");
                sb.Append(" And AttenSwipeTrans.emp_code = ? ");
                sb.Append(" And (WorkFlow_Log.Viewed_Flag='Y' OR AttenSwipeTrans.IsEditable='N' OR AttenSwipeTrans.AppStatus<>'I') ");


                // The parameter names are only labels; OleDb binds by position, so module must be
                // added before employee code.
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@WorkModule_ID", OleDbType.Integer);
                mCmd1.Parameters.Add("@empcode", OleDbType.Integer);

                mCmd1.Parameters["@WorkModule_ID"].Value = Convert.ToInt32(WorkFlowRules.Modules.Time_SWOT);
                mCmd1.Parameters["@empcode"].Value = this.EmpCode;

                mCmd1.CommandText = sb.ToString();

                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return ds;
            }

            catch (Exception)
            {
                ds = null;
                return null;
            }
        }

        /// <summary>
        /// Binds a query for one shift row. By default it finds the employee's shift assignment in
        /// force on mDate; with getFromShiftMaster it reads the shift pShiftId straight from
        /// Shifts.
        /// </summary>
        public void getShiftDetails(ref SqlDataSource mSqlDataSource, string mEmp_Code, string mDate, bool getFromShiftMaster = false, int pShiftId = 0)
        {
            BraneBex.GetCommand(ref mCmd1);
            try
            {
                sb = new StringBuilder();

                mSqlDataSource.SelectParameters.Clear();
                // The subquery picks the latest ShiftTrans date on or before mDate. For example,
                // with assignments dated the 1st and the 15th and mDate on the 20th, the 15th row
                // is used; a date before the first assignment returns no rows.
                if (!getFromShiftMaster)
                {
                    sb.Append(" SELECT Shifts.ShiftId, Shifts.ShiftCode, Shifts.InTime, Shifts.OutTime, ");
                    sb.Append(" AltShifts.ShiftId AS AltShiftId, AltShifts.ShiftCode AS AltShiftCode, ");
                    sb.Append(" AltShifts.InTime AS AltInTime, AltShifts.OutTime AS AltOutTime, AltShiftDays, ");
                    sb.Append(" Shifts.nightshift, Shifts.NShiftCutOff ");
                    switch (WebConnection.BraneBex.GDatabaseType)
                    {
                        // Type 3 takes the table alias without AS, while the other types use AS.
                        case 3://for oracle db
                            sb.Append(" FROM Shifts, Shifts AltShifts, ShiftTrans ");
                            break;
                        case 1:
                        case 2:
                        case 4:
                            sb.Append(" FROM Shifts, Shifts AS AltShifts, ShiftTrans ");
                            break;
                    }
                    sb.Append(" WHERE Shifts.ShiftId = ShiftTrans.ShiftId AND ");
                    // Shifts is joined a second time through SaturdayShiftId to return the
                    // alternate shift with its own columns.
                    sb.Append(" AltShifts.ShiftId = ShiftTrans.SaturdayShiftId ");
                    sb.Append(" AND ShiftTrans.emp_code = ? AND ShiftTrans.Dt = ");
                    sb.Append(" (SELECT MAX(Dt) FROM ShiftTrans WHERE Dt <= ? AND emp_code = ? ) ");

                    // The employee code is added twice because both the outer query and the
                    // subquery hold an emp_code placeholder, giving the order employee, date,
                    // employee.
                    mSqlDataSource.SelectParameters.Add("@emp_code", TypeCode.Int32, mEmp_Code);
                    mSqlDataSource.SelectParameters.Add("@date", TypeCode.DateTime, mDate);
                    mSqlDataSource.SelectParameters.Add("@emp_code1", TypeCode.Int32, mEmp_Code);
                }
                else if (getFromShiftMaster)
                {
                    sb.Append(" SELECT Shifts.ShiftId, Shifts.ShiftCode, Shifts.InTime, Shifts.OutTime, ");
                    // This branch returns AltShiftDays as 0 and no Alt shift columns, so consumers
                    // cannot read alternate-shift fields from it.
                    sb.Append(" 0 AS AltShiftDays, Shifts.nightshift, Shifts.NShiftCutOff ");
                    sb.Append(" FROM Shifts ");
                    sb.Append(" WHERE  Shifts.ShiftId = ? ");

                    mSqlDataSource.SelectParameters.Add("@ShiftId", TypeCode.Int32, Convert.ToString(pShiftId));
                }
                mSqlDataSource.SelectCommand = sb.ToString();
                mSqlDataSource.ProviderName = objDB.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                objDB.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception ex)
            {
                TorriTix.GlobalFunctions.gException = ex;
            }
        }
    }
}
