/*
 * Copies the numeric value of each matched punch's login-user field into a chosen DailyAtten
 * column inside one transaction. UpdateUpdateUIDDataToAF8Flag first selects DailyAtten rows whose
 * InTime equals an Attendence entry for the same employee and date within the range. It then runs
 * one parameterized update per row, keyed by srno, reusing the shared command, builder and
 * database object for both steps. The enum and the delegate only declare values and a signature.
 */
using PelriZa;
using System;
using System.Data;
using System.Text;
using System.Text.RegularExpressions;
using System.Linq;
using WebConnection;
using System.Data.OleDb;
using Microsoft.VisualBasic;
using BridaFen;

namespace ValsaRel
{
    public partial class DailyAttendance
    {
        /// <summary>
        /// Each member has an explicit integer, so its numeric value does not shift if members are
        /// reordered or added.
        /// </summary>
        public enum Source
        {
            WinApiServices = 1,
            SwipeReq = 2,
            MobileSelfi = 3,
            FaceCapture = 4,
            FaceCaptureManual = 5,
            ShortLeave = 6
        }

        /// <summary>
        /// Returns true after commit when the select finds no rows or every row has been processed.
        /// Returns false after rollback when the column name is rejected or any step outside the
        /// per-row loop throws. The column check runs only once rows exist, so an empty range
        /// commits and returns true whatever strAFColumn holds.
        /// </summary>
        public bool UpdateUpdateUIDDataToAF8Flag(string fromDate, string ToDate, string mFilter = "", string strEmpStatus = "", string strAFColumn = "")
        {
            BraneBex.GetCommand(ref mCmd1);
            sb = new StringBuilder();
            DataSet ds = null;

            try
            {
                objDB.BeginTrans();

                sb.Append(" Select	DailyAtten.srno, Attendence.emp_code, Attendence.dt, Attendence.EntryDateTime, LoginSysUser ");
                sb.Append(" FROM Attendence ");
                sb.Append(" Inner Join DailyAtten On DailyAtten.emp_code = Attendence.emp_code ");
                sb.Append(" And DailyAtten.dt = Attendence.dt ");
                sb.Append(" And DailyAtten.InTime = Attendence.EntryDateTime ");
                sb.Append(" Inner Join empinfo On empinfo.emp_code = DailyAtten.emp_code ");
                // The two ? placeholders are positional, so @dtFrom and @dtTo must be added in
                // this order; mFilter is appended as raw SQL after them and needs its own leading
                // AND.
                sb.Append(" WHERE 1=1 and attendence.dt >= ? AND attendence.dt <= ? ");
                sb.Append(mFilter);

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@dtFrom", OleDbType.Date);
                mCmd1.Parameters.Add("@dtTo", OleDbType.Date);
                mCmd1.Parameters["@dtFrom"].Value = Convert.ToString(fromDate);
                mCmd1.Parameters["@dtTo"].Value = Convert.ToString(ToDate);

                mCmd1.CommandText = sb.ToString();
                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                if (ds != null)
                {
                    if (ds.Tables.Count > 0)
                    {
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            // The column name is concatenated into the SQL rather than bound, so
                            // it may contain only letters, digits, underscores, dots and square
                            // brackets, e.g. "DailyAtten.AF8" or "[AF8]"; anything else aborts the
                            // whole run.
                            if (string.IsNullOrEmpty(strAFColumn) || !Regex.IsMatch(strAFColumn, @"^[\w\.\[\]]+$"))
                            {
                                objDB.RollbackTrans(true);
                                return false;
                            }

                            sb = new StringBuilder();
                            sb.Clear();

                            sb.Append(" Update DailyAtten Set " + strAFColumn + " = ? Where Srno = ? ");
                            mCmd1.CommandText = sb.ToString();

                            mCmd1.Parameters.Clear();
                            mCmd1.Parameters.Add("@AF8", OleDbType.Double);
                            mCmd1.Parameters.Add("@srno", OleDbType.Integer);

                            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                            {
                                // A row whose conversion or update throws is skipped and the loop
                                // continues, so one bad row does not undo the others.
                                try
                                {
                                    // Conversion.Val reads the leading number of the text and
                                    // yields 0 for empty or non-numeric text, so "12ab" stores 12.
                                    mCmd1.Parameters["@AF8"].Value = Convert.ToDouble(Conversion.Val(Convert.ToString(ds.Tables[0].Rows[i]["LoginSysUser"])));
                                    mCmd1.Parameters["@srno"].Value = Convert.ToInt32(Convert.ToString(ds.Tables[0].Rows[i]["srno"]));

                                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                                }
                                catch (Exception exTrans)
                                {

                                }
                            }
                        }
                    }
                }

                objDB.CommitTrans(true);
                return true;
            }
            catch (Exception ex)
            {
                objDB.RollbackTrans(true);
                return false;
            }
        }

        #region "Schedule Overnight Attendance Sync/Generation"

        /// <summary>
        /// Describes a method that takes a date range, a filter and an employee status and returns
        /// bool, so such a method can be held and invoked through an instance of this type.
        /// </summary>
        private delegate bool EffectiveHoursGenerationInvoker(string fromDate, string todate, string mFilter, string strEmpstatus);

        #endregion Schedule Overnight Attendance Sync/Generation
    }
}
