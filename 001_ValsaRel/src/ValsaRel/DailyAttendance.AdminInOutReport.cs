/*
 * Builds and runs one SQL query that lists attendance swipe rows for an administrator report and
 * returns them as a DataSet. An inner subquery picks the rows, joins employee data and, on
 * request, works out the time between an out-swipe and the next in-swipe (lost) or between an
 * in-swipe and the next out-swipe (used). The outer query reshapes those durations per database
 * type and sorts the result. Filters are added to the SQL text and to the shared command's OleDb
 * parameters in step, because the `?` markers are bound by position. Any failure is stored in `ex`
 * and the method returns null.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using PelriZa;
using PelriZa.Interface;
using HRUserSetup;
using WebConnection;
using TorriTix;
using System.Data.Common;
using System.Net.Mail;

namespace ValsaRel
{
    public partial class DailyAttendance
    {
        #region HR Administrator

        /// <summary>
        /// Passing an empty string for mFilterCond, Userfilter, IpAdd, machineName or InOutType, or
        /// 0 for empCode or mApproverEmpCode, leaves that filter out. pHRView picks between all
        /// employees and only those under the workflow approval rules.
        /// </summary>
        public DataSet DailyInOutReport4076(string mFilterCond, int empCode, DateTime? fromDt, DateTime? toDate,
            string IpAdd, string machineName, string InOutType, int mApproverEmpCode, bool pHRView, Boolean OrderbyEmpName = false,
            Boolean fence = false, byte FenceVal = 0, string Userfilter = "", string strEmpStatus = "", string IsEffUsedHrsChecked = "",
            string IsEffLostHrsChecked = "", bool IsShowSwipeDatenotUpdated = false)
        {
            DataSet DSet = new DataSet();
            // The attendance settings are read before the SQL is built, because
            // ShowAttenOnSwipeDate decides whether rows match daily attendance and the date range
            // on Swipedt or on Dt.
            PayslipUserSetUp objUserSetup = new PayslipUserSetUp(mProvider);

            objUserSetup.GetAttenSett();
            // A null setting becomes "", so every later check against "Y" takes the Dt branch.
            string ShowAttenOnSwipeDate = Convert.ToString(objUserSetup.ShowAttenOnSwipeDate ?? "");

            BraneBex.GetCommand(ref mCmd1);
            try
            {

                // mCmd1 is a shared field, so parameters from an earlier query are cleared before
                // new ones are added in placeholder order.
                this.mCmd1.Parameters.Clear();
                sb = new StringBuilder();

                sb.Append(" SELECT srno, emp_code, emp_name, emp_t_code, Dt, Entry_Time, In_Out, IP, Machine, Swipedt ");
                sb.Append(", MobEmpRemark, MobApprRemark ");
                // The outer select must list the same columns the inner select makes, so both add
                // UDAType1 and UDAType2 under the same Userfilter check.
                if (Userfilter != "")
                {
                    sb.Append(", UDAType1, UDAType2 ");
                }
                sb.Append(" ,case when BodyTemp is null then 0.00 else BodyTemp end BodyTemp ");
                switch (BraneBex.GDatabaseType)
                {

                    case (int)BraneBex.GetDatabaseType.MsAccess:
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                        // On SQL Server the inner value is a datetime difference counted from
                        // 1900-01-01. Here DATEDIFF turns it into whole minutes (out at 09:00, in
                        // at 09:45 gives 45), passes that to dbo.InHours, and turns any ':' in the
                        // result into '.'. The MsAccess case shares this SQL Server syntax.
                        sb.Append(" , replace(dbo.InHours((DATEDIFF(MINUTE,Convert(Datetime,'1900-01-01') , m_EffHrsLost))), ':','.') as m_EffHrsLost ");
                        sb.Append(" , replace(dbo.InHours((DATEDIFF(MINUTE,Convert(Datetime,'1900-01-01') , m_EffHrsUsed))), ':','.') as m_EffHrsUsed ");
                        break;
                    case (int)BraneBex.GetDatabaseType.Oracle:
                        // On Oracle the inner value is already an 'hh24:mi' string, so '00:45'
                        // becomes '00' || '.' || '45' = '00.45'. NULL stays NULL.
                        sb.Append(" , case when m_EffHrsLost IS NULL then NULL else SUBSTR(m_EffHrsLost, 1, 2) ||'.'|| SUBSTR(m_EffHrsLost, 4, 5) end m_EffHrsLost ");
                        sb.Append(" , case when m_EffHrsUsed IS NULL then NULL else SUBSTR(m_EffHrsUsed, 1, 2) ||'.'|| SUBSTR(m_EffHrsUsed, 4, 5) end m_EffHrsUsed ");
                        break;
                }
                // Everything up to the closing ")t" is the inner query, so all filters below apply
                // before the outer select and sort.
                sb.Append(" from ( ");
                sb.Append(" SELECT DISTINCT attendence.srno, empinfo.emp_code, empinfo.emp_name, empinfo.emp_t_code, ");
                sb.Append(" attendence.Dt, attendence.Entry_Time, attendence.In_Out,UserIPAdd as IP, ");
                sb.Append(" UserMacName as Machine, Attendence.Swipedt ");
                sb.Append(", Attendence.MobEmpRemark, Attendence.MobApprRemark ");
                if (Userfilter != "")
                {
                    sb.Append(", UDAType1, UDAType2 ");
                }
                sb.Append(" ,case when attendence.BodyTemp is null then 0.00 else attendence.BodyTemp end BodyTemp ");
                switch (BraneBex.GDatabaseType)
                {

                    case (int)BraneBex.GetDatabaseType.MsAccess:
                    case (int)BraneBex.GetDatabaseType.SqlServer:

                        // Only the exact pairs Y/Y, Y/N and N/Y compute durations. Any other pair,
                        // such as "Y" with "", falls through to the branch where both columns are
                        // NULL.
                        if (IsEffLostHrsChecked == "Y" && IsEffUsedHrsChecked == "Y")
                        {
                            // Lost time is set on an 'I' row when the row just before it, ordered
                            // by employee and entry time, is an 'O' for the same employee on the
                            // same swipe date. Its value is the gap between the two entry times.
                            // The window runs after WHERE, so the row filters below change which
                            // row counts as the previous one.
                            sb.Append(" , iif(In_Out='I' and LAG(In_Out, 1) over(order by empinfo.emp_code, attendence.entrydatetime ) = 'O' ");
                            sb.Append(" and attendence.Swipedt= LAG(attendence.Swipedt,1) over(order by empinfo.emp_code, attendence.entrydatetime ) ");
                            sb.Append(" and empinfo.emp_code= LAG(empinfo.emp_code,1) over(order by empinfo.emp_code, attendence.entrydatetime ), ");
                            sb.Append(" entrydatetime - LAG(entrydatetime, 1) over(order by empinfo.emp_code, attendence.entrydatetime ),null) as m_EffHrsLost ");
                            // Used time is the mirror case: an 'O' row directly after an 'I' row
                            // for the same employee and swipe date. For example, in at 09:00 and
                            // out at 13:30 gives 04:30 on the 'O' row.
                            sb.Append(" , iif(In_Out='O' and LAG(In_Out, 1) over(order by empinfo.emp_code, attendence.entrydatetime ) = 'I' ");
                            sb.Append(" and attendence.Swipedt= LAG(attendence.Swipedt,1) over(order by empinfo.emp_code, attendence.entrydatetime ) ");
                            sb.Append(" and empinfo.emp_code= LAG(empinfo.emp_code,1) over(order by empinfo.emp_code, attendence.entrydatetime ), ");
                            sb.Append(" entrydatetime  - LAG(entrydatetime, 1) over(order by empinfo.emp_code, attendence.entrydatetime ),null) as m_EffHrsUsed ");
                        }
                        else if (IsEffLostHrsChecked == "Y" && IsEffUsedHrsChecked == "N")
                        {
                            sb.Append(" , iif(In_Out='I' and LAG(In_Out, 1) over(order by empinfo.emp_code, attendence.entrydatetime ) = 'O' ");
                            sb.Append(" and attendence.Swipedt= LAG(attendence.Swipedt,1) over(order by empinfo.emp_code, attendence.entrydatetime ) ");
                            sb.Append(" and empinfo.emp_code= LAG(empinfo.emp_code,1) over(order by empinfo.emp_code, attendence.entrydatetime ), ");
                            sb.Append(" entrydatetime - LAG(entrydatetime, 1) over(order by empinfo.emp_code, attendence.entrydatetime ),null) as m_EffHrsLost ");
                            sb.Append(" , NULL as m_EffHrsUsed ");
                        }
                        else if (IsEffLostHrsChecked == "N" && IsEffUsedHrsChecked == "Y")
                        {
                            sb.Append(" , NULL as m_EffHrsLost ");
                            sb.Append(" , iif(In_Out='O' and LAG(In_Out, 1) over(order by empinfo.emp_code, attendence.entrydatetime ) = 'I' ");
                            sb.Append(" and attendence.Swipedt= LAG(attendence.Swipedt,1) over(order by empinfo.emp_code, attendence.entrydatetime ) ");
                            sb.Append(" and empinfo.emp_code= LAG(empinfo.emp_code,1) over(order by empinfo.emp_code, attendence.entrydatetime ), ");
                            sb.Append(" entrydatetime - LAG(entrydatetime, 1) over(order by empinfo.emp_code, attendence.entrydatetime ),null) as m_EffHrsUsed ");
                        }
                        else
                        {
                            sb.Append(" ,NULL as m_EffHrsLost, NULL as m_EffHrsUsed ");
                        }
                        break;
                    case (int)BraneBex.GetDatabaseType.Oracle:
                        if (IsEffLostHrsChecked == "Y" && IsEffUsedHrsChecked == "Y")
                        {
                            // The Oracle window also orders by srno, so two swipes with the same
                            // entry time have a fixed order. Adding the date difference (a
                            // fraction of a day) to midnight and formatting with 'hh24:mi' gives a
                            // clock-style duration. That works because both rows share a swipe
                            // date.
                            sb.Append(" , case when In_Out='I' and LAG(In_Out,1) over(order by empinfo.emp_code, attendence.entrydatetime, attendence.srno ) = 'O' ");
                            sb.Append(" and attendence.Swipedt= LAG(attendence.Swipedt,1) over(order by empinfo.emp_code, attendence.entrydatetime, attendence.srno ) ");
                            sb.Append(" and empinfo.emp_code= LAG(empinfo.emp_code,1) over(order by empinfo.emp_code, attendence.entrydatetime, attendence.srno ) then ");
                            sb.Append(" to_char(to_date('1970-01-01 00:00', 'yyyy-mm-dd hh24:mi') + (entrydatetime - LAG(entrydatetime,1) over(order by empinfo.emp_code, attendence.entrydatetime, attendence.srno )),'hh24:mi')  else null end  m_EffHrsLost ");
                            sb.Append(" , case when In_Out='O' and LAG(In_Out, 1) over(order by empinfo.emp_code, attendence.entrydatetime,attendence.srno ) = 'I' ");
                            sb.Append(" and attendence.Swipedt= LAG(attendence.Swipedt,1) over(order by empinfo.emp_code, attendence.entrydatetime, attendence.srno ) ");
                            sb.Append(" and empinfo.emp_code= LAG(empinfo.emp_code,1) over(order by empinfo.emp_code, attendence.entrydatetime, attendence.srno ) then ");
                            sb.Append(" to_char(to_date('1970-01-01 00:00', 'yyyy-mm-dd hh24:mi')+(entrydatetime - LAG(entrydatetime,1) over(order by empinfo.emp_code, attendence.entrydatetime, attendence.srno )),'hh24:mi') else null end m_EffHrsUsed ");
                        }
                        else if (IsEffLostHrsChecked == "Y" && IsEffUsedHrsChecked == "N")
                        {
                            sb.Append(" , case when In_Out='I' and LAG(In_Out,1) over(order by empinfo.emp_code, attendence.entrydatetime, attendence.srno ) = 'O' ");
                            sb.Append(" and attendence.Swipedt= LAG(attendence.Swipedt,1) over(order by empinfo.emp_code, attendence.entrydatetime, attendence.srno ) ");
                            sb.Append(" and empinfo.emp_code= LAG(empinfo.emp_code,1) over(order by empinfo.emp_code, attendence.entrydatetime, attendence.srno ) then ");
                            sb.Append(" to_char(to_date('1970-01-01 00:00', 'yyyy-mm-dd hh24:mi') + (entrydatetime - LAG(entrydatetime,1) over(order by empinfo.emp_code, attendence.entrydatetime, attendence.srno )),'hh24:mi') else null end m_EffHrsLost ");
                            sb.Append(", NULL as m_EffHrsUsed ");
                        }
                        else if (IsEffLostHrsChecked == "N" && IsEffUsedHrsChecked == "Y")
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

                // In the HR view every attendance row is kept through left joins, even rows with
                // no matching employee or location record.
                if (pHRView)
                {
                    sb.Append(" FROM attendence Left Join Empinfo on  ");
                    sb.Append(" empinfo.emp_code = attendence.emp_code ");
                    // The location table is joined whenever fence is set. It is filtered only when
                    // FenceVal is not 0.
                    if (fence == true)
                    {
                        sb.Append(" Left Join LocationStatusList on  ");
                        sb.Append(" attendence.SrNo = LocationStatusList.SrNo ");
                    }

                    // Matching daily attendance rows are required only when a user filter is
                    // given. The filter text can then refer to daily attendance columns.
                    if (Userfilter != "")
                    {
                        sb.Append(" INNER JOIN dailyatten ");
                        if (ShowAttenOnSwipeDate == "Y")
                        {
                            sb.Append(" ON attendence.emp_code = dailyatten.emp_code and attendence.SwipeDT = dailyatten.dt ");
                        }
                        else
                        {
                            sb.Append(" ON attendence.emp_code = dailyatten.emp_code and attendence.Dt = dailyatten.dt ");
                        }
                    }

                    // "1=1" lets every later condition start with AND, whichever joins came
                    // before.
                    sb.Append(" WHERE 1=1 ");

                    // The FenceFlag parameter is added here, before the shared filters, because
                    // its `?` comes first in the SQL text in this view.
                    if (fence == true && FenceVal != 0)
                    {
                        sb.Append(" AND LocationStatusList.FenceFlag = ? ");
                        this.mCmd1.Parameters.Add("@FenceFlag", OleDbType.TinyInt);
                        this.mCmd1.Parameters["@FenceFlag"].Value = FenceVal;
                    }
                }
                else
                {
                    // In the workflow view the comma-joined tables are inner joins made in WHERE.
                    // With fence set and FenceVal 0, attendance rows without a LocationStatusList
                    // entry are still dropped, unlike in the HR view.
                    sb.Append(" FROM WorkFlow_EmpInfo, WorkFlow_Rule, attendence, Empinfo ");
                    if (fence == true)
                    {
                        sb.Append(",LocationStatusList ");
                    }

                    if (Userfilter != "")
                    {
                        sb.Append(" ,DailyAtten ");
                    }

                    // Links each employee's approval level to its rule, and the employee to their
                    // attendance and employee record.
                    sb.Append(" WHERE WorkFlow_EmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
                    sb.Append(" AND WorkFlow_EmpInfo.Emp_Code = attendence.emp_code ");
                    sb.Append(" AND attendence.emp_code = Empinfo.emp_code ");

                    if (fence == true)
                    {
                        sb.Append(" AND attendence.SrNo = LocationStatusList.SrNo ");
                    }

                    if (Userfilter != "")
                    {
                        sb.Append(" AND attendence.emp_code = dailyatten.emp_code ");
                        if (ShowAttenOnSwipeDate == "Y")
                        {
                            sb.Append(" and attendence.SwipeDT = dailyatten.dt ");
                        }
                        else
                        {
                            sb.Append(" and attendence.Dt = dailyatten.dt ");
                        }
                    }

                    // The module id 4 is always the first positional parameter in this view. The
                    // approver and fence parameters follow in the same order as their `?` markers.
                    sb.Append(" AND WorkFlow_Rule.WorkModule_ID = ? ");
                    this.mCmd1.Parameters.Add("@WorkModule_ID", OleDbType.Integer);
                    this.mCmd1.Parameters["@WorkModule_ID"].Value = 4;
                    // An approver code of 0 leaves the approver filter out, so every approver's
                    // employees are listed.
                    if (mApproverEmpCode != 0)
                    {
                        sb.Append(" AND WorkFlow_EmpInfo.Apr_Emp_Code = ? ");
                        this.mCmd1.Parameters.Add("@Apr_Emp_Code", OleDbType.Integer);
                        this.mCmd1.Parameters["@Apr_Emp_Code"].Value = mApproverEmpCode;
                    }
                    if (fence == true && FenceVal != 0)
                    {
                        sb.Append(" AND LocationStatusList.FenceFlag = ? ");
                        this.mCmd1.Parameters.Add("@FenceFlag", OleDbType.TinyInt);
                        this.mCmd1.Parameters["@FenceFlag"].Value = FenceVal;
                    }
                }

                if (fromDt.HasValue && toDate.HasValue)
                {
                    // A row matches if its swipe date is in range, or if it has no swipe date and
                    // its Dt is in range. The same two dates are therefore bound twice, in the
                    // order of the four markers.
                    if (ShowAttenOnSwipeDate == "Y")
                    {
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
                // Both filter strings are added as given, with no parameters of their own, so each
                // must begin with its own connector such as " AND ".
                if (mFilterCond != "")
                {
                    sb.Append(mFilterCond);
                }

                if (Userfilter != "")
                {
                    sb.Append(Userfilter);
                }
                if (empCode != 0)
                {
                    // Employee, IP, machine and in/out parameters are added in the same order
                    // their markers are added to the text. Moving one of these blocks without
                    // moving its parameter would bind values to the wrong columns.
                    sb.Append(" and attendence.emp_code = ?");
                    this.mCmd1.Parameters.Add("@empCode", OleDbType.Integer);
                    this.mCmd1.Parameters["@empCode"].Value = empCode;
                }
                if (IpAdd != "")
                {
                    sb.Append(" and attendence.UserIPAdd = ?");
                    this.mCmd1.Parameters.Add("@UserIPAdd", OleDbType.VarChar);
                    this.mCmd1.Parameters["@UserIPAdd"].Value = IpAdd;
                }
                if (machineName != "")
                {
                    sb.Append(" and attendence.UserMacName = ?");
                    this.mCmd1.Parameters.Add("@UserMacName", OleDbType.VarChar);
                    this.mCmd1.Parameters["@UserMacName"].Value = machineName;
                }
                if (InOutType != "")
                {
                    sb.Append(" AND attendence.In_Out = ?  ");
                    mCmd1.Parameters.Add("@In_Out", OleDbType.VarChar);
                    // Only the first character is compared, so "In" matches 'I' and "Out" matches
                    // 'O'.
                    mCmd1.Parameters["@In_Out"].Value = InOutType.Substring(0, 1);
                }

                // When either duration is asked for, rows marked 'Z', 'X' or 'Y' are removed, so
                // they cannot sit between an out and the next in and break the pairing.
                if (IsEffUsedHrsChecked == "Y" || IsEffLostHrsChecked == "Y")
                {
                    sb.Append(" AND (attendence.In_Out !='Z' and attendence.In_Out !='X' and attendence.In_Out !='Y' ) ");
                }

                if (IsShowSwipeDatenotUpdated == true)
                {
                    sb.Append(" and attendence.swipedt is null ");
                }

                // Both the builder and the command are passed by reference, and this runs before
                // the subquery is closed. Anything it adds therefore ends up inside the inner
                // WHERE, after the parameters above.
                TorriTix.GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");

                // The derived table needs the alias t so the outer select and ORDER BY can refer
                // to its columns without table prefixes.
                sb.Append(" )t ");

                // Rows are sorted by name or by emp_t_code, then by date and entry time, so each
                // employee's swipes come in time order.
                if (OrderbyEmpName)
                {
                    sb.Append(" ORDER BY emp_name, Dt, Entry_Time ");
                }
                else
                {
                    sb.Append(" ORDER BY emp_t_code, Dt, Entry_Time ");
                }

                mCmd1.CommandText = sb.ToString();

                // The text and the parameter collection built above are run together through
                // objDB, which returns the DataSet.
                DSet = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                return DSet;
            }
            catch (Exception e)
            {
                // The exception is kept in the ex field rather than thrown, so callers must treat
                // a null return as failure and read ex for the cause.
                ex = e; DSet = null;
                return null;
            }
        }
        #endregion
    }
}
