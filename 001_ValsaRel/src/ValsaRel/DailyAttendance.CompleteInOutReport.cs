/*
 * Builds and runs one parameterised query that returns each in/out punch in a date range with
 * employee details, optional geofence and daily-attendance joins, and the effective hours lost or
 * used between consecutive punches. The method writes the SQL into the shared StringBuilder sb
 * and, in the same order, adds positional OleDb parameters to mCmd1 so each ? lines up with its
 * value. An inner derived table computes punch gaps with LAG windows in the dialect selected by
 * BraneBex.GDatabaseType, and the outer select turns those gaps into hours.minutes text. The
 * ShowAttenOnSwipeDate setting, read first, decides whether date filters and daily-attendance
 * joins use the swipe date or the attendance date. On any exception the error is kept in ex and
 * null is returned.
 */
#region UsingDirective

using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data;
using System.Data.OleDb;

using TorriTix;
using WebConnection;
using PelriZa.Interface;
using HRUserSetup;
using System.Text;
using static TorriTix.GlobalFunctions;

#endregion UsingDirective

namespace ValsaRel
{
    public partial class DailyAttendance
    {
        /// <summary>
        /// Returns null on failure, so callers must check the result before use. Optional filters
        /// count as absent at their neutral values: empty strings, empCode 0, mApproverEmpCode 0,
        /// FenceVal 0 and null dates. The two hours flags take effect only as exact "Y"/"N" pairs,
        /// and any other value yields NULL hours columns.
        /// </summary>
        public DataSet DailyInOutReport_old_2024(string mFilterCond, int empCode, DateTime? fromDt, DateTime? toDate, string IpAdd, string machineName, string InOutType, int mApproverEmpCode, bool pHRView, bool OrderbyEmpName = false, bool fence = false, byte FenceVal = 0 ,string Userfilter = ""
            , string strEmpStatus = "", string IsEffUsedHrsChecked = "", string IsEffLostHrsChecked = "", bool IsShowSwipeDatenotUpdated = false)
        {
            // ShowAttenOnSwipeDate is read from these attendance settings before any SQL is
            // written, because both the daily-attendance join and the date range filter depend on
            // it.
            PayslipUserSetUp setup = new PayslipUserSetUp(mProvider);
            setup.GetAttenSett();
            // A null setting becomes an empty string, which takes the attendance-date branches
            // because only "Y" switches to the swipe date.
            string ShowAttenOnSwipeDate = Convert.ToString(setup.ShowAttenOnSwipeDate ?? "");
            DataSet dtAttInfo = new DataSet();
            // mCmd1 is obtained here and reused for the whole query. Clearing its parameters next
            // drops values left from earlier use, which would otherwise shift every positional ?
            // binding.
            BraneBex.GetCommand(ref mCmd1);
            try
            {
                mCmd1.Parameters.Clear();

                // sb is a member field, so it is rebuilt here to keep text from an earlier call
                // out of this query.
                sb = new StringBuilder();
                // The outer select reads from the derived table t closed near the end. It repeats
                // the inner columns and is where the raw hour gaps are reformatted.
                sb.Append(" SELECT srno, emp_code, emp_name, emp_t_code, Dt, Entry_Time, In_Out, IP, Machine, Swipedt ");
                sb.Append(", MobEmpRemark, MobApprRemark ");
                // UDAType1 and UDAType2 come from dailyatten, which is joined only when Userfilter
                // is non-empty. This check must match the inner one, or the outer select would
                // name columns t does not have.
                if (Userfilter!="")
                {
                    sb.Append(", UDAType1, UDAType2 ");
                }
                // A missing body temperature is reported as 0.00 rather than NULL, both here and
                // in the inner query.
                sb.Append(" ,case when BodyTemp is null then 0.00 else BodyTemp end BodyTemp ");
                // For database types 1 and 2 the inner gap is a datetime measured from the base
                // date 1900-01-01. Taking DATEDIFF in minutes from that base recovers the gap
                // length, which dbo.InHours formats. Replacing ':' with '.' gives, for example, 45
                // minutes as 00.45.
                if (BraneBex.GDatabaseType == 1 || BraneBex.GDatabaseType == 2)
                {
                    sb.Append(" , replace(dbo.InHours((DATEDIFF(MINUTE,Convert(Datetime,'1900-01-01') , m_EffHrsLost))), ':','.') as m_EffHrsLost ");
                    sb.Append(" , replace(dbo.InHours((DATEDIFF(MINUTE,Convert(Datetime,'1900-01-01') , m_EffHrsUsed))), ':','.') as m_EffHrsUsed ");
                }
                else if (BraneBex.GDatabaseType == 4)
                {
                    // For database type 4 the inner query already holds the gap as a whole number
                    // of minutes from TIMESTAMPDIFF, so InHours is applied to it directly.
                    sb.Append(" , InHours(m_EffHrsLost) as m_EffHrsLost, InHours(m_EffHrsUsed) as m_EffHrsUsed ");
                }
                else if (BraneBex.GDatabaseType == 3)
                {
                    // For database type 3 the inner gap is text in hh24:mi form. Characters 1–2
                    // and 4–5 are joined with a dot, so '00:45' becomes '00.45', and NULL stays
                    // NULL.
                    sb.Append(" , case when m_EffHrsLost IS NULL then NULL else SUBSTR(m_EffHrsLost, 1, 2) ||'.'|| SUBSTR(m_EffHrsLost, 4, 5) end m_EffHrsLost ");
                    sb.Append(" , case when m_EffHrsUsed IS NULL then NULL else SUBSTR(m_EffHrsUsed, 1, 2) ||'.'|| SUBSTR(m_EffHrsUsed, 4, 5) end m_EffHrsUsed ");
                }


                // The inner query is wrapped as derived table t so the window-function results can
                // be reformatted and ordered by alias in the outer select.
                sb.Append(" from ( ");
                // DISTINCT removes repeated rows that the extra joins can produce. The window
                // columns differ on each row, so DISTINCT does not merge punches that carry
                // different gaps.
                sb.Append(" SELECT DISTINCT attendence.srno, empinfo.emp_code, empinfo.emp_name, empinfo.emp_t_code, ");
                sb.Append(" attendence.Dt, attendence.Entry_Time, attendence.In_Out,UserIPAdd as IP, ");
                sb.Append(" UserMacName as Machine, Attendence.Swipedt ");
                sb.Append(", Attendence.MobEmpRemark, Attendence.MobApprRemark ");

                if (Userfilter != "")
                {
                    sb.Append(", UDAType1, UDAType2 ");
                }
                sb.Append(" ,case when attendence.BodyTemp is null then 0.00 else attendence.BodyTemp end BodyTemp ");

                // LAG compares each punch with the one before it in order of employee,
                // entrydatetime and the OrderBy row number. A gap is recorded only when that
                // earlier punch belongs to the same employee and has the same Swipedt, so gaps
                // never span employees or swipe days.
                switch (BraneBex.GDatabaseType)
                {
                    case 1:
                    case 2:

                        if (IsEffLostHrsChecked == "Y" && IsEffUsedHrsChecked == "Y")
                        {
                            // The OrderBy row number is the last sort key, so two punches with the
                            // same entrydatetime still have a fixed order and LAG always picks the
                            // same earlier row.
                            sb.Append(" , iif(In_Out='I' and LAG(In_Out, 1) over(order by empinfo.emp_code, attendence.entrydatetime,OrderBy ) = 'O' ");
                            sb.Append(" and attendence.Swipedt= LAG(attendence.Swipedt,1) over(order by empinfo.emp_code, attendence.entrydatetime,OrderBy ) ");
                            sb.Append(" and empinfo.emp_code= LAG(empinfo.emp_code,1) over(order by empinfo.emp_code, attendence.entrydatetime,OrderBy ), ");
                            sb.Append(" entrydatetime - LAG(entrydatetime, 1) over(order by empinfo.emp_code, attendence.entrydatetime,OrderBy ),null) as m_EffHrsLost ");

                            sb.Append(" , iif(In_Out='O' and LAG(In_Out, 1) over(order by empinfo.emp_code, attendence.entrydatetime,OrderBy ) = 'I' ");
                            sb.Append(" and attendence.Swipedt= LAG(attendence.Swipedt,1) over(order by empinfo.emp_code, attendence.entrydatetime,OrderBy ) ");
                            sb.Append(" and empinfo.emp_code= LAG(empinfo.emp_code,1) over(order by empinfo.emp_code, attendence.entrydatetime,OrderBy ), ");
                            sb.Append(" entrydatetime  - LAG(entrydatetime, 1) over(order by empinfo.emp_code, attendence.entrydatetime,OrderBy ),null) as m_EffHrsUsed ");

                        }
                        else if (IsEffLostHrsChecked == "Y" && IsEffUsedHrsChecked == "N")
                        {
                            sb.Append(" , iif(In_Out='I' and LAG(In_Out, 1) over(order by empinfo.emp_code, attendence.entrydatetime,OrderBy ) = 'O' ");
                            sb.Append(" and attendence.Swipedt= LAG(attendence.Swipedt,1) over(order by empinfo.emp_code, attendence.entrydatetime,OrderBy ) ");
                            sb.Append(" and empinfo.emp_code= LAG(empinfo.emp_code,1) over(order by empinfo.emp_code, attendence.entrydatetime,OrderBy ), ");
                            sb.Append(" entrydatetime - LAG(entrydatetime, 1) over(order by empinfo.emp_code, attendence.entrydatetime,OrderBy ),null) as m_EffHrsLost ");
                            sb.Append(" , NULL as m_EffHrsUsed ");

                        }
                        else if (IsEffLostHrsChecked == "N" && IsEffUsedHrsChecked == "Y")
                        {
                            sb.Append(" , NULL as m_EffHrsLost ");
                            sb.Append(" , iif(In_Out='O' and LAG(In_Out, 1) over(order by empinfo.emp_code, attendence.entrydatetime,OrderBy ) = 'I' ");
                            sb.Append(" and attendence.Swipedt= LAG(attendence.Swipedt,1) over(order by empinfo.emp_code, attendence.entrydatetime,OrderBy ) ");
                            sb.Append(" and empinfo.emp_code= LAG(empinfo.emp_code,1) over(order by empinfo.emp_code, attendence.entrydatetime,OrderBy ), ");
                            sb.Append(" entrydatetime - LAG(entrydatetime, 1) over(order by empinfo.emp_code, attendence.entrydatetime,OrderBy ),null) as m_EffHrsUsed ");

                        }
                        else
                        {

                            // Any flag pair other than the three handled above, including empty
                            // strings, still produces both columns as NULL so the outer select
                            // always finds them.
                            sb.Append(" ,NULL as m_EffHrsLost, NULL as m_EffHrsUsed ");

                        }
                        break;

                    // This dialect adds the interval to midnight of a fixed day and formats the
                    // result as hh24:mi. The outer select then rewrites that text with SUBSTR.
                    case 3:
                        if (IsEffLostHrsChecked == "Y" && IsEffUsedHrsChecked == "Y")
                        {
                            sb.Append(" , case when In_Out='I' and LAG(In_Out,1) over(order by empinfo.emp_code, attendence.entrydatetime, attendence.OrderBy ) = 'O' ");
                            sb.Append(" and attendence.Swipedt= LAG(attendence.Swipedt,1) over(order by empinfo.emp_code, attendence.entrydatetime, attendence.OrderBy ) ");
                            sb.Append(" and empinfo.emp_code= LAG(empinfo.emp_code,1) over(order by empinfo.emp_code, attendence.entrydatetime, attendence.OrderBy ) then ");
                            sb.Append(" to_char(to_date('1970-01-01 00:00', 'yyyy-mm-dd hh24:mi') + (entrydatetime - LAG(entrydatetime,1) over(order by empinfo.emp_code, attendence.entrydatetime, attendence.OrderBy )),'hh24:mi')  else null end  m_EffHrsLost ");

                            sb.Append(" , case when In_Out='O' and LAG(In_Out, 1) over(order by empinfo.emp_code, attendence.entrydatetime,attendence.OrderBy ) = 'I' ");
                            sb.Append(" and attendence.Swipedt= LAG(attendence.Swipedt,1) over(order by empinfo.emp_code, attendence.entrydatetime, attendence.OrderBy ) ");
                            sb.Append(" and empinfo.emp_code= LAG(empinfo.emp_code,1) over(order by empinfo.emp_code, attendence.entrydatetime, attendence.OrderBy ) then ");
                            sb.Append(" to_char(to_date('1970-01-01 00:00', 'yyyy-mm-dd hh24:mi')+(entrydatetime - LAG(entrydatetime,1) over(order by empinfo.emp_code, attendence.entrydatetime, attendence.OrderBy )),'hh24:mi') else null end m_EffHrsUsed ");

                        }
                        else if (IsEffLostHrsChecked == "Y" && IsEffUsedHrsChecked == "N")
                        {
                            sb.Append(" , case when In_Out='I' and LAG(In_Out,1) over(order by empinfo.emp_code, attendence.entrydatetime, attendence.OrderBy ) = 'O' ");
                            sb.Append(" and attendence.Swipedt= LAG(attendence.Swipedt,1) over(order by empinfo.emp_code, attendence.entrydatetime, attendence.OrderBy ) ");
                            sb.Append(" and empinfo.emp_code= LAG(empinfo.emp_code,1) over(order by empinfo.emp_code, attendence.entrydatetime, attendence.OrderBy ) then ");
                            sb.Append(" to_char(to_date('1970-01-01 00:00', 'yyyy-mm-dd hh24:mi') + (entrydatetime - LAG(entrydatetime,1) over(order by empinfo.emp_code, attendence.entrydatetime, attendence.OrderBy )),'hh24:mi') else null end m_EffHrsLost ");
                            sb.Append(", NULL as m_EffHrsUsed ");

                        }
                        else if (IsEffLostHrsChecked == "N" && IsEffUsedHrsChecked == "Y")
                        {
                            sb.Append(" , NULL as m_EffHrsLost ");
                            sb.Append(" , case when In_Out='O' and LAG(In_Out, 1) over(order by empinfo.emp_code, attendence.entrydatetime,attendence.OrderBy ) = 'I' ");
                            sb.Append(" and attendence.Swipedt= LAG(attendence.Swipedt,1) over(order by empinfo.emp_code, attendence.entrydatetime, attendence.OrderBy ) ");
                            sb.Append(" and empinfo.emp_code= LAG(empinfo.emp_code,1) over(order by empinfo.emp_code, attendence.entrydatetime, attendence.OrderBy ) then ");
                            sb.Append(" to_char(to_date('1970-01-01 00:00', 'yyyy-mm-dd hh24:mi')+(entrydatetime - LAG(entrydatetime,1) over(order by empinfo.emp_code, attendence.entrydatetime, attendence.OrderBy )),'hh24:mi') else null end m_EffHrsUsed ");

                        }
                        else
                        {
                            sb.Append(" , NULL as m_EffHrsLost, NULL as m_EffHrsUsed ");

                        }
                        break;

                    // Type 4 builds the same two gap columns from one shared window clause instead
                    // of repeating the text in each branch.
                    case 4:
                        string mOver = " over(order by empinfo.emp_code, attendence.entrydatetime, OrderBy ) ";
                        // mFlagsGiven matches the other dialects, where nothing is computed unless
                        // both flags are exactly "Y" or "N". For example, "Y" paired with "" gives
                        // NULL for both columns here as well.
                        bool mFlagsGiven = (IsEffLostHrsChecked == "Y" || IsEffLostHrsChecked == "N") && (IsEffUsedHrsChecked == "Y" || IsEffUsedHrsChecked == "N");
                        // TIMESTAMPDIFF returns whole minutes from the earlier punch to this one.
                        // The outer InHours call relies on this integer form.
                        sb.Append(mFlagsGiven && IsEffLostHrsChecked == "Y" ? " , IF(In_Out='I' and LAG(In_Out,1)" + mOver + "= 'O' and attendence.Swipedt = LAG(attendence.Swipedt,1)" + mOver
                            + "and empinfo.emp_code = LAG(empinfo.emp_code,1)" + mOver + ", TIMESTAMPDIFF(MINUTE, LAG(entrydatetime,1)" + mOver + ", entrydatetime), NULL) as m_EffHrsLost " : " , NULL as m_EffHrsLost ");
                        sb.Append(mFlagsGiven && IsEffUsedHrsChecked == "Y" ? " , IF(In_Out='O' and LAG(In_Out,1)" + mOver + "= 'I' and attendence.Swipedt = LAG(attendence.Swipedt,1)" + mOver
                            + "and empinfo.emp_code = LAG(empinfo.emp_code,1)" + mOver + ", TIMESTAMPDIFF(MINUTE, LAG(entrydatetime,1)" + mOver + ", entrydatetime), NULL) as m_EffHrsUsed " : " , NULL as m_EffHrsUsed ");
                        break;
                }


                // The HR view reads every punch through left joins, with no approver restriction.
                // The other branch limits rows to employees routed through the workflow tables.
                if (pHRView)
                {
                    sb.Append(" FROM\t(Select\tsrno,emp_code,Dt,ShiftId,In_Out,Entry_Time,OfficeWork,OriIn_out,SwipeUsed,Swipedt,EntryDateTime,UserIPAdd  ");
                    sb.Append(" ,UserMacName,LoginSysUser,AprCode,AprDateTime,MobEmpRemark,MobApprRemark,Timezoneid,BodyTemp,ReqFrom,AltSwipeDt ");
                    // This row number numbers punches by employee, entrydatetime and srno. The LAG
                    // windows above use it as the final tie-breaker.
                    sb.Append(" , ROW_NUMBER() OVER (ORDER By Attendence.emp_code, Attendence.entrydatetime,Attendence.srno) as OrderBy   ");
                    sb.Append(" From\tAttendence ) Attendence   ");
                    sb.Append(" Left Join Empinfo on  ");
                    sb.Append(" empinfo.emp_code = attendence.emp_code ");

                    // The fence join is a left join here, but a FenceFlag condition added below
                    // still drops rows that have no LocationStatusList match.
                    if (fence)
                    {
                        sb.Append(" Left Join LocationStatusList on  ");
                        sb.Append(" attendence.SrNo = LocationStatusList.SrNo ");
                    }

                    // With a user filter, only punches that have a matching dailyatten row on the
                    // chosen date are kept, and that row supplies the UDA columns.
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
                    // WHERE 1=1 lets every later condition start with AND whether or not an
                    // earlier one was added.
                    sb.Append(" WHERE 1=1 ");

                    // A FenceVal of 0 means no fence filter; any other value must equal FenceFlag.
                    // The parameter is added right after its ? so positional order holds.
                    if (fence && FenceVal != 0)
                    {
                        sb.Append(" AND LocationStatusList.FenceFlag = ? ");
                        mCmd1.Parameters.Add("@FenceFlag", OleDbType.TinyInt);
                        mCmd1.Parameters["@FenceFlag"].Value = FenceVal;
                    }
                }
                else
                {
                    // In this view the joins are written as a comma list with conditions in WHERE,
                    // so the fence and dailyatten tables act as inner joins here.
                    sb.Append(" FROM WorkFlow_EmpInfo, WorkFlow_Rule ");
                    sb.Append(" , (Select\tsrno,emp_code,Dt,ShiftId,In_Out,Entry_Time,OfficeWork,OriIn_out,SwipeUsed,Swipedt,EntryDateTime,UserIPAdd  ");
                    sb.Append(" , UserMacName,LoginSysUser,AprCode,AprDateTime,MobEmpRemark,MobApprRemark,Timezoneid,BodyTemp,ReqFrom,AltSwipeDt ");
                    sb.Append(" , ROW_NUMBER() OVER (ORDER By Attendence.emp_code, Attendence.entrydatetime,Attendence.srno) as OrderBy   ");
                    sb.Append("     From\tAttendence ) Attendence   ");
                    sb.Append(" , Empinfo ");

                    if (fence)
                    {
                        sb.Append(",LocationStatusList ");
                    }
                    if (Userfilter != "")
                    {
                        sb.Append(" ,DailyAtten ");
                    }
                    // These conditions tie each punch to its employee's workflow level and rule,
                    // so a punch appears once for each matching rule row; the DISTINCT above
                    // removes the repeats.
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
                        if (ShowAttenOnSwipeDate == "Y")
                        {
                            sb.Append(" and attendence.SwipeDT = dailyatten.dt ");
                        }
                        else
                        {
                            sb.Append(" and attendence.Dt = dailyatten.dt ");
                        }


                    }
                    // The module id is bound as a fixed parameter, and the approver and fence
                    // parameters follow it in the same order as their markers.
                    sb.Append(" AND WorkFlow_Rule.WorkModule_ID = ? ");
                    mCmd1.Parameters.Add("@WorkModule_ID", OleDbType.Integer);
                    mCmd1.Parameters["@WorkModule_ID"].Value = 4;

                    // An approver code of 0 leaves out the approver condition, so punches of every
                    // approver in the module are returned.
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

                // The date range applies only when both dates are given; a single date is ignored
                // and no date filter is added.
                if (fromDt.HasValue && toDate.HasValue)
                {
                    if (ShowAttenOnSwipeDate == "Y")
                    {
                        // A punch qualifies by its Swipedt, or by Dt when Swipedt is NULL. The
                        // four parameters are added in the order of the four markers, with fromDt
                        // and toDate each bound twice.
                        sb.Append(" AND ( (attendence.Swipedt >= ? AND attendence.Swipedt <= ? ) OR ( attendence.dt >= ? AND attendence.dt <= ? AND Swipedt IS NULL ) ) ");
                        mCmd1.Parameters.Add("@fromDt1", OleDbType.DBDate);
                        mCmd1.Parameters.Add("@toDt1", OleDbType.DBDate);
                        mCmd1.Parameters.Add("@fromDt2", OleDbType.DBDate);
                        mCmd1.Parameters.Add("@toDt2", OleDbType.DBDate);
                        mCmd1.Parameters["@fromDt1"].Value = fromDt.Value;
                        mCmd1.Parameters["@toDt1"].Value = toDate.Value;
                        mCmd1.Parameters["@fromDt2"].Value = fromDt.Value;
                        mCmd1.Parameters["@toDt2"].Value = toDate.Value;
                    }
                    else
                    {
                        sb.Append(" and attendence.Dt >= ? and attendence.Dt <= ? ");
                        mCmd1.Parameters.Add("@fromDt", OleDbType.DBDate);
                        mCmd1.Parameters.Add("@toDt", OleDbType.DBDate);
                        mCmd1.Parameters["@fromDt"].Value = fromDt.Value;
                        mCmd1.Parameters["@toDt"].Value = toDate.Value;
                    }
                }

                // mFilterCond and Userfilter are appended as written, so each must start with its
                // own AND and must not contain ? markers, since no parameters are added for them.
                if (mFilterCond != "")
                {
                    sb.Append(mFilterCond);
                }

                if (Userfilter != "")
                {
                    sb.Append(Userfilter);
                }

                // Each optional filter below adds its ? to the text and its parameter to mCmd1 in
                // the same step, keeping positions aligned.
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
                    // The machine list is split on "@@", and every piece, including an empty one,
                    // gets its own marker. For example, "PC1@@'PC2'" binds PC1 and PC2 and
                    // produces in (?,?).
                    string[] machines = machineName.Split(new[] { "@@" }, StringSplitOptions.None);
                    string[] marks = new string[machines.Length];
                    for (int i = 0; i < machines.Length; i++)
                    {
                        marks[i] = "?";
                        mCmd1.Parameters.Add("@UserMacName" + i, OleDbType.VarChar);
                        // Surrounding spaces and single quotes are removed from each name, so
                        // quoted and unquoted entries bind to the same value.
                        mCmd1.Parameters["@UserMacName" + i].Value = machines[i].Trim().Trim('\'');
                    }
                    sb.Append(" and attendence.UserMacName in (" + string.Join(",", marks) + ")");
                }

                if (InOutType != "")
                {
                    sb.Append(" AND attendence.In_Out = ?  ");
                    mCmd1.Parameters.Add("@In_Out", OleDbType.VarChar);
                    // Only the first character is compared, so a value such as "IN" filters on I.
                    mCmd1.Parameters["@In_Out"].Value = InOutType.Substring(0, 1);
                }

                // When either hours flag is "Y", rows with In_Out Z, X or Y are excluded. This
                // runs even if the other flag is neither "Y" nor "N", in which case the hours
                // columns are still NULL.
                if(IsEffUsedHrsChecked == "Y" || IsEffLostHrsChecked == "Y")
                {
                    sb.Append(" AND (attendence.In_Out !='Z' and attendence.In_Out !='X' and attendence.In_Out !='Y' ) ");
                }

                // This limits the result to punches that have no swipe date yet.
                if (IsShowSwipeDatenotUpdated == true)
                {
                    sb.Append(" and attendence.swipedt is null ");
                }

                // Employee Status filter
                SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");

                // SetEmployeeStatus is called before the derived table closes, so whatever it
                // appends to sb and mCmd1 falls inside the inner WHERE and keeps its parameter
                // order.
                sb.Append(" )t ");

                // The final order is independent of the LAG window order, so gaps are computed
                // first and the rows are then sorted by name or code, date and entry time.
                if (OrderbyEmpName)
                {
                    sb.Append(" ORDER BY emp_name, Dt, Entry_Time ");
                }
                else
                {
                    sb.Append(" ORDER BY emp_t_code, Dt, Entry_Time ");
                }

                mCmd1.CommandText = sb.ToString();
                // The command text and the parameter collection go to objDB.ExecDataSet together,
                // and it runs them to fill the returned DataSet.
                dtAttInfo = objDB.ExecDataSet(mCmd1.CommandText, (mCmd1.Parameters));
                return dtAttInfo;
            }
            catch (Exception ex)
            {
                // The exception is kept in the ex member so the caller can inspect it after
                // receiving null.
                this.ex = ex;
                dtAttInfo = null;
                return null;
            }
        }
    }
}
