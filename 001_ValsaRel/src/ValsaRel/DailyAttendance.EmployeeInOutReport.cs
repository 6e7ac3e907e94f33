/*
 * Builds the queries behind the daily in/out attendance report: the swipe rows of one employee, or
 * of a filtered set of employees, over a date range. The two DailyInOutReport variants that take a
 * SqlDataSource fill in its select command, positional parameters, provider and connection, then
 * pass it to objDB. DailyInOutReport_Old builds an OleDb command and returns a DataSet. All three
 * read the ShowAttenOnSwipeDate setting first. When it is "Y", the range is matched on the swipe
 * date, and rows with no swipe date fall back to the entry date. They share the class fields sb,
 * objDB and mProvider, and the last one also shares mCmd1 and ex, rebuilding them on every call.
 */
using System;
using System.Linq;
using System.Text;
using System.Web;
using System.Data;
using System.Web.SessionState;
using System.Web.UI.WebControls;
using WebConnection;
using System.Data.OleDb;
using System.Data.Common;

namespace ValsaRel
{
    /// <summary>
    /// This is for Daily_inOut_Report
    /// </summary>
    public partial class DailyAttendance
    {
        /// <summary>
        /// Lists one employee's swipes from the live attendance table between fromDt and toDate,
        /// and loads the result into the caller's data source. IsCallFromMyAttenReport adds the
        /// MobApprRemark column.
        /// </summary>
        public void DailyInOutReport_oldAttendance(ref SqlDataSource mSqlDataSource, int empCode, DateTime fromDt, DateTime toDate, bool IsCallFromMyAttenReport = false)
        {
            // Settings are read again on every call, so a change to the swipe-date option takes
            // effect on the next report without a restart.
            HRUserSetup.PayslipUserSetUp objSetPay = new HRUserSetup.PayslipUserSetUp(mProvider);
            objSetPay.GetAttenSett();
            // A null setting becomes an empty string, so any value other than exactly "Y",
            // including null, selects the entry-date filter below.
            string ShowAttenSwipeDate = Convert.ToString(objSetPay.ShowAttenOnSwipeDate ?? "");

            sb = new StringBuilder();
            sb.Append(" SELECT empinfo.emp_code, empinfo.emp_name, empinfo.emp_t_code, ");
            sb.Append(" attendence.Dt, attendence.Entry_Time, attendence.In_Out,UserIPAdd as IP,UserMacName as Machine, Attendence.Swipedt,  ");
            sb.Append(" Attendence.EntryDateTime ");
            if (IsCallFromMyAttenReport)
            {
                sb.Append(" ,Attendence.MobApprRemark ");
            }
            sb.Append(" FROM empinfo,attendence WHERE empinfo.emp_code = attendence.emp_code ");
            // The trailing "and" expects a date condition to come next, and both branches below
            // always append one.
            sb.Append(" and attendence.emp_code = ? and ");

            // The data source arrives by ref and may still hold parameters from an earlier call.
            // The placeholders are positional "?" marks, so the parameters must be added in the
            // order the marks appear: employee code first, then the dates.
            mSqlDataSource.SelectParameters.Clear();
            mSqlDataSource.SelectParameters.Add("@empCode", TypeCode.Int32, empCode.ToString());

            if (ShowAttenSwipeDate == "Y")
            {
                // A row passes if its swipe date lies in the range, or if it has no swipe date and
                // its entry date lies in the range. For example, with a range of 1 to 5 March, a
                // row dated 28 February with a swipe date of 1 March is included.
                sb.Append(" ( (attendence.Swipedt >= ? AND attendence.Swipedt <= ? ) OR ( attendence.dt >= ? AND attendence.dt <= ? AND Swipedt IS NULL ) ) ");
                // Each "?" consumes one parameter, so the same from and to values are bound twice,
                // once for the swipe-date test and once for the entry-date test.
                mSqlDataSource.SelectParameters.Add("@FromDate1", TypeCode.DateTime, fromDt.ToString());
                mSqlDataSource.SelectParameters.Add("@ToDate1", TypeCode.DateTime, toDate.ToString());
                mSqlDataSource.SelectParameters.Add("@FromDate2", TypeCode.DateTime, fromDt.ToString());
                mSqlDataSource.SelectParameters.Add("@ToDate2", TypeCode.DateTime, toDate.ToString());
            }
            else
            {
                sb.Append(" attendence.dt >= ? and attendence.dt <= ? ");
                mSqlDataSource.SelectParameters.Add("@FromDate", TypeCode.DateTime, fromDt.ToString());
                mSqlDataSource.SelectParameters.Add("@ToDate", TypeCode.DateTime, toDate.ToString());
            }

            // Rows are sorted by swipe date and then by entry timestamp, which lists each day's
            // punches in the order they were recorded.
            sb.Append(" ORDER BY attendence.Swipedt, attendence.EntryDateTime ");

            mSqlDataSource.SelectCommand = sb.ToString();
            mSqlDataSource.ProviderName = objDB.ProviderName;
            mSqlDataSource.ConnectionString = mProvider;
            // objDB receives the data source only after the command, provider and connection
            // string are all set.
            objDB.GetSqlDataSource(ref mSqlDataSource);

        }



        /// <summary>
        /// Get Daily In Out Summary Report
        /// </summary>
        /// <param name="mSqlDataSource"></param>
        /// <param name="empCode"></param>
        /// <param name="fromDt"></param>
        /// <param name="toDate"></param>
        public void DailyInOutReport(ref SqlDataSource mSqlDataSource, int empCode, DateTime fromDt, DateTime toDate, bool IsCallFromMyAttenReport = false, bool IsCallForArchive = false)
        {
            HRUserSetup.PayslipUserSetUp objSetPay = new HRUserSetup.PayslipUserSetUp(mProvider);
            objSetPay.GetAttenSett();
            string ShowAttenSwipeDate = Convert.ToString(objSetPay.ShowAttenOnSwipeDate ?? "");

            // With IsCallForArchive the query reads AttendenceArchiveList instead. That table must
            // have the same columns as Attendence, or the generated SQL will fail.
            string tableName = "Attendence";
            if (IsCallForArchive)
            {
                tableName = "AttendenceArchiveList";
            }

            sb = new StringBuilder();
            sb.Append(" SELECT empinfo.emp_code, empinfo.emp_name, empinfo.emp_t_code, ");
            // UserIPAdd and UserMacName are left unqualified, so they resolve to whichever of the
            // two joined tables holds them.
            sb.Append(" " + tableName + ".Dt, " + tableName + ".Entry_Time, " + tableName + ".In_Out,UserIPAdd as IP,UserMacName as Machine, " + tableName + ".Swipedt,  ");
            sb.Append(" " + tableName + ".EntryDateTime ");
            if (IsCallFromMyAttenReport)
            {
                sb.Append(" ," + tableName + ".MobApprRemark ");
            }
            sb.Append(" FROM empinfo,"+ tableName + " WHERE empinfo.emp_code = "+ tableName + ".emp_code ");
            // The employee-code placeholder is the first "?" in the text, which is why @empCode is
            // added before any date parameter.
            sb.Append(" and " + tableName + ".emp_code = ? and ");

            mSqlDataSource.SelectParameters.Clear();
            mSqlDataSource.SelectParameters.Add("@empCode", TypeCode.Int32, empCode.ToString());

            if (ShowAttenSwipeDate == "Y")
            {
                // The IS NULL test names Swipedt without a table prefix. It works only because
                // empinfo has no column of that name.
                sb.Append(" ( (" + tableName + ".Swipedt >= ? AND " + tableName + ".Swipedt <= ? ) OR ( " + tableName + ".dt >= ? AND " + tableName + ".dt <= ? AND Swipedt IS NULL ) ) ");
                mSqlDataSource.SelectParameters.Add("@FromDate1", TypeCode.DateTime, fromDt.ToString());
                mSqlDataSource.SelectParameters.Add("@ToDate1", TypeCode.DateTime, toDate.ToString());
                mSqlDataSource.SelectParameters.Add("@FromDate2", TypeCode.DateTime, fromDt.ToString());
                mSqlDataSource.SelectParameters.Add("@ToDate2", TypeCode.DateTime, toDate.ToString());
            }
            else
            {
                sb.Append(" " + tableName + ".dt >= ? and " + tableName + ".dt <= ? ");
                mSqlDataSource.SelectParameters.Add("@FromDate", TypeCode.DateTime, fromDt.ToString());
                mSqlDataSource.SelectParameters.Add("@ToDate", TypeCode.DateTime, toDate.ToString());
            }

            // The sort uses the chosen table's columns, so archive rows come back in the same
            // order as live ones.
            sb.Append(" ORDER BY "+ tableName + ".Swipedt, "+ tableName + ".EntryDateTime ");

            mSqlDataSource.SelectCommand = sb.ToString();
            mSqlDataSource.ProviderName = objDB.ProviderName;
            mSqlDataSource.ConnectionString = mProvider;
            objDB.GetSqlDataSource(ref mSqlDataSource);

        }



        /// <summary>
        /// Get Daily In Out Summary Report
        /// </summary>
        /// <param name="empCode"></param>
        /// <param name="fromDt"></param>
        /// <param name="toDate"></param>
        public DataSet DailyInOutReport_Old(string mFilterCond, int empCode, Nullable<DateTime> fromDt, Nullable<DateTime> toDate, string IpAdd, string machineName, string InOutType, int mApproverEmpCode, bool pHRView, bool OrderbyEmpName = false, bool fence = false, byte FenceVal = 0, string Userfilter = "", string strEmpStatus = "", string IsEffUsedHrsChecked = "", string IsEffLostHrsChecked = "", bool IsShowSwipeDatenotUpdated = false)
        {
            HRUserSetup.PayslipUserSetUp objSetPay = new HRUserSetup.PayslipUserSetUp(mProvider);
            objSetPay.GetAttenSett();
            string ShowAttenSwipeDate = Convert.ToString(objSetPay.ShowAttenOnSwipeDate ?? "");

            DataSet ds = new DataSet();

            // mCmd1 is a shared field, so its parameters are cleared before reuse. Otherwise
            // positional values from a previous call would shift every placeholder.
            BraneBex.GetCommand(ref mCmd1);
            try
            {
                mCmd1.Parameters.Clear();

                sb = new StringBuilder();
                // The outer SELECT reads from the derived table t built below. It formats the
                // effective-hours gaps that the inner query computes as raw differences.
                sb.Append(" SELECT srno, emp_code, emp_name, emp_t_code, Dt, Entry_Time, In_Out, IP, Machine, Swipedt ");
                sb.Append(", MobEmpRemark, MobApprRemark ");
                // UDAType1 and UDAType2 come from DailyAtten, which is joined only when a user
                // filter is given, so they are selected only in that case.
                if (Userfilter != "")
                {
                    sb.Append(", UDAType1, UDAType2 ");
                }
                sb.Append(" ,case when BodyTemp is null then 0.00 else BodyTemp end BodyTemp ");
                switch (BraneBex.GDatabaseType)
                {
                    case (byte)BraneBex.GetDatabaseType.MsAccess:
                    case (byte)BraneBex.GetDatabaseType.SqlServer:
                        // Subtracting two datetimes in SQL Server yields an offset from
                        // 1900-01-01, so DATEDIFF in minutes from that base gives the gap length.
                        // For example, out at 13:00 and back in at 13:45 gives 1900-01-01 00:45,
                        // which is 45 minutes. The InHours result then has its colons replaced by
                        // dots.
                        sb.Append(" , replace(dbo.InHours((DATEDIFF(MINUTE,Convert(Datetime,'1900-01-01') , m_EffHrsLost))), ':','.') as m_EffHrsLost ");
                        sb.Append(" , replace(dbo.InHours((DATEDIFF(MINUTE,Convert(Datetime,'1900-01-01') , m_EffHrsUsed))), ':','.') as m_EffHrsUsed ");
                        break;
                    case (byte)BraneBex.GetDatabaseType.Oracle:
                        // The inner Oracle query already returns the gap as "hh24:mi" text. Taking
                        // characters 1 to 2 and from 4 onward turns "00:45" into "00.45", matching
                        // the SQL Server output.
                        sb.Append(" , case when m_EffHrsLost IS NULL then NULL else SUBSTR(m_EffHrsLost, 1, 2) ||'.'|| SUBSTR(m_EffHrsLost, 4, 5) end m_EffHrsLost ");
                        sb.Append(" , case when m_EffHrsUsed IS NULL then NULL else SUBSTR(m_EffHrsUsed, 1, 2) ||'.'|| SUBSTR(m_EffHrsUsed, 4, 5) end m_EffHrsUsed ");
                        break;
                }
                sb.Append(" from ( ");
                // DISTINCT collapses repeats of one attendance row that occur when a joined table,
                // such as the workflow tables, matches it more than once.
                sb.Append(" SELECT DISTINCT attendence.srno, empinfo.emp_code, empinfo.emp_name, empinfo.emp_t_code, ");
                sb.Append(" attendence.Dt, attendence.Entry_Time, attendence.In_Out,UserIPAdd as IP, ");
                sb.Append(" UserMacName as Machine, Attendence.Swipedt ");
                sb.Append(", Attendence.MobEmpRemark, Attendence.MobApprRemark ");
                if (Userfilter != "")
                {
                    sb.Append(", UDAType1, UDAType2 ");
                }
                sb.Append(" ,case when attendence.BodyTemp is null then 0.00 else attendence.BodyTemp end BodyTemp ");

                // MsAccess shares the SQL Server text here. Any other database type adds no
                // effective-hours columns, in either the inner or the outer SELECT.
                switch (BraneBex.GDatabaseType)
                {
                    case (byte)BraneBex.GetDatabaseType.MsAccess:
                    case (byte)BraneBex.GetDatabaseType.SqlServer:
                        // The flags must be exactly "Y" or "N". Any other mix, such as Lost "Y"
                        // with Used "", falls into the final else and yields two NULL columns.
                        if ((IsEffLostHrsChecked == "Y") && (IsEffUsedHrsChecked == "Y"))
                        {
                            // Time lost is set on an "I" row whose previous row, in employee,
                            // timestamp and srno order, is an "O" on the same swipe date for the
                            // same employee. For example, out at 13:00 and in at 13:30 gives 00:30
                            // on the 13:30 row. The window covers every employee, so the emp_code
                            // check stops a pairing across two employees.
                            sb.Append(" , iif(In_Out='I' and LAG(In_Out, 1) over(order by empinfo.emp_code, attendence.entrydatetime, attendence.srno ) = 'O' ");
                            sb.Append(" and attendence.Swipedt= LAG(attendence.Swipedt,1) over(order by empinfo.emp_code, attendence.entrydatetime, attendence.srno ) ");
                            sb.Append(" and empinfo.emp_code= LAG(empinfo.emp_code,1) over(order by empinfo.emp_code, attendence.entrydatetime, attendence.srno ), ");
                            sb.Append(" entrydatetime - LAG(entrydatetime, 1) over(order by empinfo.emp_code, attendence.entrydatetime ),null) as m_EffHrsLost ");

                            // Time used is the mirror case: it is set on an "O" row that directly
                            // follows an "I" on the same swipe date for the same employee.
                            sb.Append(" , iif(In_Out='O' and LAG(In_Out, 1) over(order by empinfo.emp_code, attendence.entrydatetime,attendence.srno ) = 'I' ");
                            sb.Append(" and attendence.Swipedt= LAG(attendence.Swipedt,1) over(order by empinfo.emp_code, attendence.entrydatetime, attendence.srno ) ");
                            sb.Append(" and empinfo.emp_code= LAG(empinfo.emp_code,1) over(order by empinfo.emp_code, attendence.entrydatetime, attendence.srno ), ");
                            sb.Append(" entrydatetime  - LAG(entrydatetime, 1) over(order by empinfo.emp_code, attendence.entrydatetime ),null) as m_EffHrsUsed ");
                        }
                        else if ((IsEffLostHrsChecked == "Y") && (IsEffUsedHrsChecked == "N"))
                        {
                            sb.Append(" , iif(In_Out='I' and LAG(In_Out, 1) over(order by empinfo.emp_code, attendence.entrydatetime, attendence.srno ) = 'O' ");
                            sb.Append(" and attendence.Swipedt= LAG(attendence.Swipedt,1) over(order by empinfo.emp_code, attendence.entrydatetime, attendence.srno ) ");
                            sb.Append(" and empinfo.emp_code= LAG(empinfo.emp_code,1) over(order by empinfo.emp_code, attendence.entrydatetime, attendence.srno ), ");
                            sb.Append(" entrydatetime - LAG(entrydatetime, 1) over(order by empinfo.emp_code, attendence.entrydatetime ),null) as m_EffHrsLost ");
                            sb.Append(" , NULL as m_EffHrsUsed ");
                        }
                        else if ((IsEffLostHrsChecked == "N") && (IsEffUsedHrsChecked == "Y"))
                        {
                            sb.Append(" , NULL as m_EffHrsLost ");
                            sb.Append(" , iif(In_Out='O' and LAG(In_Out, 1) over(order by empinfo.emp_code, attendence.entrydatetime, attendence.srno ) = 'I' ");
                            sb.Append(" and attendence.Swipedt= LAG(attendence.Swipedt,1) over(order by empinfo.emp_code, attendence.entrydatetime, attendence.srno ) ");
                            sb.Append(" and empinfo.emp_code= LAG(empinfo.emp_code,1) over(order by empinfo.emp_code, attendence.entrydatetime, attendence.srno ), ");
                            sb.Append(" entrydatetime - LAG(entrydatetime, 1) over(order by empinfo.emp_code, attendence.entrydatetime ),null) as m_EffHrsUsed ");
                        }
                        else
                        {
                            // Both columns are still emitted as NULL, so the outer SELECT always
                            // finds m_EffHrsLost and m_EffHrsUsed.
                            sb.Append(" ,NULL as m_EffHrsLost, NULL as m_EffHrsUsed ");
                        }
                        break;
                    case (byte)BraneBex.GetDatabaseType.Oracle:
                        if ((IsEffLostHrsChecked == "Y") && (IsEffUsedHrsChecked == "Y"))
                        {
                            sb.Append(" , case when In_Out='I' and LAG(In_Out,1) over(order by empinfo.emp_code, attendence.entrydatetime, attendence.srno ) = 'O' ");
                            sb.Append(" and attendence.Swipedt= LAG(attendence.Swipedt,1) over(order by empinfo.emp_code, attendence.entrydatetime, attendence.srno ) ");
                            sb.Append(" and empinfo.emp_code= LAG(empinfo.emp_code,1) over(order by empinfo.emp_code, attendence.entrydatetime, attendence.srno ) then ");
                            // An Oracle date difference is a number of days. Adding it to a
                            // midnight date and formatting as hh24:mi turns a fraction of a day
                            // into a clock time. For example, 0.03125 days is 45 minutes, which
                            // gives "00:45".
                            sb.Append(" to_char(to_date('1970-01-01 00:00', 'yyyy-mm-dd hh24:mi') + (entrydatetime - LAG(entrydatetime,1) over(order by empinfo.emp_code, attendence.entrydatetime, attendence.srno )),'hh24:mi')  else null end  m_EffHrsLost ");

                            sb.Append(" , case when In_Out='O' and LAG(In_Out, 1) over(order by empinfo.emp_code, attendence.entrydatetime,attendence.srno ) = 'I' ");
                            sb.Append(" and attendence.Swipedt= LAG(attendence.Swipedt,1) over(order by empinfo.emp_code, attendence.entrydatetime, attendence.srno ) ");
                            sb.Append(" and empinfo.emp_code= LAG(empinfo.emp_code,1) over(order by empinfo.emp_code, attendence.entrydatetime, attendence.srno ) then ");
                            sb.Append(" to_char(to_date('1970-01-01 00:00', 'yyyy-mm-dd hh24:mi')+(entrydatetime - LAG(entrydatetime,1) over(order by empinfo.emp_code, attendence.entrydatetime, attendence.srno )),'hh24:mi') else null end m_EffHrsUsed ");
                        }
                        else if ((IsEffLostHrsChecked == "Y") && (IsEffUsedHrsChecked == "N"))
                        {
                            sb.Append(" , case when In_Out='I' and LAG(In_Out,1) over(order by empinfo.emp_code, attendence.entrydatetime, attendence.srno ) = 'O' ");
                            sb.Append(" and attendence.Swipedt= LAG(attendence.Swipedt,1) over(order by empinfo.emp_code, attendence.entrydatetime, attendence.srno ) ");
                            sb.Append(" and empinfo.emp_code= LAG(empinfo.emp_code,1) over(order by empinfo.emp_code, attendence.entrydatetime, attendence.srno ) then ");
                            sb.Append(" to_char(to_date('1970-01-01 00:00', 'yyyy-mm-dd hh24:mi') + (entrydatetime - LAG(entrydatetime,1) over(order by empinfo.emp_code, attendence.entrydatetime, attendence.srno )),'hh24:mi') else null end m_EffHrsLost ");

                            sb.Append(", NULL as m_EffHrsUsed ");
                        }
                        else if ((IsEffLostHrsChecked == "N") && (IsEffUsedHrsChecked == "Y"))
                        {
                            sb.Append(" , NULL as m_EffHrsLost ");
                            sb.Append(" , case when In_Out='O' and LAG(In_Out, 1) over(order by empinfo.emp_code, attendence.entrydatetime,attendence.srno ) = 'I' ");
                            sb.Append(" and attendence.Swipedt= LAG(attendence.Swipedt,1) over(order by empinfo.emp_code, attendence.entrydatetime, attendence.srno ) ");
                            sb.Append(" and empinfo.emp_code= LAG(empinfo.emp_code,1) over(order by empinfo.emp_code, attendence.entrydatetime, attendence.srno ) then ");
                            sb.Append(" to_char(to_date('1970-01-01 00:00', 'yyyy-mm-dd hh24:mi')+(entrydatetime - LAG(entrydatetime,1) over(order by empinfo.emp_code, attendence.entrydatetime, attendence.srno )),'hh24:mi') else null end m_EffHrsUsed ");
                        }
                        else
                        {
                            sb.Append(" , NULL as m_EffHrsLost, NULL as m_EffHrsUsed ");
                        }
                        break;
                }

                // The HR view starts from attendance with a left join to employees and has no
                // approver restriction. The other branch limits rows to employees routed through
                // the workflow rules.
                if (pHRView)
                {
                    sb.Append(" FROM attendence Left Join Empinfo on  ");
                    sb.Append(" empinfo.emp_code = attendence.emp_code ");

                    if (fence)
                    {
                        // A left join keeps swipes that have no LocationStatusList row unless a
                        // fence flag is also filtered.
                        sb.Append(" Left Join LocationStatusList on  ");
                        sb.Append(" attendence.SrNo = LocationStatusList.SrNo ");
                    }

                    if (Userfilter != "")
                    {
                        sb.Append(" INNER JOIN dailyatten ");

                        // DailyAtten is matched on the same date that the range filter uses: the
                        // swipe date when the setting is "Y", otherwise the entry date.
                        if (ShowAttenSwipeDate == "Y")
                        {
                            sb.Append(" ON attendence.emp_code = dailyatten.emp_code and attendence.SwipeDT = dailyatten.dt ");
                        }
                        else
                        {
                            sb.Append(" ON attendence.emp_code = dailyatten.emp_code and attendence.Dt = dailyatten.dt ");
                        }
                    }

                    // WHERE 1=1 lets every later condition begin with AND, whichever of them are
                    // added.
                    sb.Append(" WHERE 1=1 ");

                    // Here the fence parameter is the first positional value in the HR view,
                    // because no other placeholder comes before it.
                    if (fence && FenceVal != 0)
                    {
                        sb.Append(" AND LocationStatusList.FenceFlag = ? ");
                        mCmd1.Parameters.Add("@FenceFlag", OleDbType.TinyInt);
                        mCmd1.Parameters["@FenceFlag"].Value = FenceVal;
                    }
                }
                else
                {
                    // The comma joins act as inner joins, so attendance rows without a matching
                    // workflow, location or DailyAtten row are dropped.
                    sb.Append(" FROM WorkFlow_EmpInfo, WorkFlow_Rule, attendence, Empinfo ");
                    if (fence)
                    {
                        sb.Append(",LocationStatusList ");
                    }
                    if (Userfilter != "")
                    {
                        sb.Append(" ,DailyAtten ");
                    }
                    sb.Append(" WHERE WorkFlow_EmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
                    sb.Append(" AND WorkFlow_EmpInfo.Emp_Code = attendence.emp_code ");
                    sb.Append(" AND attendence.emp_code = Empinfo.emp_code ");
                    if (fence)
                    {
                        sb.Append(" AND attendence.SrNo = LocationStatusList.SrNo ");
                    }
                    if (Userfilter != "")
                    {
                        sb.Append(" AND attendence.emp_code = dailyatten.emp_code ");

                        if (ShowAttenSwipeDate == "Y")
                        {
                            sb.Append(" and attendence.SwipeDT = dailyatten.dt ");
                        }
                        else
                        {
                            sb.Append(" and attendence.Dt = dailyatten.dt ");
                        }
                    }
                    // The module id is bound as a parameter and always has the value 4. In this
                    // branch it is the first positional value.
                    sb.Append(" AND WorkFlow_Rule.WorkModule_ID = ? ");
                    mCmd1.Parameters.Add("@WorkModule_ID", OleDbType.Integer);
                    mCmd1.Parameters["@WorkModule_ID"].Value = 4;

                    // The approver filter is added only for a non-zero code. Its parameter must
                    // come before the fence and date parameters to line up with the "?" marks.
                    if (mApproverEmpCode != 0)
                    {
                        sb.Append(" AND WorkFlow_EmpInfo.Apr_Emp_Code = ? ");
                        mCmd1.Parameters.Add("@Apr_Emp_Code", OleDbType.Integer);
                        mCmd1.Parameters["@Apr_Emp_Code"].Value = mApproverEmpCode;
                    }

                    if (fence && FenceVal != 0)
                    {
                        sb.Append(" AND LocationStatusList.FenceFlag = ? ");
                        mCmd1.Parameters.Add("@FenceFlag", OleDbType.TinyInt);
                        mCmd1.Parameters["@FenceFlag"].Value = FenceVal;
                    }
                }

                // The date filter applies only when both ends are given. A single null bound turns
                // off date filtering entirely rather than leaving the range open on one side.
                if (fromDt != null && toDate != null)
                {
                    if (ShowAttenSwipeDate == "Y")
                    {
                        // This is the same swipe-date-or-entry-date test as in the data-source
                        // methods, here with OleDb DBDate parameters that are bound twice.
                        sb.Append(" AND ( (attendence.Swipedt >= ? AND attendence.Swipedt <= ? ) OR ( attendence.dt >= ? AND attendence.dt <= ? AND Swipedt IS NULL ) ) ");
                        mCmd1.Parameters.Add("@fromDt1", OleDbType.DBDate);
                        mCmd1.Parameters.Add("@toDt1", OleDbType.DBDate);
                        mCmd1.Parameters.Add("@fromDt2", OleDbType.DBDate);
                        mCmd1.Parameters.Add("@toDt2", OleDbType.DBDate);

                        mCmd1.Parameters["@fromDt1"].Value = fromDt;
                        mCmd1.Parameters["@toDt1"].Value = toDate;
                        mCmd1.Parameters["@fromDt2"].Value = fromDt;
                        mCmd1.Parameters["@toDt2"].Value = toDate;
                    }
                    else
                    {
                        sb.Append(" and attendence.Dt >= ? and attendence.Dt <= ? ");
                        mCmd1.Parameters.Add("@fromDt", OleDbType.DBDate);
                        mCmd1.Parameters.Add("@toDt", OleDbType.DBDate);
                        mCmd1.Parameters["@fromDt"].Value = fromDt;
                        mCmd1.Parameters["@toDt"].Value = toDate;
                    }
                }

                // mFilterCond and Userfilter are appended as raw SQL inside the inner WHERE. Each
                // must therefore start with its own AND and add no "?" marks of its own, because
                // no parameters are bound for them.
                if (mFilterCond != "")
                {
                    sb.Append(mFilterCond);
                }


                if (Userfilter != "")
                {
                    sb.Append(Userfilter);
                }

                // The employee-code parameter follows the date parameters. This is the reverse of
                // the order in the data-source methods, matching where its "?" sits in this text.
                if (empCode != 0)
                {
                    sb.Append(" and attendence.emp_code = ?");
                    mCmd1.Parameters.Add("@empCode", OleDbType.Integer);
                    mCmd1.Parameters["@empCode"].Value = empCode;
                }

                if (IpAdd != "")
                {
                    sb.Append(" and attendence.UserIPAdd = ?");
                    mCmd1.Parameters.Add("@UserIPAdd", OleDbType.VarChar);
                    mCmd1.Parameters["@UserIPAdd"].Value = IpAdd;
                }

                if (machineName != "")
                {
                    sb.Append(" and attendence.UserMacName = ?");
                    mCmd1.Parameters.Add("@UserMacName", OleDbType.VarChar);
                    mCmd1.Parameters["@UserMacName"].Value = machineName;
                }

                //If In Or Out Exists
                if (InOutType != "")
                {


                    //Here One digit In or One digit Out received so just substring 1 character

                    sb.Append(" AND attendence.In_Out = ?  ");
                    // Only the first character is bound, so a value such as "In" filters on "I".
                    // An empty string skips this block, so Substring never sees an empty value.
                    mCmd1.Parameters.Add("@In_Out", OleDbType.VarChar);
                    mCmd1.Parameters["@In_Out"].Value = InOutType.Substring(0, 1);

                }
                if (IsEffUsedHrsChecked == "Y" || IsEffLostHrsChecked == "Y")
                {
                    // Whenever either hours column is requested, rows coded Z, X or Y are removed
                    // before the window functions run. Because LAG works on the rows that survive
                    // the WHERE, those rows never break an in/out pair.
                    sb.Append(" AND (attendence.In_Out !='Z' and attendence.In_Out !='X' and attendence.In_Out !='Y' ) ");
                }

                if (IsShowSwipeDatenotUpdated)
                {
                    // This restricts the rows to swipes whose swipe date has not been set yet.
                    sb.Append(" and attendence.swipedt is null ");
                }
                // The command and the builder are both passed by ref before the derived table
                // closes. Anything it appends therefore lands in the inner WHERE, after every
                // parameter added above.
                TorriTix.GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");

                // The alias t closes the derived table. The outer ORDER BY can use only column
                // names that t exposes.
                sb.Append(" )t ");

                if (OrderbyEmpName)
                {
                    // Srno is the last sort key, so two punches with the same date and time keep a
                    // stable order.
                    sb.Append(" ORDER BY emp_name, Dt, Entry_Time, Srno ");
                }
                else
                {
                    sb.Append(" ORDER BY emp_t_code, Dt, Entry_Time, Srno ");
                }


                mCmd1.CommandText = sb.ToString();

                // The parameters are passed in the order they were added, which must match the
                // order of the "?" marks in CommandText.
                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                return ds;
            }
            catch (Exception ee)
            {
                // The exception is kept in the shared field ex and null is returned, so callers
                // must check for null and read ex to learn what failed.
                ex = ee;
                ds = null;
                return null;
            }
        }


    }
}
