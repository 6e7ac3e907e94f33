/*
 * Holds a large set of HR configuration settings as plain get and set properties: dashboard widget
 * visibility, recruitment and timesheet dashboard values, reminder utilities, attendance
 * recalculation, leave, exit capture, reimbursement capture and appraisal display. Each property
 * is either an auto-property or a thin wrapper over an m-prefixed field, and none of them
 * validates, converts or defaults what it is given. The constructor is the only code that does any
 * work. It stores the provider string and uses it to create objDB through a factory call, so every
 * instance has objDB set before any property is touched.
 */
using System;

namespace HRUserSetup
{
    public partial class PayslipUserSetUp
    {
        #region public variables
        /// <summary>
        /// Wrapped properties like this one read and write an m-prefixed field directly, so
        /// assigning the property and assigning the field have the same effect. No trimming, null
        /// check or parsing happens in between, and a reader always gets back the last string
        /// stored by either route.
        /// </summary>
        public string SendEmailtoHRReCalculateAPI
        {
            set { mSendEmailtoHRReCalculateAPI = value; }
            get { return mSendEmailtoHRReCalculateAPI; }
        }
        /// <summary>
        /// Auto-properties keep their value in a compiler-generated field. Until something assigns
        /// them, they return null for string, 0 for int and byte, and no value for the nullable
        /// date, so callers comparing these strings need to allow for null.
        /// </summary>
        public string RunLapsedUtility { set; get; }
        /// <summary>
        /// The three WebPass settings are independent strings, and nothing here combines the
        /// prefix, the setting and the suffix; any joining is left to the code that reads them.
        /// </summary>
        public string WebPassPrefix { set; get; }
        public string WebPassSetting { set; get; }
        public string WebPassSuffix { set; get; }
        /// <summary>
        /// This one is backed by strEmailHRLoginRequest rather than an m-prefixed field, so a
        /// search for where this setting is stored must use that name.
        /// </summary>
        public string EmailHRLoginRequest
        {
            set { strEmailHRLoginRequest = value; }
            get { return strEmailHRLoginRequest; }
        }
        public string SMSHRLoginRequest { set; get; }
        public string OnboardOTP { set; get; }
        public string OnboardImpDate { set; get; }
        public string SenderEmailOnBDayAnnv { set; get; }
        /// <summary>
        /// The seven BdaySlf strings (grade, branch, department, division, unit, category and
        /// group) sit side by side with no link between them, so setting one leaves the others
        /// unchanged.
        /// </summary>
        public string BdaySlfGrade { set; get; }
        public string BdaySlfBranch { set; get; }
        public string BdaySlfDept { set; get; }
        public string BdaySlfDivision { set; get; }
        public string BdaySlfUnit { set; get; }
        public string BdaySlfCategory { set; get; }
        public string BdaySlfGroup { set; get; }
        /// <summary>
        /// WorkAnvYears is held as a string, not a number, so any numeric meaning has to be parsed
        /// by the reader; an empty or non-numeric value is stored without complaint.
        /// </summary>
        public string WorkAnvYears { set; get; }
        public string ShowWorkAnniversaryAsPer { set; get; }
        public string DontShowOnBoardEmp { set; get; }
        /// <summary>
        /// Nullable so that a missing close date can be told apart from a real one; HasValue stays
        /// false until the property is assigned, and assigning null later clears it again.
        /// </summary>
        public DateTime? QueryHRCloseDate { get; set; }
        /// <summary>
        /// These int settings start at 0 and accept any int, including negative values, because the
        /// setters perform no range check.
        /// </summary>
        public int LatemarkCL{ get; set; }
        public int ConfirmMonths { get; set; }
        public int RestrictDegree { get; set; }
        /// <summary>
        /// The HideWD and HideDA groups are separate per-widget flags; each is read and written on
        /// its own, so hiding one dashboard item never changes another.
        /// </summary>
        public string HideWDGender { set; get; }
        public string HideWDAge { set; get; }
        public string HideWDExp { set; get; }
        public string HideWDYearwiseExp { set; get; }
        public string HideDAGrade { set; get; }
        public string HideDABranch { set; get; }
        public string HideDADept { set; get; }
        public string HideDADesign { set; get; }
        public string HideDAGroup { set; get; }
        public string HideDAUnit { set; get; }
        public string HideDACategory { set; get; }
        public string HideDADivision { set; get; }

        /// <summary>
        /// Each chart and count in this run has its own Hide flag, and no code here enumerates or
        /// groups them, so a new widget needs its own new property.
        /// </summary>
        public string HideGrowthChart { set; get; }
        public string HideChartByType { set; get; }
        public string HideChartByLast12Mnth { set; get; }
        public string HideChartByLast5Yrs { set; get; }
        public string HideChartByTopLeaveTakers { set; get; }
        public string HideTotPendLeaveAppCount { set; get; }
        public string HideCurrMnthPendLeaveAppCount { set; get; }
        public string HidePastMnthPendLeaveAppCount { set; get; }
        public string HidePastMnthLeaveReqCount { set; get; }
        public string HideChartPercByLast5Yrs { set; get; }
        public string HideChartPercByLast12Mnth { set; get; }
        public string HideShiftEmpCount { set; get; }
        public string HideTop10EmpLateMarks { set; get; }
        public string HideChartTotWorkVsOT { set; get; }
        public string HideChartTotWorkVsOTLast12Mnth { set; get; }
        public string HideTotPedSwipeReq { set; get; }
        public string HideCurrMnthPendSwipeReq { set; get; }
        public string HidePastMnthSwipeReq { set; get; }
        public string HidePastMnthSwipeReqAll { set; get; }
        public string HideEmpListWithLatemark { set; get; }
        public string HideEmpListEarlyGoing { set; get; }
        public string HideEmpListOnLeave { set; get; }
        public string HideEmpListOnLeaveForXDays { set; get; }
        public string HideChartTotAlloc { set; get; }
        public string HideChartHeadTotAlloc { set; get; }
        public string HideChartHeadUtil5Yrs { set; get; }
        public string HideChartTotReimTrend5Yrs { set; get; }
        public string HideCurrYearTotReq { set; get; }
        public string HideCurrYearTotPendingReq { set; get; }
        public string HideCurrYearTotApprReq { set; get; }
        public string HideCurrYearTotRejcReq { set; get; }
        public string HideEmpCountAnalysis { set; get; }
        public string HideTotalEmpCount { set; get; }
        public string HideEmergencyTeamEmpCount { set; get; }
        public string HideEmergencyPersonnelEmpCount { set; get; }
        /// <summary>
        /// HRGrossSalary and TimeSheetGrossSalary are two distinct strings, so the HR and timesheet
        /// gross salary settings are configured separately.
        /// </summary>
        public string HRGrossSalary { get; set; }
        ///--------------------------------
        ///RECRUITMENT HR Module Dashboard
        ///--------------------------------
        public string RecrHRDeptName
        {
            set { mRecrHRDeptName = value; }
            get { return mRecrHRDeptName; }
        }
        /// <summary>
        /// The recruitment metrics come in monthly and yearly pairs, each kept as two unrelated
        /// fields; setting the monthly value does not derive or update the yearly one.
        /// </summary>
        public string TimeToHireMonthly
        {
            set { mTimeToHireMonthly = value; }
            get { return mTimeToHireMonthly; }
        }
        public string TimeToHireYearly
        {
            set { mTimeToHireYearly = value; }
            get { return mTimeToHireYearly; }
        }
        public string CostToHireMonthly
        {
            set { mCostToHireMonthly = value; }
            get { return mCostToHireMonthly; }
        }
        public string CostToHireYearly
        {
            set { mCostToHireYearly = value; }
            get { return mCostToHireYearly; }
        }
        public string EarlyTurnOverMonthly
        {
            set { mEarlyTurnOverMonthly = value; }
            get { return mEarlyTurnOverMonthly; }
        }
        public string EarlyTurnOverYearly
        {
            set { mEarlyTurnOverYearly = value; }
            get { return mEarlyTurnOverYearly; }
        }
        public string TurnOverYearly
        {
            set { mTurnOverYearly = value; }
            get { return mTurnOverYearly; }
        }
        public string ModuleWiseEmpCount
        {
            set { mModuleWiseEmpCount = value; }
            get { return mModuleWiseEmpCount; }
        }
        public string CostOfHR
        {
            set { mCostOfHR = value; }
            get { return mCostOfHR; }
        }
        public string RatioOfHR
        {
            set { mRatioOfHR = value; }
            get { return mRatioOfHR; }
        }
        public string ActiveUsers
        {
            set { mActiveUsers = value; }
            get { return mActiveUsers; }
        }
        public string NonActiveUsers
        {
            set { mNonActiveUsers = value; }
            get { return mNonActiveUsers; }
        }
        public string TurnOverCount
        {
            set { mTurnOverCount = value; }
            get { return mTurnOverCount; }
        }
        /// <summary>
        /// RecrFunnelChart is an auto-property, unlike its wrapped neighbours, so there is no named
        /// backing field to assign directly.
        /// </summary>
        public string RecrFunnelChart { set; get; }
        ///--------------------------------
        ///TIMESHEET HR Module Dashboard
        ///--------------------------------
        public string TimeSheetGrossSalary { get; set; }
        /// <summary>
        /// The TS settings for revenue, performance, invoicable hours, defaulters and pending HOD
        /// each wrap their own m-prefixed field and behave identically; only the names differ.
        /// </summary>
        public string TSAvgRevenue
        {
            set { mTSAvgRevenue = value; }
            get { return mTSAvgRevenue; }
        }
        public string TSPerformanceCount
        {
            set { mTSPerformanceCount = value; }
            get { return mTSPerformanceCount; }
        }
        public string TSInvoicableHours
        {
            set { mTSInvoicableHours = value; }
            get { return mTSInvoicableHours; }
        }
        public string TSDefaultersEmployee
        {
            set { mTSDefaultersEmployee = value; }
            get { return mTSDefaultersEmployee; }
        }
        public string TSPendingHOD
        {
            set { mTSPendingHOD = value; }
            get { return mTSPendingHOD; }
        }
        /// <summary>
        /// The UDTheme values, font size included, are strings, so a size or colour is stored as
        /// text and is not checked as a number or colour here.
        /// </summary>
        public string UDThemeButtonColor
        {
            set { mUDThemeButtonColor = value; }
            get { return mUDThemeButtonColor; }
        }
        public string UDThemeFontSize
        {
            set { mUDThemeFontSize = value; }
            get { return mUDThemeFontSize; }
        }
        public string UDThemeMenuHeaderColor
        {
            set { mUDThemeMenuHeaderColor = value; }
            get { return mUDThemeMenuHeaderColor; }
        }
        /// <summary>
        /// Wraps mHideChangePasswordOption with no logic, so the value controls nothing by itself;
        /// its effect depends entirely on the code that reads it.
        /// </summary>
        public string HideChangePasswordOption
        {
            set { mHideChangePasswordOption = value; }
            get { return mHideChangePasswordOption; }
        }

        /// <summary>
        /// The DashLight and DashQuicklink groups are plain auto-properties, and the Options member
        /// sits beside the individual items without being used here to derive them.
        /// </summary>
        public string DashLight_Options { set; get; }
        public string DashLight_AttnMarkIn { set; get; }
        public string DashLight_AttnMarkOut { set; get; }
        public string DashLight_PinToStart { set; get; }
        public string DashLight_LogOut { set; get; }
        public string DashLight_LogOutAfterAttn { set; get; }
        public string DashLight_Note { set; get; }
        public string DashLight_EmpAttenInOut { set; get; }

        public string AllowEmpToEditPhoto { set; get; }
        /// <summary>
        /// The public name carries a PMS prefix that its backing field
        /// mTargetValueDateCompulsoryforSelfGoal lacks, so code that reaches the field directly
        /// uses the shorter name.
        /// </summary>
        public string PMSTargetValueDateCompulsoryforSelfGoal
        {
            set { mTargetValueDateCompulsoryforSelfGoal = value; }
            get { return mTargetValueDateCompulsoryforSelfGoal; }
        }

        public string DashQuicklink_Options { set; get; }
        public string DashQuicklink_userlink { set; get; }
        public string DashQuicklink_customlink { set; get; }
        /// <summary>
        /// PMCareMonthLimits is a string like its neighbours, so a month limit is stored as text
        /// and must be parsed before any arithmetic.
        /// </summary>
        public string PMCaresPhoto { set; get; }
        public string PMCareRemarks { set; get; }
        public string PMCareMonthLimits { set; get; }
        public string ShowPMCareFundOption { set; get; }
        public string ShowVaccineDtls { set; get; }
        /// <summary>
        /// The RecalAtten and RecalAtt settings are independent strings; nothing here enforces an
        /// order or a dependency between, for example, deleting muster data and keeping locked
        /// data.
        /// </summary>
        public string RecalAttenShowNotiOnSchStart { set; get; }
        public string RecalAttenShowNotiOnSchEnd { set; get; }
        public string RecalAttCosiderSwipeRequestData { set; get; }
        public string RecalAttenDeleteAttenMusterData { set; get; }
        public string RecalAttenDoNotDelLockedData { set; get; }
        public string DeleteAutoShiftAssgn { set; get; }
        public string RecalAttExpressMethod { set; get; }
        /// <summary>
        /// Each ReimCap property wraps its own field, and amounts such as the yearly total, the
        /// amount already claimed and the balance are stored as strings. No relationship between
        /// them, such as balance being total minus claimed, is computed or checked here.
        /// </summary>
        public string ReimCapNowClaiming
        {
            set { mReimCapNowClaiming = value; }
            get { return mReimCapNowClaiming; }
        }
        public string ReimCapRemarks
        {
            set { mReimCapRemarks = value; }
            get { return mReimCapRemarks; }
        }
        public string ReimCapYearlyTotal
        {
            set { mReimCapYearlyTotal = value; }
            get { return mReimCapYearlyTotal; }
        }
        public string ReimCapAvlbltoClaimAmt
        {
            set { mReimCapAvlbltoClaimAmt = value; }
            get { return mReimCapAvlbltoClaimAmt; }
        }
        public string ReimCapAlreadyClaimed
        {
            set { mReimCapAlreadyClaimed = value; }
            get { return mReimCapAlreadyClaimed; }
        }
        public string ReimCapBalAmt
        {
            set { mReimCapBalAmt = value; }
            get { return mReimCapBalAmt; }
        }
        public string ReimCapReimbursementHead
        {
            set { mReimCapReimbursementHead = value; }
            get { return mReimCapReimbursementHead; }
        }
        public string ReimCapClaimedAmt
        {
            set { mReimCapClaimedAmt = value; }
            get { return mReimCapClaimedAmt; }
        }
        public string ReimCapApprovedAmt
        {
            set { mReimCapApprovedAmt = value; }
            get { return mReimCapApprovedAmt; }
        }
        public string ReimCapNonApprovedAmt
        {
            set { mReimCapNonApprovedAmt = value; }
            get { return mReimCapNonApprovedAmt; }
        }
        ///---------- Exit Capturing ----------
        public string ExitCapReasonOfLeaving
        {
            set { mExitCapReasonOfLeaving = value; }
            get { return mExitCapReasonOfLeaving; }
        }
        /// <summary>
        /// The ExitCap strings and ShowAttchToExitRouteAprOnly each map one-to-one onto an
        /// m-prefixed field of the matching name.
        /// </summary>
        public string ExitCapPersDissatisfied
        {
            set { mExitCapPersDissatisfied = value; }
            get { return mExitCapPersDissatisfied; }
        }
        public string ExitCapRetain
        {
            set { mExitCapRetain = value; }
            get { return mExitCapRetain; }
        }
        public string ShowAttchToExitRouteAprOnly
        {
            set { mShowAttchToExitRouteAprOnly = value; }
            get { return mShowAttchToExitRouteAprOnly; }
        }
        public string MarkInOutAsX
        {
            set { mMarkInOutAsX = value; }
            get { return mMarkInOutAsX; }
        }
        /// <summary>
        /// LtLeaveType is a string, while LatemarkLWP, NoOfDecimalPlaces and COPlusHalfDay are ints
        /// that default to 0, so a reader cannot tell an explicit 0 from a value that was never
        /// set.
        /// </summary>
        public string LtLeaveType { set; get; }
        public int LatemarkLWP { set; get; }
        public int NoOfDecimalPlaces { set; get; }
        public int COPlusHalfDay { set; get; }
        /// <summary>
        /// RestrictedMonthsForLeave holds any list of months as one string, and its format is
        /// neither parsed nor checked here.
        /// </summary>
        public string RestrictedMonthsForLeave { get; set; }
        /// <summary>
        /// The swipe and shift-allocation settings from here to AllocateShftMaxOutTmeDay all wrap
        /// m-prefixed fields and keep each value exactly as it was set.
        /// </summary>
        public string ConsiderDPOnSwipeInentry
        {
            set { mConsiderDPOnSwipeInentry = value; }
            get { return mConsiderDPOnSwipeInentry; }
        }

        public string ConsiderLowercutoff
        {
            set { mConsiderLowercutoff = value; }
            get { return mConsiderLowercutoff; }
        }

        public string DoNotConsiderRecordsforSwipeDt
        {
            set { mDoNotConsiderRecordsforSwipeDt = value; }
            get { return mDoNotConsiderRecordsforSwipeDt; }
        }

        public string CheckMissingSwipeRecalculate
        {
            set { mCheckMissingSwipeRecalculate = value; }
            get { return mCheckMissingSwipeRecalculate; }
        }

        public string AsignAutoSiftforIZFlag
        {
            set { mAsignAutoSiftforIZFlag = value; }
            get { return mAsignAutoSiftforIZFlag; }
        }

        public string AllocateShiftBasedOnInTime
        {
            set { mAllocateShiftBasedOnInTime = value; }
            get { return mAllocateShiftBasedOnInTime; }
        }

        public string AllocateShiftIfInTime
        {
            set { mAllocateShiftIfInTime = value; }
            get { return mAllocateShiftIfInTime; }
        }

        public string AllocateShftMaxOutTmeDay
        {
            set { mAllocateShftMaxOutTmeDay = value; }
            get { return mAllocateShftMaxOutTmeDay; }
        }
        /// <summary>
        /// KeepOgInOutReg, AltSwipeDate and MyAttenDateRange are auto-properties; AltSwipeDate and
        /// MyAttenDateRange are strings rather than dates, so assigning them runs no date parsing
        /// or range check.
        /// </summary>
        public string KeepOgInOutReg { get; set; }
        public string AltSwipeDate { get; set; }
        public string MyAttenDateRange { get; set; }

        /// <summary>
        /// R3UtilityAnniversaryMail and R3UtilityBirthdayMail wrap named fields, while
        /// R3UtilityWorkAnniversaryMail is an auto-property, and the three hold independent values.
        /// </summary>
        public string R3UtilityAnniversaryMail
        {
            set { mR3UtilityAnniversaryMail = value; }
            get { return mR3UtilityAnniversaryMail; }
        }
        public string R3UtilityWorkAnniversaryMail { get; set; }

        public string R3UtilityBirthdayMail
        {
            set { mR3UtilityBirthdayMail = value; }
            get { return mR3UtilityBirthdayMail; }
        }
        public string R2UtilityAbsentDays
        {
            set { mR2UtilityAbsentDays = value; }
            get { return mR2UtilityAbsentDays; }
        }
        /// <summary>
        /// The R9 and R10 values, R10AutoDaylokDays included, are strings, so a day count stored
        /// here needs parsing, and text such as an empty string is accepted as is.
        /// </summary>
        public string R9ReminderXDays { get; set; }
        public string R9ReminderMailHR { get; set; }
        public string R10AutoDaylok { get; set; }
        public string R10AutoDaylokDays { get; set; }
        public string AutoRunRUtility { get; set; }
        public string EmpStatusNotAsResign
        {
            set { mEmpStatusNotAsResign = value; }
            get { return mEmpStatusNotAsResign; }
        }
        public string HideAprFBtoEmp { get; set; }
        public string HideHigherAprFB { get; set; }
        public string ShowSelfFBtoECApr { get; set; }
        /// <summary>
        /// This public auto-property is itself the storage that DontShowReasonOfLeave reads and
        /// writes, so the setting can be reached under both names. For example, setting
        /// DontShowReasonOfLeave and then reading mDontShowReasonOfLeave returns that same value,
        /// and assigning either name changes what the other returns.
        /// </summary>
        public string mDontShowReasonOfLeave { get; set; }
        public string DontShowReasonOfLeave
        {
            set { mDontShowReasonOfLeave = value; }
            get { return mDontShowReasonOfLeave; }
        }
        /// <summary>
        /// The exit, print and questionnaire settings from here down to PrintAprNameforODReq are
        /// independent auto-property strings with no checks between them.
        /// </summary>
        public string AllowEmpPrint { get; set; }
        public string ExitReq_DocMandatory { get; set; }
        public string LockLastWorkingDate { get; set; }
        public string RemoveQASOptionalQuestion { get; set; }
        public string UpdateFNF { get; set; }
        public string BranchwisePFNo { get; set; }
        public string RestrictLeaveCnclForProcMnth { get; set; }

        public string AllQASMandatory { get; set; }
        public string ShowLeaveDesc { get; set; }
        public string AllowExitInterview { get; set; }
        public string AllowEmpRevokeReq { get; set; }
        public string PrintEmpDeptforODReq { get; set; }
        public string PrintAprNameforODReq { get; set; }

        public string ShowEmpDtls { get; set; }
        public string ShowSwipeDtls { get; set; }
        public string ShowPendingTimeSheet { get; set; }
        public string ShowPendingExpense { get; set; }
        /// <summary>
        /// Most R7 checks have a matching SendHodEmail flag beside them, but each pair is stored
        /// separately, so clearing a check leaves its email flag as it was.
        /// </summary>
        public string R7LateMark { get; set; }
        public string R7LateMarkSendHodEmail { get; set; }
        public string R7LateComingForday { get; set; }
        public string R7LateComingForyest { get; set; }
        public string R7EarlyGoingtoday { get; set; }
        public string R7EarlyGoingtodaySendHodEmail { get; set; }
        public string R7EarlyGoingYday { get; set; }
        public string R7EarlyGoingYdaySendHodEmail { get; set; }
        public string R7NoMarkInOutYday { get; set; }
        public string R7NoMarkInOutYdaySendHodEmail { get; set; }
        public string R7NoMarkInOutXday { get; set; }
        public string R7NoMarkInOutXdaySendHodEmail { get; set; }
        public string R7UtilityAbsentDays { get; set; }
        //-----------"Reminder - Pending Desk On/Aft"
        public string ReqDeskPendingCount { get; set; }
        /// <summary>
        /// SendApprDetails and FNFSendApprDetails are distinct strings, so each is set
        /// independently of the other.
        /// </summary>
        public string SendApprDetails { get; set; }
        public string FNFSendApprDetails { get; set; }

        public string SuffixLeaveType { get; set; }
        public string AttenUtility_CreditLeaveWOPH { get; set; }
        /// <summary>
        /// The log-file and image path settings are plain strings; nothing checks that a path
        /// exists or is well formed when it is set.
        /// </summary>
        public string AttenLogfilePath { get; set; }
        public string RecalLogfilePath { get; set; }
        public string SUtilBirthImgPath { get; set; }
        public string SUtilAnnirImgPath { get; set; }
        public string SUtilW_AnnirImgPath { get; set; }
        public string EmpDataServicefilePath { get; set; }
        //---Leave Mangement-----
        public int LMRealTimeLeaveBalance { get; set; }
        public int CLEmployeeNotConfirmed { get; set; }
        public int RoundNetSalary { get; set; }
        //--Supervisor Email--
        public string EmailToManagerShortLeave { get; set; }
        /// <summary>
        /// The short-leave email and SMS settings for manager and employee are kept apart, so each
        /// channel and recipient is configured on its own.
        /// </summary>
        public string EmailToEmpShortLeave { get; set; }
        public string SMSToManagerShortLeave { get; set; }
        public string SMSToEmpShortLeave { get; set; }
        public string ShortLeaveEmailApprove { get; set; }
        public string RevokeEmailToManagerShortLeave { get; set; }
        public string EmailSameStgApprShortLeave { get; set; }
        public string ShortLeaveRemarkMandatory { get; set; }
        public int id { set; get; }
        /// <summary>
        /// FromRating and ToRating are decimals with no check that FromRating is at most ToRating,
        /// so a pair such as 4.5 and 3.0 is stored exactly as given.
        /// </summary>
        public decimal FromRating { set; get; }
        public decimal ToRating { set; get; }
        public string Remarks { set; get; }
        public string Rating { set; get; }
        /// <summary>
        /// The CalCorrFactor settings come in five HOD levels for goals and five for KRA, each a
        /// separate string, so level 3 can be set while levels 1 and 2 are still null.
        /// </summary>
        public string CalCorrFactorforGoalHOD1 { set; get; }
        public string CalCorrFactorforGoalHOD2 { set; get; }
        public string CalCorrFactorforGoalHOD3 { set; get; }
        public string CalCorrFactorforGoalHOD4 { set; get; }
        public string CalCorrFactorforGoalHOD5 { set; get; }

        public string CalCorrFactorforKRAHOD1 { set; get; }
        public string CalCorrFactorforKRAHOD2 { set; get; }
        public string CalCorrFactorforKRAHOD3 { set; get; }
        public string CalCorrFactorforKRAHOD4 { set; get; }
        public string CalCorrFactorforKRAHOD5 { set; get; }

        /// <summary>
        /// The Show and Hide appraisal flags are bytes, holding 0 to 255 and defaulting to 0. An
        /// int must be cast to assign them, and in an unchecked context (byte)256 becomes 0, so
        /// computed values need to stay in range before assignment.
        /// </summary>
        public byte showprogressbar { set; get; }
        public byte ShowGoalHeadCategoryWtg { set; get; }
        public byte ShowSlabInfoWithRating { set; get; }
        public byte ShowKPISectionalScoreCal { set; get; }
        public byte ShowTrainingAndKnowledge { set; get; }
        public byte ShowPotentialAssessments { set; get; }
        public byte ShowPastAppraisalData { set; get; }
        public byte Show9boxData { set; get; }
        public byte ShowKPIHODLevel1Rating { set; get; }
        public byte ShowKPIHODLevel2Rating { set; get; }
        public byte ShowKPIHODLevel3Rating { set; get; }
        public byte ShowKPIHODLevel4Rating { set; get; }
        public byte ShowKPIHODLevel5Rating { set; get; }
        public byte ShowKPIAverageScore { set; get; }
        public byte HideKPIEvaluationParameter { set; get; }
        public byte HideKPICF { set; get; }
        public byte HideKPIMaxScore { set; get; }
        public byte HideKPIWeightageScore { set; get; }
        public byte ShowmanagerRemarks { set; get; }
        public byte ShowFinalassessmentRemarkRating { set; get; }
        public byte ShowFeedback { set; get; }
        public string calEffecHrsforZflag { set; get; }
        public string DonotDeleteWeekOffShift { set; get; }
        /// <summary>
        /// The six AssetBookingRequest settings cover each direction among employee, manager and
        /// HR, and each is stored separately, so enabling one direction leaves the reverse
        /// direction unchanged.
        /// </summary>
        public string AssetBookingRequestByEmpToMgr { get; set; }
        public string AssetBookingRequestByEmpToHR { get; set; }
        public string AssetBookingRequestByMgrToEmp { get; set; }
        public string AssetBookingRequestByMgrToHR { get; set; }
        public string AssetBookingRequestByHRToEmp { get; set; }
        public string AssetBookingRequestByHRToMgr { get; set; }


        #endregion

        #region public constructors
        /// <summary>
        /// The only member here that runs logic: it keeps the provider string and immediately uses
        /// it to build objDB, so every instance starts with objDB already set for that provider.
        /// </summary>
        public PayslipUserSetUp(string mProvider)
        {
            // The field is assigned first and the factory is then called with this.mProvider, so
            // the stored provider and the one used to build objDB are always the same value.
            this.mProvider = mProvider;
            // objDB takes whatever CreateFactory returns; if that call throws, the exception
            // leaves the constructor and no instance is produced.
            objDB = PelriZa.Factory.GalroNor.CreateFactory(this.mProvider);
        }
        #endregion

         
    }

  
}
