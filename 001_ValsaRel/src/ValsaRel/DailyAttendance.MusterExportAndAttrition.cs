/*
 * Reads short-leave, mobile punch and attendance log data, builds a man-day, man-hour and overtime
 * summary, and produces yearly and five-year headcount movement tables. It also copies muster rows
 * into a table named tblDailyAttenExport, which it drops and re-creates on each push. Every method
 * reuses the shared sb and mCmd1 and adds its OleDb parameters in the order of the ? placeholders.
 * Results are read through objDB, usually wrapped by GlobalFunctions.getDataTable. The attrition
 * reports also read the session keys RestrictALL and AllowALL and append them to every count
 * subquery when both are present.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using Microsoft.VisualBasic;

using SpineWorkFlow;
using PelriZa.Interface;
using PelriZa;
using WebConnection;


namespace ValsaRel
{ 
    public partial class DailyAttendance
    {
        /// <summary>
        /// Returns approved (AppStatus 'A') short-leave rows for one employee, date and shift.
        /// Leave_Minutes is summed within each group of leave type and from/to times, so two
        /// approved requests with the same times yield one row with their minutes added together.
        /// </summary>
        public DataTable GetShortLeaveForRecalc(int shEmp_Code, DateTime req_Date, int shift_ID)
        {
            try
            {
                DataTable dt = null;
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append(" SELECT Emp_Code, Req_Date, LeaveReqType, Sum(Leave_Minutes) Lve_Minutes, ");
                sb.Append(" Leave_FromTime, Leave_ToTime, Shift_ID, AppStatus ");
                sb.Append(" FROM ShortLeaveTrans ");
                sb.Append(" WHERE AppStatus = 'A' AND Emp_Code = ? AND Req_Date = ? AND Shift_ID = ? ");                
                sb.Append(" GROUP BY Emp_Code, Req_Date, LeaveReqType, Leave_FromTime, Leave_ToTime, Shift_ID, AppStatus ");
                mCmd1.Parameters.Clear();
                // The parameter order must match the WHERE clause: employee, date, then shift.
                mCmd1.Parameters.Add("@Emp_Code", OleDbType.Integer).Value = shEmp_Code;
                mCmd1.Parameters.Add("@Req_Date", OleDbType.Date).Value = req_Date;
                mCmd1.Parameters.Add("@Shift_ID", OleDbType.Integer).Value = shift_ID;
                mCmd1.CommandText = sb.ToString();
                dt = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, (OleDbParameterCollection)(mCmd1.Parameters)));
                return dt;
            }
            catch (Exception ex)
            {
                
                // Any failure returns null, so an empty DataTable means the query found nothing,
                // while null means it failed.
                return null;
            }
        }

        /// <summary>
        /// Returns the emp_code values whose EmpUserLogin.IsMobileMarkInOut equals the given value.
        /// </summary>
        public DataTable getEmpwithMarkINOut(int IsMarkInOutVal)
        {
            DataTable dt = null;
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                mCmd1.Parameters.Clear();
                sb = new StringBuilder();
                sb.Append(" SELECT emp_code FROM EmpUserLogin WHERE IsMobileMarkInOut = ? ");                
                mCmd1.Parameters.Add("@MarkinVal", OleDbType.Integer).Value = IsMarkInOutVal;
                mCmd1.CommandText = sb.ToString();
                dt = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, (OleDbParameterCollection)(mCmd1.Parameters)));
                return dt;
            }
            catch (Exception ex)
            {
                
                return null;
            }
        }

        /// <summary>
        /// Returns a DataSet with one table, IPList, that holds each distinct UserIPAdd found in
        /// the attendance log, in sorted order.
        /// </summary>
        public DataSet FillUserIPAddress()
        {
            DataSet dsIPList = new DataSet();
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                
                sb.Append(" SELECT DISTINCT UserIPAdd FROM attendence ");
                sb.Append(" WHERE UserIPAdd IS NOT NULL ");
                // Only SQL Server, Access and MySQL also exclude empty strings. Other database
                // types exclude only NULL values.
                switch (WebConnection.BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                    case (int)BraneBex.GetDatabaseType.MsAccess:
                    case (int)BraneBex.GetDatabaseType.MySQL:
                        sb.Append(" AND UserIPAdd <> '' ");                      
                        break;                    
                }
                sb.Append(" ORDER BY UserIPAdd ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                dsIPList.Tables.Add(TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, (OleDbParameterCollection)(mCmd1.Parameters))));
                // Callers find the list by this table name, so renaming it breaks them.
                dsIPList.Tables[0].TableName = "IPList";
                return dsIPList;
            }
            catch (Exception Ex)
            {
                dsIPList = null;
                return null;
            }
        }

        /// <summary>
        /// Works the same way as FillUserIPAddress, but for UserMacName, and names the result table
        /// MachineList.
        /// </summary>
        public DataSet FillUserMachineName()
        {
            DataSet dsMachinelist = new DataSet();
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append(" SELECT DISTINCT UserMacName FROM attendence WHERE UserMacName IS NOT NULL ");
                switch (WebConnection.BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                    case (int)BraneBex.GetDatabaseType.MsAccess:
                    case (int)BraneBex.GetDatabaseType.MySQL:
                        sb.Append(" AND UserMacName <> '' ");                      
                        break;                    
                }
                sb.Append(" ORDER BY UserMacName ");
                mCmd1.CommandText = sb.ToString();
                // Unlike FillUserIPAddress, the parameters are not cleared before this call, so
                // whatever the command holds after GetCommand is passed along.
                dsMachinelist.Tables.Add(TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, (OleDbParameterCollection)(mCmd1.Parameters))));
                dsMachinelist.Tables[0].TableName = "MachineList";
                return dsMachinelist;
            }
            catch (Exception Ex)
            {
                dsMachinelist = null;
                return null;
            }
        }

        /// <summary>
        /// Returns rows of (BasedOn value, dt, Head, CNT) for each date in the range. Head is MDW
        /// for summed portion, MH for summed worked hours and OT for summed overtime. BasedOn is
        /// placed as raw SQL in both the select list and the GROUP BY, so it must be a column
        /// expression valid in both places.
        /// </summary>
        public DataTable MasterWiseManDays_OTRpt(string BasedOn, DateTime Frmdt, DateTime ToDt, string filterCodtn)
        {
            try
            {
                DataTable dt = null;
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append(" SELECT ").Append(BasedOn);
                // Only days whose first or second attendance type is one of the listed codes add
                // their portion to the MDW count.
                sb.Append(",dt, 'MDW' as Head, SUM(DailyAtten.portion) as CNT ");
                sb.Append(" from dailyatten ");
                sb.Append(" INNER JOIN empinfo on dailyatten.emp_code = empinfo.emp_code ");
                sb.Append(" LEFT JOIN empgrade on empinfo.gr_code = empgrade.grade ");
                sb.Append(" LEFT JOIN empbranch on  empinfo.br_code = empbranch.branch ");
                sb.Append(" LEFT JOIN empdept on empinfo.dept = empdept.dept ");
                sb.Append(" LEFT JOIN DivisionMaster ON empinfo.divisionId = DivisionMaster.DivisionId ");
                sb.Append(" LEFT JOIN EmpUnit on empinfo.UnitID = EmpUnit.UnitID ");
                sb.Append(" LEFT JOIN EmpCategory on empinfo.CategoryID = EmpCategory.CategoryID ");
                sb.Append(" LEFT JOIN EmpGroup on empinfo.GroupId = EmpGroup.GroupID ");

                sb.Append(" WHERE dt >= ? and dt <= ? ");
                // This type condition appears in the MDW and MH branches only. The OT branch sums
                // overtime for all rows in the date range.
                sb.Append(" and (datype1 in ('DP','CO+','OD','PHP','WOP') or datype2 in ('DP','CO+','OD','PHP','WOP')) ");
                if (filterCodtn != "")
                {
                    sb.Append(filterCodtn);
                }
                // filterCodtn is appended before each GROUP BY, so it must be a WHERE fragment
                // starting with "and". It is repeated once in each of the three branches.
                sb.Append(" Group by ").Append(BasedOn).Append(",dt ");

                // UNION removes duplicate rows, but the Head constant differs in each branch, so
                // rows from different branches never merge.
                sb.Append(" Union ");
                sb.Append(" SELECT ").Append(BasedOn);
                sb.Append(",dt, 'MH' as Head,  ");
                // tothrs is stored as hours.minutes, so each value is turned into minutes, summed,
                // and then written back in the same form. For 7.30 and 1.45: 420+30 and 60+45 give
                // 555 minutes. FLOOR(555/60) is 9, the remainder 555-540 is 15, and 15/100 gives
                // 9.15.
                sb.Append(" ((FLOOR( sum(((FLOOR(tothrs)*60)+((tothrs- FLOOR(tothrs))*100)))/60))+((sum(((FLOOR(tothrs)*60)+((tothrs- FLOOR(tothrs))*100))) ");
                sb.Append(" - (FLOOR(sum(((FLOOR(tothrs) * 60) + ((tothrs - FLOOR(tothrs)) * 100))) / 60) * 60)) / 100)) AS CNT ");
                sb.Append(" from dailyatten ");
                sb.Append(" INNER JOIN empinfo on dailyatten.emp_code = empinfo.emp_code ");
                sb.Append(" LEFT JOIN empgrade on empinfo.gr_code = empgrade.grade ");
                sb.Append(" LEFT JOIN empbranch on  empinfo.br_code = empbranch.branch ");
                sb.Append(" LEFT JOIN empdept on empinfo.dept = empdept.dept ");
                sb.Append(" LEFT JOIN DivisionMaster ON empinfo.divisionId = DivisionMaster.DivisionId ");
                sb.Append(" LEFT JOIN EmpUnit on empinfo.UnitID = EmpUnit.UnitID ");
                sb.Append(" LEFT JOIN EmpCategory on empinfo.CategoryID = EmpCategory.CategoryID ");
                sb.Append(" LEFT JOIN EmpGroup on empinfo.GroupId = EmpGroup.GroupID ");

                sb.Append(" WHERE dt >= ? and dt <= ? ");
                sb.Append(" and (datype1 in ('DP','CO+','OD','PHP','WOP') or datype2 in ('DP','CO+','OD','PHP','WOP')) ");
                if (filterCodtn != "")
                {
                    sb.Append(filterCodtn);
                }
                sb.Append(" Group by ").Append(BasedOn).Append(",dt ");

                sb.Append(" Union ");
                sb.Append(" SELECT ").Append(BasedOn);
                sb.Append(",dt ,'OT' as Head, SUM(OTHRS) as CNT ");
                sb.Append(" from dailyatten ");
                sb.Append(" INNER JOIN empinfo on dailyatten.emp_code = empinfo.emp_code ");
                sb.Append(" LEFT JOIN empgrade on empinfo.gr_code = empgrade.grade ");
                sb.Append(" LEFT JOIN empbranch on  empinfo.br_code = empbranch.branch ");
                sb.Append(" LEFT JOIN empdept on empinfo.dept = empdept.dept ");
                sb.Append(" LEFT JOIN DivisionMaster ON empinfo.divisionId = DivisionMaster.DivisionId ");
                sb.Append(" LEFT JOIN EmpUnit on empinfo.UnitID = EmpUnit.UnitID ");
                sb.Append(" LEFT JOIN EmpCategory on empinfo.CategoryID = EmpCategory.CategoryID ");
                sb.Append(" LEFT JOIN EmpGroup on empinfo.GroupId = EmpGroup.GroupID ");
                sb.Append(" WHERE dt >= ? and dt <= ? ");
                if (filterCodtn != "")
                {
                    sb.Append(filterCodtn);
                }
                sb.Append(" Group by ").Append(BasedOn).Append(",dt ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                // Each branch has its own dt range placeholders, so the same two dates are bound
                // three times in branch order: MDW, MH, then OT.
                mCmd1.Parameters.Add("@FromDate", OleDbType.Date).Value = Frmdt;
                mCmd1.Parameters.Add("@ToDate", OleDbType.Date).Value = ToDt;
                mCmd1.Parameters.Add("@FromDate1", OleDbType.Date).Value = Frmdt;
                mCmd1.Parameters.Add("@ToDate1", OleDbType.Date).Value = ToDt;
                mCmd1.Parameters.Add("@FromDate2", OleDbType.Date).Value = Frmdt;
                mCmd1.Parameters.Add("@ToDate2", OleDbType.Date).Value = ToDt;
                
                dt = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, (OleDbParameterCollection)(mCmd1.Parameters)));
                return dt;
            }
            catch (Exception ex)
            { 
                // The message is read but not returned; callers only see null.
                string ss1 = ex.Message; 
                return null;
            }
        }

        /// <summary>
        /// Drops and re-creates tblDailyAttenExport, then inserts every row of dtMusterExport into
        /// it, one INSERT per row. It returns true on success. On failure it returns false and sets
        /// ErrorMessage. A null or empty table still returns true, leaving an empty, newly created
        /// export table.
        /// </summary>
        public bool PushMusterData(DataTable dtMusterExport, ref string ErrorMessage)
        {
            try
            {
                DataTable dt = null;
                sb = new StringBuilder();
                WebConnection.BraneBex.GetCommand(ref mCmd1);

                string strDBServerType = string.Empty;

                // The probe SELECT succeeds only if the table exists. Only then is the DROP
                // issued, and the empty catch lets a first run, where the table is missing, go on
                // to the CREATE.
                sb.Append(" Select * from tblDailyAttenExport WHERE 1=1 ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                try
                {
                    dt = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, (OleDbParameterCollection)(mCmd1.Parameters)));
                    sb.Clear();
                    sb.Append(" DROP TABLE tblDailyAttenExport ");
                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();
                    objDB.ExecNonQuery(mCmd1.CommandText, (System.Data.OleDb.OleDbParameterCollection)(mCmd1.Parameters));
                }
                catch (Exception ex)
                {
                    
                }

                sb.Clear();
                try
                {
                    // Column types are chosen per server. Database types without a case here build
                    // no CREATE text.
                    switch (WebConnection.BraneBex.GDatabaseType)
                    {
                        case (int)BraneBex.GetDatabaseType.SqlServer:
                            strDBServerType = "Sql";
                            sb.Append(" CREATE TABLE dbo.tblDailyAttenExport ( ");
                            sb.Append(" EmployeeCode nvarchar(10), AttendanceDate datetime, InTime smalldatetime, OutTime smalldatetime, ");
                            sb.Append(" TotalWorkingHours money, DAType1 nvarchar(3), DAType2 nvarchar(3), Portion money ) ");
                            break;
                        case (int)BraneBex.GetDatabaseType.Oracle:
                            strDBServerType = "Oracle";
                            sb.Append(" CREATE TABLE tblDailyAttenExport ( ");
                            sb.Append(" EmployeeCode Varchar2(10), AttendanceDate date, InTime date, OutTime date, ");
                            sb.Append(" TotalWorkingHours Number(15,4), DAType1 Varchar2(3), DAType2 Varchar2(3), Portion Number(15,4) ) ");
                            break;                       
                        case (int)BraneBex.GetDatabaseType.MySQL:
                            strDBServerType = "MySql";
                            sb.Append(" CREATE TABLE tblDailyAttenExport ( ");
                            sb.Append(" EmployeeCode varchar(10), AttendanceDate datetime, InTime datetime, OutTime datetime, ");
                            sb.Append(" TotalWorkingHours decimal(19,4), DAType1 varchar(3), DAType2 varchar(3), `Portion` decimal(19,4) ) ");
                            break;
                    }
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        objDB.ExecNonQuery(mCmd1.CommandText, (System.Data.OleDb.OleDbParameterCollection)(mCmd1.Parameters));
                }
                catch (Exception ex)
                {
                    // The message names the detected server type and reports the other side as
                    // Oracle when the source is Sql, and as Sql otherwise.
                    string strDestType = (strDBServerType == "Sql" ? "Oracle" : "Sql");

                    ErrorMessage = "Cannot copy Muster Data, As Source Database is of " + strDBServerType + " and Destination Database is of " + strDestType + ".";
                    return false;
                }

                if (dtMusterExport != null && dtMusterExport.Rows.Count > 0)
                {
                    sb.Clear();
                    sb.Append(" Insert Into tblDailyAttenExport (EmployeeCode, AttendanceDate, InTime, OutTime, ");
                    // The INSERT text is set once before the loop; only the parameters are rebuilt
                    // for each row.
                    sb.Append(" TotalWorkingHours, DAType1, DAType2, tblDailyAttenExport.Portion ) ");
                    sb.Append(" VALUES (?, ?, ?, ?, ?, ?, ?, ? ) ");
                    
                    mCmd1.CommandText = sb.ToString();
                    for (int i = 0; i <= dtMusterExport.Rows.Count - 1; i++)
                    {
                        mCmd1.Parameters.Clear();
                        mCmd1.Parameters.Add("@EmployeeCode", OleDbType.VarChar).Value = Convert.ToString(dtMusterExport.Rows[i]["EmployeeCode"]);
                        mCmd1.Parameters.Add("@AttendanceDate", OleDbType.Date).Value = Convert.ToDateTime(dtMusterExport.Rows[i]["AttendanceDate"]);
                        // An empty or DBNull InTime or OutTime is stored as SQL NULL instead of
                        // going through Convert.ToDateTime.
                        if (Convert.ToString(dtMusterExport.Rows[i]["InTime"]) == "")
                        {
                            mCmd1.Parameters.Add("@InTime", OleDbType.Date);
                            mCmd1.Parameters["@InTime"].IsNullable = true;
                            mCmd1.Parameters["@InTime"].Value = DBNull.Value;
                        }
                        else mCmd1.Parameters.Add("@InTime", OleDbType.Date).Value = Convert.ToDateTime(dtMusterExport.Rows[i]["InTime"]);
                        if (Convert.ToString(dtMusterExport.Rows[i]["OutTime"]) == "")
                        {
                            mCmd1.Parameters.Add("@OutTime", OleDbType.Date);
                            mCmd1.Parameters["@OutTime"].IsNullable = true;
                            mCmd1.Parameters["@OutTime"].Value = DBNull.Value; 
                        }
                        else mCmd1.Parameters.Add("@OutTime", OleDbType.Date).Value = Convert.ToDateTime(dtMusterExport.Rows[i]["OutTime"]);

                        // Conversion.Val reads the leading number in the text and gives 0 when
                        // there is none. For example, "8.5" gives 8.5 and an empty value gives 0.
                        // The result is then narrowed to a single-precision float.
                        mCmd1.Parameters.Add("@TotalWorkingHours", OleDbType.Single).Value = Convert.ToSingle(Conversion.Val(Convert.ToString(dtMusterExport.Rows[i]["TotalWorkingHours"])));
                        mCmd1.Parameters.Add("@DAType1", OleDbType.VarChar).Value = Convert.ToString(dtMusterExport.Rows[i]["DAType1"]);
                        mCmd1.Parameters.Add("@DAType2", OleDbType.VarChar).Value = Convert.ToString(dtMusterExport.Rows[i]["DAType2"]);
                        mCmd1.Parameters.Add("@Portion", OleDbType.Single).Value = Convert.ToSingle(Conversion.Val(Convert.ToString(dtMusterExport.Rows[i]["Portion"])));

                        // Each row is committed as a separate statement. A failure partway leaves
                        // the earlier rows in the table and returns false through the outer catch.
                        objDB.ExecNonQuery(mCmd1.CommandText, (System.Data.OleDb.OleDbParameterCollection)(mCmd1.Parameters));
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage = "Failed to Copy Record(s).";
                string ss1 = ex.Message;
                return false;
            }
        }


        /// <summary>
        /// Returns DailyAttenExportView rows whose AttendanceDate falls within the inclusive range.
        /// A date string that cannot be parsed makes the method return null.
        /// </summary>
        public DataTable GetDailyAttenExportView(string FromDate, string toDate)
        {
            sb = new StringBuilder();
            DataTable dt = new DataTable();
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb.Append(" Select * from DailyAttenExportView where AttendanceDate >= ? and AttendanceDate <= ? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Fromdate", OleDbType.Date);
                mCmd1.Parameters.Add("@ToDate", OleDbType.Date);
                mCmd1.Parameters["@Fromdate"].Value = Convert.ToDateTime(FromDate);
                mCmd1.Parameters["@ToDate"].Value = Convert.ToDateTime(toDate);
                dt = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, (OleDbParameterCollection)(mCmd1.Parameters)));
                return dt;
            }
            catch (Exception ex)
            {
                
                return null;
            }
        }

        /// <summary>
        /// Returns three rows, Opening, Joined and Separation, ordered by OrderBY 1 to 3. Each row
        /// has one column per month of pYear, holding an employee count. Every column is a scalar
        /// subquery, and the outer SELECT DISTINCT over empinfo collapses each branch to one row,
        /// or to none when empinfo is empty.
        /// </summary>
        public DataTable GetAttrAnalysisRptForYear(string pYear, string pFilter)
        {
            sb = new StringBuilder();
            DataTable dt = new DataTable();
            try
            {
                DateTime FromDate = new DateTime(1900, 1, 1);
                DateTime ToDate = new DateTime(1900, 1, 1);
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                mCmd1.Parameters.Clear();
                sb.Append(" select * from ( ");
                sb.Append(" select distinct 'Opening' as Month, ");
                for (int i = 1; i <= 12; i++)
                {
                    // FromDate is the first day of month i. ToDate, set on the next line, is not
                    // used in this loop.
                    FromDate = new DateTime(Convert.ToInt32(pYear), i, 1);
                    ToDate = FromDate.AddDays(-1);
                    sb.Append(" ( select count(Emp_code) from empinfo where do_join <= ?  and do_left >= ? ");
                    if (pFilter != "") { sb.Append(pFilter); }
                    // The session restrictions are added only when both keys are set, and they are
                    // placed inside each count subquery, not on the outer row.
                    if (System.Web.HttpContext.Current.Session["RestrictALL"] != null && System.Web.HttpContext.Current.Session["AllowALL"] != null)
                    {
                        sb.Append(" And ");
                        sb.Append(Convert.ToString(System.Web.HttpContext.Current.Session["RestrictALL"]));
                        sb.Append(" And ");
                        sb.Append(Convert.ToString(System.Web.HttpContext.Current.Session["AllowALL"]));
                    }
                    // The column name is the three-letter month name, a hyphen and the two-digit
                    // year, quoted so the hyphen is allowed.
                    sb.Append(" ) as \"" + FromDate.ToString("MMM") + "-" + FromDate.ToString("yy") + "\" , ");

                    // The Opening count for month i takes employees who joined on or before the
                    // last day of the previous month and whose leaving date is on or after the
                    // first of month i.
                    mCmd1.Parameters.Add("@do_join" + i, OleDbType.Date).Value = FromDate.AddDays(-1);
                    mCmd1.Parameters.Add("@do_left" + i, OleDbType.Date).Value = FromDate;
                }
                sb.Append(" 1 as OrderBY from empinfo  Where 1=1 ");

                sb.Append(" union ");
                sb.Append(" select distinct 'Joined' as Month, ");
                for (int i = 1; i <= 12; i++)
                {
                    FromDate = new DateTime(Convert.ToInt32(pYear), i, 1);
                    // For Joined and Separation, ToDate is the last day of month i, so each count
                    // covers the whole calendar month inclusively.
                    ToDate = FromDate.AddMonths(1).AddDays(-1);
                    sb.Append(" ( select count(Emp_code) from empinfo where do_join >= ? and do_join <= ? ");
                    if (pFilter != "") { sb.Append(pFilter); }
                    if (System.Web.HttpContext.Current.Session["RestrictALL"] != null && System.Web.HttpContext.Current.Session["AllowALL"] != null)
                    {
                        sb.Append(" And ");
                        sb.Append(Convert.ToString(System.Web.HttpContext.Current.Session["RestrictALL"]));
                        sb.Append(" And ");
                        sb.Append(Convert.ToString(System.Web.HttpContext.Current.Session["AllowALL"]));
                    }
                    sb.Append(" ) as \"" + FromDate.ToString("MMM") + "-" + FromDate.ToString("yy") + "\" , ");

                    // The Separation loop below reuses the names @FromDate1 to @FromDate12. OleDb
                    // binds by position, so the values still reach their placeholders in order.
                    mCmd1.Parameters.Add("@FromDate" + i, OleDbType.Date).Value = FromDate;
                    mCmd1.Parameters.Add("@ToDate" + i, OleDbType.Date).Value = ToDate;
                }
                sb.Append(" 2 as OrderBY from empinfo Where 1=1  ");

                sb.Append(" union ");
                sb.Append(" select distinct 'Separation' as Month, ");
                for (int i = 1; i <= 12; i++)
                {
                    FromDate = new DateTime(Convert.ToInt32(pYear), i, 1);
                    ToDate = FromDate.AddMonths(1).AddDays(-1);
                    sb.Append(" ( select count(Emp_code) from empinfo where do_left >= ? and do_left <= ? ");
                    if (pFilter != "") { sb.Append(pFilter); }
                    if (System.Web.HttpContext.Current.Session["RestrictALL"] != null && System.Web.HttpContext.Current.Session["AllowALL"] != null)
                    {
                        sb.Append(" And ");
                        sb.Append(Convert.ToString(System.Web.HttpContext.Current.Session["RestrictALL"]));
                        sb.Append(" And ");
                        sb.Append(Convert.ToString(System.Web.HttpContext.Current.Session["AllowALL"]));
                    }
                    sb.Append(" ) as \"" + FromDate.ToString("MMM") + "-" + FromDate.ToString("yy") + "\" , ");

                    mCmd1.Parameters.Add("@FromDate" + i, OleDbType.Date).Value = FromDate;
                    mCmd1.Parameters.Add("@ToDate" + i, OleDbType.Date).Value = ToDate;
                }
                sb.Append(" 3 as OrderBY from empinfo Where 1=1  ");

                // The outer query wraps the three unioned branches so the ordering can use the
                // OrderBY column.
                sb.Append(" )Closing ");
                sb.Append(" order by OrderBY ");                

                mCmd1.CommandText = sb.ToString();
                dt = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, (OleDbParameterCollection)(mCmd1.Parameters)));
                return dt;
            }
            catch (Exception Ex)
            {
                
                return null;
            }
        }
        /// <summary>
        /// Returns the same Opening, Joined and Separation rows as the yearly report, but with one
        /// column per year from pYear-4 to pYear instead of one per month.
        /// </summary>
        public DataTable GetAttrAnalysisRptfor5Years(string pYear, string pFilter)
        {
            sb = new StringBuilder();
            DataTable dt = new DataTable();
            try
            {
                DateTime FromDate = new DateTime(Convert.ToInt32(pYear), 1, 1);
                DateTime ToDate = new DateTime(Convert.ToInt32(pYear), 12, 31);
                // The start is moved back five years because each loop moves forward one year
                // before it uses the date. The first column is therefore pYear-4 and the last is
                // pYear.
                FromDate = FromDate.AddYears(-5);
                ToDate = ToDate.AddYears(-5);
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                mCmd1.Parameters.Clear();
                sb.Append(" select * from ( ");
                sb.Append(" select distinct 'Opening' as Year, ");
                for (int i = 1; i <= 5; i++)
                {
                    FromDate = new DateTime(FromDate.AddYears(1).Year, 1, 1);
                    ToDate = new DateTime(ToDate.AddYears(1).Year, 12, 31);
                    sb.Append(" ( select count(Emp_code) from empinfo where do_join <= ? and do_left >= ? ");
                    if (pFilter != "") { sb.Append(pFilter); }
                    if (System.Web.HttpContext.Current.Session["RestrictALL"] != null && System.Web.HttpContext.Current.Session["AllowALL"] != null)
                    {
                        sb.Append(" And ");
                        sb.Append(Convert.ToString(System.Web.HttpContext.Current.Session["RestrictALL"]));
                        sb.Append(" And ");
                        sb.Append(Convert.ToString(System.Web.HttpContext.Current.Session["AllowALL"]));
                    }
                    // The column name is the year. ToDate and FromDate have the same year here, so
                    // the Opening and later columns line up.
                    sb.Append(" ) as \"" + ToDate.Year + "\" , ");

                    // Opening for a year counts employees who joined by the last day of the
                    // previous year and had not left before the first day of this year.
                    mCmd1.Parameters.Add("@do_join" + i, OleDbType.Date).Value = FromDate.AddDays(-1);
                    mCmd1.Parameters.Add("@do_left" + i, OleDbType.Date).Value = FromDate;
                }
                sb.Append(" 1 as OrderBY from empinfo where 1=1 ");

                sb.Append(" union ");
                // The start dates are reset before each branch, because the previous loop left
                // them at pYear.
                FromDate = new DateTime(Convert.ToInt32(pYear), 1, 1);
                ToDate = new DateTime(Convert.ToInt32(pYear), 12, 31);
                FromDate = FromDate.AddYears(-5);
                ToDate = ToDate.AddYears(-5);
                sb.Append(" select distinct 'Joined' as Year, ");
                for (int i = 1; i <= 5; i++)
                {
                    FromDate = new DateTime(FromDate.AddYears(1).Year, 1, 1);
                    ToDate = new DateTime(ToDate.AddYears(1).Year, 12, 31);
                    sb.Append(" ( select count(Emp_code) from empinfo where do_join >= ? and do_join <= ? ");
                    if (pFilter != "") { sb.Append(pFilter); }
                    if (System.Web.HttpContext.Current.Session["RestrictALL"] != null && System.Web.HttpContext.Current.Session["AllowALL"] != null)
                    {
                        sb.Append(" And ");
                        sb.Append(Convert.ToString(System.Web.HttpContext.Current.Session["RestrictALL"]));
                        sb.Append(" And ");
                        sb.Append(Convert.ToString(System.Web.HttpContext.Current.Session["AllowALL"]));
                    }
                    sb.Append(" ) as \"" + FromDate.Year + "\", ");

                    mCmd1.Parameters.Add("@FromDate" + i, OleDbType.Date).Value = FromDate;
                    // Joined and Separation cover the full calendar year: from the first day of
                    // the year to the last, inclusive.
                    mCmd1.Parameters.Add("@ToDate" + i, OleDbType.Date).Value = ToDate;
                }
                sb.Append(" 2 as OrderBY from empinfo Where 1=1 ");

                FromDate = new DateTime(Convert.ToInt32(pYear), 1, 1);
                ToDate = new DateTime(Convert.ToInt32(pYear), 12, 31);
                FromDate = FromDate.AddYears(-5);
                ToDate = ToDate.AddYears(-5);
                sb.Append(" union ");
                sb.Append(" select distinct 'Separation' as Year, ");
                for (int i = 1; i <= 5; i++)
                {
                    FromDate = new DateTime(FromDate.AddYears(1).Year, 1, 1);
                    ToDate = new DateTime(ToDate.AddYears(1).Year, 12, 31);
                    sb.Append(" ( select count(Emp_code) from empinfo where do_left >= ? and do_left <= ? ");
                    if (pFilter != "") { sb.Append(pFilter); }
                    if (System.Web.HttpContext.Current.Session["RestrictALL"] != null && System.Web.HttpContext.Current.Session["AllowALL"] != null)
                    {
                        sb.Append(" And ");
                        sb.Append(Convert.ToString(System.Web.HttpContext.Current.Session["RestrictALL"]));
                        sb.Append(" And ");
                        sb.Append(Convert.ToString(System.Web.HttpContext.Current.Session["AllowALL"]));
                    }
                    sb.Append(" ) as \"" + FromDate.Year + "\", ");

                    mCmd1.Parameters.Add("@FromDate" + i, OleDbType.Date).Value = FromDate;
                    mCmd1.Parameters.Add("@ToDate" + i, OleDbType.Date).Value = ToDate;
                }
                sb.Append(" 3 as OrderBY from empinfo Where 1=1  ");

                sb.Append(" )Closing ");
                sb.Append(" order by OrderBY ");

                mCmd1.CommandText = sb.ToString();
                dt = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, (OleDbParameterCollection)(mCmd1.Parameters)));
                return dt;
            }
            catch (Exception Ex)
            {
                
                return null;
            }
        }
        /// <summary>
        /// Returns true when the attendance log already holds a punch with the given in/out flag at
        /// exactly dtEntryDateTime for the employee. A non-empty strEmpCode matches on the numeric
        /// emp_code; otherwise strEmpTCode is matched against emp_t_code.
        /// </summary>
        public bool IsAttenPunchExist(string strInOutFlag, DateTime dtEntryDateTime, string strEmpCode = "", string strEmpTCode = "")
        {
            bool blRetValue = false;
            DbDataReader dbReader = null;
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append(" select srno from Attendence ");
                sb.Append(" inner join empinfo On empinfo.emp_code = Attendence.emp_code ");
                sb.Append(" where in_out = ? and EntryDateTime = ? "); 
                // The employee placeholder comes last, so its parameter is added after in_out and
                // EntryDateTime in both branches.
                if (strEmpCode != "")
                    sb.Append(" and Attendence.emp_code = ? ");
                else
                    sb.Append(" and emp_t_code = ? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@in_out", OleDbType.VarChar);
                mCmd1.Parameters.Add("@EntryDateTime", OleDbType.Date);
                mCmd1.Parameters["@in_out"].Value = Convert.ToString(strInOutFlag ?? "");
                mCmd1.Parameters["@EntryDateTime"].Value = Convert.ToDateTime(dtEntryDateTime);
                if (strEmpCode != "")
                {
                    mCmd1.Parameters.Add("@empcode", OleDbType.Integer);
                    // A non-numeric strEmpCode throws here, and the method returns false.
                    mCmd1.Parameters["@empcode"].Value = Convert.ToInt32(strEmpCode);
                }
                else
                {
                    mCmd1.Parameters.Add("@empcode", OleDbType.VarChar);
                    mCmd1.Parameters["@empcode"].Value = Convert.ToString(strEmpTCode);
                }
                dbReader = objDB.ExecReader(mCmd1.CommandText, (OleDbParameterCollection)(mCmd1.Parameters));

                if (dbReader != null)
                {
                    // Only whether rows exist matters; no row is read.
                    if (dbReader.HasRows)
                    {
                        blRetValue = true;
                    }
                    dbReader.Close();
                }
                return blRetValue;
            }
            catch (Exception ex)
            {
                // Any exception also returns false, the same answer as when no punch matches.
                return false;
            }
            finally
            {
                // The reader is closed here only if the normal path did not already close it, such
                // as when an exception was thrown after it was opened.
                if (dbReader != null)
                {
                    if (dbReader.IsClosed != true)
                        dbReader.Close();
                }
            }
        }

    }
}
