/*
 * Builds and runs attendance report queries for DailyAttendance, and each method returns a
 * DataSet, or null on any exception. Every method resets the shared sb builder, gets the shared
 * mCmd1 command through BraneBex.GetCommand and clears its parameters. It then appends SQL text
 * and adds OleDb parameters side by side, and passes both to objDB.ExecDataSet.
 * DailyAttenMusterSum totals attendance portions per employee and day type, and getDatypeAsColumns
 * lists the day types in a date range. getEmp lists employees with attendance, and ShiftReport
 * lists shift assignments up to a date, each with SQL text chosen by BraneBex.GDatabaseType.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Text;
using System.Web;
using WebConnection;
using PelriZa;
using TorriTix;
using System.Security.Cryptography;

namespace ValsaRel
{
    public partial class DailyAttendance
    {
        /// <summary>
        /// Returns one row per employee and day type with the summed portion, built as a UNION ALL
        /// of three SELECTs that share the FROM text in sbFrom. The first branch sums rows whose
        /// portion is exactly 1 under their first day type. The second and third branches take
        /// every other portion and sum it once under the first day type and once under the second.
        /// For example, three rows of portion 1 typed P plus two rows of portion 0.5 typed P then A
        /// give (P, 3), (P, 1) and (A, 1).
        /// </summary>
        public DataSet DailyAttenMusterSum(string mFilter, string FrmDt, string ToDt, string mStatus, string mType, string mShiftId)
        {
            DataSet GetRows = new DataSet();
            // sb is a field shared by the methods of this class, and it is replaced here so no
            // text from an earlier call ends up in this query. sbFrom stays local because its text
            // is appended into sb three times.
            sb = new StringBuilder();
            StringBuilder sbFrom = new StringBuilder();
            // GetCommand fills the shared mCmd1 by reference. Only its Parameters collection and
            // CommandText are used, and CommandText is set just before execution.
            WebConnection.BraneBex.GetCommand(ref mCmd1);

            try
            {
                // Values 1, 2 and 4 share the JOIN-clause text, and 3 uses comma joins with the
                // (+) outer-join marker. Any other value appends nothing, which leaves the command
                // text empty.
                switch (WebConnection.BraneBex.GDatabaseType)
                {
                    case 1:
                    case 2:
                    case 4:
                        // LEFT JOINs keep employees who lack a division, category, group, unit,
                        // designation or bank row. The INNER JOIN to DailyAtten keeps only
                        // employees who have attendance rows. Columns of every joined table can be
                        // named by the text in mFilter, even those not selected.
                        sbFrom.Append("FROM (((((( empinfo LEFT JOIN DivisionMaster ");
                        sbFrom.Append("ON empinfo.DivisionId = DivisionMaster.DivisionId) LEFT JOIN EmpCategory ");
                        sbFrom.Append("ON empinfo.CategoryID = EmpCategory.CategoryID) LEFT JOIN EmpGroup ");
                        sbFrom.Append("ON empinfo.GroupId = EmpGroup.GroupID) LEFT JOIN EmpUnit ");
                        sbFrom.Append("ON empinfo.UnitID = EmpUnit.UnitID) LEFT JOIN DesigMaster ");
                        sbFrom.Append("ON empinfo.DesigId = DesigMaster.DesigId) LEFT JOIN BankMaster ");
                        sbFrom.Append("ON empinfo.BankId = BankMaster.BankId) INNER JOIN DailyAtten ");
                        sbFrom.Append("ON empinfo.emp_code=DailyAtten.emp_code ");

                        sb.Append("SELECT DailyAtten.emp_code,empinfo.emp_name,empinfo.emp_t_code, ");
                        // tempdatype is a constant empty column that appears in all three SELECTs,
                        // so every branch of the union has the same column count and order.
                        sb.Append("empinfo.br_code,DesigMaster.designame,'' tempdatype, ");
                        sb.Append("empinfo.gr_code,sum(DailyAtten.portion) \"portion\" ");
                        // mType "ST" selects datype1/datype2 and any other value selects
                        // udatype1/udatype2. The day-type column chosen here must also be appended
                        // to the Group By below, because a selected column that is neither
                        // aggregated nor grouped makes the query fail.
                        if (mType == "ST")
                        {
                            sb.Append(",datype1 ");
                        }
                        else
                        {
                            sb.Append(",udatype1 ");
                        }
                        sb.Append(sbFrom);
                        // The constant 1=1 lets every optional clause below start with "and",
                        // whether or not any earlier clause was added.
                        sb.Append("WHERE DailyAtten.portion=1 and 1=1 ");

                        // OleDb binds "?" placeholders by position, not by name, so each
                        // Parameters.Add from here on must happen in the same order as its "?" is
                        // appended to sb. The names are used only to look up each parameter and
                        // set its Value. Each branch uses its own suffix because a name lookup
                        // returns the first match, so a repeated name would point at the earlier
                        // parameter.
                        mCmd1.Parameters.Clear();
                        // The date range applies only when both bounds are given, and if either
                        // string is empty all dates are included. The strings are assigned
                        // directly to DBDate parameters, so the provider converts them to dates.
                        if (FrmDt != "" && ToDt != "")
                        {
                            sb.Append("and dt>=? and dt<=? ");
                            mCmd1.Parameters.Add("@FromDt1", OleDbType.DBDate);
                            mCmd1.Parameters.Add("@ToDt1", OleDbType.DBDate);
                            mCmd1.Parameters["@FromDt1"].Value = FrmDt;
                            mCmd1.Parameters["@ToDt1"].Value = ToDt;
                        }

                        // Convert.ToInt32 throws when the shift id is not a whole number, which
                        // goes to the catch and returns null.
                        if (mShiftId != "")
                        {
                            sb.Append("and dailyatten.ShiftId=? ");
                            mCmd1.Parameters.Add("@ShiftId", OleDbType.Integer);
                            mCmd1.Parameters["@ShiftId"].Value = Convert.ToInt32(mShiftId);
                        }

                        // mFilter is inserted verbatim and no parameter is added for it. It must
                        // therefore carry its own leading "and" and a trailing space, and must
                        // contain no "?", since that placeholder would shift every later binding.
                        if (mFilter != "")
                        {
                            sb.Append(mFilter);
                        }

                        // Status "1" keeps employees whose leaving date is on or after now and
                        // whose joining date is on or before now, that is, those employed at the
                        // current moment. Both parameters take the value of
                        // GlobalFunctions.getDateTimeNow. Any status other than "1" or "2" adds no
                        // status filter.
                        if (mStatus == "1")
                        {
                            sb.Append("and empinfo.do_left >= ? and empinfo.do_join <= ? ");
                            mCmd1.Parameters.Add("@do_left1", OleDbType.DBDate);
                            mCmd1.Parameters.Add("@do_join1", OleDbType.DBDate);
                            mCmd1.Parameters["@do_left1"].Value = GlobalFunctions.getDateTimeNow();
                            mCmd1.Parameters["@do_join1"].Value = GlobalFunctions.getDateTimeNow();
                        }
                        // Status "2" keeps employees whose leaving date is on or before now.
                        if (mStatus == "2")
                        {
                            sb.Append("and empinfo.do_left <= ? ");
                            mCmd1.Parameters.Add("@do_left1", OleDbType.DBDate);
                            mCmd1.Parameters["@do_left1"].Value = GlobalFunctions.getDateTimeNow();
                        }
                        sb.Append("Group By DailyAtten.emp_code,empinfo.emp_name,empinfo.emp_t_code, ");
                        sb.Append("empinfo.br_code,DesigMaster.designame,empinfo.gr_code ");
                        if (mType == "ST")
                        {
                            sb.Append(",datype1 ");
                        }
                        else
                        {
                            sb.Append(",udatype1 ");
                        }

                        // UNION ALL keeps identical rows from different branches. A plain UNION
                        // would merge a full-day total and a partial total that share employee,
                        // day type and sum, and halve that employee's count.
                        sb.Append("union all ");

                        sb.Append("Select dailyatten.emp_code,empinfo.emp_name,empinfo.emp_t_code, ");
                        sb.Append("empinfo.br_code,DesigMaster.designame,'' tempdatype, ");
                        sb.Append("empinfo.gr_code,sum(DailyAtten.portion) \"portion\" ");
                        if (mType == "ST")
                        {
                            sb.Append(",datype1 ");
                        }
                        else
                        {
                            sb.Append(",udatype1 ");
                        }
                        sb.Append(sbFrom);
                        // Portions of exactly 1 are excluded here because the first branch already
                        // counted them. Rows whose first day type is '---' are left out of this
                        // branch.
                        sb.Append("WHERE DailyAtten.portion<>1 and datype1<>'---' and 1=1 ");

                        // This branch repeats the first branch's optional clauses in the same
                        // order with suffix 2 on every name, so its "?" marks bind right after the
                        // first branch's.
                        if (FrmDt != "" && ToDt != "")
                        {
                            sb.Append("and dt>=? and dt<=? ");
                            mCmd1.Parameters.Add("@FromDt2", OleDbType.DBDate);
                            mCmd1.Parameters.Add("@ToDt2", OleDbType.DBDate);
                            mCmd1.Parameters["@FromDt2"].Value = FrmDt;
                            mCmd1.Parameters["@ToDt2"].Value = ToDt;
                        }

                        if (mShiftId != "")
                        {
                            sb.Append("and dailyatten.ShiftId=? ");
                            mCmd1.Parameters.Add("@ShiftId2", OleDbType.Integer);
                            mCmd1.Parameters["@ShiftId2"].Value = Convert.ToInt32(mShiftId);
                        }

                        if (mFilter != "")
                        {
                            sb.Append(mFilter);
                        }

                        if (mStatus == "1")
                        {
                            sb.Append("and empinfo.do_left >= ? and empinfo.do_join <= ? ");
                            mCmd1.Parameters.Add("@do_left2", OleDbType.DBDate);
                            mCmd1.Parameters.Add("@do_join2", OleDbType.DBDate);
                            mCmd1.Parameters["@do_left2"].Value = GlobalFunctions.getDateTimeNow();
                            mCmd1.Parameters["@do_join2"].Value = GlobalFunctions.getDateTimeNow();
                        }
                        if (mStatus == "2")
                        {
                            sb.Append("and empinfo.do_left <= ? ");
                            mCmd1.Parameters.Add("@do_left2", OleDbType.DBDate);
                            mCmd1.Parameters["@do_left2"].Value = GlobalFunctions.getDateTimeNow();
                        }

                        sb.Append("Group By DailyAtten.emp_code,empinfo.emp_name,empinfo.emp_t_code, ");
                        sb.Append("empinfo.br_code,DesigMaster.designame,empinfo.gr_code ");
                        if (mType == "ST")
                        {
                            sb.Append(",datype1 ");
                        }
                        else
                        {
                            sb.Append(",udatype1 ");
                        }
                        sb.Append("union all ");

                        sb.Append("Select dailyatten.emp_code,empinfo.emp_name,empinfo.emp_t_code, ");
                        sb.Append("empinfo.br_code,DesigMaster.designame,'' tempdatype, ");
                        sb.Append("empinfo.gr_code,sum(DailyAtten.portion) \"portion\" ");
                        if (mType == "ST")
                        {
                            sb.Append(",datype2 ");
                        }
                        else
                        {
                            sb.Append(",udatype2 ");
                        }
                        sb.Append(sbFrom);
                        // This branch uses the same partial rows as the second but totals them
                        // under the second day type, so a split day counts toward both of its
                        // types. Rows whose second day type is '---' are skipped, and parameter
                        // names carry suffix 3.
                        sb.Append("WHERE DailyAtten.portion<>1 and datype2<>'---' and 1=1 ");
                        if (FrmDt != "" && ToDt != "")
                        {
                            sb.Append("and dt>=? and dt<=? ");
                            mCmd1.Parameters.Add("@FromDt3", OleDbType.DBDate);
                            mCmd1.Parameters.Add("@ToDt3", OleDbType.DBDate);
                            mCmd1.Parameters["@FromDt3"].Value = FrmDt;
                            mCmd1.Parameters["@ToDt3"].Value = ToDt;
                        }

                        if (mShiftId != "")
                        {
                            sb.Append("and dailyatten.ShiftId=? ");
                            mCmd1.Parameters.Add("@ShiftId3", OleDbType.Integer);
                            mCmd1.Parameters["@ShiftId3"].Value = Convert.ToInt32(mShiftId);
                        }

                        if (mFilter != "")
                        {
                            sb.Append(mFilter);
                        }

                        if (mStatus == "1")
                        {
                            sb.Append("and empinfo.do_left >= ? and empinfo.do_join <= ? ");
                            mCmd1.Parameters.Add("@do_left3", OleDbType.DBDate);
                            mCmd1.Parameters.Add("@do_join3", OleDbType.DBDate);
                            mCmd1.Parameters["@do_left3"].Value = GlobalFunctions.getDateTimeNow();
                            mCmd1.Parameters["@do_join3"].Value = GlobalFunctions.getDateTimeNow();
                        }

                        if (mStatus == "2")
                        {
                            sb.Append("and empinfo.do_left <= ? ");
                            mCmd1.Parameters.Add("@do_left3", OleDbType.DBDate);
                            mCmd1.Parameters["@do_left3"].Value = GlobalFunctions.getDateTimeNow();
                        }

                        sb.Append("Group By DailyAtten.emp_code,empinfo.emp_name,empinfo.emp_t_code, ");
                        sb.Append("empinfo.br_code,DesigMaster.designame,empinfo.gr_code ");
                        if (mType == "ST")
                        {
                            sb.Append(",datype2 ");
                        }
                        else
                        {
                            sb.Append(",udatype2 ");
                        }
                        break;
                    // This builds the same three-branch union, but the joins sit in the WHERE part
                    // of sbFrom, so each branch filter below begins with "AND" instead of "WHERE".
                    case 3:
                        sbFrom.Append("FROM empinfo,DivisionMaster,EmpCategory,EmpGroup,EmpUnit, ");
                        sbFrom.Append("DesigMaster,BankMaster,DailyAtten ");
                        // The (+) marker on the lookup side keeps employees who have no lookup
                        // row, matching the LEFT JOINs above. The plain equality to DailyAtten
                        // keeps only employees with attendance.
                        sbFrom.Append("Where 1=1 And empinfo.DivisionId = DivisionMaster.DivisionId(+) ");
                        sbFrom.Append("And empinfo.CategoryID = EmpCategory.CategoryID(+) ");
                        sbFrom.Append("And empinfo.GroupId = EmpGroup.GroupID(+) ");
                        sbFrom.Append("And empinfo.UnitID = EmpUnit.UnitID(+) ");
                        sbFrom.Append("And empinfo.DesigId = DesigMaster.DesigId(+) ");
                        sbFrom.Append("And empinfo.BankId = BankMaster.BankId(+) ");
                        sbFrom.Append("And empinfo.emp_code=DailyAtten.emp_code ");

                        sb.Append("SELECT DailyAtten.emp_code,empinfo.emp_name,empinfo.emp_t_code, ");
                        sb.Append("empinfo.br_code,DesigMaster.designame,'' tempdatype, ");
                        sb.Append("empinfo.gr_code,sum(portion) portion ");
                        if (mType == "ST")
                        {
                            sb.Append(",datype1 ");
                        }
                        else
                        {
                            sb.Append(",udatype1 ");
                        }
                        sb.Append(sbFrom);
                        sb.Append("AND portion=1 and 1=1 ");
                        // Clearing the parameters after the first SELECT text is still in time,
                        // because no "?" has been appended yet.
                        mCmd1.Parameters.Clear();
                        if (FrmDt != "" && ToDt != "")
                        {
                            sb.Append("and dt>=? and dt<=? ");
                            mCmd1.Parameters.Add("@FromDt1", OleDbType.DBDate);
                            mCmd1.Parameters.Add("@ToDt1", OleDbType.DBDate);
                            mCmd1.Parameters["@FromDt1"].Value = FrmDt;
                            mCmd1.Parameters["@ToDt1"].Value = ToDt;
                        }

                        if (mShiftId != "")
                        {
                            sb.Append("and dailyatten.ShiftId=? ");
                            mCmd1.Parameters.Add("@ShiftId", OleDbType.Integer);
                            mCmd1.Parameters["@ShiftId"].Value = Convert.ToInt32(mShiftId);
                        }

                        if (mFilter != "")
                        {
                            sb.Append(mFilter);
                        }

                        if (mStatus == "1")
                        {
                            sb.Append("and empinfo.do_left >= ? and empinfo.do_join <= ? ");
                            mCmd1.Parameters.Add("@do_left1", OleDbType.DBDate);
                            mCmd1.Parameters.Add("@do_join1", OleDbType.DBDate);
                            mCmd1.Parameters["@do_left1"].Value = GlobalFunctions.getDateTimeNow();
                            mCmd1.Parameters["@do_join1"].Value = GlobalFunctions.getDateTimeNow();
                        }
                        if (mStatus == "2")
                        {
                            sb.Append("and empinfo.do_left <= ? ");
                            mCmd1.Parameters.Add("@do_left1", OleDbType.DBDate);
                            mCmd1.Parameters["@do_left1"].Value = GlobalFunctions.getDateTimeNow();
                        }
                        sb.Append("Group By DailyAtten.emp_code,empinfo.emp_name,empinfo.emp_t_code, ");
                        sb.Append("empinfo.br_code,DesigMaster.designame,empinfo.gr_code ");
                        if (mType == "ST")
                        {
                            sb.Append(",datype1 ");
                        }
                        else
                        {
                            sb.Append(",udatype1 ");
                        }

                        sb.Append("union all ");

                        sb.Append("Select dailyatten.emp_code,empinfo.emp_name,empinfo.emp_t_code, ");
                        sb.Append("empinfo.br_code,DesigMaster.designame,'' tempdatype, ");
                        sb.Append("empinfo.gr_code,sum(portion) portion ");
                        if (mType == "ST")
                        {
                            sb.Append(",datype1 ");
                        }
                        else
                        {
                            sb.Append(",udatype1 ");
                        }
                        sb.Append(sbFrom);

                        sb.Append("AND portion<>1 and datype1<>'---' and 1=1 ");

                        if (FrmDt != "" && ToDt != "")
                        {
                            sb.Append("and dt>=? and dt<=? ");
                            mCmd1.Parameters.Add("@FromDt2", OleDbType.DBDate);
                            mCmd1.Parameters.Add("@ToDt2", OleDbType.DBDate);
                            mCmd1.Parameters["@FromDt2"].Value = FrmDt;
                            mCmd1.Parameters["@ToDt2"].Value = ToDt;
                        }

                        if (mShiftId != "")
                        {
                            sb.Append("and dailyatten.ShiftId=? ");
                            mCmd1.Parameters.Add("@ShiftId2", OleDbType.Integer);
                            mCmd1.Parameters["@ShiftId2"].Value = Convert.ToInt32(mShiftId);
                        }

                        if (mFilter != "")
                        {
                            sb.Append(mFilter);
                        }

                        if (mStatus == "1")
                        {
                            sb.Append("and empinfo.do_left >= ? and empinfo.do_join <= ? ");
                            mCmd1.Parameters.Add("@do_left2", OleDbType.DBDate);
                            mCmd1.Parameters.Add("@do_join2", OleDbType.DBDate);
                            mCmd1.Parameters["@do_left2"].Value = GlobalFunctions.getDateTimeNow();
                            mCmd1.Parameters["@do_join2"].Value = GlobalFunctions.getDateTimeNow();
                        }
                        if (mStatus == "2")
                        {
                            sb.Append("and empinfo.do_left <= ? ");
                            mCmd1.Parameters.Add("@do_left2", OleDbType.DBDate);
                            mCmd1.Parameters["@do_left2"].Value = GlobalFunctions.getDateTimeNow();
                        }

                        sb.Append("Group By DailyAtten.emp_code,empinfo.emp_name,empinfo.emp_t_code, ");
                        sb.Append("empinfo.br_code,DesigMaster.designame,empinfo.gr_code ");
                        if (mType == "ST")
                        {
                            sb.Append(",datype1 ");
                        }
                        else
                        {
                            sb.Append(",udatype1 ");
                        }
                        sb.Append("union all ");

                        sb.Append("Select dailyatten.emp_code,empinfo.emp_name,empinfo.emp_t_code, ");
                        sb.Append("empinfo.br_code,DesigMaster.designame,'' tempdatype, ");
                        sb.Append("empinfo.gr_code,sum(portion) portion ");
                        if (mType == "ST")
                        {
                            sb.Append(",datype2 ");
                        }
                        else
                        {
                            sb.Append(",udatype2 ");
                        }
                        sb.Append(sbFrom);

                        sb.Append("AND portion<>1 and datype2<>'---' and 1=1 ");

                        if (FrmDt != "" && ToDt != "")
                        {
                            sb.Append("and dt>=? and dt<=? ");
                            mCmd1.Parameters.Add("@FromDt3", OleDbType.DBDate);
                            mCmd1.Parameters.Add("@ToDt3", OleDbType.DBDate);
                            mCmd1.Parameters["@FromDt3"].Value = FrmDt;
                            mCmd1.Parameters["@ToDt3"].Value = ToDt;
                        }

                        if (mShiftId != "")
                        {
                            sb.Append("and dailyatten.ShiftId=? ");
                            mCmd1.Parameters.Add("@ShiftId3", OleDbType.Integer);
                            mCmd1.Parameters["@ShiftId3"].Value = Convert.ToInt32(mShiftId);
                        }

                        if (mFilter != "")
                        {
                            sb.Append(mFilter);
                        }

                        if (mStatus == "1")
                        {
                            sb.Append("and empinfo.do_left >= ? and empinfo.do_join <= ? ");
                            mCmd1.Parameters.Add("@do_left3", OleDbType.DBDate);
                            mCmd1.Parameters.Add("@do_join3", OleDbType.DBDate);
                            mCmd1.Parameters["@do_left3"].Value = GlobalFunctions.getDateTimeNow();
                            mCmd1.Parameters["@do_join3"].Value = GlobalFunctions.getDateTimeNow();
                        }

                        if (mStatus == "2")
                        {
                            sb.Append("and empinfo.do_left <= ? ");
                            mCmd1.Parameters.Add("@do_left3", OleDbType.DBDate);
                            mCmd1.Parameters["@do_left3"].Value = GlobalFunctions.getDateTimeNow();
                        }

                        sb.Append("Group By DailyAtten.emp_code,empinfo.emp_name,empinfo.emp_t_code, ");
                        sb.Append("empinfo.br_code,DesigMaster.designame,empinfo.gr_code ");
                        if (mType == "ST")
                        {
                            sb.Append(",datype2 ");
                        }
                        else
                        {
                            sb.Append(",udatype2 ");
                        }
                        break;
                }

                // objDB.ExecDataSet receives the finished text together with the parameter
                // collection in the order it was built.
                mCmd1.CommandText = sb.ToString();
                GetRows = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                return GetRows;
            }
            catch (Exception)
            {
                // Any exception, such as a non-numeric shift id, yields null rather than an empty
                // DataSet, so callers must check for null before reading tables.
                GetRows = null;
                return null;
            }
        }

        /// <summary>
        /// Lists the distinct first day types (datype1 for "ST", udatype1 otherwise) recorded
        /// between the two dates, both ends included. A type that appears only as a second day type
        /// is not listed.
        /// </summary>
        public DataSet getDatypeAsColumns(string mFromDt, string mToDt, string mType)
        {
            DataSet GetRows = new DataSet();
            sb = new StringBuilder();
            WebConnection.BraneBex.GetCommand(ref mCmd1);
            try
            {
                if (mType == "ST")
                {
                    sb.Append("select distinct datype1 from dailyatten ");
                }
                else
                {
                    sb.Append("select distinct udatype1 from dailyatten ");
                }

                // Both dates are required, because no empty check is made. Convert.ToDateTime
                // throws on an empty or unparsable string, which goes to the catch and returns
                // null.
                sb.Append("where dt>=? and dt<=? ");

                mCmd1.Parameters.Clear();

                mCmd1.Parameters.Add("@FromDt", OleDbType.DBDate);
                mCmd1.Parameters.Add("@ToDt", OleDbType.DBDate);

                mCmd1.Parameters["@FromDt"].Value = Convert.ToDateTime(mFromDt);
                mCmd1.Parameters["@ToDt"].Value = Convert.ToDateTime(mToDt);

                mCmd1.CommandText = sb.ToString();
                GetRows = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                return GetRows;
            }
            catch (Exception)
            {
                GetRows = null;
                return null;
            }
        }

        /// <summary>
        /// Returns the distinct employee codes that have attendance rows, narrowed by the same
        /// optional date, filter, status and shift conditions as DailyAttenMusterSum. Here the
        /// order is date, filter, status, then shift.
        /// </summary>
        public DataSet getEmp(string mFromDt, string mToDt, string mFilter, string mStatus, string mShiftId)
        {
            DataSet GetRows = new DataSet();
            sb = new StringBuilder();
            WebConnection.BraneBex.GetCommand(ref mCmd1);
            try
            {
                // Both dialects end with a condition already in the WHERE clause, either 1=1 or
                // the join equality, so every clause appended below can start with "and".
                switch (BraneBex.GDatabaseType)
                {
                    case 1:
                    case 2:
                    case 4:
                        sb.Append(" select distinct dailyatten.emp_code ");
                        sb.Append(" from dailyatten inner join empinfo ");
                        sb.Append(" on dailyatten.emp_code=empinfo.emp_code ");
                        sb.Append(" where 1=1 ");
                        break;
                    case 3:
                        sb.Append(" select distinct dailyatten.emp_code ");
                        sb.Append(" from dailyatten,empinfo ");
                        sb.Append(" Where dailyatten.emp_code=empinfo.emp_code ");
                        break;
                }

                mCmd1.Parameters.Clear();

                // The dates are converted with Convert.ToDateTime before binding, so an unparsable
                // date throws here and the method returns null.
                if (mFromDt != "" && mToDt != "")
                {
                    sb.Append(" and dt>=? and dt<=? ");
                    mCmd1.Parameters.Add("@FromDt2", OleDbType.DBDate);
                    mCmd1.Parameters.Add("@ToDt2", OleDbType.DBDate);
                    mCmd1.Parameters["@FromDt2"].Value = Convert.ToDateTime(mFromDt);
                    mCmd1.Parameters["@ToDt2"].Value = Convert.ToDateTime(mToDt);
                }

                // The fragments in this method begin with a space, so mFilter needs only its own
                // leading "and".
                if (mFilter != "")
                {
                    sb.Append(mFilter);
                }
                // The status rules match DailyAttenMusterSum. "1" keeps employees whose joining
                // and leaving dates span the current moment, and "2" keeps those who left on or
                // before it.
                if (mStatus == "1")
                {
                    sb.Append(" and empinfo.do_left >= ? and empinfo.do_join <= ? ");
                    mCmd1.Parameters.Add("@do_left3", OleDbType.DBDate);
                    mCmd1.Parameters.Add("@do_join3", OleDbType.DBDate);
                    mCmd1.Parameters["@do_left3"].Value = GlobalFunctions.getDateTimeNow();
                    mCmd1.Parameters["@do_join3"].Value = GlobalFunctions.getDateTimeNow();
                }

                if (mStatus == "2")
                {
                    sb.Append(" and empinfo.do_left <= ? ");
                    mCmd1.Parameters.Add("@do_left3", OleDbType.DBDate);
                    mCmd1.Parameters["@do_left3"].Value = GlobalFunctions.getDateTimeNow();
                }

                // The shift clause comes last here, and its parameter is also added last, since
                // the placeholders bind by position.
                if (mShiftId != "")
                {
                    sb.Append(" and dailyatten.ShiftId=? ");
                    mCmd1.Parameters.Add("@ShiftId", OleDbType.Integer);
                    mCmd1.Parameters["@ShiftId"].Value = Convert.ToInt32(mShiftId);
                }

                mCmd1.CommandText = sb.ToString();
                GetRows = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                return GetRows;
            }
            catch (Exception)
            {
                GetRows = null;
                return null;
            }
        }

        /// <summary>
        /// Lists each employee's shift code and Saturday shift code for every shifttrans date on or
        /// before mDt. Rows are ordered by employee code and then newest date first.
        /// </summary>
        public DataSet ShiftReport(string mDt, string mFilter, string mShiftId)
        {
            DataSet GetRows = new DataSet();
            sb = new StringBuilder();
            WebConnection.BraneBex.GetCommand(ref mCmd1);
            try
            {
                switch (WebConnection.BraneBex.GDatabaseType)
                {
                    case 1:
                    case 2:
                    case 4:
                        sb.Append("SELECT shifttrans.emp_code,empinfo.emp_name,empinfo.emp_t_code,dt, ");
                        sb.Append("shifts.shiftcode,satshift.shiftcode saturdayshift ");
                        sb.Append("FROM (((((( empinfo LEFT JOIN DivisionMaster ");
                        sb.Append("ON empinfo.DivisionId = DivisionMaster.DivisionId) LEFT JOIN EmpCategory ");
                        sb.Append("ON empinfo.CategoryID = EmpCategory.CategoryID) LEFT JOIN EmpGroup ");
                        sb.Append("ON empinfo.GroupId = EmpGroup.GroupID) LEFT JOIN EmpUnit ");
                        sb.Append("ON empinfo.UnitID = EmpUnit.UnitID) LEFT JOIN DesigMaster ");
                        sb.Append("ON empinfo.DesigId = DesigMaster.DesigId) LEFT JOIN BankMaster ");
                        // shifts is joined twice: under the alias satshift through
                        // saturdayshiftid, and under its own name through shiftid, so each row
                        // carries both codes. The inner joins drop assignments whose shift id has
                        // no matching row in shifts.
                        sb.Append("ON empinfo.BankId = BankMaster.BankId) INNER JOIN ((shifttrans inner join shifts satshift ");
                        sb.Append("ON shifttrans.saturdayshiftid=satshift.shiftid) INNER JOIN shifts ");
                        sb.Append("ON shifttrans.shiftid=shifts.shiftid) ");
                        sb.Append("ON empinfo.emp_code=shifttrans.emp_code WHERE 1=1 ");
                        // This "?" is the first placeholder, which is why @dt is added right after
                        // the parameters are cleared and before any optional clause.
                        sb.Append(" and dt<=? ");
                        break;
                    case 3:
                        break;
                }

                mCmd1.Parameters.Clear();

                mCmd1.Parameters.Add("@dt", OleDbType.DBDate);
                // The date string is assigned directly to a DBDate parameter, so the provider
                // converts it.
                mCmd1.Parameters["@dt"].Value = mDt;

                if (mFilter != "")
                {
                    sb.Append(mFilter);
                }

                // This filters on shifttrans.ShiftId only, not on saturdayshiftid.
                if (mShiftId != "")
                {
                    sb.Append(" And shiftTrans.ShiftId=? ");
                    mCmd1.Parameters.Add("@ShiftId", OleDbType.Integer);
                    mCmd1.Parameters["@ShiftId"].Value = Convert.ToInt32(mShiftId);
                }

                // Grouping on every selected column with no aggregate collapses duplicate rows,
                // acting like DISTINCT.
                sb.Append("Group By shifttrans.emp_code,empinfo.emp_name,empinfo.emp_t_code, ");
                sb.Append("dt,shifts.shiftcode,satshift.shiftcode ");
                // Descending date order makes the first row for each employee the most recent
                // assignment not after mDt.
                sb.Append(" Order By shifttrans.emp_code,dt desc ");

                mCmd1.CommandText = sb.ToString();
                GetRows = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return GetRows;
            }
            catch (Exception)
            {
                // Any failure, including a non-numeric shift id, returns null.
                GetRows = null;
                return null;
            }
        }

    }
}
