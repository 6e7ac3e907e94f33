/*
 * Reads one employee's attendance and expense records so a tax projection can be built. One method
 * gets the attendance of the joining and leaving months. Three others pull declared or actual
 * amounts from the expenses table for rent, investments and housing loss. The expense queries
 * reuse the shared members cmd1 and sb, so two of these methods must not run at once on the same
 * instance. No method throws: each stores a failure in GlobalFunctions.gException and GErrorMsg
 * and returns an empty or default result.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.OleDb;
using System.Data.Common;
using System.Web;
using Microsoft.VisualBasic;
using WebConnection;
using TorriTix;
using PelriZa;
using PelriZa.Interface;
using PelriZa.Factory;

namespace BridaFen
{
    public partial class TaxProjection:EmpInfo
    {
        /// <summary>
        /// Fills the members IsLeaving, IsNewJoinee, mMonthOfLeft, mDaysPresentInLastMonth,
        /// mTotDaysinLastMonth, mMonthOfJoin, mDaysPresentInFirstMonth and mTotDaysinFirstMonth
        /// from the atten rows of EndDate's month and StartDate's month. It returns nothing, so
        /// callers read these members after the call.
        /// </summary>
        private void EmpLeftJoinDetails(int mEmpCode, DateTime StartDate, DateTime EndDate, DateTime mdojoin, DateTime mdoResign)
        {
            DbDataReader tmpread = null;
            OleDbCommand cmd2 = null;
            try
            {
                // The resignation date counts as inside the period when it lies between StartDate
                // and EndDate, ends included. This only ever sets IsLeaving to true, so a true
                // left by an earlier call stays true.
                if (Convert.ToDateTime(GlobalFunctions.FormatDate(mdoResign)) >= StartDate && Convert.ToDateTime(GlobalFunctions.FormatDate(mdoResign)) <= EndDate)
                {
                    IsLeaving = true;
                }
                // Same inclusive test for the joining date. IsNewJoinee is also never set back to
                // false here.
                if (Convert.ToDateTime(GlobalFunctions.FormatDate(mdojoin)) >= StartDate && Convert.ToDateTime(GlobalFunctions.FormatDate(mdojoin)) <= EndDate)
                {
                    IsNewJoinee = true;
                }
                // BraneBex supplies the command object. Only its CommandText and Parameters are
                // passed on to objDB below.
                BraneBex.GetCommand(ref cmd2);
                // Two selects of the same columns are joined with Union All. The literal mState
                // label ('Leaving' or 'NewJoinee') lets the read loop tell the EndDate month's row
                // from the StartDate month's row. If both months are the same, the same atten row
                // comes back twice with different labels.
                cmd2.CommandText = " Select mnth_year,day_present," +
                    "tot_day,'Leaving' as mState,sk_leave,priv_leave" +
                    ",cas_leave,compen_leave_enjoy,othleave,L1,L2,L3,L4,L5,day_absent" +
                    " from atten where emp_code=? and mnth_year=?" +
                        " Union All" +
                    " Select mnth_year,day_present," +
                    "tot_day,'NewJoinee' as mState,sk_leave,priv_leave" +
                    ",cas_leave,compen_leave_enjoy,othleave,L1,L2,L3,L4,L5,day_absent" +
                    " from atten where emp_code=? and mnth_year=? ";
                // The ? markers are bound by position, so these four Adds must stay in the order
                // employee, leaving month, employee, joining month to match the query text.
                cmd2.Parameters.Add("@EmpCode1", OleDbType.Integer);
                cmd2.Parameters.Add("@LeaveMonth", OleDbType.Integer);
                cmd2.Parameters.Add("@EmpCode2", OleDbType.Integer);
                cmd2.Parameters.Add("@JoinMonth", OleDbType.Integer);
                cmd2.Parameters["@EmpCode1"].Value = mEmpCode;
                // mnth_year is built as the four-digit year followed by a two-digit month. For
                // example, month 3 gives the year followed by "03", six digits in all.
                cmd2.Parameters["@LeaveMonth"].Value = EndDate.Year.ToString() + string.Format("{0:00}", EndDate.Month);
                cmd2.Parameters["@EmpCode2"].Value = mEmpCode;
                cmd2.Parameters["@JoinMonth"].Value = StartDate.Year.ToString() + string.Format("{0:00}", StartDate.Month);

                // The reader returned by objDB is the one closed below and in the finally block.
                tmpread = objDB.ExecReader(cmd2.CommandText,cmd2.Parameters);

                if (tmpread.HasRows)
                {
                    while(tmpread.Read())
                    {
                        // A Leaving row is used only when the resignation date fell in the period,
                        // so a Leaving row for a current employee is read and ignored.
                        if (IsLeaving && tmpread["mState"].ToString() == "Leaving")
                        {
                            // Conversion.Val turns a null column into 0, because null plus "" is
                            // an empty string, which Val reads as zero.
                            mMonthOfLeft = Convert.ToInt32(Conversion.Val(tmpread["mnth_year"] + ""));
                            // Days accounted for in the leaving month are present days plus every
                            // leave column plus day_absent. For example, 20 present, 2 sick, 1
                            // casual and 1 absent give 24.
                            mDaysPresentInLastMonth = Conversion.Val(tmpread["day_present"] + "") + Conversion.Val(tmpread["sk_leave"] + "")
                                + Conversion.Val(tmpread["priv_leave"] + "") + Conversion.Val(tmpread["cas_leave"] + "") +
                                Conversion.Val(tmpread["compen_leave_enjoy"] + "") + Conversion.Val(tmpread["othleave"] + "") +
                                Conversion.Val(tmpread["L1"] + "") + Conversion.Val(tmpread["L2"] + "") +
                                Conversion.Val(tmpread["L3"] + "") + Conversion.Val(tmpread["L4"] + "") +
                                Conversion.Val(tmpread["L5"] + "") +
                                Conversion.Val(tmpread["day_absent"] + "");
                            // The month's total day count is kept next to the accounted days. A
                            // missing row leaves these three members at their earlier values.
                            mTotDaysinLastMonth = Convert.ToInt32(Conversion.Val(tmpread["tot_day"] + ""));
                        }

                        // Mirrors the Leaving branch for the StartDate month, but only when the
                        // joining date fell inside the period.
                        if (IsNewJoinee && tmpread["mState"].ToString() == "NewJoinee")
                        {
                            mMonthOfJoin = Convert.ToInt32(Conversion.Val(tmpread["mnth_year"] + ""));
                            mDaysPresentInFirstMonth = Conversion.Val(tmpread["day_present"] + "") + Conversion.Val(tmpread["sk_leave"] + "")
                                + Conversion.Val(tmpread["priv_leave"] + "") + Conversion.Val(tmpread["cas_leave"] + "") +
                                Conversion.Val(tmpread["compen_leave_enjoy"] + "") + Conversion.Val(tmpread["othleave"] + "") +
                                Conversion.Val(tmpread["L1"] + "") + Conversion.Val(tmpread["L2"] + "") +
                                Conversion.Val(tmpread["L3"] + "") + Conversion.Val(tmpread["L4"] + "") +
                                Conversion.Val(tmpread["L5"] + "") +
                                Conversion.Val(tmpread["day_absent"] + "");
                            mTotDaysinFirstMonth = Convert.ToInt32(Conversion.Val(tmpread["tot_day"] + ""));
                        }
                    }
                }
                // Closed on success here. The finally block closes the reader only if an exception
                // came before this line.
                tmpread.Close();

            }
            catch (Exception ex)
            {
                // The error is recorded instead of rethrown, so the caller must check
                // GlobalFunctions to notice a failure. Members set before the failure keep their
                // values.
                GlobalFunctions.gException = ex;
                GlobalFunctions.GErrorMsg =  ex.Message;
            }
            finally
            {
                if (tmpread != null)
                    if (tmpread.IsClosed == false) tmpread.Close();
            }
        }
        /// <summary>
        /// Returns rent payments (type P, type_of_payment R) from the expenses table for one
        /// employee between FinStartDate and FinEndDate inclusive. With SumRequired the amounts are
        /// grouped by stayingin and month. Without it, every row comes back in date order. It
        /// returns null when the query fails.
        /// </summary>
        private DataSet ReturnHouseRentEntries(int mEmpCode, DateTime FinStartDate, DateTime FinEndDate, bool SumRequired)
        {
            DataSet MyDataSet = new DataSet();
            // sb is a shared member and is replaced on every call, so the Remove calls below only
            // clear a builder that is already empty.
            sb = new StringBuilder();
            try
            {
                // Both branches return the columns RentAmt, stayingin and mnths, so callers can
                // read either result the same way.
                if (SumRequired)
                {
                    sb.Remove(0, sb.Length);
                    // IntMadeOrDec here is the class member, not a parameter. W reads WebDecAmt, D
                    // reads decamt, and any other value reads amt.
                    if (IntMadeOrDec == "W")
                    {
                        // GDatabaseType picks the SQL dialect for extracting the month. Any value
                        // other than 1 to 4 appends nothing and leaves the command text empty.
                        switch (BraneBex.GDatabaseType)
                        {
                            
                            // Types 1, 2 and 4 use month(dt), which yields a number such as 4.
                            case 1:
                            case 2:
                            case 4:
                                // Unlike the D and default branches, the W query has no IsProjOnly
                                // condition, so rows marked projection-only are counted too.
                                sb.Append(" select sum(WebDecAmt) as RentAmt,stayingin, month(dt) as mnths");
                                sb.Append(" from expenses where WebDecAmt>0 ");
                                sb.Append(" and type='P' and type_of_payment='R' and emp_code=?");
                                sb.Append(" and dt>=? and dt<=? group by stayingin,month(dt) ");
                                break;
                            // Type 3 uses TO_CHAR(dt,'mm'), which yields two-digit text such as
                            // "04". Code reading mnths gets a different value type depending on
                            // the database.
                            case 3:
                                sb.Append(" select sum(WebDecAmt) as RentAmt,stayingin, TO_CHAR(dt,'mm') as mnths");
                                sb.Append(" from expenses where WebDecAmt>0 ");
                                sb.Append(" and type='P' and type_of_payment='R' and emp_code=?");
                                sb.Append(" and dt>=? and dt<=? group by stayingin,TO_CHAR(dt,'mm') ");
                                break;
                        }
                    }
                    
                    else if (IntMadeOrDec == "D")
            {
                        switch (BraneBex.GDatabaseType)
                        {
                            
                            case 1:
                            case 2:
                            case 4:
                                sb.Append(" select sum(decamt) as RentAmt,stayingin, month(dt) as mnths");
                                sb.Append(" from expenses where decamt>0 ");
                                sb.Append(" and type='P' and type_of_payment='R' and emp_code=?");
                                sb.Append(" and dt>=? and dt<=? ");
                                // Rows with IsProjOnly set to anything but 0 are left out. A null
                                // IsProjOnly is treated like 0.
                                sb.Append(" AND (IsProjOnly=0 or IsProjOnly IS NULL ) ");
                                sb.Append(" group by stayingin,month(dt) ");
                                break;
                            case 3:
                                sb.Append(" select sum(decamt) as RentAmt,stayingin, TO_CHAR(dt,'mm') as mnths");
                                sb.Append(" from expenses where decamt>0 ");
                                sb.Append(" and type='P' and type_of_payment='R' and emp_code=?");
                                sb.Append(" and dt>=? and dt<=? and (IsProjOnly=0 or IsProjOnly IS NULL) ");
                                sb.Append(" group by stayingin,TO_CHAR(dt,'mm') ");
                                break;
                        }
                    }
            else
                    {
                        switch (BraneBex.GDatabaseType)
                        {
                            
                            case 1:
                            case 2:
                            case 4:
                                // Actual paid amounts come from amt, with the same projection-only
                                // exclusion as the declared branch.
                                sb.Append(" Select Sum(amt) as RentAmt,stayingin,month(dt) as mnths ");
                                sb.Append(" from expenses where amt>0 ");
                                sb.Append(" and type='P' and type_of_payment='R' and emp_code=?");
                                sb.Append(" and dt>=? and dt<=? and (IsProjOnly=0 or IsProjOnly IS NULL) ");
                                sb.Append(" group by stayingin,month(dt) ");
                                break;
                            case 3:
                                sb.Append(" Select Sum(amt) as RentAmt,stayingin,TO_CHAR(dt,'mm') as mnths ");
                                sb.Append(" from expenses where amt>0 ");
                                sb.Append(" and type='P' and type_of_payment='R' and emp_code=?");
                                sb.Append(" and dt>=? and dt<=? and (IsProjOnly=0 or IsProjOnly IS NULL) ");
                                sb.Append(" group by stayingin,TO_CHAR(dt,'mm') ");
                                break;
                        }
                    }
                }
                else
                {
                    // Unsummed rows keep one entry per expense record, so several records in one
                    // month appear as separate rows.
                    sb.Remove(0, sb.Length);
                    if (IntMadeOrDec == "W")
                    {
                        switch (BraneBex.GDatabaseType)
                        {
                            
                            case 1:
                            case 2:
                            case 4:
                                sb.Append("select WebDecAmt as RentAmt,stayingin,month(dt) as mnths from expenses where WebDecAmt>0 ");
                                sb.Append(" and type='P' and type_of_payment='R' and emp_code=?");
                                // Ordering by dt keeps the rows in date order for the caller.
                                sb.Append(" and dt>=? and dt<=? order by dt ");
                                break;
                            case 3:
                                sb.Append("select WebDecAmt as RentAmt,stayingin,TO_CHAR(dt,'mm') as mnths from expenses where WebDecAmt>0 ");
                                sb.Append(" and type='P' and type_of_payment='R' and emp_code=?");
                                sb.Append(" and dt>=? and dt<=? order by dt ");
                                break;
                        }
                    }
                    else if (IntMadeOrDec == "D")
            {
                        switch (BraneBex.GDatabaseType)
                        {
                            
                            case 1:
                            case 2:
                            case 4:
                                sb.Append("select decamt as RentAmt,stayingin,month(dt) as mnths from expenses where decamt>0 ");
                                sb.Append(" and type='P' and type_of_payment='R' and emp_code=?");
                                sb.Append(" and dt>=? and dt<=? AND (IsProjOnly=0 or IsProjOnly IS NULL) ");
                                sb.Append(" order by dt ");
                                break;
                            case 3:
                                sb.Append("select decamt as RentAmt,stayingin,TO_CHAR(dt,'mm') as mnths from expenses where decamt>0 ");
                                sb.Append(" and type='P' and type_of_payment='R' and emp_code=?");
                                sb.Append(" and dt>=? and dt<=? AND (IsProjOnly=0 or IsProjOnly IS NULL) ");
                                sb.Append(" order by dt ");
                                break;
                        }
                    }
            else
                    {
                        switch (BraneBex.GDatabaseType)
                        {
                            
                            case 1:
                            case 2:
                            case 4:
                                sb.Append("select amt as RentAmt,stayingin,month(dt) as mnths from expenses where amt>0 ");
                                sb.Append(" and type='P' and type_of_payment='R' and emp_code=?");
                                sb.Append(" and dt>=? and dt<=? AND (IsProjOnly=0 or IsProjOnly IS NULL) ");
                                sb.Append(" order by dt ");
                                break;
                            case 3:
                                sb.Append("select amt as RentAmt,stayingin,TO_CHAR(dt,'mm') as mnths from expenses where amt>0 ");
                                sb.Append(" and type='P' and type_of_payment='R' and emp_code=?");
                                sb.Append(" and dt>=? and dt<=? AND (IsProjOnly=0 or IsProjOnly IS NULL) ");
                                sb.Append(" order by dt ");
                                break;
                        }
                    }
                }

                // The shared cmd1 carries the text and parameters. Its parameter list is cleared
                // first so values from a previous query on cmd1 are not bound here.
                cmd1.CommandText = sb.ToString();
                cmd1.Parameters.Clear();
                // The order employee, from date, to date matches the three ? markers in every
                // variant built above.
                cmd1.Parameters.Add("@EmpCode", OleDbType.Integer);
                cmd1.Parameters.Add("@FromDate", OleDbType.Date);
                cmd1.Parameters.Add("@ToDate", OleDbType.Date);
                cmd1.Parameters["@EmpCode"].Value = mEmpCode;
                cmd1.Parameters["@FromDate"].Value = FinStartDate;
                cmd1.Parameters["@ToDate"].Value = FinEndDate;

                // objDB runs the query and its DataSet is returned as is. The empty DataSet
                // created at the start is only a placeholder.
                MyDataSet = objDB.ExecDataSet(cmd1.CommandText,cmd1.Parameters);

                return MyDataSet;
            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
                GlobalFunctions.GErrorMsg =  ex.Message;
                // On failure the caller gets null rather than an empty DataSet, and the error text
                // is in GlobalFunctions.GErrorMsg.
                MyDataSet = null;
                return null;
            }
            finally
            {
            }
        }
        /// <summary>
        /// Totals investment expenses (type M, type_of_payment I) per narration for one employee
        /// between FinStartDate and FinEndDate inclusive. Each row pairs a summed amount with its
        /// Nar text. The IntMadeOrDec parameter hides the class member of the same name. It returns
        /// null on failure.
        /// </summary>
        public DataSet InvestmentDetails(int mEmpCode, DateTime FinStartDate, DateTime FinEndDate, string IntMadeOrDec)
        {
            DataSet MyDataSet = new DataSet();
            sb = new StringBuilder();
            try
            {
                sb.Remove(0, sb.Length);
                // W sums WebDecAmt with no IsProjOnly condition. D sums decamt and any other value
                // sums amt, both excluding projection-only rows.
                if (IntMadeOrDec == "W")
                {
                    // The sum is aliased RentAmt even though these are investment rows, so readers
                    // of the result use the same column name as for rent.
                    sb.Append("select sum(WebDecAmt) as RentAmt,Nar as Narration from expenses ");
                    sb.Append(" where WebDecAmt>0 ");
                }
                else if (IntMadeOrDec == "D")
                {
                    sb.Append("select sum(decamt) as RentAmt,Nar as Narration from expenses ");
                    sb.Append(" where decamt>0 ");
                    sb.Append(" and (IsProjOnly=0 or IsProjOnly IS NULL) ");
                }
                else
                {
                    sb.Append("select Sum(amt) as RentAmt,Nar as Narration from expenses ");
                    sb.Append(" where amt>0 ");
                    sb.Append(" and (IsProjOnly=0 or IsProjOnly IS NULL) ");
                }
                // This shared tail follows each opening, which always ends with a where clause, so
                // it can start with "and".
                sb.Append(" and type='M' and type_of_payment='I' and emp_code=?");
                sb.Append(" and dt>=? and dt<=? group by Nar ");
               
                // Same reuse of the shared cmd1 as in ReturnHouseRentEntries: text replaced,
                // parameters cleared and rebound in ? order.
                cmd1.CommandText = sb.ToString();
                cmd1.Parameters.Clear();
                cmd1.Parameters.Add("@EmpCode", OleDbType.Integer);
                cmd1.Parameters.Add("@FromDate", OleDbType.Date);
                cmd1.Parameters.Add("@ToDate", OleDbType.Date);
                cmd1.Parameters["@EmpCode"].Value = mEmpCode;
                cmd1.Parameters["@FromDate"].Value = FinStartDate;
                cmd1.Parameters["@ToDate"].Value = FinEndDate;

                MyDataSet = objDB.ExecDataSet(cmd1.CommandText, cmd1.Parameters);

                return MyDataSet;
            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
                GlobalFunctions.GErrorMsg =  ex.Message;
                MyDataSet = null;
                return null;
            }
            finally
            {
            }
        }
        /// <summary>
        /// Returns one summed amount from the expenses table for the employee and date range,
        /// inclusive at both ends. The IntMadeOrDec parameter picks the amount column as in
        /// InvestmentDetails. It returns 0 when nothing matches or the query fails.
        /// </summary>
        public double HouseLossEntries(int mEmpCode, DateTime FinStartDate, DateTime FinEndDate,string IntMadeOrDec, string mFilter)
        {
            DataSet MyDataSet = new DataSet();
            sb = new StringBuilder ();
            // RetVal stays 0 unless a total is read from the result.
            double RetVal=0;
            try
            {
                sb.Remove(0,sb.Length);
                // W sums WebDecAmt without the IsProjOnly condition. D and the default case
                // exclude projection-only rows.
                if (IntMadeOrDec == "W")
                {
                    sb.Append("select sum(WebDecAmt) as RentAmt from expenses ");
                    sb.Append(" where WebDecAmt>0 ");
                }
                else if (IntMadeOrDec == "D")
                    {
                        sb.Append("select sum(decamt) as RentAmt from expenses ");
                        sb.Append(" where decamt>0 ");
                    sb.Append(" AND (IsProjOnly=0 or IsProjOnly IS NULL) ");
                    }
                else
                {
                    sb.Append("select Sum(amt) as RentAmt from expenses ");
                    sb.Append(" where amt>0 ");
                    sb.Append(" AND (IsProjOnly=0 or IsProjOnly IS NULL) ");
                }
                sb.Append(" and emp_code=?");
                sb.Append(" and dt >= ? and dt <= ? ");
                // Any non-empty mFilter, including null, limits the sum to housing-loss rows
                // marked AddHsgExempt='Y'. The text of mFilter is not otherwise used. An empty
                // string adds no type condition, so every expense type for the employee is summed.
                if (mFilter != "")
                {
                    sb.Append(" and type = 'H' and type_of_payment = 'L' and AddHsgExempt='Y' ");
                }

                cmd1.CommandText = sb.ToString();
                cmd1.Parameters.Clear();
                cmd1.Parameters.Add("@EmpCode", OleDbType.Integer);
                cmd1.Parameters.Add("@FromDate", OleDbType.Date);
                cmd1.Parameters.Add("@ToDate", OleDbType.Date);
                cmd1.Parameters["@EmpCode"].Value = mEmpCode;
                cmd1.Parameters["@FromDate"].Value = FinStartDate;
                cmd1.Parameters["@ToDate"].Value = FinEndDate;


                // A SUM with no matching rows still returns one row whose value is null.
                MyDataSet = objDB.ExecDataSet(cmd1.CommandText, cmd1.Parameters);
                if (MyDataSet != null)
                {
                    // Conversion.Val of null plus "" gives 0, so no matching expenses yields 0. A
                    // result with no table or row throws and is caught below.
                    RetVal = Conversion.Val(MyDataSet.Tables[0].Rows[0]["RentAmt"] + "");
                }

                return RetVal;
            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
                GlobalFunctions.GErrorMsg =  ex.Message;
                // A failure returns 0, the same as having no entries, so only
                // GlobalFunctions.GErrorMsg tells the two apart.
                return 0;
            }
            finally
            {
            }
        }
    }
}
