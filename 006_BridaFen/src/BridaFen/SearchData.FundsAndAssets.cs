/*
 * Builds the SELECT statements behind employee, travel, tour, appraisal, training, attendance,
 * asset and fund lookups, and loads each into an ASP.NET SqlDataSource that the caller passes by
 * reference. Each method follows the same steps: create an IDatabase from the provider string,
 * build SQL text in a StringBuilder, bind any positional "?" parameters, set SelectCommand,
 * ProviderName and ConnectionString, then hand the data source to GetSqlDataSource. Several
 * employee queries also append row-restriction clauses taken from the RestrictALL and AllowALL
 * session values. Failures inside the try are stored in GlobalFunctions.gException instead of
 * being thrown. GetEmpCodeFromPeriod instead runs its query directly and returns a comma-separated
 * emp_code list.
 */
using System;
using PelriZa;
using PelriZa.Interface;
using System.Data;
using System.Data.OleDb;
using System.Web;
using WebConnection;
using System.Web.UI.WebControls;
using TorriTix;
using System.Linq;

namespace BridaFen
{
    public partial class SearchData
    {

        /// <summary>
        /// Lists the travel types (name and ID) that OthExpenseAssign links to the expense group of
        /// the employee whose emp_code is EmpCode, using a subquery so that each type appears once
        /// however many assignments match.
        /// </summary>
        public static void ShowTravelTypeForEmp(ref int Colpos, ref System.Web.UI.WebControls.SqlDataSource mSqlDataSource, string mProvider, string EmpCode)
        {
            System.Text.StringBuilder mSqlStr = new System.Text.StringBuilder();
            string strSql = "";
            // Colpos is set to 1 on every call. The factory is created outside the try, so an
            // exception there propagates to the caller instead of reaching gException.
            Colpos = 1;

            System.Web.UI.Page mPage = new System.Web.UI.Page();

            PelriZa.Interface.IDatabase objDb = PelriZa.Factory.GalroNor.CreateFactory(mProvider);

            try
            {
                mSqlStr.Append(" SELECT TravelType,TravelTypeID ");
                mSqlStr.Append(" FROM TravelTypeMaster ");                
                mSqlStr.Append(" WHERE TravelTypeMaster.TravelTypeID IN( ");
                mSqlStr.Append(" SELECT distinct othExpenseAssign.TravelTypeID ");
                mSqlStr.Append(" FROM OthExpenseAssign ");
                mSqlStr.Append(" INNER JOIN EmpUserLogin ON EmpUserLogin.ExpenseGroupID = othExpenseAssign.ExpenseGroupID ");
                mSqlStr.Append(" WHERE EmpUserLogin.emp_code = ?) ");
                // Parameters left on the data source by an earlier query are cleared first, so
                // only this query's single value is bound.
                mSqlDataSource.SelectParameters.Clear();               
                // The OLE DB style "?" placeholder is positional, so the parameter name is a label
                // only. The string EmpCode is declared as Int32 and converted when the select
                // runs.
                mSqlDataSource.SelectParameters.Add("@EmpCode", System.TypeCode.Int32, EmpCode);
                mSqlDataSource.SelectCommand = mSqlStr.ToString();
                mSqlDataSource.ProviderName = objDb.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                objDb.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception ex)
            {
                // The method still returns normally, so the caller can only detect the failure by
                // reading GlobalFunctions.gException.
                GlobalFunctions.gException = ex;
            }
        }

        /// <summary>
        /// Lists fences by name with their IDs, leaving out rows whose ReqStatus is 3. "WHERE 1=1"
        /// lets each following condition start with "and".
        /// </summary>
        public static void FenceDetails(ref int Colpos, ref System.Web.UI.WebControls.SqlDataSource mSqlDataSource, string mProvider)
        {
            System.Text.StringBuilder mSqlStr = new System.Text.StringBuilder();
            Colpos = 1;

            System.Web.UI.Page mPage = new System.Web.UI.Page();

            PelriZa.Interface.IDatabase objDb = PelriZa.Factory.GalroNor.CreateFactory(mProvider);

            try
            {
                mSqlStr.Append(" SELECT FenceName, FenceID FROM FenceMaster WHERE 1=1 ");
                mSqlStr.Append(" and ReqStatus <> 3 ");
                mSqlStr.Append(" ORDER BY FenceName ");
                // This query has no placeholders, and SelectParameters is not cleared here, so any
                // parameters already on the data source stay in place.
                mSqlDataSource.SelectCommand = mSqlStr.ToString();
                mSqlDataSource.ProviderName = objDb.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                objDb.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
            }
        }

        /// <summary>
        /// Lists the question sheets (title as Title, Qsheet_id as ID) for one work module that
        /// contain at least one question of the given category.
        /// </summary>
        public static void AllQASTitle(ref int Colpos, ref System.Web.UI.WebControls.SqlDataSource mSqlDataSource, string mProvider, string ModuleID, string CategoryID)
        {
            System.Text.StringBuilder mSqlStr = new System.Text.StringBuilder();
            Colpos = 1;

            System.Web.UI.Page mPage = new System.Web.UI.Page();

            PelriZa.Interface.IDatabase objDb = PelriZa.Factory.GalroNor.CreateFactory(mProvider);

            try
            {
                // DISTINCT is needed because the joins through QuestionSheetDef produce one row
                // per question on a sheet, while only one row per sheet is wanted.
                mSqlStr.Append(" SELECT Distinct Qtitle Title, QuestionSheet.Qsheet_id ID ");
                mSqlStr.Append(" FROM QuestionSheet ");
                mSqlStr.Append(" INNER JOIN QuestionSheetDef  ON QuestionSheet.Qsheet_id=QuestionSheetDef.Qsheet_id ");
                mSqlStr.Append(" INNER JOIN QuestionBank  ON  QuestionSheetDef.Que_ID=QuestionBank.Que_ID ");
                mSqlStr.Append(" WHERE QueCategoryID = ? AND QuestionSheet.WorkModule_ID = ? ");
                mSqlDataSource.SelectParameters.Clear();             
                // CategoryID is bound before ModuleID because the placeholders appear in that
                // order in the WHERE clause, even though the method takes ModuleID first. Swapping
                // these lines would swap the values.
                mSqlDataSource.SelectParameters.Add("@CategoryID", System.TypeCode.Int32, CategoryID);
                mSqlDataSource.SelectParameters.Add("@ModuleID", System.TypeCode.Int32, ModuleID);
                mSqlDataSource.SelectCommand = mSqlStr.ToString();
                mSqlDataSource.ProviderName = objDb.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                objDb.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
            }
        }

        /// <summary>
        /// Lists employees with checker 'Y' whose grade appears in col_mast, filtered by status, by
        /// a caller-supplied condition and, for ordinary users, by the session restrictions. The
        /// result is ordered by emp_code.
        /// </summary>
        public static void ExpSelectedPeriodEmpMaster(ref int Colpos, ref System.Web.UI.WebControls.SqlDataSource mSqlDataSource, string mfilter, string mProvider, string Status)
        {
            System.Text.StringBuilder mSqlStr = new System.Text.StringBuilder();
            Colpos = 1;

            System.Web.UI.Page mPage = new System.Web.UI.Page();

            PelriZa.Interface.IDatabase objDb = PelriZa.Factory.GalroNor.CreateFactory(mProvider);

            try
            {
                mSqlStr.Append(" select empinfo.emp_name as Employee_Name,empinfo.emp_code as Code, empinfo.ticket_no as Ticket_Num, ");
                mSqlStr.Append(" empinfo.emp_t_code as Employee_Code,empinfo.br_code as Branch,empinfo.dept as Department, ");
                // The inner join to the distinct gr_code values of col_mast keeps only employees
                // whose grade has at least one col_mast row, without duplicating employees when a
                // grade has many rows.
                mSqlStr.Append(" empinfo.gr_code as Grade from empinfo inner join ( select distinct gr_code from col_mast )t ");
                mSqlStr.Append(" on empinfo.gr_code=t.gr_code where empinfo.checker='Y' ");
                // Whatever text GetEmpStatsuFilter returns for Status is appended directly after
                // the checker condition.
                mSqlStr.Append(GetEmpStatsuFilter(Status));
                // A non-empty mfilter gets " And " prepended unless its trimmed text already
                // starts with "and" in any case. For example, "empinfo.dept='HR'" becomes " And
                // empinfo.dept='HR'", while " AND x=1" is kept as is. A trimmed filter shorter
                // than three characters makes Substring throw, and a null filter fails on Trim;
                // both end in the catch.
                if (mfilter != "")
                {
                    if (mfilter.Trim().Substring(0, 3).ToLower() != "and")
                    {
                        mSqlStr.Append(" And ");
                    }
                    mSqlStr.Append(mfilter);
                }
                // Val turns a missing or non-numeric PayrollUser value into 0. The restrictions
                // therefore apply when that value is absent or zero and isEmployee is 0. Both
                // session entries must be present, and they are appended as " And <RestrictALL>
                // And <AllowALL>".
                if (Microsoft.VisualBasic.Conversion.Val(Convert.ToString(mPage.Session["PayrollUser"])) == 0 && isEmployee == 0)
                {
                    if (mPage.Session["RestrictALL"] != null && mPage.Session["AllowALL"] != null)
                    {
                        mSqlStr.Append(" And ");
                        mSqlStr.Append(Convert.ToString(mPage.Session["RestrictALL"]));
                        mSqlStr.Append(" And ");
                        mSqlStr.Append(Convert.ToString(mPage.Session["AllowALL"]));
                    }
                }
                // The ORDER BY must be the last thing appended, after every optional condition.
                mSqlStr.Append(" order by empinfo.emp_code asc");
                mSqlDataSource.SelectCommand = mSqlStr.ToString();
                mSqlDataSource.ProviderName = objDb.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                objDb.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
            }
        }

        /// <summary>
        /// Lists active employees (checker 'Y', EmpStatus 'A') whose webusergroupids text contains
        /// "3", optionally with email and mobile columns, and optionally excluding a set of
        /// emp_codes.
        /// </summary>
        public static void GetHREmployees(ref int Colpos, ref System.Web.UI.WebControls.SqlDataSource mSqlDataSource, string mProvider, string FilterCondtion, bool ShowEmail = false)
        {
            System.Text.StringBuilder mSqlStr = new System.Text.StringBuilder();
            System.Web.UI.Page mPage = new System.Web.UI.Page();

            PelriZa.Interface.IDatabase objDb = PelriZa.Factory.GalroNor.CreateFactory(mProvider);

            Colpos = 1;
            try
            {
                mSqlStr.Append(" SELECT empinfo.emp_name as Employee_Name,empinfo.emp_code as Code, empinfo.ticket_no as Ticket_Num, ");
                mSqlStr.Append(" empinfo.emp_t_code as Employee_Code,empinfo.br_code as Branch,empinfo.dept as Department, ");
                mSqlStr.Append(" empinfo.gr_code as Grade ");
                // The extra columns must go in before the FROM clause, which is why this check
                // comes between the column list and the table.
                if(ShowEmail)
                {
                    mSqlStr.Append(", empinfo.Email, empinfo.mob_tel As Mobile");
                }
                mSqlStr.Append(" from empinfo where empinfo.checker='Y'  AND EmpInfo.EmpStatus='A' and ");
                // LIKE '%3%' is a substring match on the stored text, not an exact comparison
                // against a single group ID.
                mSqlStr.Append(" (webusergroupids like '%3%' ) ");
                // FilterCondtion is spliced into NOT IN(...) unchanged, so it must be a
                // comma-separated list of emp_code values, such as the string GetEmpCodeFromPeriod
                // returns. An empty string skips the exclusion.
                if (FilterCondtion != "")
                {
                    mSqlStr.Append("and empinfo.emp_code not in(");
                    mSqlStr.Append(FilterCondtion);
                    mSqlStr.Append(")");
                }
                mSqlDataSource.SelectCommand = mSqlStr.ToString();
                mSqlDataSource.ProviderName = objDb.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                objDb.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
            }
        }

        /// <summary>
        /// Lists tours (code, ID, date range, remark) from TourMaster, newest TourId first. The
        /// rows are chosen by the combination of mFilterCond and IsReportCal.
        /// </summary>
        public static void ShowTourMode(ref int Colpos, ref System.Web.UI.WebControls.SqlDataSource mSqlDataSource, int pEmpCode, string mProvider, bool IsReportCal = false , string mFilterCond = "")
        {
            System.Text.StringBuilder mSqlStr = new System.Text.StringBuilder();
            string strSql = "";
            Colpos = 1;

            System.Web.UI.Page mPage = new System.Web.UI.Page();

            PelriZa.Interface.IDatabase objDb = PelriZa.Factory.GalroNor.CreateFactory(mProvider);

            try
            {
                mSqlStr.Append("SELECT  TourCode as \"Tour Code\", TourId, ");
                mSqlStr.Append("FromDt \"From Date\", ToDt \"To Date\", Remark ");
                mSqlStr.Append(" FROM TourMaster ");
                // There are four cases. With no filter and not a report, only pEmpCode's tours
                // that are not completed (IsCompleted not 1, or null) are shown. With a filter and
                // a report, all tours of the listed emp_codes are shown. With a filter and not a
                // report, every tour of pEmpCode is shown and the filter text is not used. With no
                // filter and a report, no WHERE is written and every tour is returned.
                if (mFilterCond == "" && !IsReportCal)
                {
                    mSqlStr.Append(" WHERE (IsCompleted <> 1 OR IsCompleted is null) AND emp_code = ");
                    // pEmpCode is an int and is written into the text directly. For pEmpCode 105
                    // the clause ends "AND emp_code = 105".
                    mSqlStr.Append(pEmpCode);
                }
                else if (mFilterCond != "" && IsReportCal)
                {
                    mSqlStr.Append(" WHERE emp_code in (");
                    mSqlStr.Append(mFilterCond);
                    mSqlStr.Append(")");
                }
                else if (mFilterCond != "" && !IsReportCal)
                {
                    // In this branch the filter only switches to the unrestricted form. The
                    // completion test is dropped, so completed tours of pEmpCode are listed too.
                    mSqlStr.Append(" WHERE emp_code=");
                    mSqlStr.Append(pEmpCode);
                }
                // TourId descending puts the highest ID first.
                mSqlStr.Append(" ORDER BY TourId desc ");
                mSqlDataSource.SelectCommand = mSqlStr.ToString();
                mSqlDataSource.ProviderName = objDb.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                objDb.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
            }
        }

        /// <summary>
        /// Lists appraisal periods whose IsActive is 1, 2 or 4, newest FromDt first. Unlike its
        /// neighbours, this method has no try/catch, so any exception propagates to the caller and
        /// Colpos is not assigned.
        /// </summary>
        public static void GetAllAppraisalPeriod(ref int Colpos, ref System.Web.UI.WebControls.SqlDataSource mSqlDataSource, string mfilter, string mProvider)
        {
            PelriZa.Interface.IDatabase objDb = PelriZa.Factory.GalroNor.CreateFactory(mProvider);
            System.Text.StringBuilder mSqlStr = new System.Text.StringBuilder();
            mSqlStr.Append(" SELECT FromDt, ToDt, PeriodAlias, PeriodId as Period_Id, Remarks,");
            mSqlStr.Append(" IsActive, ActivationDt, CloseDt FROM AppraisalPeriod ");
            mSqlStr.Append(" where IsActive in (1,2,4) ");
            mSqlStr.Append(" ORDER BY FromDt desc ");
            // Clearing here means parameters left by an earlier query on the same data source
            // cannot bind to this placeholder-free statement.
            mSqlDataSource.SelectParameters.Clear();
            mSqlDataSource.SelectCommand = mSqlStr.ToString();
            mSqlDataSource.ProviderName = objDb.ProviderName;
            mSqlDataSource.ConnectionString = mProvider;
            objDb.GetSqlDataSource(ref mSqlDataSource);
        }

        /// <summary>
        /// Lists employees who have AppraisalSubmit rows, with their CompletedByHRFlag as
        /// Submitted. The HR path covers everyone, subject to the session restrictions. Any other
        /// calfrom value covers only the employees routed to approver pEmpCode.
        /// </summary>
        public static void GetPMSHRHODWiseEmpList(ref int Colpos, ref System.Web.UI.WebControls.SqlDataSource mSqlDataSource, string calfrom, string mfilter, string pEmpCode, string mProvider)
        {
            System.Text.StringBuilder mSqlStr = new System.Text.StringBuilder();
            Colpos = 1;

            System.Web.UI.Page mPage = new System.Web.UI.Page();

            PelriZa.Interface.IDatabase objDb = PelriZa.Factory.GalroNor.CreateFactory(mProvider);

            try
            {
                // The comparison is exact and case-sensitive; any value other than "HR", including
                // "hr", takes the approver branch.
                if (calfrom == "HR")
                {
                    mSqlStr.Append(" SELECT distinct empinfo.emp_name as Employee_Name,empinfo.emp_code as Code, empinfo.ticket_no as Ticket_Num,");
                    mSqlStr.Append(" empinfo.emp_t_code as Employee_Code,empinfo.br_code as Branch,empinfo.dept as Department,");
                    mSqlStr.Append(" empinfo.gr_code as Grade,CompletedByHRFlag as Submitted from empinfo,AppraisalSubmit where empinfo.checker='Y' ");
                    mSqlStr.Append(" And empinfo.emp_code = AppraisalSubmit.emp_code ");
                    // mfilter is appended with no connector, so it must be empty or start with its
                    // own "And". Unlike ExpSelectedPeriodEmpMaster, nothing is added to it here.
                    mSqlStr.Append(mfilter);
                    if (mPage.Session["RestrictALL"] != null && mPage.Session["AllowALL"] != null)
                    {
                        mSqlStr.Append(" And ");
                        mSqlStr.Append(Convert.ToString(mPage.Session["RestrictALL"]));
                        mSqlStr.Append(" And ");
                        mSqlStr.Append(Convert.ToString(mPage.Session["AllowALL"]));
                    }
                }
                else
                {
                    // The approver branch joins WorkFlowEmpInfo and WorkFlow_Rule, keeps rules
                    // with WorkModule_ID 9, and skips rows whose approval level is 1. It does not
                    // apply the session restrictions.
                    mSqlStr.Append(" SELECT distinct empinfo.emp_name as Employee_Name,empinfo.emp_code as Code, empinfo.ticket_no as Ticket_Num,");
                    mSqlStr.Append(" empinfo.emp_t_code as Employee_Code,empinfo.br_code as Branch,empinfo.dept as Department,");
                    mSqlStr.Append(" empinfo.gr_code as Grade,CompletedByHRFlag as Submitted ");
                    mSqlStr.Append(" FROM empinfo,AppraisalSubmit,WorkFlowEmpInfo ,WorkFlow_Rule ");
                    mSqlStr.Append(" Where empinfo.emp_code = AppraisalSubmit.emp_code ");
                    mSqlStr.Append(" and empinfo.emp_code = WorkFlowEmpInfo.Emp_Code ");
                    mSqlStr.Append(" And WorkFlowEmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id ");
                    mSqlStr.Append(" And WorkFlow_Rule.WorkModule_ID = 9 ");
                    mSqlStr.Append(" And WorkFlowEmpInfo.Apr_Emp_Code =? And empinfo.checker='Y' And WorkFlowEmpInfo.Apr_level_id <> 1 ");
                    mSqlStr.Append(mfilter);
                    mSqlDataSource.SelectParameters.Clear();
                    // The only placeholder is the Apr_Emp_Code one, so pEmpCode is the single
                    // value bound. The HR branch has no placeholder and does not clear parameters.
                    mSqlDataSource.SelectParameters.Add("@mApr_Emp_Code", System.TypeCode.Int32, pEmpCode);
                }
                // DISTINCT in both branches folds the repeated rows produced by employees with
                // several submission or workflow rows.
                mSqlStr.Append(" order by empinfo.emp_code asc");
                mSqlDataSource.SelectCommand = mSqlStr.ToString();
                mSqlDataSource.ProviderName = objDb.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                objDb.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
            }
        }
        
        /// <summary>
        /// Lists the trainings that employee pEmpCode attended, limited to TR_Mode 1 and
        /// TrainingType 2, with topic and subtopic names, ordered by training name.
        /// </summary>
        public static void GetTrainingRelearnName(ref int Colpos, ref System.Web.UI.WebControls.SqlDataSource mSqlDataSource, string pEmpCode, string mProvider)
        {
            System.Text.StringBuilder mSqlStr = new System.Text.StringBuilder();
            Colpos = 1;
            System.Web.UI.Page mPage = new System.Web.UI.Page();
            PelriZa.Interface.IDatabase objDb = PelriZa.Factory.GalroNor.CreateFactory(mProvider);
            try
            {
                mSqlStr.Append(" SELECT TRAININGTRANS.TT_TR_ID,TRAININGMAST.TR_NAME, TrainingCode, TopicName, SubTopicName ");
                mSqlStr.Append(" FROM TRAININGMAST INNER JOIN TRAININGTRANS ");
                mSqlStr.Append(" ON TRAININGMAST.TR_ID=TRAININGTRANS.TT_TR_ID INNER JOIN TrainingsubTopic ");
                mSqlStr.Append(" ON TRAININGMAST.SubTopicId=TrainingsubTopic.SubTopicId INNER JOIN TrainingTopics ");
                mSqlStr.Append(" ON TRAININGMAST.TopicId=TrainingTopics.TopicId inner join empinfo ");
                mSqlStr.Append(" ON TRAININGTRANS.emp_code=empinfo.emp_code ");
                // The exclusion of trainings with a TrainingReset row in AppStatus 'I' sits in the
                // join condition, not the WHERE. Because this is an inner join, the effect on the
                // result is the same.
                mSqlStr.Append(" AND TRAININGTRANS.TT_TR_ID not in ( SELECT TR_ID from TrainingReset WHERE AppStatus='I') ");
                mSqlStr.Append(" WHERE TRAININGTRANS.TT_ATTENDED=1 AND TRAININGMAST.TR_Mode=1 ");
                mSqlStr.Append(" AND TRAININGMAST.TrainingType=2 AND TRAININGTRANS.emp_code=? ");
                mSqlDataSource.SelectParameters.Clear();
                mSqlDataSource.SelectParameters.Add("@emp_code", System.TypeCode.Int32, pEmpCode);
                // The restriction clauses are added after the emp_code placeholder, so they must
                // contain no "?" of their own, or the single bound parameter would no longer line
                // up.
                if (mPage.Session["RestrictALL"] != null && mPage.Session["AllowALL"] != null)
                {
                    mSqlStr.Append(" And ");
                    mSqlStr.Append(Convert.ToString(mPage.Session["RestrictALL"]));
                    mSqlStr.Append(" And ");
                    mSqlStr.Append(Convert.ToString(mPage.Session["AllowALL"]));
                }
                mSqlStr.Append(" order by TRAININGMAST.TR_NAME ");
                mSqlDataSource.SelectCommand = mSqlStr.ToString();
                mSqlDataSource.ProviderName = objDb.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                objDb.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
            }
        }

        /// <summary>
        /// Lists active employees (checker 'Y', EmpStatus 'A') routed through WorkFlow_EmpInfo to
        /// approver mAprEmpCode under the rules of module mModuleID, at levels other than 1,
        /// ordered by emp_code.
        /// </summary>
        public static void GetTrainingEmpByHOD(ref int Colpos, ref System.Web.UI.WebControls.SqlDataSource mSqlDataSource, string mAprEmpCode, string mModuleID, string mProvider, string Status)
        {
            System.Text.StringBuilder mSqlStr = new System.Text.StringBuilder();
            Colpos = 1;

            System.Web.UI.Page mPage = new System.Web.UI.Page();

            PelriZa.Interface.IDatabase objDb = PelriZa.Factory.GalroNor.CreateFactory(mProvider);

            try
            {
                mSqlStr.Append(" SELECT distinct empinfo.emp_name as Employee_Name,empinfo.emp_code as Code, empinfo.ticket_no as Ticket_Num,");
                mSqlStr.Append(" empinfo.emp_t_code as Employee_Code,empinfo.br_code as Branch,empinfo.dept as Department, empinfo.gr_code as Grade ");
                mSqlStr.Append(" FROM empinfo,WorkFlow_EmpInfo ,WorkFlow_Rule  Where empinfo.emp_code = WorkFlow_EmpInfo.Emp_Code  ");
                mSqlStr.Append(" And WorkFlow_EmpInfo.Apr_Level_Id = WorkFlow_Rule.Apr_level_Id  And WorkFlow_Rule.WorkModule_ID =?");
                mSqlStr.Append(" And WorkFlow_EmpInfo.Apr_Emp_Code =?");
                mSqlDataSource.SelectParameters.Clear();
                // The parameters are added in placeholder order: module first, then approver.
                // Appending more SQL text afterwards does not change this, as long as no further
                // "?" is added.
                mSqlDataSource.SelectParameters.Add("@ModuleID", System.TypeCode.Int32, mModuleID);
                mSqlDataSource.SelectParameters.Add("@Apr_Emp_Code", System.TypeCode.Int32, mAprEmpCode);
                mSqlStr.Append(" And empinfo.checker='Y' And WorkFlow_EmpInfo.Apr_level_id <> 1  AND EmpInfo.EmpStatus='A' ");
                mSqlStr.Append(GetEmpStatsuFilter(Status));
                // The same ordinary-user restriction as in ExpSelectedPeriodEmpMaster: it applies
                // only when PayrollUser evaluates to 0, isEmployee is 0, and both session entries
                // are set.
                if (Microsoft.VisualBasic.Conversion.Val(Convert.ToString(mPage.Session["PayrollUser"])) == 0 && isEmployee == 0)
                {
                    if (mPage.Session["RestrictALL"] != null && mPage.Session["AllowALL"] != null)
                    {
                        mSqlStr.Append(" And ");
                        mSqlStr.Append(Convert.ToString(mPage.Session["RestrictALL"]));
                        mSqlStr.Append(" And ");
                        mSqlStr.Append(Convert.ToString(mPage.Session["AllowALL"]));
                    }
                }
                mSqlStr.Append(" order by empinfo.emp_code asc");
                mSqlDataSource.SelectCommand = mSqlStr.ToString();
                mSqlDataSource.ProviderName = objDb.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                objDb.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
            }
        }

        /// <summary>
        /// Lists attendance groups (name, ID) ordered by name. It takes no parameters and leaves
        /// any already on the data source in place.
        /// </summary>
        public static void GetAttendanceGroup(ref int Colpos, ref SqlDataSource mSqlDataSource, string mProvider)
        {
            System.Text.StringBuilder mSqlStr = new System.Text.StringBuilder();
            Colpos = 1;
            IDatabase objDb = PelriZa.Factory.GalroNor.CreateFactory(mProvider);

            try
            {
                mSqlStr.Append(" SELECT AttenGroupName, AttenGroupId ");
                mSqlStr.Append(" FROM AttenGroupMaster ");
                mSqlStr.Append(" order by AttenGroupName ");
                mSqlDataSource.SelectCommand = mSqlStr.ToString();
                mSqlDataSource.ProviderName = objDb.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                objDb.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
            }
        }

        /// <summary>
        /// Lists project departments (name, ID) ordered by name, with no filter.
        /// </summary>
        public static void GetProjectDeptID(ref int Colpos, ref SqlDataSource mSqlDataSource, string mProvider)
        {
            System.Text.StringBuilder mSqlStr = new System.Text.StringBuilder();
            Colpos = 1;
            IDatabase objDb = PelriZa.Factory.GalroNor.CreateFactory(mProvider);

            try
            {
                mSqlStr.Append(" SELECT ProjectDeptName, ProjectDeptID ");
                mSqlStr.Append(" FROM ProjectDept ");
                mSqlStr.Append(" order by ProjectDeptName ");
                mSqlDataSource.SelectCommand = mSqlStr.ToString();
                mSqlDataSource.ProviderName = objDb.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                objDb.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
            }
        }

        /// <summary>
        /// Lists every article with its asset code, serial number, purchase date, cost and market
        /// value, ordered by article name.
        /// </summary>
        public static void GetAssetList(ref int Colpos, ref SqlDataSource mSqlDataSource, string mProvider)
        {
            System.Text.StringBuilder mSqlStr = new System.Text.StringBuilder();
            Colpos = 1;
            IDatabase objDb = PelriZa.Factory.GalroNor.CreateFactory(mProvider);

            try
            {
                mSqlStr.Append(" SELECT ArticleName,ArticleId,AssetCode,AssetSrNo,AssetPurchaseDt,AssetCost,AssetMktVal ");
                mSqlStr.Append(" FROM Articles ");
                mSqlStr.Append(" ORDER BY ArticleName ");
                mSqlDataSource.SelectCommand = mSqlStr.ToString();
                mSqlDataSource.ProviderName = objDb.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                objDb.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
            }
        }

        /// <summary>
        /// Lists the fund batch and fund group pairs owned by head mAprEmpCode. When ShowUsedOnly
        /// is set, it returns submitted pairs whose group and batch both appear in FundAllocation.
        /// Otherwise it returns unsubmitted pairs that are not closed.
        /// </summary>
        public static void GetFundBatchList(ref int Colpos, ref SqlDataSource mSqlDataSource, string mProvider, string mAprEmpCode, bool ShowUsedOnly)
        {
            System.Text.StringBuilder mSqlStr = new System.Text.StringBuilder();
            Colpos = 1;
            IDatabase objDb = PelriZa.Factory.GalroNor.CreateFactory(mProvider);

            // The words and submission flag are switched together, so the IN/AND text and
            // IsSubmitted = 1 always go into the SQL as one set.
            string strINNotIn = " NOT IN ";
            string strAndOr = " OR ";
            string strSubmitted = "0";
            if (ShowUsedOnly)
            {
                strINNotIn = " IN ";
                strAndOr = " AND ";
                strSubmitted = "1";
            }

            try
            {
                mSqlStr.Append(" SELECT FundBatchName,FundBatchTrans.FundBatchId,FundGroup.FundGroupId,FundGroup.FundGroupName,FundAmt,FundAllocationDt ");
                mSqlStr.Append(" FROM FundBatchTrans ");
                mSqlStr.Append(" INNER JOIN FundBatch ON FundBatch.FundBatchId = FundBatchTrans.FundBatchId ");
                mSqlStr.Append(" INNER JOIN FundGroup ON FundGroup.FundGroupId = FundBatchTrans.FundGroupId ");
                mSqlStr.Append(" WHERE FundGroup.Emp_Code_HOD = ? ");
                mSqlDataSource.SelectParameters.Clear();
                mSqlDataSource.SelectParameters.Add("@Emp_Code_HOD", System.TypeCode.Int32, mAprEmpCode);
                // With ShowUsedOnly the appended clause reads " AND (FundBatchTrans.FundGroupId IN
                // (SELECT FundGroupId FROM FundAllocation) AND FundBatchTrans.FundBatchId IN
                // (SELECT FundBatchId FROM FundAllocation) AND FundBatchTrans.Emp_Code_HOD = ? )".
                if (ShowUsedOnly)
                {
                    mSqlStr.Append(" AND (FundBatchTrans.FundGroupId");
                    mSqlStr.Append(strINNotIn);
                    mSqlStr.Append(" (SELECT FundGroupId FROM FundAllocation) ");
                    mSqlStr.Append(strAndOr);
                    mSqlStr.Append(" FundBatchTrans.FundBatchId");
                    mSqlStr.Append(strINNotIn);
                    mSqlStr.Append(" (SELECT FundBatchId FROM FundAllocation) AND FundBatchTrans.Emp_Code_HOD = ? ");
                    // The second "?" takes the same approver code. It must be added after the
                    // FundGroup one because the placeholders are matched by position.
                    mSqlDataSource.SelectParameters.Add("@Trans_Emp_Code_HOD", System.TypeCode.Int32, mAprEmpCode);
                    mSqlStr.Append(" )");
                }
                mSqlStr.Append(" AND IsSubmitted = ");
                mSqlStr.Append(strSubmitted);
                if (!ShowUsedOnly)
                {
                    // IsClosed <> 1 drops rows where IsClosed is null as well as closed ones,
                    // because a comparison with null is never true.
                    mSqlStr.Append(" AND IsClosed <> 1 ");
                }
                mSqlStr.Append(" ORDER BY FundBatchName ");
                mSqlDataSource.SelectCommand = mSqlStr.ToString();
                mSqlDataSource.ProviderName = objDb.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                objDb.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
            }
        }

        /// <summary>
        /// Lists fund batches that are still open (IsClosed null or not 1) and have no
        /// FundBatchTrans row yet, with total amount, remark and allocation date.
        /// </summary>
        public static void GetFundBatchDetails(ref int Colpos, ref SqlDataSource mSqlDataSource, string mProvider)
        {
            System.Text.StringBuilder mSqlStr = new System.Text.StringBuilder();
            Colpos = 1;
            IDatabase objDb = PelriZa.Factory.GalroNor.CreateFactory(mProvider);
            try
            {
                mSqlStr.Append(" SELECT FundBatchName,FundBatchId,FundTotalAmt,Remark, FundAllocationDt ");
                mSqlStr.Append(" FROM FundBatch WHERE 1=1 AND (IsClosed <> 1 OR IsClosed Is Null) ");
                // Each batch returned has therefore not yet been split across fund groups.
                mSqlStr.Append(" AND FundBatchId NOT IN(SELECT FundBatchId FROM FundBatchTrans)  ");
                mSqlStr.Append(" ORDER BY FundBatchName ");
                mSqlDataSource.SelectCommand = mSqlStr.ToString();
                mSqlDataSource.ProviderName = objDb.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                objDb.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
            }
        }

        /// <summary>
        /// Reports fund batches that have transactions, optionally only closed ones and optionally
        /// only those for one group head. The total amount column is included only when no head is
        /// given.
        /// </summary>
        public static void GetFundBatchDetailsReport(ref int Colpos, ref SqlDataSource mSqlDataSource, string mProvider, bool IsClosed, string mAprEmpCode)
        {
            System.Text.StringBuilder mSqlStr = new System.Text.StringBuilder();
            Colpos = 1;
            IDatabase objDb = PelriZa.Factory.GalroNor.CreateFactory(mProvider);
            string strFundAmt = string.Empty;
            try
            {
                // The select list differs by GDatabaseType only in how column aliases are quoted:
                // single quotes for 2 and 4, double quotes for 3. For any other value no select
                // list is written.
                switch (WebConnection.BraneBex.GDatabaseType)
                {
                    case 2:
                    case 4:
                        mSqlStr.Append(" SELECT DISTINCT FundBatchName 'Batch Name',FundBatchTrans.FundBatchId ");
                        // A blank mAprEmpCode means the report covers every head, and only then is
                        // FundTotalAmt shown as Amount. A null mAprEmpCode throws on Trim and ends
                        // in the catch.
                        if (mAprEmpCode.Trim() == "")
                        {
                            mSqlStr.Append(" ,FundBatch.FundTotalAmt 'Amount' ");
                        }
                        mSqlStr.Append(" ,FundAllocationDt 'Allocated Date',FundBatch.Remark ");
                        break;
                    case 3:
                        mSqlStr.Append(" SELECT DISTINCT FundBatchName \"Batch Name\",FundBatchTrans.FundBatchId ");
                        if (mAprEmpCode.Trim() == "")
                        {
                            mSqlStr.Append(" ,FundBatch.FundTotalAmt Amount ");
                        }
                        mSqlStr.Append(" ,FundAllocationDt \"Allocated Date\",FundBatch.Remark ");
                        break;
                }
                mSqlStr.Append(" FROM FundBatchTrans ");
                // LEFT JOINs keep every FundBatchTrans row even when its batch or group row is
                // missing. DISTINCT then folds the rows for a batch that appears in several
                // groups.
                mSqlStr.Append(" LEFT JOIN FundBatch ON FundBatch.FundBatchId = FundBatchTrans.FundBatchId ");
                mSqlStr.Append(" LEFT JOIN FundGroup ON FundGroup.FundGroupId = FundBatchTrans.FundGroupId ");
                mSqlStr.Append(" WHERE 1=1 ");
                // When IsClosed is false, no closed-state condition is added, so both open and
                // closed batches are returned.
                if (IsClosed)
                {
                    mSqlStr.Append(" AND IsClosed = 1 ");
                }
                // SelectParameters is cleared only on this path. With a blank code, any parameters
                // already on the data source remain.
                if (mAprEmpCode.Trim() != "")
                {
                    mSqlStr.Append(" AND FundGroup.Emp_Code_HOD = ? ");
                    mSqlDataSource.SelectParameters.Clear();
                    mSqlDataSource.SelectParameters.Add("@Emp_Code_HOD", System.TypeCode.Int32, mAprEmpCode);
                }
                mSqlStr.Append(" ORDER BY FundBatchName ");
                mSqlDataSource.SelectCommand = mSqlStr.ToString();
                mSqlDataSource.ProviderName = objDb.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                objDb.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
            }
        }

        /// <summary>
        /// Lists fund groups (name, ID, remark), optionally only those whose head is mAprEmpCode,
        /// ordered by name. The alias quoting is switched on GDatabaseType in the same way as the
        /// batch report.
        /// </summary>
        public static void GetFundGroupDetailsReport(ref int Colpos, ref SqlDataSource mSqlDataSource, string mProvider, string mAprEmpCode)
        {
            System.Text.StringBuilder mSqlStr = new System.Text.StringBuilder();
            Colpos = 1;
            IDatabase objDb = PelriZa.Factory.GalroNor.CreateFactory(mProvider);
            string strFundAmt = string.Empty;
            try
            {
                switch (WebConnection.BraneBex.GDatabaseType)
                {
                    case 2:
                    case 4:
                        mSqlStr.Append(" SELECT FundGroupName 'Group Name',FundGroupId,FundGroupRemark 'Remark' ");
                        break;
                    case 3:
                        mSqlStr.Append(" SELECT FundGroupName \"Group Name\",FundGroupId,FundGroupRemark Remark ");
                        break;
                }
                mSqlStr.Append(" FROM FundGroup ");
                // A blank code leaves out the WHERE, so every fund group is listed.
                if (mAprEmpCode.Trim() != "")
                {
                    mSqlStr.Append(" WHERE FundGroup.Emp_Code_HOD = ? ");
                    mSqlDataSource.SelectParameters.Clear();
                    mSqlDataSource.SelectParameters.Add("@Emp_Code_HOD", System.TypeCode.Int32, mAprEmpCode);
                }
                mSqlStr.Append(" ORDER BY FundGroupName ");
                mSqlDataSource.SelectCommand = mSqlStr.ToString();
                mSqlDataSource.ProviderName = objDb.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                objDb.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
            }
        }

        /// <summary>
        /// Lists fund groups with the ID aliased as FundGroup_id. When mBatchID is not blank, its
        /// value is bound to the Emp_Code_HOD placeholder, so only groups whose head code equals it
        /// are returned.
        /// </summary>
        public static void GetFundGroupDetails(ref int Colpos, ref SqlDataSource mSqlDataSource, string mProvider, string mBatchID)
        {
            System.Text.StringBuilder mSqlStr = new System.Text.StringBuilder();
            Colpos = 1;
            IDatabase objDb = PelriZa.Factory.GalroNor.CreateFactory(mProvider);
            string strFundAmt = string.Empty;
            try
            {
                switch (WebConnection.BraneBex.GDatabaseType)
                {
                    case 2:
                    case 4:
                        // Cases 2 and 4 quote the aliases with single quotes and case 3 with
                        // double quotes; the column names returned are the same in every case.
                        mSqlStr.Append(" SELECT FundGroupName as 'Group Name',FundGroupId as FundGroup_id, FundGroupRemark as 'Remark' ");
                        break;
                    case 3:
                        mSqlStr.Append(" SELECT FundGroupName \"Group Name\", FundGroupId FundGroup_id, FundGroupRemark Remark ");
                        break;
                }
                mSqlStr.Append(" FROM FundGroup ");
                if (mBatchID.Trim() != "")
                {
                    mSqlStr.Append(" WHERE FundGroup.Emp_Code_HOD = ? ");
                    mSqlDataSource.SelectParameters.Clear();
                    mSqlDataSource.SelectParameters.Add("@Emp_Code_HOD", System.TypeCode.Int32, mBatchID);
                }
                mSqlStr.Append(" ORDER BY FundGroupName ");

                mSqlDataSource.SelectCommand = mSqlStr.ToString();
                mSqlDataSource.ProviderName = objDb.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                objDb.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
            }
        }

        /// <summary>
        /// Returns the distinct emp_code values found in AppraisalMast for the period IDs in
        /// strPriodId, joined with commas. The result is the kind of list GetHREmployees and
        /// ShowTourMode splice into IN and NOT IN clauses.
        /// </summary>
        public static string GetEmpCodeFromPeriod(string strPriodId, string mProvider)
        {
            try
            {
                System.Text.StringBuilder mSqlStr = new System.Text.StringBuilder();
                DataTable tbl = new DataTable();
                OleDbCommand mCommand = null;
                PelriZa.Interface.IDatabase objDb = PelriZa.Factory.GalroNor.CreateFactory(mProvider);

                // The command object is obtained from BraneBex.GetCommand, but only its text and
                // parameter collection are passed on; ExecDataSet runs the query.
                WebConnection.BraneBex.GetCommand(ref mCommand);
                mSqlStr.Append(" Select Distinct emp_code from AppraisalMast where PeriodId in (");
                // strPriodId is placed inside IN (...) as given, so it must be a comma-separated
                // list of period IDs. For example, "3,4" yields "PeriodId in (3,4 )".
                mSqlStr.Append(strPriodId);
                mSqlStr.Append(" ) ");
                mCommand.CommandText = mSqlStr.ToString();
                // The parameters are cleared so that the command carries none into ExecDataSet,
                // since the statement has no placeholders.
                mCommand.Parameters.Clear();
 
                tbl = TorriTix.GlobalFunctions.getDataTable(objDb.ExecDataSet(mCommand.CommandText, mCommand.Parameters));
                // Each row's emp_code is turned into a string, so numeric codes 101 and 205 become
                // "101" and "205".
                var empCST = tbl.AsEnumerable().Select(r => r["emp_code"].ToString());
                // String.Join gives "101,205" for those two rows, and an empty string when no
                // employee has appraisal rows for the given periods.
                var EmpCode = String.Join(",", empCST);
                return EmpCode;
            }
            catch (Exception ex)
            {
                // Every failure, including an empty or malformed strPriodId, returns an empty
                // string. Callers therefore cannot tell an error from an empty result, and the
                // exception is not recorded in gException.
                return "";
            }
        }
    }
}
