/*
 * Holds one employee's tax-projection state and loads stored figures from the database for it. The
 * constructor builds the grade, tax-setup and reimbursement helpers and a database object from the
 * provider string. The two loaders each prepare the shared command mCmd1, bind positional
 * parameters and read through objDB.ExecReader. GetPreviousSalary fills the mPrev* fields that the
 * Prev* properties expose, and EmpLoanPerkValue returns one perk figure. Neither loader throws:
 * failures go into GlobalFunctions.gException and GErrorMsg, so callers must check those.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using PelriZa;
using HRUserSetup;
using WebConnection;
using TorriTix;
using SpineEssData;
using Microsoft.VisualBasic;

namespace BridaFen {
    public partial class TaxProjection : EmpInfo {

        private ReimMast objReim;
        private OleDbCommand cmd1;
        private GradeSetUp objGrade;
        private HRUserSetup.TaxSetUp objUserSetup;
        private DataSet dsTemp;
        private DataView dvAtten;
        private DataView dvActualAtten;
        private DataView dvMonthlyAtten;
        public DataView dvPerks;
        private DataView dvLoanSetup;
        private DataView dvReim;
        private DateTime FinStartDate;
        private DateTime FinEndDate;
        private DateTime LastProcessedDate;
        private const string CurrentFinYr = "0809";
        public byte ReturnUserHRAExempt;
        private string ColName;
        private bool ProjLastSalary;
        private bool Reimbursement;
        private DateTime mWebInvestDate;
        private int mSrNo;
        public byte IsProjOnly;

        public int PreviousDecSrNo { get; set; }

        public string exmp_Allowance { get; set; }

        /// <summary>
        /// These previous-salary totals start at zero. GetPreviousSalary writes them only when a
        /// prevsal row is found, so on a miss they keep zero or whatever was set last.
        /// </summary>
        private float mPrevBasic = 0f;
        private float mPrevAllowance = 0f;
        private float mPrevPF = 0f;
        private float mPrevPT = 0f;
        private float mPrevFor = 0f;
        private float mPrevTDS = 0f;
        private float mPrevHRA = 0f;
        private float mPrevDA = 0f;
        public int NoOfMonths = 0;
        public int SalaryMonth = 0;
        private int LastProcessedIn = 0;
        private int FirstProcessedMonth = 0;
        private bool IsNewJoinee = false;
        private bool IsLeaving = false;
        private int mMonthOfLeft = 0;
        private double mDaysPresentInLastMonth = 0d;
        private int mTotDaysinLastMonth = 0;
        private int mMonthOfJoin = 0;
        private double mDaysPresentInFirstMonth = 0d;
        private int mTotDaysinFirstMonth = 0;
        private string FinYear = "";
        private string IntMadeOrDec = "";
        private string BasicCode = ",";
        private string StayingIn = "";
        private double BaseProjHRA = 0d;
        private double BaseProjHRASalary = 0d;
        private double HRALast = 0d;
        private double HRALastSalary = 0d;
        private double ProjHRASalary = 0d;
        private double ProjHRA = 0d;
        private double tempAmt = 0d;
        private double AccomodationSalary = 0d;
        private double AccommodationPerk = 0d;
        private double RateOfAccomodationPerk = 0d;
        private double calamt = 0d;
        public string HRACode = "";
        public string DACode = "";
        public double TotalFinalHRA = 0d;
        private double VehiclePerk = 0d;
        private double HotelAccomodationPerk = 0d;
        private double LoanPerk = 0d;
        private double InvestAmt = 0d;
        private int LoanMnthYear = 0;
        private bool IsHouseLoan = false;
        private bool mIsWebAmtProj = false;
        private int NPSCont80CCD2 = 0;
        private int mFromPeriod = 0;
        private int mToPeriod = 0;
        public Hashtable Taxtab = new Hashtable();
        private double mTaxableIncome = 0d;
        private string mInvType = "";
        private string mNarr = "";
        private double mWebAmt = 0d;
        public double TotalActualHRA = 0d;
        public double TotalActualHRAForYrly = 0d;
        private string mIncRoundRs10 = "0";
        private string ActualExemptInDec = "0";
        private string mIsHouseLetOut = "N";
        private string mDocName = "";
        private double conveyanceAmt = 0d;
        private double conveyanceHandicap = 0d;
        private int PTSlab_MnthYear = 0;
        private double orgPTProj = 0d;
        public bool CallFromInvCopy = false;
        /// <summary>
        /// Every query here executes through this object; mCmd1 only carries the SQL text and the
        /// parameter collection handed to it.
        /// </summary>
        private PelriZa.Interface.IDatabase objDB = null;
        public bool IsCallFrmWebPayrollDB = false;

        /// <summary>
        /// Provider is assigned before CreateFactory reads it, so objDB uses the same provider
        /// string as the base class and the helper objects.
        /// </summary>
        public TaxProjection(string mProvider): base(mProvider) {
            Provider = mProvider;
            objGrade = new GradeSetUp(mProvider);
            objUserSetup = new HRUserSetup.TaxSetUp(mProvider);
            objReim = new ReimMast(mProvider);
            objDB = PelriZa.Factory.GalroNor.CreateFactory(Provider);
        }

        /// <summary>
        /// The Prev* properties read and write the mPrev* fields directly, so a value set by a
        /// caller is replaced on the next successful GetPreviousSalary.
        /// </summary>
        public float PrevBasic
        {
            get { return mPrevBasic; }
            set { mPrevBasic = value; }
        }

        public float PrevAllowance
        {
            get { return mPrevAllowance; }
            set { mPrevAllowance = value; }
        }

        public float PrevPF
        {
            get { return mPrevPF; }
            set { mPrevPF = value; }
        }

        public float PrevPT
        {
            get { return mPrevPT; }
            set { mPrevPT = value; }
        }

        public float PrevFor
        {
            get { return mPrevFor; }
            set { mPrevFor = value; }
        }

        public float PrevTDS
        {
            get { return mPrevTDS; }
            set { mPrevTDS = value; }
        }

        public float PrevHRA
        {
            get { return mPrevHRA; }
            set { mPrevHRA = value; }
        }

        public float PrevDA
        {
            get { return mPrevDA; }
            set { mPrevDA = value; }
        }

        public double TaxableIncome
        {
            get { return mTaxableIncome; }
            set { mTaxableIncome = value; }
        }

        public DateTime WebInvestDate
        {
            get { return mWebInvestDate; }
            set { mWebInvestDate = value; }
        }

        public string InvestmentType
        {
            get { return mInvType; }
            set { mInvType = value; }
        }

        public string Narr
        {
            get { return mNarr; }
            set { mNarr = value; }
        }

        public double WebInvestAmt
        {
            get { return mWebAmt; }
            set { mWebAmt = value; }
        }

        public int SrNo
        {
            get { return mSrNo; }
            set { mSrNo = value; }
        }

        public string IntMadeOrDec1
        {
            get { return IntMadeOrDec; }
        }

        public string IncRoundRs10
        {
            get { return mIncRoundRs10; }
        }

        public string IsHouseLetOut
        {
            get { return mIsHouseLetOut; }
            set { mIsHouseLetOut = value; }
        }

        public string DocName
        {
            get { return mDocName; }
            set { mDocName = value; }
        }

        public bool IsWebAmtProj
        {
            get { return mIsWebAmtProj; }
            set { mIsWebAmtProj = value; }
        }

        public double WebMadeAmt { get; set; }

        public string TSheet_StayingIn { get; set; }

        public string HOwnerPan { get; set; }

        public string HOwnerName { get; set; }

        public string HOwnerAdd1 { get; set; }

        public string HOwnerAdd2 { get; set; }

        public string HOwnerAdd3 { get; set; }

        public string HOwnerAdd4 { get; set; }

        public string LenderType { get; set; }

        public string AddDeductionHpLoss { get; set; }

        /// <summary>
        /// Loads the earlier-employment totals for one employee and one pair of financial-year
        /// codes. Only the first matching row is read, and nothing is returned: results land in the
        /// mPrev* fields.
        /// </summary>
        private void GetPreviousSalary(int mEmpCode, int mFromFinYear, int mToFinYear) {
            BraneBex.GetCommand(ref mCmd1);
            DbDataReader reader = null;
            try {
                // OLE DB binds "?" placeholders by position, not by name. The three Add calls
                // below must stay in emp_code, fromfy, tofy order, or values go to the wrong
                // columns.
                mCmd1.CommandText = "Select * from prevsal where emp_code=? and fromfy=? and tofy=? ";
                // mCmd1 is shared with other queries, so clearing it here stops earlier parameters
                // from staying in the collection and shifting the positions.
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Empcode", OleDbType.Integer).Value = mEmpCode;
                mCmd1.Parameters.Add("@fromfy", OleDbType.Integer).Value = mFromFinYear;
                mCmd1.Parameters.Add("@tofy", OleDbType.Integer).Value = mToFinYear;
                reader = objDB.ExecReader(mCmd1.CommandText, (DbParameterCollection)mCmd1.Parameters);
                // With no row, every mPrev* field keeps its previous value; nothing is reset to
                // zero.
                if (reader.HasRows) {
                    reader.Read();
                    // Convert.ToString turns DBNull into an empty string, and Conversion.Val reads
                    // only the leading number. So a null column gives 0, "1500.50" gives 1500.5,
                    // and "12abc" gives 12.
                    mPrevBasic = (float)Conversion.Val(Convert.ToString(reader["totalbasic"]));
                    mPrevPF = (float)Conversion.Val(Convert.ToString(reader["totalpf"]));
                    mPrevAllowance = (float)Conversion.Val(Convert.ToString(reader["TotalAllow"]));
                    mPrevPT = (float)Conversion.Val(Convert.ToString(reader["ProfTax"]));
                    // The months figure is stored only when ProjLastSalary is true; otherwise
                    // mPrevFor is forced to 0 even if the row holds a count.
                    if (ProjLastSalary)
                        mPrevFor = (float)Conversion.Val(Convert.ToString(reader["noofmths"]));
                    else
                        mPrevFor = 0f;
                    mPrevTDS = (float)Conversion.Val(Convert.ToString(reader["TDS"]));
                    mPrevHRA = (float)Conversion.Val(Convert.ToString(reader["totalhra"]));
                    mPrevDA = (float)Conversion.Val(Convert.ToString(reader["TotalDa"]));
                }
                // Closing here releases the reader on the normal path; the finally block covers
                // the exception path.
                reader.Close();
            }
            catch (Exception ex) {
                GlobalFunctions.gException = ex;
                GlobalFunctions.GErrorMsg = ex.Message;
            }
            finally {
                // The IsClosed check avoids a second Close after the normal path has already
                // closed the reader.
                if (reader != null && !reader.IsClosed)
                    reader.Close();
            }
        }

        /// <summary>
        /// Returns the stored perk value for one employee and year code. It returns 0 both when no
        /// TaxProj row exists and when the query fails; only GlobalFunctions tells the two apart.
        /// </summary>
        public double EmpLoanPerkValue(int mEmpCode, string mFromFinYear) {
            BraneBex.GetCommand(ref mCmd1);
            DbDataReader reader = null;
            double perkValue = 0d;
            try {
                mCmd1.CommandText = "Select perkvalue from TaxProj where emp_code=? and yrcode=? ";
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Empcode", OleDbType.Integer).Value = mEmpCode;
                // The year code is bound as VarChar here, unlike the integer year columns in
                // GetPreviousSalary, so the caller's string is compared as is.
                mCmd1.Parameters.Add("@yrcode", OleDbType.VarChar).Value = mFromFinYear;
                reader = objDB.ExecReader(mCmd1.CommandText, (DbParameterCollection)mCmd1.Parameters);
                if (reader.HasRows) {
                    reader.Read();
                    perkValue = Convert.ToDouble(reader["perkvalue"]);
                }
                reader.Close();
                // Returning from inside try still runs finally; because the reader is already
                // closed, the guard there does nothing.
                return perkValue;
            }
            catch (Exception ex) {
                GlobalFunctions.gException = ex;
                GlobalFunctions.GErrorMsg = ex.Message;
                // Any reader or conversion failure ends here, so the caller always receives a
                // number and never an exception.
                return 0d;
            }
            finally {
                if (reader != null && !reader.IsClosed)
                    reader.Close();
            }
        }
    }
}
