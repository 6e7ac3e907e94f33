/*
 * Loads groups of settings from the UserSetup table into members of this partial class, and can
 * delete a whole group. Each loader selects the rows whose DisplayValue names one group and walks
 * them in turn. It matches each SetupType against a fixed list of keys and stores SetupValue in
 * the matching field or property; keys not in the list are skipped. Parameterised calls share the
 * mCmd1 command field, which each call clears and refills. Failures are caught and stored in ex or
 * GlobalFunctions.gException instead of being thrown, so callers must check those members to learn
 * that a load stopped part way.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.OleDb;
using TorriTix;
using System.Data.Common;
using Microsoft.VisualBasic;
using WebConnection;

namespace HRUserSetup
{
    public partial class PayslipUserSetUp
    {
        /// <summary>
        /// To get setup (userid & password) to send email to HR when any employee will retire/confirm in next month/day 
        /// </summary>
        public void GetAdminStdSendEmailToHrSettings()
        {
            string mQry = "";
            OleDbDataAdapter mAdap = null;
            // mDS is replaced by the result of ExecDataSet below. The initial empty DataSet is
            // only left in place if that call throws, and it is not read after that.
            DataSet mDS = new DataSet();
            DataView mDV = new DataView();
            DataRowView mDRV = null;
            int i = 0;

            // The whole read runs inside one try. An exception on any row ends the loop: members
            // assigned from earlier rows stay set, and later ones keep the values they had before
            // the call.
            try
            {
                // Selects only the 'SendEmailToHrSettings' group. Ordering by SetupType makes the
                // assignment order repeatable, so if two rows carry the same key, the one that
                // comes later in that order overwrites the earlier one.
                mQry = "Select SetupType, SetupValue, DisplayValue from UserSetup Where DisplayValue='SendEmailToHrSettings' order by SetupType";
                // objDB.ExecDataSet runs the literal query and returns a DataSet whose first table
                // holds one row per stored key of the group.
                mDS = objDB.ExecDataSet(mQry);
                // Only the first table of the result is read. Wrapping it in a DataView gives
                // indexed access to rows as DataRowView. If no table came back, Tables[0] throws
                // and the exception ends up in ex.
                mDV.Table = mDS.Tables[0];

                // An empty group gives a Count of 0, so no member is touched and every setting
                // keeps whatever value it had before this call.
                for (i = 0; i < mDV.Count; i++)
                {
                    mDRV = mDV[i];
                    // Keys are matched without regard to case because SetupType is lowercased
                    // first, so 'RetiringEmailHR' and 'retiringemailhr' reach the same case. A
                    // null SetupType converts to an empty string and matches nothing, and any key
                    // not listed here is ignored without error.
                    switch (Convert.ToString(mDRV["SetupType"]).ToLower())
                    {
                        case "retiringemaildaybefore":
                            // Appending an empty string turns the cell into text before
                            // conversion. A DBNull cell becomes "" instead of throwing, so a blank
                            // SetupValue sets the member to an empty string rather than leaving
                            // its old value.
                            RetiringEmailDayBefore = Convert.ToString(mDRV["SetupValue"] + ""); ;
                            break;
                        case "retiringemailhr":
                            RetiringEmailHR = Convert.ToString(mDRV["SetupValue"] + ""); ;
                            break;
                        case "restrictgeneralhr":
                            RestrictGeneralHR = Convert.ToString(mDRV["SetupValue"] + ""); ;
                            break;
                        case "restrictgeneralhrids":
                            RestrictGeneralHRIds = Convert.ToString(mDRV["SetupValue"] + ""); ;
                            break;
                        case "retiringemailemp":
                            RetiringEmailEmp = Convert.ToString(mDRV["SetupValue"] + ""); ;
                            break;
                        case "confirmemaildaybefore":
                            ConfirmEmailDayBefore = Convert.ToString(mDRV["SetupValue"] + ""); ;
                            break;
                        case "confirmemailhr":
                            ConfirmEmailHR = Convert.ToString(mDRV["SetupValue"] + ""); ;
                            break;
                        case "confirmemailemp":
                            ConfirmEmailEmp = Convert.ToString(mDRV["SetupValue"] + ""); ;
                            break;
                        case "passportemaildaybefore":
                            PassportEmailDayBefore = Convert.ToString(mDRV["SetupValue"] + ""); ;
                            break;
                        case "passportemailhr":
                            PassportEmailHR = Convert.ToString(mDRV["SetupValue"] + ""); ;
                            break;
                        case "passportemailemp":
                            PassportEmailEmp = Convert.ToString(mDRV["SetupValue"] + ""); ;
                            break;
                        case "drivelicemaildaybefore":
                            DriveLicEmailDayBefore = Convert.ToString(mDRV["SetupValue"] + ""); ;
                            break;
                        case "drivelicemailhr":
                            DriveLicEmailHR = Convert.ToString(mDRV["SetupValue"] + ""); ;
                            break;
                        case "drivelicemailemp":
                            DriveLicEmailEmp = Convert.ToString(mDRV["SetupValue"] + ""); ;
                            break;
                        case "qidlicemaildaybefore":
                            QIDLicEmailDayBefore = Convert.ToString(mDRV["SetupValue"] + ""); ;
                            break;
                        case "qidlicemailhr":
                            QIDLicEmailHR = Convert.ToString(mDRV["SetupValue"] + ""); ;
                            break;
                        case "qidlicemailemp":
                            QIDLicEmailEmp = Convert.ToString(mDRV["SetupValue"] + ""); ;
                            break;
                        case "iqamaemaildaybefore":
                            IqamaEmailDayBefore = Convert.ToString(mDRV["SetupValue"] + ""); ;
                            break;
                        case "iqamaemailhr":
                            IqamaEmailHR = Convert.ToString(mDRV["SetupValue"] + ""); ;
                            break;
                        case "iqamaemailemp":
                            IqamaEmailEmp = Convert.ToString(mDRV["SetupValue"] + ""); ;
                            break;
                        case "aramcoidemaildaybefore":
                            AramcoIdEmailDayBefore = Convert.ToString(mDRV["SetupValue"] + ""); ;
                            break;
                        case "aramcoidemailhr":
                            AramcoIdEmailHR = Convert.ToString(mDRV["SetupValue"] + ""); ;
                            break;
                        case "aramcoidemailemp":
                            AramcoIdEmailEmp = Convert.ToString(mDRV["SetupValue"] + ""); ;
                            break;
                        case "aramcocarstickeremaildaybefore":
                            AramcoCarStickerEmailDayBefore = Convert.ToString(mDRV["SetupValue"] + ""); ;
                            break;
                        case "aramcocarstickeremailhr":
                            AramcoCarStickerEmailHR = Convert.ToString(mDRV["SetupValue"] + ""); ;
                            break;
                        case "aramcocarstickeremailemp":
                            AramcoCarStickerEmailEmp = Convert.ToString(mDRV["SetupValue"] + ""); ;
                            break;
                        case "visaemaildaybefore":
                            VisaEmailDayBefore = Convert.ToString(mDRV["SetupValue"] + ""); ;
                            break;
                        case "visaemailhr":
                            VisaEmailHR = Convert.ToString(mDRV["SetupValue"] + ""); ;
                            break;
                        case "visaemailemp":
                            VisaEmailEmp = Convert.ToString(mDRV["SetupValue"] + ""); ;
                            break;
                        case "policyemaildaybefore":
                            PolicyEmailDayBefore = Convert.ToString(mDRV["SetupValue"] + ""); ;
                            break;
                        case "policyemailhr":
                            PolicyEmailHR = Convert.ToString(mDRV["SetupValue"] + ""); ;
                            break;
                        case "policyemailemp":
                            PolicyEmailEmp = Convert.ToString(mDRV["SetupValue"] + ""); ;
                            break;
                        case "addedempemailhr":
                            AddedEmpEmailHR = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "fnfempemailhr":
                            FNFEmpEmailHR = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "dialypendingappsmailhod":
                            DialyPendingAppsMailHOD = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "appmovementmailemp":
                            AppMovementMailEmp = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "finalappmailhod":
                            FinalAppMailHOD = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "yesterdaymadeappsmailhr":
                            YesterdayMadeAppsMailHR = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "yesterdayapprovedappsmailhr":
                            YesterdayApprovedAppsMailHR = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "yesterdayabsmailhod":
                            YesterdayABSMailHOD = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        // The two SendMailEmpMarkedABS keys are kept as text flags. Their day
                        // counts, at the noofdays keys just below, are parsed to int instead.
                        case "sendmailempmarkedabstohr":
                            SendMailEmpMarkedABSToHR = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "sendmailempmarkedabstohod":
                            SendMailEmpMarkedABSToHOD = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "noofdaysempmarkedabstohod":
                            // Numeric keys go through Conversion.Val, which reads the leading
                            // number in the text and ignores what follows: "5" and "5 days" both
                            // give 5, while "" or "abc" give 0. Convert.ToInt32 then rounds the
                            // double to the nearest integer with ties to even, so "2.5" becomes 2
                            // and "3.7" becomes 4. A value beyond the int range throws
                            // OverflowException and ends the loop.
                            mNoOfDaysEmpMarkedABSToHOD = Convert.ToInt32(Conversion.Val(mDRV["SetupValue"] + ""));
                            break;
                        case "noofdaysempmarkedabstohr":
                            mNoOfDaysEmpMarkedABSToHR = Convert.ToInt32(Conversion.Val(mDRV["SetupValue"] + ""));
                            break;
                        case "noofdaysabsmailhod":
                            mNoOfDaysABSMailHOD = Convert.ToInt32(Conversion.Val(mDRV["SetupValue"] + ""));
                            break;
                        case "noofdayscoplusexpiry":
                            mNoOfDaysCOplusExpiry = Convert.ToInt32(Conversion.Val(mDRV["SetupValue"] + ""));
                            break;
                        case "coplusexpirymailemp":
                            COplusExpiryMailEmp = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "sendemailtohrattenapi":
                            mSendEmailtoHRAttenAPI = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "sendemailtohrrecalculateapi":
                            mSendEmailtoHRReCalculateAPI = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "runlapsedutility":
                            RunLapsedUtility = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        // Key text and member names differ here: 'exitclearancenemaildaybefore'
                        // fills ExitClearanceNotificationEmailDayBefore, and the onboard keys fill
                        // the OnBoardMailSettings members. Searching the code for a key's text
                        // will therefore not find its member by name.
                        case "exitclearancenemaildaybefore":
                            ExitClearanceNotificationEmailDayBefore = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "bdayaniversaryemaildaybefore":
                            BdayAniversaryEmailDayBefore = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "onboardemaildaybefore":
                            OnBoardMailSettingsEmailDayBefore = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "onboardemailtohr":
                            OnBoardMailSettingsEmailHR = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "onboardemailtoemp":
                            OnBoardMailSettingsEmailEMP = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "exitclearancenemailhod":
                            ExitClearanceNotificationEmailHOD = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "employeetrainingemaildaybefore":
                            EmployeeTrainingEmailDayBefore = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "r3utilitybirthdaymail":
                            R3UtilityBirthdayMail = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "r3utilityanniversarymail":
                            R3UtilityAnniversaryMail = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "r3utilityworkanniversarymail":
                            R3UtilityWorkAnniversaryMail = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "confirmemailhod":
                            mConfirmEmailHOD = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "exitclearancenemailemp":
                            mExitClearanceNotificationEmailEMP = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "r2utilityabsentdays":
                            mR2UtilityAbsentDays = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "r7latemark":
                            R7LateMark = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "r7latemarksendhodemail":
                            R7LateMarkSendHodEmail = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "r7earlygoingtoday":
                            R7EarlyGoingtoday = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "r7earlygoingtodaysendhodemail":
                            R7EarlyGoingtodaySendHodEmail = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "r7earlygoingyday":
                            R7EarlyGoingYday = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "r7earlygoingydaysendhodemail":
                            R7EarlyGoingYdaySendHodEmail = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "r7nomarkinoutyday":
                            R7NoMarkInOutYday = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "r7nomarkinoutydaysendhodemail":
                            R7NoMarkInOutYdaySendHodEmail = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "r7nomarkinoutxday":
                            R7NoMarkInOutXday = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "r7nomarkinoutxdaysendhodemail":
                            R7NoMarkInOutXdaySendHodEmail = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "r7utilityabsentdays":
                            R7UtilityAbsentDays = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "sendapprdetails":
                            SendApprDetails = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "fnfsendapprdetails":
                            FNFSendApprDetails = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "reqdeskpendingcount":
                            ReqDeskPendingCount = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        // The late-coming keys also map to differently worded members:
                        // 'r7latecomingday' fills R7LateComingForday and 'r7latecomingyday' fills
                        // R7LateComingForyest.
                        case "r7latecomingday":
                            R7LateComingForday = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "r7latecomingyday":
                            R7LateComingForyest = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "r9reminderxdays":
                            // R9ReminderXDays, and R10AutoDaylokDays below, are kept as text even
                            // though their keys read as counts. Unlike the noofdays keys, no Val
                            // conversion is applied, so a blank value stays blank instead of
                            // becoming 0.
                            R9ReminderXDays = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "r9remindermailhr":
                            R9ReminderMailHR = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "autorunrutilities":
                            AutoRunRUtility = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "r10autodaylok":
                            R10AutoDaylok = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "r10autodaylokdays":
                            R10AutoDaylokDays = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "assetsdueemaildaybefore":
                            AssetsDueEmailDayBefore = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                    }
                }
            }
            catch (Exception exception)
            {
                // The exception is kept in the ex member instead of being rethrown. The caller
                // sees a normal return and must inspect ex to know the load failed, and any
                // members set before the failure stay set.
                ex = exception;
            }
        }

        /// <summary>
        /// To Get all Web Pass Related Setups
        /// </summary>
        public void GetWebPassSettings()
        {
            string mQry = "";
            OleDbDataAdapter mAdap = null;
            DataSet mDS = new DataSet();
            DataView mDV = new DataView();
            DataRowView mDRV = null;
            int i = 0;

            try
            {
                // Reads the 'WebPassSetting' group. One of its keys has the same text as the group
                // name, but that row is matched through SetupType; the DisplayValue only selects
                // the group.
                mQry = "Select SetupType, SetupValue, DisplayValue from UserSetup Where DisplayValue='WebPassSetting' order by SetupType";
                mDS = objDB.ExecDataSet(mQry);
                mDV.Table = mDS.Tables[0];

                for (i = 0; i < mDV.Count; i++)
                {
                    mDRV = mDV[i];
                    // Only three keys are recognised. Rows with any other key in this group are
                    // read and dropped.
                    switch (Convert.ToString(mDRV["SetupType"]).ToLower())
                    {
                        case "webpassprefix":
                            WebPassPrefix = Convert.ToString(mDRV["SetupValue"] + ""); ;
                            break;
                        case "webpasssetting":
                            WebPassSetting = Convert.ToString(mDRV["SetupValue"] + ""); ;
                            break;
                        case "webpasssuffix":
                            WebPassSuffix = Convert.ToString(mDRV["SetupValue"] + ""); ;
                            break;
                    }
                }
            }
            catch (Exception exception)
            {
                // The failure is recorded in ex as in the email settings loader, and the three web
                // pass members keep whatever values they held when the error struck.
                ex = exception;
            }

        }

        /// <summary>
        /// To get other setups from UserSetup table
        /// </summary>
        public void GetOtherSett()
        {
            string mQry;
            OleDbDataAdapter mAdap;
            DataSet mDS = new DataSet();
            DataView mDV = new DataView();
            DataRowView mDRV;
            int i = 0;

            try
            {
                // Every key in the 'OtherSett' group is numeric. Each case below therefore uses
                // the Val-then-round conversion, and a stored value that is blank or not numeric
                // sets its member to 0. A key with no row at all leaves its member unchanged.
                mQry = "Select SetupType,SetupValue,DisplayValue from UserSetup Where DisplayValue='OtherSett' order by SetupType";
                mDS = objDB.ExecDataSet(mQry);
                mDV.Table = mDS.Tables[0];

                for (i = 0; i < mDV.Count; i++)
                {
                    mDRV = mDV[i];
                    switch (Convert.ToString(mDRV["SetupType"]).ToLower())
                    {
                        case "latemarkcl":
                            // For example, a SetupValue of "1" sets LatemarkCL to 1, while "yes"
                            // sets it to 0 because Val finds no leading digits.
                            LatemarkCL = Convert.ToInt32(Conversion.Val(mDRV["SetupValue"] + ""));
                            break;
                        case "confirmmonths":
                            ConfirmMonths = Convert.ToInt32(Conversion.Val(mDRV["SetupValue"] + ""));
                            break;
                        case "restrictdegree":
                            RestrictDegree = Convert.ToInt32(Conversion.Val(mDRV["SetupValue"] + ""));
                            break;
                        case "lmrealtimeleavebalance":
                            LMRealTimeLeaveBalance = Convert.ToInt32(Conversion.Val(mDRV["SetupValue"] + ""));
                            break;
                        case "clemployeenotconfirmed":
                            CLEmployeeNotConfirmed = Convert.ToInt32(Conversion.Val(mDRV["SetupValue"] + ""));
                            break;
                        case "roundnetsalary":
                            // RoundNetSalary is also converted through Val, so fractional text is
                            // rounded to an int here: "1.5" becomes 2 under ties-to-even, and
                            // "0.5" becomes 0.
                            RoundNetSalary = Convert.ToInt32(Conversion.Val(mDRV["SetupValue"] + ""));
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Unlike the two loaders above, this one stores the exception in
                // GlobalFunctions.gException rather than in ex, so callers of this method must
                // look there for the failure.
                GlobalFunctions.gException = ex;
            }
        }

        /// <summary>
        /// To fill Dashboard User Setup for Parameters From database
        /// </summary>
        public void FillDashboardUserSetup(DashBoardSett pType)
        {
            OleDbDataAdapter mAdap;
            DataSet mDS = new DataSet();
            DataView mDV = new DataView();
            DataRowView mDRV;
            int i = 0;

            try
            {
                // BraneBex.GetCommand supplies the shared mCmd1 command before it is filled in.
                // Its text is overwritten and its parameters cleared next, so nothing set on it by
                // an earlier call carries into this query.
                BraneBex.GetCommand(ref mCmd1);

                // OleDb placeholders are a positional ?, so the single parameter added below binds
                // by its order, not by its "@Type" name.
                mCmd1.CommandText = "SELECT SetupType,SetupValue,DisplayValue FROM UserSetup WHERE DisplayValue=? ORDER BY SetupType";
                mCmd1.Parameters.Clear();
                // The group is chosen by the text of pType, so each DashBoardSett value must match
                // a DisplayValue stored in UserSetup. A value with no rows leaves every dashboard
                // member unchanged.
                mCmd1.Parameters.Add("@Type", OleDbType.VarChar).Value = pType.ToString();

                // The command text and its parameter collection are passed to objDB separately, so
                // the value bound above travels with the query instead of being joined into the
                // SQL.
                mDS = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                mDV.Table = mDS.Tables[0];

                for (i = 0; i < mDV.Count; i++)
                {
                    mDRV = mDV[i];

                    // One switch serves every dashboard group. Whichever pType was passed, any row
                    // whose key appears below is assigned, so two groups that store the same key
                    // write to the same member.
                    switch (Convert.ToString(mDRV["SetupType"]).ToLower())
                    {
                        //Widget Details
                        case "hidewdgender":
                            // The hide flags are stored as raw text. Whatever the row holds is
                            // kept as is, and a DBNull value becomes an empty string, with no
                            // check that it is a valid flag.
                            HideWDGender = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "hidewdage":
                            HideWDAge = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "hidewdexp":
                            HideWDExp = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "hidewdyearwiseexp":
                            HideWDYearwiseExp = Convert.ToString(mDRV["SetupValue"] + "");
                            break;

                        //Employee Distribution Analysis
                        case "hidedagrade":
                            HideDAGrade = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "hidedabranch":
                            HideDABranch = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "hidedadept":
                            HideDADept = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "hidedadesign":
                            HideDADesign = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "hidedagroup":
                            HideDAGroup = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "hidedaunit":
                            HideDAUnit = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "hidedacategory":
                            HideDACategory = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "hidedadivision":
                            HideDADivision = Convert.ToString(mDRV["SetupValue"] + "");
                            break;

                        //Growth Chart
                        case "hidegrowthchart":
                            HideGrowthChart = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "hidechartbytype":
                            HideChartByType = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "hidechartbylast12mnth":
                            HideChartByLast12Mnth = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "hidechartbylast5yrs":
                            HideChartByLast5Yrs = Convert.ToString(mDRV["SetupValue"] + "");
                            break;

                        //Leave Chart
                        case "hidechartbytopleavetakers":
                            HideChartByTopLeaveTakers = Convert.ToString(mDRV["SetupValue"] + "");
                            break;

                        //Leave Details
                        case "hidetotpendleaveappcount":
                            HideTotPendLeaveAppCount = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "hidecurrmnthpendleaveappcount":
                            HideCurrMnthPendLeaveAppCount = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "hidepastmnthpendleaveappcount":
                            HidePastMnthPendLeaveAppCount = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "hidepastmnthleavereqcount":
                            HidePastMnthLeaveReqCount = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "hidechartpercbylast5yrs":
                            HideChartPercByLast5Yrs = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "hidechartpercbylast12mnth":
                            HideChartPercByLast12Mnth = Convert.ToString(mDRV["SetupValue"] + "");
                            break;

                        //Work Analysis
                        case "hideshiftempcount":
                            HideShiftEmpCount = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "hidetop10emplatemarks":
                            HideTop10EmpLateMarks = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "hidecharttotworkvsot":
                            HideChartTotWorkVsOT = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "hidecharttotworkvsotlast12mnth":
                            HideChartTotWorkVsOTLast12Mnth = Convert.ToString(mDRV["SetupValue"] + "");
                            break;

                        //Swipe Request Details
                        case "hidetotpedswipereq":
                            HideTotPedSwipeReq = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "hidecurrmnthpendswipereq":
                            HideCurrMnthPendSwipeReq = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "hidepastmnthswipereq":
                            HidePastMnthSwipeReq = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "hidepastmnthswipereqall":
                            HidePastMnthSwipeReqAll = Convert.ToString(mDRV["SetupValue"] + "");
                            break;

                        //Assets
                        case "hidecharttotalloc":
                            HideChartTotAlloc = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "hidechartheadtotalloc":
                            HideChartHeadTotAlloc = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "hidechartheadutil5yrs":
                            HideChartHeadUtil5Yrs = Convert.ToString(mDRV["SetupValue"] + "");
                            break;

                        //Travel Reimusment
                        case "hidecharttotreimtrend5yrs":
                            HideChartTotReimTrend5Yrs = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "hidecurryeartotreq":
                            HideCurrYearTotReq = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "hidecurryeartotpendingreq":
                            HideCurrYearTotPendingReq = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "hidecurryeartotapprreq":
                            HideCurrYearTotApprReq = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "hidecurryeartotrejcreq":
                            HideCurrYearTotRejcReq = Convert.ToString(mDRV["SetupValue"] + "");
                            break;

                        //Today Details
                        case "hideemplistwithlatemark":
                            HideEmpListWithLatemark = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "hideemplistearlygoing":
                            HideEmpListEarlyGoing = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "hideemplistonleave":
                            HideEmpListOnLeave = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "hideemplistonleaveforxdays":
                            HideEmpListOnLeaveForXDays = Convert.ToString(mDRV["SetupValue"] + "");
                            break;

                        //For HR Assistant (HR Cost Plan) Dashboard
                        case "hrgrosssalary":
                            // From here the cases fill members for the cost-plan and timesheet
                            // dashboards. Several write m-prefixed members directly, and all are
                            // kept as strings, so they hold the stored text rather than a parsed
                            // number.
                            HRGrossSalary = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "recrhrdeptname":
                            mRecrHRDeptName = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "timetohiremonthly":
                            mTimeToHireMonthly = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "timetohireyearly":
                            mTimeToHireYearly = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "costtohiremonthly":
                            mCostToHireMonthly = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "costtohireyearly":
                            mCostToHireYearly = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "earlyturnovermonthly":
                            mEarlyTurnOverMonthly = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "earlyturnoveryearly":
                            mEarlyTurnOverYearly = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "turnoveryearly":
                            mTurnOverYearly = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "modulewiseempcount":
                            mModuleWiseEmpCount = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "costofhr":
                            mCostOfHR = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "ratioofhr":
                            mRatioOfHR = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "activeusers":
                            mActiveUsers = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "nonactiveusers":
                            mNonActiveUsers = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "turnovercount":
                            mTurnOverCount = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "recrfunnelchart":
                            RecrFunnelChart = Convert.ToString(mDRV["SetupValue"] + "");
                            break;

                        //Timesheet Gross Salary
                        case "timesheetgrosssalary":
                            TimeSheetGrossSalary = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "tsavgrevenue":
                            mTSAvgRevenue = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "tsperformancecount":
                            mTSPerformanceCount = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "tsinvoicablehours":
                            mTSInvoicableHours = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "tsdefaultersemployee":
                            mTSDefaultersEmployee = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "tspendinghod":
                            mTSPendingHOD = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "hideempcountanalysis":
                            // These last four hide flags sit after the timesheet cases but are
                            // matched the same way. Because each key has exactly one case, their
                            // place in the switch does not change the result.
                            HideEmpCountAnalysis = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "hidetotalempcount":
                            HideTotalEmpCount = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "hideemergencyteamempcount":
                            HideEmergencyTeamEmpCount = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "hideemergencypersonnelempcount":
                            HideEmergencyPersonnelEmpCount = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // As in GetOtherSett, the failure goes to GlobalFunctions.gException. Dashboard
                // members assigned before the failing row keep their new values.
                GlobalFunctions.gException = ex;
            }
        }

        /// <summary>
        /// To delete user setup record
        /// </summary>
        public bool DeleteUserSetup(string pDisplayValue)
        {
            try
            {
                // The shared mCmd1 command is prepared the same way as in the dashboard loader,
                // then given new text and a cleared parameter list.
                BraneBex.GetCommand(ref mCmd1);

                // Removes every UserSetup row whose DisplayValue equals the argument, which is a
                // whole settings group, not a single key within it.
                mCmd1.CommandText = "DELETE FROM UserSetup WHERE DisplayValue = ?";
                mCmd1.Parameters.Clear();
                // The group name is bound as a parameter, so quotes inside pDisplayValue are sent
                // as data instead of becoming part of the SQL text.
                mCmd1.Parameters.Add("@DisplayValue", OleDbType.VarChar).Value = pDisplayValue;

                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                // True only means that no exception occurred. A group with no rows deletes nothing
                // and still returns true.
                return true;
            }
            catch (Exception)
            {
                // Any failure returns false and the exception is discarded, not stored in ex or
                // GlobalFunctions.gException, so the caller gets no detail on the cause.
                return false;
            }
        }
        /// <summary>
        /// To Get Web Theme Setup for User Defined from User Setup
        /// </summary>
        public void GetUserDefinedThemeWebSetup()
        {
            // The query is assembled in a StringBuilder, but it contains only fixed text and takes
            // no parameters.
            StringBuilder mSb = new StringBuilder();
            DataSet mDS = new DataSet();
            DataView mDV = new DataView();
            DataRowView mDRV;
            int i = 0;

            try
            {
                //Note: SetupType and DisplayValue is to identify record in Personnel Usersetup
                mSb.Append(" SELECT SetupType, SetupValue, DisplayValue FROM UserSetup ");
                // The spaces at the start and end of each fragment keep SQL tokens apart once the
                // pieces are joined. Without them "UserSetup" and "WHERE" would run together.
                mSb.Append(" WHERE DisplayValue ='UserDefinedThemeWebSetup' ");
                mSb.Append(" ORDER BY SetupType ");

                // Because the built text has no placeholders, it goes through the plain-string
                // overload of ExecDataSet.
                mDS = objDB.ExecDataSet(mSb.ToString());
                mDV.Table = mDS.Tables[0];

                for (i = 0; i < mDV.Count; i++)
                {
                    mDRV = mDV[i];
                    // Keys are lowercased as in the other loaders, so 'ButtonColor' matches
                    // 'buttoncolor'. The three theme values are kept as raw text in the mUDTheme
                    // members.
                    switch (Convert.ToString(mDRV["SetupType"]).ToLower())
                    {
                        case "buttoncolor":
                            mUDThemeButtonColor = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "fontsize":
                            mUDThemeFontSize = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                        case "menuheadercolor":
                            mUDThemeMenuHeaderColor = Convert.ToString(mDRV["SetupValue"] + "");
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure is stored in GlobalFunctions.gException, and any theme members already
                // assigned keep their new values.
                GlobalFunctions.gException = ex;
            }

        }
        /// <summary>
        /// To get Hide Change Password Setup from UserSetup
        /// </summary>
        public void GetHideChangePasswordSetUp()
        {
            // mDr is declared outside the try so that the finally block can see it and close it on
            // every path.
            DbDataReader mDr = null;
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                // There is no ORDER BY here. If several HideChangePasswordOption rows exist, the
                // one read last, in whatever order the database returns them, decides the value.
                mCmd1.CommandText = " Select SetupType,SetupValue,DisplayValue from UserSetup Where DisplayValue= 'HideChangePasswordSetUp'";
                mCmd1.Parameters.Clear();

                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                // The reader moves forward only, and each row is handled as it is read. The null
                // check below covers the case where ExecReader hands back no reader.
                mDr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);                               
                if (mDr != null)
                {
                    // With no rows the loop is skipped, and mHideChangePasswordOption keeps its
                    // previous value.
                    if (mDr.HasRows)
                    {
                        while (mDr.Read())
                        {
                            // Unlike the other loaders, this comparison is case-sensitive. Only
                            // the exact text "HideChangePasswordOption" is recognised, so a row
                            // saved as "hidechangepasswordoption" is ignored.
                            switch (Convert.ToString(mDr["SetupType"]))
                            {
                                case "HideChangePasswordOption":
                                    mHideChangePasswordOption = Convert.ToString(mDr["SetupValue"] + "");
                                    break;
                            }

                        }
                    }
                    // Closing here releases the reader on the normal path. The finally block
                    // checks IsClosed, so the reader is not closed a second time.
                    mDr.Close();

                }
            }
            catch (Exception exception)
            {
                // As in the other loaders that use ex, the failure is recorded rather than thrown,
                // and the option keeps its last value.
                ex = exception;
            }
            finally
            {
                // If an exception struck after the reader opened but before the close above, the
                // reader is still open here and gets closed. The null check covers a failure that
                // happened before ExecReader returned.
                if (mDr != null)
                    if (!mDr.IsClosed)
                        mDr.Close();
            }

        }
    }
}
