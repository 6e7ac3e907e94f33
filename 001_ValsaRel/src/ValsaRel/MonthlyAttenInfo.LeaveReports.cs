/*
 * Deletes generated monthly attendance and leave adjustment data, and builds leave reports for one
 * employee. DeleteReconciliation_OLD and DeleteMonthlyAtten_New remove rows by date range or by
 * month, the latter inside a transaction. FillProcessDtMonths reads a month's two date ranges from
 * the Month table. GetLeaveBalanceSummaryReport and LeaveRegisterReportAllEmp first look up the
 * employee's leave year in leave_mast and run their report query only when one covers the
 * requested period. All methods share mCmd1 and objDB: they call GetCommand, replace CommandText,
 * clear Parameters and add them in the order of the ? markers, because placeholders are
 * positional.
 */
using System;
using System.Linq;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.Common;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Data;
using Microsoft.VisualBasic;
using PelriZa;
using WebConnection;
using System.Runtime.CompilerServices;
using TorriTix;
using PelriZa.Interface;
namespace ValsaRel
{
    public partial class MonthlyAttenInfo
    {
        #region data members
        private delegate bool MonthlySummaryGenerationInvoker(int pMnthYear, DateTime pFromDate, DateTime pToDate, string pFilter);
        #endregion

        #region function DeleteReconciliation
        /// <summary>
        /// "All" deletes every LeaveAdjTrans row. "Period" deletes only rows carrying the three
        /// generated appr_remark values and dated in the range. Any other value deletes nothing.
        /// The statements run through ExecNonQuery without BeginTrans, so each delete stands on its
        /// own. The dates are parsed with Convert.ToDateTime under the current culture, and a
        /// string it cannot parse throws to the caller.
        /// </summary>
        public void DeleteReconciliation_OLD(string ReconType, string FromDate, string Todate)
        {
            DateTime dtFrom, dtto;
            BraneBex.GetCommand(ref mCmd1);
            StringBuilder msb = new StringBuilder();
            if (ReconType == "All")
            {
                msb.Clear();
                msb.Append(" Delete from LeaveAdjTrans ");
                mCmd1.CommandText = msb.ToString();
                mCmd1.Parameters.Clear();

                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
            }
            else if (ReconType == "Period")
            {

                dtFrom = Convert.ToDateTime(FromDate);


                // One day is added and the upper bound is exclusive (Appr_Date < ?), so rows at
                // any time on the last day are included: a Todate of day 10 gives a bound of day
                // 11 at 00:00.
                dtto = Convert.ToDateTime(Todate).AddDays(1);
                msb.Clear();
                // For Monthly Incr
                msb.Append(" Delete from LeaveAdjTrans where appr_remark='Monthly Incr Added' ");
                switch (BraneBex.GDatabaseType)
                {
                    case 2:
                        msb.Append(" and Appr_Date>= ? ");
                        msb.Append(" and Appr_Date< ? ");
                        break;
                    case 4:

                        msb.Append(" and Appr_Date>= ? ");
                        msb.Append(" and Appr_Date< ? ");
                        break;
                    case 3:
                        msb.Append(" and Appr_Date>= ? ");
                        msb.Append(" and Appr_Date< ? ");
                        break;
                }
                mCmd1.CommandText = msb.ToString();
                mCmd1.Parameters.Clear();

                mCmd1.Parameters.Add("@FromDate", OleDbType.Date).Value = dtFrom;

                mCmd1.Parameters.Add("@ToDate", OleDbType.Date).Value = dtto;

                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                msb.Clear();
                // For Admin
                msb.Append(" Delete from LeaveAdjTrans where appr_remark='Monthly Adjustments posted' ");
                switch (BraneBex.GDatabaseType)
                {
                    case 2:
                        msb.Append(" and Appr_Date>= ? ");
                        msb.Append(" and Appr_Date< ? ");
                        break;
                    case 4:
                        msb.Append(" and Appr_Date>= ? ");
                        msb.Append(" and Appr_Date< ? ");
                        break;
                    case 3:
                        msb.Append(" and Appr_Date>= ? ");
                        msb.Append(" and Appr_Date< ? ");
                        break;
                }
                mCmd1.CommandText = msb.ToString();
                mCmd1.Parameters.Clear();

                mCmd1.Parameters.Add("@FromDate", OleDbType.Date).Value = dtFrom;
                mCmd1.Parameters.Add("@ToDate", OleDbType.Date).Value = dtto;
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                msb.Clear();
                // For Attendance
                msb.Append(" Delete from LeaveAdjTrans where appr_remark='Leave Adjusted while process' ");
                switch (BraneBex.GDatabaseType)
                {
                    case 2:
                        msb.Append(" and Appr_Date>= ? ");
                        msb.Append(" and Appr_Date< ? ");
                        break;
                    case 4:
                        msb.Append(" and Appr_Date>= ? ");
                        msb.Append(" and Appr_Date< ? ");
                        break;
                    case 3:
                        msb.Append(" and Appr_Date>= ? ");
                        msb.Append(" and Appr_Date< ? ");
                        break;
                }
                mCmd1.CommandText = msb.ToString();
                mCmd1.Parameters.Clear();

                mCmd1.Parameters.Add("@FromDate", OleDbType.Date).Value = dtFrom;
                mCmd1.Parameters.Add("@ToDate", OleDbType.Date).Value = dtto;
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
            }
        }
        #endregion
        #region function DeleteMonthlyAtten
        /// <summary>
        /// Deletes the month's MonthlyAtten rows for employees with checker 'Y' who also pass
        /// mFilterCond. For web payroll databases it also releases their LeaveAdjTrans rows for
        /// that month. Both statements share one transaction. Returns true after the commit; on any
        /// exception it rolls both back, stores the exception in ex and returns false.
        /// </summary>
        public bool DeleteMonthlyAtten_New(string mFilterCond)
        {
            bool valueRet = false;

            try
            {
                BraneBex.GetCommand(ref mCmd1);

                sb = new StringBuilder();

                objDB.BeginTrans();

                sb.Append(" Delete FROM MonthlyAtten WHERE emp_code IN ( ");
                sb.Append(" SELECT empinfo.emp_code FROM empinfo ");
                sb.Append(" WHERE empinfo.checker='Y' ");

                // mFilterCond is placed inside the empinfo subquery, so it must hold conditions on
                // empinfo beginning with AND. It must contain no ? marker, since only the
                // mnth_year parameter is bound. An empty string selects every checked employee.
                if (mFilterCond != "")
                {
                    sb.Append(mFilterCond);
                }

                sb.Append(" ) ");
                sb.Append(" AND mnth_year=? ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();

                mCmd1.Parameters.Add("@mnth_year", OleDbType.Integer);
                mCmd1.Parameters["@mnth_year"].Value = mnth_year;

                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                if (IsWebPayrollDB)
                {
                    sb.Clear();

                    // Sets mnth_year to NULL rather than deleting the rows. It leaves alone the
                    // three generated remarks that DeleteReconciliation_OLD deletes, so only other
                    // adjustments lose their month link.
                    sb.Append(" UPDATE LeaveAdjTrans SET mnth_year = NULL WHERE ");
                    sb.Append(" emp_code in (SELECT empinfo.emp_code FROM empinfo ");
                    sb.Append(" WHERE empinfo.checker='Y' ");

                    if (mFilterCond != "")
                    {
                        sb.Append(mFilterCond);
                    }

                    sb.Append(" ) ");

                    sb.Append(" AND mnth_year = ? ");
                    sb.Append(" AND Appr_Remark NOT IN ('Monthly Incr Added', 'Monthly Adjustments posted','Leave Adjusted while process') ");
                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();

                    mCmd1.Parameters.Add("@mnth_year", OleDbType.Integer);
                    mCmd1.Parameters["@mnth_year"].Value = mnth_year;

                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                }

                objDB.CommitTrans(true);
                valueRet = true;
                return valueRet;
            }
            catch (Exception e)
            {
                objDB.RollbackTrans(true);
                ex = e;
                return valueRet;
            }
        }
        #endregion
        #region function FillProcessDtMonths
        /// <summary>
        /// ForMonth is a four-digit year followed by the month; Substring(4) takes all remaining
        /// digits, so a one- or two-digit month parses the same. AddDaysDiff is the day count from
        /// DTto to DtTo1, and DeductDaysDiff the count from DTFrom to DtFrom1. Both are positive
        /// when the second date is later, so DTto on day 25 and DtTo1 on day 28 give 3.
        /// </summary>
        public void FillProcessDtMonths(int ForMonth, ref int AddDaysDiff, ref int DeductDaysDiff)
        {
            BraneBex.GetCommand(ref mCmd1);
            DbDataReader dr = null;
            DateTime FromDate = new DateTime();
            DateTime ToDate = new DateTime();
            try
            {
                sb = new StringBuilder();

                sb.Append(" Select  DTFrom,DtFrom1,DTto,DtTo1 ");
                sb.Append(" From Month ");
                sb.Append(" Where year = ? ");
                sb.Append(" AND mnth = ? ");

                mCmd1.CommandText = sb.ToString();

                mCmd1.Parameters.Clear();

                mCmd1.Parameters.Add("@year", OleDbType.Integer).Value = Convert.ToInt32(Convert.ToString(ForMonth).Substring(0, 4));
                mCmd1.Parameters.Add("@mnth", OleDbType.Integer).Value = Convert.ToInt32(Convert.ToString(ForMonth).Substring(4));

                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (dr != null)
                {
                    if (dr.HasRows)
                    {
                        dr.Read();
                        // A NULL column becomes an empty string here, which Convert.ToDateTime
                        // rejects; the exception is then stored in ex and the ref outputs stay
                        // unchanged.
                        FromDate1 = Convert.ToDateTime(dr["DtFrom1"] + "");
                        ToDt1 = Convert.ToDateTime(dr["DtTo1"] + "");
                        FromDate = Convert.ToDateTime(dr["DTFrom"] + "");
                        ToDate = Convert.ToDateTime(dr["DTto"] + "");


                    }
                    AddDaysDiff = Convert.ToInt32(DateAndTime.DateDiff("d", ToDate, ToDt1,
                         Microsoft.VisualBasic.FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1));

                    DeductDaysDiff = Convert.ToInt32(DateAndTime.DateDiff("d", FromDate, FromDate1,
                        Microsoft.VisualBasic.FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1));
                }
                dr.Close();

            }
            catch (Exception e)
            {
                ex = e;
            }
            finally
            {
                // Closes the reader even when an exception left it open.
                if (dr != null)
                {
                    if (!dr.IsClosed)
                    {
                        dr.Close();
                    }
                }
            }
        }
        #endregion

        #region function GetLeaveBalanceSummaryReport
        /// <summary>
        /// Generate Leave Balance Summary Report
        /// </summary>
        /// <param name="FilterCondition">Filter Condition</param>
        /// <returns>Function returns Leave Balance Summary (Datatable)</returns>
        private DataTable GetLeaveBalanceSummaryReport(string FilterCondition, int EmpCode, int pFromMnthYear, int pToMnthYear, string pLeaveType)
        {
            // Stays null, and is returned as null, when no leave year matches or an exception
            // occurs.
            DataTable dataTable = null;
            DataSet dsReport = null;
            BraneBex.GetCommand(ref mCmd1);
            int mFromPeriod = 0;
            int mToPeriod = 0;

            DbDataReader mDr = null;
            Boolean vResult = false;
            try
            {
                string u_id = string.Empty;
                // A fresh 32-character hex token for each call. It is written with the temp row,
                // filters LeaveBalanceSummary, and identifies the temp row for deletion
                // afterwards.
                u_id = Guid.NewGuid().ToString().Replace("-", "");

                sb = new StringBuilder();

                // A leave year qualifies only if it spans the whole request, with year1 <=
                // pFromMnthYear and year2 >= pToMnthYear; only the first row returned is used.
                sb.Append(" select year1, year2 from leave_mast where emp_code = ? and year1<= ? and year2>= ?  ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();

                mCmd1.Parameters.Add("@EmpCode", OleDbType.Integer).Value = EmpCode;
                mCmd1.Parameters.Add("@FromMnthYear", OleDbType.Integer).Value = pFromMnthYear;
                mCmd1.Parameters.Add("@ToMnthYear", OleDbType.Integer).Value = pToMnthYear;

                mDr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                if (mDr != null)
                {
                    if (mDr.HasRows)
                    {
                        mDr.Read();
                        mFromPeriod = Convert.ToInt32(mDr["year1"] + "");
                        mToPeriod = Convert.ToInt32(mDr["year2"] + "");
                        vResult = true;
                    }

                    mDr.Close();
                }

                if (vResult)
                {
                    sb = new StringBuilder();

                    sb.Append(" INSERT INTO temptblLeaveBalanceSummary(UserID, FromMnthYear, ToMnthYear, U_ID) ");
                    sb.Append(" VALUES(?, ?, ?, ?) ");

                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();

                    // The temp row stores EmpCode under UserID, together with the leave year
                    // bounds rather than the requested ones.
                    mCmd1.Parameters.Add("@UserID", OleDbType.Integer).Value = EmpCode;
                    mCmd1.Parameters.Add("@FromMnthYear", OleDbType.Integer).Value = mFromPeriod;
                    mCmd1.Parameters.Add("@ToMnthYear", OleDbType.Integer).Value = mToPeriod;
                    mCmd1.Parameters.Add("@U_ID", OleDbType.VarChar).Value = u_id;

                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                    sb = new StringBuilder();

                    sb.Append(" SELECT LeaveBalanceSummary.U_ID, empinfo.emp_T_code, empinfo.emp_name, LeaveBalanceSummary.LeaveOrder, ");
                    sb.Append(" LeaveBalanceSummary.LeaveType, LeaveBalanceSummary.Open_Leave, LeaveBalanceSummary.Incr_Leave, ");
                    sb.Append(" LeaveBalanceSummary.Credit_Leave, LeaveBalanceSummary.Used_Leave, LeaveBalanceSummary.Ench_Leave, ");
                    sb.Append(" LeaveBalanceSummary.Bal_Leave, LeaveBalanceSummary.emp_code, LeaveBalanceSummary.year1, LeaveBalanceSummary.year2 ");
                    sb.Append(" FROM LeaveBalanceSummary INNER JOIN empinfo ");
                    sb.Append(" ON LeaveBalanceSummary.emp_code = empinfo.emp_code ");
                    sb.Append(" WHERE 1=1 ");

                    // FilterCondition is appended as is after WHERE 1=1. It must begin with AND
                    // and contain no ? marker, or the four bound parameters below would shift.
                    if (FilterCondition != "")
                    {
                        sb.Append(FilterCondition);
                    }

                    if (pLeaveType != "")
                    {
                        sb.Append(" AND LeaveBalanceSummary.LeaveType IN(");
                        // pLeaveType is a comma-separated list; it is split here and turned into
                        // the IN list by GlobalFunctions.ConvertToSingleQuoteString.
                        sb.Append(GlobalFunctions.ConvertToSingleQuoteString(pLeaveType.Split(',').ToList<string>()));
                        sb.Append(") ");
                    }

                    // These markers are bound in order to pFromMnthYear, pToMnthYear, u_id and
                    // EmpCode.
                    sb.Append(" AND LeaveBalanceSummary.year1 <= ? AND LeaveBalanceSummary.year2 >= ? AND LeaveBalanceSummary.u_id = ? ");
                    sb.Append(" AND LeaveBalanceSummary.emp_code = ?  ");

                    sb.Append(" ORDER BY LeaveBalanceSummary.LeaveOrder ");

                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();

                    mCmd1.Parameters.Add("@year1", OleDbType.Integer).Value = pFromMnthYear;

                    mCmd1.Parameters.Add("@year2", OleDbType.Integer).Value = pToMnthYear;

                    mCmd1.Parameters.Add("@u_id", OleDbType.VarChar).Value = u_id;

                    mCmd1.Parameters.Add("@empcode", OleDbType.Integer).Value = EmpCode;

                    dataTable = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));

                    sb.Clear();
                    // Removes this call's temp row by UserID and U_ID, leaving rows written by
                    // other calls in place.
                    sb.Append(" DELETE FROM temptblLeaveBalanceSummary WHERE UserID = ? AND U_ID = ? ");

                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();

                    mCmd1.Parameters.Add("@UserID", OleDbType.Integer).Value = EmpCode;
                    mCmd1.Parameters.Add("@U_ID", OleDbType.VarChar).Value = u_id;

                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                }
                return dataTable;
            }
            catch (Exception)
            {
                return dataTable;
            }
            finally
            {
                if (mDr != null)
                {
                    if (!mDr.IsClosed) mDr.Close();
                }
            }
        }
        #endregion
        #region function GetLeaveRegisterReportAllEmp
        /// <summary>
        /// Generate Leave Register Report
        /// </summary>
        /// <param name="mFromPeriod">From Date</param>

        /// <param name="mToPeriod">To Date</param>
        /// <param name="mEmp_Code">Employee Code</param>
        /// <param name="mLeaveType">Leave Type</param>
        /// <returns>Function returns Leave Register Report (Datatable)</returns>
        private DataTable LeaveRegisterReportAllEmp(int mFromPeriod, int mToPeriod, int mEmp_Code, string mLeaveType, string SLHalfMode)
        {
            // Returns rows only for mEmp_Code. The result is null when no leave_mast row covers
            // mFromPeriod to mToPeriod, or on an exception.
            DbDataReader dr = null;
            try
            {
                DataTable dataTable = null;
                DataSet dsReport = null;
                StringBuilder sb = null;
                DateTime FromDate;
                DateTime ToDate;
                int mFromPeriod1 = 0;
                int mToPeriod1 = 0;

                bool mcond = false;

                BraneBex.GetCommand(ref mCmd1);

                mCmd1.Parameters.Clear();
                sb = new StringBuilder();

                sb.Append(" select year1, year2 from leave_mast where emp_code = ? and year1<= ? and year2>= ?  ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();

                mCmd1.Parameters.Add("@EmpCode", OleDbType.Integer).Value = mEmp_Code;
                mCmd1.Parameters.Add("@FromMnthYear", OleDbType.Integer).Value = mFromPeriod;
                mCmd1.Parameters.Add("@ToMnthYear", OleDbType.Integer).Value = mToPeriod;

                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                if (dr != null)
                {
                    if (dr.HasRows)
                    {
                        dr.Read();
                        mFromPeriod1 = Convert.ToInt32(dr["year1"] + "");
                        mToPeriod1 = Convert.ToInt32(dr["year2"] + "");

                        mcond = true;
                    }

                    dr.Close();
                }

                if (mcond)
                {
                    // year1 and year2 are year-month numbers (a four-digit year, then a two-digit
                    // month). The range runs from the first day of the start month at 00:00 to the
                    // last second of the end month.
                    FromDate = new DateTime(Convert.ToInt32(mFromPeriod1.ToString().Substring(0, 4)), Convert.ToInt32(mFromPeriod1.ToString().Substring(4, 2)), 1, 0, 0, 0);
                    ToDate = new DateTime(Convert.ToInt32(mToPeriod1.ToString().Substring(0, 4)), Convert.ToInt32(mToPeriod1.ToString().Substring(4, 2)), 1, 0, 0, 0);
                    // Adding a month to the first day and stepping back one day gives the month's
                    // last day: 30 for month 04, and 28 or 29 for month 02. The next line moves it
                    // to 23:59:59.
                    ToDate = ToDate.AddMonths(1).AddDays(-1);
                    ToDate = new DateTime(ToDate.Year, ToDate.Month, ToDate.Day, 23, 59, 59);

                    sb.Clear();
                    sb.Append(" SELECT LeaveRegisterOpBal.Emp_code, empinfo.Emp_T_Code,empinfo.Emp_name, ");
                    sb.Append(" LeaveRegisterOpBal.AttenType,AttenTypeMaster.UserAttenType, ");
                    // With SLHalfMode "1", the SL opening balance and summed credits are doubled,
                    // so an opening of 3.5 shows as 7; other types are unchanged.
                    if (SLHalfMode == "1")
                    {
                        sb.Append(" CASE LeaveRegisterOpBal.AttenType WHEN 'SL' THEN LeaveRegisterOpBal.OpeningBal * 2 Else LeaveRegisterOpBal.OpeningBal End OpeningBal, ");
                    }
                    else
                    {
                        sb.Append(" LeaveRegisterOpBal.OpeningBal, ");
                    }
                    sb.Append(" SUM(LeaveRegister.consumedDays) ConsumedDays , ");
                    if (SLHalfMode == "1")
                    {
                        sb.Append("CASE LeaveRegisterOpBal.AttenType WHEN 'SL' THEN (SUM(LeaveRegister.creditDays) * 2) Else  SUM(LeaveRegister.creditDays) END CreditDays  ");
                    }
                    else
                    {
                        sb.Append(" SUM(LeaveRegister.creditDays) CreditDays  ");
                    }


                    // The left join keeps every opening-balance row even without register entries.
                    // The date condition sits in the ON clause, so entries outside the range drop
                    // out without removing the opening row.
                    sb.Append(" From LeaveRegisterOpBal Left Join LeaveRegister  ");
                    sb.Append(" ON LeaveRegisterOpBal.Emp_code=LeaveRegister.Emp_Code  ");
                    sb.Append(" AND LeaveRegisterOpBal.AttenType=LeaveRegister.AttenType ");
                    sb.Append(" AND LeaveRegister.frmDt >= ? AND LeaveRegister.toDt <=?  ");
                    sb.Append(" LEFT JOIN AttenTypeMaster ");

                    sb.Append(" ON LeaveRegisterOpBal.AttenType = AttenTypeMaster.SpineType And AttenTypeMaster.DefaultFlag ='Y' ");
                    sb.Append(" INNER JOIN Empinfo  ");
                    sb.Append(" ON LeaveRegisterOpBal.emp_code = empinfo.emp_code  ");
                    sb.Append(" WHERE LeaveRegisterOpBal.year1 >= ? And LeaveRegisterOpBal.Year2 <= ? ");
                    sb.Append(" AND LeaveRegisterOpBal.emp_code = ? ");
                    if (mLeaveType != "")
                    {
                        sb.Append(" AND LeaveRegisterOpBal.AttenType =? ");
                    }
                    sb.Append(" GROUP BY LeaveRegisterOpBal.emp_code, LeaveRegisterOpBal.AttenType,AttenTypeMaster.UserAttenType,LeaveRegisterOpBal.OpeningBal, empinfo.emp_name,  ");
                    sb.Append(" EmpInfo.emp_T_code, LeaveRegisterOpBal.DispOrder ");
                    // SUM over no joined rows is NULL, so a type with no entries in the range
                    // stays only if its opening balance is non-zero: opening 5 with no entries
                    // stays, and opening 0 with no entries is dropped.
                    sb.Append(" Having((OpeningBal <> 0 And SUM(LeaveRegister.consumedDays) Is NULL) Or SUM(LeaveRegister.consumedDays) Is Not Null)  ");
                    sb.Append(" ORDER BY LeaveRegisterOpBal.emp_code,LeaveRegisterOpBal.DispOrder  ");

                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();

                    // Added in the order of the ? markers: the two dates in the join, the two year
                    // bounds, the employee, and the leave type when one is given.
                    mCmd1.Parameters.Add("@frmDt", OleDbType.Date).Value = FromDate;
                    mCmd1.Parameters.Add("@toDt", OleDbType.Date).Value = ToDate;
                    mCmd1.Parameters.Add("@year1", OleDbType.Integer).Value = mFromPeriod1;
                    mCmd1.Parameters.Add("@year2", OleDbType.Integer).Value = mToPeriod1;
                    mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = mEmp_Code;

                    if (mLeaveType != "")
                    {
                        mCmd1.Parameters.Add("@AttenType", OleDbType.VarChar).Value = mLeaveType;
                    }

                    dsReport = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                    dataTable = GlobalFunctions.getDataTable(dsReport);
                }

                return dataTable;

            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                if (dr != null)
                {
                    if (!dr.IsClosed) dr.Close();
                }
            }
        }
        #endregion

    }
}
