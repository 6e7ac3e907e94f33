/*
 * Recalculates daily attendance summaries from raw swipe records and supplies the queries that
 * back the attendance screens: shift definitions over a date range, a per-day remark, employees
 * filtered by machine, and effective-hours updates. Every method builds its SQL in the shared
 * StringBuilder field sb and runs it through the shared command mCmd1 and objDB, so calls on one
 * instance must not overlap. Placeholders are positional "?" markers, so parameters are added in
 * the same order as the clauses that contain them. ReCalculateAttendance resets swipe markers for
 * the range and replays each employee's swipes day by day through UpdateDailyAttendance2015. It
 * then makes a second pass over weekly-off and holiday rows.
 */
#region<Namespaces>

using System;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Text;
using System.Data.OleDb;
using System.Web;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using Microsoft.VisualBasic;
using WebConnection;
using TorriTix;
using SpineWorkFlow;
using BridaFen;
using HRUserSetup;
using PelriZa;
using PelriZa.Interface;

#endregion

namespace ValsaRel
    {
    public partial class DailyAttendance
        {
        #region<Methods>
        //Retrieve Shift AttendanceData
        /// <summary>
        /// used to retrieve shift tran data with columnlist
        /// </summary>
        /// <param name="mEmpCode"></param>
        /// <param name="mFromDate"></param>
        /// <param name="mToDate"></param>
        /// <param name="ColList"></param>
        /// <returns></returns>
        public DataSet ShiftAttendanceData(int mEmpCode, string mFromDate, string mToDate, string ColList)
            {
            // Stays null when the query throws, because the catch returns null. Callers must
            // handle a null DataSet as well as an empty one.
            DataSet ds = null;
            sb = new StringBuilder();
            BraneBex.GetCommand(ref mCmd1);
            try
                {
                // The day, punch-time and attendance-type columns are returned as empty literals.
                // This gives shift-only rows the same column layout as attendance rows, and those
                // columns are filled later by the caller.
                sb.Append(" SELECT Dt, '' AS mDay,'' as InTime,'' as OutTime, Shifts.ShiftCode, Shifts.InTime as ShiftInTime, Shifts.OutTime as ShiftOutTime, ");
                sb.Append(" '' as UDAType1, '' as \"Portion\", '' as UDAType2");

                // ColList is extra raw SQL select text appended after a comma. An empty string
                // adds nothing, while a null value throws at Contains and ends in the null return.
                if (ColList != "")
                    {
                    if (ColList.Contains("'' as Remarks"))
                        {
                        sb.Append(", ");
                        // An empty-literal Remarks column in the caller's list is given the same
                        // 'Shift Definition' text that the fixed column after this block carries.
                        ColList = ColList.Replace("'' as Remarks", " 'Shift Definition' as Remarks");
                        sb.Append(ColList);
                        }
                    else
                        {
                        sb.Append(", ");
                        sb.Append(ColList);
                        }
                    }
                // This Remarks column is appended whether or not ColList was given.
                sb.Append(" , 'Shift Definition' as Remarks ");
                // The LEFT join keeps a ShiftTrans day even when its ShiftId matches no Shifts
                // row. The shift code and shift times then come back as nulls.
                sb.Append(" FROM  ShiftTrans LEFT join ");
                sb.Append(" Shifts on Shifts.ShiftId = shiftTrans.ShiftId ");
                sb.Append(" Where ShiftTrans.emp_code=? And ShiftTrans.dt>=? and ShiftTrans.dt<=? ");
                sb.Append(" ORDER BY Dt ASC ");
                // The three values bind in order to the employee, start-date and end-date
                // placeholders. Both date bounds are inclusive.
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@EmpCode", OleDbType.Integer).Value = mEmpCode;
                // Convert.ToDateTime throws on text it cannot parse. That exception is caught
                // below and the method returns null.
                mCmd1.Parameters.Add("@dt1", OleDbType.Date).Value = Convert.ToDateTime(mFromDate);
                mCmd1.Parameters.Add("@dt2", OleDbType.Date).Value = Convert.ToDateTime(mToDate);
                mCmd1.CommandText = sb.ToString();
                ds = new DataSet();
                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return ds;
                }
            catch (Exception)
                {
                return null;
                }
            }

        /// <summary>
        /// used to get attendance remark on daily basis
        /// </summary>
        /// <param name="mEmpCode"></param>
        /// <param name="mForDate"></param>
        /// <returns></returns>
        public string DailyAttenRemark(int mEmpCode, string mForDate)
            {
            // Declared outside the try so that the finally block can close whichever reader is
            // still open if a query fails partway through.
            DbDataReader dr = null;
            sb = new StringBuilder();
            BraneBex.GetCommand(ref mCmd1);
            // The remark is built from three sources in order: the DailyAtten remark, then
            // approved leave encashments or adjustments, then approved swipe requests. Each source
            // only adds to what the earlier ones produced.
            string strRemark = "";

            try
                {
                sb.Clear();
                sb.Append(" SELECT emp_code, Remarks ");

                sb.Append(" FROM DailyAtten ");
                sb.Append(" Where ");
                sb.Append(" Emp_Code=? ");
                sb.Append(" AND Dt=? ");
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@EmpCode", OleDbType.Integer).Value = mEmpCode;
                mCmd1.Parameters.Add("@dt", OleDbType.Date).Value = Convert.ToDateTime(mForDate);

                mCmd1.CommandText = sb.ToString();
                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (dr != null)
                    {
                    if (dr.HasRows)
                        {
                        // If several DailyAtten rows match the employee and date, only the last
                        // row's remark survives, because each row overwrites strRemark.
                        while (dr.Read())
                            {
                            // The exact stored text "FROM WEB HR" is shown as " Plus ". Any other
                            // remark, including an empty one, is copied unchanged.
                            if (Convert.ToString(dr["Remarks"]) == "FROM WEB HR")
                                {
                                strRemark = " Plus ";
                                }
                            else
                                {
                                strRemark = Convert.ToString(dr["Remarks"]);
                                }
                            }
                        }
                    // The reader is closed before the next query runs on the same command and
                    // connection helper.
                    dr.Close();
                    }
                sb.Clear();

                //Check for encashment or adjustment
                sb.Append(" select EnchDays, UserAppType, case when AdjType = 1 then 'encashment' else 'adjustment' ");
                sb.Append(" end as AdjType from LeaveAdjTrans where emp_code = ? and  ");
                sb.Append(" RequestDt >= ? and RequestDt <= ? and AppStatus = 'A' ");
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@EmpCode", OleDbType.Integer).Value = mEmpCode;
                // The window runs from one minute after the given moment to 1439 minutes after it.
                // For a date at midnight that is 00:01 through 23:59 of the same day, so a request
                // stamped exactly at midnight is not matched.
                mCmd1.Parameters.Add("@dt1", OleDbType.Date).Value = Convert.ToDateTime(mForDate).AddMinutes(1);
                mCmd1.Parameters.Add("@dt2", OleDbType.Date).Value = Convert.ToDateTime(mForDate).AddMinutes(1439);
                mCmd1.CommandText = sb.ToString();
                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (dr != null)
                    {
                    if (dr.HasRows)
                        {
                        while (dr.Read())
                            {
                            // Each approved row is appended as " -days for type kind". For
                            // example, a remark "Plus" with EnchDays 2, UserAppType "CL" and
                            // AdjType 0 becomes "Plus -2 for CL adjustment".
                            strRemark = strRemark + " -" + Convert.ToString(dr["EnchDays"]) + " for " + Convert.ToString(dr["UserAppType"]) + " " + Convert.ToString(dr["AdjType"]);
                            }
                        }
                    dr.Close();
                    }
                // The command is requested again before the swipe-request query, while the other
                // queries in this method reuse the existing one.
                BraneBex.GetCommand(ref mCmd1);
                sb.Clear();
                // The SQL itself turns InOutMode codes into words. Any code other than I, O or B
                // yields an empty word.
                sb.Append(" select case when InOutMode = 'I' then 'In' when InOutMode='O' then 'Out' when InOutMode='B' ");
                sb.Append(" then 'In/Out' else '' end as InOutMode, case when ReqType = 0 then 'Swipe Request' when ReqType = 1 then ");
                // ReqType 0, 1 and 3 have their own labels. Every other value, including 2, is
                // labelled as a shift change request.
                sb.Append(" 'Regularization' when ReqType=3 then 'Swipe Request- OD' else 'Shift Change request' end as ReqType from AttenSwipeTrans where emp_code = ? ");
                // Unlike the leave query, this one matches FromDate exactly, so a FromDate that
                // carries a time of day would not equal a midnight mForDate.
                sb.Append(" and FromDate = ? and AppStatus = 'A' ");
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@EmpCode", OleDbType.Integer).Value = mEmpCode;
                mCmd1.Parameters.Add("@dt1", OleDbType.Date).Value = Convert.ToDateTime(mForDate);
                mCmd1.CommandText = sb.ToString();
                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (dr != null)
                    {
                    if (dr.HasRows)
                        {
                        while (dr.Read())
                            {
                            // Each matching request wraps the current remark with a leading space
                            // and appends the mode and request type. Several requests therefore
                            // stack, for example " Plus In Swipe Request".
                            strRemark = " " + strRemark + " " + Convert.ToString(dr["InOutMode"]) + " " + Convert.ToString(dr["ReqType"]);
                            }
                        }
                    dr.Close();
                    }

                return strRemark;
                }
            catch (Exception)
                {
                // Any failure in any of the three queries discards the partial remark and returns
                // an empty string.
                return "";
                }
            finally
                {
                if ((dr != null))
                    {
                    if (!dr.IsClosed) dr.Close();
                    }
                }
            }

        /// <summary>
        /// used to dsiplay active employee filtered by ip, mac address.
        /// </summary>
        /// <param name="mFilter"></param>
        /// <param name="mFromDate"></param>
        /// <param name="mToDate"></param>
        /// <param name="mMacAd"></param>
        /// <param name="mIPAd"></param>
        /// <param name="strEmpStatus"></param>
        /// <returns></returns>
        public DataSet FilteredEmployee(string mFilter, string mFromDate, string mToDate, string mMacAd, string mIPAd, string strEmpStatus)
            {
            DataSet ds = null;
            sb = new StringBuilder();
            BraneBex.GetCommand(ref mCmd1);

            try
                {
                // DISTINCT collapses the duplicates that the LEFT OUTER JOIN to Attendence creates
                // when a day has several swipe rows. One row per DailyAtten srno, employee and
                // date remains.
                sb.Append(" SELECT DISTINCT DailyAtten.srno, DailyAtten.emp_code, DailyAtten.Dt ");
                sb.Append(" FROM  empinfo INNER JOIN DailyAtten ON empinfo.emp_code = DailyAtten.emp_code ");
                sb.Append(" LEFT OUTER JOIN Attendence ON DailyAtten.Dt = Attendence.Dt AND DailyAtten.emp_code ");
                // "1 = 1" lets every optional clause below start with "and", whether or not any
                // clause comes before it.
                sb.Append(" = Attendence.emp_code WHERE  1 = 1 ");
                mCmd1.Parameters.Clear();
                if (mFilter != "")
                    {
                    // mFilter is raw SQL appended as-is. It must begin with its own connector such
                    // as " and ", and it comes before all positional parameters.
                    sb.Append(mFilter);
                    }
                // Each optional clause is appended together with its parameter, so the
                // placeholders and parameter values stay in the same order. A skipped empty
                // argument adds neither.
                if (mFromDate != "")
                    {
                    sb.Append(" and DailyAtten.Dt >= ? ");
                    mCmd1.Parameters.Add("@dt", OleDbType.Date).Value = Convert.ToDateTime(mFromDate);
                    }
                if (mToDate != "")
                    {
                    sb.Append(" and DailyAtten.Dt <= ? ");
                    mCmd1.Parameters.Add("@dt2", OleDbType.Date).Value = Convert.ToDateTime(mToDate);
                    }
                if (mIPAd != "")
                    {
                    // UserIPAdd and UserMacName are not qualified with a table name, so they
                    // resolve against whichever joined table has those columns.
                    sb.Append(" and UserIPAdd = ? ");
                    mCmd1.Parameters.Add("@IPAdd", OleDbType.VarChar).Value = mIPAd;
                    }
                if (mMacAd != "")
                    {
                    sb.Append(" And UserMacName = ? ");
                    mCmd1.Parameters.Add("@UserMacName", OleDbType.VarChar).Value = mMacAd;
                    }
                // Receives both the command and the builder by reference, and runs last. Whatever
                // it appends comes after the date, IP and MAC clauses.
                GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");

                mCmd1.CommandText = sb.ToString();
                ds = new DataSet();
                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return ds;
                }
            catch (Exception)
                {
                return null;
                }
            }

        /// <summary>
        /// used to update effective hours.
        /// </summary>
        /// <param name="SrNo"></param>
        /// <param name="EffctHrs"></param>
        /// <returns></returns>
        public bool UpdateEffectiveHrs(int SrNo, decimal EffctHrs)
            {
            sb = new StringBuilder();
            try
                {

                BraneBex.GetCommand(ref mCmd1);
                // The builder is already new at this point, so this clear has no effect on a fresh
                // instance.
                sb.Remove(0, sb.Length);
                sb.Append(" Update DailyAtten Set EffectiveHrs = ? ");
                sb.Append(" where SrNo = ? ");
                mCmd1.Parameters.Clear();
                // The parameter order is effective hours first, then SrNo, which matches the SET
                // placeholder and then the WHERE placeholder.
                mCmd1.Parameters.Add("@EffectiveHrs", OleDbType.Decimal).Value = EffctHrs;
                mCmd1.Parameters.Add("@SrNo", OleDbType.Integer).Value = SrNo;

                mCmd1.CommandText = sb.ToString();
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                // Returns true once the statement runs without an exception, even if no DailyAtten
                // row has that SrNo.
                return true;
                }
            catch (Exception)
                {
                return false;
                }
            finally
                {
                }
            }


        /// <summary>
        /// The range is inclusive of both dates, and only the date parts are compared in the day
        /// loop. pFilter is raw SQL that starts with a connector and is reused unchanged in the
        /// employee query, the swipe reset and the weekly-off pass, so all three work on the same
        /// employees. When IsSwipeDtSettoNull is false, the existing Swipedt markers are kept.
        /// Returns false if the sandwich-leave check fails or any exception escapes. Returns true
        /// when the whole pass completes.
        /// </summary>
        public bool ReCalculateAttendance(DateTime pFromDate, DateTime pToDate, String pFilter, bool IsSwipeDtSettoNull = true)
            {

            DataTable mDTEmp = new DataTable();
            DataTable dtTemp = null;


            // The three commands are created once, before the loops. Only their parameter values
            // change for each employee, date or swipe row.
            OleDbCommand objCmdSelect = null;//select emp card & inout
            OleDbCommand objCmdSrSelect = null;//select sr
            OleDbCommand objCmdSrSelect1 = null;//daily atten
            DbDataReader dr = null;
            EmpInfo objEmpInfo = null;
            PayslipUserSetUp objUserSetUp = null;

            // The flag is reset to false after every extra swipe row. A row whose lookup returns
            // nothing is then never replayed because of the previous row's result.
            bool UpdAltSwipe = false;
            DateTime mDate = pFromDate;
            DateTime? EntryDateTime = null;
            string mjobCodesMissing = String.Empty;

            try
                {
                WebConnection.UserWebLog objUWLog = new UserWebLog(mProvider);
                //Sandwich leave setting to be mandantory while aplying recalculations.
                if (isSandWichLeavesAssigned(ref mjobCodesMissing, pFilter) == false)
                    {
                    // An empty list means only the WO/PH sandwich setting is missing. Otherwise
                    // the message also names the grades, with their leading and trailing commas
                    // trimmed.
                    if (mjobCodesMissing == "")
                        {
                        GlobalFunctions.WriteLog("Can not start recalculation process as Sandwich leave(s) not configured for WO/PH ", "Attendance", "Recalculate");

                        try
                            {
                            // The user web log is written only when a log id exists. A failure
                            // while writing it is swallowed, so the false result below is still
                            // returned.
                            if (UserLogId > 0)
                                {
                                objUWLog.saveUserRecWebLog(UserLogId, "Can not start recalculation process as Sandwich leave(s) not configured for WO/PH ");
                                }
                            }
                        catch (Exception)
                            {
                            //Do nothing here
                            }
                        }
                    else
                        {
                            GlobalFunctions.WriteLog("Can not start recalculation process as Sandwich leave(s) not configured for WO/PH and " + mjobCodesMissing.Trim(',') + " grade(s).", "Attendance", "Recalculate");

                            try
                            {
                                if (UserLogId > 0)
                                {
                                    objUWLog.saveUserRecWebLog(UserLogId, "Can not start recalculation process as Sandwich leave(s) not configured for WO/PH and " + mjobCodesMissing.Trim(',') + " grade(s).");
                                }
                            }
                            catch (Exception)
                            {
                            //Do nothing here
                            }
                        }
                    return false;
                    }

                sb = new StringBuilder();
                objUserSetUp = new PayslipUserSetUp(mProvider);
                // Both settings loads run before anything reads AltSwipeDate or
                // DoNotConsiderRecordsforSwipeDt on this object.
                objUserSetUp.getAttendanceSetting();
                objUserSetUp.GetAttenSett();
                
                BraneBex.GetCommand(ref mCmd1);
                sb.Remove(0, sb.Length);
                sb.Append(" SELECT empinfo.emp_code, empinfo.do_resign, empinfo.do_join, empinfo.emp_t_code FROM empinfo ");
                sb.Append(" where empinfo.checker='Y' ");
                // An employee is included when their service overlaps the range: they resigned on
                // or after the start date, or have not resigned, and they joined on or before the
                // end date.
                sb.Append(" And (empinfo.do_resign >= ? or empinfo.do_resign is null ) And empinfo.do_join <= ? ");
                sb.Append(pFilter);
                sb.Append(" ORDER BY empinfo.emp_code ");
                mCmd1.Parameters.Clear();
                // The start date binds to the resign test and the end date to the join test, in
                // the order the placeholders appear.
                mCmd1.Parameters.Add("@doresign", OleDbType.Date).Value = pFromDate;
                mCmd1.Parameters.Add("@dojoin", OleDbType.Date).Value = pToDate;
                mCmd1.CommandText = sb.ToString();
                mDTEmp = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));

                // Step order matters. Clearing Swipedt first makes every swipe in the range count
                // as unprocessed when the per-day query below filters on Swipedt.
                if (IsSwipeDtSettoNull == true)
                    {
                    //Step-1
                    //First un-set all swipedt to null for the affected period. (defined by parameters.)

                    sb.Clear();
                    sb.Append(" UPDATE ");
                    // The three dialects need different UPDATE-with-join shapes. For database type
                    // 2 the text is UPDATE Attendence SET ... FROM Attendence JOIN. Type 3 wraps
                    // the join in an updatable subquery, UPDATE (SELECT ...) SET. Type 4 puts SET
                    // after the join. Only these three types receive a SET clause.
                    switch (BraneBex.GDatabaseType)
                        {
                        case 2:
                            //SQL SERVER
                            sb.Append(" Attendence SET Swipedt = NULL FROM ");
                            break;
                        case 3:
                            //ORACLE
                            sb.Append(" (SELECT Swipedt FROM ");
                            break;
                        }
                    sb.Append(" Attendence INNER JOIN empinfo on empinfo.emp_code=Attendence.emp_code ");

                    switch (BraneBex.GDatabaseType)
                        {
                        case 2:
                            //SQL SERVER
                            break;
                        case 4:
                            //MYSQL
                            sb.Append(" SET Swipedt = NULL ");
                            break;
                        }

                    sb.Append(" WHERE 1=1 ");
                    // Rows marked 'X' are never reset here and are never read by the per-day query
                    // either.
                    sb.Append(" and Attendence.In_Out <> 'X' ");
                    sb.Append(" and Attendence.Dt >=? and Attendence.Dt <= ?  ");
                    sb.Append(" And ( empinfo.do_resign >= ? or empinfo.do_resign is null ) And empinfo.do_join <= ? ");
                    sb.Append(pFilter);

                    switch (BraneBex.GDatabaseType)
                        {
                        case 3:
                            //ORACLE
                            sb.Append(") SET Swipedt = NULL ");
                            break;
                        }

                    mCmd1.CommandText = sb.ToString();

                    mCmd1.Parameters.Clear();
                    // The four values bind in placeholder order: the range start, the range end,
                    // and then the same start and end again for the resign and join tests.
                    mCmd1.Parameters.Add("@fromDt", OleDbType.Date).Value = pFromDate;
                    mCmd1.Parameters.Add("@toDt", OleDbType.Date).Value = pToDate;
                    mCmd1.Parameters.Add("@doresign", OleDbType.Date).Value = pFromDate;
                    mCmd1.Parameters.Add("@dojoin", OleDbType.Date).Value = pToDate;
                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                    // With the alternate-swipe setting on, the same statement is run a second
                    // time. This copies AltSwipeDt back into Swipedt for rows that have one, so
                    // those rows carry a marker again after the reset above.
                    if (Convert.ToString(objUserSetUp.AltSwipeDate ?? "") == "Y")
                        {
                        switch (BraneBex.GDatabaseType)
                            {
                            case 2:
                            case 4:
                                // For types 2 and 4 the extra filter can simply go on the end
                                // after pFilter. For type 3 it has to be placed inside the
                                // subquery, before its closing parenthesis, which is why that case
                                // rewrites the closing text.
                                sb.Replace("Swipedt = NULL", "Swipedt = AltSwipeDt");
                                sb.Append(" and AltSwipeDt is not null ");
                                break;
                            case 3:
                                sb.Replace("(SELECT Swipedt", "(SELECT Swipedt,AltSwipeDt ");
                                sb.Replace(") SET Swipedt = NULL", " and AltSwipeDt is not null) SET Swipedt = AltSwipeDt ");
                                break;
                            }

                        mCmd1.CommandText = sb.ToString();
                        // The parameters are not cleared between the two runs, so the second
                        // statement reuses the same four values in the same order.
                        objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                    }

                sb = new StringBuilder();

                sb.Append(" select srno,In_Out,Entry_Time, EntryDateTime ");
                sb.Append(" from Attendence where emp_code=? and Dt=? ");
                // When this setting is on, swipes that already carry a Swipedt are left out of the
                // day's replay. With the alternate-swipe setting also on, rows with an AltSwipeDt
                // are still included.
                if (Convert.ToString(objUserSetUp.DoNotConsiderRecordsforSwipeDt ?? "") == "Y")
                    {
                    if (Convert.ToString(objUserSetUp.AltSwipeDate ?? "") == "Y")
                        sb.Append(" and (Swipedt is null OR AltSwipeDt is not null) ");
                    else
                        sb.Append(" and Swipedt is null ");
                    }
                sb.Append(" and Attendence.In_Out <> 'X' ");
                // Rows come back in entry-time order, so row 0 is always the day's earliest swipe
                // that is still eligible.
                sb.Append(" order by dt,Entry_Time ");
                BraneBex.GetCommand(ref objCmdSelect);
                objCmdSelect.CommandText = sb.ToString();
                objCmdSelect.Parameters.Clear();
                objCmdSelect.Parameters.Add("@emp_code", OleDbType.Integer);
                objCmdSelect.Parameters.Add("@Dt", OleDbType.Date);


                BraneBex.GetCommand(ref objCmdSrSelect);
                // Looks up a single swipe's current markers by srno. It is run again for each
                // extra row, after the earlier rows of that day have already been replayed.
                objCmdSrSelect.CommandText = "Select Swipedt, AltSwipedt from Attendence where srno = ? and Attendence.In_Out <> 'X' ";
                objCmdSrSelect.Parameters.Clear();
                objCmdSrSelect.Parameters.Add("@srno", OleDbType.Integer);

                BraneBex.GetCommand(ref objCmdSrSelect1);
                // Used only to test whether a DailyAtten summary exists for the employee and day.
                // The srno value itself is never read.
                objCmdSrSelect1.CommandText = "Select srno from DailyAtten where emp_code=? and Dt=? ";
                objCmdSrSelect1.Parameters.Clear();
                objCmdSrSelect1.Parameters.Add("@emp_code", OleDbType.Integer);
                objCmdSrSelect1.Parameters.Add("@Dt", OleDbType.Date);

                for (int i = 0; i < mDTEmp.Rows.Count; i++)
                    {
                    //4. Load All EmpInfo & get appropriate shiftcode
                    //return existing or anual shiftcode

                    objEmpInfo = new EmpInfo(mProvider);
                    // The employee's details are loaded once per employee and passed to every
                    // day's recalculation for that employee.
                    objEmpInfo.CallFill_EmpInfo(Convert.ToInt32(mDTEmp.Rows[i]["emp_code"]));


                    //1. Loop Through All Records of all employee

                    mDate = pFromDate;
                    // Only the date parts are compared, so a time of day on either bound cannot
                    // drop the last day. For example, 1st to 3rd visits three days.
                    while (mDate.Date <= pToDate.Date) //Loop For Date
                        {
                        //Skip Till employee not joined in organization
                        if (Convert.ToDateTime(mDTEmp.Rows[i]["do_join"]).Date > mDate.Date)
                            {
                            mDate = mDate.AddDays(1);
                            continue;
                            }
                        //Terminate Mark for that employee when he resigns
                        if (Convert.ToString(mDTEmp.Rows[i]["do_resign"] + "") != "" && Convert.ToDateTime(mDTEmp.Rows[i]["do_resign"]).Date < mDate.Date)
                            {
                            break;
                            }
                        //2. Pick Employee Shift Tran Record

                        objCmdSelect.Parameters["@emp_code"].Value = Convert.ToInt32(mDTEmp.Rows[i]["emp_code"]);
                        // DateTime.AddDays keeps any time carried by pFromDate, so that time of
                        // day is what binds to the Dt placeholder.
                        objCmdSelect.Parameters["@Dt"].Value = mDate;
                        dtTemp = new DataTable();
                        DataSet ds = null;

                        ds = objDB.ExecDataSet(objCmdSelect.CommandText, objCmdSelect.Parameters);
                        if (ds != null)
                            {
                            dtTemp = ds.Tables[0];
                            }

                        if (dtTemp != null)
                            {
                            if (dtTemp.Rows.Count > 0)
                                {
                                // An empty or null EntryDateTime is passed on as null rather than
                                // failing the conversion.
                                if (Convert.ToString(dtTemp.Rows[0]["EntryDateTime"] + "") == "") EntryDateTime = null;
                                else EntryDateTime = Convert.ToDateTime(dtTemp.Rows[0]["EntryDateTime"]);

                                //3. Pass to UpdateDailyAttendance("ADD", mEmpCode, mForDate, mInOut, mEntryDateTime,objEmpInfo, LoggerName)
                                UpdateDailyAttendance2015(Convert.ToInt32(mDTEmp.Rows[i]["emp_code"]), mDate, (dtTemp.Rows[0]["In_Out"] + ""), EntryDateTime, objEmpInfo, objUserSetUp, true);

                                }
                            else
                                UpdateDailyAttendance2015(Convert.ToInt32(mDTEmp.Rows[i]["emp_code"]), mDate, null, null, objEmpInfo, objUserSetUp, false);

                            // Every swipe after the first is replayed only after checking its
                            // stored markers again, since those markers are re-read at this point
                            // instead of coming from the snapshot in dtTemp.
                            if (dtTemp.Rows.Count > 1)
                            {
                                for (int j = 1; j < dtTemp.Rows.Count; j++)
                                {
                                    objCmdSrSelect.Parameters["@srno"].Value = Convert.ToInt32(dtTemp.Rows[j]["srno"]);
                                    dr = objDB.ExecReader(objCmdSrSelect.CommandText, objCmdSrSelect.Parameters);

                                    if (dr != null)
                                    {
                                        if (dr.HasRows)
                                        {
                                            dr.Read();

                                            // With the alternate-swipe setting on, a swipe is
                                            // replayed when its Swipedt is still empty or when it
                                            // has an AltSwipedt. For example, a row with a Swipedt
                                            // and no AltSwipedt is skipped. With the setting off,
                                            // only an empty Swipedt qualifies.
                                            if (Convert.ToString(objUserSetUp.AltSwipeDate ?? "") == "Y")
                                            {
                                                if (Convert.ToString(dr["Swipedt"] + "") == "" || Convert.ToString(dr["AltSwipedt"] + "") != "")
                                                {
                                                    UpdAltSwipe = true;
                                                }
                                                else
                                                {
                                                    UpdAltSwipe = false;
                                                }
                                            }
                                            else
                                            {
                                                if (Convert.ToString(dr["Swipedt"] + "") == "")
                                                {
                                                    UpdAltSwipe = true;
                                                }
                                                else
                                                {
                                                    UpdAltSwipe = false;
                                                }
                                            }
                                        }
                                        // The reader is closed before the next swipe's lookup or
                                        // the recalculation call reuses the connection helper.
                                        dr.Close();
                                    }

                                    if (UpdAltSwipe)
                                        {
                                        if (Convert.ToString(dtTemp.Rows[j]["EntryDateTime"] + "") == "") EntryDateTime = null;
                                        else EntryDateTime = Convert.ToDateTime(dtTemp.Rows[j]["EntryDateTime"]);

                                        UpdateDailyAttendance2015(Convert.ToInt32(mDTEmp.Rows[i]["emp_code"]), mDate, Convert.ToString(dtTemp.Rows[j]["In_Out"] + ""), EntryDateTime, objEmpInfo, objUserSetUp, true);
                                        }

                                    UpdAltSwipe = false;
                                }
                            }

                            // After swipes have been replayed, a day that still has no DailyAtten
                            // row is recalculated once more, with no swipe and false.
                            if (dtTemp.Rows.Count > 0)
                            {
                                objCmdSrSelect1.Parameters["@emp_code"].Value = Convert.ToInt32(mDTEmp.Rows[i]["emp_code"]);
                                objCmdSrSelect1.Parameters["@Dt"].Value = mDate;

                                dr = objDB.ExecReader(objCmdSrSelect1.CommandText, objCmdSrSelect1.Parameters);

                                if (dr != null)
                                {
                                    if (dr.HasRows == false)
                                    {
                                        dr.Close();
                                        UpdateDailyAttendance2015(Convert.ToInt32(mDTEmp.Rows[i]["emp_code"]), mDate, null, null, objEmpInfo, objUserSetUp, false);
                                    }
                                    else
                                    {
                                        dr.Close();
                                    }
                                }
                            }
                            }

                        // The date advances before the logging below, so this step is reached on
                        // every path except the join-date skip and the resign break.
                        mDate = mDate.AddDays(1);

                        //to show error in web page, user log and to write in one of the file.
                        GlobalFunctions.WriteLog(errorMsg, ex, "Attendance", "Recalculate");

                        try
                            {
                            if (errorMsg != "" && UserLogId > 0)
                                {
                                // This particular summary-insert text is stripped before the
                                // message goes to the user web log, and the log is skipped when
                                // errorMsg is empty.
                                errorMsg = errorMsg.Replace("Error can not add record to destination.[Daily Summary]", "").Trim();
                                objUWLog.saveUserRecWebLog(UserLogId, errorMsg);
                                }
                            }
                        catch (Exception)
                            {
                            //Do nothing here
                            }
                        }
                    }

                //Remove - PH/WO that falls between Holidays.
                BraneBex.GetCommand(ref objCmdSrSelect);
                sb.Remove(0, sb.Length);
                sb.Append("Select DailyAtten.dt, DailyAtten.emp_code, DailyAtten.TotHrs ");
                sb.Append(" FROM DailyAtten  ");
                sb.Append(" INNER JOIN empinfo on empinfo.emp_code = DailyAtten.emp_code ");
                sb.Append(" where 1=1 ");
                // Only whole-day rows are selected, meaning rows with a portion of 1 or more where
                // either day type is a weekly off or a public holiday.
                sb.Append(" and (datype1='WO' OR datype1='PH' OR datype2='WO' OR datype2='PH') AND DailyAtten.portion >= 1 ");
                sb.Append(" and DailyAtten.Dt >=? and DailyAtten.Dt <= ?  ");
                // Uses the same employee-overlap test and pFilter as the employee query, bound in
                // the same parameter order.
                sb.Append(" And ( empinfo.do_resign >= ? or empinfo.do_resign is null ) And empinfo.do_join <= ? ");
                sb.Append(pFilter);
                sb.Append(" ORDER BY DailyAtten.emp_code, DailyAtten.dt ");
                objCmdSrSelect.CommandText = sb.ToString();
                objCmdSrSelect.Parameters.Clear();
                objCmdSrSelect.Parameters.Add("@fromDt", OleDbType.Date).Value = pFromDate;
                objCmdSrSelect.Parameters.Add("@toDt", OleDbType.Date).Value = pToDate;
                objCmdSrSelect.Parameters.Add("@doresign", OleDbType.Date).Value = pFromDate;
                objCmdSrSelect.Parameters.Add("@dojoin", OleDbType.Date).Value = pToDate;
                DataTable dtWO = new DataTable();
                dtWO = GlobalFunctions.getDataTable(objDB.ExecDataSet(objCmdSrSelect.CommandText, objCmdSrSelect.Parameters));
                if (dtWO != null)
                    {
                    for (int iRowCount = 0; iRowCount < dtWO.Rows.Count; iRowCount++)
                        {
                        // Conversion.Val reads the leading number of the text and gives 0 for
                        // empty or non-numeric text. For example, "7.5" keeps the row, while "0"
                        // or "" sends it back for recalculation.
                        if (Conversion.Val(dtWO.Rows[iRowCount]["TotHrs"].ToString() ?? "") > 0)
                            {
                            //Do Nothing
                            }
                        else
                            {
                            // This call passes no EmpInfo, unlike the day loop, along with null
                            // swipe values and false.
                            UpdateDailyAttendance2015(Convert.ToInt32(dtWO.Rows[iRowCount]["emp_code"]), Convert.ToDateTime(dtWO.Rows[iRowCount]["dt"]), null, null, null, objUserSetUp, false);
                            }
                        }
                    }

                return true;
                }
            catch (Exception ex)
                {
                // The exception is kept in the ex field so callers can inspect the failure after
                // receiving false.
                this.ex = ex;

                //to show error in web page, user log and to write in one of the file.
                GlobalFunctions.WriteLog(ex, "Attendance", "Recalculate");

                return false;
                }
            finally
                {
                // Closes a reader left open when an exception interrupted the day loop.
                if ((dr != null))
                    {
                    if (!dr.IsClosed) dr.Close();
                    }
                }
            }

        /// <summary>
        /// writes log file for recalculation completion
        /// </summary>
        /// <param name="msg"></param>
        private void WriteLog(string msg)
            {
            try
                {
                string sPath = "";
                string DesPath = "";
                string sFolderName = "";
                string sLogFolder = "";
                sLogFolder = "RecalculateLog";
                DesPath = @"D:\ErrorInfo";
                sPath = DesPath + "\\" + sLogFolder; //LogFolder;
                sFolderName = "";
                // The file name is the current day's two-digit day, two-digit month and four-digit
                // year, so every call on the same calendar day appends to one file.
                sFolderName = System.DateTime.Now.ToString("ddMMyyyy") + ".txt";
                string path = sPath + "\\" + sFolderName;

                if (!Directory.Exists(DesPath))
                    {
                    Directory.CreateDirectory(DesPath);
                    }
                if (!Directory.Exists(sPath))
                    {
                    Directory.CreateDirectory(sPath);
                    }

                StringBuilder sw = new StringBuilder();
                sw.Append(" --------------------------------------------------------- ");
                sw.Append(Environment.NewLine);
                // Each entry is a separator line, then the current time formatted twice by
                // FormatDate with two different format codes, then the message.
                sw.Append((GlobalFunctions.FormatDate(DateTime.Now, 6)));
                sw.Append(" ");
                sw.Append((GlobalFunctions.FormatDate(DateTime.Now, 106)));
                sw.Append(Environment.NewLine);
                sw.Append(msg);
                sw.Append(Environment.NewLine);

                // The second constructor argument, true, opens the file in append mode and creates
                // it if it does not exist, so earlier entries are kept.
                using (StreamWriter outputFile = new StreamWriter(path, true))
                    {
                    outputFile.WriteLine(sw.ToString());
                    }

                }
            catch (Exception ex)
                {
                // Any failure, such as a missing drive or no write permission, is swallowed, and
                // the message is lost without any signal to the caller.
                string s = ex.Message;
                }
            }

        #endregion
        }
    }
