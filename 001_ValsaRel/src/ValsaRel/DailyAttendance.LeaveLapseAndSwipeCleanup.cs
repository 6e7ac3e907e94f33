/*
 * Applies bulk status changes to leave, swipe and leave-adjustment records and their workflow log
 * rows. It also builds a report of leave balances still available over a period and removes
 * duplicate punches from attendance. PatchforInprocessData turns a comma-separated id list into
 * positional OleDb placeholders through AppendIdParameters, so every statement it runs carries the
 * ids as bound values. GetLeaveLapsedUtilityData builds one nested SELECT whose date windows come
 * from today, a look-back day count and a yyyyMM start period, and it returns only rows with a
 * positive balance. DelMultipleSwipe first rewrites entry times for the affected employee-days,
 * then deletes all but one row of each duplicate punch group. All three methods share the class's
 * sb builder and objDB executor, and the last two also reuse the mCmd1 command field after
 * resetting it with BraneBex.GetCommand.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Linq;
using System.Text;
using System.Web;
using WebConnection;
using TorriTix;
using PelriZa;
using Microsoft.VisualBasic;
using System.Net.Mail;
using System.Data.SqlClient;
using System.Data.Common;
using System.Web.Hosting;
using System.Data;


namespace ValsaRel
{
    public partial class DailyAttendance
    {
        /// <summary>
        /// Runs two statements per branch on the same id list: one on the record table and one on
        /// WorkFlow_Log, limited to the module id of that branch. UtilityType "1" and "2" update
        /// status flags and "3" deletes rows. Any other UtilityType runs nothing and leaves Error
        /// untouched. Error is written only when an exception occurs, so a caller that checks it
        /// must clear it first.
        /// </summary>
        public void PatchforInprocessData(string Ids,int status,string UtilityType, ref string Error)
        {
            try
            {
                // A local command is used here, unlike the mCmd1 field the other methods use. It
                // only serves as a parameter carrier, because objDB.ExecNonQuery receives the text
                // and the parameter collection separately.
                OleDbCommand mCmd1 = null;
                DataSet mDs3 = new DataSet();
                sb = new StringBuilder();
                BraneBex.GetCommand(ref mCmd1);

                sb.Remove(0, sb.Length);
                // In the update branches, a status of 2 writes AppStatus 'A' with Approved_Flag
                // 'Y', and every other value writes 'R' with 'N'. IsEditable, Enabled_Flag and
                // Viewed_Flag are set the same way in both cases.
                if(UtilityType=="1")
                {
                    sb.Append("update LeaveTrans set  ");
                    if(status==2)
                    {
                        sb.Append(" AppStatus = 'A'");
                    }
                    else
                    {
                        sb.Append(" AppStatus = 'R'");
                    }
                    
                    sb.Append(",IsEditable='N' where Transno in (  ");
                    // Fills the IN list with one placeholder per id. It also rebinds the command's
                    // parameters, which is why the statement text is read from sb only after this
                    // call.
                    AppendIdParameters(mCmd1, sb, Ids);
                    sb.Append(" )");
                    mCmd1.CommandText = sb.ToString();
                    // Statements already executed are not undone if a later one throws, because no
                    // transaction is opened here.
                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                    sb.Remove(0, sb.Length);
                    sb.Append("update WorkFlow_Log set Action_ID=  ");
                    // Action_ID takes the raw status integer and not a parameter. The value is an
                    // int, so only digits and a sign can enter the text.
                    sb.Append(status);
                    if(status==2)
                    {
                        sb.Append(", Approved_Flag = 'Y'");
                    }
                    else
                    {
                        sb.Append(", Approved_Flag = 'N'");
                    }
                    sb.Append(" ,Enabled_Flag='N',Viewed_Flag='Y' where  WorkModule_ID=1 and App_ID in (   ");
                    // AppendIdParameters clears the previous parameters before adding new ones, so
                    // the second statement binds the same ids again from the start and not after
                    // the first set.
                    AppendIdParameters(mCmd1, sb, Ids);
                    sb.Append(" )");
                    mCmd1.CommandText = sb.ToString();
                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                }
                else if(UtilityType=="2")
                {
                    sb.Append("update AttenSwipeTrans set  ");
                    if (status == 2)
                    {
                        sb.Append(" AppStatus = 'A'");
                    }
                    else
                    {
                        sb.Append(" AppStatus = 'R'");
                    }


                    // Same as the leave branch, but applied to AttenSwipeTrans, with workflow rows
                    // matched on module id 10 below.
                    sb.Append(",IsEditable='N' where Transno in (  ");
                    AppendIdParameters(mCmd1, sb, Ids);
                    sb.Append(" )");
                    mCmd1.CommandText = sb.ToString();
                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                    sb.Remove(0, sb.Length);
                    sb.Append("update WorkFlow_Log set Action_ID = ");
                    sb.Append(status);
                    if (status == 2)
                    {
                        sb.Append(", Approved_Flag = 'Y'");
                    }
                    else
                    {
                        sb.Append(", Approved_Flag = 'N'");
                    }

                    sb.Append(" ,Enabled_Flag='N',Viewed_Flag='Y' where  WorkModule_ID=10 and App_ID in (   ");
                    AppendIdParameters(mCmd1, sb, Ids);
                    sb.Append(" )");
                    mCmd1.CommandText = sb.ToString();
                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                }
                else if (UtilityType == "3")
                {
                    // Branch "3" deletes instead of updating, and the status argument is ignored
                    // here. The adjustment rows are removed first, then their workflow log
                    // entries.
                    sb.Append("delete from LeaveAdjTrans where TransNo in (  ");
                    AppendIdParameters(mCmd1, sb, Ids);
                    sb.Append(" )");
                    mCmd1.CommandText = sb.ToString();
                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                    sb.Remove(0, sb.Length);
                    sb.Append("delete from WorkFlow_Log  where WorkModule_ID=21  and App_ID in (  ");
                    AppendIdParameters(mCmd1, sb, Ids);
                    sb.Append(" )");
                    mCmd1.CommandText = sb.ToString();
                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                }
            }
            catch (Exception ex)
            {
                // The exception detail is dropped. Callers only see this fixed text, and nothing
                // is rethrown.
                Error = "Somthing went wrong.";
            }

        }

        private static void AppendIdParameters(OleDbCommand cmd, StringBuilder query, string Ids)
        {
            // Parameters already on the command are cleared, so this must be the only source of
            // parameters for the statement being built.
            cmd.Parameters.Clear();
            // A null or empty Ids still produces one part, so the query always gets at least one
            // placeholder, bound to an empty string. Empty entries such as the middle of "5,,7"
            // also bind empty strings.
            string[] parts = (Ids ?? "").Split(',');
            for (int i = 0; i < parts.Length; i++)
            {
                if (i > 0)
                {
                    query.Append(",");
                }
                query.Append("?");
                cmd.Parameters.Add("@id" + i, OleDbType.VarChar).Value = parts[i].Trim().Trim('\'');
            }
        }


        /// <summary>
        /// Returns, per employee and leave type, the opening balance, the days consumed, the days
        /// credited and a carried-back CO amount, plus the resulting AvailableDays. Only rows with
        /// AvailableDays above zero are kept, ordered by employee and display order. Returns null
        /// when any step throws.
        /// </summary>
        public DataSet GetLeaveLapsedUtilityData(string mFilter, int intTillDays, string mLeaveType, string strEmpStatus, string strSLHalfMode, string strgrcode, int mFromPeriod, int mToPeriod)
        {
            DataSet mDs = null;
            StringBuilder mQry;
            DateTime mToDate;
            DateTime mFromDate;
            DateTime mDate3;
            DateTime mDate4;
            try
            {
                BraneBex.GetCommand(ref mCmd1);

                // Today is truncated to its date and then set to 23:59:59, so the upper bound
                // includes every record dated today.
                mToDate = Convert.ToDateTime(DateTime.Now.ToShortDateString());
                mToDate = new DateTime(mToDate.Year, mToDate.Month, mToDate.Day, 23, 59, 59);
                // Tilldays is the same end-of-day moment moved back intTillDays days. For example,
                // 30 gives the end of the day thirty days earlier. It caps the window used for
                // credits.
                DateTime Tilldays = mToDate.AddDays(-intTillDays);
                // mFromPeriod is read as digits: the first four are the year and the next two the
                // month, and the window starts on the first of that month at midnight. A value
                // with fewer than six digits makes Substring throw, and the method then returns
                // null.
                mFromDate = new DateTime(Convert.ToInt32(mFromPeriod.ToString().Substring(0, 4)), Convert.ToInt32(mFromPeriod.ToString().Substring(4,2)), 1, 0, 0, 0);
                
                mDate3 = mFromDate;
                mDate4 = mFromDate;

                bool bool_Last;
                // When the look-back cutoff falls before the start month, an earlier window is
                // opened from the start of the cutoff's day to 23:59:59 on the day before the
                // start month. Otherwise both extra bounds stay at mFromDate and that window is
                // turned off further down.
                if(Tilldays < mFromDate)
                {
                    bool_Last = true;
                    mDate3 = Tilldays;
                    mDate3 = new DateTime(mDate3.Year,mDate3.Month,mDate3.Day,0,0,0);
                    mDate4 = mFromDate.AddDays(-1);
                    mDate4 = new DateTime(mDate4.Year, mDate4.Month, mDate4.Day, 23, 59, 59);
                }
                else
                {
                    bool_Last = false;
                }
                
                mQry = new StringBuilder();
                mQry.Append(" SELECT	Emp_code, Emp_T_Code,Emp_name,AttenType,UserAttenType,OpeningBal,ConsumedDays,CreditDays,PreDays,AvailableDays ,DispOrder "                    );
                mQry.Append(" From ( ");
                mQry.Append(" Select LeaveRegisterOpBal.Emp_code, empinfo.Emp_T_Code,empinfo.Emp_name,  LeaveRegisterOpBal.AttenType "                    );
                mQry.Append(" ,AttenTypeMaster.UserAttenType, LeaveRegisterOpBal.DispOrder,  " );
                
                // With strSLHalfMode "1", SL balances are doubled both in the displayed OpeningBal
                // and in the AvailableDays sum. Other leave types and other mode values are left
                // as they are.
                if (strSLHalfMode == "1")
                {
                    mQry.Append(" CASE LeaveRegisterOpBal.AttenType WHEN 'SL' THEN LeaveRegisterOpBal.OpeningBal * 2 Else LeaveRegisterOpBal.OpeningBal End OpeningBal, ");
                }
                else
                {
                    mQry.Append(" LeaveRegisterOpBal.OpeningBal, ");
                }
                
                // Each engine branch emits the same three columns and the same AvailableDays sum,
                // differing only in its null-to-zero function. Missing joined rows therefore count
                // as 0 and do not turn the sum into NULL.
                switch (BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                        mQry.Append(" Isnull(ConD.consumedDays,0) ConsumedDays ,Isnull(CD.creditDays,0) CreditDays,Isnull(PD.PreDays,0) PreDays ");
                        mQry.Append(" ,  ( ");
                        if (strSLHalfMode == "1")
                        {
                            mQry.Append(" (CASE LeaveRegisterOpBal.AttenType WHEN 'SL' THEN LeaveRegisterOpBal.OpeningBal * 2 Else LeaveRegisterOpBal.OpeningBal End) ");
                        }
                        else
                        {
                            mQry.Append(" LeaveRegisterOpBal.OpeningBal ");
                        }
                        // AvailableDays = opening + credit + PreDays − consumed. For example, an
                        // opening of 10, credit of 2, PreDays of −3 and consumed of 4 gives 5.
                        mQry.Append("  + Isnull(CD.creditDays,0) + Isnull(PD.PreDays,0) -  Isnull(ConD.consumedDays,0)) AvailableDays ");
                        break;

                    case (int)BraneBex.GetDatabaseType.MsAccess:
                    case (int)BraneBex.GetDatabaseType.MySQL:

                        mQry.Append(" IFNUll(ConD.consumedDays,0) ConsumedDays ,IFNUll(CD.creditDays,0) CreditDays,IFNUll(PD.PreDays,0) PreDays");
                        mQry.Append(" ,  ( ");
                        if (strSLHalfMode == "1")
                        {
                            mQry.Append(" (CASE LeaveRegisterOpBal.AttenType WHEN 'SL' THEN LeaveRegisterOpBal.OpeningBal * 2 Else LeaveRegisterOpBal.OpeningBal End) ");
                        }
                        else
                        {
                            mQry.Append(" LeaveRegisterOpBal.OpeningBal ");
                        }
                        mQry.Append("  + IFNUll(CD.creditDays,0) + IFNUll(PD.PreDays,0) -  IFNUll(ConD.consumedDays,0)) AvailableDays ");
                        break;

                    case (int)BraneBex.GetDatabaseType.Oracle:
                        mQry.Append(" Nvl(ConD.consumedDays,0) ConsumedDays ,Nvl(CD.creditDays,0) CreditDays,Nvl(PD.PreDays,0) PreDays");
                        mQry.Append(" ,  ( ");
                        if (strSLHalfMode == "1")
                        {
                            mQry.Append(" (CASE LeaveRegisterOpBal.AttenType WHEN 'SL' THEN LeaveRegisterOpBal.OpeningBal * 2 Else LeaveRegisterOpBal.OpeningBal End) ");
                        }
                        else
                        {
                            mQry.Append(" LeaveRegisterOpBal.OpeningBal ");
                        }
                        mQry.Append("  + Nvl(CD.creditDays,0) + Nvl(PD.PreDays,0) -  Nvl(ConD.consumedDays,0)) AvailableDays ");
                        break;
                }                

                mQry.Append(" From	LeaveRegisterOpBal ");

                // ConD sums consumed days for records that lie entirely inside the start month
                // through today. It is bound first, with mFromDate and mToDate.
                mQry.Append(" Left Join (Select	Emp_code,AttenType, Sum(consumedDays) As consumedDays "
                + " From	LeaveRegister Where frmDt >= ? AND toDt <= ? "                
                + " Group	By Emp_code,AttenType "
                + " ) ConD ON LeaveRegisterOpBal.Emp_code=ConD.Emp_Code AND LeaveRegisterOpBal.AttenType=ConD.AttenType ");

                mQry.Append(" Left Join (Select	Emp_code,AttenType, ");

                // CD sums credits for the start month up to the look-back cutoff, with SL doubled
                // in the same half-day mode.
                if (strSLHalfMode == "1")
                {
                    mQry.Append("CASE AttenType WHEN 'SL' THEN (SUM(LeaveRegister.creditDays) * 2) Else  SUM(LeaveRegister.creditDays) END CreditDays  ");
                }
                else
                {
                    mQry.Append(" SUM(LeaveRegister.creditDays) CreditDays  ");
                }

                mQry.Append(" From	LeaveRegister Where frmDt >= ? AND toDt <= ? "
                + " Group	By Emp_code,AttenType "
                + " ) CD ON LeaveRegisterOpBal.Emp_code=CD.Emp_Code AND LeaveRegisterOpBal.AttenType=CD.AttenType ");

                // PD takes CO credits from the earlier window and negates their sum. These credits
                // are therefore subtracted in AvailableDays.
                mQry.Append(" Left Join (Select Emp_code,AttenType,SUM(LeaveRegister.creditDays) * -1 PreDays "+ " From	LeaveRegister "  
                + " Where frmDt >= ? AND toDt <= ? ");
                mQry.Append(" And AttenType = 'CO' ");

                // The constant condition switches the PD join on only when the earlier window
                // exists. With "1=2" no PD rows match, and PreDays becomes 0 through the null
                // function.
                if (bool_Last)
                {
                    mQry.Append(" And 1=1 ");
                }
                else
                {
                    mQry.Append(" And 1=2 ");
                }
                mQry.Append(" Group	By Emp_code,AttenType "
                + " ) PD ON LeaveRegisterOpBal.Emp_code=PD.Emp_Code AND LeaveRegisterOpBal.AttenType=PD.AttenType ");
                // AttenTypeMaster is a LEFT join on its default rows, so a leave type without a
                // label is still listed, with a null UserAttenType. Empinfo is an INNER join, so
                // balances without an employee row are dropped.
                mQry.Append( " LEFT JOIN AttenTypeMaster ");
                mQry.Append(" ON LeaveRegisterOpBal.AttenType = AttenTypeMaster.SpineType And AttenTypeMaster.DefaultFlag ='Y' ");
                mQry.Append(" INNER JOIN Empinfo  ");
                mQry.Append(" ON LeaveRegisterOpBal.emp_code = empinfo.emp_code  ");
                // The period bounds are compared as whole yyyyMM integers against year1 and Year2.
                // The group code is always bound, and null becomes an empty string.
                mQry.Append(" WHERE LeaveRegisterOpBal.year1 >= ? And LeaveRegisterOpBal.Year2 <= ? ");
                mQry.Append(" And empinfo.gr_code = ? ");
                // Each requested leave type gets its own placeholder. The matching values are
                // bound after the group code, in the same order, because placeholders are
                // positional.
                string[] mLeaveTypes = string.IsNullOrEmpty(mLeaveType) ? new string[0] : mLeaveType.Split(',');
                if (!string.IsNullOrEmpty(mLeaveType))
                {
                    mQry.Append(" AND LeaveRegisterOpBal.AttenType In (" + string.Join(",", mLeaveTypes.Select(t => "?")) + ") ");
                }
                else
                {
                    // With no leave types requested, the filter falls back to this fixed list of
                    // types.
                    mQry.Append(" AND LeaveRegisterOpBal.AttenType In ('CO','L1','L2','L3','L4','L5') ");
                }
                // mFilter is inserted into the statement text exactly as given, so it must already
                // be valid SQL starting with an operator such as AND.
                mQry.Append(mFilter);

                
                TorriTix.GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref mQry, strEmpStatus, "empinfo");
                // The grouping lists every non-aggregated selected column, including the joined
                // totals, so each employee and leave type still yields one row.
                mQry.Append(" GROUP BY LeaveRegisterOpBal.emp_code, LeaveRegisterOpBal.AttenType,AttenTypeMaster.UserAttenType,LeaveRegisterOpBal.OpeningBal, empinfo.emp_name,  " 
                + " EmpInfo.emp_T_code, LeaveRegisterOpBal.DispOrder,CD.creditDays,ConD.consumedDays ");
                mQry.Append(" ,PD.PreDays ");
                mQry.Append(" )A ");
                // The outer query filters on the computed alias, which can only be referenced
                // outside the derived table A.
                mQry.Append(" Where AvailableDays > 0 ");
                mQry.Append( " ORDER BY emp_code,DispOrder  ");
                mCmd1.CommandText = mQry.ToString();
                // Parameters added while the text was being built are cleared here. The Add calls
                // below follow the placeholder order: ConD, CD, PD, the period bounds, the group
                // code, then the leave types.
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@frmDt", OleDbType.Date).Value = mFromDate;
                mCmd1.Parameters.Add("@toDt", OleDbType.Date).Value = mToDate;

                // The CD window ends at the look-back cutoff and not at today.
                mCmd1.Parameters.Add("@frmDt1", OleDbType.Date).Value = mFromDate;
                mCmd1.Parameters.Add("@toDt1", OleDbType.Date).Value = Tilldays;
                
                // These bounds equal mFromDate when the earlier window is off, and they then have
                // no effect because of the "1=2" condition.
                mCmd1.Parameters.Add("@frmDt2", OleDbType.Date).Value = mDate3;
                mCmd1.Parameters.Add("@toDt2", OleDbType.Date).Value = mDate4;

                mCmd1.Parameters.Add("@year1", OleDbType.Integer).Value = mFromPeriod;
                mCmd1.Parameters.Add("@year2", OleDbType.Integer).Value = mToPeriod;
                mCmd1.Parameters.Add("@grcode", OleDbType.VarChar).Value = strgrcode ?? "";
                for (int i = 0; i < mLeaveTypes.Length; i++)
                {
                    mCmd1.Parameters.Add("@lt" + i, OleDbType.VarChar).Value = mLeaveTypes[i].Trim().Trim('\'');
                }
                TorriTix.GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref mQry, strEmpStatus, "empinfo");
                // The returned DataSet is the only output. An exception anywhere above leaves mDs
                // null.
                mDs = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return mDs;
            }
            catch (Exception Ex)
            {
                // On failure the caller receives null, so it must check before reading Tables.
                return mDs;
            }

        }

        /// <summary>
        /// Works in two passes over the same date range and employee filter. The first pass
        /// rewrites entry_time for the employee-days that have duplicate punches. The second pass
        /// deletes the extra rows of each duplicate group. Returns true when both passes finish and
        /// false on any exception, with earlier changes kept.
        /// </summary>
        public bool DelMultipleSwipe(string fromDate, string ToDate,string mFilter ="",string strEmpStatus ="")
        {
            BraneBex.GetCommand(ref mCmd1);
            sb = new StringBuilder();
            DataSet mDs1 = null, mDs2 = null;
            string mVal = "";
            try
            {

                // A duplicate group is one employee, date, direction and entry time appearing more
                // than once.
                sb.Append(" SELECT entry_time,emp_code,dt,In_out ");
                sb.Append(" FROM Attendence ");
                sb.Append(" WHERE attendence.dt >= ? AND attendence.dt <= ? ");

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@dt", OleDbType.Date);
                mCmd1.Parameters.Add("@dt1", OleDbType.Date);
                mCmd1.Parameters["@dt"].Value = Convert.ToString(fromDate);
                mCmd1.Parameters["@dt1"].Value = Convert.ToString(ToDate);

                // The employee filter sits in a subquery on empinfo. The "1=1" lets
                // SetEmployeeStatus and mFilter each append conditions starting with AND.
                sb.Append(" And emp_code In ( Select emp_code From empinfo Where 1=1 ");
                TorriTix.GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus,"empinfo");                    
                sb.Append(mFilter);
                sb.Append(" )");
                sb.Append(" GROUP BY emp_code,dt,In_Out,entry_time ");
                sb.Append(" HAVING COUNT(entry_time) > 1 ");
                sb.Append(" ORDER BY emp_code,dt,In_out ");

                mCmd1.CommandText =sb.ToString();
                mDs1 = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                // Each duplicate group found here triggers a rewrite of every unlocked punch that
                // the same employee has on that date, not only the duplicated ones.
                if ( mDs1.Tables[0].Rows.Count > 0)
                {
                    for (int i = 0; i < mDs1.Tables[0].Rows.Count; i++)
                    {
                        // Selects the punches of that employee and date whose entry_time year is
                        // not the base year and whose DailyAtten row has DayLock 0. DISTINCT
                        // removes the repeats created by joining on emp_code alone.
                        sb=  new StringBuilder();
                        sb.Append(" SELECT DISTINCT entry_time,attendence.srno ");
                        sb.Append(" FROM attendence,DailyAtten ");
                        sb.Append(" WHERE attendence.emp_code=DailyAtten.emp_code ");
                        // The base-year check differs by engine. Other engine types add neither
                        // condition.
                        switch (BraneBex.GDatabaseType)
                        {
                            case (int)BraneBex.GetDatabaseType.SqlServer:
                            case (int)BraneBex.GetDatabaseType.MySQL:
                                sb.Append(" AND YEAR(entry_time)<>1900 AND DayLock = 0 ");
                                break;
                            case (int)BraneBex.GetDatabaseType.Oracle:
                                sb.Append(" AND TO_CHAR(entry_time,'YYYY')<>1899 AND DayLock = 0 ");
                                break;
                        }
                        sb.Append(" AND attendence.dt >= ? ");
                        sb.Append(" AND attendence.dt<= ? ");
                        sb.Append(" AND attendence.emp_code= ? ");
                        sb.Append(" ORDER BY attendence.srno ");

                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        mCmd1.Parameters.Add("@dt", OleDbType.Date);
                        mCmd1.Parameters.Add("@dt1", OleDbType.Date);
                        mCmd1.Parameters.Add("@empcode", OleDbType.Integer);

                        // Both bounds are the same dt value, so the range covers that single date.
                        mCmd1.Parameters["@dt"].Value = Convert.ToDateTime(mDs1.Tables[0].Rows[i]["dt"] + "");
                        mCmd1.Parameters["@dt1"].Value = Convert.ToDateTime(mDs1.Tables[0].Rows[i]["dt"] + "");
                        mCmd1.Parameters["@empcode"].Value = Convert.ToInt32(mDs1.Tables[0].Rows[i]["emp_code"] + "");


                        mDs2 = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                        if (mDs2.Tables[0].Rows.Count > 0)
                        {
                            for (int j = 0; j < mDs2.Tables[0].Rows.Count; j++)
                            {
                                sb = new StringBuilder();
                                switch (BraneBex.GDatabaseType)
                                {
                                    case (int)BraneBex.GetDatabaseType.SqlServer:
                                    case (int)BraneBex.GetDatabaseType.MySQL:
                                        // Strings.Mid is 1-based and runs to the end of the
                                        // string, so this keeps everything from the twelfth
                                        // character on. A timestamp whose text form has a
                                        // ten-character date and a space yields just its time,
                                        // which is then placed on the fixed base date.
                                        mVal = "01/01/1900 " + Strings.Mid(Convert.ToString(mDs2.Tables[0].Rows[j]["Entry_Time"] + ""), 12, Convert.ToInt32(Strings.Len(mDs2.Tables[0].Rows[j]["Entry_Time"] + "")));
                                        break;
                                    case (int)BraneBex.GetDatabaseType.Oracle:
                                        mVal = "30/12/1899 " + Strings.Mid(Convert.ToString(mDs2.Tables[0].Rows[j]["Entry_Time"] + ""), 12, Convert.ToInt32(Strings.Len(mDs2.Tables[0].Rows[j]["Entry_Time"] + "")));
                                        break;
                                }
                                // Each punch is updated by srno, so only the rows listed above
                                // change. The parsing of mVal depends on the current culture's
                                // date format.
                                sb.Append(" UPDATE attendence SET entry_time = ? WHERE srno = ? ");
                                mCmd1.CommandText = sb.ToString();
                                mCmd1.Parameters.Clear();
                                mCmd1.Parameters.Add("@entrytime", OleDbType.Date);
                                mCmd1.Parameters.Add("@srno", OleDbType.Integer);
                                mCmd1.Parameters["@entrytime"].Value = Convert.ToDateTime(mVal);
                                mCmd1.Parameters["@srno"].Value = Convert.ToInt32(mDs2.Tables[0].Rows[j]["SrNo"] + "");
                                // After this pass, the rewritten punches have kept their time of
                                // day but carry the base date in entry_time. dt is unchanged, so
                                // the second pass still finds them by date.
                                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                            }
                        }
                    }
                }
                // The second pass runs the same duplicate-group query again, now over the
                // rewritten data.
                sb = new StringBuilder();
                sb.Append(" SELECT entry_time,emp_code,dt,In_out ");
                sb.Append(" FROM Attendence ");
                sb.Append(" WHERE attendence.dt>= ? ");
                sb.Append(" AND attendence.dt<= ? ");

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@dt", OleDbType.Date);
                mCmd1.Parameters.Add("@dt1", OleDbType.Date);
                mCmd1.Parameters["@dt"].Value = Convert.ToDateTime(fromDate);
                mCmd1.Parameters["@dt1"].Value = Convert.ToDateTime(ToDate);

                sb.Append(" And emp_code In ( Select emp_code From empinfo Where 1=1 ");
                TorriTix.GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");
                sb.Append(mFilter);
                sb.Append(" )");
                sb.Append(" group by emp_code,dt,In_Out,entry_time ");
                sb.Append(" Having Count(entry_time) > 1 ");
                sb.Append(" order by emp_code,dt,In_out ");

                mCmd1.CommandText = sb.ToString();
                mDs1 = new DataSet();
                mDs1 = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                if (mDs1.Tables[0].Rows.Count > 0)
                {
                    for (int i = 0; i < mDs1.Tables[0].Rows.Count; i++)
                    {
                        sb = new StringBuilder();
                        // Fetches every row of one duplicate group. The query has no ORDER BY, so
                        // the row kept is whichever one the database returns first.
                        sb.Append(" SELECT srno FROM Attendence WHERE emp_code = ? AND In_out = ? ");
                        sb.Append(" AND dt = ? AND entry_time = ? ");

                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        mCmd1.Parameters.Add("@empcode", OleDbType.Integer);
                        mCmd1.Parameters.Add("@inout", OleDbType.VarChar);
                        mCmd1.Parameters.Add("@dt", OleDbType.Date);
                        mCmd1.Parameters.Add("@EntryTime",OleDbType.Date);
                        mCmd1.Parameters["@empcode"].Value = Convert.ToInt32(mDs1.Tables[0].Rows[i]["emp_code"] + "");
                        mCmd1.Parameters["@inout"].Value = Convert.ToString(mDs1.Tables[0].Rows[i]["in_out"] + "");
                        mCmd1.Parameters["@dt"].Value = Convert.ToDateTime(mDs1.Tables[0].Rows[i]["dt"] + "");
                        mCmd1.Parameters["@EntryTime"].Value = Convert.ToDateTime(mDs1.Tables[0].Rows[i]["Entry_Time"] + "");

                        mDs2 = new DataSet();
                        mDs2 = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                        if (mDs2 != null)
                        {
                            if (mDs2.Tables.Count > 0)
                            {
                                // A group that now has only one row is left alone. This can happen
                                // after the rewrite or because of a deletion earlier in the loop.
                                if (mDs2.Tables[0].Rows.Count > 1)
                                {
                                    sb = new StringBuilder();
                                    // j starts at 1, so the first row is kept and every other srno
                                    // in the group is deleted.
                                    for (int j = 1; j < mDs2.Tables[0].Rows.Count; j++)
                                    {
                                        sb.Clear();
                                        sb.Append(" Delete from Attendence where srno = ? ");
                                        mCmd1.CommandText = sb.ToString();
                                        mCmd1.Parameters.Clear();
                                        mCmd1.Parameters.Add("@srno", OleDbType.Integer);
                                        mCmd1.Parameters["@srno"].Value = Convert.ToInt32(mDs2.Tables[0].Rows[j]["srno"] + "");
                                        objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                                    }
                                }
                            }
                        }
                    }
                }
                // Reaching this point means both passes ran without an exception. Zero duplicates
                // also returns true.
                return true;
            }
            catch (Exception Ex)
            {
                // The exception is discarded. Rewrites and deletions done before the failure stay
                // in place.
                return false;               
            }
        }

    }
}
