/*
 * Reads payslip and attendance display settings from the UserSetup table into this class's
 * members, and writes groups of settings back inside transactions. The load methods query once,
 * then walk a DataView whose RowFilter picks one DisplayValue group at a time, mapping each
 * lower-cased SetupType to one member. The save methods share the command mCmd1 and the objDB
 * connection. Each deletes a group, inserts every row of a caller's DataTable with HTML-encoded
 * values, and commits. On failure it rolls back, keeps the exception in ex and returns false. Load
 * errors are stored in GlobalFunctions.gException instead of being thrown.
 */
using System;
using System.Data.OleDb;
using System.Data;
using WebConnection;
using TorriTix;
using System.Data.SqlTypes;
using System.Web;
using PelriZa;

namespace HRUserSetup
{
    public partial class PayslipUserSetUp
    {
        /// <summary>
        /// Fills the payslip members from rows whose DisplayValue is 'PaySlip', then BranchwisePFNo
        /// from the 'BranchwisePFNo' group. A member with no row keeps whatever value it already
        /// had. The defaults below apply only when a row exists but its value is empty.
        /// </summary>
        public void ReturnPayslipSetup()
        {
            string sql;
            OleDbDataAdapter da;
            DataSet ds = new DataSet();
            DataView dv = new DataView();
            DataRowView drv;
            int i = 0;
            try
            {
                // Every UserSetup row is fetched in one query. The grouping happens afterwards in
                // memory through the DataView filter, so this one result serves both passes below.
                sql = "Select SetupType,SetupValue,DisplayValue from UserSetup order by SetupType";
                ds = objDB.ExecDataSet(sql);
                dv.Table = ds.Tables[0];
                dv.RowFilter = "DisplayValue='PaySlip'";
                dv.RowStateFilter = System.Data.DataViewRowState.CurrentRows;
                // The rows are sorted only by SetupType. If a group holds two rows with the same
                // SetupType, the one visited last wins.
                for (i = 0; i <= dv.Count - 1; i++)
                {
                    drv = dv[i];
                    // Lower-casing the key makes matching independent of stored case:
                    // "CompanyName" and "companyname" both reach the companyname case. A SetupType
                    // with no case falls through the switch and is ignored.
                    switch (Convert.ToString(drv["SetupType"]).ToLower())
                    {
                        case "address":
                            // Appending "" turns a DBNull SetupValue into an empty string, because
                            // DBNull converts to "". A NULL in the table therefore stores ""
                            // instead of throwing.
                            maddress = Convert.ToString(drv["SetupValue"] + "");
                            break;


                        case "addresstype":
                            maddresstype = Convert.ToString(drv["SetupValue"] + "");
                            break;


                        case "adnumber":
                            madnumber = Convert.ToString(drv["SetupValue"] + "");
                            break;


                        case "authorizedperson":
                            mauthorizedperson = Convert.ToString(drv["SetupValue"] + "");
                            break;


                        case "balleave":
                            mballeave = Convert.ToString(drv["SetupValue"] + "");
                            break;


                        case "balloan":
                            mballoan = Convert.ToString(drv["SetupValue"] + "");
                            break;


                        case "basic":
                            mbasic = Convert.ToString(drv["SetupValue"] + "");
                            // An empty value falls back to a fixed caption: a row with SetupValue
                            // '' leaves mbasic as "Basic". Only the cases with such a check get a
                            // fallback; the others keep the empty string.
                            if (mbasic == "")
                            {
                                mbasic = "Basic";
                            }
                            break;


                        case "branch":
                            mbranch = Convert.ToString(drv["SetupValue"] + "");
                            if (mbranch == "")
                            {
                                mbranch = "Branch";
                            }
                            break;


                        case "category":
                            mcategory = Convert.ToString(drv["SetupValue"] + "");
                            if (mcategory == "")
                            {
                                mcategory = "Category";
                            }
                            break;


                        case "categorydisp":
                            mcategorydisp = Convert.ToString(drv["SetupValue"] + "");
                            if (mcategorydisp == "")
                            {
                                mcategorydisp = "Category";
                            }
                            break;


                        case "chqno":
                            mchqno = Convert.ToString(drv["SetupValue"] + "");
                            break;


                        case "companylogo":
                            mcompanylogo = Convert.ToString(drv["SetupValue"] + "");
                            break;


                        case "companyname":
                            mcompanyname = Convert.ToString(drv["SetupValue"] + "");
                            break;


                        case "compfont":
                            mcompfont = Convert.ToString(drv["SetupValue"] + "");
                            if (mcompfont == "")
                            {
                                // An empty value becomes the string "8", so later readers of
                                // mcompfont never see "".
                                mcompfont = "8";
                            }
                            break;


                        case "compline":
                            mcompline = Convert.ToString(drv["SetupValue"] + "");
                            break;


                        case "counterfoil":
                            mcounterfoil = Convert.ToString(drv["SetupValue"] + "");
                            break;


                        case "cumulativeamt":
                            mcumulativeamt = Convert.ToString(drv["SetupValue"] + "");
                            break;


                        case "dayspaidskip":
                            mdayspaidskip = Convert.ToString(drv["SetupValue"] + "");
                            if (mdayspaidskip == "")
                            {
                                // An empty value becomes "0" rather than "", so mdayspaidskip
                                // always holds a non-empty string once its row exists.
                                mdayspaidskip = "0";
                            }
                            break;


                        case "deductionhead":
                            mdeductionhead = Convert.ToString(drv["SetupValue"] + "");
                            if (mdeductionhead == "")
                            {
                                // The section captions get whole phrases as fallbacks. Here an
                                // empty value gives "Deductions & Recoveries".
                                mdeductionhead = "Deductions & Recoveries";
                            }
                            break;


                        case "department":
                            mdepartment = Convert.ToString(drv["SetupValue"] + "");
                            if (mdepartment == "")
                            {
                                mdepartment = "Dept";
                            }
                            break;


                        case "desigdisp":
                            mdesigdisp = Convert.ToString(drv["SetupValue"] + "");
                            break;


                        case "division":
                            mdivision = Convert.ToString(drv["SetupValue"] + "");
                            if (mdivision == "")
                            {
                                mdivision = "Division";
                            }
                            break;


                        case "doj":
                            mdoj = Convert.ToString(drv["SetupValue"] + "");
                            break;


                        case "earninghead":
                            mearninghead = Convert.ToString(drv["SetupValue"] + "");
                            if (mearninghead == "")
                            {
                                mearninghead = "Earnings & Reimbursements";
                            }
                            break;


                        case "empaddress":
                            mempaddress = Convert.ToString(drv["SetupValue"] + "");
                            break;


                        case "esicno":
                            mesicno = Convert.ToString(drv["SetupValue"] + "");
                            break;


                        case "grade":
                            mgrade = Convert.ToString(drv["SetupValue"] + "");
                            if (mgrade == "")
                            {
                                mgrade = "Grade";
                            }
                            break;


                        case "gradedisp":
                            mgradedisp = Convert.ToString(drv["SetupValue"] + "");
                            break;


                        case "grossamt":
                            mgrossamt = Convert.ToString(drv["SetupValue"] + "");
                            break;


                        case "group":
                            mgroup = Convert.ToString(drv["SetupValue"] + "");
                            if (mgroup == "")
                            {
                                mgroup = "Group";
                            }
                            break;


                        case "groupdisp":
                            mgroupdisp = Convert.ToString(drv["SetupValue"] + "");
                            if (mgroupdisp == "")
                            {
                                mgroupdisp = "Group";
                            }
                            break;


                        case "headline":
                            mheadline = Convert.ToString(drv["SetupValue"] + "");
                            break;


                        case "latehours":
                            mlatehours = Convert.ToString(drv["SetupValue"] + "");
                            break;


                        case "leaveeli":
                            mleaveeli = Convert.ToString(drv["SetupValue"] + "");
                            break;


                        case "loansummary":
                            mloansummary = Convert.ToString(drv["SetupValue"] + "");
                            break;


                        case "loantypename":
                            mloantypename = Convert.ToString(drv["SetupValue"] + "");
                            break;


                        case "logo1":
                            mlogo1 = Convert.ToString(drv["SetupValue"] + "");
                            break;


                        case "logo2":
                            mlogo2 = Convert.ToString(drv["SetupValue"] + "");
                            break;


                        case "netpay":
                            mnetpay = Convert.ToString(drv["SetupValue"] + "");
                            break;


                        case "numtowords":
                            mnumtowords = Convert.ToString(drv["SetupValue"] + "");
                            break;


                        case "otherleave":
                            motherleave = Convert.ToString(drv["SetupValue"] + "");
                            if (motherleave == "")
                            {
                                motherleave = "Oth. Leave";
                            }
                            break;


                        case "othours":
                            mothours = Convert.ToString(drv["SetupValue"] + "");
                            break;


                        case "panno":
                            mpanno = Convert.ToString(drv["SetupValue"] + "");
                            break;


                        case "payprintorder":
                            mpayprintorder = Convert.ToString(drv["SetupValue"] + "");
                            break;


                        case "payslipformat":
                            mpayslipformat = Convert.ToString(drv["SetupValue"] + "");
                            break;


                        case "pfno":
                            mpfno = Convert.ToString(drv["SetupValue"] + "");
                            break;


                        case "plogo1":
                            mplogo1 = Convert.ToString(drv["SetupValue"] + "");
                            break;


                        case "plogo2":
                            mplogo2 = Convert.ToString(drv["SetupValue"] + "");
                            break;


                        case "printer":
                            mprinter = Convert.ToString(drv["SetupValue"] + "");
                            break;


                        case "shift":
                            mshift = Convert.ToString(drv["SetupValue"] + "");
                            break;


                        case "shift1":
                            mshift1 = Convert.ToString(drv["SetupValue"] + "");
                            break;


                        case "shift2":
                            mshift2 = Convert.ToString(drv["SetupValue"] + "");
                            break;


                        case "skipdept":
                            mskipdept = Convert.ToString(drv["SetupValue"] + "");
                            break;


                        case "skipdivision":
                            mskipdivision = Convert.ToString(drv["SetupValue"] + "");
                            break;


                        case "standardnotes":
                            mstandardnotes = Convert.ToString(drv["SetupValue"] + "");
                            break;


                        case "taxdetails":
                            mtaxdetails = Convert.ToString(drv["SetupValue"] + "");
                            break;


                        case "topbasic":
                            mtopbasic = Convert.ToString(drv["SetupValue"] + "");
                            if (mtopbasic == "")
                            {
                                mtopbasic = "Basic";
                            }
                            break;


                        case "topbasicval":
                            mtopbasicval = Convert.ToString(drv["SetupValue"] + "");
                            // topbasicval falls back to the same caption as topbasic, so both read
                            // "Basic" when their rows are empty.
                            if (mtopbasicval == "")
                            {
                                mtopbasicval = "Basic";
                            }
                            break;


                        case "unitname":
                            munitname = Convert.ToString(drv["SetupValue"] + "");
                            if (munitname == "")
                            {
                                munitname = "Unit";
                            }
                            break;


                        case "unitnamedisp":
                            munitnamedisp = Convert.ToString(drv["SetupValue"] + "");
                            break;


                        case "v15":
                            mv15 = Convert.ToString(drv["SetupValue"] + "");
                            break;


                        case "skippayslipno":
                            mSkipPayslipNo = Convert.ToString(drv["SetupValue"] + "");
                            break;


                        case "printfpfno":
                            mPrintFPFNo = Convert.ToString(drv["SetupValue"] + "");
                            break;


                        // From here the keys map to members whose names differ in case or wording
                        // from the key. Renaming a member must keep the lower-case key string
                        // unchanged, or the stored row stops matching.
                        case "actualamtname":
                            ActualAmtName = Convert.ToString(drv["SetupValue"] + "");
                            break;


                        case "additionalincentive":
                            AdditionalIncentive = Convert.ToString(drv["SetupValue"] + "");
                            break;


                        case "allowanceformat3":
                            AllowanceFormat3 = Convert.ToString(drv["SetupValue"] + "");
                            break;


                        case "basicdasubtotal":
                            BasicDAsubtotal = Convert.ToString(drv["SetupValue"] + "");
                            break;


                        case "companylogo2":
                            CompanyLogo2 = Convert.ToString(drv["SetupValue"] + "");
                            break;


                        case "companypan":
                            // The key "companypan" fills PrintCompanyPan, and "dob" below fills
                            // PrintDOB. The key text, not the member name, decides the match.
                            PrintCompanyPan = Convert.ToString(drv["SetupValue"] + "");
                            break;


                        case "cumulativeyear":
                            CumulativeYear = Convert.ToString(drv["SetupValue"] + "");
                            break;


                        case "currency":
                            Currency = Convert.ToString(drv["SetupValue"] + "");
                            break;


                        case "currencydec":
                            CurrencyDec = Convert.ToString(drv["SetupValue"] + "");
                            break;


                        case "dedcumulativeamt":
                            DedCumulativeAmt = Convert.ToString(drv["SetupValue"] + "");
                            break;


                        case "dob":
                            PrintDOB = Convert.ToString(drv["SetupValue"] + "");
                            break;


                        case "gridformat":
                            GridFormat = Convert.ToString(drv["SetupValue"] + "");
                            break;


                        case "grossamtname":
                            GrossAmtName = Convert.ToString(drv["SetupValue"] + "");
                            break;


                        case "grossbase":
                            GrossBase = Convert.ToString(drv["SetupValue"] + "");
                            break;


                        case "hidebasic":
                            // The key "hidebasic" sets SkipBasic, so stored rows must use
                            // "HideBasic" in any case to reach this member.
                            SkipBasic = Convert.ToString(drv["SetupValue"] + "");
                            break;


                        case "loanbalamt":
                            LoanBalamt = Convert.ToString(drv["SetupValue"] + "");
                            break;


                        case "logo3":
                            LOGO3 = Convert.ToString(drv["SetupValue"] + "");
                            break;


                        case "payslipfontsize":
                            PaySlipFontSize = Convert.ToString(drv["SetupValue"] + "");
                            break;


                        case "plogo3":
                            PLOGO3 = Convert.ToString(drv["SetupValue"] + "");
                            break;


                        case "skipbranch":
                            SkipBranch = Convert.ToString(drv["SetupValue"] + "");
                            break;


                        case "skipstatus":
                            SkipStatus = Convert.ToString(drv["SetupValue"] + "");
                            break;


                        case "spandesig":
                            SpanDesig = Convert.ToString(drv["SetupValue"] + "");
                            break;


                        case "variablehead":
                            VariableHead = Convert.ToString(drv["SetupValue"] + "");
                            break;


                        case "variablesf1":
                            VariablesF1 = Convert.ToString(drv["SetupValue"] + "");
                            break;


                        case "variablesf3":
                            VariablesF3 = Convert.ToString(drv["SetupValue"] + "");
                            break;


                        case "ytdtax":
                            YTDTax = Convert.ToString(drv["SetupValue"] + "");
                            break;
                        case "printuanno":
                            PrintUanNo = Convert.ToString(drv["SetupValue"] + "");
                            break;

                        case "aadharmaster":
                            AadharMaster = Convert.ToString(drv["SetupValue"] + "");
                            break;
                        case "printaadhar":
                            byte mPrintAadharVal;
                            // These two members are bytes, so the text must parse as an integer
                            // from 0 to 255. A value of "1" sets PrintAadhar to 1, while "yes",
                            // "300" or an empty value leave it unchanged instead of failing the
                            // load.
                            if (byte.TryParse(drv["SetupValue"] + "", out mPrintAadharVal))
                            {
                                PrintAadhar = mPrintAadharVal;
                            }
                            break;
                        case "printaadharno":
                            byte mPrintAadharNoVal;
                            if (byte.TryParse(drv["SetupValue"] + "", out mPrintAadharNoVal))
                            {
                                PrintAadharNo = mPrintAadharNoVal;
                            }
                            break;

                    }
                }
                // Assigning a new RowFilter replaces the 'PaySlip' filter on the same view and
                // table, so the second group is read without another query.
                dv.RowFilter = "DisplayValue='BranchwisePFNo'";
                dv.RowStateFilter = System.Data.DataViewRowState.CurrentRows;
                for (i = 0; i <= dv.Count - 1; i++)
                {
                    drv = dv[i];
                    switch (Convert.ToString(drv["SetupType"]).ToLower())
                    {
                        case "branchwisepfno":
                            BranchwisePFNo = Convert.ToString(drv["SetupValue"] + "");
                            break;

                    }
                }
            }
            catch (Exception ex)
            {
                // Members set before the failure keep their new values. Callers learn of the error
                // only by checking GlobalFunctions.gException.
                GlobalFunctions.gException = ex;
            }
        }
        /// <summary>
        /// Loads two attendance flags: mWebDailyAtten from the 'WebSetting' group and
        /// mCalcDayInstWebAtten from the 'AttenWebSetUp' group. The query already limits the rows
        /// to these two groups, and each pass then filters to one of them.
        /// </summary>
        public void AttendanceSetup()
        {
            string sql;
            OleDbDataAdapter da;
            DataSet ds = new DataSet();
            DataView dv = new DataView();
            DataRowView drv;
            int i = 0;
            try
            {
                sql = "Select SetupType,SetupValue,DisplayValue from UserSetup where (DisplayValue='WebSetting' or DisplayValue ='AttenWebSetUp') order by SetupType";
                ds = objDB.ExecDataSet(sql);
                dv.Table = ds.Tables[0];
                dv.RowFilter = "";
                dv.RowStateFilter = System.Data.DataViewRowState.CurrentRows;

                dv.RowFilter = "DisplayValue='WebSetting'";
                dv.RowStateFilter = System.Data.DataViewRowState.CurrentRows;
                // Only the "webdailyatten" key is read in this group; any other SetupType in
                // 'WebSetting' is ignored.
                for (i = 0; i <= dv.Count - 1; i++)
                {
                    drv = dv[i];
                    switch (Convert.ToString(drv["SetupType"]).ToLower())
                    {
                        case "webdailyatten":
                            mWebDailyAtten = Convert.ToString(drv["SetupValue"] + "");
                            break;
                    }
                }

                dv.RowFilter = "";
                dv.RowStateFilter = System.Data.DataViewRowState.CurrentRows;
                // The view is refiltered to the second group without a new query. Both flags keep
                // their prior values when their rows are absent.
                dv.RowFilter = "DisplayValue='AttenWebSetUp'";
                dv.RowStateFilter = System.Data.DataViewRowState.CurrentRows;
                for (i = 0; i <= dv.Count - 1; i++)
                {
                    drv = dv[i];
                    switch (Convert.ToString(drv["SetupType"]).ToLower())
                    {
                        case "calcdayinstwebatten":
                            mCalcDayInstWebAtten = Convert.ToString(drv["SetupValue"] + "");
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
            }
        }
        /// <summary>
        /// Replaces the 'WebSetUp' group with the rows of dt. Columns 0, 1 and 2 are taken as
        /// SetupType, SetupValue and DisplayValue. The delete covers only 'WebSetUp', while the
        /// insert writes whatever DisplayValue column 2 holds. A row for another group is therefore
        /// added beside any rows that group already has.
        /// </summary>
        public bool SaveUserSetup(DataTable dt)
        {
            IDataReader dr;

            try
            {
                BraneBex.GetCommand(ref mCmd1);
                // The delete and every insert run in one transaction. A failure at any row leaves
                // the old group in place after the rollback.
                objDB.BeginTrans();
                mCmd1.CommandText = "DELETE FROM UserSetup Where DisplayValue='WebSetUp' ";
                objDB.ExecTrans(mCmd1.CommandText,mCmd1.Parameters);

                // OLE DB binds "?" placeholders by position. The three parameters must therefore
                // be added in the same order as the column list, and their names only serve to
                // look them up below.
                mCmd1.CommandText = "Insert into UserSetup(SetupType,SetupValue,DisplayValue) Values (?,?,?)  ";
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@SetupType", OleDbType.VarChar);
                mCmd1.Parameters.Add("@SetupValue", OleDbType.VarChar);
                mCmd1.Parameters.Add("@DisplayValue", OleDbType.VarChar);
                // The three parameters are reused for every row, with only their values changing,
                // and one ExecTrans runs per row. An empty table still commits, which leaves the
                // group deleted with nothing in its place.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Values pass through GlobalFunctions.HtmlEncode before storage. The load
                    // methods in this class read them back without decoding.
                    mCmd1.Parameters["@SetupType"].Value = GlobalFunctions.HtmlEncode(Convert.ToString(dt.Rows[i][0] + ""));
                    mCmd1.Parameters["@SetupValue"].Value = GlobalFunctions.HtmlEncode(Convert.ToString(dt.Rows[i][1] + ""));
                    mCmd1.Parameters["@DisplayValue"].Value = GlobalFunctions.HtmlEncode(Convert.ToString(dt.Rows[i][2] + ""));
                    objDB.ExecTrans(mCmd1.CommandText,mCmd1.Parameters);
                }
                objDB.CommitTrans(true);
                return true;
            }
            catch (Exception ex)
            {
                // The exception is kept in the ex field and false is returned, so callers must
                // check the result to know the save failed.
                objDB.RollbackTrans(true);
                this.ex = ex;
                return false;
            }
            finally
            {
            }
        }
        /// <summary>
        /// Replaces the group named by mDisplayValue, which is passed as a parameter rather than
        /// built into the SQL. In the same transaction it also removes the 'MapMobDocPath' row of
        /// 'WebSetUp', whatever group is being saved.
        /// </summary>
        public bool SaveUserSetup(DataTable dt, string mDisplayValue)
        {
            try
            {
                IDataReader dr = null;
                BraneBex.GetCommand(ref mCmd1);
                objDB.BeginTrans();
                mCmd1.CommandText = "DELETE FROM UserSetup Where DisplayValue= ?";
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@DisplayValue", OleDbType.VarChar);
                mCmd1.Parameters["@DisplayValue"].Value = mDisplayValue;
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                mCmd1.CommandText = "Delete From UserSetup Where SetupType = ? And DisplayValue = ? ";
                mCmd1.Parameters.Clear();
                // Add returns the new parameter, so its value is set in the same statement. The
                // two values must follow the order of the placeholders: SetupType first, then
                // DisplayValue.
                mCmd1.Parameters.Add("@SetupType", OleDbType.VarChar).Value = "MapMobDocPath";
                mCmd1.Parameters.Add("@DisplayValue", OleDbType.VarChar).Value = "WebSetUp";
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                mCmd1.CommandText = "Insert into UserSetup(SetupType,SetupValue,DisplayValue) Values (?,?,?)  ";
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@SetupType", OleDbType.VarChar);
                mCmd1.Parameters.Add("@SetupValue", OleDbType.VarChar);
                mCmd1.Parameters.Add("@DisplayValue", OleDbType.VarChar);
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // As in the other overload, each column is HTML-encoded, and appending ""
                    // turns a null or DBNull cell into an empty string.
                    mCmd1.Parameters["@SetupType"].Value = GlobalFunctions.HtmlEncode(Convert.ToString(dt.Rows[i][0] + ""));
                    mCmd1.Parameters["@SetupValue"].Value = GlobalFunctions.HtmlEncode(Convert.ToString(dt.Rows[i][1] + ""));
                    mCmd1.Parameters["@DisplayValue"].Value = GlobalFunctions.HtmlEncode(Convert.ToString(dt.Rows[i][2] + ""));
                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                }
                objDB.CommitTrans(true);
                return true;
            }
            catch (Exception ex)
            {
                objDB.RollbackTrans(true);
                this.ex = ex;
                return false;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Same delete-then-insert transaction as SaveUserSetup, but against the WebNotes table,
        /// which uses the same three columns. Only rows with the given DisplayValue are removed
        /// before dt is inserted.
        /// </summary>
        public bool SaveLeaveUserSetup(DataTable dt, string mDisplayValue)
        {
            IDataReader dr;
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                objDB.BeginTrans();
                mCmd1.CommandText = "DELETE FROM WebNotes WHERE DisplayValue= ?";
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@DisplayValue", OleDbType.VarChar);
                mCmd1.Parameters["@DisplayValue"].Value = mDisplayValue;
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                mCmd1.CommandText = "INSERT INTO WebNotes(SetupType,SetupValue,DisplayValue) VALUES (?,?,?)";
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@SetupType", OleDbType.VarChar);
                mCmd1.Parameters.Add("@SetupValue", OleDbType.VarChar);
                mCmd1.Parameters.Add("@DisplayValue", OleDbType.VarChar);
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    mCmd1.Parameters["@SetupType"].Value = GlobalFunctions.HtmlEncode(Convert.ToString(dt.Rows[i][0] + ""));
                    mCmd1.Parameters["@SetupValue"].Value = GlobalFunctions.HtmlEncode(Convert.ToString(dt.Rows[i][1] + ""));
                    mCmd1.Parameters["@DisplayValue"].Value = GlobalFunctions.HtmlEncode(Convert.ToString(dt.Rows[i][2] + ""));
                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                }
                // The commit comes after all inserts, so a failed insert rolls back the delete as
                // well and leaves the earlier WebNotes rows intact.
                objDB.CommitTrans(true);
                return true;
            }
            catch (Exception ex)
            {
                objDB.RollbackTrans(true);
                this.ex = ex;
                return false;
            }
            finally
            {
              
            }
        }
    }
}
