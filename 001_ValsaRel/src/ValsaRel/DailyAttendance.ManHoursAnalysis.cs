/*
 * Builds and runs attendance report queries over the dailyatten, empinfo and shifts tables for a
 * date range, returning DataSets from objDB.ExecDataSet. ManHoursAnalysis unions four grouped
 * selects, one per Analysis code, while the two getMaster overloads list distinct empinfo values
 * seen in the range, optionally paired with a name from a lookup table. Every method rebuilds the
 * shared sb field, refills the shared mCmd1 field through BraneBex.GetCommand, and then binds its
 * dates as positional OleDb parameters in the order the ? marks appear. The SQL layout switches on
 * BraneBex.GDatabaseType, and an exception inside the try makes a method return null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Data;
using System.Data.OleDb;
using WebConnection;
using TorriTix;
using PelriZa;
using PelriZa.Interface;

namespace ValsaRel
{
    public partial class DailyAttendance
    {
        /// <summary>
        /// Function to find Man Hours Analysis.
        /// </summary>
        /// <param name="mFrDt">From Date</param>
        /// <param name="mToDt">To Date</param>
        /// <param name="strEmpStatus">Current Employee</param>
        /// <returns>DataSet</returns>
        public DataSet ManHoursAnalysis(DateTime mFrDt, DateTime mToDt, string strEmpStatus)
        {
            // Returns at most four rows per employee, one for each Analysis code that has matching
            // days. Each row carries emp_code, emp_t_code, emp_name, the code and a CNT total.
            DataSet L_Ds;
            L_Ds = new DataSet();
            // sb is a field shared with the getMaster methods and handed by ref to
            // SetEmployeeStatus_Paramwise, so it is replaced at the start of every call.
            sb = new StringBuilder();
            StringBuilder sb1 = new StringBuilder();

            // Fills mCmd1 before the switch because the text-building calls to
            // SetEmployeeStatus_Paramwise take the command by ref. This call sits outside the try,
            // so an exception here reaches the caller instead of becoming a null result.
            BraneBex.GetCommand(ref mCmd1);
            try
            {
                // Only types 2, 3 and 4 append text; for any other value sb stays empty, so
                // ExecDataSet receives empty command text.
                switch (BraneBex.GDatabaseType)
                {
                    case 2:
                    case 4:
                        sb.Remove(0, sb.Length);
                        // First part: the BuildString total of tothrs per employee over days with
                        // an attendance code in either datype column, labelled ATTDHRS. The inner
                        // joins drop attendance rows whose shiftid has no shifts row or whose
                        // emp_code has no empinfo row.
                        sb.Append("select dailyatten.emp_code,empinfo.emp_t_code,empinfo.emp_name, ");
                        sb.Append("'ATTDHRS' as Analysis, ");
                        sb.Append(BuildString("tothrs") + " AS CNT ");
                        sb.Append("from ((dailyatten inner join shifts ");
                        sb.Append("on dailyatten.shiftid=shifts.shiftid) ");
                        sb.Append("inner join empinfo ");
                        sb.Append("on dailyatten.emp_code=empinfo.emp_code) ");
                        // Both bounds are inclusive, so equal dates cover one day and mFrDt after
                        // mToDt yields no rows. The 1=1 lets every later condition start with and.
                        sb.Append("where 1=1 and dt >= ? and dt <= ? ");
                        // Both columns are tested, so a day with datype1 'DP' and datype2 'CL'
                        // counts here and again in the PDLEVHRS part.
                        sb.Append("and (datype1 in('DP','CO+','OD','PHP','WOP') ");
                        sb.Append("or datype2 in ('DP','CO+','OD','PHP','WOP')) ");
                        // The same helper is called again with "1" at the matching point of the
                        // parameter list below. The two call sequences must stay aligned so
                        // OleDb's positional values keep in step with the text.
                        GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, strEmpStatus, "empinfo", "");
                        sb.Append("group by dailyatten.emp_code,empinfo.emp_t_code,empinfo.emp_name ");
                        // UNION drops duplicate rows, but each part has its own label and groups
                        // by employee, so rows never merge across parts. An employee with no
                        // matching days in a category has no row for it, not a zero row.
                        sb.Append("union ");
                        sb.Append("select dailyatten.emp_code,empinfo.emp_t_code,empinfo.emp_name, ");
                        sb.Append("'PDLEVHRS' as analysis, ");
                        // The leave and absence parts total the shift's scheduled totalhrs rather
                        // than the recorded tothrs used for ATTDHRS.
                        sb.Append(BuildString("shifts.totalhrs"));
                        sb.Append(" AS CNT ");
                        sb.Append("from ((dailyatten inner join shifts ");
                        sb.Append("on dailyatten.shiftid=shifts.shiftid) ");
                        sb.Append("inner join empinfo ");
                        sb.Append("on dailyatten.emp_code=empinfo.emp_code) ");
                        sb.Append("where 1=1 and dt >= ? and dt <= ? ");
                        // PDLEVHRS takes days carrying any of these codes in either datype column.
                        sb.Append("and (datype1 in ('PL','CL','OL','SL','CO','L1','L2','L3','L4','L5') ");
                        sb.Append("or datype2 in ('PL','CL','OL','SL','CO','L1','L2','L3','L4','L5')) ");
                        GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, strEmpStatus, "empinfo", "");
                        sb.Append("group by dailyatten.emp_code,empinfo.emp_t_code,empinfo.emp_name ");
                        sb.Append("union ");
                        sb.Append("select dailyatten.emp_code,empinfo.emp_t_code,empinfo.emp_name, ");
                        sb.Append("'UNPDLEVHRS' as analysis, ");
                        sb.Append(BuildString("shifts.totalhrs"));
                        sb.Append(" AS CNT ");
                        sb.Append("from ((dailyatten inner join shifts ");
                        sb.Append("on dailyatten.shiftid=shifts.shiftid) ");
                        sb.Append("inner join empinfo ");
                        sb.Append("on dailyatten.emp_code=empinfo.emp_code) ");
                        sb.Append("where 1=1 and dt >= ? and dt <= ? ");
                        // UNPDLEVHRS counts only LWP days.
                        sb.Append("and (datype1 in ('LWP') or datype2 in ('LWP')) ");
                        GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, strEmpStatus, "empinfo", "");
                        sb.Append("group by dailyatten.emp_code,empinfo.emp_t_code,empinfo.emp_name ");
                        sb.Append("union ");
                        sb.Append("select dailyatten.emp_code,empinfo.emp_t_code,empinfo.emp_name, ");
                        sb.Append("'UNAUTHHRS' as Analysis, ");
                        sb.Append(BuildString("shifts.totalhrs"));
                        sb.Append(" AS CNT ");
                        sb.Append("from ((dailyatten inner join shifts ");
                        sb.Append("on dailyatten.shiftid=shifts.shiftid) ");
                        sb.Append("inner join empinfo ");
                        sb.Append("on dailyatten.emp_code=empinfo.emp_code) ");
                        sb.Append("where 1=1 and dt >= ? and dt <= ? ");
                        // UNAUTHHRS counts only ABS days, again valued at the shift's totalhrs.
                        sb.Append("and (datype1 in ('ABS') or datype2 in ('ABS')) ");
                        GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, strEmpStatus, "empinfo", "");
                        sb.Append("group by dailyatten.emp_code,empinfo.emp_t_code,empinfo.emp_name ");
                        break;

                    case 3:
                        // Builds the same text as the case 2 and 4 branch.
                        sb.Remove(0, sb.Length);
                        sb.Append("select dailyatten.emp_code,empinfo.emp_t_code,empinfo.emp_name, ");
                        sb.Append("'ATTDHRS' as Analysis, ");
                        sb.Append(BuildString("tothrs") + " AS CNT ");
                        sb.Append("from ((dailyatten inner join shifts ");
                        sb.Append("on dailyatten.shiftid=shifts.shiftid) ");
                        sb.Append("inner join empinfo ");
                        sb.Append("on dailyatten.emp_code=empinfo.emp_code) ");
                        sb.Append("where 1=1 and dt >= ? and dt <= ? ");
                        sb.Append("and (datype1 in('DP','CO+','OD','PHP','WOP') ");
                        sb.Append("or datype2 in ('DP','CO+','OD','PHP','WOP')) ");
                        GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, strEmpStatus, "empinfo", "");
                        sb.Append("group by dailyatten.emp_code,empinfo.emp_t_code,empinfo.emp_name ");
                        sb.Append("union ");
                        sb.Append("select dailyatten.emp_code,empinfo.emp_t_code,empinfo.emp_name, ");
                        sb.Append("'PDLEVHRS' as analysis, ");
                        sb.Append(BuildString("shifts.totalhrs"));
                        sb.Append(" AS CNT ");
                        sb.Append("from ((dailyatten inner join shifts ");
                        sb.Append("on dailyatten.shiftid=shifts.shiftid) ");
                        sb.Append("inner join empinfo ");
                        sb.Append("on dailyatten.emp_code=empinfo.emp_code) ");
                        sb.Append("where 1=1 and dt >= ? and dt <= ? ");
                        sb.Append("and (datype1 in ('PL','CL','OL','SL','CO','L1','L2','L3','L4','L5') ");
                        sb.Append("or datype2 in ('PL','CL','OL','SL','CO','L1','L2','L3','L4','L5')) ");
                        GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, strEmpStatus, "empinfo", "");
                        sb.Append("group by dailyatten.emp_code,empinfo.emp_t_code,empinfo.emp_name ");
                        sb.Append("union ");
                        sb.Append("select dailyatten.emp_code,empinfo.emp_t_code,empinfo.emp_name, ");
                        sb.Append("'UNPDLEVHRS' as analysis, ");
                        sb.Append(BuildString("shifts.totalhrs"));
                        sb.Append(" AS CNT ");
                        sb.Append("from ((dailyatten inner join shifts ");
                        sb.Append("on dailyatten.shiftid=shifts.shiftid) ");
                        sb.Append("inner join empinfo ");
                        sb.Append("on dailyatten.emp_code=empinfo.emp_code) ");
                        sb.Append("where 1=1 and dt >= ? and dt <= ? ");
                        sb.Append("and (datype1 in ('LWP') or datype2 in ('LWP')) ");
                        GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, strEmpStatus, "empinfo", "");
                        sb.Append("group by dailyatten.emp_code,empinfo.emp_t_code,empinfo.emp_name ");
                        sb.Append("union ");
                        sb.Append("select dailyatten.emp_code,empinfo.emp_t_code,empinfo.emp_name, ");
                        sb.Append("'UNAUTHHRS' as Analysis, ");
                        sb.Append(BuildString("shifts.totalhrs"));
                        sb.Append(" AS CNT ");
                        sb.Append("from ((dailyatten inner join shifts ");
                        sb.Append("on dailyatten.shiftid=shifts.shiftid) ");
                        sb.Append("inner join empinfo ");
                        sb.Append("on dailyatten.emp_code=empinfo.emp_code) ");
                        sb.Append("where 1=1 and dt >= ? and dt <= ? ");
                        sb.Append("and (datype1 in ('ABS') or datype2 in ('ABS')) ");
                        GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, strEmpStatus, "empinfo", "");
                        sb.Append("group by dailyatten.emp_code,empinfo.emp_t_code,empinfo.emp_name ");
                        break;
                }

                // OleDb binds by position, not by name, so these names are only labels. The order
                // must follow the ? marks: each part's two dates and then that part's status
                // values, repeated for all four parts. That gives eight dates plus whatever the
                // status calls add.
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@FrDt1", OleDbType.DBDate).Value = mFrDt;
                mCmd1.Parameters.Add("@ToDt1", OleDbType.DBDate).Value = mToDt;
                // Placed right after the first pair of dates to mirror where the first part's
                // status text was appended.
                GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, strEmpStatus, "empinfo", "1");

                mCmd1.Parameters.Add("@FrDt2", OleDbType.DBDate).Value = mFrDt;
                mCmd1.Parameters.Add("@ToDt2", OleDbType.DBDate).Value = mToDt;
                GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, strEmpStatus, "empinfo", "1");

                mCmd1.Parameters.Add("@FrDt3", OleDbType.DBDate).Value = mFrDt;
                mCmd1.Parameters.Add("@ToDt3", OleDbType.DBDate).Value = mToDt;
                GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, strEmpStatus, "empinfo", "1");

                mCmd1.Parameters.Add("@FrDt4", OleDbType.DBDate).Value = mFrDt;
                mCmd1.Parameters.Add("@ToDt4", OleDbType.DBDate).Value = mToDt;
                GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, strEmpStatus, "empinfo", "1");

                mCmd1.CommandText = sb.ToString();
                // ExecDataSet takes the text and the parameter collection together, so both must
                // be complete before this call.
                L_Ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                return L_Ds;
            }
            catch (Exception ex)
            {
                // Any exception from building or running the query yields null, so callers must
                // test for null rather than for an empty DataSet.
                L_Ds = null;
                return null;
            }

        }

        /// <summary>
        /// Returns one row per distinct empinfo.mId value among employees with attendance dated
        /// mFrDt through mToDt, sorted by that value. mId is spliced in as a column name, so it
        /// must pass IsSafeIdentifier. mFilter is appended verbatim after the date test, so it must
        /// begin with its own and, and it may add no ? marks because only the two dates are bound.
        /// </summary>
        public DataSet getMaster(DateTime mFrDt, DateTime mToDt, string mId, string mFilter)
        {
            DataSet L_Ds;
            L_Ds = new DataSet();

            sb = new StringBuilder();
            try
            {
                // Unlike in ManHoursAnalysis, this call sits inside the try, so its failures also
                // return null.
                BraneBex.GetCommand(ref mCmd1);
                // A rejected name returns null, the same result a database error gives.
                if (!IsSafeIdentifier(mId))
                {
                    return null;
                }
                switch (BraneBex.GDatabaseType)
                {
                    case 2:
                    case 4:
                        sb.Remove(0, sb.Length);
                        sb.Append("select empinfo." + mId + " ");
                        sb.Append("from dailyatten inner join empinfo ");
                        sb.Append("on dailyatten.emp_code=empinfo.emp_code ");
                        sb.Append("where 1=1 and dt >= ? and dt <= ? ");
                        // A null mFilter also passes this test, and StringBuilder.Append ignores a
                        // null string, so null behaves like an empty filter.
                        if (mFilter != "")
                        {
                            sb.Append(mFilter);
                        }
                        // Grouping by the single selected column yields distinct values.
                        sb.Append(" group by empinfo." + mId + " ");
                        sb.Append(" order by empinfo." + mId + " ");
                        break;

                    case 3:
                        sb.Remove(0, sb.Length);
                        sb.Append("select empinfo." + mId + " ");
                        // Type 3 uses a comma join with the match in the where clause, which keeps
                        // the same rows as the inner join above.
                        sb.Append("from dailyatten,empinfo ");
                        sb.Append("where dailyatten.emp_code=empinfo.emp_code ");
                        sb.Append("and 1=1 and dt >= ? and dt <= ? ");
                        if (mFilter != "")
                        {
                            sb.Append(mFilter);
                        }
                        sb.Append(" group by empinfo." + mId + " ");
                        sb.Append(" order by empinfo." + mId + " ");
                        break;
                }

                // The text holds exactly two placeholders, so exactly two dates are bound, in
                // order.
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@FrDt1", OleDbType.DBDate);
                mCmd1.Parameters.Add("@ToDt1", OleDbType.DBDate);
                mCmd1.Parameters["@FrDt1"].Value = mFrDt;
                mCmd1.Parameters["@ToDt1"].Value = mToDt;
                mCmd1.CommandText = sb.ToString();
                L_Ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                return L_Ds;
            }
            catch (Exception ex)
            {
                L_Ds = null;
                return null;
            }
        }

        /// <summary>
        /// Pairs each distinct empinfo.mId value in range with the mName column of table mTable,
        /// ordered by that name. The join column must exist under the same name mId in both tables.
        /// For example, mTable dept, mId deptid and mName deptname return empinfo.deptid alongside
        /// dept.deptname.
        /// </summary>
        public DataSet getMaster(DateTime mFrDt, DateTime mToDt, string mTable, string mId, string mName, string mFilter)
        {
            DataSet L_Ds;
            L_Ds = new DataSet();

            sb = new StringBuilder();
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                // All three names are spliced into the text, so each is checked, and any one
                // failing returns null.
                if (!IsSafeIdentifier(mTable) || !IsSafeIdentifier(mId) || !IsSafeIdentifier(mName))
                {
                    return null;
                }
                switch (BraneBex.GDatabaseType)
                {
                    case 2:
                    case 4:
                        sb.Remove(0, sb.Length);
                        sb.Append("select empinfo." + mId + "," + mTable + "." + mName + " ");
                        // The parenthesised join matches empinfo to mTable first, so an employee
                        // whose mId value has no row in mTable drops out.
                        sb.Append("from dailyatten inner join (empinfo inner join " + mTable + " ");
                        sb.Append("on empinfo." + mId + "=" + mTable + "." + mId + ") ");
                        sb.Append("on dailyatten.emp_code=empinfo.emp_code ");
                        sb.Append("where 1=1 and dt >= ? and dt <= ? ");
                        if (mFilter != "")
                        {
                            sb.Append(mFilter);
                        }
                        sb.Append(" group by empinfo." + mId + "," + mTable + "." + mName + " ");
                        // Sorting is by name, so ids come out in name order. Two ids that share a
                        // name both appear because the grouping includes the id.
                        sb.Append(" order by " + mTable + "." + mName + " ");
                        break;

                    case 3:
                        sb.Remove(0, sb.Length);
                        sb.Append("select empinfo." + mId + "," + mTable + "." + mName + " ");
                        sb.Append("from dailyatten,empinfo," + mTable + " ");
                        // Type 3 expresses both joins as where conditions on a comma join, which
                        // filters the same rows.
                        sb.Append("where empinfo." + mId + "=" + mTable + "." + mId + " ");
                        sb.Append("and dailyatten.emp_code=empinfo.emp_code ");
                        sb.Append("and 1=1 and dt >= ? and dt <= ? ");
                        if (mFilter != "")
                        {
                            sb.Append(mFilter);
                        }
                        sb.Append(" group by empinfo." + mId + "," + mTable + "." + mName + " ");
                        sb.Append(" order by " + mTable + "." + mName + " ");
                        break;
                }

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@FrDt1", OleDbType.DBDate);
                mCmd1.Parameters.Add("@ToDt1", OleDbType.DBDate);
                // Values are set by name after both parameters exist, but binding still follows
                // the order they were added.
                mCmd1.Parameters["@FrDt1"].Value = mFrDt;
                mCmd1.Parameters["@ToDt1"].Value = mToDt;
                mCmd1.CommandText = sb.ToString();
                L_Ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                return L_Ds;
            }
            catch (Exception ex)
            {
                L_Ds = null;
                return null;
            }
        }

        /// <summary>
        /// Accepts a letter or underscore followed by letters, digits or underscores, such as
        /// emp_dept2. Null or empty returns false, and "2dept", "empinfo.dept" and names containing
        /// spaces fail, so table-qualified names cannot be passed.
        /// </summary>
        private static bool IsSafeIdentifier(string name)
        {
            return !string.IsNullOrEmpty(name) && Regex.IsMatch(name, "^[A-Za-z_][A-Za-z0-9_]*$");
        }

    }
}
