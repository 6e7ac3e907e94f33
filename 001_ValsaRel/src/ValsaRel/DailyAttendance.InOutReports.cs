/*
 * Builds and runs the SQL behind the daily in/out swipe reports: a detailed swipe list, a bindable
 * swipe list for a data source, and a per-employee swipe count. Each method assembles its query
 * text in the shared builder `sb` as conditions are met. At the same time it adds the matching
 * positional parameters, so the order of the `Parameters.Add` calls must follow the order of the
 * `?` marks in the text. The detailed report can also derive, per employee and day, the time
 * between an out and the next in ("lost") and between an in and the next out ("used"). On any
 * exception the methods store it in `ex` instead of throwing.
 */
using System;
using System.Data.SqlClient;
using System.Text;
using WebConnection;
using PelriZa;
using System.Data;
using TorriTix;
using System.Web.UI.WebControls;
using System.Data.OleDb;
using HRUserSetup;
using SpineWorkFlow;

namespace ValsaRel
{
    public partial class DailyAttendance
    {
        #region Daily Inout Report

        /// <summary>
        /// Forwards every argument unchanged to `DailyInOutReport_13145` and returns its DataSet,
        /// or null when that method caught an error.
        /// </summary>
        public DataSet DailyInOutReport(string mFilterCond, int empCode, DateTime? fromDt, DateTime? toDate
            , string IpAdd, string machineName, string InOutType, int mApproverEmpCode, bool pHRView, bool OrderbyEmpName = false
            , bool fence = false, byte FenceVal = 0, string Userfilter = "", string strEmpStatus = "", string IsEffUsedHrsChecked = "", string IsEffLostHrsChecked = ""
            , bool IsShowSwipeDatenotUpdated = false, bool IsCallForArchive = false)
        {
            return DailyInOutReport_13145(mFilterCond, empCode, fromDt, toDate, IpAdd, machineName, InOutType, mApproverEmpCode, pHRView, OrderbyEmpName,
                fence, FenceVal, Userfilter, strEmpStatus, IsEffUsedHrsChecked, IsEffLostHrsChecked, IsShowSwipeDatenotUpdated, IsCallForArchive);
        }

        /// <summary>
        /// Returns one table of swipes joined to employee data. An inner derived table filters the
        /// swipes and numbers them per employee. A middle query adds the joins, filters and
        /// optional effective-hours columns. The outer `SELECT ... from ( ... )t` formats those
        /// hours and sorts the rows. Returns null when anything throws, with the exception kept in
        /// `ex`.
        /// </summary>
        public DataSet DailyInOutReport_13145(string mFilterCond, int empCode, DateTime? fromDt, DateTime? toDate
            , string IpAdd, string machineName, string InOutType, int mApproverEmpCode, bool pHRView, bool OrderbyEmpName = false
            , bool fence = false, byte FenceVal = 0, string Userfilter = "", string strEmpStatus = "",string IsEffUsedHrsChecked = "", string IsEffLostHrsChecked = ""
            , bool IsShowSwipeDatenotUpdated=false, bool IsCallForArchive = false
            )
        {
            // The attendance settings are loaded before `ShowAttenOnSwipeDate` is read. That value
            // decides whether dates are matched on the swipe date or on `Dt`.
            PayslipUserSetUp objCommonDBFunction = new PayslipUserSetUp(mProvider);
            objCommonDBFunction.GetAttenSett();
            
            String showAttenOnSwipeDate;
            // A null setting becomes "", so every `== "Y"` test below is false and the plain `Dt`
            // range is used.
            showAttenOnSwipeDate = Convert.ToString(objCommonDBFunction.ShowAttenOnSwipeDate??"");            

            DataSet dsDailyInOut = new DataSet();
            // `mCmd1` is a shared field, so its parameters are cleared inside the try before
            // anything is added.
            BraneBex.GetCommand(ref mCmd1);

            // These three names are pasted into the SQL text. Every later reference goes through
            // them, so the same query can run against either the live tables or the archive
            // tables.
            String attendence="attendence";
            String LocationStatusList = "LocationStatusList";
            String DailyAtten = "DailyAtten";
            // In archive mode all three names switch together, so joins between them still pair
            // live with live or archive with archive.
            if (IsCallForArchive)
            {
                attendence = "AttendenceArchiveList";
                LocationStatusList = "LocationStatusArchiveList";
                DailyAtten = "DailyAttenArchiveList";
            }            
            try
            {
                
                // OleDb binds `?` by position, not by name, so leftover parameters from an earlier
                // call on this instance would shift every value.
                mCmd1.Parameters.Clear();
                sb = new StringBuilder();                
                // The outer select lists only the columns the middle query exposes. Any column
                // added there must be added here too, or it will not reach the DataSet.
                sb.Append(" SELECT srno, emp_code, emp_name, emp_t_code, Dt, Entry_Time, In_Out, IP, Machine, Swipedt "); 
                sb.Append(", MobEmpRemark, MobApprRemark "); 
                // UDAType1 and UDAType2 come from the DailyAtten join. It exists only when
                // `Userfilter` is non-empty, so this column pair is guarded by the same test as
                // the join.
                if (Userfilter != "")
                {
                    sb.Append(", UDAType1, UDAType2 ");                    
                }
                // Swipes with no recorded temperature are reported as 0.00 rather than null.
                sb.Append(" ,case when BodyTemp is null then 0.00 else BodyTemp end BodyTemp ");                 
                // Turns the raw interval or minute values from the middle query into an h.mm text.
                // For a database type matching none of these cases, neither level emits the two
                // effective-hours columns.
                switch (BraneBex.GDatabaseType)
                {
                    case 1:
                    case 2: // MS ACCESS
                        // The middle query yields a date-time difference here. DATEDIFF counts its
                        // minutes from 1900-01-01 (for example 45), that count goes to
                        // `dbo.InHours`, and any ':' in the result becomes '.'.
                        sb.Append(" , replace(dbo.InHours((DATEDIFF(MINUTE,Convert(Datetime,'1900-01-01') , m_EffHrsLost))), ':','.') as m_EffHrsLost ");
                        sb.Append(" , replace(dbo.InHours((DATEDIFF(MINUTE,Convert(Datetime,'1900-01-01') , m_EffHrsUsed))), ':','.') as m_EffHrsUsed ");
                        break;
                    case (int)BraneBex.GetDatabaseType.MySQL: // the minutes below written h.mm
                        // For this type the middle query already yields whole minutes from
                        // TIMESTAMPDIFF, so they go straight to `InHours`.
                        sb.Append(" , InHours(m_EffHrsLost) as m_EffHrsLost, InHours(m_EffHrsUsed) as m_EffHrsUsed ");
                        break;
                    case 3://MYSQL
                        // The middle query yields "hh:mi" text here. Characters 1–2 plus '.' plus
                        // the characters from position 4 give, for example, "04:00" → "04.00".
                        // Null stays null.
                        sb.Append(" , case when m_EffHrsLost IS NULL then NULL else SUBSTR(m_EffHrsLost, 1, 2) ||'.'|| SUBSTR(m_EffHrsLost, 4, 5) end m_EffHrsLost ");
                        sb.Append(" , case when m_EffHrsUsed IS NULL then NULL else SUBSTR(m_EffHrsUsed, 1, 2) ||'.'|| SUBSTR(m_EffHrsUsed, 4, 5) end m_EffHrsUsed ");                        
                        break;                        
                }                
                    // Start of the middle query. Its rows are filtered and sorted only after the
                    // outer `)t` closes it.
                    sb.Append(" from ( ");
                    // The table-name variable is used as the alias of the derived table further
                    // down. That is why `attendence.` references here resolve to the filtered,
                    // numbered rows.
                    sb.Append(" SELECT DISTINCT "+ attendence + ".srno, empinfo.emp_code, empinfo.emp_name, empinfo.emp_t_code, ");
                    sb.Append(" " + attendence + ".Dt, " + attendence + ".Entry_Time, " + attendence + ".In_Out,UserIPAdd as IP, ");
                    sb.Append(" UserMacName as Machine, " + attendence + ".Swipedt ");

                    sb.Append(", " + attendence + ".MobEmpRemark, " + attendence + ".MobApprRemark ");

                    if (Userfilter != "")
                    {
                        sb.Append(", UDAType1, UDAType2 ");
                    }
                    // Same null-to-0.00 rule as the outer select, applied before the outer one
                    // sees the value.
                    sb.Append(" ,case when " + attendence + ".BodyTemp is null then 0.00 else " + attendence + ".BodyTemp end BodyTemp ");

                    // Effective hours use LAG over all rows ordered by employee, entry time and
                    // the per-employee row number. A value is produced only when the previous row
                    // belongs to the same employee and the same swipe date, so pairs never cross
                    // employees or days.
                    switch (BraneBex.GDatabaseType)
                    {
                        case 1:
                        case 2:

                            // Lost time sits on an 'I' row that directly follows an 'O' row: the
                            // gap from going out to coming back. For in 09:00, out 13:00, in
                            // 13:45, the 13:45 row gets 0:45 lost. The 13:00 row gets 4:00 used.
                            if (IsEffLostHrsChecked == "Y" && IsEffUsedHrsChecked == "Y")
                            {
                                sb.Append(" , iif(In_Out='I' and LAG(In_Out, 1) over(order by empinfo.emp_code, " + attendence + ".entrydatetime,OrderBy ) = 'O' ");
                                sb.Append(" and " + attendence + ".Swipedt= LAG(" + attendence + ".Swipedt,1) over(order by empinfo.emp_code, " + attendence + ".entrydatetime,OrderBy ) ");
                                sb.Append(" and empinfo.emp_code= LAG(empinfo.emp_code,1) over(order by empinfo.emp_code, " + attendence + ".entrydatetime,OrderBy ), ");
                                sb.Append(" entrydatetime - LAG(entrydatetime, 1) over(order by empinfo.emp_code, " + attendence + ".entrydatetime,OrderBy ),null) as m_EffHrsLost ");

                                // Used time sits on an 'O' row that directly follows an 'I' row,
                                // measuring the stretch worked since the in swipe.
                                sb.Append(" , iif(In_Out='O' and LAG(In_Out, 1) over(order by empinfo.emp_code, " + attendence + ".entrydatetime,OrderBy ) = 'I' ");
                                sb.Append(" and " + attendence + ".Swipedt= LAG(" + attendence + ".Swipedt,1) over(order by empinfo.emp_code, " + attendence + ".entrydatetime,OrderBy ) ");
                                sb.Append(" and empinfo.emp_code= LAG(empinfo.emp_code,1) over(order by empinfo.emp_code, " + attendence + ".entrydatetime,OrderBy ), ");
                                sb.Append(" entrydatetime  - LAG(entrydatetime, 1) over(order by empinfo.emp_code, " + attendence + ".entrydatetime,OrderBy ),null) as m_EffHrsUsed ");

                            }
                            else if (IsEffLostHrsChecked == "Y" && IsEffUsedHrsChecked == "N")
                            {
                                // Only lost hours were requested. The used column is still emitted
                                // as NULL so the outer select finds both names.
                                sb.Append(" , iif(In_Out='I' and LAG(In_Out, 1) over(order by empinfo.emp_code, " + attendence + ".entrydatetime,OrderBy ) = 'O' ");
                                sb.Append(" and " + attendence + ".Swipedt= LAG(" + attendence + ".Swipedt,1) over(order by empinfo.emp_code, " + attendence + ".entrydatetime,OrderBy ) ");
                                sb.Append(" and empinfo.emp_code= LAG(empinfo.emp_code,1) over(order by empinfo.emp_code, " + attendence + ".entrydatetime,OrderBy ), ");
                                sb.Append(" entrydatetime - LAG(entrydatetime, 1) over(order by empinfo.emp_code, " + attendence + ".entrydatetime,OrderBy ),null) as m_EffHrsLost ");
                                sb.Append(" , NULL as m_EffHrsUsed ");
                            }
                            else if (IsEffLostHrsChecked == "N" && IsEffUsedHrsChecked == "Y")
                            {
                                // Only used hours were requested. The lost column is still emitted
                                // as NULL for the same reason.
                                sb.Append(" , NULL as m_EffHrsLost ");
                                sb.Append(" , iif(In_Out='O' and LAG(In_Out, 1) over(order by empinfo.emp_code, " + attendence + ".entrydatetime,OrderBy ) = 'I' ");
                                sb.Append(" and " + attendence + ".Swipedt= LAG(" + attendence + ".Swipedt,1) over(order by empinfo.emp_code, " + attendence + ".entrydatetime,OrderBy ) ");
                                sb.Append(" and empinfo.emp_code= LAG(empinfo.emp_code,1) over(order by empinfo.emp_code, " + attendence + ".entrydatetime,OrderBy ), ");
                                sb.Append(" entrydatetime - LAG(entrydatetime, 1) over(order by empinfo.emp_code, " + attendence + ".entrydatetime,OrderBy ),null) as m_EffHrsUsed ");
                            }
                            else
                            {
                                // Any other flag pair, including empty strings or both "N", yields
                                // two NULL columns.
                                sb.Append(" ,NULL as m_EffHrsLost, NULL as m_EffHrsUsed ");
                            }
                            break;
                        case 3://MYSQL
                            // Same pairing rules as above. Here the interval is added to a fixed
                            // midnight and printed as 'hh24:mi', so the outer select can slice it
                            // into h.mm.
                            if (IsEffLostHrsChecked == "Y" && IsEffUsedHrsChecked == "Y")
                            {
                                sb.Append(" , case when In_Out='I' and LAG(In_Out,1) over(order by empinfo.emp_code, " + attendence + ".entrydatetime, " + attendence + ".OrderBy ) = 'O' ");
                                sb.Append(" and " + attendence + ".Swipedt= LAG(" + attendence + ".Swipedt,1) over(order by empinfo.emp_code, " + attendence + ".entrydatetime, " + attendence + ".OrderBy ) ");
                                sb.Append(" and empinfo.emp_code= LAG(empinfo.emp_code,1) over(order by empinfo.emp_code, " + attendence + ".entrydatetime, " + attendence + ".OrderBy ) then ");
                                // Example: out 13:00 then in 13:45 on the same swipe date gives
                                // midnight + 45 minutes → "00:45" on the in row.
                                sb.Append(" to_char(to_date('1970-01-01 00:00', 'yyyy-mm-dd hh24:mi') + (entrydatetime - LAG(entrydatetime,1) over(order by empinfo.emp_code, " + attendence + ".entrydatetime, " + attendence + ".OrderBy )),'hh24:mi')  else null end  m_EffHrsLost ");

                                sb.Append(" , case when In_Out='O' and LAG(In_Out, 1) over(order by empinfo.emp_code, " + attendence + ".entrydatetime," + attendence + ".OrderBy ) = 'I' ");
                                sb.Append(" and " + attendence + ".Swipedt= LAG(" + attendence + ".Swipedt,1) over(order by empinfo.emp_code, " + attendence + ".entrydatetime, " + attendence + ".OrderBy ) ");
                                sb.Append(" and empinfo.emp_code= LAG(empinfo.emp_code,1) over(order by empinfo.emp_code, " + attendence + ".entrydatetime, " + attendence + ".OrderBy ) then ");
                                sb.Append(" to_char(to_date('1970-01-01 00:00', 'yyyy-mm-dd hh24:mi')+(entrydatetime - LAG(entrydatetime,1) over(order by empinfo.emp_code, " + attendence + ".entrydatetime, " + attendence + ".OrderBy )),'hh24:mi') else null end m_EffHrsUsed ");
                            }
                            else if (IsEffLostHrsChecked == "Y" && IsEffUsedHrsChecked == "N")
                            {
                                sb.Append(" , case when In_Out='I' and LAG(In_Out,1) over(order by empinfo.emp_code, " + attendence + ".entrydatetime, " + attendence + ".OrderBy ) = 'O' ");
                                sb.Append(" and " + attendence + ".Swipedt= LAG(" + attendence + ".Swipedt,1) over(order by empinfo.emp_code, " + attendence + ".entrydatetime, " + attendence + ".OrderBy ) ");
                                sb.Append(" and empinfo.emp_code= LAG(empinfo.emp_code,1) over(order by empinfo.emp_code, " + attendence + ".entrydatetime, " + attendence + ".OrderBy ) then ");
                                sb.Append(" to_char(to_date('1970-01-01 00:00', 'yyyy-mm-dd hh24:mi') + (entrydatetime - LAG(entrydatetime,1) over(order by empinfo.emp_code, " + attendence + ".entrydatetime, " + attendence + ".OrderBy )),'hh24:mi') else null end m_EffHrsLost ");
                                sb.Append(", NULL as m_EffHrsUsed ");
                            }
                            else if (IsEffLostHrsChecked == "N" && IsEffUsedHrsChecked == "Y")
                            {
                                // Lost hours are not wanted here, so only the used expression is
                                // built.
                                sb.Append(" , NULL as m_EffHrsLost ");
                                sb.Append(" , case when In_Out='O' and LAG(In_Out, 1) over(order by empinfo.emp_code, " + attendence + ".entrydatetime," + attendence + ".OrderBy ) = 'I' ");
                                sb.Append(" and " + attendence + ".Swipedt= LAG(" + attendence + ".Swipedt,1) over(order by empinfo.emp_code, " + attendence + ".entrydatetime, " + attendence + ".OrderBy ) ");
                                sb.Append(" and empinfo.emp_code= LAG(empinfo.emp_code,1) over(order by empinfo.emp_code, " + attendence + ".entrydatetime, " + attendence + ".OrderBy ) then ");
                                sb.Append(" to_char(to_date('1970-01-01 00:00', 'yyyy-mm-dd hh24:mi')+(entrydatetime - LAG(entrydatetime,1) over(order by empinfo.emp_code, " + attendence + ".entrydatetime, " + attendence + ".OrderBy )),'hh24:mi') else null end m_EffHrsUsed ");
                            }
                            else
                            {
                                // Flags other than the three handled pairs give NULL for both
                                // columns.
                                sb.Append(" , NULL as m_EffHrsLost, NULL as m_EffHrsUsed ");
                            }
                            break;
                        case (int)BraneBex.GetDatabaseType.MySQL: // the minutes from an out swipe to the next in (lost) and from an in to the next out (used) of the same day
                            // One shared window clause keeps every LAG in this case on the
                            // identical ordering. If the orderings differed, the compared columns
                            // could come from different previous rows.
                            string mOver = " over(order by empinfo.emp_code, " + attendence + ".entrydatetime, OrderBy ) ";
                            // Both flags must be exactly "Y" or "N". Otherwise, as in the other
                            // cases' final branch, both columns are NULL even if one flag is "Y".
                            bool mFlagsGiven = (IsEffLostHrsChecked == "Y" || IsEffLostHrsChecked == "N") && (IsEffUsedHrsChecked == "Y" || IsEffUsedHrsChecked == "N");
                            // TIMESTAMPDIFF gives whole minutes. An in at 13:45 after an out at
                            // 13:00 on the same swipe date yields 45 on the in row.
                            sb.Append(mFlagsGiven && IsEffLostHrsChecked == "Y" ? " , IF(In_Out='I' and LAG(In_Out,1)" + mOver + "= 'O' and " + attendence + ".Swipedt = LAG(" + attendence + ".Swipedt,1)" + mOver
                                + "and empinfo.emp_code = LAG(empinfo.emp_code,1)" + mOver + ", TIMESTAMPDIFF(MINUTE, LAG(entrydatetime,1)" + mOver + ", entrydatetime), NULL) as m_EffHrsLost " : " , NULL as m_EffHrsLost ");
                            // An out at 13:00 after an in at 09:00 yields 240 on the out row.
                            sb.Append(mFlagsGiven && IsEffUsedHrsChecked == "Y" ? " , IF(In_Out='O' and LAG(In_Out,1)" + mOver + "= 'I' and " + attendence + ".Swipedt = LAG(" + attendence + ".Swipedt,1)" + mOver
                                + "and empinfo.emp_code = LAG(empinfo.emp_code,1)" + mOver + ", TIMESTAMPDIFF(MINUTE, LAG(entrydatetime,1)" + mOver + ", entrydatetime), NULL) as m_EffHrsUsed " : " , NULL as m_EffHrsUsed ");
                            break;
                         
                    }                    
                    // The row number travels to the outer query as the last sort key.
                    sb.Append(" , OrderBy ");

                
                // HR view sees every employee's swipes. The other branch limits rows to employees
                // under the attendance workflow.
                if (pHRView == true)
                {                    
                   
                    // The derived table re-exposes the swipe columns under the table's own name,
                    // so the rest of the query is unchanged by the subquery.
                    sb.Append(" FROM	(Select	srno,emp_code,Dt,ShiftId,In_Out,Entry_Time,OfficeWork,OriIn_out,SwipeUsed,Swipedt,EntryDateTime,UserIPAdd  ");
                    sb.Append(" ,UserMacName,LoginSysUser,AprCode,AprDateTime,MobEmpRemark,MobApprRemark,Timezoneid,BodyTemp,ReqFrom,AltSwipeDt "); 
                    // Numbers each employee's swipes by entry time. This gives swipes with equal
                    // entry times a distinct position for LAG and for the final sort.
                    sb.Append(" , ROW_NUMBER() OVER (PARTITION BY " + attendence + ".emp_code ORDER By " + attendence + ".entrydatetime ) as OrderBy   "); 
                    sb.Append(" From	" + attendence); 
                    sb.Append(" Where 1=1	");

                    // This date filter sits inside the derived table, so the numbering counts only
                    // swipes in the range. With both dates absent, every row is numbered.
                    if (fromDt != null && toDate != null)
                    {                        
                        if (showAttenOnSwipeDate == "Y")
                        {
                            // A swipe counts when its swipe date is in range, or when it has no
                            // swipe date and its `Dt` is in range.
                            sb.Append(" AND ( ("+ attendence + ".Swipedt >= ? AND " + attendence + ".Swipedt <= ? ) OR ( " + attendence + ".dt >= ? AND " + attendence + ".dt <= ? AND Swipedt IS NULL ) ) ");
                            // Four markers need four parameters in this exact order: from/to for
                            // `Swipedt`, then from/to for `dt`.
                            mCmd1.Parameters.Add("@fromDt3", OleDbType.DBDate);
                            mCmd1.Parameters.Add("@toDt3", OleDbType.DBDate);
                            mCmd1.Parameters.Add("@fromDt4", OleDbType.DBDate);
                            mCmd1.Parameters.Add("@toDt4", OleDbType.DBDate);
                            mCmd1.Parameters["@fromDt3"].Value = fromDt;
                            mCmd1.Parameters["@toDt3"].Value = toDate;
                            mCmd1.Parameters["@fromDt4"].Value = fromDt;
                            mCmd1.Parameters["@toDt4"].Value = toDate;
                        }
                        else
                        {
                            // Without the swipe-date setting, only `Dt` is compared, inclusive at
                            // both ends.
                            sb.Append(" AND " + attendence + ".Dt >= ? and " + attendence + ".Dt <= ? ");
                            mCmd1.Parameters.Add("@fromDt3", OleDbType.DBDate);
                            mCmd1.Parameters.Add("@toDt3", OleDbType.DBDate);
                            mCmd1.Parameters["@fromDt3"].Value = fromDt;
                            mCmd1.Parameters["@toDt3"].Value = toDate;
                        }
                    }

                    // Aliasing the subquery with the table name is what lets all later
                    // `attendence.` references work.
                    sb.Append(" ) " + attendence + "   ");
                    // A left join keeps swipes even when no employee row matches, which leaves the
                    // employee columns null.
                    sb.Append(" Left Join Empinfo on  ");
                    sb.Append(" empinfo.emp_code = " + attendence + ".emp_code ");
                   
                    // Location rows are joined by serial number. Being a left join, swipes without
                    // a location row stay in the result.
                    if (fence == true)
                    {
                        sb.Append(" Left Join " + LocationStatusList + " on  ");
                        sb.Append(" " + attendence + ".SrNo = " + LocationStatusList + ".SrNo ");
                    }
                    if (Userfilter != "")
                    {
                        // The inner join drops swipes that have no DailyAtten row for the same
                        // employee and day.
                        sb.Append(" INNER JOIN " + DailyAtten + " ");
                        if (showAttenOnSwipeDate == "Y")
                        {
                            // The day is matched on swipe date or on `Dt`, following the same
                            // setting as the range filter.
                            sb.Append(" ON " + attendence + ".emp_code = " + DailyAtten + ".emp_code and " + attendence + ".SwipeDT = " + DailyAtten + ".dt ");
                        }
                        else
                        {
                            sb.Append(" ON " + attendence + ".emp_code = " + DailyAtten + ".emp_code and " + attendence + ".Dt = " + DailyAtten + ".dt ");
                        }
                    }

                    sb.Append(" WHERE 1=1 ");
                    // A fence value of 0 adds the join but no filter, so all fence flags are
                    // shown.
                    if (fence == true && FenceVal!=0)
                    {
                        sb.Append(" AND " + LocationStatusList + ".FenceFlag = ? ");                        
                        mCmd1.Parameters.Add("@FenceFlag", OleDbType.TinyInt);
                        mCmd1.Parameters["@FenceFlag"].Value = FenceVal;
                    }
                }
                else
                {                    
                    // Same derived table and numbering as the HR branch. The joins here are comma
                    // joins, so every listed table must have a matching row.
                    sb.Append(" FROM (Select	srno,emp_code,Dt,ShiftId,In_Out,Entry_Time,OfficeWork,OriIn_out,SwipeUsed,Swipedt,EntryDateTime,UserIPAdd  ");
                    sb.Append(" , UserMacName,LoginSysUser,AprCode,AprDateTime,MobEmpRemark,MobApprRemark,Timezoneid,BodyTemp,ReqFrom,AltSwipeDt "); 
                    sb.Append(" , ROW_NUMBER() OVER (PARTITION BY " + attendence + ".emp_code ORDER By " + attendence + ".entrydatetime ) as OrderBy   "); 
                    sb.Append(" From	" + attendence); 
                    sb.Append(" Where 1=1	");
                   
                    if(fromDt != null && toDate != null)
                    {
                        if (showAttenOnSwipeDate == "Y")                        
                        {
                            sb.Append(" AND ( (" + attendence + ".Swipedt >= ? AND " + attendence + ".Swipedt <= ? ) OR ( " + attendence + ".dt >= ? AND " + attendence + ".dt <= ? AND Swipedt IS NULL ) ) ");
                            mCmd1.Parameters.Add("@fromDt3", OleDbType.DBDate);
                            mCmd1.Parameters.Add("@toDt3", OleDbType.DBDate);
                            mCmd1.Parameters.Add("@fromDt4", OleDbType.DBDate);
                            mCmd1.Parameters.Add("@toDt4", OleDbType.DBDate);
                            mCmd1.Parameters["@fromDt3"].Value = fromDt;
                            mCmd1.Parameters["@toDt3"].Value = toDate;

                            mCmd1.Parameters["@fromDt4"].Value = fromDt;
                            mCmd1.Parameters["@toDt4"].Value = toDate;
                        }                            
                        else
                        {
                            sb.Append(" AND " + attendence + ".Dt >= ? and " + attendence + ".Dt <= ? ");
                            mCmd1.Parameters.Add("@fromDt3", OleDbType.DBDate);
                            mCmd1.Parameters.Add("@toDt3", OleDbType.DBDate);
                            mCmd1.Parameters["@fromDt3"].Value = fromDt;
                            mCmd1.Parameters["@toDt3"].Value = toDate;
                        }
                    }

                    sb.Append(" ) " + attendence + "   ");
                    // Unlike the HR view, a swipe without an employee row is dropped here.
                    sb.Append(" , Empinfo ");

                    if (fence == true)
                    {
                        sb.Append("," + LocationStatusList + " ");
                    }
                    if (Userfilter != "")
                    {
                        sb.Append(" ," + DailyAtten + " ");
                    }

                    sb.Append(" WHERE 1=1 ");

                    sb.Append(" AND " + attendence + ".emp_code = Empinfo.emp_code ");
                   
                    if (fence == true)
                    {
                        // With `fence` on, this makes the location join inner, so swipes without a
                        // location row are excluded in this view.
                        sb.Append(" AND " + attendence + ".SrNo = " + LocationStatusList + ".SrNo ");
                    }
                    if (Userfilter != "")
                    {
                        // Employee and day matching against DailyAtten, mirroring the HR-view
                        // inner join.
                        sb.Append(" AND " + attendence + ".emp_code = " + DailyAtten + ".emp_code ");
                        if (showAttenOnSwipeDate == "Y")
                        {
                            sb.Append(" and " + attendence + ".SwipeDT = " + DailyAtten + ".dt ");
                        }
                        else
                        {
                            sb.Append(" and " + attendence + ".Dt = " + DailyAtten + ".dt ");
                        }
                    }
                    // Limits the employees to those with an approval level under the attendance
                    // module's workflow rule.
                    sb.Append(" And   empinfo.emp_code in ( ");
                    sb.Append(" Select	WorkFlow_EmpInfo.Emp_Code  ");
                    sb.Append(" From	WorkFlow_EmpInfo  ");
                    sb.Append(" Inner Join WorkFlow_Rule  On WorkFlow_EmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id  ");
                    sb.Append(" Where 1=1 ");
                    sb.Append(" AND WorkFlow_Rule.WorkModule_ID = ? ");
                    mCmd1.Parameters.Add("@WorkModule_ID", OleDbType.Integer);
                    // Added after any inner date parameters, matching the order of the `?` marks
                    // in the text so far.
                    mCmd1.Parameters["@WorkModule_ID"].Value = (int)WorkFlowRules.Modules.Attendance;
                    // An approver code of 0 means any approver. Otherwise only that approver's
                    // employees are listed.
                    if (mApproverEmpCode != 0)
                    {
                        sb.Append(" AND WorkFlow_EmpInfo.Apr_Emp_Code = ? ");
                        mCmd1.Parameters.Add("@Apr_Emp_Code", OleDbType.Integer);
                        mCmd1.Parameters["@Apr_Emp_Code"].Value = mApproverEmpCode;                        
                    }
                    sb.Append(" ) ");
                    // As in the HR view, a fence value of 0 means no flag filter.
                    if (fence == true && FenceVal != 0)
                    {
                        sb.Append(" AND " + LocationStatusList + ".FenceFlag = ? ");
                        mCmd1.Parameters.Add("@FenceFlag", OleDbType.TinyInt);
                        mCmd1.Parameters["@FenceFlag"].Value = FenceVal;
                    }
                }                
                // The date range is applied again at this level. Each parameter gets its own name
                // because the name indexer sets the first parameter with a matching name.
                if (fromDt != null && toDate != null)
                {
                    if (showAttenOnSwipeDate == "Y")                    
                    {
                        sb.Append(" AND ( (" + attendence + ".Swipedt >= ? AND " + attendence + ".Swipedt <= ? ) OR ( " + attendence + ".dt >= ? AND " + attendence + ".dt <= ? AND Swipedt IS NULL ) ) ");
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
                        sb.Append(" and " + attendence + ".Dt >= ? and " + attendence + ".Dt <= ? ");
                        mCmd1.Parameters.Add("@fromDt", OleDbType.DBDate);
                        mCmd1.Parameters.Add("@toDt", OleDbType.DBDate);
                        mCmd1.Parameters["@fromDt"].Value = fromDt;
                        mCmd1.Parameters["@toDt"].Value = toDate;
                    }
                }
                // The filter text is appended as given, so it must begin with its own connector
                // such as " AND" and may use the `attendence` and `empinfo` aliases.
                if (mFilterCond != "")
                {
                    sb.Append(mFilterCond);
                }
                // Appended as given after the DailyAtten join, so it may refer to that table's
                // columns.
                if (Userfilter != "")
                {
                    sb.Append(Userfilter);
                }
                // A code of 0 means all employees.
                if (empCode != 0)
                {
                    sb.Append(" and " + attendence + ".emp_code = ?");
                    mCmd1.Parameters.Add("@empCode", OleDbType.Integer);
                    mCmd1.Parameters["@empCode"].Value = empCode;
                }
                // An empty address skips the filter.
                if (IpAdd != "")
                {
                    sb.Append(" and " + attendence + ".UserIPAdd = ?");
                    mCmd1.Parameters.Add("@UserIPAdd", OleDbType.VarChar);
                    mCmd1.Parameters["@UserIPAdd"].Value = IpAdd;
                }
                if (machineName != "")
                {                    
                    // Names are separated by "@@". Each is trimmed of spaces and outer single
                    // quotes, and doubled quotes are collapsed. For example, "'PC1'@@ 'O''Brien'"
                    // binds "PC1" and "O'Brien", one `?` per name.
                    string[] machineNames = machineName.Split(new string[] { "@@" }, StringSplitOptions.None);
                    sb.Append(" and " + attendence + ".UserMacName in (");
                    for (int i = 0; i < machineNames.Length; i++)
                    {
                        sb.Append(i == 0 ? "?" : ",?");
                        mCmd1.Parameters.Add("@UserMacName" + i, OleDbType.VarChar);
                        mCmd1.Parameters["@UserMacName" + i].Value = machineNames[i].Trim().Trim('\'').Replace("''", "'");
                    }
                    sb.Append(")");
                }
                if (InOutType != "")
                {
                    // Only the first character is bound, so "In" filters on 'I'. A value of "I"
                    // for this filter leaves no out rows, so no effective-hours pair can form.
                    sb.Append(" AND " + attendence + ".In_Out = ?  ");
                    mCmd1.Parameters.Add("@In_Out", OleDbType.VarChar);                    
                    mCmd1.Parameters["@In_Out"].Value = InOutType.Substring(0, 1);
                }


                // Window functions run after WHERE, so removing 'Z', 'X' and 'Y' rows here means
                // LAG sees in and out swipes adjacent to each other.
                if (IsEffUsedHrsChecked == "Y" || IsEffLostHrsChecked == "Y")
                {
                    sb.Append(" AND (" + attendence + ".In_Out !='Z' and " + attendence + ".In_Out !='X' and "+ attendence + ".In_Out !='Y' ) ");                    
                }

                if (IsShowSwipeDatenotUpdated == true)
                {
                    // Limits the report to swipes whose swipe date was never set.
                    sb.Append(" and " + attendence + ".swipedt is null ");                    
                }

                // The helper takes both the command and the builder by reference. It is called
                // before the derived table closes, so anything it appends applies to the middle
                // query.
                GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");

                // Closes the middle query under the alias `t`, which the outer select reads from.
                sb.Append(" )t ");
                // Within each employee, rows sort by date, time, then the row number that
                // separates equal times.
                if (OrderbyEmpName == true)
                {
                    sb.Append(" ORDER BY emp_name, Dt, Entry_Time, OrderBy ");
                }
                else
                {
                    sb.Append(" ORDER BY emp_t_code, Dt, Entry_Time, OrderBy ");
                } 
                mCmd1.CommandText = sb.ToString();
                // Text and parameters are passed together. Their positional order was kept in step
                // while the query was built.
                dsDailyInOut = objDB.ExecDataSet(mCmd1.CommandText, (System.Data.Common.DbParameterCollection)mCmd1.Parameters);
                return dsDailyInOut;
            }
            catch (Exception ex)
            {
                // The caller gets null and must read `ex` for the cause.
                this.ex = ex;
                dsDailyInOut = null;
                return null;
            }
        }
        #endregion

        /// <summary>
        /// Configures the given data source instead of returning data. It sets the select text,
        /// positional select parameters, provider and connection string, then hands it to
        /// `objDB.GetSqlDataSource`. Failures are kept in `ex`.
        /// </summary>
        public void DailyInOutReportForCapture(ref SqlDataSource msqlDataSource, string mFilterCond, int empCode, DateTime? fromDt, DateTime? toDate
            , string IpAdd, string machineName, string InOutType, int mApproverEmpCode, bool pHRView, bool OrderbyEmpName = false, string strEmpStatus = "", string ReqFrom="", string OrderByVal = "")

        {
            // Reads the same swipe-date setting as the detailed report before the query is built.
            PayslipUserSetUp objCommonDBFunction = new PayslipUserSetUp(mProvider);
            objCommonDBFunction.GetAttenSett();
            String showAttenOnSwipeDate;
            showAttenOnSwipeDate = Convert.ToString(objCommonDBFunction.ShowAttenOnSwipeDate??"");

            // Clears parameters from any earlier use of this data source so the positional `?`
            // marks line up.
            msqlDataSource.SelectParameters.Clear();

            try
            {
                sb = new System.Text.StringBuilder();
                // `empImage` is an empty column returned next to `photo`, giving one column per
                // row for the image.
                sb.Append(" SELECT DISTINCT '' empImage, empinfo.photo, empinfo.emp_code, empinfo.emp_t_code, empinfo.emp_name, ");
                sb.Append(" attendence.Dt, attendence.In_Out,attendence.Entry_Time, UserIPAdd as IP, ");
                sb.Append(" UserMacName as Machine, Attendence.Swipedt ");
                sb.Append(",Attendence.srno");
                sb.Append(", ReqFrom");
                sb.Append(" FROM attendence Left Join Empinfo on  ");
                sb.Append(" empinfo.emp_code = attendence.emp_code ");
                // Outside HR view, the workflow tables are joined so rows can be limited to the
                // attendance module and an approver.
                if (pHRView == false)
                {
                    sb.Append(" Inner join  WorkFlow_EmpInfo on WorkFlow_EmpInfo.Emp_code = attendence.emp_code ");
                    sb.Append(" Inner join WorkFlow_Rule on WorkFlow_EmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
                }
                // Only the 'I', 'O', 'X' and 'Z' entry types are listed.
                sb.Append(" WHERE 1=1 AND attendence.In_Out IN ('I','O','X','Z') ");
                if (pHRView == false)
                {
                    sb.Append(" AND WorkFlow_Rule.WorkModule_ID = ? ");
                    // Select parameters carry string values. The TypeCode tells the data source to
                    // convert each one, here to Int32.
                    msqlDataSource.SelectParameters.Add("@WorkModule_ID", TypeCode.Int32, Convert.ToInt32(WorkFlowRules.Modules.Attendance).ToString());
                    if (mApproverEmpCode != 0)
                    {
                        sb.Append(" AND WorkFlow_EmpInfo.Apr_Emp_Code = ? ");
                        msqlDataSource.SelectParameters.Add("@Apr_Emp_Code", TypeCode.Int32, Convert.ToString(mApproverEmpCode));
                    }
                }
                if (fromDt != null && toDate != null)
                {
                    // This range compares full entry date-times, not just dates, so a `toDate` at
                    // midnight excludes later swipes that same day.
                    sb.Append(" and EntryDateTime >= ? and EntryDateTime <= ? ");
                    msqlDataSource.SelectParameters.Add("@fromDateTime", TypeCode.DateTime, Convert.ToDateTime(fromDt).ToString());
                    msqlDataSource.SelectParameters.Add("@toDateTime", TypeCode.DateTime, Convert.ToDateTime(toDate).ToString());                    
                }
                // Appended as given, so it must start with its own connector.
                if (mFilterCond != "")
                {
                    sb.Append(mFilterCond);
                }
                if (empCode != 0)
                {
                    sb.Append(" and attendence.emp_code = ?");
                    msqlDataSource.SelectParameters.Add("@empCode", TypeCode.Int32, empCode.ToString());
                }
                if (InOutType != "")
                {
                    sb.Append(" AND attendence.In_Out = ?  ");
                    // Only the first character is bound, for example "Out" → 'O'.
                    msqlDataSource.SelectParameters.Add("@In_Out", TypeCode.String, InOutType.Substring(0, 1));
                }
                if(ReqFrom != "")
                {
                    // A comma list; each item is trimmed and stripped of single quotes, then bound
                    // as Int32. So "1, '2'" becomes two markers bound to 1 and 2.
                    string[] reqFromList = ReqFrom.Split(',');
                    sb.Append(" AND Attendence.ReqFrom in (");
                    for (int i = 0; i < reqFromList.Length; i++)
                    {
                        sb.Append(i == 0 ? "?" : ",?");
                        msqlDataSource.SelectParameters.Add("@ReqFrom" + i, TypeCode.Int32, reqFromList[i].Trim().Trim('\''));
                    }
                    sb.Append(")");
                }

                // This overload adds its parameters to the data source rather than to a command.
                GlobalFunctions.SetEmployeeStatus(ref msqlDataSource, ref sb, strEmpStatus, "empinfo");

                // The caller's ORDER BY text is used only when both the flag is set and text is
                // given.
                if (OrderbyEmpName == true && OrderByVal!="")
                {
                    sb.Append(" ORDER BY ");
                    sb.Append(OrderByVal);
                }
                else
                {
                    // Descending `In_Out` orders swipes at the same time as Z, X, O, I.
                    sb.Append(" ORDER BY attendence.Dt, attendence.Entry_Time, attendence.In_Out desc "); 
                }                
                msqlDataSource.SelectCommand = sb.ToString();
                msqlDataSource.ProviderName = objDB.ProviderName;
                msqlDataSource.ConnectionString = mProvider;
                // The provider and connection string are set before this call hands the configured
                // data source on.
                objDB.GetSqlDataSource(ref msqlDataSource);
            }
            catch (Exception ex)
            {
                // The data source is left as far as it was configured, and the cause is kept in
                // `ex`.
                this.ex = ex;
            }
        }

        #region Summary Report

        /// <summary>
        /// Returns one row per employee with the number of distinct swipe serials. It uses the same
        /// employee, address, machine and type filters as the detailed report. Returns null on
        /// error.
        /// </summary>
        public DataSet DailyInOutSummaryReport(string mFilterCond, int empCode, DateTime? fromDt, DateTime? toDate
            , string IpAdd, string machineName, string InOutType, int mApproverEmpCode, bool pHRView, string strEmpStatus)
        {
            
            DataSet dsDailyInOut = new DataSet();
            BraneBex.GetCommand(ref mCmd1);
            try
            {
                mCmd1.Parameters.Clear();
                sb = new System.Text.StringBuilder();
                sb.Append(" SELECT empinfo.emp_code, empinfo.emp_t_code, empinfo.emp_name, ");
                // Counting distinct serial numbers keeps a swipe from being counted twice if the
                // joins repeat it.
                sb.Append(" COUNT(DISTINCT attendence.srno) AS TotalSwipeCount ");
                if (pHRView == true)
                {
                    // HR view counts every employee's swipes. Employees without swipes do not
                    // appear, because the join requires a match.
                    sb.Append(" FROM attendence, Empinfo ");
                    sb.Append(" WHERE attendence.emp_code = Empinfo.emp_code ");
                }
                else
                {
                    // Outside HR view, only employees under the attendance workflow rule, and
                    // optionally one approver, are counted.
                    sb.Append(" FROM WorkFlow_EmpInfo, WorkFlow_Rule, attendence, Empinfo ");
                    sb.Append(" WHERE WorkFlow_EmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
                    sb.Append(" AND WorkFlow_EmpInfo.Emp_Code = attendence.emp_code ");
                    sb.Append(" AND attendence.emp_code = Empinfo.emp_code ");                
                    sb.Append(" AND WorkFlow_Rule.WorkModule_ID = ? ");
                    mCmd1.Parameters.Add("@WorkModule_ID", OleDbType.Integer);
                    mCmd1.Parameters["@WorkModule_ID"].Value = (int)WorkFlowRules.Modules.Attendance;
                    if (mApproverEmpCode != 0)
                    {
                        sb.Append(" AND WorkFlow_EmpInfo.Apr_Emp_Code = ? ");
                        mCmd1.Parameters.Add("@Apr_Emp_Code", OleDbType.Integer);
                        mCmd1.Parameters["@Apr_Emp_Code"].Value = mApproverEmpCode;                        
                    }                    
                }
                if (fromDt != null && toDate != null)
                {
                    // Dates here are always matched on `Dt`. The swipe-date setting is not read by
                    // this method.
                    sb.Append(" and attendence.Dt >= ? and attendence.Dt <= ? ");
                    mCmd1.Parameters.Add("@fromDt", OleDbType.DBDate);
                    mCmd1.Parameters.Add("@toDt", OleDbType.DBDate);
                    mCmd1.Parameters["@fromDt"].Value = fromDt;
                    mCmd1.Parameters["@toDt"].Value = toDate;
                }
                if (mFilterCond != "")
                {
                    // Appended as given, so it must begin with its own connector.
                    sb.Append(mFilterCond);
                }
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
                    // Same "@@" splitting, trimming and unquoting as the detailed report.
                    string[] machineNames = machineName.Split(new string[] { "@@" }, StringSplitOptions.None);
                    sb.Append(" and attendence.UserMacName in (");
                    for (int i = 0; i < machineNames.Length; i++)
                    {
                        sb.Append(i == 0 ? "?" : ",?");
                        mCmd1.Parameters.Add("@UserMacName" + i, OleDbType.VarChar);
                        mCmd1.Parameters["@UserMacName" + i].Value = machineNames[i].Trim().Trim('\'').Replace("''", "'");
                    }
                    sb.Append(")");
                }
                if (InOutType != "")
                {
                    sb.Append(" AND attendence.In_Out = ? ");
                    mCmd1.Parameters.Add("@In_Out", OleDbType.VarChar);
                    // The first character of the type is bound, as in the other reports.
                    mCmd1.Parameters["@In_Out"].Value = InOutType.Substring(0, 1);
                }

                // Called before GROUP BY so any condition it adds still lands in the WHERE part.
                GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");

                // Grouping by all three selected employee columns gives one row per employee,
                // sorted by name.
                sb.Append(" GROUP BY empinfo.emp_code, empinfo.emp_t_code, empinfo.emp_name ");
                sb.Append(" ORDER BY empinfo.emp_name ");
                mCmd1.CommandText = sb.ToString();
                dsDailyInOut = objDB.ExecDataSet(mCmd1.CommandText, (System.Data.Common.DbParameterCollection)mCmd1.Parameters);
                return dsDailyInOut;
            }
            catch (Exception ex)
            {
                // The caller gets null and reads the exception from `ex`.
                this.ex = ex;
                dsDailyInOut = null;
                return null;
            }
        }
        #endregion
    }
}
