/*
 * Loads groups of key/value configuration rows from the UserSetup table (and, in two places, the
 * appsetup and WebNotes tables) into fields of PayslipUserSetUp, and writes UserSetup rows back.
 * Each loader runs a fixed query selected by DisplayValue through objDB, walks the rows, and
 * switches on SetupType to copy SetupValue into one field per known key. Unknown keys are ignored,
 * and keys that are absent leave their field unchanged, so a field keeps whatever value it held
 * before the call. The methods share the mCmd1 command field, so each one overwrites its text
 * before use. Errors are caught inside every method rather than thrown to callers.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Data.Common;
using System.Text;
using System.Web;

namespace HRUserSetup
{
    public partial class PayslipUserSetUp
    {
        #region "Get_&_Save_Settings"

        /// <summary>
        /// Returns every UserSetup row whose DisplayValue equals mDisplayValue, with columns
        /// SetupType, SetupValue and DisplayValue in that order. The result is an empty table when
        /// the query yields no data set or no tables, and null when any exception is raised.
        /// Callers must therefore tell an empty result (no rows) apart from null (failure). For
        /// example, passing "OTSettings" returns the same rows that getOTSetting reads.
        /// </summary>
        public DataTable getUserSetup(string mDisplayValue)
        {
            DataTable tbl = new DataTable();
            OleDbDataAdapter adpt;
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                StringBuilder sb = new StringBuilder();

                sb.Append(" Select SetupType, SetupValue, DisplayValue from UserSetup ");
                // The ? placeholder is positional: OLE DB binds parameters by their order, not by
                // the "@DisplayValue" name, so this single parameter fills the single placeholder.
                sb.Append(" where DisplayValue = ? ");

                mCmd1.CommandText = sb.ToString();
                // mCmd1 is a field shared by every method here, so its parameter list is cleared
                // first; otherwise parameters left by an earlier call would be sent with this
                // query.
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@DisplayValue", OleDbType.VarChar);
                mCmd1.Parameters["@DisplayValue"].Value = mDisplayValue;
                DataSet selectDS = new DataSet();

                selectDS = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                // Both checks are needed: a missing data set or one without tables leaves tbl as
                // the empty table created at the start, instead of raising an exception.
                if (selectDS != null)
                {
                    if (selectDS.Tables.Count > 0)
                    {
                        tbl = selectDS.Tables[0];
                    }
                }

                return tbl;
            }
            catch (Exception ex)
            {
                tbl = null;
                // The exception itself is discarded here; callers only see the null return.
                return null;
            }
        }


        /// <summary>
        /// Reads the rows whose DisplayValue is 'OTSettings' and copies each known SetupValue into
        /// its field; for example, the row with SetupType 'OTEmailAppr' sets mOTEmailAppr. If a
        /// SetupType appears twice, the row read last wins. On an exception, fields assigned before
        /// the failure keep their new values, the rest keep their old ones, and nothing is reported
        /// to the caller.
        /// </summary>
        public void getOTSetting()
        {
            DbDataReader dr = null;
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);

                StringBuilder sb = new StringBuilder();
                sb.Append(" SELECT SetupType, SetupValue, DisplayValue FROM UserSetup ");
                // The group name is written into the SQL text, so no parameters are needed. The
                // list is still cleared below, so none left over from an earlier call are sent
                // with this query.
                sb.Append(" WHERE DisplayValue = 'OTSettings' ");

                mCmd1.CommandText = sb.ToString();

                mCmd1.Parameters.Clear();
                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                // With no rows the loop is skipped and every field listed below keeps its previous
                // value.
                if (dr.HasRows)
                {
                    while (dr.Read())
                    {
                        // Prepending "" turns a DBNull SetupType into an empty string, so a NULL
                        // key matches no case instead of throwing. ToLower makes the match
                        // case-insensitive, so 'OTEMAILAPPR' and 'otEmailAppr' both reach the
                        // first case. Because of this, every case label must be written in
                        // lowercase or it can never match.
                        switch (Convert.ToString("" + dr["SetupType"]).ToLower())
                        {
                            case "otemailappr":
                                mOTEmailAppr = Convert.ToString("" + dr["SetupValue"]);
                                break;

                            case "otemailemp":
                                mOTEmailEmp = Convert.ToString("" + dr["SetupValue"]);
                                break;

                            case "otsmsappr":
                                mOTSMSAppr = Convert.ToString("" + dr["SetupValue"]);
                                break;

                            case "otsmsemp":
                                mOTSMSEmp = Convert.ToString("" + dr["SetupValue"]);
                                break;

                            case "emailsamestgappr_ot":
                                EmailSameStgAppr_OT = Convert.ToString("" + dr["SetupValue"]);
                                break;

                            case "nomenclatureot":
                                mNomenclatureOT = Convert.ToString("" + dr["SetupValue"]);
                                break;

                            case "ottocoplusapproval":
                                mOTtoCOPlusApproval = Convert.ToString("" + dr["SetupValue"]);
                                break;

                            case "ottoco_othours":
                                mOTtoCO_OTHours = Convert.ToString("" + dr["SetupValue"]);
                                break;

                            case "ottoco_coplushours":
                                mOTtoCO_COPlusHours = Convert.ToString("" + dr["SetupValue"]);
                                break;

                            case "ottoco_leavetype":
                                mOTtoCO_LeaveType = Convert.ToString("" + dr["SetupValue"]);
                                break;

                            case "ottocopastdays":
                                mOTtoCOPastDays = Convert.ToString("" + dr["SetupValue"]);
                                break;

                            case "copastdays":
                                mCOPastDays = Convert.ToString("" + dr["SetupValue"]);
                                break;

                            // The stored key 'ItemTransDaysNew' feeds the field ItemTransDays; the
                            // two names differ, so searching the data for the field name will not
                            // find this key.
                            case "itemtransdaysnew":
                                ItemTransDays = Convert.ToString("" + dr["SetupValue"]);
                                break;

                            case "attachdocot":
                                AttachDocOT = Convert.ToString("" + dr["SetupValue"]);
                                break;

                            case "otremarkmandatory":
                                OTRemarkMandatory = Convert.ToString("" + dr["SetupValue"]);
                                break;

                            case "otempremarkmandatory":
                                OTEmpRemarkMandatory = Convert.ToString("" + dr["SetupValue"]);
                                break;
                            case "nohraprot":
                                NOHrAprOT = Convert.ToString("" + dr["SetupValue"]);
                                break;

					case "restictothrs":
					    restictOTHrs = Convert.ToString("" + dr["SetupValue"]);
					    break;					                            
                            // The four Qutr keys are read independently. Any of them may be
                            // missing, in which case its field keeps its earlier value.
                            case "qutr1inhrs":
                                Qutr1inhrs = Convert.ToString("" + dr["SetupValue"]);
                                break;
                            case "qutr2inhrs":
                                Qutr2inhrs = Convert.ToString("" + dr["SetupValue"]);
                                break;
                            case "qutr3inhrs":
                                Qutr3inhrs = Convert.ToString("" + dr["SetupValue"]);
                                break;
                            case "qutr4inhrs":
                                Qutr4inhrs = Convert.ToString("" + dr["SetupValue"]);
                                break;

                        }
                    }
                }
                // This closes the reader on the normal path. The finally block covers the paths
                // where an exception left it open.
                dr.Close();
            }
            catch (Exception ex)
            { }
            finally
            {
                // The null check covers an exception raised before ExecReader returned a reader.
                // The IsClosed check avoids a second Close after the normal-path call above has
                // already run.
                if (dr != null)
                    if (!dr.IsClosed)
                        dr.Close();
            }
        }

        /// <summary>
        /// Reads five DisplayValue groups in one query and feeds the attendance-related fields from
        /// a single switch. The DisplayValue of each row is not checked, so a key sets its field
        /// whichever of the five groups it sits in. Unlike most loaders here, the switch compares
        /// SetupType exactly, without ToLower, so a row stored as 'password' does not match the
        /// 'PassWord' case. Exceptions are swallowed the same way as in getOTSetting.
        /// </summary>
        public void getAttendanceSetting()
        {
            DbDataReader dr = null;
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);

                StringBuilder sb = new StringBuilder();
                sb.Append("SELECT SetupType, SetupValue, DisplayValue FROM UserSetup ");
                // The IN list decides which rows are read at all. A key handled below, such as
                // DisableSandwichRuleForHalfDay, is only picked up when its row sits under one of
                // these five DisplayValues.
                sb.Append(" WHERE DisplayValue in ('DayWork', 'Swapping', 'PassWord', 'SingleSwipeLateMark', 'CalcEffectiveTotHrs')");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (dr.HasRows)
                {
                    while (dr.Read())
                    {
                        // This is a case-sensitive match on the exact stored spelling; the labels
                        // must match the stored keys character for character.
                        switch (Convert.ToString("" + dr["SetupType"]))
                        {
                            case "BetweenWOPH":
                                Atten_BetweenWOPH = Convert.ToString("" + dr["SetupValue"]);
                                break;

                            case "BetweenWOPHtoABS":
                                Atten_BetweenWOPHtoABS = Convert.ToString("" + dr["SetupValue"]);
                                break;

                            case "BetweenWOPHtoAll":
                                Atten_BetweenWOPHtoAll = Convert.ToString("" + dr["SetupValue"]);
                                break;

                            case "ConsiderEarlyHrsNOT":
                                Atten_ConsiderEarlyHrsNOT = Convert.ToString("" + dr["SetupValue"]);
                                break;

                            case "GenerateDayInstance":
                                Atten_GenerateDayInstance = Convert.ToString("" + dr["SetupValue"]);
                                break;

                            case "HalfOfMaxLateMark":
                                Atten_HalfOfMaxLateMark = Convert.ToString("" + dr["SetupValue"]);
                                break;

                            case "ShowMemoTimeOnly":
                                Atten_ShowMemoTimeOnly = Convert.ToString("" + dr["SetupValue"]);
                                break;

                            case "PassWord":
                                Atten_PassWord = Convert.ToString("" + dr["SetupValue"]);
                                break;

                            case "Swapping":
                                // This is the only field in this method without the Atten_ prefix;
                                // it is set from the key 'Swapping', which is also one of the
                                // DisplayValue groups in the query.
                                mSwapping = Convert.ToString("" + dr["SetupValue"]);
                                break;

                            case "SingleSwipeLateMark":
                                Atten_SingleSwipeLateMark = Convert.ToString("" + dr["SetupValue"]);
                                break;

                            case "CalcEffectiveTotHrs":
                                Atten_CalcEffectiveTotHrs = Convert.ToString("" + dr["SetupValue"]);
                                break;

                            case "DisableSandwichRuleForHalfDay":
                                DisableSandwichRuleForHalfDay = Convert.ToString("" + dr["SetupValue"]);
                                break;
                        }
                    }
                }
                dr.Close();
            }
            catch (Exception ex)
            { }
            finally
            {
                if (dr != null)
                    if (!dr.IsClosed)
                        dr.Close();
            }
        }

        /// <summary>
        /// Reads the 'WebSetting', 'PaySlipWeb' and 'Form16Web' groups through one case-sensitive
        /// switch on SetupType. The query has no ORDER BY. If the same SetupType exists in more
        /// than one group, the value that wins depends on the order in which the database returns
        /// the rows. Most values are kept as text. A few are parsed into bytes, booleans or a
        /// number, as noted at each case.
        /// </summary>
        public void getWebStdSetting()
        {
            DbDataReader dr = null;
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);

                StringBuilder sb = new StringBuilder();
                sb.Append("SELECT SetupType, SetupValue, DisplayValue FROM UserSetup ");
                sb.Append(" WHERE DisplayValue in ('WebSetting', 'PaySlipWeb', 'Form16Web')");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (dr.HasRows)
                {
                    while (dr.Read())
                    {
                        switch (Convert.ToString("" + dr["SetupType"]))
                        {
                            case "AddNotiNewEmp":
                                AddNotiNewEmp = Convert.ToString("" + dr["SetupValue"]);
                                break;

                            case "AlertEmail1":
                                AlertEmail1 = Convert.ToString("" + dr["SetupValue"]);
                                break;

                            case "AlertEmail2":
                                AlertEmail2 = Convert.ToString("" + dr["SetupValue"]);
                                break;

                            case "AlertEmail3":
                                AlertEmail3 = Convert.ToString("" + dr["SetupValue"]);
                                break;

                            case "AlertEmail4":
                                AlertEmail4 = Convert.ToString("" + dr["SetupValue"]);
                                break;

                            case "AlertEmail5":
                                AlertEmail5 = Convert.ToString("" + dr["SetupValue"]);
                                break;

                            case "AlertEmail6":
                                AlertEmail6 = Convert.ToString("" + dr["SetupValue"]);
                                break;

                            case "AutoDisableWebLogin":
                                AutoDisableWebLogin = Convert.ToString("" + dr["SetupValue"]);
                                break;

                            case "AutoEnableWebLogin":
                                AutoEnableWebLogin = Convert.ToString("" + dr["SetupValue"]);
                                break;

                            case "UpdateLeaveFromWeb":
                                UpdateLeaveFromWeb = Convert.ToString("" + dr["SetupValue"]);
                                break;

                            case "WebDailyAtten":
                                WebSetting_WebDailyAtten = Convert.ToString("" + dr["SetupValue"]);
                                break;

                            case "WebAddArrears":
                                // Conversion.Val reads the leading number in the text, skipping
                                // spaces, and yields 0 when there is none. So "1" gives 1, and ""
                                // or "Y" gives 0. The resulting double is then cast to byte. The
                                // next three cases use the same parsing.
                                WebAddArrears = (byte)Microsoft.VisualBasic.Conversion.Val("" + dr["SetupValue"]);
                                break;

                            case "WebAddFNF":
                                WebAddFNF = (byte)Microsoft.VisualBasic.Conversion.Val("" + dr["SetupValue"]);
                                break;

                            case "WebAddSupplimen":
                                WebAddSupplimen = (byte)Microsoft.VisualBasic.Conversion.Val("" + dr["SetupValue"]);
                                break;

                            case "WebCombineAmt":
                                WebCombineAmt = (byte)Microsoft.VisualBasic.Conversion.Val("" + dr["SetupValue"]);
                                break;

                            case "WebMadeOrDec":
                                WebMadeOrDec = Convert.ToString("" + dr["SetupValue"]);
                                break;

                            case "WebProjectionType":
                                // Only the exact text "L" sets true. A row that is present with
                                // any other text, including lowercase "l" or an empty value, sets
                                // false. If the row is absent, the field keeps its previous value.
                                if (Convert.ToString("" + dr["SetupValue"]) == "L")
                                {
                                    WebProjectionType = true;
                                }
                                else
                                {
                                    WebProjectionType = false;
                                }
                                break;

                            case "WebReimType":
                                // This follows the same rule as WebProjectionType, keyed on the
                                // exact uppercase "R".
                                if (Convert.ToString("" + dr["SetupValue"]) == "R")
                                {
                                    WebReimType = true;
                                }
                                else
                                {
                                    WebReimType = false;
                                }
                                break;

                            case "WebPaySlipFormat":
                                mWebPaySlipFormat = Convert.ToString("" + dr["SetupValue"]);
                                break;
                            case "IncludePFinCTCRpt":
                                mIncludePFinCTC = Convert.ToString("" + dr["SetupValue"]);
                                break;
                            case "IncludeESICinCTCRpt":
                                mIncludeESICinCTC = Convert.ToString("" + dr["SetupValue"]);
                                break;
                            case "IncludePTinCTCRpt":
                                mIncludePTinCTC = Convert.ToString("" + dr["SetupValue"]);
                                break;
                            case "ExcludeDedinCTCRpt":
                                mExculdeDedinCTC = Convert.ToString("" + dr["SetupValue"]);
                                break;
                            case "HideMnthAmtfromCTC":
                                mHideMnthAmtfromCTC = Convert.ToString("" + dr["SetupValue"]);
                                break;

                            case "EmailToPayInvSheet":
                                mEmailToPayInvSheet = Convert.ToString("" + dr["SetupValue"]);
                                break;
                            case "SMSToPayInvSheet":
                                mSMSToPayInvSheet = Convert.ToString("" + dr["SetupValue"]);
                                break;
                            case "DontAllowInvMade":
                                mDontAllowInvMade = Convert.ToString("" + dr["SetupValue"]);
                                break;

                            case "IncHisRptAvoidDiff":
                                // This value is kept as the numeric result of Val rather than as
                                // text. For example, "2.5" gives 2.5 and a blank value gives 0.
                                mIncHisRptAvoidDiff = Microsoft.VisualBasic.Conversion.Val(("" + dr["SetupValue"]));
                                break;

                            case "IncHisRptMonthlyCTCCol":
                                mIncHisRptMonthlyCTCCol = Convert.ToString("" + dr["SetupValue"]);
                                break;

                            case "IncHisRptAvoidPayTimeEntry":
                                mIncHisRptAvoidPayTimeEntry = Convert.ToString("" + dr["SetupValue"]);
                                break;

                            case "SendMailOnInvDecAccept":
                                SendMailOnInvDecAccept = Convert.ToString("" + dr["SetupValue"]);
                                break;

                            case "SendMailOninvDecReject":
                                SendMailOninvDecReject = Convert.ToString("" + dr["SetupValue"]);
                                break;

                            case "HideSectionwhileAddingDec":
                                HideSectionwhileAddingDec = Convert.ToString("" + dr["SetupValue"]);
                                break;

                            case "HideSectionwhileAddDec_Options":
                                HideSectionwhileAddDec_Options = Convert.ToString("" + dr["SetupValue"]);
                                break;

                            case "ExemptGreaterAllowance":
                                ExmpAmt_Allowance = Convert.ToString("" + dr["SetupValue"]);
                                break;

                            case "EmpTaxRegime":
                                EmpTaxRegime = Convert.ToString("" + dr["SetupValue"]);
                                break;

                            case "ShowDigiSignedForm16B":
                                ShowDigiSignedForm16B = Convert.ToString("" + dr["SetupValue"]);
                                break;

                                //CTC Settings
                            case "ShowCompanyNameInCTC":
                                mShowCompanyNameInCTC = Convert.ToString("" + dr["SetupValue"]);
                                break;
                            case "ShowCompanyAddressInCTC":
                                mShowCompanyAddressInCTC = Convert.ToString("" + dr["SetupValue"]);
                                break;
                            case "PrintHeaderInCTC":
                                mPrintHeaderInCTC = Convert.ToString("" + dr["SetupValue"]);
                                break;
                            case "PrintFooterInCTC":
                                mPrintFooterInCTC = Convert.ToString("" + dr["SetupValue"]);
                                break;
                            case "HeaderValForPrint":
                                mHeaderValForPrint = Convert.ToString("" + dr["SetupValue"]);
                                break;
                            case "FooterValForPrint":
                                mFooterValForPrint = Convert.ToString("" + dr["SetupValue"]);
                                break;
                            case "ShowComapanyLogoInCTC":
                                mShowComapanyLogoInCTC = Convert.ToString("" + dr["SetupValue"]);
                                break;
                            //CTC Settings end
                            case "DisplayNote":
                                // The keys 'DisplayNote' and the CTC keys above are matched with
                                // their exact stored case, like every other key in this switch.
                                mDisplayNote = Convert.ToString("" + dr["SetupValue"]);
                                break;
                        }
                    }
                }
                dr.Close();
            }
            catch (Exception ex)
            { }
            finally
            {
                if (dr != null)
                    if (!dr.IsClosed)
                        dr.Close();
            }
        }


        /// <summary>
        /// Runs only when GlobalFunctions.IsWebPayrollDB() returns true; otherwise it does nothing
        /// and DntAllowToResign keeps its value. This is the one loader here that reads the
        /// appsetup table instead of UserSetup. It also selects a DefaultValue column that is not
        /// read below.
        /// </summary>
        public void getEmpDefaultSetting()
        {
            DbDataReader dr = null;
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);

                StringBuilder sb = new StringBuilder();
                if (TorriTix.GlobalFunctions.IsWebPayrollDB())
                {
                    // The WHERE clause already limits the result to the single key handled by the
                    // switch. Adding another case below therefore also requires widening this
                    // filter.
                    sb.Append(" Select SetupType, SetupValue, DisplayValue, DefaultValue from appsetup where displayvalue='EmpDefaultSetting' and setuptype='DntAllowToResign' ");
                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();
                    dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                    if (dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            switch (Convert.ToString("" + dr["SetupType"]).ToLower())
                            {
                                case "dntallowtoresign":
                                    // Val followed by ToString normalises the stored text to a
                                    // number in text form. For example, "01" becomes "1", and
                                    // "abc" or an empty value becomes "0".
                                    DntAllowToResign = Convert.ToString(Microsoft.VisualBasic.Conversion.Val(("" + dr["SetupValue"])));
                                    break;
                            }
                        }
                        
                    }
                    dr.Close();
                }
            }
            catch (Exception ex)
            { }
            finally
            {
                if (dr != null)
                    if (!dr.IsClosed)
                        dr.Close();
            }
        }

        /// <summary>
        /// Saves each row of dt as a UserSetup entry, reading SetupType, SetupValue and
        /// DisplayValue from columns 0, 1 and 2 by position, so column order matters and column
        /// names do not. Each row first deletes the matching entry, then inserts a new one, all
        /// inside one transaction. A later row with the same key therefore replaces an earlier one.
        /// The method returns true after committing, or rolls back, stores the exception in ex and
        /// returns false. An empty table commits nothing and returns true.
        /// </summary>
        public bool SaveUser_Setup(DataTable dt)
        {
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                objDB.BeginTrans();
                for (int i = 0; i <= dt.Rows.Count - 1; i++)
                {
                    // Parameters are rebuilt for each statement because the delete and the insert
                    // use different placeholders in a different order. OLE DB matches them by
                    // position, so the Add order must follow the order of the ? marks in each
                    // statement.
                    mCmd1.CommandText = "Delete from UserSetup Where DisplayValue = ? And SetupType = ?";
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@DisplayValue", OleDbType.VarChar);
                    mCmd1.Parameters.Add("@SetupType", OleDbType.VarChar);
                    // In this statement the first ? is DisplayValue and the second is SetupType.
                    // For example, a row ("OTEmailAppr", "Y", "OTSettings") deletes the entry with
                    // DisplayValue OTSettings and SetupType OTEmailAppr before the insert writes
                    // it again.
                    mCmd1.Parameters["@DisplayValue"].Value = dt.Rows[i][2].ToString();
                    mCmd1.Parameters["@SetupType"].Value = dt.Rows[i][0].ToString();
                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                    mCmd1.CommandText = "Insert into UserSetup(SetupType, SetupValue, DisplayValue) Values (?, ?, ?)";
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@SetupType", OleDbType.VarChar);
                    mCmd1.Parameters.Add("@SetupValue", OleDbType.VarChar);
                    mCmd1.Parameters.Add("@DisplayValue", OleDbType.VarChar);
                    // Each of the three values is passed through GlobalFunctions.HtmlEncode before
                    // it is stored. Prepending "" turns DBNull cells into empty strings first.
                    mCmd1.Parameters["@SetupType"].Value = TorriTix.GlobalFunctions.HtmlEncode(Convert.ToString("" + dt.Rows[i][0]));
                    mCmd1.Parameters["@SetupValue"].Value = TorriTix.GlobalFunctions.HtmlEncode(Convert.ToString("" + dt.Rows[i][1]));
                    mCmd1.Parameters["@DisplayValue"].Value = TorriTix.GlobalFunctions.HtmlEncode(Convert.ToString("" + dt.Rows[i][2]));
                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                }
                // The commit happens only after every row has been deleted and reinserted. A
                // failure on any row reaches the rollback below, which also undoes the deletes and
                // inserts of earlier rows.
                objDB.CommitTrans(true);
                return true;
            }
            catch (Exception ex)
            {
                objDB.RollbackTrans(true);
                // The exception is kept in the ex field so the caller can inspect it after seeing
                // false.
                this.ex = ex;
                return false;
            }
            finally
            {
            }
        }

        #endregion "Get_&_Save_Settings"

        #region "Flexi Components"

        /// <summary>
        /// Reads the 'FlexiWebSetUp' group from UserSetup into the Flexi fields, then the
        /// 'FlexiBasketNote' group from the WebNotes table into FlexiBasketNote. Both queries go
        /// through mCmd1 in turn. An exception in the first query also skips the second. Errors are
        /// stored in GlobalFunctions.gException rather than in this object's ex field, and any
        /// fields set before the failure keep their new values.
        /// </summary>
        public void GetFlexiBasketSett()
        {
            StringBuilder strBSQl = new StringBuilder();
            OleDbDataAdapter adpt;
            DataSet mDSFlexi = new DataSet();
            DataView mDVFlexi = new DataView();
            DataRowView dr;
            int i = 0;
            try
            {
                strBSQl.Append("Select SetupType, SetupValue, DisplayValue from UserSetup ");
                strBSQl.Append(" Where DisplayValue = 'FlexiWebSetUp' order by SetupType");
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                mCmd1.CommandText = strBSQl.ToString();
                mDSFlexi = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                // Tables[0] is indexed directly, so a null data set or one with no tables raises
                // an exception that ends in the catch below. A DataView with no Sort or RowFilter
                // keeps the table's order, which here comes from ORDER BY SetupType.
                mDVFlexi.Table = mDSFlexi.Tables[0];
                for(i = 0; i <= mDVFlexi.Count - 1; i++)
                {
                    dr = mDVFlexi[i];
                    // Convert.ToString turns a DBNull SetupType into an empty string, which
                    // matches no case. ToLower makes the match case-insensitive, as in
                    // getOTSetting.
                    switch (Convert.ToString(dr["SetupType"]).ToLower())
                    {
                        case "flexibasketcolumn":
                            FlexiBasketColumn = Convert.ToString("" + dr["SetupValue"]);
                            break;
                        case "sendflexifillemailemp":
                            FlexiFillEmailEmp = Convert.ToString("" + dr["SetupValue"]);
                            break;
                        case "sendflexiemailappr":
                            FlexiEmailAppr = Convert.ToString("" + dr["SetupValue"]);
                            break;
                        case "sendflexiemailemp":
                            FlexiEmailEmp = Convert.ToString("" + dr["SetupValue"]);
                            break;
                        case "sendflexismsappr":
                            FlexiSMSAppr = Convert.ToString("" + dr["SetupValue"]);
                            break;
                        case "sendflexismsemp":
                            FlexiSMSEmp = Convert.ToString("" + dr["SetupValue"]);
                            break;
                    }
                }
                // The builder is cleared so that the second query replaces the first instead of
                // being appended to it.
                strBSQl.Clear();
                strBSQl.Append("Select SetupType, SetupValue, DisplayValue from WebNotes ");
                strBSQl.Append(" Where DisplayValue = 'FlexiBasketNote' order by SetupType");
                mCmd1.CommandText = strBSQl.ToString();
                mDSFlexi = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                // A fresh DataView is bound to the second table, rather than re-pointing the view
                // used above.
                mDVFlexi = new DataView();
                mDVFlexi.Table = mDSFlexi.Tables[0];
                for(i = 0; i <= mDVFlexi.Count - 1; i++)
                {
                    dr = mDVFlexi[i];
                    switch (Convert.ToString(dr["SetupType"]).ToLower())
                    {
                        // Only this single key is handled in the WebNotes group. If several rows
                        // have it, the last one in SetupType order wins.
                        case "flexibasketnote":
                            FlexiBasketNote = Convert.ToString("" + dr["SetupValue"]);
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception goes to the shared GlobalFunctions.gException, not to this.ex.
                TorriTix.GlobalFunctions.gException = ex;
            }
        }

        #endregion "Flexi Components"

        #region "Reimbursement Web Settings"

        /// <summary>
        /// Reads the 'WRWebSetup' group into the reimbursement fields, matching SetupType
        /// case-insensitively. The Cap keys hold caption text as stored. If a row is missing, the
        /// matching field keeps its previous value. An exception is stored in ex, leaving any
        /// fields already assigned with their new values.
        /// </summary>
        public void GetReimWebSettings()
        {
            string strSQL = "";
            StringBuilder SB = new StringBuilder();
            OleDbDataAdapter adpt = null;
            DataSet mDS = new DataSet();
            DataView mDV = new DataView();
            DataRowView dr = null;
            int i = 0;
            try
            {
                strSQL = "Select SetupType, SetupValue, DisplayValue from UserSetup Where DisplayValue='WRWebSetup' order by SetupType";
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                // The SQL text is passed directly rather than through mCmd1. The null cast selects
                // the ExecDataSet overload that takes a DbParameterCollection, so the query runs
                // with no parameters.
                mDS = objDB.ExecDataSet(strSQL, (DbParameterCollection)null);
                mDV.Table = mDS.Tables[0];
                // Rows arrive in SetupType order. When a key is duplicated, the row read last sets
                // the field.
                for (i = 0; i < mDV.Count; i++)
                {
                    dr = mDV[i];
                    switch (Convert.ToString(dr["SetupType"]).ToLower())
                    {
                        case "emailtoapprreim":
                            EmailToApprReim = Convert.ToString("" + dr["SetupValue"]);
                            break;
                        case "emailtoempreim":
                            EmailToEmpReim = Convert.ToString("" + dr["SetupValue"]);
                            break;
                        case "smstoapprreim":
                            SMSToApprReim = Convert.ToString("" + dr["SetupValue"]);
                            break;
                        case "smstoempreim":
                            SMSToEmpReim = Convert.ToString("" + dr["SetupValue"]);
                            break;
                        case "emailsamestgappr_remi":
                            EmailSameStgAppr_Remi = Convert.ToString("" + dr["SetupValue"]);
                            break;
                        // The stored key 'AttachmentMandatory' has no Reim suffix; it is told
                        // apart from similar keys in other groups only by the 'WRWebSetup' filter.
                        case "attachmentmandatory":
                            AttachmentMandatoryReim = Convert.ToString("" + dr["SetupValue"]);
                            break;
                        case "displayreimqas":
                            DisplayReimQAS = Convert.ToString("" + dr["SetupValue"]);
                            break;
                        case "reimcapnowclaiming":
                            mReimCapNowClaiming = Convert.ToString("" + dr["SetupValue"]);
                            break;
                        case "reimcapremarks":
                            mReimCapRemarks = Convert.ToString("" + dr["SetupValue"]);
                            break;
                        case "reimcapyearlytotal":
                            mReimCapYearlyTotal = Convert.ToString("" + dr["SetupValue"]);
                            break;
                        case "reimcapavlbltoclaimamt":
                            mReimCapAvlbltoClaimAmt = Convert.ToString("" + dr["SetupValue"]);
                            break;
                        case "reimcapalreadyclaimed":
                            mReimCapAlreadyClaimed = Convert.ToString("" + dr["SetupValue"]);
                            break;
                        case "reimcapbalamt":
                            mReimCapBalAmt = Convert.ToString("" + dr["SetupValue"]);
                            break;
                        // The stored key is 'ReimCapReimHead', while the field name spells out the
                        // word as mReimCapReimbursementHead.
                        case "reimcapreimhead":
                            mReimCapReimbursementHead = Convert.ToString("" + dr["SetupValue"]);
                            break;
                        case "reimcapclaimedamt":
                            mReimCapClaimedAmt = Convert.ToString("" + dr["SetupValue"]);
                            break;
                        case "reimcapapprovedamt":
                            mReimCapApprovedAmt = Convert.ToString("" + dr["SetupValue"]);
                            break;
                        case "reimcapnonapprovedamt":
                            mReimCapNonApprovedAmt = Convert.ToString("" + dr["SetupValue"]);
                            break;
                        case "revokeemailreim":
                            RevokeEmailReim = Convert.ToString("" + dr["SetupValue"]);
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                this.ex = ex;
            }
        }

        #endregion "Reimbursement Web Settings"

        #region "TR Web Settings"

        /// <summary>
        /// Reads the 'TRWebSetup' group into the TR fields, following the same pattern as
        /// GetReimWebSettings: a case-insensitive switch, untouched fields for missing keys, and
        /// the exception kept in ex. This method does not touch mCmd1. It passes the SQL text
        /// straight to ExecDataSet with a null parameter collection.
        /// </summary>
        public void GetTRWebSettings()
        {
            string strSQL = "";
            OleDbDataAdapter adpt = null;
            DataSet mDS = new DataSet();
            DataView mDV = new DataView();
            DataRowView dr = null;
            int i = 0;
            try
            {
                strSQL = "Select SetupType, SetupValue, DisplayValue from UserSetup Where DisplayValue='TRWebSetup' order by SetupType";
                mDS = objDB.ExecDataSet(strSQL, (DbParameterCollection)null);
                // A null data set or one with no tables raises an exception here, and it ends in
                // the catch that stores ex.
                mDV.Table = mDS.Tables[0];
                for (i = 0; i < mDV.Count; i++)
                {
                    dr = mDV[i];
                    switch (Convert.ToString(dr["SetupType"]).ToLower())
                    {
                        case "emailtoapprtr":
                            EmailToApprTR = Convert.ToString("" + dr["SetupValue"]);
                            break;
                        case "emailtoemptr":
                            EmailToEmpTR = Convert.ToString("" + dr["SetupValue"]);
                            break;
                        case "smstoapprtr":
                            SMSToApprTR = Convert.ToString("" + dr["SetupValue"]);
                            break;
                        case "smstoemptr":
                            SMSToEmpTR = Convert.ToString("" + dr["SetupValue"]);
                            break;

                        case "emailtoappronrevoketr":
                            EmailToApprOnRevokeTR = Convert.ToString("" + dr["SetupValue"]);
                            break;

                        // The key is matched with its stored spelling 'AllQASMantdatoryToTR' in
                        // lowercase. The case label must keep exactly that spelling to match.
                        case "allqasmantdatorytotr":
                            AllQASMantdatoryToTR = Convert.ToString("" + dr["SetupValue"]);
                            break;

                        case "sendemailtohronhodtraining":
                            SendEmailToHRonHodTraining = Convert.ToString("" + dr["SetupValue"]);
                            break;

                        case "sendrelearntrnsmstoemp":
                            SendRelearnTrnSMSToEmp = Convert.ToString("" + dr["SetupValue"]);
                            break;

                        case "sendrelearntrnsmstohr":
                            SendRelearnTrnSMSToHR = Convert.ToString("" + dr["SetupValue"]);
                            break;

                        case "sendrelearntrnmailtoemp":
                            SendRelearnTrnMailToEmp = Convert.ToString("" + dr["SetupValue"]);
                            break;

                        case "sendrelearntrnmailtohr":
                            SendRelearnTrnMailToHR = Convert.ToString("" + dr["SetupValue"]);
                            break;

                        case "allpreqasmantdatorytotr":
                            AllPreQASMantdatoryToTR = Convert.ToString("" + dr["SetupValue"]);
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                this.ex = ex;
            }
        }

        #endregion "TR Web Settings"

        #region "Appraisal Target Web Settings"

        /// <summary>
        /// Reads the 'AppraisalTargWebSetup' group into four notification fields: email and SMS,
        /// each to approver and to employee. It follows the same case-insensitive pattern as
        /// GetTRWebSettings, with the exception stored in ex.
        /// </summary>
        public void GetAppraisalTargWebSettings()
        {
            string strSQL = "";
            OleDbDataAdapter adpt = null;
            DataSet mDS = new DataSet();
            DataView mDV = new DataView();
            DataRowView dr = null;
            int i = 0;
            try
            {
                strSQL = "Select SetupType, SetupValue, DisplayValue from UserSetup Where DisplayValue='AppraisalTargWebSetup' order by SetupType";
                mDS = objDB.ExecDataSet(strSQL, (DbParameterCollection)null);
                mDV.Table = mDS.Tables[0];
                for (i = 0; i < mDV.Count; i++)
                {
                    dr = mDV[i];
                    // Prepending "" is not used on SetupType here; Convert.ToString alone already
                    // turns DBNull into an empty string, which matches no case.
                    switch (Convert.ToString(dr["SetupType"]).ToLower())
                    {
                        case "emailapprappraisaltarg":
                            EmailApprAppraisalTarg = Convert.ToString("" + dr["SetupValue"]);
                            break;
                        case "emailempappraisaltarg":
                            EmailEmpAppraisalTarg = Convert.ToString("" + dr["SetupValue"]);
                            break;
                        case "smsapprappraisaltarg":
                            SMSApprAppraisalTarg = Convert.ToString("" + dr["SetupValue"]);
                            break;
                        case "smsempappraisaltarg":
                            SMSEmpAppraisalTarg = Convert.ToString("" + dr["SetupValue"]);
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                this.ex = ex;
            }
        }

        #endregion "Appraisal Target Web Settings"

        #region "QryDesk"

        /// <summary>
        /// Reads the 'QryDeskWebSetup' group into four email and SMS fields using the same pattern
        /// as the other web-setup loaders. Fields for missing keys keep their earlier values, and
        /// an exception is stored in ex.
        /// </summary>
        public void GetQryDeskWebSettings()
        {
            string strSQL = "";
            OleDbDataAdapter adpt = null;
            DataSet mDS = new DataSet();
            DataView mDV = new DataView();
            DataRowView dr = null;
            int i = 0;
            try
            {
                strSQL = "Select SetupType, SetupValue, DisplayValue from UserSetup Where DisplayValue='QryDeskWebSetup' order by SetupType";
                mDS = objDB.ExecDataSet(strSQL, (DbParameterCollection)null);
                mDV.Table = mDS.Tables[0];
                // The loop runs from 0 to Count - 1. An empty group leaves all four fields
                // unchanged.
                for (i = 0; i < mDV.Count; i++)
                {
                    dr = mDV[i];
                    switch (Convert.ToString(dr["SetupType"]).ToLower())
                    {
                        case "emailtoapprqrydesk":
                            EmailToApprQryDesk = Convert.ToString("" + dr["SetupValue"]);
                            break;
                        case "emailtoempqrydesk":
                            EmailToEmpQryDesk = Convert.ToString("" + dr["SetupValue"]);
                            break;
                        case "smstoapprqrydesk":
                            SMSToApprQryDesk = Convert.ToString("" + dr["SetupValue"]);
                            break;
                        case "smstoempqrydesk":
                            SMSToEmpQryDesk = Convert.ToString("" + dr["SetupValue"]);
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                this.ex = ex;
            }
        }

        #endregion "QryDesk"
    }
}
