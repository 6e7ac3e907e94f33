/*
 * Reads monthly attendance for summary and salary screens and supplies helper queries for summary
 * generation. MonthlySummary returns one month's rows with employee details.
 * MonthlySummaryGenerationExecute starts MonthlySummaryGeneration in the background and signals
 * failure through the progress event with -1. The two Fill methods point a SqlDataSource at
 * unlocked Month periods. The private Get methods return leave and adjustment rows for one
 * employee and date window. Every query replaces the shared sb and mCmd1 members and runs through
 * objDB.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Web;
using System.Web.UI.WebControls;
using System.Data.Common;
using PelriZa;
using WebConnection;
using System.Web.UI;
using TorriTix;
using System.Data.Odbc;
using PelriZa.Interface;
using System.Text;


namespace ValsaRel
{
    public partial class MonthlyAttenInfo
    {
        public DateTime dtofcr
        {
            get;
            set;
        }

        public string UserAppType
        {
            get;
            set;
        }
        public int ApprEmpCode
        {
            get;
            set;
        }
        public string Remark
        {
            get;
            set;
        }
        /// <summary>
        /// Returns one month's MonthlyAtten rows joined to EmpInfo and ordered by name, or null on
        /// any error. The INNER JOIN drops attendance rows with no employee. The LEFT JOINs keep
        /// employees whose designation, category, department, group, branch, division or unit has
        /// no match, leaving those name columns null.
        /// </summary>
        public DataSet MonthlySummary(int pMnthYear, string pFilter, string strEmpStatus)
        {
            try
            {
                DataSet mdataset = new DataSet();

                //Get command objects
                BraneBex.GetCommand(ref mCmd1);

                sb = new StringBuilder();

                sb.Append(" SELECT EmpInfo.emp_code,EmpInfo.Emp_T_Code,EmpInfo.Emp_Name, mnth_year,");
                sb.Append(" day_present, sk_leave, priv_leave, cas_leave, ");
                sb.Append(" compen_leave_enjoy, compen_leave_accrued, ");
                sb.Append(" OthLeave, wkly_off, paid_holiday, leave_wo_pay, ");
                sb.Append(" day_absent, ot_hours, TotHrs, LateHrs, ");
                sb.Append(" EarlyHrs, ExtraHrs, LateMark, Paid_Holiday_Paid, ");
                sb.Append(" Wkly_Off_paid,  EmpInfo.gr_code,  EmpInfo.br_code,  EmpInfo.dept,");
                sb.Append(" not_hours, Extra_Off, WklyOffHrs, ");
                sb.Append(" L1,L2,L3,L4,L5, ");
                sb.Append(" ActOTHrs, EffectiveHrs, EffectiveHrsOT, EffectiveHrsShift,");
                sb.Append(" CompMinHrs, LatemarkIn,LatemarkOut, ");
                sb.Append(" AF1, AF2, AF3, AF4, AF5, AF6, AF7, AF8, AF9, AF10,");
                sb.Append(" AT1, AT2, AT3, AT4, AT5, AT6, AT7, AT8, AT9, AT10 ");
                sb.Append(" ,EmpInfo.gr_code, EmpInfo.br_code, EmpInfo.dept, DesigName, DivisionName, ");
                sb.Append(" UnitName,CategoryName, GroupName ");
                sb.Append(" FROM MonthlyAtten INNER JOIN EmpInfo");
                sb.Append(" ON MonthlyAtten.Emp_Code=EmpInfo.Emp_Code ");
                sb.Append(" left join Desigmaster ON empinfo.DesigId = DesigMaster.DesigId ");
                sb.Append(" LEFT JOIN empcategory ON empinfo.CategoryID=empcategory.CategoryID ");
                sb.Append(" LEFT JOIN empdept ON empinfo.dept=empdept.dept ");
                sb.Append(" LEFT JOIN empgroup ON empinfo.GroupID=empgroup.GroupID ");
                sb.Append(" LEFT JOIN empbranch ON empinfo.br_code=empbranch.Branch ");
                sb.Append(" LEFT JOIN divisionmaster ON empinfo.DivisionId=divisionmaster.DivisionId ");
                sb.Append(" LEFT JOIN empunit ON empinfo.UnitID=empunit.UnitID ");

                sb.Append(" WHERE mnth_year=? ");
                // pFilter is pasted in as raw SQL after 'mnth_year=?', so it must be empty or
                // begin with a connector such as AND. It must not add ? markers, since nothing
                // binds values for them.
                sb.Append(pFilter);
                // This is called with "" while the text is built and again with "1" after
                // @mnth_year is added. Its condition text comes after 'mnth_year=?', so any values
                // it binds must follow @mnth_year in the same way.
                TorriTix.GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, strEmpStatus, "empinfo", "");
                sb.Append(" ORDER BY EmpInfo.Emp_Name");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();

                mCmd1.Parameters.Add("@mnth_year", OleDbType.Integer).Value = pMnthYear;
                TorriTix.GlobalFunctions.SetEmployeeStatus_Paramwise(ref mCmd1, ref sb, strEmpStatus, "empinfo", "1");

                mdataset = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return mdataset;


            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Progress notifications for summary generation; this code raises it with -1 when the run
        /// cannot be started.
        /// </summary>
        public event MnthlySummGennProgess MnthlySummGennProggChanged;

        /// <summary>
        /// Starts MonthlySummaryGeneration through the delegate's BeginInvoke and returns without
        /// waiting for it. The result only reflects errorMsg as it stands right after the start.
        /// When errorMsg is already non-blank, or the start itself throws, subscribers receive -1
        /// and false is returned.
        /// </summary>
        public bool MonthlySummaryGenerationExecute(int pMnthYear, DateTime pFromDate, DateTime pToDate, string pFilter)
        {
            try
            {
                MonthlySummaryGenerationInvoker mMonthlyGenerationInvoker = new MonthlySummaryGenerationInvoker(MonthlySummaryGeneration);
                mMonthlyGenerationInvoker.BeginInvoke(pMnthYear, pFromDate, pToDate, pFilter, null, null);
                if (Convert.ToString(errorMsg ?? "").Trim() == string.Empty)
                {
                    return true;
                }
                else
                {
                    MnthlySummGennProggChanged(this, -1);
                    return false;
                }
            }
            catch (Exception)
            {
                errorMsg = "Failed to invoke Monthly Summary Generation Process.";
                MnthlySummGennProggChanged(this, -1);
                return false;
            }
        }

        /// <summary>
        /// Binds the caller's SqlDataSource to unlocked Month periods (lock_st 'N'), newest DTFrom1
        /// first, with columns renamed to Year, Month, FromDate and ToDate. mFilterCond is inserted
        /// as raw SQL before ORDER BY. The provider comes from objDB and the connection string from
        /// mProvider, and exceptions go to ex.
        /// </summary>
        public void FillAttenMonthsForSalary(ref SqlDataSource mSqlDataSource1, string mFilterCond)
        {
            try
            {
                sb = new StringBuilder();
                sb.Append(" Select Year, Mnth AS Month ,DTFrom1 AS FromDate , DTTO1 AS ToDate ");
                sb.Append(" From Month ");
                sb.Append(" Where lock_st= 'N' ");
                sb.Append(mFilterCond);
                sb.Append(" Order By DTFrom1 Desc ");

                mSqlDataSource1.SelectParameters.Clear();
                mSqlDataSource1.ProviderName = objDB.ProviderName;
                mSqlDataSource1.ConnectionString = mProvider;
                mSqlDataSource1.SelectCommand = sb.ToString();
                objDB.GetSqlDataSource(ref mSqlDataSource1);

            }
            catch (Exception ec)
            {
                ex = ec;
            }

        }

        /// <summary>
        /// Lists only unlocked periods that have at least one atten_basket row with the same
        /// mnth_year; DISTINCT collapses the many basket rows of a period into one.
        /// </summary>
        public void FillExpenseSalaryPeriod(ref SqlDataSource mSqlDataSource1, string mFilterCond)
        {
            try
            {
                sb = new StringBuilder();

                // The branches differ only in concatenation and conversion syntax. For a database
                // type with no case, the command text stays empty.
                switch (BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                    case (int)BraneBex.GetDatabaseType.MySQL:
                        {
                            sb.Append(" SELECT DISTINCT t.Year, t.Mnth  Month ,t.DTFrom1 FromDate ,t.DTTO1 ToDate ");
                            sb.Append(" FROM ( SELECT Year, Mnth ,DTFrom1 , DTTO1, ");
                            // The key is the year followed by a two-digit month: mnth 7 becomes
                            // '07' and mnth 11 stays '11'. The Oracle branch pads only 1 to 9, so
                            // mnth 0 yields '0' there but '00' here.
                            sb.Append(" CONCAT(year,'',CASE WHEN mnth BETWEEN 0 AND 9 THEN RIGHT(CONCAT('0', mnth), 2) ");
                            sb.Append(" ELSE CAST(mnth AS VARCHAR(10)) END) mnth_year ");
                            sb.Append(" FROM Month Where lock_st= 'N' )t INNER JOIN atten_basket ");
                            sb.Append(" ON atten_basket.mnth_year=t.mnth_year ");
                            sb.Append(" ORDER BY DTFrom1 Desc ");
                        }
                        break;
                    case (int)BraneBex.GetDatabaseType.Oracle:
                        {
                            sb.Append(" SELECT DISTINCT t.Year, t.Mnth  Month ,t.DTFrom1 FromDate ,t.DTTO1 ToDate ");
                            sb.Append(" FROM ( SELECT Year, Mnth ,DTFrom1 , DTTO1, ");
                            sb.Append(" year ||''|| CASE WHEN mnth > 0 AND  mnth <= 9 THEN '0' || mnth ELSE to_char(mnth) END mnth_year ");
                            sb.Append(" FROM Month Where lock_st= 'N' )t INNER JOIN atten_basket  ");
                            sb.Append(" ON atten_basket.mnth_year=t.mnth_year  ");
                            sb.Append(" ORDER BY DTFrom1 Desc ");
                        } break;
                }
                mSqlDataSource1.SelectParameters.Clear();
                mSqlDataSource1.ProviderName = objDB.ProviderName;
                mSqlDataSource1.ConnectionString = mProvider;
                mSqlDataSource1.SelectCommand = sb.ToString();
                objDB.GetSqlDataSource(ref mSqlDataSource1);


            }
            catch (Exception ec)
            {
                ex = ec;
            }

        }


        /// <summary>
        /// Returns one employee's approved leave applications (AppStatus 'A', RefTransNo null) that
        /// were approved between pProcessFromDt and pToDt but start before pFromDt, or null on
        /// error. The parameters follow the marker order, and they may be set before CommandText
        /// because both are only read at execution. Unlike GetEnchDaysValues, the bounds keep
        /// whatever time of day was passed.
        /// </summary>
        DataTable GetPreviousMnthLeave(DateTime pProcessFromDt, DateTime pFromDt, DateTime pToDt, int mEmp_code)
        {
            DataTable mdataset = new DataTable();
            try
            {
                //Get command objects
                BraneBex.GetCommand(ref mCmd1);

                sb = new StringBuilder();
                sb.Append(" SELECT emp_code, Appday, AppType, FromDate, ");
                sb.Append(" ToDate, type1, halftype1, type2, halftype2 ");
                sb.Append(" FROM LeaveTrans where ApprovedDate >=? ");
                sb.Append(" AND ApprovedDate <=? and FromDate < ? ");
                sb.Append(" AND AppStatus='A' AND RefTransNo is null AND emp_code=? ");

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@ApprovedDate1", OleDbType.Date);
                mCmd1.Parameters.Add("@ApprovedDate2", OleDbType.Date);
                mCmd1.Parameters.Add("@FromDate", OleDbType.Date);
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);

                mCmd1.Parameters["@ApprovedDate1"].Value = pProcessFromDt;
                mCmd1.Parameters["@ApprovedDate2"].Value = pToDt;
                mCmd1.Parameters["@FromDate"].Value = pFromDt;
                mCmd1.Parameters["@emp_code"].Value = mEmp_code;

                mCmd1.CommandText = sb.ToString();

                mdataset = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));

                return mdataset;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Totals enchDays per AdjType and AppType for one employee's approved LeaveAdjTrans rows
        /// that have no mnth_year yet, approved between the start of pFromDt and 23:59:59 on pToDt;
        /// returns null on error. SaveMonthlyAtten stamps rows by this same filter, so the sum
        /// covers only adjustments not yet assigned to a month.
        /// </summary>
        DataTable GetEnchDaysValues(DateTime pFromDt, DateTime pToDt, int mEmp_code)
        {
            DataTable mdataset = new DataTable();
            try
            {
                //Get command objects
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append(" SELECT SUM(enchDays) AS totaldays,AdjType,emp_code,AppType FROM LeaveAdjTrans ");
                // 1=1 lets every following condition begin with AND.
                sb.Append(" WHERE 1=1 AND appstatus='A' ");
                sb.Append(" AND Appr_Date >= ? ");
                sb.Append(" AND Appr_Date <= ? AND emp_code = ? ");
                sb.Append(" AND mnth_year is null ");
                sb.Append(" group by AdjType,emp_code,AppType ");
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@ApprovedDate1", OleDbType.DBTimeStamp);
                mCmd1.Parameters.Add("@ApprovedDate2", OleDbType.DBTimeStamp);
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);

                mCmd1.Parameters["@ApprovedDate1"].Value = new DateTime(pFromDt.Year, pFromDt.Month, pFromDt.Day, 0, 0, 0);
                mCmd1.Parameters["@ApprovedDate2"].Value = new DateTime(pToDt.Year, pToDt.Month, pToDt.Day, 23, 59, 59);
                mCmd1.Parameters["@emp_code"].Value = mEmp_code;

                mCmd1.CommandText = sb.ToString();

                mdataset = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));

                return mdataset;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }

}
