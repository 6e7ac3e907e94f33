/*
 * Loads income-tax settings for one financial year into string fields and exposes them as
 * properties. ReturnTaxSetup reads key/value rows from UserSetup and matches each SetupType
 * against either a year-prefixed key or a plain key. GetTaxLimit reads per-section limits from the
 * year-suffixed columns of TaxSectionMaster. Both write many of the same fields, so whichever runs
 * last decides the shared values. SetTaxLimitZero resets most limits to a baseline,
 * ReturnLOANSetup returns the raw year rows as a DataView, and ReturnTaxRebateNX reads the single
 * 87A limit. Every query goes through the database object built in the constructor, and most
 * failures are reported through GlobalFunctions rather than thrown.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using WebConnection;
using System.Data.OleDb;
using TorriTix;
using System.Data.Common;
using PelriZa;
using Microsoft.VisualBasic;

namespace HRUserSetup
{
    /// <summary>
    /// Instances are stateful: construct with a provider name, call one or more loaders, then read
    /// the properties. Every loader reuses the single mCmd1 field, so one instance runs one query
    /// at a time.
    /// </summary>
    public class TaxSetUp
    {
        #region Local Variables
        /// <summary>
        /// BraneBex.GetCommand reassigns this at the start of each loader. Only its CommandText and
        /// Parameters are used, and they are handed to objDB, so the command itself is never
        /// executed here.
        /// </summary>
        private OleDbCommand mCmd1;
        private OleDbDataAdapter da;
        private OleDbConnection mCon;
        /// <summary>
        /// Per-section limits kept as text. ReturnTaxSetup and GetTaxLimit both assign them and
        /// SetTaxLimitZero sets them to "0"; until one of these runs they are null.
        /// </summary>
        private string mLOSSHP99;
        private string m80C;
        private string m80D;
        private string m80DD;
        private string m80DDB;
        private string m80E;
        private string m80U;
        private string m80CCC;
        private string m80L;
        private string m80CCF;
        private string m80CCG;
        private string m80EE;
        /// <summary>
        /// Filled only from the year-prefixed UserSetup key MedicalSSR; SetTaxLimitZero leaves it
        /// unchanged.
        /// </summary>
        private string mMedicalSSR;
        private string mPFIntRate;
        /// <summary>
        /// These flags come from UserSetup keys with no year prefix. The query returns such a row
        /// only when its DisplayValue is 'Form16' or 'Rebate U/S 87A', or when its first four
        /// characters happen to equal the year. Otherwise the field stays null.
        /// </summary>
        private string mHRAExcempt;
        private string mIncludeDAforAcc;
        private string mExcludePrevJobAcc;
        private string mExemptionBoth;
        private string mAdjMonthArrear;
        /// <summary>
        /// Filled from the year-prefixed keys ACCOM, ACCON, ACCOS and ACCO_PreM/N/S. Neither
        /// GetTaxLimit nor SetTaxLimitZero touches them.
        /// </summary>
        private string mAccoMetro;
        private string mAccoNonMetro;
        private string mAccoSemiMetro;
        private string mAccoMetroPre;
        private string mAccoNonMetroPre;
        private string mAccoSemiMetroPre;
        /// <summary>
        /// Set only through the FinYear property. The loaders take the year as an argument, and the
        /// parameter named mFinYear in three of them hides this field, so they never read or write
        /// it.
        /// </summary>
        private string mFinYear;
        private string m80CCD_1B;
        private string m80GG;

        /// <summary>
        /// These five start at "0" rather than null, so reading them without a matching UserSetup
        /// row yields "0". SetTaxLimitZero does not reset them.
        /// </summary>
        private string mIncRoundRs10 = "0";
        private string mTdsRndOff = "0";
        private string mITLoanRates = "0";
        private string mRestrictDed80G = "0";
        private string mActualExemptInDec = "0";
        #endregion

        #region Properties

        /// <summary>
        /// use to pass values.
        /// </summary>
        /// <remarks>MedicalSSR </remarks>
        public string MedicalSSR
        {
            get { return mMedicalSSR; }
            set { mMedicalSSR = value; }
        }

        /// <summary>
        /// use to pass values.
        /// </summary>
        /// <remarks>ActualExemptInDec </remarks>
        public string ActualExemptInDec
        {
            get { return mActualExemptInDec; }
            set { mActualExemptInDec = value; }
        }

        /// <summary>
        /// use to pass values.
        /// </summary>
        /// <remarks>FinYear</remarks>
        public string FinYear
        {
            get { return mFinYear; }
            set { mFinYear = value; }
        }

        /// <summary>
        /// use to pass values.
        /// </summary>
        /// <remarks>LOSSHP99 </remarks>
        public string LOSSHP99
        {
            // Written by GetTaxLimit through the LOSSHP99 setter from the LOSSHP99 section head.
            // ReturnTaxSetup writes the field directly from the year-prefixed LOSSHP99 key.
            get { return mLOSSHP99; }

            set
            {
                mLOSSHP99 = value;
            }
        }

        /// <summary>
        /// use to pass values.
        /// </summary>
        /// <remarks>E80D </remarks>
        public string E80D
        {
            get { return m80D; }

            set
            {
                m80D = value;
            }
        }

        /// <summary>
        /// use to pass values.
        /// </summary>
        /// <remarks>E80C </remarks>
        public string E80C
        {
            // GetTaxLimit writes this through the setter as normalised numeric text.
            // ReturnTaxSetup assigns m80C directly with the raw SetupValue, so the text format
            // depends on which loader ran last.
            get { return m80C; }

            set
            {
                m80C = value;
            }
        }

        /// <summary>
        /// use to pass values.
        /// </summary>
        /// <remarks>E80CCD_1B </remarks>
        public string E80CCD_1B
        {
            get { return m80CCD_1B; }

            set
            {
                m80CCD_1B = value;
            }
        }

        /// <summary>
        /// use to pass values.
        /// </summary>
        /// <remarks>M80GG</remarks>
        public string M80GG
        {
            get { return m80GG; }

            set
            {
                m80GG = value;
            }
        }

        /// <summary>
        /// use to pass values.
        /// </summary>
        /// <remarks>E80DD </remarks>
        public string E80DD
        {
            get { return m80DD; }

            set
            {
                m80DD = value;
            }
        }

        /// <summary>
        /// use to pass values.
        /// </summary>
        /// <remarks>E80DDB </remarks>
        public string E80DDB
        {
            get { return m80DDB; }

            set
            {
                m80DDB = value;
            }
        }

        /// <summary>
        /// use to pass values.
        /// </summary>
        /// <remarks>E80E </remarks>
        public string E80E
        {
            get { return m80E; }

            set
            {
                m80E = value;
            }
        }

        /// <summary>
        /// use to pass values.
        /// </summary>
        /// <remarks>E80U </remarks>
        public string E80U
        {
            get { return m80U; }

            set
            {
                m80U = value;
            }
        }

        /// <summary>
        /// use to pass values.
        /// </summary>
        /// <remarks>E80CCC </remarks>
        public string E80CCC
        {
            get { return m80CCC; }

            set
            {
                m80CCC = value;
            }
        }

        /// <summary>
        /// use to pass values.
        /// </summary>
        /// <remarks>E80L </remarks>
        public string E80L
        {
            get { return m80L; }

            set
            {
                m80L = value;
            }
        }

        /// <summary>
        /// use to pass values.
        /// </summary>
        /// <remarks>E80CCF </remarks>
        public string E80CCF
        {
            // Only ReturnTaxSetup fills m80CCF, from the year-prefixed INFRABOND key; GetTaxLimit
            // has no branch for it.
            get { return m80CCF; }

            set
            {
                m80CCF = value;
            }
        }

        /// <summary>
        /// use to pass values.
        /// </summary>
        /// <remarks>E80CCG </remarks>
        public string E80CCG
        {
            get { return m80CCG; }

            set
            {
                m80CCG = value;
            }
        }

        /// <summary>
        /// use to pass values.
        /// </summary>
        /// <remarks>E80EE</remarks>
        public string E80EE
        {
            get { return m80EE; }

            set
            {
                m80EE = value;
            }
        }

        /// <summary>
        /// use to pass values.
        /// </summary>
        /// <remarks>HRAExcempt</remarks>
        public string HRAExcempt
        {
            get { return mHRAExcempt; }

            set
            {
                mHRAExcempt = value;
            }
        }

        /// <summary>
        /// use to pass values.
        /// </summary>
        /// <remarks>IncludeDAforAcc</remarks>
        public string IncludeDAforAcc
        {
            get { return mIncludeDAforAcc; }

            set
            {
                mIncludeDAforAcc = value;
            }
        }

        /// <summary>
        /// use to pass values.
        /// </summary>
        /// <remarks>ExcludePrevJobAcc</remarks>
        public string ExcludePrevJobAcc
        {
            get { return mExcludePrevJobAcc; }

            set
            {
                mExcludePrevJobAcc = value;
            }
        }

        /// <summary>
        /// use to pass values.
        /// </summary>
        /// <remarks>ExemptionBoth</remarks>
        public string ExemptionBoth
        {
            get { return mExemptionBoth; }

            set
            {
                mExemptionBoth = value;
            }
        }

        /// <summary>
        /// use to pass values.
        /// </summary>
        /// <remarks>AdjMonthArrear</remarks>
        public string AdjMonthArrear
        {
            get { return mAdjMonthArrear; }

            set
            {
                mAdjMonthArrear = value;
            }
        }

        /// <summary>
        /// use to pass values.
        /// </summary>
        /// <remarks>AccoMetro</remarks>
        public string AccoMetro
        {
            get { return mAccoMetro; }

            set
            {
                mAccoMetro = value;
            }
        }

        /// <summary>
        /// use to pass values.
        /// </summary>
        /// <remarks>AccoNonMetro</remarks>
        public string AccoNonMetro
        {
            get { return mAccoNonMetro; }

            set
            {
                mAccoNonMetro = value;
            }
        }

        /// <summary>
        /// use to pass values.
        /// </summary>
        /// <remarks>AccoSemiMetro</remarks>
        public string AccoSemiMetro
        {
            get { return mAccoSemiMetro; }

            set
            {
                mAccoSemiMetro = value;
            }
        }

        /// <summary>
        /// use to pass values.
        /// </summary>
        /// <remarks>AccoMetroPre</remarks>
        public string AccoMetroPre
        {
            get { return mAccoMetroPre; }

            set
            {
                mAccoMetroPre = value;
            }
        }

        /// <summary>
        /// use to pass values.
        /// </summary>
        /// <remarks>AccoNonMetroPre</remarks>
        public string AccoNonMetroPre
        {
            get { return mAccoNonMetroPre; }

            set
            {
                mAccoNonMetroPre = value;
            }
        }

        /// <summary>
        /// use to pass values.
        /// </summary>
        /// <remarks>AccoSemiMetroPre</remarks>
        public string AccoSemiMetroPre
        {
            get { return mAccoSemiMetroPre; }

            set
            {
                mAccoSemiMetroPre = value;
            }
        }

        /// <summary>
        /// use to pass values.
        /// </summary>
        /// <remarks>PFIntRate</remarks>
        public string PFIntRate
        {
            // Filled from the year-prefixed PFINTRATE key, and reset to "0" by SetTaxLimitZero
            // together with the section limits.
            get { return mPFIntRate; }

            set
            {
                mPFIntRate = value;
            }
        }

        /// <summary>
        /// use to pass values.
        /// </summary>
        /// <remarks>IncRoundRs10</remarks>
        public string IncRoundRs10
        {
            get { return mIncRoundRs10; }

            set
            {
                mIncRoundRs10 = value;
            }
        }

        /// <summary>
        /// use to pass values.
        /// </summary>
        /// <remarks>TdsRndOff</remarks>
        public string TdsRndOff
        {
            get { return mTdsRndOff; }

            set
            {
                mTdsRndOff = value;
            }
        }

        /// <summary>
        /// use to pass values.
        /// </summary>
        /// <remarks>ITLoanRates</remarks>
        public string ITLoanRates
        {
            get { return mITLoanRates; }

            set
            {
                mITLoanRates = value;
            }
        }

        /// <summary>
        /// use to pass values.
        /// </summary>
        /// <remarks>RestrictDed80G</remarks>
        public string RestrictDed80G
        {
            get { return mRestrictDed80G; }

            set
            {
                mRestrictDed80G = value;
            }
        }


        #endregion
        /// <summary>
        /// Used only to build objDB in the constructor; later changes to this field have no effect
        /// on queries.
        /// </summary>
        private string mProvider = "";
        PelriZa.Interface.IDatabase objDB = null;
        public TaxSetUp(string mProvider)
        {
            this.mProvider = mProvider;
            // objDB is created once per instance, and every loader sends its command text and
            // parameters through it.
            objDB = PelriZa.Factory.GalroNor.CreateFactory(this.mProvider);
        }

        /// <summary>
        /// Reads the UserSetup rows for the year and copies each recognised SetupType into its
        /// field. The year is matched against the first four characters of SetupType, so
        /// year-prefixed keys can match only when the year text is four characters long. Results
        /// land in fields, errors go to GlobalFunctions.GErrorMsg and gException, and a field with
        /// no matching row keeps its earlier value.
        /// </summary>
        public void ReturnTaxSetup(string mFinYear)
        {
            DbDataReader mDataReader = null;
            try
            {

                BraneBex.GetCommand(ref mCmd1);
                // Only the string function differs by engine: Left for SQL Server, PostgreSQL and
                // VistaDB, and SUBSTR for MySQL. Both take the first four characters of SetupType,
                // and the single ? is filled positionally by the one parameter added below.
                switch (BraneBex.GDatabaseType)
                {
                    case (int)GlobalVariables.DatabaseType.SQLServer:
                    case (int)GlobalVariables.DatabaseType.PostgrateSQL:
                    case (int)GlobalVariables.DatabaseType.VistaDB:
                        mCmd1.CommandText = " Select SetupType,SetupValue,DisplayValue from UserSetup " +
                                            " where DisplayValue='Form16' or Left(SetupType,4)=? OR DisplayValue= 'Rebate U/S 87A' ";
                        break;
                    case (int)GlobalVariables.DatabaseType.MySQL:
                        mCmd1.CommandText = " Select SetupType,SetupValue,DisplayValue from UserSetup " +
                                            " where DisplayValue='Form16' or SUBSTR(SetupType,1,4)=? OR DisplayValue= 'Rebate U/S 87A' ";
                        break;
                }


                // Parameters are cleared so the year is the only value bound. OLE DB binds ?
                // placeholders by position, so the parameter name is just a label.
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@finYear", OleDbType.VarChar);
                mCmd1.Parameters["@finYear"].Value = mFinYear;
                mDataReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (mDataReader.HasRows)
                {
                    while (mDataReader.Read())
                    {
                        // Rows are matched by exact string equality, so 80D, 80DD and 80DDB never
                        // collide even though they share a prefix. The chain stops at the first
                        // match and rows with an unknown SetupType are skipped. For example, with
                        // the year code "ABCD", the row "ABCD80DD" sets only m80DD.
                        if (mFinYear + "LOSSHP99" == mDataReader["SetupType"].ToString())
                        {
                            // The inner Convert.ToString turns a DBNull SetupValue into an empty
                            // string, so a present but null value becomes "" rather than null.
                            mLOSSHP99 = Convert.ToString(Convert.ToString(mDataReader["SetupValue"]));
                        }
                        else if (mFinYear + "80C" == mDataReader["SetupType"].ToString())
                        {
                            m80C = Convert.ToString(Convert.ToString(mDataReader["SetupValue"]));
                        }
                        else if (mFinYear + "80CCD(1B)" == mDataReader["SetupType"].ToString())
                        {
                            m80CCD_1B = Convert.ToString(Convert.ToString(mDataReader["SetupValue"]));
                        }

                        else if (mFinYear + "80GG" == mDataReader["SetupType"].ToString())
                        {
                            m80GG = Convert.ToString(Convert.ToString(mDataReader["SetupValue"]));
                        }
                        else if (mFinYear + "80D" == mDataReader["SetupType"].ToString())
                        {
                            m80D = Convert.ToString(Convert.ToString(mDataReader["SetupValue"]));
                        }
                        else if (mFinYear + "80DD" == mDataReader["SetupType"].ToString())
                        {
                            m80DD = Convert.ToString(Convert.ToString(mDataReader["SetupValue"]));
                        }
                        else if (mFinYear + "80DDB" == mDataReader["SetupType"].ToString())
                        {
                            m80DDB = Convert.ToString(Convert.ToString(mDataReader["SetupValue"]));
                        }
                        else if (mFinYear + "80CCG" == mDataReader["SetupType"].ToString())
                        {
                            m80CCG = Convert.ToString(Convert.ToString(mDataReader["SetupValue"]));
                        }
                        else if (mFinYear + "80E" == mDataReader["SetupType"].ToString())
                        {
                            m80E = Convert.ToString(Convert.ToString(mDataReader["SetupValue"]));
                        }
                        else if (mFinYear + "80L" == mDataReader["SetupType"].ToString())
                        {
                            m80L = Convert.ToString(Convert.ToString(mDataReader["SetupValue"]));
                        }
                        else if (mFinYear + "80U" == mDataReader["SetupType"].ToString())
                        {
                            m80U = Convert.ToString(Convert.ToString(mDataReader["SetupValue"]));
                        }
                        else if (mFinYear + "80CCC" == mDataReader["SetupType"].ToString())
                        {
                            m80CCC = Convert.ToString(Convert.ToString(mDataReader["SetupValue"]));
                        }
                        else if (mFinYear + "80EE" == mDataReader["SetupType"].ToString())
                        {
                            m80EE = Convert.ToString(Convert.ToString(mDataReader["SetupValue"]));
                        }
                        else if (mFinYear + "INFRABOND" == mDataReader["SetupType"].ToString())
                        {
                            // The INFRABOND key is the only source of m80CCF.
                            m80CCF = Convert.ToString(Convert.ToString(mDataReader["SetupValue"]));
                        }
                        else if ("NPSCont80CCD2" == mDataReader["SetupType"].ToString())
                        {
                            // Convert.ToInt16 throws on empty or non-numeric text and on values
                            // outside -32768..32767, such as "40000". The exception jumps to the
                            // catch, so rows after it in the reader are never read.
                            NPSCont80CCD2 = Convert.ToInt16(Convert.ToString(mDataReader["SetupValue"]));
                        }
                        else if ("HRAExcempt" == mDataReader["SetupType"].ToString())
                        {
                            // Plain keys with no year prefix: the same row serves every year.
                            mHRAExcempt = Convert.ToString(Convert.ToString(mDataReader["SetupValue"]));
                        }
                        else if ("IncludeDAforAcc" == mDataReader["SetupType"].ToString())
                        {
                            mIncludeDAforAcc = Convert.ToString(Convert.ToString(mDataReader["SetupValue"]));
                        }
                        else if ("ExcludePrevJobAcc" == mDataReader["SetupType"].ToString())
                        {
                            mExcludePrevJobAcc = Convert.ToString(Convert.ToString(mDataReader["SetupValue"]));
                        }
                        else if ("ExemptionBoth" == mDataReader["SetupType"].ToString())
                        {
                            mExemptionBoth = Convert.ToString(Convert.ToString(mDataReader["SetupValue"]));
                        }
                        else if ("AdjMonthArrear" == mDataReader["SetupType"].ToString())
                        {
                            mAdjMonthArrear = Convert.ToString(Convert.ToString(mDataReader["SetupValue"]));
                        }
                        else if (mFinYear + "ACCOM" == mDataReader["SetupType"].ToString())
                        {
                            mAccoMetro = Convert.ToString(Convert.ToString(mDataReader["SetupValue"]));
                        }
                        else if (mFinYear + "ACCON" == mDataReader["SetupType"].ToString())
                        {
                            mAccoNonMetro = Convert.ToString(Convert.ToString(mDataReader["SetupValue"]));
                        }
                        else if (mFinYear + "ACCOS" == mDataReader["SetupType"].ToString())
                        {
                            mAccoSemiMetro = Convert.ToString(Convert.ToString(mDataReader["SetupValue"]));
                        }
                        else if (mFinYear + "ACCO_PreM" == mDataReader["SetupType"].ToString())
                        {
                            mAccoMetroPre = Convert.ToString(Convert.ToString(mDataReader["SetupValue"]));
                        }
                        else if (mFinYear + "ACCO_PreN" == mDataReader["SetupType"].ToString())
                        {
                            mAccoNonMetroPre = Convert.ToString(Convert.ToString(mDataReader["SetupValue"]));
                        }
                        else if (mFinYear + "ACCO_PreS" == mDataReader["SetupType"].ToString())
                        {
                            mAccoSemiMetroPre = Convert.ToString(Convert.ToString(mDataReader["SetupValue"]));
                        }
                        else if (mFinYear + "PFINTRATE" == mDataReader["SetupType"].ToString())
                        {
                            mPFIntRate = Convert.ToString(Convert.ToString(mDataReader["SetupValue"]));
                        }
                        else if ("IncRoundRs10" == mDataReader["SetupType"].ToString())
                        {
                            mIncRoundRs10 = Convert.ToString(Convert.ToString(mDataReader["SetupValue"]));
                        }
                        else if ("TdsRndOff" == mDataReader["SetupType"].ToString())
                        {
                            mTdsRndOff = Convert.ToString(Convert.ToString(mDataReader["SetupValue"]));
                        }
                        else if ("ITLoanRates" == mDataReader["SetupType"].ToString())
                        {
                            mITLoanRates = Convert.ToString(Convert.ToString(mDataReader["SetupValue"]));
                        }
                        else if (mFinYear + "MedicalSSR" == mDataReader["SetupType"].ToString())
                        {
                            mMedicalSSR = Convert.ToString(Convert.ToString(mDataReader["SetupValue"]));
                        }
                        else if ("RestrictDed80G" == mDataReader["SetupType"].ToString())
                        {
                            mRestrictDed80G = Convert.ToString(Convert.ToString(mDataReader["SetupValue"]));
                        }
                        else if ("ActualExemptInDec" == mDataReader["SetupType"].ToString())
                        {
                            mActualExemptInDec = Convert.ToString(Convert.ToString(mDataReader["SetupValue"]));
                        }
                        else if (mFinYear + "87A" == mDataReader["SetupType"].ToString())
                        {
                            // Conversion.Val parses the leading numeric text and gives 0 for blank
                            // or non-numeric input. A blank 87A value therefore sets Rebate to 0
                            // instead of throwing, and "12500 Rs" gives 12500.
                            Rebate = Conversion.Val(Convert.ToString(mDataReader["SetupValue"]));
                        }
                        else if (mFinYear + "80EEA" == Convert.ToString(mDataReader["SetupType"]))
                        {
                            m80EEA = Convert.ToString(mDataReader["SetupValue"]);
                        }
                        else if (mFinYear + "80EEB" == Convert.ToString(mDataReader["SetupType"]))
                        {
                            m80EEB = Convert.ToString(mDataReader["SetupValue"]);
                        }
                        else if (mFinYear + "80TTA" == Convert.ToString(mDataReader["SetupType"]))
                        {
                            m80TTA = Convert.ToString(mDataReader["SetupValue"]);
                        }
                        else if (mFinYear + "80GGC" == Convert.ToString(mDataReader["SetupType"]))
                        {
                            m80GGC = Convert.ToString(mDataReader["SetupValue"]);
                        }
                        else if (mFinYear + "80TTB" == Convert.ToString(mDataReader["SetupType"]))
                        {
                            m80TTB = Convert.ToString(mDataReader["SetupValue"]);
                        }

                    }
                }
                else
                {
                    // When no rows come back, the message is set but no exception is raised.
                    // Fields keep their earlier values, so callers have to check GErrorMsg.
                    GlobalFunctions.GErrorMsg = "Grade wise standared column setting is not found.";
                }
                // This closes the reader on the normal path. The finally block closes it only if
                // an exception left it open.
                mDataReader.Close();

            }
            catch (Exception ex)
            {
                // Exceptions are stored, not rethrown. The method returns normally, and only the
                // fields assigned before the failure are updated.
                GlobalFunctions.gException = ex;
                GlobalFunctions.GErrorMsg = ex.Message;
            }
            finally
            {
                if (mDataReader != null)
                {
                    if (!mDataReader.IsClosed)
                        mDataReader.Close();
                }
            }

        }
        /// <summary>
        /// Loads the active section limits for one year from TaxSectionMaster, where each year has
        /// its own limit and active-flag columns. The year is spliced into the column names, so the
        /// table must have ExeptionLimit_&lt;year&gt; and IsActive_&lt;year&gt;; a missing column
        /// makes the query fail and the error goes to GlobalFunctions. For sYear = 5 the query
        /// reads ExeptionLimit_5 from rows where IsActive_5 = 1.
        /// </summary>
        public void GetTaxLimit(int sYear)
        {
            DbDataReader tDataReader = null;
            try
            {
                string strCol = "ExeptionLimit_" + sYear.ToString();
                BraneBex.GetCommand(ref mCmd1);
                StringBuilder StrSql = new StringBuilder();
                StrSql.Append(" SELECT  ");
                StrSql.Append(" SectionHead,SectionDetails,SectionDesc, ");
                // strCol is also the key used to read each row below, so it must match the
                // selected column name exactly.
                StrSql.Append(strCol);
                StrSql.Append(" ,IsActive_");
                StrSql.Append(sYear.ToString());
                StrSql.Append(" FROM TaxSectionMaster ");
                // WHERE 1=1 lets every real condition start with AND.
                StrSql.Append(" WHERE 1=1 ");
                StrSql.Append(" AND IsActive_");
                StrSql.Append(sYear.ToString());
                StrSql.Append(" = 1 ");
                mCmd1.CommandText = StrSql.ToString();
                // No parameters are bound, because the year arrives as an int and only its digits
                // become part of the SQL text.
                mCmd1.Parameters.Clear();
                tDataReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (tDataReader != null)
                {
                    if (tDataReader.HasRows)
                    {
                        while (tDataReader.Read())
                        {
                            // SectionHead is upper-cased before the comparison, so '80c' in the
                            // table still matches. Exact equality keeps 80EE, 80EEA and 80EEB
                            // apart.
                            if (Convert.ToString(tDataReader["SectionHead"]).ToUpper() == "80C")
                            {
                                // Val followed by ToString normalises the stored limit. Null or
                                // blank becomes "0", "150000" stays "150000", and "150000abc"
                                // becomes "150000".
                                E80C = Convert.ToString(Conversion.Val(Convert.ToString(tDataReader[strCol])));
                            }
                            else if (Convert.ToString(tDataReader["SectionHead"]).ToUpper() == "80CCC")
                            {
                                E80CCC = Convert.ToString(Conversion.Val(Convert.ToString(tDataReader[strCol])));
                            }
                            else if (Convert.ToString(tDataReader["SectionHead"]).ToUpper() == "80CCD(1B)")
                            {
                                E80CCD_1B = Convert.ToString(Conversion.Val(Convert.ToString(tDataReader[strCol])));
                            }
                            else if (Convert.ToString(tDataReader["SectionHead"]).ToUpper() == "80CCG")
                            {
                                E80CCG = Convert.ToString(Conversion.Val(Convert.ToString(tDataReader[strCol])));
                            }
                            else if (Convert.ToString(tDataReader["SectionHead"]).ToUpper() == "80D")
                            {
                                E80D = Convert.ToString(Conversion.Val(Convert.ToString(tDataReader[strCol])));
                            }
                            else if (Convert.ToString(tDataReader["SectionHead"]).ToUpper() == "80DD")
                            {
                                E80DD = Convert.ToString(Conversion.Val(Convert.ToString(tDataReader[strCol])));
                            }
                            else if (Convert.ToString(tDataReader["SectionHead"]).ToUpper() == "80DDB")
                            {
                                E80DDB = Convert.ToString(Conversion.Val(Convert.ToString(tDataReader[strCol])));
                            }
                            else if (Convert.ToString(tDataReader["SectionHead"]).ToUpper() == "80E")
                            {
                                E80E = Convert.ToString(Conversion.Val(Convert.ToString(tDataReader[strCol])));
                            }
                            else if (Convert.ToString(tDataReader["SectionHead"]).ToUpper() == "80EE")
                            {
                                E80EE = Convert.ToString(Conversion.Val(Convert.ToString(tDataReader[strCol])));
                            }
                            else if (Convert.ToString(tDataReader["SectionHead"]).ToUpper() == "80GG")
                            {
                                M80GG = Convert.ToString(Conversion.Val(Convert.ToString(tDataReader[strCol])));
                            }
                            else if (Convert.ToString(tDataReader["SectionHead"]).ToUpper() == "80L")
                            {
                                E80L = Convert.ToString(Conversion.Val(Convert.ToString(tDataReader[strCol])));
                            }
                            else if (Convert.ToString(tDataReader["SectionHead"]).ToUpper() == "80U")
                            {
                                E80U = Convert.ToString(Conversion.Val(Convert.ToString(tDataReader[strCol])));
                            }
                            else if (Convert.ToString(tDataReader["SectionHead"]).ToUpper() == "LOSSHP99")
                            {
                                LOSSHP99 = Convert.ToString(Conversion.Val(Convert.ToString(tDataReader[strCol])));
                            }
                            else if (Convert.ToString(tDataReader["SectionHead"]).ToUpper() == "80TTA")
                            {
                                // These branches write the public auto-properties directly. 80CCF,
                                // the accommodation values and the plain-key flags have no branch
                                // here and keep their values.
                                m80TTA = Convert.ToString(Conversion.Val(Convert.ToString(tDataReader[strCol])));
                            }
                            else if (Convert.ToString(tDataReader["SectionHead"]).ToUpper() == "80EEA")
                            {
                                m80EEA = Convert.ToString(Conversion.Val(Convert.ToString(tDataReader[strCol])));
                            }
                            else if (Convert.ToString(tDataReader["SectionHead"]).ToUpper() == "80EEB")
                            {
                                m80EEB = Convert.ToString(Conversion.Val(Convert.ToString(tDataReader[strCol])));
                            }
                            else if (Convert.ToString(tDataReader["SectionHead"]).ToUpper() == "80TTB")
                            {
                                m80TTB = Convert.ToString(Conversion.Val(Convert.ToString(tDataReader[strCol])));
                            }
                        }

                    }
                    // The close sits inside the null check. If ExecReader returned null, the loop
                    // is skipped and no limit changes.
                    tDataReader.Close();
                }
                // This runs after the loop whenever no exception occurred, even with zero rows, so
                // a successful GetTaxLimit always leaves m80GGC at 99999999. A later
                // ReturnTaxSetup with an 80GGC row overwrites it.
                m80GGC = "99999999";
            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
                GlobalFunctions.GErrorMsg = ex.Message;
            }
            finally
            {
                if (tDataReader != null)
                    if (!tDataReader.IsClosed)
                        tDataReader.Close();
            }

        }

        /// <summary>
        /// Returns every UserSetup row whose first four SetupType characters equal the year, as an
        /// unfiltered DataView over the first table, and leaves filtering to the caller. It changes
        /// no fields. An empty result still returns an empty view with GErrorMsg set. An exception
        /// returns null, so callers must check for null as well as for an empty view.
        /// </summary>
        public DataView ReturnLOANSetup(string mFinYear)
        {
            DataSet LDataSet = new DataSet();
            DataView LDataView = new DataView();

            try
            {
                BraneBex.GetCommand(ref mCmd1);
                switch (BraneBex.GDatabaseType)
                {
                    case (int)GlobalVariables.DatabaseType.SQLServer:
                    case (int)GlobalVariables.DatabaseType.PostgrateSQL:
                    case (int)GlobalVariables.DatabaseType.VistaDB:
                        mCmd1.CommandText = " Select SetupType,SetupValue,DisplayValue from UserSetup " +
                                            " where Left(SetupType,4)=?";
                        break;
                    case (int)GlobalVariables.DatabaseType.MySQL:
                        mCmd1.CommandText = " Select SetupType,SetupValue,DisplayValue from UserSetup " +
                                            " where SUBSTR(SetupType,1,4)=?";
                        break;
                }


                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@finYear", OleDbType.VarChar);
                mCmd1.Parameters["@finYear"].Value = mFinYear;
                LDataSet = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                // Tables[0] is assumed to exist. If the data set has no table, this access throws
                // and the catch returns null.
                if (LDataSet.Tables[0].Rows.Count == 0)
                {
                    GlobalFunctions.GErrorMsg = "Loan Rates are not found for the selected period.";
                }
                LDataView.Table = LDataSet.Tables[0];
                return LDataView;

            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
                GlobalFunctions.GErrorMsg = ex.Message;
                LDataView = null;
                return null;
            }
            finally
            {

            }

        }


        /// <summary>
        /// Returns the 87A exemption limit for a year from TaxSectionMaster. It returns 0 when the
        /// year text is rejected, when no active 87A row exists, or when anything fails. It does
        /// not set Rebate or any other field.
        /// </summary>
        public double ReturnTaxRebateNX(string mFinYear)
        {
            StringBuilder Stb = new StringBuilder();
            DbDataReader tDataReader = null;
            double LRetnVal = 0;
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                // The year is spliced into column names, so it must be non-empty and contain only
                // letters and digits. "AB12" passes, while "AB-12" or null returns 0 before any
                // SQL is built.
                if (string.IsNullOrEmpty(mFinYear) || !mFinYear.All(char.IsLetterOrDigit))
                {
                    return LRetnVal;
                }
                Stb.Append(" select ExeptionLimit_");
                Stb.Append(mFinYear);
                Stb.Append(" from TaxSectionMaster ");
                Stb.Append(" where SectionHead='87A' ");
                Stb.Append(" and IsActive_");
                Stb.Append(mFinYear);
                Stb.Append("=1");
                mCmd1.CommandText = Stb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@finYear", OleDbType.VarChar);
                mCmd1.Parameters["@finYear"].Value = mFinYear;
                tDataReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                // If several active 87A rows exist, the loop keeps the value from the last one
                // read.
                if (tDataReader.HasRows)
                {
                    while (tDataReader.Read())
                    {
                        LRetnVal = Convert.ToDouble(Convert.ToString(tDataReader["ExeptionLimit_" + mFinYear]));
                    }
                }
                tDataReader.Close();
                return LRetnVal;
            }
            catch (Exception)
            {
                // Errors here are not written to GlobalFunctions, unlike in the other loaders, so
                // callers get 0 both for a zero limit and for a failure.
                return LRetnVal = 0;
            }
            finally
            {
                if (tDataReader != null)
                {
                    if (!tDataReader.IsClosed)
                    {
                        tDataReader.Close();
                    }
                }
            }

        }


        /// <summary>
        /// Gives a known baseline before GetTaxLimit or ReturnTaxSetup fill in what they find. It
        /// sets the section limits, m80CCF, LOSSHP99, PFIntRate, m80EEA, m80EEB and m80GGC to "0".
        /// It leaves m80TTA, m80TTB, MedicalSSR, the accommodation values, the plain-key flags and
        /// NPSCont80CCD2 unchanged.
        /// </summary>
        public void SetTaxLimitZero()
        {
            m80C = "0";
            m80CCC = "0";
            m80CCD_1B = "0";
            m80CCG = "0";
            m80D = "0";
            m80DD = "0";
            m80DDB = "0";
            m80E = "0";
            m80EE = "0";
            m80GG = "0";
            m80L = "0";
            m80U = "0";
            m80CCF = "0";
            mLOSSHP99 = "0";
            mPFIntRate = "0";
            m80EEA = "0";
            m80EEB = "0";
            m80GGC = "0";
            // Rebate is set to 25000 here rather than 0. ReturnTaxSetup replaces it only when a
            // year-prefixed 87A row exists.
            Rebate = 25000;
        }


        /// <summary>
        /// Starts at 0 on a new instance. Only ReturnTaxSetup (through Val) and SetTaxLimitZero
        /// assign it.
        /// </summary>
        public double Rebate
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the value for NPSCont80CCD2
        /// </summary>
        public int NPSCont80CCD2
        {
            // Filled from the plain UserSetup key NPSCont80CCD2 through an Int16 conversion, so
            // the stored value must fit in -32768..32767 even though the property is int. It stays
            // 0 when no row matches.
            get;
            set;
        }
        /// <summary>
        /// Public auto-properties with field-style names, written by both loaders. They start null,
        /// and SetTaxLimitZero resets only m80EEA, m80EEB and m80GGC.
        /// </summary>
        public string m80EEA { get; set; }

        public string m80EEB { get; set; }

        public string m80GGC { get; set; }

        public string m80TTA { get; set; }

        public string m80TTB { get; set; }
    }
}
