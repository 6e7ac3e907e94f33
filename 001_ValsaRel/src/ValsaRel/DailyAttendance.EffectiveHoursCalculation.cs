/*
 * Totals the time an employee spends between paired in and out swipes in the Attendence table, and
 * retires runs of repeated swipes. Every method builds its SQL in the shared sb builder. Each adds
 * positional parameters to the shared mCmd1 command in the same order as the '?' marks (employee,
 * swipe date, then the EntryDateTime range) and runs it through objDB. CalculateEffectiveHours and
 * its two siblings pick a server-side LAG query by GDatabaseType and fall back to the in-memory
 * DataView pairing of CalculateEffectiveHours_Old for Access. RemoveSubsequentSwipe marks extra
 * swipes with In_Out 'X', which every query here skips, so running it first changes what the
 * totals count.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using WebConnection;
using PelriZa;
using System.Data.OleDb;
using System.Web;
using System.Data.SqlClient;
using System.Net.Mail;
using System.Globalization;


namespace ValsaRel
{
    public partial class DailyAttendance
    {
        /// <summary>
        /// Pairs each out swipe in memory with the latest unused in swipe before it, then sums the
        /// gaps. Only a plain SELECT is sent to the database. Example: I 09:00, I 09:05, O 13:00, I
        /// 14:00, O 18:00 pairs 09:05–13:00 and 14:00–18:00, giving 3:55 + 4:00 = 7:55; the earlier
        /// 09:00 in is never used.
        /// </summary>
        public TimeSpan CalculateEffectiveHours_Old(int mEmp_code, DateTime? SwipeDt = null, DateTime? fromDateTime = null, DateTime? toDateTime = null) 
        {
            DataSet ds = null;
            DataView dv1 = null;
            DataView dv2 = null;
            DataTable dt1 = null;
            DateTime iTime = default(DateTime);
            DateTime iDateTime = default(DateTime);
            DateTime oDateTime = default(DateTime);
            TimeSpan ts = default(TimeSpan);
            TimeSpan aggTs = default(TimeSpan);
            WebConnection.BraneBex.GetCommand(ref mCmd1);
            sb = new StringBuilder();
            try
            {
                sb.Clear();
                // 'N' AS MyFlag adds a per-row marker that the pairing loop flips to 'Y' in memory
                // only. DISTINCT collapses rows that are identical in every selected column, so
                // exact duplicate swipes count once.
                sb.Append(" SELECT distinct Entry_Time, emp_code, Dt, ShiftId, In_Out, OfficeWork, OriIn_out, ");
                sb.Append(" SwipeUsed, Swipedt, UserIPAdd, UserMacName, LoginSysUser, EntryDateTime, 'N' AS MyFlag ");
                sb.Append(" FROM Attendence where 1=1 ");
                sb.Append(" and Attendence.In_Out <> 'X' ");
                // OleDb binds '?' by position, not by the @ names, so each condition must append
                // its text and add its parameter together and in this order. A zero employee code
                // adds no employee condition.
                if (mEmp_code != 0)
                {
                    sb.Append(" and emp_code = ?");
                    mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = mEmp_code;
                }
                // The swipe date matches on date only (DBDate), while the range below compares
                // full timestamps and is applied only when both ends are given.
                if (SwipeDt != null)
                {
                    sb.Append(" and Swipedt = ?");
                    mCmd1.Parameters.Add("@Swipedt", OleDbType.DBDate).Value = Convert.ToDateTime(SwipeDt);
                }
                if (fromDateTime != null && toDateTime != null)
                {
                    sb.Append(" and EntryDateTime >= ? and EntryDateTime <= ? ");
                    mCmd1.Parameters.Add("@fromDateTime", OleDbType.DBTimeStamp).Value = Convert.ToDateTime(fromDateTime);
                    mCmd1.Parameters.Add("@toDateTime", OleDbType.DBTimeStamp).Value = Convert.ToDateTime(toDateTime);
                }
                mCmd1.CommandText = sb.ToString();
                ds = new DataSet();
                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                dv1 = new DataView();
                dv1.Table = ds.Tables[0];
                // dv1 lists out swipes in time order and drives the loop. dv2's filter here only
                // serves the emptiness check below, because the loop replaces it for every out.
                dv1.RowFilter = "In_Out = 'O'";
                dv1.Sort = "EntryDateTime ASC";

                dv2 = new DataView();
                dv2.Table = ds.Tables[0];
                dv2.RowFilter = "In_Out = 'I'";
                dv2.Sort = "EntryDateTime ASC";

                // With no outs or no ins the total stays zero.
                if (dv1.Count > 0 && dv2.Count > 0)
                {
                    for (int i = 0; i < dv1.Count; i++)
                    {
                        // The first out looks at every unused in before it. Later outs look only
                        // at ins since the previous matched out, so an in is not paired across an
                        // earlier match.
                        if (i == 0)
                        {
                            iTime = Convert.ToDateTime(dv1[i]["EntryDateTime"]);
                            // Dates between # signs in a DataView filter are read in invariant
                            // month/day/year form, hence the fixed format string. Seconds are the
                            // finest unit kept, and the in must be strictly earlier than the out.
                            dv2.RowFilter = "EntryDateTime <#" + iTime.ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture) + "# and In_Out = 'I' AND MyFlag = 'N'";
                            dt1 = dv2.ToTable();
                            if (dt1.Rows.Count > 0)
                            {
                                // MAX picks the latest in before the out, so of several ins in a
                                // row only the last one counts.
                                iDateTime = Convert.ToDateTime(dt1.Compute("MAX(EntryDateTime)", ""));
                                ts = Convert.ToDateTime(iTime) - Convert.ToDateTime(iDateTime);
                                // oDateTime becomes the lower bound for the next window. When no
                                // in is found it keeps its earlier value, which is
                                // default(DateTime) before the first match, so the next window
                                // reaches further back.
                                oDateTime = iTime;
                                // Setting MyFlag to 'Y' drops the row out of the current filter
                                // and shrinks dv2 while looping, so the loop runs backwards to
                                // avoid skipping rows. Every in with that exact timestamp is
                                // marked so it cannot pair again.
                                for (int j = dv2.Count - 1; j >= 0; j--)
                                {
                                    if (iDateTime == Convert.ToDateTime(dv2[j]["EntryDateTime"]))
                                    {
                                        dv2[j]["MyFlag"] = "Y";
                                    }
                                }
                            }
                            else
                            {
                                // An out with no preceding in adds nothing to the total.
                                ts = TimeSpan.Zero;
                            }
                        }
                        else
                        {
                            iTime = Convert.ToDateTime(dv1[i]["EntryDateTime"]);
                            // The lower bound is inclusive, so an in at the same second as the
                            // previous matched out still qualifies.
                            dv2.RowFilter = "EntryDateTime <#" + iTime.ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture) + "# and EntryDateTime >=#" + oDateTime.ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture) + "# and In_Out = 'I' AND MyFlag = 'N'";
                            dt1 = dv2.ToTable();
                            if (dt1.Rows.Count > 0)
                            {
                                iDateTime = Convert.ToDateTime(dt1.Compute("MAX(EntryDateTime)", ""));
                                ts = Convert.ToDateTime(iTime) - Convert.ToDateTime(iDateTime);
                                oDateTime = iTime;
                                for (int j = dv2.Count - 1; j >= 0; j--)
                                {
                                    if (iDateTime == Convert.ToDateTime(dv2[j]["EntryDateTime"]))
                                    {
                                        dv2[j]["MyFlag"] = "Y";
                                    }
                                }
                            }
                            else
                            {
                                ts = TimeSpan.Zero;
                            }
                        }
                        // Each out contributes at most once, so the sum runs over outs; ins left
                        // unmatched add nothing.
                        aggTs = aggTs.Add(ts);
                    }
                }
                return aggTs;
            }
            catch (Exception ex)
            {
                // Errors are swallowed and return the total reached so far, so a zero can mean
                // either no pairs or a failed query.
                return aggTs;
            }
        }
        /// <summary>
        /// Computes the total on the server. An out row whose immediately preceding row (by
        /// employee, entry time, then srno) is an in of the same employee contributes the gap from
        /// that in. When SwipeDt is given, the in must also share the swipe date. Only
        /// GDatabaseType 2 and 3 are handled; any other value returns TimeSpan.Zero.
        /// </summary>
        public TimeSpan CalculateEffectiveHours_Old1(int mEmp_code, DateTime? SwipeDt = null, DateTime? fromDateTime = null, DateTime? toDateTime = null)
        {
            TimeSpan aggTs = new TimeSpan();
            System.Data.Common.DbDataReader dr = null;
            WebConnection.BraneBex.GetCommand(ref mCmd1);
            sb = new StringBuilder();
            try
            {
                switch (WebConnection.BraneBex.GDatabaseType)
                {
                    case 2: // SQL
                        sb.Clear();

                                // Subtracting two datetimes yields an offset from 1900-01-01, so
                                // DATEDIFF in minutes from that base turns each gap back into
                                // minutes before summing; e.g. 09:05 to 13:00 gives 235. The sum
                                // goes through dbo.InHours, and any '.' in its result becomes ':'
                                // so the parsing below can split hours from minutes.
                                sb.Append(" select replace(dbo.InHours(Sum(DATEDIFF(MINUTE,Convert(Datetime,'1900-01-01') , m_EffHrsUsed))), '.',':') as Effectivehrs  ");
                        // LAG is computed after the WHERE clause, so pairs form only among rows
                        // that pass the filters. Rows that are not an out preceded by an in get
                        // NULL, which SUM ignores.
                        sb.Append(" from (SELECT iif(In_Out='O' and LAG(In_Out, 1) over(order by emp_code, attendence.entrydatetime,attendence.srno ) = 'I' ");
                        if (SwipeDt != null)
                        {
                            // Without a swipe date this clause is left out, so an in and an out on
                            // different swipe dates can still pair.
                            sb.Append(" and attendence.Swipedt= LAG(attendence.Swipedt,1) over(order by emp_code, attendence.entrydatetime, attendence.srno ) ");
                        }
                        sb.Append(" and emp_code= LAG(emp_code,1) over(order by emp_code, attendence.entrydatetime, attendence.srno ) ");
                        sb.Append(" ,  entrydatetime  - LAG(entrydatetime, 1) over(order by emp_code, attendence.entrydatetime ),null) As m_EffHrsUsed ");
                        sb.Append(" FROM Attendence where Attendence.In_Out <> 'X' ");
                        if (mEmp_code != 0)
                        {
                            sb.Append(" and emp_code = ?");
                            mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = mEmp_code;
                        }
                        if (SwipeDt != null)
                        {
                            sb.Append(" and Swipedt = ?");
                            mCmd1.Parameters.Add("@Swipedt", OleDbType.DBDate).Value = Convert.ToDateTime(SwipeDt);
                        }
                        if (fromDateTime != null && toDateTime != null)
                        {
                            sb.Append(" and EntryDateTime >= ? and EntryDateTime <= ? ");
                            mCmd1.Parameters.Add("@fromDateTime", OleDbType.DBTimeStamp).Value = Convert.ToDateTime(fromDateTime);
                            mCmd1.Parameters.Add("@toDateTime", OleDbType.DBTimeStamp).Value = Convert.ToDateTime(toDateTime);
                        }
                        // t is the alias the derived table needs; the outer query adds no '?'
                        // marks, so the parameter order stays as added above.
                        sb.Append(" )t ");

                                mCmd1.CommandText = sb.ToString();
                        dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                        if (dr != null)
                        {
                            if (dr.HasRows)
                            {
                                dr.Read();
                                // An empty value comes from a NULL sum, meaning no pairs, and
                                // leaves the total at zero.
                                if (Convert.ToString(dr["Effectivehrs"]) != "")
                                {
                                    string[] dt;
                                    string mhours = Convert.ToString(dr["Effectivehrs"]);
                                    int mHours;
                                    int mMinutes;
                                    // The split yields at most two parts: hours, then the rest as
                                    // minutes.
                                    dt = mhours.Split(new char[] { ':' }, 2, StringSplitOptions.RemoveEmptyEntries);
                                    if (dt.Length > 0)
                                    {
                                        mHours = Convert.ToInt32(dt[0]);
                                        mMinutes = Convert.ToInt32(dt[1]);
                                        // TimeSpan.Parse rejects an hours field of 24 or more in
                                        // h:m form, so larger totals are rewritten as
                                        // days.hours:minutes. For example, 30:15 becomes
                                        // 1.6:15:00, which is one day, six hours and fifteen
                                        // minutes.
                                        if (mHours >= 24)
                                        {
                                            aggTs = TimeSpan.Parse(Convert.ToString(mHours / 24) + "." + Convert.ToString(mHours % 24) + ":" + Convert.ToString(mMinutes) + ":00");
                                        }
                                        else
                                        {
                                            // Below 24 hours the text parses directly; e.g. 7:55
                                            // gives seven hours fifty-five minutes.
                                            aggTs = TimeSpan.Parse(Convert.ToString(dr["Effectivehrs"]));
                                        }
                                    }
                                }
                            }
                            dr.Close();
                        }
                        break;
                    // Access has no server-side pairing here and uses the in-memory DataView
                    // method.
                    case 3: // Access
                        aggTs = CalculateEffectiveHours_Old(mEmp_code, SwipeDt, fromDateTime, toDateTime);
                        break;
                }
                return aggTs;
            }
            catch (Exception ex)
            {
                return aggTs;
            }
            finally
            {
                // Closes the reader when an exception left it open; the normal path has already
                // closed it.
                if (dr != null)
                {
                    if (!dr.IsClosed) dr.Close();
                }
            }
        }

        /// <summary>
        /// Same server query as CalculateEffectiveHours_Old1, except every LAG orders only by
        /// employee and entry time. Rows of one employee with equal timestamps therefore have no
        /// fixed order and may pair either way.
        /// </summary>
        public TimeSpan CalculateEffectiveHours4076(int mEmp_code, DateTime? SwipeDt = null, DateTime? fromDateTime = null, DateTime? toDateTime = null)
        {
            TimeSpan aggTs = new TimeSpan();
            System.Data.Common.DbDataReader dr = null;
            WebConnection.BraneBex.GetCommand(ref mCmd1);
            sb = new StringBuilder();
            try
            {
                switch (WebConnection.BraneBex.GDatabaseType)
                {
                    case 2: // SQL
                        sb.Clear();

                        sb.Append(" select replace(dbo.InHours(Sum(DATEDIFF(MINUTE,Convert(Datetime,'1900-01-01') , m_EffHrsUsed))), '.',':') as Effectivehrs  ");
                        sb.Append(" from (SELECT iif(In_Out='O' and LAG(In_Out, 1) over(order by emp_code, attendence.entrydatetime ) = 'I' ");
                        if (SwipeDt != null)
                        {
                            sb.Append(" and attendence.Swipedt= LAG(attendence.Swipedt,1) over(order by emp_code, attendence.entrydatetime ) ");
                        }
                        sb.Append(" and emp_code= LAG(emp_code,1) over(order by emp_code, attendence.entrydatetime ) ");
                        sb.Append(" ,  entrydatetime  - LAG(entrydatetime, 1) over(order by emp_code, attendence.entrydatetime ),null) As m_EffHrsUsed ");
                        sb.Append(" FROM Attendence where Attendence.In_Out <> 'X' ");
                        if (mEmp_code != 0)
                        {
                            sb.Append(" and emp_code = ?");
                            mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = mEmp_code;
                        }
                        if (SwipeDt != null)
                        {
                            sb.Append(" and Swipedt = ?");
                            mCmd1.Parameters.Add("@Swipedt", OleDbType.DBDate).Value = Convert.ToDateTime(SwipeDt);
                        }
                        if (fromDateTime != null && toDateTime != null)
                        {
                            sb.Append(" and EntryDateTime >= ? and EntryDateTime <= ? ");
                            mCmd1.Parameters.Add("@fromDateTime", OleDbType.DBTimeStamp).Value = Convert.ToDateTime(fromDateTime);
                            mCmd1.Parameters.Add("@toDateTime", OleDbType.DBTimeStamp).Value = Convert.ToDateTime(toDateTime);
                        }
                        sb.Append(" )t ");

                        mCmd1.CommandText = sb.ToString();
                        dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                        if (dr != null)
                        {
                            if (dr.HasRows)
                            {
                                dr.Read();
                                if (Convert.ToString(dr["Effectivehrs"]) != "")
                                {
                                    string[] dt;
                                    string mhours = Convert.ToString(dr["Effectivehrs"]);
                                    int mHours;
                                    int mMinutes;
                                    dt = mhours.Split(new char[] { ':' }, 2, StringSplitOptions.RemoveEmptyEntries);
                                    if (dt.Length > 0)
                                    {
                                        mHours = Convert.ToInt32(dt[0]);
                                        mMinutes = Convert.ToInt32(dt[1]);
                                        if (mHours >= 24)
                                        {
                                            aggTs = TimeSpan.Parse(Convert.ToString(mHours / 24) + "." + Convert.ToString(mHours % 24) + ":" + Convert.ToString(mMinutes) + ":00");
                                        }
                                        else
                                        {
                                            aggTs = TimeSpan.Parse(Convert.ToString(dr["Effectivehrs"]));
                                        }
                                    }
                                }
                            }
                            dr.Close();
                        }
                        break;
                    case 3: // Access
                        aggTs = CalculateEffectiveHours_Old(mEmp_code, SwipeDt, fromDateTime, toDateTime);
                        break;
                }
                return aggTs;
            }
            catch (Exception ex)
            {
                return aggTs;
            }
            finally
            {
                if (dr != null)
                {
                    if (!dr.IsClosed) dr.Close();
                }
            }
        }

        /// <summary>
        /// Chooses a query per SQL dialect. Depending on an attendance setting, it either uses the
        /// stored In_Out direction or recomputes it by alternating swipes within each employee's
        /// swipe date.
        /// </summary>
        public TimeSpan CalculateEffectiveHours(int mEmp_code, DateTime? SwipeDt = null, DateTime? fromDateTime = null, DateTime? toDateTime = null)
        {
            TimeSpan aggTs = new TimeSpan();
            System.Data.Common.DbDataReader dr = null;
            WebConnection.BraneBex.GetCommand(ref mCmd1);
            sb = new StringBuilder();
            try
            {
                // Defaults to 'N'. Any failure while reading the setting leaves it there, so the
                // stored directions are used.
                string mCalEffecHrsforZflag = "N";
                try
                {
                    HRUserSetup.PayslipUserSetUp mPayslipUserSetUp = null;
                    mPayslipUserSetUp = new HRUserSetup.PayslipUserSetUp(mProvider);
                    mPayslipUserSetUp.GetAttenSett();
                    mCalEffecHrsforZflag = Convert.ToString(mPayslipUserSetUp.calEffecHrsforZflag ?? "");
                }
                catch(Exception ex)
                {
                }
                switch (WebConnection.BraneBex.GDatabaseType)
                {
                    case 2: // SQL
                        sb.Clear();

                        sb.Append(" select replace(dbo.InHours(Sum(DATEDIFF(MINUTE,Convert(Datetime,'1900-01-01') , m_EffHrsUsed))), '.',':') as Effectivehrs  ");
                        sb.Append(" from (SELECT iif(In_Out='O' and LAG(In_Out, 1) over(order by emp_code, attendence.entrydatetime,OrderBy ) = 'I' ");
                        if (SwipeDt != null)
                        {
                            sb.Append(" and attendence.Swipedt= LAG(attendence.Swipedt,1) over(order by emp_code, attendence.entrydatetime,OrderBy ) ");
                        }
                        sb.Append(" and emp_code= LAG(emp_code,1) over(order by emp_code, attendence.entrydatetime,OrderBy ) ");
                        sb.Append(" ,  entrydatetime  - LAG(entrydatetime, 1) over(order by emp_code, attendence.entrydatetime,OrderBy ),null) As m_EffHrsUsed ");



                        // The derived table is aliased Attendence so the outer clauses still
                        // resolve. It supplies employee, entry time, direction and the OrderBy
                        // tie-breaker used in every LAG.
                        sb.Append(" FROM\t(Select\temp_code, attendence.entrydatetime,");
                        // With the flag 'Y' the stored In_Out is ignored: within each employee and
                        // swipe date, the 1st, 3rd and 5th swipes become 'I' and the 2nd and 4th
                        // become 'O'. For example, 09:00, 13:00, 14:00, 18:00 become I, O, I, O
                        // and total 8:00; an odd last swipe stays an unpaired in.
                        if (mCalEffecHrsforZflag == "Y")
                        {
                            sb.Append("iif(Row_Number() OVER (PARTITION BY emp_code, swipedt  ORDER BY emp_code, EntryDateTime ");
                            if (SwipeDt != null)
                            {
                                sb.Append(", swipedt ");
                            }
                            sb.Append("  ) % 2 = 0,'O','I') as ");
                        }
                        sb.Append("In_Out");
                        // Swipedt is projected only when SwipeDt is given, matching the outer LAG
                        // comparison on attendence.Swipedt, which is added only then.
                        if (SwipeDt != null)
                        {
                            sb.Append(" , Swipedt ");
                        }

                        // Under 'Y', OrderBy numbers rows within the same partition as the derived
                        // direction; otherwise it numbers all returned rows by employee and time.
                        // Either way it orders rows whose timestamps are equal in the LAG windows.
                        if (mCalEffecHrsforZflag == "Y")
                        {
                            sb.Append(" , Row_Number() OVER (PARTITION BY emp_code, swipedt  ORDER BY emp_code, EntryDateTime  ");
                            if (SwipeDt != null)
                            {
                                sb.Append(", swipedt ");
                            }
                            sb.Append(" ) as OrderBy  ");
                        }
                        else
                        {
                            sb.Append(" , ROW_NUMBER() OVER (ORDER By Attendence.emp_code, Attendence.entrydatetime) as OrderBy   ");
                        }





                        sb.Append(" From\tAttendence ");
                        // These filters run inside the derived table before ROW_NUMBER, so under
                        // 'Y' the alternation counts only non-'X' rows that pass them.
                        sb.Append(" where Attendence.In_Out <> 'X' ");
                        if (mEmp_code != 0)
                        {
                            sb.Append(" and emp_code = ?");
                            mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = mEmp_code;
                        }
                        if (SwipeDt != null)
                        {
                            sb.Append(" and Swipedt = ?");
                            mCmd1.Parameters.Add("@Swipedt", OleDbType.DBDate).Value = Convert.ToDateTime(SwipeDt);
                        }
                        if (fromDateTime != null && toDateTime != null)
                        {
                            sb.Append(" and EntryDateTime >= ? and EntryDateTime <= ? ");
                            mCmd1.Parameters.Add("@fromDateTime", OleDbType.DBTimeStamp).Value = Convert.ToDateTime(fromDateTime);
                            mCmd1.Parameters.Add("@toDateTime", OleDbType.DBTimeStamp).Value = Convert.ToDateTime(toDateTime);
                        }
                        sb.Append(" ) Attendence ");
                        // The outer query adds no '?' marks, so the parameters still line up with
                        // the inner filters.
                        sb.Append(" )t ");

                        mCmd1.CommandText = sb.ToString();
                        dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                        if (dr != null)
                        {
                            if (dr.HasRows)
                            {
                                dr.Read();
                                if (Convert.ToString(dr["Effectivehrs"]) != "")
                                {
                                    string[] dt;
                                    string mhours = Convert.ToString(dr["Effectivehrs"]);
                                    int mHours;
                                    int mMinutes;
                                    dt = mhours.Split(new char[] { ':' }, 2, StringSplitOptions.RemoveEmptyEntries);
                                    if (dt.Length > 0)
                                    {
                                        mHours = Convert.ToInt32(dt[0]);
                                        mMinutes = Convert.ToInt32(dt[1]);
                                        if (mHours >= 24)
                                        {
                                            aggTs = TimeSpan.Parse(Convert.ToString(mHours / 24) + "." + Convert.ToString(mHours % 24) + ":" + Convert.ToString(mMinutes) + ":00");
                                        }
                                        else
                                        {
                                            aggTs = TimeSpan.Parse(Convert.ToString(dr["Effectivehrs"]));
                                        }
                                    }
                                }
                            }
                            dr.Close();
                        }
                        break;
                    // MySQL form of the same query: if() replaces iif, and TIMESTAMPDIFF yields
                    // each gap in minutes directly, so no 1900 base conversion is needed before
                    // summing. InHours is called without the dbo schema.
                    case 4: // MySQL
                        sb.Clear();

                        sb.Append(" select replace(InHours(Sum(m_EffHrsUsed)), '.',':') as Effectivehrs  ");
                        sb.Append(" from (SELECT if(In_Out='O' and LAG(In_Out, 1) over(order by emp_code, attendence.entrydatetime,OrderBy ) = 'I' ");
                        if (SwipeDt != null)
                        {
                            sb.Append(" and attendence.Swipedt= LAG(attendence.Swipedt,1) over(order by emp_code, attendence.entrydatetime,OrderBy ) ");
                        }
                        sb.Append(" and emp_code= LAG(emp_code,1) over(order by emp_code, attendence.entrydatetime,OrderBy ) ");
                        sb.Append(" ,  TIMESTAMPDIFF(MINUTE, LAG(entrydatetime, 1) over(order by emp_code, attendence.entrydatetime,OrderBy ), entrydatetime),null) As m_EffHrsUsed ");



                        sb.Append(" FROM\t(Select\temp_code, attendence.entrydatetime,");
                        // Same alternating I/O derivation as the SQL Server branch when the flag
                        // is 'Y'.
                        if (mCalEffecHrsforZflag == "Y")
                        {
                            sb.Append("if(Row_Number() OVER (PARTITION BY emp_code, swipedt  ORDER BY emp_code, EntryDateTime ");
                            if (SwipeDt != null)
                            {
                                sb.Append(", swipedt ");
                            }
                            sb.Append("  ) % 2 = 0,'O','I') as ");
                        }
                        sb.Append("In_Out");
                        if (SwipeDt != null)
                        {
                            sb.Append(" , Swipedt ");
                        }

                        if (mCalEffecHrsforZflag == "Y")
                        {
                            sb.Append(" , Row_Number() OVER (PARTITION BY emp_code, swipedt  ORDER BY emp_code, EntryDateTime  ");
                            if (SwipeDt != null)
                            {
                                sb.Append(", swipedt ");
                            }
                            sb.Append(" ) as OrderBy  ");
                        }
                        else
                        {
                            sb.Append(" , ROW_NUMBER() OVER (ORDER By Attendence.emp_code, Attendence.entrydatetime) as OrderBy   ");
                        }





                        sb.Append(" From\tAttendence ");
                        sb.Append(" where Attendence.In_Out <> 'X' ");
                        if (mEmp_code != 0)
                        {
                            sb.Append(" and emp_code = ?");
                            mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = mEmp_code;
                        }
                        if (SwipeDt != null)
                        {
                            sb.Append(" and Swipedt = ?");
                            mCmd1.Parameters.Add("@Swipedt", OleDbType.DBDate).Value = Convert.ToDateTime(SwipeDt);
                        }
                        if (fromDateTime != null && toDateTime != null)
                        {
                            sb.Append(" and EntryDateTime >= ? and EntryDateTime <= ? ");
                            mCmd1.Parameters.Add("@fromDateTime", OleDbType.DBTimeStamp).Value = Convert.ToDateTime(fromDateTime);
                            mCmd1.Parameters.Add("@toDateTime", OleDbType.DBTimeStamp).Value = Convert.ToDateTime(toDateTime);
                        }
                        sb.Append(" ) Attendence ");
                        sb.Append(" )t ");

                        mCmd1.CommandText = sb.ToString();
                        dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                        // Result parsing is identical to the SQL Server branch, including the days
                        // form for 24 hours or more.
                        if (dr != null)
                        {
                            if (dr.HasRows)
                            {
                                dr.Read();
                                if (Convert.ToString(dr["Effectivehrs"]) != "")
                                {
                                    string[] dt;
                                    string mhours = Convert.ToString(dr["Effectivehrs"]);
                                    int mHours;
                                    int mMinutes;
                                    dt = mhours.Split(new char[] { ':' }, 2, StringSplitOptions.RemoveEmptyEntries);
                                    if (dt.Length > 0)
                                    {
                                        mHours = Convert.ToInt32(dt[0]);
                                        mMinutes = Convert.ToInt32(dt[1]);
                                        if (mHours >= 24)
                                        {
                                            aggTs = TimeSpan.Parse(Convert.ToString(mHours / 24) + "." + Convert.ToString(mHours % 24) + ":" + Convert.ToString(mMinutes) + ":00");
                                        }
                                        else
                                        {
                                            aggTs = TimeSpan.Parse(Convert.ToString(dr["Effectivehrs"]));
                                        }
                                    }
                                }
                            }
                            dr.Close();
                        }
                        break;
                    // Access uses the in-memory pairing.
                    case 3: // Access
                        aggTs = CalculateEffectiveHours_Old(mEmp_code, SwipeDt, fromDateTime, toDateTime);
                        break;
                }
                // Unlisted database types return TimeSpan.Zero.
                return aggTs;
            }
            catch (Exception ex)
            {
                // Errors are swallowed, and whatever total was already set is returned.
                return aggTs;
            }
            finally
            {
                if (dr != null)
                {
                    if (!dr.IsClosed) dr.Close();
                }
            }
        }
        /// <summary>
        /// Retires redundant swipes within each employee's time-ordered rows: of consecutive ins
        /// all but the last, and of consecutive outs all but the first. Example: srno 1 I, 2 I, 3
        /// O, 4 O, 5 I, 6 O collects 1 and 4, leaving I 2, O 3, I 5, O 6. Any error is swallowed
        /// and nothing is reported.
        /// </summary>
        public void RemoveSubsequentSwipe(int mEmp_code, DateTime? SwipeDt = null, DateTime? fromDateTime = null, DateTime? toDateTime = null)
        {
            // inRow collects the srno of every retired row, in and out alike, each followed by a
            // comma.
            StringBuilder inRow = new StringBuilder();
            DataSet ds = null;
            DataView dv = null;
            WebConnection.BraneBex.GetCommand(ref mCmd1);
            // inIndex and outIndex count the current run of consecutive ins or outs; InRow holds
            // the srno of the latest in of the run.
            int inIndex = 0;
            int outIndex = 0;
            string InRow = "";
            string OutRow = "";
            string OutRow1 = "";
            int j = 0;
            sb = new StringBuilder();

            try
            {
                sb.Clear();
                sb.Append(" SELECT  srno, Entry_Time, emp_code, Dt, ShiftId, In_Out, OfficeWork, OriIn_out, ");
                sb.Append(" SwipeUsed, Swipedt, UserIPAdd, UserMacName, LoginSysUser, EntryDateTime, 'N' AS MyFlag ");
                sb.Append(" FROM Attendence where 1=1 ");
                sb.Append(" and Attendence.In_Out <> 'X' ");
                if (mEmp_code != 0)
                {
                    sb.Append(" and emp_code = ?");
                    mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = mEmp_code;
                }
                if (SwipeDt != null)
                {
                    sb.Append(" and Swipedt = ?");
                    mCmd1.Parameters.Add("@Swipedt", OleDbType.DBDate).Value = Convert.ToDateTime(SwipeDt);
                }
                if (fromDateTime != null && toDateTime != null)
                {
                    sb.Append(" and EntryDateTime >= ? and EntryDateTime <= ? ");
                    mCmd1.Parameters.Add("@fromDateTime", OleDbType.DBTimeStamp).Value = Convert.ToDateTime(fromDateTime);
                    mCmd1.Parameters.Add("@toDateTime", OleDbType.DBTimeStamp).Value = Convert.ToDateTime(toDateTime);
                }
                // Ordering by employee then time is what makes adjacent rows a run; the loop
                // depends on it.
                sb.Append(" order by Attendence.emp_code, Attendence.EntryDateTime ");

                mCmd1.CommandText = sb.ToString();
                ds = new DataSet();
                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                dv = new DataView();
                dv.Table = ds.Tables[0];
                
                if (dv.Count > 0)
                {
                    for (; j < dv.Count; j++)
                    {
                        // A new employee starts fresh, so swipes are never compared across
                        // employees.
                        if (j > 0 && Convert.ToString(dv[j]["emp_code"]) != Convert.ToString(dv[j - 1]["emp_code"]))
                        {
                            inIndex = 0;
                            outIndex = 0;
                            InRow = "";
                            OutRow = "";
                        }
                        if (Convert.ToString(dv[j]["In_Out"]).ToUpper() == "I")
                        {
                            // A second in in a row retires the previously held in, so the latest
                            // in of the run survives.
                            if (inIndex > 0)
                            {
                                inRow.Append(InRow);
                                inRow.Append(",");
                            }

                            InRow = Convert.ToString(dv[j]["srno"]);
                            inIndex++;
                            // An in ends any out run.
                            outIndex = 0;
                            OutRow = "";
                        }
                        if (Convert.ToString(dv[j]["In_Out"]).ToUpper() == "O")
                        {
                            OutRow = Convert.ToString(dv[j]["srno"]);
                            // Every out after the first of a run is retired at once, so the
                            // earliest out survives.
                            if (outIndex > 0)
                            {
                                inRow.Append(OutRow);
                                inRow.Append(",");
                            }
                            outIndex++;
                            // An out ends any in run and forgets the held in.
                            inIndex = 0;
                            InRow = "";
                        }
                    }
                    // Runs only when something was collected; the trailing comma is dropped to
                    // form the IN list.
                    if (inRow.Length > 0)
                    {
                        inRow.Remove(inRow.Length - 1, 1);
                        sb.Clear();
                        // The direction is copied to oriin_out before it is overwritten with 'X';
                        // doing the updates the other way round would store 'X' there. The srno
                        // values come from the table and are joined into the text, so no
                        // parameters are used.
                        sb.Append("update attendence set oriin_out=in_out where srno in (");
                        sb.Append(inRow);
                        sb.Append(")");
                        mCmd1.CommandText = sb.ToString();
                        // Clearing removes the SELECT's filter parameters, which would otherwise
                        // be passed to a statement with no '?' marks.
                        mCmd1.Parameters.Clear();
                        objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                        sb.Clear();
                        sb.Append("update attendence set in_out='X' where srno in (");
                        sb.Append(inRow);
                        sb.Append(")");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                    }
                }

            }
            catch (Exception ex)
            {

            }
        }
    }
}
