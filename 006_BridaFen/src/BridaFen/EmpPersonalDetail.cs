/*
 * Loads and saves an employee's personal records and company asset issues, and builds report
 * tables from the same tables. The constructor creates objDB from the provider string, and every
 * query here runs through it; most methods first build SQL in the shared sb builder and the shared
 * mCmd1 command, which BraneBex.GetCommand refreshes. Methods that return a DataSet or DataTable
 * hand back rows directly, while methods taking a SqlDataSource by ref only set its SelectCommand
 * (and sometimes its parameters) before passing it to objDB.GetSqlDataSource for binding. Where
 * SQL syntax differs, BraneBex.GDatabaseType picks between iif, CASE and Decode forms. Most
 * methods catch their own failures and report them through a null or false return, the public ex
 * field or GlobalFunctions.gException.
 */
using PelriZa.Factory;
using TorriTix;
using System;
using System.Data;
using System.Data.OleDb;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using System.Text;
using WebConnection;
using HRUserSetup;
using BridaFen;
using PelriZa.Interface;
using System.Data.Common;
using Microsoft.VisualBasic;

namespace BridaFen
{
    /// <summary>
    /// After CallFill_PersonalDetail runs, an instance holds one employee's personal-detail values,
    /// and it also holds the asset fields that the save methods bind. All methods share the mCmd1
    /// and sb fields, and each call overwrites what the previous call left in them.
    /// </summary>
    public class EmpPersonalDetail
    {
        //Purpose :(for PreJoin module)
        #region Variables

        private int mEmpCode;
        private string mAnvdt;
        private string mPlaceofbirth;
        private string mNationality;
        private string mReligion;
        private string mLanguages;
        private string mPassportno;
        /// <summary>
        /// Each nullable date field is set to null when its database column holds DBNull, so null
        /// means "no value stored" rather than a default date.
        /// </summary>
        private DateTime? mIssueddate;
        private string mIssueplace;
        private string mEmigration;
        private DateTime? mExpirydate;
        private string mHeight;
        private string mWeight;
        private string mBloodgroup;
        private string mRemarks;
        private string mNominee;
        private string mKneename;
        private string mCaste;
        private string mIdentificationmark;
        private string mHandicappe;
        private string mHcnature;
        /// <summary>
        /// Set to 0 when the HcPercentage column is DBNull, so a stored zero and a missing value
        /// read back the same.
        /// </summary>
        private float mHcpercentage;
        private string mDrvlicenseno;
        private DateTime? mLicissuedate;
        private DateTime? mLicexpdate;
        private string mTwowheeler;
        private string mThreewheeler;
        private string mFourwheeler;
        private string mVehicledet;
        private string mExtraactivities;
        private string mHobbies;
        private string mAreaofinterest;
        private string mSubcaste;

        private int mSrno;
        private int mBankid;
        private string mBankName;
        private string mType;
        private string mCardno;

        //For Family
        private string mMemname;
        private string mDob;
        private string mRelation;
        private string mBusiness;
        private string mAge;

        /// <summary>
        /// The same string is passed to the database factory in the constructor, used as a
        /// SqlDataSource ConnectionString in two fill methods, and given to DbCommon.GetMaxID,
        /// EmpInfo and PayslipUserSetUp.
        /// </summary>
        string mProvider = "";
        /// <summary>
        /// Shared command object. Most methods refresh it through BraneBex.GetCommand, then fill
        /// its CommandText and Parameters, which are handed to objDB rather than executed on the
        /// command itself.
        /// </summary>
        OleDbCommand mCmd1;
        /// <summary>
        /// Built once in the constructor. Every query method dereferences it, so the constructor
        /// must have run with a provider string the factory accepts.
        /// </summary>
        PelriZa.Interface.IDatabase objDB = null;

        /// <summary>
        /// Receives the caught exception in many methods. It is only ever assigned, never cleared,
        /// so after a successful call it still holds whatever an earlier failure put there.
        /// </summary>
        public Exception ex = null;
        /// <summary>
        /// Replaced with a new builder at the start of most methods, so text from a previous query
        /// never leaks into the next one.
        /// </summary>
        StringBuilder sb;
        /// <summary>
        /// Holds the HTML mail body built by SendEmailForMyDocUpload.
        /// UpdateEmpMileStoneAuthorizeStatus declares its own local of the same name instead of
        /// using this field.
        /// </summary>
        string BodyMsg = "";
        #endregion

        #region User Developed Function Region..

        /// <summary>
        /// Stores the provider string and asks GalroNor.CreateFactory for the IDatabase
        /// implementation. The string's format is whatever that factory expects.
        /// </summary>
        public EmpPersonalDetail(string mProvider)
        {
            this.mProvider = mProvider;
            objDB = PelriZa.Factory.GalroNor.CreateFactory(this.mProvider);
        }
        public string FamilyMemName
        {
            get
            {
                return mMemname;
            }
            set
            {
                mMemname = value;
            }
        }

        public string FamilyMemDob
        {
            get
            {
                return mDob;
            }
            set
            {
                mDob = value;
            }
        }

        public string Relation
        {
            get
            {
                return mRelation;
            }
            set
            {
                mRelation = value;
            }
        }

        public string Business
        {
            get
            {
                return mBusiness;
            }
            set
            {
                mBusiness = value;
            }
        }

        public string FamilyMemAge
        {
            get
            {
                return mAge;
            }
            set
            {
                mAge = value;
            }
        }

        public int EmpCode
        {
            get
            {
                return mEmpCode;
            }
            set
            {
                mEmpCode = value;
            }
        }

        public string Anvdt
        {
            get
            {
                return mAnvdt;
            }
            set
            {
                mAnvdt = value;
            }
        }
        public string Placeofbirth
        {
            get
            {
                return mPlaceofbirth;
            }
            set
            {
                mPlaceofbirth = value;
            }
        }

        public string Nationality
        {
            get
            {
                return mNationality;
            }
            set
            {
                mNationality = value;
            }
        }

        public string Religion
        {
            get
            {
                return mReligion;
            }
            set
            {
                mReligion = value;
            }
        }

        public string Languages
        {
            get
            {
                return mLanguages;
            }
            set
            {
                mLanguages = value;
            }
        }

        public string Passportno
        {
            get
            {
                return mPassportno;
            }
            set
            {
                mPassportno = value;
            }
        }

        /// <summary>
        /// Passport and licence dates are nullable, because CallFill_PersonalDetail maps a DBNull
        /// column to null instead of throwing.
        /// </summary>
        public DateTime? PPIssuedDate
        {
            get
            {
                return mIssueddate;
            }
            set
            {
                mIssueddate = value;
            }
        }

        public string PPIssuePlace
        {
            get
            {
                return mIssueplace;
            }
            set
            {
                mIssueplace = value;
            }
        }

        public string Emigration
        {
            get
            {
                return mEmigration;
            }
            set
            {
                mEmigration = value;
            }
        }

        public DateTime? PPExpirydate
        {
            get
            {
                return mExpirydate;
            }
            set
            {
                mExpirydate = value;
            }
        }

        public string Height
        {
            get
            {
                return mHeight;
            }
            set
            {
                mHeight = value;
            }
        }

        public string Weight
        {
            get
            {
                return mWeight;
            }
            set
            {
                mWeight = value;
            }
        }

        public string BloodGroup
        {
            get
            {
                return mBloodgroup;
            }
            set
            {
                mBloodgroup = value;
            }
        }

        public string Remarks
        {
            get
            {
                return mRemarks;
            }
            set
            {
                mRemarks = value;
            }
        }

        public string Nominee
        {
            get
            {
                return mNominee;
            }
            set
            {
                mNominee = value;
            }
        }


        public string KneeName
        {
            get
            {
                return mKneename;
            }
            set
            {
                mKneename = value;
            }
        }

        public string Caste
        {
            get
            {
                return mCaste;
            }
            set
            {
                mCaste = value;
            }
        }

        public string IdentificationMark
        {
            get
            {
                return mIdentificationmark;
            }
            set
            {
                mIdentificationmark = value;
            }
        }

        public string Handicappe
        {
            get
            {
                return mHandicappe;
            }
            set
            {
                mHandicappe = value;
            }
        }

        public string HcNature
        {
            get
            {
                return mHcnature;
            }
            set
            {
                mHcnature = value;
            }
        }

        /// <summary>
        /// Reads 0 both when the stored percentage is zero and when the column is null.
        /// </summary>
        public float HcPercent
        {
            get
            {
                return mHcpercentage;
            }
            set
            {
                mHcpercentage = value;
            }
        }

        public string DrvlicenseNo
        {
            get
            {
                return mDrvlicenseno;
            }
            set
            {
                mDrvlicenseno = value;
            }
        }

        public DateTime? LicissueDate
        {
            get
            {
                return mLicissuedate;
            }
            set
            {
                mLicissuedate = value;
            }
        }

        public DateTime? LicexpDate
        {
            get
            {
                return mLicexpdate;
            }
            set
            {
                mLicexpdate = value;
            }
        }

        public string TwoWheeler
        {
            get
            {
                return mTwowheeler;
            }
            set
            {
                mTwowheeler = value;
            }
        }

        public string ThreeWheeler
        {
            get
            {
                return mThreewheeler;
            }
            set
            {
                mThreewheeler = value;
            }
        }

        public string FourWheeler
        {
            get
            {
                return mFourwheeler;
            }
            set
            {
                mFourwheeler = value;
            }
        }

        public string VehicleDetail
        {
            get
            {
                return mVehicledet;
            }
            set
            {
                mVehicledet = value;
            }
        }

        public string ExtraActivities
        {
            get
            {
                return mExtraactivities;
            }
            set
            {
                mExtraactivities = value;
            }
        }

        public string Hobbies
        {
            get
            {
                return mHobbies;
            }
            set
            {
                mHobbies = value;
            }
        }

        public string AreaOfInterest
        {
            get
            {
                return mAreaofinterest;
            }
            set
            {
                mAreaofinterest = value;
            }
        }

        public string SubCaste
        {
            get
            {
                return mSubcaste;
            }
            set
            {
                mSubcaste = value;
            }
        }

        public int SrNo
        {
            get
            {
                return mSrno;
            }
            set
            {
                mSrno = value;
            }
        }

        public int BankId
        {
            get
            {
                return mBankid;
            }
            set
            {
                mBankid = value;
            }
        }

        public string BankName
        {
            get
            {
                return mBankName;
            }
            set
            {
                mBankName = value;
            }
        }

        public string AccType
        {
            get
            {
                return mType;
            }
            set
            {
                mType = value;
            }
        }

        public string CardNo
        {
            get
            {
                return mCardno;
            }
            set
            {
                mCardno = value;
            }
        }

        /// <summary>
        /// Written by getArticles with the month-start date string it derives from
        /// ESSDataFilter.AssetsMnthYear. The same string is then bound as the purchase-date lower
        /// bound.
        /// </summary>
        public string mFilterFromDate { get; set; }

        /// <summary>
        /// When true, UpdateEmpMileStoneAuthorizeStatus skips the notification email that it
        /// otherwise sends after a document is set to status "D".
        /// </summary>
        public bool IsCOC { get; set; }

        /// <summary>
        /// Reads the PersonalDetail row for tempCode into the private fields behind this class's
        /// properties. Strings come back as empty text for nulls, dates as null, and the handicap
        /// percentage as 0. Nothing is returned; on failure the exception is stored in ex.
        /// </summary>
        public void CallFill_PersonalDetail(int tempCode)
        {
            //data reader object to read the rows from OleDB statement
            DbDataReader rsPersonalDetail = null;
            try
            {
                //Get global command object
                BraneBex.GetCommand(ref mCmd1);

                //Reset string builder object
                sb = new StringBuilder();

                //Set providerType for string Variable
                int providerType = BraneBex.GDatabaseType;
                // All four known database types share one query. For any other GDatabaseType value
                // sb stays empty, so an empty command text is passed to ExecReader.
                switch (providerType)
                {
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                        sb.Append(" SELECT PersonalDetail.AnvDt,PersonalDetail.PlaceOfBirth, PersonalDetail.Nationality,");
                        sb.Append(" PersonalDetail.Religion, PersonalDetail.Languages, PersonalDetail.PassportNo,");
                        sb.Append(" PersonalDetail.IssuedDate, PersonalDetail.IssuePlace, PersonalDetail.Emigration,");
                        sb.Append(" PersonalDetail.ExpiryDate, PersonalDetail.Height, PersonalDetail.Weight,");
                        sb.Append(" PersonalDetail.BloodGroup, PersonalDetail.Remarks, PersonalDetail.Nominee,");
                        sb.Append(" PersonalDetail.KneeName, PersonalDetail.Caste, PersonalDetail.IdentificationMark,");
                        sb.Append(" PersonalDetail.Handicappe, PersonalDetail.HcNature, PersonalDetail.HcPercentage,");
                        sb.Append(" PersonalDetail.DrvLicenseNo, PersonalDetail.LicIssueDate, PersonalDetail.LicExpDate,");
                        sb.Append(" PersonalDetail.TwoWheeler, PersonalDetail.ThreeWheeler, PersonalDetail.FourWheeler,");
                        sb.Append(" PersonalDetail.VehicleDet, PersonalDetail.ExtraActivities, PersonalDetail.Hobbies,");
                        sb.Append(" PersonalDetail.AreaofInterest, PersonalDetail.SubCaste FROM PersonalDetail");
                        // The '?' placeholder is positional, so the single integer parameter added
                        // below is what binds to it.
                        sb.Append(" Where PersonalDetail.Emp_code =?");
                        break;
                }

                //Get the command text
                mCmd1.CommandText = sb.ToString();

                //Set parameters
                mCmd1.Parameters.Clear();
                // With OleDb the name "@EmpCode" is only a label; binding follows the order in
                // which parameters are added.
                mCmd1.Parameters.Add("@EmpCode", OleDbType.Integer);
                mCmd1.Parameters["@EmpCode"].Value = tempCode;

                //Get ExecReader
                rsPersonalDetail = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                // When no row matches, no field is touched, so the properties keep the values from
                // any earlier fill on the same instance.
                if (rsPersonalDetail.HasRows)
                {
                    // Only the first row is read. Any further rows for the same emp_code are
                    // ignored.
                    rsPersonalDetail.Read();
                    // Convert.ToString turns DBNull into an empty string, so after a match none of
                    // these string fields is null.
                    mAnvdt = Convert.ToString(rsPersonalDetail["AnvDt"]);
                    mPlaceofbirth = Convert.ToString(rsPersonalDetail["PlaceOfBirth"]);
                    mNationality = Convert.ToString(rsPersonalDetail["Nationality"]);
                    mReligion = Convert.ToString(rsPersonalDetail["Religion"]);
                    mLanguages = Convert.ToString(rsPersonalDetail["Languages"]);
                    mPassportno = Convert.ToString(rsPersonalDetail["PassportNo"]);
                    mIssueplace = Convert.ToString(rsPersonalDetail["IssuePlace"]);
                    mEmigration = Convert.ToString(rsPersonalDetail["Emigration"]);
                    mHeight = Convert.ToString(rsPersonalDetail["Height"]);
                    mWeight = Convert.ToString(rsPersonalDetail["Weight"]);
                    mBloodgroup = Convert.ToString(rsPersonalDetail["BloodGroup"]);
                    mRemarks = Convert.ToString(rsPersonalDetail["Remarks"]);
                    mNominee = Convert.ToString(rsPersonalDetail["Nominee"]);
                    mKneename = Convert.ToString(rsPersonalDetail["KneeName"]);
                    mCaste = Convert.ToString(rsPersonalDetail["Caste"]);
                    mIdentificationmark = Convert.ToString(rsPersonalDetail["IdentificationMark"]);
                    mHandicappe = Convert.ToString(rsPersonalDetail["Handicappe"]);
                    mHcnature = Convert.ToString(rsPersonalDetail["HcNature"]);
                    mDrvlicenseno = Convert.ToString(rsPersonalDetail["DrvLicenseNo"]);
                    mTwowheeler = Convert.ToString(rsPersonalDetail["TwoWheeler"]);
                    mThreewheeler = Convert.ToString(rsPersonalDetail["ThreeWheeler"]);
                    mFourwheeler = Convert.ToString(rsPersonalDetail["FourWheeler"]);
                    mVehicledet = Convert.ToString(rsPersonalDetail["VehicleDet"]);
                    mExtraactivities = Convert.ToString(rsPersonalDetail["ExtraActivities"]);
                    mHobbies = Convert.ToString(rsPersonalDetail["Hobbies"]);
                    mAreaofinterest = Convert.ToString(rsPersonalDetail["AreaofInterest"]);
                    mSubcaste = Convert.ToString(rsPersonalDetail["SubCaste"]);
                    // Convert.ToDateTime cannot convert DBNull, so each date column is tested
                    // first and mapped to null. Without this check, a missing date would throw and
                    // end the fill halfway.
                    if (rsPersonalDetail["IssuedDate"] == System.DBNull.Value)
                        mIssueddate = null;
                    else
                        mIssueddate = Convert.ToDateTime(rsPersonalDetail["IssuedDate"]);
                    if (rsPersonalDetail["Expirydate"] == System.DBNull.Value)
                        mExpirydate = null;
                    else
                        mExpirydate = Convert.ToDateTime(rsPersonalDetail["Expirydate"]);
                    if (rsPersonalDetail["Licissuedate"] == System.DBNull.Value)
                        mLicissuedate = null;
                    else
                        mLicissuedate = Convert.ToDateTime(rsPersonalDetail["Licissuedate"]);
                    if (rsPersonalDetail["Licexpdate"] == System.DBNull.Value)
                        mLicexpdate = null;
                    else
                        mLicexpdate = Convert.ToDateTime(rsPersonalDetail["Licexpdate"]);
                    // HcPercentage gets the same DBNull guard as the dates, but falls back to 0
                    // because the field is a non-nullable float.
                    if (rsPersonalDetail["HcPercentage"] == System.DBNull.Value)
                        mHcpercentage = 0;
                    else
                        mHcpercentage = Convert.ToSingle(rsPersonalDetail["HcPercentage"]);
                }
                // Closes the reader on the success path. The finally block closes it again only if
                // it is still open, which covers an exception thrown after the reader was created.
                rsPersonalDetail.Close();
            }
            catch (Exception exc)//tckexception
            {
                // The exception is stored but not rethrown. Fields assigned before the failing
                // column keep their new values, and the rest keep their old ones.
                ex = exc;
            }
            finally
            {
                //Close the recordset
                if (rsPersonalDetail != null)
                {
                    if (!rsPersonalDetail.IsClosed)
                    {
                        rsPersonalDetail.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Returns one row per bank account of the employee, with the bank name, a readable account
        /// type and the account number. On any exception it returns null and does not record the
        /// exception in ex.
        /// </summary>
        public DataSet CallFill_BankDetail(int tEmpCode)
        {
            //Data adapter object 
            OleDbDataAdapter da;
            DataSet objds;
            try
            {
                //Reset global command object
                BraneBex.GetCommand(ref mCmd1);

                //Reset string builder object
                sb = new StringBuilder();

                //Determine provide type
                switch (BraneBex.GDatabaseType)
                {
                    // The nested iif maps 'S' to Saving Account, 'C' to Credit Card, and any other
                    // code (including null) to Others.
                    case 1://ACCESS
                        sb.Append(" SELECT BankMaster.BankName AS Bank_Name,");
                        sb.Append(" iif(BankDetail.Type='S','Saving Account',");
                        sb.Append(" iif(BankDetail.Type='C','Credit Card','Others')) AS Account_Type,");
                        sb.Append(" BankDetail.CardNo AS Account_No FROM BankMaster INNER JOIN BankDetail");
                        sb.Append(" ON BankMaster.Bankid = BankDetail.BankId");
                        sb.Append(" where BankDetail.emp_code=?");
                        break;
                    // SQL Server and MySQL share a CASE expression with the same mapping as the
                    // Access branch; its ELSE gives Others for any unlisted code.
                    case 2://SQL
                    case 4://MYSQL
                        sb.Append(" SELECT BankMaster.BankName AS Bank_Name,");
                        sb.Append(" case BankDetail.Type");
                        sb.Append(" when 'S' then 'Saving Account'");
                        sb.Append(" when 'C' then 'Credit Card'");
                        sb.Append(" else 'Others' end AS Account_Type,");
                        sb.Append(" BankDetail.CardNo AS Account_No FROM BankMaster INNER JOIN BankDetail");
                        sb.Append(" ON BankMaster.Bankid = BankDetail.BankId");
                        sb.Append(" where BankDetail.emp_code=?");
                        break;
                    // Decode lists 'S', 'C' and 'O' with no default. A code such as 'X' becomes
                    // Others on Access, SQL Server and MySQL, but null on Oracle. The comma join
                    // with a WHERE condition returns the same rows as the INNER JOIN used by the
                    // other branches.
                    case 3://ORACLE
                        sb.Append(" SELECT BankMaster.BankName AS Bank_Name,");
                        sb.Append(" Decode(BankDetail.Type,'S','Saving Account','C','Credit Card','O','Others')");
                        sb.Append(" AS Account_Type, BankDetail.CardNo AS Account_No FROM ");
                        sb.Append(" BankMaster,BankDetail where BankMaster.Bankid = BankDetail.BankId");
                        sb.Append(" and BankDetail.emp_code=?");
                        break;
                }

                //Command text in mCmd1 object
                mCmd1.CommandText = sb.ToString();

                //Add parameter for employee
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@EmpCode", OleDbType.Integer);
                mCmd1.Parameters["@EmpCode"].Value = tEmpCode;

                //Initialize dataset object
                objds = new DataSet();
                // The empty DataSet created just above is replaced by whatever ExecDataSet
                // returns.
                objds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return objds;
            }
            catch (Exception exc)//tckexception
            {
                objds = null;
                return null;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Binding version of the bank list, with extra Branch_Name and IFSCCode columns. Besides
        /// the query, it sets the data source's ProviderName from objDB and its ConnectionString
        /// from mProvider. It adds no parameter for the '?', so the data source's existing
        /// SelectParameters must supply the employee code.
        /// </summary>
        public void CallFill_BankDetail(ref SqlDataSource mSqlDatasource1)
        {
            try
            {
                sb = new StringBuilder();
                switch (BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.MsAccess://ACCESS
                        sb.Append(" SELECT BankMaster.BankName AS Bank_Name,");
                        sb.Append(" iif(BankDetail.Type='S','Saving Account',");
                        sb.Append(" iif(BankDetail.Type='C','Credit Card','Others')) AS Account_Type,");
                        sb.Append(" BankDetail.CardNo AS Account_No,BankDetail.BranchName As Branch_Name ,BankDetail.IFSCCode  FROM BankMaster INNER JOIN BankDetail");
                        sb.Append(" ON BankMaster.Bankid = BankDetail.BankId");
                        sb.Append(" where BankDetail.emp_code=?");
                        break;
                    case (int)BraneBex.GetDatabaseType.SqlServer://SQL
                    case (int)BraneBex.GetDatabaseType.MySQL://MYSQL
                        sb.Append(" SELECT BankMaster.BankName AS Bank_Name,");
                        sb.Append(" case BankDetail.Type");
                        sb.Append(" when 'S' then 'Saving Account'");
                        sb.Append(" when 'C' then 'Credit Card'");
                        sb.Append(" else 'Others' end AS Account_Type,");
                        sb.Append(" BankDetail.CardNo AS Account_No,BankDetail.BranchName As Branch_Name ,BankDetail.IFSCCode  FROM BankMaster INNER JOIN BankDetail");
                        sb.Append(" ON BankMaster.Bankid = BankDetail.BankId");
                        sb.Append(" where BankDetail.emp_code=?");
                        break;
                    case (int)BraneBex.GetDatabaseType.Oracle://ORACLE
                        sb.Append(" SELECT BankMaster.BankName AS Bank_Name,");
                        sb.Append(" Decode(BankDetail.Type,'S','Saving Account','C','Credit Card','O','Others')");
                        sb.Append(" AS Account_Type, BankDetail.CardNo AS Account_No,BankDetail.BranchName As Branch_Name ,BankDetail.IFSCCode FROM ");
                        sb.Append(" BankMaster,BankDetail where BankMaster.Bankid = BankDetail.BankId");
                        sb.Append(" and BankDetail.emp_code=?");
                        break;
                }

                //DataSource control properties
                mSqlDatasource1.ProviderName = objDB.ProviderName;

                // The provider string doubles as the connection string for the bound data source.
                mSqlDatasource1.ConnectionString = mProvider;
                mSqlDatasource1.SelectCommand = sb.ToString();

                //Call GetSQLDataSource for binding data
                objDB.GetSqlDataSource(ref mSqlDatasource1);
            }
            catch (Exception exc)//tckexception
            {
                ex = exc;
            }
        }

        /// <summary>
        /// Returns the employee's family members with their name, birth date, relation and
        /// business, in no particular order. On failure it returns null without setting ex.
        /// </summary>
        public DataSet CallFill_Family(int tEmpCode)
        {
            //Data adapter object 
            OleDbDataAdapter da;
            DataSet objds;
            try
            {
                //Reset global command object
                BraneBex.GetCommand(ref mCmd1);
                //Reset string builder object
                sb = new StringBuilder();
                sb.Append(" SELECT FamilyMem.MemName as Name, FamilyMem.DOB as Birth_Date, ");
                sb.Append("FamilyMem.Relation, FamilyMem.Business FROM FamilyMem ");
                sb.Append(" where FamilyMem.emp_code=?");
                //Command text in mCmd1 object
                mCmd1.CommandText = sb.ToString();

                //Add parameter for employee
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@EmpCode", OleDbType.Integer);
                mCmd1.Parameters["@EmpCode"].Value = tEmpCode;

                //Initialize dataset object
                objds = new DataSet();
                objds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return objds;
            }
            catch (Exception exc)//tckexception
            {
                objds = null;
                return null;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Binding version that adds age, contact, Aadarno, emergency flag and gender, ordered by
        /// Mem_ID. Unlike the bank version, it leaves ProviderName, ConnectionString and
        /// SelectParameters exactly as the caller set them.
        /// </summary>
        public void CallFill_Family(ref SqlDataSource mSqlDatasource1)
        {
            try
            {
                sb = new StringBuilder();
                sb.Append(" SELECT FamilyMem.MemName as Name, FamilyMem.DOB as Birth_Date, ");
                sb.Append(" FamilyMem.Relation, FamilyMem.Business, FamilyMem.age as Age,  ");
                sb.Append(" FamilyMem.ContactNo as Contact,Aadarno, FamilyMem.IsEmergency as Emergency, ");
                sb.Append(" FamilyMem.f_Gender as Gender FROM FamilyMem ");
                sb.Append(" where FamilyMem.emp_code=?");
                sb.Append(" Order BY Mem_ID ");

                mSqlDatasource1.SelectCommand = sb.ToString();

                //Call GetSQLDataSource for binding data
                objDB.GetSqlDataSource(ref mSqlDatasource1);
            }
            catch (Exception exc)//tckexception
            {
                ex = exc;
            }
        }

        ///Iqama Details

        public void CallFill_FamilyIqama(ref SqlDataSource mSqlDatasource1)
        {
            try
            {
                // Lists every family member's Iqama number, dates, place and status, ordered by
                // Mem_ID. The '?' relies on the caller's SelectParameters, since none is added
                // here.
                sb = new StringBuilder();
                sb.Append(" Select MemName, Iqama_No,Iqama_IssueDate,Iqama_IssuePlace,Iqama_ExpDate,Iqama_Status  ");
                sb.Append(" from FamilyMem Where Emp_code=?  ");
                sb.Append(" Order BY Mem_ID ");

                mSqlDatasource1.SelectCommand = sb.ToString();

                //Call GetSQLDataSource for binding data
                objDB.GetSqlDataSource(ref mSqlDatasource1);
            }
            catch (Exception exc)//tckexception
            {
                ex = exc;
            }
        }

        public void CallFill_VisaDetails(ref SqlDataSource mSqlDatasource1)
        {
            try
            {
                // Selects the employee's VisaMaster rows. As in the other binding fills without
                // parameter setup, the emp_code placeholder is bound from parameters already on
                // the data source.
                sb = new StringBuilder();
                sb.Append(" SELECT VisaMaster.VisaName, VisaMaster.citizenship,");
                sb.Append(" VisaMaster.IssueDate, VisaMaster.ExpDate, VisaMaster.Remark ");
                sb.Append(" FROM VisaMaster Where VisaMaster.emp_code=? ");

                //Call GetSQLDataSource for binding data
                mSqlDatasource1.SelectCommand = sb.ToString();
                objDB.GetSqlDataSource(ref mSqlDatasource1);
            }
            catch (Exception exc)//tckexception
            {
                ex = exc;
            }
        }

        public void CallFill_SkillDetails(ref SqlDataSource mSqlDatasource1)
        {
            try
            {
                // Joins skills to the master list through the WHERE clause, so an EmpSkill row
                // whose SkillId has no master entry is dropped. Rows are sorted by skill name.
                sb = new StringBuilder();
                sb.Append(" SELECT SkillMast.SkillName as Skill, EmpSkill.ExpYear as Experience, EmpSkill.Competency ");
                sb.Append(" FROM SkillMast, EmpSkill Where SkillMast.SkillId = EmpSkill.SkillId ");
                sb.Append(" and EmpSkill.emp_code=? order by SkillMast.SkillName asc ");

                mSqlDatasource1.SelectCommand = sb.ToString();

                //Call GetSQLDataSource for binding data
                objDB.GetSqlDataSource(ref mSqlDatasource1);
            }
            catch (Exception exc)//tckexception
            {
                ex = exc;
            }
        }

        public void CallFill_LangDetails(ref SqlDataSource mSqlDatasource1)
        {
            try
            {
                // Uses the same join-in-WHERE pattern for languages: rows without a Lang_Mast
                // match are dropped, and the rest are sorted alphabetically by language name.
                sb = new StringBuilder();
                sb.Append(" SELECT Lang_Mast.Lang_Name as Languages, EmpLang.Fluency, EmpLang.Competency ");
                sb.Append(" FROM Lang_Mast , EmpLang Where Lang_Mast.Lang_Id = EmpLang.Lang_Id ");
                sb.Append(" And  EmpLang.emp_code=? order by Lang_Mast.Lang_Name asc ");

                mSqlDatasource1.SelectCommand = sb.ToString();

                //Call GetSQLDataSource for binding data
                objDB.GetSqlDataSource(ref mSqlDatasource1);
            }
            catch (Exception exc)//tckexception
            {
                ex = exc;
            }
        }

        /// <summary>
        /// Returns PF/ESIC nominee rows with readable type labels, limited to NomineeType codes B,
        /// P, S and I. On failure it returns null without setting ex.
        /// </summary>
        public DataSet CallFill_PFNominee(int tEmpCode)
        {
            //Data adapter object 
            OleDbDataAdapter da;
            DataSet objds;
            try
            {
                //Reset global command object
                BraneBex.GetCommand(ref mCmd1);
                //Reset string builder object
                sb = new StringBuilder();

                //Determine provide type
                switch (BraneBex.GDatabaseType)
                {
                    // Any code other than 'B' or 'E' is labelled PF. Since the filter below admits
                    // only B, P, S and I, a row with 'S' or 'I' also shows as PF. The alias here
                    // is StayingWith, while the other two branches use Staying_With.
                    case 1://ACCESS
                        sb.Append(" SELECT iif(PFNominee.NomineeType='B','ESIC & PF',");
                        sb.Append(" iif(PFNominee.NomineeType='E','ESIC','PF')) as Nominee_Type,");
                        sb.Append(" PFNominee.NomineeName as Name, PFNominee.NomineeRel as Relation,");
                        sb.Append(" PFNominee.NomineeDate as Nominee_date, PFNominee.NomineePer as Per,");
                        sb.Append(" PFNominee.NomineeBirthDate as Birth_Date, PFNominee.NomineeAddress,");
                        sb.Append(" iif( PFNominee.NomineeStayingWith='Y','Yes','No')  as StayingWith");
                        sb.Append(" FROM PFNominee where PFNominee.emp_code=?");
                        // This filter is the same in every branch, so a nominee of type 'E' never
                        // reaches the ESIC label above.
                        sb.Append(" and PFNominee.NomineeType in ('B','P','S','I')");
                        break;
                    // The CASE mapping matches the Access branch: 'B' gives ESIC & PF, 'E' gives
                    // ESIC, and everything else gives PF.
                    case 2://SQL
                    case 4://MYSQL
                        sb.Append(" SELECT case PFNominee.NomineeType when 'B' then 'ESIC & PF'");
                        sb.Append("  when 'E' then 'ESIC' else 'PF' end as Nominee_Type,");
                        sb.Append(" PFNominee.NomineeName as Name, PFNominee.NomineeRel as Relation,");
                        sb.Append(" PFNominee.NomineeDate as Nominee_date, PFNominee.NomineePer as Per,");
                        sb.Append(" PFNominee.NomineeBirthDate as Birth_Date, PFNominee.NomineeAddress,");
                        sb.Append(" case PFNominee.NomineeStayingWith when 'Y' then 'Yes' else 'No' end as Staying_With");
                        sb.Append(" FROM PFNominee where PFNominee.emp_code=?");
                        sb.Append(" and PFNominee.NomineeType in ('B','P','S','I')");
                        break;
                    // Decode has no default. Of the admitted codes, 'B' maps to ESIC & PF and 'P'
                    // to PF, while 'S' and 'I' come back null. The staying-with flag is likewise
                    // null for any value other than 'Y' or 'N'.
                    case 3://ORACLE
                        sb.Append(" SELECT Decode(PFNominee.NomineeType,'B','ESIC & PF',");
                        sb.Append(" 'E','ESIC','P','PF') as Nominee_Type,");
                        sb.Append(" PFNominee.NomineeName as Name, PFNominee.NomineeRel as Relation,");
                        sb.Append(" PFNominee.NomineeDate as Nominee_date, PFNominee.NomineePer as Per,");
                        sb.Append(" PFNominee.NomineeBirthDate as Birth_Date, PFNominee.NomineeAddress,");
                        sb.Append(" Decode(PFNominee.NomineeStayingWith,'Y','Yes','N','No') as Staying_With");
                        sb.Append(" FROM PFNominee where PFNominee.emp_code=?");
                        sb.Append(" and PFNominee.NomineeType in ('B','P','S','I')");
                        break;
                }

                //Command text in mCmd1 object
                mCmd1.CommandText = sb.ToString();

                //Add parameter for employee
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@EmpCode", OleDbType.Integer);
                mCmd1.Parameters["@EmpCode"].Value = tEmpCode;

                //Initialize dataset object
                objds = new DataSet();
                objds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return objds;
            }
            catch (Exception exc)//tckexception
            {
                objds = null;
                return null;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Binding version covering every nominee type, with guardian details, a nominee/dependant
        /// label (NomType), a full type label (NomSubType), IsMinor and NomineeAadhaarNo. It sets
        /// only SelectCommand, leaving provider, connection and parameters to the caller.
        /// </summary>
        public void CallFill_PFNominee(ref SqlDataSource mSqlDatasource1)
        {
            try
            {
                sb = new StringBuilder();
                switch (BraneBex.GDatabaseType)
                {
                    case 1://ACCESS
                        sb.Append(" SELECT ");
                        sb.Append(" PFNominee.NomineeName as Name, PFNominee.NomineeRel as Relation,");
                        sb.Append(" PFNominee.NomineeGuardian, PFNominee.NomineeGuardianAddress,");
                        sb.Append(" PFNominee.NomineeDate as Nominee_Date, PFNominee.NomineePer as Per,");
                        sb.Append(" PFNominee.NomineeBirthDate as Birth_Date, PFNominee.NomineeAddress as Address,");
                        sb.Append(" iif( PFNominee.NomineeStayingWith='Y','Yes','No')  as Staying_With,");
                        sb.Append(" iif(PFNominee.NomSubType='N','Nominee',");
                        // A NomSubType that is neither 'N' nor 'D' yields Null here, matching the
                        // CASE without ELSE and the Decode without default in the other branches.
                        sb.Append(" iif(PFNominee.NomSubType='D','Dependant',Null)) as NomType, ");
                        sb.Append(" iif(PFNominee.NomineeType='B','ESIC & PF',");
                        sb.Append(" iif(PFNominee.NomineeType='E','ESIC',");
                        sb.Append(" iif(PFNominee.NomineeType='P','PF',");
                        sb.Append(" iif(PFNominee.NomineeType='G','Gratuity',");
                        sb.Append(" iif(PFNominee.NomineeType='S','PF Pension - Primary',");
                        sb.Append(" iif(PFNominee.NomineeType='I','PF Pension - Secondary',");
                        sb.Append(" iif(PFNominee.NomineeType='T','ESIC Pension - Primary',");
                        sb.Append(" iif(PFNominee.NomineeType='J','ESIC Pension - Secondary',");
                        sb.Append(" iif(PFNominee.NomineeType='F','FNF',");
                        // Nine nested iif calls map B, E, P, G, S, I, T, J and F to their labels.
                        // An unlisted code falls through to the innermost Null.
                        sb.Append(" Null))))))))) as NomSubType, PFNominee.IsMinor ");

                        sb.Append(" ,NomineeAadhaarNo ");

                        sb.Append(" FROM PFNominee where PFNominee.emp_code=?");
                        break;
                    case 2://SQL
                    case 4://MYSQL
                        sb.Append(" SELECT ");
                        sb.Append(" PFNominee.NomineeName as Name, PFNominee.NomineeRel as Relation,");
                        sb.Append(" PFNominee.NomineeGuardian, PFNominee.NomineeGuardianAddress,");
                        sb.Append(" PFNominee.NomineeDate as  Nominee_Date, PFNominee.NomineePer as Per,");
                        sb.Append(" PFNominee.NomineeBirthDate as Birth_Date, PFNominee.NomineeAddress as Address,");
                        sb.Append(" case PFNominee.NomineeStayingWith when 'Y' then 'Yes' else 'No' end as Staying_With,");
                        // A CASE with no ELSE returns NULL for unlisted codes, so the three
                        // dialects agree on null for unknown types.
                        sb.Append(" case PFNominee.NomSubType ");
                        sb.Append(" when 'N' then 'Nominee' ");
                        sb.Append(" when 'D' then 'Dependant' ");
                        sb.Append(" end as 'NomType', ");
                        sb.Append(" case PFNominee.NomineeType ");
                        sb.Append(" when 'B' then 'ESIC & PF' ");
                        sb.Append(" when 'E' then 'ESIC' ");
                        sb.Append(" when 'P' then 'PF' ");
                        sb.Append(" when 'G' then 'Gratuity' ");
                        sb.Append(" when 'S' then 'PF Pension - Primary' ");
                        sb.Append(" when 'I' then 'PF Pension - Secondary' ");
                        sb.Append(" when 'T' then 'ESIC Pension - Primary' ");
                        sb.Append(" when 'J' then 'ESIC Pension - Secondary' ");
                        sb.Append(" when 'F' then 'FNF' ");
                        sb.Append(" end as 'NomSubType', PFNominee.IsMinor");

                        sb.Append(" ,NomineeAadhaarNo ");

                        sb.Append(" FROM PFNominee where PFNominee.emp_code = ? ");
                        break;
                    // Decode lists the same nine type codes and returns null for anything else.
                    // The staying-with flag is null unless it is 'Y' or 'N'.
                    case 3://ORACLE
                        sb.Append(" SELECT ");
                        sb.Append(" PFNominee.NomineeName as Name, PFNominee.NomineeRel as Relation,");
                        sb.Append(" PFNominee.NomineeGuardian, PFNominee.NomineeGuardianAddress,");
                        sb.Append(" PFNominee.NomineeDate as  Nominee_Date, PFNominee.NomineePer as Per,");
                        sb.Append(" PFNominee.NomineeBirthDate as Birth_Date, PFNominee.NomineeAddress as Address,");
                        sb.Append(" Decode(PFNominee.NomineeStayingWith,'Y','Yes','N','No') as Staying_With,");
                        sb.Append(" Decode(PFNominee.NomSubType,");
                        sb.Append(" 'N','Nominee',");
                        sb.Append(" 'D','Dependant') as NomType");
                        sb.Append("  ,Decode(PFNominee.NomineeType,");
                        sb.Append(" 'B','ESIC & PF',");
                        sb.Append(" 'E','ESIC',");
                        sb.Append(" 'P','PF',");
                        sb.Append(" 'G','Gratuity',");
                        sb.Append(" 'S','PF Pension - Primary',");
                        sb.Append(" 'I','PF Pension - Secondary',");
                        sb.Append(" 'T','ESIC Pension - Primary',");
                        sb.Append(" 'J','ESIC Pension - Secondary',");
                        sb.Append(" 'F','FNF'");
                        sb.Append(" ) as NomSubType, PFNominee.IsMinor");

                        sb.Append(" ,NomineeAadhaarNo ");

                        sb.Append(" FROM PFNominee where PFNominee.emp_code=?");
                        break;
                }

                //Call GetSQLDataSource for binding data
                mSqlDatasource1.SelectCommand = sb.ToString();
                objDB.GetSqlDataSource(ref mSqlDatasource1);
            }
            catch (Exception exc)//tckexception
            {
                ex = exc;
            }
        }

        /// <summary>
        /// Returns the employee's qualifications in ascending Year order. On failure it returns
        /// null without setting ex.
        /// </summary>
        public DataSet CallFill_Qualification(int tEmpCode)
        {
            OleDbDataAdapter da;
            DataSet objds;
            try
            {
                //Reset global command object
                BraneBex.GetCommand(ref mCmd1);

                //Reset string builder object
                sb = new StringBuilder();

                sb.Append(" SELECT Qualification.Degree, Qualification.University, ");
                sb.Append(" Qualification.Institute, Qualification.Year, Qualification.Specification,  ");
                sb.Append(" Qualification.Grade FROM Qualification where Qualification.Emp_code=?");
                sb.Append(" order by Qualification.Year ");
                //Command text in mCmd1 object
                mCmd1.CommandText = sb.ToString();

                //Add parameter for employee
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@EmpCode", OleDbType.Integer);
                mCmd1.Parameters["@EmpCode"].Value = tEmpCode;

                //Initialize dataset object
                objds = new DataSet();
                objds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return objds;
            }
            catch (Exception exc)//tckexception
            {
                objds = null;
                return null;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Binding version with Location, Duration, UniType and CourseType added, sorted newest
        /// year first, the opposite order to the DataSet version.
        /// </summary>
        public void CallFill_Qualification(ref SqlDataSource mSqlDatasource1)
        {
            try
            {
                sb = new StringBuilder();
                sb.Append(" SELECT Qualification.Degree, Qualification.University, ");
                sb.Append(" Qualification.Institute, Qualification.Year, Qualification.Specification,  ");
                sb.Append(" Qualification.Grade, Qualification.Location, Qualification.Duration, ");
                sb.Append(" Qualification.UniType, Qualification.CourseType ");
                sb.Append(" FROM Qualification where Qualification.Emp_code=?");
                sb.Append(" ORDER BY Qualification.Year desc ");

                mSqlDatasource1.SelectCommand = sb.ToString();
                objDB.GetSqlDataSource(ref mSqlDatasource1);
            }
            catch (Exception exc)//tckexception
            {
                ex = exc;
            }
        }

        /// <summary>
        /// Returns the employee's SocialResp rows as institution, post and duration. On failure it
        /// returns null without setting ex.
        /// </summary>
        public DataSet CallFill_Social(int tEmpCode)
        {
            OleDbDataAdapter da;
            DataSet objds;
            try
            {
                //Reset global command object
                BraneBex.GetCommand(ref mCmd1);

                //Reset string builder object
                sb = new StringBuilder();

                sb.Append(" SELECT SocialResp.InstName, SocialResp.Post, ");
                sb.Append(" SocialResp.Duration FROM SocialResp where SocialResp.Emp_code=?");
                //Command text in mCmd1 object
                mCmd1.CommandText = sb.ToString();

                //Add parameter for employee
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@EmpCode", OleDbType.Integer);
                mCmd1.Parameters["@EmpCode"].Value = tEmpCode;

                //Initialize dataset object
                objds = new DataSet();
                objds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return objds;
            }
            catch (Exception exc)//tckexception
            {
                objds = null;
                return null;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Binding version that renames InstName to Organizations and, like the bank binding fill,
        /// sets ProviderName and ConnectionString before handing the source over.
        /// </summary>
        public void CallFill_Social(ref SqlDataSource mSqlDatasource1)
        {
            try
            {
                sb = new StringBuilder();
                sb.Append(" SELECT SocialResp.InstName AS Organizations, SocialResp.Post, ");
                sb.Append(" SocialResp.Duration FROM SocialResp where SocialResp.Emp_code=?");

                mSqlDatasource1.ProviderName = objDB.ProviderName;
                mSqlDatasource1.ConnectionString = mProvider;
                mSqlDatasource1.SelectCommand = sb.ToString();

                //Call GetSQLDataSource for binding data
                objDB.GetSqlDataSource(ref mSqlDatasource1);
            }
            catch (Exception exc)//tckexception
            {
                ex = exc;
            }
        }

        /// <summary>
        /// Lists the assets currently or previously issued to mEmpCode. The parameter shadows the
        /// field of the same name, so the field is untouched.
        /// </summary>
        public void CallFill_Assets(ref SqlDataSource mSqlDatasource1, int mEmpCode)
        {
            try
            {
                sb = new StringBuilder();

                sb.Append(" SELECT ArticleName, Articles.AssetSrNo, Articles.AssetCode, Articles.AssetDesc,");
                sb.Append("  Articles.AssetCost, ArticlesTrans.IssueDt, ArticlesTrans.Remarks,  ArticlesTrans.RecdDT ");
                sb.Append(" FROM Articles, ArticlesTrans ");
                sb.Append(" Where Articles.ArticleId = ArticlesTrans.ArticleId ");
                sb.Append(" AND ArticlesTrans.emp_code = ? ");

                // Earlier parameters are cleared so that exactly one Int32 parameter remains to
                // fill the single '?'. The value is passed as text and converted by the data
                // source.
                mSqlDatasource1.SelectParameters.Clear();
                mSqlDatasource1.SelectParameters.Add("@Emp_code", TypeCode.Int32, mEmpCode.ToString());

                mSqlDatasource1.SelectCommand = sb.ToString();

                //Call GetSQLDataSource for binding data
                objDB.GetSqlDataSource(ref mSqlDatasource1);
            }
            catch (Exception exc)//tckexception
            {
                ex = exc;
            }
        }

        /// <summary>
        /// Lists the holidays on the employee's calendar over a two-year window. Holidays join
        /// empinfo on EmpCalendar, so only holidays of the calendar assigned to that employee
        /// appear. Both local strings go unread.
        /// </summary>
        public void CallFill_EmpHolidays(ref SqlDataSource mSqlDatasource1, int mEmpCode)
        {
            try
            {
                string mEmpCalendar = "";
                string strEmpCalendar = "";
                //Reset string builder object
                sb = new StringBuilder();

                sb.Append(" Select Holidays.Dt, Holidays.Remarks ");
                sb.Append(" from Holidays,empinfo ");
                sb.Append(" where empinfo.EmpCalendar = Holidays.EmpCalendar ");
                // The three '?' placeholders are filled in order by the start date, the end date
                // and the employee code, matching the order in which SelectParameters are added
                // below.
                sb.Append(" and Holidays.Dt >= ? and  Holidays.Dt <= ? ");
                sb.Append(" and empinfo.emp_code = ? ");
                sb.Append(" order by Dt ");

                mSqlDatasource1.SelectParameters.Clear();

                #region Calculate the start and end date from the year
                // For the current year Y, the start bound is parsed from "01/01/Y". Day and month
                // are both 01, so the parse gives 1 January of Y under either day-month ordering.
                mSqlDatasource1.SelectParameters.Add("@startDate", TypeCode.DateTime, Convert.ToDateTime("01/01/" + DateTime.Today.Year).ToString());
                // The end bound is 1 January of Y+2, put through GlobalFunctions.FormatDate.
                // Because the comparison is <=, that day itself is included, on top of all of
                // years Y and Y+1.
                mSqlDatasource1.SelectParameters.Add("@EndDate", TypeCode.DateTime, GlobalFunctions.FormatDate("01/01/" + Convert.ToString(DateTime.Today.Year + 2), 6));
                #endregion
                mSqlDatasource1.SelectParameters.Add("@EmpCode", TypeCode.Int32, mEmpCode.ToString());

                mSqlDatasource1.SelectCommand = sb.ToString();

                //Call GetSQLDataSource for binding data
                objDB.GetSqlDataSource(ref mSqlDatasource1);
            }
            catch (Exception exc)//tckexception
            {
                ex = exc;
            }
        }

        //Added on 26/08/2010 (Function for displaying Employee MileStone List)
        public void CallFill_EmpMileStone(ref SqlDataSource mSqlDatasource1, int mEmpCode)
        {
            // Returns the employee's active milestones (ME_flag = 1) whose master entry requires a
            // document (MM_DOCFLAG 'Y'), with document name, completion state, approver remark and
            // the ForOnboardMand column.
            try
            {
                //Reset string builder object
                sb = new StringBuilder();

                sb.Append(" Select Milestonemast.mm_name,me_docName,me_completed,mm_docflag,empmilestone.MM_ID");

                sb.Append(" , ApproverRemark ");
                sb.Append(" , ForOnboardMand ");
                sb.Append(" From empmilestone,milestonemast ");
                sb.Append(" Where empmilestone.MM_ID = milestonemast.MM_ID ");
                sb.Append(" and ME_flag=1 AND empmilestone.emp_code = ? ");
                sb.Append(" AND MileStoneMast.MM_DOCFLAG='Y' ");

                // Clears previous parameters so that the one Int32 employee code lines up with the
                // single '?'.
                mSqlDatasource1.SelectParameters.Clear();
                mSqlDatasource1.SelectParameters.Add("@Emp_code", TypeCode.Int32, mEmpCode.ToString());

                mSqlDatasource1.SelectCommand = sb.ToString();

                //Call GetSQLDataSource for binding data
                objDB.GetSqlDataSource(ref mSqlDatasource1);
            }
            catch (Exception exc)//tckexception
            {
                ex = exc;
            }
        }

        public void CallFill_EmployLetter(ref SqlDataSource mSqlDatasource1, int mEmpCode)
        {
            // Lists the employee's LetterInfo rows that are marked iswebpublish = 1, with their
            // category, generation date, remark, file name and source type.
            try
            {
                //Reset string builder object
                sb = new StringBuilder();

                sb.Append("  select emp_code,Category,GeneratedDT,Remark,FileName,LetterSourceType from  LetterInfo ");
                sb.Append("  where iswebpublish=1 and LetterInfo.emp_code = ? ");

                mSqlDatasource1.SelectParameters.Clear();
                mSqlDatasource1.SelectParameters.Add("@Emp_code", TypeCode.Int32, mEmpCode.ToString());

                mSqlDatasource1.SelectCommand = sb.ToString();

                //Call GetSQLDataSource for binding data
                objDB.GetSqlDataSource(ref mSqlDatasource1);
            }
            catch (Exception exc)//tckexception
            {
                ex = exc;
            }
        }
        /// <summary>
        /// Article fields read by saveArticles and checkAssetCodeExist. Callers set them before
        /// saving; saveArticles overwrites ArticleId when it inserts.
        /// </summary>
        public int ArticleId { get; set; }
        public string ArticleName { get; set; }
        public DateTime AssetPurchaseDt { get; set; }
        public double AssetCost { get; set; }
        public string AssetSrNo { get; set; }
        public string AssetDesc { get; set; }
        public double AssetMktVal { get; set; }
        public string AssetCode { get; set; }

        /// <summary>
        /// Issue-transaction fields bound by saveArticlesTrans. ArticleTransno is overwritten on
        /// insert, a default DueDt is written as null, and a null RecdDT leaves the item
        /// unreturned.
        /// </summary>
        public int ArticleTransno { get; set; }
        public int ArticleTransEmp_code { get; set; }
        public int ArticleTransId { get; set; }
        public DateTime ArticleTransIssueDt { get; set; }
        public DateTime ArticleTransDueDt { get; set; }
        public DateTime? ArticleTransRecdDT { get; set; }
        public string ArticleTransRemarks { get; set; }

        /// <summary>
        /// Inserts a new Articles row when mArticleId is 0, and otherwise updates one. The row
        /// written is always identified by the ArticleId property, not by mArticleId, which only
        /// chooses between insert and update. The method returns false with a message on a
        /// duplicate asset code, and false with no message on any other exception.
        /// </summary>
        public bool saveArticles(int mArticleId, ref string strErrMsg)
        {
            try
            {
                //check if Asset Code already exists or not..
                if (checkAssetCodeExist())
                {
                    // This message is the only case in which strErrMsg is written. Other failures
                    // return false and leave it unchanged.
                    strErrMsg = "Asset Code already Exists.";
                    return false;
                }
                //Reset string builder object
                sb = new StringBuilder();
                BraneBex.GetCommand(ref mCmd1);
                // Only a zero argument takes the insert path. For an update, the caller must have
                // set the ArticleId property to the row's id, because that property fills the
                // WHERE placeholder.
                if (mArticleId == 0)
                {
                    sb.Append("Insert into Articles(ArticleName, AssetPurchaseDt, AssetCost,");
                    sb.Append(" AssetSrNo, AssetDesc, AssetMktVal, AssetCode, ArticleId)");
                    sb.Append(" values(?,?,?,?,?,?,?,?)");
                    // The new row's id is taken from DbCommon.GetMaxID on Articles.ArticleId and
                    // stored in the property, so the caller can read it after a successful insert.
                    ArticleId = WebConnection.DbCommon.GetMaxID("Articles", "ArticleId", mProvider);
                }
                else
                {
                    sb.Append("Update Articles set ArticleName=?, AssetPurchaseDt=?, AssetCost=?,");
                    sb.Append(" AssetSrNo=?, AssetDesc=?, AssetMktVal=?, AssetCode=? where ArticleId=?");
                }
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                // Parameters are added in the same order for both statements. This works because
                // ArticleId is the last column in the INSERT list and also the last placeholder in
                // the UPDATE's WHERE clause.
                mCmd1.Parameters.Add("@ArticleName", OleDbType.VarChar);
                mCmd1.Parameters.Add("@AssetPurchaseDt", OleDbType.Date);
                mCmd1.Parameters.Add("@AssetCost", OleDbType.Double);
                mCmd1.Parameters.Add("@AssetSrNo", OleDbType.VarChar);
                mCmd1.Parameters.Add("@AssetDesc", OleDbType.VarChar);
                mCmd1.Parameters.Add("@AssetMktVal", OleDbType.Double);
                mCmd1.Parameters.Add("@AssetCode", OleDbType.VarChar);
                mCmd1.Parameters.Add("@ArticleId", OleDbType.Integer);

                mCmd1.Parameters["@ArticleName"].Value = ArticleName;
                mCmd1.Parameters["@AssetPurchaseDt"].Value = AssetPurchaseDt;
                mCmd1.Parameters["@AssetCost"].Value = AssetCost;
                mCmd1.Parameters["@AssetSrNo"].Value = AssetSrNo;
                mCmd1.Parameters["@AssetDesc"].Value = AssetDesc;
                mCmd1.Parameters["@AssetMktVal"].Value = AssetMktVal;
                mCmd1.Parameters["@AssetCode"].Value = AssetCode;
                mCmd1.Parameters["@ArticleId"].Value = ArticleId;

                // The affected-row count is not checked. An update that matches no ArticleId still
                // returns true.
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                return true;
            }
            catch (Exception exc)//tckexception
            {
                return false;
            }
            finally
            {
            }

        }

        /// <summary>
        /// Reports whether another Articles row already uses the AssetCode property. The row whose
        /// id equals the ArticleId property is excluded, so an update that keeps its own code is
        /// not flagged. Any exception returns false, the same answer as "no duplicate".
        /// </summary>
        public bool checkAssetCodeExist()
        {
            DbDataReader rs = null;
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                bool mExists = false;

                sb = new StringBuilder();
                sb.Append(" SELECT AssetCode ");
                sb.Append(" FROM Articles ");
                sb.Append(" WHERE AssetCode= ? AND ");
                // On a new article the ArticleId property still holds whatever the caller set, so
                // a stale non-zero id would exclude that row from the duplicate check.
                sb.Append(" ArticleId <> ? ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@AssetCode", OleDbType.VarChar).Value = AssetCode;
                mCmd1.Parameters.Add("@ArticleId", OleDbType.Integer).Value = ArticleId;

                rs = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                if (rs != null)
                {
                    if (rs.HasRows)
                    {
                        mExists = true;
                    }
                    rs.Close();
                }
                return mExists;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                // Closes the reader if an exception occurred between opening it and the explicit
                // Close above.
                if ((rs != null ? !rs.IsClosed : false)) rs.Close();
            }
        }

        /// <summary>
        /// Inserts an ArticlesTrans row when mTransno is 0, and otherwise updates the row whose
        /// Transno equals the ArticleTransno property. It returns true whenever no exception is
        /// thrown.
        /// </summary>
        public bool saveArticlesTrans(int mTransno)
        {
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                //Reset string builder object
                sb = new StringBuilder();
                if (mTransno == 0)
                {
                    sb.Append("Insert into ArticlesTrans(emp_code, ArticleId, ");
                    sb.Append(" IssueDt, DueDt, RecdDT, Remarks, Transno) ");
                    sb.Append(" values(?,?,?,?,?,?,?)");
                    // The new transaction number comes from DbCommon.GetMaxID on
                    // ArticlesTrans.Transno and is stored back in ArticleTransno.
                    ArticleTransno = DbCommon.GetMaxID("ArticlesTrans", "Transno", mProvider);
                }
                else
                {
                    sb.Append("Update ArticlesTrans set emp_code=?, ArticleId=?, ");
                    sb.Append(" IssueDt=?, DueDt=?, RecdDT=?, Remarks=? where Transno=? ");
                }
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                // This order matches both statements: emp_code, ArticleId, IssueDt, DueDt, RecdDT
                // and Remarks come first in each, and Transno is last in the INSERT list and in
                // the UPDATE's WHERE clause.
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters.Add("@ArticleId", OleDbType.Integer);
                mCmd1.Parameters.Add("@IssueDt", OleDbType.Date);
                mCmd1.Parameters.Add("@DueDt", OleDbType.Date);
                mCmd1.Parameters.Add("@RecdDT", OleDbType.Date);
                mCmd1.Parameters.Add("@Remarks", OleDbType.VarChar);
                mCmd1.Parameters.Add("@Transno", OleDbType.Integer);

                mCmd1.Parameters["@emp_code"].Value = ArticleTransEmp_code;
                mCmd1.Parameters["@ArticleId"].Value = ArticleTransId;
                mCmd1.Parameters["@IssueDt"].Value = ArticleTransIssueDt;
                // A DateTime that was never set equals default(DateTime), and that case is written
                // as DBNull instead of a real date.
                if (ArticleTransDueDt != default(DateTime))
                {
                    mCmd1.Parameters["@DueDt"].Value = ArticleTransDueDt;
                }
                else
                {
                    mCmd1.Parameters["@DueDt"].Value = System.DBNull.Value;
                }
                mCmd1.Parameters["@RecdDT"].IsNullable = true;
                // A null receive date is stored as DBNull, which is the state that
                // getAssetValidation and the unreceived-report filter treat as still issued.
                if (ArticleTransRecdDT != null)
                {
                    mCmd1.Parameters["@RecdDT"].Value = ArticleTransRecdDT;
                }
                else
                {
                    mCmd1.Parameters["@RecdDT"].Value = System.DBNull.Value;
                }
                mCmd1.Parameters["@Remarks"].Value = ArticleTransRemarks;
                mCmd1.Parameters["@Transno"].Value = ArticleTransno;

                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                return true;
            }
            catch (Exception exc)//tckexception
            {
                return false;
            }
            finally
            {
            }
        }

        //Converts a comma separated list of ids into a list of plain integers
        private static string GetIdList(string pIds)
        {
            // Normalises a comma-separated id list into plain integers. For input "'3', 7 ,'12'",
            // each piece is trimmed of spaces and then of single quotes, parsed and re-joined,
            // giving "3,7,12". A non-numeric piece, or an empty input (which splits to one empty
            // piece), makes Convert.ToInt32 throw.
            string[] mIds = pIds.Split(',');
            for (int i = 0; i < mIds.Length; i++)
            {
                // Outer spaces are trimmed first so that a quote hidden behind a space is still
                // stripped by the second Trim.
                mIds[i] = Convert.ToInt32(mIds[i].Trim().Trim('\'')).ToString();
            }
            return string.Join(",", mIds);
        }

        //Function for deleting the selected Articles
        public bool deleteArticles(string mArticleIds)
        {
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                //Reset string builder object
                sb = new StringBuilder();

                // The list is placed inside IN (...) as literal integers, so only ids that
                // survived GetIdList's integer conversion reach the statement.
                sb.Append("Delete from Articles where ArticleId in (");
                sb.Append(GetIdList(mArticleIds));
                sb.Append(")");

                mCmd1.CommandText = sb.ToString();

                // The statement has no placeholders. An exception from GetIdList or from the
                // delete itself is caught below and returns false.
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                return true;
            }
            catch (Exception exc)//tckexception
            {
                return false;
            }
            finally
            {
            }
        }
        public bool deleteArticlesTrans(string mTransno)
        {
            try
            {
                // Deletes the ArticlesTrans rows whose Transno appears in the comma-separated
                // list, after GetIdList converts every entry to an integer. The result is true
                // unless something throws.
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append("Delete from ArticlesTrans where Transno in (");
                sb.Append(GetIdList(mTransno));
                sb.Append(")");
                mCmd1.CommandText = sb.ToString();
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                return true;
            }
            catch (Exception exc)//tckexception
            {
                return false;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Returns each article's id, purchase date and latest return date, for one article or for
        /// all. Through mAvailableAssets it reports how many articles are not currently out on an
        /// open issue. On failure it returns null, and mAvailableAssets stays 0 because it is set
        /// before the try block.
        /// </summary>
        public DataTable getAssetValidation(String mArticleId, ref int mAvailableAssets)
        {
            DataTable dt = new DataTable();
            OleDbDataAdapter da;
            DbDataReader rs = null;

            //set the no of assets available to be issued as 0.
            mAvailableAssets = 0;
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();

                sb.Append("SELECT Articles.ArticleId, Articles.AssetPurchaseDt, ");
                sb.Append(" MAX(ArticlesTrans.RecdDT) AS MaxRecdDt FROM Articles LEFT JOIN ArticlesTrans ");
                // The RecdDT IS NOT NULL test sits in the ON clause, not in WHERE. Articles that
                // were never returned therefore still appear, with MaxRecdDt null, instead of
                // being dropped.
                sb.Append(" ON ArticlesTrans.ArticleId = Articles.ArticleId AND ArticlesTrans.RecdDT IS NOT NULL ");

                // An empty id string adds no WHERE clause and no parameter, so every article is
                // returned.
                if (mArticleId != "")
                {
                    sb.Append(" WHERE Articles.ArticleId=?");
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@ArticleId", OleDbType.Integer).Value = Convert.ToInt32(mArticleId);
                }
                sb.Append(" GROUP BY Articles.ArticleId, Articles.AssetPurchaseDt");

                mCmd1.CommandText = sb.ToString();

                da = new OleDbDataAdapter(mCmd1);
                // The first result is stored in dt before sb and the parameters are reused for the
                // count query.
                dt = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                sb.Remove(0, sb.Length);
                mCmd1.Parameters.Clear();

                // This counts articles that have no ArticlesTrans row with a null RecdDT. For
                // example, with three articles of which one has an open issue, the count is 2.
                // This count ignores mArticleId and always covers all articles.
                sb.Append("SELECT COUNT(ArticleId) FROM Articles ");
                sb.Append(" WHERE ArticleId NOT IN (SELECT ArticleId FROM ArticlesTrans ");
                sb.Append(" WHERE RecdDT IS NULL)");
                mCmd1.CommandText = sb.ToString();

                rs = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                // If the count query returns no row, mAvailableAssets keeps its initial 0.
                if (rs.HasRows)
                {
                    rs.Read();
                    mAvailableAssets = Convert.ToInt32(rs[0]);
                    rs.Close();
                }
                return dt;
            }
            catch (Exception exc)//tckexception
            {
                dt = null;
                return null;
            }
            finally
            {
                //Close the recordset
                if (rs != null)
                {
                    if (!rs.IsClosed)
                    {
                        rs.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Binds the issue transactions joined to article and employee names, optionally for one
        /// employee. On the allocation page it also appends the session's row restrictions.
        /// Failures go to GlobalFunctions.gException.
        /// </summary>
        public void getAssetsIssued(ref SqlDataSource mSqlDataSource1, string mEmp_Code, string IsCallFrom = "")
        {
            try
            {
                Page mpg = new Page();
                sb = new StringBuilder();

                sb.Append("SELECT Transno, ArticlesTrans.emp_code, EmpInfo.emp_t_code, EmpInfo.emp_name, ");
                sb.Append(" ArticlesTrans.ArticleId, Articles.ArticleName, Articles.AssetCode, IssueDt, DueDt, RecdDT, ");
                sb.Append(" ArticlesTrans.Remarks, Articles.AssetPurchaseDt FROM ArticlesTrans, Articles, EmpInfo ");
                sb.Append(" Where ArticlesTrans.ArticleId = Articles.ArticleId ");
                sb.Append(" and ArticlesTrans.emp_code = EmpInfo.emp_code");

                // An empty employee code adds no filter and does not clear SelectParameters.
                if (mEmp_Code != "")
                {
                    sb.Append(" and ArticlesTrans.emp_code = ?");
                    mSqlDataSource1.SelectParameters.Clear();
                    mSqlDataSource1.SelectParameters.Add("@emp_code", DbType.Int32, mEmp_Code);
                }
                // The extra restriction applies only when IsCallFrom is exactly "AllocationPage".
                if (IsCallFrom == "AllocationPage")
                {
                    double perFlag = new double();
                    // Session values are read through a new Page instance. Conversion.Val turns a
                    // missing or non-numeric PayrollUser into 0, and a missing value is treated
                    // the same as an explicit 0.
                    perFlag = Conversion.Val(mpg.Session["PayrollUser"] + "");
                    if (perFlag == 0)
                    {
                        // Both session strings are appended as raw SQL condition text, and only
                        // when both are present. If only one is set, no restriction is added.
                        if (mpg.Session["RestrictALL"] != null && mpg.Session["AllowALL"] != null)
                        {
                            sb.Append(" And ");
                            sb.Append(Convert.ToString(mpg.Session["RestrictALL"]));
                            sb.Append(" And ");
                            sb.Append(Convert.ToString(mpg.Session["AllowALL"]));
                        }
                    }
                }
                mSqlDataSource1.SelectCommand = sb.ToString();
                objDB.GetSqlDataSource(ref mSqlDataSource1);
            }
            catch (Exception exc)//tckexception
            {
                GlobalFunctions.gException = exc;
            }
        }

        /// <summary>
        /// Binds the article list, newest purchase first. It optionally filters by a month derived
        /// from ESSDataFilter.AssetsMnthYear and by an explicit purchase-date range; both filters
        /// can apply together. Failures go to GlobalFunctions.gException.
        /// </summary>
        public void getArticles(ref SqlDataSource mSqlDataSource1, string fromDate, string todate)
        {
            try
            {
                sb = new StringBuilder();

                BraneBex.GetCommand(ref mCmd1);
                sb.Append("SELECT ArticleId, AssetSrNo, ArticleName, AssetCode, AssetCost, ");
                sb.Append(" AssetMktVal, AssetPurchaseDt, AssetDesc FROM Articles");
                // The constant true condition lets each optional filter start with AND regardless
                // of which ones are present.
                sb.Append(" WHERE 1=1 ");
                mSqlDataSource1.SelectParameters.Clear();
                // A value of 0 means no month filter. A non-numeric value makes Convert.ToInt32
                // throw, and the exception is recorded.
                if (Convert.ToInt32(ESSDataFilter.AssetsMnthYear) != 0)
                {
                    // The value is read as six digits yyyyMM: characters 4–5 give the month and
                    // characters 0–3 the year, producing "MM/01/yyyy". A shorter string makes
                    // Substring throw.
                    mFilterFromDate = Convert.ToString(ESSDataFilter.AssetsMnthYear).Substring(4, 2) + "/" + "01" + "/" + Convert.ToString(ESSDataFilter.AssetsMnthYear).Substring(0, 4);
                    sb.Append(" AND AssetPurchaseDt >= ? ");
                    mSqlDataSource1.SelectParameters.Add("@FilterFromDate", DbType.Date, mFilterFromDate);
                }

                // The range applies only when both bounds are non-empty. Its two parameters are
                // added after the optional month parameter, which keeps placeholders and
                // parameters in the same order.
                if (fromDate != string.Empty && todate != string.Empty)
                {
                    sb.Append(" AND AssetPurchaseDt >= ? ");
                    sb.Append(" AND AssetPurchaseDt <= ? ");
                    mSqlDataSource1.SelectParameters.Add("@FilterFromDate1", DbType.Date, fromDate);
                    mSqlDataSource1.SelectParameters.Add("@FilterToDate", DbType.Date, todate);
                }
                sb.Append(" order by AssetPurchaseDt desc");

                //Call GetSQLDataSource for binding data
                mSqlDataSource1.SelectCommand = sb.ToString();
                objDB.GetSqlDataSource(ref mSqlDataSource1);
            }
            catch (Exception exc)//tckexception
            {
                GlobalFunctions.gException = exc;
            }
        }

        /// <summary>
        /// Records a newly uploaded (or cleared) milestone document for one employee, and always
        /// resets ME_COMPLETED to 'N' so the entry needs approval again. It returns false on any
        /// exception, including a null pDocName, because Trim is called on it.
        /// </summary>
        public bool UpdateEmpOtherDetails(string pDocName, int pMM_ID, int pEmpCode)
        {
            try
            {
                BraneBex.GetCommand(ref mCmd1);

                mCmd1.CommandText = "UPDATE Empmilestone SET ME_DOCNAME = ?, SubDt = ?, ME_COMPLETED = 'N' Where MM_ID=? AND EMP_CODE=? ";

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@ME_DOCNAME", OleDbType.VarChar);
                mCmd1.Parameters["@ME_DOCNAME"].IsNullable = true;
                // A blank document name is written as DBNull instead of an empty string.
                if (pDocName.Trim() != string.Empty)
                {
                    mCmd1.Parameters["@ME_DOCNAME"].Value = pDocName;
                }
                else
                {
                    mCmd1.Parameters["@ME_DOCNAME"].Value = System.DBNull.Value;
                }

                // SubDt takes its parameter type from BraneBex.OleDbDateTime, and it is added
                // second to match the second '?' in the UPDATE text.
                mCmd1.Parameters.Add("@SubDt", BraneBex.OleDbDateTime());
                mCmd1.Parameters["@SubDt"].IsNullable = true;
                // The submission time is stamped only when a document name is given. Clearing the
                // document also clears SubDt.
                if (pDocName.Trim() != string.Empty)
                {
                    mCmd1.Parameters["@SubDt"].Value = GlobalFunctions.getDateTimeNow();
                }
                else
                {
                    mCmd1.Parameters["@SubDt"].Value = System.DBNull.Value;
                }

                mCmd1.Parameters.Add("@MM_ID", OleDbType.Integer).Value = pMM_ID;
                mCmd1.Parameters.Add("@EMP_CODE", OleDbType.Integer).Value = pEmpCode;

                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                return true;
            }
            catch (Exception exc)//tckexception
            {
                ex = exc;
                return false;
            }
            finally
            {
            }
        }
        /// <summary>
        /// Returns Articles filtered by optional purchase-date, cost and market-value ranges,
        /// ordered by purchase date. Each range needs both bounds and is ignored if either bound is
        /// empty. Conversion failures on bounds are caught and leave ex set, with null returned.
        /// </summary>
        public DataTable ReportAssetGetData(string mProvider, string P_FrmDt, string P_ToDt,
                string FrmCost, string ToCost, string FrmMktVal, string ToMktVal)
        {
            DataTable DT = null;
            // GetCommand runs outside the try block, so an exception there reaches the caller
            // instead of being stored in ex.
            BraneBex.GetCommand(ref mCmd1);

            StringBuilder StrBuilder = new System.Text.StringBuilder();
            try
            {

                StrBuilder.Append("SELECT ArticleName, AssetCode, AssetSrNo, AssetPurchaseDt, AssetCost, AssetMktVal, AssetDesc ");
                StrBuilder.Append("FROM  Articles where 1=1 ");

                mCmd1.Parameters.Clear();

                // Ranges are appended and their parameters are added in the same order (date,
                // cost, market value), so positional binding stays aligned however many ranges are
                // present.
                if (P_FrmDt != "" && P_ToDt != "")
                {
                    StrBuilder.Append(" AND AssetPurchaseDt >= ? and AssetPurchaseDt<= ? ");
                    mCmd1.Parameters.Add("@AssetPurchaseDt1", OleDbType.Date).Value = Convert.ToDateTime(P_FrmDt);
                    mCmd1.Parameters.Add("@AssetPurchaseDt2", OleDbType.Date).Value = Convert.ToDateTime(P_ToDt);
                }
                if (FrmCost != "" && ToCost != "")
                {
                    StrBuilder.Append(" AND AssetCost >= ? and AssetCost <= ? ");
                    mCmd1.Parameters.Add("@AssetCost1", OleDbType.Decimal).Value = Convert.ToDecimal(FrmCost);
                    mCmd1.Parameters.Add("@AssetCost2", OleDbType.Decimal).Value = Convert.ToDecimal(ToCost);
                }
                if (FrmMktVal != "" && ToMktVal != "")
                {
                    StrBuilder.Append(" AND AssetMktVal >= ? and AssetMktVal <= ? ");
                    mCmd1.Parameters.Add("@AssetMktVal1", OleDbType.Decimal).Value = Convert.ToDecimal(FrmMktVal);
                    mCmd1.Parameters.Add("@AssetMktVal2", OleDbType.Decimal).Value = Convert.ToDecimal(ToMktVal);
                }

                StrBuilder.Append(" order by AssetPurchaseDt");

                mCmd1.CommandText = StrBuilder.ToString();
                DT = new DataTable();
                DT = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                return DT;
            }
            catch (Exception exc)//tckexception
            {
                this.ex = exc;
                DT = null;
                return null;
            }
        }
        /// <summary>
        /// Returns issue transactions joined to article and employee, filtered by mFilter,
        /// mAssetFilter, optional issue/due/received date ranges and employee status, ordered by
        /// issue date. On failure it stores ex and returns null.
        /// </summary>
        public DataTable ReportTransGetData(string mProvider, string I_FrmDt, string I_ToDt,
                string D_FrmDt, string D_ToDt, string R_FrmDt, string R_ToDt, string mFilter, string showUnrecieved, string strEmpStatus = "", string mAssetFilter = "")
        {
            DataTable DT = null;
            BraneBex.GetCommand(ref mCmd1);

            StringBuilder StrBuilder = new System.Text.StringBuilder();
            try
            {
                StrBuilder.Append(" SELECT empinfo.emp_t_code, empinfo.emp_name, Articles.AssetCode, Articles.ArticleName, ");
                StrBuilder.Append(" ArticlesTrans.IssueDt, ArticlesTrans.DueDt, ArticlesTrans.Remarks, ArticlesTrans.RecdDT ");
                StrBuilder.Append(",Articles.AssetSrNo,Articles.AssetpurchaseDt,Articles.AssetCost,Articles.AssetMKtVal ");
                StrBuilder.Append(" FROM ArticlesTrans INNER JOIN Articles ON ArticlesTrans.ArticleId = Articles.ArticleId ");
                StrBuilder.Append(" INNER JOIN empinfo ON ArticlesTrans.emp_code = empinfo.emp_code where 1 = 1 ");

                // Both filter strings are appended as raw SQL before any placeholder. If they
                // contained '?', those placeholders would come ahead of the date parameters added
                // below.
                StrBuilder.Append(mFilter);
                StrBuilder.Append(mAssetFilter);

                mCmd1.Parameters.Clear();

                // Each date range needs both bounds. Its parameters are added in the same order as
                // its placeholders, keeping issue, due and received in sequence.
                if (I_FrmDt != "" && I_ToDt != "")
                {
                    StrBuilder.Append(" AND ArticlesTrans.IssueDt >= ? and ArticlesTrans.IssueDt <= ? ");
                    mCmd1.Parameters.Add("@IssueDt1", OleDbType.Date).Value = Convert.ToDateTime(I_FrmDt);
                    mCmd1.Parameters.Add("@IssueDt2", OleDbType.Date).Value = Convert.ToDateTime(I_ToDt);
                }

                if (D_FrmDt != "" && D_ToDt != "")
                {
                    StrBuilder.Append(" AND ArticlesTrans.DueDt >= ? and ArticlesTrans.DueDt <= ? ");
                    mCmd1.Parameters.Add("@DueDt1", OleDbType.Date).Value = Convert.ToDateTime(D_FrmDt);
                    mCmd1.Parameters.Add("@DueDt2", OleDbType.Date).Value = Convert.ToDateTime(D_ToDt);
                }
                // The received-date range applies only when showUnrecieved is empty. When dates
                // are given and showUnrecieved is also set, neither this condition nor the
                // unreceived one below is applied.
                if (R_FrmDt != "" && R_ToDt != "" && showUnrecieved == "")
                {
                    StrBuilder.Append(" AND ArticlesTrans.RecdDT >= ? and ArticlesTrans.RecdDT <= ? ");
                    mCmd1.Parameters.Add("@AssetPurchaseDt1", OleDbType.Date).Value = Convert.ToDateTime(R_FrmDt);
                    mCmd1.Parameters.Add("@AssetPurchaseDt2", OleDbType.Date).Value = Convert.ToDateTime(R_ToDt);
                }
                // The unreceived-only filter needs both received bounds empty and showUnrecieved
                // non-empty.
                if (R_FrmDt == "" && R_ToDt == "" && showUnrecieved != "")
                {
                    StrBuilder.Append(" AND ArticlesTrans.RecdDT IS NULL and ArticlesTrans.RecdDT IS NULL ");
                }

                // SetEmployeeStatus receives both the command and the builder by ref. It runs
                // after the date parameters, so anything it appends follows them in position.
                GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref StrBuilder, strEmpStatus, "empinfo");


                StrBuilder.Append(" order by ArticlesTrans.IssueDt ");

                mCmd1.CommandText = StrBuilder.ToString();
                DT = new DataTable();
                DT = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                return DT;
            }
            catch (Exception exc)//tckexception
            {
                this.ex = exc;
                DT = null;
                return null;
            }
        }

        //Added on 19/Oct/2011 - For Pending HR Details Auth Report
        public void GetEmpMileStoneAuthorizeList(ref SqlDataSource pSqlDatasource1,
            string pFilterCond, bool pUploadedDocOnly, int pEmpCode)
        {
            try
            {
                // Binds active milestones with their master and employee details for approvers,
                // optionally limited to uploaded documents and to one employee, and ordered with
                // uncompleted entries by submission date. pFilterCond and the checker filter are
                // appended as raw SQL text. Exceptions are discarded without setting ex.
                sb = new StringBuilder();
                sb.Append(" SELECT EMPMILESTONE.MM_ID, empinfo.emp_code, empinfo.emp_t_code, empinfo.emp_name,empinfo.br_code, ");
                sb.Append(" MILESTONEMAST.MM_NAME, EMPMILESTONE.ME_DOCNAME, MILESTONEMAST.MM_DOCFLAG, ");
                sb.Append(" EMPMILESTONE.SubDt, EMPMILESTONE.ME_COMPLETED, EMPMILESTONE.ApproverRemark ");
                sb.Append(" FROM EMPMILESTONE INNER JOIN MILESTONEMAST ");
                sb.Append(" ON EMPMILESTONE.MM_ID = MILESTONEMAST.MM_ID INNER JOIN empinfo ");
                sb.Append(" ON EMPMILESTONE.EMP_CODE = empinfo.emp_code ");
                sb.Append(" WHERE EMPMILESTONE.ME_FLAG = 1 ");
                sb.Append(pFilterCond);

                if (pUploadedDocOnly)
                {
                    sb.Append(" AND MILESTONEMAST.MM_DOCFLAG = 'Y' ");
                    // SQL Server and MySQL must exclude both null and empty names. Oracle stores
                    // an empty string as null, so IS NOT NULL is enough there. Other database
                    // types get no document-name condition.
                    switch (BraneBex.GDatabaseType)
                    {
                        case (int)BraneBex.GetDatabaseType.SqlServer:
                        case (int)BraneBex.GetDatabaseType.MySQL:
                            sb.Append(" AND (EMPMILESTONE.ME_DOCNAME IS NOT NULL AND EMPMILESTONE.ME_DOCNAME <> '') ");
                            break;
                        case (int)BraneBex.GetDatabaseType.Oracle:
                            sb.Append(" AND (EMPMILESTONE.ME_DOCNAME IS NOT NULL) ");
                            break;
                    }
                }
                // The employee code is an int, so it is concatenated directly into the text
                // instead of being bound. Zero or a negative value means all employees.
                if (pEmpCode > 0)
                {
                    sb.Append(" and EMPMILESTONE.emp_code= " + pEmpCode);
                }
                sb.Append(GlobalFunctions.SetEmpCheckerFilter("empinfo"));

                sb.Append(" ORDER BY EMPMILESTONE.ME_COMPLETED, EMPMILESTONE.SubDt ");

                pSqlDatasource1.SelectCommand = sb.ToString();

                // SelectParameters are cleared because this query has no placeholders, and
                // leftover parameters from an earlier bind would otherwise be sent with it.
                pSqlDatasource1.SelectParameters.Clear();
                //Call GetSQLDataSource for binding data
                objDB.GetSqlDataSource(ref pSqlDatasource1);
            }
            catch (Exception ex)
            {
            }
        }


        //Added on 19/Oct/2011 - For Pending HR Details Auth Report
        public bool UpdateEmpMileStoneAuthorizeStatus(int pMM_ID, int pEmpCode,
            string pME_COMPLETED, string pEmailMsg, string pAppRemark)
        {
            try
            {
                // Sets a milestone's completion status and approver remark. Status "D" also clears
                // the document name and submission date. After a successful "D" update the
                // employee is emailed, unless IsCOC is set. The method returns false when no row
                // matched or on any exception.
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append(" UPDATE Empmilestone SET ");
                // Only the "D" status adds the two NULL assignments. Placeholder positions stay
                // the same because those assignments contain no '?'.
                if (pME_COMPLETED == "D")
                {
                    sb.Append(" ME_DOCNAME = NULL, SubDt = NULL, ");
                }
                sb.Append(" ME_COMPLETED = ?, ");
                sb.Append(" ApproverRemark=? ");
                sb.Append(" WHERE MM_ID = ? AND EMP_CODE = ? ");

                mCmd1.CommandText = sb.ToString();

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@ME_COMPLETED", OleDbType.VarChar).Value = pME_COMPLETED;

                mCmd1.Parameters.Add("@ApproverRemark", OleDbType.VarChar);
                mCmd1.Parameters["@ApproverRemark"].IsNullable = true;
                // Convert.ToString returns null for a null string, so a null or blank remark is
                // stored as DBNull.
                if (Convert.ToString(pAppRemark) == null || Convert.ToString(pAppRemark).Trim() == String.Empty)
                {
                    mCmd1.Parameters["@ApproverRemark"].Value = System.DBNull.Value;
                }
                else
                {
                    mCmd1.Parameters["@ApproverRemark"].Value = pAppRemark;
                }

                mCmd1.Parameters.Add("@MM_ID", OleDbType.Integer).Value = pMM_ID;
                mCmd1.Parameters.Add("@EMP_CODE", OleDbType.Integer).Value = pEmpCode;

                // If the UPDATE affects no row, no email is sent and false is returned.
                if (objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters) > 0)
                {
                    if (pME_COMPLETED == "D")
                    {
                        // The email block sits after the committed update, so an exception while
                        // sending still returns false even though the status has already changed.
                        if (!IsCOC)
                        {
                            HRUserSetup.PayslipUserSetUp objUserSetup = new PayslipUserSetUp(mProvider);
                            EmpInfo objEmpInfo = new EmpInfo(mProvider);
                            objEmpInfo.CallFill_EmpInfo(pEmpCode);

                            // Mail settings come from PayslipUserSetUp after WebUserSetup and
                            // GetOtherWebUserSetup have both run. MailUrl and AdminEmailAdd are
                            // read only after those calls.
                            objUserSetup.WebUserSetup();
                            objUserSetup.GetOtherWebUserSetup();

                            string BodyMsg = "";
                            string mStar = "";
                            string mHead = "";
                            string mFooter = "";
                            mHead = "Document Status";
                            mFooter = "";
                            mStar = objUserSetup.MailUrl;
                            // The body is built from the "Document Status" heading, the caller's
                            // message and MailUrl. It is then sent from the admin address to the
                            // employee's own address loaded by CallFill_EmpInfo.
                            BodyMsg = GlobalFunctions.GetEmailTemplate(mHead, "", pEmailMsg, mStar, "", "", mFooter, "");
                            GlobalFunctions.SendEMail(objUserSetup.AdminEmailAdd, objEmpInfo.EmailAdd, "Document Status", BodyMsg, true);
                        }

                    }
                }
                else
                {
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }

        }

        public void CallFill_VisaDetailsWithEmpCode(ref SqlDataSource mSqlDatasource1, int EmpCode)
        {
            // Binds the employee's own and family visa rows from VisaMaster_Self_FamDetails,
            // ordered by SortOrder and then by member name. The single employee-code parameter
            // replaces any earlier parameters.
            try
            {
                sb = new StringBuilder();
                sb.Append(" SELECT MemName,VisaName,VisaNo,citizenship,");
                sb.Append(" IssueDate, ExpDate, Remark,VisaDoc ");
                sb.Append(" FROM VisaMaster_Self_FamDetails Where emp_code=? ");
                sb.Append(" ORDER BY SortOrder,MemName ");

                //Call GetSQLDataSource for binding data
                mSqlDatasource1.SelectParameters.Clear();
                mSqlDatasource1.SelectParameters.Add("@Emp_code", TypeCode.Int32, EmpCode.ToString());
                mSqlDatasource1.SelectCommand = sb.ToString();
                objDB.GetSqlDataSource(ref mSqlDatasource1);
            }
            catch (Exception exc)//tckexception
            {
                ex = exc;
            }
        }
        /// <summary>
        /// Mails everyone returned by RoleBasedEmpListForPMS that a document was attached. The
        /// sender is the employee's own address, and the body is built once in the BodyMsg field.
        /// Exceptions outside the per-recipient loop, such as from the EmpInfo calls, are not
        /// caught here.
        /// </summary>
        public void SendEmailForMyDocUpload(int pEmpCode, string CustDocname)
        {
            EmpInfo objemp = new EmpInfo(mProvider);
            DataSet objds = objemp.RoleBasedEmpListForPMS("18", pEmpCode, false); // Here we pass CustRpt Allowed for Sending Mail to approver
            // A fresh EmpInfo is used to load the uploader's details. In the message text, + binds
            // tighter than ??, so a null CustDocname simply adds nothing to the concatenated
            // string.
            objemp = new EmpInfo(mProvider);
            objemp.CallFill_EmpInfo(pEmpCode);
            // Composing Message in HTML Format to Send in Mail
            BodyMsg = GlobalFunctions.GetEmailTemplate("My Documents ", objemp.EmpName + "-[" + objemp.EmpTCode + "]", " has attached document For " + CustDocname ?? "", "", "", "", "", "");

            if (objds != null)
            {
                if (objds.Tables.Count > 0)
                {
                    if (objds.Tables[0].Rows.Count > 0)
                    {
                        int i = 0;
                        // Each row's Email column becomes one recipient. A null or missing value
                        // passes through Convert.ToString as an empty address.
                        while (i < objds.Tables[0].Rows.Count)
                        {
                            // Each send has its own try block, so one failed recipient does not
                            // stop mail to the remaining rows.
                            try
                            {
                                //Send Email to Reporting Person
                                GlobalFunctions.SendEMail(objemp.EmailAdd, Convert.ToString(objds.Tables[0].Rows[i]["Email"]), "My Document", BodyMsg, true);
                            }
                            catch (Exception exp)
                            {

                            }
                            i = i + 1;
                        }
                    }
                }
            }

        }
        /// <summary>
        /// Returns uploaded-document milestones with employee, grade, branch, department, unit,
        /// group, category and division details. It is filtered by submission and joining date
        /// ranges, completion state and employee status, and ordered by the caller-supplied column
        /// text. On failure it stores ex and returns null.
        /// </summary>
        public DataTable EmployeeDocumentReports(string pSubFrmDt, string pSubToDt, string pJoinFrmDt,
            string pJoinToDt, string IsCompleted, string mFilters, string strOrderNo, string strEmpStatus)
        {

            DataTable DT = new DataTable();

            BraneBex.GetCommand(ref mCmd1);

            StringBuilder StrBuilder = new System.Text.StringBuilder();
            try
            {
                StrBuilder.Append(" SELECT empinfo.emp_t_code, empinfo.emp_name,  MILESTONEMAST.MM_NAME, EMPMILESTONE.ME_DOCNAME, ");
                StrBuilder.Append(" EMPMILESTONE.SubDt, EMPMILESTONE.ME_COMPLETED, EMPMILESTONE.ApproverRemark, empinfo.do_join , ");
                StrBuilder.Append(" empgrade.grade ,empbranch.branch, empdept.dept, EmpUnit.UnitName, ");
                StrBuilder.Append(" EmpGroup.GroupName, EmpCategory.CategoryName, DivisionMaster.DivisionName ");
                StrBuilder.Append(" FROM EMPMILESTONE INNER JOIN MILESTONEMAST ");
                StrBuilder.Append(" ON EMPMILESTONE.MM_ID = MILESTONEMAST.MM_ID INNER JOIN empinfo ");
                StrBuilder.Append(" ON EMPMILESTONE.EMP_CODE = empinfo.emp_code LEFT JOIN DivisionMaster ");
                StrBuilder.Append(" ON empinfo.DivisionId = DivisionMaster.DivisionId LEFT JOIN EmpCategory ");
                StrBuilder.Append(" ON empinfo.CategoryID = EmpCategory.CategoryID LEFT JOIN EmpGroup ");
                StrBuilder.Append(" ON empinfo.GroupId = EmpGroup.GroupID LEFT JOIN EmpUnit ");
                StrBuilder.Append(" ON empinfo.UnitID = EmpUnit.UnitID LEFT JOIN empdept ");
                StrBuilder.Append(" ON empinfo.dept = empdept.dept LEFT JOIN EmpGrade ");
                StrBuilder.Append(" ON empgrade.grade = empinfo.gr_code LEFT JOIN empbranch ");
                StrBuilder.Append(" ON empbranch.branch = empinfo.br_code ");
                StrBuilder.Append(" WHERE EMPMILESTONE.ME_FLAG = 1  AND MILESTONEMAST.MM_DOCFLAG='Y' ");
                // SQL Server and MySQL require a non-empty, non-null document name. Access gets no
                // document-name condition.
                switch (BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                    case (int)BraneBex.GetDatabaseType.MySQL:
                        StrBuilder.Append(" and EMPMILESTONE.ME_DOCNAME <> '' and EMPMILESTONE.ME_DOCNAME is not null ");
                        break;
                    case (int)BraneBex.GetDatabaseType.Oracle:
                        // In Oracle an empty string is null, so the <> '' comparison is unknown
                        // and the OR reduces to IS NOT NULL.
                        StrBuilder.Append(" and ( EMPMILESTONE.ME_DOCNAME <> '' or EMPMILESTONE.ME_DOCNAME is not null ) ");
                        break;
                }


                // mFilters is raw SQL appended ahead of every placeholder. That is why the date
                // placeholders and their parameters are added afterwards in matching order.
                StrBuilder.Append(mFilters);

                if (pSubFrmDt != "" && pSubToDt != "")
                {
                    StrBuilder.Append(" AND EMPMILESTONE.SubDt >= ? AND EMPMILESTONE.SubDt <= ? ");
                }
                if (pJoinFrmDt != "" && pJoinToDt != "")
                {
                    StrBuilder.Append(" AND empinfo.do_join >=? AND empinfo.do_join <= ? ");
                }

                mCmd1.Parameters.Clear();
                if (pSubFrmDt != "" && pSubToDt != "")
                {
                    mCmd1.Parameters.Add("@fomSubDt", OleDbType.Date).Value = Convert.ToDateTime(pSubFrmDt);
                    // Appending 23:59:59 makes the upper bound cover the whole last day. For
                    // example, a submission at 15:00 on the end date still matches.
                    mCmd1.Parameters.Add("@toSubDt", OleDbType.Date).Value = Convert.ToDateTime(pSubToDt + " 23:59:59");
                }
                if (pJoinFrmDt != "" && pJoinToDt != "")
                {
                    mCmd1.Parameters.Add("@do_join1", OleDbType.Date).Value = Convert.ToDateTime(pJoinFrmDt);
                    mCmd1.Parameters.Add("@do_join2", OleDbType.Date).Value = Convert.ToDateTime(pJoinToDt);
                }

                // The completion filter comes after both date ranges in the text and in the
                // parameter list, which keeps positional binding aligned.
                if (IsCompleted != "")
                {
                    StrBuilder.Append(" AND EMPMILESTONE.ME_COMPLETED=? ");

                    mCmd1.Parameters.Add("@ME_COMPLETED", OleDbType.VarChar).Value = IsCompleted;
                }

                GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref StrBuilder, strEmpStatus, "empinfo");

                // strOrderNo is inserted verbatim after ORDER BY, so it must be a valid column
                // list for the selected columns.
                StrBuilder.Append(" Order By ");
                StrBuilder.Append(strOrderNo);


                mCmd1.CommandText = StrBuilder.ToString();

                DT = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                return DT;
            }
            catch (Exception exc)//tckexception
            {
                this.ex = exc;
                DT = null;
                return null;
            }
        }

        public void CallFill_PassportWithEmpCode(ref SqlDataSource mSqlDatasource1, int EmpCode)
        {
            try
            {
                // Binds own and family passport rows for the employee, ordered by SortOrder and
                // then by member name. Earlier SelectParameters are cleared so that only the
                // employee code is bound.
                sb = new StringBuilder();
                sb.Append(" SELECT SrNo,MemName,PassportNo,IssuedDate,IssuePlace, ");
                sb.Append(" Emigration,ExpiryDate,Passport_Nationality,emp_code,SortOrder,PassportDoc ");
                sb.Append(" FROM Passport_Self_FamDetails Where emp_code=? ");
                sb.Append(" ORDER BY SortOrder,MemName ");

                //Call GetSQLDataSource for binding data
                mSqlDatasource1.SelectParameters.Clear();
                mSqlDatasource1.SelectParameters.Add("@Emp_code", TypeCode.Int32, EmpCode.ToString());
                mSqlDatasource1.SelectCommand = sb.ToString();
                objDB.GetSqlDataSource(ref mSqlDatasource1);
            }
            catch (Exception exc)//tckexception
            {
                ex = exc;
            }
        }

        public void CallFill_DrivingLicWithEmpCode(ref SqlDataSource mSqlDatasource1, int EmpCode)
        {
            try
            {
                // Binds own and family driving-licence rows with vehicle flags, ordered like the
                // passport list, with one Int32 employee-code parameter.
                sb = new StringBuilder();
                sb.Append(" SELECT SrNo,MemName,DrvLicenseNo,LicIssueDate,LicExpDate, ");
                sb.Append(" TwoWheeler,ThreeWheeler,FourWheeler,VehicleDet,emp_code,SortOrder ");
                sb.Append(" FROM DrivingLic_Self_FamDetails Where emp_code=? ");
                sb.Append(" ORDER BY SortOrder,MemName ");

                //Call GetSQLDataSource for binding data
                mSqlDatasource1.SelectParameters.Clear();
                mSqlDatasource1.SelectParameters.Add("@Emp_code", TypeCode.Int32, EmpCode.ToString());
                mSqlDatasource1.SelectCommand = sb.ToString();
                objDB.GetSqlDataSource(ref mSqlDatasource1);
            }
            catch (Exception exc)//tckexception
            {
                ex = exc;
            }
        }

        /// <summary>
        /// Returns employees with grade, branch and department names, filtered by mFilters, an
        /// optional joining-date range and employee status, and sorted by name. On failure it
        /// stores ex and returns null.
        /// </summary>
        public DataTable GetAllEmployee(string pJoinFrmDt, string pJoinToDt, string mFilters, string strEmpStatus)
        {

            DataTable DT = new DataTable();

            BraneBex.GetCommand(ref mCmd1);

            StringBuilder StrBuilder = new System.Text.StringBuilder();
            try
            {
                // PrintDoc is a constant empty column added to every row.
                StrBuilder.Append("   SELECT empinfo.emp_t_code,empinfo.emp_code, empinfo.emp_name,empgrade.grade,empbranch.branch,empdept.dept,''as PrintDoc ");
                StrBuilder.Append("from empinfo");
                StrBuilder.Append(" left join empdept   ON empinfo.dept = empdept.dept ");
                StrBuilder.Append(" LEFT JOIN EmpGrade  ON empgrade.grade = empinfo.gr_code  ");
                StrBuilder.Append(" LEFT JOIN empbranch  ON empbranch.branch = empinfo.br_code  ");
                StrBuilder.Append(" Where 1=1  ");

                StrBuilder.Append(mFilters);
                // Both joining bounds must be present. The placeholders and their two parameters
                // are added under the same condition, so they either both appear or neither does.
                if (pJoinFrmDt != "" && pJoinToDt != "")
                {
                    StrBuilder.Append(" AND empinfo.do_join >=? AND empinfo.do_join <= ? ");
                }

                if (pJoinFrmDt != "" && pJoinToDt != "")
                {
                    mCmd1.Parameters.Add("@do_join1", OleDbType.Date).Value = Convert.ToDateTime(pJoinFrmDt);
                    mCmd1.Parameters.Add("@do_join2", OleDbType.Date).Value = Convert.ToDateTime(pJoinToDt);
                }

                GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref StrBuilder, strEmpStatus, "empinfo");

                StrBuilder.Append(" ORDER BY empinfo.emp_name ");


                mCmd1.CommandText = StrBuilder.ToString();

                DT = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                return DT;
            }
            catch (Exception exc)//tckexception
            {
                this.ex = exc;
                DT = null;
                return null;
            }
        }

        #endregion

        #region Employement Letter Genrator
        /// <summary>
        /// Gathers the data for the employment letter into six named tables: Personaldetails,
        /// Qualification, Family, Driving, PreviousExp and Languages. All six use one employee-code
        /// parameter. Any failure stores ex and returns null, discarding tables already collected.
        /// </summary>
        public DataSet GetEmployementReportData(int Empcode)
        {

            DataSet DS = new DataSet();
            DataTable DT = new DataTable();
            BraneBex.GetCommand(ref mCmd1);

            StringBuilder StrBuilder = new System.Text.StringBuilder();
            try
            {
                // The parameter is added once and reused unchanged. Every query below contains
                // exactly one '?', so it binds each time.
                mCmd1.Parameters.Add("@Empcode", OleDbType.Integer).Value = Empcode;
                StrBuilder.Clear();
                StrBuilder.Append(" select Emp_name,father_name,do_birth,sex,marital_status,placeofBirth,EmpUserLogin.aadharno_new As AdharNo,EmpUserLogin.Pan_no_new As pan_no,empinfo.Email,mob_tel,Bankmaster.BankName,empinfo.esic_no,bank_acno, ");
                StrBuilder.Append(" empinfo.pf_no,ifsccode  ,UANNO,per_add1,per_add2,per_add3,per_add4,DesigMaster.designame,empinfo.do_join,empinfo.dept, ");
                StrBuilder.Append(" null as PlaceofWork,null as DurationofEngagement,null as ESILocationStatus  ,0.00 as NetTakeHomeSalary,user_info.com_name,Husband_name as SpouseName,empinfo.br_code as Branch, ");
                StrBuilder.Append(" PersonalDetail.PassportNo,PersonalDetail.IssuedDate as PassIssueDate,PersonalDetail.IssuePlace as PassIssuePlace,PersonalDetail.ExpiryDate as PassExpiryDate ");
                StrBuilder.Append(" FROM  empinfo ");
                StrBuilder.Append(" LEFT JOIN DivisionMaster ON empinfo.DivisionId = DivisionMaster.DivisionId ");
                StrBuilder.Append(" LEFT JOIN EmpCategory ON empinfo.CategoryID = EmpCategory.CategoryID ");
                StrBuilder.Append(" LEFT JOIN EmpGroup ON empinfo.GroupId = EmpGroup.GroupID ");
                StrBuilder.Append(" LEFT JOIN EmpUnit ON empinfo.UnitID = EmpUnit.UnitID ");
                StrBuilder.Append(" LEFT JOIN DesigMaster ON empinfo.DesigId = DesigMaster.DesigId ");
                StrBuilder.Append(" LEFT JOIN BankMaster ON empinfo.BankId = BankMaster.BankId ");

                // PersonalDetail, EmpUserLogin and user_info are inner joins. An employee missing
                // a row in any of them yields an empty Personaldetails table, while the other five
                // tables can still have rows.
                StrBuilder.Append(" Inner JOIN PersonalDetail  ON empinfo.emp_code = PersonalDetail.emp_code ");
                switch (BraneBex.GDatabaseType)
                {
                    // SQL Server gets a NOLOCK hint on EmpUserLogin. Every other database type
                    // uses the plain join.
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                        StrBuilder.Append(" Inner JOIN EmpUserLogin WITH (NOLOCK)  ON EmpUserLogin.emp_code = empinfo.emp_code ");
                        break;
                    default:
                        StrBuilder.Append(" Inner JOIN EmpUserLogin ON EmpUserLogin.emp_code = empinfo.emp_code ");
                        break;
                }
                StrBuilder.Append(" Inner join user_info  ON  empinfo.compid = user_info.compid ");
                StrBuilder.Append(" WHERE 1=1  And  empinfo.emp_code=?  ");

                mCmd1.CommandText = StrBuilder.ToString();
                DT = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));

                DT.TableName = "Personaldetails";
                // Only the first row's AdharNo and pan_no are passed through
                // GlobalFunctions.dCodePwd with argument 27. An empty result skips this step.
                if (DT.Rows.Count > 0)
                {
                    DT.Rows[0]["AdharNo"] = GlobalFunctions.dCodePwd(Convert.ToString(DT.Rows[0]["AdharNo"]), 27);
                    DT.Rows[0]["pan_no"] = GlobalFunctions.dCodePwd(Convert.ToString(DT.Rows[0]["pan_no"]), 27);
                }
                // Tables are added under fixed names, which are the names consumers of this
                // DataSet look up.
                DS.Tables.Add(DT);

                StrBuilder.Clear();
                // Qualification rows are fetched unordered and with the same employee code.
                StrBuilder.Append(" select  Degree,University,institute,year,specification,qualification.Grade,Duration,CourseType,location from qualification where emp_code=?  ");

                mCmd1.CommandText = StrBuilder.ToString();
                DT = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                DT.TableName = "Qualification";
                DS.Tables.Add(DT);

                StrBuilder.Clear();
                // income and Nameandplaceofcompnay are constant placeholder columns (0.00 and
                // null), returned alongside the stored family data.
                StrBuilder.Append(" select relation,MemName,age,Business,0.00 as income,null as Nameandplaceofcompnay,ContactNo from FamilyMem where emp_code=?  ");
                mCmd1.CommandText = StrBuilder.ToString();
                DT = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                DT.TableName = "Family";
                DS.Tables.Add(DT);

                StrBuilder.Clear();
                // The licence and blood-group data come from PersonalDetail again, this time as a
                // separate Driving table.
                StrBuilder.Append(" select DrvLicenseNo,LicIssueDate,IssuePlace,LicExpDate,BloodGroup from personaldetail where emp_code=?  ");
                mCmd1.CommandText = StrBuilder.ToString();
                DT = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                DT.TableName = "Driving";
                DS.Tables.Add(DT);

                StrBuilder.Clear();
                StrBuilder.Append(" select co_name,join_dt,left_dt,sal_annual,desig,co_add1,co_add2,co_add3 from pre_exp where emp_code=?  ");
                mCmd1.CommandText = StrBuilder.ToString();
                DT = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                DT.TableName = "PreviousExp";
                DS.Tables.Add(DT);

                StrBuilder.Clear();
                StrBuilder.Append(" SELECT emp_code, EmpLang.Lang_Id, Lang_Mast.Lang_Name, Fluency, Competency FROM EmpLang   ");
                StrBuilder.Append(" Inner join Lang_Mast ON EmpLang.Lang_Id = Lang_Mast.Lang_Id ");
                StrBuilder.Append(" where emp_code = ?  ");
                mCmd1.CommandText = StrBuilder.ToString();
                DT = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                DT.TableName = "Languages";
                DS.Tables.Add(DT);

                // Returned only if all six queries succeeded. A failure in any of them goes to the
                // catch block and null is returned instead.
                return DS;
            }
            catch (Exception exc)//tckexception
            {
                // The exception is kept in ex. Tables added before the failure are lost, since DS
                // is set to null.
                this.ex = exc;
                DS = null;
                return null;
            }

        }
        #endregion

    }

}
