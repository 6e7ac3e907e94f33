/*
 * Holds the shared state of the partial class OT. This includes the database helpers, approver and
 * employee contact details, notification switches, action metadata and the monthly summary task
 * status, each exposed as a settable property or a public field. The constructor keeps the
 * provider string in mProvider and builds objDB from it through
 * PelriZa.Factory.GalroNor.CreateFactory. Every query and update method in OT.HRApproval.cs runs
 * through objDB. Two of those methods also reuse mProvider as the SqlDataSource connection string.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Text;
using System.Net.Mail;
using PelriZa;
using PelriZa.Interface;
using SpineWorkFlow;
using System.Web;
using ValsaRel;
using System.Security.Cryptography.X509Certificates;


namespace ValsaRel
{
    public partial class OT
    {
        private SpineWorkFlow.WorkFlowRules objWorkflow = null; 
        /// <summary>
        /// Shared command object that the query methods pass to BraneBex.GetCommand by ref before
        /// setting its CommandText and parameters. Two calls on the same OT instance therefore must
        /// not run at once.
        /// </summary>
        OleDbCommand mCmd1 = null;
        OleDbConnection mCon = null;
        OleDbDataAdapter da1 = null;
        DataTable dt = null;
        DataSet ds = null;
        System.Data.Common.DbDataReader dr = null;
        IDatabase objDB = null;
        /// <summary>
        /// Kept after construction because GetOTApprovalListForHR and
        /// GetOTApprovalFromShiftListForHR assign it as the SqlDataSource ConnectionString.
        /// </summary>
        private string mProvider = "";

        private string compCode = "";
        private string compName = "";
        #region //Function to log System Error

        /// <summary>
        /// GetHRSql_OTApproval sets this to the caught exception when it fails and returns null, so
        /// the caller can read the cause here.
        /// </summary>
        public Exception ex = null;

        #endregion
        public DateTime App_date { get; set; }
        public int Appr_Id { get; set; }
        public string Appr_Remark { get; set; }

        public int FinalApproverEmpCode { get; set; }        
        public int? ActualApproverCode { get; set; }
        public string ApproverEmail { get; set; }
        public string ApproverName { get; set; }
        public string ApproverMobile { get; set; }
        public string ApproverTCode { get; set; }

        public string EmpEmail_WF { get; set; }
        public string EmpName_WF { get; set; }
        public string EmpMobile_WF { get; set; }
        public string EmpTcode_WF { get; set; }
        
        public string MailUrl { get; set; }
        public string SendEmailToAppr { get; set; }
        public string SendSMSToAppr { get; set; }
        public string SendEmailToEmp { get; set; }
        public string SendSMSToEmp { get; set; }




        


        


        public double COPlusHrsEmp { get; set; }
        public double COPlusHrsHOD { get; set; }

        /// <summary>
        /// Public backing field of IsCallFromHOD; writing either one changes the same value.
        /// </summary>
        public bool mIsCallFromHOD = false;

        public bool IsCallFromHOD
        {
            get { return mIsCallFromHOD; }
            set { mIsCallFromHOD = value; }
        }
        public string Action { get; set; }

        public string AccessPageName { get; set; }

        public int ActionEmpcode { get; set; }

        public string ActionEmpRole { get; set; }

        public int ApprAction { get; set; }

        public DateTime ActionDateTime { get; set; }
        public string errorMsg { get; set; }
        public int mnth_year { get; set; }


        public decimal MonthlyAttenOTHrs { get; set; }

        public decimal MonthlyNOtHrs { get; set; }

        public decimal AT9 { get; set; }

        public decimal AT10 { get; set; }

        public decimal srno { get; set; }
        public int recordStatus { get; set; }

        public bool IsCallfromMobile = false;

        public bool IsCallfromUtility = false;

        public string MnthlySummGennTaskID = string.Empty;
        public string MnthlySummGennStatus = string.Empty;
        public bool MnthlySummGennCancelTask = false;
        /// <summary>
        /// objDB must be built here before any query method runs, since those methods call it
        /// without checking for null.
        /// </summary>
        public OT(string mProvider)
        {
            this.mProvider = mProvider;
            objDB = PelriZa.Factory.GalroNor.CreateFactory(this.mProvider);

        }

    }
}
