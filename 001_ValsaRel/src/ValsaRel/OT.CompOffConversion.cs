/*
 * Records overtime approval for an employee's day and turns approved hours into a leave
 * adjustment, working against the DailyAtten, OTApprovalExtn, LeaveReasons, month and
 * LeaveAdjTrans tables. All methods share the class fields mCmd1 (command), sb (SQL text) and
 * objDB (database helper), so each method rebuilds both the text and the parameters before every
 * statement. Approval stores Y/N flags on the day, calls DailyAttendance to recalculate it and
 * then locks it. Conversion writes hours into setting-named DailyAtten columns inside one
 * transaction, sums the pay month's CO-plus minutes and books them as a negative LeaveAdjTrans
 * entry counted in whole and half days. The remaining methods build workflow display text,
 * category lists and monthly OT/CO totals, and GetFinalOTHrs applies the minimum-OT rule to hours
 * written as hours.minutes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using Microsoft.VisualBasic;
using System.Text;
using System.Web;
using System.Web.UI;
using WebConnection;
using PelriZa.Interface;
using TorriTix;
using System.Web.UI.WebControls;
using System.Data.Common;
using SpineWorkFlow;
namespace ValsaRel
{
    public partial class OT
    {

        #region METHODE

        /// <summary>
        /// Runs three steps in a fixed order for one employee and day: store the approval flags,
        /// ask DailyAttendance to recalculate the day, then set Daylock = 1. The lock comes last,
        /// after the recalculation call. No transaction is opened here, so if a later step throws,
        /// the earlier updates are not undone by this method. It returns false on any exception and
        /// true otherwise.
        /// </summary>
        public bool UpdateOTApprovInDailyAttenHR(Int32 mEmp_Code, DateTime mForDt, DateTime mDateTime, bool InOTApprov, bool OutOTApprov)
        {
            try
            {
                // GetCommand fills the shared mCmd1 field by reference. The same command object is
                // reused for both UPDATE statements below.
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();

                sb.Append(" UPDATE DailyAtten SET ");
                // The placeholders are positional OLE DB '?' markers. The parameters must be added
                // in exactly this order (InOTApprov, OutOTApprov, emp_code, Dt), because their
                // names are only used to look them up and play no part in matching.
                sb.Append(" InOTApprov = ?, OutOTApprov = ? ");
                sb.Append(" WHERE emp_code = ? AND Dt = ?");

                mCmd1.CommandText = sb.ToString();

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@InOTApprov", System.Data.OleDb.OleDbType.VarChar);
                mCmd1.Parameters.Add("@OutOTApprov", System.Data.OleDb.OleDbType.VarChar);
                mCmd1.Parameters.Add("@emp_code", System.Data.OleDb.OleDbType.Integer);
                mCmd1.Parameters.Add("@Dt", System.Data.OleDb.OleDbType.Date);

                // The boolean flags are stored as the single characters "Y" and "N", not as bit
                // values.
                if (InOTApprov)
                {
                    mCmd1.Parameters["@InOTApprov"].Value = "Y";
                }
                else
                {
                    mCmd1.Parameters["@InOTApprov"].Value = "N";
                }

                if (OutOTApprov)
                {
                    mCmd1.Parameters["@OutOTApprov"].Value = "Y";
                }
                else
                {
                    mCmd1.Parameters["@OutOTApprov"].Value = "N";
                }

                mCmd1.Parameters["@emp_code"].Value = mEmp_Code;
                mCmd1.Parameters["@Dt"].Value = mForDt;

                // Only the statement text and its parameter collection are handed to objDB, so
                // anything else set on mCmd1 plays no part in running it.
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                //----Try Update Attendance
                DailyAttendance objDA = new DailyAttendance(mProvider);
                // The recalculation runs after the flags are written and before the day is locked.
                // Its result is ignored, and it is passed an empty string and two nulls for its
                // remaining arguments.
                objDA.UpdateDailyAttendance2015(mEmp_Code, mForDt, "", mDateTime, null, null);

                //----Lock After Approval
                sb.Clear();

                sb.Append(" UPDATE DailyAtten SET Daylock = 1 ");
                sb.Append(" WHERE emp_code = ? AND Dt = ?");

                mCmd1.CommandText = sb.ToString();

                // The parameters are cleared and rebuilt because the lock statement has only two
                // placeholders. Leaving the four earlier parameters in place would shift every
                // positional value.
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@emp_code", System.Data.OleDb.OleDbType.Integer);
                mCmd1.Parameters.Add("@Dt", System.Data.OleDb.OleDbType.Date);

                mCmd1.Parameters["@emp_code"].Value = mEmp_Code;
                mCmd1.Parameters["@Dt"].Value = mForDt;

                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                return true;

            }
            catch (Exception)
            {
                return false;
            }
        }


        /// <summary>
        /// Builds the label-to-value pairs that the workflow screen shows for one OT request,
        /// reading App_date, ReqDt, EmpCode, the actual and employee-entered OT fields, and Remark.
        /// It also replaces dFilter with a one-entry map from the "OT Date" label to "Frdt". Most
        /// values already contain HTML tags such as &lt;b&gt; and &lt;/br&gt;. Only Remark is
        /// HTML-encoded. It returns null if any step throws, and in that case dFilter may not have
        /// been replaced.
        /// </summary>
        private Dictionary<string, string> GetWorkFlowAppDetails(ref Dictionary<string, string> dFilter)
        {
            string Shiftdt = string.Empty;
            string actualOT = string.Empty;
            string mOTHrs = string.Empty;
            try
            {
                Dictionary<string, string> dtl = new Dictionary<string, string>();
                dtl.Add("Application Date", GlobalFunctions.FormatDate(App_date, 6));
                dtl.Add("OT Date", GlobalFunctions.FormatDate(ReqDt, 6));

                // Loads ShiftCode, ShiftInTime, ShiftOutTime, InTime and OutTime into the object's
                // fields, and the string built next reads those fields. If no attendance row
                // exists, the fields keep whatever values they held before this call.
                GetShiftCodeInOutTime(EmpCode, ReqDt);

                Shiftdt = "<b>Shift Code : " + ShiftCode + "</b> " + GlobalFunctions.FormatTime(Convert.ToString(ShiftInTime), 106) + " - " + GlobalFunctions.FormatTime(Convert.ToString(ShiftOutTime), 106) + "</br>";
                Shiftdt = Shiftdt + "<b>In Time : </b>" + GlobalFunctions.FormatTime(Convert.ToString(InTime), 106) + " <b> Out Time : </b>" + GlobalFunctions.FormatTime(Convert.ToString(OutTime), 106);


                dtl.Add("Attendance Details", Shiftdt);

                // Conversion.Val(x + "") turns a null into 0 and reads the leading number of the
                // text. "{0:0.00}" then always shows two decimals, so 1.5 becomes "1.50" and a
                // null becomes "0.00".
                actualOT = "In OT : " + string.Format("{0:0.00}", Conversion.Val(InOTHrsActual + "")) + "</br>Out OT : " + string.Format("{0:0.00}", Conversion.Val(OutOTHrsActual + "")) + "</br> Total OT : " + string.Format("{0:0.00}", Conversion.Val(OTHrsActual + ""));
                dtl.Add("Actual OT Details", Convert.ToString(actualOT ?? ""));

                mOTHrs = "In OT : " + string.Format("{0:0.00}", Conversion.Val(InOTHrsByEMP + "")) + "</br>Out OT :" + string.Format("{0:0.00}", Conversion.Val(OutOTHrsByEMP + "")) + "</br>Total OT : " + string.Format("{0:0.00}", Conversion.Val(OTHrsByEMP + ""));
                dtl.Add("Entry by Emp OT Details", Convert.ToString(mOTHrs ?? ""));



                // The remark is free text and is encoded so that it is shown literally. The other
                // values are built here and carry their own markup.
                dtl.Add("Remark", HttpUtility.HtmlEncode(Convert.ToString(Remark ?? "")));

                dFilter = new Dictionary<string, string>();
                dFilter.Add("OT Date", "Frdt");


                return dtl;
            }
            catch (Exception)
            {

                return null;
            }

        }

        /// <summary>
        /// Reads the shift code and the shift and punch times for one employee and day from
        /// DailyAtten joined to Shifts, and stores them in instance fields; it returns nothing
        /// itself. Only the first row is read. A missing row leaves the fields unchanged. A DBNull
        /// time makes Convert.ToDateTime throw, and any exception is stored in the ex field rather
        /// than rethrown. The finally block closes the reader if it is still open on any path.
        /// </summary>
        private void GetShiftCodeInOutTime(int pEmpCode, DateTime pDt)
        {
            DbDataReader dr = null;
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();

                sb.Append(" SELECT Shifts.ShiftCode, DailyAtten.ShiftInTime, DailyAtten.ShiftOutTime, ");
                sb.Append(" DailyAtten.InTime, DailyAtten.OutTime, DailyAtten.TotHrs ");
                sb.Append(" FROM DailyAtten INNER JOIN Shifts ");
                sb.Append(" ON DailyAtten.ShiftId = Shifts.ShiftId ");
                sb.Append(" WHERE DailyAtten.emp_code = ? AND DailyAtten.Dt = ? ");

                mCmd1.Parameters.Clear();
                // The emp_code parameter is added first so that it matches the first '?' in the
                // WHERE clause, ahead of Dt.
                mCmd1.Parameters.Add("@emp_code", System.Data.OleDb.OleDbType.Integer).Value = pEmpCode;

                mCmd1.Parameters.Add("@Dt", System.Data.OleDb.OleDbType.Date);
                mCmd1.Parameters["@Dt"].Value = pDt;

                mCmd1.CommandText = sb.ToString(); ;

                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                // The reader is checked for null before use, and HasRows guards the single Read
                // call so that an empty result skips the assignments.
                if (dr != null)
                {
                    if (dr.HasRows)
                    {
                        dr.Read();

                        this.ShiftCode = Convert.ToString(dr["ShiftCode"]);
                        this.ShiftInTime = Convert.ToDateTime(dr["ShiftInTime"]);
                        this.ShiftOutTime = Convert.ToDateTime(dr["ShiftOutTime"]);
                        this.InTime = Convert.ToDateTime(dr["InTime"]);
                        this.OutTime = Convert.ToDateTime(dr["OutTime"]);
                    }
                    dr.Close();
                }



            }
            catch (Exception Ex)
            {
                ex = Ex;
            }
            finally
            {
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
        /// Sets up a SqlDataSource that lists OT categories, which are stored as LeaveReasons rows
        /// for the Overtime_Approve work module. With ShowOnlyUsed, it lists only the categories
        /// referenced by OTApprovalExtn, each once. Otherwise it lists every category for the
        /// module and adds a blank row on top. The provider name and connection string come from
        /// objDB and mProvider, and objDB.GetSqlDataSource finishes the setup.
        /// </summary>
        public void FillOTCategory(ref SqlDataSource mSqlDataSource1, bool ShowOnlyUsed = false)
        {
            sb = new StringBuilder();

            if (ShowOnlyUsed)
            {
                sb.Append(" SELECT Distinct LeaveReasons.ReasonId, LeaveReasons.Remark, LeaveReasons.WorkModule_ID ");
                sb.Append(" FROM LeaveReasons INNER JOIN OTApprovalExtn ");
                sb.Append(" ON OTApprovalExtn.OTCategoryId=LeaveReasons.ReasonId ");
                sb.Append(" WHERE LeaveReasons.WorkModule_ID = ? ");
                sb.Append(" ORDER BY LeaveReasons.Remark ");
            }
            else
            {
                // One Null/Null/0 row is produced for each LeaveReasons row, and UNION collapses
                // them into a single blank entry. Ordering by WorkModule_ID puts that 0 row ahead
                // of the module's rows whenever the module id is above zero. If LeaveReasons is
                // empty, no blank row appears.
                sb.Append(" Select Null AS ReasonId , Null AS Remark , 0 AS WorkModule_ID ");
                sb.Append(" FROM LeaveReasons ");
                sb.Append(" Union ");
                sb.Append(" SELECT ReasonId, Remark, WorkModule_ID ");
                sb.Append(" FROM LeaveReasons ");
                sb.Append(" WHERE WorkModule_ID = ? ");
                sb.Append(" ORDER BY WorkModule_ID,Remark ");
            }


            mSqlDataSource1.SelectParameters.Clear();

            // Both query variants have exactly one '?' for the module id. The enum's integer value
            // is passed as text and typed as Int32.
            mSqlDataSource1.SelectParameters.Add("@WorkModule_ID", TypeCode.Int32, ((int)WorkFlowRules.Modules.Overtime_Approve).ToString());

            mSqlDataSource1.SelectCommand = sb.ToString();

            mSqlDataSource1.ProviderName = objDB.ProviderName;
            mSqlDataSource1.ConnectionString = mProvider;

            objDB.GetSqlDataSource(ref mSqlDataSource1);
        }



        /// <summary>
        /// Returns each category that at least one OTApprovalExtn row uses, once each, ordered by
        /// Remark, for report filters. It returns null on any failure.
        /// </summary>
        public DataTable GetOTCategoryListForReport()
        {
            DataTable dt = new DataTable();
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append(" SELECT DISTINCT leavereasons.ReasonId, leavereasons.Remark  ");
                sb.Append(" FROM leavereasons INNER JOIN OTApprovalExtn ");
                sb.Append(" ON leavereasons.ReasonId = OTApprovalExtn.OTCategoryId ");
                sb.Append(" ORDER BY Remark ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();

                dt = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));

                return dt;
            }
            catch (Exception)
            {
                dt = null;
                return null;
            }
        }

        /// <summary>
        /// Applies the minimum-OT rule, but only for OT type "C"; every other type returns
        /// pOTHrsActual unchanged. Hours are read as hours.minutes. If the absolute actual value is
        /// below the minimum, the result is "0". Otherwise, "Y" keeps the actual figure and "N"
        /// subtracts the minimum as a time span. Any other value of pIncludeinOT also keeps the
        /// actual figure.
        /// </summary>
        public static string GetFinalOTHrs(string pOTType, string pOTHrsActual, string pMinOTHrs, string pIncludeinOT)
        {

            string mFinalOTHrs = pOTHrsActual;

            if (pOTType == "C")
            {
                //If +ve or -ve OT Grater Than Min OT For OT then return actual OT calculated
                if (Math.Abs(Conversion.Val(pOTHrsActual + "")) < Conversion.Val(pMinOTHrs + ""))
                {
                    mFinalOTHrs = "0";
                }
                else
                {
                    if (pIncludeinOT == "Y")
                    {
                        mFinalOTHrs = pOTHrsActual;
                    }
                    else if (pIncludeinOT == "N")
                    {
                        // Worked example: actual "2.50" and minimum "1.30". These become 2:50 and
                        // 1:30, the difference is 1:20, and the result is "1.2". Because Math.Abs
                        // is applied first, a negative actual of -2.50 gives the same "1.2", and
                        // the sign does not appear in the result.
                        mFinalOTHrs = Convert.ToString(GetTimeDiff(ConvertToTime(Math.Abs(Conversion.Val(pOTHrsActual))), ConvertToTime(Conversion.Val(pMinOTHrs + ""))));
                    }
                }
            }

            return mFinalOTHrs;

        }

        /// <summary>
        /// Subtracts t2 from t1 and turns the difference back into the hours.minutes number form.
        /// The minutes are padded to two digits, so 1 h 5 min becomes 1.05, and 1 h 20 min becomes
        /// "1.20", which parses to 1.2.
        /// </summary>
        private static double GetTimeDiff(TimeSpan t1, TimeSpan t2)
        {
            TimeSpan objResult;
            double dtResult;

            objResult = t1.Subtract(t2);
            dtResult = Convert.ToDouble(objResult.Hours.ToString() + "." + Strings.Right("0" + (Math.Abs(objResult.Minutes)), 2));
            return dtResult;
        }

        /// <summary>
        /// Reads a double written as hours.minutes into a TimeSpan. The text after the dot gets a
        /// "0" appended and its first two characters become the minutes, so 2.5 becomes 2:50 and
        /// 1.05 becomes 1:05. A whole number such as 3 becomes 3:00.
        /// </summary>
        private static TimeSpan ConvertToTime(double d1)
        {
            TimeSpan retVal;
            string[] arr = Convert.ToString(d1).Split(new[] { "." }, StringSplitOptions.None);

            if (arr.Length > 1)
            {
                retVal = new TimeSpan(Convert.ToInt32(arr[0]), Convert.ToInt32(Convert.ToString(arr[1] + "0").Substring(0, 2)), 0);
            }
            else
            {
                retVal = new TimeSpan(Convert.ToInt32(arr[0]), 0, 0);
            }

            return retVal;
        }


        /// <summary>
        /// Moves approved OT hours for one day into the DailyAtten columns named by the payslip OT
        /// settings. When the day has a CO-plus request, it also sums the pay month's CO-plus
        /// minutes and replaces that month's system leave adjustment. Nothing is written when the
        /// employee has no attendance group or when OTtoCOPlusApproval is not "1", and the method
        /// still returns true in those cases. All writes share one transaction, and any exception
        /// rolls it back and returns false.
        /// </summary>
        public bool ConvertOTtoCO(double mOTHrs, int mEmp_Code, DateTime mForDt)
        {
            try
            {
                DbDataReader mdr = null;
                AttenGroupMaster objAGM = new AttenGroupMaster(mProvider);
                objAGM.Emp_Code = mEmp_Code;
                objAGM.FillEmpAttenGroup();
                if (objAGM.AttenGroupId != 0)
                {
                    objAGM.FillAttenGroupMaster();
                    HRUserSetup.PayslipUserSetUp objPUS = new HRUserSetup.PayslipUserSetUp(mProvider);
                    objPUS.getOTSetting();
                    string mOTtoCO_OTHours = objPUS.OTtoCO_OTHours;
                    string mOTtoCO_COPlusHours = objPUS.OTtoCO_COPlusHours;
                    string mOTtoCO_LeaveType = objPUS.OTtoCO_LeaveType;
                    // These are the group's full-day and half-day lengths in hours. They are used
                    // below to turn the month's CO-plus minutes into days.
                    decimal mFD = objAGM.FullDayHrs;
                    decimal mHF = objAGM.HalfDayHrs;


                    //IF OT Category conversion allow
                    if (Convert.ToString(objPUS.OTtoCOPlusApproval ?? "") == "1")
                    {

                        WebConnection.BraneBex.GetCommand(ref this.mCmd1);
                        // Every statement from here on goes through ExecTrans or TransReader, so
                        // all of them are committed together at CommitTrans or discarded together
                        // by the rollback in catch.
                        objDB.BeginTrans();
                        sb = new StringBuilder();

                        if (objAGM.OTAllow != "")
                        {

                            sb.Append(" UPDATE DailyAtten SET ");
                            // The setting value is written into the SQL as a column name. Only the
                            // hours, employee and date are passed as parameters.
                            sb.Append(mOTtoCO_OTHours);
                            sb.Append(" = ");
                            sb.Append("?");
                            sb.Append(" WHERE  emp_code = ? AND Dt = ? ");
                            mCmd1.CommandText = sb.ToString();

                            mCmd1.Parameters.Clear();
                            mCmd1.Parameters.Add("@OTHrs", System.Data.OleDb.OleDbType.Double);
                            mCmd1.Parameters.Add("@emp_code", System.Data.OleDb.OleDbType.Integer);
                            mCmd1.Parameters.Add("@Dt", System.Data.OleDb.OleDbType.Date);
                            mCmd1.Parameters["@OTHrs"].Value = mOTHrs;
                            mCmd1.Parameters["@emp_code"].Value = mEmp_Code;
                            mCmd1.Parameters["@Dt"].Value = mForDt;
                            objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                        }

                        //IF  Additional CO Plus hours Allow While OT Conversion
                        if (objAGM.COPlusAllow != "")
                        {
                            sb.Clear();
                            sb.Append(" select IsCOPlus From OTApprovalExtn ");
                            // This only checks whether an OTApprovalExtn row exists for this
                            // employee and day with COPlusHrsEmp above zero. The IsCOPlus value
                            // itself is never read; HasRows alone decides.
                            sb.Append(" WHERE Emp_code = ? AND ReqDt = ? and COPlusHrsEmp > 0 ");
                            mCmd1.CommandText = sb.ToString();

                            mCmd1.Parameters.Clear();
                            mCmd1.Parameters.Add("@emp_code", System.Data.OleDb.OleDbType.Integer);
                            mCmd1.Parameters.Add("@Dt", System.Data.OleDb.OleDbType.Date);
                            mCmd1.Parameters["@emp_code"].Value = mEmp_Code;
                            mCmd1.Parameters["@Dt"].Value = mForDt;

                            mdr = objDB.TransReader(mCmd1.CommandText, mCmd1.Parameters);

                            bool mIsCOPlus = false;

                            if (mdr != null)
                            {

                                if (mdr.HasRows)
                                    mIsCOPlus = true;

                                // The reader is closed before the next statement is run on the
                                // same transaction command.
                                mdr.Close();


                                if (mIsCOPlus)
                                {

                                    sb.Clear();
                                    sb.Append(" UPDATE DailyAtten SET ");
                                    // The same mOTHrs value is written again, this time into the
                                    // CO-plus column named by the settings.
                                    sb.Append(mOTtoCO_COPlusHours);
                                    sb.Append(" = ");
                                    sb.Append("?");
                                    sb.Append(" WHERE  emp_code = ? AND Dt = ? ");
                                    mCmd1.CommandText = sb.ToString();

                                    mCmd1.Parameters.Clear();
                                    mCmd1.Parameters.Add("@OTHrs", System.Data.OleDb.OleDbType.Double);
                                    mCmd1.Parameters.Add("@emp_code", System.Data.OleDb.OleDbType.Integer);
                                    mCmd1.Parameters.Add("@Dt", System.Data.OleDb.OleDbType.Date);
                                    mCmd1.Parameters["@OTHrs"].Value = mOTHrs;
                                    mCmd1.Parameters["@emp_code"].Value = mEmp_Code;
                                    mCmd1.Parameters["@Dt"].Value = mForDt;
                                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                                   



                                    //get Month Start & End date

                                    sb.Clear();
                                    // Finds the pay period in the month table that contains
                                    // mForDt. When no period contains it, the code falls back to
                                    // the calendar month, from the 1st to the last day, for
                                    // example the 1st to the 30th for a 30-day month.
                                    sb.Append(" select DTFrom,DTto from month where DTFrom<=? and DTto>=? ");
                                    mCmd1.Parameters.Clear();
                                    mCmd1.Parameters.Add("@dtfrom", OleDbType.DBDate).Value = mForDt;
                                    mCmd1.Parameters.Add("@dtto", OleDbType.DBDate).Value = mForDt;
                                    mCmd1.CommandText = sb.ToString();
                                    mdr = objDB.TransReader(mCmd1.CommandText, mCmd1.Parameters);
                                    DateTime dtPayFrom;
                                    DateTime dtPayTo;
                                    if (mdr.HasRows)
                                    {
                                        mdr.Read();
                                        dtPayFrom = Convert.ToDateTime(mdr["DTFrom"]);
                                        dtPayTo = Convert.ToDateTime(mdr["DTto"]);
                                    }
                                    else
                                    {
                                        dtPayFrom = new DateTime(mForDt.Year, mForDt.Month, 01);
                                        dtPayTo = new DateTime(mForDt.Year, mForDt.Month, DateTime.DaysInMonth(mForDt.Year, mForDt.Month));
                                    }
                                    mdr.Close();


                                    sb.Clear();
                                    string strChkInHour="";
                                    // Picks the SQL Server or Access form of the per-row InMinutes
                                    // call. The code treats the sum as minutes, because it divides
                                    // the total by hours × 60 below. Any other database type
                                    // leaves the expression empty.
                                    switch (WebConnection.BraneBex.GDatabaseType)
                                    {
                                        case ((int)BraneBex.GetDatabaseType.SqlServer):

                                            strChkInHour = "Sum([dbo].[InMinutes]($field$))";
                                            break;
                                        case ((int)BraneBex.GetDatabaseType.MsAccess):
                                            strChkInHour = "Sum(InMinutes($field$))";
                                            break;
                                        default:
                                            break;
                                    }
                                    strChkInHour = strChkInHour.Replace("$field$", mOTtoCO_COPlusHours);
                                    sb.Append(" select ");
                                    sb.Append(strChkInHour);
                                    sb.Append(" as TotalOTMinutes From DailyAtten ");
                                    sb.Append(" WHERE Emp_code = ? ");

                                    // The sum covers every DailyAtten row of the employee within
                                    // the pay period, so the total is for the whole month and not
                                    // just this day.
                                    sb.Append(" AND DailyAtten.dt >= ? AND DailyAtten.dt <= ?");

                                    mCmd1.CommandText = sb.ToString();

                                    mCmd1.Parameters.Clear();

                                    mCmd1.Parameters.Add("@emp_code", System.Data.OleDb.OleDbType.Integer).Value = mEmp_Code;

                                    mCmd1.Parameters.Add("@MonthStartDt", System.Data.OleDb.OleDbType.Date).Value = dtPayFrom;

                                    mCmd1.Parameters.Add("@MonthEndDt", System.Data.OleDb.OleDbType.Date).Value = dtPayTo;


                                    mdr = objDB.TransReader(mCmd1.CommandText, mCmd1.Parameters);

                                    int TotalCOPlusMin = 0;
                                    if (mdr.HasRows)
                                    {
                                        mdr.Read();
                                        // Conversion.Val reads a DBNull or empty sum as 0, which
                                        // skips the conversion block below.
                                        TotalCOPlusMin = Convert.ToInt32(Conversion.Val(mdr["TotalOTMinutes"]));

                                    }
                                    mdr.Close();



                                    if (TotalCOPlusMin > 0)
                                    {
                                        decimal mDays = 0;
                                        // Worked example with 8-hour full days and 4-hour half
                                        // days. A total of 780 minutes gives 780 / 480 = 1.625,
                                        // which truncates to 1 full day. The remainder is 780 %
                                        // 480 = 300, and 300 / 240 = 1.25 truncates to 1 half day,
                                        // so mDays = 1.5. With 660 minutes, the remainder of 180
                                        // is below 240, so mDays = 1. A zero FullDayHrs with a
                                        // nonzero HalfDayHrs makes the decimal % throw, which
                                        // leads to the rollback.
                                        int dFullDay = mFD > 0 ? (int)(TotalCOPlusMin / (mFD * 60)) : 0; //Full Day
                                        int dHalfDay = mHF > 0 ? (int)((TotalCOPlusMin % (mFD * 60)) / (mHF * 60)) : 0;//Half Day
                                        mDays = dFullDay + (dHalfDay * 0.5m);

                                        if (mDays > 0)
                                        {
                                            sb.Clear();
                                            sb.Append(" Delete From LeaveAdjTrans ");
                                            // This deletes the earlier system-made row for the
                                            // same month, employee and leave type before inserting
                                            // a new one. Each run therefore leaves a single row
                                            // that reflects the current monthly total instead of
                                            // adding to it.
                                            sb.Append(" Where RequestDt=? AND emp_code=? AND AppType=? AND  Remark='#SYETEM_CONVERTED_COHRS'");
                                            mCmd1.Parameters.Clear();
                                            // RequestDt is the first day of the month in which the
                                            // pay period ends, so every day in that period maps to
                                            // the same adjustment row.
                                            mCmd1.Parameters.Add("@RequestDt", BraneBex.OleDbDateTime()).Value = new DateTime(dtPayTo.Year, dtPayTo.Month, 1);
                                            mCmd1.Parameters.Add("@emp_code", System.Data.OleDb.OleDbType.Integer).Value = mEmp_Code;
                                            mCmd1.Parameters.Add("@AppType", System.Data.OleDb.OleDbType.VarChar).Value = mOTtoCO_LeaveType;
                                            mCmd1.CommandText = sb.ToString();
                                            objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);




                                            sb.Clear();
                                            sb.Append(" INSERT INTO LeaveAdjTrans(RequestDt,emp_code,EnchDays,UserAppType,AppType,");
                                            sb.Append(" Remark,AdjType,AppStatus,IsEditable,Appr_emp_code,Appr_Remark,Appr_Date,TransNo)  ");
                                            sb.Append(" VALUES(?, ?, ?, ?, ?");
                                            sb.Append(" ,?, ?, ?, ?, ?, ?, ?, ?)");


                                            // TransNo comes from DbCommon.GetMaxID on
                                            // LeaveAdjTrans, called with mProvider.
                                            int pTransNo = WebConnection.DbCommon.GetMaxID("LeaveAdjTrans", "TransNo", mProvider);

                                            mCmd1.Parameters.Clear();

                                            mCmd1.Parameters.Add("@RequestDt", BraneBex.OleDbDateTime()).Value = new DateTime(dtPayTo.Year, dtPayTo.Month, 1);

                                            mCmd1.Parameters.Add("@emp_code", System.Data.OleDb.OleDbType.Integer).Value = mEmp_Code;

                                            // The days are stored as a negative EnchDays value, so
                                            // 1.5 days is written as -1.5.
                                            mCmd1.Parameters.Add("@EnchDays", System.Data.OleDb.OleDbType.Decimal).Value = (mDays * -1);

                                            mCmd1.Parameters.Add("@UserAppType", System.Data.OleDb.OleDbType.VarChar).Value = mOTtoCO_LeaveType;

                                            mCmd1.Parameters.Add("@AppType", System.Data.OleDb.OleDbType.VarChar).Value = mOTtoCO_LeaveType;

                                            mCmd1.Parameters.Add("@Remark", System.Data.OleDb.OleDbType.VarChar).Value = "#SYETEM_CONVERTED_COHRS";

                                            // This row is marked as already approved ("A"), not
                                            // editable, and approved by the employee themself,
                                            // with the same system remark that the delete above
                                            // matches on.
                                            mCmd1.Parameters.Add("@AdjType", System.Data.OleDb.OleDbType.TinyInt).Value = 2;

                                            mCmd1.Parameters.Add("@AppStatus", System.Data.OleDb.OleDbType.VarChar).Value = "A";

                                            mCmd1.Parameters.Add("@IsEditable", System.Data.OleDb.OleDbType.VarChar).Value = "N";

                                            mCmd1.Parameters.Add("@Appr_emp_code", System.Data.OleDb.OleDbType.Integer).Value = mEmp_Code;

                                            mCmd1.Parameters.Add("@Appr_Remark", System.Data.OleDb.OleDbType.VarChar).Value = "#SYETEM_CONVERTED_COHRS";

                                            mCmd1.Parameters.Add("@Appr_Date", BraneBex.OleDbDateTime()).Value = new DateTime(dtPayTo.Year, dtPayTo.Month, 1);

                                            mCmd1.Parameters.Add("@TransNo", OleDbType.Integer).Value = pTransNo;


                                            mCmd1.CommandText = sb.ToString();
                                            objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                                        }

                                    }
                                }
                            }


                        }
                        objDB.CommitTrans();
                    }

                }
                return true;
            }
            catch (Exception e)
            {

                // Rolls back whatever the transaction has done so far, so the DailyAtten updates
                // and the LeaveAdjTrans changes are undone together.
                objDB.RollbackTrans();
                return false;
            }
            finally
            {
            }
        }


        /// <summary>
        /// Returns a one-row table with the pay period's TotalOT and TotalCO for an employee, each
        /// converted through InHours(Sum(InMinutes(...))). It also fills Converted and Remaining,
        /// which the query creates as 0.0, from TotalCO using the group's full-day and half-day
        /// lengths. The pay period is found the same way as in ConvertOTtoCO. It returns null on
        /// any exception.
        /// </summary>
        public DataTable ShowTotalOT_COHrs(DateTime mForDt, int mEmp_Code)
        {
            try
            {
                AttenGroupMaster objAGM = new AttenGroupMaster(mProvider);
                objAGM.Emp_Code = mEmp_Code;
                objAGM.FillEmpAttenGroup();
                objAGM.FillAttenGroupMaster();

                HRUserSetup.PayslipUserSetUp objPUS = new HRUserSetup.PayslipUserSetUp(mProvider);
                objPUS.getOTSetting();
                string mOTtoCO_OTHours = objPUS.OTtoCO_OTHours;
                string mOTtoCO_COPlusHours = objPUS.OTtoCO_COPlusHours;
                decimal mFD = objAGM.FullDayHrs;
                decimal mHF = objAGM.HalfDayHrs;

                WebConnection.BraneBex.GetCommand(ref mCmd1);

                sb = new StringBuilder();
                sb.Append(" select DTFrom,DTto from month where DTFrom<=? and DTto>=? ");
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@dtfrom", OleDbType.DBDate).Value = mForDt;
                mCmd1.Parameters.Add("@dtto", OleDbType.DBDate).Value = mForDt;
                mCmd1.CommandText = sb.ToString();

                // This reader runs outside any transaction, and its result decides the pay period
                // bounds used by the totals query.
                DbDataReader dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                DateTime dtPayFrom;
                DateTime dtPayTo;
                if (dr.HasRows)
                {
                    dr.Read();
                    dtPayFrom = Convert.ToDateTime(dr["DTFrom"]);
                    dtPayTo = Convert.ToDateTime(dr["DTto"]);
                }
                else
                {
                    dtPayFrom = new DateTime(mForDt.Year, mForDt.Month, 01);
                    dtPayTo = new DateTime(mForDt.Year, mForDt.Month, DateTime.DaysInMonth(mForDt.Year, mForDt.Month));
                }
                dr.Close();


                sb.Clear();
                string strChkInHour="";
                switch (WebConnection.BraneBex.GDatabaseType)
                {
                    case ((int)BraneBex.GetDatabaseType.SqlServer):

                        strChkInHour = "[dbo].[InHours](Sum([dbo].[InMinutes]($field$)))";
                        break;
                    case ((int)BraneBex.GetDatabaseType.MsAccess):
                        strChkInHour = "InHours(Sum(InMinutes($field$)))";
                        break;
                    default:
                        break;
                }
                sb.Append(" select ");
                // The same expression template is filled once with the OT column and once with the
                // CO-plus column, so both totals share the same date range and the same
                // conversion.
                sb.Append(strChkInHour.Replace("$field$", mOTtoCO_OTHours) + " as TotalOT, ");
                sb.Append(strChkInHour.Replace("$field$", mOTtoCO_COPlusHours) + " as TotalCO, 0.0 As Converted, 0.0 As Remaining ");
                sb.Append(" From DailyAtten ");
                sb.Append(" WHERE Emp_code = ? ");
                sb.Append(" AND DailyAtten.dt >= ? AND DailyAtten.dt <= ?");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@emp_code", System.Data.OleDb.OleDbType.Integer).Value = mEmp_Code;
                mCmd1.Parameters.Add("@MonthStartDt", System.Data.OleDb.OleDbType.Date).Value = dtPayFrom;
                mCmd1.Parameters.Add("@MonthEndDt", System.Data.OleDb.OleDbType.Date).Value = dtPayTo;

                DataTable dtRes = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));

                if (dtRes.Rows.Count > 0)
                {
                    Decimal mHrs = Convert.ToDecimal(dtRes.Rows[0]["TotalCO"]);
                    // Worked example with 8-hour full days and 4-hour half days. For 13 hours, 13
                    // % 8 = 5 and 5 % 4 = 1, so Converted is 12 and Remaining is 1. For 11 hours,
                    // 11 % 8 = 3 and 3 % 4 = 3, so Converted is 8 and Remaining is 3. A DBNull
                    // TotalCO or a zero length throws, and the catch then returns null.
                    dtRes.Rows[0]["Converted"] =(mHrs - mHrs % mFD % mHF);
                    dtRes.Rows[0]["Remaining"] = (mHrs % mFD >= mHF ? mHrs % mFD % mHF : mHrs % mFD);
                }
                return dtRes;
            }
            catch (Exception)
            {

                return null;
            }
        }



        #endregion


    }
}
