/*
 * Reads and updates employee attendance data through positional-parameter SQL commands and returns
 * scalar sums, DataTables or a DataSet to callers. Every method fills the shared StringBuilder sb,
 * takes a command from BraneBex.GetCommand into mCmd1 and runs it through objDB. Because each
 * placeholder is a bare '?', parameters must be added in the same order as the placeholders appear
 * in the final SQL text. Filter fragments passed in by callers are spliced into the text as they
 * are, and failures are turned into 0, null or false instead of being rethrown.
 */
using Microsoft.VisualBasic;
using System;
using System.Data;
using System.Data.OleDb;
using System.Text;
using WebConnection;
using PelriZa;
using PelriZa.Interface;
using TorriTix;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;

namespace ValsaRel
{
    
    public partial class DailyAttenInfo
    {

        /// <summary>
        /// Shared by every method of this part of the class; each method starts with a fresh
        /// builder before appending, so no SQL text carries over from one call to the next.
        /// </summary>
        StringBuilder sb = new StringBuilder();

        public int srno { get; set; }
        public int emp_code { get; set; }
        public DateTime Dt { get; set; }
        public string DAType1 { get; set; }
        public string DAType2 { get; set; }
        public string gr_code { get; set; }
        public string br_code { get; set; }
        public string dept { get; set; }
        public decimal AF1 { get; set; }

        /// <summary>
        /// Sums the AF1 column of DailyAtten for one employee over the month that contains dt; for
        /// example, rows of 1.5 and 2 in that range give 3.5.
        /// </summary>
        public decimal SumOfAF1MonthWise(int pEmpCode, DateTime dt)
        {
            DbDataReader mReader = null;
            decimal dSum = 0;
            try
            {
                // The calendar month is the starting range, such as the 1st through the 30th for a
                // 30-day month.
                DateTime mFromDate = new DateTime(dt.Year, dt.Month, 1);
                DateTime mToDate = GlobalFunctions.GetLastDateOfMonth(dt.Month, dt.Year);
                // Both bounds are passed by ref, so whatever GetProcessMonthDate leaves in them is
                // the range the query uses, not necessarily the calendar month.
                GetProcessMonthDate(dt.Month, dt.Year, ref mFromDate, ref mToDate, false);
                sb = new StringBuilder();
                BraneBex.GetCommand(ref mCmd1);
                sb.Append(" SELECT SUM(AF1) AS TotalAF1 ");
                sb.Append(" FROM DailyAtten ");
                sb.Append(" WHERE emp_code=? AND  dt>=? AND dt<=? ");

                mCmd1.CommandText = sb.ToString();
                // Parameters are added in the order of the three '?' placeholders: employee code,
                // then from-date, then to-date.
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@mEmpCode", OleDbType.Integer);
                mCmd1.Parameters.Add("@FromDate", OleDbType.DBDate);
                mCmd1.Parameters.Add("@ToDate", OleDbType.DBDate);

                mCmd1.Parameters["@mEmpCode"].Value = pEmpCode;
                mCmd1.Parameters["@FromDate"].Value = mFromDate;
                mCmd1.Parameters["@ToDate"].Value = mToDate;

                mReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if ((mReader != null))
                {
                    if (mReader.HasRows)
                    {
                        while (mReader.Read())
                        {
                            // SUM always yields one row; with no matching rows it is NULL, which
                            // becomes an empty string, Val gives 0 and the result stays 0.
                            dSum = Convert.ToDecimal(Conversion.Val(mReader["TotalAF1"] + ""));
                        }
                    }
                    // Closing here frees the reader on the normal path; the finally block only
                    // closes it again if it is still open after an exception.
                    mReader.Close();
                }
                return dSum;
            }
            catch (Exception exp)
            {
                this.ex = exp;
                // The exception is kept in ex and 0 is returned, so an error cannot be told apart
                // from a month whose sum really is zero.
                return 0;
            }
            finally
            {
                if ((mReader != null))
                {
                    if (!mReader.IsClosed)
                    {
                        mReader.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Returns the raw punch rows (Attendence joined to EmpInfo) between two dates, optionally
        /// limited to one In_Out flag and, for an approver, to the employees under that approver,
        /// sorted by ticket code, date and entry time.
        /// </summary>
        public DataTable EmpListForXFlag(DateTime pFromDate, DateTime pToDate, string pFilterCond, string pFlag, string strEmpStatus = "", string pCalfrom = "", string pAprCode = "")
        {
            try
            {
                DataTable dt = null;
                sb = new StringBuilder();
                BraneBex.GetCommand(ref mCmd1);

                sb.Append(" SELECT Attendence.SrNo,EmpInfo.Emp_Code, Emp_T_Code, Emp_Name,Dt,Entry_Time, In_Out ");
                sb.Append(" FROM EmpInfo INNER JOIN Attendence ");
                sb.Append(" ON EmpInfo.Emp_Code=Attendence.Emp_Code ");
                sb.Append(" WHERE dt>=? AND dt<=? ");
                // pFilterCond goes in as SQL text with no parameters of its own, so it must not
                // contain '?' placeholders or the positional binding below would shift.
                sb.Append(pFilterCond);
                // The hod case keeps only employees whose workflow approver is pAprCode for the
                // attendance module, skipping approval level 1.
                if (pCalfrom == "hod")
                {
                    sb.Append(" and empinfo.emp_code in ( ");
                    sb.Append(" Select WorkFlow_EmpInfo.Emp_Code FROM WorkFlow_EmpInfo, WorkFlow_Rule ");
                    sb.Append(" Where WorkFlow_EmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
                    sb.Append(" And WorkFlow_EmpInfo.Apr_Emp_Code=? ");
                    sb.Append(" And WorkFlow_Rule.WorkModule_ID= ");
                    sb.Append(((int)SpineWorkFlow.WorkFlowRules.Modules.Attendance));
                    sb.Append(" and WorkFlow_EmpInfo.Apr_level_id <> 1 ");
                    sb.Append(" ) ");
                }
                // An empty flag or "All" adds no In_Out filter; any other value, such as "X",
                // keeps only rows with that flag.
                if ((pFlag != "" & pFlag != "All"))
                {
                    sb.Append(" AND  In_Out=? ");
                }
                // Parameter order mirrors the placeholder order built above: from-date, to-date,
                // then the approver code if hod, then the In_Out flag if filtered.
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@FromDate", OleDbType.DBDate).Value = pFromDate;
                mCmd1.Parameters.Add("@ToDate", OleDbType.DBDate).Value = pToDate;
                if (pCalfrom == "hod")
                {
                    // Val turns a non-numeric approver code into 0 rather than throwing.
                    mCmd1.Parameters.Add("@AprEmpCode", OleDbType.Integer).Value = Convert.ToInt32(Conversion.Val(pAprCode));
                }
                if ((pFlag != "" & pFlag != "All"))
                {
                    // A null pFlag still passes the test above, so the filter is added and bound
                    // to DBNull.
                    mCmd1.Parameters.Add("@InOut", OleDbType.VarChar).Value = (object)pFlag ?? DBNull.Value;
                }
                // Called after the other placeholders are bound and before ORDER BY, so any status
                // condition and parameter it adds come last in both the text and the parameter
                // list.
                GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");
                sb.Append(" ORDER BY Emp_T_Code, Dt, Entry_Time ");
                mCmd1.CommandText = sb.ToString();
                dt = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                return dt;
            }
            catch (Exception Exp)
            {
                ex = Exp;
                // The exception is kept in ex and null is returned, so callers must check for null
                // before using the table.
                return null;
            }
        }

        //' /// <summary>
        //' /// Update OriIn_out and In_Out Fields from Attendence Table
        //' /// </summary>
        public bool UpdateXFlag(string SrNos, string action)
        {
            // Marks a comma-separated list of Attendence SrNo values with the X flag, saving each
            // row's In_Out in OriIn_Out first, or resets them by restoring In_Out from OriIn_Out;
            // all steps run in one transaction.
            try
            {
                sb = new StringBuilder();
                BraneBex.GetCommand(ref mCmd1);
                string strOriginal = "";
                string strX = "";
                string stridX = "";
                string statReset = "";

                if (SrNos != null)
                {
                    // Every character other than a digit or comma is removed before the list is
                    // spliced into the IN clause, so "12, 15;" becomes "12,15".
                    SrNos = new string(SrNos.Where(c => char.IsDigit(c) || c == ',').ToArray());
                }

                // For XFlag the first update saves In_Out into OriIn_Out only for rows not already
                // X, so marking a row twice keeps its first saved value.
                if (action == "XFlag")
                {
                    strOriginal = "OriIn_Out = In_Out";
                    strX = "In_Out = 'X'";
                    stridX = " AND In_Out <> 'X' ";
                }
                else if (action == "Reset")
                {
                    // For Reset the first update restores In_Out only for rows still flagged X
                    // that have a saved original; the second update then clears OriIn_Out on every
                    // listed row.
                    strOriginal = "In_Out = OriIn_Out";
                    strX = "OriIn_Out = NULL";
                    stridX = " AND OriIn_Out IS NOT NULL ";
                    statReset = " AND In_Out = 'X' ";
                }
                else
                {
                    // Any other action returns before a transaction is begun or any SQL runs.
                    return false;
                }

                sb.Append(" UPDATE Attendence SET ");
                sb.Append(strOriginal);
                sb.Append(" WHERE SrNo IN (");
                sb.Append(SrNos);
                sb.Append(") ");
                // The guard must apply to the first update, because the second one would otherwise
                // change the rows it checks.
                sb.Append(stridX);
                if (action == "Reset")
                {
                        sb.Append(statReset);
                    }
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                // The first and second updates share this transaction, so they commit or roll back
                // together; a row cannot end up with In_Out set to X and no saved original.
                objDB.BeginTrans();
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                sb.Clear();

                // Runs after the save or restore, with no extra condition, so every listed row is
                // set: In_Out becomes 'X' on XFlag, and OriIn_Out becomes NULL on Reset.
                sb.Append(" UPDATE Attendence SET ");
                sb.Append(strX);
                sb.Append(" WHERE SrNo IN (");
                sb.Append(SrNos);
                sb.Append(")");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                // Errors in this extra Reset step are swallowed, so it never stops the commit of
                // the two updates above.
                try
                {
                    if ((action == "Reset"))
                    {
                        sb.Clear();

                        // After a reset, rows whose In_Out is 'Y' and whose OriIn_Out was just
                        // cleared get an original taken from LocationStatusList: InOutFlag 1
                        // becomes 'I', any other value 'O'.
                        if ((BraneBex.GDatabaseType == (int)BraneBex.GetDatabaseType.SqlServer))
                        {
                            sb.Append(" Update	Attendence Set OriIn_out = Case When  LocationStatusList.InOutFlag = 1 Then 'I' Else 'O' End  ");
                            sb.Append(" From	Attendence ");
                            sb.Append(" Inner Join LocationStatusList On LocationStatusList.SrNo = Attendence.srno ");
                            sb.Append(" And LocationStatusList.emp_code = Attendence.emp_code And LocationStatusList.EntryDt = Attendence.Dt ");
                            sb.Append(" Where Attendence.In_Out = 'Y' And Attendence.OriIn_out Is Null ");
                            sb.Append(" And Attendence.SrNo IN (");
                            sb.Append(SrNos);
                            sb.Append(")");
                        }
                        else if ((BraneBex.GDatabaseType == (int)BraneBex.GetDatabaseType.MsAccess))
                        {
                            // The same rule is written as a correlated subquery for Access; on any
                            // other database type sb stays empty and the resulting failure is
                            // caught by the inner catch.
                            sb.Append(" Update	Attendence Set OriIn_out = (Select Case When  LocationStatusList.InOutFlag = 1 Then 'I' Else 'O' End A  ");
                            sb.Append(" From	LocationStatusList  ");
                            sb.Append(" Where LocationStatusList.SrNo = Attendence.srno   ");
                            sb.Append(" And LocationStatusList.emp_code = Attendence.emp_code And LocationStatusList.EntryDt = Attendence.Dt ) ");
                            sb.Append(" Where Attendence.In_Out = 'Y' And Attendence.OriIn_out Is Null ");
                            sb.Append(" And Attendence.SrNo IN (");
                            sb.Append(SrNos);
                            sb.Append(")");
                        }
                            mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                    }
                }
                catch (Exception)
                {
                }
                // Reached only when the first two updates succeeded; the optional third step has
                // already been committed or ignored by then.
                objDB.CommitTrans();
                return true;
            }
            catch (Exception Exp)
            {
                // Any failure in the first two updates undoes them both, keeps the exception in ex
                // and reports false.
                objDB.RollbackTrans();
                ex = Exp;
                return false;
            }
        }

        //' /// <summary>
        //' /// DailyAttendanceSummary Report
        //' /// </summary>
        public DataTable DaywiseAttendanceSummaryReport(string BasedOnTable, string BasedOnFieldId, string BasedOnEmpInfoFieldId, string BasedOnFieldName, string ForDate, string FilterCond, string ShiftID, string Gender, string EmpStatus)
        {
            // Builds a headcount summary for one date, optionally grouped by a field of a joined
            // master table, giving total, present and absent counts split by sex and with columns
            // shaped by Gender.
            try
            {
                DataTable dt = new DataTable();
                BraneBex.GetCommand(ref mCmd1);
                string strHaving = "";
                mCmd1.Parameters.Clear();

                sb = new StringBuilder();
                sb.Append("SELECT ");
                if ((BasedOnFieldName != ""))
                {
                    sb.Append(BasedOnFieldName);
                    sb.Append(" AS BasedOn, ");
                }

                // With Gender "A" every sex gets its own columns, and the HAVING test uses the
                // plain employee count.
                if ((Gender == "A"))
                {
                    sb.Append(" SUM(Case  When sex ='M' Then 1 else 0 End) AS Male_S, ");
                    sb.Append(" SUM(Case  When sex ='F' Then 1 else 0 End) AS Female_S, ");
                    sb.Append(" SUM(Case  When sex = 'O' Then 1 else 0 End) AS Other_S, ");
                    sb.Append(" COUNT(empinfo.emp_code) as Total_S, ");
                    strHaving = " COUNT(empinfo.emp_code) ";

                    // A row counts as present when either DAType1 or DAType2 is one of DP, OD, PHP
                    // or WOP.
                    sb.Append(" SUM(Case  When sex ='M' AND (DAType1='DP' OR DAType1='OD' OR DAType2='DP' OR DAType2='OD' OR DAType1='PHP' OR DAType1='WOP'");
                    sb.Append(" OR DAType2='PHP' OR DAType2='WOP')  Then 1 else 0 End) AS Male_P, ");
                    sb.Append(" SUM(Case  When sex ='F' AND (DAType1='DP' OR DAType1='OD' OR  DAType2='DP' OR DAType2='OD' OR DAType1='PHP' OR DAType1='WOP'");
                    sb.Append(" OR DAType2='PHP' OR DAType2='WOP')  Then 1 else 0 End) AS Female_P, ");
                    sb.Append(" SUM(Case  When sex = 'O' AND(DAType1 = 'DP' OR DAType1 = 'OD' OR  DAType2 = 'DP' OR DAType2 = 'OD' OR DAType1='PHP' OR DAType1='WOP'");
                    sb.Append(" OR DAType2='PHP' OR DAType2='WOP') Then 1 else 0 End) AS Other_P, ");
                    sb.Append(" SUM(Case  When (DAType1='DP' OR DAType1='OD' OR DAType2='DP' OR DAType2='OD' OR DAType1='PHP' OR DAType1='WOP' OR DAType2='PHP' OR DAType2='WOP')  Then 1 else 0 End) AS Total_P,");


                    // Absent is total minus present; for example, 10 male rows of which 7 carry a
                    // present code give Male_S 10, Male_P 7 and Male_A 3.
                    sb.Append(" (SUM(Case  When sex ='M' Then 1 else 0 End) -  ");
                    sb.Append(" SUM(Case  When sex ='M' AND (DAType1='DP' OR DAType1='OD' OR DAType2='DP' OR DAType2='OD' OR DAType1='PHP' OR DAType1='WOP' OR DAType2='PHP' OR DAType2='WOP')  Then 1 else 0 End)) AS Male_A,");
                    sb.Append(" (SUM(Case  When sex ='F' Then 1 else 0 End) -  ");
                    sb.Append(" SUM(Case  When sex ='F' AND (DAType1='DP' OR DAType1='OD' OR  DAType2='DP' OR DAType2='OD' OR DAType1='PHP' OR DAType1='WOP' OR DAType2='PHP' OR DAType2='WOP') Then 1 else 0 End)) AS Female_A, ");
                    sb.Append(" (SUM(Case  When sex = 'O' Then 1 else 0 End) - ");
                    sb.Append(" SUM(Case  When sex = 'O' AND(DAType1 = 'DP' OR DAType1 = 'OD' OR  DAType2 = 'DP' OR DAType2 = 'OD' OR DAType1='PHP' OR DAType1='WOP' OR DAType2='PHP' OR DAType2='WOP') Then 1 else 0 End)) AS Other_A, ");
                    sb.Append(" (COUNT(empinfo.emp_code) -  ");
                    sb.Append("(SUM(Case  When (DAType1='DP' OR DAType1='OD' OR DAType2='DP' OR DAType2='OD' OR DAType1='PHP' OR DAType1='WOP' OR DAType2='PHP' OR DAType2='WOP')  Then 1 else 0 End))) Total_A ");
                }
                else if ((Gender == "M"))
                {
                    // For a single sex the other sexes' columns are the constant 0, so the result
                    // keeps the same column names, and Total equals that sex's count.
                    sb.Append(" SUM(Case  When sex ='M' Then 1 else 0 End) AS Male_S, ");
                    sb.Append(" 0 AS Female_S, ");
                    sb.Append(" 0 AS Other_S, ");
                    sb.Append(" SUM(Case  When sex ='M' Then 1 else 0 End) as Total_S, ");
                    strHaving = " SUM(Case  When sex ='M' Then 1 else 0 End) ";

                    sb.Append(" SUM(Case  When sex ='M' AND (DAType1='DP' OR DAType1='OD' OR DAType2='DP' OR DAType2='OD' OR DAType1='PHP' OR DAType1='WOP'");
                    sb.Append(" OR DAType2='PHP' OR DAType2='WOP')  Then 1 else 0 End) AS Male_P, ");
                    sb.Append(" 0 AS Female_P, ");
                    sb.Append(" 0 AS Other_P, ");
                    sb.Append(" SUM(Case  When sex ='M' AND (DAType1='DP' OR DAType1='OD' OR DAType2='DP' OR DAType2='OD' OR DAType1='PHP' OR DAType1='WOP' OR DAType2='PHP' OR DAType2='WOP')  Then 1 else 0 End) AS Total_P, ");

                    sb.Append(" (SUM(Case  When sex ='M' Then 1 else 0 End) -  ");
                    sb.Append(" SUM(Case  When sex ='M' AND (DAType1='DP' OR DAType1='OD' OR DAType2='DP' OR DAType2='OD' OR DAType1='PHP' OR DAType1='WOP' OR DAType2='PHP' OR DAType2='WOP')  Then 1 else 0 End)) AS Male_A,");
                    sb.Append(" 0 AS Female_A, ");
                    sb.Append(" 0 AS Other_A, ");
                    sb.Append(" (SUM(Case  When sex ='M' Then 1 else 0 End) -  ");
                    sb.Append(" SUM(Case  When sex ='M' AND (DAType1='DP' OR DAType1='OD' OR DAType2='DP' OR DAType2='OD' OR DAType1='PHP' OR DAType1='WOP' OR DAType2='PHP' OR DAType2='WOP')  Then 1 else 0 End)) AS Total_A ");
                }
                else if ((Gender == "F"))
                {
                    // Columns come out in a different order here than in the other branches, but
                    // with the same names.
                    sb.Append(" 0 AS Male_S, ");
                    sb.Append(" 0 AS Other_S, ");
                    sb.Append(" SUM(Case  When sex ='F' Then 1 else 0 End) AS Female_S, ");
                    sb.Append(" SUM(Case  When sex ='F' Then 1 else 0 End) as Total_S, ");
                    strHaving = " SUM(Case  When sex ='F' Then 1 else 0 End) ";

                    sb.Append(" 0 AS Male_P, ");
                    sb.Append(" 0 AS Other_P, ");
                    sb.Append(" SUM(Case  When sex ='F' AND (DAType1='DP' OR DAType1='OD' OR  DAType2='DP' OR DAType2='OD' OR DAType1='PHP' OR DAType1='WOP' OR DAType2='PHP' OR DAType2='WOP') Then 1 else 0 End) AS Female_P, ");
                    sb.Append(" SUM(Case  When sex ='F' AND (DAType1='DP' OR DAType1='OD' OR  DAType2='DP' OR DAType2='OD' OR DAType1='PHP' OR DAType1='WOP' OR DAType2='PHP' OR DAType2='WOP') Then 1 else 0 End) AS Total_P, ");

                    sb.Append(" 0 AS Male_A, ");
                    sb.Append(" 0 AS Other_A, ");
                    sb.Append(" (SUM(Case  When sex ='F' Then 1 else 0 End) -  ");
                    sb.Append(" SUM(Case  When sex ='F' AND (DAType1='DP' OR DAType1='OD' OR  DAType2='DP' OR DAType2='OD' OR DAType2='OD' OR DAType1='PHP' OR DAType1='WOP' OR DAType2='PHP' OR DAType2='WOP') Then 1 else 0 End)) AS Female_A, ");
                    sb.Append(" (SUM(Case  When sex ='F' Then 1 else 0 End) -  ");
                    sb.Append(" SUM(Case  When sex ='F' AND (DAType1='DP' OR DAType1='OD' OR  DAType2='DP' OR DAType2='OD' OR DAType2='OD' OR DAType1='PHP' OR DAType1='WOP' OR DAType2='PHP' OR DAType2='WOP') Then 1 else 0 End)) AS Total_A ");
                }
                else if ((Gender == "O"))
                {
                    sb.Append(" 0 AS Male_S, ");
                    sb.Append(" 0 AS Female_S, ");
                    sb.Append(" SUM(Case  When sex ='O' Then 1 else 0 End) AS Other_S, ");
                    sb.Append(" SUM(Case  When sex ='O' Then 1 else 0 End) as Total_S, ");
                    strHaving = " SUM(Case  When sex ='O' Then 1 else 0 End) ";

                    sb.Append(" 0 AS Male_P, ");
                    sb.Append(" 0 AS Female_P, ");
                    sb.Append(" SUM(Case  When sex ='O' AND (DAType1='DP' OR DAType1='OD' OR  DAType2='DP' OR DAType2='OD' OR DAType1='PHP' OR DAType1='WOP' OR DAType2='PHP' OR DAType2='WOP') Then 1 else 0 End) AS Other_P, ");
                    sb.Append(" SUM(Case  When sex ='O' AND (DAType1='DP' OR DAType1='OD' OR  DAType2='DP' OR DAType2='OD' OR DAType1='PHP' OR DAType1='WOP' OR DAType2='PHP' OR DAType2='WOP') Then 1 else 0 End) AS Total_P, ");

                    sb.Append(" 0 AS Male_A, ");
                    sb.Append(" 0 AS Female_A, ");
                    sb.Append(" (SUM(Case  When sex ='O' Then 1 else 0 End) -  ");
                    sb.Append(" SUM(Case  When sex ='O' AND (DAType1='DP' OR DAType1='OD' OR  DAType2='DP' OR DAType2='OD' OR DAType1='PHP' OR DAType1='WOP' OR DAType2='PHP' OR DAType2='WOP') Then 1 else 0 End)) AS Other_A, ");
                    sb.Append(" (SUM(Case  When sex ='O' Then 1 else 0 End) -  ");
                    sb.Append(" SUM(Case  When sex ='O' AND (DAType1='DP' OR DAType1='OD' OR  DAType2='DP' OR DAType2='OD' OR DAType1='PHP' OR DAType1='WOP' OR DAType2='PHP' OR DAType2='WOP') Then 1 else 0 End)) AS Total_A ");
                }

                // The LEFT JOIN keeps employees who have no DailyAtten row for the date; they add
                // to the _S totals but never to _P, so they count as absent.
                sb.Append(" FROM empinfo  LEFT JOIN DailyAtten  ");
                sb.Append(" ON empinfo.emp_code = DailyAtten.emp_code ");
                // The date sits in the ON clause so it limits joined rows without dropping
                // employees; with no date, every DailyAtten row of an employee joins and rows are
                // counted instead of employees.
                if (ForDate.Trim() != "")
                {
                    sb.Append(" AND Dt = ?  ");
                    mCmd1.Parameters.Add("@Dt", OleDbType.Date).Value = Convert.ToDateTime(ForDate);
                }

                // The joined table and its key names are spliced in as text, and BasedOnFieldName
                // must come from that table or empinfo.
                if ((BasedOnTable != ""))
                {
                    sb.Append(" INNER JOIN ");
                    sb.Append(BasedOnTable);
                    sb.Append(" ON ");
                    sb.Append(BasedOnEmpInfoFieldId);
                    sb.Append("=");
                    sb.Append(BasedOnFieldId);
                }
                sb.Append(" WHERE 1 = 1 ");
                // With a shift given, employees with no DailyAtten row have a NULL ShiftID and
                // drop out of the count; Val treats a non-numeric or empty ShiftID as 0, meaning
                // no shift filter.
                if ((Conversion.Val(ShiftID) != 0))
                {
                    sb.Append(" AND DailyAtten.ShiftID=? ");
                    mCmd1.Parameters.Add("@ShiftID", OleDbType.Integer).Value = Convert.ToInt32(ShiftID);
                }

                // Status "1" keeps employees joined on or before today whose leaving date is today
                // or later; "2" keeps those whose leaving date is today or earlier; any other
                // value adds no status filter.
                if (EmpStatus == "1")
                {
                    sb.Append(" AND empinfo.do_left >= ? and empinfo.do_join <= ? ");
                    mCmd1.Parameters.Add("@do_left", OleDbType.DBDate).Value = DateTime.Today.Date;
                    mCmd1.Parameters.Add("@do_join", OleDbType.DBDate).Value = DateTime.Today.Date;
                }
                else if (EmpStatus == "2")
                {
                    sb.Append(" AND empinfo.do_left <= ? ");
                    mCmd1.Parameters.Add("@do_left", OleDbType.DBDate).Value = DateTime.Today.Date;
                }
                // FilterCond is appended after the bound conditions and adds no parameters, so it
                // must not contain placeholders.
                sb.Append( FilterCond );

                if ((BasedOnFieldName != ""))
                {
                    sb.Append(" GROUP BY ");
                    sb.Append(BasedOnFieldName);
                }
                // Groups with zero headcount for the chosen sex are dropped; with no grouping
                // field the whole result is one group and one row, and a Gender outside A, M, F
                // and O leaves the HAVING clause incomplete, so the query fails and null is
                // returned.
                sb.Append(" HAVING ");
                sb.Append(strHaving);
                sb.Append(" <> 0 ");
                if ((BasedOnFieldName != ""))
                {
                    sb.Append(" ORDER BY ");
                    sb.Append(BasedOnFieldName);
                }

                mCmd1.CommandText = sb.ToString();
                dt = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                return dt;
            }
            catch (Exception)
            {
                // Errors, including a ForDate that Convert.ToDateTime cannot parse, give null and
                // the exception is not kept.
                return null;
            }
        }

        public DataSet GetEmployeeDetailsForUtility(DateTime TodaysDate, string strfilterCondition = "")
        {
            try
            {
                //'''Following DataTable Contains all the records whose attendance, leave and or On - Duty
                //'''has not been transferred into the DailyAtten Table
                DataSet mDataSet = new DataSet();
                DataTable dtDailyAtten = null;
                DataTable dtLeaveTrans = null;
                BraneBex.GetCommand(ref mCmd1);

                sb = new StringBuilder();
                sb.Remove(0, sb.Length);
                sb.Append(" SELECT empinfo.emp_name,empinfo.br_code,divisionmaster.divisionName ");
                // Blank leave columns give this table the same column names, in the same order, as
                // the leave table built below.
                sb.Append(" ,'' as fromdate, '' as todate,'' as AppStatus, '' as leaveType, '' AS AppType, '' as AppDay ");
                sb.Append(" ,empinfo.emp_t_code, empinfo.gr_code, DesigMaster.DesigName, EmpUnit.UnitName ,empinfo.dept, EmpCategory.categoryname ");
                sb.Append(" FROM empinfo Left JOIN divisionmaster ");
                sb.Append(" ON empinfo.divisionid= divisionmaster.divisionid ");
                sb.Append(" left join empgrade ON empinfo.gr_code = empgrade.grade ");
                sb.Append(" left join EmpUnit ON empinfo.UnitID = EmpUnit.UnitID ");
                sb.Append(" left join empdept ON empinfo.DeptId = empdept.DeptId ");
                sb.Append(" left join DesigMaster ON empinfo.DesigId = DesigMaster.DesigId ");
                sb.Append(" left join EmpCategory ON empinfo.CategoryID = EmpCategory.CategoryID ");
                sb.Append(" WHERE 1=1  ");
                // An employee with any DailyAtten row for the date is left out, whatever that row
                // holds.
                sb.Append(" AND empinfo.emp_code NOT IN ");
                sb.Append(" (SELECT emp_code FROM dailyatten WHERE dt=?) ");

                // This call comes before Parameters.Clear, so any parameter it might add is
                // discarded; only its SQL text, if any, survives to this point.
                GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, "1", "empinfo", "");

                sb.Append(strfilterCondition);
                sb.Append(" order by emp_name ");

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@dt", OleDbType.DBDate);
                mCmd1.Parameters["@dt"].Value = TodaysDate;

                // Called after @dt is bound with a final argument of "1", so any status parameters
                // it adds follow @dt, matching the order of the placeholders in the text.
                GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, "1", "empinfo", "1");

                mCmd1.CommandText = sb.ToString();
                dtDailyAtten = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                // The table names let callers find each table in the returned DataSet by name.
                dtDailyAtten.TableName = "DTFromDailyAtten";

                sb.Remove(0, sb.Length);
                sb.Append(" SELECT empinfo.emp_name,empinfo.br_code,divisionmaster.divisionName, ");
                sb.Append(" leavetrans.fromdate, leavetrans.todate,leavetrans.AppStatus,leavetrans.leaveType, leavetrans.UserAppType AS AppType ");
                sb.Append(" ,leavetrans.AppDay ,empinfo.emp_t_code, empinfo.gr_code, DesigMaster.DesigName, ");
                sb.Append(" EmpUnit.UnitName ,empinfo.dept, EmpCategory.categoryname ");
                sb.Append(" FROM leavetrans INNER JOIN empinfo ");
                sb.Append(" ON leavetrans.emp_code=empinfo.emp_code Left JOIN divisionmaster ");
                sb.Append(" ON divisionmaster.divisionid=empinfo.divisionid ");
                sb.Append(" left join empgrade ON empinfo.gr_code = empgrade.grade ");
                sb.Append(" left join EmpUnit ON empinfo.UnitID = EmpUnit.UnitID ");
                sb.Append(" left join empdept ON empinfo.DeptId = empdept.DeptId ");
                sb.Append(" left join DesigMaster ON empinfo.DesigId = DesigMaster.DesigId ");
                sb.Append(" left join EmpCategory ON empinfo.CategoryID = EmpCategory.CategoryID ");
                sb.Append(" WHERE 1=1 ");
                sb.Append(" And (leavetrans.AppStatus='I' or leavetrans.AppStatus='A') AND LeaveTrans.RefTransNo IS NULL  ");
                // Both bounds take the same date, so a leave from day 3 to day 5 appears for day 4
                // and also for days 3 and 5, but not for day 6.
                sb.Append(" And leavetrans.fromdate<=? and leavetrans.todate>=? ");
                GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, "1", "empinfo", "");
                sb.Append(strfilterCondition);
                sb.Append(" order by emp_name ");
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@FromDate", OleDbType.DBDate);
                mCmd1.Parameters.Add("@ToDate", OleDbType.DBDate);

                mCmd1.Parameters["@FromDate"].Value = TodaysDate;

                mCmd1.Parameters["@ToDate"].Value = TodaysDate;
                GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, "1", "empinfo", "1");
                mCmd1.CommandText = sb.ToString();
                dtLeaveTrans = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                dtLeaveTrans.TableName = "DTFromLeaveTrans";
                // The tables are added only after both queries have succeeded, so a caller never
                // gets a DataSet holding just one of them.
                mDataSet.Tables.Add(dtDailyAtten);
                mDataSet.Tables.Add(dtLeaveTrans);
                return mDataSet;
            }
            catch (Exception)
            {
                // Any failure in either query gives null and the exception is not kept.
                return null;
            }
        }
    }
}
