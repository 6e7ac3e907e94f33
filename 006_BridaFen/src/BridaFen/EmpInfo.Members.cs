/*
 * Holds one employee record as a mutable bag of values: identity and codes, local and permanent
 * addresses, key dates, organisational ids with their display names, statutory numbers, contact
 * details, tax and deduction flags, and company address lines. Every property is a plain get/set
 * with no validation or cross-field logic, so callers can fill and read the fields in any order.
 * Most hand-written string fields start as "" while auto-properties and some other fields start as
 * null, so a reader must check for both. The constructors also obtain a database object from a
 * provider-keyed factory.
 */
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Web;
namespace BridaFen
{
    public partial class EmpInfo
    {
        #region "Variables"
        /// <summary>
        /// Initialised to "" so Photo and wklyoff read as empty, not null, until a caller assigns
        /// null explicitly.
        /// </summary>
        private string mphoto = "";
        public string Photo { set { mphoto = value; } get { return mphoto; } }
        private string mwklyoff = "";
        public string wklyoff { set { mwklyoff = value; } get { return mwklyoff; } }
        /// <summary>
        /// Starts at 0 rather than null, so CardPunch.HasValue is already true on a new instance
        /// and a null check cannot tell an unset value from an explicit zero.
        /// </summary>
        private short? mCardPunch = 0;
        public short? CardPunch { get { return mCardPunch; }  set { mCardPunch = value; } }

        #region USE FOR DAILY

        private string mStayingIn = "";
        public string StayingIn { get { return mStayingIn; }  set { mStayingIn = value; } }
        protected string mUanNo = "";
        public string UanNo { get { return mUanNo; } set { mUanNo = value; } }
        protected string mAdharNo = "";
        public string AdharNo { get { return mAdharNo; } set { mAdharNo = value; } }
        #endregion

        /// <summary>
        /// Neither field is given a value by these declarations or constructors, so both stay null
        /// until code in a derived type or another part of the class assigns them.
        /// </summary>
        protected System.Data.OleDb.OleDbCommand mCmd1;
        protected System.Text.StringBuilder sb;
        /// <summary>
        /// Left null by both constructors; whatever uses this dictionary must create it before
        /// adding or looking up entries.
        /// </summary>
        Dictionary<String, String> DictEmpStatus = null;
        #endregion

        public int NoOfChildInHostel { get; set; }
        public string PfRemarks { get; set; }
        public string EsicRemarks { get; set; }
        public byte EmpAssignAutoShift { get; set; }

        public string isprofessional { get; set; }
        #region Property Common
        /// <summary>
        /// As public const strings, these values are copied into every calling assembly when it
        /// compiles, so changing the text needs those callers rebuilt.
        /// </summary>
        public const string strTaxRegime = "Deduct my TDS as per new Tax Regime";
        public const string strSpouseSeniorCitizen = "Spouse Senior Citizen";
        private String mNickName = "";
        private String mEmp_Type = "";
        protected string mEmpStatus = "";
        /// <summary>
        /// CompId defaults to 0 and CompName to "", so an instance without a company assigned reads
        /// as 0 and empty rather than null.
        /// </summary>
        protected int mCompId = 0;
        protected String mCompName = "";
        /// <summary>
        /// Exposed through MLstPassDt; null means no date was set.
        /// </summary>
        private DateTime? mLstPassDt = null;
        public int CompId { get { return mCompId; } set { mCompId = value; } }
        public String CompName { get { return mCompName; } set { mCompName = value; } }


        /// <summary>
        /// Auto-properties start as null, unlike the "" defaults of the hand-written string fields,
        /// so callers reading these links must handle null.
        /// </summary>
        public string fb_link { get; set; }
        public string li_link { get; set; }
        public string tw_link { get; set; }
        public string ko_link { get; set; }

        /// <summary>
        /// Defaults to 0, which cannot be told apart from a real code of 0.
        /// </summary>
        public int Old_Emp_Code { get; set; }

        public DateTime? MLstPassDt { get { return mLstPassDt; } set { mLstPassDt = value; } }
        public String EmpStatus { get { return mEmpStatus; } set { mEmpStatus = value; } }
        public String EmpType { get { return mEmp_Type; } set { mEmp_Type = value; } }
        public String NickName { get { return mNickName; } set { mNickName = value; } }

        #endregion


        #region Property Employee Details
        /// <summary>
        /// mEmpName and mEmpTCode have no initialiser and start null, while EmpCode starts at 0.
        /// </summary>
        protected String mEmpName;
        public String EmpName { get { return mEmpName; } set { mEmpName = value; } }
        protected int mEmpCode;
        public int EmpCode { get { return mEmpCode; } set { mEmpCode = value; } }
        protected String mEmpTCode;
        public String EmpTCode { get { return mEmpTCode; } set { mEmpTCode = value; } }


        /// <summary>
        /// Address lines all start as "", so concatenating the four lines never meets a null unless
        /// a caller assigns one.
        /// </summary>
        protected String mlocadd1 = "";
        public String LocAdd1 { get { return mlocadd1; } set { mlocadd1 = value; } }

        protected String mlocadd2 = "";
        public String LocAdd2 { get { return mlocadd2; } set { mlocadd2 = value; } }

        protected String mlocadd3 = "";
        public String LocAdd3 { get { return mlocadd3; } set { mlocadd3 = value; } }
        protected String mlocadd4 = "";
        public String LocAdd4 { get { return mlocadd4; } set { mlocadd4 = value; } }

        protected String mperadd1 = "";
        public String PerAdd1 { get { return mperadd1; } set { mperadd1 = value; } }
        protected String mperadd2 = "";
        public String PerAdd2 { get { return mperadd2; } set { mperadd2 = value; } }
        protected String mperadd3 = "";
        public String PerAdd3 { get { return mperadd3; } set { mperadd3 = value; } }
        protected String mperadd4 = "";
        public String PerAdd4 { get { return mperadd4; } set { mperadd4 = value; } }

        /// <summary>
        /// DoBirth reads and writes the field af; like the other dates here it is nullable, and
        /// null means no date was recorded.
        /// </summary>
        protected DateTime? af;
        public DateTime? DoBirth { get { return af; } set { af = value; } }
        protected DateTime? mdojoin;
        public DateTime? DoJoin { get { return mdojoin; } set { mdojoin = value; } }
        protected DateTime? mdoleft;
        public DateTime? DoLeft { get { return mdoleft; } set { mdoleft = value; } }

        protected DateTime? mdate_cm;
        public DateTime? ConfirmDate { get { return mdate_cm; } set { mdate_cm = value; } }

        protected DateTime? mProbDate;
        public DateTime? ProbDate { get { return mProbDate; } set { mProbDate = value; } }
        protected DateTime? mdoResign;
        public DateTime? ResignDate { get { return mdoResign; } set { mdoResign = value; } }
        protected DateTime? mdoResignOffer;
        public DateTime? ResignOfferDate { get { return mdoResignOffer; } set { mdoResignOffer = value; } }
        /// <summary>
        /// Protected property over a private field, so only this class and derived types can read
        /// or change the settlement date.
        /// </summary>
        private DateTime? mPfSettledate;
        protected DateTime? PfSettleDate { get { return mPfSettledate; } set { mPfSettledate = value; } }


        /// <summary>
        /// Sex and MaritalStatus are free text with no check on allowed values.
        /// </summary>
        protected String msex = "";
        public String Sex { get { return msex; } set { msex = value; } }

        protected String mmaritalstatus = "";
        public String MaritalStatus { get { return mmaritalstatus; } set { mmaritalstatus = value; } }

        /// <summary>
        /// Each id is nullable and starts null, meaning not assigned; it is stored apart from its
        /// matching name property, so setting DesigId leaves DesigName unchanged and callers must
        /// keep both in step.
        /// </summary>
        protected Int32? mDesigId = null;
        public Int32? DesigId { get { return mDesigId; } set { mDesigId = value; } }

        protected Int32? mDivisionId = null;
        public Int32? DivisionId { get { return mDivisionId; } set { mDivisionId = value; } }

        protected Int32? mCategoryId = null;
        public Int32? CategoryId { get { return mCategoryId; } set { mCategoryId = value; } }

        protected Int32? mGroupId = null;
        public Int32? GroupId { get { return mGroupId; } set { mGroupId = value; } }

        protected Int32? mUnitId = null;
        public Int32? UnitId { get { return mUnitId; } set { mUnitId = value; } }

        protected Int32? mBankID = null;
        public Int32? BankID { get { return mBankID; } set { mBankID = value; } }

        /// <summary>
        /// The name fields have no initialiser and start null, unlike the "" defaults of the
        /// statutory numbers further down.
        /// </summary>
        protected String mGrade;
        public String Grade { get { return mGrade; } set { mGrade = value; } }

        protected String mBranch;
        public String Branch { get { return mBranch; } set { mBranch = value; } }

        protected String mDept;
        public String Dept { get { return mDept; } set { mDept = value; } }

        protected String mDesigName;
        public String DesigName { get { return mDesigName; } set { mDesigName = value; } }

        protected String mDivisionName;
        public String DivisionName { get { return mDivisionName; } set { mDivisionName = value; } }

        protected String mCategoryName;
        public String CategoryName { get { return mCategoryName; } set { mCategoryName = value; } }

        protected String mGroupName;
        public String GroupName { get { return mGroupName; } set { mGroupName = value; } }

        protected String mUnitName;
        public String UnitName { get { return mUnitName; } set { mUnitName = value; } }

        protected String mBankName;
        public String BankName { get { return mBankName; } set { mBankName = value; } }

        /// <summary>
        /// These statutory numbers are plain strings starting as ""; any format is accepted.
        /// </summary>
        protected String mptno = "";
        public String PtNo { get { return mptno; } set { mptno = value; } }

        protected String mpfno = "";
        public String PfNo { get { return mpfno; } set { mpfno = value; } }

        protected String mFPFno = "";
        public String FPFno { get { return mFPFno; } set { mFPFno = value; } }

        protected String mpanno = "";
        public String PanNo { get { return mpanno; } set { mpanno = value; } }

        protected String mesicno = "";
        public String EsicNo { get { return mesicno; } set { mesicno = value; } }

        /// <summary>
        /// The same nullable-id pattern: null until a caller assigns a grade, branch or department.
        /// </summary>
        protected Int32? mGradeId = null;
        public Int32? GradeId { get { return mGradeId; } set { mGradeId = value; } }
        protected Int32? mBranchId = null;
        public Int32? BranchId { get { return mBranchId; } set { mBranchId = value; } }
        protected Int32? mDeptId = null;
        public Int32? DeptId { get { return mDeptId; } set { mDeptId = value; } }

        /// <summary>
        /// TicketNo is a non-nullable int that starts at 0.
        /// </summary>
        protected int mticketno;
        public int TicketNo { get { return mticketno; } set { mticketno = value; } }

        /// <summary>
        /// PFNew and ESICNew start at 0, not null, so HasValue is true from construction in the
        /// same way as CardPunch.
        /// </summary>
        private long? mPFNew = 0;
        public long? PFNew { get { return mPFNew; } set { mPFNew = value; } }
        private long? mESICNew = 0;
        public long? ESICNew { get { return mESICNew; } set { mESICNew = value; } }
        #endregion

        #region Propert Employee Present Details
        protected String mfathername = "";
        public String FatherName { get { return mfathername; } set { mfathername = value; } }
        protected String mtelno = "";
        public String TelNo { get { return mtelno; } set { mtelno = value; } }

        protected String mpertel = "";
        public String PerTel { get { return mpertel; } set { mpertel = value; } }

        /// <summary>
        /// Password is stored and returned exactly as assigned; nothing in this class transforms
        /// it.
        /// </summary>
        protected String mpassword = "";
        public String Password { get { return mpassword; } set { mpassword = value; } }

        /// <summary>
        /// moff_tel and mext_no have no initialiser and start null, unlike the neighbouring contact
        /// fields that default to "".
        /// </summary>
        protected String moff_tel;
        public String OffTelNo { get { return moff_tel; } set { moff_tel = value; } }

        protected String mext_no;
        public String ExtNo { get { return mext_no; } set { mext_no = value; } }

        protected String mmob_tel = "";
        public String Mobile { get { return mmob_tel; } set { mmob_tel = value; } }

        protected String mEmail = "";
        public String EmailAdd { get { return mEmail; } set { mEmail = value; } }

        protected String mAltEmailID = "";
        public String AltEmailId { get { return mAltEmailID; } set { mAltEmailID = value; } }

        /// <summary>
        /// These three backing fields are declared ahead of their properties; declaration order has
        /// no effect, and all three start as "".
        /// </summary>
        protected String mNameTitle = "";
        protected String mPaymentMode = "";
        protected String mBankAccNo = "";

        public String PaymentMode { set { mPaymentMode = value; } get { return mPaymentMode; } }
        public String NameTitle { get { return mNameTitle; } set { mNameTitle = value; } }
        public String BankAccNo { get { return mBankAccNo; } set { mBankAccNo = value; } }


        /// <summary>
        /// Counts default to 0 and the boolean flags to false, so a fresh record reads as no
        /// children and no special category.
        /// </summary>
        private int mNoOfChild = 0;
        public int NoOfChild { get { return mNoOfChild; } set { mNoOfChild = value; } }
        private bool mWoman = false;
        public bool Woman { get { return mWoman; } set { mWoman = value; } }


        /// <summary>
        /// SeniorCitizen and SuperSeniorCitizen are separate flags; nothing here stops both being
        /// true at once.
        /// </summary>
        private bool mSeniorCitizen = false;
        public bool SeniorCitizen { get { return mSeniorCitizen; } set { mSeniorCitizen = value; } }
        private bool mSuperSeniorCitizen = false;
        public bool SuperSeniorCitizen { get { return mSuperSeniorCitizen; } set { mSuperSeniorCitizen = value; } }
        /// <summary>
        /// These flags are strings defaulting to "", and no setter restricts the values they
        /// accept.
        /// </summary>
        protected String mpfflag = "";
        public String PFflag { get { return mpfflag; } set { mpfflag = value; } }
        private string madd80d = "";
        public string Add80d { get { return madd80d; } set { madd80d = value; } }
        private string madd80d1 = "";
        public string Add80d1 { get { return madd80d1; } set { madd80d1 = value; } }
        private string mAdd80DSSR = "";
        public string Add80DSSR { get { return mAdd80DSSR; } set { mAdd80DSSR = value; } }
        private string madd80dd = "";
        public string Add80dd { get { return madd80dd; } set { madd80dd = value; } }
        private string mNRIFlag = "";
        public string NRIFlag { get { return mNRIFlag; } set { mNRIFlag = value; } }
        private string mMonth_Daily = "";
        public string Month_Daily { get { return mMonth_Daily; } set { mMonth_Daily = value; } }
        private bool mHandicap = false;
        public bool Handicap { get { return mHandicap; } set { mHandicap = value; } }

        /// <summary>
        /// PTFlag and ESICFlag follow the same free-string pattern as PFflag.
        /// </summary>
        private string mptflag = "";
        public string PTFlag { get { return mptflag; } set { mptflag = value; } }

        private string mesicflag = "";
        public string ESICFlag { get { return mesicflag; } set { mesicflag = value; } }
        #endregion
        /// <summary>
        /// Starts as "" and is the value the parameterless constructor hands to the factory;
        /// setting Provider later does not rebuild objDB.
        /// </summary>
        protected String mProvider = "";
        public string Provider { set { mProvider = value; } get { return mProvider; } }

        /// <summary>
        /// Auto-property, so it starts null.
        /// </summary>
        public string SysUserName { get; set; }

        #region for detail company Add
        /// <summary>
        /// Byte auto-properties default to 0; each holds whatever value a caller assigns.
        /// </summary>
        public byte TaxRegime_2021 { get; set; }
        public byte TaxRegime_2122 { get; set; }
        public byte TaxRegime_2223 { get; set; }
        public byte TaxRegime_2324 { get; set; }
        public byte SpouseSrCitizen { get; set; }
        public byte TaxRegime_2425 { get; set; }
        public byte TaxRegime_2526 { get; set; }
        /// <summary>
        /// WebUserGroupIds and the company address lines are auto-properties, so they start null
        /// rather than "".
        /// </summary>
        public string WebUserGroupIds { get; set; }
        public string Company_Add1 { get; set; }
        public string Company_add2 { get; set; }
        public string Company_add3 { get; set; }
        public string Company_PinCode { get; set; }
        #endregion
        /// <summary>
        /// Private and assigned only in the constructors, so the provider used at construction
        /// fixes which factory result this instance uses.
        /// </summary>
        private PelriZa.Interface.IDatabase objDB = null;

        /// <summary>
        /// The parameter shares the field's name, so this.mProvider is needed to reach the field;
        /// it must be stored before CreateFactory runs because the call reads the field, not the
        /// parameter.
        /// </summary>
        public EmpInfo(string mProvider)
        {
            this.mProvider = mProvider;
            objDB = PelriZa.Factory.GalroNor.CreateFactory(this.mProvider);
        }

        /// <summary>
        /// Field initialisers run before the constructor body, so mProvider is still "" when passed
        /// to CreateFactory here.
        /// </summary>
        public EmpInfo()
        {
            objDB = PelriZa.Factory.GalroNor.CreateFactory(mProvider);
        }
    }
}
