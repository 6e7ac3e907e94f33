/*
 * Builds one large union query that breaks attendance over an inclusive date range down by an
 * employee-information column the caller chooses. It returns rows of group value, Analysis label
 * and CNT. mId is checked first as a plain identifier because it is spliced into the text as a
 * column name in every select and group by. Each branch appends its SQL, then immediately adds its
 * own from/to date parameters and calls the employee-status helper, so parameters pile up in the
 * same order as the ? placeholders. The finished text and parameter list go to objDB.ExecDataSet;
 * an invalid mId or any exception returns null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.OleDb;
using System.Data;
using WebConnection;
using PelriZa;
using TorriTix;

namespace ValsaRel
{
    public partial class DailyAttendance
    {
        /// <summary>
        /// The labels are STR (distinct employees), MDA (non week-off rows), PL, CL, CS (SL rows),
        /// UA (ABS rows), MDL (combined leave and absence) and LWP. The first column carries the
        /// value of empinfo.&lt;mId&gt; for each group. A group with no matching rows for a label
        /// simply has no row for it, rather than a zero.
        /// </summary>
        public DataSet MasterwiseAnalysis(DateTime mFrDt, DateTime mToDt, string mFilter, string mId, string strEmpStatus)
        {
            DataSet ds = new DataSet();
            // Replaces the shared sb field, so text from any earlier analysis call is never
            // reused.
            sb = new StringBuilder();
            // This runs before the try block, so unlike the rest of the method it is not covered
            // by the null-on-failure handling.
            mCmd1.Parameters.Clear();
            BraneBex.GetCommand(ref mCmd1);

            try
            {
                // Only names made of letters, digits and underscores, not starting with a digit,
                // pass, and null is treated as empty and fails. This check matters because mId is
                // concatenated into the select and group by clauses, where a parameter cannot
                // stand in for a column name. For example, dept_code passes, while "dept code" or
                // "1dept" returns null.
                if (!Regex.IsMatch(mId ?? "", "^[A-Za-z_][A-Za-z0-9_]*$"))
                {
                    return null;
                }
                // The cases are numeric database-type codes: 2 and 4 share one form and 3 uses
                // another. Any other code leaves sb empty.
                switch (BraneBex.GDatabaseType)
                {
                    case 2:
                    case 4:
                        #region "ORACLE-SQL"
                        sb.Remove(0, sb.Length);
                        // STR counts distinct employees per group with any attendance row in
                        // range, whatever the day type.
                        sb.Append("select empinfo." + mId + ",'STR' as Analysis, ");
                        sb.Append("count(distinct empinfo.emp_code) as CNT ");
                        sb.Append("from dailyatten inner join empinfo ");
                        sb.Append("on dailyatten.emp_code=empinfo.emp_code ");
                        // 1=1 is always true and only keeps the where clause open for the
                        // conditions appended after it.
                        sb.Append("where 1=1 and dt >= ? and dt <= ? ");
                        if (mFilter != "")
                        {
                            sb.Append(mFilter);
                        }
                        // Parameters are added right after their branch text, so their order in
                        // the collection matches the ? order that OleDb binds by position. The
                        // names are only labels.
                        mCmd1.Parameters.Add("@FrDt1", OleDbType.DBDate);
                        mCmd1.Parameters.Add("@ToDt1", OleDbType.DBDate);
                        mCmd1.Parameters["@FrDt1"].Value = mFrDt;
                        mCmd1.Parameters["@ToDt1"].Value = mToDt;

                        // Called after the date pair, so whatever it adds to the text and the
                        // command follows this branch's dates in the same order.
                        GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");
                        // Every branch groups by the same empinfo column, giving one row per
                        // distinct value of it for each label.
                        sb.Append("group by empinfo." + mId + " ");
                        // Plain UNION drops duplicate rows, but each branch has its own label, so
                        // rows from different branches never merge.
                        sb.Append("union ");
                        sb.Append("select empinfo." + mId + ",'MDA' as Analysis, ");
                        sb.Append("count(empinfo.emp_code) as CNT ");
                        sb.Append("from dailyatten inner join empinfo ");
                        sb.Append("on dailyatten.emp_code=empinfo.emp_code ");
                        sb.Append("where 1=1 and dt >= ? and dt <= ? ");
                        // Unlike the whole-range analysis, the two tests are joined by OR. A row
                        // counts unless datype1 is WO and datype2 is WO or ---. For example, WO
                        // with P counts, while WO with --- does not.
                        sb.Append("and (datype1 not in ('WO') ");
                        sb.Append("or datype2 not in ('WO','---')) ");
                        if (mFilter != "")
                        {
                            sb.Append(mFilter);
                        }
                        // Each later branch adds its own pair with the next suffix. Nine pairs in
                        // all must match the nine date tests in the text.
                        mCmd1.Parameters.Add("@FrDt2", OleDbType.DBDate);
                        mCmd1.Parameters.Add("@ToDt2", OleDbType.DBDate);
                        mCmd1.Parameters["@FrDt2"].Value = mFrDt;
                        mCmd1.Parameters["@ToDt2"].Value = mToDt;

                        GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");
                        sb.Append("group by empinfo." + mId + " ");
                        sb.Append("union ");
                        // The PL, CL, CS and UA branches each sum portion where their code appears
                        // in either slot. A row with the code in both slots adds its portion once.
                        sb.Append("select empinfo." + mId + ",'PL' as Analysis, ");
                        sb.Append("sum(dailyatten.portion) as CNT ");
                        sb.Append("from dailyatten inner join empinfo ");
                        sb.Append("on dailyatten.emp_code=empinfo.emp_code ");
                        sb.Append("where 1=1 and dt >= ? and dt <= ? ");
                        sb.Append("and (datype1 in ('PL') ");
                        sb.Append("or datype2 in ('PL')) ");
                        if (mFilter != "")
                        {
                            sb.Append(mFilter);
                        }
                        mCmd1.Parameters.Add("@FrDt3", OleDbType.DBDate);
                        mCmd1.Parameters.Add("@ToDt3", OleDbType.DBDate);
                        mCmd1.Parameters["@FrDt3"].Value = mFrDt;
                        mCmd1.Parameters["@ToDt3"].Value = mToDt;

                        GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");
                        sb.Append("group by empinfo." + mId + " ");
                        sb.Append("union ");
                        sb.Append("select empinfo." + mId + ",'CL' as Analysis, ");
                        sb.Append("sum(dailyatten.portion) as CNT ");
                        sb.Append("from dailyatten inner join empinfo ");
                        sb.Append("on dailyatten.emp_code=empinfo.emp_code ");
                        sb.Append("where 1=1 and dt >= ? and dt <= ? ");
                        sb.Append("and (datype1 in ('CL') ");
                        sb.Append("or datype2 in ('CL')) ");
                        if (mFilter != "")
                        {
                            sb.Append(mFilter);
                        }
                        mCmd1.Parameters.Add("@FrDt4", OleDbType.DBDate);
                        mCmd1.Parameters.Add("@ToDt4", OleDbType.DBDate);
                        mCmd1.Parameters["@FrDt4"].Value = mFrDt;
                        mCmd1.Parameters["@ToDt4"].Value = mToDt;

                        GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");
                        sb.Append("group by empinfo." + mId + " ");
                        sb.Append("union ");
                        // The CS label reports SL rows.
                        sb.Append("select empinfo." + mId + ",'CS' as Analysis, ");
                        sb.Append("sum(dailyatten.portion) as CNT ");
                        sb.Append("from dailyatten inner join empinfo ");
                        sb.Append("on dailyatten.emp_code=empinfo.emp_code ");
                        sb.Append("where 1=1 and dt >= ? and dt <= ? ");
                        sb.Append("and (datype1 in ('SL') ");
                        sb.Append("or datype2 in ('SL')) ");
                        if (mFilter != "")
                        {
                            sb.Append(mFilter);
                        }
                        mCmd1.Parameters.Add("@FrDt5", OleDbType.DBDate);
                        mCmd1.Parameters.Add("@ToDt5", OleDbType.DBDate);
                        mCmd1.Parameters["@FrDt5"].Value = mFrDt;
                        mCmd1.Parameters["@ToDt5"].Value = mToDt;

                        GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");
                        sb.Append("group by empinfo." + mId + " ");
                        sb.Append("union ");
                        // The UA label reports ABS rows.
                        sb.Append("select empinfo." + mId + ",'UA' as Analysis, ");
                        sb.Append("sum(dailyatten.portion) as CNT ");
                        sb.Append("from dailyatten inner join empinfo ");
                        sb.Append("on dailyatten.emp_code=empinfo.emp_code ");
                        sb.Append("where 1=1 and dt >= ? and dt <= ? ");
                        sb.Append("and (datype1 in ('ABS') ");
                        sb.Append("or datype2 in ('ABS')) ");
                        if (mFilter != "")
                        {
                            sb.Append(mFilter);
                        }
                        mCmd1.Parameters.Add("@FrDt6", OleDbType.DBDate);
                        mCmd1.Parameters.Add("@ToDt6", OleDbType.DBDate);
                        mCmd1.Parameters["@FrDt6"].Value = mFrDt;
                        mCmd1.Parameters["@ToDt6"].Value = mToDt;

                        GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");
                        sb.Append("group by empinfo." + mId + " ");

                        // MULTIPULE DAY AND LEAVE SHOW COME FROM HERE //
                        sb.Append("union ");
                        // MDL sums an inner union per group. One leg totals portion where datype1
                        // holds PL, CL, SL, ABS or LWP, and the other where datype2 does, so a row
                        // with such codes in both slots contributes its portion twice.
                        sb.Append("select DayCount." + mId + ",'MDL' as Analysis, ");
                        sb.Append("sum(DayCount.CNT) as CNT ");

                        sb.Append(" FROM ( ");

                        sb.Append("select empinfo." + mId + ",'MDL' as Analysis, ");
                        sb.Append("sum(dailyatten.portion) as CNT ");
                        sb.Append("from dailyatten inner join empinfo ");
                        sb.Append("on dailyatten.emp_code=empinfo.emp_code ");
                        sb.Append("where 1=1 and dt >= ? and dt <= ? ");
                        sb.Append("and datype1 in ('PL','CL','SL','ABS','LWP') ");
                        if (mFilter != "")
                        {
                            sb.Append(mFilter);
                        }
                        mCmd1.Parameters.Add("@FrDt7", OleDbType.DBDate);
                        mCmd1.Parameters.Add("@ToDt7", OleDbType.DBDate);
                        mCmd1.Parameters["@FrDt7"].Value = mFrDt;
                        mCmd1.Parameters["@ToDt7"].Value = mToDt;

                        GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");
                        sb.Append("group by empinfo." + mId + " ");
                        // UNION ALL is needed here because plain UNION would keep only one row if
                        // both legs gave the same group and total. For example, group A with 2.0
                        // from datype1 and 2.0 from datype2 sums to 4.0 with UNION ALL, but to 2.0
                        // with UNION.
                        sb.Append("union all ");
                        sb.Append("select empinfo." + mId + ",'MDL' as Analysis, ");
                        sb.Append("sum(dailyatten.portion) as CNT ");
                        sb.Append("from dailyatten inner join empinfo ");
                        sb.Append("on dailyatten.emp_code=empinfo.emp_code ");
                        sb.Append("where 1=1 and dt >= ? and dt <= ? ");
                        sb.Append("and datype2 in ('PL','CL','SL','ABS','LWP') ");
                        if (mFilter != "")
                        {
                            sb.Append(mFilter);
                        }
                        mCmd1.Parameters.Add("@FrDt8", OleDbType.DBDate);
                        mCmd1.Parameters.Add("@ToDt8", OleDbType.DBDate);
                        mCmd1.Parameters["@FrDt8"].Value = mFrDt;
                        mCmd1.Parameters["@ToDt8"].Value = mToDt;

                        GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");
                        sb.Append("group by empinfo." + mId + " ");

                        // The derived table is named DayCount so the outer select and group by can
                        // refer to its mId column and its CNT.
                        sb.Append(" ) as DayCount ");
                        sb.Append(" group by DayCount." + mId + " ");
                        // END //
                        sb.Append("union ");
                        // LWP rows are also counted inside MDL, so the same portions appear under
                        // both labels.
                        sb.Append("select empinfo." + mId + ",'LWP' as Analysis, ");
                        sb.Append("sum(dailyatten.portion) as CNT ");
                        sb.Append("from dailyatten inner join empinfo ");
                        sb.Append("on dailyatten.emp_code=empinfo.emp_code ");
                        sb.Append("where 1=1 and dt >= ? and dt <= ? ");
                        sb.Append("and (datype1 in ('LWP') ");
                        sb.Append("or datype2 in ('LWP')) ");
                        if (mFilter != "")
                        {
                            sb.Append(mFilter);
                        }
                        mCmd1.Parameters.Add("@FrDt9", OleDbType.DBDate);
                        mCmd1.Parameters.Add("@ToDt9", OleDbType.DBDate);
                        mCmd1.Parameters["@FrDt9"].Value = mFrDt;
                        mCmd1.Parameters["@ToDt9"].Value = mToDt;

                        GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");
                        sb.Append("group by empinfo." + mId + " ");
                        #endregion
                        break;

                    // Same labels and parameter order as the branch for codes 2 and 4. The first
                    // six branches here use the comma join with the key match in WHERE.
                    case 3:
                        #region "ACCESS"
                        sb.Remove(0, sb.Length);
                        sb.Append("select empinfo." + mId + ",'STR' as Analysis, ");
                        sb.Append("count(distinct empinfo.emp_code) as CNT ");
                        sb.Append("from dailyatten, empinfo ");
                        sb.Append("where dailyatten.emp_code=empinfo.emp_code ");
                        sb.Append("and 1=1 and dt >= ? and dt <= ? ");
                        if (mFilter != "")
                        {
                            sb.Append(mFilter);
                        }
                        mCmd1.Parameters.Add("@FrDt1", OleDbType.DBDate);
                        mCmd1.Parameters.Add("@ToDt1", OleDbType.DBDate);
                        mCmd1.Parameters["@FrDt1"].Value = mFrDt;
                        mCmd1.Parameters["@ToDt1"].Value = mToDt;
                        // In this path the first six branches call SetEmployeeStatus_Paramwise
                        // with an empty fifth argument. The MDL legs and the LWP branch below call
                        // SetEmployeeStatus, as the other path does.
                        GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, strEmpStatus, "empinfo", "");
                        sb.Append(" group by empinfo." + mId + " ");
                        sb.Append("union ");
                        sb.Append("select empinfo." + mId + ",'MDA' as Analysis, ");
                        sb.Append("count(empinfo.emp_code) as CNT ");
                        sb.Append("from dailyatten, empinfo ");
                        sb.Append("where dailyatten.emp_code=empinfo.emp_code ");
                        sb.Append("and 1=1 and dt >= ? and dt <= ? ");
                        sb.Append("and (datype1 not in ('WO') ");
                        sb.Append("or datype2 not in ('WO','---')) ");
                        if (mFilter != "")
                        {
                            sb.Append(mFilter);
                        }
                        mCmd1.Parameters.Add("@FrDt2", OleDbType.DBDate);
                        mCmd1.Parameters.Add("@ToDt2", OleDbType.DBDate);
                        mCmd1.Parameters["@FrDt2"].Value = mFrDt;
                        mCmd1.Parameters["@ToDt2"].Value = mToDt;
                        GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, strEmpStatus, "empinfo", "");
                        sb.Append(" group by empinfo." + mId + " ");
                        sb.Append("union ");
                        sb.Append("select empinfo." + mId + ",'PL' as Analysis, ");
                        sb.Append("sum(dailyatten.portion) as CNT ");
                        sb.Append("from dailyatten, empinfo ");
                        sb.Append("where dailyatten.emp_code=empinfo.emp_code ");
                        sb.Append("and 1=1 and dt >= ? and dt <= ? ");
                        sb.Append("and (datype1 in ('PL') ");
                        sb.Append("or datype2 in ('PL')) ");
                        if (mFilter != "")
                        {
                            sb.Append(mFilter);
                        }
                        mCmd1.Parameters.Add("@FrDt3", OleDbType.DBDate);
                        mCmd1.Parameters.Add("@ToDt3", OleDbType.DBDate);
                        mCmd1.Parameters["@FrDt3"].Value = mFrDt;
                        mCmd1.Parameters["@ToDt3"].Value = mToDt;
                        GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, strEmpStatus, "empinfo", "");
                        sb.Append(" group by empinfo." + mId + " ");
                        sb.Append("union ");
                        sb.Append("select empinfo." + mId + ",'CL' as Analysis, ");
                        sb.Append("sum(dailyatten.portion) as CNT ");
                        sb.Append("from dailyatten, empinfo ");
                        sb.Append("where dailyatten.emp_code=empinfo.emp_code ");
                        sb.Append("and 1=1 and dt >= ? and dt <= ? ");
                        sb.Append("and (datype1 in ('CL') ");
                        sb.Append("or datype2 in ('CL')) ");
                        if (mFilter != "")
                        {
                            sb.Append(mFilter);
                        }
                        mCmd1.Parameters.Add("@FrDt4", OleDbType.DBDate);
                        mCmd1.Parameters.Add("@ToDt4", OleDbType.DBDate);
                        mCmd1.Parameters["@FrDt4"].Value = mFrDt;
                        mCmd1.Parameters["@ToDt4"].Value = mToDt;
                        GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, strEmpStatus, "empinfo", "");
                        sb.Append(" group by empinfo." + mId + " ");
                        sb.Append("union ");
                        sb.Append("select empinfo." + mId + ",'CS' as Analysis, ");
                        sb.Append("sum(dailyatten.portion) as CNT ");
                        sb.Append("from dailyatten, empinfo ");
                        sb.Append("where dailyatten.emp_code=empinfo.emp_code ");
                        sb.Append("and 1=1 and dt >= ? and dt <= ? ");
                        sb.Append("and (datype1 in ('SL') ");
                        sb.Append("or datype2 in ('SL')) ");
                        if (mFilter != "")
                        {
                            sb.Append(mFilter);
                        }
                        mCmd1.Parameters.Add("@FrDt5", OleDbType.DBDate);
                        mCmd1.Parameters.Add("@ToDt5", OleDbType.DBDate);
                        mCmd1.Parameters["@FrDt5"].Value = mFrDt;
                        mCmd1.Parameters["@ToDt5"].Value = mToDt;
                        GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, strEmpStatus, "empinfo", "");
                        sb.Append(" group by empinfo." + mId + " ");
                        sb.Append("union ");
                        sb.Append("select empinfo." + mId + ",'UA' as Analysis, ");
                        sb.Append("sum(dailyatten.portion) as CNT ");
                        sb.Append("from dailyatten, empinfo ");
                        sb.Append("where dailyatten.emp_code=empinfo.emp_code ");
                        sb.Append("and 1=1 and dt >= ? and dt <= ? ");
                        sb.Append("and (datype1 in ('ABS') ");
                        sb.Append("or datype2 in ('ABS')) ");
                        if (mFilter != "")
                        {
                            sb.Append(mFilter);
                        }
                        mCmd1.Parameters.Add("@FrDt6", OleDbType.DBDate);
                        mCmd1.Parameters.Add("@ToDt6", OleDbType.DBDate);
                        mCmd1.Parameters["@FrDt6"].Value = mFrDt;
                        mCmd1.Parameters["@ToDt6"].Value = mToDt;
                        GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, strEmpStatus, "empinfo", "");
                        sb.Append(" group by empinfo." + mId + " ");

                        // MULTIPULE DAY AND LEAVE SHOW COME FROM HERE //
                        sb.Append("union ");
                        // MDL is built here the same way as in the other path, with inner join
                        // syntax inside the derived table.
                        sb.Append("select DayCount." + mId + ",'MDL' as Analysis, ");
                        sb.Append("sum(DayCount.CNT) as CNT ");

                        sb.Append(" FROM ( ");

                        sb.Append("select empinfo." + mId + ",'MDL' as Analysis, ");
                        sb.Append("sum(dailyatten.portion) as CNT ");
                        sb.Append("from dailyatten inner join empinfo ");
                        sb.Append("on dailyatten.emp_code=empinfo.emp_code ");
                        sb.Append("where 1=1 and dt >= ? and dt <= ? ");
                        sb.Append("and datype1 in ('PL','CL','SL','ABS','LWP') ");
                        if (mFilter != "")
                        {
                            sb.Append(mFilter);
                        }
                        mCmd1.Parameters.Add("@FrDt7", OleDbType.DBDate);
                        mCmd1.Parameters.Add("@ToDt7", OleDbType.DBDate);
                        mCmd1.Parameters["@FrDt7"].Value = mFrDt;
                        mCmd1.Parameters["@ToDt7"].Value = mToDt;

                        GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");
                        sb.Append("group by empinfo." + mId + " ");
                        // UNION ALL keeps both legs when their group and total coincide, so the
                        // outer sum counts each slot.
                        sb.Append("union all ");
                        sb.Append("select empinfo." + mId + ",'MDL' as Analysis, ");
                        sb.Append("sum(dailyatten.portion) as CNT ");
                        sb.Append("from dailyatten inner join empinfo ");
                        sb.Append("on dailyatten.emp_code=empinfo.emp_code ");
                        sb.Append("where 1=1 and dt >= ? and dt <= ? ");
                        sb.Append("and datype2 in ('PL','CL','SL','ABS','LWP') ");
                        if (mFilter != "")
                        {
                            sb.Append(mFilter);
                        }
                        mCmd1.Parameters.Add("@FrDt8", OleDbType.DBDate);
                        mCmd1.Parameters.Add("@ToDt8", OleDbType.DBDate);
                        mCmd1.Parameters["@FrDt8"].Value = mFrDt;
                        mCmd1.Parameters["@ToDt8"].Value = mToDt;

                        GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");
                        sb.Append("group by empinfo." + mId + " ");

                        sb.Append(" ) as DayCount ");
                        sb.Append(" group by DayCount." + mId + " ");
                        // END //

                        sb.Append("union ");
                        // LWP closes the union in this path too, summing portion where LWP appears
                        // in either slot.
                        sb.Append("select empinfo." + mId + ",'LWP' as Analysis, ");
                        sb.Append("sum(dailyatten.portion) as CNT ");
                        sb.Append("from dailyatten inner join empinfo ");
                        sb.Append("on dailyatten.emp_code=empinfo.emp_code ");
                        sb.Append("where 1=1 and dt >= ? and dt <= ? ");
                        sb.Append("and (datype1 in ('LWP') ");
                        sb.Append("or datype2 in ('LWP')) ");
                        if (mFilter != "")
                        {
                            sb.Append(mFilter);
                        }
                        mCmd1.Parameters.Add("@FrDt9", OleDbType.DBDate);
                        mCmd1.Parameters.Add("@ToDt9", OleDbType.DBDate);
                        mCmd1.Parameters["@FrDt9"].Value = mFrDt;
                        mCmd1.Parameters["@ToDt9"].Value = mToDt;

                        GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");
                        sb.Append("group by empinfo." + mId + " ");
                        #endregion
                        break;
                }
                // The text is complete only at this point. The parameters were already collected
                // branch by branch above: eighteen date values, plus any the status helpers added.
                mCmd1.CommandText = sb.ToString();
                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return ds;
            }
            catch (Exception)
            {
                // Any exception is swallowed and null returned, the same result as a rejected mId,
                // so callers cannot tell the two apart.
                ds = null;
                return null;
            }
        }
    }
}
