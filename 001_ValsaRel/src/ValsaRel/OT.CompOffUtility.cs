/*
 * Reads approved overtime requests and pending attendance, writes approved hours back into daily
 * attendance, and posts compensatory leave adjustments. ConvertOTtoCOUtility walks the approved
 * OTApprovalExtn rows in a date range and writes OT and CO-plus hours into the DailyAtten columns
 * named by the OT settings. It then sums the CO-plus column over the attendance period and
 * replaces a system-marked LeaveAdjTrans entry. The report and lookup methods build SQL text for
 * each database type and bind positional OleDb parameters. All methods share the instance's
 * command, string builder, reader and database object, and each resets them before use, so calls
 * on one instance must not overlap.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.OleDb;
using System.Web;
using System.Web.UI.WebControls;
using ValsaRel;
using WebConnection;
using System.Data.Common;
using PelriZa;
using TorriTix;
using Microsoft.VisualBasic;
namespace ValsaRel
{
    public partial class OT
    {
        /// <summary>
        /// Returns true when the run finishes, including when the setting is off or no request
        /// matches. Returns false if any step throws. Rows already updated or inserted before an
        /// exception stay written, because nothing here rolls them back.
        /// </summary>
        public bool ConvertOTtoCOUtility(DateTime mFromReqDt, DateTime mToReqdt, string mFilter, string strEmpStatus = "")
        {
            try
            {
                string IsOTApp = string.Empty;
                string mTOOFunction = string.Empty;
                string COPlus_fld = string.Empty;
                string mOTToLeaveType = string.Empty;
                string OTAllow = string.Empty;
                string COPlusAllow = string.Empty;
                decimal mFullDayHrs = 0;
                decimal mHalfDayHrs = 0;
                double tempOtToConvert = 0;
                double tempCoPlus = 0;
                double TotalCoPlus = 0;
                DateTime mOTOReqdt;
                DateTime mDojDate;
                int mEmpId = 0;
                int mHodEmpId = 0;
              
                DateTime mAttAdjDtFrom;
                DateTime mAttAdjDtTo;
                // The settings object supplies the approval flag, the DailyAtten column names for
                // OT and CO-plus hours, and the leave type used below. getOTSetting must run
                // before those properties are read.
                HRUserSetup.PayslipUserSetUp objHrUsers = new HRUserSetup.PayslipUserSetUp(mProvider);
                AttenGroupMaster mAttnGrp = null;

                objHrUsers.getOTSetting();
               
                // Conversion runs only when the approval setting is exactly "1". A null setting
                // becomes an empty string, which skips all work and still returns true.
                IsOTApp = Convert.ToString(objHrUsers.OTtoCOPlusApproval ?? "");
                BraneBex.GetCommand(ref mCmd1);

                if (IsOTApp == "1")
                {
                    mCmd1.Parameters.Clear();                    
                    // These column names are placed into the UPDATE and SUM statements as text, so
                    // they come only from the settings and never from the request rows.
                    mTOOFunction = objHrUsers.OTtoCO_OTHours;                  
                    COPlus_fld = objHrUsers.OTtoCO_COPlusHours;
                    mOTToLeaveType = objHrUsers.OTtoCO_LeaveType;

                    sb = new StringBuilder();
                    // Selects approved requests (AppStatus 'A') in the inclusive date range,
                    // together with the employee's join date, which later clamps the adjustment
                    // date.
                    sb.Append(" select OTApprovalExtn.ReqId, OTApprovalExtn.Emp_Code,ReqDt,OtHrsByHOD,COPlusHrsEmp,COPlusHrsHOD,Hod_EmpCode ");
                    sb.Append(" ,EmpInfo.do_join ");
                    sb.Append(" from OTApprovalExtn Inner Join EmpInfo ");
                    sb.Append(" ON OTApprovalExtn.Emp_Code=EmpInfo.Emp_Code ");
                    sb.Append(" Where ReqDt>=? and  ReqDt<=? and OTApprovalExtn.AppStatus='A' ");
                    // The caller's filter is appended as raw SQL text directly after the status
                    // condition, so it has to begin with a connector such as AND.
                    sb.Append(mFilter);
                    // OleDb binds the '?' placeholders by position, so the from date must be added
                    // before the to date; the parameter names are only labels.
                    mCmd1.Parameters.Add("@ReqDtFrom", OleDbType.Date);
                    mCmd1.Parameters.Add("@ReqDtTo", OleDbType.Date);

                    mCmd1.Parameters["@ReqDtFrom"].Value = mFromReqDt;
                    mCmd1.Parameters["@ReqDtTo"].Value = mToReqdt;
                    
                    // The command and builder are passed by reference after the two date
                    // parameters exist, so anything this call adds comes after the date
                    // placeholders in positional order.
                    GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");
                    mCmd1.CommandText = sb.ToString();
                    DataTable tblSearchPass1;
                    tblSearchPass1 = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                
                    // A null table or zero rows ends the method with true and no writes.
                    if (tblSearchPass1 != null)
                    {
                        if (tblSearchPass1.Rows.Count > 0)
                        {
                            //OT Convert Utility                    
                            mAttnGrp = new AttenGroupMaster(mProvider);
                            // One attendance-group object is reused for every row. Setting
                            // Emp_Code, then filling the employee's group and then the group
                            // master, reloads the OT/CO-plus flags and day lengths for each
                            // employee.
                            for (int i = 0; i < tblSearchPass1.Rows.Count; i++)
                            {
                                mEmpId = Convert.ToInt32(tblSearchPass1.Rows[i]["Emp_Code"]);
                                // Conversion.Val turns an empty HOD code into 0, so a request with
                                // no approver records Appr_emp_code 0 on the inserted adjustment.
                                mHodEmpId = Convert.ToInt32(Conversion.Val(Convert.ToString(tblSearchPass1.Rows[i]["Hod_EmpCode"])));
                                // OtHrsByHOD is the value written to the OT column. COPlusHrsEmp
                                // only decides whether the CO-plus branch runs, while COPlusHrsHOD
                                // is the value actually stored.
                                tempOtToConvert = Conversion.Val(Convert.ToString(tblSearchPass1.Rows[i]["OtHrsByHOD"]));
                                tempCoPlus = Conversion.Val(Convert.ToString(tblSearchPass1.Rows[i]["COPlusHrsEmp"]));
                                TotalCoPlus = Conversion.Val(Convert.ToString(tblSearchPass1.Rows[i]["COPlusHrsHOD"]));
                                mOTOReqdt = Convert.ToDateTime(tblSearchPass1.Rows[i]["ReqDt"]);
                                // Convert.ToDateTime throws on a DBNull join date, which sends the
                                // whole run to the catch and returns false.
                                mDojDate =Convert.ToDateTime(tblSearchPass1.Rows[i]["do_join"]);
                                // Get Employee Attendance Group Setting    
                                mAttnGrp.Emp_Code = mEmpId;
                                mAttnGrp.FillEmpAttenGroup();
                                mAttnGrp.FillAttenGroupMaster();
                                OTAllow = mAttnGrp.OTAllow;
                                COPlusAllow = mAttnGrp.COPlusAllow;
                                mFullDayHrs = mAttnGrp.FullDayHrs;
                                mHalfDayHrs = mAttnGrp.HalfDayHrs;
                            
                                // Any non-empty OTAllow enables the OT write; the value itself is
                                // not inspected further.
                                if (OTAllow != "")
                                {
                                    sb.Clear();
                                    // Overwrites the configured OT column for this employee and
                                    // date with the HOD-approved hours, so rerunning the same
                                    // range writes the same value again.
                                    sb.Append(" UPDATE DailyAtten SET ");
                                    sb.Append(mTOOFunction);
                                    sb.Append(" = ? ");
                                    sb.Append(" WHERE  emp_code = ? AND Dt = ? ");                                
                                    mCmd1.CommandText = sb.ToString();
                                    mCmd1.Parameters.Clear();
                                    mCmd1.Parameters.Add("@OTValue", OleDbType.Double);
                                    mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                                    mCmd1.Parameters.Add("@Dt", OleDbType.Date);

                                    mCmd1.Parameters["@OTValue"].Value = tempOtToConvert;
                                    mCmd1.Parameters["@emp_code"].Value = mEmpId;
                                    mCmd1.Parameters["@Dt"].Value = mOTOReqdt;
                                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                }
                               
                                // The CO-plus work runs only when the group allows it and the
                                // employee asked for more than zero CO-plus hours.
                                if (COPlusAllow != "" && tempCoPlus > 0)
                                {
                                    sb.Clear();
                                    // Finds the period in the month table that contains the
                                    // request date. If no period matches, the calendar month is
                                    // used instead; for example, a request in a 30-day month gives
                                    // day 1 to day 30 of that month.
                                    sb.Append(" select DTFrom,DTto from month where DTFrom<=? and DTto>=? ");
                                    mCmd1.Parameters.Clear();
                                    mCmd1.Parameters.Add("@dtfrom", OleDbType.DBDate).Value = mOTOReqdt;
                                    mCmd1.Parameters.Add("@dtto", OleDbType.DBDate).Value = mOTOReqdt;
                                    mCmd1.CommandText = sb.ToString();                                    
                                    dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                                    if (dr.HasRows)
                                    {
                                        // Only the first matching period row is read.
                                        dr.Read();
                                        mAttAdjDtFrom = Convert.ToDateTime(dr["DTFrom"]);
                                        mAttAdjDtTo = Convert.ToDateTime(dr["DTto"]);
                                    }
                                    else
                                    {
                                        mAttAdjDtFrom = new DateTime(mOTOReqdt.Year, mOTOReqdt.Month, 1);
                                        mAttAdjDtTo = new DateTime(mOTOReqdt.Year, mOTOReqdt.Month, DateTime.DaysInMonth(mOTOReqdt.Year, mOTOReqdt.Month));
                                    }
                                    // The reader is closed here because the shared dr field is
                                    // reassigned for the sum query below.
                                    dr.Close();
                                    sb.Clear();
                                    // The CO-plus column is written before the period sum so that
                                    // the total already includes this date's new value.
                                    sb.Append(" UPDATE DailyAtten SET ");
                                    sb.Append(COPlus_fld);
                                    sb.Append(" = ? ");
                                    sb.Append(" WHERE  emp_code = ? AND Dt = ? ");
                                    mCmd1.CommandText = sb.ToString();
                                    mCmd1.Parameters.Clear();
                                    mCmd1.Parameters.Add("@COPlusValue", OleDbType.Double);
                                    mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                                    mCmd1.Parameters.Add("@Dt", OleDbType.Date);

                                    mCmd1.Parameters["@COPlusValue"].Value = TotalCoPlus;
                                    mCmd1.Parameters["@emp_code"].Value = mEmpId;
                                    mCmd1.Parameters["@Dt"].Value = mOTOReqdt;
                                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                    sb.Clear();
                                    string tempSqlFormula = "";
                                    int tempCOPlusAllow = 0;

                                    // The sum formula depends on the database type. SQL Server
                                    // calls InMinutes with the dbo schema prefix, while the other
                                    // listed types call it unqualified.
                                    switch (BraneBex.GDatabaseType)
                                    {
                                        case (int)BraneBex.GetDatabaseType.SqlServer:
                                            tempSqlFormula = "Sum([dbo].[InMinutes]($field$))";
                                            break;
                                        case (int)BraneBex.GetDatabaseType.Oracle:
                                        case (int)BraneBex.GetDatabaseType.MsAccess:
                                        case (int)BraneBex.GetDatabaseType.MySQL:
                                            tempSqlFormula = "Sum(InMinutes($field$))";
                                            break;
                                    }
                                    // $field$ is replaced with the configured CO-plus column, so
                                    // MySQL, for example, gets Sum(InMinutes(<column>)).
                                    tempSqlFormula = tempSqlFormula.Replace("$field$", COPlus_fld);
                                    sb.Append(" select ");
                                    sb.Append(tempSqlFormula);
                                    // Totals the CO-plus column over the whole period for this
                                    // employee. Every request in the same period therefore
                                    // recomputes the running total instead of adding to an earlier
                                    // one.
                                    sb.Append(" as TotalOTMinutes From DailyAtten ");
                                    sb.Append(" WHERE Emp_code = ? ");
                                    sb.Append(" AND DailyAtten.dt >= ? AND DailyAtten.dt <= ?");
                                    mCmd1.CommandText = sb.ToString();
                                    mCmd1.Parameters.Clear();
                                    mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = mEmpId;
                                    mCmd1.Parameters.Add("@MonthStartDt", OleDbType.Date).Value = mAttAdjDtFrom;
                                    mCmd1.Parameters.Add("@MonthEndDt", OleDbType.Date).Value = mAttAdjDtTo;
                                   
                                    dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                                    if (dr.HasRows)
                                    {
                                        dr.Read();
                                        // The summed value goes through Conversion.Val and
                                        // Convert.ToInt32, which rounds it to a whole number of
                                        // minutes.
                                        tempCOPlusAllow = Convert.ToInt32(Conversion.Val(dr["TotalOTMinutes"]));
                                    }
                                    dr.Close();
                                    // Add Entries in Leave Adjustment
                                    if (tempCOPlusAllow > 0)
                                    {
                                        decimal tempAdjustmentEntry = 0;
                                        // Whole days come from dividing the minutes by the
                                        // full-day length and truncating, and the remainder is
                                        // then counted in half-day units. With FullDayHrs 8 and
                                        // HalfDayHrs 4, 780 minutes gives 780/480 = 1, remainder
                                        // 300, 300/240 = 1, so 1.5. 1000 minutes gives 2,
                                        // remainder 40, 40/240 = 0, so 2.0.
                                        int tempAdjustmentHrs = mFullDayHrs > 0 ? (int)(tempCOPlusAllow / (mFullDayHrs * 60)) : 0;
                                        int tempAdjustmentMins = mHalfDayHrs > 0 ? (int)((tempCOPlusAllow % (mFullDayHrs * 60)) / (mHalfDayHrs * 60)) : 0;

                                        // Each unit of the second count is worth 0.50. A count
                                        // above one is possible when HalfDayHrs is less than half
                                        // of FullDayHrs.
                                        tempAdjustmentEntry = tempAdjustmentHrs + (tempAdjustmentMins * (decimal)0.50);


                                        // A total under one half-day unit rounds down to zero and
                                        // posts nothing, although the DailyAtten columns were
                                        // already updated.
                                        if (tempAdjustmentEntry > 0)
                                        {
                                            // The adjustment date is the period start, moved
                                            // forward to the join date when the employee joined
                                            // partway through the period.
                                            if (mAttAdjDtFrom < mDojDate)
                                            {
                                                mAttAdjDtFrom = mDojDate;
                                            }
                                           
                                             // Deletes the earlier system entry for the same date,
                                             // employee and leave type before inserting a new one.
                                             // Reruns and later requests in the same period
                                             // therefore leave a single entry holding the latest
                                             // period total. The remark marker limits the delete
                                             // to rows this method creates.
                                             sb.Clear();
                                            sb.Append(" Delete From LeaveAdjTrans ");
                                            sb.Append(" Where RequestDt=? AND emp_code=? AND AppType=? AND  Remark='#SYETEM_CONVERTED_COHRS'");

                                            mCmd1.Parameters.Clear();

                                            mCmd1.Parameters.Add("@RequestDt", BraneBex.OleDbDateTime()).Value = mAttAdjDtFrom;
                                            mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = mEmpId;
                                            mCmd1.Parameters.Add("@AppType", OleDbType.VarChar).Value = mOTToLeaveType;

                                            mCmd1.CommandText = sb.ToString();
                                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                            sb.Clear();
                                            sb.Append(" INSERT INTO LeaveAdjTrans(RequestDt,emp_code,EnchDays,UserAppType,AppType,");                                            
                                            sb.Append(" Remark,AdjType,AppStatus,IsEditable,Appr_emp_code,Appr_Remark,Appr_Date,TransNo)  ");
                                            sb.Append(" VALUES(?, ?, ?, ?, ?");
                                            sb.Append(" ,?, ?, ?, ?, ?, ?, ?, ?)");

                                            // TransNo comes from DbCommon.GetMaxID on
                                            // LeaveAdjTrans.TransNo and is bound last, matching
                                            // the final placeholder.
                                            int TransNo = DbCommon.GetMaxID("LeaveAdjTrans", "TransNo", mProvider);

                                            mCmd1.Parameters.Clear();

                                            mCmd1.Parameters.Add("@RequestDt", BraneBex.OleDbDateTime()).Value = mAttAdjDtFrom;
                                            mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value =mEmpId;
                                            // EnchDays is stored as the negated day count, so 1.5
                                            // days becomes -1.5. AdjType 2, AppStatus 'A' and
                                            // IsEditable 'N' go with it on every system entry.
                                            mCmd1.Parameters.Add("@EnchDays", OleDbType.Decimal).Value = (tempAdjustmentEntry * (Decimal.MinusOne));
                                            mCmd1.Parameters.Add("@UserAppType", OleDbType.VarChar).Value = mOTToLeaveType;
                                            mCmd1.Parameters.Add("@AppType", OleDbType.VarChar).Value = mOTToLeaveType;                                            
                                            mCmd1.Parameters.Add("@Remark", OleDbType.VarChar).Value = "#SYETEM_CONVERTED_COHRS";
                                            mCmd1.Parameters.Add("@AdjType", OleDbType.TinyInt).Value = 2;
                                            mCmd1.Parameters.Add("@AppStatus", OleDbType.VarChar).Value = "A";
                                            mCmd1.Parameters.Add("@IsEditable", OleDbType.VarChar).Value = "N";
                                            mCmd1.Parameters.Add("@Appr_emp_code", OleDbType.Integer).Value = mHodEmpId;
                                            mCmd1.Parameters.Add("@Appr_Remark", OleDbType.VarChar).Value = "#SYETEM_CONVERTED_COHRS";
                                            // The approval date equals the adjustment date, and
                                            // the HOD from the request is recorded as the
                                            // approver.
                                            mCmd1.Parameters.Add("@Appr_Date", BraneBex.OleDbDateTime()).Value = mAttAdjDtFrom;
                                            mCmd1.Parameters.Add("@TransNo", OleDbType.Integer).Value = TransNo;


                                            mCmd1.CommandText = sb.ToString();
                                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

             

                return true;
            }
            catch (Exception ex)
            {
                // Any exception, whether from a conversion or a database call, ends the run with
                // false, and the exception is not kept.
                return false;
            }


        }

        /// <summary>
        /// Lists attendance days with OT hours above zero that have no OTApprovalExtn request and
        /// have neither the in nor the out OT approval flag set to 'Y', ordered by date. When
        /// mEmpID is above zero, only employees whose attendance workflow approver is mEmpID at a
        /// level other than 1 are included, with checker 'Y' or NULL and EmpStatus 'A'. Returns a
        /// DataSet holding that one table, or null if anything throws.
        /// </summary>
        public DataSet OTPendingListReport(string fromdate, string todate, string mFilter, int mEmpID, string strEmpStatus)
        {
            
            sb = new StringBuilder();
            dt = new DataTable();
            ds = new DataSet();
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                mCmd1.Parameters.Clear();
                if (mEmpID > 0)
                {
                    // This branch puts the name before the code, and the other branch puts the
                    // code first, so callers that read columns by position see different orders.
                    sb.Append(" SELECT empinfo.Emp_name, empinfo.Emp_t_code, dailyatten.dt, ");
                    // The Day column uses each database's weekday-name function; the Oracle form
                    // first converts the date through a 'dd/mm/yyyy' string.
                    switch (BraneBex.GDatabaseType)
                    {
                        case (int)BraneBex.GetDatabaseType.SqlServer:                                        
                        case (int)BraneBex.GetDatabaseType.MsAccess:
                            sb.Append(" datename(dw,dailyatten.dt) Day, ");
                            break;
                        case (int)BraneBex.GetDatabaseType.Oracle:
                            sb.Append(" to_char(to_date(dailyatten.dt,'dd/mm/yyyy'),'Day') Day, ");
                            break;
                        case (int)BraneBex.GetDatabaseType.MySQL:
                            sb.Append(" DAYNAME(dailyatten.dt) Day, ");
                            break;


                    }
                    sb.Append(" dailyatten.OtHrs ");
                    // DISTINCT keeps one row per employee when several workflow rows link that
                    // employee to the approver.
                    sb.Append(" FROM ( SELECT DISTINCT empinfo.emp_name, empinfo.emp_code, empinfo.emp_t_code, ");
                    sb.Append(" empinfo.gr_code, empinfo.br_code, empinfo.dept, empinfo.divisionid, ");
                    sb.Append(" empinfo.Groupid, empinfo.Categoryid, empinfo.Unitid ");
                    sb.Append(" , empinfo.do_join, empinfo.Do_resign  ");
                    sb.Append(" FROM empinfo INNER JOIN WorkFlow_EmpInfo ");
                    sb.Append(" ON empinfo.emp_code = WorkFlow_EmpInfo.Emp_Code INNER JOIN WorkFlow_Rule ");
                    sb.Append(" ON WorkFlow_EmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id  ");
                    sb.Append(" WHERE  WorkFlow_Rule.WorkModule_ID = ");
                    sb.Append((int)SpineWorkFlow.WorkFlowRules.Modules.Attendance);
                    sb.Append(" AND WorkFlow_EmpInfo.Apr_Emp_Code = ? AND (empinfo.checker='Y' OR empinfo.checker is NULL) ");
                    // The derived table is aliased empinfo so that mFilter and the status
                    // conditions added below, which refer to empinfo, work in both branches.
                    sb.Append(" AND WorkFlow_EmpInfo.Apr_level_id <> 1  AND EmpInfo.EmpStatus='A' )empinfo INNER JOIN dailyatten "); 
                    sb.Append(" ON empinfo.emp_code=dailyatten.emp_code AND otHrs > 0 LEFT JOIN OTApprovalExtn ");
                    sb.Append(" ON dailyatten.dt=OTApprovalExtn.ReqDt AND dailyatten.emp_code=OTApprovalExtn.emp_code ");
                    // The LEFT JOIN combined with ReqDt IS NULL keeps only days that have no
                    // request row.
                    sb.Append(" WHERE OTApprovalExtn.ReqDt is null ");
                    sb.Append(" And DailyAtten.InOTApprov <>'Y' And DailyAtten.OutOTApprov <>'Y' ");
                    
                }
                else
                {
                    sb.Append(" SELECT empinfo.Emp_t_code, empinfo.Emp_Name, dailyatten.dt, ");
                    switch (BraneBex.GDatabaseType)
                    {
                        case (int)BraneBex.GetDatabaseType.SqlServer:
                        case (int)BraneBex.GetDatabaseType.MsAccess:
                            sb.Append(" datename(dw,dailyatten.dt) Day, ");
                            break;
                        case (int)BraneBex.GetDatabaseType.Oracle:
                            sb.Append(" to_char(to_date(dailyatten.dt,'dd/mm/yyyy'),'Day') Day, ");
                            break;
                        case (int)BraneBex.GetDatabaseType.MySQL:
                            sb.Append(" DAYNAME(dailyatten.dt) Day, ");
                            break;

                    }
                    sb.Append(" dailyatten.OtHrs ");
                    sb.Append(" FROM dailyatten INNER JOIN empinfo ");
                    sb.Append(" ON dailyatten.emp_code=empinfo.emp_code LEFT JOIN OTApprovalExtn ");
                    sb.Append(" ON dailyatten.dt=OTApprovalExtn.ReqDt AND  dailyatten.emp_code=OTApprovalExtn.emp_code ");
                    sb.Append(" WHERE dailyatten.otHrs > 0 AND OTApprovalExtn.ReqDt is null ");
                    sb.Append(" And DailyAtten.InOTApprov <>'Y' And DailyAtten.OutOTApprov <>'Y' ");
                }
                // mFilter is appended before any further placeholders. The approver parameter is
                // added first because its '?' sits inside the derived table, ahead of the date
                // placeholders.
                sb.Append(mFilter);
                if (mEmpID > 0)
                {
                    mCmd1.Parameters.Add("@Apr_Emp_Code", OleDbType.Integer);
                    mCmd1.Parameters["@Apr_Emp_Code"].Value = mEmpID;
                }

                // The date filter applies only when both strings are non-empty. Convert.ToDateTime
                // parses them with the current culture and throws on unparseable text, which makes
                // the method return null.
                if (fromdate != "" && todate != "")
                {
                    sb.Append(" AND dailyatten.dt>=? AND dailyatten.dt<=? ");
                    mCmd1.Parameters.Add("@fromdt", OleDbType.Date);
                    mCmd1.Parameters.Add("@todt", OleDbType.Date);
                    mCmd1.Parameters["@fromdt"].Value = Convert.ToDateTime(fromdate);
                    mCmd1.Parameters["@todt"].Value = Convert.ToDateTime(todate);
                }

                // Status "1" keeps employees whose resign date is today or later and who have
                // joined by today, and "2" keeps those whose resign date is today or earlier. Any
                // other value adds no condition, and under SQL comparison rules a NULL Do_resign
                // matches neither.
                if (strEmpStatus=="1")
                {
                    sb.Append(" and ").Append("empinfo").Append(".Do_resign >= ?");
                    sb.Append(" and ").Append("empinfo").Append(".do_join <= ?");
                    mCmd1.Parameters.Add("@Do_resign", OleDbType.Date).Value = DateTime.Today;
                    mCmd1.Parameters.Add("@do_join", OleDbType.Date).Value = DateTime.Today;
                }
                else if (strEmpStatus == "2")
                {
                    sb.Append(" and ").Append("empinfo").Append(".Do_resign <= ? ");
                    mCmd1.Parameters.Add("@Do_resign", OleDbType.Date).Value = DateTime.Today;
                }
                sb.Append(" ORDER BY dailyatten.dt ");
                mCmd1.CommandText = sb.ToString();

                dt = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));

            }
            catch (Exception ex)
            {
                return ds = null;
            }

            // On success the table is added to the DataSet created at the start; on failure the
            // method has already returned null.
            ds.Tables.Add(dt);
            return ds;
        }

        /// <summary>
        /// Returns a one-row table with the summed OtHrsByHOD and aprOtHrs of OT requests: each
        /// value goes through InMinutes, is summed, and is turned back by the database's InHours
        /// function. A non-empty mEmpID limits the sum to employees whose attendance workflow
        /// approver above level 1 is that code; otherwise only mFilter and the optional conditions
        /// apply. Returns null if anything throws, including a non-numeric mEmpID.
        /// </summary>
        private DataTable GetTotalOTHrs(string fromdate, string todate, string mstatus, string mFilter, string mEmpID,string OTCategory)
        {
            DataTable dt;
            sb = new StringBuilder();
            dt = new DataTable();

            try
            {
                BraneBex.GetCommand(ref mCmd1);               
                if (mEmpID != "")
                {
                    switch (BraneBex.GDatabaseType)
                    {
                        case (int)BraneBex.GetDatabaseType.SqlServer:
                        case (int)BraneBex.GetDatabaseType.MsAccess:
                            sb.Append(" SELECT [dbo].[InHours](Sum([dbo].[InMinutes](OtHrsByHOD))) OtHrsByHOD, ");
                            sb.Append(" [dbo].[InHours](Sum([dbo].[InMinutes](aprOtHrs))) aprOtHrs ");
                            break;
                        case (int)BraneBex.GetDatabaseType.Oracle: 
                        case (int)BraneBex.GetDatabaseType.MySQL:
                            sb.Append(" SELECT InHours(Sum(InMinutes(OtHrsByHOD))) OtHrsByHOD, ");
                            sb.Append(" InHours(Sum(InMinutes(aprOtHrs))) aprOtHrs ");
                            break;
                    }
                    sb.Append(" FROM OTApprovalExtn INNER JOIN empinfo ");
                    sb.Append(" ON OTApprovalExtn.Emp_code = empinfo.emp_code LEFT JOIN EmpInfo Hod ");
                    sb.Append(" ON OTApprovalExtn.hod_empCode = Hod.Emp_Code LEFT JOIN leavereasons ");
                    sb.Append(" ON leavereasons.ReasonId = OTApprovalExtn.OTCategoryId ");
                    sb.Append(" WHERE OTApprovalExtn.Emp_code IN (");
                    sb.Append(" SELECT WorkFlowEmpInfo.emp_code ");
                    sb.Append(" FROM WorkFlowEmpInfo, WorkFlow_Rule ");
                    sb.Append(" WHERE WorkFlowEmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
                    sb.Append(" AND WorkFlow_Rule.WorkModule_ID = ");
                    sb.Append((int)SpineWorkFlow.WorkFlowRules.Modules.Attendance);
                    sb.Append(" AND WorkFlowEmpInfo.Apr_Emp_Code = ? ");
                    sb.Append(" AND WorkFlowEmpInfo.Apr_Level_Id > 1) ");
                    sb.Append(mFilter);
                }
                else
                {
                    switch (BraneBex.GDatabaseType)
                    {
                        case (int)BraneBex.GetDatabaseType.SqlServer:
                        case (int)BraneBex.GetDatabaseType.MsAccess:
                            sb.Append(" SELECT [dbo].[InHours](Sum([dbo].[InMinutes](OtHrsByHOD))) OtHrsByHOD, ");
                            sb.Append(" [dbo].[InHours](Sum([dbo].[InMinutes](aprOtHrs))) aprOtHrs ");
                            break;
                        case (int)BraneBex.GetDatabaseType.Oracle:
                        case (int)BraneBex.GetDatabaseType.MySQL:
                            sb.Append(" SELECT InHours(Sum(InMinutes(OtHrsByHOD))) OtHrsByHOD,  ");
                            sb.Append(" InHours(Sum(InMinutes(aprOtHrs))) aprOtHrs ");
                            break;
                    }
                    sb.Append(" FROM OTApprovalExtn INNER JOIN  EmpInfo ");
                    sb.Append(" ON OTApprovalExtn.Emp_Code=EmpInfo.Emp_Code Left JOIN EmpInfo Hod  ");
                    sb.Append(" ON OTApprovalExtn.hod_empCode=Hod.Emp_Code LEFT JOIN leavereasons ");
                    sb.Append(" ON leavereasons.ReasonId=OTApprovalExtn.OTCategoryId ");                
                    // WHERE 1=1 lets mFilter and every condition added below begin with AND in
                    // this branch, as they do in the other.
                    sb.Append(" WHERE 1=1 ");
                    
                    sb.Append(mFilter);
                }


             
                // The approver parameter is added first because its placeholder sits in the
                // subquery, before mFilter and the date, status and category placeholders.
                if (mEmpID != "")
                {
                    mCmd1.Parameters.Add("@HodEmpID", OleDbType.Integer);
                    mCmd1.Parameters["@HodEmpID"].Value = Convert.ToInt32(mEmpID); 
                }
                                


                if (fromdate != "" && todate != "")
                {
                    sb.Append(" AND OTApprovalExtn.ReqDt>=? AND OTApprovalExtn.ReqDt<=?");
                    mCmd1.Parameters.Add("@fromdt", OleDbType.Date);
                    mCmd1.Parameters.Add("@todt", OleDbType.Date);
                    mCmd1.Parameters["@fromdt"].Value = Convert.ToDateTime(fromdate);
                    mCmd1.Parameters["@todt"].Value = Convert.ToDateTime(todate);
                }

                // An empty status or "All" adds no status condition.
                if (mstatus != "" && mstatus != "All")
                {
                    sb.Append(" AND OTApprovalExtn.AppStatus=?");
                    mCmd1.Parameters.Add("@status", OleDbType.VarChar);
                    mCmd1.Parameters["@status"].Value = mstatus;
                }
                // Conversion.Val treats null, empty or non-numeric category text as 0, so the
                // category filter is added only for a non-zero number. A value such as "2.5"
                // passes this check but fails Convert.ToInt32, which returns null.
                if (Conversion.Val(OTCategory ?? "") != 0)
                {
                    sb.Append(" AND OTApprovalExtn.OTCategoryId= ? ");
                    mCmd1.Parameters.Add("@OTCategoryId", OleDbType.Integer);
                    mCmd1.Parameters["@OTCategoryId"].Value = Convert.ToInt32(OTCategory);
                }
       
                mCmd1.CommandText = sb.ToString();
                dt = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));      
            }
            catch (Exception ex)
            {
                dt = null;
                return null;
            }
            return dt;
        }
        /// <summary>
        /// Sets up the given SqlDataSource to list the OT requests assigned to mHodEmpCode, joined
        /// with daily attendance, shift, category, attendance group and HOD details, newest request
        /// date first. It sets the select text, parameters, provider name and connection string,
        /// then passes the data source to objDB. Errors are stored in the ex field rather than
        /// thrown, which can leave the data source partly set up.
        /// </summary>
        public void FillOTByHOD(ref SqlDataSource mSqlDataSource1, string mStatus, string mHodEmpCode)
        {
            string mFromRqstDt = "";
            HRUserSetup.PayslipUserSetUp obj = new HRUserSetup.PayslipUserSetUp();
            // The optional lower date bound comes from the web data filter settings; an empty
            // result adds no date condition.
            mFromRqstDt = obj.getWebDataFilter("TimeWebDataFilter", "AttenSWOTDtFilter");
            sb = new StringBuilder();
            string sStatus = "";
            try
            {
                #region Status wise Data
                // Maps the display status to the stored AppStatus code. "History" skips the status
                // condition so that every status shows, and any other text leaves the code empty,
                // which still adds an AppStatus condition with an empty value.
                if (mStatus == "In Process")
                {
                    sStatus = "I";
                }
                else if (mStatus == "Approved")
                {
                    sStatus = "A";
                }
                else if (mStatus == "Rejected")
                {
                    sStatus = "R";
                }
                else if (mStatus == "Lapsed")
                {
                    sStatus = "L";
                }
                else if (mStatus == "History")
                {
                    sStatus = "H";   
                }
                #endregion
                sb.Append(" SELECT OTApprovalExtn.ReqId, empinfo.emp_code, empinfo.emp_t_code, empinfo.emp_name, Shifts.ShiftCode,  ");
                sb.Append(" OTApprovalExtn.ReqDt, DailyAtten.OtHrs, OtHrsByHOD, OTApprovalExtn.Remark,AprFeedbck AS Apr_Rmrk,  hod_empCode, ");
                sb.Append(" hodinfo.emp_t_code,hodinfo.Emp_name,OTApprovalExtn.IsEditable, OTApprovalExtn.dt  ,Dailyatten.ShiftInTime,  ");
                sb.Append(" Dailyatten.ShiftOutTime,Dailyatten.InTime,Dailyatten.OutTime , ");
                sb.Append(" InOTHrsActual,OutOTHrsActual,OTHrsActual,InOTHrsByEMP,OutOTHrsByEMP,OTHrsByEMP,  InOTHrsByHOD,OutOTHrsByHOD,AprInOTHrs,AprOutOTHrs, ");
                sb.Append(" DailyAtten.LAteHrs, DailyAtten.EarlyHrs  ,Shifts.OtApprov, Shifts.InOtApprov, Shifts.OutOTApprov, ");
                sb.Append(" OTApprovalExtn.OTCategoryId, LeaveReasons.Remark AS OTCategory, ");
                sb.Append(" OTType,MinOTHrs,MaxOTHrs, MinInOTHrs,MinOutOTHrs,IncludeinOT  ,COPlusHrsEmp,COPlusHrsHOD,OTAllow,COPlusAllow, OTApprovalExtn.AppStatus ");
                sb.Append(" FROM OTApprovalExtn ");
                sb.Append(" INNER JOIN empinfo  ON empinfo.emp_code = OTApprovalExtn.emp_code ");
                sb.Append(" INNER JOIN DailyAtten  ON OTApprovalExtn.emp_code = DailyAtten.emp_code AND OTApprovalExtn.ReqDt = DailyAtten.Dt ");
                sb.Append(" INNER JOIN Shifts  ON DailyAtten.ShiftId = Shifts.ShiftId ");
                sb.Append(" Left Join LeaveReasons  ON OTApprovalExtn.OTCategoryId=LeaveReasons.ReasonId ");
                sb.Append(" Left Join EmpAttenGroup  ON OTApprovalExtn.Emp_Code=EmpAttenGroup.Emp_Code ");
                sb.Append(" Left Join empinfo HODInfo on OTApprovalExtn.hod_empCode = HODInfo.emp_code ");
                sb.Append(" WHERE OTApprovalExtn.hod_empCode = ? ");
                
                // SelectParameters are cleared and then added in placeholder order: HOD code, then
                // the optional status, then the optional from date.
                mSqlDataSource1.SelectParameters.Clear();
                mSqlDataSource1.SelectParameters.Add("@hod_empCode", System.TypeCode.Int32, mHodEmpCode);
                
                if (sStatus != "H")
                {
                    sb.Append(" and OTApprovalExtn.AppStatus=? ");
                    mSqlDataSource1.SelectParameters.Add("@AppStatus", System.TypeCode.String, sStatus);
                }
                if (mFromRqstDt != "")
                {
                    sb.Append(" And OTApprovalExtn.ReqDt >= ? ");
                    mSqlDataSource1.SelectParameters.Add("@FilterFromDate", System.Data.DbType.Date, mFromRqstDt);
                }
                // The checker filter text is appended after all parameterised conditions and
                // before the ORDER BY.
                sb.Append(GlobalFunctions.SetEmpCheckerFilter("empinfo"));
                sb.Append(" ORDER BY OTApprovalExtn.ReqDt DESC,empinfo.emp_name asc");
                mSqlDataSource1.SelectCommand = sb.ToString();
                mSqlDataSource1.ProviderName = objDB.ProviderName;
                mSqlDataSource1.ConnectionString = mProvider;
                objDB.GetSqlDataSource(ref mSqlDataSource1);
            }
            catch (Exception ex1)
            {
                ex = ex1;
            }
        }
       
        /// <summary>
        /// Returns "name - code" for the employee, for example "&lt;name&gt; - &lt;T code&gt;".
        /// Returns an empty string when no row matches or the query throws.
        /// </summary>
        public string getOTEntryEmpDetails(int EmpCode)
        {
            DataSet ds = null;
            string mEmpName = "";
            sb = new StringBuilder();
            // mCmd1 is replaced with a new command on mCon, but the query itself runs through
            // objDB.ExecDataSet using that command's text and parameters.
            mCmd1 = new OleDbCommand();
            mCmd1.Connection = mCon;
            try
            {
                sb.Append(" Select EmpInfo.Emp_Name, EmpInfo.Emp_T_Code from EmpInfo WHERE EmpInfo.Emp_Code = ? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@EmpCode", OleDbType.Integer).Value = EmpCode;
                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                // Only the first matching row is used.
                if (ds.Tables[0].Rows.Count > 0)
                {
                    mEmpName = Convert.ToString(ds.Tables[0].Rows[0]["Emp_Name"]) + " - " + Convert.ToString(ds.Tables[0].Rows[0]["Emp_T_Code"]);
                }
                return mEmpName;
            }
            catch (Exception ex)
            {
                return mEmpName;
            }
           
        }
    }
}
