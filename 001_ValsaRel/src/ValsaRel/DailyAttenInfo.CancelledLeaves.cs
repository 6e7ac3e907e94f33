/*
 * Reapplies attendance for every day covered by approved LeaveTrans rows whose RefTransNo equals
 * the given number, rewriting each day's DailyAtten entry so that it no longer shows the cancelled
 * leave. UpdateCancelledLeaves reads those leave rows and walks each one day by day from FromDate
 * to ToDate. For each day it looks up the DailyAtten row for that employee and date. If a row
 * exists, it builds the SET list of an UPDATE in one StringBuilder, choosing codes for
 * DAType1/DAType2, their user columns and a new Portion, and runs it only for unlocked days; if no
 * row exists, it fills the instance's attendance fields and calls SaveDailyAtten. One OleDbCommand
 * and one reader are reused throughout, and failures are stored in the ex member instead of being
 * thrown.
 */
using Microsoft.VisualBasic;
using System;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using SpineWorkFlow;
using PelriZa;
using BridaFen;
using TorriTix;

namespace ValsaRel
{
    public partial class DailyAttenInfo
    {
        /// <summary>
        /// Cancelled leave process through this procedure
        /// </summary>
        /// <param name="mSrNo">SrNo - refTransNo of LeaveTrans</param>
        /// <param name="mCmd1">Command Object</param>

        public void UpdateCancelledLeaves(int mSrNo, DataTable dtDayType, ref OleDbCommand mCmd1)
        {
            // Reused for every per-day lookup and closed before the next one opens; it stays null
            // if the first query fails, which the finally block checks.
            DbDataReader rdr = null;
            // Replaced by the query result below; the empty table only matters if that query
            // throws first.
            DataTable dt = new DataTable();
            // The calendar day being processed, computed as FromDate plus the loop offset, and
            // used as the date parameter of both the lookup and the UPDATE.
            DateTime xDt = new DateTime();
            // Inclusive day count of the current leave row.
            double xDays;
            // bInStatus marks a punched InTime that still counts as open for rewriting; bFStatus
            // marks a half-day on the first or last day of the leave.
            bool bInStatus, bFStatus;
            // Loop offset of the leave's last day, used to recognise the ToDate iteration.
            long HalfEdDay;
            // A single builder holds, in turn, the leave query, each day's lookup query and each
            // day's UPDATE text, so it is cleared before every new statement.
            System.Text.StringBuilder sbCancelledLeaves = new System.Text.StringBuilder();
            // The code written to a day's status columns when a cancelled leave leaves no other
            // code to apply.
            string mDTAdmin = "ABS";

            try
            {
                // Clearing here has no effect on a fresh builder but keeps the same pattern as
                // every later statement built in this builder.
                sbCancelledLeaves.Clear();
                // Of the columns selected, the loop below reads only emp_code, FromDate, ToDate,
                // type1, type2, Halftype1, Halftype2, LeaveType and AppType; the leave balance and
                // L1 to L5 columns are not used in this method.
                sbCancelledLeaves.Append(" Select leavetrans.TransNo,leavetrans.emp_code,leavetrans.fromdate,leavetrans.todate,empinfo.emp_name, ");
                sbCancelledLeaves.Append(" leavetrans.PL as mPL,leavetrans.CL as mCL,leavetrans.SL as mSL,leavetrans.OTH as mOTH,leavetrans.CO as mCO, ");
                sbCancelledLeaves.Append(" LeaveTrans.Type1,LeaveTrans.Type2,LeaveTrans.halfType1,LeaveTrans.Halftype2 , ");
                sbCancelledLeaves.Append(" LeaveTrans.LeaveType,LeaveTrans.AppDay,COPlus as mCOPlus,LeaveTrans.AppType, LeaveTrans.UserAppType, ");
                sbCancelledLeaves.Append(" L1 as mL1, L2 as mL2, L3 as mL3, L4 as mL4, L5 as mL5,AppType ");
                // A left join keeps leave rows whose employee has no empinfo entry; those rows
                // sort by a null emp_t_code but are still processed.
                sbCancelledLeaves.Append(" from LeaveTrans left join empinfo on leavetrans.emp_code = empinfo.emp_code ");
                // OleDb binds parameters by position, not by name, so this single ? receives the
                // one parameter added below whatever its name.
                sbCancelledLeaves.Append(" where leavetrans.RefTransNo= ? ");
                // Only approved rows ('A') are reversed, and rows are processed in emp_t_code
                // order so that each employee's days are handled together.
                sbCancelledLeaves.Append(" and leavetrans.AppStatus='A' ORDER BY empinfo.emp_t_code");
                // The command object is shared with all later statements, so old parameters must
                // be removed or they would bind positionally to this query.
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@SrNo", OleDbType.Integer).Value = mSrNo;
                mCmd1.CommandText = sbCancelledLeaves.ToString();

                // The statement runs through objDB using the text and parameters held in mCmd1;
                // mCmd1 itself is not executed, it only carries them.
                dt = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));

                // When no approved leave references mSrNo, the method does nothing and leaves ex
                // untouched.
                if (dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // emp_code is an instance member, so the employee of the last processed
                        // day stays set on the object after the method returns.
                        emp_code = Convert.ToInt32(dt.Rows[i]["emp_code"]);
                        // Counts both ends: from FromDate to a ToDate two days later, DateDiff
                        // gives 2 and xDays is 3; a single-day leave gives 0 and 1.
                        xDays = DateAndTime.DateDiff("d", Convert.ToDateTime(dt.Rows[i]["FromDate"]), Convert.ToDateTime(dt.Rows[i]["ToDate"])) + 1;

                        // The same difference without the +1, so it equals the value of ix on the
                        // ToDate pass: 2 in the three-day example, 0 for a single day.
                        HalfEdDay = DateAndTime.DateDiff("d", Convert.ToDateTime(dt.Rows[i]["FromDate"]), Convert.ToDateTime(dt.Rows[i]["ToDate"]));
                        // The bound is inclusive, giving one pass per day: ix runs 0, 1, 2 for the
                        // three-day example; if ToDate precedes FromDate the difference is
                        // negative and the loop does not run.
                        for (int ix = 0; ix <= DateAndTime.DateDiff("d", Convert.ToDateTime(dt.Rows[i]["FromDate"]), Convert.ToDateTime(dt.Rows[i]["ToDate"])); ix++)
                        {
                            // Adds whole days to FromDate, so any time part of FromDate is carried
                            // into xDt and into the equality tests with FromDate and ToDate below.
                            xDt = DateAndTime.DateAdd("d", ix, Convert.ToDateTime(dt.Rows[i]["FromDate"]));
                            sbCancelledLeaves.Clear();
                            // Looks up this employee's attendance row for the exact date xDt; the
                            // result decides between updating the row and creating one through
                            // SaveDailyAtten.
                            sbCancelledLeaves.Append(" select * from DailyAtten where dt = ? ");
                            sbCancelledLeaves.Append(" and emp_code= ? ");

                            // Cleared again because the command still holds the leave query's
                            // parameter; the date must be added before the employee code to match
                            // the order of the two placeholders.
                            mCmd1.Parameters.Clear();
                            mCmd1.Parameters.Add("@Dt", OleDbType.Date).Value = xDt;
                            mCmd1.Parameters.Add("@empCode", OleDbType.Integer).Value = emp_code;
                            mCmd1.CommandText = sbCancelledLeaves.ToString();
                            rdr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                            // An existing row is patched in place with an UPDATE; the else branch
                            // further down builds the record in instance fields instead.
                            if (rdr.HasRows)
                            {
                                // Only the first matching row is read; the UPDATE later filters on
                                // the same date and employee code, so it covers every matching
                                // unlocked row.
                                rdr.Read();
                                // From here on the builder collects only the SET part of the
                                // UPDATE; it stays empty when no case applies, and that is what
                                // skips the update.
                                sbCancelledLeaves.Clear();

                                bInStatus = false;
                                // Convert.ToString turns a DBNull InTime into an empty string, so
                                // an empty result means no punch; the time is converted only after
                                // this check, because converting an empty value would throw.
                                if (Convert.ToString(rdr["InTime"]) != "")
                                {
                                    // An InTime of exactly 00:00:00 is handled like a missing
                                    // punch; a punched day is also open for rewriting when it is a
                                    // half-day edge of the leave (type1 'H' on FromDate or type2
                                    // 'H' on ToDate).
                                    if ((DateAndTime.Hour(Convert.ToDateTime(rdr["InTime"])) == 0 &&
                                        DateAndTime.Minute(Convert.ToDateTime(rdr["InTime"])) == 0 &&
                                        DateAndTime.Second(Convert.ToDateTime(rdr["InTime"])) == 0) ||
                                        ((Convert.ToString(dt.Rows[i]["type1"]) == "H") && (xDt == Convert.ToDateTime(dt.Rows[i]["FromDate"]))) || ((Convert.ToString(dt.Rows[i]["type2"]) == "H") && (xDt == Convert.ToDateTime(dt.Rows[i]["ToDate"]))))
                                    {
                                        bInStatus = true;
                                    }
                                }

                                bFStatus = false;

                                // && binds tighter than ||, so this is true on FromDate when type1
                                // is 'H' or on ToDate when type2 is 'H'; it can only hold when ix
                                // is 0 or HalfEdDay, which the branches below rely on.
                                if ((Convert.ToString(dt.Rows[i]["type1"]) == "H") && (xDt == Convert.ToDateTime(dt.Rows[i]["FromDate"])) || ((Convert.ToString(dt.Rows[i]["type2"]) == "H") && (xDt == Convert.ToDateTime(dt.Rows[i]["ToDate"]))))
                                    bFStatus = true;

                                if (xDays > 0)
                                {
                                    // A row with a real (non-midnight) InTime on a full leave day
                                    // is left alone unless the leave's AppType is 'CO+'; in that
                                    // case nothing is appended and no UPDATE runs.
                                    if ((Convert.ToString(rdr["InTime"]) == "" || bInStatus || bFStatus)
                                        || Convert.ToString(dt.Rows[i]["AppType"]) == "CO+")
                                    {
                                        // Half-day handling: the first day uses Halftype1 and the
                                        // last day uses Halftype2 to decide which of
                                        // DAType1/DAType2 receives the cancelled status and which
                                        // receives the leave code.
                                        if (bFStatus == true)
                                        {
                                            // For a single-day leave, HalfEdDay is also 0, so only
                                            // this branch runs and Halftype2 is never consulted,
                                            // even when only type2 is 'H'.
                                            if (ix == 0)
                                            {
                                                // Only the exact value 'F' takes this branch; any
                                                // other Halftype1 value, including empty, takes the
                                                // mirrored branch that writes DAType2 first.
                                                if (Convert.ToString(dt.Rows[i]["Halftype1"]) == "F")
                                                {
                                                    // The cases are tried in order and the first match
                                                    // wins: 'CO+' without a punch gets '---', 'CO+' with
                                                    // a punch gets 'DP', LeaveType 'O' with an empty
                                                    // AppType gets '---', and anything else gets the ABS
                                                    // code.
                                                    if (Convert.ToString(rdr["InTime"]) == "" && Convert.ToString(dt.Rows[i]["AppType"]) == "CO+")
                                                    {
                                                        sbCancelledLeaves.Append(" set DAType1= '---'");
                                                        sbCancelledLeaves.Append(" ,uDAType1= '---'");
                                                    }
                                                    else if (Convert.ToString(rdr["InTime"]) != "" && Convert.ToString(dt.Rows[i]["AppType"]) == "CO+")
                                                    {
                                                        sbCancelledLeaves.Append(" set DAType1= 'DP'");
                                                        sbCancelledLeaves.Append(" ,uDAType1= 'DP'");
                                                    }
                                                    else if (Convert.ToString(dt.Rows[i]["LeaveType"]) == "O" && Convert.ToString(dt.Rows[i]["AppType"]) == "")
                                                    {
                                                        sbCancelledLeaves.Append(" set DAType1='---'");
                                                        sbCancelledLeaves.Append(" ,uDAType1= '---'");
                                                    }
                                                    else
                                                    {
                                                        // Every case above opens with 'set', so the later
                                                        // fragments that start with a comma always follow a
                                                        // valid SET list.
                                                        if (Convert.ToInt32(rdr["Portion"]) == 1)
                                                        {
                                                            sbCancelledLeaves.Append(" set DAType1= '" + mDTAdmin + "'");
                                                            sbCancelledLeaves.Append(" ,uDAType1= '" + mDTAdmin + "'");
                                                        }
                                                        else
                                                        {
                                                            // With a Portion other than 1, both halves are reset
                                                            // here and the leave-code block below is skipped, so
                                                            // each column appears only once in the SET list.
                                                            sbCancelledLeaves.Append(" set DAType1= '" + mDTAdmin + "'");
                                                            sbCancelledLeaves.Append(" ,uDAType1= '" + mDTAdmin + "'");
                                                            sbCancelledLeaves.Append(" , DAType2= '---'");
                                                            sbCancelledLeaves.Append(" ,uDAType2= '---'");
                                                        }
                                                    }

                                                    // With a stored Portion of 1, the other half keeps a
                                                    // leave code taken from AppType. AppType 'CO' is
                                                    // written as 'CO-', and any value not listed appends
                                                    // nothing, leaving DAType2 unchanged.
                                                    if (Convert.ToInt32(rdr["Portion"]) == 1)
                                                    {
                                                        if (Convert.ToString(dt.Rows[i]["AppType"]) == "PL")
                                                        {
                                                            sbCancelledLeaves.Append(" ,DAType2= 'PL'");
                                                            // The user column takes whatever ReturnUserAttentype
                                                            // derives from dtDayType for the same code; it is
                                                            // escaped because it is concatenated inside quotes,
                                                            // and a null result concatenates as an empty string.
                                                            sbCancelledLeaves.Append(" ,uDAType2= '" + EscapeSqlValue(ReturnUserAttentype(dtDayType, "PL")) + "'");
                                                        }
                                                        else if (Convert.ToString(dt.Rows[i]["AppType"]) == "SL")
                                                        {
                                                            sbCancelledLeaves.Append(" ,DAType2= 'SL'");
                                                            sbCancelledLeaves.Append(" ,uDAType2= '" + EscapeSqlValue(ReturnUserAttentype(dtDayType, "SL")) + "'");
                                                        }
                                                        else if (Convert.ToString(dt.Rows[i]["AppType"]) == "CL")
                                                        {
                                                            sbCancelledLeaves.Append(" ,DAType2= 'CL'");
                                                            sbCancelledLeaves.Append(" ,uDAType2= '" + EscapeSqlValue(ReturnUserAttentype(dtDayType, "CL")) + "'");
                                                        }
                                                        else if (Convert.ToString(dt.Rows[i]["AppType"]) == "OL")
                                                        {
                                                            sbCancelledLeaves.Append(" ,DAType2= 'OL'");
                                                            sbCancelledLeaves.Append(" ,uDAType2= '" + EscapeSqlValue(ReturnUserAttentype(dtDayType, "OL")) + "'");
                                                        }
                                                        else if (Convert.ToString(dt.Rows[i]["AppType"]) == "CO")
                                                        {
                                                            sbCancelledLeaves.Append(" ,DAType2= 'CO-'");
                                                            sbCancelledLeaves.Append(" ,uDAType2= '" + EscapeSqlValue(ReturnUserAttentype(dtDayType, "CO-")) + "'");
                                                        }
                                                        else if (Convert.ToString(dt.Rows[i]["AppType"]) == "L1")
                                                        {
                                                            sbCancelledLeaves.Append(" ,DAType2= 'L1'");
                                                            sbCancelledLeaves.Append(" ,uDAType2= '" + EscapeSqlValue(ReturnUserAttentype(dtDayType, "L1")) + "'");
                                                        }
                                                        else if (Convert.ToString(dt.Rows[i]["AppType"]) == "L2")
                                                        {
                                                            sbCancelledLeaves.Append(" ,DAType2= 'L2'");
                                                            sbCancelledLeaves.Append(" ,uDAType2= '" + EscapeSqlValue(ReturnUserAttentype(dtDayType, "L2")) + "'");
                                                        }
                                                        else if (Convert.ToString(dt.Rows[i]["AppType"]) == "L3")
                                                        {
                                                            sbCancelledLeaves.Append(" ,DAType2= 'L3'");
                                                            sbCancelledLeaves.Append(" ,uDAType2= '" + EscapeSqlValue(ReturnUserAttentype(dtDayType, "L3")) + "'");
                                                        }
                                                        else if (Convert.ToString(dt.Rows[i]["AppType"]) == "L4")
                                                        {
                                                            sbCancelledLeaves.Append(" ,DAType2= 'L4'");
                                                            sbCancelledLeaves.Append(" ,uDAType2= '" + EscapeSqlValue(ReturnUserAttentype(dtDayType, "L4")) + "'");
                                                        }
                                                        else if (Convert.ToString(dt.Rows[i]["AppType"]) == "L5")
                                                        {
                                                            sbCancelledLeaves.Append(" ,DAType2= 'L5'");
                                                            sbCancelledLeaves.Append(" ,uDAType2= '" + EscapeSqlValue(ReturnUserAttentype(dtDayType, "L5")) + "'");
                                                        }
                                                        else if (Convert.ToString(dt.Rows[i]["AppType"]) == "CO+")
                                                        {
                                                            sbCancelledLeaves.Append(" ,DAType2= 'CO+'");
                                                            sbCancelledLeaves.Append(" ,uDAType2= '" + EscapeSqlValue(ReturnUserAttentype(dtDayType, "CO+")) + "'");
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // Mirror of the 'F' case: the cancelled status goes
                                                    // to DAType2 and, when Portion is 1, the leave code
                                                    // goes to DAType1.
                                                    if (Convert.ToString(rdr["InTime"]) == "" && Convert.ToString(dt.Rows[i]["AppType"]) == "CO+")
                                                    {
                                                        sbCancelledLeaves.Append(" set DAType2= '---'");
                                                        sbCancelledLeaves.Append(" ,uDAType2= '---'");
                                                    }
                                                    else if (Convert.ToString(rdr["InTime"]) != "" && Convert.ToString(dt.Rows[i]["AppType"]) == "CO+")
                                                    {
                                                        sbCancelledLeaves.Append(" set DAType2= 'DP'");
                                                        sbCancelledLeaves.Append(" ,uDAType2= 'DP'");
                                                    }
                                                    else if (Convert.ToString(dt.Rows[i]["LeaveType"]) == "O" && Convert.ToString(dt.Rows[i]["AppType"]) == "")
                                                    {
                                                        sbCancelledLeaves.Append(" set DAType2='---'");
                                                        sbCancelledLeaves.Append(" ,uDAType2= '---'");
                                                    }
                                                    else
                                                    {
                                                        if (Convert.ToInt32(rdr["Portion"]) == 1)
                                                        {
                                                            sbCancelledLeaves.Append(" set DAType2= '" + mDTAdmin + "'");
                                                            sbCancelledLeaves.Append(" ,uDAType2= '" + mDTAdmin + "'");
                                                        }
                                                        else
                                                        {
                                                            // As in the 'F' case, a Portion other than 1 resets
                                                            // DAType1 to ABS and DAType2 to '---', and no leave
                                                            // code is added below.
                                                            sbCancelledLeaves.Append(" set DAType1= '" + mDTAdmin + "'");
                                                            sbCancelledLeaves.Append(" ,uDAType1= '" + mDTAdmin + "'");
                                                            sbCancelledLeaves.Append(", DATYPE2 = '---'");
                                                            sbCancelledLeaves.Append(" ,uDAType2= '---'");
                                                        }
                                                    }

                                                    // This check complements the one at the start of the
                                                    // branch, so DAType1 is set here only when the code
                                                    // above wrote DAType2, and no column is repeated.
                                                    if (Convert.ToInt32(rdr["Portion"]) == 1)
                                                    {
                                                        if (Convert.ToString(dt.Rows[i]["AppType"]) == "PL")
                                                        {
                                                            sbCancelledLeaves.Append(" ,DAType1= 'PL'");
                                                            sbCancelledLeaves.Append(" ,uDAType1= '" + EscapeSqlValue(ReturnUserAttentype(dtDayType, "PL")) + "'");
                                                        }
                                                        else if (Convert.ToString(dt.Rows[i]["AppType"]) == "SL")
                                                        {
                                                            sbCancelledLeaves.Append(" ,DAType1= 'SL'");
                                                            sbCancelledLeaves.Append(" ,uDAType1= '" + EscapeSqlValue(ReturnUserAttentype(dtDayType, "SL")) + "'");
                                                        }
                                                        else if (Convert.ToString(dt.Rows[i]["AppType"]) == "CL")
                                                        {
                                                            sbCancelledLeaves.Append(" ,DAType1= 'CL'");
                                                            sbCancelledLeaves.Append(" ,uDAType1= '" + EscapeSqlValue(ReturnUserAttentype(dtDayType, "CL")) + "'");
                                                        }
                                                        else if (Convert.ToString(dt.Rows[i]["AppType"]) == "OL")
                                                        {
                                                            sbCancelledLeaves.Append(" ,DAType1= 'OL'");
                                                            sbCancelledLeaves.Append(" ,uDAType1= '" + EscapeSqlValue(ReturnUserAttentype(dtDayType, "OL")) + "'");
                                                        }
                                                        else if (Convert.ToString(dt.Rows[i]["AppType"]) == "CO")
                                                        {
                                                            sbCancelledLeaves.Append(" ,DAType1= 'CO-'");
                                                            sbCancelledLeaves.Append(" ,uDAType1= '" + EscapeSqlValue(ReturnUserAttentype(dtDayType, "CO-")) + "'");
                                                        }
                                                        else if (Convert.ToString(dt.Rows[i]["AppType"]) == "L1")
                                                        {
                                                            sbCancelledLeaves.Append(" ,DAType1= 'L1'");
                                                            sbCancelledLeaves.Append(" ,uDAType1= '" + EscapeSqlValue(ReturnUserAttentype(dtDayType, "L1")) + "'");
                                                        }
                                                        else if (Convert.ToString(dt.Rows[i]["AppType"]) == "L2")
                                                        {
                                                            sbCancelledLeaves.Append(" ,DAType1= 'L2'");
                                                            sbCancelledLeaves.Append(" ,uDAType1= '" + EscapeSqlValue(ReturnUserAttentype(dtDayType, "L2")) + "'");
                                                        }
                                                        else if (Convert.ToString(dt.Rows[i]["AppType"]) == "L3")
                                                        {
                                                            sbCancelledLeaves.Append(" ,DAType1= 'L3'");
                                                            sbCancelledLeaves.Append(" ,uDAType1= '" + EscapeSqlValue(ReturnUserAttentype(dtDayType, "L3")) + "'");
                                                        }
                                                        else if (Convert.ToString(dt.Rows[i]["AppType"]) == "L4")
                                                        {
                                                            sbCancelledLeaves.Append(" ,DAType1= 'L4'");
                                                            sbCancelledLeaves.Append(" ,uDAType1= '" + EscapeSqlValue(ReturnUserAttentype(dtDayType, "L4")) + "'");
                                                        }
                                                        else if (Convert.ToString(dt.Rows[i]["AppType"]) == "L5")
                                                        {
                                                            sbCancelledLeaves.Append(" ,DAType1= 'L5'");
                                                            sbCancelledLeaves.Append(" ,uDAType1= '" + EscapeSqlValue(ReturnUserAttentype(dtDayType, "L5")) + "'");
                                                        }
                                                        else if (Convert.ToString(dt.Rows[i]["AppType"]) == "CO+")
                                                        {
                                                            sbCancelledLeaves.Append(" ,DAType1= 'CO+'");
                                                            sbCancelledLeaves.Append(" ,uDAType1= '" + EscapeSqlValue(ReturnUserAttentype(dtDayType, "CO+")) + "'");
                                                        }
                                                    }
                                                }
                                            }
                                            else if (ix == HalfEdDay)
                                            {
                                                // The last-day branch follows the same pattern,
                                                // using Halftype2 in place of Halftype1.
                                                if (Convert.ToString(dt.Rows[i]["Halftype2"]) == "F")
                                                {
                                                    if (Convert.ToString(rdr["InTime"]) == "" && Convert.ToString(dt.Rows[i]["AppType"]) == "CO+")
                                                    {
                                                        sbCancelledLeaves.Append(" set DAType1= '---'");
                                                        sbCancelledLeaves.Append(" ,uDAType1= '---'");
                                                    }
                                                    else if (Convert.ToString(rdr["InTime"]) != "" && Convert.ToString(dt.Rows[i]["AppType"]) == "CO+")
                                                    {
                                                        sbCancelledLeaves.Append(" set DAType1= 'DP'");
                                                        sbCancelledLeaves.Append(" ,uDAType1= 'DP'");
                                                    }
                                                    else if (Convert.ToString(dt.Rows[i]["LeaveType"]) == "O" && Convert.ToString(dt.Rows[i]["AppType"]) == "")
                                                    {
                                                        sbCancelledLeaves.Append(" set DAType1='---'");
                                                        sbCancelledLeaves.Append(" ,uDAType1= '---'");
                                                    }
                                                    else
                                                    {
                                                        // Unlike the first-day branch, no Portion test is
                                                        // made here: only DAType1 is reset, and the
                                                        // leave-code block below always writes DAType2.
                                                        sbCancelledLeaves.Append(" set DAType1= '" + mDTAdmin + "'");
                                                        sbCancelledLeaves.Append(" ,uDAType1= '" + mDTAdmin + "'");
                                                    }

                                                    // This runs regardless of the stored Portion, so on
                                                    // the last day DAType2 always receives the mapped
                                                    // leave code when AppType is one of the listed
                                                    // values.
                                                    if (Convert.ToString(dt.Rows[i]["AppType"]) == "PL")
                                                    {
                                                        sbCancelledLeaves.Append(" ,DAType2= 'PL'");
                                                        sbCancelledLeaves.Append(" ,uDAType2= '" + EscapeSqlValue(ReturnUserAttentype(dtDayType, "PL")) + "'");
                                                    }
                                                    else if (Convert.ToString(dt.Rows[i]["AppType"]) == "SL")
                                                    {
                                                        sbCancelledLeaves.Append(" ,DAType2= 'SL'");
                                                        sbCancelledLeaves.Append(" ,uDAType2= '" + EscapeSqlValue(ReturnUserAttentype(dtDayType, "SL")) + "'");
                                                    }
                                                    else if (Convert.ToString(dt.Rows[i]["AppType"]) == "CL")
                                                    {
                                                        sbCancelledLeaves.Append(" ,DAType2= 'CL'");
                                                        sbCancelledLeaves.Append(" ,uDAType2= '" + EscapeSqlValue(ReturnUserAttentype(dtDayType, "CL")) + "'");
                                                    }
                                                    else if (Convert.ToString(dt.Rows[i]["AppType"]) == "OL")
                                                    {
                                                        sbCancelledLeaves.Append(" ,DAType2= 'OL'");
                                                        sbCancelledLeaves.Append(" ,uDAType2= '" + EscapeSqlValue(ReturnUserAttentype(dtDayType, "OL")) + "'");
                                                    }
                                                    else if (Convert.ToString(dt.Rows[i]["AppType"]) == "CO")
                                                    {
                                                        sbCancelledLeaves.Append(" ,DAType2= 'CO-'");
                                                        sbCancelledLeaves.Append(" ,uDAType2= '" + EscapeSqlValue(ReturnUserAttentype(dtDayType, "CO-")) + "'");
                                                    }
                                                    else if (Convert.ToString(dt.Rows[i]["AppType"]) == "L1")
                                                    {
                                                        sbCancelledLeaves.Append(" ,DAType2= 'L1'");
                                                        sbCancelledLeaves.Append(" ,uDAType2= '" + EscapeSqlValue(ReturnUserAttentype(dtDayType, "L1")) + "'");
                                                    }
                                                    else if (Convert.ToString(dt.Rows[i]["AppType"]) == "L2")
                                                    {
                                                        sbCancelledLeaves.Append(" ,DAType2= 'L2'");
                                                        sbCancelledLeaves.Append(" ,uDAType2= '" + EscapeSqlValue(ReturnUserAttentype(dtDayType, "L2")) + "'");
                                                    }
                                                    else if (Convert.ToString(dt.Rows[i]["AppType"]) == "L3")
                                                    {
                                                        sbCancelledLeaves.Append(" ,DAType2= 'L3'");
                                                        sbCancelledLeaves.Append(" ,uDAType2= '" + EscapeSqlValue(ReturnUserAttentype(dtDayType, "L3")) + "'");
                                                    }
                                                    else if (Convert.ToString(dt.Rows[i]["AppType"]) == "L4")
                                                    {
                                                        sbCancelledLeaves.Append(" ,DAType2= 'L4'");
                                                        sbCancelledLeaves.Append(" ,uDAType2= '" + EscapeSqlValue(ReturnUserAttentype(dtDayType, "L4")) + "'");
                                                    }
                                                    else if (Convert.ToString(dt.Rows[i]["AppType"]) == "L5")
                                                    {
                                                        sbCancelledLeaves.Append(" ,DAType2= 'L5'");
                                                        sbCancelledLeaves.Append(" ,uDAType2= '" + EscapeSqlValue(ReturnUserAttentype(dtDayType, "L5")) + "'");
                                                    }
                                                    else if (Convert.ToString(dt.Rows[i]["AppType"]) == "CO+")
                                                    {
                                                        sbCancelledLeaves.Append(" ,DAType2= 'CO+'");
                                                        sbCancelledLeaves.Append(" ,uDAType2= '" + EscapeSqlValue(ReturnUserAttentype(dtDayType, "CO+")) + "'");
                                                    }
                                                }
                                                else
                                                {
                                                    // When Halftype2 is not 'F', only DAType2 and
                                                    // uDAType2 are rewritten and DAType1 keeps its
                                                    // stored value; no leave code is added.
                                                    if (Convert.ToString(rdr["InTime"]) == "" && Convert.ToString(dt.Rows[i]["AppType"]) == "CO+")
                                                    {
                                                        sbCancelledLeaves.Append(" set DAType2= '---'");
                                                        sbCancelledLeaves.Append(" ,uDAType2= '---'");
                                                    }
                                                    else if (Convert.ToString(rdr["InTime"]) != "" && Convert.ToString(dt.Rows[i]["AppType"]) == "CO+")
                                                    {
                                                        sbCancelledLeaves.Append(" set DAType2= 'DP'");
                                                        sbCancelledLeaves.Append(" ,uDAType2= 'DP'");
                                                    }
                                                    else if (Convert.ToString(dt.Rows[i]["LeaveType"]) == "O" && Convert.ToString(dt.Rows[i]["AppType"]) == "")
                                                    {
                                                        sbCancelledLeaves.Append(" set DAType2='---'");
                                                        sbCancelledLeaves.Append(" ,uDAType2= '---'");
                                                    }
                                                    else
                                                    {
                                                        sbCancelledLeaves.Append(" set DAType2= '" + mDTAdmin + "'");
                                                        sbCancelledLeaves.Append(" ,uDAType2= '" + mDTAdmin + "'");
                                                    }
                                                }
                                            }
                                            // This applies to both half-day branches. A stored
                                            // Portion of 1 becomes 0.5 and anything else becomes
                                            // 1; a stored 0.5 goes through Convert.ToInt32's
                                            // round-half-to-even as 0, so it takes the second case
                                            // and becomes 1.
                                            if (Convert.ToInt32(rdr["Portion"]) == 1)
                                            {
                                                sbCancelledLeaves.Append(",DailyAtten.Portion = 0.5 ");
                                            }
                                            else
                                            {
                                                sbCancelledLeaves.Append(",DailyAtten.Portion = 1 ");
                                            }
                                        }
                                        else
                                        {
                                            // Full-day case, reached on any day of the leave that
                                            // is not a half-day edge: only DAType1 and uDAType1
                                            // are rewritten, using the same ordered rules as the
                                            // half-day cases, and DAType2 is left as stored.
                                            if (Convert.ToString(rdr["InTime"]) == "" && Convert.ToString(dt.Rows[i]["AppType"]) == "CO+")
                                            {
                                                sbCancelledLeaves.Append(" set DAType1='---'");
                                                sbCancelledLeaves.Append(" ,uDAType1= '---'");
                                            }
                                            else if (Convert.ToString(rdr["InTime"]) != "" && Convert.ToString(dt.Rows[i]["AppType"]) == "CO+")
                                            {
                                                sbCancelledLeaves.Append(" set DAType1='DP'");
                                                sbCancelledLeaves.Append(" ,uDAType1= 'DP'");
                                            }
                                            else if (Convert.ToString(dt.Rows[i]["LeaveType"]) == "O" && Convert.ToString(dt.Rows[i]["AppType"]) == "")
                                            {
                                                sbCancelledLeaves.Append(" set DAType1='---'");
                                                sbCancelledLeaves.Append(" ,uDAType1= '---'");
                                            }
                                            else
                                            {
                                                sbCancelledLeaves.Append(" set DAType1= '" + mDTAdmin + "'");
                                                sbCancelledLeaves.Append(" ,uDAType1= '" + mDTAdmin + "'");
                                            }
                                            // The day is counted as a whole portion whatever value
                                            // it held before.
                                            sbCancelledLeaves.Append(",DailyAtten.Portion = 1");
                                        }
                                    }
                                }
                                // An empty builder means that the row is left as it is.
                                if (sbCancelledLeaves.ToString() != "")
                                {
                                    // The reader still holds the looked-up row; closing it before
                                    // the UPDATE frees it before another statement goes through
                                    // objDB.
                                    if (!rdr.IsClosed)
                                        rdr.Close();

                                    // The prefix is inserted at position 0 because the SET list
                                    // had to be built first, after the case was chosen.
                                    sbCancelledLeaves.Insert(0, "Update DailyAtten ");
                                    // LateMark is an instance member; only when it is positive
                                    // does the UPDATE also reset the row's LateMark column to 0.
                                    if (LateMark > 0)
                                        sbCancelledLeaves.Append(", LateMark=0");
                                    sbCancelledLeaves.Append(" where dt = ? ");
                                    // Rows with daylock set to anything but 0 or null are not
                                    // changed; the statement still runs and simply matches no
                                    // rows.
                                    sbCancelledLeaves.Append(" and ( daylock=0 or daylock is null ) and emp_code= ? ");

                                    mCmd1.CommandText = sbCancelledLeaves.ToString();
                                    // The parameters are cleared after setting the text and then
                                    // re-added date first, employee second, to match the two
                                    // positional placeholders of the WHERE clause.
                                    mCmd1.Parameters.Clear();

                                    mCmd1.Parameters.Add("@dt", OleDbType.Date).Value = xDt;
                                    mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = emp_code;

                                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                }
                            }
                            else
                            {
                                emp_code = emp_code;
                                // No DailyAtten row exists for this day, so the instance fields
                                // (Dt, DAType1/2, UDAType1/2, Portion) are filled and then saved
                                // as a new record.
                                Dt = xDt;
                                bFStatus = false;
                                // The same half-day test as in the update path; there is no InTime
                                // check here because no row, and so no punch, exists.
                                if (((Convert.ToString(dt.Rows[i]["type1"]) == "H") && (xDt == Convert.ToDateTime(dt.Rows[i]["FromDate"]))) || ((Convert.ToString(dt.Rows[i]["type2"]) == "H") && (xDt == Convert.ToDateTime(dt.Rows[i]["ToDate"]))))
                                {
                                    bFStatus = true;
                                }
                                if (xDays > 0)
                                {
                                    if (bFStatus == true)
                                    {
                                        if (ix == 0)
                                        {
                                            if (Convert.ToString(dt.Rows[i]["Halftype1"]) == "F")
                                            {
                                                // Without a row there is no punch, so 'CO+' always
                                                // gets '---' here; the 'DP' case of the update path
                                                // cannot occur.
                                                if (Convert.ToString(dt.Rows[i]["AppType"]) == "CO+")
                                                {
                                                    DAType1 = "---";
                                                    UDAType1 = "---";
                                                }
                                                else if (Convert.ToString(dt.Rows[i]["LeaveType"]) == "O" && Convert.ToString(dt.Rows[i]["AppType"]) == "")
                                                {
                                                    DAType1 = "---";
                                                    UDAType1 = "---";
                                                }
                                                else
                                                {
                                                    DAType1 = mDTAdmin;
                                                    UDAType1 = mDTAdmin;
                                                }

                                                // Same AppType mapping as the SQL path, including
                                                // 'CO' to 'CO-', but the values are assigned to
                                                // fields, so no escaping is applied.
                                                if (Convert.ToString(dt.Rows[i]["AppType"]) == "PL")
                                                {
                                                    DAType2 = "PL";
                                                    UDAType2 = ReturnUserAttentype(dtDayType, "PL");
                                                }
                                                else if (Convert.ToString(dt.Rows[i]["AppType"]) == "SL")
                                                {
                                                    DAType2 = "SL";
                                                    UDAType2 = ReturnUserAttentype(dtDayType, "SL");
                                                }
                                                else if (Convert.ToString(dt.Rows[i]["AppType"]) == "CL")
                                                {
                                                    DAType2 = "CL";
                                                    UDAType2 = ReturnUserAttentype(dtDayType, "CL");
                                                }
                                                else if (Convert.ToString(dt.Rows[i]["AppType"]) == "OL")
                                                {
                                                    DAType2 = "OL";
                                                    UDAType2 = ReturnUserAttentype(dtDayType, "OL");
                                                }
                                                else if (Convert.ToString(dt.Rows[i]["AppType"]) == "CO")
                                                {
                                                    DAType2 = "CO-";
                                                    UDAType2 = ReturnUserAttentype(dtDayType, "CO-");
                                                }
                                                else if (Convert.ToString(dt.Rows[i]["AppType"]) == "L1")
                                                {
                                                    DAType2 = "L1";
                                                    UDAType2 = ReturnUserAttentype(dtDayType, "L1");
                                                }
                                                else if (Convert.ToString(dt.Rows[i]["AppType"]) == "L2")
                                                {
                                                    DAType2 = "L2";
                                                    UDAType2 = ReturnUserAttentype(dtDayType, "L2");
                                                }
                                                else if (Convert.ToString(dt.Rows[i]["AppType"]) == "L3")
                                                {
                                                    DAType2 = "L3";
                                                    UDAType2 = ReturnUserAttentype(dtDayType, "L3");
                                                }
                                                else if (Convert.ToString(dt.Rows[i]["AppType"]) == "L4")
                                                {
                                                    DAType2 = "L4";
                                                    UDAType2 = ReturnUserAttentype(dtDayType, "L4");
                                                }
                                                else if (Convert.ToString(dt.Rows[i]["AppType"]) == "L5")
                                                {
                                                    DAType2 = "L5";
                                                    UDAType2 = ReturnUserAttentype(dtDayType, "L5");
                                                }
                                                else if (Convert.ToString(dt.Rows[i]["AppType"]) == "CO+")
                                                {
                                                    DAType2 = "CO+";
                                                    UDAType2 = ReturnUserAttentype(dtDayType, "CO+");
                                                }
                                            }
                                            else
                                            {
                                                // When Halftype1 is not 'F', only DAType1 and
                                                // UDAType1 are assigned on the first day of this
                                                // path; DAType2 and UDAType2 are not assigned here.
                                                if (Convert.ToString(dt.Rows[i]["AppType"]) == "CO+")
                                                {
                                                    DAType1 = "---";
                                                    UDAType1 = "---";
                                                }
                                                else if (Convert.ToString(dt.Rows[i]["LeaveType"]) == "O" && Convert.ToString(dt.Rows[i]["AppType"]) == "")
                                                {
                                                    DAType1 = "---";
                                                    UDAType1 = "---";
                                                }
                                                else
                                                {
                                                    DAType1 = mDTAdmin;
                                                    UDAType1 = mDTAdmin;
                                                }
                                            }
                                        }
                                        else if (ix == HalfEdDay)
                                        {
                                            // Last day of a half-day leave in the new-record path,
                                            // chosen by Halftype2 in the same way as in the update
                                            // path.
                                            if (Convert.ToString(dt.Rows[i]["Halftype2"]) == "F")
                                            {
                                                if (Convert.ToString(dt.Rows[i]["AppType"]) == "CO+")
                                                {
                                                    DAType1 = "---";
                                                    UDAType1 = "---";
                                                }
                                                else if (Convert.ToString(dt.Rows[i]["LeaveType"]) == "O" && Convert.ToString(dt.Rows[i]["AppType"]) == "")
                                                {
                                                    DAType1 = "---";
                                                    UDAType1 = "---";
                                                }
                                                else
                                                {
                                                    DAType1 = mDTAdmin;
                                                    UDAType1 = mDTAdmin;
                                                }

                                                if (Convert.ToString(dt.Rows[i]["AppType"]) == "PL")
                                                {
                                                    DAType2 = "PL";
                                                    UDAType2 = ReturnUserAttentype(dtDayType, "PL");
                                                }
                                                else if (Convert.ToString(dt.Rows[i]["AppType"]) == "SL")
                                                {
                                                    DAType2 = "SL";
                                                    UDAType2 = ReturnUserAttentype(dtDayType, "SL");
                                                }
                                                else if (Convert.ToString(dt.Rows[i]["AppType"]) == "CL")
                                                {
                                                    DAType2 = "CL";
                                                    UDAType2 = ReturnUserAttentype(dtDayType, "CL");
                                                }
                                                else if (Convert.ToString(dt.Rows[i]["AppType"]) == "OL")
                                                {
                                                    DAType2 = "OL";
                                                    UDAType2 = ReturnUserAttentype(dtDayType, "OL");
                                                }
                                                else if (Convert.ToString(dt.Rows[i]["AppType"]) == "CO")
                                                {
                                                    DAType2 = "CO-";
                                                    UDAType2 = ReturnUserAttentype(dtDayType, "CO-");
                                                }
                                                else if (Convert.ToString(dt.Rows[i]["AppType"]) == "L1")
                                                {
                                                    DAType2 = "L1";
                                                    UDAType2 = ReturnUserAttentype(dtDayType, "L1");
                                                }
                                                else if (Convert.ToString(dt.Rows[i]["AppType"]) == "L2")
                                                {
                                                    DAType2 = "L2";
                                                    UDAType2 = ReturnUserAttentype(dtDayType, "L2");
                                                }
                                                else if (Convert.ToString(dt.Rows[i]["AppType"]) == "L3")
                                                {
                                                    DAType2 = "L3";
                                                    UDAType2 = ReturnUserAttentype(dtDayType, "L3");
                                                }
                                                else if (Convert.ToString(dt.Rows[i]["AppType"]) == "L4")
                                                {
                                                    DAType2 = "L4";
                                                    UDAType2 = ReturnUserAttentype(dtDayType, "L4");
                                                }
                                                else if (Convert.ToString(dt.Rows[i]["AppType"]) == "L5")
                                                {
                                                    DAType2 = "L5";
                                                    UDAType2 = ReturnUserAttentype(dtDayType, "L5");
                                                }
                                                else if (Convert.ToString(dt.Rows[i]["AppType"]) == "CO+")
                                                {
                                                    DAType2 = "CO+";
                                                    UDAType2 = ReturnUserAttentype(dtDayType, "CO+");
                                                }
                                            }
                                            else
                                            {
                                                // When Halftype2 is not 'F', the cancelled status
                                                // goes to DAType2 and UDAType2 instead of the
                                                // DAType1 pair.
                                                if (Convert.ToString(dt.Rows[i]["AppType"]) == "CO+")
                                                {
                                                    DAType2 = "---";
                                                    UDAType2 = "---";
                                                }
                                                else if (Convert.ToString(dt.Rows[i]["LeaveType"]) == "O" && Convert.ToString(dt.Rows[i]["AppType"]) == "")
                                                {
                                                    DAType2 = "---";
                                                    UDAType2 = "---";
                                                }
                                                else
                                                {
                                                    DAType2 = mDTAdmin;
                                                    UDAType2 = mDTAdmin;
                                                }
                                            }
                                        }
                                        // Every half-day edge in the new-record path is saved with
                                        // a portion of 0.5, because there is no stored Portion to
                                        // compare against.
                                        Portion = 0.5M;
                                    }
                                    else
                                    {
                                        // Full days in the new-record path get a status only in
                                        // DAType1 and a portion of 1.
                                        if (Convert.ToString(dt.Rows[i]["AppType"]) == "CO+")
                                        {
                                            DAType1 = "---";
                                            UDAType1 = "---";
                                        }
                                        else if (Convert.ToString(dt.Rows[i]["LeaveType"]) == "O" && Convert.ToString(dt.Rows[i]["AppType"]) == "")
                                        {
                                            DAType1 = "---";
                                            UDAType1 = "---";
                                        }
                                        else
                                        {
                                            DAType1 = mDTAdmin;
                                            UDAType1 = mDTAdmin;
                                        }
                                        Portion = 1;
                                    }
                                }
                                // SaveDailyAtten receives the shared command by ref and persists
                                // the instance fields assigned above for date Dt and employee
                                // emp_code.
                                SaveDailyAtten(ref mCmd1, true); // bStatus = true to allow for leave cancel process
                            }
                            // The reader is closed at the end of every day, except when the update
                            // path has already closed it, so the next day's ExecReader starts with
                            // no reader open.
                            if (!rdr.IsClosed)
                            {
                                rdr.Close();
                            }
                        }
                    }
                }
            }
            catch (Exception ex1)
            {
                // The exception is stored in the ex member and not rethrown, so the loop stops at
                // the first failing day. Days already updated or saved are not undone here, and
                // the caller must check ex to detect the failure.
                ex = ex1;
            }
            finally
            {
                // rdr is still null when the leave query itself failed; otherwise any reader left
                // open by a failure mid-day is closed here.
                if (rdr != null)
                {
                    if (!rdr.IsClosed)
                        rdr.Close();
                }
            }
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' SQL literal, as in uDAType
        /// columns; for example O'X becomes O''X. A null input returns null.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
