/*
 * Loads payroll setup values for a grade into string fields, and returns single values on request,
 * through an IDatabase built from the provider name passed to the constructor.
 * ReturnGradeSetup(grade) reads the name/code rows of Setup for one grade and copies each
 * recognized name into its field. ReturnGradeSetup_PayNxNO fills the same fields from every row of
 * ColumnSetup. The three-argument overload returns one code and leaves the fields alone. All three
 * share mCmd1 for query text and parameters, so calls on one instance should not overlap. Fields
 * are never reset between loads, and failures show up only in GlobalFunctions.gException and
 * GErrorMsg.
 */
using System;
using System.Data.OleDb;
using TorriTix;
using PelriZa.Factory;
using PelriZa.Interface;
using WebConnection;

namespace BridaFen
{
    /// <summary>
    /// Instances hold state: the loaders write the backing fields that the properties return, so a
    /// load has to run before the properties mean anything.
    /// </summary>
    public class GradeSetUp
    {
        /// <summary>
        /// Holds the command whose text and parameter collection each query builds; those two are
        /// handed to objDB.ExecReader after the field has been passed by reference to
        /// BraneBex.GetCommand.
        /// </summary>
        private OleDbCommand mCmd1;
        /// <summary>
        /// Unlike the other setup values, this auto-property starts as null rather than an empty
        /// string and stays null until an ExcludeAccomodation row is read.
        /// </summary>
        public string ExcludeAccomodation { get; set; }
       

        #region Declarations
        /// <summary>
        /// Every backing field starts as an empty string, so a name with no row reads back as ""
        /// rather than null; values keep the raw text of the code column and are never parsed to
        /// numbers.
        /// </summary>
        private string mBonus = "";
        public string Bonus
        {
            get { return mBonus; }
            set { mBonus = value; }
        }
        private string mAge = "";
        public string Age
        {
            get { return mAge; }
            set { mAge = value; }
        }
        private string mDA = "";
        public string DA
        {
            get { return mDA; }
            set { mDA = value; }
        }
        private string mHra = "";
        public string Hra
        {
            get { return mHra; }
            set { mHra = value; }
        }
        private string mRoundOff = "";
        public string RoundOff
        {
            get { return mRoundOff; }
            set { mRoundOff = value; }
        }
        private string mMedical = "";
        public string Medical
        {
            get { return mMedical; }
            set { mMedical = value; }
        }
        private string mPF = "";
        public string PF
        {
            get { return mPF; }
            set { mPF = value; }
        }
        private string mVpf = "";
        public string Vpf
        {
            get { return mVpf; }
            set { mVpf = value; }
        }
        private string mTpf = "";
        public string TPF
        {
            get { return mTpf; }
            set { mTpf = value; }
        }
        private string mLwfee = "";
        public string Lwfee
        {
            get { return mLwfee; }
            set { mLwfee = value; }
        }
        private string mEsic = "";
        public string Esic
        {
            get { return mEsic; }
            set { mEsic = value; }
        }
        private string mPtax = "";
        public string Ptax
        {
            get { return mPtax; }
            set { mPtax = value; }
        }
        private string mTds = "";
        public string Tds
        {
            get { return mTds; }
            set { mTds = value; }
        }
        private string mPfCol = "";
        public string PfCol
        {
            get { return mPfCol; }
            set { mPfCol = value; }
        }
        private string mAdminCrg = "";
        public string AdminCrg
        {
            get { return mAdminCrg; }
            set { mAdminCrg = value; }
        }
        private string mEdli21 = "";
        public string Edli21
        {
            get { return mEdli21; }
            set { mEdli21 = value; }
        }
        private string mEdli22 = "";
        public string Edli22
        {
            get { return mEdli22; }
            set { mEdli22 = value; }
        }
        private string mEdliSal = "";
        public string EdliSal
        {
            get { return mEdliSal; }
            set { mEdliSal = value; }
        }
        private string mPenSal = "";
        public string PenSal
        {
            get { return mPenSal; }
            set { mPenSal = value; }
        }
        private string mPfCont = "";
        public string PfCont
        {
            get { return mPfCont; }
            set { mPfCont = value; }
        }
        private string mLwfEy = "";
        public string LwfEy
        {
            get { return mLwfEy; }
            set { mLwfEy = value; }
        }
        private string mLwfSal = "";
        public string LwfSal
        {
            get { return mLwfSal; }
            set { mLwfSal = value; }
        }
        private string mEsicCol = "";
        public string EsicCol
        {
            get { return mEsicCol; }
            set { mEsicCol = value; }
        }
        private string mEsicECont = "";
        public string EsicECont
        {
            get { return mEsicECont; }
            set { mEsicECont = value; }
        }
        private string mBonusCol = "";
        public string BonusCol
        {
            get { return mBonusCol; }
            set { mBonusCol = value; }
        }
        private string mPenCont = "";
        public string PenCont
        {
            get { return mPenCont; }
            set { mPenCont = value; }
        }
        private string mLta = "";
        public string Lta
        {
            get { return mLta; }
            set { mLta = value; }
        }
        private string mTvpf = "";
        public string TVPF
        {
            get { return mTvpf; }
            set { mTvpf = value; }
        }
        private string mNpsPF = "";
        public string NpsPF
        {
            get { return mNpsPF; }
            set { mNpsPF = value; }
        }
        private string mNpsPFCont = "";
        public string NpsPFCont
        {
            get { return mNpsPFCont; }
            set { mNpsPFCont = value; }
        }
        /// <summary>
        /// Exposed as PFCont_Trust but filled from rows named T_P.F Contribution, so the property
        /// name and the row label differ.
        /// </summary>
        private string mTPfCont = "";
        public string PFCont_Trust
        {
            get { return mTPfCont; }
            set { mTPfCont = value; }
        }
        /// <summary>
        /// Exposed as PenCont_Trust and filled from rows named T_Pension_Cont.
        /// </summary>
        private string mTPenCont = "";
        public string PenCont_Trust
        {
            get { return mTPenCont; }
            set { mTPenCont = value; }
        }
        #endregion

        /// <summary>
        /// Kept after construction; the database object below is built from it once and reused by
        /// every query on this instance.
        /// </summary>
        private string mProvider = "";
        private IDatabase objDB = null;

        /// <summary>
        /// Creates objDB here, so every loader on this instance talks to the same database object.
        /// </summary>
        public GradeSetUp(string mProvider)
        {
            this.mProvider = mProvider;
            objDB = GalroNor.CreateFactory(this.mProvider);
        }
        /// <summary>
        /// Copies each recognized setup row of the grade into its field; names missing from the
        /// switch are skipped, and fields with no row keep whatever an earlier load left. Example:
        /// a grade with only a D.A row whose code is 40 sets DA to "40" and leaves every other
        /// property as it was.
        /// </summary>
        public void ReturnGradeSetup(string mGrade)
        {
            // Declared outside the try block so the finally block can still close it when a Read
            // fails part way through.
            System.Data.Common.DbDataReader objDataReader = null;
            try
            {
                BraneBex.GetCommand( ref mCmd1);

                // The ? placeholder is positional under OLE DB, so the parameter added next binds
                // by order and not by its @ name.
                mCmd1.CommandText = "Select name,code,gr_code from Setup where gr_code=?";
                // Cleared first so that parameters left on mCmd1 by an earlier query are not sent
                // with this one.
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@gr_code", OleDbType.VarChar);
                mCmd1.Parameters["@gr_code"].Value = mGrade;

                // The grade goes to the database as a VarChar parameter rather than being pasted
                // into the query text.
                objDataReader = objDB.ExecReader(mCmd1.CommandText  , mCmd1.Parameters  );
                if ((objDataReader).HasRows )
                {
                    while ((objDataReader).Read())
                    {
                        // Labels must match exactly and case-sensitively, dots and spaces
                        // included; a row named "D.A." or "d.a" sets nothing. If a label appears
                        // twice, the last row read wins.
                        switch (objDataReader["name"].ToString())
                        {
                            case "Bonus %":
                                mBonus = Convert.ToString(objDataReader["code"]);
                                break;
                            case "Age":
                                mAge = Convert.ToString(objDataReader["code"]);
                                break;
                            case "D.A":
                                mDA = Convert.ToString(objDataReader["code"]);
                                break;
                            case "H.R.A":
                                mHra = Convert.ToString(objDataReader["code"]);
                                break;
                            case "ROUNDOFF":
                                mRoundOff = Convert.ToString(objDataReader["code"]);
                                break;
                            case "MEDICAL":
                                mMedical = Convert.ToString(objDataReader["code"]);
                                break;
                            // PROV. FUND and T_PROV. FUND feed separate fields, PF and TPF; the
                            // same split holds for VPF/T_VPF and the contribution pairs below.
                            case "PROV. FUND":
                                mPF = Convert.ToString(objDataReader["code"]);
                                break;
                            case "T_PROV. FUND":
                                mTpf = Convert.ToString(objDataReader["code"]);
                                break;
                            case "VPF":
                                mVpf = Convert.ToString(objDataReader["code"]);
                                break;
                            case "LWF EE":
                                mLwfee = Convert.ToString(objDataReader["code"]);
                                break;
                            case "E.S.I.C":
                                mEsic = Convert.ToString(objDataReader["code"]);
                                break;
                            case "P.Tax":
                                mPtax = Convert.ToString(objDataReader["code"]);
                                break;
                            case "TDS":
                                mTds = Convert.ToString(objDataReader["code"]);
                                break;
                            case "P.F Column":
                                mPfCol = Convert.ToString(objDataReader["code"]);
                                break;
                            case "Admin. Charges":
                                mAdminCrg = Convert.ToString(objDataReader["code"]);
                                break;
                            case "EDLI #21":
                                mEdli21 = Convert.ToString(objDataReader["code"]);
                                break;
                            case "EDLI #22":
                                mEdli22 = Convert.ToString(objDataReader["code"]);
                                break;
                            case "EDLI Sal.":
                                mEdliSal = Convert.ToString(objDataReader["code"]);
                                break;
                            case "Pension Sal.":
                                mPenSal = Convert.ToString(objDataReader["code"]);
                                break;
                            case "P.F Contribution":
                                mPfCont = Convert.ToString(objDataReader["code"]);
                                break;
                            case "T_P.F Contribution":
                                mTPfCont = Convert.ToString(objDataReader["code"]);
                                break;
                            case "LWF EY":
                                mLwfEy = Convert.ToString(objDataReader["code"]);
                                break;
                            case "LWF Sal.":
                                mLwfSal = Convert.ToString(objDataReader["code"]);
                                break;
                            case "E.S.I.C Column":
                                mEsicCol = Convert.ToString(objDataReader["code"]);
                                break;
                            case "E.S.I.C E_Cont.":
                                mEsicECont = Convert.ToString(objDataReader["code"]);
                                break;
                            case "Bonus Column":
                                mBonusCol = Convert.ToString(objDataReader["code"]);
                                break;
                            case "Pension_Cont.":
                                mPenCont = Convert.ToString(objDataReader["code"]);
                                break;
                            case "T_Pension_Cont.":
                                mTPenCont  = Convert.ToString(objDataReader["code"]);
                                break;
                            case "LTA":
                                mLta = Convert.ToString(objDataReader["code"]);
                                break;
                            case "T_VPF":
                                mTvpf = Convert.ToString(objDataReader["code"]);
                                break;
                            case "NPS_PF":
                                mNpsPF = Convert.ToString(objDataReader["code"]);
                                break;
                            case "NPS_PFCONT":
                                mNpsPFCont = Convert.ToString(objDataReader["code"]);
                                break;
                            // Writes the auto-property directly; it is the one value here with no
                            // backing field.
                            case "ExcludeAccomodation":
                                ExcludeAccomodation = Convert.ToString(objDataReader["code"]);
                                break;
                        }
                    }
                }
                (objDataReader).Close();

            }
            catch (Exception ex)
            {
                // The exception is not rethrown. Its object and message are left in
                // GlobalFunctions for the caller. Fields set before the failure keep their new
                // values, and the rest keep their old ones.
                GlobalFunctions.gException = ex;
                GlobalFunctions.GErrorMsg = ex.Message;
            }
            finally
            {
                // Closes the reader only when the try block did not get that far, for example when
                // Read or a conversion threw after ExecReader returned.
                if (objDataReader != null)
                    if (!objDataReader.IsClosed )
                        objDataReader.Close();
            }
        }

        /// <summary>
        /// Fills the same fields as the grade loader, but from every ColumnSetup row and from
        /// col_code instead of code. There is no grade filter, so running it after
        /// ReturnGradeSetup(grade) overwrites every field whose label appears in ColumnSetup.
        /// </summary>
        public void ReturnGradeSetup_PayNxNO()
        {
            System.Data.Common.DbDataReader objDataReader = null;
            try
            {
                // Reuses the shared command field, so any text and parameters from a previous
                // query are replaced below.
                BraneBex.GetCommand(ref mCmd1);

                // No placeholders here, so the parameter collection is only emptied.
                mCmd1.CommandText = " Select SetupName, col_code from ColumnSetup ";
                mCmd1.Parameters.Clear();

                objDataReader = objDB.ExecReader(mCmd1.CommandText,  mCmd1.Parameters );
                if ((objDataReader).HasRows)
                {

                    while ((objDataReader).Read())
                    {
                        // Matching is exact, as in the grade loader. This list spells two labels
                        // without the inner space, PROV.FUND and Admin.Charges, so ColumnSetup
                        // rows need those spellings to reach PF and AdminCrg.
                        switch (objDataReader["SetupName"].ToString())
                        {
                            case "Bonus %":
                                mBonus = Convert.ToString(objDataReader["col_code"]);
                                break;
                            case "Age":
                                mAge = Convert.ToString(objDataReader["col_code"]);
                                break;
                            case "D.A":
                                mDA = Convert.ToString(objDataReader["col_code"]);
                                break;
                            case "H.R.A":
                                mHra = Convert.ToString(objDataReader["col_code"]);
                                break;
                            case "ROUNDOFF":
                                mRoundOff = Convert.ToString(objDataReader["col_code"]);
                                break;
                            case "MEDICAL":
                                mMedical = Convert.ToString(objDataReader["col_code"]);
                                break;
                            case "PROV.FUND":
                                mPF = Convert.ToString(objDataReader["col_code"]);
                                break;
                            case "T_PROV. FUND":
                                mTpf = Convert.ToString(objDataReader["col_code"]);
                                break;
                            case "VPF":
                                mVpf = Convert.ToString(objDataReader["col_code"]);
                                break;
                            case "LWF EE":
                                mLwfee = Convert.ToString(objDataReader["col_code"]);
                                break;
                            case "E.S.I.C":
                                mEsic = Convert.ToString(objDataReader["col_code"]);
                                break;
                            case "P.Tax":
                                mPtax = Convert.ToString(objDataReader["col_code"]);
                                break;
                            case "TDS":
                                mTds = Convert.ToString(objDataReader["col_code"]);
                                break;
                            case "P.F Column":
                                mPfCol = Convert.ToString(objDataReader["col_code"]);
                                break;
                            case "Admin.Charges":
                                mAdminCrg = Convert.ToString(objDataReader["col_code"]);
                                break;
                            case "EDLI #21":
                                mEdli21 = Convert.ToString(objDataReader["col_code"]);
                                break;
                            case "EDLI #22":
                                mEdli22 = Convert.ToString(objDataReader["col_code"]);
                                break;
                            case "EDLI Sal.":
                                mEdliSal = Convert.ToString(objDataReader["col_code"]);
                                break;
                            case "Pension Sal.":
                                mPenSal = Convert.ToString(objDataReader["col_code"]);
                                break;
                            case "P.F Contribution":
                                mPfCont = Convert.ToString(objDataReader["col_code"]);
                                break;
                            case "T_P.F Contribution":
                                mTPfCont = Convert.ToString(objDataReader["col_code"]);
                                break;
                            case "LWF EY":
                                mLwfEy = Convert.ToString(objDataReader["col_code"]);
                                break;
                            case "LWF Sal.":
                                mLwfSal = Convert.ToString(objDataReader["col_code"]);
                                break;
                            case "E.S.I.C Column":
                                mEsicCol = Convert.ToString(objDataReader["col_code"]);
                                break;
                            case "E.S.I.C E_Cont.":
                                mEsicECont = Convert.ToString(objDataReader["col_code"]);
                                break;
                            case "Bonus Column":
                                mBonusCol = Convert.ToString(objDataReader["col_code"]);
                                break;
                            case "Pension_Cont.":
                                mPenCont = Convert.ToString(objDataReader["col_code"]);
                                break;
                            case "T_Pension_Cont.":
                                mTPenCont = Convert.ToString(objDataReader["col_code"]);
                                break;
                            case "LTA":
                                mLta = Convert.ToString(objDataReader["col_code"]);
                                break;
                            case "T_VPF":
                                mTvpf = Convert.ToString(objDataReader["col_code"]);
                                break;
                            case "NPS_PF":
                                mNpsPF = Convert.ToString(objDataReader["col_code"]);
                                break;
                            case "NPS_PFCONT":
                                mNpsPFCont = Convert.ToString(objDataReader["col_code"]);
                                break;
                            case "ExcludeAccomodation":
                                ExcludeAccomodation = Convert.ToString(objDataReader["col_code"]);
                                break;

                        }
                    }
                }
                (objDataReader).Close();

            }
            catch (Exception ex)
            {
                // Same handling as the grade loader: the error is stored, not rethrown, and fields
                // already written stay written.
                GlobalFunctions.gException = ex;
                GlobalFunctions.GErrorMsg = ex.Message;
            }
            finally
            {
                // Closes the reader only if an exception skipped the Close inside the try block.
                if (objDataReader != null)
                    if (!objDataReader.IsClosed)
                        objDataReader.Close();
            }
        }

        /// <summary>
        /// Returns the code of one named setup row for a grade without touching the fields. mCode
        /// is a fallback used only when a matching row exists but its code is empty.
        /// </summary>
        public string ReturnGradeSetup(string mGrade, string mName, string mCode)
        {
            System.Data.Common.DbDataReader objDataReader = null;
            try
            {
                // Shares mCmd1 with the loaders, so the command text and both parameters are
                // rebuilt on every call.
                BraneBex.GetCommand(ref mCmd1);

                // Starts empty, so when no row matches the result is "" and the fallback is never
                // applied. Example: a matching row with a NULL code and mCode "12" returns "12";
                // no matching row at all returns "".
                string  functionReturnValue = "";
                mCmd1.CommandText = "Select name,code,gr_code from Setup where gr_code=? and name=?";
                mCmd1.Parameters.Clear();
                // Added in the same order as the ? marks, grade first and then name, because OLE
                // DB binds by position.
                mCmd1.Parameters.Add("@gr_code", OleDbType.VarChar);
                mCmd1.Parameters.Add("@name", OleDbType.VarChar);

                mCmd1.Parameters["@gr_code"].Value = mGrade;
                mCmd1.Parameters["@name"].Value = mName;

                objDataReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if ((objDataReader).HasRows)
                {
                   
                    while ((objDataReader).Read())
                    {
                        // Convert.ToString turns a database NULL into "", so the fallback below
                        // also covers NULL codes. When several rows match, the last one read
                        // decides the result.
                        functionReturnValue = Convert.ToString(objDataReader["code"]);
                        // A null mCode also passes this test, so an empty code combined with a
                        // null mCode makes the method return null.
                        if (functionReturnValue == "" && mCode != "")
                        {
                            functionReturnValue = mCode;
                        }
                    }
                }

                (objDataReader).Close();
                return functionReturnValue;

            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
                GlobalFunctions.GErrorMsg = ex.Message;
                // A failed query returns "", the same as a missing row; only the values left in
                // GlobalFunctions set the two cases apart.
                return "";
            }
            finally
            {
                // Runs after the return value has been fixed, so closing here cannot change what
                // the caller receives.
                if (objDataReader != null)
                    if (!objDataReader.IsClosed)
                    {
                        objDataReader.Close();
                    }
            }
        }
    }
}
