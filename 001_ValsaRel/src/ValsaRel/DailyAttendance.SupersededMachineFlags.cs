/*
 * Marks a machine's raw swipes in Attendence as superseded and derives two per-day times, AT1 and
 * AT2, for DailyAtten from them. Both methods of this partial class share the fields mCmd1, sb and
 * objDB. The command object only carries SQL text and positional parameters, and every statement
 * runs by passing them to objDB. Each method first runs one UPDATE that saves In_Out into
 * OriIn_out and sets In_Out to 'X'. It then reads the DailyAtten rows of the date range and, for
 * each row, finds the earliest flagged original-in swipe and the latest flagged original-out
 * swipe, writing each as an HH.mm number. The flagging must come first, because the per-day
 * queries only see rows whose In_Out is already 'X'.
 */
using System;
using System.Linq;
using System.Text;
using WebConnection;
using SpineWorkFlow;
using TorriTix;
using PelriZa;
using System.Data;
using System.Data.OleDb;
using Microsoft.VisualBasic;

namespace ValsaRel
{
  public partial class DailyAttendance
    {
        /// <summary>
        /// Returns true once every DailyAtten row dated FromDate through ToDate has had AT1 and AT2
        /// rewritten, and false if any step throws. FromDate and ToDate must parse with
        /// Convert.ToDateTime under the current culture. The method opens no transaction, so any
        /// statement that already ran before a failure is not undone here.
        /// </summary>
        public bool UpdateAt1At2_old(string MachineName, string FromDate, string ToDate)
        {
            // BraneBex.GetCommand fills mCmd1 by reference. After that, mCmd1 only holds
            // CommandText and Parameters, which are handed to objDB for each statement.
            BraneBex.GetCommand(ref mCmd1);
            sb = new StringBuilder();
            DataSet dsDailyatt = null;
            DataSet dsat1at2 = null;
            // AT1 and AT2 live across loop passes, but each pass reassigns them, because the
            // aggregate queries below always return one row.
            string AT1 = "";
            string AT2 = "";

            try
            {

                // Copies the current direction into OriIn_out before overwriting In_Out with 'X',
                // so the original 'I' or 'O' survives for the lookups below. The In_Out<>'X' guard
                // stops a second run over the same range from copying 'X' into OriIn_out and
                // losing the original value.
                sb.Append(" UPDATE Attendence SET OriIn_out=In_Out, In_Out='X' ");
                sb.Append(" WHERE UserMacName=? AND In_Out<>'X' ");
                sb.Append(" AND Swipedt>= ? AND Swipedt<= ? ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();

                // OleDb binds '?' placeholders by position, not by name. Parameters must therefore
                // be added in placeholder order: machine, then start date, then end date.
                mCmd1.Parameters.Add("@UserMacName", OleDbType.VarChar);
                mCmd1.Parameters.Add("@Fromdate", OleDbType.Date);
                mCmd1.Parameters.Add("@ToDate", OleDbType.Date);

                mCmd1.Parameters["@UserMacName"].Value = MachineName;
                mCmd1.Parameters["@Fromdate"].Value = Convert.ToDateTime(FromDate);
                mCmd1.Parameters["@ToDate"].Value = Convert.ToDateTime(ToDate);

                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);


                sb = new StringBuilder();
                // The daily rows are selected by date only, with no machine or employee filter.
                // Every DailyAtten row in the range is therefore rewritten below, including those
                // of employees who have no swipes on this machine.
                sb.Append(" SELECT srno,emp_code,dt,Intime,OutTime ");
                sb.Append(" FROM Dailyatten ");
                sb.Append(" WHERE 1=1 ");
                sb.Append(" AND dt>= ? AND dt<= ? ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();

                mCmd1.Parameters.Add("@dtFrom", OleDbType.Date);
                mCmd1.Parameters.Add("@dtTO", OleDbType.Date);

                mCmd1.Parameters["@dtFrom"].Value = Convert.ToDateTime(FromDate);
                mCmd1.Parameters["@dtTO"].Value = Convert.ToDateTime(ToDate);

                dsDailyatt = new DataSet();
                dsDailyatt = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);


                // Each loop pass issues four statements for one employee and day: read the
                // earliest in-swipe, write AT1, read the latest out-swipe, write AT2.
                if (dsDailyatt.Tables[0].Rows.Count > 0)
                {
                    for (int i = 0; i < dsDailyatt.Tables[0].Rows.Count; i++)
                    {
                        sb = new StringBuilder();
                        // Only swipes flagged by the first UPDATE and originally 'I' count. As an
                        // aggregate without GROUP BY, this query returns exactly one row even when
                        // nothing matches, and MinEntryTime is then NULL.
                        sb.Append(" SELECT MIN(entry_time) MinEntryTime,COUNT(entry_time) EntryTimeCount ");
                        sb.Append(" FROM attendence ");
                        sb.Append(" WHERE UserMacName = ? ");
                        sb.Append(" AND emp_code = ? ");
                        sb.Append(" AND In_out='X' and OriIn_out='I' ");
                        sb.Append(" and Swipedt=? ");

                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();

                        mCmd1.Parameters.Add("@UserMacName", OleDbType.VarChar);
                        mCmd1.Parameters.Add("@empcode", OleDbType.Integer);
                        mCmd1.Parameters.Add("@Swipedt", OleDbType.Date);

                        mCmd1.Parameters["@UserMacName"].Value = MachineName;
                        // Appending "" turns the cell into a string before conversion. A DBNull
                        // emp_code becomes "", Convert.ToInt32 throws, and the whole run ends with
                        // false.
                        mCmd1.Parameters["@empcode"].Value = Convert.ToInt32(dsDailyatt.Tables[0].Rows[i]["emp_code"] + "");
                        mCmd1.Parameters["@Swipedt"].Value = Convert.ToDateTime(dsDailyatt.Tables[0].Rows[i]["dt"]);

                        dsat1at2 = new DataSet();
                        dsat1at2 = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);


                        if (dsat1at2.Tables[0].Rows.Count > 0)
                        {
                            // A NULL minimum becomes "" through the concatenation and falls into
                            // the 00.00 branch. A real time such as 08:05 is formatted with a
                            // literal dot as "08.05".
                            AT1 = Convert.ToString(dsat1at2.Tables[0].Rows[0]["MinEntryTime"] + "");

                            if (AT1 != "" && AT1 != "0")
                            {
                                AT1 = Convert.ToDateTime(AT1).ToString("HH'.'mm");
                            }
                            else
                            {
                                AT1 = "00.00";
                            }
                        }


                        sb = new StringBuilder();
                        sb.Append(" UPDATE DailyAtten SET AT1=? ");
                        sb.Append(" WHERE emp_code=? AND dt= ? ");

                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();

                        mCmd1.Parameters.Add("@AT1", OleDbType.Double);
                        mCmd1.Parameters.Add("@EmpCode", OleDbType.Integer);
                        mCmd1.Parameters.Add("@dt", OleDbType.Date);

                        // Conversion.Val reads the leading number of the text, so "08.05" becomes
                        // 8.05 and "00.00" becomes 0. The double holds the hour with the minutes
                        // in the two decimal places, not a fraction of an hour.
                        mCmd1.Parameters["@AT1"].Value = Convert.ToDouble(Conversion.Val(AT1));
                        mCmd1.Parameters["@EmpCode"].Value = Convert.ToInt32(dsDailyatt.Tables[0].Rows[i]["emp_code"] + "");
                        mCmd1.Parameters["@dt"].Value = Convert.ToDateTime(dsDailyatt.Tables[0].Rows[i]["dt"] + "");

                        objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);


                        sb = new StringBuilder();
                        // Mirrors the AT1 lookup, this time for the day's latest flagged swipe
                        // whose original direction was 'O'.
                        sb.Append(" SELECT MAX(entry_time) MaxOutTime ,COUNT(entry_time) CountOutTime ");
                        sb.Append(" FROM attendence ");
                        sb.Append(" WHERE UserMacName = ? ");
                        sb.Append(" AND emp_code= ? AND In_out='X' AND OriIn_out='O' ");
                        sb.Append(" AND Swipedt= ? ");

                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();

                        mCmd1.Parameters.Add("@MachineName", OleDbType.VarChar);
                        mCmd1.Parameters.Add("@empcode", OleDbType.Integer);
                        mCmd1.Parameters.Add("@Swipedt", OleDbType.Date);

                        mCmd1.Parameters["@MachineName"].Value = MachineName;
                        mCmd1.Parameters["@empcode"].Value = Convert.ToInt32(dsDailyatt.Tables[0].Rows[i]["emp_code"]);
                        mCmd1.Parameters["@Swipedt"].Value = Convert.ToDateTime(dsDailyatt.Tables[0].Rows[i]["dt"]);

                        dsat1at2 = new DataSet();
                        dsat1at2 = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                        if (dsat1at2.Tables[0].Rows.Count > 0)
                        {
                            // A last out-swipe at 17:40 yields "17.40", which is stored as 17.4
                            // after Val. An empty match set yields "00.00", stored as 0.
                            AT2 = Convert.ToString(dsat1at2.Tables[0].Rows[0]["MaxOutTime"] + "");

                            if (AT2 != "" && AT2 != "0")
                            {
                                AT2 = Convert.ToDateTime(AT2).ToString("HH'.'mm");
                            }
                            else
                            {
                                AT2 = "00.00";
                            }
                        }

                        // The machine is not part of this WHERE, so every DailyAtten row for the
                        // employee and day receives the value.
                        sb = new StringBuilder();
                        sb.Append(" UPDATE DailyAtten SET AT2=? ");
                        sb.Append(" WHERE emp_code=? AND dt= ? ");

                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();

                        mCmd1.Parameters.Add("@AT2", OleDbType.Double);
                        mCmd1.Parameters.Add("@EmpCode", OleDbType.Integer);
                        mCmd1.Parameters.Add("@dt", OleDbType.Date);

                        mCmd1.Parameters["@AT2"].Value = Convert.ToDouble(Conversion.Val(AT2));
                        mCmd1.Parameters["@EmpCode"].Value = Convert.ToInt32(dsDailyatt.Tables[0].Rows[i]["emp_code"] + "");
                        mCmd1.Parameters["@dt"].Value = Convert.ToDateTime(dsDailyatt.Tables[0].Rows[i]["dt"] + "");

                        objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);


                    }
                }

                return true;
            }
            catch (Exception exp)
            {
                // Any exception from parsing, conversion or the database is caught here and
                // reported only as false.
                return false;
            }
        }

        /// <summary>
        /// Runs the same sequence as UpdateAt1At2_old, with every filter optional. An empty
        /// MachineName covers all machines. FromTime and ToTime, given as "HH:mm", limit swipes to
        /// a time-of-day window only when both are non-empty. A pShiftId above zero restricts the
        /// work to DailyAtten rows of that shift.
        /// </summary>
        public bool UpdateAt1At2_Old1(string MachineName, string FromDate, string ToDate, string FromTime, string ToTime, int pShiftId)
        {
            BraneBex.GetCommand(ref mCmd1);
            sb = new StringBuilder();
            DataSet dsDailyatt = null;
            DataSet dsat1at2 = null;
            string AT1 = "";
            string AT2 = "";
            string[] sTime;
            string[] separators = { ":" };
            DateTime? dtFromTime = null;
            DateTime? dtToTime = null;


            // Splitting on ':' with empty entries removed turns "09:30" into ["09","30"], giving
            // 09:30 on 1 Jan 1900. This runs before the try block, so a value without a minute
            // part or with non-digits throws to the caller instead of returning false.
            if (FromTime != "" && ToTime != "")
            {
                sTime = FromTime.Split(separators, StringSplitOptions.RemoveEmptyEntries);
                string[] eTime = ToTime.Split(separators, StringSplitOptions.RemoveEmptyEntries);
                dtFromTime = new DateTime(1900, 1, 1, int.Parse(sTime[0]), int.Parse(sTime[1]), 0);
                dtToTime = new DateTime(1900, 1, 1, int.Parse(eTime[0]), int.Parse(eTime[1]), 0);
            }

            try
            {
                // With a shift, the statement uses the UPDATE ... FROM ... INNER JOIN form. Only
                // swipes whose employee and date have a DailyAtten row of that shift are flagged,
                // and the In_Out<>'X' guard still protects OriIn_out on a rerun.
                if (pShiftId > 0)
                {
                    sb.Append(" UPDATE Attendence SET OriIn_out=In_Out, In_Out='X' ");
                    sb.Append(" from Attendence inner join DailyAtten ");
                    sb.Append(" on Attendence.emp_code=DailyAtten.emp_code And Attendence.Dt=DailyAtten.Dt ");

                }
                else
                {
                    sb.Append(" UPDATE Attendence SET OriIn_out=In_Out, In_Out='X' ");
                }
                // The WHERE holds the fixed date conditions first, then the optional ones in a
                // fixed order: machine, time window, shift. The parameter block below must add
                // values in exactly that order, because OleDb placeholders are positional.
                sb.Append(" WHERE In_Out<>'X' ");
                sb.Append(" AND Swipedt>= ? AND Swipedt<= ? ");
                if (MachineName != "")
                {
                    sb.Append(" AND UserMacName = ?   ");
                }
                if (FromTime != "" && ToTime != "")
                {
                    sb.Append(" AND Entry_Time >= ? AND  Entry_Time <= ? ");
                }
                if (pShiftId > 0)
                {
                    sb.Append(" And DailyAtten.ShiftID=? ");
                }

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();

                // For example, MachineName "M1", no times and pShiftId 3 give placeholders for two
                // dates, the machine and the shift. The parameters are added as @Fromdate,
                // @ToDate, @UserMacName and @ShiftID to match.
                mCmd1.Parameters.Add("@Fromdate", OleDbType.Date);
                mCmd1.Parameters.Add("@ToDate", OleDbType.Date);

                mCmd1.Parameters["@Fromdate"].Value = Convert.ToDateTime(FromDate);
                mCmd1.Parameters["@ToDate"].Value = Convert.ToDateTime(ToDate);
                if (MachineName != "")
                {
                    mCmd1.Parameters.Add("@UserMacName", OleDbType.VarChar);
                    mCmd1.Parameters["@UserMacName"].Value = MachineName;
                }
                if (FromTime != "" && ToTime != "")
                {
                    // Both time bounds carry the date 1 Jan 1900 from the parsing above, and they
                    // are compared with Entry_Time as full timestamp values.
                    mCmd1.Parameters.Add("@FromTime", OleDbType.DBTimeStamp);
                    mCmd1.Parameters.Add("@ToTime", OleDbType.DBTimeStamp);

                    mCmd1.Parameters["@FromTime"].Value = Convert.ToDateTime(dtFromTime);
                    mCmd1.Parameters["@ToTime"].Value = Convert.ToDateTime(dtToTime);
                }
                if (pShiftId > 0)
                {
                    mCmd1.Parameters.Add("@ShiftID", OleDbType.Integer);
                    mCmd1.Parameters["@ShiftID"].Value = pShiftId;


                }
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);


                sb = new StringBuilder();
                // When a shift is given, only DailyAtten rows of that shift in the range are
                // visited. Otherwise every row in the range is visited, as in the older method.
                sb.Append(" SELECT srno,emp_code,dt,Intime,OutTime ");
                sb.Append(" FROM Dailyatten ");
                sb.Append(" WHERE 1=1 ");
                sb.Append(" AND dt>= ? AND dt<= ? ");
                if (pShiftId > 0)
                {
                    sb.Append(" And DailyAtten.ShiftID=? ");
                }

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();

                mCmd1.Parameters.Add("@dtFrom", OleDbType.Date);
                mCmd1.Parameters.Add("@dtTO", OleDbType.Date);

                mCmd1.Parameters["@dtFrom"].Value = Convert.ToDateTime(FromDate);
                mCmd1.Parameters["@dtTO"].Value = Convert.ToDateTime(ToDate);

                if (pShiftId > 0)
                {
                    mCmd1.Parameters.Add("@ShiftID", OleDbType.Integer);
                    mCmd1.Parameters["@ShiftID"].Value = pShiftId;
                }


                dsDailyatt = new DataSet();
                dsDailyatt = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                if (dsDailyatt.Tables[0].Rows.Count > 0)
                {
                    for (int i = 0; i < dsDailyatt.Tables[0].Rows.Count; i++)
                    {
                        // The per-day lookup repeats every filter of the flagging UPDATE, so AT1
                        // comes only from swipes within the same machine, time window and shift.
                        // emp_code is written as attendence.emp_code because the join brings in
                        // DailyAtten's emp_code as well.
                        sb = new StringBuilder();
                        sb.Append(" SELECT MIN(entry_time) MinEntryTime,COUNT(entry_time) EntryTimeCount ");
                        sb.Append(" FROM attendence ");
                        if (pShiftId > 0)
                        {
                            sb.Append(" inner join DailyAtten on Attendence.emp_code=DailyAtten.emp_code ");
                            sb.Append(" And Attendence.Dt=DailyAtten.Dt ");

                        }
                        sb.Append(" WHERE ");
                        sb.Append(" attendence.emp_code = ? ");
                        sb.Append(" AND In_out='X' and OriIn_out='I' ");
                        sb.Append(" and Swipedt=? ");
                        if (MachineName != "")
                        {
                            sb.Append(" AND UserMacName = ?  ");
                        }
                        if (FromTime != "" && ToTime != "")
                        {
                            sb.Append(" AND Entry_Time >= ? AND  Entry_Time <= ? ");
                        }
                        if (pShiftId > 0)
                        {
                            sb.Append(" And DailyAtten.ShiftID=? ");
                        }

                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();

                        // Add returns the new parameter, so its value is set in the same
                        // statement. Employee, then date, matches the first two placeholders.
                        mCmd1.Parameters.Add("@empcode", OleDbType.Integer).Value = Convert.ToInt32(dsDailyatt.Tables[0].Rows[i]["emp_code"] + "");
                        mCmd1.Parameters.Add("@Swipedt", OleDbType.Date).Value = Convert.ToDateTime(dsDailyatt.Tables[0].Rows[i]["dt"]);
                        if (MachineName != "")
                        {
                            mCmd1.Parameters.Add("@UserMacName", OleDbType.VarChar);
                            mCmd1.Parameters["@UserMacName"].Value = MachineName;
                        }
                        if (FromTime != "" && ToTime != "")
                        {
                            mCmd1.Parameters.Add("@FromTime", OleDbType.DBTimeStamp);
                            mCmd1.Parameters.Add("@ToTime", OleDbType.DBTimeStamp);

                            mCmd1.Parameters["@FromTime"].Value = Convert.ToDateTime(dtFromTime);
                            mCmd1.Parameters["@ToTime"].Value = Convert.ToDateTime(dtToTime);
                        }
                        if (pShiftId > 0)
                        {
                            mCmd1.Parameters.Add("@ShiftID", OleDbType.Integer);
                            mCmd1.Parameters["@ShiftID"].Value = pShiftId;
                        }


                        dsat1at2 = new DataSet();
                        dsat1at2 = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                        if (dsat1at2.Tables[0].Rows.Count > 0)
                        {
                            // As in the older method, a NULL minimum from an empty match set
                            // becomes "" and yields 00.00.
                            AT1 = Convert.ToString(dsat1at2.Tables[0].Rows[0]["MinEntryTime"] + "");
                            if (AT1 != "" && AT1 != "0")
                            {
                                // Pads the hour and minute to two digits by hand, so 7:05 gives
                                // "07" and "05" and AT1 becomes "07.05". This is the same text the
                                // HH'.'mm format produces.
                                string hr = ((Convert.ToDateTime(AT1).Hour) < 10 ? "0" + (Convert.ToDateTime(AT1).Hour) : Convert.ToDateTime(AT1).Hour.ToString());
                                string mi = ((Convert.ToDateTime(AT1).Minute) < 10 ? "0" + (Convert.ToDateTime(AT1).Minute) : Convert.ToDateTime(AT1).Minute.ToString());
                                AT1 = hr + "." + mi;
                            }
                            else
                            {
                                AT1 = "00.00";
                            }
                        }


                        sb = new StringBuilder();
                        sb.Append(" UPDATE DailyAtten SET AT1=? ");
                        sb.Append(" WHERE emp_code=? AND dt= ? ");

                        // With the shift condition, only the employee's row of that shift on that
                        // date receives AT1.
                        if (pShiftId > 0)
                        {
                            sb.Append(" And DailyAtten.ShiftID=? ");
                        }

                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();

                        mCmd1.Parameters.Add("@AT1", OleDbType.Double);
                        mCmd1.Parameters.Add("@EmpCode", OleDbType.Integer);
                        mCmd1.Parameters.Add("@dt", OleDbType.Date);

                        mCmd1.Parameters["@AT1"].Value = Convert.ToDouble(Conversion.Val(AT1));
                        mCmd1.Parameters["@EmpCode"].Value = Convert.ToInt32(dsDailyatt.Tables[0].Rows[i]["emp_code"] + "");
                        mCmd1.Parameters["@dt"].Value = Convert.ToDateTime(dsDailyatt.Tables[0].Rows[i]["dt"] + "");

                        if (pShiftId > 0)
                        {
                            mCmd1.Parameters.Add("@ShiftID", OleDbType.Integer);
                            mCmd1.Parameters["@ShiftID"].Value = pShiftId;


                        }

                        objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);


                        sb = new StringBuilder();
                        // Same pattern for the latest swipe whose original direction was 'O', with
                        // the same optional filters in the same parameter order.
                        sb.Append(" SELECT MAX(entry_time) MaxOutTime ,COUNT(entry_time) CountOutTime ");
                        sb.Append(" FROM attendence ");
                        if (pShiftId > 0)
                        {
                            sb.Append(" inner join DailyAtten on Attendence.emp_code=DailyAtten.emp_code ");
                            sb.Append(" And Attendence.Dt=DailyAtten.Dt ");


                        }
                        sb.Append(" WHERE ");


                        sb.Append(" attendence.emp_code= ? AND In_out='X' AND OriIn_out='O' ");
                        sb.Append(" AND Swipedt= ? ");
                        if (MachineName != "")
                        {
                            sb.Append(" AND UserMacName = ?  ");
                        }
                        if (FromTime != "" && ToTime != "")
                        {
                            sb.Append(" AND Entry_Time >= ? AND  Entry_Time <= ? ");
                        }
                        if (pShiftId > 0)
                        {
                            sb.Append(" And DailyAtten.ShiftID=? ");
                        }

                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();

                        mCmd1.Parameters.Add("@empcode", OleDbType.Integer);
                        mCmd1.Parameters.Add("@Swipedt", OleDbType.Date);

                        mCmd1.Parameters["@empcode"].Value = Convert.ToInt32(dsDailyatt.Tables[0].Rows[i]["emp_code"]);
                        mCmd1.Parameters["@Swipedt"].Value = Convert.ToDateTime(dsDailyatt.Tables[0].Rows[i]["dt"]);
                        if (MachineName != "")
                        {
                            mCmd1.Parameters.Add("@UserMacName", OleDbType.VarChar);
                            mCmd1.Parameters["@UserMacName"].Value = MachineName;
                        }
                        if (FromTime != "" && ToTime != "")
                        {
                            mCmd1.Parameters.Add("@FromTime", OleDbType.DBTimeStamp);
                            mCmd1.Parameters.Add("@ToTime", OleDbType.DBTimeStamp);

                            mCmd1.Parameters["@FromTime"].Value = Convert.ToDateTime(dtFromTime);
                            mCmd1.Parameters["@ToTime"].Value = Convert.ToDateTime(dtToTime);
                        }
                        if (pShiftId > 0)
                        {
                            mCmd1.Parameters.Add("@ShiftID", OleDbType.Integer);
                            mCmd1.Parameters["@ShiftID"].Value = pShiftId;


                        }
                        dsat1at2 = new DataSet();
                        dsat1at2 = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                        if (dsat1at2.Tables[0].Rows.Count > 0)
                        {
                            AT2 = Convert.ToString(dsat1at2.Tables[0].Rows[0]["MaxOutTime"] + "");

                            if (AT2 != "" && AT2 != "0")
                            {
                                // For an out-swipe at 18:30 this produces "18.30", which Val turns
                                // into 18.3 for the double column.
                                string hr = ((Convert.ToDateTime(AT2).Hour) < 10 ? "0" + (Convert.ToDateTime(AT2).Hour) : Convert.ToDateTime(AT2).Hour.ToString());
                                string mi = ((Convert.ToDateTime(AT2).Minute) < 10 ? "0" + (Convert.ToDateTime(AT2).Minute) : Convert.ToDateTime(AT2).Minute.ToString());
                                AT2 = hr + "." + mi;

                            }
                            else
                            {
                                AT2 = "00.00";
                            }
                        }

                        sb = new StringBuilder();
                        sb.Append(" UPDATE DailyAtten SET AT2=? ");
                        sb.Append(" WHERE emp_code=? AND dt= ? ");

                        if (pShiftId > 0)
                        {
                            sb.Append(" And DailyAtten.ShiftID=? ");
                        }

                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();

                        mCmd1.Parameters.Add("@AT2", OleDbType.Double);
                        mCmd1.Parameters.Add("@EmpCode", OleDbType.Integer);
                        mCmd1.Parameters.Add("@dt", OleDbType.Date);

                        // "00.00" from an empty match set is stored as 0. A day without qualifying
                        // out-swipes therefore gets AT2 = 0 and does not keep its old value.
                        mCmd1.Parameters["@AT2"].Value = Convert.ToDouble(Conversion.Val(AT2));
                        mCmd1.Parameters["@EmpCode"].Value = Convert.ToInt32(dsDailyatt.Tables[0].Rows[i]["emp_code"] + "");
                        mCmd1.Parameters["@dt"].Value = Convert.ToDateTime(dsDailyatt.Tables[0].Rows[i]["dt"] + "");

                        if (pShiftId > 0)
                        {
                            mCmd1.Parameters.Add("@ShiftID", OleDbType.Integer);
                            mCmd1.Parameters["@ShiftID"].Value = pShiftId;
                        }

                        objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                    }
                }

                return true;
            }

            catch (Exception exp)
            {
                // Exceptions from the queries, parameter conversions or date parsing inside the
                // try end here as false. Earlier statements in this method are not reversed.
                return false;
            }
        }
    }
}
