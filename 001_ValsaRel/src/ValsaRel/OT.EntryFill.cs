/*
 * Builds the SQL queries behind the overtime request lists and binds them to an ASP.NET
 * SqlDataSource, and also looks up the lowest workflow stage logged for an application through a
 * direct reader. Each Fill method replaces the shared sb StringBuilder and clears the data
 * source's SelectParameters. It then appends SQL with positional ? placeholders and adds
 * parameters in exactly the same order, because these placeholders bind by position and not by
 * name. The finished text, objDB.ProviderName and mProvider are set on the data source and handed
 * to objDB.GetSqlDataSource. Exceptions are not rethrown: the Fill methods store them in the ex
 * field, and GetMinStageForApp returns 0.
 */
using TorriTix;
using PelriZa;
using PelriZa.Interface;
using System;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Text;
using System.Web.UI.WebControls;
using WebConnection;

namespace ValsaRel
{
    /// <summary> 
    /// This CLASS defines the fields & methods to manage OT
    /// </summary>
    public partial class OT
    {
        #region Methods

        /// <summary>
        /// GetMinStageForApp: Method to get WorkFlow stage
        /// </summary>
        private int GetMinStageForApp(int pWorkModule_ID, int pApp_ID, string pFilter)
        {
            // Declared outside the try so the finally block can still close the reader when the
            // query or the conversion throws.
            DbDataReader dr = null;
            try
            {
                // Stays 0 when no row is read, and 0 is also what the catch returns, so a caller
                // cannot tell an empty log from a failure.
                int mReturn = 0;

                // GetCommand prepares the shared mCmd1 field. Only its CommandText and Parameters
                // are used below, and both are passed to objDB.ExecReader.
                BraneBex.GetCommand(ref mCmd1);

                sb = new StringBuilder();

                // MIN without GROUP BY is an aggregate over the whole match, so the query always
                // returns exactly one row. When no WorkFlow_Log row matches, that row holds NULL.
                sb.Append(" SELECT MIN(w_Stage) FROM WorkFlow_Log ");
                sb.Append(" WHERE WorkModule_ID = ? AND App_ID = ? ");

                mCmd1.CommandText = sb.ToString();

                // Cleared first because mCmd1 is shared and may still hold earlier parameters. The
                // two adds must keep the placeholder order: module first, then application.
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@WorkModule_ID", OleDbType.Integer).Value = pWorkModule_ID;
                mCmd1.Parameters.Add("@App_ID", OleDbType.Integer).Value = pApp_ID;

                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (dr.HasRows)
                {
                    if (dr.Read())
                    {
                        // With no matching log rows dr[0] is DBNull, and Convert.ToInt32 throws
                        // InvalidCastException on DBNull, so that case ends in the catch and also
                        // yields 0. Example: stages 3 and 2 logged for the module and app give 2.
                        mReturn = Convert.ToInt32(dr[0]);
                    }
                }
                return mReturn;
            }
            catch (Exception)
            {
                // Every failure, including a NULL minimum, is reported as stage 0.
                return 0;
            }
            finally
            {
                //always close dr
                if (dr != null)
                {
                    // Close is only called on an open reader, so the finally block does not act on
                    // one that is already closed.
                    if (!dr.IsClosed)
                    {
                        dr.Close();
                    }
                }
            }
        }


        /// <summary>
        /// FillOT: Method to get OT Request
        /// </summary>       
        public void FillOT(ref SqlDataSource mSqlDataSource1, string mStatus, string mEmpCode, bool callfrmEmp = false, bool CheckAppstatus = false)
        {
            // Stays empty when the filter lookup fails, and an empty value turns off the ReqDt
            // lower bound added further down.
            string mStrFilterFromDate = "";
            try
            {
              HRUserSetup.PayslipUserSetUp objPayslipUserSetUp = new HRUserSetup.PayslipUserSetUp();
                // Reads a configured starting date for the list. Any exception is swallowed by the
                // empty catch below.
                mStrFilterFromDate = objPayslipUserSetUp.getWebDataFilter("TimeWebDataFilter", "AttenSWOTDtFilter");
            }
            catch (Exception ex)
            {

            }
            sb = new StringBuilder();

            String mAppStatus = "";
            try
            {
                // Maps the display status to the one-letter AppStatus code. An unrecognised status
                // leaves the code empty, which is not "H", so the AppStatus condition is still
                // added and compares against an empty string.
                if (mStatus == "In process")
                {
                    mAppStatus = "I";
                }
                else if (mStatus == "Approved")
                {
                    mAppStatus = "A";
                }
                else if (mStatus == "Rejected")
                {
                    mAppStatus = "R";
                }
                else if (mStatus == "Lapsed")
                {
                    mAppStatus = "L";
                }
                else if (mStatus == "History")
                {
                    // H adds no AppStatus condition, so requests of every status are listed.
                    mAppStatus = "H";
                }


                // Each request is joined to its employee, to that employee's DailyAtten row for
                // the requested date and to that day's shift. The INNER JOINs drop any request
                // without an attendance row or shift.
                sb.Append(" SELECT OTApprovalExtn.ReqId, empinfo.emp_code, empinfo.emp_t_code, empinfo.emp_name,");
                sb.Append(" Shifts.ShiftCode, OTApprovalExtn.ReqDt, DailyAtten.OtHrs, OtHrsByHOD, OTApprovalExtn.Remark, AprFeedbck AS Apr_Rmrk, ");
                sb.Append(" hod_empCode, HODCode.Emp_Name As HOD_Name,HODCode.Emp_T_Code As HOD_TCode ,OTApprovalExtn.IsEditable, OTApprovalExtn.dt ");
                // AppStatus is only selected for employee callers or when CheckAppstatus is set,
                // so the result has one more column in those cases.
                if (callfrmEmp || CheckAppstatus)
                {
                    sb.Append(", OTApprovalExtn.AppStatus ");
                }
                sb.Append(" ,Dailyatten.ShiftInTime, Dailyatten.ShiftOutTime,Dailyatten.InTime,Dailyatten.OutTime ");
                sb.Append(" ,InOTHrsActual,OutOTHrsActual,OTHrsActual,InOTHrsByEMP,OutOTHrsByEMP,OTHrsByEMP, ");
                sb.Append(" InOTHrsByHOD,OutOTHrsByHOD,AprInOTHrs,AprOutOTHrs, ");
                sb.Append(" DailyAtten.LAteHrs, DailyAtten.EarlyHrs ");
                sb.Append(" ,Shifts.OtApprov, Shifts.InOtApprov, Shifts.OutOTApprov,  ");
                sb.Append(" OTApprovalExtn.OTCategoryId, LeaveReasons.Remark AS OTCategory ");
                sb.Append(" ,OTType,MinOTHrs,MaxOTHrs, MinInOTHrs,MinOutOTHrs,IncludeinOT ");
                sb.Append(" ,COPlusHrsEmp,COPlusHrsHOD,OTAllow,COPlusAllow,DocName  ");
                // Constant value returned on every row.
                sb.Append(" , 'Y' As Viewed_Flag ");
                sb.Append(" FROM OTApprovalExtn INNER JOIN empinfo ");
                sb.Append(" ON empinfo.emp_code = OTApprovalExtn.emp_code INNER JOIN DailyAtten ");
                sb.Append(" ON OTApprovalExtn.emp_code = DailyAtten.emp_code AND OTApprovalExtn.ReqDt = DailyAtten.Dt INNER JOIN Shifts ");
                sb.Append(" ON DailyAtten.ShiftId = Shifts.ShiftId Left Join LeaveReasons ");
                sb.Append(" ON OTApprovalExtn.OTCategoryId=LeaveReasons.ReasonId Left Join EmpAttenGroup ");
                sb.Append(" ON OTApprovalExtn.Emp_Code=EmpAttenGroup.Emp_Code ");
                // A second join to empinfo, under the alias HODCode, supplies the approver's name
                // and code. The LEFT JOIN keeps requests whose HOD_Empcode has no employee record.
                sb.Append(" Left Join Empinfo HODCode on OTApprovalExtn.HOD_Empcode = HODCode.Emp_Code ");
                // 1=1 lets every following condition start with AND, whichever ones are appended.
                sb.Append(" WHERE 1=1 ");

                // An employee caller gets their own requests, and any other caller gets the
                // requests assigned to the given HOD. Both variants use a single placeholder,
                // filled by the one parameter added next.
                if (callfrmEmp)
                { sb.Append(" AND OTApprovalExtn.Emp_code = ? "); }
                else
                { sb.Append(" AND OTApprovalExtn.hod_empCode = ? "); }

                mSqlDataSource1.SelectParameters.Clear();
                // The name does not matter: this value fills whichever ? was appended above, by
                // position. mEmpCode arrives as a string and the data source converts it to Int32
                // when the select runs.
                mSqlDataSource1.SelectParameters.Add("@hod_empCode", TypeCode.Int32, mEmpCode);

                if (mAppStatus != "H")
                {
                    // The condition and its parameter are added together, so placeholders and the
                    // parameter list stay aligned.
                    sb.Append(" and OTApprovalExtn.AppStatus=?");
                    mSqlDataSource1.SelectParameters.Add("@AppStatus", TypeCode.String, mAppStatus);
                }
                if (mStrFilterFromDate != "")
                {
                    sb.Append(" And OTApprovalExtn.ReqDt >= ? ");
                    // Bound as a date, so requests dated before the configured day are left out.
                    mSqlDataSource1.SelectParameters.Add("@FilterFromDate", DbType.Date, mStrFilterFromDate);
                }
                // The text returned for the table name empinfo is appended as plain SQL after the
                // bound conditions and before the ORDER BY.
                sb.Append(GlobalFunctions.SetEmpCheckerFilter("empinfo"));
                // Newest request dates come first, and within a date employees are sorted by name.
                sb.Append(" ORDER BY OTApprovalExtn.ReqDt DESC,empinfo.emp_name asc");
                mSqlDataSource1.SelectCommand = sb.ToString();
                

                mSqlDataSource1.ProviderName = objDB.ProviderName;
                mSqlDataSource1.ConnectionString = mProvider;

                // Called last, once command, provider and connection string are all in place.
                objDB.GetSqlDataSource(ref mSqlDataSource1);

              
              
            }
            catch (Exception ex)
            {
                // Errors are kept in the ex field and not rethrown, so the caller has to check it
                // to know the data source may be incomplete.
                this.ex = ex;
            }

        }


        /// <summary>
        /// Lists attendance days with overtime hours for employees the approver handles in the
        /// overtime workflow, each as a row with empty or NULL request columns. With
        /// ShowRejectedOTRec it also adds days whose requests all have a status other than A or I.
        /// The date range is inclusive at both ends, and mfilter is raw SQL appended to each
        /// branch's WHERE clause.
        /// </summary>
        public void FillOTEntryNew(ref SqlDataSource mSqlDataSource1, string mfilter,
        string mModuleId, string mApproverEmpCode, string mReqDate, string mToReqDate, string mOrderBY,
        bool ShowRejectedOTRec = false, string strEmpStatus = "")
        {
            
            try
            {
                sb = new StringBuilder();

                // Cleared before any placeholder is appended, so the parameter list matches only
                // the SQL built in this call.
                mSqlDataSource1.SelectParameters.Clear();

                sb.Append(" SELECT ");
                //Db wise
                switch (BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.SqlServer: //SQL db
                    case (int)BraneBex.GetDatabaseType.PostgreeDB: //PSQL db
                    case (int)BraneBex.GetDatabaseType.MySQL: //MySQL db
                        sb.Append(" '' as ReqId, ");
                        break;
                    case (int)BraneBex.GetDatabaseType.Oracle: //Oracle db
                        sb.Append(" NULL as ReqId, ");
                        break;
                }

                sb.Append(" empinfo.emp_code, empinfo.emp_t_code, empinfo.emp_name, Shifts.ShiftCode,  dailyatten.dt ReqDt, ");

                //Db wise
                switch (BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.SqlServer: //SQL db
                    case (int)BraneBex.GetDatabaseType.PostgreeDB: //PSQL db
                    case (int)BraneBex.GetDatabaseType.MySQL: //MySQL db
                        sb.Append(" '' as OtHrsByHOD, '' as Remark, '' as Apr_Rmrk,  '' as hod_empCode,  '' as IsEditable,  ");
                        break;
                    case (int)BraneBex.GetDatabaseType.Oracle: //Oracle db
                        sb.Append(" NULL as OtHrsByHOD, NULL as Remark, NULL as Apr_Rmrk, NULL as hod_empCode, NULL as IsEditable,  ");
                        break;
                }

                // Columns that only a saved request would fill are returned as NULL, so these rows
                // carry the same column names as request rows.
                sb.Append(" NULL as dt, DailyAtten.OtHrs , Dailyatten.ShiftInTime, ");
                // Only a negative LateHrs passes through as InOTHrsActual, and anything else
                // becomes 0. Example: LateHrs -0.5 gives -0.5, and LateHrs 0.25 gives 0. EarlyHrs
                // is handled the same way for OutOTHrsActual.
                sb.Append(" Dailyatten.ShiftOutTime,Dailyatten.InTime,Dailyatten.OutTime, (CASE WHEN LateHrs < 0 THEN LateHrs ELSE  0 END ) InOTHrsActual, ");
                sb.Append(" (CASE WHEN EarlyHrs < 0 THEN EarlyHrs ELSE  0 END ) OutOTHrsActual, OtHrs OTHrsActual, NULL AS InOTHrsByEMP, NULL AS OutOTHrsByEMP, ");
                sb.Append(" NULL AS OTHrsByEMP, NULL AS InOTHrsByHOD, NULL AS OutOTHrsByHOD, NULL AS AprInOTHrs, NULL AS AprOutOTHrs, NULL AS AprOTHrs, ");
                sb.Append(" DailyAtten.LateHrs, DailyAtten.EarlyHrs, Shifts.OtApprov, Shifts.InOtApprov, Shifts.OutOTApprov, NULL AS OTCategoryId, ");
                sb.Append(" NULL AS Remark , OTType, MinOTHrs, MaxOTHrs, MinInOTHrs, MinOutOTHrs, IncludeinOT, NULL AS COPlusHrsEmp, NULL AS COPlusHrsHOD, ");
                sb.Append(" NULL AS OTAllow,NULL AS COPlusAllow,NULL as DocName ");
                sb.Append(" ,NULL as AppStatus ");
                sb.Append(" , 'Y' As Viewed_Flag ");
                // The derived table, aliased empinfo, holds employees for whom the given approver
                // is an Overtime_Approve workflow approver at a level other than 1, limited to
                // checker 'Y' and EmpStatus 'A'. DISTINCT removes repeats when several workflow
                // rows link the same employee.
                sb.Append(" FROM ( SELECT DISTINCT empinfo.emp_name, empinfo.emp_code, empinfo.emp_t_code, ");
                sb.Append(" empinfo.gr_code, empinfo.br_code, empinfo.dept, empinfo.divisionid, ");
                // Do_resign and do_join are carried out of the derived table because the status
                // filters below reach them through the alias empinfo.
                sb.Append(" empinfo.Groupid, empinfo.Categoryid, empinfo.Unitid,empinfo.Do_resign,empinfo.do_join ");
                sb.Append(" FROM empinfo INNER JOIN WorkFlowEmpInfo ");
                sb.Append(" ON empinfo.emp_code = WorkFlowEmpInfo.Emp_Code INNER JOIN WorkFlow_Rule ");
                sb.Append(" ON WorkFlowEmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id   ");
                sb.Append(" WHERE  WorkFlow_Rule.WorkModule_ID = ");
                // The module id is written into the text as a number, so it takes no slot in the
                // parameter list.
                sb.Append((int)SpineWorkFlow.WorkFlowRules.Modules.Overtime_Approve);
                sb.Append(" AND WorkFlowEmpInfo.Apr_Emp_Code = ");
                sb.Append(" ? ");
                sb.Append(" AND empinfo.checker='Y' AND WorkFlowEmpInfo.Apr_level_id <> 1  AND EmpInfo.EmpStatus='A' )empinfo INNER JOIN dailyatten ");
                // Only attendance days with positive otHrs produce rows.
                sb.Append(" ON empinfo.emp_code=dailyatten.emp_code AND otHrs > 0 INNER JOIN Shifts ");
                sb.Append(" ON DailyAtten.ShiftId = Shifts.ShiftId ");
                // Distinct employee and date pairs that already have a request in the range. The
                // LEFT JOIN plus the OTRecord Is null test keeps only days without any request.
                // Example: 2 OT hours on a day with no request gives a row, while the same day
                // with a request of any status gives none.
                sb.Append(" LEFT JOIN ( Select distinct emp_code As OTRecord, emp_code, Reqdt From OTApprovalExtn ");
                sb.Append(" WHERE ReqDt >= ? AND ReqDt <= ? ) OTApprovalExtn ");
                sb.Append(" ON OTApprovalExtn.emp_code = dailyatten.emp_code And OTApprovalExtn.Reqdt = dailyatten.dt ");
                sb.Append(" WHERE 1=1 ");
                // The placeholder order is: approver code, request range start and end, then
                // attendance range start and end. The parameters below follow this order.
                sb.Append(" AND dailyatten.dt >=? AND  dailyatten.dt <= ? ");
                sb.Append(" And OTApprovalExtn.OTRecord Is null ");
                

                mSqlDataSource1.SelectParameters.Add("@Apr_Emp_Code", TypeCode.Int32, mApproverEmpCode);
                // Start and end dates are bound twice because the range appears twice: dt1/dt2 for
                // the request lookup and dt3/dt4 for the attendance dates.
                mSqlDataSource1.SelectParameters.Add("@dt1", TypeCode.DateTime, mReqDate);
                mSqlDataSource1.SelectParameters.Add("@dt2", TypeCode.DateTime, mToReqDate);
                mSqlDataSource1.SelectParameters.Add("@dt3", TypeCode.DateTime, mReqDate);
                mSqlDataSource1.SelectParameters.Add("@dt4", TypeCode.DateTime, mToReqDate);
                // mfilter lands after the last date condition, so it has to begin with a
                // connective such as AND. Any ? inside it would shift the binding of the
                // parameters that follow.
                if (mfilter != "")
                {
                    sb.Append(mfilter);
                }

                //When employee filter is applied
                if (strEmpStatus == "1")
                {
                    //Active employee(Do_Resign >= Today'Date)
                    sb.Append(" and ").Append("empinfo").Append(".Do_resign >= ?");
                    // do_join <= today together with Do_resign >= today keeps employees whose
                    // employment spans the current date.
                    sb.Append(" and ").Append("empinfo").Append(".do_join <= ?");

                    // Today's date is turned into a string in the current culture and converted
                    // back to DateTime when the data source builds the parameter.
                    mSqlDataSource1.SelectParameters.Add("@Do_resign", TypeCode.DateTime, System.DateTime.Today.ToString());
                    mSqlDataSource1.SelectParameters.Add("@do_join", TypeCode.DateTime, System.DateTime.Today.ToString());
                }
                else if (strEmpStatus == "2")
                {
                    //InActive(Do_Resign < Today'Date)
                    sb.Append(" and ").Append("empinfo").Append(".Do_resign <= ? ");

                    // One parameter here, matching the single placeholder of this branch.
                    mSqlDataSource1.SelectParameters.Add("@Do_resign", TypeCode.DateTime, System.DateTime.Today.ToString());
                }

                // The second query must return the same column count and order. UNION, unlike
                // UNION ALL, also drops rows that are identical in every column. Its parameters
                // are added after the first branch's, matching where its placeholders fall in the
                // text.
                if (ShowRejectedOTRec)
                {
                    sb.Append(" UNION ");

                    sb.Append(" SELECT ");
                    //Db wise
                    switch (BraneBex.GDatabaseType)
                    {
                        case (int)BraneBex.GetDatabaseType.SqlServer: //SQL db
                        case (int)BraneBex.GetDatabaseType.PostgreeDB: //PSQL db
                        case (int)BraneBex.GetDatabaseType.MySQL: //MySQL db
                            sb.Append(" '' as ReqId, ");
                            break;
                        case (int)BraneBex.GetDatabaseType.Oracle: //Oracle db
                            sb.Append(" NULL as ReqId, ");
                            break;
                    }

                    sb.Append(" empinfo.emp_code, empinfo.emp_t_code, empinfo.emp_name, Shifts.ShiftCode,  dailyatten.dt ReqDt, ");

                    //Db wise
                    switch (BraneBex.GDatabaseType)
                    {
                        case (int)BraneBex.GetDatabaseType.SqlServer: //SQL db
                        case (int)BraneBex.GetDatabaseType.PostgreeDB: //PSQL db
                        case (int)BraneBex.GetDatabaseType.MySQL: //MySQL db
                            sb.Append(" '' as OtHrsByHOD, '' as Remark, '' as Apr_Rmrk,  '' as hod_empCode,  '' as IsEditable,  ");
                            break;
                        case (int)BraneBex.GetDatabaseType.Oracle: //Oracle db
                            sb.Append(" NULL as OtHrsByHOD, NULL as Remark, NULL as Apr_Rmrk, NULL as hod_empCode, NULL as IsEditable,  ");
                            break;
                    }

                    sb.Append(" NULL as dt, DailyAtten.OtHrs , Dailyatten.ShiftInTime, ");
                    sb.Append(" Dailyatten.ShiftOutTime,Dailyatten.InTime,Dailyatten.OutTime, (CASE WHEN LateHrs < 0 THEN LateHrs ELSE  0 END ) InOTHrsActual, ");
                    sb.Append(" (CASE WHEN EarlyHrs < 0 THEN EarlyHrs ELSE  0 END ) OutOTHrsActual, OtHrs OTHrsActual, NULL AS InOTHrsByEMP, NULL AS OutOTHrsByEMP, ");
                    sb.Append(" NULL AS OTHrsByEMP, NULL AS InOTHrsByHOD, NULL AS OutOTHrsByHOD, NULL AS AprInOTHrs, NULL AS AprOutOTHrs, NULL AS AprOTHrs, ");
                    sb.Append(" DailyAtten.LateHrs, DailyAtten.EarlyHrs, Shifts.OtApprov, Shifts.InOtApprov, Shifts.OutOTApprov, NULL AS OTCategoryId, ");
                    sb.Append(" NULL AS Remark , OTType, MinOTHrs, MaxOTHrs, MinInOTHrs, MinOutOTHrs, IncludeinOT, NULL AS COPlusHrsEmp, NULL AS COPlusHrsHOD, ");
                    sb.Append(" NULL AS OTAllow,NULL AS COPlusAllow,DocName ");
                    // Unlike the first branch, DocName and AppStatus come from the matched
                    // request, so these rows show the earlier request's status.
                    sb.Append(" ,AppStatus ");
                    sb.Append(" , 'Y' As Viewed_Flag ");
                    sb.Append(" FROM ( SELECT DISTINCT empinfo.emp_name, empinfo.emp_code, empinfo.emp_t_code, ");
                    sb.Append(" empinfo.gr_code, empinfo.br_code, empinfo.dept, empinfo.divisionid, ");
                    sb.Append(" empinfo.Groupid, empinfo.Categoryid, empinfo.Unitid,empinfo.Do_resign,empinfo.do_join ");
                    sb.Append(" FROM empinfo INNER JOIN WorkFlowEmpInfo ");
                    sb.Append(" ON empinfo.emp_code = WorkFlowEmpInfo.Emp_Code INNER JOIN WorkFlow_Rule ");
                    sb.Append(" ON WorkFlowEmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id   ");
                    sb.Append(" WHERE  WorkFlow_Rule.WorkModule_ID = ");
                    sb.Append((int)SpineWorkFlow.WorkFlowRules.Modules.Overtime_Approve);
                    sb.Append(" AND WorkFlowEmpInfo.Apr_Emp_Code = ");
                    sb.Append(" ? ");
                    sb.Append(" AND empinfo.checker='Y' AND WorkFlowEmpInfo.Apr_level_id <> 1  AND EmpInfo.EmpStatus='A' )empinfo INNER JOIN dailyatten ");
                    sb.Append(" ON empinfo.emp_code=dailyatten.emp_code AND otHrs > 0 INNER JOIN Shifts ");
                    // The INNER JOIN keeps only attendance days that do have a request in the
                    // range.
                    sb.Append(" ON DailyAtten.ShiftId = Shifts.ShiftId INNER JOIN ");
                    sb.Append(" ( Select OTApprovalExtn.emp_code,OTApprovalExtn.Reqdt,OTApprovalExtn.AppStatus,OTApprovalExtn.DocName ");
                    //To avoid duplicate record issue
                    sb.Append(" From OTApprovalExtn ");
                    // A lists employee and date pairs with any request in status A or I, and
                    // A.emp_code Is Null then keeps requests on days without such a request.
                    // Example: a day with only an R request shows up, while a day with both an R
                    // and an A request does not.
                    sb.Append(" Left Join (Select  Distinct Reqdt,emp_code ");
                    sb.Append(" From OTApprovalExtn Where   Appstatus In ('A','I')) ");
                    sb.Append(" A On A.emp_code = OTApprovalExtn.emp_code and A.Reqdt = OTApprovalExtn.Reqdt ");
                    sb.Append(" Where OTApprovalExtn.Reqdt >=? AND  OTApprovalExtn.Reqdt <= ? ");
                    sb.Append(" And A.emp_code Is Null) OTApprovalExtn ");
                    sb.Append(" ON dailyatten.dt=OTApprovalExtn.ReqDt AND dailyatten.emp_code=OTApprovalExtn.emp_code ");
                    sb.Append(" WHERE 1=1 ");
                    sb.Append(" AND dailyatten.dt >=? AND  dailyatten.dt <= ? ");
                   
                    mSqlDataSource1.SelectParameters.Add("@Apr_Emp_Code1", TypeCode.Int32, mApproverEmpCode);
                    // These fill this branch's request range. The names repeat the first branch's,
                    // but binding is by position.
                    mSqlDataSource1.SelectParameters.Add("@dt3", TypeCode.DateTime, mReqDate);
                    mSqlDataSource1.SelectParameters.Add("@dt4", TypeCode.DateTime, mToReqDate);
                    mSqlDataSource1.SelectParameters.Add("@dt5", TypeCode.DateTime, mReqDate);
                    mSqlDataSource1.SelectParameters.Add("@dt6", TypeCode.DateTime, mToReqDate);
                    if (mfilter != "")
                    {
                        // The same raw filter is applied here too, because a WHERE clause belongs
                        // to only one side of a UNION.
                        sb.Append(mfilter);
                    }

                    //When employee filter is applied
                    if (strEmpStatus == "1")
                    {
                        //Active employee(Do_Resign >= Today'Date)
                        sb.Append(" and ").Append("empinfo").Append(".Do_resign >= ?");
                        sb.Append(" and ").Append("empinfo").Append(".do_join <= ?");

                        mSqlDataSource1.SelectParameters.Add("@Do_resign1", TypeCode.DateTime, System.DateTime.Today.ToString());
                        mSqlDataSource1.SelectParameters.Add("@do_join1", TypeCode.DateTime, System.DateTime.Today.ToString());
                    }
                    else if (strEmpStatus == "2")
                    {
                        //InActive(Do_Resign < Today'Date)
                        sb.Append(" and ").Append("empinfo").Append(".Do_resign <= ? ");

                        mSqlDataSource1.SelectParameters.Add("@Do_resign1", TypeCode.DateTime, System.DateTime.Today.ToString());
                    }
                }
                // An ORDER BY placed after a UNION sorts the combined result by output column
                // name. Any value other than "emp" sorts by ReqDt.
                if (mOrderBY == "emp")
                {
                    sb.Append(" ORDER BY emp_Name ");
                }
                else
                {
                    sb.Append(" ORDER BY ReqDt ");
                }

                mSqlDataSource1.SelectCommand = sb.ToString();
                

                mSqlDataSource1.ProviderName = objDB.ProviderName;
                mSqlDataSource1.ConnectionString = mProvider;

                // Called only after command, provider and connection string are set.
                objDB.GetSqlDataSource(ref mSqlDataSource1);

             


            }
            catch (Exception ex)
            {
                // Errors are stored in ex rather than thrown.
                this.ex = ex;
            }
        }

        /// <summary>
        /// Lists the approver's attendance days with overtime hours in an inclusive date range.
        /// Unless ShowOnlyFreshOTRec is set, it first returns days that already have a request,
        /// with that request's values, and UNIONs them with days that have none, whose request
        /// columns are blank or NULL.
        /// </summary>
        public void FillOTEntryNew_old(ref SqlDataSource mSqlDataSource1, string mfilter,
      string mModuleId, string mApproverEmpCode, string mReqDate, string mToReqDate, string mOrderBY,
      bool ShowOnlyFreshOTRec = false, string strEmpStatus = "")
        {
            try
            {
                sb = new StringBuilder();

                mSqlDataSource1.SelectParameters.Clear();

                // The existing-request branch comes first, so its placeholders and parameters lead
                // the list. When it is skipped, the fresh branch's parameters are the only ones.
                if (!ShowOnlyFreshOTRec)
                {
                    sb.Append(" SELECT OTApprovalExtn.ReqId, empinfo.emp_code, empinfo.emp_t_code, empinfo.emp_name, Shifts.ShiftCode, ");
                    sb.Append(" OTApprovalExtn.ReqDt, OtHrsByHOD, OTApprovalExtn.Remark, AprFeedbck as Apr_Rmrk, hod_empCode, IsEditable, ");
                    sb.Append(" OTApprovalExtn.dt, DailyAtten.OtHrs, Dailyatten.ShiftInTime, Dailyatten.ShiftOutTime, Dailyatten.InTime, ");
                    sb.Append(" Dailyatten.OutTime, InOTHrsActual, OutOTHrsActual, OTHrsActual, InOTHrsByEMP, OutOTHrsByEMP, OTHrsByEMP,");
                    sb.Append(" InOTHrsByHOD, OutOTHrsByHOD, AprInOTHrs, AprOutOTHrs, AprOTHrs, DailyAtten.LAteHrs, DailyAtten.EarlyHrs, ");
                    sb.Append(" Shifts.OtApprov, Shifts.InOtApprov, Shifts.OutOTApprov, OTApprovalExtn.OTCategoryId, LeaveReasons.Remark, OTType, ");
                    sb.Append(" MinOTHrs, MaxOTHrs, MinInOTHrs, MinOutOTHrs, IncludeinOT ,COPlusHrsEmp, COPlusHrsHOD, OTAllow, COPlusAllow,DocName  ");
                    sb.Append(" ,AppStatus ");
                    sb.Append(" FROM ( SELECT DISTINCT empinfo.emp_name, empinfo.emp_code, empinfo.emp_t_code,  ");
                    sb.Append(" empinfo.gr_code, empinfo.br_code, empinfo.dept, empinfo.divisionid, ");
                    sb.Append(" empinfo.Groupid, empinfo.Categoryid, empinfo.Unitid,empinfo.Do_resign,empinfo.do_join  ");
                    sb.Append(" FROM empinfo INNER JOIN WorkFlowEmpInfo ");
                    sb.Append(" ON empinfo.emp_code = WorkFlowEmpInfo.Emp_Code INNER JOIN WorkFlow_Rule  ");
                    sb.Append(" ON WorkFlowEmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id  ");
                    sb.Append(" WHERE  WorkFlow_Rule.WorkModule_ID = ");
                    sb.Append((int)SpineWorkFlow.WorkFlowRules.Modules.Overtime_Approve);
                    sb.Append(" AND WorkFlowEmpInfo.Apr_Emp_Code = ");
                    sb.Append(" ? ");
                    // This branch also accepts employees whose checker is NULL, while the fresh
                    // branch below only takes 'Y'.
                    sb.Append(" AND (empinfo.checker='Y' OR empinfo.checker is NULL) ");
                    sb.Append(" AND WorkFlowEmpInfo.Apr_level_id <> 1  AND EmpInfo.EmpStatus='A' )empinfo INNER JOIN dailyatten ");
                    sb.Append(" ON empinfo.emp_code=dailyatten.emp_code AND otHrs > 0 inner join Shifts ");
                    // The INNER JOIN keeps only days that already have a request, and a day with
                    // several requests yields one row per request.
                    sb.Append(" ON DailyAtten.ShiftId = Shifts.ShiftId  inner JOIN OTApprovalExtn  ");
                    sb.Append(" ON dailyatten.dt=OTApprovalExtn.ReqDt  AND dailyatten.emp_code=OTApprovalExtn.emp_code Left Join LeaveReasons ");
                    sb.Append(" ON OTApprovalExtn.OTCategoryId=LeaveReasons.ReasonId Left Join EmpAttenGroup  ");
                    sb.Append(" ON OTApprovalExtn.Emp_Code=EmpAttenGroup.Emp_Code ");
                    sb.Append(" WHERE dailyatten.dt >= ? AND  dailyatten.dt <= ? ");
                    // Added in placeholder order: approver code, then attendance range start and
                    // end.
                    mSqlDataSource1.SelectParameters.Add("@Apr_Emp_Code", TypeCode.Int32, mApproverEmpCode);
                    mSqlDataSource1.SelectParameters.Add("@dt1", TypeCode.DateTime, mReqDate);
                    mSqlDataSource1.SelectParameters.Add("@dt2", TypeCode.DateTime, mToReqDate);
                    if (mfilter != "")
                    {
                        // Appended inside the first branch, so it filters only the
                        // existing-request rows. The same text is appended again to the second
                        // branch.
                        sb.Append(mfilter);
                    }

                    //When employee filter is applied
                    if (strEmpStatus == "1")
                    {
                        //Active employee(Do_Resign >= Today'Date)
                        sb.Append(" and ").Append("empinfo").Append(".Do_resign >= ?");
                        sb.Append(" and ").Append("empinfo").Append(".do_join <= ?");

                        mSqlDataSource1.SelectParameters.Add("@Do_resign", TypeCode.DateTime, System.DateTime.Today.ToString());
                        mSqlDataSource1.SelectParameters.Add("@do_join", TypeCode.DateTime, System.DateTime.Today.ToString());
                    }
                    else if (strEmpStatus == "2")
                    {
                        //InActive(Do_Resign < Today'Date)
                        sb.Append(" and ").Append("empinfo").Append(".Do_resign <= ? ");

                        mSqlDataSource1.SelectParameters.Add("@Do_resign", TypeCode.DateTime, System.DateTime.Today.ToString());
                    }


                    // UNION merges the two branches and removes rows that are identical in every
                    // column.
                    sb.Append(" UNION ");
                }
                sb.Append(" SELECT ");
                //Db wise
                switch (BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.SqlServer: //SQL db
                    case (int)BraneBex.GetDatabaseType.PostgreeDB: //PSQL db
                        sb.Append(" '' as ReqId, ");
                        break;
                    case (int)BraneBex.GetDatabaseType.Oracle: //Oracle db
                        sb.Append(" NULL as ReqId, ");
                        break;
                }

                sb.Append(" empinfo.emp_code, empinfo.emp_t_code, empinfo.emp_name, Shifts.ShiftCode,  dailyatten.dt ReqDt, ");

                //Db wise
                switch (BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.SqlServer: //SQL db
                    case (int)BraneBex.GetDatabaseType.PostgreeDB: //PSQL db
                        sb.Append(" '' as OtHrsByHOD, '' as Remark, '' as Apr_Rmrk,  '' as hod_empCode,  '' as IsEditable,  ");
                        break;
                    case (int)BraneBex.GetDatabaseType.Oracle: //Oracle db
                        sb.Append(" NULL as OtHrsByHOD, NULL as Remark, NULL as Apr_Rmrk, NULL as hod_empCode, NULL as IsEditable,  ");
                        break;
                }

                sb.Append(" NULL as dt, DailyAtten.OtHrs , Dailyatten.ShiftInTime, ");
                // As in FillOTEntryNew, negative LateHrs and EarlyHrs pass through as actual in
                // and out overtime, and non-negative values become 0.
                sb.Append(" Dailyatten.ShiftOutTime,Dailyatten.InTime,Dailyatten.OutTime, (CASE WHEN LateHrs < 0 THEN LateHrs ELSE  0 END ) InOTHrsActual, ");
                sb.Append(" (CASE WHEN EarlyHrs < 0 THEN EarlyHrs ELSE  0 END ) OutOTHrsActual, OtHrs OTHrsActual, NULL AS InOTHrsByEMP, NULL AS OutOTHrsByEMP, ");
                sb.Append(" NULL AS OTHrsByEMP, NULL AS InOTHrsByHOD, NULL AS OutOTHrsByHOD, NULL AS AprInOTHrs, NULL AS AprOutOTHrs, NULL AS AprOTHrs, ");
                sb.Append(" DailyAtten.LateHrs, DailyAtten.EarlyHrs, Shifts.OtApprov, Shifts.InOtApprov, Shifts.OutOTApprov, NULL AS OTCategoryId, ");
                sb.Append(" NULL AS Remark , OTType, MinOTHrs, MaxOTHrs, MinInOTHrs, MinOutOTHrs, IncludeinOT, NULL AS COPlusHrsEmp, NULL AS COPlusHrsHOD, ");
                sb.Append(" NULL AS OTAllow,NULL AS COPlusAllow,DocName ");
                sb.Append(" ,NULL AS AppStatus ");
                sb.Append(" FROM ( SELECT DISTINCT empinfo.emp_name, empinfo.emp_code, empinfo.emp_t_code, ");
                sb.Append(" empinfo.gr_code, empinfo.br_code, empinfo.dept, empinfo.divisionid, ");
                sb.Append(" empinfo.Groupid, empinfo.Categoryid, empinfo.Unitid,empinfo.Do_resign,empinfo.do_join ");
                sb.Append(" FROM empinfo INNER JOIN WorkFlowEmpInfo ");
                sb.Append(" ON empinfo.emp_code = WorkFlowEmpInfo.Emp_Code INNER JOIN WorkFlow_Rule ");
                sb.Append(" ON WorkFlowEmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id   ");
                sb.Append(" WHERE  WorkFlow_Rule.WorkModule_ID = ");
                sb.Append((int)SpineWorkFlow.WorkFlowRules.Modules.Overtime_Approve);
                sb.Append(" AND WorkFlowEmpInfo.Apr_Emp_Code = ");
                sb.Append(" ? ");
                sb.Append(" AND empinfo.checker='Y' AND WorkFlowEmpInfo.Apr_level_id <> 1  AND EmpInfo.EmpStatus='A' )empinfo INNER JOIN dailyatten ");
                sb.Append(" ON empinfo.emp_code=dailyatten.emp_code AND otHrs > 0 INNER JOIN Shifts ");
                // The LEFT JOIN followed by ReqDt is null keeps only days that have no request at
                // all.
                sb.Append(" ON DailyAtten.ShiftId = Shifts.ShiftId  LEFT JOIN OTApprovalExtn ");
                sb.Append(" ON dailyatten.dt=OTApprovalExtn.ReqDt AND dailyatten.emp_code=OTApprovalExtn.emp_code ");
                sb.Append(" WHERE OTApprovalExtn.ReqDt is null  ");
                sb.Append(" AND dailyatten.dt >=? AND  dailyatten.dt <= ? ");
                // These follow the first branch's parameters, in the order of this branch's
                // placeholders: approver code, then range start and end.
                mSqlDataSource1.SelectParameters.Add("@Apr_Emp_Code1", TypeCode.Int32, mApproverEmpCode);
                mSqlDataSource1.SelectParameters.Add("@dt3", TypeCode.DateTime, mReqDate);
                mSqlDataSource1.SelectParameters.Add("@dt4", TypeCode.DateTime, mToReqDate);
                if (mfilter != "")
                {
                    sb.Append(mfilter);
                }

                //When employee filter is applied
                if (strEmpStatus == "1")
                {
                    //Active employee(Do_Resign >= Today'Date)
                    sb.Append(" and ").Append("empinfo").Append(".Do_resign >= ?");
                    sb.Append(" and ").Append("empinfo").Append(".do_join <= ?");

                    // The names end in 1 so they differ from the first branch's Do_resign and
                    // do_join parameters.
                    mSqlDataSource1.SelectParameters.Add("@Do_resign1", TypeCode.DateTime, System.DateTime.Today.ToString());
                    mSqlDataSource1.SelectParameters.Add("@do_join1", TypeCode.DateTime, System.DateTime.Today.ToString());
                }
                else if (strEmpStatus == "2")
                {
                    //InActive(Do_Resign < Today'Date)
                    sb.Append(" and ").Append("empinfo").Append(".Do_resign <= ? ");

                    mSqlDataSource1.SelectParameters.Add("@Do_resign1", TypeCode.DateTime, System.DateTime.Today.ToString());
                }

                // Sorts the whole UNION by employee name for "emp", otherwise by ReqDt.
                if (mOrderBY == "emp")
                {
                    sb.Append(" ORDER BY emp_Name ");
                }
                else
                {
                    sb.Append(" ORDER BY ReqDt ");
                }

                mSqlDataSource1.SelectCommand = sb.ToString();

                mSqlDataSource1.ProviderName = objDB.ProviderName;
                mSqlDataSource1.ConnectionString = mProvider;

                // Runs after command, provider and connection string are set.
                objDB.GetSqlDataSource(ref mSqlDataSource1);

              
            }
            catch (Exception ex)
            {
                // Errors are kept in ex and not rethrown.
                this.ex = ex;
            }
        }
        #endregion
    }
}
