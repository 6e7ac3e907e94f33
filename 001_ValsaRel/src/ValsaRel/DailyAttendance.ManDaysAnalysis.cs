/*
 * Builds and runs union queries that summarise daily attendance rows joined to employee records
 * over an inclusive date range, returning one row per category label with its count or summed
 * portion. ManDaysAnalysis_OLD always reads dailyatten, while ManDaysAnalysis can read
 * DailyAttenArchiveList instead. Both choose the join syntax from BraneBex.GDatabaseType and
 * append the caller's filter and an employee-status clause to each of five branches. They then
 * rebuild the positional date parameters in the same branch order and pass the text and parameters
 * to objDB.ExecDataSet. The shared sb field is replaced at the start of each call, and any
 * exception yields null; BuildString separately produces select-list text that totals
 * hours.minutes values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Text;
using System.Data;
using System.Data.OleDb;
using WebConnection;
using PelriZa;
using PelriZa.Interface;
using TorriTix;

namespace ValsaRel
{
    public partial class DailyAttendance
    {
        /// <summary>
        /// Query text buffer shared by the methods of this partial class. Each public analysis
        /// method assigns a new builder before use, so text never carries over between calls.
        /// BuildString declares a local of the same name and does not touch this field.
        /// </summary>
        private StringBuilder sb;

        /// <summary>
        /// Returns a DataSet whose one table has the columns Analysis and CNT, with rows MDA, MDW,
        /// PDLEAVE, UNPDLEAVE and EMP. Only dates from mFrDt to mToDt inclusive are counted,
        /// restricted by mFilter and strEmpStatus. Returns null if building or executing the query
        /// throws.
        /// </summary>
        public DataSet ManDaysAnalysis_OLD(DateTime mFrDt, DateTime mToDt, string mFilter, string strEmpStatus)
        {

            DataSet mDS = new DataSet();
            sb = new StringBuilder();
            // Prepares mCmd1 through BraneBex before any text is built; the status helper below
            // receives this same command by reference.
            BraneBex.GetCommand(ref mCmd1);

            try
            {
                // Oracle, SQL Server and MySQL share the explicit inner join form, and MS Access
                // gets a comma join with the key match in WHERE. For any other database type no
                // case runs and sb stays empty.
                switch (BraneBex.GDatabaseType)
                {
                    // ************************************ Oracle 
                    case (int)WebConnection.BraneBex.GetDatabaseType.Oracle:
                    case (int)WebConnection.BraneBex.GetDatabaseType.SqlServer:
                    case (int)WebConnection.BraneBex.GetDatabaseType.MySQL:
                        sb.Remove(0, sb.Length);



                        // MDA counts attendance rows where neither datype1 nor datype2 is 'wo'.
                        // Under SQL NOT IN, a null in either column makes the test unknown, so
                        // such a row is not counted.
                        sb.Append("select 'MDA' as Analysis, count(*) as CNT ");
                        sb.Append("from dailyatten inner join empinfo ");
                        sb.Append("on dailyatten.emp_code=empinfo.emp_code ");
                        // Two ? placeholders per branch, both inclusive bounds on dt; five
                        // branches mean five pairs that must be filled later in this order.
                        sb.Append("where dt >= ? and dt <= ? ");
                        sb.Append("and (datype1 not in ('wo') ");
                        sb.Append(" AND datype2 not in ('wo')) "); // no need to add wo as the week off days are not taken into consideration
                        // mFilter is appended as raw SQL straight after the closing bracket of the
                        // branch conditions, so it has to start with its own connector. It is
                        // repeated in all five branches.
                        if (mFilter != "") sb.Append(mFilter);
                        // Called once per branch while the text is built, with the empinfo alias.
                        // The matching call with the extra "1" argument is made per branch when
                        // the parameters are filled below.
                        TorriTix.GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, strEmpStatus, "empinfo");

                        // UNION removes duplicate rows, but every branch carries its own Analysis
                        // label, so a row from one branch can never collapse into another.
                        sb.Append("union ");
                        // MDW sums portion rather than counting rows, over rows where either slot
                        // holds DP, CO+, OD, PHP or WOP. A row matching in both slots still adds
                        // its portion once. If nothing matches, SUM gives a null CNT, not zero.
                        sb.Append("select 'MDW' as Analysis, SUM(dailyatten.portion) as CNT ");
                        sb.Append("from dailyatten inner join empinfo ");
                        sb.Append("on dailyatten.emp_code=empinfo.emp_code ");
                        sb.Append("where dt >= ? and dt <= ? ");
                        sb.Append("and (datype1 in ('DP','CO+','OD','PHP','WOP') ");
                        sb.Append("or datype2 in ('DP','CO+','OD','PHP','WOP')) ");
                        if (mFilter != "") sb.Append(mFilter);
                        TorriTix.GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, strEmpStatus, "empinfo");
                        sb.Append("union ");
                        // PDLEAVE uses the same either-slot test against the ten leave codes
                        // listed, again summing portion.
                        sb.Append("select 'PDLEAVE' as Analysis, SUM(dailyatten.portion) as CNT ");
                        sb.Append("from dailyatten inner join empinfo ");
                        sb.Append("on dailyatten.emp_code=empinfo.emp_code ");
                        sb.Append("where dt >= ? and dt <= ? ");
                        sb.Append("and (datype1 in ('PL','CL','OL','SL','CO','L1','L2','L3','L4','L5') ");
                        sb.Append("or datype2 in ('PL','CL','OL','SL','CO','L1','L2','L3','L4','L5')) ");
                        if (mFilter != "") sb.Append(mFilter);
                        TorriTix.GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, strEmpStatus, "empinfo");

                        sb.Append("union ");
                        // UNPDLEAVE sums portion where ABS or LWP appears in either slot.
                        sb.Append("select 'UNPDLEAVE' as Analysis, SUM(dailyatten.portion) as CNT ");
                        sb.Append("from dailyatten inner join empinfo ");
                        sb.Append("on dailyatten.emp_code=empinfo.emp_code ");
                        sb.Append("where dt >= ? and dt <= ? ");
                        sb.Append("and (datype1 in ('ABS','LWP') ");
                        sb.Append("or datype2 in ('ABS','LWP')) ");
                        if (mFilter != "") sb.Append(mFilter);
                        TorriTix.GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, strEmpStatus, "empinfo");

                        sb.Append("union ");
                        // EMP counts distinct employees with any row in range, whatever their
                        // datype. Its alias EMP has no effect: a union takes its column names from
                        // the first select, so this value appears under CNT.
                        sb.Append("select 'EMP' Analysis, count(distinct dailyatten.emp_code) as EMP ");
                        sb.Append("from dailyatten inner join empinfo ");
                        sb.Append("on dailyatten.emp_code=empinfo.emp_code ");
                        sb.Append("where dt >= ? and dt <= ? ");
                        if (mFilter != "") sb.Append(mFilter);
                        TorriTix.GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, strEmpStatus, "empinfo");
                        break;

                    // Same five branches and labels as above, written with the comma join that
                    // Access accepts. A change to any category has to be made in both cases.
                    case (int)WebConnection.BraneBex.GetDatabaseType.MsAccess:
                        sb.Remove(0, sb.Length);

                        // Here the join condition occupies WHERE, so the date test is attached
                        // with and.
                        sb.Append("select 'MDA' as Analysis, count(*) as CNT ");
                        sb.Append("from dailyatten,empinfo ");
                        sb.Append("where dailyatten.emp_code=empinfo.emp_code ");
                        sb.Append("and dt >= ? and dt <= ? ");
                        sb.Append("and (datype1 not in ('wo') ");
                        sb.Append(" AND datype2 not in ('wo')) "); // no need to add wo as the week off days are not taken into consideration
                        if (mFilter != "") sb.Append(mFilter);
                        TorriTix.GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, strEmpStatus, "empinfo");

                        sb.Append("union ");
                        sb.Append("select 'MDW' as Analysis, SUM(portion) as CNT ");
                        sb.Append("from dailyatten,empinfo ");
                        sb.Append("where dailyatten.emp_code=empinfo.emp_code ");
                        sb.Append("and dt >= ? and dt <= ? ");
                        sb.Append("and (datype1 in ('DP','CO+','OD','PHP','WOP') ");
                        sb.Append("or datype2 in ('DP','CO+','OD','PHP','WOP')) ");
                        if (mFilter != "") sb.Append(mFilter);
                        TorriTix.GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, strEmpStatus, "empinfo");

                        sb.Append("union ");
                        sb.Append("select 'PDLEAVE' as Analysis, SUM(portion) as CNT ");
                        sb.Append("from dailyatten,empinfo ");
                        sb.Append("where dailyatten.emp_code=empinfo.emp_code ");
                        sb.Append("and dt >= ? and dt <= ? ");
                        sb.Append("and (datype1 in ('PL','CL','OL','SL','CO','L1','L2','L3','L4','L5') ");
                        sb.Append("or datype2 in ('PL','CL','OL','SL','CO','L1','L2','L3','L4','L5')) ");
                        if (mFilter != "") sb.Append(mFilter);
                        TorriTix.GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, strEmpStatus, "empinfo");

                        sb.Append("union ");
                        sb.Append("select 'UNPDLEAVE' as Analysis, SUM(portion) as CNT ");
                        sb.Append("from dailyatten,empinfo ");
                        sb.Append("where dailyatten.emp_code=empinfo.emp_code ");
                        sb.Append("and dt >= ? and dt <= ? ");
                        sb.Append("and (datype1 in ('ABS','LWP') ");
                        sb.Append("or datype2 in ('ABS','LWP')) ");
                        if (mFilter != "") sb.Append(mFilter);
                        TorriTix.GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, strEmpStatus, "empinfo");

                        sb.Append("union ");
                        sb.Append("select 'EMP' Analysis, count(distinct dailyatten.emp_code) as EMP ");
                        sb.Append("from dailyatten,empinfo ");
                        sb.Append("where dailyatten.emp_code=empinfo.emp_code ");
                        sb.Append("and dt >= ? and dt <= ? ");
                        if (mFilter != "") sb.Append(mFilter);
                        TorriTix.GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, strEmpStatus, "empinfo");
                        break;
                }
                // OleDb binds ? placeholders by position, not by name, so the list is cleared and
                // rebuilt here in the exact order the five branches appear in sb. Clearing also
                // drops anything added to the command's parameters while the text was built.
                mCmd1.Parameters.Clear();
                // Each branch consumes one from/to pair. For example, for 1 to 31 March all five
                // pairs carry the same two dates, giving ten date parameters plus whatever the
                // status helper adds.
                mCmd1.Parameters.Add("@FrDt1", OleDbType.DBDate).Value = mFrDt;
                mCmd1.Parameters.Add("@ToDt1", OleDbType.DBDate).Value = mToDt;
                // This call follows each date pair because the status clause follows that branch's
                // date test in the text. Moving it would shift every later positional binding.
                TorriTix.GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, strEmpStatus, "empinfo", "1");
                mCmd1.Parameters.Add("@FrDt2", OleDbType.DBDate).Value = mFrDt;
                mCmd1.Parameters.Add("@ToDt2", OleDbType.DBDate).Value = mToDt;
                TorriTix.GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, strEmpStatus, "empinfo", "1");
                mCmd1.Parameters.Add("@FrDt3", OleDbType.DBDate).Value = mFrDt;
                mCmd1.Parameters.Add("@ToDt3", OleDbType.DBDate).Value = mToDt;
                TorriTix.GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, strEmpStatus, "empinfo", "1");
                mCmd1.Parameters.Add("@FrDt4", OleDbType.DBDate).Value = mFrDt;
                mCmd1.Parameters.Add("@ToDt4", OleDbType.DBDate).Value = mToDt;
                TorriTix.GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, strEmpStatus, "empinfo", "1");
                mCmd1.Parameters.Add("@FrDt5", OleDbType.DBDate).Value = mFrDt;
                mCmd1.Parameters.Add("@ToDt5", OleDbType.DBDate).Value = mToDt;
                TorriTix.GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, strEmpStatus, "empinfo", "1");
                mCmd1.CommandText = sb.ToString();
                // ExecDataSet runs the finished text with the collected parameter collection, and
                // its result is returned as is.
                mDS = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return (mDS);
            }
            catch (Exception Ex)
            {
                // Any exception, from building or executing, is caught and discarded, so callers
                // only see null and must check for it.
                mDS = null;
                return (null);
            }
        }

        /// <summary>
        /// Same five-branch query as ManDaysAnalysis_OLD, except that the attendance table name is
        /// a variable. It is DailyAtten by default and DailyAttenArchiveList when IsCallForArchive
        /// is true. The chosen name serves both as the source table and as the qualifier in the
        /// join and aggregates.
        /// </summary>
        public DataSet ManDaysAnalysis(DateTime mFrDt, DateTime mToDt, string mFilter, string strEmpStatus, bool IsCallForArchive=false)
        {
            DataSet mDS = new DataSet();
            sb = new StringBuilder();
            // Default attendance source. Every branch reads emp_code, dt, datype1, datype2 and
            // portion from whichever table is chosen, so the archive table must offer the same
            // columns.
            string strDAitemName = "DailyAtten";
            if (IsCallForArchive)
            {
                strDAitemName = "DailyAttenArchiveList";
            }

            BraneBex.GetCommand(ref mCmd1);
            try
            {
                // Branch choice and SQL shape match the older method; only the table name differs.
                switch (BraneBex.GDatabaseType)
                {
                    // ************************************ Oracle 
                    case (int)WebConnection.BraneBex.GetDatabaseType.Oracle:
                    case (int)WebConnection.BraneBex.GetDatabaseType.SqlServer:
                    case (int)WebConnection.BraneBex.GetDatabaseType.MySQL:
                        sb.Remove(0, sb.Length);

                        sb.Append("select 'MDA' as Analysis, count(*) as CNT ");
                        // strDAitemName comes only from the two literals above, never from caller
                        // input.
                        sb.Append("from " + strDAitemName + " inner join empinfo ");
                        sb.Append("on " + strDAitemName + ".emp_code=empinfo.emp_code ");
                        sb.Append("where dt >= ? and dt <= ? ");
                        sb.Append("and (datype1 not in ('wo') ");
                        sb.Append(" AND datype2 not in ('wo')) "); // no need to add wo as the week off days are not taken into consideration
                        if (mFilter != "") sb.Append(mFilter);
                        TorriTix.GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, strEmpStatus, "empinfo");

                        sb.Append("union ");
                        // The sum is qualified with the chosen table name so portion is read from
                        // the attendance source.
                        sb.Append("select 'MDW' as Analysis, SUM(" + strDAitemName + ".portion) as CNT ");
                        sb.Append("from " + strDAitemName + " inner join empinfo ");
                        sb.Append("on " + strDAitemName + ".emp_code=empinfo.emp_code ");
                        sb.Append("where dt >= ? and dt <= ? ");
                        sb.Append("and (datype1 in ('DP','CO+','OD','PHP','WOP') ");
                        sb.Append("or datype2 in ('DP','CO+','OD','PHP','WOP')) ");
                        if (mFilter != "") sb.Append(mFilter);
                        TorriTix.GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, strEmpStatus, "empinfo");
                        sb.Append("union ");
                        sb.Append("select 'PDLEAVE' as Analysis, SUM(" + strDAitemName + ".portion) as CNT ");
                        sb.Append("from " + strDAitemName + " inner join empinfo ");
                        sb.Append("on " + strDAitemName + ".emp_code=empinfo.emp_code ");
                        sb.Append("where dt >= ? and dt <= ? ");
                        sb.Append("and (datype1 in ('PL','CL','OL','SL','CO','L1','L2','L3','L4','L5') ");
                        sb.Append("or datype2 in ('PL','CL','OL','SL','CO','L1','L2','L3','L4','L5')) ");
                        if (mFilter != "") sb.Append(mFilter);
                        TorriTix.GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, strEmpStatus, "empinfo");

                        sb.Append("union ");
                        sb.Append("select 'UNPDLEAVE' as Analysis, SUM(" + strDAitemName + ".portion) as CNT ");
                        sb.Append("from " + strDAitemName + " inner join empinfo ");
                        sb.Append("on " + strDAitemName + ".emp_code=empinfo.emp_code ");
                        sb.Append("where dt >= ? and dt <= ? ");
                        sb.Append("and (datype1 in ('ABS','LWP') ");
                        sb.Append("or datype2 in ('ABS','LWP')) ");
                        if (mFilter != "") sb.Append(mFilter);
                        TorriTix.GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, strEmpStatus, "empinfo");

                        sb.Append("union ");
                        // As in the older method, the EMP alias is replaced by CNT from the first
                        // select.
                        sb.Append("select 'EMP' Analysis, count(distinct " + strDAitemName + ".emp_code) as EMP ");
                        sb.Append("from " + strDAitemName + " inner join empinfo ");
                        sb.Append("on " + strDAitemName + ".emp_code=empinfo.emp_code ");
                        sb.Append("where dt >= ? and dt <= ? ");
                        if (mFilter != "") sb.Append(mFilter);
                        TorriTix.GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, strEmpStatus, "empinfo");
                        break;

                    // Access branch: same labels and the same parameter order as the branch above.
                    case (int)WebConnection.BraneBex.GetDatabaseType.MsAccess:
                        sb.Remove(0, sb.Length);

                        sb.Append("select 'MDA' as Analysis, count(*) as CNT ");
                        sb.Append("from " + strDAitemName + ",empinfo ");
                        sb.Append("where " + strDAitemName + ".emp_code=empinfo.emp_code ");
                        sb.Append("and dt >= ? and dt <= ? ");
                        sb.Append("and (datype1 not in ('wo') ");
                        sb.Append(" AND datype2 not in ('wo')) "); // no need to add wo as the week off days are not taken into consideration
                        if (mFilter != "") sb.Append(mFilter);
                        TorriTix.GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, strEmpStatus, "empinfo");

                        sb.Append("union ");
                        sb.Append("select 'MDW' as Analysis, SUM(portion) as CNT ");
                        sb.Append("from " + strDAitemName + ",empinfo ");
                        sb.Append("where " + strDAitemName + ".emp_code=empinfo.emp_code ");
                        sb.Append("and dt >= ? and dt <= ? ");
                        sb.Append("and (datype1 in ('DP','CO+','OD','PHP','WOP') ");
                        sb.Append("or datype2 in ('DP','CO+','OD','PHP','WOP')) ");
                        if (mFilter != "") sb.Append(mFilter);
                        TorriTix.GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, strEmpStatus, "empinfo");

                        sb.Append("union ");
                        sb.Append("select 'PDLEAVE' as Analysis, SUM(portion) as CNT ");
                        sb.Append("from " + strDAitemName + ",empinfo ");
                        sb.Append("where " + strDAitemName + ".emp_code=empinfo.emp_code ");
                        sb.Append("and dt >= ? and dt <= ? ");
                        sb.Append("and (datype1 in ('PL','CL','OL','SL','CO','L1','L2','L3','L4','L5') ");
                        sb.Append("or datype2 in ('PL','CL','OL','SL','CO','L1','L2','L3','L4','L5')) ");
                        if (mFilter != "") sb.Append(mFilter);
                        TorriTix.GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, strEmpStatus, "empinfo");

                        sb.Append("union ");
                        sb.Append("select 'UNPDLEAVE' as Analysis, SUM(portion) as CNT ");
                        sb.Append("from " + strDAitemName + ",empinfo ");
                        sb.Append("where " + strDAitemName + ".emp_code=empinfo.emp_code ");
                        sb.Append("and dt >= ? and dt <= ? ");
                        sb.Append("and (datype1 in ('ABS','LWP') ");
                        sb.Append("or datype2 in ('ABS','LWP')) ");
                        if (mFilter != "") sb.Append(mFilter);
                        TorriTix.GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, strEmpStatus, "empinfo");

                        sb.Append("union ");
                        sb.Append("select 'EMP' Analysis, count(distinct " + strDAitemName + ".emp_code) as EMP ");
                        sb.Append("from " + strDAitemName + ",empinfo ");
                        sb.Append("where " + strDAitemName + ".emp_code=empinfo.emp_code ");
                        sb.Append("and dt >= ? and dt <= ? ");
                        if (mFilter != "") sb.Append(mFilter);
                        TorriTix.GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, strEmpStatus, "empinfo");
                        break;
                }
                // Parameter order must mirror the five branches exactly. Adding or reordering a
                // branch above needs the same change here.
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@FrDt1", OleDbType.DBDate).Value = mFrDt;
                mCmd1.Parameters.Add("@ToDt1", OleDbType.DBDate).Value = mToDt;
                TorriTix.GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, strEmpStatus, "empinfo", "1");
                mCmd1.Parameters.Add("@FrDt2", OleDbType.DBDate).Value = mFrDt;
                mCmd1.Parameters.Add("@ToDt2", OleDbType.DBDate).Value = mToDt;
                TorriTix.GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, strEmpStatus, "empinfo", "1");
                mCmd1.Parameters.Add("@FrDt3", OleDbType.DBDate).Value = mFrDt;
                mCmd1.Parameters.Add("@ToDt3", OleDbType.DBDate).Value = mToDt;
                TorriTix.GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, strEmpStatus, "empinfo", "1");
                mCmd1.Parameters.Add("@FrDt4", OleDbType.DBDate).Value = mFrDt;
                mCmd1.Parameters.Add("@ToDt4", OleDbType.DBDate).Value = mToDt;
                TorriTix.GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, strEmpStatus, "empinfo", "1");
                mCmd1.Parameters.Add("@FrDt5", OleDbType.DBDate).Value = mFrDt;
                mCmd1.Parameters.Add("@ToDt5", OleDbType.DBDate).Value = mToDt;
                TorriTix.GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, strEmpStatus, "empinfo", "1");
                mCmd1.CommandText = sb.ToString();
                mDS = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return (mDS);
            }
            catch (Exception Ex)
            {
                // Returns null on any failure, the same contract as the older method.
                mDS = null;
                return (null);
            }
        }

        /// <summary>
        /// Returns select-list text, not a full query, for a column whose values hold hours before
        /// the decimal point and minutes after it. Each value becomes FLOOR(v)*60 + (v -
        /// FLOOR(v))*100 minutes, so 1.30 gives 60 + 30 = 90.
        /// </summary>
        private string BuildString(string fieldname)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            // TotalMins sums those minutes. For example, values 1.30 and 2.45 give 90 + 165 = 255.
            sb.Append(" sum(((FLOOR(" + fieldname + ")*60)+((" + fieldname + "- FLOOR(" + fieldname + "))*100))) as TotalMins, ");
            // HrsPartFromTotalMin is the whole hours in that total: FLOOR(255/60) = 4.
            sb.Append(" FLOOR(sum(((FLOOR(" + fieldname + ")*60)+((" + fieldname + "- FLOOR(" + fieldname + "))*100)))/60) as HrsPartFromTotalMin,");
            // HrsPartIntoMin turns those hours back into minutes: 4*60 = 240.
            sb.Append("(FLOOR(sum(((FLOOR(" + fieldname + ")*60)+((" + fieldname + "- FLOOR(" + fieldname + "))*100)))/60) *60)  as HrsPartIntoMin,");
            // RemainingMins is the leftover minutes scaled to two decimals: (255 - 240)/100 =
            // 0.15.
            sb.Append("((sum(((FLOOR(" + fieldname + ")*60)+((" + fieldname + "- FLOOR(" + fieldname + "))*100))) - (FLOOR( sum(((FLOOR(" + fieldname + ")*60)+((" + fieldname + "- FLOOR(" + fieldname + "))*100)))/60) *60))/100)");
            sb.Append("as RemainingMins,");
            // The final expression adds hours and scaled minutes, 4 + 0.15 = 4.15, which puts the
            // total back in hours.minutes form. Each piece repeats the full sum expression because
            // a select-list alias cannot be referenced inside the same select list.
            sb.Append("((FLOOR( sum(((FLOOR(" + fieldname + ")*60)+((" + fieldname + "- FLOOR(" + fieldname + "))*100)))/60))");
            sb.Append("+");
            sb.Append("((sum(((FLOOR(" + fieldname + ")*60)+((" + fieldname + "- FLOOR(" + fieldname + "))*100))) - (FLOOR( sum(((FLOOR(" + fieldname + ")*60)+((" + fieldname + "- FLOOR(" + fieldname + "))*100)))/60) *60))/100))");
            return sb.ToString();
        }


    }
}
