/*
 * Holds the data for one swipe request: its dates, times, status, approval and shift fields, plus
 * the approver and employee contact details and the send flags used for notifications. Each
 * constructor chooses a database provider and builds objDB from it. The one that takes no
 * arguments reads the provider, company code and company name from the current web session.
 * GetSwipeReqCatName then reuses the shared mCmd1 and sb fields to look up a category name through
 * objDB. Because those fields are shared, overlapping calls on one instance would overwrite each
 * other's command text and parameters.
 */
#region NAMESPACES
using System;
using System.Data.Common;
using System.Web;
using SpineWorkFlow;
using System.Web.UI;
using WebConnection;
using HRUserSetup;
using System.Data.OleDb;
using TorriTix;
using System.Text;
#endregion NAMESPACES

//******************************************************************************
namespace ValsaRel
//******************************************************************************
{
    //******************************
    public partial class SwipeRequest : IEmail
    //******************************
    {
        //Properties of Swipe Request
        #region ATTRIBUTES
        private StringBuilder sb;
        
        public int Transno
        {
            get;
            set;
        }

        public int EmpCode
        {
            get;
            set;
        }

        public DateTime App_date
        {
            get;
            set;
        }

        public DateTime FromDate
        {
            get;
            set; 
        }

        public string InOutMode
        {
            get;
            set; 
        }

        public DateTime InTime
        {
            get;
            set;
        }
        public DateTime OutTime
        {
            get;
            set; 
        }

        public string Remark
        {
            get;
            set; 
        }

        public string AppStatus
        {
            get; 
            set;
        }

        public string IsEditable
        {
            get; 
            set;
        }
        
        public int Appr_Id
        {
            get;
            set;
        }
        
        public string Appr_Remark
        {
            get;
            set;
        }
        
        /// <summary>
        /// Nullable, so an approval date can be absent. App_date, by contrast, defaults to
        /// DateTime.MinValue when it is never set.
        /// </summary>
        public DateTime? Appr_Date
        {
            get;
            set;
        }

        public int FinalApproverEmpCode
        {
            get; 
            set;
        }
        
        public byte SwipeReqType { get; set; }

        /// <summary>
        /// Nullable. GetSwipeReqCatName treats both null and 0 as no category and returns an empty
        /// string for either.
        /// </summary>
        public int? SwipeReqCatId { get; set; }

        public string compCode { get; set; }

        public string Userkey
        {
            get; 
            set;
        }

        public string GUID
        {
            get; set;
        }

        /// <summary>
        /// Backed by mRequestForShift, which starts as false.
        /// </summary>
        public bool RequestForShift
        {
            get
            {
                return mRequestForShift;
            }
            set
            {
                mRequestForShift = value;
            }
        }

        public int ShiftId_curr
        {
            get; 
            set;
        }
        public int ShiftId_new
        {
            get;
            set;
        }

        /// <summary>
        /// Backed by mSwipeReqCatName, which starts as an empty string rather than null. A reader
        /// that has not set it gets "" instead of a null reference.
        /// </summary>
        public string SwipeReqCatName
        {
            get
            {
                return mSwipeReqCatName;
            }
            set
            {
                mSwipeReqCatName = value;
            }
        }

        public bool SwipeTransDataExists
        {
            get
            {
                return mSwipeTransDataExists;
            }
            set
            {
                mSwipeTransDataExists = value;
            }
        }

        public bool SwipeEntryFromDashBoardLight
        {
            get
            {
                return mSwipeEntryFromDashBoardLight;
            }
            set
            {
                mSwipeEntryFromDashBoardLight = value;
            }
        }

        /// <summary>
        /// Stays null until a caller assigns a shift id. This keeps "not chosen" distinct from any
        /// real id, including 0.
        /// </summary>
        public int? UserSelectedAutoShiftId
        {
            get
            {
                return mUserSelectedAutoShiftId;
            }
            set
            {
                mUserSelectedAutoShiftId = value;
            }
        }

        public DateTime? ToDate
        {
            get;set;
        }

        public bool AutoShiftKey
        {
            get; set;
        }

        public string DashboardLightIPAddress
        {
            get;set;
        }

        public string ErrMsgForRecal { get; set; }

        /// <summary>
        /// objDB is always assigned in both constructors. mCmd1 is filled on demand by
        /// GetSwipeReqCatName through BraneBex.GetCommand.
        /// </summary>
        private SpineWorkFlow.WorkFlowRules objWorkflow = null;
        private PayslipUserSetUp objUserSetUp = null;
        private OleDbCommand mCmd1 = null;
        private OleDbConnection mCon = null;
        private string mProvider = "";
        public Exception ex = null;
        private PelriZa.Interface.IDatabase objDB = null;
        private string compName = "";
        bool mRequestForShift = false;
        string mSwipeReqCatName = string.Empty;
        bool mSwipeTransDataExists = false;
        bool mSwipeEntryFromDashBoardLight = false;
        int? mUserSelectedAutoShiftId = null;
        public string DocName { get; set; }

        /// <summary>
        /// Public fields, not properties, and both default to false.
        /// </summary>
        public bool IsCallfromMobile = false;
        public bool IsCallfromUtility = false;

        public decimal BodyTemp
        {
            set;
            get;
        }

        #endregion ATTRIBUTES

        //**************
        #region OPERATION
        //==========================================================================================

        // Constructor
        public SwipeRequest(string mProvider)
        {
            // The provider is stored first because the factory call below reads this.mProvider.
            this.mProvider = mProvider;
            objDB = PelriZa.Factory.GalroNor.CreateFactory(this.mProvider);
        }

        public SwipeRequest()
        {
            // A new Page is created here only to reach Session. Convert.ToString turns a missing
            // session key into an empty string. This constructor also sets compCode and compName,
            // which the provider-only constructor leaves unset.
            Page p1 = new Page();
            mProvider = Convert.ToString(p1.Session["Provider"]);
            compCode = Convert.ToString(p1.Session["CompanyCode"]);
            compName = Convert.ToString(p1.Session["CompanyName"]);
            objDB = PelriZa.Factory.GalroNor.CreateFactory(this.mProvider);
        }
        //==========================================================================================
        public string ApproverEmail { get; set; }
        public string ApproverName { get; set; }
        public string ApproverMobile { get; set; }
        public string ApproverTCode { get; set; }

        //==========================================================================================
        public string EmpEmail_WF { get; set; }
        public string EmpName_WF { get; set; }
        public string EmpMobile_WF { get; set; }
        public string EmpTcode_WF { get; set; }

        public string MailUrl { get; set; }

        //==========================================================================================
        public string SendEmailToAppr { get; set; }
        public string SendSMSToAppr { get; set; }
        public string SendEmailToEmp { get; set; }
        public string SendSMSToEmp { get; set; }

        #region "Common Functions"
        public string GetSwipeReqCatName(int? pCategoryId)
        {
            try
            {
                // Null and 0 both return early, before any command is fetched or query is built. A
                // category id of 0 therefore never reaches the database.
                if (pCategoryId == null) return string.Empty;
                if (pCategoryId == 0) return string.Empty;

                // GetCommand fills mCmd1 by reference. The command text and parameters below are
                // written onto that shared instance.
                WebConnection.BraneBex.GetCommand(ref mCmd1);

                DbDataReader dr;
                dr = null;
                string stResult = string.Empty;
                // sb is a class field, and it is replaced on every call so earlier query text
                // never carries over.
                sb = new StringBuilder();
                sb.Append(" SELECT SwipeReqCategoryId, SwipeReqCategoryName ");
                sb.Append(" FROM SwipeReqCategory ");
                // The placeholder is positional. OleDb binds parameters by order, so the single
                // parameter added below fills this ? whatever its name is.
                sb.Append(" WHERE SwipeReqCategoryId = ? ");

                mCmd1.CommandText = sb.ToString();

                // Clearing matters because mCmd1 may still hold parameters from an earlier use. A
                // leftover parameter would shift the positional binding.
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@SwipeReqCategoryId", OleDbType.Integer).Value = pCategoryId;

                // Only the command text and parameter collection go to objDB, which runs the query
                // with the provider chosen in the constructor.
                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (dr != null)
                {
                    // Only the first row is read. If several rows shared the id, the first one
                    // returned would win. A category named " Night " would come back as "Night"
                    // because of the Trim.
                    if (dr.HasRows == true)
                    {
                        dr.Read();
                        stResult = Convert.ToString(dr["SwipeReqCategoryName"]).Trim();
                    }
                    dr.Close();
                }

                return stResult;
            }
            catch (Exception)
            {
                // Any exception yields an empty string, the same result as an id with no matching
                // row. Callers therefore cannot tell a failed lookup from a missing category.
                return string.Empty;
            }
        }
        #endregion

        #endregion OPERATION
        //* ------------------------ End of methods -------------------------*
        //*****************************************************************************
        public int HODEmpCode { get; set; }
        public bool IsCallFromHOD { get; set; }
        public DateTime AltSwipeDt { get; set; }
    }
}
