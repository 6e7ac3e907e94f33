/*
 * Holds the values of many HR settings on PayslipUserSetUp. The Key comments group them under
 * Leave, Exit, VMS, My Desk, HRMS Web, History Reports, timesheet, appraisal and recruitment
 * setup, and a single numeric key often fills several properties. Every property only stores data:
 * each getter returns exactly what its setter stored, with no parsing, validation or change
 * notification. Whatever code assigns them therefore decides the format of every value. Types
 * differ by group: most are strings, a few counts are int or double, and most appraisal switches
 * are bytes. An auto-property that is never set reads as null, 0 or 0.0 accordingly.
 */
using System;
using System.Data.OleDb;
using TorriTix;

namespace HRUserSetup
{
    public partial class PayslipUserSetUp
    {
        /// <summary>
        /// Both fields start as null, since default(OleDbCommand) is null. Any call through them
        /// before assignment throws NullReferenceException. No property below reads, assigns, opens
        /// or disposes them.
        /// </summary>
        private OleDbCommand mCmd1 = default(OleDbCommand);
        private OleDbConnection mCon = null;
        //
        private string mMobDocPath = "";
        /// <summary>
        /// These string fields have no initializer, so they start null; the empty string given to
        /// mMobDocPath just above applies only to that field. A getter read before its setter
        /// therefore returns null here, so callers that compare or trim the result must allow for
        /// null.
        /// </summary>
        private string mOTEmailAppr;
        private string mOTEmailEmp;
        private string mOTSMSAppr;
        private string mOTSMSEmp;
        private string mOTtoCOPlusApproval;
        private string mOTtoCO_OTHours;
        private string mOTtoCO_COPlusHours;
        private string mOTtoCO_LeaveType;
        private string mOTtoCOPastDays;
        private string mCOPastDays;

        /// <summary>
        /// Backing stores for PMSNormForm, PMSCalcHRRating, CalCorrFactorforKRA and
        /// CalCorrFactorforGoal further down. They hold text, so any number kept in them is stored
        /// unparsed, and a value such as an empty string reaches the reader unchanged.
        /// </summary>
        private string mPMSNormForm;
        private string mPMSCalcHRRating;
        private string mCalCorrFactorforKRA;
        private string mCalCorrFactorforGoal;
        /// <summary>
        /// A DateTime field cannot be null and starts at DateTime.MinValue (year 1). That sentinel
        /// is what a read returns until something assigns it, and no property below exposes or sets
        /// it.
        /// </summary>
        private DateTime mLastPasswordDate;

        /// <summary>
        /// Plain auto-properties with no validation; one that is never set reads null. A number
        /// kept here, such as PaySlipFontSize or CurrencyDec, is plain text that a reader must
        /// parse, and a value like "abc" is stored without complaint.
        /// </summary>
        public string ActualAmtName { get; set; }
        public string AdditionalIncentive { get; set; }
        public string AllowanceFormat3 { get; set; }
        public string BasicDAsubtotal { get; set; }
        public string CompanyLogo2 { get; set; }
        public string PrintCompanyPan { get; set; }
        public string CumulativeYear { get; set; }
        public string Currency { get; set; }
        public string CurrencyDec { get; set; }
        public string DedCumulativeAmt { get; set; }
        public string PrintDOB { get; set; }
        public string GridFormat { get; set; }
        public string GrossAmtName { get; set; }
        public string GrossBase { get; set; }
        public string SkipBasic { get; set; }
        public string LoanBalamt { get; set; }
        public string LOGO3 { get; set; }
        public string PaySlipFontSize { get; set; }
        public string PLOGO3 { get; set; }
        public string SkipBranch { get; set; }
        public string SkipStatus { get; set; }
        public string SpanDesig { get; set; }
        public string VariableHead { get; set; }
        public string VariablesF1 { get; set; }
        public string VariablesF3 { get; set; }
        public string YTDTax { get; set; }

        //Key:502, Leave Setup
        public string LeaveCancelAutoApprove
        {
            // An explicit property over a private backing field. The accessors only store and
            // return, so it behaves exactly like the auto-properties around it, and switching
            // between the two styles changes nothing for callers.
            set { mLeaveCancelAutoApprove = value; }
            get { return mLeaveCancelAutoApprove; }
        }


        //Key:506, Leave Setup
        public string IsSlvPL { get; set; }
        /// <summary>
        /// Each leave kind has a pair, an IsSlv value and a matching Slv…Days value, eleven pairs
        /// in all from PL through L5. The two members of a pair are independent strings. A day
        /// count with its flag off, or the reverse, is accepted, and a count like "3" is not parsed
        /// here.
        /// </summary>
        public string SlvPLDays { get; set; }
        public string IsSlvCl { get; set; }
        public string SlvClDays { get; set; }
        public string IsSlvSL { get; set; }
        public string SlvSlDays { get; set; }
        public string IsSlvOl { get; set; }
        public string SlvOlDays { get; set; }
        public string IsSlvLwp { get; set; }
        public string SlvLwpDays { get; set; }
        public string IsSlvCo { get; set; }
        public string SlvCoDays { get; set; }
        public string IsSlvL1 { get; set; }
        public string SlvL1Days { get; set; }
        public string IsSlvL2 { get; set; }
        public string SlvL2Days { get; set; }
        public string IsSlvL3 { get; set; }
        public string SlvL3Days { get; set; }
        public string IsSlvL4 { get; set; }
        public string SlvL4Days { get; set; }
        public string IsSlvL5 { get; set; }
        public string SlvL5Days { get; set; }


        /// <summary>
        /// Kept apart from the eleven leave pairs above and stored as text. A reader that needs it
        /// as a number must parse it and deal with empty or non-numeric input itself.
        /// </summary>
        public string SlvRestrictPastDays { get; set; }




        //Key:516, Leave Setup
        public string AppWithoutLeaveCategory { get; set; }


        //Key:517, Leave Setup
        public string DontShowLeaveOnApproving { get; set; }


        //Key:518, Leave Setup
        public string HODCanChangeLeavecategory { get; set; }


        //Key:519, Leave Setup
        public string ApprReasonForApproveOrReject { get; set; }

        //Key:521, Exit Setup
        public string FinalExitReq { get; set; }


        //Key:704, VMS Setup
        public string OTPAuthenticationVisitor { get; set; }

        //Key:802, My Desk Setup
        public string IsSupGRBR { get; set; }
        /// <summary>
        /// Key 802 fills this property and the seven around it. They are independent strings, so
        /// the supervisor add/exit email and SMS switches and the two gate-pass switches can take
        /// any combination. For example, SendEmailToSupAdd may be on while SendSMSToSupAdd stays
        /// null.
        /// </summary>
        public string SendEmailToSupAdd { get; set; }
        public string SendSMSToSupAdd { get; set; }
        public string SendEmailToSupExit { get; set; }
        public string SendSMSToSupExit { get; set; }
        public string IsVisitorMobileGatePass { get; set; }
        public string IsAccessCardGatePass { get; set; }
        public string SendEmailToSelfSupAdd { get; set; }


        //Key:805, My Desk Setup
        public string RevokeEmailLeaveEnch { get; set; }


        //Key:806, My Desk Setup
        public string RevokeEmailLeaveAdj { get; set; }


        //Key:807, My Desk Setup
        public string InstanceCountonAttenPrd { get; set; }


        //Key:808, My Desk Setup
        public string ShowUserLeaveTypeInRegister { get; set; }


        //Key:809, My Desk Setup
        public string ShowApprLvCountMob { get; set; }


        //Key:810, My Desk Setup
        public string ShowVirtualBalforPL { get; set; }

        //Key:811, My Desk Setup
        public string MonthlyIncrVarforVirtualBal { get; set; }


        //Key:813, My Desk Setup
        public string SendAbscondEmailToEmp { get; set; }


        //Key:814, My Desk Setup
        public string EmpEmailSentOn { get; set; }

        //Key:815, My Desk Setup
        public string strEmpCardHeaderBg { get; set; }
        /// <summary>
        /// Set separately from strEmpCardHeaderBg under the same Key 815. Neither value is checked
        /// for format, so any text, including an empty string, is stored and returned as given.
        /// </summary>
        public string strEmpCardFooterBg { get; set; }

        //Key:816, My Desk Setup
        public int ReqDeskAppCount { get; set; }
        




        //Key:952, ATTEN DETAILS URL
        public string FetchDataFromAPI { get; set; }
        /// <summary>
        /// Key 952 fills one URL, five parameter slots and one header. Each parameter slot n is
        /// three strings, AttenParameternPre, AttenParameternMacro and AttenParameternVal. The
        /// class does not assemble a request from them, so a reader must take the three members of
        /// a slot by the same n. For example, slot 3 is AttenParameter3Pre, AttenParameter3Macro
        /// and AttenParameter3Val. A slot left unset reads null in all three.
        /// </summary>
        public string AttenAPIUrl { get; set; }
        public string AttenParameter1Pre { get; set; }
        public string AttenParameter1Macro { get; set; }
        public string AttenParameter1Val { get; set; }
        public string AttenParameter2Pre { get; set; }
        public string AttenParameter2Macro { get; set; }
        public string AttenParameter2Val { get; set; }
        public string AttenParameter3Pre { get; set; }
        public string AttenParameter3Macro { get; set; }
        public string AttenParameter3Val { get; set; }
        public string AttenParameter4Pre { get; set; }
        public string AttenParameter4Macro { get; set; }
        public string AttenParameter4Val { get; set; }
        public string AttenParameter5Pre { get; set; }
        public string AttenParameter5Macro { get; set; }
        public string AttenParameter5Val { get; set; }
        /// <summary>
        /// These three describe the request header for the attendance call, kept as separate
        /// strings with no link enforced between them. AttenHeaderKey can be set while
        /// AttenHeaderValue is still null.
        /// </summary>
        public string AttenAuthorizationType { get; set; }
        public string AttenHeaderKey { get; set; }
        public string AttenHeaderValue { get; set; }

        //Key:523, Leave Setup
        public double SLAttachmentReqDays
        {
            // Typed double, so a fractional threshold such as 1.5 days can be held. The setter
            // stores any double unchanged, including negative values.
            get { return mSLAttachmentReqDays; }
            set { mSLAttachmentReqDays = value; }
        }


        //Key:555, Leave Setup
        public string HalfDayOnAlternateShift
        {
            set { mHalfDayOnAlternateShift = value; }
            get { return mHalfDayOnAlternateShift; }
        }

        //Key:556, Leave Setup
        public string ProcessDtForPastDays
        {
            set { mProcessDtForPastDays = value; }
            get { return mProcessDtForPastDays; }
        }

        //Key:557, Leave Setup
        public string LeaveOnResign
        {
            set { mLeaveOnResign = value; }
            get { return mLeaveOnResign; }
        }

        public string LeaveAppOnWeekOff_PaidHoliday
        {
            set { mLeaveAppOnWeekOff_PaidHoliday = value; }
            get { return mLeaveAppOnWeekOff_PaidHoliday; }
        }

        //Key:559, Leave Setup
        public string RestrictODforHalfDay
        {
            set { mRestrictODforHalfDay = value; }
            get { return mRestrictODforHalfDay; }
        }

        //Key:560, Leave Setup
        public string RestrictLWP
        {
            set { mRestrictLWP = value; }
            get { return mRestrictLWP; }
        }

        //Key:561, Leave Setup
        public string TeamMemberAsFirstLeaveAppr
        {
            set { mTeamMemberAsFirstLeaveAppr = value; }
            get { return mTeamMemberAsFirstLeaveAppr; }
        }

        //Key:562, Leave Setup
        public string SendEmailToTeamMemOnLeaveReq
        {
            // Keys 562 and 563 are separate switches. Email to team members on a leave request and
            // email to the employee after a team rejection are set independently, and enabling one
            // never enables the other.
            set { mSendEmailToTeamMemOnLeaveReq = value; }
            get { return mSendEmailToTeamMemOnLeaveReq; }
        }

        //Key:563, Leave Setup
        public string SendEmailToEmpOnLeaveRejByTeam
        {
            set { mSendEmailToEmpOnLeaveRejByTeam = value; }
            get { return mSendEmailToEmpOnLeaveRejByTeam; }
        }

        //Key:605, HRMS Web Setup
        public string PrvExp_COCHide { get; set; }
        /// <summary>
        /// The COCHide properties here and under Key 638 pair by prefix with the COCMandatory
        /// properties under Keys 607 and 639, for example Family_COCHide with Family_COCMandatory.
        /// Each member of a pair has its own storage, so nothing stops a section from being marked
        /// both hidden and mandatory.
        /// </summary>
        public string QualifiDetails_COCHide { get; set; }


        //Key:607, VMS Setup
        public string VisaDetails_COCMandatory { get; set; }

        public string VisaDetails_COCHide { get; set; }

        public string IsOnboardRole { get; set; }



        //Key:634, History Reports Setup
        public string IncHisRptAvoidPayTimeEntry
        {
            set { mIncHisRptAvoidPayTimeEntry = value; }
            get { return mIncHisRptAvoidPayTimeEntry; }
        }


        //Key:636, History Reports Setup
        public string IncHisRptMonthlyCTCCol
        {
            set { mIncHisRptMonthlyCTCCol = value; }
            get { return mIncHisRptMonthlyCTCCol; }
        }


        //Key:637, History Reports Setup
        public double IncHisRptAvoidDiff
        {
            // Held as a double, so small differences such as 0.01 can be stored. Decimal fractions
            // like 0.1 are kept as their nearest binary value, which matters if a reader compares
            // against it for equality.
            set { mIncHisRptAvoidDiff = value; }
            get { return mIncHisRptAvoidDiff; }
        }

        #region "Key:638, HRMS Web Setup"

        /// <summary>
        /// The nine Key 638 properties each have their own backing field. Setting one section's
        /// value, for example Skills_COCHide, leaves the other eight exactly as they were.
        /// </summary>
        public string Personal_COCHide
        {
            set { mPersonal_COCHide = value; }
            get { return mPersonal_COCHide; }
        }

        public string Contact_COCHide
        {
            set { mContact_COCHide = value; }
            get { return mContact_COCHide; }
        }

        public string Immigration_COCHide
        {
            set { mImmigration_COCHide = value; }
            get { return mImmigration_COCHide; }
        }

        public string Driving_COCHide
        {
            set { mDriving_COCHide = value; }
            get { return mDriving_COCHide; }
        }

        public string Family_COCHide
        {
            set { mFamily_COCHide = value; }
            get { return mFamily_COCHide; }
        }

        public string Nominee_COCHide
        {
            set { mNominee_COCHide = value; }
            get { return mNominee_COCHide; }
        }

        public string Skills_COCHide
        {
            set { mSkills_COCHide = value; }
            get { return mSkills_COCHide; }
        }

        public string Languages_COCHide
        {
            set { mLanguages_COCHide = value; }
            get { return mLanguages_COCHide; }
        }


        public string MyDocuments_COCHide
        {
            set { mMyDocuments_COCHide = value; }
            get { return mMyDocuments_COCHide; }
        }
            #endregion

        #region "Key:639, HRMS Web Setup"

        /// <summary>
        /// Inside the Key 639 group, these two are auto-properties while the rest use explicit
        /// backing fields. Callers see the same store-and-return behaviour from both styles.
        /// </summary>
        public string PrvExp_COCMandatory { get; set; }
        public string QualifiDetails_COCMandatory { get; set; }

        public string Personal_COCMandatory
        {
            set { mPersonal_COCMandatory = value; }
            get { return mPersonal_COCMandatory; }
        }

        public string Contact_COCMandatory
        {
            set { mContact_COCMandatory = value; }
            get { return mContact_COCMandatory; }
        }

        public string Immigration_COCMandatory
        {
            set { mImmigration_COCMandatory = value; }
            get { return mImmigration_COCMandatory; }
        }

        public string Driving_COCMandatory
        {
            set { mDriving_COCMandatory = value; }
            get { return mDriving_COCMandatory; }
        }

        public string Family_COCMandatory
        {
            set { mFamily_COCMandatory = value; }
            get { return mFamily_COCMandatory; }
        }

        public string Nominee_COCMandatory
        {
            set { mNominee_COCMandatory = value; }
            get { return mNominee_COCMandatory; }
        }

        public string Skills_COCMandatory
        {
            set { mSkills_COCMandatory = value; }
            get { return mSkills_COCMandatory; }
        }

        public string Languages_COCMandatory
        {
            set { mLanguages_COCMandatory = value; }
            get { return mLanguages_COCMandatory; }
        }


        public string MyDocuments_COCMandatory
        {
            set { mMyDocuments_COCMandatory = value; }
            get { return mMyDocuments_COCMandatory; }
        }

        #endregion

        #region "Key:643, HRMS Web Setup"
        public string CodeOfConduct
        {
            set { mCodeOfConduct = value; }
            get { return mCodeOfConduct; }
        }
        #endregion

        #region "Key:644, HRMS Web Setup"
        public string WebPaySlipFormat
        {
            set { mWebPaySlipFormat = value; }
            get { return mWebPaySlipFormat; }
        }
        #endregion

        #region "Key:645, HRMS Web Setup"
        /// <summary>
        /// Key 645 holds the LDAP domain and Key 646 the path, both as plain text.
        /// LDAPDefaultServer below has no key tag and is an auto-property, and none of the three is
        /// checked for LDAP syntax here.
        /// </summary>
        public string LDAPDomain
        {
            set { mLDAPDomain = value; }
            get { return mLDAPDomain; }
        }
        #endregion

        #region "Key:646, HRMS Web Setup"
        public string LDAPPath
        {
            set { mLDAPPath = value; }
            get { return mLDAPPath; }
        }
        #endregion

        public string LDAPDefaultServer { get; set; }


        //Key:701, VMS Setup
        public string AdminEmailAdd
        {
            set { mAdminEmailAdd = value; }
            get { return mAdminEmailAdd; }
        }

        /// <summary>
        /// This property and those after it, down to OTEmailAppr, sit under the Key 701 tag and
        /// follow the same store-and-return pattern. Address values are not checked for email
        /// format, so any string, including several addresses in one, is stored as given.
        /// </summary>
        public string PayUserEmailAdd
        {
            set { mPayUserEmailAdd = value; }
            get { return mPayUserEmailAdd; }
        }

        public string EmailToPayInvSheet
        {
            set { mEmailToPayInvSheet = value; }
            get { return mEmailToPayInvSheet; }
        }

        public string SMSToPayInvSheet
        {
            set { mSMSToPayInvSheet = value; }
            get { return mSMSToPayInvSheet; }
        }

        public string DontAllowInvMade
        {
            set { mDontAllowInvMade = value; }
            get { return mDontAllowInvMade; }
        }

        public string SaveSwipeCatAsMachineName
        {
            set { mSaveSwipeCatAsMachineName = value; }
            get { return mSaveSwipeCatAsMachineName; }
        }

        public string SwipeNote
        {
            set { mSwipeNote = value; }
            get { return mSwipeNote; }
        }

        public string ShortTimeNote
        {
            set { mShortTimeNote = value; }
            get { return mShortTimeNote; }
        }

        /// <summary>
        /// Reads and writes mOTSMSEmp, one of the fields declared at the top of the class without
        /// an initializer. It reads null until assigned.
        /// </summary>
        public string OTSMSEmp
        {
            set { mOTSMSEmp = value; }
            get { return mOTSMSEmp; }
        }


        public string NomenclatureOT
        {
            set { mNomenclatureOT = value; }
            get { return mNomenclatureOT; }
        }

        /// <summary>
        /// OTtoCOPlusApproval, OTtoCO_OTHours, OTtoCO_COPlusHours, OTtoCO_LeaveType and
        /// OTtoCOPastDays form one group over the fields declared near the top. Hours and day
        /// values are strings, so a reader must parse them, and a blank value reaches it unchanged.
        /// </summary>
        public string OTtoCOPlusApproval
        {
            set { mOTtoCOPlusApproval = value; }
            get { return mOTtoCOPlusApproval; }
        }

        public string OTtoCO_OTHours
        {
            set { mOTtoCO_OTHours = value; }
            get { return mOTtoCO_OTHours; }
        }

        public string OTtoCO_COPlusHours
        {
            set { mOTtoCO_COPlusHours = value; }
            get { return mOTtoCO_COPlusHours; }
        }

        public string OTtoCO_LeaveType
        {
            set { mOTtoCO_LeaveType = value; }
            get { return mOTtoCO_LeaveType; }
        }

        public string OTtoCOPastDays
        {
            set { mOTtoCOPastDays = value; }
            get { return mOTtoCOPastDays; }
        }



        /// <summary>
        /// Distinct from OTtoCOPastDays, with its own field. Setting either one leaves the other as
        /// it was.
        /// </summary>
        public string COPastDays
        {
            set { mCOPastDays = value; }
            get { return mCOPastDays; }
        }

        public string OTSMSAppr
        {
            set { mOTSMSAppr = value; }
            get { return mOTSMSAppr; }
        }

        public string OTEmailEmp
        {
            set { mOTEmailEmp = value; }
            get { return mOTEmailEmp; }
        }

        public string OTEmailAppr
        {
            set { mOTEmailAppr = value; }
            get { return mOTEmailAppr; }
        }

        // Server& DB-------------------
        public string restictOTHrs { get; set; }
        /// <summary>
        /// The four Qutr values sit beside restictOTHrs as independent strings. Nothing here sums
        /// them or checks them against restictOTHrs, so their totals need not agree.
        /// </summary>
        public string Qutr1inhrs { get; set; }
        public string Qutr2inhrs { get; set; }
        public string Qutr3inhrs { get; set; }
        public string Qutr4inhrs { get; set; }


        /// <summary>
        /// These have no key tag and are plain strings. A date such as RosterGenerationToDate or a
        /// cutoff time is not parsed here, so a malformed value is stored and only fails where a
        /// reader converts it.
        /// </summary>
        public string RosterGenerationToDate { get; set; }
        public string MaxNoOfShiftChangeReq { get; set; }
        public string InTimeAfterCutoffTime { get; set; }
        public string OutTimeBeforeCutoffTime { get; set; }
        public string MasterFilterForEmpAutoShift { get; set; }
        public string ShiftFilterAsAttenGroupShift { get; set; }
        public string ShowAttenOnSwipeDate { get; set; }
        public string MobileIOApproval { get; set; }

        public string SaveEmpImgMobile { get; set; }

        //Key:100651 HR Settings
        public string SaveEmpHDImg { get; set; }
        /// <summary>
        /// An int auto-property that starts at 0, so a reader cannot tell a stored 0 from a value
        /// that was never set. Negative values are not rejected.
        /// </summary>
        public int MaxPaidHolidays { get; set; }

        public string ShowInOutModeforSwipecategory { get; set; }
        public string AllowMultipleSwipeReqInDay { get; set; }



        // My Desk Settings--------------------
        public int MaxMonthlySwipeReq { get; set; }
        /// <summary>
        /// The daily and monthly limits are independent ints. Nothing here checks that the daily
        /// one stays at or below the monthly one, so daily 5 with monthly 3 is stored exactly as
        /// given.
        /// </summary>
        public int MaxDailySwipeReq { get; set; }

        public string ShowOnlyLookRecords { get; set; }

        //Key 804
        public string FutureDateSwipeReqAllow
        {
            set { mFutureDateSwipeReqAllow = value; }
            get { return mFutureDateSwipeReqAllow; }
        }


        //Key 812
        public string ShowOTHrsMyAtten
        {
            set { mShowOTHrsMyAtten = value; }
            get { return mShowOTHrsMyAtten; }
        }

        //Key 830
        public string ShiftRestrictMaster
        {
            set { mShiftRestrictMaster = value; }
            get { return mShiftRestrictMaster; }
        }

        //Key 831
        public string BetweenWOPHtoAll
        {
            set { mBetweenWOPHtoAll = value; }
            get { return mBetweenWOPHtoAll; }
        }

        //Key 832
        public string ValidTimeTS
        {
            set { mValidTimeTS = value; }
            get { return mValidTimeTS; }
        }

        //Key 833
        public string SwipeReqDays
        {
            set { mSwipeReqDays = value; }
            get { return mSwipeReqDays; }
        }

        //Key 834
        public string SwipeEmailApprove
        {
            set { mSwipeEmailApprove = value; }
            get { return mSwipeEmailApprove; }
        }

        //Key 835 
        public string SwipeRevokeMail
        {
            set { mSwipeRevokeMail = value; }
            get { return mSwipeRevokeMail; }
        }

        //Key 837 
        public string ShowTypeSwipe
        {
            set { mShowTypeSwipe = value; }
            get { return mShowTypeSwipe; }
        }

        //Key 838 
        public string ShowTypeRegularized
        {
            set { mShowTypeRegularized = value; }
            get { return mShowTypeRegularized; }
        }

        //Key 839 
        public string ShowTypeOD
        {
            set { mShowTypeOD = value; }
            get { return mShowTypeOD; }
        }

        //Key 840 
        public string ShowSwipeModeIn
        {
            // Keys 840 to 842 are three separate switches. Nothing keeps them mutually exclusive,
            // so the In, Out and Both values can all be set at once, and a reader must decide
            // which one wins.
            set { mShowSwipeModeIn = value; }
            get { return mShowSwipeModeIn; }
        }

        //Key 841 
        public string ShowSwipeModeOut
        {
            set { mShowSwipeModeOut = value; }
            get { return mShowSwipeModeOut; }
        }

        //Key 842 
        public string ShowSwipeModeBoth
        {
            set { mShowSwipeModeBoth = value; }
            get { return mShowSwipeModeBoth; }
        }

        //Key 845 
        public string ExportTimesheetToAtten
        {
            set { mExportTimesheetToAtten = value; }
            get { return mExportTimesheetToAtten; }
        }

        //Key 846 
        public string DayTypeWorking
        {
            set { mDayTypeWorking = value; }
            get { return mDayTypeWorking; }
        }

        //Key 847 
        public string TSMandatoryRemark
        {
            set { mTSMandatoryRemark = value; }
            get { return mTSMandatoryRemark; }
        }

        //Key 848 
        public string ShowDAType
        {
            set { mShowDAType = value; }
            get { return mShowDAType; }
        }

        //Key 849 
        public string ShowLateHrs
        {
            set { mShowLateHrs = value; }
            get { return mShowLateHrs; }
        }

        //Key 850 
        public string ShowOTHrs
        {
            set { mShowOTHrs = value; }
            get { return mShowOTHrs; }
        }

        //Key 851 
        public string ShowInTime
        {
            set { mShowInTime = value; }
            get { return mShowInTime; }
        }

        //Key 852 
        public string ShowOutTime
        {
            set { mShowOutTime = value; }
            get { return mShowOutTime; }
        }

        //Key 853 
        public string ShowShiftID
        {
            set { mShowShiftID = value; }
            get { return mShowShiftID; }
        }

        //Key 854 
        public string HideActualWrkHrsTS
        {
            set { mHideActualWrkHrsTS = value; }
            get { return mHideActualWrkHrsTS; }
        }

        //Key 855
        public string TSShowEffectiveDate
        {
            set { mTSShowEffectiveDate = value; }
            get { return mTSShowEffectiveDate; }
        }

        //Key 856
        public string TSShowFrmTimeToTime
        {
            set { mTSShowFrmTimeToTime = value; }
            get { return mTSShowFrmTimeToTime; }
        }

        //Key 857
        public string TSShowNotSubmitTStoHOD
        {
            set { mTSShowNotSubmitTStoHOD = value; }
            get { return mTSShowNotSubmitTStoHOD; }
        }

        //Key 858
        public string AllowProjectToEmp
        {
            set { mAllowProjectToEmp = value; }
            get { return mAllowProjectToEmp; }
        }

        //Key 859
        public string AllowAssignProjValidate
        {
            set { mAllowAssignProjValidate = value; }
            get { return mAllowAssignProjValidate; }
        }

        //Key 860
        public string ShowActiveProject
        {
            set { mShowActiveProject = value; }
            get { return mShowActiveProject; }
        }

        //Key 861
        public string SendMailToEmpAssignRemoveProj
        {
            set { mSendMailToEmpAssignRemoveProj = value; }
            get { return mSendMailToEmpAssignRemoveProj; }
        }

        //Key 862
        public string SendSMSToEmpAssignRemoveProj
        {
            set { mSendSMSToEmpAssignRemoveProj = value; }
            get { return mSendSMSToEmpAssignRemoveProj; }
        }

        //Key 863
        public string ShowDetailView
        {
            set { mShowDetailView = value; }
            get { return mShowDetailView; }
        }

        //Key 864
        public string TSSysTimeForFilling
        {
            set { mTSSysTimeForFilling = value; }
            get { return mTSSysTimeForFilling; }
        }

        //Key 100303
        public string TSGrpCaption
        {
            // Keys 100303 to 100308 hold one group caption and five account captions, each in its
            // own field. Any caption can be left null on its own while the others are set.
            set { mTSGrpCaption = value; }
            get { return mTSGrpCaption; }
        }

        //Key 100304
        public string TSGrpAcc1Caption
        {
            set { mTSGrpAcc1Caption = value; }
            get { return mTSGrpAcc1Caption; }
        }

        //Key 100305
        public string TSGrpAcc2Caption
        {
            set { mTSGrpAcc2Caption = value; }
            get { return mTSGrpAcc2Caption; }
        }

        //Key 100306
        public string TSGrpAcc3Caption
        {
            set { mTSGrpAcc3Caption = value; }
            get { return mTSGrpAcc3Caption; }
        }

        //Key 100307
        public string TSGrpAcc4Caption
        {
            set { mTSGrpAcc4Caption = value; }
            get { return mTSGrpAcc4Caption; }
        }

        //Key 100308
        public string TSGrpAcc5Caption
        {
            set { mTSGrpAcc5Caption = value; }
            get { return mTSGrpAcc5Caption; }
        }

        //Key 100313
        public string TSCostVariable { get; set; }

        //Key 100314
        public string TSInfraVariable { get; set; }

        //Key 100321
        public string TimesheetAutoApprove
        {
            set { mTimesheetAutoApprove = value; }
            get { return mTimesheetAutoApprove; }
        }

        //Key 865
        public string PMSNormForm
        {
            // Backed by mPMSNormForm, declared near the top of the class. Like the other string
            // fields there, it has no initializer and reads null until set.
            set { mPMSNormForm = value; }
            get { return mPMSNormForm; }
        }

        //Key 866
        public string PMSCalcHRRating
        {
            set { mPMSCalcHRRating = value; }
            get { return mPMSCalcHRRating; }
        }

        //Key 867
        public string CalCorrFactorforKRA
        {
            set { mCalCorrFactorforKRA = value; }
            get { return mCalCorrFactorforKRA; }
        }

        //Key 868
        public string CalCorrFactorforGoal
        {
            set { mCalCorrFactorforGoal = value; }
            get { return mCalCorrFactorforGoal; }
        }

        //Key 969
        public byte AllowEmpSelGoalFrmLib { get; set; }

        //Key 870
        public byte DoNotAllowToActCal_GoalsInProc { get; set; }

        //Key 871
        public byte GoalBasedTask { get; set; }

        //Key 872
        public byte AllowAprSelGoalFrmLib { get; set; }

        //Key 873
        public byte AllowHRSelGoalFrmLib { get; set; }


        //Key 874
        public byte ShowHOD1 { get; set; }

        //Key 875
        public byte ShowHOD2 { get; set; }

        //Key 876
        public byte ShowHOD3 { get; set; }

        //Key 877
        public byte ShowHOD4 { get; set; }

        //Key 878
        public byte ShowHOD5 { get; set; }

        //Key 879
        public byte ShowHRValue { get; set; }

        //Key 880
        public byte ShowCorrectionFactor { get; set; }

        //Key 881
        public byte ShowCorrFactorforKRA { get; set; }

        //Key 882
        public byte ShowCorrFactorforGoal { get; set; }

        //Key 883
        public byte ShowHODHRValueforHR { get; set; }

        //Key 884
        public byte AllowEmpAgreePMS
        {
            // From Key 869 on, most appraisal switches are bytes, not strings, so they hold 0 to
            // 255. Assigning an int needs an explicit cast, and an int variable holding 256 cast
            // to byte in an unchecked context becomes 0.
            set { mAllowEmpAgreePMS = value; }
            get { return mAllowEmpAgreePMS; }
        }

        //Key 885
        public byte HideEmpInfoForHOD
        {
            set { mHideEmpInfoForHOD = value; }
            get { return mHideEmpInfoForHOD; }
        }

        //Key 898
        public string HideEmpInfoForHOD_Options
        {
            // A string companion to the byte switch HideEmpInfoForHOD. The two are stored
            // separately, so options text can be present while the switch is 0, and the other way
            // round.
            set { mHideEmpInfoForHOD_Options = value; }
            get { return mHideEmpInfoForHOD_Options; }
        }

        //Key 889
        public int MaxEmpGoalDefPMS
        {
            // An int with no range check. Zero or a negative maximum is stored as given, and
            // nothing here counts goals against it.
            set { mMaxEmpGoalDefPMS = value; }
            get { return mMaxEmpGoalDefPMS; }
        }

        //Key 890
        public string SMSToHODPMS
        {
            set { mSMSToHODPMS = value; }
            get { return mSMSToHODPMS; }
        }

        //Key 891
        public string SMSToNextHODPMS
        {
            set { mSMSToNextHODPMS = value; }
            get { return mSMSToNextHODPMS; }
        }

        //Key 892
        public string SMSToHRPMS
        {
            set { mSMSToHRPMS = value; }
            get { return mSMSToHRPMS; }
        }

        //Key 893
        public byte ValidateWtgValue
        {
            // Another byte switch, while RestrictGoalWithTotWeightage below is an int and
            // DefaultWtgValue a double. Readers must match each type rather than treat all
            // weightage settings alike.
            set { mValidateWtgValue = value; }
            get { return mValidateWtgValue; }
        }

        //Key 894
        public string DocSelfAppr { get; set; }

        //Key 895
        public byte AppraisalCommentIsMandatory { get; set; }

        //Key 896
        public int RestrictGoalWithTotWeightage
        {
            set { mRestrictGoalWithTotWeightage = value; }
            get { return mRestrictGoalWithTotWeightage; }
        }

        //Key 899
        public double DefaultWtgValue { get; set; }

        //Key 900
        public int DecimalValue { get; set; }

        //Key 901
        public byte ShowHodComment
        {
            // Keys 901 to 903 are three independent byte switches. Showing HOD comments on screen
            // and passing HOD or HR comments into the employee report are set separately, so any
            // of the eight on/off combinations is possible.
            set { mShowHodComment = value; }
            get { return mShowHodComment; }
        }

        //Key 902
        public byte HODCommToEmpRptPMS
        {
            set { mHODCommToEmpRptPMS = value; }
            get { return mHODCommToEmpRptPMS; }
        }

        //Key 903
        public byte HRCommToEmpRptPMS
        {
            set { mHRCommToEmpRptPMS = value; }
            get { return mHRCommToEmpRptPMS; }
        }

        //Key 905
        public byte HideGraceScoreInAppraisal { get; set; }

        //Key 906
        public byte ShowApprWtgRatingAppr { get; set; }

        //Key 908
        public string lblGoalDefinition { get; set; }

        //Key 909
        public string lblGoalDesc { get; set; }

        //Key 910
        public string lblTargetValue { get; set; }

        //Key 911
        public string lblHODValue { get; set; }

        //Key 912
        public string lblWtgValue { get; set; }

        //Key 913
        public string lblApproverfeedback { get; set; }

        //Key 914
        public string lblTargetDate { get; set; }

        //Key 915
        public string lblIsProper { get; set; }

        //Key 916
        public string lblMeasurementScale { get; set; }

        //Key 917
        public string lblRemark { get; set; }

        //Key 918
        public string lblEnteredby { get; set; }

        //Key 919
        public string lblAchievedValue { get; set; }

        //Key 920
        public string lblCompDate { get; set; }

        //Key 921
        public string lblEntryType { get; set; }

        //Key 922
        public string lblEntryDate { get; set; }

        //Key 923
        public string lblAppraisalSelfTab1 { get; set; }

        //Key 924
        public string lblAppraisalSelfTab2 { get; set; }

        //Key 925
        public string lblAppraisalSelfTab3 { get; set; }

        //Key 926
        public string lblAppraisalSelfTab4 { get; set; }

        //Key 927
        public string lblAppraisalSelfTab5 { get; set; }

        //Key 928
        public string OrderSelf { get; set; }

        //Key 929
        public string OrderKSAKRA { get; set; }

        //Key 930
        public string OrderGoals { get; set; }

        //Key 931
        public string OrderPromotionInfo { get; set; }

        //Key 932
        public string OrderTraining { get; set; }

        //Key 933
        public string PMSRatingOption { get; set; }

        //Key 934
        public string SendPMSGoalEmailtoApprover
        {
            // Keys 934 to 937 give four separate strings, one for each channel and recipient pair:
            // email or SMS to the approver or the employee. One channel can be on for a recipient
            // while the other stays null.
            set { mSendPMSGoalEmailtoApprover = value; }
            get { return mSendPMSGoalEmailtoApprover; }
        }

        //Key 935
        public string SendPMSGoalEmailtoEmployee
        {
            set { mSendPMSGoalEmailtoEmployee = value; }
            get { return mSendPMSGoalEmailtoEmployee; }
        }

        //Key 936
        public string SendPMSGoalSMStoApprover
        {
            set { mSendPMSGoalSMStoApprover = value; }
            get { return mSendPMSGoalSMStoApprover; }
        }

        //Key 937
        public string SendPMSGoalSMStoEmployee
        {
            set { mSendPMSGoalSMStoEmployee = value; }
            get { return mSendPMSGoalSMStoEmployee; }
        }

        //Key 938
        public string ShowHODKSAKRAGoals
        {
            // Stored as text like the goal notification switches above. A reader tests its value
            // directly, since nothing here converts it to a boolean.
            set { mShowHODKSAKRAGoals = value; }
            get { return mShowHODKSAKRAGoals; }
        }

        //Key 939
        public string EmpDescMandotary { get; set; }

        //Key 940
        public string VacEmailAppr { get; set; }

        //Key 941
        public string VacEmailEmp { get; set; }

        //Key 942
        public string VacSMSAppr { get; set; }

        //Key 943
        public string VacSMSEmp { get; set; }

        //Key 944
        public string ShowratingInterviewQAS { get; set; }

        //Key 945
        public string ProjectComplulsory { get; set; }

        //Key 946
        public string CTCVariableOldEmpRecr
        {
            // Kept as a string with its own backing field. It is not linked to the recruitment
            // switches around it, so setting it changes no other property.
            set { mCTCVariableOldEmpRecr = value; }
            get { return mCTCVariableOldEmpRecr; }
        }

        //Key 947
        public string UniqueInfoCanLabel1 { get; set; }

        //Key 948
        public string UniqueInfoCanLabel2 { get; set; }

        //Key 949
        public string UniqueInfoCanLabel3 { get; set; }

        //Key 950
        public string CanUniqueKeyValidate
        {
            // Stored apart from UniqueInfoCanLabel1 to 3 above. Nothing here requires those labels
            // to be set when this value is, so a reader must allow for a null label alongside it.
            set { mCanUniqueKeyValidate = value; }
            get { return mCanUniqueKeyValidate; }
        }

        //Key 951
        public string UpdateInterviewStatus
        {
            // The last explicit property in the recruitment group. The auto-properties after it,
            // Keys 953 to 967, follow the same pattern, with each switch read and written alone
            // and null until assigned.
            set { mUpdateInterviewStatus = value; }
            get { return mUpdateInterviewStatus; }
        }

        //Key 953
        public string EmailCanSelect { get; set; }

        //Key 954
        public string SMSCanSelect { get; set; }

        //Key 955
        public string EmailCanReject { get; set; }

        //Key 956
        public string SMSCanReject { get; set; }

        //Key 957
        public string EmailToCandidate { get; set; }

        //Key 958
        public string IsMobileMandatory { get; set; }

        //Key 959
        public string IsEmailMandatory { get; set; }

        //Key 960
        public string IsAddressMandatory { get; set; }

        //Key 961
        public string IsCityMandatory { get; set; }

        //Key 962
        public string IsPincodeMandatory { get; set; }

        //Key 963
        public string IsCanDoc1Mandatory { get; set; }

        //Key 964
        public string IsCanDoc2Mandatory { get; set; }

        //Key 965
        public string IsCanDoc3Mandatory { get; set; }

        //Key 966
        public string IsCanDoc4Mandatory { get; set; }

        //Key 967
        public string IsCanDoc5Mandatory { get; set; }

    }
}
