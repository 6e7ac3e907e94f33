/*
 * Holds configuration values for PayslipUserSetUp as plain get and set properties, grouped loosely
 * by name prefixes such as Email, SMS, Visitor, Col, Row, Box, Pass and CTC. Explicit properties
 * read and write private m-prefixed fields, and auto-properties keep their own hidden storage. No
 * accessor validates, converts or cross-checks anything, so a later reader gets exactly what a
 * caller assigned. Most switches are strings with no fixed vocabulary enforced here, while numeric
 * settings use float, double, decimal, int or byte depending on the property, so callers must
 * supply the matching type. No order of calls is required.
 */
using System;
using System.Web.UI.HtmlControls;
using System.Web.UI;
using System.Web.UI.WebControls;

using WebConnection;

namespace HRUserSetup
{
    public partial class PayslipUserSetUp
    {
        /// <summary>
        /// Reads and writes mAllowBlankJDforVacancyReq directly. The setter stores any string,
        /// including null or empty, without normalising it, so code that tests this flag must
        /// handle every spelling a caller may have stored.
        /// </summary>
        public string AllowBlankJDforVacancyReq
        {
            get { return mAllowBlankJDforVacancyReq; }
            set { mAllowBlankJDforVacancyReq = value; }
        }
        /// <summary>
        /// Passes values straight to and from mSendInterviewScheduleMail. The run of declarations
        /// that follows switches to auto-properties, which have no m-prefixed field behind them.
        /// </summary>
        public string SendInterviewScheduleMail
        {
            get { return mSendInterviewScheduleMail; }
            set { mSendInterviewScheduleMail = value; }
        }
        /// <summary>
        /// MaximumMarksByPanelist is a string, not a number, so any arithmetic on it needs a parse
        /// by the caller. An unset auto-property string is null.
        /// </summary>
        public string MaximumMarksByPanelist { get; set; }
        /// <summary>
        /// The lbl-prefixed members are string auto-properties, not Label controls, so assigning to
        /// them only stores text.
        /// </summary>
        public string lblVacancyNature { get; set; }
        public string lblVacancyRemark { get; set; }
        public string lblVacancyReason { get; set; }
        public string lblVacancyNatureOfReplacement { get; set; }
        public string lblCandidateReferenceRemark { get; set; }
        public string lblCandidateMedicalRemark { get; set; }
        /// <summary>
        /// lblCandidateDocument1 to lblCandidateDocument5 are five independent strings with no
        /// collection behind them, so code that handles every document must name each property
        /// explicitly.
        /// </summary>
        public string lblCandidateDocument1 { get; set; }
        public string lblCandidateDocument2 { get; set; }
        public string lblCandidateDocument3 { get; set; }
        public string lblCandidateDocument4 { get; set; }
        public string lblCandidateDocument5 { get; set; }
        /// <summary>
        /// Generate9BoxSetUp is a string switch. The Xaxis, Yaxis, Col, Row and Box members below
        /// can be read and written whatever this switch holds, because no accessor consults it.
        /// </summary>
        public string Generate9BoxSetUp { get; set; }
        public string Xaxis { get; set; }
        public string Yaxis { get; set; }
        /// <summary>
        /// Each of the three columns has a Range1, a Range2 and a Title, all strings. No accessor
        /// checks that Range1 is below Range2 or that adjacent columns do not overlap, so
        /// Col1Range1 "60" with Col1Range2 "40" is stored unchanged.
        /// </summary>
        public string Col1Range1 { get; set; }
        public string Col1Range2 { get; set; }
        public string Col1Title { get; set; }
        public string Col2Range1 { get; set; }
        public string Col2Range2 { get; set; }
        public string Col2Title { get; set; }
        public string Col3Range1 { get; set; }
        public string Col3Range2 { get; set; }
        public string Col3Title { get; set; }
        /// <summary>
        /// Rows mirror columns: three Range1, Range2 and Title triples with no ordering or numeric
        /// checks, so the values stay text until a reader parses them.
        /// </summary>
        public string Row1Range1 { get; set; }
        public string Row1Range2 { get; set; }
        public string Row1Title { get; set; }
        public string Row2Range1 { get; set; }
        public string Row2Range2 { get; set; }
        public string Row2Title { get; set; }
        public string Row3Range1 { get; set; }
        public string Row3Range2 { get; set; }
        public string Row3Title { get; set; }
        /// <summary>
        /// Box1 to Box9 give nine Title, Desc and Color triples, matching three columns times three
        /// rows. This code defines no link between a box number and a particular column and row, so
        /// any such mapping comes from the code that reads them.
        /// </summary>
        public string Box1Title { get; set; }
        public string Box1Desc { get; set; }
        /// <summary>
        /// Box colors are free-form strings. Nothing checks their format, so a value a renderer
        /// cannot parse is stored as readily as a valid one.
        /// </summary>
        public string Box1Color { get; set; }
        public string Box2Title { get; set; }
        public string Box2Desc { get; set; }
        public string Box2Color { get; set; }
        public string Box3Title { get; set; }
        public string Box3Desc { get; set; }
        public string Box3Color { get; set; }
        public string Box4Title { get; set; }
        public string Box4Desc { get; set; }
        public string Box4Color { get; set; }
        public string Box5Title { get; set; }
        public string Box5Desc { get; set; }
        public string Box5Color { get; set; }
        public string Box6Title { get; set; }
        public string Box6Desc { get; set; }
        public string Box6Color { get; set; }
        public string Box7Title { get; set; }
        public string Box7Desc { get; set; }
        public string Box7Color { get; set; }
        public string Box8Title { get; set; }
        public string Box8Desc { get; set; }
        public string Box8Color { get; set; }
        public string Box9Title { get; set; }
        public string Box9Desc { get; set; }
        public string Box9Color { get; set; }
        /// <summary>
        /// LabelXTitle and LabelYTitle are stored separately from Xaxis and Yaxis, so setting one
        /// pair leaves the other untouched.
        /// </summary>
        public string LabelXTitle { get; set; }
        public string LabelYTitle { get; set; }
        public string DntAllowToResign { get; set; }
        /// <summary>
        /// Passes values to and from mAllowShiftSelectForRegularization. As with every field-backed
        /// property here, reading before any assignment returns whatever that field was initialised
        /// to.
        /// </summary>
        public string AllowShiftSelectForRegularization
        {
            get { return mAllowShiftSelectForRegularization; }
            set { mAllowShiftSelectForRegularization = value; }
        }
        public string ShowEffHrs
        {
            get { return mShowEffHrs; }
            set { mShowEffHrs = value; }
        }
        /// <summary>
        /// The single-line properties from here on use the same pass-through pattern written
        /// compactly. Each getter returns its m-prefixed field, and each setter overwrites it with
        /// no event or side effect.
        /// </summary>
        public string EmailToHODSwipe { get { return mEmailToHODSwipe; } set { mEmailToHODSwipe = value; } }
        public string SMSToHODSwipe { get { return mSMSToHODSwipe; } set { mSMSToHODSwipe = value; } }
        public string CalcDayInstWebAtten { get { return mCalcDayInstWebAtten; } set { mCalcDayInstWebAtten = value; } }
        public string HideIPAddrAndMachName { get { return mHideIPAddrAndMachName; } set { mHideIPAddrAndMachName = value; } }
        public string SendInOutDetailsToApprover { get { return mSendInOutDetailsToApprover; } set { mSendInOutDetailsToApprover = value; } }
        public string HideInOutTimeforSwipeReq { get { return mHideInOutTimeforSwipeReq; } set { mHideInOutTimeforSwipeReq = value; } }
        public string DoNotAllowAprToMarkFutureAtten { get { return mDoNotAllowAprToMarkFutureAtten; } set { mDoNotAllowAprToMarkFutureAtten = value; } }
        /// <summary>
        /// AltSandwichRule is a string flag stored as given. Any rule logic it selects lives in
        /// whatever reads it, because this accessor has none.
        /// </summary>
        public string AltSandwichRule { get { return mAltSandwichRule; } set { mAltSandwichRule = value; } }
        /// <summary>
        /// IncentiveColumns holds one string stored whole, so if it carries several entries the
        /// reader must split them.
        /// </summary>
        public string IncentiveColumns { get { return mIncentiveColumns; } set { mIncentiveColumns = value; } }
        public string VisitorEmailOnArrival { get { return mVisitorEmailOnArrival; } set { mVisitorEmailOnArrival = value; } }
        public string VisitorEmailOnLeave { get { return mVisitorEmailOnLeave; } set { mVisitorEmailOnLeave = value; } }
        public string VisitorSmsOnArrival { get { return mVisitorSmsOnArrival; } set { mVisitorSmsOnArrival = value; } }
        public string VisitorSmsOnLeave { get { return mVisitorSmsOnLeave; } set { mVisitorSmsOnLeave = value; } }
        /// <summary>
        /// RevokeEmailRequestDesk, DisplayReqPrefix and EmailSameStgAppr_reqDesk are
        /// auto-properties without m-prefixed fields, so the property itself is the only access
        /// point.
        /// </summary>
        public string RevokeEmailRequestDesk { get; set; }
        public string DisplayReqPrefix { get; set; }
        public string EmailSameStgAppr_reqDesk { get; set; }
        public string EmailToHODResign { get { return mEmailToHODResign; } set { mEmailToHODResign = value; } }
        public string EmailToEmpResign { get { return mEmailToEmpResign; } set { mEmailToEmpResign = value; } }
        /// <summary>
        /// Col1IsVisible has a capital I, while Col2isVisible to Col9isVisible use a lowercase i,
        /// and C# names are case-sensitive, so each must be written exactly as declared. These nine
        /// numbered column groups are separate from the Col1Range and Col1Title members above,
        /// which cover only three columns.
        /// </summary>
        public string Col1IsVisible { get; set; }
        public string Col2isVisible { get; set; }
        public string Col3isVisible { get; set; }
        public string Col4isVisible { get; set; }
        public string Col5isVisible { get; set; }
        public string Col6isVisible { get; set; }
        public string Col7isVisible { get; set; }
        public string Col8isVisible { get; set; }
        public string Col9isVisible { get; set; }
        /// <summary>
        /// Col1DataType to Col9DataType are strings with no enforced set of type names, so a reader
        /// that switches on them needs a default branch for unexpected text.
        /// </summary>
        public string Col1DataType { get; set; }
        public string Col2DataType { get; set; }
        public string Col3DataType { get; set; }
        public string Col4DataType { get; set; }
        public string Col5DataType { get; set; }
        public string Col6DataType { get; set; }
        public string Col7DataType { get; set; }
        public string Col8DataType { get; set; }
        public string Col9DataType { get; set; }
        /// <summary>
        /// The captions complete a triple per column (visibility, data type and caption) across
        /// nine columns. The three sets line up only by the number in their names, so adding a
        /// tenth column means adding all three properties.
        /// </summary>
        public string Col1Caption { get; set; }
        public string Col2Caption { get; set; }
        public string Col3Caption { get; set; }
        public string Col4Caption { get; set; }
        public string Col5Caption { get; set; }
        public string Col6Caption { get; set; }
        public string Col7Caption { get; set; }
        public string Col8Caption { get; set; }
        public string Col9Caption { get; set; }
        public string SMSToHODResign { get { return mSMSToHODResign; } set { mSMSToHODResign = value; } }
        public string SMSToEmpResign { get { return mSMSToEmpResign; } set { mSMSToEmpResign = value; } }
        /// <summary>
        /// FrzSalAccWFExitRoute is field-backed, while the two UnFrz properties after it are
        /// auto-properties. The three hold independent values, so setting one never changes the
        /// others.
        /// </summary>
        public string FrzSalAccWFExitRoute { get { return mFrzSalAccWFExitRoute; } set { mFrzSalAccWFExitRoute = value; } }
        public string UnFrzSalAccWFClearRoute { get; set; }
        public string UnFrzSalAccIfAppRevoked { get; set; }
        public string ReasonCompForResigReq { get { return mReasonCompForResigReq; } set { mReasonCompForResigReq = value; } }
        public string ShowVisitorPhoto { get { return mShowVisitorPhoto; } set { mShowVisitorPhoto = value; } }
        public string TerminateW_StageEmpResign { get { return mTerminateW_StageEmpResign; } set { mTerminateW_StageEmpResign = value; } }
        public string Allowapprover_Modifylastdate { get { return mAllowapprover_Modifylastdate; } set { mAllowapprover_Modifylastdate = value; } }
        /// <summary>
        /// CoEnchRestrictHrsFrmDt_CU and CoEnchRestrictHrsToDt_CU are nullable, so null means
        /// unset. No check keeps the from date on or before the to date, and either can be null
        /// while the other holds a value.
        /// </summary>
        public DateTime? CoEnchRestrictHrsFrmDt_CU { get; set; }
        public DateTime? CoEnchRestrictHrsToDt_CU { get; set; }
        /// <summary>
        /// CoEnchRestrictHrsVal_CU is a decimal that starts at 0m, so an unset value cannot be told
        /// apart from an explicit zero. The string CoEnchRestrictHrs_CU beside it is stored
        /// separately, and nothing ties the two together.
        /// </summary>
        public decimal CoEnchRestrictHrsVal_CU { get; set; }
        public string CoEnchRestrictHrs_CU { get { return mCoEnchRestrictHrs_CU; } set { mCoEnchRestrictHrs_CU = value; } }
        /// <summary>
        /// AllowPastDaysEntry is a nullable DateTime, so callers assign a date or null rather than
        /// a flag string.
        /// </summary>
        public DateTime? AllowPastDaysEntry { get; set; }
        public string EmailToHRRecr { get { return mEmailToHRRecr; } set { mEmailToHRRecr = value; } }
        public string EmailToHODRecr { get { return mEmailToHODRecr; } set { mEmailToHODRecr = value; } }
        public string SMSToHRRecr { get { return mSMSToHRRecr; } set { mSMSToHRRecr = value; } }
        public string SMSToHODRecr { get { return mSMSToHODRecr; } set { mSMSToHODRecr = value; } }
        /// <summary>
        /// LastPasswordDate is a non-nullable DateTime. Before it is set it holds
        /// default(DateTime), which equals DateTime.MinValue, so subtracting it from the current
        /// time yields a span of roughly two thousand years rather than an error.
        /// </summary>
        public DateTime LastPasswordDate
        {
            get { return mLastPasswordDate; }
            set { mLastPasswordDate = value; }
        }
        public string SetPassPolicies
        {
            get { return mSetPassPolicies; }
            set { mSetPassPolicies = value; }
        }

        public string SendNumericPwdToUser
        {
            get { return mSendNumericPwdToUser; }
            set { mSendNumericPwdToUser = value; }
        }
        /// <summary>
        /// PassExpiryDays is a float, which holds whole day counts exactly up to 16,777,216.
        /// Fractional values such as 30.5 are accepted as they are.
        /// </summary>
        public float PassExpiryDays
        {
            get { return mPassExpiryDays; }
            set { mPassExpiryDays = value; }
        }
        public string SetPassLegth
        {
            get { return mSetPassLegth; }
            set { mSetPassLegth = value; }
        }
        /// <summary>
        /// PassLengthFrom and PassLengthTo are floats with no check that From is not above To or
        /// that either is a whole number, so a pair such as 12 and 8 is stored unchanged.
        /// SetPassLegth is a separate string that nothing here links to them.
        /// </summary>
        public float PassLengthFrom
        {
            get { return mPassLengthFrom; }
            set { mPassLengthFrom = value; }
        }
        public float PassLengthTo
        {
            get { return mPassLengthTo; }
            set { mPassLengthTo = value; }
        }
        public string FirstLogChangePass
        {
            get { return mFirstLogChangePass; }
            set { mFirstLogChangePass = value; }
        }

        public string MapIntime
        {
            get { return mMapIntime; }
            set { mMapIntime = value; }
        }

        public string MapOuttime
        {
            get { return mMapOuttime; }
            set { mMapOuttime = value; }
        }

        public string AllowWO
        {
            get { return mAllowWO; }
            set { mAllowWO = value; }
        }

        public string AllowPH
        {
            get { return mAllowPH; }
            set { mAllowPH = value; }
        }

        /// <summary>
        /// SumProcessData, MShowDept and MShowDesig are floats, unlike most switches in this class,
        /// so callers pass numbers. Their fields keep the full property name after the m, as in
        /// mMShowDept.
        /// </summary>
        public float SumProcessData
        {
            get { return mSumProcessData; }
            set { mSumProcessData = value; }
        }

        public float MShowDept
        {
            get { return mMShowDept; }
            set { mMShowDept = value; }
        }

        public float MShowDesig
        {
            get { return mMShowDesig; }
            set { mMShowDesig = value; }
        }

        /// <summary>
        /// The overtime and early or late limits here are floats with no bound, so a negative value
        /// is stored as readily as a positive one. maxOTOuttime reads mmaxOTOuttime, whose doubled
        /// m is part of the field name.
        /// </summary>
        public float MHalfOTHrs
        {
            get { return mMHalfOTHrs; }
            set { mMHalfOTHrs = value; }
        }

        public float maxOTOuttime
        {
            get { return mmaxOTOuttime; }
            set { mmaxOTOuttime = value; }
        }

        public float maxOTIntime
        {
            get { return mmaxOTIntime; }
            set { mmaxOTIntime = value; }
        }

        public float maxEarlyHrs
        {
            get { return mmaxEarlyHrs; }
            set { mmaxEarlyHrs = value; }
        }

        public float maxLateHrs
        {
            get { return mmaxLateHrs; }
            set { mmaxLateHrs = value; }
        }

        /// <summary>
        /// DayWork and DayWorkCal are two separate strings, and storing one neither derives nor
        /// updates the other.
        /// </summary>
        public string DayWork
        {
            get { return mDayWork; }
            set { mDayWork = value; }
        }

        public string DayWorkCal
        {
            get { return mDayWorkCal; }
            set { mDayWorkCal = value; }
        }

        public string OverTime
        {
            get { return mOverTime; }
            set { mOverTime = value; }
        }

        public string WeeklyOffHrsOT
        {
            get { return mWeeklyOffHrsOT; }
            set { mWeeklyOffHrsOT = value; }
        }

        public string DayOT
        {
            get { return mDayOT; }
            set { mDayOT = value; }
        }

        /// <summary>
        /// OtApprov, InOtApprov and OutOtApprov are three independent flags. Setting OtApprov does
        /// not carry over to the in or out variants, so any combined meaning must be worked out by
        /// the reader.
        /// </summary>
        public string OtApprov
        {
            get { return mOtApprov; }
            set { mOtApprov = value; }
        }

        public string InOtApprov
        {
            get { return mInOtApprov; }
            set { mInOtApprov = value; }
        }

        public string LateOT
        {
            get { return mLateOT; }
            set { mLateOT = value; }
        }

        /// <summary>
        /// LateOTGrace is text, so any numeric use needs a parse by the reader.
        /// </summary>
        public string LateOTGrace
        {
            get { return mLateOTGrace; }
            set { mLateOTGrace = value; }
        }

        public string LateMarkCal
        {
            get { return mLateMarkCal; }
            set { mLateMarkCal = value; }
        }

        public string Swapping
        {
            get { return mSwapping; }
            set { mSwapping = value; }
        }

        public string LateMark
        {
            get { return mLateMark; }
            set { mLateMark = value; }
        }

        /// <summary>
        /// DayAbsentNo and LateMarkNo are strings, while GraceLateMarkNo further down is a double,
        /// so settings that look alike come in two different types.
        /// </summary>
        public string DayAbsentNo
        {
            get { return mDayAbsentNo; }
            set { mDayAbsentNo = value; }
        }

        public string LateMarkNo
        {
            get { return mLateMarkNo; }
            set { mLateMarkNo = value; }
        }

        public string OutOtApprov
        {
            get { return mOutOtApprov; }
            set { mOutOtApprov = value; }
        }


        public string DayLate
        {
            get { return mDayLate; }
            set { mDayLate = value; }
        }

        /// <summary>
        /// BetweenWOPH reads and writes mbetweenwoph, whose name is all lowercase, unlike the
        /// property's.
        /// </summary>
        public string BetweenWOPH
        {
            get { return mbetweenwoph; }
            set { mbetweenwoph = value; }
        }

        /// <summary>
        /// From here on many property names differ from their fields: AddressPrint uses maddress
        /// and AaddressType uses maddresstype. Searching for the property name will therefore not
        /// find direct writes to the field.
        /// </summary>
        public string AddressPrint
        {
            get { return maddress; }
            set { maddress = value; }
        }
        public string AaddressType
        {
            get { return maddresstype; }
            set { maddresstype = value; }
        }
        public string AdNumber
        {
            get { return madnumber; }
            set { madnumber = value; }
        }
        public string AuthorizedPerson
        {
            get { return mauthorizedperson; }
            set { mauthorizedperson = value; }
        }
        public string BalLeavePrint
        {
            get { return mballeave; }
            set { mballeave = value; }
        }
        public string BalLoanPrint
        {
            get { return mballoan; }
            set { mballoan = value; }
        }
        public string BasicPrint
        {
            get { return mbasic; }
            set { mbasic = value; }
        }
        public string BranchLabel
        {
            get { return mbranch; }
            set { mbranch = value; }
        }
        public string CategoryLabel
        {
            get { return mcategory; }
            set { mcategory = value; }
        }
        public string CategoryDisp
        {
            get { return mcategorydisp; }
            set { mcategorydisp = value; }
        }
        public string ChqNoPrint
        {
            get { return mchqno; }
            set { mchqno = value; }
        }
        /// <summary>
        /// CompanyLogoPrint uses mcompanylogo, a different field from the mlogo1 and mlogo2 behind
        /// Logo1Print and Logo2Print.
        /// </summary>
        public string CompanyLogoPrint
        {
            get { return mcompanylogo; }
            set { mcompanylogo = value; }
        }
        public string CompanyNamePrint
        {
            get { return mcompanyname; }
            set { mcompanyname = value; }
        }
        public string CompFontPrint
        {
            get { return mcompfont; }
            set { mcompfont = value; }
        }
        public string CompLinePrint
        {
            get { return mcompline; }
            set { mcompline = value; }
        }
        public string CounterFoilPrint
        {
            get { return mcounterfoil; }
            set { mcounterfoil = value; }
        }
        public string CumulativeAmtPrint
        {
            get { return mcumulativeamt; }
            set { mcumulativeamt = value; }
        }
        public string DaysPaidSkipPrint
        {
            get { return mdayspaidskip; }
            set { mdayspaidskip = value; }
        }
        public string DeductionHeadPrint
        {
            get { return mdeductionhead; }
            set { mdeductionhead = value; }
        }
        public string DepartmentLabel
        {
            get { return mdepartment; }
            set { mdepartment = value; }
        }
        public string DesigDisp
        {
            get { return mdesigdisp; }
            set { mdesigdisp = value; }
        }
        public string DivisionLabel
        {
            get { return mdivision; }
            set { mdivision = value; }
        }
        public string DojPrint
        {
            get { return mdoj; }
            set { mdoj = value; }
        }
        public string EarningHeadPrint
        {
            get { return mearninghead; }
            set { mearninghead = value; }
        }
        public string EmpAddressPrint
        {
            get { return mempaddress; }
            set { mempaddress = value; }
        }
        /// <summary>
        /// SkipESICNo is stored in mesicno, a field name without the Skip part, so any direct use
        /// of mesicno must be traced back to this property. SkipPFNo and mpfno below follow the
        /// same pattern.
        /// </summary>
        public string SkipESICNo
        {
            get { return mesicno; }
            set { mesicno = value; }
        }
        public string GradeLabel
        {
            get { return mgrade; }
            set { mgrade = value; }
        }
        public string GradeDisp
        {
            get { return mgradedisp; }
            set { mgradedisp = value; }
        }
        /// <summary>
        /// GrossAmtDisp reads mgrossamt. Each Label and Disp pair, such as GroupLabel and
        /// GroupDisp, uses two separate fields, so a label text and a display switch never
        /// overwrite each other.
        /// </summary>
        public string GrossAmtDisp
        {
            get { return mgrossamt; }
            set { mgrossamt = value; }
        }
        public string GroupLabel
        {
            get { return mgroup; }
            set { mgroup = value; }
        }
        public string GroupDisp
        {
            get { return mgroupdisp; }
            set { mgroupdisp = value; }
        }
        public string HeadLineDisp
        {
            get { return mheadline; }
            set { mheadline = value; }
        }
        public string LateHoursDisp
        {
            get { return mlatehours; }
            set { mlatehours = value; }
        }
        public string LeaveEligibilityDisp
        {
            get { return mleaveeli; }
            set { mleaveeli = value; }
        }
        public string LoanSummaryDisp
        {
            get { return mloansummary; }
            set { mloansummary = value; }
        }
        public string LoanTypeNamePrint
        {
            get { return mloantypename; }
            set { mloantypename = value; }
        }
        /// <summary>
        /// Logo1Print and LogoPath1 read different fields, mlogo1 and mplogo1, so the print switch
        /// and the path are separate assignments. Logo2Print and LogoPath2 work the same way.
        /// </summary>
        public string Logo1Print
        {
            get { return mlogo1; }
            set { mlogo1 = value; }
        }
        public string Logo2Print
        {
            get { return mlogo2; }
            set { mlogo2 = value; }
        }
        public string NetPayPrint
        {
            get { return mnetpay; }
            set { mnetpay = value; }
        }
        public string NumToWordsDispPrint
        {
            get { return mnumtowords; }
            set { mnumtowords = value; }
        }
        public string OtherleaveLabel
        {
            get { return motherleave; }
            set { motherleave = value; }
        }
        public string OTHoursDisp
        {
            get { return mothours; }
            set { mothours = value; }
        }
        public string PANNoDisp
        {
            get { return mpanno; }
            set { mpanno = value; }
        }

        /// <summary>
        /// PayPrintOrder and PaySlipFormat are free strings, and no accessor limits them to a known
        /// set of values.
        /// </summary>
        public string PayPrintOrder
        {
            get { return mpayprintorder; }
            set { mpayprintorder = value; }
        }

        public string PaySlipFormat
        {
            get { return mpayslipformat; }
            set { mpayslipformat = value; }
        }
        public string SkipPFNo
        {
            get { return mpfno; }
            set { mpfno = value; }
        }

        public string LogoPath1
        {
            get { return mplogo1; }
            set { mplogo1 = value; }
        }

        public string LogoPath2
        {
            get { return mplogo2; }
            set { mplogo2 = value; }
        }

        public string PrinterSetting
        {
            get { return mprinter; }
            set { mprinter = value; }
        }
        /// <summary>
        /// ShiftDisp, Shift1Disp and Shift2Disp use mshift, mshift1 and mshift2, three unrelated
        /// fields.
        /// </summary>
        public string ShiftDisp
        {
            get { return mshift; }
            set { mshift = value; }
        }
        public string Shift1Disp
        {
            get { return mshift1; }
            set { mshift1 = value; }
        }
        public string Shift2Disp
        {
            get { return mshift2; }
            set { mshift2 = value; }
        }
        public string SkipDept
        {
            get { return mskipdept; }
            set { mskipdept = value; }
        }
        public string SkipDivision
        {
            get { return mskipdivision; }
            set { mskipdivision = value; }
        }
        public string StandardNotesPrint
        {
            get { return mstandardnotes; }
            set { mstandardnotes = value; }
        }
        public string TaxDetailsPrint
        {
            get { return mtaxdetails; }
            set { mtaxdetails = value; }
        }
        /// <summary>
        /// TopBasicPrint and TopBasicValPrint are separate strings, so setting one leaves the other
        /// unchanged.
        /// </summary>
        public string TopBasicPrint
        {
            get { return mtopbasic; }
            set { mtopbasic = value; }
        }
        public string TopBasicValPrint
        {
            get { return mtopbasicval; }
            set { mtopbasicval = value; }
        }
        public string UnitNameLabel
        {
            get { return munitname; }
            set { munitname = value; }
        }
        public string UnitNameDisp
        {
            get { return munitnamedisp; }
            set { munitnamedisp = value; }
        }
        public string V15Disp
        {
            get { return mv15; }
            set { mv15 = value; }
        }


        /// <summary>
        /// WebAddFNF, WebCombineAmt, WebAddSupplimen and WebAddArrears are bytes holding 0 to 255.
        /// Assigning an int needs a cast, and in the default unchecked context (byte)256 wraps to 0
        /// and (byte)-1 wraps to 255.
        /// </summary>
        public byte WebAddFNF
        {
            get { return mWebAddFNF; }
            set { mWebAddFNF = value; }
        }

        public byte WebCombineAmt
        {
            get { return mWebCombineAmt; }
            set { mWebCombineAmt = value; }
        }

        public byte WebAddSupplimen
        {
            get { return mWebAddSupplimen; }
            set { mWebAddSupplimen = value; }
        }

        public byte WebAddArrears
        {
            get { return mWebAddArrears; }
            set { mWebAddArrears = value; }
        }


        /// <summary>
        /// PrintFPFNo is a string like the Skip switches above, so unlike the byte Web switches it
        /// has no numeric range.
        /// </summary>
        public string PrintFPFNo
        {
            get { return mPrintFPFNo; }
            set { mPrintFPFNo = value; }
        }

        /// <summary>
        /// Descriptoin :Skips the payslip number in report.
        /// </summary>
        public string SkipPayslipNo
        {
            get { return mSkipPayslipNo; }
            set { mSkipPayslipNo = value; }
        }

        /// <summary>
        /// Descriptoin :This data is used to include the UAN No in payslip report
        /// </summary>
        public string PrintUanNo
        {
            get { return mPrintUanNo; }
            set { mPrintUanNo = value; }
        }

        /// <summary>
        /// MinAsLatemark is a string, while GraceLateMarkNo below is a double, so late-mark
        /// settings need different handling depending on which property they come from.
        /// </summary>
        public string MinAsLatemark
        {
            get { return mMinAsLatemark; }
            set { mMinAsLatemark = value; }
        }


        /// <summary>
        /// GraceLateMarkNo defaults to 0.0 and keeps fractions, so 2.5 stays 2.5. Any rounding to a
        /// whole count happens where the value is read.
        /// </summary>
        public double GraceLateMarkNo
        {
            get { return mGraceLateMarkNo; }
            set { mGraceLateMarkNo = value; }
        }

        /// <summary>
        /// MailApproverLeave, MailEmployeeLeave, SMSApproverLeave and SMSEmployeeLeave are four
        /// independent switches, so enabling mail to approvers enables neither SMS nor mail to
        /// employees.
        /// </summary>
        public string MailApproverLeave
        {
            get { return mMailApproverLeave; }
            set { mMailApproverLeave = value; }
        }
        /// <summary>
        /// Descriptoin :Sets the leave future validation based on local date or date which uplaod by user.
        /// </summary>
        public string LeaveFuturedaysValidationBasedOn { get; set; }
        /// <summary>
        /// Descriptoin :Set the basis of intimation of leave,there are two ways Before number of days and before number of hours
        /// </summary>
        public string LeaveIntimationBasedOn { get; set; }
        public string MailEmployeeLeave
        {
            get { return mMailEmployeeLeave; }
            set { mMailEmployeeLeave = value; }
        }
        public string SMSApproverLeave
        {
            get { return mSMSApproverLeave; }
            set { mSMSApproverLeave = value; }
        }

        public string SMSEmployeeLeave
        {
            get { return mSMSEmployeeLeave; }
            set { mSMSEmployeeLeave = value; }
        }
        /// <summary>
        /// SMSSender, SMSUserId, SMSPassword and SMSUrl are stored as the text given, with no
        /// trimming or encoding, so any URL building or escaping falls to the code that sends
        /// messages.
        /// </summary>
        public string SMSSender
        {
            get { return mSMSSender; }
            set { mSMSSender = value; }
        }
        public string SMSUserId
        {
            get { return mSMSUserId; }
            set { mSMSUserId = value; }
        }
        public string SMSPassword
        {
            get { return mSMSPassword; }
            set { mSMSPassword = value; }
        }
        public string SMSUrl
        {
            get { return mSMSUrl; }
            set { mSMSUrl = value; }
        }
        /// <summary>
        /// MailUrl is a plain string kept apart from SMSUrl, so each channel reads its own field.
        /// </summary>
        public string MailUrl
        {
            get { return mMailUrl; }
            set { mMailUrl = value; }
        }
        public string WebDailyAtten
        {
            get { return mWebDailyAtten; }
            set { mWebDailyAtten = value; }
        }

        /// <summary>
        /// The CTC switches are one-line pass-throughs. Each Include, Exclude, Show and Print flag
        /// is stored independently, so none of them implies another.
        /// </summary>
        public string IncludePTinCTC { get { return mIncludePTinCTC; } set { mIncludePTinCTC = value; } }
        public string IncludeESICinCTC { get { return mIncludeESICinCTC; } set { mIncludeESICinCTC = value; } }
        public string IncludePFinCTC { get { return mIncludePFinCTC; } set { mIncludePFinCTC = value; } }
        public string ExculdeDedinCTC { get { return mExculdeDedinCTC; } set { mExculdeDedinCTC = value; } }
        public string ShowCompanyNameInCTC { get { return mShowCompanyNameInCTC; } set { mShowCompanyNameInCTC = value; } }
        public string ShowCompanyAddressInCTC { get { return mShowCompanyAddressInCTC; } set { mShowCompanyAddressInCTC = value; } }
        public string PrintHeaderInCTC { get { return mPrintHeaderInCTC; } set { mPrintHeaderInCTC = value; } }
        public string PrintFooterInCTC { get { return mPrintFooterInCTC; } set { mPrintFooterInCTC = value; } }
        /// <summary>
        /// HeaderValForPrint and FooterValForPrint hold texts, while PrintHeaderInCTC and
        /// PrintFooterInCTC are separate switches. Storing a text leaves the matching switch
        /// unchanged.
        /// </summary>
        public string HeaderValForPrint { get { return mHeaderValForPrint; } set { mHeaderValForPrint = value; } }
        public string FooterValForPrint { get { return mFooterValForPrint; } set { mFooterValForPrint = value; } }
        public string ShowComapanyLogoInCTC { get { return mShowComapanyLogoInCTC; } set { mShowComapanyLogoInCTC = value; } }
        public string DisplayNote { get { return mDisplayNote; } set { mDisplayNote = value; } }
        public string HideMnthAmtfromCTC { get { return mHideMnthAmtfromCTC; } set { mHideMnthAmtfromCTC = value; } }

        public string RejectSLAfterPL { get { return mRejectSLAfterPL; } set { mRejectSLAfterPL = value; } }
        /// <summary>
        /// BirthdayRemBeforeDay, BirthdayRemAfterDay and ExpDateRemindBefore are ints that start at
        /// 0, and the setters accept negatives because they do no range check.
        /// </summary>
        public int BirthdayRemBeforeDay { get { return mBirthdayRemBeforeDay; } set { mBirthdayRemBeforeDay = value; } }
        public int BirthdayRemAfterDay { get { return mBirthdayRemAfterDay; } set { mBirthdayRemAfterDay = value; } }
        public int ExpDateRemindBefore { get { return mExpDateRemindBefore; } set { mExpDateRemindBefore = value; } }

        public string CheckLeaveBeforeDays { get { return mCheckLeaveBeforeDays; } set { mCheckLeaveBeforeDays = value; } }
        /// <summary>
        /// MapDocPath and MobDocPath are stored as given, with no path normalisation or existence
        /// check.
        /// </summary>
        public string MapDocPath { get { return mMapDocPath; } set { mMapDocPath = value; } }
        public string MobDocPath { get { return mMobDocPath; } set { mMobDocPath = value; } }
        /// <summary>
        /// UploadZipFile and AllowUploadingFileUpToX are auto-properties, so their unset value is
        /// null.
        /// </summary>
        public string UploadZipFile { get; set; }
        public string AllowUploadingFileUpToX { get; set; }

        public string AttachEmpCodeNewJoinee { get { return mAttachEmpCodeNewJoinee; } set { mAttachEmpCodeNewJoinee = value; } }
        public string ClientLogo { get { return mClientLogo; } set { mClientLogo = value; } }
        public string SLHalfMode { get { return mSLHalfMode; } set { mSLHalfMode = value; } }
        public string RestrictSLInFuture { get { return mRestrictSLInFuture; } set { mRestrictSLInFuture = value; } }
        public string ExcludeProcessLeave { get { return mExcludeProcessLeave; } set { mExcludeProcessLeave = value; } }
        public string LeaveNote { get { return mLeaveNote; } set { mLeaveNote = value; } }
        public string strCOPlusAppType { get { return mstrCOPlusAppType; } set { mstrCOPlusAppType = value; } }

        public string DisableHalfDayLeave { get { return mDisableHalfDayLeave; } set { mDisableHalfDayLeave = value; } }
        public string HideCOPlus { get { return mHideCOPlus; } set { mHideCOPlus = value; } }

        /// <summary>
        /// hideSelfWtg, ScoreWithoutDeci and HideGraceCol are byte switches with the same 0 to 255
        /// range and cast rules as the Web byte properties. The email switches beside them are
        /// strings.
        /// </summary>
        public byte hideSelfWtg { get { return mhideSelfWtg; } set { mhideSelfWtg = value; } }
        public byte ScoreWithoutDeci { get { return mScoreWithoutDeci; } set { mScoreWithoutDeci = value; } }
        public string PMSNote { get { return mPMSNote; } set { mPMSNote = value; } }
        public byte HideGraceCol { get { return mHideGraceCol; } set { mHideGraceCol = value; } }
        public string EmailToHODPMS { get { return mEmailToHODPMS; } set { mEmailToHODPMS = value; } }
        public string EmailToNextHODPMS { get { return mEmailToNextHODPMS; } set { mEmailToNextHODPMS = value; } }
        public string EmailToHRPMS { get { return mEmailToHRPMS; } set { mEmailToHRPMS = value; } }
        /// <summary>
        /// LeaveEmailApprove and LeaveRevokeMail are stored apart from the MailApproverLeave group,
        /// so each must be set in its own right.
        /// </summary>
        public string LeaveEmailApprove { get { return mLeaveEmailApprove; } set { mLeaveEmailApprove = value; } }
        public string LeaveRevokeMail { get { return mLeaveRevokeMail; } set { mLeaveRevokeMail = value; } }
        /// <summary>
        /// ODNote, COPlusNote, LeaveNote, PMSNote and FlexiBasketNote are free-text strings with no
        /// length limit enforced here.
        /// </summary>
        public string ODNote { get { return mODNote; } set { mODNote = value; } }
        public string COPlusNote { get { return mCOPlusNote; } set { mCOPlusNote = value; } }
        public string SendLeaveBalanceToApprover { get { return mSendLeaveBalanceToApprover; } set { mSendLeaveBalanceToApprover = value; } }
        public string DisableforTypeHalfDayLeave { get { return mDisableforTypeHalfDayLeave; } set { mDisableforTypeHalfDayLeave = value; } }
        public string FlexiBasketNote { get { return mFlexiBasketNote; } set { mFlexiBasketNote = value; } }

    }
}
