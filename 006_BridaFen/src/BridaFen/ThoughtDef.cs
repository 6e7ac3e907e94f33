/*
 * Reads and writes daily tips (ThoughtMast), polls (PollMast), documents and events
 * (CompPolicyDocs), meal menus (MealMast) and new-joinee and reward entries
 * (NewJoinee_RewardsDetails and NewJoinee_RewardsList) for an ASP.NET front end. One instance is
 * built from a provider string that goes to GalroNor.CreateFactory and is also used as the
 * connection string. Every statement then runs through that objDB with OleDb positional ?
 * placeholders, so parameters must be added in exactly the order their placeholders appear. Save
 * methods read the object's properties: an id of 0 means INSERT under a new id from a GetMaxID
 * call, and any other id means UPDATE. Load methods fill those same properties back from one row,
 * and list methods either configure a SqlDataSource for a bound control or return a DataSet. The
 * command, string builder and one reader live in shared fields that each method rebuilds, so calls
 * on one instance must not overlap.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
using System.Data;
using System.Data.OleDb;
using System.Text;
using System.Data.Common;
using System.Web.UI;
using System.Web.UI.WebControls;
using PelriZa.Interface;
using PelriZa.Factory;
using WebConnection;


namespace BridaFen
{
    /// <summary>
    /// One instance carries poll, document, meal, tip and new-joinee/reward state side by side,
    /// plus the database handle. A load method leaves its values in the properties so that a
    /// following save writes them back, and a dashboard list call also overwrites the detail
    /// properties as a side effect.
    /// </summary>
    public class ThoughtDef
    {
        /// <summary>
        /// Command reused by every instance method. Each method passes it to BraneBex.GetCommand
        /// and then sets its own text and, in most methods, clears and rebuilds its parameters, so
        /// nothing left from an earlier call should be relied on.
        /// </summary>
        private OleDbCommand mCmd1;
        /// <summary>
        /// Shared SQL builder. Every method assigns a fresh StringBuilder or clears it before
        /// composing a statement, so text never carries over from one call to the next.
        /// </summary>
        private StringBuilder sb;

        /// <summary>
        /// Written only for documents whose DocType is "D". DateTime.MinValue, the default, is
        /// stored as NULL by SaveCompPolicyDocs, and CallFillCompPolicyDocs overwrites these
        /// properties only when the row holds a value.
        /// </summary>
        public DateTime EventStartDate { get; set; }
        public DateTime EventEndDate { get; set; }

        /// <summary>
        /// Reader field used by DeletePoll_Old, CheckThoughtMastEntryExists,
        /// GetNewJoinee_RewardDetails and GetNewJoinee_RewardsList. Several other methods declare a
        /// local reader of the same name instead, so which one a given finally block closes depends
        /// on scope.
        /// </summary>
        private DbDataReader dr = null;
        /// <summary>
        /// Holds the string given to the constructor. It is the key for GalroNor.CreateFactory, the
        /// ConnectionString of every SqlDataSource configured here, and the argument to
        /// DbCommon.GetMaxID.
        /// </summary>
        private string mProvider = "";

        /// <summary>
        /// Database wrapper created from mProvider. All instance statements run through it, while
        /// the static GetMaxID builds its own.
        /// </summary>
        private IDatabase objDB = null;
        /// <summary>
        /// Poll state. SavePoll inserts when mPollId is 0 and otherwise updates that PollId.
        /// ValidatePollDate leaves this id out of its overlap search, and FillPollMast loads the
        /// row named by it.
        /// </summary>
        private int mPollId;
        private DateTime mFromDate;
        private DateTime mToDate;
        private int mPollType;
        private string mPollText;
        private string mOptType1;
        /// <summary>
        /// Option counters. SavePoll never sends them, but UnEditablePoll reports a poll whose
        /// OptVal1 to OptVal4 columns hold anything above zero.
        /// </summary>
        private int mOptVal1;
        private string mOptType2;
        private int mOptVal2;
        private string mOptType3;
        private int mOptVal3;
        private string mOptType4;
        private int mOptVal4;
        /// <summary>
        /// SavePoll always stores today's date in DateEntered and does not read this field.
        /// </summary>
        private DateTime mDateEntered;
        /// <summary>
        /// Document state for SaveCompPolicyDocs: 0 means insert under a new DocId, and any other
        /// value updates that row. CallFillCompPolicyDocs fills these fields back from one row.
        /// </summary>
        private int mDocId;
        private string mDocTitle;
        private string mDocDesc;
        private string mDocUrl;
        /// <summary>
        /// SaveCompPolicyDocs always writes 1 for WebFlag, whatever this field holds.
        /// </summary>
        private int mWebFlag;
        private int mOrderId;
        private string mDocType = "";
        private string mDocSubType = "";
       
        /// <summary>
        /// Comma-separated target lists exposed as Grade, Branch and Dept. SaveCompPolicyDocs and
        /// SaveNewJoinee_Reward store a null or blank value as NULL, and GetNewJoinee_RewardsList
        /// turns the loaded values into NOT IN filters.
        /// </summary>
        private string mGrade = "";
        private string mBranch = "";
        private string mDept = "";
        /// <summary>
        /// Unlike mGrade, mBranch and mDept these start as null. The save methods treat null and
        /// blank alike and store NULL.
        /// </summary>
        private string mDesigId;
        private string mDivisionId;
        private string mGroupId;
        private string mCategoryId;
        private string mUnitId;
        /// <summary>
        /// Meal fields. SaveMeal and FillMeal take their date and type as arguments instead of
        /// reading these.
        /// </summary>
        private int mMealSrNo = 0;
        private string mMealType = "";
        private string mMealDesc = "";
        private DateTime mMealDate;
        private string mDesigName;
        private string mDivisionName;
        private string mGroupName;
        private string mCategoryName;
        private string mUnitName;


        /// <summary>
        /// The string serves two roles. It picks the database implementation through
        /// GalroNor.CreateFactory, and it later becomes the ConnectionString of each configured
        /// SqlDataSource, so it must be a usable connection string.
        /// </summary>
        public ThoughtDef(string mProvider)
        {
            this.mProvider = mProvider;
            objDB = GalroNor.CreateFactory(this.mProvider);
        }

        public int PollId
        {
            get
            {
                return mPollId;
            }
            set
            {
                mPollId = value;
            }
        }

        public DateTime FromDate
        {
            get
            {
                return mFromDate;
            }
            set
            {
                mFromDate = value;
            }
        }

        public DateTime ToDate
        {
            get
            {
                return mToDate;
            }
            set
            {
                mToDate = value;
            }
        }

        public int PollType
        {
            get
            {
                return mPollType;
            }
            set
            {
                mPollType = value;
            }
        }

        public string PollText
        {
            get
            {
                return mPollText;
            }
            set
            {
                mPollText = value;
            }
        }

        public string OptType1
        {
            get
            {
                return mOptType1;
            }
            set
            {
                mOptType1 = value;
            }
        }

        public int OptVal1
        {
            get
            {
                return mOptVal1;
            }
            set
            {
                mOptVal1 = value;
            }
        }

        public string OptType2
        {
            get
            {
                return mOptType2;
            }
            set
            {
                mOptType2 = value;
            }
        }

        public int OptVal2
        {
            get
            {
                return mOptVal2;
            }
            set
            {
                mOptVal2 = value;
            }
        }

        public string OptType3
        {
            get
            {
                return mOptType3;
            }
            set
            {
                mOptType3 = value;
            }
        }

        public int OptVal3
        {
            get
            {
                return mOptVal3;
            }
            set
            {
                mOptVal3 = value;
            }
        }

        public string OptType4
        {
            get
            {
                return mOptType4;
            }
            set
            {
                mOptType4 = value;
            }
        }

        public int OptVal4
        {
            get
            {
                return mOptVal4;
            }
            set
            {
                mOptVal4 = value;
            }
        }

        public DateTime DateEntered
        {
            get
            {
                return mDateEntered;
            }
            set
            {
                mDateEntered = value;
            }
        }

        public int DocId
        {
            get
            {
                return mDocId;
            }
            set
            {
                mDocId = value;
            }
        }

        public string DocTitle
        {
            get
            {
                return mDocTitle;
            }
            set
            {
                mDocTitle = value;
            }
        }

        public string DocDesc
        {
            get
            {
                return mDocDesc;
            }
            set
            {
                mDocDesc = value;
            }
        }

        public string DocUrl
        {
            get
            {
                return mDocUrl;
            }
            set
            {
                mDocUrl = value;
            }
        }

        public int WebFlag
        {
            get
            {
                return mWebFlag;
            }
            set
            {
                mWebFlag = value;
            }
        }

        public int OrderId
        {
            get
            {
                return mOrderId;
            }
            set
            {
                mOrderId = value;
            }
        }

        public string DocType
        {
            get
            {
                return mDocType;
            }
            set
            {
                mDocType = value;
            }
        }

        public string DocSubType
        {
            get
            {
                return mDocSubType;
            }
            set
            {
                mDocSubType = value;
            }
        }

        public string Grade
        {
            get
            {
                return mGrade;
            }
            set
            {
                mGrade = value;
            }
        }

        public string Branch
        {
            get
            {
                return mBranch;
            }
            set
            {
                mBranch = value;
            }
        }

        public string Dept
        {
            get
            {
                return mDept;
            }
            set
            {
                mDept = value;
            }
        }
        public string DesigId
        {
            get
            {
                return mDesigId;
            }
            set
            {
                mDesigId = value;
            }
        }
        public string DivisionId
        {
            get
            {
                return mDivisionId;
            }
            set
            {
                mDivisionId = value;
            }
        }
        public string GroupId
        {
            get
            {
                return mGroupId;
            }
            set
            {
                mGroupId = value;
            }
        }
        public string CategoryId
        {
            get
            {
                return mCategoryId;
            }
            set
            {
                mCategoryId = value;
            }
        }
        public string UnitId
        {
            get
            {
                return mUnitId;
            }
            set
            {
                mUnitId = value;
            }
        }

        public string DesigName
        {
            get
            {
                return mDesigName;
            }
            set
            {
                mDesigName = value;
            }
        }
        public string DivisionName
        {
            get
            {
                return mDivisionName;
            }
            set
            {
                mDivisionName = value;
            }
        }
        public string GroupName
        {
            get
            {
                return mGroupName;
            }
            set
            {
                mGroupName = value;
            }
        }
        public string CategoryName
        {
            get
            {
                return mCategoryName;
            }
            set
            {
                mCategoryName = value;
            }
        }
        public string UnitName
        {
            get
            {
                return mUnitName;
            }
            set
            {
                mUnitName = value;
            }
        }




        public string MealType
        {
            get
            {
                return mMealType;
            }
            set
            {
                mMealType = value;
            }
        }

        public string MealDesc
        {
            get
            {
                return mMealDesc;
            }
            set
            {
                mMealDesc = value;
            }
        }

        public DateTime MealDate
        {
            get
            {
                return mMealDate;
            }
            set
            {
                mMealDate = value;
            }
        }

        public int MealSrNo
        {
            get
            {
                return mMealSrNo;
            }
            set
            {
                mMealSrNo = value;
            }
        }

        /// <summary>
        /// Set by CheckThoughtMastEntryExists from a matching row and written back by
        /// SaveThoughtMast, so an update keeps the stored date. For an insert the caller must set
        /// it first.
        /// </summary>
        public DateTime TipDate { get; set; }

        /// <summary>
        /// SaveThoughtMast stores this property, not its pTipText argument; the argument only
        /// decides whether the column is written. ImgFile works the same way.
        /// </summary>
        public string TipText { get; set; }

        public string ImgFile { get; set; }

        /// <summary>
        /// Becomes 0 when CheckThoughtMastEntryExists finds no match, which makes SaveThoughtMast
        /// insert. After an insert it holds the new SrNo.
        /// </summary>
        public int ThoughtMastSrNo { get; set; }

        /// <summary>
        /// A null value is saved as NULL. CallFillCompPolicyDocs never sets it back to null,
        /// because a NULL column comes back as 0 through Conversion.Val.
        /// </summary>
        public int? DocCategoryId { get; set; }

        // * Policy Docs & Events and Announcement * //
        public string GradeIds { get; set; }
        /// <summary>
        /// Poll target lists. SavePoll and FillPollMast use these plural properties, while the
        /// document and reward methods use Grade, Branch, Dept and the singular id properties
        /// instead.
        /// </summary>
        public string BranchIds { get; set; }
        public string DeptIds { get; set; }
        public string DesigIds { get; set; }
        public string DivisionIds { get; set; }
        public string GroupIds { get; set; }
        public string CategoryIDs { get; set; }
        public string UnitIds { get; set; }
        /// <summary>
        /// Sent as TinyInt values by SaveCompPolicyDocs, together with IsEmpAccRequire below. Only
        /// the full document listing returns IsEmpAccRequire.
        /// </summary>
        public int IsVisible { get; set; }
        public int IsEmpAccRequire { get; set; }

        // * New Joinee & Rewards * //
        public string Title { get; set; }
        /// <summary>
        /// Title and Description feed Title and Descp in NewJoinee_RewardsDetails, and Cust_Title
        /// and Cust_Descp in NewJoinee_RewardsList.
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// Flag on the detail row. A list row's flag comes from isActiveList_RR_NJ instead.
        /// </summary>
        public int isActive { get; set; }
        public int Type { get; set; }   // 1:New Joinee Details,2:Rewards Details
        public int ID { get; set; }     // Details Id
        /// <summary>
        /// Saved by SaveNewJoinee_Reward for both detail types, with null or DateTime.MinValue
        /// stored as NULL. GetNewJoinee_RewardDetails reads them back only for type 2.
        /// </summary>
        public DateTime? Rewards_StartDate { get; set; }
        public DateTime? Rewards_EndDate { get; set; }

        /// <summary>
        /// Used only by SaveNewJoinee_RewardsList when ListType is 1. Null or DateTime.MinValue is
        /// stored as NULL.
        /// </summary>
        public DateTime? NJ_StartDate { get; set; }
        public DateTime? NJ_EndDate { get; set; }

        public int isActiveList_RR_NJ { get; set; }
        /// <summary>
        /// 0 marks a new list row. SaveNewJoinee_RewardsList then checks for a duplicate employee
        /// and inserts under a new ListId.
        /// </summary>
        public int ListID { get; set; }
        /// <summary>
        /// Written to IsDesigHide. GetNewJoinee_RewardsList shows 1 as 'Yes' and any other value as
        /// 'No'.
        /// </summary>
        public int isDesig { get; set; }
        public string Achievement { get; set; }
        /// <summary>
        /// Must be unique within a ListType, and for rewards within the detail row given by ID.
        /// SaveNewJoinee_RewardsList rejects a clash before writing anything.
        /// </summary>
        public int DisplayOrder { get; set; }
        public int ListType { get; set; }   // 1:New Joinee,2:Rewards
        public int EmpCode { get; set; }
        public int IsDeptHide { get; set; }

        //Create ThoughtMast Control Master 
        public void FillThoughtMast(ref SqlDataSource SqlDataSource1, bool withCond)
        {
            // Sets all four commands of the bound control at once. With withCond the select is
            // narrowed by one SrNo placeholder whose value must come from the control's own
            // parameters, since none are added here. Without it every tip is listed by date.
            sb = new StringBuilder();
            sb.Remove(0, sb.Length);
            sb.Append(" SELECT SrNo, tipDate, TipText, ImgFile FROM ThoughtMast");
            if (withCond == true)
            {
                sb.Append(" WHERE SrNo = ?");
            }
            else
            {
                sb.Append(" ORDER BY tipDate");
            }
            SqlDataSource1.SelectCommand = sb.ToString();

            sb.Remove(0, sb.Length);
            // OleDb binds ? by position, so the control must supply update values as TipText,
            // ImgFile, SrNo and insert values as SrNo, tipDate, TipText, ImgFile.
            sb.Append("UPDATE ThoughtMast SET TipText = ?, ImgFile = ? WHERE SrNo = ?");
            SqlDataSource1.UpdateCommand = sb.ToString();

            sb.Remove(0, sb.Length);
            sb.Append("INSERT INTO ThoughtMast (SrNo,tipDate, TipText, ImgFile) VALUES (?, ?, ?, ?)");
            SqlDataSource1.InsertCommand = sb.ToString();

            sb.Remove(0, sb.Length);
            sb.Append("DELETE FROM ThoughtMast WHERE SrNo = ?");
            SqlDataSource1.DeleteCommand = sb.ToString();

            // ProviderName comes from objDB and ConnectionString is the constructor string. The
            // configured control is then passed to objDB.GetSqlDataSource.
            SqlDataSource1.ProviderName = objDB.ProviderName;
            SqlDataSource1.ConnectionString = mProvider;
            objDB.GetSqlDataSource(ref SqlDataSource1);

        }

        //Create PollMaster Control Master 
        public void FillPollMast(ref SqlDataSource SqlDataSource1)
        {
            // The left join keeps polls with no PollTrans row, whose PollTransID is then NULL.
            // DISTINCT collapses the one-row-per-transaction result back to one row per poll, so a
            // non-null PollTransID marks a poll with at least one PollTrans row.
            sb = new StringBuilder();
            sb.Append(" SELECT distinct PollMast.PollId, PollMast.FromDate, PollMast.ToDate,");
            sb.Append(" PollMast.PollText, PollMast.OptType1, PollMast.OptType2,");
            sb.Append(" PollMast.OptType3, PollMast.OptType4,polltype, PollTrans.PollId PollTransID ");
            sb.Append(" FROM PollMast left join PollTrans ");
            sb.Append(" on PollMast.PollId=PollTrans.PollId ");

            // Newest polls first, by start date.
            sb.Append(" order by  PollMast.FromDate desc");

            SqlDataSource1.SelectCommand = sb.ToString();
            SqlDataSource1.ProviderName = objDB.ProviderName;
            SqlDataSource1.ConnectionString = mProvider;
            objDB.GetSqlDataSource(ref SqlDataSource1);

        }

        //Save Poll 
        public bool SavePoll()
        {
            BraneBex.GetCommand(ref mCmd1);
            sb = new StringBuilder();
            try
            {
                // PollId is the last column and the last ? in both statements; in the UPDATE it
                // feeds the WHERE. That lets one 18-entry parameter list in a fixed order serve
                // both the INSERT and the UPDATE.
                if (mPollId == 0)
                {
                    sb.Append(" Insert into PollMast (FromDate,ToDate,");
                    sb.Append(" PollType,PollText,OptType1,OptType2,OptType3,");
                    sb.Append(" OptType4, DateEntered," +
                        " GradeIds,BranchIds,DeptIds,DesigIds,DivisionIds,GroupIds,CategoryIDs,UnitIds,");
                    sb.Append(" PollId) ");
                    sb.Append(" Values (?, ?, ?, ?, ?, ?, ?, ?,");
                    sb.Append(" ?, ?, ?, ?, ?, ?, ?,?, ");
                    sb.Append(" ?, ?)");
                    // The new id is taken before the statement runs and kept in mPollId. After the
                    // insert the object refers to the new row, so calling SavePoll again updates
                    // it instead of inserting a second poll.
                    mPollId = DbCommon.GetMaxID("PollMast", "PollId", mProvider);
                }
                else
                {
                    sb.Append(" UPDATE PollMast set FromDate=?, ToDate=?,");
                    sb.Append(" PollType=?, PollText=?, OptType1=?, OptType2=?,");
                    sb.Append(" OptType3=?, OptType4=?, DateEntered=?, " +
                        " GradeIds=?,BranchIds=?,DeptIds=?,DesigIds=?,DivisionIds=?,GroupIds=?,CategoryIDs=?,UnitIds=?");
                    sb.Append(" Where PollId=? ");
                }

                mCmd1.CommandText = sb.ToString();
                // Parameter names are only labels. OleDb matches values to ? by the order of Add,
                // so this sequence must mirror the column order built above.
                mCmd1.Parameters.Clear();

                mCmd1.Parameters.Add("@mFromDate", OleDbType.Date);
                mCmd1.Parameters.Add("@mToDate", OleDbType.Date);
                mCmd1.Parameters.Add("@mPollType", OleDbType.Integer);
                mCmd1.Parameters.Add("@mPollText", OleDbType.VarChar);
                mCmd1.Parameters.Add("@mOptType1", OleDbType.VarChar);
                mCmd1.Parameters.Add("@mOptType2", OleDbType.VarChar);
                mCmd1.Parameters.Add("@mOptType3", OleDbType.VarChar);
                mCmd1.Parameters.Add("@mOptType4", OleDbType.VarChar);
                mCmd1.Parameters.Add("@mDateEntered", OleDbType.Date);

                mCmd1.Parameters.Add("@GradeIds", OleDbType.VarChar);
                mCmd1.Parameters["@GradeIds"].IsNullable = true;
                mCmd1.Parameters.Add("@BranchIds", OleDbType.VarChar);
                mCmd1.Parameters["@BranchIds"].IsNullable = true;
                mCmd1.Parameters.Add("@DeptIds", OleDbType.VarChar);
                mCmd1.Parameters["@DeptIds"].IsNullable = true;
                mCmd1.Parameters.Add("@DesigIds", OleDbType.VarChar);
                mCmd1.Parameters["@DesigIds"].IsNullable = true;
                mCmd1.Parameters.Add("@DivisionIds", OleDbType.VarChar);
                mCmd1.Parameters["@DivisionIds"].IsNullable = true;
                mCmd1.Parameters.Add("@GroupIds", OleDbType.VarChar);
                mCmd1.Parameters["@GroupIds"].IsNullable = true;
                mCmd1.Parameters.Add("@CategoryIDs", OleDbType.VarChar);
                mCmd1.Parameters["@CategoryIDs"].IsNullable = true;
                mCmd1.Parameters.Add("@UnitIds", OleDbType.VarChar);
                mCmd1.Parameters["@UnitIds"].IsNullable = true;

                mCmd1.Parameters.Add("@mPollId", OleDbType.Integer);

                mCmd1.Parameters["@mFromDate"].Value = mFromDate;
                mCmd1.Parameters["@mToDate"].Value = mToDate;
                mCmd1.Parameters["@mPollType"].Value = mPollType;
                mCmd1.Parameters["@mPollText"].Value = mPollText;
                mCmd1.Parameters["@mOptType1"].Value = mOptType1;
                mCmd1.Parameters["@mOptType2"].Value = mOptType2;
                mCmd1.Parameters["@mOptType3"].Value = mOptType3;
                mCmd1.Parameters["@mOptType4"].Value = mOptType4;
                // DateEntered is always today's date, on update as well as insert.
                mCmd1.Parameters["@mDateEntered"].Value = DateTime.Today.Date;

                // Each target list is stored as NULL when null or empty. No Trim is applied here,
                // unlike the document save, so a value made of spaces is stored as it is.
                if (Convert.ToString(GradeIds ?? "") == "")
                {
                    mCmd1.Parameters["@GradeIds"].Value = DBNull.Value;
                }
                else
                {
                    mCmd1.Parameters["@GradeIds"].Value = GradeIds;
                }
                if (Convert.ToString(BranchIds ?? "") == "")
                {
                    mCmd1.Parameters["@BranchIds"].Value = DBNull.Value;
                }
                else
                {
                    mCmd1.Parameters["@BranchIds"].Value = BranchIds;
                }
                if (Convert.ToString(DeptIds ?? "") == "")
                {
                    mCmd1.Parameters["@DeptIds"].Value = DBNull.Value;
                }
                else
                {
                    mCmd1.Parameters["@DeptIds"].Value = DeptIds;
                }
                if (Convert.ToString(DesigIds ?? "") == "")
                {
                    mCmd1.Parameters["@DesigIds"].Value = DBNull.Value;
                }
                else
                {
                    mCmd1.Parameters["@DesigIds"].Value = DesigIds;
                }
                if (Convert.ToString(DivisionIds ?? "") == "")
                {
                    mCmd1.Parameters["@DivisionIds"].Value = DBNull.Value;
                }
                else
                {
                    mCmd1.Parameters["@DivisionIds"].Value = DivisionIds;
                }
                if (Convert.ToString(GroupIds ?? "") == "")
                {
                    mCmd1.Parameters["@GroupIds"].Value = DBNull.Value;
                }
                else
                {
                    mCmd1.Parameters["@GroupIds"].Value = GroupIds;
                }
                if (Convert.ToString(CategoryIDs ?? "") == "")
                {
                    mCmd1.Parameters["@CategoryIDs"].Value = DBNull.Value;
                }
                else
                {
                    mCmd1.Parameters["@CategoryIDs"].Value = CategoryIDs;
                }
                if (Convert.ToString(UnitIds ?? "") == "")
                {
                    mCmd1.Parameters["@UnitIds"].Value = DBNull.Value;
                }
                else
                {
                    mCmd1.Parameters["@UnitIds"].Value = UnitIds;
                }

                mCmd1.Parameters["@mPollId"].Value = mPollId;
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                return true;
            }
            catch (Exception ex)
            {
                // The cause is kept in TorriTix.GlobalFunctions.gException and the caller only
                // sees false.
                TorriTix.GlobalFunctions.gException = ex;
                return false;
            }
            finally
            {
            }
        }

        //Check Already Editted Poll 
        public DataSet UnEditablePoll()
        {
            DataSet tDataSet = new DataSet();
            sb = new StringBuilder();
            // Returns the PollIds, in ascending order, of polls with any OptVal column above zero.
            sb.Append(" SELECT PollMast.PollId FROM PollMast ");
            sb.Append(" where (OptVal1>0 or OptVal2>0 or OptVal3>0 or OptVal4>0)");
            sb.Append(" order by  PollMast.PollId");

            BraneBex.GetCommand(ref mCmd1);

            mCmd1.CommandText = sb.ToString();
            // The statement has no ? placeholders, and no parameters are cleared or added before
            // it runs.
            tDataSet = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

            return tDataSet;
        }

        //Delete 
        public void DeletePoll(string mPollIDs)
        {
            try
            {
                sb = new StringBuilder();
                // Ids arrive as a comma-separated string and are parsed one by one with
                // Convert.ToInt32, which accepts surrounding spaces but throws on an empty piece.
                // For "3,7," polls 3 and 7 are deleted, then the trailing empty entry ends the
                // loop through the outer catch.
                string[] pollids = mPollIDs.Split(',');
                BraneBex.GetCommand(ref mCmd1);

                // The statement and its single parameter are prepared once, and only the value
                // changes for each id.
                sb.Append(" Delete from PollMast Where PollId=? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@pollid", OleDbType.Integer);

                for (int i = 0; i < pollids.Length; i++)
                {
                    // A database error on one id is swallowed so the remaining ids still run. A
                    // parse error is not an OleDbException, so it stops the whole loop.
                    try
                    {
                        mCmd1.Parameters["@pollid"].Value = Convert.ToInt32(pollids[i]);
                        objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                    }
                    catch (OleDbException)
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                // The method is void, so failures are only recorded in gException and never
                // reported to the caller.
                TorriTix.GlobalFunctions.gException = ex;
            }
            finally
            {
            }

        }

        //Delete Old
        public void DeletePoll_Old(string mPollIDs)
        {
            try
            {
                sb = new StringBuilder();
                // For each id, the poll's dates, type and text are read, the row is deleted, and
                // an audit entry is built from the values read.
                string[] pollids = mPollIDs.Split(',');
                BraneBex.GetCommand(ref mCmd1);
                for (int i = 0; i < pollids.Length; i++)
                {
                    try
                    {
                        // Parameters are rebuilt on every pass. The single @pollid value feeds
                        // both the select and the delete.
                        mCmd1.Parameters.Clear();
                        mCmd1.Parameters.Add("@pollid", OleDbType.Integer);

                        //get polldetails
                        mCmd1.Parameters["@pollid"].Value = Convert.ToInt32(pollids[i]);

                        // These locals shadow the fields of the same names, so the object's own
                        // poll state is left untouched.
                        string mFromDate = "";
                        string mToDate = "";
                        string mPollType = "";
                        string mPollText = "";
                        mCmd1.CommandText = " select fromdate,todate,polltype,polltext from PollMast where pollid=? ";

                        dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                        // If the poll is missing, mFromDate stays empty and Convert.ToDateTime("")
                        // in the log step throws a FormatException. That exception escapes the
                        // OleDbException catch and ends the loop at this id.
                        if (dr.HasRows)
                        {
                            dr.Read();
                            mFromDate = dr["fromdate"].ToString();
                            mToDate = dr["todate"].ToString();
                            mPollType = dr["polltype"].ToString();
                            mPollText = dr["polltext"].ToString();
                        }
                        // The reader is closed before the same command is switched to the delete
                        // statement.
                        dr.Close();

                        sb.Clear();
                        sb.Append(" Delete from PollMast Where PollId=? ");
                        mCmd1.CommandText = sb.ToString();
                        objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                        // * Save Log * //
                        StringBuilder lstr = new StringBuilder();
                        lstr.Clear();
                        lstr.Append("Poll Question : ");
                        lstr.Append(mPollText);lstr.Append(", From Date : ");
                        // GlobalFunctions.FormatDate receives the parsed date and a format
                        // selector. The entry reads "Poll Question : <text>, From Date : <date>,
                        // To Date : <date>, Poll Type : <type>, Deleted ".
                        lstr.Append(TorriTix.GlobalFunctions.FormatDate(Convert.ToDateTime(mFromDate), 6));
                        lstr.Append(", To Date : ");
                        lstr.Append(TorriTix.GlobalFunctions.FormatDate(Convert.ToDateTime(mToDate), 6));
                        lstr.Append(", Poll Type : ");
                        lstr.Append(mPollType);
                        lstr.Append(", Deleted ");
                        // saveSettingsLog swallows its own errors, so a logging failure never
                        // interrupts the loop or undoes the delete.
                        saveSettingsLog(lstr.ToString(), "HR Activities -> Poll");
                    }
                    catch (OleDbException)
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                TorriTix.GlobalFunctions.gException = ex;
            }
            finally
            {
            }

        }

        //Check Date Available or not
        public bool ValidatePollDate()
        {
            DbDataReader dr = null;
            Boolean Rec_Exist = false;

            try
            {
                BraneBex.GetCommand(ref mCmd1);
                // Finds other polls whose FromDate–ToDate span contains this poll's FromDate (the
                // first pair) or its ToDate (the second pair). For a stored poll from the 10th to
                // the 20th and a new one from the 15th to the 25th, the first pair matches (10<=15
                // and 20>=15), so the dates are reported unavailable.
                mCmd1.CommandText = "Select PollId from PollMast Where ((FromDate<=? and ToDate>=?) or" +
                   "(FromDate<=? and ToDate>=?)) and PollId<>?";

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@FromDate", OleDbType.DBDate);
                mCmd1.Parameters.Add("@Todate", OleDbType.DBDate);
                mCmd1.Parameters.Add("@FromDate1", OleDbType.DBDate);
                mCmd1.Parameters.Add("@Todate1", OleDbType.DBDate);
                mCmd1.Parameters.Add("@PollId", OleDbType.Integer);

                // Both placeholders of each pair get the same date. The order is FromDate,
                // FromDate, ToDate, ToDate, then PollId.
                mCmd1.Parameters["@FromDate"].Value = mFromDate;
                mCmd1.Parameters["@Todate"].Value = mFromDate;
                mCmd1.Parameters["@FromDate1"].Value = mToDate;
                mCmd1.Parameters["@Todate1"].Value = mToDate;
                // A new poll has PollId 0, so every stored poll is compared. An edited poll skips
                // its own row.
                mCmd1.Parameters["@PollId"].Value = mPollId;
                mCmd1.CommandTimeout = 300;

                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (dr.HasRows)
                {
                    Rec_Exist = true;
                }
                else
                {
                    Rec_Exist = false;
                }
                dr.Close();

                // Returns true only when no overlapping poll exists. Any exception also yields
                // false, so false alone does not prove an overlap.
                if (Rec_Exist == true)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                if (dr != null)
                {
                    if (!dr.IsClosed) dr.Close();
                }
            }
        }

        //Save Events and Announcements
        public bool SaveCompPolicyDocs()
        {
            BraneBex.GetCommand(ref mCmd1);
            sb = new StringBuilder();
            try
            {
                // Column list, ? list and parameter list are built in the same order: 18 fixed
                // values, then the two event dates only when DocType is "D", then IsEmpAccRequire,
                // and finally DocId. DocId is the key column on insert and the WHERE value on
                // update. That makes 20 values, or 22 for "D".
                if (mDocId == 0)
                {
                    sb.Append(" Insert into CompPolicyDocs (DocTitle, DocDesc,");
                    sb.Append(" DocUrl, WebFlag, OrderId, DocType, DocSubType, ");
                    sb.Append(" GradeIds,BranchIds, DeptIds, DesigId, DivisionId, GroupId, CategoryId, ");
                    sb.Append(" UnitId, DocEntryDate, DocCategoryId, IsVisible ");

                    // The event-date columns are included only for "D" documents, so saving any
                    // other type never touches EventStartDate or EventEndDate.
                    if (DocType == "D") { sb.Append(" , EventStartDate,EventEndDate "); }

                    sb.Append(", IsEmpAccRequire ");
                    sb.Append(" , DocId  )");

                    sb.Append(" values (?, ?, ?, ?, ?, ?, ?, ?, ");
                    sb.Append(" ?, ?, ?, ?, ?, ?, ?, ?, ?, ? ");

                    if (DocType == "D") { sb.Append(" , ?, ? "); }

                    sb.Append(", ? ");

                    sb.Append(" , ? )");
                    // The new id is kept in mDocId before the insert runs, so it becomes the last
                    // parameter and the object then refers to the new row.
                    mDocId = DbCommon.GetMaxID("CompPolicyDocs", "DocId", mProvider);
                }
                else
                {
                    sb.Append(" UPDATE CompPolicyDocs Set DocTitle=?, DocDesc=?, DocUrl=?,");
                    sb.Append(" WebFlag=?, OrderId=?, DocType=?, DocSubType=?, ");
                    sb.Append(" GradeIds=?, BranchIds=?, DeptIds=?, DesigId=?, DivisionId=?, GroupId=?, CategoryId=?, ");
                    sb.Append(" UnitId=?, DocEntryDate=?, DocCategoryId=?, IsVisible=? ");

                    if (DocType == "D") { sb.Append(" , EventStartDate=?, EventEndDate=? "); }

                    sb.Append(", IsEmpAccRequire=? ");

                    sb.Append(" where DocId=? ");
                }

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@DocTitle", OleDbType.VarChar);
                mCmd1.Parameters.Add("@DocDesc", OleDbType.VarChar);
                mCmd1.Parameters.Add("@DocUrl", OleDbType.VarChar);
                mCmd1.Parameters["@DocUrl"].IsNullable = true;
                mCmd1.Parameters.Add("@WebFlag", OleDbType.Integer);
                mCmd1.Parameters.Add("@OrderId", OleDbType.Integer);
                mCmd1.Parameters.Add("@DocType", OleDbType.VarChar);
                mCmd1.Parameters.Add("@DocSubType", OleDbType.VarChar);
                mCmd1.Parameters.Add("@GradeIds", OleDbType.VarChar);
                mCmd1.Parameters["@GradeIds"].IsNullable = true;
                mCmd1.Parameters.Add("@BranchIds", OleDbType.VarChar);
                mCmd1.Parameters["@BranchIds"].IsNullable = true;
                mCmd1.Parameters.Add("@DeptIds", OleDbType.VarChar);
                mCmd1.Parameters["@DeptIds"].IsNullable = true;
                mCmd1.Parameters.Add("@DesigId", OleDbType.VarChar);
                mCmd1.Parameters["@DesigId"].IsNullable = true;
                mCmd1.Parameters.Add("@DivisionId", OleDbType.VarChar);
                mCmd1.Parameters["@DivisionId"].IsNullable = true;
                mCmd1.Parameters.Add("@GroupId", OleDbType.VarChar);
                mCmd1.Parameters["@GroupId"].IsNullable = true;
                mCmd1.Parameters.Add("@CategoryId", OleDbType.VarChar);
                mCmd1.Parameters["@CategoryId"].IsNullable = true;
                mCmd1.Parameters.Add("@UnitId", OleDbType.VarChar);
                mCmd1.Parameters["@UnitId"].IsNullable = true;
                mCmd1.Parameters.Add("@DocEntryDate", OleDbType.DBDate);
                mCmd1.Parameters.Add("@DocCategoryId", OleDbType.Integer);
                mCmd1.Parameters["@DocCategoryId"].IsNullable = true;
                mCmd1.Parameters.Add("@IsVisible", OleDbType.TinyInt);

                // The date parameters are added only for "D", at the same position as their ? in
                // the SQL, between IsVisible and IsEmpAccRequire.
                if (DocType == "D")
                {
                    mCmd1.Parameters.Add("@EventStartDate", OleDbType.DBDate);
                    mCmd1.Parameters["@EventStartDate"].IsNullable = true;
                    mCmd1.Parameters.Add("@EventEndDate", OleDbType.DBDate);
                    mCmd1.Parameters["@EventEndDate"].IsNullable = true;
                }

                mCmd1.Parameters.Add("@IsEmpAccRequire", OleDbType.TinyInt);

                // DocId is declared VarChar, while its value is the integer mDocId.
                mCmd1.Parameters.Add("@DocId", OleDbType.VarChar);

                mCmd1.Parameters["@DocTitle"].Value = mDocTitle;
                mCmd1.Parameters["@DocDesc"].Value = mDocDesc;
                // Only null becomes NULL here. An empty DocUrl, such as one CallFillCompPolicyDocs
                // loaded from a NULL column, is written as an empty string.
                if (mDocUrl == null)
                {
                    mCmd1.Parameters["@DocUrl"].Value = DBNull.Value;
                }
                else
                {
                    mCmd1.Parameters["@DocUrl"].Value = mDocUrl;
                }
                mCmd1.Parameters["@WebFlag"].Value = 1;
                mCmd1.Parameters["@OrderId"].Value = mOrderId;
                mCmd1.Parameters["@DocType"].Value = mDocType;
                mCmd1.Parameters["@DocSubType"].Value = mDocSubType;

                // Grade, Branch and Dept feed GradeIds, BranchIds and DeptIds. A value that is
                // null or only spaces becomes NULL; anything else is stored untrimmed.
                if (Convert.ToString(mGrade ?? "").Trim() == string.Empty)
                {
                    mCmd1.Parameters["@GradeIds"].Value = DBNull.Value;
                }
                else
                {
                    mCmd1.Parameters["@GradeIds"].Value = mGrade;
                }
                if (Convert.ToString(mBranch ?? "").Trim() == string.Empty)
                {
                    mCmd1.Parameters["@BranchIds"].Value = DBNull.Value;
                }
                else
                {
                    mCmd1.Parameters["@BranchIds"].Value = mBranch;
                }
                if (Convert.ToString(mDept ?? "").Trim() == string.Empty)
                {
                    mCmd1.Parameters["@DeptIds"].Value = DBNull.Value;
                }
                else
                {
                    mCmd1.Parameters["@DeptIds"].Value = mDept;
                }

                if (Convert.ToString(mDesigId ?? "").Trim() == string.Empty)
                {
                    mCmd1.Parameters["@DesigId"].Value = DBNull.Value;
                }
                else
                {
                    mCmd1.Parameters["@DesigId"].Value = mDesigId;
                }
                if (Convert.ToString(mDivisionId ?? "").Trim() == string.Empty)
                {
                    mCmd1.Parameters["@DivisionId"].Value = DBNull.Value;
                }
                else
                {
                    mCmd1.Parameters["@DivisionId"].Value = mDivisionId;
                }
                if (Convert.ToString(mGroupId ?? "").Trim() == string.Empty)
                {
                    mCmd1.Parameters["@GroupId"].Value = DBNull.Value;
                }
                else
                {
                    mCmd1.Parameters["@GroupId"].Value = mGroupId;
                }
                if (Convert.ToString(mCategoryId ?? "").Trim() == string.Empty)
                {
                    mCmd1.Parameters["@CategoryId"].Value = DBNull.Value;
                }
                else
                {
                    mCmd1.Parameters["@CategoryId"].Value = mCategoryId;
                }
                if (Convert.ToString(mUnitId ?? "").Trim() == string.Empty)
                {
                    mCmd1.Parameters["@UnitId"].Value = DBNull.Value;
                }
                else
                {
                    mCmd1.Parameters["@UnitId"].Value = mUnitId;
                }



                // DocEntryDate is set to today on update as well as insert, so editing a document
                // moves its entry date.
                mCmd1.Parameters["@DocEntryDate"].Value = System.DateTime.Now.Date;
                if (DocCategoryId != null)
                {
                    mCmd1.Parameters["@DocCategoryId"].Value = DocCategoryId;
                }
                else
                {
                    mCmd1.Parameters["@DocCategoryId"].Value = DBNull.Value;
                }
                mCmd1.Parameters["@IsVisible"].Value = IsVisible;

                if (DocType == "D")
                {
                    // DateTime.MinValue, the default of an unset property, is the marker for no
                    // date and is stored as NULL.
                    if (EventStartDate != DateTime.MinValue)
                    {
                        mCmd1.Parameters["@EventStartDate"].Value = EventStartDate;
                    }
                    else
                    {
                        mCmd1.Parameters["@EventStartDate"].Value = DBNull.Value;
                    }
                    if (EventEndDate != DateTime.MinValue)
                    {
                        mCmd1.Parameters["@EventEndDate"].Value = EventEndDate;
                    }
                    else
                    {
                        mCmd1.Parameters["@EventEndDate"].Value = DBNull.Value;
                    }
                }

                mCmd1.Parameters["@IsEmpAccRequire"].Value = IsEmpAccRequire;

                mCmd1.Parameters["@DocId"].Value = mDocId;
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                return true;
            }
            catch (Exception ex)
            {
                TorriTix.GlobalFunctions.gException = ex;
                return false;
            }
            finally
            {
            }
        }

        //Delete Events and Announcements
        public void DeletePolicyDocs(string mPollIDs)
        {
            try
            {
                sb = new StringBuilder();
                // Same loop as DeletePoll, over DocIds. A database error on one id is skipped,
                // while a non-numeric or empty id ends the loop and is recorded in gException.
                string[] pollids = mPollIDs.Split(',');
                BraneBex.GetCommand(ref mCmd1);

                sb.Append(" Delete from CompPolicyDocs Where DocId =? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@DocId", OleDbType.Integer);

                for (int i = 0; i < pollids.Length; i++)
                {
                    try
                    {
                        mCmd1.Parameters["@DocId"].Value = Convert.ToInt32(pollids[i]);
                        objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                    }
                    catch (OleDbException)
                    {
                    }
                }

            }
            catch (Exception ex)
            {
                TorriTix.GlobalFunctions.gException = ex;
            }
            finally
            {
            }

        }

        //Fill Events and Announcements
        public void FillCompPolicyDocs(ref SqlDataSource SqlDataSource1, string mDocType, string mDocCategoryId, string mEmpCode)
        {
            sb = new StringBuilder();
            // Parameters are cleared first so none remain from an earlier configuration of the
            // control. They are then added in the exact order of the ? in the chosen statement.
            SqlDataSource1.SelectParameters.Clear();

            // A non-empty mEmpCode selects the per-employee listing. Only an empty string selects
            // the full listing, so null takes the employee branch.
            if (mEmpCode != "")
            {
                sb.Append(" SELECT CompPolicyDocs.DocId, CompPolicyDocs.DocTitle, CompPolicyDocs.DocDesc, ");
                sb.Append(" CompPolicyDocs.DocUrl,CompPolicyDocs.WebFlag, CompPolicyDocs.OrderId, ");
                sb.Append(" CompPolicyDocs.DocType, DocCategoryMast.DocCategoryName , ");
                sb.Append(" CompPolicyDocs.gr_code, CompPolicyDocs.br_code, CompPolicyDocs.Dept, ");
                sb.Append(" CompPolicyDocs.DocCategoryId, CompPolicyDocs.DocDesc as DDesc, ");
                sb.Append(" IsVisible ");
               
                sb.Append(" FROM empinfo, CompPolicyDocs left join DocCategoryMast ");
                sb.Append(" on CompPolicyDocs.DocCategoryId=DocCategoryMast.DocCategoryId where 1=1 ");

                // empinfo is comma-joined to the documents and narrowed to one employee by
                // emp_code. Each NOT IN holds a single column, so it acts as <>: a document is
                // kept only when its gr_code, br_code, dept and DesigId all differ from the
                // employee's. A NULL on either side also drops the row, because the comparison is
                // never true.
                sb.Append(" And empinfo.gr_code not in (CompPolicyDocs.gr_code) ");
                sb.Append(" And empinfo.br_code not in (CompPolicyDocs.br_code) ");
                sb.Append(" And empinfo.dept not in (CompPolicyDocs.dept) ");
                sb.Append(" And empinfo.DesigId not in (CompPolicyDocs.DesigId)  ");
                // emp_code=? comes before the optional filters, so the parameters go in the order
                // @EmpCode, @DocType, @DocCategoryId.
                sb.Append(" and empinfo.emp_code=? ");

                if (mDocType != "")
                {
                    sb.Append(" and DocType = ? ");
                }
                // A category of "0" or "" means no category filter.
                if (mDocCategoryId != "0" && mDocCategoryId != "")
                {
                    sb.Append(" and CompPolicyDocs.DocCategoryId = ? ");
                }

                SqlDataSource1.SelectParameters.Add("@EmpCode", TypeCode.Int32, mEmpCode);
                if (mDocType != "")
                {
                    SqlDataSource1.SelectParameters.Add("@DocType", TypeCode.String, mDocType);
                }
                if (mDocCategoryId != "0" && mDocCategoryId != "")
                {
                    SqlDataSource1.SelectParameters.Add("@DocCategoryId", TypeCode.String, mDocCategoryId);
                }
            }
            else
            {
                sb.Append(" SELECT CompPolicyDocs.DocId, CompPolicyDocs.DocTitle, ");
                sb.Append(" CompPolicyDocs.DocDesc, CompPolicyDocs.DocUrl,CompPolicyDocs.WebFlag,");
                sb.Append(" CompPolicyDocs.OrderId, CompPolicyDocs.DocType, DocCategoryMast.DocCategoryName, ");
                // GradeIds, BranchIds and DeptIds are aliased to gr_code, br_code and Dept, so
                // both branches give the bound control the same column names.
                sb.Append(" CompPolicyDocs.GradeIds as gr_code,CompPolicyDocs.BranchIds as br_code,CompPolicyDocs.DeptIds as Dept, ");
                sb.Append(" CompPolicyDocs.DocCategoryId, CompPolicyDocs.DocDesc as DDesc, ");
                sb.Append(" IsVisible ");
                sb.Append(" , IsEmpAccRequire ");
                sb.Append(" FROM CompPolicyDocs left join DocCategoryMast ");
                sb.Append(" on CompPolicyDocs.DocCategoryId = DocCategoryMast.DocCategoryId where 1=1 ");
                if (mDocType != "")
                {
                    sb.Append(" and DocType = ? ");
                }
                if (mDocCategoryId != "0" && mDocCategoryId != "")
                {
                    sb.Append(" and CompPolicyDocs.DocCategoryId = ? ");
                }
                // Only the full listing is sorted, by OrderId and then title. The employee listing
                // has no ORDER BY and does not return IsEmpAccRequire.
                sb.Append(" order by  CompPolicyDocs.OrderId,DocTitle");

                if (mDocType != "")
                {
                    SqlDataSource1.SelectParameters.Add("@DocType", TypeCode.String, mDocType);
                }
                if (mDocCategoryId != "0" && mDocCategoryId != "")
                {
                    SqlDataSource1.SelectParameters.Add("@DocCategoryId", TypeCode.String, mDocCategoryId);
                }
            }

            SqlDataSource1.SelectCommand = sb.ToString();
            SqlDataSource1.ProviderName = objDB.ProviderName;
            SqlDataSource1.ConnectionString = mProvider;
            objDB.GetSqlDataSource(ref SqlDataSource1);
        }

        //Get EOA Using Doc Id
        public void CallFillCompPolicyDocs(int pDocId)
        {
            DbDataReader dr = null;
            // Any error is swallowed without a trace, which can leave the fields partly filled
            // from the row.
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append(" SELECT DocId, DocTitle, DocDesc, DocUrl, WebFlag, OrderId, DocType, ");
                sb.Append(" DocSubType, gr_code, br_code, Dept, DesigId, DivisionId, GroupId, ");
                sb.Append(" CategoryId, UnitId, DocEntryDate, DocCategoryId, GradeIds, BranchIds, DeptIds ");
                sb.Append(" ,EventStartDate, EventEndDate ");
                sb.Append(" FROM CompPolicyDocs ");
                sb.Append(" WHERE DocId = ? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@DocId", OleDbType.Integer).Value = pDocId;
                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (dr != null)
                {
                    // Only the first row is read. With no row the fields keep their previous
                    // values.
                    if (dr.HasRows)
                    {
                        dr.Read();

                        // Convert.ToString turns DBNull into an empty string, so NULL text columns
                        // come back as "". SaveCompPolicyDocs then writes the target lists back as
                        // NULL.
                        mDocTitle = Convert.ToString(dr["DocTitle"]);
                        mDocDesc = Convert.ToString(dr["DocDesc"]);
                        mDocUrl = Convert.ToString(dr["DocUrl"]);
                        // Conversion.Val reads the leading number of the text and gives 0 for
                        // empty text. A NULL OrderId, DocCategoryId or DocId therefore becomes 0,
                        // and DocCategoryId is later saved as 0 rather than NULL.
                        mOrderId = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(Convert.ToString(dr["OrderId"])));
                        mDocType = Convert.ToString(dr["DocType"]);
                        mDocSubType = Convert.ToString(dr["DocSubType"]);
                        mGrade = Convert.ToString(dr["GradeIds"]);
                        mBranch = Convert.ToString(dr["BranchIds"]);
                        mDept = Convert.ToString(dr["DeptIds"]);
                        mDesigId = Convert.ToString(dr["DesigId"]);
                        mDivisionId = Convert.ToString(dr["DivisionId"]);
                        mGroupId = Convert.ToString(dr["GroupId"]);
                        mCategoryId = Convert.ToString(dr["CategoryId"]);
                        mUnitId = Convert.ToString(dr["UnitId"]);
                        DocCategoryId = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(Convert.ToString(dr["DocCategoryId"])));
                        mDocId = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(Convert.ToString(dr["DocId"])));
                        // Event dates are assigned only when present, so a NULL keeps what the
                        // properties held, which is DateTime.MinValue on a fresh object. Each
                        // value goes through its string form before being parsed back.
                        if (!dr.IsDBNull(dr.GetOrdinal("EventStartDate")))
                        {
                            EventStartDate = Convert.ToDateTime(Convert.ToString(dr["EventStartDate"]));
                        }
                        if (!dr.IsDBNull(dr.GetOrdinal("EventEndDate")))
                        {
                            EventEndDate = Convert.ToDateTime(Convert.ToString(dr["EventEndDate"]));
                        }
                    }
                    dr.Close();
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (dr != null)
                {
                    if (!dr.IsClosed) dr.Close();
                }
            }
        }

        //Get NextAvailable OrderId for Category Document Type
        public int NextAvailableOrderId()
        {
            // Covers the whole table, ignoring type and category; the value comes straight from
            // DbCommon.GetMaxID.
            int mOrderId = DbCommon.GetMaxID("CompPolicyDocs", "OrderId", mProvider);
            return mOrderId;
        }

        /// <summary>
        /// Next OrderId within one document type, one category, or both. For ("D", "5") the
        /// condition is " and DocType=? and DocCategoryId=?" with values ["D","5"]. The result is
        /// the largest matching OrderId plus one, or 1 when nothing matches.
        /// </summary>
        public int NextAvailableOrderId(string tDocType, string tDocCategoryId)
        {
            string mCondField = "";
            ArrayList mCondValues = new ArrayList();
            if (tDocType != "")
            {
                mCondField = " and DocType=?";
                // The empty check runs before ?? "", so a null argument still adds its condition
                // and is compared with an empty string.
                mCondValues.Add(tDocType ?? "");
            }
            if (tDocCategoryId != "")
            {
                mCondField = mCondField + " and DocCategoryId=?";
                mCondValues.Add(tDocCategoryId ?? "");
            }
            int mOrderId = GetMaxID("CompPolicyDocs", "OrderId", mCondField, mProvider, mCondValues.ToArray());
            return mOrderId;
        }

        /// <summary>
        /// For conditions without placeholders. mCondField must be literal SQL, since no values are
        /// bound.
        /// </summary>
        public static int GetMaxID(string mTableName, string mFieldName, string mCondField, string mProvider)
        {
            return GetMaxID(mTableName, mFieldName, mCondField, mProvider, new object[0]);
        }

        /// <summary>
        /// Returns MAX(field)+1, with an optional condition placed after "Where 1=1" so every
        /// condition can start with " and ". A max of 7 gives 8. An empty or all-NULL set gives
        /// NULL, which Convert.ToString makes "" and Val makes 0, so the result is 1. Any exception
        /// returns 0.
        /// </summary>
        private static int GetMaxID(string mTableName, string mFieldName, string mCondField, string mProvider, object[] mCondValues)
        {
            DbDataReader dr = null;
            OleDbCommand tCmd = null;
            int mMaxId = 0;

            // Being static, it builds its own database object and command from mProvider instead
            // of using the instance's objDB and mCmd1.
            IDatabase lobjDB = GalroNor.CreateFactory(mProvider);
            BraneBex.GetCommand(ref tCmd);

            try
            {
                if (mCondField != "")
                {
                    // Table and field names go into the text directly; only condition values
                    // travel as parameters.
                    tCmd.CommandText = "Select Max(" + mFieldName + ") as MaxNo from " +
                    mTableName + " Where 1=1 " + mCondField;
                }
                else
                {
                    tCmd.CommandText = "Select Max(" + mFieldName + ") as MaxNo from " +
                    mTableName;
                }
                // Values are bound as VarChar in array order, which must match the order of ? in
                // mCondField.
                for (int i = 0; i < mCondValues.Length; i++)
                {
                    tCmd.Parameters.Add("@CondValue" + i, OleDbType.VarChar).Value = mCondValues[i];
                }
                dr = lobjDB.ExecReader(tCmd.CommandText, tCmd.Parameters);
                if (dr.HasRows)
                {
                    dr.Read();
                    // Val returns a double; the cast truncates it before one is added.
                    if (Microsoft.VisualBasic.Conversion.Val(Convert.ToString(dr[0])) == 0)
                    {
                        mMaxId = 1;
                    }
                    else
                    {
                        mMaxId = (int)Microsoft.VisualBasic.Conversion.Val(Convert.ToString(dr[0])) + 1;
                    }
                }
                dr.Close();
                return mMaxId;
            }
            catch (Exception)
            {
                return 0;
            }
            finally
            {
                if (dr != null)
                {
                    if (!dr.IsClosed) dr.Close();
                }
            }

        }

        // Normalizes a comma separated list of numeric ids for an IN clause
        private static string ToSafeIdList(string pIds)
        {
            // Each piece is trimmed, stripped of surrounding single quotes, parsed as a 64-bit
            // integer and written back in plain form, so " 3,'12', 5" becomes "3,12,5". An empty
            // or non-numeric piece throws, so "3,4," fails as a whole, and the caller's catch
            // decides what that means.
            string[] ids = pIds.Split(',');
            for (int i = 0; i < ids.Length; i++)
            {
                ids[i] = Convert.ToInt64(ids[i].Trim().Trim('\'')).ToString();
            }
            return string.Join(",", ids);
        }

        //Save Meal and Food List
        public bool SaveMeal(System.Collections.ArrayList ar, DateTime mMealDate, string mMealType)
        {
            BraneBex.GetCommand(ref mCmd1);
            sb = new StringBuilder();

            // Replaces the menu for one meal type on one date: every existing row for the pair is
            // deleted, then one row is inserted per list item. The statements run one by one, so
            // an error partway leaves the date holding only the items inserted before it. An empty
            // list just clears the date.
            try
            {
                // Delete all records of given date
                sb.Append(" Delete from MealMast Where MealType=? and MealDate=? ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@MealType", OleDbType.VarChar);
                mCmd1.Parameters.Add("@MealDate", OleDbType.Date);

                mCmd1.Parameters["@MealType"].Value = mMealType;
                mCmd1.Parameters["@MealDate"].Value = mMealDate;
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                sb.Remove(0, sb.Length);
                sb.Append(" Insert into MealMast (MealType,MealDate,");
                sb.Append(" MealDesc,SrNo) values (?, ?, ?, ?)");

                // The parameter collection is not cleared here. @MealType and @MealDate from the
                // delete stay first and @MealDesc and @SrNo are appended, which is exactly the
                // order of the insert's four ?.
                mCmd1.CommandText = sb.ToString();

                mCmd1.Parameters.Add("@MealDesc", OleDbType.VarChar);
                mCmd1.Parameters.Add("@SrNo", OleDbType.Integer);

                for (int i = 0; i < ar.Count; i++)
                {
                    mCmd1.Parameters["@MealDesc"].Value = ar[i].ToString();
                    // GetMaxID is called again for every item, after the previous insert has run,
                    // so each lookup sees the rows already added.
                    mCmd1.Parameters["@SrNo"].Value = DbCommon.GetMaxID("MealMast", "SrNo", mProvider);
                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                }

                return true;
            }
            catch (Exception ex)
            {
                TorriTix.GlobalFunctions.gException = ex;
                return false;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Binds a control to one date's menu for one meal type, in SrNo order. The date travels as
        /// a string that the control converts back to DateTime, and the two parameters follow the ?
        /// order: date first, then type.
        /// </summary>
        public void FillMeal(ref SqlDataSource SqlDataSource1, DateTime mMealDate, string mMealType)
        {
            sb = new StringBuilder();
            sb.Append(" SELECT MealDesc, SrNo from MealMast Where MealDate=? And MealType=?  Order by SrNo");

            SqlDataSource1.SelectParameters.Clear();
            SqlDataSource1.SelectParameters.Add("@MealDate", TypeCode.DateTime, mMealDate.ToString());
            SqlDataSource1.SelectParameters.Add("@MealType", TypeCode.String, mMealType);
            SqlDataSource1.SelectCommand = sb.ToString();
            SqlDataSource1.ProviderName = objDB.ProviderName;
            SqlDataSource1.ConnectionString = mProvider;
            objDB.GetSqlDataSource(ref SqlDataSource1);
        }

        public DataSet FillMealByDateMealType(DateTime MealFromDate, DateTime MealToDate, string MealType)
        {
            try
            {
                DataSet mDataSet = null;
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                mCmd1.Parameters.Clear();


                // Produces one row per date, with that day's MealDesc values joined by '|' as
                // Menu, for example "A|B|C". Only GDatabaseType 2, 3 and 4 build SQL; any other
                // value leaves the command text empty.
                switch (BraneBex.GDatabaseType)
                {
                    case 2: //MSSQL
                        sb.Append(" select distinct mealtype, mealdate, ");
                        // The correlated subquery concatenates '|' plus MealDesc for the same date
                        // through FOR XML PATH(''), and STUFF removes the leading '|'. Grouping
                        // also by SrNo gives one row per item, all with the same Menu, and
                        // DISTINCT reduces them to one row per date.
                        sb.Append(" STUFF((SELECT '|' + innerMealMast.MealDesc from mealmast innerMealMast ");
                        sb.Append(" where innerMealMast.mealdate = outerMealMast.mealdate and innerMealMast.MealType = ? ");
                        sb.Append(" and innerMealMast.MealDate>=? and innerMealMast.MealDate<=? FOR XML PATH('')), 1,1,'') AS Menu ");
                        sb.Append(" from MealMast outerMealMast where outerMealMast.MealType = ? ");
                        sb.Append(" and outerMealMast.MealDate>=? and outerMealMast.MealDate<=? ");
                        sb.Append(" group by outerMealMast.mealdate, outerMealMast.mealtype, outerMealMast.SrNo ");
                        // The MSSQL text has six ?: the three inside the subquery are added here,
                        // and the three in the outer WHERE are added after the switch. MySQL and
                        // Oracle need only the common three.
                        mCmd1.Parameters.Add("@MealType1", OleDbType.VarChar);
                        mCmd1.Parameters.Add("@MealFromDate1", OleDbType.Date);
                        mCmd1.Parameters.Add("@MealToDate1", OleDbType.Date);
                        mCmd1.Parameters["@MealType1"].Value = MealType;
                        mCmd1.Parameters["@MealFromDate1"].Value = MealFromDate;
                        mCmd1.Parameters["@MealToDate1"].Value = MealToDate;
                        break;
                    case 4: //MYSQL
                        sb.Append(" Select MealType,MealDate, group_concat(MealDesc separator '|') as Menu from ");
                        sb.Append(" mealmast where MealType = ? and ");
                        sb.Append(" MealDate>=? and MealDate<=? ");
                        sb.Append(" group by MealDate,MealType ");
                        break;
                    case 3: //ORACLE
                        sb.Append(" select MealType,MealDate, ListAgg(MealDesc,'|') Within Group ");
                        sb.Append(" (Order by MealDate) AS Menu From mealmast where MealType = ? and ");
                        sb.Append(" MealDate>=? and MealDate<=? ");
                        sb.Append(" Group by MealDate,MealType ");
                        break;
                }

                mCmd1.Parameters.Add("@MealType", OleDbType.VarChar);
                mCmd1.Parameters.Add("@MealFromDate", OleDbType.Date);
                mCmd1.Parameters.Add("@MealToDate", OleDbType.Date);

                mCmd1.Parameters["@MealType"].Value = MealType;
                mCmd1.Parameters["@MealFromDate"].Value = MealFromDate;
                mCmd1.Parameters["@MealToDate"].Value = MealToDate;

                mCmd1.CommandText = sb.ToString();
                mDataSet = new DataSet();
                mDataSet = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return mDataSet;
            }
            catch (Exception ex)
            {
                TorriTix.GlobalFunctions.gException = ex;
                return null;
            }

        }

        /// <summary>
        /// Turns a comma-separated id list into a quoted, comma-joined list of names from empgrade,
        /// empbranch or empdept, chosen by pMasterName regardless of case. For ("grade", "1,2")
        /// with names G1 and G2 it returns "'G1','G2'". No rows, blank or null arguments, or any
        /// error give an empty string.
        /// </summary>
        public string GetMasterData(string pMasterName, string pIds)
        {
            DbDataReader dr = null;
            try
            {
                string strResult = string.Empty;
                if (pMasterName.Trim() != string.Empty && pIds.Trim() != string.Empty)
                {
                    BraneBex.GetCommand(ref mCmd1);
                    sb = new StringBuilder();
                    if (pMasterName.ToLower() == "grade")
                    {
                        sb.Append("SELECT grade FROM empgrade WHERE GradeId IN (");
                        // The ids go into the IN list as text rather than parameters, so
                        // ToSafeIdList first rewrites them as plain integers. A malformed id
                        // throws there and the method returns "".
                        sb.Append(ToSafeIdList(pIds));
                        sb.Append(")");
                    }
                    else if (pMasterName.ToLower() == "branch")
                    {
                        sb.Append("SELECT branch FROM empbranch WHERE BranchId IN (");
                        sb.Append(ToSafeIdList(pIds));
                        sb.Append(")");
                    }
                    else if (pMasterName.ToLower() == "dept")
                    {
                        sb.Append("SELECT dept FROM empdept WHERE DeptId IN (");
                        sb.Append(ToSafeIdList(pIds));
                        sb.Append(")");
                    }

                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();
                    dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                    if (dr != null)
                    {
                        if (dr.HasRows)
                        {
                            while (dr.Read())
                            {
                                strResult = strResult + "'" + Convert.ToString(dr[0]) + "',";
                            }
                            // Drops the trailing comma left by the loop.
                            strResult = strResult.Remove(strResult.LastIndexOf(","));
                        }
                        dr.Close();
                    }
                }
                return strResult;
            }
            catch (Exception)
            {
                return string.Empty;
            }
            finally
            {
                if (dr != null) if (!dr.IsClosed) dr.Close();
            }
        }

        /// <summary>
        /// Looks up a tip by month and day only, ignoring the year, by comparing mtipDate with a
        /// month-day string built in SQL. The string's form depends on the database: MySQL gives,
        /// for example, "Jan 5"; MSSQL joins the three-letter month, a space and the first two
        /// characters of a style-113 conversion; Oracle joins month and day with no space. A match
        /// sets ThoughtMastSrNo and TipDate from the first row, and no match sets ThoughtMastSrNo
        /// to 0.
        /// </summary>
        private void CheckThoughtMastEntryExists(string mtipDate)
        {
            try
            {
                Boolean Rec_Exist = false;
                dr = null;
                BraneBex.GetCommand(ref mCmd1);

                sb = new StringBuilder();
                sb.Append(" SELECT SrNo, tipDate, TipText FROM ThoughtMast ");
                switch (BraneBex.GDatabaseType)
                {
                    case (4): //MYSQL
                        sb.Append(" WHERE CONCAT(date_format(tipDate,'%b'),' ',DAY(tipDate))= ? ");
                        break;
                    case (2): //MSSQL
                        sb.Append(" WHERE CONVERT(CHAR(3), DATENAME(mm,tipDate)) +' '+ CONVERT(char(2), tipDate,113) = ? ");
                        break;
                    case (3): //ORACLE
                        sb.Append(" WHERE To_CHAR(tipDate,'Mon') ||  EXTRACT(Day FROM tipDate)= ? ");
                        break;
                }

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@tipDate", OleDbType.VarChar).Value = mtipDate;
                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (dr != null)
                {
                    if (dr.HasRows)
                    {
                        if (dr.Read())
                        {
                            Rec_Exist = true;
                            ThoughtMastSrNo = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(Convert.ToString(dr["SrNo"])));
                            TipDate = Convert.ToDateTime(dr["TipDate"]);
                        }
                    }
                    else
                    {
                        ThoughtMastSrNo = 0;
                    }
                }
            }
            catch (Exception ex)
            {
                TorriTix.GlobalFunctions.gException = ex;
            }
            finally
            {
                if (dr != null)
                {
                    if (!dr.IsClosed) dr.Close();
                }
            }
        }

        /// <summary>
        /// Saves the tip for a month-day. CheckThoughtMastEntryExists runs first and decides
        /// between insert and update. The stored values come from the TipDate, TipText and ImgFile
        /// properties: ptipDate is only the lookup key, and pTipText and pImgFile only decide, by
        /// being non-empty, whether their columns are written. Returns false with Msg set when no
        /// row is affected or an error occurs.
        /// </summary>
        public bool SaveThoughtMast(string ptipDate, string pTipText, string pImgFile, ref string Msg)
        {
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                CheckThoughtMastEntryExists(ptipDate);

                sb = new StringBuilder();

                // The lookup ignores the year, so saving a month-day that already exists in any
                // year updates that row and keeps its stored date instead of adding a new row.
                if (ThoughtMastSrNo == 0)
                {
                    sb.Append(" INSERT INTO ThoughtMast ");
                    sb.Append(" ( tipDate, ");
                    // Columns and ? are added in the same order as the parameters below: tipDate,
                    // optional TipText, optional ImgFile, then SrNo. With text only, the statement
                    // is INSERT (tipDate, TipText, SrNo) VALUES (?, ?, ?).
                    if (pTipText != "")
                    {
                        sb.Append(" TipText, ");
                    }
                    if (pImgFile != "")
                    {
                        sb.Append(" ImgFile, ");
                    }
                    sb.Append(" SrNo ) ");

                    sb.Append(" VALUES (?, ");

                    if (pTipText != "")
                    {
                        sb.Append(" ?, ");
                    }
                    if (pImgFile != "")
                    {
                        sb.Append(" ?, ");
                    }

                    sb.Append(" ?) ");

                    // The new SrNo is kept in ThoughtMastSrNo so it becomes the last parameter.
                    ThoughtMastSrNo = DbCommon.GetMaxID("ThoughtMast", "SrNo", mProvider);
                }
                else
                {
                    sb.Append(" UPDATE ThoughtMast SET TipDate = ?");

                    if (pTipText != "")
                    {
                        sb.Append(" ,TipText = ?  ");
                    }
                    if (pImgFile != "")
                    {
                        sb.Append(" ,ImgFile = ?  ");
                    }

                    sb.Append(" WHERE SrNo = ? ");
                }

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@tipDate", OleDbType.Date).Value = TipDate;
                if (pTipText != "")
                {
                    mCmd1.Parameters.Add("@TipText", OleDbType.VarChar).Value = TipText;
                }
                if (pImgFile != "")
                {
                    mCmd1.Parameters.Add("@ImgFile", OleDbType.VarChar).Value = ImgFile;
                }

                mCmd1.Parameters.Add("@SrNo", OleDbType.Integer).Value = ThoughtMastSrNo;


                // Zero rows affected, for example an update whose SrNo no longer exists, is
                // reported as not saved.
                if (objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters) <= 0)
                {
                    Msg = "Data Not Saved.";
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                TorriTix.GlobalFunctions.gException = ex;
                Msg = "Data Not Saved , Some Error Occured";
                return false;
            }
        }

        /// <summary>
        /// Loads the poll named by PollId into the poll properties. With no row nothing changes,
        /// and any error is swallowed. NULL target lists come back as "", which SavePoll stores as
        /// NULL again.
        /// </summary>
        public void FillPollMast()
        {
            try
            {
                DbDataReader dr = null;
                BraneBex.GetCommand(ref mCmd1);

                sb = new StringBuilder();
                sb.Append(" SELECT PollMast.PollId, PollMast.FromDate, PollMast.ToDate,");
                sb.Append(" PollMast.PollText, PollMast.OptType1, PollMast.OptType2,");
                sb.Append(" PollMast.OptType3, PollMast.OptType4,polltype, ");
                sb.Append(" GradeIds,BranchIds,DeptIds,DesigIds,DivisionIds,GroupIds,CategoryIDs,UnitIds  ");
                sb.Append(" FROM PollMast");
                sb.Append(" WHERE PollId = ? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@PollId", OleDbType.Integer).Value = PollId;
                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (dr != null)
                {
                    if (dr.HasRows)
                    {
                        dr.Read();

                        // Convert.ToDateTime throws on a NULL date column, which sends control to
                        // the silent catch with the remaining properties unset.
                        FromDate = Convert.ToDateTime(dr["FromDate"]);
                        ToDate = Convert.ToDateTime(dr["ToDate"]);
                        PollText = Convert.ToString(dr["PollText"]);
                        OptType1 = Convert.ToString(dr["OptType1"]);
                        OptType2 = Convert.ToString(dr["OptType2"]);
                        OptType3 = Convert.ToString(dr["OptType3"]);
                        OptType4 = Convert.ToString(dr["OptType4"]);
                        PollType = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(Convert.ToString(dr["polltype"])));
                        GradeIds = Convert.ToString(dr["GradeIds"]);
                        BranchIds = Convert.ToString(dr["BranchIds"]);
                        DeptIds = Convert.ToString(dr["DeptIds"]);
                        DesigIds = Convert.ToString(dr["DesigIds"]);
                        DivisionIds = Convert.ToString(dr["DivisionIds"]);
                        GroupIds = Convert.ToString(dr["GroupIds"]);
                        CategoryIDs = Convert.ToString(dr["CategoryIDs"]);
                        UnitIds = Convert.ToString(dr["UnitIds"]);
                    }
                    dr.Close();
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (dr != null)
                {
                    if (!dr.IsClosed) dr.Close();
                }
            }
        }
        /// <summary>
        /// Same listing as FillThoughtMast without a filter or edit commands. ProviderName is fixed
        /// to System.Data.OleDb here instead of being taken from objDB.
        /// </summary>
        public void FillThoughtMaster(ref SqlDataSource mSqlDataSource1)
        {
            sb = new StringBuilder();
            sb.Append(" SELECT SrNo, tipDate, TipText, ImgFile FROM ThoughtMast ");
            sb.Append(" ORDER BY tipDate ");

            mSqlDataSource1.SelectParameters.Clear();
            mSqlDataSource1.SelectCommand = sb.ToString();
            mSqlDataSource1.ProviderName = "System.Data.OleDb";
            mSqlDataSource1.ConnectionString = mProvider;
            objDB.GetSqlDataSource(ref mSqlDataSource1);
        }

        /// <summary>
        /// Updates only ImgFile for one SrNo. Parameters are added ImgFile then SrNo to match the
        /// ?, and true is returned even when no row has that SrNo.
        /// </summary>
        public bool SaveThoughtOfTheDayImage(string strImageName, int intSrNo)
        {
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append(" UPDATE ThoughtMast SET ImgFile = ? WHERE SrNo = ? ");
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@ImgFile", OleDbType.VarChar);
                mCmd1.Parameters["@ImgFile"].Value = strImageName;
                mCmd1.Parameters.Add("@SrNo", OleDbType.Integer);
                mCmd1.Parameters["@SrNo"].Value = intSrNo;

                mCmd1.CommandText = sb.ToString();
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        #region *Common Functions for Poll,Events and Announcements * //
        //Get Emails for Notification
        public DataSet GetEmpEmailForPoll()
        {
            // Email of every employee whose EmpStatus is 'A'. On error the DataSet is still null,
            // so callers must check for null.
            DataSet mDataSet = null;
            BraneBex.GetCommand(ref mCmd1);
            sb = new StringBuilder();
            try
            {
                sb.Append(" SELECT Email FROM Empinfo WHERE EmpStatus = 'A' ");

                mCmd1.CommandText = sb.ToString();
                mDataSet = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return mDataSet;
            }
            catch (Exception)
            {
                return mDataSet;
            }
        }
        #endregion

        #region *New Joinee and Rewards* //

        // Get Meal Details
        public DataSet GetMealMenuForTheDay(string MealDate)
        {
            // All meal types for one date. The string is parsed by Convert.ToDateTime in the
            // current culture, and an unparsable value lands in the catch and returns null.
            DataSet mDataSet = null;
            BraneBex.GetCommand(ref mCmd1);
            sb = new StringBuilder();
            try
            {
                sb.Append(" SELECT MealDesc,MealType,MealDate ");
                sb.Append(" FROM MealMast ");
                sb.Append(" WHERE MealDate = ? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Date", OleDbType.Date);
                mCmd1.Parameters["@Date"].Value = Convert.ToDateTime(MealDate);

                mDataSet = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return mDataSet;
            }
            catch (Exception)
            {
                return mDataSet;
            }
        }

        //Save NewJoinee_RewardsDetails
        public bool SaveNewJoinee_Reward()
        {
            try
            {
                // Saves one detail row from the properties: ID 0 inserts under a new Id, and any
                // other ID updates that Id. For Type 1 every existing type-1 detail is deleted
                // before an insert, so only the new one remains; rewards (Type 2) may have many.
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();

                // If Save new then Delete old 
                if (Type == 1 && Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(ID)) == 0)
                {
                    sb.Append(" Delete From NewJoinee_RewardsDetails where DetailType= ? ");
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@DetailType", OleDbType.Integer);
                    mCmd1.Parameters["@DetailType"].Value = Type;
                    mCmd1.CommandText = sb.ToString();
                    objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                    sb.Clear();
                }
                if (Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(ID)) == 0)
                {
                    sb.Append(" Insert into NewJoinee_RewardsDetails ");
                    sb.Append(" ( Title, Descp, isActive, DetailType, CreatedDate,  ");
                    sb.Append("   DivisionId, GroupId,CategoryId, UnitId, ");
                    sb.Append("   GradeIds, BranchIds, DeptIds ");
                    sb.Append(" ,StartDate, EndDate, Id  ) ");
                    sb.Append(" values ");
                    sb.Append(" ( ?, ?, ?, ?, ?, ");
                    sb.Append("   ?, ?, ?, ?, ");
                    sb.Append("   ?, ?, ?, ");
                    sb.Append("   ?, ?, ? ) ");

                    // The new Id goes into ID, which becomes the last parameter.
                    ID = DbCommon.GetMaxID("NewJoinee_RewardsDetails", "Id", mProvider);
                }
                else
                {
                    sb.Clear();
                    sb.Append(" UPDATE NewJoinee_RewardsDetails ");
                    sb.Append(" SET Title = ?, Descp = ?, isActive = ?, DetailType = ?,  ");
                    sb.Append(" CreatedDate = ?, DivisionId = ?, GroupId = ?, CategoryId = ?,  ");
                    sb.Append(" UnitId = ?, GradeIds = ?, BranchIds = ?, DeptIds = ?, StartDate = ?, EndDate = ? ");
                    sb.Append(" WHERE Id=? ");
                }

                // Fifteen values in one fixed order serve both statements. The insert lists its
                // columns in this order with Id last, and the update sets the same fourteen
                // columns and uses Id in its WHERE. Values are assigned by name below in another
                // order, which is harmless because Add fixes the position.
                mCmd1.Parameters.Clear();

                mCmd1.Parameters.Add("@Title", OleDbType.VarChar);
                mCmd1.Parameters["@Title"].IsNullable = true;
                mCmd1.Parameters.Add("@Descp", OleDbType.VarChar);
                mCmd1.Parameters["@Descp"].IsNullable = true;
                mCmd1.Parameters.Add("@isActive", OleDbType.Integer);
                mCmd1.Parameters["@isActive"].IsNullable = true;
                // DetailType is declared VarChar, while Type is an integer.
                mCmd1.Parameters.Add("@DetailType", OleDbType.VarChar);
                mCmd1.Parameters["@DetailType"].IsNullable = true;
                mCmd1.Parameters.Add("@CreatedDate", OleDbType.DBDate);
                mCmd1.Parameters["@CreatedDate"].IsNullable = true;

                mCmd1.Parameters.Add("@DivisionId", OleDbType.VarChar);
                mCmd1.Parameters["@DivisionId"].IsNullable = true;
                mCmd1.Parameters.Add("@GroupId", OleDbType.VarChar);
                mCmd1.Parameters["@GroupId"].IsNullable = true;
                mCmd1.Parameters.Add("@CategoryId", OleDbType.VarChar);
                mCmd1.Parameters["@CategoryId"].IsNullable = true;
                mCmd1.Parameters.Add("@UnitId", OleDbType.VarChar);
                mCmd1.Parameters["@UnitId"].IsNullable = true;
                mCmd1.Parameters.Add("@GradeIds", OleDbType.VarChar);
                mCmd1.Parameters["@GradeIds"].IsNullable = true;
                mCmd1.Parameters.Add("@BranchIds", OleDbType.VarChar);
                mCmd1.Parameters["@BranchIds"].IsNullable = true;
                mCmd1.Parameters.Add("@DeptIds", OleDbType.VarChar);
                mCmd1.Parameters["@DeptIds"].IsNullable = true;

                mCmd1.Parameters.Add("@StartDate", OleDbType.DBDate);
                mCmd1.Parameters["@StartDate"].IsNullable = true;
                mCmd1.Parameters.Add("@EndDate", OleDbType.DBDate);
                mCmd1.Parameters["@EndDate"].IsNullable = true;




                mCmd1.Parameters["@Title"].Value = Title;
                mCmd1.Parameters["@Descp"].Value = Description;
                mCmd1.Parameters["@isActive"].Value = isActive;
                // CreatedDate is reset to today on every save, updates included.
                mCmd1.Parameters["@CreatedDate"].Value = DateTime.Now.Date;
                mCmd1.Parameters["@DetailType"].Value = Type;
                mCmd1.Parameters.Add("@Id", OleDbType.Integer);
                mCmd1.Parameters["@Id"].IsNullable = true;

                if (Convert.ToString(mDivisionId ?? "").Trim() == string.Empty)
                {
                    mCmd1.Parameters["@DivisionId"].Value = DBNull.Value;
                }
                else
                {
                    mCmd1.Parameters["@DivisionId"].Value = mDivisionId;
                }
                if (Convert.ToString(mGroupId ?? "").Trim() == string.Empty)
                {
                    mCmd1.Parameters["@GroupId"].Value = DBNull.Value;
                }
                else
                {
                    mCmd1.Parameters["@GroupId"].Value = mGroupId;
                }
                if (Convert.ToString(mCategoryId ?? "").Trim() == string.Empty)
                {
                    mCmd1.Parameters["@CategoryId"].Value = DBNull.Value;
                }
                else
                {
                    mCmd1.Parameters["@CategoryId"].Value = mCategoryId;
                }
                if (Convert.ToString(mUnitId ?? "").Trim() == string.Empty)
                {
                    mCmd1.Parameters["@UnitId"].Value = DBNull.Value;
                }
                else
                {
                    mCmd1.Parameters["@UnitId"].Value = mUnitId;
                }
                if (Convert.ToString(mGrade ?? "").Trim() == string.Empty)
                {
                    mCmd1.Parameters["@GradeIds"].Value = DBNull.Value;
                }
                else
                {
                    mCmd1.Parameters["@GradeIds"].Value = mGrade;
                }
                if (Convert.ToString(mBranch ?? "").Trim() == string.Empty)
                {
                    mCmd1.Parameters["@BranchIds"].Value = DBNull.Value;
                }
                else
                {
                    mCmd1.Parameters["@BranchIds"].Value = mBranch;
                }
                if (Convert.ToString(mDept ?? "").Trim() == string.Empty)
                {
                    mCmd1.Parameters["@DeptIds"].Value = DBNull.Value;
                }
                else
                {
                    mCmd1.Parameters["@DeptIds"].Value = mDept;
                }


                // Both detail types take their dates from Rewards_StartDate and Rewards_EndDate.
                // Null or DateTime.MinValue is stored as NULL.
                if (Rewards_StartDate == null || Rewards_StartDate == DateTime.MinValue)
                {
                    mCmd1.Parameters["@StartDate"].Value = DBNull.Value;
                }
                else
                {
                    mCmd1.Parameters["@StartDate"].Value = Rewards_StartDate;
                }
                if (Rewards_EndDate == null || Rewards_EndDate == DateTime.MinValue)
                {
                    mCmd1.Parameters["@EndDate"].Value = DBNull.Value;
                }
                else
                {
                    mCmd1.Parameters["@EndDate"].Value = Rewards_EndDate;
                }
                mCmd1.Parameters["@Id"].Value = ID;

                mCmd1.CommandText = sb.ToString();
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                return true;

            }
            catch (Exception ex)
            {
                TorriTix.GlobalFunctions.gException = ex;
                return false;
            }

        }

        //Save NewJoinee_RewardsList
        public bool SaveNewJoinee_RewardsList(ref string Err)
        {
            try
            {
                DbDataReader dr = null;
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();

                bool IsInsert = false;

                // First check: whether another row of the same ListType, and for rewards the same
                // DetailId, already uses this DisplayOrder. listid <> ? leaves out the row being
                // edited; for a new row ListID is 0, so every row counts.
                sb.Append(" Select * from NewJoinee_RewardsList ");
                sb.Append(" WHERE DisplayOrder= ? and ListType = ?  and listid <> ?");

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@DisplayOrder", OleDbType.Integer);
                mCmd1.Parameters.Add("@ListType", OleDbType.Integer);

                mCmd1.Parameters["@DisplayOrder"].Value = DisplayOrder;
                mCmd1.Parameters["@ListType"].Value = ListType;

                mCmd1.Parameters.Add("@ListId", OleDbType.Integer);
                mCmd1.Parameters["@ListId"].Value = ListID;
                // The DetailId filter and its parameter come last, after the listid ?, so text and
                // parameter order stay aligned.
                if (ListType == 2)
                {
                    sb.Append(" AND DetailId = ? ");
                    mCmd1.Parameters.Add("@DetailId", OleDbType.Integer);
                    mCmd1.Parameters["@DetailId"].IsNullable = true;
                    mCmd1.Parameters["@DetailId"].Value = ID;
                }


                mCmd1.CommandText = sb.ToString();
                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (dr.HasRows == true)
                {
                    // Each early return leaves Err set and writes nothing.
                    Err = "Display Order Already Exist! ";
                    return false;
                }
                dr.Close();

                sb.Clear();

                // * Check is Already Exist Emp in the list or not for insert * //
                if (ListID == 0)
                {
                    // Second check, only for new rows: an employee may appear once per ListType,
                    // and for rewards once per detail.
                    IsInsert = true;
                    sb.Append(" Select * from NewJoinee_RewardsList ");
                    sb.Append(" WHERE emp_code= ? and listType = ? ");

                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                    mCmd1.Parameters.Add("@ListType", OleDbType.Integer);

                    mCmd1.Parameters["@emp_code"].Value = EmpCode;
                    mCmd1.Parameters["@ListType"].Value = ListType;

                    if (ListType == 2)
                    {
                        sb.Append(" AND DetailId = ? ");
                        mCmd1.Parameters.Add("@DetailId", OleDbType.Integer);
                        mCmd1.Parameters["@DetailId"].IsNullable = true;
                        mCmd1.Parameters["@DetailId"].Value = ID;
                    }

                    mCmd1.CommandText = sb.ToString();
                    dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                    if (dr.HasRows == true)
                    {
                        Err = "Employee Already Added! ";
                        return false;
                    }
                    dr.Close();

                    sb.Clear();

                    // * Insert Query * //
                    sb.Append(" INSERT INTO  NewJoinee_RewardsList  ");
                    // Eight common columns come first, then three type-specific ones: isActive,
                    // ListId and DetailId for rewards, or StartDate, EndDate and ListId otherwise.
                    // Together they match the eleven ? below.
                    sb.Append(" ( Emp_code , IsDesigHide,IsdeptHide , Achievement , Cust_Title   ");
                    sb.Append("  , Cust_Descp , DisplayOrder  , ListType  ");
                    if (ListType == 2)
                    {
                        sb.Append(" ,isActive , ListId , DetailId  ");
                    }
                    else
                    {
                        sb.Append(" ,StartDate, EndDate , ListId ");
                    }
                    sb.Append(" ) Values( ");
                    sb.Append(" ?, ?, ?, ?, ");
                    sb.Append(" ?, ?, ?, ");
                    sb.Append(" ?, ?, ?  ");
                    sb.Append(" ,? ");
                    sb.Append(" )");

                    ListID = DbCommon.GetMaxID("NewJoinee_RewardsList", "ListId", mProvider);
                }
                else
                {
                    sb.Append(" UPDATE NewJoinee_RewardsList SET  Emp_code  = ? , IsDesigHide  = ?, ");
                    sb.Append(" IsdeptHide  = ?, ");
                    sb.Append(" Achievement  = ?, Cust_Title  = ?, Cust_Descp  = ?,  ");
                    sb.Append(" DisplayOrder  = ?, ListType  = ? ");

                    // An update never changes DetailId, so an existing row stays under its detail.
                    if (ListType == 1)
                    {
                        sb.Append(" , StartDate = ?, EndDate = ? ");
                    }
                    else
                    {
                        sb.Append(" ,isActive=? ");
                    }

                    sb.Append(" WHERE  ListId= ?  ");
                }

                // Parameters are rebuilt in statement order: the eight common values, then
                // StartDate and EndDate for ListType 1 or isActive otherwise, then ListId, and
                // DetailId last only for a reward insert. This lines up with both statements for
                // ListType 1 and 2.
                mCmd1.Parameters.Clear();

                mCmd1.Parameters.Add("@Emp_code", OleDbType.Integer);
                mCmd1.Parameters["@Emp_code"].IsNullable = true;
                mCmd1.Parameters.Add("@IsDesigHide", OleDbType.Integer);
                mCmd1.Parameters["@IsDesigHide"].IsNullable = true;
                mCmd1.Parameters.Add("@IsDeptHide", OleDbType.Integer);
                mCmd1.Parameters["@IsDeptHide"].IsNullable = true;
                mCmd1.Parameters.Add("@Achievement", OleDbType.VarChar);
                mCmd1.Parameters["@Achievement"].IsNullable = true;
                mCmd1.Parameters.Add("@Cust_Title", OleDbType.VarChar);
                mCmd1.Parameters["@Cust_Title"].IsNullable = true;
                mCmd1.Parameters.Add("@Cust_Descp", OleDbType.VarChar);
                mCmd1.Parameters["@Cust_Descp"].IsNullable = true;
                mCmd1.Parameters.Add("@DisplayOrder", OleDbType.Integer);
                mCmd1.Parameters["@DisplayOrder"].IsNullable = true;
                mCmd1.Parameters.Add("@ListType", OleDbType.Integer);
                mCmd1.Parameters["@ListType"].IsNullable = true;

                if (ListType == 1)
                {
                    mCmd1.Parameters.Add("@StartDate", OleDbType.DBDate);
                    mCmd1.Parameters["@StartDate"].IsNullable = true;
                    mCmd1.Parameters.Add("@EndDate", OleDbType.DBDate);
                    mCmd1.Parameters["@EndDate"].IsNullable = true;
                }
                else
                {
                    mCmd1.Parameters.Add("@isActive", OleDbType.Integer);
                    mCmd1.Parameters["@isActive"].IsNullable = true;

                }

                mCmd1.Parameters.Add("@ListId", OleDbType.Integer);
                mCmd1.Parameters["@ListId"].IsNullable = true;

                if (IsInsert == true && ListType == 2)
                {
                    mCmd1.Parameters.Add("@DetailId", OleDbType.Integer);
                    mCmd1.Parameters["@DetailId"].IsNullable = true;
                }

                mCmd1.Parameters["@Emp_code"].Value = EmpCode;
                mCmd1.Parameters["@IsDesigHide"].Value = isDesig;
                mCmd1.Parameters["@IsdeptHide"].Value = IsDeptHide;
                mCmd1.Parameters["@Achievement"].Value = Achievement;
                mCmd1.Parameters["@Cust_Title"].Value = Title;
                mCmd1.Parameters["@Cust_Descp"].Value = Description;
                mCmd1.Parameters["@DisplayOrder"].Value = DisplayOrder;
                mCmd1.Parameters["@ListType"].Value = ListType;

                if (ListType == 1)
                {
                    if (NJ_StartDate == null || NJ_StartDate == DateTime.MinValue)
                    {
                        mCmd1.Parameters["@StartDate"].Value = DBNull.Value;
                    }
                    else
                    {
                        mCmd1.Parameters["@StartDate"].Value = NJ_StartDate;
                    }
                    if (NJ_EndDate == null || NJ_EndDate == DateTime.MinValue)
                    {
                        mCmd1.Parameters["@EndDate"].Value = DBNull.Value;
                    }
                    else
                    {
                        mCmd1.Parameters["@EndDate"].Value = NJ_EndDate;
                    }
                }
                else
                {
                    // The list row's active flag comes from isActiveList_RR_NJ, not from the
                    // detail's isActive.
                    mCmd1.Parameters["@isActive"].Value = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(isActiveList_RR_NJ));
                }

                mCmd1.Parameters["@ListId"].Value = ListID;

                if (IsInsert == true && ListType == 2)
                {
                    mCmd1.Parameters["@DetailId"].Value = ID;
                }

                mCmd1.CommandText = sb.ToString();
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                return true;
            }
            catch (Exception ex)
            {
                TorriTix.GlobalFunctions.gException = ex;
                Err = "Something Went Wrong!";
                return false;
            }
            finally
            {
                if (dr != null)
                {
                    if (!dr.IsClosed) dr.Close();
                }
            }
        }

        //Get Data based on detailtype and id
        public bool GetNewJoinee_RewardDetails(int DetailType, int Id = 0)
        {
            try
            {
                dr = null;
                BraneBex.GetCommand(ref mCmd1);

                sb = new StringBuilder();

                // Loads detail rows into the shared properties: every type-1 row, or for type 2
                // the row with the given Id. If several rows come back the last one read wins.
                // With none the properties stay as they were and true is still returned.
                sb.Append(" Select * from NewJoinee_RewardsDetails Where DetailType = ? ");

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@DetailType", OleDbType.Integer);
                mCmd1.Parameters["@DetailType"].Value = DetailType;

                if (DetailType == 2)
                {
                    sb.Append("AND Id=? ");
                    mCmd1.Parameters.Add("@DetailId", OleDbType.Integer);
                    mCmd1.Parameters["@DetailId"].Value = Id;
                }
                mCmd1.CommandText = sb.ToString();
                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (dr.HasRows)
                {
                    while (dr.Read())
                    {
                        Title = Convert.ToString(dr["Title"]);
                        Description = Convert.ToString(dr["Descp"]);
                        isActive = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(Convert.ToString(dr["isActive"])));
                        Grade = Convert.ToString(dr["GradeIds"]);
                        Branch = Convert.ToString(dr["Branchids"]);
                        Dept = Convert.ToString(dr["Deptids"]);

                        DivisionId = Convert.ToString(dr["DivisionId"]);
                        GroupId = Convert.ToString(dr["GroupId"]);
                        CategoryId = Convert.ToString(dr["CategoryId"]);
                        UnitId = Convert.ToString(dr["UnitId"]);

                        if (DetailType == 2)
                        {
                            // Reward dates are read only for type 2. A NULL date makes
                            // Convert.ToDateTime throw, and the method returns false after the
                            // earlier properties were already set.
                            Rewards_StartDate = Convert.ToDateTime(dr["StartDate"]);
                            Rewards_EndDate = Convert.ToDateTime(dr["EndDate"]);
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                TorriTix.GlobalFunctions.gException = ex;
                return false;
            }
            finally
            {
                if (dr != null)
                {
                    if (!dr.IsClosed) dr.Close();
                }
            }
        }

        // Get Reward and NewJoinee
        public DataSet GetNewJoinee_RewardDetailsNew(int DetailType, bool IsDashboard = false)
        {
            try
            {
                DataSet mDataSet = null;
                BraneBex.GetCommand(ref mCmd1);

                sb = new StringBuilder();

                // Lists detail rows of one type. On the dashboard, rewards are limited to those
                // with StartDate <= today <= EndDate, so rewards without dates are left out there.
                sb.Append(" Select Id, Title, Descp, StartDate, EndDate from NewJoinee_RewardsDetails Where DetailType = ? ");

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@DetailType", OleDbType.Integer);
                mCmd1.Parameters["@DetailType"].Value = DetailType;

                if (IsDashboard == true && DetailType == 2)
                {
                    sb.Append(" AND StartDate <= ? and enddate >= ? ");
                    mCmd1.Parameters.Add("@StartDate_Today", OleDbType.DBDate);
                    mCmd1.Parameters["@StartDate_Today"].Value = DateTime.Today;
                    mCmd1.Parameters.Add("@EndDate_Today", OleDbType.DBDate);
                    mCmd1.Parameters["@EndDate_Today"].Value = DateTime.Today;
                }

                mCmd1.CommandText = sb.ToString();
                mDataSet = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return mDataSet;
            }
            catch (Exception ex)
            {
                TorriTix.GlobalFunctions.gException = ex;
                return null;
            }
        }

        // Get List
        public DataSet GetNewJoinee_RewardsList(int ListType, bool ForAll = false, bool IsDashboard = false, int EmpCode = 0, int Id = 0)
        {
            try
            {
                DataSet mDataSet = new DataSet();
                sb = new StringBuilder();
                BraneBex.GetCommand(ref mCmd1);
                // CanView works the opposite way to its name: false means the list query runs.
                // Outside the dashboard it is always false. On the dashboard it becomes false only
                // when the employee passes the detail's target filters; otherwise an empty DataSet
                // is returned.
                bool CanView = true;
                if (IsDashboard == true)
                {
                    // * Get Details form The detail table * //
                    GetNewJoinee_RewardDetails(ListType, Id);

                    // Grade, Branch, Dept and the id properties now hold the detail row's values
                    // from GetNewJoinee_RewardDetails, and the object keeps them after this method
                    // returns.
                    sb.Clear();

                    // * check emp_code in the Empinfo table is it in the allowed range or not * //
                    sb.Append(" Select Emp_code from empinfo ");
                    // The inner joins map the employee's dept, gr_code and br_code names to master
                    // ids. An employee without matching master rows is never found and so never
                    // sees the list.
                    sb.Append(" INNER JOIN empdept on  empinfo.dept = empdept.dept ");
                    sb.Append(" INNER JOIN empgrade on empinfo.gr_code = empgrade.grade ");
                    sb.Append(" INNER JOIN empbranch on  empinfo.br_code = empbranch.branch ");
                    sb.Append(" Where 1=1 ");

                    // Each listed id excludes employees who have it. With Grade "2,5", an employee
                    // of GradeId 5 returns no row and gets an empty result, while GradeId 3
                    // passes. For division, group, category and unit an employee with NULL still
                    // passes; grade, branch and dept have no such allowance.
                    if (Convert.ToString(Grade ?? "") != "")
                    {
                        // The lists are placed into the SQL as text, so ToSafeIdList rewrites them
                        // as plain integers first. A malformed list throws and the method returns
                        // null.
                        sb.Append(" And empgrade.GradeId not in (" + ToSafeIdList(Grade) + ") ");
                    }
                    if (Convert.ToString(Branch ?? "") != "")
                    {
                        sb.Append(" And empbranch.BranchId not in (" + ToSafeIdList(Branch) + ") ");
                    }
                    if (Convert.ToString(Dept ?? "") != "")
                    {
                        sb.Append(" And empdept.deptid not in (" + ToSafeIdList(Dept) + ") ");
                    }

                    if (Convert.ToString(DivisionId ?? "") != "")
                    {
                        sb.Append(" AND (empinfo.DivisionId NOT IN (");
                        sb.Append(ToSafeIdList(DivisionId));
                        sb.Append(") OR empinfo.DivisionId IS NUll ) ");
                    }
                    if (Convert.ToString(GroupId ?? "") != "")
                    {
                        sb.Append(" AND (empinfo.GroupId NOT IN (");
                        sb.Append(ToSafeIdList(GroupId));
                        sb.Append(") OR empinfo.GroupId IS NULL) ");
                    }
                    if (Convert.ToString(CategoryId ?? "") != "")
                    {
                        sb.Append(" AND (empinfo.CategoryId NOT IN (");
                        sb.Append(ToSafeIdList(CategoryId));
                        sb.Append(") OR empinfo.CategoryId IS NULL) ");
                    }
                    if (Convert.ToString(UnitId ?? "") != "")
                    {
                        sb.Append(" AND (empinfo.UnitId NOT IN (");
                        sb.Append(ToSafeIdList(UnitId));
                        sb.Append(") OR  empinfo.UnitID IS NULL) ");
                    }
                    sb.Append(" and empinfo.emp_code= ?");
                    mCmd1.Parameters.Clear();
                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                    mCmd1.Parameters["@emp_code"].Value = EmpCode;
                    dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                    if (dr != null)
                    {
                        if (dr.HasRows)
                        {
                            CanView = false;
                        }
                    }
                    dr.Close();
                }
                else
                {
                    CanView = false;
                }

                if (CanView == false)
                {
                    sb.Clear();
                    // * ListType = 2 for Rewards * //
                    sb.Append(" Select NewJoinee_RewardsList.ListId, Empinfo.photo,Empinfo.Emp_Name \"Name\",NewJoinee_RewardsList.Emp_Code, ");
                    sb.Append(" desigmaster.desigName \"Designation\", (case when NewJoinee_RewardsList.IsdesigHide=1 then 'Yes' else 'No'End) \"Hide Designation\",   ");
                    // Achievement and the custom title and description are included for rewards,
                    // or for any type when ForAll is set.
                    if (ListType == 2 || ForAll == true)
                    {
                        sb.Append(" NewJoinee_RewardsList.Achievement, NewJoinee_RewardsList.Cust_title \"Custom Title\", ");
                        sb.Append(" NewJoinee_RewardsList.Cust_Descp \"Custom Description\", ");
                    }
                    sb.Append("  NewJoinee_RewardsList.DisplayOrder \"Display Order\"  ");
                    if (ListType == 1)
                    {
                        sb.Append(" , NewJoinee_RewardsList.StartDate , NewJoinee_RewardsList.EndDate ");
                    }
                    else
                    {
                        sb.Append(" ,NewJoinee_RewardsList.isActive ");
                    }
                    sb.Append(" ,Empinfo.dept, (case when NewJoinee_RewardsList.IsdeptHide=1 then 'Yes' else 'No'End) as Hidedept ");

                    sb.Append(" FROM NewJoinee_RewardsList INNER JOIN empinfo ON NewJoinee_RewardsList.emp_code=empinfo.emp_code   ");
                    sb.Append(" INNER JOIN empdept on  empinfo.dept = empdept.dept ");
                    sb.Append(" INNER JOIN empgrade on empinfo.gr_code = empgrade.grade ");
                    sb.Append(" INNER JOIN empbranch on  empinfo.br_code = empbranch.branch ");
                    sb.Append(" LEFT JOIN desigmaster ON empinfo.Desigid=desigmaster.Desigid  where NewJoinee_RewardsList.listType = ?  ");

                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@ListType", OleDbType.Integer);
                    mCmd1.Parameters["@ListType"].Value = ListType;

                    // Parameters follow the ? order: ListType, then DetailId for rewards, then
                    // today twice for dashboard new-joinee lists. Those dashboard lists are
                    // limited to entries with StartDate <= today <= EndDate.
                    if (ListType == 2)
                    {
                        sb.Append("AND DetailId=? ");
                        mCmd1.Parameters.Add("@DetailId", OleDbType.Integer);
                        mCmd1.Parameters["@DetailId"].Value = Id;
                    }
                    if (IsDashboard == true && ListType == 1)
                    {
                        sb.Append(" AND StartDate <= ? and enddate >= ? ");
                        mCmd1.Parameters.Add("@StartDate_Today", OleDbType.DBDate);
                        mCmd1.Parameters["@StartDate_Today"].Value = DateTime.Today;
                        mCmd1.Parameters.Add("@EndDate_Today", OleDbType.DBDate);
                        mCmd1.Parameters["@EndDate_Today"].Value = DateTime.Today;
                    }



                    sb.Append(" ORDER BY NewJoinee_RewardsList.displayorder ");

                    mCmd1.CommandText = sb.ToString();
                    mDataSet = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                }
                // When the list query was skipped, this is the empty DataSet created at the start.
                // Null is returned only on an exception.
                return mDataSet;

            }
            catch (Exception ex)
            {
                TorriTix.GlobalFunctions.gException = ex;
                return null;
            }
            finally
            {
                if (dr != null) if (!dr.IsClosed) dr.Close();
            }
        }

        //Delete NewJoinee_RewardsList
        public bool DeleteNewJoinee_RewardsList(string mPollIDs)
        {
            try
            {
                sb = new StringBuilder();
                // Same per-id loop as DeletePoll, over ListIds. Returns true even when some ids
                // failed with a database error. Returns false only when parsing or setup throws,
                // after earlier ids may already be deleted.
                string[] pollids = mPollIDs.Split(',');
                BraneBex.GetCommand(ref mCmd1);

                sb.Append(" Delete from NewJoinee_RewardsList Where ListId =? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@ListId", OleDbType.Integer);

                for (int i = 0; i < pollids.Length; i++)
                {
                    try
                    {
                        mCmd1.Parameters["@ListId"].Value = Convert.ToInt32(pollids[i]);
                        objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                    }
                    catch (OleDbException)
                    {
                    }
                }
                return true;

            }
            catch (Exception ex)
            {
                TorriTix.GlobalFunctions.gException = ex;
                return false;
            }
            finally
            {
            }

        }

        // Hard Delete Rewards or New Joinee
        public bool DeleteAllNewJoinee_Rewards(int DetailType, string Ids = "")
        {
            try
            {
                sb = new StringBuilder();
                BraneBex.GetCommand(ref mCmd1);

                // Removes list rows before their detail rows. Type 1 clears every new-joinee row
                // in both tables, while type 2 deletes only the reward details whose ids are in
                // Ids, together with their list rows. A type-2 call with the default empty Ids
                // throws inside ToSafeIdList before any delete runs and returns false.
                sb.Append(" Delete from NewJoinee_RewardsList where ListType=? ");

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@ListType", OleDbType.Integer);
                mCmd1.Parameters["@ListType"].Value = DetailType;

                if (DetailType == 2)
                {
                    sb.Append("AND DetailId in (  ");
                    sb.Append(ToSafeIdList(Ids));
                    sb.Append(" )");
                }

                mCmd1.CommandText = sb.ToString();
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                sb.Clear();

                sb.Append(" Delete from NewJoinee_RewardsDetails where DetailType=? ");
                if (DetailType == 2)
                {
                    sb.Append("AND Id in (  ");
                    sb.Append(ToSafeIdList(Ids));
                    sb.Append(" )");
                }

                // The first delete has already run, so if this one fails the list rows stay
                // removed and false is returned.
                mCmd1.CommandText = sb.ToString();

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@DetailType", OleDbType.Integer);
                mCmd1.Parameters["@DetailType"].Value = DetailType;
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                return true;

            }
            catch (Exception ex)
            {
                TorriTix.GlobalFunctions.gException = ex;
                return false;
            }
        }

        // Get Max display order
        public int GetMaxOrder_NJRR(int ListType, int DetailId = 0)
        {
            try
            {
                int Order = 0;
                sb = new StringBuilder();

                DbDataReader dr = null;
                BraneBex.GetCommand(ref mCmd1);
                // Returns the largest DisplayOrder plus one, within a list type and, for rewards,
                // within one DetailId. A max of 4 gives 5. An empty list gives NULL, which Val
                // turns into 0, so the result is 1. Any exception returns 0.
                sb.Append(" SELECT max(DisplayOrder) AS DisplayOrder FROM NewJoinee_RewardsList ");
                sb.Append(" WHERE ListType=? ");

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@ListType", OleDbType.Integer);
                mCmd1.Parameters["@ListType"].Value = ListType;

                if (ListType == 2)
                {
                    sb.Append(" AND DetailId=? ");
                    mCmd1.Parameters.Add("@DetailId", OleDbType.Integer);
                    mCmd1.Parameters["@DetailId"].Value = DetailId;
                }


                mCmd1.CommandText = sb.ToString();
                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (dr.HasRows)
                {
                    while (dr.Read())
                    {
                        Order = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(Convert.ToString(dr["DisplayOrder"])));
                    }
                }
                dr.Close();

                Order = Order + 1;
                return Order;
            }
            catch (Exception)
            {
                return 0;
            }
            finally
            {
                if (dr != null)
                {
                    if (!dr.IsClosed) dr.Close();
                }
            }
        }

        // Save User Log
        private static void saveSettingsLog(string strLogDesc, string strmodulename)
        {
            try
            {
                // Builds an audit entry for the signed-in user. The employee code is read from the
                // "EmpCode" session value through a new Page, and the IP address from the current
                // request. Any failure, such as having no current request, is swallowed so the
                // caller's work continues.
                Page tpg = new Page();
                UserWebLog objUserWebLog = new UserWebLog();
                HomePageComp objHomePageComp = new HomePageComp();

                objUserWebLog.LogDesc = strLogDesc;
                objUserWebLog.TopMenuName = "Admin";
                objUserWebLog.ModuleName = strmodulename;
                objUserWebLog.Emp_code = Convert.ToInt32(tpg.Session["EmpCode"]);
                objUserWebLog.UserType = 2;


                // The log time is the current time with milliseconds dropped, assembled from
                // separate readings of DateTime.Now.
                objUserWebLog.LogDate = new DateTime(DateTime.Now.Year,
                    DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour,
                    DateTime.Now.Minute, DateTime.Now.Second);
                objUserWebLog.ActionId = 3;
                objUserWebLog.UserIP = System.Web.HttpContext.Current.Request.UserHostAddress.ToString();


                objUserWebLog.saveUserWebLog(false);

            }
            catch (Exception)
            {
            }
        }

        #endregion

        // not in use
        private string GetDocType(string mType)
        {
            // Maps a one-letter document type to its label, and unrecognised codes give an empty
            // string. "D" is the type that SaveCompPolicyDocs treats as carrying event dates.
            string strValue = "";
            switch (mType)
            {
                case "C":
                    strValue = "Corporate Guideline";
                    break;
                case "O":
                    strValue = "Others";
                    break;
                case "D":
                    strValue = "Events and Announcements";
                    break;
                case "N":
                    strValue = "New Joinee";
                    break;
                case "T":
                    strValue = "Onboard Activity";
                    break;
            }
            return strValue;
        }
    }
}
