/*
 * Builds SELECT statements for roster, shift, employee, calendar, qualification, loan and workflow
 * questionnaire lookups and installs each one on an SqlDataSource supplied by the caller. Every
 * method follows the same path: get an IDatabase from GalroNor.CreateFactory using the provider
 * string, set Colpos, build SQL in a StringBuilder and attach any positional parameters. It then
 * sets SelectCommand, ProviderName and ConnectionString before passing the data source to
 * GetSqlDataSource. The same mProvider string is used both as the factory key and as the
 * connection string. Exceptions raised inside each try block are not rethrown; they are stored in
 * GlobalFunctions.gException, so callers must read that field to detect a failed setup. The
 * employee queries also add a caller filter, then session-held hierarchy fragments, then the
 * SetEmpCheckerFilter text, always in that order before ORDER BY.
 */
using System;
using System.Text;

using PelriZa.Factory;
using PelriZa.Interface;

using TorriTix;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Data;

using HRUserSetup;

namespace BridaFen
{
    public partial class SearchData
    {
        // Shifts of a roster for a week day
        public static void RosterShiftList(ref int Colpos, ref SqlDataSource mSqlDataSource, int mRosterId, int mRWeekNo, string mProvider)
        {
            // Data Connection for Database
            IDatabase mDBHelper = GalroNor.CreateFactory(mProvider);
            // The caller's Colpos is overwritten with 1 before any query work, so it is set even
            // when building the query later fails.
            Colpos = 1;
            System.Text.StringBuilder mCommandText = new System.Text.StringBuilder();

            try
            {
                //DataSource for Main Table
                mCommandText.Append("Select ShiftRosterTrans.RWeekId as RWeek_Id,ShiftRosterTrans.ShiftId, ");
                mCommandText.Append("Shifts.ShiftCode ");
                // RWeekId is returned twice, as RWeek_Id and as WeekNo, so a grid bound to either
                // column name gets the same value.
                mCommandText.Append(",ShiftRosterTrans.RWeekId as WeekNo ");
                mCommandText.Append("From ShiftRosterTrans, Shifts ");
                mCommandText.Append("Where ShiftRosterTrans.ShiftId=Shifts.ShiftId ");
                // The two ? markers are positional: the first is bound to the first parameter
                // added (the roster id) and the second to the next one, so the Add calls below
                // must keep this order.
                mCommandText.Append("And RosterId=? And RWeekDayNo=? ");
                // Clearing first removes parameters left by an earlier query on the same data
                // source; otherwise those would be bound to these markers by position.
                mSqlDataSource.SelectParameters.Clear();
                mSqlDataSource.SelectParameters.Add("@RosterId", TypeCode.Int32, mRosterId.ToString());
                // mRWeekNo filters the RWeekDayNo column, not RWeekId; both values are passed as
                // strings and typed as Int32 through TypeCode.
                mSqlDataSource.SelectParameters.Add("@RWeekDayNo", TypeCode.Int32, mRWeekNo.ToString());

                mSqlDataSource.SelectCommand = mCommandText.ToString();
                // ProviderName is taken from the IDatabase created for mProvider, so the data
                // source uses the provider that the factory chose for that string.
                mSqlDataSource.ProviderName = mDBHelper.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                mDBHelper.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception expErr)
            {
                // The exception is stored instead of thrown, so the data source may be left partly
                // configured and callers learn of the failure only by reading gException.
                GlobalFunctions.gException = expErr;
            }
        }

        //Shift Allocation
        public static void RosterDefList(ref int Colpos, ref SqlDataSource mSqlDataSource, string mProvider)
        {
            // Data Connection for Database
            IDatabase mDBHelper = GalroNor.CreateFactory(mProvider);
            Colpos = 1;
            System.Text.StringBuilder mCommandText = new System.Text.StringBuilder();

            try
            {
                //DataSource for Main Table
                mCommandText.Append(" Select ShiftRosterDefId,ShiftRosterMaster.RosterName, shifts.ShiftCode, Shifts.intime, Shifts.outtime ");
                // These are implicit inner joins: a ShiftRosterDef row appears only when both its
                // roster and its shift exist, giving one row per definition with that shift's in
                // and out times.
                mCommandText.Append(" From ShiftRosterDef,ShiftRosterMaster, Shifts ");
                mCommandText.Append(" Where ShiftRosterDef.RosterId = ShiftRosterMaster.RosterId ");
                mCommandText.Append(" And ShiftRosterDef.ShiftId = Shifts.ShiftId ");

                mSqlDataSource.SelectCommand = mCommandText.ToString();
                mSqlDataSource.ProviderName = mDBHelper.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                mDBHelper.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception expErr)
            {
                GlobalFunctions.gException = expErr;
            }
        }

        // Employee 
        public static void EmployeeMaster(ref int Colpos, ref SqlDataSource mSqlDataSource, string mProvider)
        {
            // Data Connection for Database
            IDatabase mDBHelper = GalroNor.CreateFactory(mProvider);
            System.Text.StringBuilder mCommandText = new System.Text.StringBuilder();
            Colpos = 1;

            try
            {
                //DataSource for Main Table
                mCommandText.Append(" SELECT empinfo.emp_name as Employee_Name,empinfo.emp_code as Code, empinfo.ticket_no as Ticket_Num,");
                mCommandText.Append(" empinfo.emp_t_code as Employee_Code,empinfo.br_code as Branch,empinfo.dept as Department,");
                // Only rows with checker='Y' are listed, with no test on employment status, sorted
                // by emp_code ascending.
                mCommandText.Append(" empinfo.gr_code as Grade from empinfo where empinfo.checker='Y' ");
                mCommandText.Append(" order by empinfo.emp_code asc");

                mSqlDataSource.SelectCommand = mCommandText.ToString();
                mSqlDataSource.ProviderName = mDBHelper.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                mDBHelper.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception expErr)
            {
                GlobalFunctions.gException = expErr;
            }
        }

        /// <summary>
        /// Lists distinct calendar names from Holidays and can leave one out. Example: with
        /// calendars A, B and C and EmpCal "B", the result is A and C; with EmpCal empty, all three
        /// are returned.
        /// </summary>
        public static void getCalendars(ref int Colpos, ref SqlDataSource mSqlDataSource, string mProvider, string EmpCal)
        {
            // Data Connection for Database
            IDatabase mDBHelper = GalroNor.CreateFactory(mProvider);
            System.Text.StringBuilder mCommandText = new System.Text.StringBuilder();
            Colpos = 1;
            try
            {
                //DataSource for Main Table
                mCommandText.Append("Select Distinct EmpCalendar From Holidays ");
                if (EmpCal != "")
                {
                    // The subquery returns EmpCal itself whenever that calendar exists, so exactly
                    // that calendar is excluded; if EmpCal matches no row, the NOT IN list is
                    // empty and every calendar is kept.
                    mCommandText.Append("Where EmpCalendar Not In (Select EmpCalendar From holidays Where EmpCalendar=?) ");
                    mSqlDataSource.SelectParameters.Clear();
                    mSqlDataSource.SelectParameters.Add("@EmpCal", TypeCode.String, EmpCal);
                }
                mSqlDataSource.SelectCommand = mCommandText.ToString();
                mSqlDataSource.ProviderName = mDBHelper.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                mDBHelper.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception expErr)
            {
                GlobalFunctions.gException = expErr;
            }
        }

        // calendar
        public static void getCalendar(ref int Colpos, ref SqlDataSource mSqlDataSource, string mProvider)
        {
            // Data Connection for Database
            IDatabase mDBHelper = GalroNor.CreateFactory(mProvider);
            Colpos = 1;
            try
            {
                //DataSource for Main Table
                mSqlDataSource.SelectCommand = "Select Distinct EmpCalendar From Holidays";
                mSqlDataSource.ProviderName = mDBHelper.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                mDBHelper.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception expErr)
            {
                GlobalFunctions.gException = expErr;
            }
        }

        // Qualification Degree
        public static void EmpDigreeList(ref int Colpos, ref SqlDataSource mSqlDataSource, string mProvider)
        {
            // Data Connection for Database
            IDatabase mDBHelper = GalroNor.CreateFactory(mProvider);
            Colpos = 1;
            System.Text.StringBuilder mCommandText = new System.Text.StringBuilder();
            try
            {
                // DataSource for Main Table
                mCommandText.Append("Select Distinct Degree From Qualification ");
                // DISTINCT together with ORDER BY returns each recorded degree once, in sorted
                // order.
                mCommandText.Append("Order By Degree ");

                mSqlDataSource.SelectCommand = mCommandText.ToString();
                mSqlDataSource.ProviderName = mDBHelper.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                mDBHelper.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception expErr)
            {
                GlobalFunctions.gException = expErr;
            }
        }

        // Qualification University
        public static void UniversityList(ref int Colpos, ref SqlDataSource mSqlDataSource, string mProvider)
        {
            // Data Connection for Database
            IDatabase mDBHelper = GalroNor.CreateFactory(mProvider);
            Colpos = 1;
            System.Text.StringBuilder mCommandText = new System.Text.StringBuilder();

            try
            {
                //DataSource for Main Table
                mCommandText.Append("Select Distinct University From Qualification ");
                // Follows the same pattern as the degree list, applied to the University column.
                mCommandText.Append("Order By University ");

                mSqlDataSource.SelectCommand = mCommandText.ToString();
                mSqlDataSource.ProviderName = mDBHelper.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                mDBHelper.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception expErr)
            {
                GlobalFunctions.gException = expErr;
            }
        }

        // Loan Master
        public static void EmpLoanList(ref int Colpos, ref SqlDataSource mSqlDataSource, string mProvider, string mFilterCondt, int pEmp_Code=0)
        {
            //Declaration        
            IDatabase mDBHelper = GalroNor.CreateFactory(mProvider);
            // Unlike the roster and employee lists, this method reports Colpos as 0.
            Colpos = 0;
            try
            {
                System.Text.StringBuilder mCommandText = new System.Text.StringBuilder();
                // Parameters are cleared unconditionally, so a call with pEmp_Code 0 leaves the
                // command with no bound parameters.
                mSqlDataSource.SelectParameters.Clear();

                mCommandText.Remove(0, mCommandText.Length);
                mCommandText.Append("SELECT col_mast.col_name AS LoanName, emploan.loan_no AS Loan_Id, ");
                mCommandText.Append(" ins_loan AS InstallmentAmount, bal_loan AS BalanceAmount ");
                mCommandText.Append(" FROM emploan INNER JOIN ");
                // The join requires both grade and loan code to match, so a loan whose grade has
                // no col_mast entry for that code is left out of the list.
                mCommandText.Append(" col_mast ON emploan.gr_code = col_mast.gr_code AND emploan.loan_code = col_mast.col_code ");
                // Only loans with an outstanding balance are listed; a loan with bal_loan 0 is
                // excluded.
                mCommandText.Append(" WHERE bal_loan > 0 ");
                // A pEmp_Code of 0 means no employee restriction. Example: pEmp_Code 1045 adds AND
                // emploan.emp_code = ? bound to "1045", while 0 adds nothing and every employee's
                // open loans are returned.
                if (pEmp_Code != 0)
                {
                    mCommandText.Append(" AND emploan.emp_code = ? ");
                    mSqlDataSource.SelectParameters.Add("@emp_code", DbType.Int32, Convert.ToString(pEmp_Code));
                }
                // mFilterCondt is appended verbatim with no connector added, so the caller's text
                // must begin with its own AND (or be empty); it follows the employee restriction.
                mCommandText.Append(mFilterCondt);
                // Loans come out oldest first, ordered by the date taken.
                mCommandText.Append(" order by emploan.date_taken ");

                mSqlDataSource.SelectCommand = mCommandText.ToString();
                mSqlDataSource.ProviderName = mDBHelper.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                mDBHelper.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception expErr)
            {
                GlobalFunctions.gException = expErr;
            }
        }

        // Loan Master Drop down list
        public static void EmpLoanMasterList(ref int Colpos, ref SqlDataSource mSqlDataSource, string mProvider, string mFilterCondt)
        {
            // Colpos is reported as 0, as in EmpLoanList.
            Colpos = 0;

            System.Text.StringBuilder mCommandText = new System.Text.StringBuilder();
            IDatabase mDBHelper = GalroNor.CreateFactory(mProvider);
            try
            {
                mCommandText.Append(" SELECT DISTINCT col_code, col_name FROM col_mast, emploan");
                // Joining to emploan limits the list to loan types that at least one loan uses,
                // and DISTINCT removes the duplicates that arise when several loans share a type.
                mCommandText.Append(" WHERE emploan.loan_code = col_mast.col_code AND col_mast.gr_code = emploan.gr_code ");
                // mFilterCondt is inserted raw between the join condition and ORDER BY, so it must
                // begin with its own connector.
                mCommandText.Append(mFilterCondt);
                mCommandText.Append(" ORDER BY col_name ");
                // Clearing removes parameters left by any earlier query on this data source; this
                // command has no markers.
                mSqlDataSource.SelectParameters.Clear();

                mSqlDataSource.SelectCommand = mCommandText.ToString();
                mSqlDataSource.ProviderName = mDBHelper.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                mDBHelper.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception expErr)
            {
                GlobalFunctions.gException = expErr;
            }
        }

        // Employee list without shift allocation action by user
        public static void EmpWithoutShiftAllocation(ref int Colpos, ref SqlDataSource mSqlDataSource, string mfilter, string mProvider)
        {
            // Data Connection for Database
            System.Text.StringBuilder mCommandText = new System.Text.StringBuilder();
            Colpos = 1;
            // A new Page is created only to reach Session, so this method depends on an active
            // request that has session state.
            Page mGlobalFunPage = new Page();
            IDatabase mDBHelper = GalroNor.CreateFactory(mProvider);

            try
            {
                //DataSource for Master Table
                mCommandText.Append(" SELECT empinfo.emp_name as Employee_Name,empinfo.emp_code as Code, empinfo.ticket_no as Ticket_Num,");
                mCommandText.Append(" empinfo.emp_t_code as Employee_Code,empinfo.br_code as Branch,empinfo.dept as Department,");
                // Only rows with checker='Y' and EmpStatus 'A' qualify.
                mCommandText.Append(" empinfo.gr_code as Grade from empinfo where empinfo.checker='Y' and empinfo.EmpStatus='A' ");
                // Any employee with at least one ShiftRosterAssign row is excluded, leaving those
                // with no roster assignment at all.
                mCommandText.Append(" and empinfo.emp_code not in ( select distinct emp_code from ShiftRosterAssign ) ");
                // Filteration by Filters
                if (mfilter != "")
                {
                    // " And " is added before the filter unless its first three characters, after
                    // trimming and lowercasing, are "and". Example: "empinfo.dept='HR'" becomes "
                    // And empinfo.dept='HR'", while " AND empinfo.br_code=2" is appended
                    // unchanged.
                    if (mfilter.Trim().Substring(0, 3).ToLower() != "and")
                    {
                        mCommandText.Append(" And ");
                    }
                    mCommandText.Append(mfilter);
                }
                // Filteration for Permissible User - HR Hierarchy 
                if (SearchData.isEmployee == 0)
                {
                    if (mGlobalFunPage.Session["RestrictALL"] != null && mGlobalFunPage.Session["AllowALL"] != null)
                    {
                        mCommandText.Append(" And ");
                        // Both session values are inserted as raw SQL conditions joined with And,
                        // so each one must be a complete predicate.
                        mCommandText.Append(Convert.ToString(mGlobalFunPage.Session["RestrictALL"]));
                        mCommandText.Append(" And ");
                        mCommandText.Append(Convert.ToString(mGlobalFunPage.Session["AllowALL"]));
                    }
                }

                // ORDER BY has to come last, because every earlier step appends conditions to the
                // WHERE clause.
                mCommandText.Append(" order by empinfo.emp_code asc");

                mSqlDataSource.SelectCommand = mCommandText.ToString();
                mSqlDataSource.ProviderName = mDBHelper.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                mDBHelper.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception expErr)
            {
                GlobalFunctions.gException = expErr;
            }
        }

        // Roster list Without RosterDef action by user
        public static void RostersWithRosterDef(ref int Colpos, ref SqlDataSource mSqlDataSource, string mProvider)
        {
            Colpos = 1;
            System.Text.StringBuilder mCommandText = new System.Text.StringBuilder();
            IDatabase mDBHelper = GalroNor.CreateFactory(mProvider);
            try
            {
                mCommandText.Append(" Select RosterId as Roster_Id, RosterName, RosterDesc From ShiftRosterMaster ");
                // Only rosters with no ShiftRosterDef rows are returned; once a roster gets a
                // definition, it drops out of this list.
                mCommandText.Append(" where RosterId not in ( select distinct RosterId from ShiftRosterDef ) ");
                mCommandText.Append(" Order By RosterName ");

                mSqlDataSource.SelectCommand = mCommandText.ToString();
                mSqlDataSource.ProviderName = mDBHelper.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                mDBHelper.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception expErr)
            {
                GlobalFunctions.gException = expErr;
            }
        }

        // Work Flow, Questionnaire Answer and Survey - Employee List [Modules: Training, Exit Request, Employee Confirmation]
        public static void QASEmployee(ref int Colpos, ref SqlDataSource mSqlDataSource,
            string mfilter, int mWorkModule_ID, string mProvider, string Status = null)
        {

            System.Text.StringBuilder mCommandText = new System.Text.StringBuilder();
            Colpos = 1;
            // This Page instance is used only for its Session property in the hierarchy step
            // below.
            Page mGlobalFunPage = new Page();

            IDatabase mDBHelper = GalroNor.CreateFactory(mProvider);

            try
            {
                //DataSource for Master Table
                mCommandText.Append(" SELECT DISTINCT empinfo.emp_name as Employee_Name,empinfo.emp_code as Code, empinfo.ticket_no as Ticket_Num,");
                mCommandText.Append(" empinfo.emp_t_code as Employee_Code,empinfo.br_code as Branch,empinfo.dept as Department,");
                mCommandText.Append(" empinfo.gr_code as Grade from empinfo ");

                // The module id decides which transaction table the employee must appear in. Each
                // branch ends its FROM part with WHERE 1=1, so every later condition can start
                // with And.
                if (mWorkModule_ID == 2)
                {
                    // Courses
                    mCommandText.Append(" INNER JOIN TrainingTrans ");
                    mCommandText.Append(" ON empinfo.emp_code = TrainingTrans.emp_code ");
                    mCommandText.Append(" WHERE 1=1 ");
                    // Status is passed to GetEmpStatsuFilter and its text is appended right after
                    // WHERE 1=1; only the training and exit branches apply it.
                    mCommandText.Append(GetEmpStatsuFilter(Status));
                }
                else if (mWorkModule_ID == 7 || mWorkModule_ID == WorkModule_ID_ExitClearance)
                {
                    // 7: Exit Request , 22: Exit Clearance
                    mCommandText.Append(" INNER JOIN EmpExitReq ");
                    mCommandText.Append(" ON empinfo.emp_code = EmpExitReq.emp_code ");
                    mCommandText.Append(" WHERE 1=1 ");
                    mCommandText.Append(GetEmpStatsuFilter(Status));
                }
                else if (mWorkModule_ID == WorkModule_ID_ConfirmationRequest)
                {
                    // Confirmation Request
                    mCommandText.Append(" INNER JOIN ConfRequestTrans ");
                    mCommandText.Append(" ON empinfo.emp_code = ConfRequestTrans.emp_code ");
                    // The confirmation and leave branches apply no status filter and list everyone
                    // with a matching transaction.
                    mCommandText.Append(" WHERE 1=1 ");
                }
                else if (mWorkModule_ID == 1)
                {
                    // Leave Result
                    mCommandText.Append(" INNER JOIN LeaveTrans ");
                    mCommandText.Append(" ON empinfo.emp_code = LeaveTrans.emp_code ");
                    mCommandText.Append(" WHERE 1=1 ");
                }
                else if (mWorkModule_ID == WorkModule_ID_Survey)
                {
                    // Survey
                    mCommandText.Append(" INNER JOIN EmpAnswer ");
                    mCommandText.Append(" ON empinfo.emp_code = EmpAnswer.emp_code ");
                    mCommandText.Append(" WHERE 1=1 ");
                    // Survey answers are limited to question sheets whose WorkModule_ID equals
                    // WorkModule_ID_Survey; the constant is written into the text, so no ? marker
                    // is added.
                    mCommandText.Append(" AND EmpAnswer.Qsheet_id IN ");
                    mCommandText.Append(" (SELECT Qsheet_id FROM QuestionSheet WHERE WorkModule_ID = ");
                    mCommandText.Append(WorkModule_ID_Survey);
                    mCommandText.Append(") ");
                }
                else
                {
                    // For any other module id, no join is made and only employees with EmpStatus
                    // 'A' are listed; the join branches above add no EmpStatus test of their own.
                    mCommandText.Append(" WHERE 1=1  and empinfo.EmpStatus='A'  ");
                }

                // Filteration by Filters
                if (mfilter != "")
                {
                    // Uses the same leading-And rule as the other filtered lists.
                    if (mfilter.Trim().Substring(0, 3).ToLower() != "and")
                    {
                        mCommandText.Append(" And ");
                    }
                    mCommandText.Append(mfilter);
                }
                // Filteration for Permissible User - HR Hierarchy 
                if (SearchData.isEmployee == 0)
                {
                    if (mGlobalFunPage.Session["RestrictALL"] != null && mGlobalFunPage.Session["AllowALL"] != null)
                    {
                        mCommandText.Append(" And ");
                        mCommandText.Append(Convert.ToString(mGlobalFunPage.Session["RestrictALL"]));
                        mCommandText.Append(" And ");
                        mCommandText.Append(Convert.ToString(mGlobalFunPage.Session["AllowALL"]));
                    }
                }

                // The SetEmpCheckerFilter text is placed after all caller and session conditions,
                // inside the WHERE clause and just before ORDER BY.
                mCommandText.Append(GlobalFunctions.SetEmpCheckerFilter("empinfo"));
                mCommandText.Append(" ORDER BY empinfo.emp_code asc");

                mSqlDataSource.SelectCommand = mCommandText.ToString();
                mSqlDataSource.ProviderName = mDBHelper.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                mDBHelper.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception expErr)
            {
                GlobalFunctions.gException = expErr;
            }
        }

        // Work Flow, Questionnaire Answer and Survey - Employee List [, Modules: Exit Clearance]
        public static void ECQASEmployee(ref int Colpos, ref SqlDataSource mSqlDataSource,
            string mfilter, int mWorkModule_ID, string mProvider, string Status = null)
        {

            System.Text.StringBuilder mCommandText = new System.Text.StringBuilder();
            Colpos = 1;
            Page mGlobalFunPage = new Page();

            IDatabase mDBHelper = GalroNor.CreateFactory(mProvider);

            try
            {
                //DataSource for Master Table
                mCommandText.Append(" SELECT DISTINCT empinfo.emp_name as Employee_Name,empinfo.emp_code as Code, empinfo.ticket_no as Ticket_Num,");
                mCommandText.Append(" empinfo.emp_t_code as Employee_Code,empinfo.br_code as Branch,empinfo.dept as Department,");
                mCommandText.Append(" empinfo.gr_code as Grade from empinfo ");

                // The workflow log is matched on the exit request's SrNo as App_ID, on module 22
                // and on the same employee, so only requests with a logged step for that module
                // appear.
                mCommandText.Append(" INNER JOIN empexitreq  ON empexitreq.emp_code=empinfo.emp_code");
                mCommandText.Append(" INNER JOIN WorkFlow_Log  ON WorkFlow_Log.App_ID = empexitreq.SrNo  And WorkFlow_Log.workmodule_ID= 22");
                mCommandText.Append(" AND empinfo.Emp_code = WorkFlow_Log.Emp_code");
                // Only requests with ApproveFlag=1 and IsRevoke=0 qualify; DISTINCT collapses the
                // several log rows that one request can have.
                mCommandText.Append(" WHERE 1=1 And empexitreq.ApproveFlag=1 AND IsRevoke=0  ");

                // Filteration by Filters
                if (mfilter != "")
                {
                    if (mfilter.Trim().Substring(0, 3).ToLower() != "and")
                    {
                        mCommandText.Append(" And ");
                    }
                    mCommandText.Append(mfilter);
                }
                // Filteration for Permissible User - HR Hierarchy 
                if (SearchData.isEmployee == 0)
                {
                    if (mGlobalFunPage.Session["RestrictALL"] != null && mGlobalFunPage.Session["AllowALL"] != null)
                    {
                        mCommandText.Append(" And ");
                        mCommandText.Append(Convert.ToString(mGlobalFunPage.Session["RestrictALL"]));
                        mCommandText.Append(" And ");
                        mCommandText.Append(Convert.ToString(mGlobalFunPage.Session["AllowALL"]));
                    }
                }

                mCommandText.Append(GlobalFunctions.SetEmpCheckerFilter("empinfo"));
                mCommandText.Append(" ORDER BY empinfo.emp_code asc");

                mSqlDataSource.SelectCommand = mCommandText.ToString();
                mSqlDataSource.ProviderName = mDBHelper.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                mDBHelper.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception expErr)
            {
                GlobalFunctions.gException = expErr;
            }
        }

        // Work Flow, Questionnaire Answer and Survey - Approver List [Modules: Training, Exit Request, Employee Confirmation]
        public static void QASApprover(ref int Colpos, ref SqlDataSource mSqlDataSource,
            string mfilter, int mEmp_Code, int mWorkModule_ID, string mProvider)
        {

            System.Text.StringBuilder mCommandText = new System.Text.StringBuilder();
            Colpos = 1;
            Page mGlobalFunPage = new Page();

            IDatabase mDBHelper = GalroNor.CreateFactory(mProvider);

            try
            {
                //DataSource for Master Table
                mCommandText.Append(" SELECT DISTINCT empinfo.emp_name as Employee_Name,empinfo.emp_code as Code, empinfo.ticket_no as Ticket_Num,");
                mCommandText.Append(" empinfo.emp_t_code as Employee_Code,empinfo.br_code as Branch,empinfo.dept as Department,");
                mCommandText.Append(" empinfo.gr_code as Grade ");

                // Exit modules read WorkFlowEmpInfo and match the log on Apr_Emp_Code_Actual,
                // while all other modules read WorkFlow_EmpInfo and match on Apr_Emp_Code; both
                // forms carry the same two markers in the same order.
                if (mWorkModule_ID == 7 || mWorkModule_ID == WorkModule_ID_ExitClearance)
                {
                    // In Employee Exit Request
                    mCommandText.Append(" FROM empinfo INNER JOIN WorkFlowEmpInfo ");
                    mCommandText.Append(" ON empinfo.emp_code = WorkFlowEmpInfo.Apr_Emp_Code INNER JOIN WorkFlow_Rule ");
                    mCommandText.Append(" ON WorkFlowEmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id INNER JOIN WorkFlow_log ");
                    mCommandText.Append(" ON WorkFlow_Rule.WorkModule_ID = WorkFlow_log.WorkModule_ID ");
                    mCommandText.Append(" AND WorkFlowEmpInfo.Apr_Emp_Code = WorkFlow_log.Apr_Emp_Code_Actual ");
                    mCommandText.Append(" WHERE WorkFlow_Rule.WorkModule_ID = ? AND WorkFlowEmpInfo.Emp_Code = ? ");
                    // Approval level 1 is excluded, so only approvers at other levels are listed.
                    mCommandText.Append(" AND WorkFlowEmpInfo.Apr_Level_Id <> 1 ");
                    mCommandText.Append(" AND (WorkFlow_Log.QSheet_Id IS NOT NULL OR WorkFlow_Log.QSheet_Id <> 0) ");
                }
                else
                {
                    mCommandText.Append(" FROM empinfo INNER JOIN WorkFlow_EmpInfo ");
                    mCommandText.Append(" ON empinfo.emp_code = WorkFlow_EmpInfo.Apr_Emp_Code INNER JOIN WorkFlow_Rule ");
                    mCommandText.Append(" ON WorkFlow_EmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id INNER JOIN WorkFlow_log ");
                    mCommandText.Append(" ON WorkFlow_Rule.WorkModule_ID = WorkFlow_log.WorkModule_ID ");
                    mCommandText.Append(" AND WorkFlow_EmpInfo.Apr_Emp_Code = WorkFlow_log.Apr_Emp_Code ");
                    mCommandText.Append(" WHERE WorkFlow_Rule.WorkModule_ID = ? AND WorkFlow_EmpInfo.Emp_Code = ? ");
                    mCommandText.Append(" AND WorkFlow_EmpInfo.Apr_Level_Id <> 1 ");
                    mCommandText.Append(" AND (WorkFlow_Log.QSheet_Id IS NOT NULL OR WorkFlow_Log.QSheet_Id <> 0) ");
                }

                // Filteration by Filters
                if (mfilter != "")
                {
                    if (mfilter.Trim().Substring(0, 3).ToLower() != "and")
                    {
                        mCommandText.Append(" And ");
                    }
                    mCommandText.Append(mfilter);
                }
                // Filteration for Permissible User - HR Hierarchy 
                if (SearchData.isEmployee == 0)
                {
                    if (mGlobalFunPage.Session["RestrictALL"] != null && mGlobalFunPage.Session["AllowALL"] != null)
                    {
                        mCommandText.Append(" And ");
                        mCommandText.Append(Convert.ToString(mGlobalFunPage.Session["RestrictALL"]));
                        mCommandText.Append(" And ");
                        mCommandText.Append(Convert.ToString(mGlobalFunPage.Session["AllowALL"]));
                    }
                }

                mCommandText.Append(GlobalFunctions.SetEmpCheckerFilter("empinfo"));
                mCommandText.Append(" order by empinfo.emp_code asc");

                // Parameters are added after the text is complete, in marker order: WorkModule_ID
                // fills the first ? and Emp_Code the second.
                mSqlDataSource.SelectParameters.Clear();
                mSqlDataSource.SelectParameters.Add("@WorkModule_ID", DbType.Int32, Convert.ToString(mWorkModule_ID));
                mSqlDataSource.SelectParameters.Add("@Emp_Code", DbType.Int32, Convert.ToString(mEmp_Code));

                mSqlDataSource.SelectCommand = mCommandText.ToString();
                mSqlDataSource.ProviderName = mDBHelper.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                mDBHelper.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception expErr)
            {
                GlobalFunctions.gException = expErr;
            }
        }

        // Questionnaire Answer training sheets
        public static void QASTrainingSheet(ref int Colpos, ref SqlDataSource mSqlDataSource,
            string mfilter, int mEmp_Code, string mProvider)
        {

            string mFilterFromDate = string.Empty;
            System.Text.StringBuilder mCommandText = null;
            Page mGlobalFunPage = new Page();
            IDatabase mDBHelper = GalroNor.CreateFactory(mProvider);
            Colpos = 1;

            // The from-date setting is read before the try block, so an exception here reaches the
            // caller instead of gException.
            PayslipUserSetUp mPayslipUserSetUp = new PayslipUserSetUp();
            mFilterFromDate = mPayslipUserSetUp.getWebDataFilter("TrainingWebDataFilter", "TrainingDtFilter");

            try
            {
                // Parameters are cleared first so the markers below bind only to this call's
                // values, in the order they are added.
                mSqlDataSource.SelectParameters.Clear();
                mCommandText = new System.Text.StringBuilder();

                mCommandText.Append(" SELECT TRAININGTRANS.TT_ID, TRAININGTRANS.QSheet_id, TRAININGTRANS.emp_code, empinfo.emp_t_code EmpCode, ");
                mCommandText.Append(" empinfo.emp_name EmpName, TR_NAME Title,TR_DAYS Duration,TR_STARTDATE StartDate, TR_ENDDATE EndDate,");
                mCommandText.Append(" TR_REGDATE RegDate,TR_STATUS Status,TR_CONDUCTEDBY ContactPerson, ");
                mCommandText.Append(" TT_ATTENDED Attended,TR_ID, TT_INVDATE, TT_WILLING,TT_WILLING_EMP ");
                mCommandText.Append(" FROM TRAININGMAST INNER JOIN TRAININGTRANS ");
                mCommandText.Append(" ON TRAININGMAST.TR_ID=TRAININGTRANS.TT_TR_ID INNER JOIN empinfo ");
                mCommandText.Append(" ON  TRAININGTRANS.emp_code = empinfo.emp_code ");
                // Only training records for the given employee that are linked to a question sheet
                // (QSheet_id not null) are returned.
                mCommandText.Append(" WHERE TRAININGTRANS.QSheet_id IS NOT NULL AND TRAININGTRANS.EMP_CODE = ? ");

                // Login Employee
                mSqlDataSource.SelectParameters.Add("@Emp_Code", DbType.Int32, Convert.ToString(mEmp_Code));

                // Filteration by web data filter settings
                if (mFilterFromDate.Trim() != string.Empty)
                {
                    // An empty setting skips the date limit; otherwise trainings that start
                    // earlier are hidden. Example: with a configured date D, a course starting on
                    // D is kept and one starting the day before D is dropped.
                    mCommandText.Append(" And TR_STARTDATE >= ? ");
                    // This parameter is added second to match the second ? in the text; the
                    // setting string is passed with DbType.Date for conversion.
                    mSqlDataSource.SelectParameters.Add("@FilterFromDate", DbType.Date, Convert.ToString(mFilterFromDate));
                }

                // Filteration by custom filters
                if (mfilter.Trim() != string.Empty)
                {
                    // Because the filter is trimmed before the empty check, a whitespace-only
                    // filter counts as empty here; otherwise the usual leading-And rule applies.
                    if (mfilter.Trim().Substring(0, 3).ToLower() != "and")
                    {
                        mCommandText.Append(" And ");
                    }
                    mCommandText.Append(mfilter);
                }
                // Filteration for Permissible User - HR Hierarchy 
                if (SearchData.isEmployee == 0)
                {
                    if (mGlobalFunPage.Session["RestrictALL"] != null && mGlobalFunPage.Session["AllowALL"] != null)
                    {
                        mCommandText.Append(" And ");
                        mCommandText.Append(Convert.ToString(mGlobalFunPage.Session["RestrictALL"]));
                        mCommandText.Append(" And ");
                        mCommandText.Append(Convert.ToString(mGlobalFunPage.Session["AllowALL"]));
                    }
                }

                mCommandText.Append(GlobalFunctions.SetEmpCheckerFilter("empinfo"));
                // Trainings are listed newest first, by start date.
                mCommandText.Append(" Order by TR_STARTDATE desc ");

                mSqlDataSource.SelectCommand = mCommandText.ToString();
                mSqlDataSource.ProviderName = mDBHelper.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                mDBHelper.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception expErr)
            {
                GlobalFunctions.gException = expErr;
            }
        }

        // Questionnaire Answer confirmation request sheets
        public static void QASConfirmationSheet(ref int Colpos, ref SqlDataSource mSqlDataSource,
            string mfilter, int mEmp_Code, int mApr_Emp_Code, string reqMode, string mWorkModule_Id, string mProvider)
        {

            System.Text.StringBuilder mCommandText = null;
            Page mGlobalFunPage = new Page();
            IDatabase mDBHelper = GalroNor.CreateFactory(mProvider);
            Colpos = 1;

            try
            {
                mSqlDataSource.SelectParameters.Clear();
                mCommandText = new System.Text.StringBuilder();

                // reqMode shapes the query in three places: the QSheet_Id column, the Status
                // column and the WHERE clause. Under "emp" these are the unqualified QSheet_Id and
                // AppStatus; under "apr" they are Workflow_Log.QSheet_Id and
                // Workflow_Log.Action_ID. The aliases keep the output column names the same in
                // both modes.
                mCommandText.Append(" SELECT TransNo, ");
                if (reqMode == "emp")
                {
                    mCommandText.Append(" QSheet_Id, ");
                }
                else if (reqMode == "apr")
                {
                    mCommandText.Append(" Workflow_Log.QSheet_Id, ");
                }

                mCommandText.Append(" empinfo.emp_code, empinfo.emp_t_code EmpCode, empinfo.emp_name EmpName, AppDate,  ");
                mCommandText.Append(" ConfReqDate ConfirmationDate, ref_emp_code, empinfoAppr.emp_t_code emp_t_code1, empinfoAppr.emp_name emp_name1, ");
                mCommandText.Append(" ExtConfDate ExtendedConfirmationDate, Remark, ");
                if (reqMode == "emp")
                {
                    mCommandText.Append(" AppStatus Status, ");
                }
                else if (reqMode == "apr")
                {
                    mCommandText.Append(" Workflow_Log.Action_ID Status, ");
                }
                mCommandText.Append(" IsEditable,  Appr_emp_code, Appr_Remark, Appr_Date ");

                mCommandText.Append(" FROM ConfRequestTrans INNER JOIN empinfo ");
                // The LEFT JOIN keeps requests whose ref_emp_code matches no employee, with
                // emp_t_code1 and emp_name1 returned as null; the second copy of empinfo is
                // aliased empinfoAppr so both copies can be referenced.
                mCommandText.Append(" ON ConfRequestTrans.emp_code = empinfo.emp_code LEFT JOIN empinfo empinfoAppr ");
                mCommandText.Append(" ON ConfRequestTrans.ref_emp_code = empinfoAppr.emp_code ");

                if (reqMode == "emp")
                {
                    // Employee mode shows the given employee's own requests that have a question
                    // sheet, with a single marker bound to mEmp_Code.
                    mCommandText.Append(" WHERE QSheet_Id IS NOT NULL AND empinfo.emp_code = ? ");

                    // Login Employee
                    mSqlDataSource.SelectParameters.Add("@Emp_Code", DbType.Int32, Convert.ToString(mEmp_Code));
                }
                else if (reqMode == "apr")
                {

                    // The Workflow_Log join is appended after the LEFT JOIN and before WHERE,
                    // which keeps the FROM clause valid.
                    mCommandText.Append(" INNER JOIN Workflow_Log ON ");
                    mCommandText.Append(" ConfRequestTrans.TransNo = Workflow_Log.App_Id ");
                    mCommandText.Append(" WHERE Workflow_Log.QSheet_Id IS NOT NULL AND Workflow_Log.emp_code = ? ");
                    // The three markers are in the order employee, approver, module, and the Add
                    // calls below follow that order; mWorkModule_Id is already a string and is
                    // passed unchanged.
                    mCommandText.Append(" AND Workflow_Log.Apr_Emp_Code = ? AND Workflow_Log.WorkModule_Id = ? ");
                    mSqlDataSource.SelectParameters.Add("@Emp_Code", DbType.Int32, Convert.ToString(mEmp_Code));
                    mSqlDataSource.SelectParameters.Add("@Apr_Emp_Code", DbType.Int32, Convert.ToString(mApr_Emp_Code));
                    mSqlDataSource.SelectParameters.Add("@WorkModule_Id", DbType.Int32, mWorkModule_Id);
                }

                // Filteration by custom filters
                if (mfilter.Trim() != string.Empty)
                {
                    // A whitespace-only filter is treated as empty; any other filter gets the
                    // leading-And rule.
                    if (mfilter.Trim().Substring(0, 3).ToLower() != "and")
                    {
                        mCommandText.Append(" And ");
                    }
                    mCommandText.Append(mfilter);
                }
                // Filteration for Permissible User - HR Hierarchy 
                if (SearchData.isEmployee == 0)
                {
                    if (mGlobalFunPage.Session["RestrictALL"] != null && mGlobalFunPage.Session["AllowALL"] != null)
                    {
                        mCommandText.Append(" And ");
                        mCommandText.Append(Convert.ToString(mGlobalFunPage.Session["RestrictALL"]));
                        mCommandText.Append(" And ");
                        mCommandText.Append(Convert.ToString(mGlobalFunPage.Session["AllowALL"]));
                    }
                }

                mCommandText.Append(GlobalFunctions.SetEmpCheckerFilter("empinfo"));
                // Requests are listed with the latest confirmation dates first.
                mCommandText.Append(" ORDER BY ConfReqDate DESC ");

                mSqlDataSource.SelectCommand = mCommandText.ToString();
                mSqlDataSource.ProviderName = mDBHelper.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                mDBHelper.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception expErr)
            {
                GlobalFunctions.gException = expErr;
            }
        }
    }
}
