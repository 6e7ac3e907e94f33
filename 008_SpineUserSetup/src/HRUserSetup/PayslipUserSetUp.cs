/*
 * Holds the settings state of PayslipUserSetUp: private fields with their initial values, the
 * public properties over some of them, and the constructor that picks the database connection.
 * Each backing field starts at the value shown and keeps it until something assigns it, so these
 * initializers are what callers read when no setting has been loaded. Auto-properties start at
 * null, 0 or false instead. The constructor reads the provider name from the current web session
 * and asks the factory for objDB, which getWebDataFilter queries through.
 */
using System;
using System.Web;
using System.Data;
using System.Web.UI;
using System.Data.SqlClient;
using WebConnection;
using TorriTix;
using Microsoft.VisualBasic;
using PelriZa.Interface;

namespace HRUserSetup
{
    public partial class PayslipUserSetUp
    {
        /// <summary>
        /// Payslip layout fields mostly start as "". The few that carry text, such as mbranch with
        /// "Branch", hold a label instead of an empty value.
        /// </summary>
        string maddress = "";
        /// <summary>
        /// Public, and assigned in the shown code only inside the readers' catch blocks, never
        /// cleared. A caller checking it after one call therefore still sees any exception left
        /// from an earlier call unless it resets the field itself.
        /// </summary>
        public System.Exception ex = null;
        string maddresstype = "";
        string madnumber = "";
        string mauthorizedperson = "";
        string mballeave = "";
        string mballoan = "";
        string mbasic = "";
        /// <summary>
        /// "Branch", "Category", "Dept", "Division", "Grade" and "Group" are the starting texts of
        /// these fields, while their display counterparts, such as mcategorydisp, start empty.
        /// </summary>
        string mbranch = "Branch";
        string mcategory = "Category";
        string mcategorydisp = "";
        string mchqno = "";
        string mcompanylogo = "";
        string mcompanyname = "";
        string mcompfont = "";
        string mcompline = "";
        string mcounterfoil = "";
        string mcumulativeamt = "";
        string mdayspaidskip = "";
        string mdeductionhead = "";
        string mdepartment = "Dept";
        string mdesigdisp = "";
        string mdivision = "Division";
        string mdoj = "";
        string mearninghead = "";
        string mempaddress = "";
        string mesicno = "";
        string mgrade = "Grade";
        string mgradedisp = "";
        string mgrossamt = "";
        string mgroup = "Group";
        string mgroupdisp = "";
        string mheadline = "";
        /// <summary>
        /// "Late Hours" here, and "OT Hours" below, are starting captions rather than values.
        /// </summary>
        string mlatehours = "Late Hours";
        string mleaveeli = "";
        string mloansummary = "";
        string mloantypename = "";
        string mlogo1 = "";
        string mlogo2 = "";
        string mnetpay = "";
        string mnumtowords = "";
        string motherleave = "";
        string mothours = "OT Hours";
        string mpanno = "";
        string mpayprintorder = "";
        string mpayslipformat = "";
        string mpfno = "";
        string mplogo1 = "";
        string mplogo2 = "";
        string mprinter = "";
        string mshift = "";
        string mshift1 = "";
        string mshift2 = "";
        string mskipdept = "";
        string mskipdivision = "";
        string mstandardnotes = "";
        string mtaxdetails = "";
        /// <summary>
        /// mtopbasic starts with the caption "Basic", while mtopbasicval next to it starts empty.
        /// </summary>
        string mtopbasic = "Basic";
        string mtopbasicval = "";
        string munitname = "Unit Name";
        string munitnamedisp = "";
        string mv15 = "";
        /// <summary>
        /// These print flags are kept as the strings "0" or "1", not as numbers, and all three
        /// start at "0".
        /// </summary>
        string mSkipPayslipNo = "0";
        string mPrintFPFNo = "0";
        string mPrintUanNo = "0";
        /// <summary>
        /// The web payslip switches are bytes. The supplementary, arrears and FNF ones start at 1,
        /// and the combine-amount switch starts at 0.
        /// </summary>
        byte mWebAddSupplimen = 1;
        byte mWebAddArrears = 1;
        byte mWebAddFNF = 1;
        byte mWebCombineAmt = 0;
        /// <summary>
        /// Filled once by the constructor from the session's Provider entry, then passed to the
        /// database factory.
        /// </summary>
        string mProvider = "";
        string mDayWork = "";
        string mDayWorkCal = "";
        string mOverTime = "";
        string mWeeklyOffHrsOT = "";
        string mDayOT = "";
        string mOtApprov = "";
        string mInOtApprov = "";
        string mOutOtApprov = "";

        /// <summary>
        /// The late-OT pair starts empty, like the other attendance strings around it.
        /// </summary>
        string mLateOT = "";
        string mLateOTGrace = "";

        string mDayLate = "";
        string mLateMarkCal = "";
        string mLateMark = "";
        string mSwapping = "";
        string mDayAbsentNo = "";
        string mLateMarkNo = "";
        string mbetweenwoph = "";
        string mMinAsLatemark = "";
        /// <summary>
        /// A double starting at 0 and the only numeric field in this attendance group; the other
        /// fields are strings starting empty, except mWebDailyAtten at "0".
        /// </summary>
        double mGraceLateMarkNo = 0;
        string mWebDailyAtten = "0";

        string mMailApproverLeave = "";
        string mMailEmployeeLeave = "";
        string mSMSApproverLeave = "";
        string mSMSEmployeeLeave = "";
        string mSMSSender = "";
        string mSMSUserId = "";
        string mSMSPassword = "";
        string mSMSUrl = "";
        string mMailUrl = "";
        string mRejectSLAfterPL = "";
        string mCheckLeaveBeforeDays = "";
        string mRestrictSLInFuture = "";
        string mExcludeProcessLeave = "";
        string mLeaveNote = "";
        /// <summary>
        /// mSLHalfMode, mHideCOPlus and mDisableHalfDayLeave start at "0", while the leave mail,
        /// SMS and note fields around them start empty.
        /// </summary>
        string mSLHalfMode = "0";
        string mHideCOPlus = "0";
        string mDisableHalfDayLeave = "0";
        string mstrCOPlusAppType = "";
        string mLeaveEmailApprove = "";
        string mLeaveRevokeMail = "";
        string mODNote = "";
        string mCOPlusNote = "";
        string mSendLeaveBalanceToApprover = "";
        string mDisableforTypeHalfDayLeave = "";

        #region "Add Minimum Days"
        /// <summary>
        /// The minimum-days flags use "N"/"Y" strings and all start at "N".
        /// </summary>
        string mHalfDayOnAlternateShift = "N";
        string mProcessDtForPastDays = "N";
        string mLeaveOnResign = "N";
        string mLeaveAppOnWeekOff_PaidHoliday = "N";
        string mRestrictODforHalfDay = "N";
        string mRestrictLWP = "N";
        string mLeaveCancelAutoApprove = "N";
        #endregion 

        #region "Flexi Holiday"
        /// <summary>
        /// Starts empty, like the reimbursement and travel desk notes that follow.
        /// </summary>
        string mFlexiBasketNote = "";
        #endregion

        #region "Reimbursement"
        string mReimNote = "";
        #endregion

        #region "Travel Desk"
        string mTravelDeskNote = "";
        string mTravelExpenseNote = "";
        #endregion

        #region "HRMS"
        /// <summary>
        /// mTaxProjectionNotes, mOffenceAmt and mAchievementAmt back the properties of the same
        /// names further down, so those properties return "" until assigned.
        /// </summary>
        string mTaxProjectionNotes = "";
        string mOffenceAmt = "";
        string mAchievementAmt = "";
        /// <summary>
        /// A day count held as a double starting at 0, unlike the string notes and amounts in its
        /// group.
        /// </summary>
        double mSLAttachmentReqDays = 0;
        #endregion

        #region "New Declaration Window Notes"
        /// <summary>
        /// The database object getWebDataFilter passes its query to. It is null until the
        /// constructor assigns the factory's result.
        /// </summary>
        private PelriZa.Interface.IDatabase objDB = null;
        #endregion

        #region "Attendece Properties"
        #region "Team Leave Approval"
        /// <summary>
        /// The team leave approval flags all start at "N".
        /// </summary>
        string mTeamMemberAsFirstLeaveAppr = "N";
        string mSendEmailToTeamMemOnLeaveReq = "N";
        string mSendEmailToEmpOnLeaveRejByTeam = "N";
        #endregion
        #endregion

        #region "New Joinee"
        string mIncludePFinCTC = "";
        string mIncludeESICinCTC = "";
        string mIncludePTinCTC = "";
        string mExculdeDedinCTC = "";
        /// <summary>
        /// The birthday reminder counts and mExpDateRemindBefore are ints starting at 0.
        /// </summary>
        int mBirthdayRemBeforeDay = 0;
        int mBirthdayRemAfterDay = 0;
        int mExpDateRemindBefore = 0;

        /// <summary>
        /// Starts with the folder name "UserData" rather than empty.
        /// </summary>
        string mMapDocPath = "UserData";
        string mClientLogo = "";
        string mShowCompanyNameInCTC = "";
        string mShowCompanyAddressInCTC = "";
        string mPrintHeaderInCTC = "";
        string mPrintFooterInCTC = "";
        string mHeaderValForPrint = "";
        string mFooterValForPrint = "";
        string mShowComapanyLogoInCTC = "";
        string mDisplayNote = "";
        /// <summary>
        /// Starts at "N", while the CTC print and display settings around it start empty.
        /// </summary>
        string mHideMnthAmtfromCTC = "N";
        string mAdminEmailAdd = "";
        string mPayUserEmailAdd = "";
        string mLDAPPath = "";
        string mLDAPDomain = "";

        #endregion

        #region "HRMS Implementation"
        /// <summary>
        /// Kept as the string "0", not a number.
        /// </summary>
        string mWebPaySlipFormat = "0";
        #endregion

        #region "Chat Bot"
        /// <summary>
        /// An auto-property with no backing field, so it starts as null.
        /// </summary>
        public string ChatBotMessage
        {
            get;
            set;
        }
        #endregion

        #region "Code Of Conduct / COC HRMSPro Payroll"
        /// <summary>
        /// Each profile section has a hide flag here and a mandatory flag in the next region, and
        /// all of them start at "N".
        /// </summary>
        string mCodeOfConduct = "N";
        string mPersonal_COCHide = "N";
        string mContact_COCHide = "N";
        string mImmigration_COCHide = "N";
        string mDriving_COCHide = "N";
        string mFamily_COCHide = "N";
        string mNominee_COCHide = "N";
        string mSkills_COCHide = "N";
        string mLanguages_COCHide = "N";
        string mMyDocuments_COCHide = "N";
        #endregion "Code Of Conduct / COC HRMSPro Payroll"

        #region "Incrementstion History Report"
        /// <summary>
        /// A double starting at 0, beside a column name starting as string.Empty and
        /// mIncHisRptAvoidPayTimeEntry starting at "Y".
        /// </summary>
        double mIncHisRptAvoidDiff = 0;
        string mIncHisRptMonthlyCTCCol = string.Empty;
        string mIncHisRptAvoidPayTimeEntry = "Y";
        string mPersonal_COCMandatory = "N";
        string mContact_COCMandatory = "N";
        string mImmigration_COCMandatory = "N";
        string mDriving_COCMandatory = "N";
        string mFamily_COCMandatory = "N";
        string mNominee_COCMandatory = "N";
        string mSkills_COCMandatory = "N";
        string mLanguages_COCMandatory = "N";
        string mMyDocuments_COCMandatory = "N";
        #endregion "Incrementstion History Report"

        #region "Web Invest Declaration"
        /// <summary>
        /// The investment declaration mail, SMS and restriction flags all start at "N".
        /// </summary>
        string mEmailToPayInvSheet = "N";
        string mSMSToPayInvSheet = "N";
        string mDontAllowInvMade = "N";
        #endregion

        /// <summary>
        /// Reads and writes mReimNote, so it returns "" until assigned. The auto-properties next to
        /// it return null instead.
        /// </summary>
        public string ReimNote
        {
            get
            {
                return mReimNote;
            }
            set
            {
                mReimNote = value;
            }
        }
        /// <summary>
        /// ReimFooterNote and ReqDeskNote have no initializer and return null until set, unlike
        /// ReimNote above.
        /// </summary>
        public string ReimFooterNote { get; set; }
        public string ReqDeskNote { get; set; }
        /// <summary>
        /// Backed by mTravelDeskNote, so it starts as "".
        /// </summary>
        public string TravelDeskNote
        {
            get
            {
                return mTravelDeskNote;
            }
            set
            {
                mTravelDeskNote = value;
            }
        }
        /// <summary>
        /// Backed by mTravelExpenseNote, so it starts as "".
        /// </summary>
        public string TravelExpenseNote
        {
            get
            {
                return mTravelExpenseNote;
            }
            set
            {
                mTravelExpenseNote = value;
            }
        }
        /// <summary>
        /// Backed by mTaxProjectionNotes, so it starts as "" rather than null.
        /// </summary>
        public string TaxProjectionNotes
        {
            get
            {
                return mTaxProjectionNotes;
            }
            set
            {
                mTaxProjectionNotes = value;
            }
        }
        /// <summary>
        /// OffenceAmt and AchievementAmt are strings starting as "", so any amount in them has to
        /// be parsed by the code that uses it.
        /// </summary>
        public string OffenceAmt
        {
            get
            {
                return mOffenceAmt;
            }
            set
            {
                mOffenceAmt = value;
            }
        }
        public string AchievementAmt
        {
            get
            {
                return mAchievementAmt;
            }
            set
            {
                mAchievementAmt = value;
            }
        }
        /// <summary>
        /// Backed by mShowConfEmpInfotoApprover, which is declared further down and starts as "".
        /// </summary>
        public string ShowConfEmpInfotoApprover
        {
            get
            {
                return mShowConfEmpInfotoApprover;
            }
            set
            {
                mShowConfEmpInfotoApprover = value;
            }
        }
        /// <summary>
        /// Backed by mSendMailToAllMngrOnConfimation, which also starts as "".
        /// </summary>
        public string SendMailToAllMngrOnConfimation
        {
            get
            {
                return mSendMailToAllMngrOnConfimation;
            }
            set
            {
                mSendMailToAllMngrOnConfimation = value;
            }
        }
        /// <summary>
        /// The notification and alert settings from here on are plain auto-properties, each null
        /// until assigned.
        /// </summary>
        public string AddNotiNewEmp { get; set; }
        public string AlertEmail1 { get; set; }
        public string AlertEmail2 { get; set; }
        public string AlertEmail3 { get; set; }
        public string AlertEmail4 { get; set; }
        public string AlertEmail5 { get; set; }
        public string AlertEmail6 { get; set; }
        public string AutoDisableWebLogin { get; set; }
        public string AutoEnableWebLogin { get; set; }
        public string UpdateLeaveFromWeb { get; set; }
        public string WebSetting_WebDailyAtten { get; set; }
        /// <summary>
        /// A string auto-property starting as null, while the two properties after it are bools
        /// starting at false.
        /// </summary>
        public string WebMadeOrDec
        {
            get;
            set;
        }
        public bool WebProjectionType
        {
            get;
            set;
        }
        public bool WebReimType
        {
            get;
            set;
        }
        /// <summary>
        /// The reimbursement mail, SMS, attachment and revoke settings are string auto-properties
        /// that start as null.
        /// </summary>
        public string EmailToApprReim { 
            get; 
            set; 
        }
        public string EmailToEmpReim
        {
            get;
            set;
        }
        public string SMSToApprReim
        {
            get;
            set;
        }
        public string SMSToEmpReim
        {
            get;
            set;
        }
        public string AttachmentMandatoryReim
        {
            get;
            set;
        }
        public string RevokeEmailReim
        {
            get;
            set;
        }
        public string DisplayReimQAS
        {
            get;
            set;
        }
        /// <summary>
        /// The travel request mail, SMS and questionnaire settings likewise start as null.
        /// </summary>
        public string EmailToApprTR
        {
            get;
            set;
        }
        public string EmailToEmpTR
        {
            get;
            set;
        }
        public string SMSToApprTR
        {
            get;
            set;
        }
        public string SMSToEmpTR
        {
            get;
            set;
        }
        public string EmailToApprOnRevokeTR
        {
            get;
            set;
        }
        public string AllQASMantdatoryToTR
        {
            get;
            set;
        }
        public string AllPreQASMantdatoryToTR
        {
            get;
            set;
        }
        /// <summary>
        /// The training, appraisal target and query desk settings are auto-properties that start as
        /// null.
        /// </summary>
        public string SendEmailToHRonHodTraining { get; set; }
        public string SendRelearnTrnSMSToEmp { get; set; }
        public string SendRelearnTrnSMSToHR { get; set; }
        public string SendRelearnTrnMailToEmp { get; set; }
        public string SendRelearnTrnMailToHR { get; set; }
        public string EmailApprAppraisalTarg { get; set; }
        public string EmailEmpAppraisalTarg { get; set; }
        public string SMSApprAppraisalTarg { get; set; }
        public string SMSEmpAppraisalTarg { get; set; }
        public string EmailToApprQryDesk { get; set; }
        public string EmailToEmpQryDesk { get; set; }
        public string SMSToApprQryDesk { get; set; }
        public string SMSToEmpQryDesk { get; set; }
        /// <summary>
        /// The DayBefore settings are kept as strings, so a day count must be parsed by the code
        /// that uses them, and they are null when never assigned.
        /// </summary>
        public string RetiringEmailDayBefore { get; set; }
        public string RetiringEmailHR { get; set; }
        public string RetiringEmailEmp { get; set; }
        public string ConfirmEmailDayBefore { get; set; }
        public string ConfirmEmailHR { get; set; }
        public string ConfirmEmailEmp { get; set; }
        public string RestrictGeneralHR { get; set; }
        public string RestrictGeneralHRIds { get; set; }
        /// <summary>
        /// Returns mConfirmEmailHOD, which starts at "N". The HR and employee confirmation settings
        /// above are auto-properties that start as null, so the three differ before anything is
        /// loaded.
        /// </summary>
        public string ConfirmEmailHOD
        {
            get
            {
                return mConfirmEmailHOD;
            }
            set
            {
                mConfirmEmailHOD = value;
            }
        }
        /// <summary>
        /// The document-expiry reminder settings from here on are null until set.
        /// </summary>
        public string AssetsDueEmailDayBefore { get; set; }
        public string PassportEmailDayBefore { get; set; }
        public string PassportEmailHR { get; set; }
        public string PassportEmailEmp { get; set; }
        public string DriveLicEmailDayBefore { get; set; }
        public string DriveLicEmailHR { get; set; }
        public string DriveLicEmailEmp { get; set; }
        public string QIDLicEmailDayBefore { get; set; }
        public string QIDLicEmailHR { get; set; }
        public string QIDLicEmailEmp { get; set; }
        public string IqamaEmailDayBefore { get; set; }
        public string IqamaEmailHR { get; set; }
        public string IqamaEmailEmp { get; set; }
        public string AramcoIdEmailDayBefore { get; set; }
        public string AramcoIdEmailHR { get; set; }
        public string AramcoIdEmailEmp { get; set; }
        public string AramcoCarStickerEmailDayBefore { get; set; }
        public string AramcoCarStickerEmailHR { get; set; }
        public string AramcoCarStickerEmailEmp { get; set; }
        public string VisaEmailDayBefore { get; set; }
        public string VisaEmailHR { get; set; }
        public string VisaEmailEmp { get; set; }
        public string PolicyEmailDayBefore { get; set; }
        public string PolicyEmailHR { get; set; }
        public string PolicyEmailEmp { get; set; }
        public string AddedEmpEmailHR { get; set; }
        public string FNFEmpEmailHR { get; set; }
        public string ExitClearanceNotificationEmailDayBefore { get; set; }
        public string ExitClearanceNotificationEmailHOD { get; set; }
        public string OnBoardMailSettingsEmailDayBefore { get; set; }
        public string OnBoardMailSettingsEmailHR { get; set; }
        public string OnBoardMailSettingsEmailEMP { get; set; }
        /// <summary>
        /// Returns mExitClearanceNotificationEmailEMP, which starts at "N", while
        /// ExitClearanceNotificationEmailHOD above is an auto-property that starts as null.
        /// </summary>
        public string ExitClearanceNotificationEmailEMP
        {
            get
            {
                return mExitClearanceNotificationEmailEMP;
            }
            set
            {
                mExitClearanceNotificationEmailEMP = value;
            }
        }
        public string BdayAniversaryEmailDayBefore { get; set; }
        public string EmployeeTrainingEmailDayBefore { get; set; }
        /// <summary>
        /// Backed by mNoOfDaysABSMailHOD, which starts at 1, so callers get 1 and not 0 when
        /// nothing has been set.
        /// </summary>
        public int NoOfDaysABSMailHOD
        {
            get
            {
                return mNoOfDaysABSMailHOD;
            }
            set
            {
                mNoOfDaysABSMailHOD = value;
            }
        }
        /// <summary>
        /// Backed by mNoOfDaysCOplusExpiry, so it reads 7 until assigned.
        /// </summary>
        public int NoOfDaysCOplusExpiry
        {
            get
            {
                return mNoOfDaysCOplusExpiry;
            }
            set
            {
                mNoOfDaysCOplusExpiry = value;
            }
        }
        public string SendMailEmpMarkedABSToHOD { get; set; }
        public string SendMailEmpMarkedABSToHR { get; set; }
        /// <summary>
        /// Backed by mNoOfDaysEmpMarkedABSToHOD, which starts at 0; the HR count below also starts
        /// at 0.
        /// </summary>
        public int NoOfDaysEmpMarkedABSToHOD
        {
            get
            {
                return mNoOfDaysEmpMarkedABSToHOD;
            }
            set
            {
                mNoOfDaysEmpMarkedABSToHOD = value;
            }
        }
        public int NoOfDaysEmpMarkedABSToHR
        {
            get
            {
                return mNoOfDaysEmpMarkedABSToHR;
            }
            set
            {
                mNoOfDaysEmpMarkedABSToHR = value;
            }
        }
        /// <summary>
        /// The daily and yesterday summary mail settings are auto-properties that start as null.
        /// </summary>
        public string DialyPendingAppsMailHOD { get; set; }
        public string AppMovementMailEmp { get; set; }
        public string FinalAppMailHOD { get; set; }
        public string YesterdayMadeAppsMailHR { get; set; }
        public string YesterdayApprovedAppsMailHR { get; set; }
        public string YesterdayABSMailHOD { get; set; }
        public string COplusExpiryMailEmp { get; set; }
        /// <summary>
        /// Backed by mSendEmailtoHRAttenAPI, which starts at "N". mSendEmailtoHRReCalculateAPI,
        /// declared next to it, has no property here.
        /// </summary>
        public string SendEmailtoHRAttenAPI
        {
            get
            {
                return mSendEmailtoHRAttenAPI;
            }
            set
            {
                mSendEmailtoHRAttenAPI = value;
            }
        }
        /// <summary>
        /// Kept as the string "0", not an int.
        /// </summary>
        string mSwipeReqDays = "0";
        /// <summary>
        /// The attendance options from here are string auto-properties that start as null.
        /// </summary>
        public string Atten_BetweenWOPH { get; set; }
        public string Atten_BetweenWOPHtoABS { get; set; }
        public string Atten_BetweenWOPHtoAll { get; set; }
        public string Atten_ConsiderEarlyHrsNOT { get; set; }
        public string Atten_GenerateDayInstance { get; set; }
        public string Atten_HalfOfMaxLateMark { get; set; }
        public string Atten_ShowMemoTimeOnly { get; set; }
        public string Atten_PassWord { get; set; }
        public string Atten_SingleSwipeLateMark { get; set; }
        public string Atten_CalcEffectiveTotHrs { get; set; }
        public string DisableSandwichRuleForHalfDay { get; set; }
        /// <summary>
        /// The flexi holiday column and mail/SMS settings also start as null.
        /// </summary>
        public string FlexiBasketColumn { get; set; }
        public string FlexiFillEmailEmp { get; set; }
        public string FlexiEmailAppr { get; set; }
        public string FlexiSMSAppr { get; set; }
        public string FlexiEmailEmp { get; set; }
        public string FlexiSMSEmp { get; set; }
        /// <summary>
        /// Both investment declaration mail switches return backing fields that start at "N".
        /// </summary>
        public string SendMailOnInvDecAccept
        {
            get
            {
                return mSendMailOnInvDecAccept;
            }
            set
            {
                mSendMailOnInvDecAccept = value;
            }
        }
        public string SendMailOninvDecReject
        {
            get
            {
                return mSendMailOninvDecReject;
            }
            set
            {
                mSendMailOninvDecReject = value;
            }
        }
        /// <summary>
        /// Backed by mHideSectionwhileAddingDec, which starts at "N"; the options property below
        /// returns "" until set.
        /// </summary>
        public string HideSectionwhileAddingDec
        {
            get
            {
                return mHideSectionwhileAddingDec;
            }
            set
            {
                mHideSectionwhileAddingDec = value;
            }
        }
        /// <summary>
        /// The allowance, tax regime and Form 16 display settings are auto-properties that start as
        /// null.
        /// </summary>
        public string ExmpAmt_Allowance { get; set; }
        public string EmpTaxRegime { get; set; }
        public string ShowDigiSignedForm16B { get; set; }
        public string HideSectionwhileAddDec_Options
        {
            get
            {
                return mHideSectionwhileAddDec_Options;
            }
            set
            {
                mHideSectionwhileAddDec_Options = value;
            }
        }
        /// <summary>
        /// COAdjDays and LeaveLapseDays are int auto-properties starting at 0, and PrintAadhar and
        /// PrintAadharNo are bytes starting at 0.
        /// </summary>
        public string EnchLeaveTypes { get; set; }
        public string AllowLeaveType_Notice { get; set; }
        public int COAdjDays { get; set; }
        public int LeaveLapseDays { get; set; }
        public string AadharMaster { get; set; }
        public byte PrintAadhar { get; set; }
        public byte PrintAadharNo { get; set; }
        public string AllowPastShiftChangeReq { get; set; }
        /// <summary>
        /// Despite the m prefix, these are public auto-properties. FillUserSetup assigns
        /// mAddDeductionHPLoss from the madddeductionhploss row, and the int ones start at 0.
        /// </summary>
        public string mAddDeductionHPLoss { get; set; }
        public int mRestrictInvest { get; set; }
        public int mValidatePanNoL { get; set; }
        public int mValidatePanNoO { get; set; }
        public string SwipeApprReqAtnApi { get; set; }
        public string AprRemarkMandShiftChangeReq { get; set; }
        /// <summary>
        /// FillUserSetup assigns the _Swipe and _ShiftChg settings; the other approval-stage
        /// settings in this group have no case in its switch.
        /// </summary>
        public string EmailSameStgAppr_Swipe { get; set; }
        public string EmailSameStgAppr_ShiftChg { get; set; }
        public string EmailSameStgAppr_Leave { get; set; }
        public string EmailSameStgAppr_OT { get; set; }
        public string EmailSameStgAppr_Expense { get; set; }
        public string EmailSameStgAppr_Remi { get; set; }
        public string EmailSameStgAppr_Travel { get; set; }
        public string TravelEmailApprove { get; set; }
        /// <summary>
        /// The OT and swipe attachment and remark settings start as null, like the other
        /// auto-properties here.
        /// </summary>
        public string AttachDocOT { get; set; }
        public string ItemTransDays { get; set; }
        public string OTRemarkMandatory { get; set; }
        public string OTEmpRemarkMandatory { get; set; }
        public string NOHrAprOT { get; set; }
        public string AttachDocSwipe { get; set; }
        public string AttenCycleEmp { get; set; }
        public string AttenCycleSwipeCat { get; set; }
        public string AllowManualMarking { get; set; }
        public string UpdateUIDToAFColumn { get; set; }
        /// <summary>
        /// Starts at "N".
        /// </summary>
        string mValidTimeTS = "N";

        string mBetweenWOPHtoAll = "";
        string mSwipeEmailApprove = "";
        string mSwipeRevokeMail = "";

        #region "Set+Display Items While Taking Swipe In Web"

        /// <summary>
        /// These display switches start at "1" rather than "N"/"Y", and the OT nomenclature starts
        /// as "OT".
        /// </summary>
        string mShowTypeSwipe = "1";
        string mShowTypeRegularized = "1";
        string mShowTypeOD = "1";
        string mShowSwipeModeIn = "1";
        string mShowSwipeModeOut = "1";
        string mShowSwipeModeBoth = "1";
        string mNomenclatureOT = "OT";
        
        #endregion

        #region "New Swipe Entry Screen Changes"

        /// <summary>
        /// Both notes start as string.Empty, and the swipe category and future-date flags start at
        /// "N".
        /// </summary>
        string mSwipeNote = string.Empty;
        string mShortTimeNote = string.Empty;
        string mSaveSwipeCatAsMachineName = "N";
        string mShiftRestrictMaster = "";
        string mFutureDateSwipeReqAllow = "N";
        #endregion

        #region "Show/Hide Columns In Web Daily Attendance"
        /// <summary>
        /// mShowOTHrsMyAtten starts empty, while the other column flags in this group start at "N".
        /// </summary>
        string mShowOTHrsMyAtten = "";
        string mShowDAType = "N";
        string mShowLateHrs = "N";
        string mShowOTHrs = "N";
        string mShowInTime = "N";
        string mShowOutTime = "N";
        string mShowShiftID = "N";
        #endregion

        #region "Day Type Working"
        /// <summary>
        /// Starts at "N".
        /// </summary>
        string mDayTypeWorking = "N";
        #endregion

        string mHideActualWrkHrsTS = "N";

        #region "Project Time Sheet"
        /// <summary>
        /// The project timesheet flags all start at "N".
        /// </summary>
        string mAllowProjectToEmp = "N";
        string mAllowAssignProjValidate = "N";
        string mShowDetailView = "N";
        string mShowActiveProject = "N";
        string mSendMailToEmpAssignRemoveProj = "N";
        string mSendSMSToEmpAssignRemoveProj = "N";
        string mTSShowEffectiveDate = "N";
        string mTSShowFrmTimeToTime = "N";
        string mTSShowNotSubmitTStoHOD = "N";
        string mTSMandatoryRemark = "N";
        string mExportTimesheetToAtten = "N";
        string mTSSysTimeForFilling = "N";
        /// <summary>
        /// The default timesheet caption texts are "Group Name" and "Group Account 1" through
        /// "Group Account 5".
        /// </summary>
        string mTSGrpCaption = "Group Name";
        string mTSGrpAcc1Caption = "Group Account 1";
        string mTSGrpAcc2Caption = "Group Account 2";
        string mTSGrpAcc3Caption = "Group Account 3";
        string mTSGrpAcc4Caption = "Group Account 4";
        string mTSGrpAcc5Caption = "Group Account 5";
        /// <summary>
        /// Starts at "N".
        /// </summary>
        string mTimesheetAutoApprove = "N";
        #endregion

        #region "PMS Goal Setting"
        /// <summary>
        /// The goal-setting switches are bytes starting at 0.
        /// </summary>
        byte mHideGraceCol = 0;
        byte mhideSelfWtg = 0;
        byte mScoreWithoutDeci = 0;
        #endregion

        #region "PMS Implementation"
        /// <summary>
        /// The PMS note starts empty, and the PMS mail and SMS flags start at "N".
        /// </summary>
        string mPMSNote = "";
        string mEmailToHODPMS = "N";
        string mEmailToNextHODPMS = "N";
        string mEmailToHRPMS = "N";
        string mSMSToHODPMS = "N";
        string mSMSToNextHODPMS = "N";
        string mSMSToHRPMS = "N";
        byte mValidateWtgValue = 0;
        /// <summary>
        /// An int starting at 0; the PMS switches around it are bytes starting at 0.
        /// </summary>
        int mRestrictGoalWithTotWeightage = 0;
        byte mShowHodComment = 0;
        byte mHODCommToEmpRptPMS = 0;
        byte mHRCommToEmpRptPMS = 0;
        byte mAllowEmpAgreePMS = 0;
        byte mHideEmpInfoForHOD = 0;
        string mHideEmpInfoForHOD_Options = "";
        /// <summary>
        /// An int starting at 0, while mHideEmpInfoForHOD_Options above starts empty.
        /// </summary>
        int mMaxEmpGoalDefPMS = 0;
        /// <summary>
        /// These goal mail and SMS switches are public fields starting at "Y", so code outside the
        /// class can read and change them without a property.
        /// </summary>
        public string mSendPMSGoalEmailtoApprover = "Y";
        public string mSendPMSGoalEmailtoEmployee = "Y";
        public string mSendPMSGoalSMStoApprover = "Y";
        public string mSendPMSGoalSMStoEmployee = "Y";
        public string mShowHODKSAKRAGoals = "N";
        #endregion

        #region "Recruitment System"
        /// <summary>
        /// The recruitment mail, SMS and validation flags start at "N", and mCTCVariableOldEmpRecr
        /// starts empty.
        /// </summary>
        string mEmailToHRRecr = "N";
        string mEmailToHODRecr = "N";
        string mSMSToHRRecr = "N";
        string mSMSToHODRecr = "N";
        string mCTCVariableOldEmpRecr = "";
        string mCanUniqueKeyValidate = "N";
        string mUpdateInterviewStatus = "N";
        string mAllowBlankJDforVacancyReq = "N";
        string mSendInterviewScheduleMail = "N";
        #endregion

        /// <summary>
        /// Both swipe notification flags start at "N".
        /// </summary>
        string mEmailToHODSwipe = "N";
        string mSMSToHODSwipe = "N";
        
        string mShowEffHrs = "N";
        /// <summary>
        /// Starts at "Y", while the effective-hours and shift selection flags around it start at
        /// "N".
        /// </summary>
        string mCalcDayInstWebAtten = "Y";
        string mAllowShiftSelectForRegularization = "N";

        #region "Code Added On 26-Feb-2020 For Customized Projects"
        /// <summary>
        /// These four flags start at "N".
        /// </summary>
        string mHideIPAddrAndMachName = "N";
        string mSendInOutDetailsToApprover = "N";
        string mHideInOutTimeforSwipeReq = "N";
        string mDoNotAllowAprToMarkFutureAtten = "N";
        #endregion
        string mAltSandwichRule = "N";

        #region "Employee Resignation"
        /// <summary>
        /// The resignation mail and SMS flags and the visitor photo flag start at "N".
        /// </summary>
        string mEmailToHODResign = "N";
        string mEmailToEmpResign = "N";
        string mSMSToHODResign = "N";
        string mSMSToEmpResign = "N";
        string mShowVisitorPhoto = "N";

        // Change Terminated on W/ Stage Date Employee Exit to Final Approval by Date 
        string mTerminateW_StageEmpResign = "1";

        #region "Visitor IQ & Pro"
        /// <summary>
        /// The visitor arrival and leave notifications start at "N", and mIncentiveColumns starts
        /// as string.Empty.
        /// </summary>
        string mVisitorEmailOnArrival = "N";
        string mVisitorEmailOnLeave = "N";
        string mVisitorSmsOnArrival = "N";
        string mVisitorSmsOnLeave = "N";

        string mIncentiveColumns = string.Empty;
        #endregion

        /// <summary>
        /// Both flags start at "N".
        /// </summary>
        string mFrzSalAccWFExitRoute = "N";
        string mReasonCompForResigReq = "N";
        #endregion

        string mShowConfEmpInfotoApprover = "";
        string mSendMailToAllMngrOnConfimation = "";
        /// <summary>
        /// Starts at "Y", unlike most switches in this class.
        /// </summary>
        string mAllowapprover_Modifylastdate = "Y";

        #region "Code Added Date 1-oct-2020 for Cooperative Enchash Restrict hrs based on CasualLeave"
        /// <summary>
        /// Starts at "N".
        /// </summary>
        string mCoEnchRestrictHrs_CU = "N";
        #endregion

        #region "Password Policy"
        /// <summary>
        /// The password policy lengths and expiry are floats starting at 0. The policy strings
        /// start empty, except mSendNumericPwdToUser, which starts at "N".
        /// </summary>
        string mSetPassPolicies = "";
        float mPassExpiryDays = 0;
        string mSetPassLegth = "";
        float mPassLengthFrom = 0;
        float mPassLengthTo = 0;
        string mSendNumericPwdToUser = "N";
        string mFirstLogChangePass = "";
        #endregion

        #region "Map In/Out Time"
        /// <summary>
        /// The in/out mapping and week-off/holiday flags start at "N".
        /// </summary>
        string mMapIntime = "N";
        string mMapOuttime = "N";
        string mAllowWO = "N";
        string mAllowPH = "N";
        #endregion

        #region "Show/Summ process data with Dept/Desig"
        /// <summary>
        /// These summary switches are floats starting at 0, not "N"/"Y" strings.
        /// </summary>
        float mSumProcessData = 0;
        float mMShowDept = 0;
        float mMShowDesig = 0;
        float mMHalfOTHrs = 0;
        #endregion

        #region "OT Row data"
        /// <summary>
        /// The OT limits are floats starting at 0.
        /// </summary>
        float mmaxOTIntime = 0;
        float mmaxOTOuttime = 0;
        float mmaxEarlyHrs = 0;
        float mmaxLateHrs = 0;
        #endregion

        #region "New Joinee Employee Code Attachment"
        /// <summary>
        /// Starts at "N".
        /// </summary>
        string mAttachEmpCodeNewJoinee = "N";
        #endregion

        #region "Travel Expense"
        /// <summary>
        /// The travel expense flags start at "N", with exceptions: mExpenseEmailApprove starts
        /// empty and mRestrictFutureDtTE starts at "Y".
        /// </summary>
        string mSendEmailApprTE = "N";
        string mSendEmailEmpTE = "N";
        string mSendSMSApprTE = "N";
        string mSendSMSEmpTE = "N";
        string mShowCurrConvTE = "N";
        string mExpenseEmailApprove = "";
        string mExpenseRevokeMail = "N";
        string mShowTravelReqTE = "N";
        string mShowProjectTE = "N";
        string mCheckODTE = "N";
        string mAllowExpenseonAttenType = "N";
        string mAttenTypeforExpense = "N";
        string mRestrictFutureDtTE = "Y";
        string mRestrictDuplicateDtTE = "N";
        string mShowAttenDayTypeTE = "N";
        string mShowAllAprLevels = "N";
        /// <summary>
        /// Starts with the report title "Expense Voucher".
        /// </summary>
        string mPrintReportTitle = "Expense Voucher";
        string mPrintExpCatName = "N";
        string mPrintProjectName = "N";
        string mPrintGLAccountCode = "N";
        string mPrintApprovedAmtInWords = "N";
        string mPrintApprovedDate = "N";
        string mShowfooterDtls = "N";
        string mDisplayCurrAlias = "N";
        string mDisplayManagerSign = "N";
        string mGSTExpense = "N";
        string mShowExpJobID = "N";
        string mShowExpInvoiceNo = "N";
        /// <summary>
        /// The travel desk mail and SMS flags start at "N".
        /// </summary>
        string mSendEmailApprTD = "N";
        string mSendEmailHRTD = "N";
        string mSendEmailEmpTD = "N";
        string mSendEmailEmpTicketInfoAddedTD = "N";
        string mSendSMSApprTD = "N";
        string mSendSMSHRTD = "N";
        string mSendSMSEmpTD = "N";
        string mSendSMSEmpTicketInfoAddedTD = "N";
        #endregion
        /// <summary>
        /// The backing fields of the declaration and confirmation properties above start at "N",
        /// and the options field starts empty.
        /// </summary>
        string mSendMailOnInvDecAccept = "N";
        string mSendMailOninvDecReject = "N";
        string mHideSectionwhileAddingDec = "N";
        string mHideSectionwhileAddDec_Options = "";
        string mConfirmEmailHOD = "N";
        string mExitClearanceNotificationEmailEMP = "N";

        #region "Mail and SMS Configuration"
        /// <summary>
        /// The day counts behind the mail properties above start at 1 and 7 for the first two and 0
        /// for the two marked-absent counts.
        /// </summary>
        int mNoOfDaysABSMailHOD = 1;
        int mNoOfDaysCOplusExpiry = 7;
        int mNoOfDaysEmpMarkedABSToHOD = 0;
        int mNoOfDaysEmpMarkedABSToHR = 0;
        string mSendEmailtoHRAttenAPI = "N";
        string mSendEmailtoHRReCalculateAPI = "N";
        #endregion

        /// <summary>
        /// Starts at "Y".
        /// </summary>
        string strEmailHRLoginRequest = "Y";

        #region "HR DashBoards settings"

        /// <summary>
        /// The HR dashboard switches all start at "N".
        /// </summary>
        string mRecrHRDeptName = "N";
        string mTimeToHireMonthly = "N";
        string mTimeToHireYearly = "N";
        string mCostToHireMonthly = "N";
        string mCostToHireYearly = "N";
        string mEarlyTurnOverMonthly = "N";
        string mEarlyTurnOverYearly = "N";
        string mTurnOverYearly = "N";
        string mModuleWiseEmpCount = "N";
        string mCostOfHR = "N";
        string mRatioOfHR = "N";
        string mActiveUsers = "N";
        string mNonActiveUsers = "N";
        string mTurnOverCount = "N";
        #endregion

        #region "Timesheet Dashboard changes"

        //added for Timesheet Dashboards inputs
        string mTSAvgRevenue = "N";
        /// <summary>
        /// The timesheet dashboard switches start at "N".
        /// </summary>
        string mTSPerformanceCount = "N";
        string mTSInvoicableHours = "N";
        string mTSDefaultersEmployee = "N";
        string mTSPendingHOD = "N";
        #endregion

        #region "UserData.txt main file dynamic settings"

        /// <summary>
        /// The theme and password-option strings start as string.Empty, while
        /// mTargetValueDateCompulsoryforSelfGoal starts at "Y".
        /// </summary>
        string mUDThemeButtonColor = string.Empty;
        string mUDThemeFontSize = string.Empty;
        string mUDThemeMenuHeaderColor = string.Empty;
        string mHideChangePasswordOption = string.Empty;
        string mTargetValueDateCompulsoryforSelfGoal = "Y";
        #endregion

        #region Reim Captions
        /// <summary>
        /// The reimbursement column captions start with the texts shown.
        /// </summary>
        string mReimCapNowClaiming = "Now Claiming";
        string mReimCapRemarks = "Remarks";
        string mReimCapYearlyTotal = "Yearly Total";
        string mReimCapAvlbltoClaimAmt = "Available to Claim Amt";
        string mReimCapAlreadyClaimed = "Already Claimed";
        string mReimCapBalAmt = "Bal. Amt";
        string mReimCapReimbursementHead = "Reimbursement Head";
        string mReimCapClaimedAmt = "Claimed Amt";
        string mReimCapApprovedAmt = "Approved Amt";
        string mReimCapNonApprovedAmt = "NonApproved Amt";
        #endregion

        #region Exit Route Captions
        /// <summary>
        /// The exit route question captions start with the texts shown.
        /// </summary>
        string mExitCapReasonOfLeaving = "Reason Of Leaving";
        string mExitCapPersDissatisfied = "Are you personally dissatisfied with this organization";
        string mExitCapRetain = "What could have been done by our company to retain incase possible";
        #endregion

        /// <summary>
        /// Starts at "N".
        /// </summary>
        string mShowAttchToExitRouteAprOnly = "N";

        /// <summary>
        /// Starts at "Y", unlike the swipe flags below.
        /// </summary>
        string mMarkInOutAsX = "Y";

        string mConsiderDPOnSwipeInentry = "N";

        /// <summary>
        /// These recalculation flags start at "N".
        /// </summary>
        string mConsiderLowercutoff = "N";
        string mDoNotConsiderRecordsforSwipeDt = "N";
        string mCheckMissingSwipeRecalculate = "N";

        string mAsignAutoSiftforIZFlag = "N";
        string mAllocateShiftBasedOnInTime = "N";
        /// <summary>
        /// Kept as a time string starting at "00:00", and the day count below is the string "1".
        /// </summary>
        string mAllocateShiftIfInTime = "00:00";
        string mAllocateShftMaxOutTmeDay = "1";

        #region "R3 Function"
        /// <summary>
        /// Both utility mail flags start at "Y".
        /// </summary>
        string mR3UtilityAnniversaryMail = "Y";
        string mR3UtilityBirthdayMail = "Y";

        #endregion

        #region "R2 Function"
        /// <summary>
        /// Kept as the string "7", not an int.
        /// </summary>
        string mR2UtilityAbsentDays = "7";
        #endregion

        #region "FAT"
        /// <summary>
        /// Starts at "N".
        /// </summary>
        string mEmpStatusNotAsResign = "N";

        /// <summary>
        /// Public and starting as null, so callers must handle null until it is assigned.
        /// </summary>
        public System.Data.DataTable dtLDAPServerCount = null;
        #endregion

        /// <summary>
        /// Starts at "N".
        /// </summary>
        string mAllowMultipleTravelRequest = "N";

        /// <summary>
        /// The travel request print and validation flags start at "N", except
        /// mMakeTravelLocationOptional, which starts at "Y".
        /// </summary>
        string mPrintEmpDept = "N";
        string mPrintAprName = "N";
        string mMakeRemarkMandatory = "N";
        string mDoNotAllowSameCity = "N";
        string mMakeTravelLocationOptional = "Y";
        string mHideReportingDateTime = "N";
        string mShowTourOnTravelRequest = "N";
        /// <summary>
        /// Kept as the string "0", and the caption below starts as "Transport Type".
        /// </summary>
        string mAllowPastXXDaysTravelRequest = "0";
        string mTransportTypeCaption = "Transport Type";

        /// <summary>
        /// All field initializers above run before this body, so objDB is still null until the last
        /// line here assigns it.
        /// </summary>
        public PayslipUserSetUp()
        {
            // A new Page is created only to reach the current request's session. Where no session
            // state is available, reading Session throws an HttpException and construction fails.
            System.Web.UI.Page page = new System.Web.UI.Page();
            // Convert.ToString turns a missing Session entry (null) into "", so the factory
            // receives an empty provider name rather than null.
            mProvider = Convert.ToString(page.Session["Provider"]);
            // The resulting objDB is the database object getWebDataFilter queries through. It is
            // assigned only here in the shown code.
            objDB = PelriZa.Factory.GalroNor.CreateFactory(mProvider);
        }
    }
}
