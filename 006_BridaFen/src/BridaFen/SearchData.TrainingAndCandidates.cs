/*
 * Builds the SELECT statements behind the application's lookup and search lists (goals, trainings
 * and topics, candidates, employees, pay columns, modules, companies, assets and rosters) and
 * loads each one into a SqlDataSource that the caller passes by reference. Every method follows
 * the same path. It creates a database object with
 * PelriZa.Factory.GalroNor.CreateFactory(mProvider), assembles the SQL, sets SelectCommand,
 * ProviderName and ConnectionString, and only then calls GetSqlDataSource. Caller filter strings
 * are pasted into the SQL as they are. Methods with a try block record failures in
 * GlobalFunctions.gException, while the others let exceptions reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web.UI.WebControls;
using Microsoft.VisualBasic;
using WebConnection;
using TorriTix;
using PelriZa;


namespace BridaFen
{
    public partial class SearchData
    {
        #region Methods

        /// <summary>
        /// Lists goal categories used by at least one appraisal whose period's IsActive is not 4,
        /// sorted by name. mFilter lands inside the subquery after the join conditions. It can
        /// therefore restrict on AppraisalMast, AppraisalPeriod or GoalMast columns, and it must be
        /// empty or start with AND.
        /// </summary>
        public static void GoalCategoryMaster(ref int Colpos, ref SqlDataSource mSqlDataSource, string mProvider, string mFilter)
        {
            // Colpos goes back to the caller by reference; it is 1 here, while GoalMaster sets 0.
            Colpos = 1;
            // The same mProvider string picks the database object here and later serves as the
            // connection string.
            PelriZa.Interface.IDatabase DBFactory = PelriZa.Factory.GalroNor.CreateFactory(mProvider);
            try
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("SELECT GoalCategoryName, GoalCategoryId as GoalCategory_Id FROM GoalCategory ");
                sb.Append(" WHERE 1=1 AND GoalCategoryId in (");
                sb.Append(" SELECT DISTINCT GoalMast.GoalCategoryId FROM AppraisalMast, AppraisalPeriod, GoalMast ");
                sb.Append(" WHERE AppraisalMast.PeriodId = AppraisalPeriod.PeriodId ");
                sb.Append(" AND AppraisalMast.GoalId = GoalMast.GoalId ");
                sb.Append(mFilter);
                sb.Append(" AND AppraisalPeriod.IsActive <> 4 ");
                sb.Append(")");
                sb.Append(" ORDER BY GoalCategoryName ");
                // SelectCommand, ProviderName and ConnectionString are all set before
                // GetSqlDataSource receives the data source, and every method in this file keeps
                // that order.
                mSqlDataSource.SelectCommand = sb.ToString();
                mSqlDataSource.ProviderName = DBFactory.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                DBFactory.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception ex)
            {
                // The exception is stored in GlobalFunctions.gException and not rethrown. The
                // caller sees no exception and must inspect that field to learn that the data
                // source may be left partly set up; each try block below works the same way.
                GlobalFunctions.gException = ex;
            }
        }

        /// <summary>
        /// Lists distinct GoalDef values that appear in appraisals of periods whose IsActive is not
        /// 4. mFilter is placed inside the subquery exactly as in GoalCategoryMaster, and DISTINCT
        /// leaves one row per GoalDef text.
        /// </summary>
        public static void GoalMaster(ref int Colpos, ref SqlDataSource mSqlDataSource, string mProvider, string mFilter)
        {
            Colpos = 0;
            PelriZa.Interface.IDatabase DBFactory = PelriZa.Factory.GalroNor.CreateFactory(mProvider);
            try
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(" SELECT DISTINCT GoalDef FROM GoalMast WHERE 1 = 1 AND GoalDef in (");
                sb.Append(" SELECT DISTINCT GoalMast.GoalDef FROM AppraisalMast, AppraisalPeriod, GoalMast ");
                sb.Append(" WHERE AppraisalMast.PeriodId = AppraisalPeriod.PeriodId ");
                sb.Append(" AND AppraisalMast.GoalId = GoalMast.GoalId ");
                sb.Append(mFilter);
                sb.Append(" AND AppraisalPeriod.IsActive <> 4 ");
                sb.Append(")");
                sb.Append(" ORDER BY GoalDef ");
                mSqlDataSource.SelectCommand = sb.ToString();
                mSqlDataSource.ProviderName = DBFactory.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                DBFactory.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
            }
        }

        /// <summary>
        /// Lists trainings with their topic and subtopic names, and the inner joins drop any
        /// training whose TopicId or SubTopicId has no matching row. mTRVisible limits the list to
        /// IsVisible=1 and mTopicID limits it to one topic. mFilterCondt chooses the date and mode
        /// conditions below, and isTypeMode adds the shared type and mode filter.
        /// </summary>
        public static void TrainingMastList(ref int Colpos, ref SqlDataSource mSqlDataSource, string mProvider,
            string mFilterCondt, string mTopicID, bool mTRVisible = true, bool isTypeMode=false)
        {
            Colpos = 1;
            PelriZa.Interface.IDatabase DBFactory = PelriZa.Factory.GalroNor.CreateFactory(mProvider);
            try
            {
                StringBuilder sb = new StringBuilder();
                // Parameters are cleared first because the data source arrives by reference and
                // may still hold a start-date parameter from an earlier call.
                mSqlDataSource.SelectParameters.Clear();
                sb.Remove(0, sb.Length);
                sb.Append("select Tr_name as TrainingName, tr_id,TrainingCode, TopicName, SubTopicName ");
                sb.Append(" from TRAININGMAST  ");
                sb.Append(" INNER JOIN TrainingTopics ON TRAININGMAST.TopicId=TrainingTopics.TopicId ");
                sb.Append(" INNER JOIN TrainingsubTopic ON TRAININGMAST.SubTopicId=TrainingsubTopic.SubTopicId ");
                sb.Append(" where 1=1 ");
                if (mTRVisible)
                {
                    sb.Append(" and IsVisible=1 ");
                }
                // A null or blank mTopicID adds no topic condition. Conversion.Val reads the
                // leading number of the text, so "12" and "12abc" both give TopicId= 12, and text
                // with no leading digits gives TopicId= 0.
                if ((mTopicID ?? "").ToString().Trim() != "")
                {
                    sb.Append(" AND TRAININGMAST.TopicId= ");
                    sb.Append(Conversion.Val(mTopicID));
                }
                // With mFilterCondt "1", only trainings starting on or after the current moment
                // are listed; the single ? is filled by the parameter added next.
                if (mFilterCondt == "1")
                {
                    sb.Append(" and TRAININGMAST.TR_STARTDATE >= ?");
                    mSqlDataSource.SelectParameters.Add("@TR_STARTDATE", System.Data.DbType.Date, DateTime.Now.ToString());
                }
                // Restrict by training mode
                if (mFilterCondt == "mode" || mFilterCondt == "1")
                {
                    // Both "mode" and "1" reach this line. "1" gets the date limit plus this
                    // exclusion, "mode" gets only the exclusion, and any other value adds neither.
                    sb.Append(" AND TrainingMast.tr_mode <> 1 ");
                }

                // Together with the mode exclusion above, this leaves only tr_mode 2. For example,
                // mFilterCondt "mode" with isTypeMode true yields tr_mode <> 1 AND tr_mode in ( 1,
                // 2 ).
                if (isTypeMode)
                    SetTypeModeFilter(ref sb);

                // Ordering by position 1 sorts on the first selected column, TrainingName.
                sb.Append(" order by 1 ");
                mSqlDataSource.SelectCommand = sb.ToString();
                mSqlDataSource.ProviderName = DBFactory.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                DBFactory.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
            }
        }

        /// <summary>
        /// Lists visible trainings with TR_STATUS 'N' that start today or later, along with their
        /// type, dates and strength. mFilterCondt sits between the date condition and ORDER BY, so
        /// it must be empty or begin with AND.
        /// </summary>
        public static void TrainingList(ref int Colpos, ref SqlDataSource mSqlDataSource, string mProvider, string mFilterCondt)
        {
            Colpos = 1;
            PelriZa.Interface.IDatabase DBFactory = PelriZa.Factory.GalroNor.CreateFactory(mProvider);
            try
            {
                StringBuilder sb = new StringBuilder();
                mSqlDataSource.SelectParameters.Clear();
                sb.Remove(0, sb.Length);
                sb.Append(" SELECT Tr_name as TrainingName, tr_id, TrainingTopics.TopicName, ");
                sb.Append(" TR_TYPE, TR_STARTDATE, TR_ENDDATE, TR_STRENGTH ");
                sb.Append(" FROM TRAININGMAST INNER JOIN TrainingTopics ");
                sb.Append(" ON TRAININGMAST.TopicId = TrainingTopics.TopicId ");
                sb.Append(" WHERE IsVisible=1 AND TR_STATUS = 'N' ");
                sb.Append(" AND TRAININGMAST.TR_STARTDATE >= ? ");
                sb.Append(mFilterCondt);
                sb.Append(" ORDER BY TrainingName ");
                // The start-date value is today's date without its time, so a training that
                // started earlier today still qualifies.
                mSqlDataSource.SelectParameters.Add("@TR_STARTDATE", System.Data.DbType.Date, DateTime.Now.Date.ToString());
                mSqlDataSource.SelectCommand = sb.ToString();
                mSqlDataSource.ProviderName = DBFactory.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                DBFactory.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
            }
        }

        /// <summary>
        /// Lists ESS menu entries that have a non-empty sub_menu_id and both role1 and
        /// adminmenu_allow set to 'Y', in menu_order. srid is returned as sr_id.
        /// </summary>
        public static void MangerDeskList(ref int Colpos, ref SqlDataSource mSqlDataSource, string mProvider)
        {
            String sql = "";
            Colpos = 1;
            PelriZa.Interface.IDatabase DBFactory = PelriZa.Factory.GalroNor.CreateFactory(mProvider);
            try
            {
                sql = "select menu_title as Module_Name,srid as sr_id from menu_info where ModuleID='ESS' and sub_menu_id<>'' and role1='Y' and adminmenu_allow='Y' order by menu_order ";
                mSqlDataSource.SelectCommand = sql;
                mSqlDataSource.ProviderName = DBFactory.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                DBFactory.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
            }
        }

        /// <summary>
        /// Lists every training topic by name, with its id and remark, and applies no filter.
        /// </summary>
        public static void TrainingTopicsList(ref int Colpos, ref SqlDataSource mSqlDataSource, string mProvider)
        {
            StringBuilder sb = new StringBuilder();
            Colpos = 1;
            PelriZa.Interface.IDatabase DBFactory = PelriZa.Factory.GalroNor.CreateFactory(mProvider);
            try
            {
                sb.Append(" select TopicName, TopicId, TopicRemark ");
                sb.Append(" from TrainingTopics ");
                sb.Append(" ORDER BY TopicName ");
                mSqlDataSource.SelectCommand = sb.ToString();
                mSqlDataSource.ProviderName = DBFactory.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                DBFactory.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
            }
        }

        /// <summary>
        /// Lists only topics that have at least one training with trainingtype 2 and tr_mode 1 or
        /// 2. DISTINCT collapses the one row per training that the join produces for each topic.
        /// </summary>
        public static void TrainingTopicsListReports(ref int Colpos, ref SqlDataSource mSqlDataSource, string mProvider)
        {
            StringBuilder sb = new StringBuilder();
            Colpos = 1;
            PelriZa.Interface.IDatabase DBFactory = PelriZa.Factory.GalroNor.CreateFactory(mProvider);
            try
            {
                sb.Append(" select DISTINCT TopicName, TrainingTopics.TopicId, TopicRemark ");
                sb.Append(" from TrainingTopics Inner Join TrainingMast ");
                sb.Append(" ON TrainingTopics.TopicId = TrainingMast.TopicId ");
                sb.Append(" Where 1=1 ");
                SetTypeModeFilter(ref sb);
                sb.Append(" ORDER BY TopicName ");
                mSqlDataSource.SelectCommand = sb.ToString();
                mSqlDataSource.ProviderName = DBFactory.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                DBFactory.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
            }
        }

        /// <summary>
        /// Lists the subtopics of one topic that at least one training uses. topicId fills the
        /// single ? as an Int32 parameter rather than being pasted into the SQL, and earlier
        /// parameters are cleared first.
        /// </summary>
        public static void TrainingSubTopicsListReports(ref int Colpos, ref SqlDataSource mSqlDataSource, string mProvider, string topicId)
        {
            StringBuilder sb = new StringBuilder();
            Colpos = 1;
            PelriZa.Interface.IDatabase DBFactory = PelriZa.Factory.GalroNor.CreateFactory(mProvider);
            try
            {
                sb.Append(" SELECT DISTINCT TrainingSubTopic.SubTopicId,SubTopicName,SubTopicDesc ");
                sb.Append(" FROM TrainingSubTopic ");
                sb.Append(" INNER JOIN TrainingMast ON TrainingMast.SubTopicId = TrainingSubTopic.SubTopicId ");
                sb.Append(" where TrainingSubTopic.TopicId=? ");
                sb.Append(" ORDER BY SubTopicName ");
                mSqlDataSource.SelectParameters.Clear();
                mSqlDataSource.SelectParameters.Add("@TopicId", System.TypeCode.Int32, topicId);
                mSqlDataSource.SelectCommand = sb.ToString();
                mSqlDataSource.ProviderName = DBFactory.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                DBFactory.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
            }
        }

        /// <summary>
        /// Lists all training groups by name, with TrGroupId returned as TrGroup_Id.
        /// </summary>
        public static void TrainingGroupListReports(ref int Colpos, ref SqlDataSource mSqlDataSource, string mProvider)
        {
            StringBuilder sb = new StringBuilder();
            Colpos = 1;
            PelriZa.Interface.IDatabase DBFactory = PelriZa.Factory.GalroNor.CreateFactory(mProvider);
            try
            {
                sb.Append(" SELECT DISTINCT TrGroupName, TrainingGroupMast.TrGroupId as TrGroup_Id , TrGroupDesc  ");
                sb.Append(" FROM TrainingGroupMast ");
                sb.Append(" ORDER BY TrGroupName ");
                mSqlDataSource.SelectCommand = sb.ToString();
                mSqlDataSource.ProviderName = DBFactory.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                DBFactory.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
            }
        }

        /// <summary>
        /// Lists distinct company names from User_info under the double-quoted alias "Company
        /// Name", with CompId returned as CompId_Id. UserInfo reads the same table without DISTINCT
        /// and uses other aliases.
        /// </summary>
        public static void GetCompany(ref int Colpos, ref SqlDataSource mSqlDataSource, string mProvider)
        {
            StringBuilder sb = new StringBuilder();
            Colpos = 1;
            PelriZa.Interface.IDatabase DBFactory = PelriZa.Factory.GalroNor.CreateFactory(mProvider);
            try
            {
                sb.Append(" SELECT DISTINCT com_name as \"Company Name\", CompId as CompId_Id ");
                sb.Append(" FROM User_info ");
                sb.Append(" ORDER BY com_name ");
                mSqlDataSource.SelectCommand = sb.ToString();
                mSqlDataSource.ProviderName = DBFactory.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                DBFactory.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
            }
        }

        /// <summary>
        /// Appends the training type and mode restriction.
        /// </summary>
        private static void SetTypeModeFilter(ref StringBuilder sb)
        {
            // Both conditions start with AND, so the caller's SQL must already hold a WHERE
            // clause; every caller supplies one as where 1=1. The method only appends, so the
            // caller's own builder is the one extended.
            sb.Append(" AND TRAININGMAST.trainingtype = 2 ");
            sb.Append(" AND TrainingMast.tr_mode in ( 1, 2 ) ");
        }

        /// <summary>
        /// Lists candidates with Status 'S' and a non-null JobCode that have no canempinfo row yet,
        /// showing first, middle and last name joined by single spaces. There is no try block, so a
        /// database error reaches the caller.
        /// </summary>
        public static void CanListNotInCanEmpInfo(ref int Colpos, ref SqlDataSource mSqlDataSource1, string mProvider)
        {
            PelriZa.Interface.IDatabase DBFactory = PelriZa.Factory.GalroNor.CreateFactory(mProvider);
            StringBuilder sb = new StringBuilder();
            sb.Append(" SELECT ");
            // Only the three listed database types append the name expression: SQL Server and
            // MySQL use CONCAT and Oracle uses ||. For any other GDatabaseType value, nothing is
            // written between SELECT and the following comma.
            switch (BraneBex.GDatabaseType)
            {
                case ((int)BraneBex.GetDatabaseType.SqlServer):
                    sb.Append(" CONCAT(CanName ,' ', CanMiddleName ,' ', CanLastName) AS CanName ");
                    break;
                case ((int)BraneBex.GetDatabaseType.MySQL):
                    sb.Append(" CONCAT(CanName ,' ', CanMiddleName ,' ', CanLastName) AS CanName ");
                    break;
                case ((int)BraneBex.GetDatabaseType.Oracle):
                    sb.Append(" (CanName ||' '|| CanMiddleName ||' '|| CanLastName) AS CanName ");
                    break;
            }
            sb.Append(" , CandidateId ");
            sb.Append(" From CandidateMaster ");
            // NOT IN against canempinfo leaves out every candidate already recorded there.
            sb.Append(" Where candidateid not in ");
            sb.Append(" (select candidateid from canempinfo) ");
            sb.Append(" and Status='S' ");
            sb.Append(" and JobCode Is not null ");
            sb.Append(" Order By CanName ");
            mSqlDataSource1.SelectCommand = sb.ToString();
            mSqlDataSource1.ProviderName = DBFactory.ProviderName;
            mSqlDataSource1.ConnectionString = mProvider;
            DBFactory.GetSqlDataSource(ref mSqlDataSource1);
        }

        /// <summary>
        /// Lists all candidates with Status 'S' by first name only. Unlike CanListNotInCanEmpInfo,
        /// it does not check canempinfo or JobCode.
        /// </summary>
        public static void SelectedCandidateList(ref int Colpos, ref SqlDataSource mSqlDataSource1, string mProvider)
        {
            PelriZa.Interface.IDatabase DBFactory = PelriZa.Factory.GalroNor.CreateFactory(mProvider);
            StringBuilder sb = new StringBuilder();
            sb.Append("Select CanName,CandidateId ");
            sb.Append("From CandidateMaster ");
            sb.Append("Where Status='S' ");
            sb.Append("Order By CanName ");
            mSqlDataSource1.SelectCommand = sb.ToString();
            mSqlDataSource1.ProviderName = DBFactory.ProviderName;
            mSqlDataSource1.ConnectionString = mProvider;
            DBFactory.GetSqlDataSource(ref mSqlDataSource1);
        }

        /// <summary>
        /// Lists modules whose IsGrid holds the text 'No', leaving out ModuleID 17.
        /// </summary>
        public static void ModuleList(ref int ColPos, ref SqlDataSource mSqlDataSource1, string mProvider)
        {
            PelriZa.Interface.IDatabase DBFactory = PelriZa.Factory.GalroNor.CreateFactory(mProvider);
            StringBuilder sb = new StringBuilder();
            sb.Append(" Select ModuleName, ModuleID From ModuleMast ");
            sb.Append(" Where IsGrid ='No' ");
            sb.Append(" AND ModuleID <> 17 ");
            sb.Append(" Order By ModuleName ");
            mSqlDataSource1.SelectCommand = sb.ToString();
            mSqlDataSource1.ProviderName = DBFactory.ProviderName;
            mSqlDataSource1.ConnectionString = mProvider;
            DBFactory.GetSqlDataSource(ref mSqlDataSource1);
        }

        /// <summary>
        /// Lists candidates that have a canempinfo row, joined to CandidateMaster for the full
        /// name. The name expression is chosen per database type as in CanListNotInCanEmpInfo,
        /// except that SQL Server here joins with + instead of CONCAT. There is no ORDER BY, so the
        /// database decides the row order.
        /// </summary>
        public static void CanEmpInfoList(ref int ColPos, ref SqlDataSource mSqlDataSource1, string mProvider)
        {
            PelriZa.Interface.IDatabase DBFactory = PelriZa.Factory.GalroNor.CreateFactory(mProvider);
            StringBuilder sb = new StringBuilder();
            switch (BraneBex.GDatabaseType)
            {
                case ((int)BraneBex.GetDatabaseType.SqlServer):
                    sb.Append("select (CandidateMaster.CanName +' '+CandidateMaster.CanMiddleName +' '+CandidateMaster.CanLastName) Candidate_Name, canempinfo.candidateid ");
                    break;
                case ((int)BraneBex.GetDatabaseType.MySQL):
                    sb.Append("select CONCAT(CandidateMaster.CanName ,' ', CandidateMaster.CanMiddleName ,' ', CandidateMaster.CanLastName) Candidate_Name, canempinfo.candidateid ");
                    break;
                case ((int)BraneBex.GetDatabaseType.Oracle):
                    sb.Append("select (CandidateMaster.CanName||' '||CandidateMaster.CanMiddleName ||' '||CandidateMaster.CanLastName) Candidate_Name, canempinfo.candidateid ");
                    break;
            }
            sb.Append("from canempinfo,candidatemaster ");
            sb.Append("where canempinfo.candidateid=candidatemaster.candidateid ");
            mSqlDataSource1.SelectCommand = sb.ToString();
            mSqlDataSource1.ProviderName = DBFactory.ProviderName;
            mSqlDataSource1.ConnectionString = mProvider;
            DBFactory.GetSqlDataSource(ref mSqlDataSource1);
        }

        /// <summary>
        /// Lists every User_info company name and CompId, returned as Comp_Id, sorted by name with
        /// duplicates kept.
        /// </summary>
        public static void UserInfo(ref int Colpos, ref SqlDataSource mSqlDataSource, string mProvider)
        {
            PelriZa.Interface.IDatabase DBFactory = PelriZa.Factory.GalroNor.CreateFactory(mProvider);
            string sql = "";
            Colpos = 1;
            try
            {
                sql = "select com_name, CompId as Comp_Id from user_info  order by com_name ";
                mSqlDataSource.SelectCommand = sql;
                mSqlDataSource.ProviderName = DBFactory.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                DBFactory.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
            }
        }

        /// <summary>
        /// Lists articles that have no ArticlesTrans row with a null RecdDT, so a single such
        /// transaction hides an article. Results come newest purchase first.
        /// </summary>
        public static void AssetList(ref int Colpos, ref SqlDataSource mSqlDataSource, string mfilter, string mProvider)
        {
            StringBuilder sb = new StringBuilder();
            PelriZa.Interface.IDatabase DBFactory = PelriZa.Factory.GalroNor.CreateFactory(mProvider);
            sb.Append("SELECT ArticleName as Asset, ArticleId, AssetSrNo as Serial_no,");
            sb.Append(" AssetCode as Code, AssetPurchaseDt as Purchase_date, ");
            sb.Append(" AssetCost as Cost, AssetMktVal as Mkt_value, ");
            sb.Append(" AssetDesc as Description FROM Articles ");
            sb.Append(" WHERE ArticleId NOT IN (SELECT ArticleId FROM ArticlesTrans ");
            sb.Append(" WHERE RecdDT IS NULL)");
            sb.Append(" Order by AssetPurchaseDt desc");
            mSqlDataSource.SelectCommand = sb.ToString();
            mSqlDataSource.ProviderName = DBFactory.ProviderName;
            mSqlDataSource.ConnectionString = mProvider;
            DBFactory.GetSqlDataSource(ref mSqlDataSource);
        }

        /// <summary>
        /// Lists employees by status and caller filter. mStatus "1" becomes "C" and "2" becomes "L"
        /// before GetEmpStatsuFilter turns it into a condition; other values pass through
        /// unchanged. Next come mfilter, the session restriction and the SetEmpCheckerFilter text
        /// for empinfo, then the sort by emp_code.
        /// </summary>
        public static void EmpMastFilterWithStatus(ref int Colpos, ref SqlDataSource mSqlDataSource, string mStatus, string mfilter, string mProvider)
        {
            StringBuilder sb = new StringBuilder();
            Colpos = 1;
            // This new Page is used only to read the RestrictALL and AllowALL session values
            // below.
            System.Web.UI.Page Page = new System.Web.UI.Page();
            PelriZa.Interface.IDatabase DBFactory = PelriZa.Factory.GalroNor.CreateFactory(mProvider);
            try
            {
                sb.Append(" SELECT empinfo.emp_name as Employee_Name,empinfo.emp_code as Code, empinfo.ticket_no as Ticket_Num,");
                sb.Append(" empinfo.emp_t_code as Employee_Code,empinfo.br_code as Branch,empinfo.dept as Department,");
                sb.Append(" empinfo.gr_code as Grade from empinfo where 1=1  ");
                mSqlDataSource.SelectParameters.Clear();
                if (mStatus == "1")
                {
                    mStatus = "C";
                }
                else if (mStatus == "2")
                {
                    mStatus = "L";
                }
                sb.Append(GetEmpStatsuFilter(mStatus));
                // A filter that does not start with "and" (in any case) gets " And " prepended, so
                // " dept='X'" becomes " And  dept='X'" while " and dept='X'" is appended as given.
                // The check reads three characters after trimming, so a non-empty filter shorter
                // than that makes Substring throw, and the catch records it in gException.
                if (mfilter != "")
                {
                    if ((mfilter.Trim().Substring(0, 3).ToLower()) != "and")
                    {
                        sb.Append(" And ");
                    }
                    sb.Append(mfilter);
                }
                // When isEmployee is 0 and both session values exist, each one is ANDed into the
                // WHERE clause. If either is missing, neither is added.
                if (isEmployee == 0)
                {
                    if (Page.Session["RestrictALL"] != null && Page.Session["AllowALL"] != null)
                    {
                        sb.Append(" And ");
                        sb.Append(Convert.ToString(Page.Session["RestrictALL"]));
                        sb.Append(" And ");
                        sb.Append(Convert.ToString(Page.Session["AllowALL"]));
                    }
                }
                // Whatever SetEmpCheckerFilter returns for empinfo becomes the last part of the
                // WHERE clause, ahead of ORDER BY.
                sb.Append(TorriTix.GlobalFunctions.SetEmpCheckerFilter("empinfo"));
                sb.Append(" order by empinfo.emp_code asc");
                mSqlDataSource.SelectCommand = sb.ToString();
                mSqlDataSource.ProviderName = DBFactory.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                DBFactory.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
            }
        }
        /// <summary>
        /// Lists employees for the survey form.
        /// </summary>
        public static void EmpMastFilterForSurveyEmp(ref int Colpos, ref SqlDataSource mSqlDataSource, string mStatus, string mfilter, string mProvider)
        {
            StringBuilder sb = new StringBuilder();
            Colpos = 1;
            System.Web.UI.Page Page = new System.Web.UI.Page();
            PelriZa.Interface.IDatabase DBFactory = PelriZa.Factory.GalroNor.CreateFactory(mProvider);
            try
            {
                sb.Append(" SELECT empinfo.emp_name as Employee_Name,empinfo.emp_code as Code, empinfo.ticket_no as Ticket_Num,");
                sb.Append(" empinfo.emp_t_code as Employee_Code,empinfo.br_code as Branch,empinfo.dept as Department,");
                sb.Append(" empinfo.gr_code as Grade from empinfo  ");
                // The left joins keep employees that have no matching branch, department or grade.
                // None of their columns is selected, so they serve only conditions in mfilter or
                // the appended filters that name empbranch, empDept or empgrade. A code matched by
                // more than one row in one of these tables lists the employee more than once.
                sb.Append(" Left Join empbranch On empbranch.branch = empinfo.br_code  ");
                sb.Append(" Left Join empDept On empDept.dept = empinfo.dept  ");
                sb.Append(" Left Join empgrade On empgrade.grade = empinfo.gr_code  ");
                sb.Append(" where 1=1  ");
                mSqlDataSource.SelectParameters.Clear();
                // Status mapping and filter handling from here on match EmpMastFilterWithStatus;
                // only the FROM clause differs.
                if (mStatus == "1")
                {
                    mStatus = "C";
                }
                else if (mStatus == "2")
                {
                    mStatus = "L";
                }
                sb.Append(GetEmpStatsuFilter(mStatus));
                if (mfilter != "")
                {
                    if ((mfilter.Trim().Substring(0, 3).ToLower()) != "and")
                    {
                        sb.Append(" And ");
                    }
                    sb.Append(mfilter);
                }

                if (isEmployee == 0)
                {
                    if (Page.Session["RestrictALL"] != null && Page.Session["AllowALL"] != null)
                    {
                        sb.Append(" And ");
                        sb.Append(Convert.ToString(Page.Session["RestrictALL"]));
                        sb.Append(" And ");
                        sb.Append(Convert.ToString(Page.Session["AllowALL"]));
                    }
                }
                sb.Append(TorriTix.GlobalFunctions.SetEmpCheckerFilter("empinfo"));
                sb.Append(" order by empinfo.emp_code asc");
                mSqlDataSource.SelectCommand = sb.ToString();
                mSqlDataSource.ProviderName = DBFactory.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                DBFactory.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
            }
        }


        /// <summary>
        /// Lists the pay columns defined for one grade in printorder, with their formula, rounding,
        /// tax and account settings. mGrade fills the single ? as a string parameter after earlier
        /// parameters are cleared.
        /// </summary>
        public static void ColumnMasterList(ref int Colpos, ref SqlDataSource mSqlDataSource, string mProvider, string mGrade)
        {
            PelriZa.Interface.IDatabase DBFactory = PelriZa.Factory.GalroNor.CreateFactory(mProvider);
            Colpos = 1;
            StringBuilder sb = new StringBuilder();
            try
            {
                sb.Append("select col_code,col_name,f_slab,frmla, ");
                sb.Append("round_to,loan_part,p_day,slip,w_day, ");
                sb.Append("taxable,ex_limit,accountcode,oppaccountcode, ");
                sb.Append("isexclctc,actualbasis,hugloan ");
                sb.Append("from col_mast where gr_code=? ");
                sb.Append("order by printorder ");
                mSqlDataSource.SelectParameters.Clear();
                mSqlDataSource.SelectParameters.Add("@Grade", System.TypeCode.String, mGrade);
                mSqlDataSource.SelectCommand = sb.ToString();
                mSqlDataSource.ProviderName = DBFactory.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                DBFactory.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
            }
        }

        /// <summary>
        /// Lists distinct columns whose f_slab is 'P' and whose code starts with v, limited to
        /// grades held by employees matching mFilterCond. The filter goes inside the gr_code
        /// subquery and must start with AND, and no ORDER BY is applied.
        /// </summary>
        public static void Col_MastList(ref int Colpos, string mFilterCond, ref SqlDataSource mSqlDataSource, string mProvider)
        {
            PelriZa.Interface.IDatabase DBFactory = PelriZa.Factory.GalroNor.CreateFactory(mProvider);
            Colpos = 1;
            StringBuilder sb = new StringBuilder();
            try
            {
                sb.Append(" SELECT DISTINCT col_name as Column_Name, col_code as Column_Code FROM col_mast ");
                sb.Append(" WHERE 1=1 and f_slab = 'P' AND col_code LIKE 'v%' AND gr_code in (");
                sb.Append(" Select DISTINCT gr_code from empinfo where 1=1 ");
                sb.Append(mFilterCond);
                sb.Append(")");
                mSqlDataSource.SelectParameters.Clear();
                mSqlDataSource.SelectCommand = sb.ToString();
                mSqlDataSource.ProviderName = DBFactory.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                DBFactory.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
            }
        }

        /// <summary>
        /// This ColumnMasterList overload is told apart by argument order, with the filter string
        /// before the data source. It lists distinct column names and codes across all grades that
        /// match mFilterCond, sorted by code.
        /// </summary>
        public static void ColumnMasterList(ref int Colpos, string mFilterCond, ref SqlDataSource mSqlDataSource, string mProvider)
        {
            PelriZa.Interface.IDatabase DBFactory = PelriZa.Factory.GalroNor.CreateFactory(mProvider);
            Colpos = 1;
            StringBuilder sb = new StringBuilder();
            try
            {
                sb.Append(" SELECT DISTINCT col_name as Column_Name, col_code as Column_Code FROM col_mast ");
                sb.Append(" WHERE 1=1 ");
                sb.Append(mFilterCond);
                sb.Append(" Order by Column_Code ");
                mSqlDataSource.SelectParameters.Clear();
                mSqlDataSource.SelectCommand = sb.ToString();
                mSqlDataSource.ProviderName = DBFactory.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                DBFactory.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
            }
        }
        /// <summary>
        /// Lists login and profile fields for employees, filtered by mFilter and mStatus. "1" keeps
        /// employees with do_join on or before today and do_left on or after today, and "2" keeps
        /// those with do_left on or before today. Any other value adds no date condition.
        /// </summary>
        public static void ManageEmailPasswordList(ref int Colpos, ref SqlDataSource mSqlDataSource, string mProvider, string mFilter, string mStatus)
        {
            PelriZa.Interface.IDatabase DBFactory = PelriZa.Factory.GalroNor.CreateFactory(mProvider);
            Colpos = 1;
            StringBuilder sb = new StringBuilder();
            try
            {
                sb.Append("select webflag,emp_t_code,emp_name,do_join,email, ");
                sb.Append("password,do_left,empgreet,nickname,empcalendar, ");
                sb.Append("markwebatten,sysusername,emp_code from empinfo ");
                sb.Append("where 1=1 ");
                if (mFilter != "")
                {
                    if ((mFilter.Trim().Substring(0, 3).ToLower()) != "and")
                    {
                        sb.Append(" And ");
                    }
                    sb.Append(mFilter);
                }
                // Clearing happens after mFilter is added but before the date parameters, so only
                // the parameters added below are sent.
                mSqlDataSource.SelectParameters.Clear();
                if (mStatus == "1")
                {
                    // The two ? marks and their parameters are added in the same order, do_left
                    // then do_join, so that order must stay matched. A null do_left never
                    // satisfies do_left >= ?, so status "1" leaves those employees out.
                    sb.Append(" and empinfo.do_left >= ? and empinfo.do_join <= ? ");
                    // Both values are today's date at midnight, and DateTime.Today in the "2"
                    // branch gives the same value.
                    mSqlDataSource.SelectParameters.Add("@do_left", System.TypeCode.DateTime, System.DateTime.Now.Date.ToString());
                    mSqlDataSource.SelectParameters.Add("@do_join", System.TypeCode.DateTime, System.DateTime.Now.Date.ToString());
                }
                else if (mStatus == "2")
                {
                    sb.Append(" and empinfo.do_left <= ? ");
                    mSqlDataSource.SelectParameters.Add("@do_left", System.TypeCode.DateTime, System.DateTime.Today.ToString());
                }
                sb.Append(TorriTix.GlobalFunctions.SetEmpCheckerFilter("empinfo"));
                sb.Append("order by emp_t_code ");
                mSqlDataSource.SelectCommand = sb.ToString();
                mSqlDataSource.ProviderName = DBFactory.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                DBFactory.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
            }
        }

        /// <summary>
        /// Lists every shift roster by name, with its description and its id returned as Roster_Id.
        /// </summary>
        public static void RosterList(ref int Colpos, ref SqlDataSource mSqlDataSource, string mProvider)
        {
            PelriZa.Interface.IDatabase DBFactory = PelriZa.Factory.GalroNor.CreateFactory(mProvider);
            Colpos = 1;
            StringBuilder sb = new StringBuilder();
            try
            {
                sb.Append("Select RosterId as Roster_Id, RosterName, RosterDesc From ShiftRosterMaster ");
                sb.Append("Order By RosterName ");
                mSqlDataSource.SelectCommand = sb.ToString();
                mSqlDataSource.ProviderName = DBFactory.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                DBFactory.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
            }
        }
        #endregion Methods
    }
}
