/*
 * Approves or rejects a pending employee-profile change request, and builds the query that shows a
 * request's proposed values next to the current ones. UpdateEmpRequest reads the changed fields
 * (ControlName, DataTypeID and fldValue rows) from the request DataSet. When the request is
 * accepted, it writes them with positional OleDb parameters into the live tables chosen by
 * moduleID. It then stamps the request row with the approval flag, approver and date, and mails
 * the employee. GetUpdatedFieldList reads a module's web-visible controls from ControlMast and
 * binds a select of request-versus-current columns to a SqlDataSource. Both rebuild the shared
 * fields sb1 and mCmd1, and both read instance state such as FamMemId, ApproverRemark and IsCOC.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Data.OleDb;
using PelriZa.Interface;
using TorriTix;
using WebConnection;
using HRUserSetup;
using System.Web.UI.WebControls;

namespace BridaFen
{
    public partial class EmpInfoEdit
    {
        #region Public Functions
        /// <summary>
        /// Returns true only when every statement and the mail step complete. It returns false when
        /// no field carries a proposed value or when anything throws. ds1.Tables[0] must have
        /// ControlName, DataTypeID and fldValue columns. When acceptChanges is false, no profile
        /// field is written; only the request status and mails are produced.
        /// </summary>
        public bool UpdateEmpRequest(int ApproverCode, int moduleID, DataSet ds1, int empCode, int mReqId, bool acceptChanges)
        {
            sb1 = new StringBuilder();
            StringBuilder sb2;
            DataView dv1;
            int i = 0; string fieldName = "";
            bool flag1 = false, IncomeFlag = false;
            bool IncomeFlag2 = false;
            string ChangedVal = "";
            // mCmd2 collects the parameters for columns routed to EmpUserLogin, and the field
            // mCmd1 collects the rest. The '?' placeholders are positional, so each command's
            // parameters must be added in the same order as the columns written into its own
            // column list.
            OleDbCommand mCmd2 = new OleDbCommand();
            try
            {
                // Both commands are prepared by BraneBex.GetCommand before any parameter is added
                // to them.
                BraneBex.GetCommand(ref mCmd1);
                BraneBex.GetCommand(ref mCmd2);

                #region Set Updated Fields

                // A rejected tax-flag request (module 17) writes nothing, but the flags below
                // still decide which mails go out at the end. IncomeFlag means the tax-regime
                // control is among the changed fields. IncomeFlag2 means at least one other
                // control is.
                if (moduleID == 17 && acceptChanges == false)
                {
                    dv1 = new DataView();
                    dv1.Table = ds1.Tables[0];
                    // The filter keeps only rows whose fldValue is not an empty string, so
                    // untouched fields are ignored. CurrentRows excludes deleted rows. If nothing
                    // is left, the method returns false before any write or status update.
                    dv1.RowFilter = "fldValue<>''";
                    dv1.RowStateFilter = DataViewRowState.CurrentRows;
                    if (dv1.Count == 0)
                    {
                        return false;
                    }

                    IncomeFlag = dv1.Cast<DataRowView>().Any(x => Convert.ToString(x["ControlName"]).ToLower() == GlobalFunctions.TaxRegime_Yr.ToLower());
                    IncomeFlag2 = dv1.Cast<DataRowView>().Any(x => Convert.ToString(x["ControlName"]).ToLower() != GlobalFunctions.TaxRegime_Yr.ToLower());
                    // ChangedVal holds the proposed tax-regime value, or "" when that control is
                    // absent, because Convert.ToString of null gives "". For example, rows for the
                    // tax-regime control with "1" and for add80dssr with "1" give IncomeFlag true,
                    // IncomeFlag2 true and ChangedVal "1".
                    ChangedVal = Convert.ToString(dv1.Cast<DataRowView>().Where(x => Convert.ToString(x["ControlName"]).ToLower() == GlobalFunctions.TaxRegime_Yr.ToLower()).Select(x => x["fldValue"]).FirstOrDefault());
                    if (moduleID == 17 && IncomeFlag == true)
                    {
                        flag1 = true;
                    }
                }
                // The accepted path repeats the same flag computation, so the mail step behaves
                // alike for approval and rejection, and then applies the changes.
                if (acceptChanges == true)
                {
                    dv1 = new DataView();
                    dv1.Table = ds1.Tables[0];
                    dv1.RowFilter = "fldValue<>''";
                    dv1.RowStateFilter = DataViewRowState.CurrentRows;

                    // sb2 gathers "column=? ," pieces for the EmpUserLogin update, while sb1
                    // gathers those for the main table of the module.
                    sb2 = new StringBuilder();
                    if (dv1.Count == 0)
                    {
                        return false;
                    }

                    IncomeFlag = dv1.Cast<DataRowView>().Any(x => Convert.ToString(x["ControlName"]).ToLower() == GlobalFunctions.TaxRegime_Yr.ToLower());
                    IncomeFlag2 = dv1.Cast<DataRowView>().Any(x => Convert.ToString(x["ControlName"]).ToLower() != GlobalFunctions.TaxRegime_Yr.ToLower());
                    ChangedVal = Convert.ToString(dv1.Cast<DataRowView>().Where(x => Convert.ToString(x["ControlName"]).ToLower() == GlobalFunctions.TaxRegime_Yr.ToLower()).Select(x => x["fldValue"]).FirstOrDefault());
                    if (moduleID == 17 && IncomeFlag == true)
                    {
                        flag1 = true;
                    }

                    // Val parses only the leading numeric part, so "3" gives 3 while "" or text
                    // gives 0. A nonzero mem_id in a module 18 or 19 request marks a family
                    // member's record. That record goes to the matching family table through
                    // UpdatePassportFamilyDetails instead of the generic builder below. A false
                    // result from that call becomes an exception and thus a false return.
                    if (dv1.Cast<DataRowView>().Any(x => Convert.ToString(x["ControlName"]).ToLower() == "mem_id" && Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(x["fldValue"])) != 0)
                        && (moduleID == 18 || moduleID == 19))
                    {
                        string tableName = "PassportDetail_Family";
                        if (moduleID == 19)
                        {
                            tableName = "DrivingLicDetail_Family";
                        }
                        if (UpdatePassportFamilyDetails(ref mCmd1, ref sb1, dv1, empCode, tableName) == false)
                        {
                            throw new Exception("Record not saved");
                        }
                    }
                    else
                    {
                        // mCmd1 and sb1 are shared fields, so leftover parameters or text from
                        // earlier work are cleared before the column list is built.
                        mCmd1.Parameters.Clear();
                        mCmd2.Parameters.Clear();
                        sb1.Remove(0, sb1.Length);

                        // For modules 2, 18 and 19, sb1 starts as a complete UPDATE PersonalDetail
                        // statement that also resets ServiceFlag. For modules 1 and 17, sb1 holds
                        // only the column list, and "UPDATE EmpInfo SET " is prefixed later.
                        if (moduleID == 2 || moduleID == 18 || moduleID == 19)
                        {
                            sb1.Append("Update PersonalDetail Set ServiceFlag = 0, ");
                        }

                        for (i = 0; i < dv1.Count; i++)
                        {
                            // Modules 1 and 17 split the columns: the named ones go to sb2 for
                            // EmpUserLogin, and all others go to sb1. For example, per_add1 and a
                            // column X produce "per_add1=? ," in sb2 and "X=? ," in sb1.
                            if (moduleID == 1 || moduleID == 17)
                            {
                                if (
                                    Convert.ToString(dv1[i]["ControlName"]).ToLower() == "per_add1" ||
                                    Convert.ToString(dv1[i]["ControlName"]).ToLower() == "per_add2" ||
                                    Convert.ToString(dv1[i]["ControlName"]).ToLower() == "per_add3" ||
                                    Convert.ToString(dv1[i]["ControlName"]).ToLower() == "per_add4" ||
                                    Convert.ToString(dv1[i]["ControlName"]).ToLower() == "add80dssr" ||
                                    Convert.ToString(dv1[i]["ControlName"]).ToLower() == "childinhostel" ||
                                    Convert.ToString(dv1[i]["ControlName"]).ToLower() == "uanno" ||
                                    Convert.ToString(dv1[i]["ControlName"]).ToLower() == "cityname" ||
                                    Convert.ToString(dv1[i]["ControlName"]).ToLower() == "districtname" ||
                                    Convert.ToString(dv1[i]["ControlName"]).ToLower() == "statename" ||
                                    Convert.ToString(dv1[i]["ControlName"]).ToLower() == "pincode" ||
                                    Convert.ToString(dv1[i]["ControlName"]).ToLower() == "pan_no_new" ||
                                    Convert.ToString(dv1[i]["ControlName"]).ToLower() == "aadharno_new" ||
                                    (Convert.ToString(dv1[i]["ControlName"]).ToLower() == GlobalFunctions.TaxRegime_Yr.ToLower()) ||
                                    Convert.ToString(dv1[i]["ControlName"]).ToLower() == "spousesrcitizen")
                                {
                                    sb2.Append(dv1[i]["ControlName"]);
                                    sb2.Append("=? ,");
                                }
                                else
                                {
                                    sb1.Append(dv1[i]["ControlName"]);
                                    sb1.Append("=? ,");
                                }
                            }
                            else
                            {
                                sb1.Append(dv1[i]["ControlName"]);
                                sb1.Append("=? ,");
                            }



                            // The "@" name is only used to look up the parameter just added; OleDb
                            // binds by position.
                            fieldName = "@" + dv1[i]["ControlName"];
                            // DataTypeID 1 is text. A text value is bound to mCmd2 for the names
                            // routed to EmpUserLogin and to mCmd1 otherwise, following the column
                            // split above.
                            if (Convert.ToString(dv1[i]["DataTypeID"]) == "1")
                            {

                                if (moduleID == 1 || moduleID == 17)
                                {
                                    if (
                                Convert.ToString(dv1[i]["ControlName"]).ToLower() == "per_add1" ||
                                Convert.ToString(dv1[i]["ControlName"]).ToLower() == "per_add2" ||
                                Convert.ToString(dv1[i]["ControlName"]).ToLower() == "per_add3" ||
                                Convert.ToString(dv1[i]["ControlName"]).ToLower() == "per_add4" ||
                                Convert.ToString(dv1[i]["ControlName"]).ToLower() == "add80dssr" ||
                                Convert.ToString(dv1[i]["ControlName"]).ToLower() == "uanno" ||
                                Convert.ToString(dv1[i]["ControlName"]).ToLower() == "cityname" ||
                                Convert.ToString(dv1[i]["ControlName"]).ToLower() == "districtname" ||
                                Convert.ToString(dv1[i]["ControlName"]).ToLower() == "statename" ||
                                Convert.ToString(dv1[i]["ControlName"]).ToLower() == "pincode" ||
                                Convert.ToString(dv1[i]["ControlName"]).ToLower() == "pan_no_new" ||
                                Convert.ToString(dv1[i]["ControlName"]).ToLower() == "aadharno_new" ||
                                (Convert.ToString(dv1[i]["ControlName"]).ToLower() == GlobalFunctions.TaxRegime_Yr.ToLower()))
                                    {
                                        mCmd2.Parameters.Add(fieldName, OleDbType.VarChar);
                                        mCmd2.Parameters[fieldName].Value = Convert.ToString(dv1[i]["fldValue"]);
                                    }
                                    else
                                    {
                                        mCmd1.Parameters.Add(fieldName, OleDbType.VarChar);
                                        mCmd1.Parameters[fieldName].Value = Convert.ToString(dv1[i]["fldValue"]);
                                    }
                                }
                                else
                                {
                                    mCmd1.Parameters.Add(fieldName, OleDbType.VarChar);
                                    mCmd1.Parameters[fieldName].Value = Convert.ToString(dv1[i]["fldValue"]);
                                }
                            }
                            else if (Convert.ToString(dv1[i]["DataTypeID"]) == "2")
                            {
                                mCmd1.Parameters.Add(fieldName, BraneBex.OleDbDateTime());
                                mCmd1.Parameters[fieldName].Value = Convert.ToDateTime(dv1[i]["fldValue"]);
                            }
                            else if (Convert.ToString(dv1[i]["DataTypeID"]) == "3")
                            {
                                mCmd1.Parameters.Add(fieldName, BraneBex.OleDbDateTime());
                                mCmd1.Parameters[fieldName].Value = Convert.ToDateTime(dv1[i]["fldValue"]);
                            }
                            else if (Convert.ToString(dv1[i]["DataTypeID"]) == "4")
                            {
                                mCmd1.Parameters.Add(fieldName, OleDbType.Integer);
                                mCmd1.Parameters[fieldName].Value = Convert.ToInt32(dv1[i]["fldValue"]);
                            }
                            else if (Convert.ToString(dv1[i]["DataTypeID"]) == "5")
                            {
                                if (moduleID == 17)
                                {
                                    if (Convert.ToString(dv1[i]["ControlName"]).ToLower() == "add80dssr" || Convert.ToString(dv1[i]["ControlName"]).ToLower() == "childinhostel" || Convert.ToString(dv1[i]["ControlName"]).ToLower() == "spousesrcitizen" || Convert.ToString(dv1[i]["ControlName"]).ToLower() == GlobalFunctions.TaxRegime_Yr.ToLower())
                                    {
                                        mCmd2.Parameters.Add(fieldName, OleDbType.TinyInt);
                                        mCmd2.Parameters[fieldName].Value = Convert.ToByte(dv1[i]["fldValue"]);
                                    }
                                    else
                                    {
                                        mCmd1.Parameters.Add(fieldName, OleDbType.TinyInt);
                                        mCmd1.Parameters[fieldName].Value = Convert.ToByte(dv1[i]["fldValue"]);
                                    }
                                }
                                else
                                {
                                    mCmd1.Parameters.Add(fieldName, OleDbType.TinyInt);
                                    mCmd1.Parameters[fieldName].Value = Convert.ToByte(dv1[i]["fldValue"]);
                                }
                            }
                        }

                        // The last character removed is the trailing comma. For example, "X=? ,Y=?
                        // ," becomes "X=? ,Y=? " and then gets " Where Emp_Code=?". The employee
                        // code parameter is added last to match that final placeholder. An update
                        // touching fewer than one row throws.
                        if (moduleID == 1)
                        {
                            if (sb1.Length > 0)
                            {
                                sb1.Remove(sb1.Length - 1, 1);
                                sb1.Append(" Where Emp_Code=?");
                                mCmd1.Parameters.Add("@EmpCode", OleDbType.Integer);
                                mCmd1.Parameters["@EmpCode"].Value = empCode;
                                mCmd1.CommandText = "UPDATE EmpInfo SET " + sb1.ToString();
                                if (objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters) < 1)
                                {
                                    throw new Exception("Record not saved");
                                }
                            }
                            // This update resets ServiceFlag along with the EmpUserLogin columns.
                            // It runs after the EmpInfo update above has already been executed. If
                            // no EmpUserLogin row matches the employee, the exception makes the
                            // method return false.
                            if (sb2.Length > 0)
                            {
                                sb2.Remove(sb2.Length - 1, 1);
                                sb2.Append(" Where Emp_Code=?");
                                mCmd2.Parameters.Add("@EmpCode", OleDbType.Integer);
                                mCmd2.Parameters["@EmpCode"].Value = empCode;
                                mCmd2.CommandText = "UPDATE EmpUserLogin SET ServiceFlag=0," + sb2.ToString();
                                if (objDB.ExecNonQuery(mCmd2.CommandText, mCmd2.Parameters) < 1)
                                {
                                    throw new Exception("Record not saved");
                                }
                            }
                        }
                        else if (moduleID == 17)
                        {
                            if (sb1.Length > 0)
                            {
                                sb1.Remove(sb1.Length - 1, 1);
                                sb1.Append(" WHERE Emp_Code=?");
                                mCmd1.Parameters.Add("@EmpCode", OleDbType.Integer);
                                mCmd1.Parameters["@EmpCode"].Value = empCode;
                                mCmd1.CommandText = "UPDATE EmpInfo SET " + sb1.ToString();
                                if (objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters) < 1)
                                {
                                    throw new Exception("Record not saved");
                                }
                            }
                            if (sb2.Length > 0)
                            {
                                sb2.Remove(sb2.Length - 1, 1);
                                sb2.Append(" Where Emp_Code=?");
                                mCmd2.Parameters.Add("@EmpCode", OleDbType.Integer);
                                mCmd2.Parameters["@EmpCode"].Value = empCode;
                                mCmd2.CommandText = "UPDATE EmpUserLogin SET " + sb2.ToString();
                                if (objDB.ExecNonQuery(mCmd2.CommandText, mCmd2.Parameters) < 1)
                                {
                                    throw new Exception("Record not saved");
                                }
                            }
                        }
                        else
                        {
                            sb1.Remove(sb1.Length - 1, 1);
                            sb1.Append(" Where Emp_Code=?");
                            mCmd1.Parameters.Add("@EmpCode", OleDbType.Integer);
                            mCmd1.Parameters["@EmpCode"].Value = empCode;
                            String s = sb1.ToString();
                            // When the proposed Handicappe value is "N", disabilitytype is also
                            // cleared to Null. The replacement adds no placeholder, so the
                            // parameter order is unchanged.
                            if (s.Contains("Handicappe"))
                            {
                                if (Convert.ToString(dv1.Cast<DataRowView>().Where(x => Convert.ToString(x["ControlName"]).ToLower() == "handicappe").Select(x => x["fldValue"]).FirstOrDefault()) == "N")
                                {
                                    sb1 = sb1.Replace("Handicappe=?", "Handicappe=?,disabilitytype=Null");
                                }
                            }
                            mCmd1.CommandText = sb1.ToString();
                            if (objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters) < 1)
                            {
                                throw new Exception("Record not saved");
                            }
                        }
                    }
                }
                #endregion

                #region Update Request Status
                // The status update runs for both approval and rejection, reusing mCmd1 and sb1
                // after clearing them. The table is chosen by module, in the same grouping as the
                // field updates.
                mCmd1.Parameters.Clear();
                sb1.Remove(0, sb1.Length);
                if (moduleID == 1)
                {
                    sb1.Append(" Update EmpInfoReq Set ApproveFlag=?,ApproverCode=?, ");
                    sb1.Append(" ApproveDate=?,ApproveTime=?,ApproverRemark=? where ReqID=? ");
                }
                else if (moduleID == 2 || moduleID == 18 || moduleID == 19)
                {
                    sb1.Append(" Update PersonalDetailReq Set ApproveFlag=?,ApproverCode=?, ");
                    sb1.Append(" ApproveDate=?,ApproveTime=?,ApproverRemark=? where ReqID=? ");
                }
                else if (moduleID == 17)
                {
                    sb1.Append(" UPDATE EmpflagSett_req Set ApproveFlag=?, ApproverCode=?, ");
                    sb1.Append(" ApproveDate=?,ApproverRemark=? WHERE ReqID=? ");
                }
                mCmd1.CommandText = sb1.ToString();
                // Parameters are added in placeholder order. Module 17's request table has no
                // ApproveTime column, so both its placeholder and its parameter are left out,
                // keeping the positions aligned.
                mCmd1.Parameters.Add("@ApproveFlag", OleDbType.VarChar);
                mCmd1.Parameters.Add("@ApproverCode", OleDbType.Integer);
                mCmd1.Parameters.Add("@ApproveDate", OleDbType.DBDate);
                if (moduleID != 17)
                {
                    mCmd1.Parameters.Add("@ApproveTime", BraneBex.OleDbDateTime());
                }
                mCmd1.Parameters.Add("@ApproverRemark", OleDbType.VarChar);
                mCmd1.Parameters.Add("@ReqID", OleDbType.Integer);

                // "A" marks an accepted request and "R" a rejected one. ApproveDate keeps only the
                // date part, while ApproveTime takes GlobalFunctions.getDateTimeNow.
                mCmd1.Parameters["@ApproveFlag"].Value = (acceptChanges ? "A" : "R");
                mCmd1.Parameters["@ApproverCode"].Value = ApproverCode;
                mCmd1.Parameters["@ApproveDate"].Value = DateTime.Now.Date;
                if (moduleID != 17)
                {
                    mCmd1.Parameters["@ApproveTime"].Value = GlobalFunctions.getDateTimeNow();
                }
                // ApproverRemark is read from instance state, so it must be set before the call;
                // the same text is also added to the mail.
                mCmd1.Parameters["@ApproverRemark"].Value = ApproverRemark;
                mCmd1.Parameters["@ReqID"].Value = mReqId;
                mCmd1.CommandText = sb1.ToString();
                if (objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters) < 1)
                {
                    throw new Exception("Record not saved");
                }

                #endregion

                #region mail sending module
                string AdminEmailId = "";
                EmpInfo objEmp = new EmpInfo(mProvider);
                // ModText labels the mail subject and body by module. Module IDs not matched below
                // keep the "Personal Profile" label.
                string ModText = "Personal Profile";
                if (moduleID == 1)
                {
                    ModText = "Contact Information";
                }
                else if (moduleID == 2)
                {
                    ModText = "Personal Information";
                }
                else if (moduleID == 18)
                {
                    ModText = "Passport Information";
                }
                else if (moduleID == 19)
                {
                    ModText = "Driving License Information";
                }
                else if (moduleID == 17)
                {
                    ModText = "Tax Flag Settings";
                }

                // The admin address from the web user setup is passed as the first mail argument.
                // It stays "" when the setup has none.
                PayslipUserSetUp objPaySetUp = new PayslipUserSetUp(mProvider);
                objPaySetUp.GetOtherWebUserSetup();
                if (objPaySetUp.AdminEmailAdd != "")
                {
                    AdminEmailId = objPaySetUp.AdminEmailAdd;
                }

                // Loads the employee record so that objEmp.EmailAdd can serve as the recipient
                // address.
                objEmp.CallFill_EmpInfo(empCode);

                string Matter = "";
                string strApproveType = "";
                if (acceptChanges)
                {
                    strApproveType = "Approved";
                }
                else
                {
                    strApproveType = "Rejected";
                }
                // For example, an approved module 2 request with remark "ok" gives "Your Request
                // for Change in Personal Information has been Approved.<br/>Approver Remark: ok".
                Matter = "Your Request for Change in " + ModText + " has been " + strApproveType + ".<br/>";
                if (ApproverRemark != "")
                {
                    Matter = Matter + "Approver Remark: " + ApproverRemark;
                }
                BodyMsg = GlobalFunctions.GetEmailTemplate("Request for Change in " + ModText + " ", "", Matter, objPaySetUp.MailUrl, "", "", ECompany_Name, "");

                // No mail is sent when IsCOC is true. For module 17, the general mail goes out
                // only if a non-tax-regime field changed. A separate tax-regime mail goes out when
                // that control changed, so a request touching both sends two mails.
                if (IsCOC == false)
                {
                    if (moduleID == 17)
                    {
                        if (IncomeFlag2)
                        {
                            GlobalFunctions.SendEMail(AdminEmailId, objEmp.EmailAdd, "Request for Change in " + ModText + " ", BodyMsg, true);
                        }
                        if (flag1)
                        {
                            // ChangedVal "1" reads as a request for the new-regime option, and any
                            // other value reads as a request to remove it. For example, an
                            // approved request carrying only the tax-regime control with "1" sends
                            // one mail saying the request "for" the option was Approved.
                            string action = (ChangedVal == "1") ? "for" : "to remove";
                            string BodyMsg1 = " Your request " + action + " option Deduct my TDS as per new Tax Regime has been " + strApproveType + ".<br/> ";
                            if (ApproverRemark != "")
                            {
                                BodyMsg1 = BodyMsg1 + "Approver Remark: " + ApproverRemark;
                            }
                            BodyMsg1 = GlobalFunctions.GetEmailTemplate("Request for Change in " + ModText, "", BodyMsg1, objPaySetUp.MailUrl, "", "", ECompany_Name, "");

                            GlobalFunctions.SendEMail(AdminEmailId, objEmp.EmailAdd, "Request for Change in " + ModText + " ", BodyMsg1, true);
                        }
                    }
                    else
                    {
                        GlobalFunctions.SendEMail(AdminEmailId, objEmp.EmailAdd, "Request for Change in " + ModText + " ", BodyMsg, true);
                    }
                }
                #endregion
                return true;
            }
            catch (Exception ex)
            {
                // Any exception, including the "Record not saved" ones thrown above and failures
                // while mailing after the writes, yields false. Statements already executed are
                // not undone in this method.
                return false;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Builds, for a request, a select listing each web-visible control (Webflag=1, ordered by
        /// OrderNo) as the request's column followed by the current column, plus ApproverRemark. It
        /// binds this select to SqlDataSource1 with the request id, and with FamMemId as a second
        /// parameter when nonzero. Exceptions are swallowed, leaving the data source as far as it
        /// was set.
        /// </summary>
        public void GetUpdatedFieldList(int requestId, int moduleID, ref System.Web.UI.WebControls.SqlDataSource SqlDataSource1)
        {
            DataSet ds1 = new DataSet();
            sb1 = new StringBuilder();
            int i = 0; string fieldName = "";
            // tblName keeps a trailing dot so it can prefix column names directly. The dot is
            // stripped later before the name is used in the FROM clause.
            string tblName = "PersonalDetail.";
            if (moduleID == 18 && FamMemId != 0)
            {
                tblName = "PassportDetail_Family.";
            }
            else if (moduleID == 19 && FamMemId != 0)
            {
                tblName = "DrivingLicDetail_Family.";
            }
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                mCmd1.CommandText = "Select ControlName from ControlMast where ModuleID=? and Webflag=1 order by OrderNo";
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@ModuleID", OleDbType.Integer);
                mCmd1.Parameters["@ModuleID"].Value = moduleID;
                // Each ControlMast row gives one column name in field 0. That name must exist in
                // both the request table and the live table that the loops below pair it with.
                ds1 = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                sb1 = new StringBuilder();
                SqlDataSource1.ProviderName = objDB.ProviderName;
                SqlDataSource1.ConnectionString = mProvider; ;
                if (moduleID == 1)
                {
                    // Module 1 pairs columns. For example, controls per_add1 and X produce
                    // "EmpInfoReq.per_add1, EmpUserLogin.per_add1,EmpInfoReq.X, empinfo.X", with
                    // the request value first and then the current value.
                    sb1.Append(" Select ");
                    for (i = 0; i < ds1.Tables[0].Rows.Count; i++)
                    {
                        sb1.Append("EmpInfoReq.");
                        sb1.Append(ds1.Tables[0].Rows[i][0]);
                        sb1.Append(",");
                        if (
                            Convert.ToString(ds1.Tables[0].Rows[i][0]).ToLower() == "per_add1" ||
                                Convert.ToString(ds1.Tables[0].Rows[i][0]).ToLower() == "per_add2" ||
                                Convert.ToString(ds1.Tables[0].Rows[i][0]).ToLower() == "per_add3" ||
                                Convert.ToString(ds1.Tables[0].Rows[i][0]).ToLower() == "per_add4" ||
                                Convert.ToString(ds1.Tables[0].Rows[i][0]).ToLower() == "uanno" ||
                                Convert.ToString(ds1.Tables[0].Rows[i][0]).ToLower() == "cityname" ||
                                Convert.ToString(ds1.Tables[0].Rows[i][0]).ToLower() == "districtname" ||
                                Convert.ToString(ds1.Tables[0].Rows[i][0]).ToLower() == "statename" ||
                                Convert.ToString(ds1.Tables[0].Rows[i][0]).ToLower() == "pincode" ||
                                Convert.ToString(ds1.Tables[0].Rows[i][0]).ToLower() == "pan_no_new" ||
                                Convert.ToString(ds1.Tables[0].Rows[i][0]).ToLower() == "aadharno_new" || (Convert.ToString(ds1.Tables[0].Rows[i][0]).ToLower() == GlobalFunctions.TaxRegime_Yr.ToLower()))
                        {
                            sb1.Append(" EmpUserLogin.");
                        }
                        else
                        {
                            sb1.Append(" empinfo.");
                        }

                        sb1.Append(ds1.Tables[0].Rows[i][0]);
                        sb1.Append(",");
                    }
                    // The trailing comma is removed before ApproverRemark is appended. The LEFT
                    // JOIN keeps employees without an EmpUserLogin row, whose EmpUserLogin columns
                    // then read as null.
                    sb1.Remove(sb1.Length - 1, 1);
                    sb1.Append(" ,EmpInfoReq.ApproverRemark ");
                    sb1.Append(" FROM EmpInfoReq INNER JOIN EmpInfo ");
                    sb1.Append(" ON EmpInfoReq.emp_code = EmpInfo.emp_code LEFT JOIN EmpUserLogin ");
                    // The NOLOCK hint is added only when the configured database type is SQL
                    // Server, because other providers do not accept it.
                    switch (BraneBex.GDatabaseType)
                    {
                        case (int)BraneBex.GetDatabaseType.SqlServer:
                            sb1.Append(" WITH (NOLOCK) ");
                            break;
                        default:
                            break;
                    }
                    sb1.Append(" ON Empinfo.emp_code = EmpUserLogin.emp_code ");
                    sb1.Append(" WHERE EmpInfoReq.ReqId = ? ");
                }
                else if (moduleID == 2 || moduleID == 18 || moduleID == 19)
                {
                    sb1.Append(" Select ");

                    for (i = 0; i < ds1.Tables[0].Rows.Count; i++)
                    {
                        sb1.Append("PersonalDetailReq.");
                        sb1.Append(ds1.Tables[0].Rows[i][0]);
                        sb1.Append(",");

                        // For a family member's passport or driving-licence request, the current
                        // side of the formem column is the constant 1, aliased by the column name,
                        // e.g. " 1 formem,". This is used in place of a column read from the
                        // family table.
                        if ((moduleID == Convert.ToInt32(EmpMasterType.PassportDetails) || moduleID == Convert.ToInt32(EmpMasterType.DrivingLicenseDetails))
                            && FamMemId != 0 && Convert.ToString(ds1.Tables[0].Rows[i][0]).ToLower() == "formem")
                        {
                            sb1.Append(" 1 ");
                            sb1.Append(ds1.Tables[0].Rows[i][0]);
                            sb1.Append(",");
                        }
                        else
                        {
                            sb1.Append(tblName);
                            sb1.Append(ds1.Tables[0].Rows[i][0]);
                            sb1.Append(",");
                        }
                    }
                    sb1.Remove(sb1.Length - 1, 1);
                    sb1.Append(" ,PersonalDetailReq.ApproverRemark ");
                    sb1.Append(" from PersonalDetailReq ,");
                    // The FROM clause joins the request table and the live table with a comma and
                    // an emp_code equality. When FamMemId is nonzero, a Mem_Id filter adds a
                    // second placeholder, which the @MemId parameter added after @ReqId fills.
                    tblName = tblName.Remove(tblName.Length - 1, 1);
                    sb1.Append(tblName);
                    sb1.Append(" Where PersonalDetailReq.emp_code = ");
                    sb1.Append(tblName);
                    sb1.Append(".emp_code and ReqId = ?");
                    if (FamMemId != 0)
                    {
                        sb1.Append(" AND ").Append(tblName).Append(".Mem_Id = ?");
                    }
                }
                else if (moduleID == 17)
                {
                    // For module 17, the four flag controls read their current value from
                    // EmpUserLogin and the others from empinfo. The comma join requires a matching
                    // row in all three tables.
                    sb1.Append(" SELECT ");
                    for (i = 0; i < ds1.Tables[0].Rows.Count; i++)
                    {
                        sb1.Append("EmpflagSett_req.");
                        sb1.Append(ds1.Tables[0].Rows[i][0]);
                        sb1.Append(",");
                        if (
                            Convert.ToString(ds1.Tables[0].Rows[i][0]).ToLower() == "add80dssr" ||
                                Convert.ToString(ds1.Tables[0].Rows[i][0]).ToLower() == "childinhostel" ||
                                Convert.ToString(ds1.Tables[0].Rows[i][0]).ToLower() == "spousesrcitizen" || (Convert.ToString(ds1.Tables[0].Rows[i][0]).ToLower() == GlobalFunctions.TaxRegime_Yr.ToLower()))
                        {
                            sb1.Append(" EmpUserLogin.");
                        }
                        else
                        {
                            sb1.Append(" empinfo.");
                        }

                        sb1.Append(ds1.Tables[0].Rows[i][0]);
                        sb1.Append(",");
                    }
                    sb1.Remove(sb1.Length - 1, 1);
                    sb1.Append(" ,EmpflagSett_req.ApproverRemark ");
                    sb1.Append(" from EmpflagSett_req ,empinfo, EmpUserLogin ");
                    sb1.Append(" WHERE EmpflagSett_req.emp_code = empinfo.emp_code ");
                    sb1.Append(" AND empinfo.emp_code = EmpUserLogin.emp_code ");
                    sb1.Append(" AND EmpflagSett_req.ReqId = ? ");
                }

                SqlDataSource1.SelectCommand = sb1.ToString();
                // The request id is passed as a string default converted to Int32. It is added
                // first because it fills the first '?' in every query built above.
                Parameter Para = new Parameter("@ReqId", TypeCode.Int32, Convert.ToString(requestId));
                SqlDataSource1.SelectParameters.Clear();
                SqlDataSource1.SelectParameters.Add(Para);

                if (FamMemId != 0)
                {
                    Parameter p = new Parameter("@MemId", TypeCode.Int32, Convert.ToString(FamMemId));
                    SqlDataSource1.SelectParameters.Add(p);
                }
                // The data source, now holding provider, connection string, select text and
                // parameters, is passed by reference to objDB.GetSqlDataSource.
                objDB.GetSqlDataSource(ref SqlDataSource1);
            }
            catch (Exception ex)
            {
            }
            finally
            {
            }
        }


        #endregion
    }

}
