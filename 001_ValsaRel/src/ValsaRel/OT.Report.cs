/*
 * Builds overtime report queries over OTApprovalExtn joined to employee master tables, then either
 * runs them into a DataSet or hands the SQL to a SqlDataSource. OTReport assembles a SELECT in the
 * class-level StringBuilder sb and appends optional `?` conditions, adding parameters to mCmd1 in
 * the same order. It runs the query through objDB and pairs the rows with a totals table.
 * GetOTApprovalListForHR_Old puts approved requests, optionally unioned with unrequested
 * attendance overtime, into a data source's SelectCommand and SelectParameters. Both methods
 * depend on each `?` and its parameter being appended in matching order.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;
using System.Data.OleDb;
using System.Text;
using System.Data.Common;
using Microsoft.VisualBasic;
using WebConnection;
using PelriZa;
using SpineWorkFlow;
using BridaFen;
using TorriTix;
namespace ValsaRel
{
    public partial class OT
    {
        #region #####Methods######

        /// <summary>
        /// Returns a DataSet holding the detail rows as its first table and a table named
        /// "TotOtHrs" as its second, or null if building or running the detail query throws. An
        /// empty string disables each filter; date filters need both ends, so a range with only one
        /// end is ignored.
        /// </summary>
        public DataSet OTReport(string approveFromDt, string approveToDt, string appFromDt, string appToDt, string fromdate, string todate, string mstatus, string mFilter, string mEmpID, string OTCategory, string strEmpStatus)
        {
            // sb, dt and ds are class-level fields, so they are reset here to drop anything left
            // from an earlier call on the same instance.
            sb = new System.Text.StringBuilder();
            dt = new System.Data.DataTable();
            DataTable dt1 = new DataTable();
             ds = new DataSet();
            try
            {
                // mCmd1 is passed by ref so BraneBex can supply the command object; only its
                // Parameters collection and CommandText are used below, and execution goes through
                // objDB.
                BraneBex.GetCommand(ref mCmd1);

                // With an approver id, the rows are limited to employees whose workflow lists that
                // approver; otherwise every OTApprovalExtn row is eligible and only the later
                // conditions narrow it.
                if (mEmpID != "")
                {
                    sb.Append(" SELECT OTApprovalExtn.ReqId,OTApprovalExtn.Emp_code,empinfo.emp_t_code,");
                    sb.Append(" empinfo.emp_name as EmpName , OTApprovalExtn.ReqDt,OTApprovalExtn.OtHrsByHOD,");
                    sb.Append(" OTApprovalExtn.AppStatus,OTApprovalExtn.Remark,OTApprovalExtn.AprFeedbck, ");
                    sb.Append(" Hod.Emp_Name as HodName, OTApprovalExtn.AprOTHrs, ");
                    sb.Append(" leavereasons.Remark OTCategory ");
                    sb.Append(" ,DesigMaster.DesigName, DivisionMaster.DivisionName,EmpGroup.GroupName, EmpCategory.CategoryName ");
                    sb.Append(" ,EmpUnit.UnitName,empinfo.gr_code, empinfo.br_code,empinfo.dept ");
                    sb.Append(" ,OTApprovalExtn.dt,OTApprovalExtn.AprDt ");
                    // AppliedBy falls back to 'Self' when HOD_Empcode has no matching employee or
                    // the name is null or empty, so a request with no HOD entry reads as raised by
                    // the employee.
                    sb.Append(" , case when (HODCode.emp_name is null OR HODCode.emp_name ='') then 'Self' else HODCode.emp_name end  As AppliedBy ");
                    sb.Append(" FROM OTApprovalExtn INNER JOIN empinfo ");
                    sb.Append(" ON OTApprovalExtn.Emp_code = empinfo.emp_code LEFT JOIN EmpInfo Hod ");
                    sb.Append(" ON OTApprovalExtn.Appr_empcode = Hod.Emp_Code LEFT JOIN leavereasons ");
                    sb.Append(" ON leavereasons.ReasonId = OTApprovalExtn.OTCategoryId ");
                    sb.Append(" LEFT JOIN DivisionMaster ON empinfo.DivisionId = DivisionMaster.DivisionId ");
                    sb.Append(" LEFT JOIN EmpGroup ON empinfo.GroupId = EmpGroup.GroupID ");
                    sb.Append(" LEFT JOIN EmpCategory ON empinfo.CategoryID = EmpCategory.CategoryID ");
                    sb.Append(" LEFT JOIN EmpUnit ON empinfo.UnitID = EmpUnit.UnitID ");
                    sb.Append(" LEFT JOIN DesigMaster ON empinfo.DesigId = DesigMaster.DesigId ");
                    sb.Append(" LEFT JOIN empdept ON empinfo.dept = empdept.dept ");
                    sb.Append(" LEFT JOIN empgrade ON empinfo.gr_code = empgrade.grade ");
                    sb.Append(" LEFT JOIN empbranch ON empinfo.br_code = empbranch.branch ");
                    sb.Append(" Left Join Empinfo HODCode on OTApprovalExtn.HOD_Empcode = HODCode.Emp_Code ");
                    // The subquery ties this report to the workflow rules for module 17 and keeps
                    // only employees for whom the given approver sits at an approval level greater
                    // than 1.
                    sb.Append(" WHERE OTApprovalExtn.Emp_code IN (");
                    sb.Append(" SELECT WorkFlowEmpInfo.emp_code ");
                    sb.Append(" FROM WorkFlowEmpInfo, WorkFlow_Rule ");
                    sb.Append(" WHERE WorkFlowEmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
                    sb.Append(" AND WorkFlow_Rule.WorkModule_ID = ");
                    sb.Append(17);
                    // This is the first `?` in the statement, which is why @HodEmpID must be the
                    // first parameter added, before any of the date parameters below.
                    sb.Append(" AND WorkFlowEmpInfo.Apr_Emp_Code = ? ");
                    sb.Append(" AND WorkFlowEmpInfo.Apr_Level_Id > 1) ");
                    // mFilter is raw SQL text and gets no parameters of its own, so it must not
                    // contain `?` placeholders or every later parameter would bind to the wrong
                    // position.
                    sb.Append(mFilter);
                }
                else
                {
                    sb.Append(" SELECT OTApprovalExtn.ReqId, OTApprovalExtn.Emp_code, EmpInfo.Emp_t_code, EmpInfo.Emp_Name as EmpName, ReqDt, ");
                    sb.Append(" OtHrsByHOD, AppStatus, OTApprovalExtn.Remark, AprFeedbck, Hod.Emp_Name as HodName, OTApprovalExtn.AprOTHrs, ");
                    sb.Append(" leavereasons.Remark OTCategory ");
                    sb.Append(" ,DesigMaster.DesigName, DivisionMaster.DivisionName,EmpGroup.GroupName, EmpCategory.CategoryName ");
                    sb.Append(" ,EmpUnit.UnitName,empinfo.gr_code, empinfo.br_code,empinfo.dept ");
                    sb.Append(" ,OTApprovalExtn.dt,OTApprovalExtn.AprDt ");
                    sb.Append(" , case when (HODCode.emp_name is null OR HODCode.emp_name ='') then 'Self' else HODCode.emp_name end  As AppliedBy ");
                    sb.Append(" FROM OTApprovalExtn INNER JOIN  EmpInfo ");
                    sb.Append(" ON OTApprovalExtn.Emp_Code=EmpInfo.Emp_Code Left JOIN EmpInfo Hod  ");
                    sb.Append(" ON OTApprovalExtn.Appr_empcode=Hod.Emp_Code LEFT JOIN leavereasons ");
                    sb.Append(" ON leavereasons.ReasonId=OTApprovalExtn.OTCategoryId ");
                    sb.Append(" LEFT JOIN DivisionMaster ON empinfo.DivisionId = DivisionMaster.DivisionId ");
                    sb.Append(" LEFT JOIN EmpGroup ON empinfo.GroupId = EmpGroup.GroupID ");
                    sb.Append(" LEFT JOIN EmpCategory ON empinfo.CategoryID = EmpCategory.CategoryID ");
                    sb.Append(" LEFT JOIN EmpUnit ON empinfo.UnitID = EmpUnit.UnitID ");
                    sb.Append(" LEFT JOIN DesigMaster ON empinfo.DesigId = DesigMaster.DesigId ");
                    sb.Append(" LEFT JOIN empdept ON empinfo.dept = empdept.dept ");
                    sb.Append(" LEFT JOIN empgrade ON empinfo.gr_code = empgrade.grade ");
                    sb.Append(" LEFT JOIN empbranch ON empinfo.br_code = empbranch.branch ");
                    sb.Append(" Left Join Empinfo HODCode on OTApprovalExtn.HOD_Empcode = HODCode.Emp_Code ");
                    // `WHERE 1=1` lets mFilter and every later condition begin with AND without
                    // checking whether a WHERE clause already exists.
                    sb.Append(" WHERE 1=1 ");
                    sb.Append(mFilter);
                 }
                if (mEmpID != "")
                {
                    // The id is converted with Convert.ToInt32, so a non-numeric mEmpID throws,
                    // and the catch below turns that into a null result.
                    mCmd1.Parameters.Add("@HodEmpID", OleDbType.Integer);
                    mCmd1.Parameters["@HodEmpID"].Value = Convert.ToInt32(mEmpID);
                }
                if (approveFromDt != "" && approveToDt != "")
                {
                    // This range is inclusive at both ends; if AprDt holds a time of day, rows
                    // later than the time stored in approveToDt are excluded.
                    sb.Append(" and OTApprovalExtn.AprDt>=? and OTApprovalExtn.AprDt<=?");
                    mCmd1.Parameters.Add("@approveFromDt", OleDbType.Date);
                    mCmd1.Parameters.Add("@approveToDt", OleDbType.Date);
                    mCmd1.Parameters["@approveFromDt"].Value = Convert.ToDateTime(approveFromDt);
                    mCmd1.Parameters["@approveToDt"].Value = Convert.ToDateTime(approveToDt);
                }
                if (appFromDt != "" && appToDt != "")
                {
                    // Filters on the application date column dt, independently of the approval and
                    // request ranges; any combination of the three ranges can be active at once.
                    sb.Append(" and OTApprovalExtn.dt>=? and OTApprovalExtn.dt<=?");
                    mCmd1.Parameters.Add("@appFromDt", OleDbType.Date);
                    mCmd1.Parameters.Add("@appToDt", OleDbType.Date);
                    mCmd1.Parameters["@appFromDt"].Value = Convert.ToDateTime(appFromDt);
                    mCmd1.Parameters["@appToDt"].Value = Convert.ToDateTime(appToDt);
                }
                if (fromdate != "" && todate != "")
                {
                    sb.Append(" and OTApprovalExtn.ReqDt>=? and OTApprovalExtn.ReqDt<=?");
                    mCmd1.Parameters.Add("@fromdt", OleDbType.Date);
                    mCmd1.Parameters.Add("@todt", OleDbType.Date);
                    mCmd1.Parameters["@fromdt"].Value = Convert.ToDateTime(fromdate);
                    mCmd1.Parameters["@todt"].Value = Convert.ToDateTime(todate);
                }
                // "All" is treated like an empty status, so both mean no status filter.
                if (mstatus != "" && mstatus != "All")
                {
                    sb.Append(" and OTApprovalExtn.AppStatus=?");
                    mCmd1.Parameters.Add("@status", OleDbType.VarChar);
                    mCmd1.Parameters["@status"].Value = mstatus;
                }
                // Conversion.Val reads the leading number and returns 0 for text such as "abc", so
                // such text and "0" skip the filter. For "2x", Val gives 2 but Convert.ToInt32
                // throws, and the method then returns null.
                if (Conversion.Val(OTCategory ?? "")!=0)
                {
                    sb.Append(" AND OTApprovalExtn.OTCategoryId= ? ");
                    mCmd1.Parameters.Add("@OTCategoryId", OleDbType.Integer);
                    mCmd1.Parameters["@OTCategoryId"].Value  = Convert.ToInt32(OTCategory);
                }
                // sb and mCmd1 are passed by ref after all other conditions, so any clause and
                // parameter it adds keep the placeholder order and still come before ORDER BY.
                GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");
                sb.Append(" order by ReqDt desc");
                mCmd1.CommandText = sb.ToString();
                // The command text and its parameter collection are handed to objDB separately;
                // mCmd1 itself is never executed here.
                dt = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, (DbParameterCollection)mCmd1.Parameters));
             }
            catch (Exception)
            {
                // Assigns null to the ds field as well as returning it, so the field also no
                // longer holds the DataSet created above.
                return ds = null;
            }
            finally
            {
            }
            // Runs outside the try block, so an exception thrown here propagates to the caller
            // instead of producing null. It receives only the request-date range, status, filter,
            // approver id and category, not the approval or application date ranges.
            dt1 = GetTotalOTHrs(fromdate, todate, mstatus, mFilter, mEmpID, OTCategory);
            dt1.TableName = "TotOtHrs";
            // The order of these two Add calls fixes the indexes: the detail rows are Tables[0]
            // and the totals are Tables[1], also reachable by the name "TotOtHrs".
            ds.Tables.Add(dt);

            ds.Tables.Add(dt1);
            return ds;
        }

       /// <summary>
       /// Sets up the caller's SqlDataSource to list overtime for a date range and does not run a
       /// query itself. Approved requests that have a matching attendance row are always included.
       /// When mShowOnlyApproved is false, attendance days with nonzero overtime and no request are
       /// added. Rows are ordered by OTDate.
       /// </summary>
       public void GetOTApprovalListForHR_Old(ref SqlDataSource mSqlDataSource1, DateTime mFromDate, DateTime mToDate, string mFilterCond, bool mShowOnlyApproved, string mOTCategoryId)
        {
            //mFilterCond : additional condition

            try
            {  

                sb = new System.Text.StringBuilder();
                sb.Append(" SELECT empinfo.emp_code, empinfo.emp_t_code, empinfo.emp_name, Shifts.ShiftCode,");
                sb.Append(" OTApprovalExtn.ReqDt AS OTDate, OTApprovalExtn.ReqDt, DailyAtten.Dt, DailyAtten.OtHrs, OTApprovalExtn.OtHrsByHOD, ");
                // OTHrsByHR takes the larger of the HOD-entered and attendance overtime, falling
                // back to the HOD figure when attendance has none. For example, HOD 3 and
                // attendance 2 give 3; HOD 1 and attendance 2 give 2; HOD 1 and attendance NULL
                // give 1.
                sb.Append(" (CASE WHEN DailyAtten.OtHrs IS NULL THEN OTApprovalExtn.OtHrsByHOD ");
                sb.Append(" WHEN OTApprovalExtn.OtHrsByHOD > DailyAtten.OtHrs THEN OTApprovalExtn.OtHrsByHOD ");
                sb.Append(" ELSE DailyAtten.OtHrs END) AS OTHrsByHR, DailyAtten.InOTApprov, DailyAtten.OutOTApprov,  ");
                sb.Append(" DailyAtten.EffectiveHrsOT, DailyAtten.Daylock, ");
                sb.Append(" Dailyatten.ShiftInTime, Dailyatten.ShiftOutTime,Dailyatten.InTime,Dailyatten.OutTime ");
                sb.Append(" ,InOTHrsActual,OutOTHrsActual,OTHrsActual,InOTHrsByEMP,OutOTHrsByEMP,OTHrsByEMP, ");
                sb.Append(" InOTHrsByHOD,OutOTHrsByHOD,AprInOTHrs,AprOutOTHrs,AprOTHrs, ");
                sb.Append(" DailyAtten.LAteHrs, DailyAtten.EarlyHrs ");
                sb.Append(" ,Shifts.OtApprov AS SOtApprov, Shifts.InOtApprov AS SInOtApprov, Shifts.OutOTApprov AS SOutOTApprov  ");
                sb.Append(" ,OTType,MinOTHrs,MaxOTHrs, MinInOTHrs,MinOutOTHrs,IncludeinOT ");
                sb.Append(" FROM OTApprovalExtn INNER JOIN empinfo ");
                sb.Append(" ON OTApprovalExtn.Emp_code = empinfo.emp_code INNER JOIN DailyAtten ");
                // The inner join on ReqDt = Dt drops approved requests with no attendance row for
                // that exact date value.
                sb.Append(" ON OTApprovalExtn.Emp_code = DailyAtten.emp_code AND OTApprovalExtn.ReqDt = DailyAtten.Dt LEFT JOIN Shifts ");
                sb.Append(" ON DailyAtten.ShiftId = Shifts.ShiftId ");
                sb.Append(" WHERE (OTApprovalExtn.AppStatus = 'A') AND ");
                sb.Append(" (OTApprovalExtn.ReqDt >= ? AND OTApprovalExtn.ReqDt <= ?) ");
                // mFilterCond is appended to both halves of the UNION, so its columns must resolve
                // in the request query and in the attendance query.
                sb.Append(mFilterCond);

                // Parameters are cleared first because the data source is passed by ref and may
                // still hold parameters from a previous call. They are then added in the order the
                // `?` placeholders appear.
                mSqlDataSource1.SelectParameters.Clear();
                mSqlDataSource1.SelectParameters.Add("@ReqDt1", TypeCode.DateTime, Convert.ToString(mFromDate));
                mSqlDataSource1.SelectParameters.Add("@ReqDt2", TypeCode.DateTime, Convert.ToString(mToDate));

                // The category filter applies only to the request half; the attendance rows in the
                // UNION below are not filtered by category.
                if (mOTCategoryId != "") 
                {
                    sb.Append(" AND OTApprovalExtn.OTCategoryId = ? ");
                    mSqlDataSource1.SelectParameters.Add("@OTCategoryId", TypeCode.Int32, mOTCategoryId);
                }

                // The second SELECT must return the same number and order of columns as the first
                // for the UNION, so columns with no attendance source are filled with NULL.
                if (mShowOnlyApproved == false)  
                {
                    sb.Append(" UNION ");
                    sb.Append(" SELECT empinfo.emp_code, empinfo.emp_t_code, empinfo.emp_name, Shifts.ShiftCode,");
                    sb.Append(" DailyAtten.Dt AS OTDate, NULL AS ReqDt, DailyAtten.Dt, DailyAtten.OtHrs, NULL AS OtHrsByHOD, ");
                    sb.Append(" DailyAtten.OtHrs AS OTHrsByHR, ");
                    sb.Append(" DailyAtten.InOTApprov, DailyAtten.OutOTApprov, DailyAtten.EffectiveHrsOT , DailyAtten.Daylock, ");
                    sb.Append(" Dailyatten.ShiftInTime, Dailyatten.ShiftOutTime,Dailyatten.InTime,Dailyatten.OutTime, ");
                    // Only negative LateHrs or EarlyHrs count as actual overtime and are kept as
                    // they are; positive values become 0. For example, LateHrs -0.5 gives -0.5,
                    // and 1.0 gives 0.
                    sb.Append(" (CASE WHEN LateHrs < 0 THEN LateHrs ELSE  0 END ) InOTHrsActual,");
                    sb.Append(" (CASE WHEN EarlyHrs < 0 THEN EarlyHrs ELSE  0 END ) OutOTHrsActual,");
                    sb.Append(" DailyAtten.OtHrs OTHrsActual, ");
                    sb.Append(" NULL AS InOTHrsByEMP, NULL AS OutOTHrsByEMP,NULL AS OTHrsByEMP, ");
                    sb.Append(" NULL AS InOTHrsByHOD,NULL AS OutOTHrsByHOD,NULL AS AprInOTHrs,NULL AS AprOutOTHrs,NULL AS AprOTHrs, ");
                    sb.Append(" DailyAtten.LateHrs, DailyAtten.EarlyHrs ");
                    sb.Append(" ,Shifts.OtApprov AS SOtApprov, Shifts.InOtApprov AS SInOtApprov, Shifts.OutOTApprov AS SOutOTApprov ");
                    sb.Append(" ,OTType,MinOTHrs,MaxOTHrs, MinInOTHrs,MinOutOTHrs,IncludeinOT ");
                    sb.Append(" FROM DailyAtten INNER JOIN empinfo ");
                    sb.Append(" ON DailyAtten.emp_code = empinfo.emp_code INNER JOIN Shifts ");
                    sb.Append(" ON DailyAtten.ShiftId = Shifts.ShiftId ");
                    sb.Append(" WHERE (DailyAtten.OtHrs <> 0) ");
                    sb.Append(" AND (DailyAtten.Dt >= ? AND DailyAtten.Dt <= ?) ");

                    //Exclude records that are already fetched from OTApprovalExtn table 
                    switch (BraneBex.GDatabaseType)
                    {
                        case (int)BraneBex.GetDatabaseType.MsAccess:
                        sb.Append(" AND  (convert(varchar, dailyatten.emp_Code) + convert(varchar,day(dailyatten.dt)) + convert(varchar,month(dailyatten.dt))+ convert(varchar,year(dailyatten.dt))) NOT IN ");

                        sb.Append(" (SELECT (convert(varchar, dailyatten.emp_Code) + convert(varchar,day(dailyatten.dt)) + convert(varchar,month(dailyatten.dt))+ convert(varchar,year(dailyatten.dt))) ");
                        sb.Append(" FROM dailyatten  INNER JOIN OTApprovalExtn  ");
                        sb.Append(" ON (convert(varchar, dailyatten.emp_Code) + convert(varchar,day(dailyatten.dt)) + convert(varchar,month(dailyatten.dt))+ convert(varchar,year(dailyatten.dt)))  =   ");
                        sb.Append(" (convert(varchar, OTApprovalExtn.emp_Code) + convert(varchar,day(OTApprovalExtn.reqdt)) + convert(varchar,month(OTApprovalExtn.reqdt)) + convert(varchar,year(OTApprovalExtn.reqdt))) ");
                        sb.Append(" WHERE (OTApprovalExtn.reqdt >= ? AND OTApprovalExtn.reqdt <= ?) ) ");
                            break;
                        case (int)BraneBex.GetDatabaseType.SqlServer:
                            // Style 105 renders the date as dd-mm-yyyy, so employee 12 on 5 March
                            // 2021 gives the key "1205-03-2021".
                            sb.Append(" AND CONVERT(VARCHAR,dailyatten.emp_code)+ CONVERT(VARCHAR(10),dailyatten.dt,105) NOT IN ");
                            sb.Append(" (SELECT CONVERT(VARCHAR,dailyatten.emp_code)+ CONVERT(VARCHAR(10),dailyatten.dt,105)");
                            sb.Append(" FROM dailyatten  INNER JOIN OTApprovalExtn  ");
                            sb.Append(" ON CONVERT(VARCHAR,dailyatten.emp_code)+ CONVERT(VARCHAR(10),dailyatten.dt,105) = ");
                            sb.Append(" CONVERT(VARCHAR,OTApprovalExtn.emp_code)+CONVERT(VARCHAR(10),OTApprovalExtn.reqdt,105) ");
                            sb.Append(" WHERE (OTApprovalExtn.reqdt >= ? AND OTApprovalExtn.reqdt <= ?) ) ");
                            break;
                        case (int)BraneBex.GetDatabaseType.MySQL:    //use date_format for converting dates into string
                        sb.Append(" AND concat(dailyatten.emp_Code , date_format(dailyatten.dt, '%d%m%Y') ) NOT IN ");

                        sb.Append(" (SELECT concat(dailyatten.emp_Code , date_format(dailyatten.dt, '%d%m%Y') ) ");
                        sb.Append(" FROM dailyatten  INNER JOIN OTApprovalExtn  ");
                        sb.Append(" ON concat(dailyatten.emp_Code , date_format(dailyatten.dt, '%d%m%Y') )  =  ");
                        sb.Append(" concat(OTApprovalExtn.emp_Code , date_format(OTApprovalExtn.reqdt, '%d%m%Y') ) ");
                        sb.Append(" WHERE (OTApprovalExtn.reqdt >= ? AND OTApprovalExtn.reqdt <= ?) ) ");
                            break;
                        case (int)BraneBex.GetDatabaseType.Oracle:
                        sb.Append(" AND to_char(dailyatten.emp_Code) || to_char(dailyatten.dt,'dd') ||  to_char(dailyatten.dt,'mm') || to_char(dailyatten.dt,'yyyy') NOT IN ");

                        sb.Append(" (SELECT to_char(dailyatten.emp_Code) || to_char(dailyatten.dt,'dd') ||  to_char(dailyatten.dt,'mm') || to_char(dailyatten.dt,'yyyy') ");                        
                        sb.Append(" FROM dailyatten  INNER JOIN OTApprovalExtn  ");
                        sb.Append(" ON  to_char(dailyatten.emp_Code) || to_char(dailyatten.dt,'dd') ||  to_char(dailyatten.dt,'mm') || to_char(dailyatten.dt,'yyyy')  =  ");
                        sb.Append(" to_char(OTApprovalExtn.emp_Code) || to_char(OTApprovalExtn.reqdt,'dd') ||  to_char(OTApprovalExtn.reqdt,'mm') || to_char(OTApprovalExtn.reqdt,'yyyy') ");
                        sb.Append(" WHERE (OTApprovalExtn.reqdt >= ? AND OTApprovalExtn.reqdt <= ?) ) ");
                            break;
                    }
                    // Appended after the exclusion subquery, so the extra condition applies to the
                    // outer attendance query, not inside NOT IN.
                    sb.Append(mFilterCond);

                    // These four parameters match, in order, the two attendance date placeholders
                    // and then the two inside the exclusion subquery.
                    mSqlDataSource1.SelectParameters.Add("@Dt1", TypeCode.DateTime, Convert.ToString(mFromDate));
                    mSqlDataSource1.SelectParameters.Add("@Dt2", TypeCode.DateTime, Convert.ToString(mToDate));
                    mSqlDataSource1.SelectParameters.Add("@OTReqDt1", TypeCode.DateTime, Convert.ToString(mFromDate));
                    mSqlDataSource1.SelectParameters.Add("@OTReqDt2", TypeCode.DateTime, Convert.ToString(mToDate));

                    
                }
                // ORDER BY follows the UNION, so it sorts the combined rows; OTDate is ReqDt for
                // requests and Dt for attendance.
                sb.Append(" ORDER BY OTDate");

               mSqlDataSource1.SelectCommand = sb.ToString();
               // Provider and connection string come from the class, so the data source uses the
               // same connection settings as objDB.
               mSqlDataSource1.ProviderName = objDB.ProviderName;
               mSqlDataSource1.ConnectionString = mProvider;

               // Any exception in this method is discarded by the empty catch below, so the caller
               // gets no signal and the data source keeps whatever was set before the failure.
               objDB.GetSqlDataSource(ref mSqlDataSource1);

            }
            catch (Exception)
            {}


        }
        #endregion

    }
}
