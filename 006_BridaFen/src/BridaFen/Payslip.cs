/*
 * Builds the allowance part of a payslip and holds the payslip's header, attendance and leave
 * values as plain get/set properties on top of EmpInfo. The constructor chooses a database factory
 * from the provider name, and every query in the class runs through it. LanguageColumnList reads
 * translated column names for a grade and language. PayslipAllow loads one employee's summed
 * allowance rows for a salary year and nets supplementary and arrear amounts out of the regular
 * rows. It then labels and filters those rows, fills Basic and PayslipAllowColumnCodes, and
 * returns a two-column table. Callers should set TopBasic, IsMultiLang and LangId before calling
 * PayslipAllow, since it reads them.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Text;
using System.Data;
using WebConnection;
using TorriTix;
using System.Data.OleDb;
using PelriZa.Interface;
using System.Data.SqlClient;
using System.Data.Common;
using Microsoft.VisualBasic;

namespace BridaFen
{
    /// <summary>
    /// Class file for Payslip
    /// </summary>
    public partial class Payslip:EmpInfo
    {
        /// <summary>
        /// BraneBex.GetCommand fills these commands before use, and PayslipAllow uses cmdAtten. The
        /// commands only carry SQL text and parameters, because execution goes through objDB.
        /// </summary>
        private OleDbCommand cmdLeaveBal = null;
        private OleDbCommand cmdAtten = null;
        private OleDbCommand cmd1 = null;

        /// <summary>
        /// objUserSetup is rebuilt on every PayslipAllow call. dsLangCol is loaded only when
        /// IsMultiLang is true. objDB is created once in the constructor and serves every query.
        /// </summary>
        private TaxProjection objTaxProj = null;
        private HRUserSetup.PayslipUserSetUp objUserSetup = null;
        private DataSet dsLangCol = null;
        private IDatabase objDB = null;

        private Nullable<DateTime> mDDDate;
        /// <summary>
        /// PayslipAllow compares this column code, ignoring case, against each allowance row's
        /// col_code. The matching row's amount is stored in mBasic.
        /// </summary>
        private string mtopbasic = "";
        /// <summary>
        /// The p-prefixed attendance and leave values are exposed through the properties below.
        /// Nothing in this class validates them.
        /// </summary>
        private float pDaysPresent = 0f;
        private float pTotalDays = 0f;
        private float pDaysPaid = 0f;
        private float pWeeklyOff = 0f;
        private float pPaidOff = 0f;
        private float pLWF = 0f;
        private float pAbsentDays = 0f;
        private float pOTHours = 0f;
        private float pLOTHours = 0f;
        private float pShift1 = 0f;
        private float pShift2 = 0f;
        private float pPL = 0f;
        private float pCL = 0f;
        private float pSL = 0f;
        private float pCOa = 0f;
        private float pCOe = 0f;
        private float pOTH = 0f;
        private float pL1 = 0f;
        private float pL2 = 0f;
        private float pL3 = 0f;
        private float pL4 = 0f;
        private float pL5 = 0f;
        /// <summary>
        /// The s- and f-prefixed sets mirror the p-prefixed names but have no properties here.
        /// </summary>
        private float sL1 = 0f;
        private float sL2 = 0f;
        private float sL3 = 0f;
        private float sL4 = 0f;
        private float sL5 = 0f;
        private float fL1 = 0f;
        private float fL2 = 0f;
        private float fL3 = 0f;
        private float fL4 = 0f;
        private float fL5 = 0f;
        private float pL1ench = 0f;
        private float pL2ench = 0f;
        private float pL3ench = 0f;
        private float pL4ench = 0f;
        private float pL5ench = 0f;
        private float sL1ench = 0f;
        private float sL2ench = 0f;
        private float sL3ench = 0f;
        private float sL4ench = 0f;
        private float sL5ench = 0f;
        private float fL1ench = 0f;
        private float fL2ench = 0f;
        private float fL3ench = 0f;
        private float fL4ench = 0f;
        private float fL5ench = 0f;
        private string mLogo1 = "";
        private string mLogo2 = "";
        private float pPLIncm = 0f;
        private float pCLIncm = 0f;
        private float pSLIncm = 0f;
        private float pCOIncm = 0f;
        private float pOTHIncm = 0f;
        private float pPLench = 0f;
        private float pCLench = 0f;
        private float pSLench = 0f;
        private float pCOench = 0f;
        private float pOTHench = 0f;
        private float pBalPL = 0f;
        private float pBalCL = 0f;
        private float pBalSL = 0f;
        private float pBalCO = 0f;
        private float pBalOTH = 0f;
        private bool mPLFlag = false;
        private bool mCLFlag = false;
        private bool mSLFlag = false;
        private bool mCOFlag = false;
        private bool mOTHFlag = false;
        private string mDDNo = "";
        private bool mIsMultiLang = false;
        private int mLangId = 0;
        /// <summary>
        /// The s-prefixed counterparts of the p-prefixed day and leave counts, with no property
        /// exposing them.
        /// </summary>
        private float sDaysPresent = 0f;
        private float sTotalDays = 0f;
        private float sDaysPaid = 0f;
        private float sWeeklyOff = 0f;
        private float sPaidOff = 0f;
        private float sLWF = 0f;
        private float sAbsentDays = 0f;
        private float sPL = 0f;
        private float sCL = 0f;
        private float sSL = 0f;
        private float sCOa = 0f;
        private float sCOe = 0f;
        private float sOTH = 0f;
        private float sPLIncm = 0f;
        private float sCLIncm = 0f;
        private float sSLIncm = 0f;
        private float sCOIncm = 0f;
        private float sOTHIncm = 0f;
        private float sPLench = 0f;
        private float sCLench = 0f;
        private float sSLench = 0f;
        private float sCOench = 0f;
        private float sOTHench = 0f;
        /// <summary>
        /// The f-prefixed counterparts, also without properties.
        /// </summary>
        private float fWeeklyOff = 0f;
        private float fTotalDays = 0f;
        private float fDaysPresent = 0f;
        private float fLWF = 0f;
        private float fPaidOff = 0f;
        private float fAbsentDays = 0f;
        private float fSL = 0f;
        private float fPL = 0f;
        private float fCL = 0f;
        private float fCOe = 0f;
        private float fCOa = 0f;
        private float fOTH = 0f;
        private float fSLench = 0f;
        private float fCLench = 0f;
        private float fPLench = 0f;
        private float fCOench = 0f;
        private float fOTHench = 0f;
        /// <summary>
        /// This is exposed as MnthYear. PayslipAllow takes a parameter with the same name, which
        /// hides this field inside that method.
        /// </summary>
        private int mMnthYear = 0;
        private float mBasic = 0f;
        private string mCompanyName = "";
        private string mCompanyAdd1 = "";
        private string mCompanyAdd2 = "";
        private string mCompanyAdd3 = "";
        private string mPFPrefix = "";
        private string mAuthoPerson = "";
        private string mWeeklyOff = "";
        /// <summary>
        /// These back the string properties DaysPaid and DaysPresent and are separate from the
        /// float fields pDaysPaid and pDaysPresent.
        /// </summary>
        private string dDaysPaid = "";
        private string dDaysPresent = "";
        private string mLName = "";
        private string mLGrade = "";
        private string mLBranch = "";
        private string mLDept = "";
        private string mLDivision = "";
        private string mLUnit = "";
        private string mLCategory = "";
        private string mLGroup = "";
        private string mLDesig = "";
        private Nullable<DateTime> mdobirth = default(Nullable<DateTime>);
        private string mCompanyPan = "";
        /// <summary>
        /// PayslipAllow appends comma-separated col_code values here without clearing it first, so
        /// the list grows across calls on the same instance.
        /// </summary>
        private string mPayslipAllowColumnCodes = "";
        private string mPayslipDedColumnCodes = "";

        public string CompanyLogo1
        {
            get { return mLogo1; }
            set { mLogo1 = value; }
        }

        public string CompanyLogo2
        {
            get { return mLogo2; }
            set { mLogo2 = value; }
        }

        /// <summary>
        /// Reads and writes pWeeklyOff directly. The other float properties below follow the same
        /// pattern for their p-prefixed fields.
        /// </summary>
        public float WeeklyOff
        {
            get { return pWeeklyOff; }
            set { pWeeklyOff = value; }
        }

        public float PaidOff
        {
            get { return pPaidOff; }
            set { pPaidOff = value; }
        }

        public float LeaveWoutPay
        {
            get { return pLWF; }
            set { pLWF = value; }
        }

        public float AbsentDays
        {
            get { return pAbsentDays; }
            set { pAbsentDays = value; }
        }

        public float OTHours
        {
            get { return pOTHours; }
            set { pOTHours = value; }
        }

        public float LOTHours
        {
            get { return pLOTHours; }
            set { pLOTHours = value; }
        }

        public float Shift1
        {
            get { return pShift1; }
            set { pShift1 = value; }
        }

        public float Shift2
        {
            get { return pShift2; }
            set { pShift2 = value; }
        }

        /// <summary>
        /// Plain access to pPL, with no range checks.
        /// </summary>
        public float PL
        {
            get { return pPL; }
            set { pPL = value; }
        }

        public float CL
        {
            get { return pCL; }
            set { pCL = value; }
        }

        public float SL
        {
            get { return pSL; }
            set { pSL = value; }
        }

        public float COa
        {
            get { return pCOa; }
            set { pCOa = value; }
        }

        public float COe
        {
            get { return pCOe; }
            set { pCOe = value; }
        }

        public float OTH
        {
            get { return pOTH; }
            set { pOTH = value; }
        }

        /// <summary>
        /// Set this to the col_code whose allowance amount should become Basic. The comparison
        /// ignores case, so "BASIC" matches a row coded "basic".
        /// </summary>
        public string TopBasic
        {
            get { return mtopbasic; }
            set { mtopbasic = value; }
        }

        /// <summary>
        /// Used only when IsMultiLang is true, as the Lang_id filter passed to LanguageColumnList.
        /// </summary>
        public int LangId
        {
            get { return mLangId; }
            set { mLangId = value; }
        }

        /// <summary>
        /// When true, PayslipAllow loads translated names and appends them to regular allowance
        /// names.
        /// </summary>
        public bool IsMultiLang
        {
            get { return mIsMultiLang; }
            set { mIsMultiLang = value; }
        }

        public string DDNo
        {
            get { return mDDNo; }
            set { mDDNo = value; }
        }

        public Nullable<DateTime> DDDate
        {
            get { return mDDDate; }
            set { mDDDate = value; }
        }

        public float PLench
        {
            get { return pPLench; }
            set { pPLench = value; }
        }

        public float CLench
        {
            get { return pCLench; }
            set { pCLench = value; }
        }

        public float SLench
        {
            get { return pSLench; }
            set { pSLench = value; }
        }

        public float COench
        {
            get { return pCOench; }
            set { pCOench = value; }
        }

        public float OTHench
        {
            get { return pOTHench; }
            set { pOTHench = value; }
        }

        public float BalPL
        {
            get { return pBalPL; }
            set { pBalPL = value; }
        }

        public float BalCL
        {
            get { return pBalCL; }
            set { pBalCL = value; }
        }

        public float BalSL
        {
            get { return pBalSL; }
            set { pBalSL = value; }
        }

        public float BalCO
        {
            get { return pBalCO; }
            set { pBalCO = value; }
        }

        public float BalOTH
        {
            get { return pBalOTH; }
            set { pBalOTH = value; }
        }

        public bool PLFlag
        {
            get { return mPLFlag; }
            set { mPLFlag = value; }
        }

        public bool CLFlag
        {
            get { return mCLFlag; }
            set { mCLFlag = value; }
        }

        public bool SLFlag
        {
            get { return mSLFlag; }
            set { mSLFlag = value; }
        }

        public bool COFlag
        {
            get { return mCOFlag; }
            set { mCOFlag = value; }
        }

        public bool OTHFlag
        {
            get { return mOTHFlag; }
            set { mOTHFlag = value; }
        }

        /// <summary>
        /// A string value kept in dDaysPresent, independent of the float field pDaysPresent.
        /// </summary>
        public string DaysPresent
        {
            get { return dDaysPresent; }
            set { dDaysPresent = value; }
        }

        public string DaysPaid
        {
            get { return dDaysPaid; }
            set { dDaysPaid = value; }
        }

        /// <summary>
        /// PayslipAllow writes this only when a row matches TopBasic. If no row matches, the
        /// earlier value stays.
        /// </summary>
        public float Basic
        {
            get { return mBasic; }
            set { mBasic = value; }
        }

        public string AuthorisePerson
        {
            get { return mAuthoPerson; }
            set { mAuthoPerson = value; }
        }

        public string CompanyName
        {
            get { return mCompanyName; }
            set { mCompanyName = value; }
        }

        public string CompanyAdd1
        {
            get { return mCompanyAdd1; }
            set { mCompanyAdd1 = value; }
        }

        public string CompanyAdd2
        {
            get { return mCompanyAdd2; }
            set { mCompanyAdd2 = value; }
        }

        public string CompanyAdd3
        {
            get { return mCompanyAdd3; }
            set { mCompanyAdd3 = value; }
        }

        public string PFPrefix
        {
            get { return mPFPrefix; }
            set { mPFPrefix = value; }
        }

        public int MnthYear
        {
            get { return mMnthYear; }
            set { mMnthYear = value; }
        }

        public string LName
        {
            get { return mLName; }
            set { mLName = value; }
        }

        public string LGrade
        {
            get { return mLGrade; }
            set { mLGrade = value; }
        }

        public string LBranch
        {
            get { return mLBranch; }
            set { mLBranch = value; }
        }

        public string LDept
        {
            get { return mLDept; }
            set { mLDept = value; }
        }

        public string LDivision
        {
            get { return mLDivision; }
            set { mLDivision = value; }
        }

        public string LUnit
        {
            get { return mLUnit; }
            set { mLUnit = value; }
        }

        public string LCategory
        {
            get { return mLCategory; }
            set { mLCategory = value; }
        }

        public string LGroup
        {
            get { return mLGroup; }
            set { mLGroup = value; }
        }

        public string LDesig
        {
            get { return mLDesig; }
            set { mLDesig = value; }
        }

        public Nullable<DateTime> DoBirth
        {
            get { return mdobirth; }
            set { mdobirth = value; }
        }

        public string CompanyPan
        {
            get { return mCompanyPan; }
            set { mCompanyPan = value; }
        }

        /// <summary>
        /// A comma-separated list built by PayslipAllow from the kept rows whose suptype is neither
        /// A nor S.
        /// </summary>
        public string PayslipAllowColumnCodes
        {
            get { return mPayslipAllowColumnCodes; }
            set { mPayslipAllowColumnCodes = value; }
        }

        public string PayslipDedColumnCodes
        {
            get { return mPayslipDedColumnCodes; }
            set { mPayslipDedColumnCodes = value; }
        }

        /// <summary>
        /// An auto-property with no use inside this class.
        /// </summary>
        public string BranchPFNo { get; set; }

        public string DataTemplateName { get; set; }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="mProvider"></param>
        public Payslip(string mProvider)
        {
            // The session value read here goes into a local, and the factory is built from the
            // mProvider argument instead.
            System.Web.UI.Page p = new Page();
            string a = p.Session["Provider"].ToString();
            // Provider must be assigned before the factory call below, because that call reads it.
            Provider = mProvider;
            // One StringBuilder is shared by the query methods, and each method resets or replaces
            // it before building its SQL.
            sb = new StringBuilder();
            // All later queries go through objDB, so the provider name decides which database
            // implementation runs them.
            objDB = PelriZa.Factory.GalroNor.CreateFactory(Provider);

        }

        /// <summary>
        /// returns dataset for Stand Columns
        /// </summary>
        /// <param name="mGradeName">Grade name</param>
        /// <param name="mLanguageId">Language Id</param>
        /// <returns></returns>
        public DataSet LanguageColumnList(string mGradeName, int mLanguageId)
        {
            // The method returns either the filled DataSet or null.
            DataSet DsPT = new DataSet();
            try
            {
                // A fresh builder replaces the shared one, so text left over from an earlier query
                // cannot leak in.
                sb = new StringBuilder();
                 BraneBex.GetCommand(ref mCmd1);

                sb.Append("Select col_code, lcol_name, gr_code from col_mast_lang ");
                sb.Append(" Where 1=1 ");
                // The ? markers are positional, so the gr_code parameter must be added before
                // Lang_id, whatever the parameters are named.
                sb.Append(" And gr_code=? and Lang_id=?");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@gr_code", OleDbType.VarChar);
                mCmd1.Parameters.Add("@Lang_id", OleDbType.Integer);
                mCmd1.Parameters["@gr_code"].Value=mGradeName;
                mCmd1.Parameters["@Lang_id"].Value=mLanguageId;
                // Only the command text and parameter collection are passed on, and objDB runs the
                // query.
                DsPT = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return DsPT;
            }
            catch (Exception e)
            {
                // Any failure, whether building the command or executing it, returns null instead
                // of throwing.
                DsPT = null;
                return null;
            }
        }

        /// <summary>
        /// returns dataset for PayslipAllow
        /// </summary>
        /// <param name="mEmpCode">Emp Code</param>
        /// <param name="mMnthYear">Month Year</param>
        /// <returns></returns>
        public DataSet PayslipAllow(int mEmpCode, int mMnthYear)
        {
            // The query result is copied into several filtered views. Regular rows are adjusted
            // against the others, then labelled, filtered and trimmed down to col_name and
            // AllowVal.
            DataSet DsPT = new DataSet();
            DataView dvallow = new System.Data.DataView();
            DataView dvsupp = new System.Data.DataView();
            DataView dvsupnf = new System.Data.DataView();
            DataView dvarrear = new System.Data.DataView();
            DataView dvarreartax = new System.Data.DataView();
            int i = 0;
            int j = 0;
            string col_code;
            // Chooses between combined mode, where supplementary and arrear rows are folded away,
            // and separate mode, where they may be listed as lines of their own.
            bool combine = false;
            try
            {
                // The payslip settings are reloaded on every call. WebCombineAmt, WebAddSupplimen,
                // WebAddFNF and WebAddArrears steer everything that follows.
                objUserSetup = new HRUserSetup.PayslipUserSetUp(Provider);
                objUserSetup.ReturnPayslipSetup();
                objUserSetup.getWebStdSetting();
                // Only the value 1 turns on combined mode, and any other value keeps separate
                // mode.
                if (objUserSetup.WebCombineAmt == 1)
                {
                    combine = true;
                }
                // Clears the shared builder so this query starts from empty text.
                sb.Remove(0, sb.Length);
                sb.Append(" Select sum(new_basic) as sNew_Basic,");
                // GetColForSql supplies the per-column sums. Later code reads each row's amount
                // from the column named "s" plus its col_code, so the list must contain such
                // columns.
                sb.Append(WebConnection.DbCommon.GetColForSql("a", ",", true, "","s",true,1));
                sb.Append(" ,emp_code,col_code,col_name,suptype,supsubtype, ");
                sb.Append(" intype,salYear,ColOrder from PayslipAllow ");
                sb.Append(" Where ");
                // Only rows marked slip=1 are included. The two ? markers bind in order to
                // employee code, then salary year.
                sb.Append(" PayslipAllow.slip=1 and emp_code=? and SalYear=? ");
                // Grouping by type fields as well as col_code gives one row for each regular,
                // supplementary or arrear variant of the same column.
                sb.Append(" group by emp_code,salYear,suptype,col_code, col_name,supsubtype,intype,ColOrder");
                sb.Append(" Order by  ColOrder,col_code,Intype asc,suptype desc");

                BraneBex.GetCommand(ref cmdAtten);
                cmdAtten.CommandText = sb.ToString();
                cmdAtten.Parameters.Clear();
                // OleDb binds these by position, so the order of Add calls must match the markers
                // in the SQL.
                cmdAtten.Parameters.Add("@EmpCode", OleDbType.Integer);
                cmdAtten.Parameters.Add("@Mnth_Year", OleDbType.Integer);
                cmdAtten.Parameters["@EmpCode"].Value = mEmpCode;
                cmdAtten.Parameters["@Mnth_Year"].Value = mMnthYear;
                DsPT = objDB.ExecDataSet(cmdAtten.CommandText, cmdAtten.Parameters);
                // Each view gets its own Copy of the table, so edits made through dvallow cannot
                // change the amounts the lookup views return.
                dvallow.Table= DsPT.Tables[0].Copy();
                // Regular rows have an empty or null suptype. Only these are adjusted in the loop
                // below.
                dvallow.RowFilter = "suptype='' or suptype is null";
                // The sort on col_code matters because DataView.Find searches the sort key. Every
                // lookup view is sorted the same way so Find can take a col_code.
                dvallow.Sort = "col_code asc";
                dvallow.AllowEdit = true;
                dvallow.AllowNew = true;
                dvallow.RowStateFilter = System.Data.DataViewRowState.CurrentRows;
                
                dvsupp.Table = DsPT.Tables[0].Copy();
                // Supplementary rows with sub-type N, subtracted from regular rows in separate
                // mode.
                dvsupp.RowFilter = "suptype='S'and supsubtype='N'";
                dvsupp.AllowEdit = true;
                dvsupp.Sort = "col_code asc";
                dvsupp.RowStateFilter = System.Data.DataViewRowState.CurrentRows;

                dvsupnf.Table = DsPT.Tables[0].Copy();
                // Supplementary rows with sub-type F, also subtracted in separate mode.
                dvsupnf.RowFilter = "suptype='S' and supsubtype='F'";
                dvsupnf.AllowEdit = true;
                dvsupnf.Sort = "col_code asc";
                dvsupnf.RowStateFilter = System.Data.DataViewRowState.CurrentRows;

                dvarrear.Table = DsPT.Tables[0].Copy();
                // Arrear rows with Intype A, subtracted from regular rows in both modes.
                dvarrear.RowFilter = "suptype='A' and Intype='A'";
                dvarrear.Sort = "col_code asc";
                dvarrear.RowStateFilter = System.Data.DataViewRowState.CurrentRows;

                if (mIsMultiLang)
                {
                    // mGrade selects the grade whose translated names are used. The result is read
                    // later only in the multi-language branch.
                    dsLangCol = LanguageColumnList(mGrade, mLangId);
                }
                if (combine)
                {
                    // Arrear rows with Intype P are filled in only in combined mode, and only that
                    // mode calls Find on them.
                    dvarreartax.Table = DsPT.Tables[0].Copy();
                    dvarreartax.RowFilter = "suptype='A' and Intype='P'";
                    dvarreartax.Sort = "col_code asc";
                    dvarreartax.RowStateFilter = System.Data.DataViewRowState.CurrentRows;
                }

                // Positions 0 to GSpinePayColNo of each regular row are adjusted by position,
                // starting with sNew_Basic at position 0. For example, in separate mode a regular
                // 1000 with supplementary N 200, FNF 50 and arrear 100 becomes 650. In combined
                // mode, 1000 less arrear 100 plus arrear-type-P 300 becomes 1200.
                for (i = 0; i < dvallow.Count; i++)
                {
                    for (j = 0; j < BraneBex.GSpinePayColNo + 1; j++)
                    {
                        if (combine)
                        {
                            if (dvarrear.Find(dvallow[i]["col_code"]) >= 0)
                            {
                                // Concatenating with "" and passing the result through
                                // Conversion.Val turns null or DBNull amounts into 0 instead of
                                // failing. Find returns the first match, so only one arrear row
                                // per col_code is applied.
                                dvallow[i][j] = Conversion.Val(dvallow[i][j] + "") - Conversion.Val(dvarrear[dvarrear.Find(dvallow[i]["col_code"])][j] + "");
                            }
                            if (dvarreartax.Find(dvallow[i]["col_code"]) >= 0)
                            {
                                // In combined mode, amounts from arrear rows with Intype P are
                                // added into the regular row rather than subtracted.
                                dvallow[i][j] = Conversion.Val(dvallow[i][j] + "") + Conversion.Val(dvarreartax[dvarreartax.Find(dvallow[i]["col_code"])][j] + "");
                            }
                        }
                        else
                        {
                            // Separate mode subtracts the supplementary N, supplementary F and
                            // arrear A amounts in turn, each only when a row with the same
                            // col_code exists.
                            if (dvsupp.Find(dvallow[i]["col_code"]) >= 0)
                            {
                                dvallow[i][j] = Conversion.Val(dvallow[i][j] + "") - Conversion.Val(dvsupp[dvsupp.Find(dvallow[i]["col_code"])][j] + "");
                            }
                            if (dvsupnf.Find(dvallow[i]["col_code"]) >= 0)
                            {
                                dvallow[i][j] = Conversion.Val(dvallow[i][j] + "") - Conversion.Val(dvsupnf[dvsupnf.Find(dvallow[i]["col_code"])][j] + "");
                            }
                            if (dvarrear.Find(dvallow[i]["col_code"]) >= 0)
                            {
                                dvallow[i][j] = Conversion.Val(dvallow[i][j] + "") - Conversion.Val(dvarrear[dvarrear.Find(dvallow[i]["col_code"])][j] + "");
                            }
                        }
                    }
                }
                // Clearing the filter exposes every row, so dvallow.Count now equals
                // dvallow.Table.Rows.Count. The loops below rely on this when they index
                // Table.Rows by a counter bounded by Count.
                dvallow.RowFilter = "";
                dvallow.Sort = "col_code asc";
                dvallow.RowStateFilter = System.Data.DataViewRowState.CurrentRows;

                // Added without a type, so AllowVal is a string column, and later reads convert it
                // with Conversion.Val or Convert.ToSingle.
                dvallow.Table.Columns.Add("AllowVal");
                for (i = 0; i < dvallow.Count; i++)
                {
                    // Builds the name of the row's summed column. For col_code "basic", the amount
                    // is read from "sbasic".
                    col_code = "s" + dvallow.Table.Rows[i]["col_code"];
                    dvallow.Table.Rows[i]["AllowVal"] = Conversion.Val(dvallow.Table.Rows[i][col_code] + "");
                    // Every row is checked, so if several rows share the TopBasic code, the last
                    // one in table order sets mBasic.
                    if (mtopbasic.ToLower() == dvallow.Table.Rows[i]["col_code"].ToString().ToLower())
                    {
                        mBasic = Convert.ToSingle(dvallow.Table.Rows[i]["AllowVal"]);
                    }

                    if (mIsMultiLang)
                    {
                        // Only regular rows get a translated name, while supplementary and arrear
                        // rows keep their own names.
                        if (Convert.ToString(dvallow.Table.Rows[i]["SupType"]+"") == "")
                        {
                            // Both "basic" and "new_basic" use the translation stored under
                            // "basic".
                            if (Convert.ToString(dvallow.Table.Rows[i]["col_code"]+"") == "basic" || Convert.ToString(dvallow.Table.Rows[i]["col_code"]+"") == "new_basic")
                            {
                                dsLangCol.Tables[0].DefaultView.RowFilter = "col_code='basic'";

                            }
                            else
                            {
                                // The col_code value is inserted directly into the filter
                                // expression text.
                                dsLangCol.Tables[0].DefaultView.RowFilter = "col_code='" + dvallow.Table.Rows[i]["col_code"] + "'";
                            }
                            dsLangCol.Tables[0].DefaultView.RowStateFilter = System.Data.DataViewRowState.CurrentRows;
                            if (dsLangCol.Tables[0].DefaultView.Count > 0)
                            {
                                // Appends the first matching translation after " - ", turning a
                                // name like "Basic" into "Basic - " followed by the translated
                                // text. Without a match the name is left as it is.
                                dvallow.Table.Rows[i]["col_name"] = dvallow.Table.Rows[i]["col_name"] + " - " + 
                                        Convert.ToString(dsLangCol.Tables[0].DefaultView[0]["lcol_name"] + "");
                            }
                        }

                    }
                    // Combined mode leaves names alone, since those rows are all removed below.
                    if (combine)
                    {
                    }
                    else
                    {
                        // Separate mode tags each variant so it can be told apart from the regular
                        // line with the same name.
                        if (dvallow.Table.Rows[i]["SupType"].ToString() == "S" && dvallow.Table.Rows[i]["SupSubType"].ToString() == "N"
                            && dvallow.Table.Rows[i]["InType"].ToString() == "A")
                        {
                            dvallow.Table.Rows[i]["col_name"] = dvallow.Table.Rows[i]["col_name"] + "-" + "Supplementary";
                        }
                        if (dvallow.Table.Rows[i]["SupType"].ToString() == "S" && dvallow.Table.Rows[i]["SupSubType"].ToString() == "F"
                            && dvallow.Table.Rows[i]["InType"].ToString() == "A")
                        {
                            dvallow.Table.Rows[i]["col_name"] = dvallow.Table.Rows[i]["col_name"] + "-" + "Supp. FNF";
                        }
                        if (dvallow.Table.Rows[i]["SupType"].ToString() == "A" && dvallow.Table.Rows[i]["InType"].ToString() == "P")
                        {
                            dvallow.Table.Rows[i]["col_name"] = dvallow.Table.Rows[i]["col_name"] + "-" + "Arrears";
                        }
                    }
                }
                // The counter advances only when a row is kept, because RemoveAt shifts the
                // following rows down into the current position.
                i = 0;
                while (i < dvallow.Count)
                {
                    // Combined mode drops every supplementary and arrear row and every row whose
                    // AllowVal is 0. Only regular non-zero lines remain.
                    if (combine)
                    {
                        if (dvallow.Table.Rows[i]["SupType"].ToString() == "S" && dvallow.Table.Rows[i]["SupSubType"].ToString() == "N"
                            && dvallow.Table.Rows[i]["InType"].ToString() == "A")
                        {
                            dvallow.Table.Rows.RemoveAt(i);
                        }
                        else if (dvallow.Table.Rows[i]["SupType"].ToString() == "S" && dvallow.Table.Rows[i]["SupSubType"].ToString() == "F"
                            && dvallow.Table.Rows[i]["InType"].ToString() == "A")
                        {
                            dvallow.Table.Rows.RemoveAt(i);
                        }
                        else if (dvallow.Table.Rows[i]["SupType"].ToString() == "A" && dvallow.Table.Rows[i]["InType"].ToString() == "P")
                        {
                            dvallow.Table.Rows.RemoveAt(i);
                        }
                        else if (dvallow.Table.Rows[i]["SupType"].ToString() == "A" && dvallow.Table.Rows[i]["InType"].ToString() == "A")
                        {
                            dvallow.Table.Rows.RemoveAt(i);
                        }
                        else if (Conversion.Val(dvallow.Table.Rows[i]["AllowVal"] + "") == 0)
                        {
                            dvallow.Table.Rows.RemoveAt(i);
                        }
                        else
                        {

                            i = i + 1;
                        }
                    }
                    else
                    {
                        // Separate mode keeps supplementary N, supplementary F and arrear P lines
                        // only when WebAddSupplimen, WebAddFNF and WebAddArrears are nonzero.
                        // Arrear A rows and zero-value rows are always dropped.
                        if (dvallow.Table.Rows[i]["SupType"].ToString() == "S" && dvallow.Table.Rows[i]["SupSubType"].ToString() == "N"
                            && dvallow.Table.Rows[i]["InType"].ToString() == "A" && objUserSetup.WebAddSupplimen == 0)
                        {
                            dvallow.Table.Rows.RemoveAt(i);
                        }
                        else if (dvallow.Table.Rows[i]["SupType"].ToString() == "S" && dvallow.Table.Rows[i]["SupSubType"].ToString() == "F"
                            && dvallow.Table.Rows[i]["InType"].ToString() == "A" && objUserSetup.WebAddFNF == 0)
                        {
                            dvallow.Table.Rows.RemoveAt(i);
                        }
                        else if (dvallow.Table.Rows[i]["SupType"].ToString() == "A" && dvallow.Table.Rows[i]["InType"].ToString() == "P" && objUserSetup.WebAddArrears == 0)
                        {
                            dvallow.Table.Rows.RemoveAt(i);
                        }
                        else if (dvallow.Table.Rows[i]["SupType"].ToString() == "A" && dvallow.Table.Rows[i]["InType"].ToString() == "A")
                        {
                            dvallow.Table.Rows.RemoveAt(i);
                        }
                        else if (Conversion.Val(dvallow.Table.Rows[i]["AllowVal"] + "") == 0)
                        {
                            dvallow.Table.Rows.RemoveAt(i);
                        }
                        else
                        {
                            i = i + 1;
                        }
                    }
                }

                // Collects the col_code of every remaining row whose suptype is neither A nor S,
                // ignoring case. Two such rows produce a list like "basic,hra".
                for (int k = 0; k < dvallow.Table.Rows.Count; k++)
                {
                    if ((Convert.ToString(dvallow.Table.Rows[k]["suptype"]+"").ToUpper() != "A") && (Convert.ToString(dvallow.Table.Rows[k]["suptype"]+"").ToUpper() != "S"))
                    {
                        if (mPayslipAllowColumnCodes == "")
                        { mPayslipAllowColumnCodes = Convert.ToString(dvallow.Table.Rows[k]["col_code"]+""); }
                        else
                        { mPayslipAllowColumnCodes =mPayslipAllowColumnCodes + "," + Convert.ToString(dvallow.Table.Rows[k]["col_code"]+""); }
                    }
                }
                // Removes every column except col_name and AllowVal. After a removal, stepping i
                // back re-checks the column that shifted into position i.
                for (i = 0; i < dvallow.Table.Columns.Count; i++)
                {
                    if (dvallow.Table.Columns[i].ColumnName.ToLower() != "col_name" && dvallow.Table.Columns[i].ColumnName.ToLower() != "allowval")
                    {
                        dvallow.Table.Columns.Remove(dvallow.Table.Columns[i]);
                        if (i > 0)
                        {
                            i--;
                        }
                    }
                }
                //Dropping first columns with amounts
                dvallow.Table.Columns.RemoveAt(0);
                // The original query table is replaced by the trimmed one, so the returned DataSet
                // holds exactly one table.
                DsPT.Tables.Clear();
                DsPT.Tables.Add(dvallow.Table);
                return DsPT;
            }
            catch (Exception ex)
            {
                // The exception is stored in GlobalFunctions.gException for later inspection, and
                // the caller receives null.
                GlobalFunctions.gException = ex;
                DsPT = null;
                return null;
            }
            finally
            {
            }
        }

    }
}
