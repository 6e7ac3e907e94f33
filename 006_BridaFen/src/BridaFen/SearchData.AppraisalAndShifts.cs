/*
 * Builds the SELECT statements behind the search lists for appraisal (PMS) employees, appraisal
 * periods and masters, shifts, offences, HR query categories and travel requests, and hands each
 * one to an ASP.NET SqlDataSource. Every method follows the same path. It creates an IDatabase
 * from the provider string through GalroNor.CreateFactory and assembles SQL in a StringBuilder,
 * picking dialect text from BraneBex.GDatabaseType where database functions differ. It then binds
 * positional ? parameters in SelectParameters, sets SelectCommand, ProviderName and
 * ConnectionString, and passes the data source by ref to GetSqlDataSource. The caller's
 * SqlDataSource is the only shared state, so parameters left by an earlier call stay unless a
 * method clears them. Several methods append caller-supplied filter text verbatim, so that text
 * must already be valid SQL for the target database.
 */
using System;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using System.Data;
using PelriZa.Factory;
using PelriZa.Interface ;
using System.Text ;
using WebConnection ;
using TorriTix;
namespace BridaFen
{
    public partial class SearchData
    {
        /// <summary>
        /// Builds one SELECT per workflow stage from 1 to mMaxStage and joins them with UNION, so
        /// the approver sees employees waiting at any stage. Branch i keeps rows where
        /// SubmitHODFlag i is 1 and the rule's w_Stage is i. With mMaxStage 0 the loop never runs
        /// and SelectCommand is set to an empty string. Errors inside the try are stored in
        /// GlobalFunctions.gException instead of being thrown.
        /// </summary>
        public static void HR_PMS_HODEmployeeList(ref int Colpos, ref SqlDataSource mSqlDataSource, string mfilter, string mModuleId, string mApproverEmpCode, string mProvider, int mMaxStage)
        {
            StringBuilder lsbrCmd = new StringBuilder();
            Colpos = 1;
            int i = 0;

            // The factory call sits outside the try block, so an exception from it reaches the
            // caller rather than gException.
            IDatabase mspineDatabase = GalroNor.CreateFactory(mProvider);

            try
            {
                // Cleared once before the loop because each branch adds its own four parameters,
                // and the unnamed ? markers are matched to parameters by position.
                mSqlDataSource.SelectParameters.Clear();
                for (i = 1; i < mMaxStage + 1; i++)
                {
                    lsbrCmd.Append(" SELECT empinfo.emp_name as Employee_Name,empinfo.emp_code as Code, empinfo.ticket_no as Ticket_Num,");
                    lsbrCmd.Append(" empinfo.emp_t_code as Employee_Code,empinfo.br_code as Branch,empinfo.dept as Department,");
                    lsbrCmd.Append(" empinfo.gr_code as Grade ");
                    // Submitted for a non-final stage is the next stage's HOD flag, and for the
                    // last stage it is SubmitHRFlag. For example, mMaxStage 3 gives branches
                    // showing SubmitHODFlag2, SubmitHODFlag3 and SubmitHRFlag.
                    if (i < mMaxStage)
                    {
                        lsbrCmd.Append(" ,AppraisalSubmit.SubmitHODFlag");
                        lsbrCmd.Append(i + 1);
                        lsbrCmd.Append(" AS Submitted ");
                    }
                    else if (i == mMaxStage)
                    {
                        lsbrCmd.Append(" ,SubmitHRFlag");
                        lsbrCmd.Append(" AS Submitted ");
                    }
                    // Comma joins are used, and the WHERE conditions below carry the join keys;
                    // dropping any of them turns that pair of tables into a cross product.
                    lsbrCmd.Append(" FROM empinfo,WorkFlow_EmpInfo ,WorkFlow_Rule, AppraisalSubmit");
                    lsbrCmd.Append(" Where empinfo.emp_code = WorkFlow_EmpInfo.Emp_Code ");
                    lsbrCmd.Append(" And WorkFlow_EmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
                    lsbrCmd.Append(" And empinfo.emp_code = AppraisalSubmit.emp_code ");
                    // Each branch has four ? markers, in the order module ID, approver code,
                    // leave-date bound and join-date bound; the Add calls at the end of the loop
                    // body must keep this order.
                    lsbrCmd.Append(" And WorkFlow_Rule.WorkModule_ID = ? ");
                    lsbrCmd.Append(" And WorkFlow_EmpInfo.Apr_Emp_Code = ? ");
                    // Only employees with checker 'Y' and EmpStatus 'A' are listed, and approval
                    // level 1 is excluded on the next line.
                    lsbrCmd.Append(" And empinfo.checker='Y'  and empinfo.EmpStatus='A'  ");
                    // Both date bounds are bound to today, so a row passes when do_left is today
                    // or later and do_join is today or earlier.
                    lsbrCmd.Append(" And empinfo.do_left >= ? And empinfo.do_join <= ?  And WorkFlow_EmpInfo.Apr_level_id <> 1 ");
                    // The caller's filter goes into every branch, because UNION branches do not
                    // share a WHERE clause. " And " is prefixed unless the trimmed filter already
                    // starts with "and" in any letter case. For example, "dept='HR'" becomes " And
                    // dept='HR'", while "AND dept='HR'" is used as is.
                    if (mfilter != "")
                    {
                        if ((mfilter.Trim().Substring(0, 3).ToLower()) != "and")
                        {
                            lsbrCmd.Append(" And ");
                        }
                        lsbrCmd.Append(mfilter);
                    }
                    // The stage number is written into both the column name and the literal, so i
                    // = 2 gives SubmitHODFlag2=1 And Workflow_Rule.w_Stage=2. These values come
                    // from the loop counter, not from caller text.
                    lsbrCmd.Append(" And AppraisalSubmit.SubmitHODFlag"); lsbrCmd.Append(i); lsbrCmd.Append("=1");
                    lsbrCmd.Append(" And Workflow_Rule.w_Stage="); lsbrCmd.Append(i);

                    // No UNION follows the last branch. Because UNION is used rather than UNION
                    // ALL, identical rows from different branches are collapsed into one.
                    if (i != mMaxStage) { lsbrCmd.Append(" Union "); }

                    // Parameter names carry the stage number (mWorkModule_ID1, mWorkModule_ID2,
                    // ...) so each name is unique within the collection. With three stages, twelve
                    // parameters are added.
                    mSqlDataSource.SelectParameters.Add("@" + "mWorkModule_ID" + i, TypeCode.Int32,
                        mModuleId);

                    mSqlDataSource.SelectParameters.Add("@" + "mApr_Emp_Code" + i, TypeCode.Int32,
                        mApproverEmpCode);

                    // The date parameters take their type from WorkModule_ID_HODLogin cast to
                    // TypeCode. Their value is today's date rendered as text in the current
                    // culture's format.
                    mSqlDataSource.SelectParameters.Add("@" + "doleft" + i, (TypeCode)WorkModule_ID_HODLogin, DateTime.Today.Date.ToString());
                    mSqlDataSource.SelectParameters.Add("@" + "dojoin" + i, (TypeCode)WorkModule_ID_HODLogin, DateTime.Today.Date.ToString());
                }


                // Connection settings are applied only after the whole UNION text and all its
                // parameters exist; GetSqlDataSource then receives the data source by ref.
                mSqlDataSource.SelectCommand = lsbrCmd.ToString();
                mSqlDataSource.ProviderName = mspineDatabase.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                mspineDatabase.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception Ex)
            {
                GlobalFunctions.gException = Ex;
            }
        }

        /// <summary>
        /// Lists every employee with checker 'Y' that has an AppraisalSubmit row, shows
        /// CompletedByHRFlag as Submitted, and sorts by emp_code. Errors inside the try are saved
        /// to GlobalFunctions.gException.
        /// </summary>
        public static void HR_PMS_EmployeeList(ref int Colpos, ref SqlDataSource mSqlDataSource, string mfilter, string mProvider)
        {
            StringBuilder lsbrCmd = new StringBuilder();
            Colpos = 1;
            // A Page instance is created here only to reach its Session for the RestrictALL and
            // AllowALL entries read below.
            System.Web.UI.Page page = new System.Web.UI.Page();

            IDatabase mspineDatabase = GalroNor.CreateFactory(mProvider);

            try
            {
                lsbrCmd.Append(" SELECT empinfo.emp_name as Employee_Name,empinfo.emp_code as Code, empinfo.ticket_no as Ticket_Num,");
                lsbrCmd.Append(" empinfo.emp_t_code as Employee_Code,empinfo.br_code as Branch,empinfo.dept as Department,");
                lsbrCmd.Append(" empinfo.gr_code as Grade,CompletedByHRFlag as Submitted from empinfo,AppraisalSubmit where empinfo.checker='Y' ");
                lsbrCmd.Append(" And empinfo.emp_code = AppraisalSubmit.emp_code ");


                // Follows the same rule as the HOD list: " And " is prefixed unless the trimmed
                // filter begins with "and".
                if (mfilter != "")
                {
                    if ((mfilter.Trim().Substring(0, 3).ToLower()) != "and")
                    {
                        lsbrCmd.Append(" And ");
                    }
                    lsbrCmd.Append(mfilter);
                }


                // When isEmployee is 0 and both session entries exist, their text is added as two
                // extra raw conditions, each preceded by And. If either entry is missing, neither
                // is added.
                if (isEmployee == 0)
                {
                    if ((page.Session["RestrictALL"] != null) && (page.Session["AllowALL"] != null))
                    {
                        lsbrCmd.Append(" And ");
                        lsbrCmd.Append(Convert.ToString(page.Session["RestrictALL"]));
                        lsbrCmd.Append(" And ");
                        lsbrCmd.Append(Convert.ToString(page.Session["AllowALL"]));
                    }
                }

                // The text returned by SetEmpCheckerFilter for the "empinfo" table is placed after
                // all other conditions and before ORDER BY.
                lsbrCmd.Append(GlobalFunctions.SetEmpCheckerFilter("empinfo"));
                lsbrCmd.Append(" order by empinfo.emp_code asc");

                mSqlDataSource.SelectCommand = lsbrCmd.ToString();
                mSqlDataSource.ProviderName = mspineDatabase.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                mspineDatabase.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception Ex)
            {
                GlobalFunctions.gException = Ex;
            }
        }

        /// <summary>
        /// Lists employees with checker 'Y' that also appear in OrgChart, sorted by emp_code.
        /// Errors inside the try go to GlobalFunctions.gException.
        /// </summary>
        public static void HeadEmployee(ref int Colpos, ref SqlDataSource mSqlDataSource, string mfilter, string mProvider)
        {
            StringBuilder lsbrCmd = new StringBuilder();
            Colpos = 1;

            IDatabase mspineDatabase = GalroNor.CreateFactory(mProvider);

            try
            {
                lsbrCmd.Append(" SELECT empinfo.emp_name as Employee_Name,empinfo.emp_code as Code, empinfo.ticket_no as Ticket_Num,");
                lsbrCmd.Append(" empinfo.emp_t_code as Employee_Code,empinfo.br_code as Branch,empinfo.dept as Department,");
                lsbrCmd.Append(" empinfo.gr_code as Grade from empinfo,OrgChart where empinfo.checker='Y'  and empinfo.emp_code =OrgChart.emp_code ");

                // Unlike the other employee lists, " And " is always prefixed here, so the filter
                // must not begin with its own and.
                if (mfilter != "")
                {
                    lsbrCmd.Append(" And ");
                    lsbrCmd.Append(mfilter);
                }

                lsbrCmd.Append(GlobalFunctions.SetEmpCheckerFilter("empinfo"));
                lsbrCmd.Append(" order by empinfo.emp_code asc");

                mSqlDataSource.SelectCommand = lsbrCmd.ToString();
                mSqlDataSource.ProviderName = mspineDatabase.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                mspineDatabase.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception Ex)
            {
                GlobalFunctions.gException = Ex;
            }
        }

        /// <summary>
        /// Fills the data source with each distinct OffenceName from offence in alphabetical order.
        /// The query is fixed and binds no parameters.
        /// </summary>
        public static void DistinctOffence(ref int Colpos, ref SqlDataSource mSqlDataSource, string mfilter, string mProvider)
        {
            IDatabase mspineDatabase = GalroNor.CreateFactory(mProvider);
            string lCmdBuilder1 = "Select distinct OffenceName from offence order by OffenceName";
            mSqlDataSource.SelectCommand = lCmdBuilder1;
            mSqlDataSource.ProviderName = mspineDatabase.ProviderName;
            mSqlDataSource.ConnectionString = mProvider;
            mspineDatabase.GetSqlDataSource(ref mSqlDataSource);
        }

        /// <summary>
        /// Works like DistinctOffence, but returns the distinct Action1 values of offence.
        /// </summary>
        public static void DistinctActionTaken(ref int Colpos, ref SqlDataSource mSqlDataSource, string mfilter, string mProvider)
        {
            IDatabase mspineDatabase = GalroNor.CreateFactory(mProvider);
            string lCmdBuilder1 = "Select distinct Action1 from offence order by Action1";
            mSqlDataSource.SelectCommand = lCmdBuilder1;
            mSqlDataSource.ProviderName = mspineDatabase.ProviderName;
            mSqlDataSource.ConnectionString = mProvider;
            mspineDatabase.GetSqlDataSource(ref mSqlDataSource);
        }


        /// <summary>
        /// To Get the shifts, optionally only those assigned to the employee
        /// </summary>
        public static void ShiftMaster(ref int Colpos, ref SqlDataSource mSqlDataSource, string mfilter, string mProvider, int memp_code = 0, bool mIsSetupOpted = false)
        {
            StringBuilder lsbrCmd = new StringBuilder();
            IDatabase mspineDatabase = GalroNor.CreateFactory(mProvider);
            // The time range is formatted per database because each dialect turns times into text
            // differently. The Access branch aliases the id as Shift_Id while the others return
            // ShiftId, so code reading the result must accept both names. For any other
            // GDatabaseType nothing is appended here.
            switch (BraneBex.GDatabaseType)
            {
                case (int)BraneBex.GetDatabaseType.MsAccess:
                    lsbrCmd.Append(" Select Cstr(InTime)+' ~ '+Cstr(OutTime) as InOutTime,ShiftId as Shift_Id,ShiftCode from Shifts ");
                    break;
                case (int)BraneBex.GetDatabaseType.Oracle:
                    // Oracle's to_char with 'hh:mi AM' gives 12-hour text, for example '09:00 AM ~
                    // 06:00 PM'.
                    lsbrCmd.Append(" Select to_char(InTime,'hh:mi AM') ||' ~ '||to_char(OutTime,'hh:mi AM') as InOutTime,ShiftId,ShiftCode from Shifts ");
                    break;
                case (int)BraneBex.GetDatabaseType.SqlServer:
                    lsbrCmd.Append(" select ");
                    // SQL Server converts the value to nvarchar and keeps the 8 characters
                    // starting at position 12, which is the part after the date in the default
                    // datetime text.
                    lsbrCmd.Append(" substring(convert(nvarchar,InTime),12,8)+' ~ '+ ");
                    lsbrCmd.Append(" substring(convert(nvarchar,OutTime),12,8) as [InOutTime],");
                    lsbrCmd.Append(" ShiftId,ShiftCode from Shifts ");
                    break;
                case (int)BraneBex.GetDatabaseType.MySQL:
                    // MySQL works the same way. For example, the value '1900-01-01 09:00:00'
                    // yields '09:00:00', so InOutTime reads '09:00:00 ~ 18:00:00'.
                    lsbrCmd.Append(" select  concat(substring(convert(InTime,char),12,8),' ~ ',  ");
                    lsbrCmd.Append(" substring(convert(OutTime,char),12,8)) as InOutTime, ShiftId, ");
                    lsbrCmd.Append(" ShiftCode from Shifts ");
                    break;
            }
            // When setup is opted, only shifts listed for memp_code in EmployeeShiftsView are
            // kept; memp_code defaults to 0. Parameters are cleared only in this branch, so a call
            // without it leaves any parameters already on the data source.
            if (mIsSetupOpted)
            {
                lsbrCmd.Append(" Where ShiftId In (Select ShiftId From EmployeeShiftsView Where emp_code = ?) ");

                mSqlDataSource.SelectParameters.Clear();
                // The single ? marker is bound to the employee code as an Int32.
                mSqlDataSource.SelectParameters.Add("@emp_code", DbType.Int32, Convert.ToString(memp_code));
            }

            mSqlDataSource.SelectCommand = lsbrCmd.ToString();
            mSqlDataSource.ProviderName = mspineDatabase.ProviderName;
            mSqlDataSource.ConnectionString = mProvider;
            mspineDatabase.GetSqlDataSource(ref mSqlDataSource);
        }

        /// <summary>
        /// To Get the shifts whose punches come through the utility
        /// </summary>
        public static void GetIsPunchesThoughUtiliyShift(ref int Colpos, ref SqlDataSource mSqlDataSource, string mfilter, string mProvider)
        {
            StringBuilder lsbrCmd = new StringBuilder();
            IDatabase mspineDatabase = GalroNor.CreateFactory(mProvider);
            // Uses the same per-database InOutTime formatting as ShiftMaster, including the
            // Shift_Id alias under Access.
            switch (BraneBex.GDatabaseType)
            {
                case (int)BraneBex.GetDatabaseType.MsAccess:
                    lsbrCmd.Append(" Select Cstr(InTime)+' ~ '+Cstr(OutTime) as InOutTime,ShiftId as Shift_Id,ShiftCode ");
                    break;
                case (int)BraneBex.GetDatabaseType.Oracle:
                    lsbrCmd.Append(" Select to_char(InTime,'hh:mi AM') ||' ~ '||to_char(OutTime,'hh:mi AM') as InOutTime,ShiftId,ShiftCode ");
                    break;
                case (int)BraneBex.GetDatabaseType.SqlServer:
                    lsbrCmd.Append(" select ");
                    lsbrCmd.Append(" substring(convert(nvarchar,InTime),12,8)+' ~ '+ ");
                    lsbrCmd.Append(" substring(convert(nvarchar,OutTime),12,8) as [InOutTime],");
                    lsbrCmd.Append(" ShiftId,ShiftCode ");
                    break;
                case (int)BraneBex.GetDatabaseType.MySQL:
                    lsbrCmd.Append(" select  concat(substring(convert(InTime,char),12,8),' ~ ',  ");
                    lsbrCmd.Append(" substring(convert(OutTime,char),12,8)) as InOutTime, ShiftId, ");
                    lsbrCmd.Append(" ShiftCode ");
                    break;
            }
            // The filter value is a literal, so no parameter is bound and SelectParameters is not
            // touched.
            lsbrCmd.Append(" ShiftCode from Shifts Where IsPunchesThoughUtiliy = 1 ");

            mSqlDataSource.SelectCommand = lsbrCmd.ToString();
            mSqlDataSource.ProviderName = mspineDatabase.ProviderName;
            mSqlDataSource.ConnectionString = mProvider;
            mspineDatabase.GetSqlDataSource(ref mSqlDataSource);
        }

        /// <summary>
        /// Lists HR query categories split by their IsMultiFlow flag, with the caller's condition
        /// appended afterwards. Any exception is caught and discarded, and nothing is recorded in
        /// GlobalFunctions.gException.
        /// </summary>
        public static void QueryHRCategory(ref int Colpos, ref SqlDataSource mSqlDataSource,
                                                string IsMultiFlow, string mfilterCond, string mProvider)
        {
            IDatabase mspineDatabase = GalroNor.CreateFactory(mProvider);

            try
            {


                StringBuilder lzCmdBuilder = new StringBuilder();
                lzCmdBuilder.Append("SELECT  QueHRCategoryName, QueHRCategoryId as QueHRCategory_Id ");
                lzCmdBuilder.Append(" FROM QueryHRCategory WHERE 1=1 ");
                // Only the exact string "1" selects multi-flow categories; any other value,
                // including null or "true", selects IsMultiFlow = 0.
                if (IsMultiFlow == "1")
                {
                    lzCmdBuilder.Append(" AND IsMultiFlow = 1 ");
                }
                else
                {
                    lzCmdBuilder.Append(" AND IsMultiFlow = 0 ");
                }
                // The condition is appended as is with no connector, so it must begin with its own
                // AND, which WHERE 1=1 above allows. An empty string adds nothing.
                lzCmdBuilder.Append(mfilterCond);

                mSqlDataSource.SelectCommand = lzCmdBuilder.ToString();
                mSqlDataSource.ProviderName = mspineDatabase.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                mspineDatabase.GetSqlDataSource(ref mSqlDataSource);

            }
            catch
            {

            }

        }


        /// <summary>
        /// Lists an employee's travel requests with status 'A' that are not cancelled and not yet
        /// tied to a non-rejected expense record, newest FromDate first. Exceptions are caught and
        /// discarded.
        /// </summary>
        public static void TravelRequest(ref int Colpos, ref SqlDataSource mSqlDataSource,
                                              int mEmp_Code, string mfilterCond, string mProvider)
        {
            IDatabase mspineDatabase = GalroNor.CreateFactory(mProvider);

            try
            {


                StringBuilder lzCmdBuilder = new StringBuilder();
                lzCmdBuilder.Append("SELECT TravelReqId AS RequestID, ");
                lzCmdBuilder.Append(" TravelPurpose AS Purpose, FromDate, ToDate, ");
                // City names come from correlated scalar subqueries, so each CityID must match at
                // most one ExpenseCityMaster row, or the database raises an error.
                lzCmdBuilder.Append(" ( select CityName from ExpenseCityMaster where CityID=TravelReq.FromCityID ) FromCity, ");
                lzCmdBuilder.Append(" ( select CityName from ExpenseCityMaster where CityID=TravelReq.CityID ) ToCity, ");
                lzCmdBuilder.Append(" TravelModeName AS \"Travel Mode\" ");
                // The LEFT JOIN keeps requests with no matching travel mode and shows a null
                // Travel Mode. The two INNER JOINs on ExpenseCityMaster drop requests whose
                // destination or origin city id has no city row.
                lzCmdBuilder.Append(" FROM TravelReq left Join TravelModeMast ON ");
                lzCmdBuilder.Append(" TravelReq.TravelModeId=TravelModeMast.TravelModeId ");
                lzCmdBuilder.Append(" inner join ExpenseCityMaster on TravelReq.CityID=ExpenseCityMaster.CityID ");
                lzCmdBuilder.Append(" inner join ExpenseCityMaster ExpenseCityMaster2 on TravelReq.FromCityID=ExpenseCityMaster2.CityID ");
                // There are two positional ? markers, employee code then status, bound below in
                // that same order with the status fixed at "A".
                lzCmdBuilder.Append(" WHERE emp_code = ? AND AppStatus = ? ");
                lzCmdBuilder.Append(" AND (IsCancel <> 1 OR IsCancel is null ) ");
                // A request stays listed while its only expense records are rejected ('R'). The IS
                // NOT NULL test matters because NOT IN against a list containing NULL matches no
                // rows in SQL, which would hide every request.
                lzCmdBuilder.Append(" AND TravelReq.TravelReqId not in ( ");
                // The employee code is an int and is written directly into the subquery text
                // rather than bound as a parameter.
                lzCmdBuilder.Append(" SELECT TravelReqId FROM TravelExpenseMast WHERE emp_code=" + mEmp_Code + " AND ApproveFlag <> 'R' ");
                lzCmdBuilder.Append(" AND TravelReqId is not null ) ");
                // The caller's condition is appended raw before ORDER BY and must bring its own
                // AND.
                lzCmdBuilder.Append(mfilterCond);
                lzCmdBuilder.Append(" ORDER BY FromDate Desc ");

                mSqlDataSource.SelectParameters.Clear();
                mSqlDataSource.SelectParameters.Add("@emp_code", DbType.Int32, Convert.ToString(mEmp_Code));
                mSqlDataSource.SelectParameters.Add("@AppStatus", DbType.String, Convert.ToString("A"));

                mSqlDataSource.SelectCommand = lzCmdBuilder.ToString();
                mSqlDataSource.ProviderName = mspineDatabase.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                mspineDatabase.GetSqlDataSource(ref mSqlDataSource);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Lists appraisal periods other than those with IsActive 4, oldest FromDt first. The list
        /// can be limited to one IsActive value and one PMS category.
        /// </summary>
        public static void AppraisalPeriod(ref int Colpos, ref SqlDataSource mSqlDataSource, string mfilter, string mProvider, string mPMSCategoryID = "")
        {
            IDatabase mspineDatabase = GalroNor.CreateFactory(mProvider);

            StringBuilder lzCmdBuilder = new StringBuilder();
            lzCmdBuilder.Append(" SELECT FromDt, ToDt, PeriodAlias, PeriodId as Period_Id, Remarks,");
            lzCmdBuilder.Append(" IsActive, ActivationDt, CloseDt FROM AppraisalPeriod Where 1=1 ");
            lzCmdBuilder.Append(" AND AppraisalPeriod.IsActive <> 4 ");
            // mfilter is the IsActive value itself, bound as Int16, so "1" adds IsActive=1.
            // Parameters are cleared only on this path.
            if (mfilter != "")
            {
                lzCmdBuilder.Append(" And IsActive=? ");
                mSqlDataSource.SelectParameters.Clear();
                mSqlDataSource.SelectParameters.Add("@IsActive", TypeCode.Int16, mfilter);
            }
            // A period matches when PMSCategoryIDs is null or its comma-wrapped list contains the
            // id. For PMSCategoryIDs '2,15,7' and id "15", ',2,15,7,' LIKE '%,15,%' is true. Id
            // "5" does not match ',15,' because the surrounding commas block partial hits.
            if (mPMSCategoryID.Trim() != "")
            {
                lzCmdBuilder.Append(" And ( PMSCategoryIDs IS NULL OR ");
                // String concatenation syntax differs per database, so the same wrapped list is
                // built with +, CONCAT or ||.
                switch (BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                        lzCmdBuilder.Append(" ','+PMSCategoryIDs+',' ");
                        break;
                    case (int)BraneBex.GetDatabaseType.MySQL:
                        lzCmdBuilder.Append(" CONCAT(',',PMSCategoryIDs,',') ");
                        break;
                    case (int)BraneBex.GetDatabaseType.Oracle:
                        lzCmdBuilder.Append(" ','||PMSCategoryIDs||',' ");
                        break;
                }
                // Single quotes in the id are doubled so the value stays inside the SQL string
                // literal.
                lzCmdBuilder.Append(" LIKE '%," + mPMSCategoryID.Replace("'", "''") + ",%'");
                lzCmdBuilder.Append(")");
            }

            lzCmdBuilder.Append(" ORDER BY FromDt, IsActive ");

            mSqlDataSource.SelectCommand = lzCmdBuilder.ToString();
            mSqlDataSource.ProviderName = mspineDatabase.ProviderName;
            mSqlDataSource.ConnectionString = mProvider;
            mspineDatabase.GetSqlDataSource(ref mSqlDataSource);
        }

        /// <summary>
        /// Returns the same period list as the shorter overload, but mfiltercond picks one extra
        /// rule set and several rules use mEmp_Code; results are newest FromDt first. Parameters
        /// are cleared up front and then added strictly in the order their ? markers appear: the
        /// IsActive value first, then any employee or workflow values.
        /// </summary>
        public static void AppraisalPeriod(ref int Colpos, ref SqlDataSource mSqlDataSource, string mfilter,
                                                        string mfiltercond, string mProvider, int mEmp_Code, string mPMSCategoryID = "")
        {
            IDatabase mspineDatabase = GalroNor.CreateFactory(mProvider);
            Colpos = 1;
            Colpos = 3;
            StringBuilder lzCmdBuilder = new StringBuilder();
            mSqlDataSource.SelectParameters.Clear();
            lzCmdBuilder.Append(" SELECT FromDt, ToDt, PeriodAlias, PeriodId as Period_Id, Remarks,");
            lzCmdBuilder.Append(" IsActive, ActivationDt, CloseDt FROM AppraisalPeriod Where 1=1 ");
            lzCmdBuilder.Append(" AND AppraisalPeriod.IsActive <> 4 ");
            if (mfilter != "")
            {
                // For "empappr", a period also qualifies when IsActive is 3 and AllowAppraisal is
                // 1, whatever mfilter holds; otherwise only the exact IsActive value passes.
                if (mfiltercond == "empappr")
                {
                    lzCmdBuilder.Append(" And (IsActive=? OR (IsActive = " + 3 + " AND AllowAppraisal = 1)) ");
                }
                else
                {
                    lzCmdBuilder.Append(" And IsActive=? ");
                }
                mSqlDataSource.SelectParameters.Add("@IsActive", TypeCode.Int16, mfilter);
            }
            if (mPMSCategoryID.Trim() != "")
            {
                lzCmdBuilder.Append(" And ( PMSCategoryIDs IS NULL OR ");
                switch (BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                        lzCmdBuilder.Append(" ','+PMSCategoryIDs+',' ");
                        break;
                    case (int)BraneBex.GetDatabaseType.MySQL:
                        lzCmdBuilder.Append(" CONCAT(',',PMSCategoryIDs,',') ");
                        break;
                    case (int)BraneBex.GetDatabaseType.Oracle:
                        lzCmdBuilder.Append(" ','||PMSCategoryIDs||',' ");
                        break;
                }
                lzCmdBuilder.Append(" LIKE '%," + mPMSCategoryID.Replace("'", "''") + ",%'");
                lzCmdBuilder.Append(")");
            }

            // "empappr" keeps periods that have an AppraisalMast goal under the employee's PMS
            // category, assigned to that employee or with Emp_Code 0. That goal must be active in
            // AppraisalMast, or its period must have IsActive 3 with AllowAppraisal 1. The
            // subquery refers to the outer AppraisalPeriod row.
            if (mfiltercond == "empappr")
            {
                lzCmdBuilder.Append(" AND AppraisalPeriod.PeriodId ");
                lzCmdBuilder.Append(" IN (SELECT DISTINCT PeriodID FROM AppraisalMast INNER JOIN GoalMast ");
                lzCmdBuilder.Append(" ON AppraisalMast.GoalId = GoalMast.GoalId INNER JOIN Empinfo ");
                lzCmdBuilder.Append(" ON Empinfo.Pmscategoryid = GoalMast.pmscategoryid ");
                lzCmdBuilder.Append(" WHERE (AppraisalMast.IsActive = 1 OR (AppraisalPeriod.IsActive = " + 3 + " AND AppraisalPeriod.AllowAppraisal = 1)) AND empinfo.emp_code = ? ");
                lzCmdBuilder.Append(" AND (AppraisalMast.Emp_Code = ? OR AppraisalMast.Emp_Code = 0)) ");
                // The subquery has two ? markers, and both are bound to the same employee code.
                mSqlDataSource.SelectParameters.Add("@emp_code1", Convert.ToString(mEmp_Code));
                mSqlDataSource.SelectParameters.Add("@emp_code2", Convert.ToString(mEmp_Code));
            }
            else if (mfiltercond == "frslfgl")
            {
                // "frslfgl" hides periods where the employee already has an AppraisalTargetMast
                // row with a status other than 'L', and keeps only periods with IsAutoAppraisal 0.
                lzCmdBuilder.Append(" and PeriodId not in (");
                lzCmdBuilder.Append("Select PeriodId from AppraisalTargetMast where AppStatus <> 'L' and Emp_Code = ? ");
                lzCmdBuilder.Append(") And IsAutoAppraisal = 0 ");
                mSqlDataSource.SelectParameters.Add("@emp_code", Convert.ToString(mEmp_Code));
            }
            else if (mfiltercond == "frgldef")
            {
                // "frgldef" drops periods with IsActive 2 and automatic periods, while "frgldefhr"
                // below drops only IsActive 2.
                lzCmdBuilder.Append(" and IsActive <> 2 And IsAutoAppraisal = 0 ");
            }
            else if (mfiltercond == "frgldefhr")
            {
                lzCmdBuilder.Append(" and IsActive <> 2");
            }
            else if (mfiltercond == "noautoslfappr")
            {
                lzCmdBuilder.Append(" And IsAutoAppraisal = 0 ");
            }
            else if (mfiltercond == "frsignoffemp")
            {
                // "frsignoffemp" keeps periods with at least one AppraisalSubmit row submitted to
                // and completed by HR, for any employee.
                lzCmdBuilder.Append(" AND AppraisalPeriod.PeriodId IN(");
                lzCmdBuilder.Append("SELECT PeriodId FROM AppraisalSubmit WHERE SubmitHRFlag=1 AND CompletedByHRFlag=1)");
            }
            else if (mfiltercond == "hod_noautoslfappr")
            {
                // "hod_noautoslfappr" keeps non-automatic periods where, among IsActive 1 periods
                // on workflow module ID 9, this approver has an employee at some stage n from 1 to
                // 5 with SubmitHODFlag n set to 1 and HeadEmp_Code n set to 0. Each CASE adds 1
                // per matching row, so the HAVING sum exceeds 0 once any stage matches. Stages
                // above 5 are not checked.
                lzCmdBuilder.Append(" AND IsAutoAppraisal = 0 AND PeriodId in (");
                lzCmdBuilder.Append(" SELECT AppraisalPeriod.PeriodId ");
                lzCmdBuilder.Append(" FROM AppraisalSubmit, WorkFlow_Rule, WorkFlow_EmpInfo, AppraisalPeriod ");
                lzCmdBuilder.Append(" WHERE WorkFlow_Rule.Apr_level_Id = WorkFlow_EmpInfo.Apr_Level_Id ");
                lzCmdBuilder.Append(" AND AppraisalSubmit.emp_code = WorkFlow_EmpInfo.Emp_Code ");
                lzCmdBuilder.Append(" AND AppraisalSubmit.PeriodId = AppraisalPeriod.PeriodId ");
                lzCmdBuilder.Append(" AND AppraisalPeriod.IsActive = 1 AND WorkFlow_EmpInfo.Apr_Level_Id <> 1 ");
                lzCmdBuilder.Append(" AND WorkFlow_Rule.WorkModule_ID = ? ");
                lzCmdBuilder.Append(" GROUP BY AppraisalPeriod.PeriodId ");
                lzCmdBuilder.Append(" HAVING (");
                lzCmdBuilder.Append(" SUM(CASE WHEN WorkFlow_Rule.w_Stage = 1 AND AppraisalSubmit.SubmitHODFlag1 = 1 ");
                lzCmdBuilder.Append(" AND WorkFlow_EmpInfo.Apr_Emp_Code = ? ");
                lzCmdBuilder.Append(" AND AppraisalSubmit.HeadEmp_Code1 = 0 THEN 1 ELSE 0 END) ");
                lzCmdBuilder.Append(" + ");
                lzCmdBuilder.Append(" SUM(CASE WHEN WorkFlow_Rule.w_Stage = 2 AND AppraisalSubmit.SubmitHODFlag2 = 1 ");
                lzCmdBuilder.Append(" AND WorkFlow_EmpInfo.Apr_Emp_Code = ? ");
                lzCmdBuilder.Append(" AND AppraisalSubmit.HeadEmp_Code2 = 0 THEN 1 ELSE 0 END) ");
                lzCmdBuilder.Append(" + ");
                lzCmdBuilder.Append(" SUM(CASE WHEN WorkFlow_Rule.w_Stage = 3 AND AppraisalSubmit.SubmitHODFlag3 = 1 ");
                lzCmdBuilder.Append(" AND WorkFlow_EmpInfo.Apr_Emp_Code = ? ");
                lzCmdBuilder.Append(" AND AppraisalSubmit.HeadEmp_Code3 = 0 THEN 1 ELSE 0 END) ");
                lzCmdBuilder.Append(" + ");
                lzCmdBuilder.Append(" SUM(CASE WHEN WorkFlow_Rule.w_Stage = 4 AND AppraisalSubmit.SubmitHODFlag4 = 1 ");
                lzCmdBuilder.Append(" AND WorkFlow_EmpInfo.Apr_Emp_Code = ? ");
                lzCmdBuilder.Append(" AND AppraisalSubmit.HeadEmp_Code4 = 0 THEN 1 ELSE 0 END) ");
                lzCmdBuilder.Append(" + ");
                lzCmdBuilder.Append(" SUM(CASE WHEN WorkFlow_Rule.w_Stage = 5 AND AppraisalSubmit.SubmitHODFlag5 = 1 ");
                lzCmdBuilder.Append(" AND WorkFlow_EmpInfo.Apr_Emp_Code = ? ");
                lzCmdBuilder.Append(" AND AppraisalSubmit.HeadEmp_Code5 = 0 THEN 1 ELSE 0 END) ");
                lzCmdBuilder.Append(" ) > 0 ) ");
                // Six parameters are added to match the six ? markers in order: the module ID,
                // then the approver code once for each stage CASE.
                mSqlDataSource.SelectParameters.Add("@WorkModule_ID", DbType.Int16, Convert.ToString(9));
                mSqlDataSource.SelectParameters.Add("@Apr_Emp_Code1", DbType.Int16, Convert.ToString(mEmp_Code));
                mSqlDataSource.SelectParameters.Add("@Apr_Emp_Code2", DbType.Int16, Convert.ToString(mEmp_Code));
                mSqlDataSource.SelectParameters.Add("@Apr_Emp_Code3", DbType.Int16, Convert.ToString(mEmp_Code));
                mSqlDataSource.SelectParameters.Add("@Apr_Emp_Code4", DbType.Int16, Convert.ToString(mEmp_Code));
                mSqlDataSource.SelectParameters.Add("@Apr_Emp_Code5", DbType.Int16, Convert.ToString(mEmp_Code));
            }
            else if (mfiltercond == "autoslfappr")
            {
                lzCmdBuilder.Append(" And IsAutoAppraisal = 1 ");
            }
            else if (mfiltercond == "frcompmap" || mfiltercond == "frcompmapRpt")
            {
                // "frcompmap" and its report variant keep periods with OpenComp 1 that have an
                // HR-completed submission where this employee is HeadEmp_Code1. Only the
                // non-report form also requires IsActive 2.
                lzCmdBuilder.Append(" AND AppraisalPeriod.OpenComp = 1 ");
                if (mfiltercond == "frcompmap")
                {
                    lzCmdBuilder.Append(" AND AppraisalPeriod.IsActive = 2 ");
                }
                lzCmdBuilder.Append(" AND AppraisalPeriod.PeriodId IN(");
                lzCmdBuilder.Append(" SELECT PeriodId FROM AppraisalSubmit WHERE SubmitHRFlag=1 AND CompletedByHRFlag=1 ");
                lzCmdBuilder.Append(" AND AppraisalSubmit.HeadEmp_Code1 = ?)");
                mSqlDataSource.SelectParameters.Add("@HeadEmp_Code1", Convert.ToString(mEmp_Code));
            }
            else if (mfiltercond == "frcompmaphr" || mfiltercond == "frcompmaphrRpt")
            {
                // The HR variants apply the same OpenComp and IsActive 2 rules but accept any
                // HR-completed submission, so no parameter is bound.
                lzCmdBuilder.Append(" AND AppraisalPeriod.OpenComp = 1 ");
                if (mfiltercond == "frcompmaphr")
                {
                    lzCmdBuilder.Append(" AND AppraisalPeriod.IsActive = 2 ");
                }
                lzCmdBuilder.Append(" AND AppraisalPeriod.PeriodId IN(");
                lzCmdBuilder.Append(" SELECT PeriodId FROM AppraisalSubmit WHERE SubmitHRFlag=1 AND CompletedByHRFlag=1 ");
                lzCmdBuilder.Append(" )");
            }

            // Any mfiltercond not matched above adds nothing, leaving only the IsActive and
            // category filters.
            lzCmdBuilder.Append(" order by FromDt DESC, IsActive ");

            mSqlDataSource.SelectCommand = lzCmdBuilder.ToString();
            mSqlDataSource.ProviderName = mspineDatabase.ProviderName;
            mSqlDataSource.ConnectionString = mProvider;
            mspineDatabase.GetSqlDataSource(ref mSqlDataSource);
        }

        //to get appraisal master details
        public static void AppraisalMast(ref int Colpos, ref SqlDataSource mSqlDataSource, string mfilter, string mProvider)
        {
            IDatabase mspineDatabase = GalroNor.CreateFactory(mProvider);

            StringBuilder lzCmdBuilder = new StringBuilder();
            // Each of the four supported databases gets identical join text linking AppraisalMast
            // rows to their goal and period. For any other GDatabaseType no SELECT is appended.
            switch (BraneBex.GDatabaseType)
            {
                case (int)BraneBex.GetDatabaseType.MsAccess:
                    lzCmdBuilder.Append(" SELECT GoalMast.GoalDef, GoalMast.GoalDesc, AppraisalMast.AppId,");
                    lzCmdBuilder.Append(" AppraisalPeriod.PeriodAlias, AppraisalPeriod.FromDt, AppraisalPeriod.ToDt");
                    lzCmdBuilder.Append(" FROM AppraisalMast INNER JOIN GoalMast ");
                    lzCmdBuilder.Append(" ON AppraisalMast.GoalId = GoalMast.GoalId INNER JOIN AppraisalPeriod ");
                    lzCmdBuilder.Append(" ON AppraisalMast.PeriodId = AppraisalPeriod.PeriodId");
                    break;
                case (int)BraneBex.GetDatabaseType.MySQL:
                    lzCmdBuilder.Append(" SELECT GoalMast.GoalDef, GoalMast.GoalDesc, AppraisalMast.AppId,");
                    lzCmdBuilder.Append(" AppraisalPeriod.PeriodAlias, AppraisalPeriod.FromDt, AppraisalPeriod.ToDt");
                    lzCmdBuilder.Append(" FROM AppraisalMast INNER JOIN GoalMast ");
                    lzCmdBuilder.Append(" ON AppraisalMast.GoalId = GoalMast.GoalId INNER JOIN AppraisalPeriod ");
                    lzCmdBuilder.Append(" ON AppraisalMast.PeriodId = AppraisalPeriod.PeriodId");
                    break;
                case (int)BraneBex.GetDatabaseType.Oracle:
                    lzCmdBuilder.Append(" SELECT GoalMast.GoalDef, GoalMast.GoalDesc, AppraisalMast.AppId,");
                    lzCmdBuilder.Append(" AppraisalPeriod.PeriodAlias, AppraisalPeriod.FromDt, AppraisalPeriod.ToDt");
                    lzCmdBuilder.Append(" FROM AppraisalMast INNER JOIN GoalMast ");
                    lzCmdBuilder.Append(" ON AppraisalMast.GoalId = GoalMast.GoalId INNER JOIN AppraisalPeriod ");
                    lzCmdBuilder.Append(" ON AppraisalMast.PeriodId = AppraisalPeriod.PeriodId");
                    break;
                case (int)BraneBex.GetDatabaseType.SqlServer:
                    lzCmdBuilder.Append(" SELECT GoalMast.GoalDef, GoalMast.GoalDesc, AppraisalMast.AppId,");
                    lzCmdBuilder.Append(" AppraisalPeriod.PeriodAlias, AppraisalPeriod.FromDt, AppraisalPeriod.ToDt");
                    lzCmdBuilder.Append(" FROM AppraisalMast INNER JOIN GoalMast ");
                    lzCmdBuilder.Append(" ON AppraisalMast.GoalId = GoalMast.GoalId INNER JOIN AppraisalPeriod ");
                    lzCmdBuilder.Append(" ON AppraisalMast.PeriodId = AppraisalPeriod.PeriodId");
                    break;
            }
            lzCmdBuilder.Append(" WHERE 1=1 ");
            lzCmdBuilder.Append(" AND AppraisalPeriod.IsActive <> 4 ");
            // As in AppraisalPeriod, mfilter is an IsActive value bound as Int16, here qualified
            // with AppraisalPeriod, and parameters are cleared only on this path. Periods with
            // IsActive 4 are always excluded.
            if (mfilter != "")
            {
                lzCmdBuilder.Append(" And AppraisalPeriod.IsActive=? ");
                mSqlDataSource.SelectParameters.Clear();
                mSqlDataSource.SelectParameters.Add("@IsActive", TypeCode.Int16, mfilter);
            }

            lzCmdBuilder.Append(" order by FromDt, IsActive ");

            mSqlDataSource.SelectCommand = lzCmdBuilder.ToString();
            mSqlDataSource.ProviderName = mspineDatabase.ProviderName;
            mSqlDataSource.ConnectionString = mProvider;
            mspineDatabase.GetSqlDataSource(ref mSqlDataSource);
        }

        /// <summary>
        /// Lists PMS categories by name, optionally only those whose ids appear in mPMSCategoryIDs.
        /// Errors inside the try go to GlobalFunctions.gException.
        /// </summary>
        public static void PMSCategoryMaster(ref int Colpos, ref SqlDataSource mSqlDataSource, string mProvider, string mPMSCategoryIDs = "")
        {
            IDatabase mspineDatabase = GalroNor.CreateFactory(mProvider);
            StringBuilder lzCmdBuilder = new StringBuilder();
            Colpos = 1;
            try
            {
                lzCmdBuilder.Append(" SELECT PMSCategoryName, PMSCategoryId as PMSCategory_Id ");
                lzCmdBuilder.Append(" FROM PMSCategory ");
                // The emptiness test runs on the HTML-decoded value, while the text placed inside
                // IN ( ) is mPMSCategoryIDs as passed. For example, "3,5" gives IN (3,5).
                if (GlobalFunctions.HtmlDecode(mPMSCategoryIDs).Trim() != "")
                {
                    lzCmdBuilder.Append(" Where PMSCategoryId IN (");
                    lzCmdBuilder.Append(mPMSCategoryIDs);
                    lzCmdBuilder.Append(")");
                }
                lzCmdBuilder.Append(" ORDER BY PMSCategoryName ");

                mSqlDataSource.SelectCommand = lzCmdBuilder.ToString();
                mSqlDataSource.ProviderName = mspineDatabase.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                mspineDatabase.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception lException)
            {
                GlobalFunctions.gException = lException;
            }
        }
    }
}
