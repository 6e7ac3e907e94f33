/*
 * Reads an employee's UAE statutory record and basic identity from the database, and renders the
 * statutory fields as an HTML table with captions from GetFiledCaptionName. Each method builds SQL
 * in the shared sb field and gets mCmd1 through BraneBex.GetCommand. It then binds positional
 * OleDb parameters and runs the command through objDB. Because sb and mCmd1 are instance fields
 * reused by every method, calls on one instance must not overlap. Errors are absorbed: the dataset
 * method returns null, the HTML builders return an empty string, and the employee lookup reports
 * through ErrMsg.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using PelriZa.Interface;
using WebConnection;
using System.Text;
using System.Data.OleDb;
using TorriTix;
using Microsoft.VisualBasic;
using System.Data.Common;
using System.Data.SqlClient;
using System.Net;

/// <summary>
///to Design Employee Info/ List   class and Database Methods
///</summary>
namespace BridaFen
{
    public partial class EmpInfo
    {
        /// <summary>
        /// Returns one employee's statutory row, with the three coded fields turned into their
        /// constmast text by correlated subqueries. Because of the INNER JOINs, an employee whose
        /// sponsor or country id has no master row yields an empty table. Any exception yields
        /// null, so callers must check for both null and zero rows.
        /// </summary>
        public virtual DataSet EmpStatutoryDetailsList(int pEmpCode)
        {
            DataSet ds = null;

            try
            {
                sb = new StringBuilder();

                // SponsorName is aliased as SponsorId_UAE and CountryName as CountryId, so readers
                // of those column names get display text rather than ids.
                sb.Append(" SELECT emp_code, SponsorName SponsorId_UAE, EmiratesId_UAE, CardNumber_UAE, IssueDate_UAE, ExpiryDate_UAE, MotherName_UAE, CountryName CountryId, ");
                //Pay Mode,Exit Type,Contract Type added in the query
                sb.Append(" (SELECT ItemText from constmast where tabname='EmpInfo_Int' and FieldName='PayMode_UAE' and ItemVal=PayMode_UAE ) PayMode_UAE, ");
                // Each subquery gives NULL when constmast has no row for that FieldName and
                // ItemVal, so an unmapped code shows as empty, not as the raw value.
                sb.Append(" (SELECT ItemText from constmast where tabname='EmpInfo_Int' and FieldName='ExitType_UAE' and ItemVal=ExitType_UAE ) ExitType_UAE , ");
                sb.Append(" (SELECT ItemText from constmast where tabname='EmpInfo_Int' and FieldName='ContractType_UAE' and ItemVal=ContractType_UAE ) ContractType_UAE  ");
                // Inner joins here, unlike the LEFT JOINs in the HTML builders below, drop the
                // whole employee when either master lookup fails.
                sb.Append(" FROM empinfo_int INNER JOIN SponsorMaster ");
                sb.Append(" ON empinfo_int.SponsorId_UAE=SponsorMaster.SponsorId_UAE INNER JOIN CountryMaster ");
                sb.Append(" ON empinfo_int.CountryId=CountryMaster.CountryId ");
                // The ? is a positional OleDb placeholder; the "@emp_code" name given below is
                // only a label, and binding follows the order parameters are added.
                sb.Append(" WHERE emp_code= ? ");

                BraneBex.GetCommand(ref mCmd1);
                mCmd1.CommandText = sb.ToString();
                // mCmd1 is shared, so parameters left from an earlier call must be cleared before
                // this query's single parameter is added.
                mCmd1.Parameters.Clear();

                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters["@emp_code"].Value = pEmpCode;

                ds = new DataSet();
                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return ds;

            }
            catch (Exception ex)
            {
                // The exception is discarded, so the caller gets no indication of why the result
                // is null.
                ds = null;
                return null;
            }
        }



             

        /// <summary>
        /// Finds one employee by text code, or by ticket number when the code is blank. It returns
        /// a populated EmpInfoAttenService, or one with EmpCode 0 and ErrMsg set when no row
        /// matches. It returns null when both inputs are empty or on any exception. A null
        /// srcEmpCode throws at Trim, and the catch turns that into a null return with an error
        /// message.
        /// </summary>
        public EmpInfoAttenService getEmpDetails(string srcEmpCode, string srcTicketNo, ref string ErrMsg)
        {
             
            DbDataReader dr = null;
            
            try
            {
                // Defaults are set first so that a query that finds nothing still returns a usable
                // object with EmpCode 0 and empty strings.
                EmpInfoAttenService objEmp = new EmpInfoAttenService();
                objEmp.EmpCode = 0;
                objEmp.EmpName = string.Empty;
                objEmp.EmpTCode = string.Empty;
                // Conversion.Val reads only the leading numeric part, so "45x" gives 45 and "abc"
                // gives 0. A non-numeric ticket therefore counts as missing.
                if (srcEmpCode.Trim() == string.Empty && Conversion.Val(srcTicketNo ?? "") == 0)
                {
                    objEmp.EmpCode = 0;
                    objEmp.EmpName = string.Empty;
                    objEmp.EmpTCode = string.Empty;
                    objEmp.do_Resign = null;
                    objEmp.do_join = null;

                    // ErrMsg is assigned, not appended, so any earlier text from the caller is
                    // replaced.
                    ErrMsg = "Employee not found. Employee code is empty and ticket no : 0 " + Environment.NewLine;
                    return null;
                }

                BraneBex.GetCommand(ref mCmd1);
                mCmd1.Parameters.Clear();

                sb = new StringBuilder();
                sb.Append(" SELECT emp_code, emp_name, emp_t_code, do_resign, do_join ");
                sb.Append(" FROM empinfo ");
                // The always-true 1=1 lets each branch below append its filter as "AND ..."
                // without tracking whether it is the first condition.
                sb.Append(" WHERE 1=1 ");

                // The employee code takes precedence: when both inputs are supplied, the ticket
                // number is ignored.
                if (srcEmpCode.Trim() != string.Empty)
                {
                    sb.Append(" AND emp_T_code = ? ");
                    // The match is on emp_T_code, the text code, not on the numeric emp_code that
                    // is returned.
                    mCmd1.Parameters.Add("@emp_T_code", OleDbType.VarChar).Value = srcEmpCode;
                }
                else if (Conversion.Val(srcTicketNo ?? "") > 0)
                {
                    sb.Append(" AND ticket_no = ? ");
                    // Convert.ToInt32 on a double rounds to nearest even: "12.5" becomes 12 and
                    // "13.5" becomes 14. A value beyond the int range throws OverflowException,
                    // which the catch reports.
                    mCmd1.Parameters.Add("@ticket_no", OleDbType.Integer).Value = Convert.ToInt32(Conversion.Val(srcTicketNo ?? ""));
                }
                else
                {
                    // Only reached with a blank code and a negative ticket value such as "-5",
                    // since zero returned earlier. The always-false 1 = 2 makes the query return
                    // no rows, so EmpCode stays 0.
                    sb.Append(" AND 1 = 2 ");
                }



                mCmd1.CommandText = sb.ToString();
                // The reader is closed on the normal path below and again in finally if an
                // exception left it open.
                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);

                if (dr != null)
                {
                    if (dr.HasRows)
                    {
                        // Only the first row is read; if several employees share the code or
                        // ticket, the rest are ignored in whatever order the database returns
                        // them.
                        dr.Read();
                        // Appending "" turns DBNull into an empty string, which Val converts to 0,
                        // so a null emp_code reads as not found.
                        objEmp.EmpCode = Convert.ToInt32(Conversion.Val(dr["emp_code"] + ""));
                        objEmp.EmpName = Convert.ToString(dr["emp_name"] + "");
                        objEmp.EmpTCode = Convert.ToString(dr["emp_t_code"] + "");

                        // The DBNull check keeps the nullable date null instead of letting
                        // Convert.ToDateTime throw on a database null.
                        if (dr["do_resign"] != System.DBNull.Value)
                        {
                            objEmp.do_Resign = Convert.ToDateTime(dr["do_resign"]);
                        }
                        else
                        {
                            objEmp.do_Resign = null;
                        }

                        if (dr["do_join"] != System.DBNull.Value)
                        {
                            objEmp.do_join = Convert.ToDateTime(dr["do_join"]);
                        }
                        else
                        {
                            objEmp.do_join = null;
                        }

                    }

                    dr.Close();

                }

                // EmpCode 0 is the not-found marker, and the object is still returned non-null.
                // Callers must test EmpCode or ErrMsg, and a real employee stored with emp_code 0
                // would also be reported as not found.
                if (objEmp.EmpCode == 0)
                {
                    ErrMsg = "Employee details not found.";
                }

                return objEmp;
            }
            catch (Exception ex)
            {
                // The fixed message is followed by the exception text, and the method returns null
                // so callers can tell an error apart from not-found.
                ErrMsg = "Error can not fetch Employee details. " + Environment.NewLine;
                ErrMsg = ErrMsg + "Message : " + ex.Message;

                return null;
            }
            finally
            {
                // The IsClosed check avoids a second Close when the normal path already closed the
                // reader.
                if (dr != null)
                {
                    if (!dr.IsClosed)
                        dr.Close();
                }
            }

           
        }


        /// <summary>
        /// Renders the ten statutory fields as a fixed two-pairs-per-row HTML table, always showing
        /// every field. LEFT JOINs keep the employee row even when sponsor, country or a coded
        /// value has no match; those cells then render empty. An empty string is returned when
        /// there is no row, no caption table, or an exception.
        /// </summary>
        public string GetEmployeeGCCDetails_old(int empcode)
        {
            string strEmpGCC ="" ;
            DataSet DS = null ;
            StringBuilder StrHTML=new StringBuilder();
            DataTable dtbl = null;
            try
            {
                sb = new StringBuilder();
                //Pay Mode,Exit Type,Contract Type added in the query
                sb.Append(" SELECT EmpInfo_Int.Emp_code, SponsorMaster.SponsorName,EmpInfo_Int.EmiratesId_UAE,PayMode.ItemText 'PayMode_UAE',EmpInfo_Int.CardNumber_UAE, ");
                // Date columns are selected raw here and formatted in C# below, while the coded
                // fields arrive already as text.
                sb.Append(" IssueDate_UAE,ExpiryDate_UAE,EmpInfo_Int.MotherName_UAE,ExitType.ItemText 'ExitType_UAE',ContractType.ItemText 'ContractType_UAE', ");
                sb.Append(" CountryMaster.CountryName ");
                sb.Append(" FROM empinfo_int LEFT JOIN SponsorMaster ");
                sb.Append(" ON empinfo_int.SponsorId_UAE=SponsorMaster.SponsorId_UAE LEFT JOIN CountryMaster ");
                sb.Append(" ON empinfo_int.CountryId=CountryMaster.CountryId ");
                // ConstMast is joined three times under separate aliases. Each join is filtered by
                // FieldName and tabname so that one ItemVal maps to the right text for pay mode,
                // contract type and exit type.
                sb.Append(" LEFT JOIN ConstMast PayMode ON paymode.Itemval = EmpInfo_Int.PayMode_UAE AND PayMode.FieldName = 'PayMode_UAE' AND PayMode.tabname = 'empinfo_int'  ");
                sb.Append(" LEFT JOIN ConstMast ContractType ON ContractType.ItemVal = EmpInfo_Int.ContractType_UAE AND ContractType.FieldName = 'ContractType_UAE' AND ContractType.tabname = 'empinfo_int' ");
                sb.Append(" LEFT JOIN ConstMast ExitType ON ExitType.ItemVal = EmpInfo_Int.ExitType_UAE AND ExitType.FieldName = 'ExitType_UAE' AND ExitType.tabname = 'empinfo_int' ");
                sb.Append(" WHERE emp_code= ? ");

                BraneBex.GetCommand(ref mCmd1);
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters["@emp_code"].Value = empcode;
                DS = new DataSet();
                DS = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                if (DS != null)
                {
                    // When DS is non-null, Tables[0] is assumed to exist; only the first row is
                    // ever rendered.
                    if(DS.Tables[0].Rows.Count > 0)
                    {
                        // Caption rows for the three tables are fetched once; each label below is
                        // looked up in them by lowercased FieldName.
                        dtbl = GetFiledCaptionName("('empinfo_int','SponsorMaster','CountryMaster')");

                        if (dtbl != null)
                        {
                            if (dtbl.Rows.Count > 0)
                            {

                                StrHTML.Append("<table border='0' width='100%'class='empinfoviewclass GccMargin'>");
                                StrHTML.Append("<tr>");
                                StrHTML.Append("<td  width='10%' style='height: 18px'><b> ");
                                // If no caption row matches, FirstOrDefault gives null, Append
                                // adds nothing, and the label cell is left blank while the value
                                // is still shown.
                                StrHTML.Append(Convert.ToString(dtbl.AsEnumerable().Where(x => Convert.ToString(x["FieldName"]).ToLower() == "sponsorname").Select(x => Convert.ToString(x["FieldCaption"])).FirstOrDefault()));
                                StrHTML.Append(": </b> </td> ");
                                StrHTML.Append("<td  width='25%' style='height: 18px'>");
                                // Values are HTML-encoded before insertion, so text such as "A<B"
                                // appears literally rather than as markup.
                                StrHTML.Append(WebUtility.HtmlEncode(Convert.ToString(DS.Tables[0].Rows[0]["SponsorName"])));
                                StrHTML.Append("</td>");
                                StrHTML.Append("<td  width='10%' style='height: 18px'><b> ");
                                StrHTML.Append(Convert.ToString(dtbl.AsEnumerable().Where(x => Convert.ToString(x["FieldName"]).ToLower() == "emiratesid_uae").Select(x => Convert.ToString(x["FieldCaption"])).FirstOrDefault()));
                                StrHTML.Append(": </b> </td> ");
                                StrHTML.Append("<td  width='25%' style='height: 18px'>");
                                StrHTML.Append(WebUtility.HtmlEncode(Convert.ToString(DS.Tables[0].Rows[0]["EmiratesId_UAE"])));
                                StrHTML.Append("</td>");
                                StrHTML.Append("</tr>");
                                StrHTML.Append("<tr>");
                                StrHTML.Append("<td style='height: 18px'><b> ");
                                StrHTML.Append(Convert.ToString(dtbl.AsEnumerable().Where(x => Convert.ToString(x["FieldName"]).ToLower() == "paymode_uae").Select(x => Convert.ToString(x["FieldCaption"])).FirstOrDefault()));
                                StrHTML.Append(": </b> </td> ");
                                StrHTML.Append("<td  width='25%' style='height: 18px'>");
                                StrHTML.Append(WebUtility.HtmlEncode(Convert.ToString(DS.Tables[0].Rows[0]["PayMode_UAE"])));
                                StrHTML.Append("</td>");
                                StrHTML.Append("<td style='height: 18px'><b> ");
                                StrHTML.Append(Convert.ToString(dtbl.AsEnumerable().Where(x => Convert.ToString(x["FieldName"]).ToLower() == "cardnumber_uae").Select(x => Convert.ToString(x["FieldCaption"])).FirstOrDefault()));
                                StrHTML.Append(": </b> </td> ");
                                StrHTML.Append("<td  width='25%' style='height: 18px'>");
                                StrHTML.Append(WebUtility.HtmlEncode(Convert.ToString(DS.Tables[0].Rows[0]["CardNumber_UAE"])));
                                StrHTML.Append("</td>");
                                StrHTML.Append("</tr>");
                                StrHTML.Append("<tr>");
                                StrHTML.Append("<td style='height: 18px'><b> ");
                                StrHTML.Append(Convert.ToString(dtbl.AsEnumerable().Where(x => Convert.ToString(x["FieldName"]).ToLower() == "issuedate_uae").Select(x => Convert.ToString(x["FieldCaption"])).FirstOrDefault()));
                                StrHTML.Append(": </b> </td> ");
                                StrHTML.Append("<td  width='25%' style='height: 18px'>");
                                // An empty string here covers DBNull, since Convert.ToString of
                                // DBNull gives "". Such dates show "N.A" rather than failing in
                                // Convert.ToDateTime.
                                if (Convert.ToString(DS.Tables[0].Rows[0]["IssueDate_UAE"]) != "")
                                {
                                    // The value is converted to a string and back to a DateTime,
                                    // which follows the current culture's date parsing, then
                                    // formatted by GlobalFunctions.FormatDate with mode 6.
                                    StrHTML.Append(GlobalFunctions.FormatDate(Convert.ToDateTime(DS.Tables[0].Rows[0]["IssueDate_UAE"] + ""), 6));
                                }
                                else
                                {
                                    StrHTML.Append("N.A");
                                }
                                StrHTML.Append("</td>");
                                StrHTML.Append("<td style='height: 18px'><b> ");
                                StrHTML.Append(Convert.ToString(dtbl.AsEnumerable().Where(x => Convert.ToString(x["FieldName"]).ToLower() == "expirydate_uae").Select(x => Convert.ToString(x["FieldCaption"])).FirstOrDefault()));
                                StrHTML.Append(": </b> </td> ");
                                StrHTML.Append("<td  width='25%' style='height: 18px'>");
                                if (Convert.ToString(DS.Tables[0].Rows[0]["ExpiryDate_UAE"]) != "")
                                {
                                    StrHTML.Append(GlobalFunctions.FormatDate(Convert.ToDateTime(DS.Tables[0].Rows[0]["ExpiryDate_UAE"] + ""), 6));
                                }
                                else
                                {
                                    StrHTML.Append("N.A");
                                }
                                StrHTML.Append("</td>");
                                StrHTML.Append("</tr>");
                                StrHTML.Append("<tr>");
                                StrHTML.Append("<td style='height: 18px'><b> ");
                                StrHTML.Append(Convert.ToString(dtbl.AsEnumerable().Where(x => Convert.ToString(x["FieldName"]).ToLower() == "mothername_uae").Select(x => Convert.ToString(x["FieldCaption"])).FirstOrDefault()));
                                StrHTML.Append(": </b> </td> ");
                                StrHTML.Append("<td  width='25%' style='height: 18px'>");
                                StrHTML.Append(WebUtility.HtmlEncode(Convert.ToString(DS.Tables[0].Rows[0]["MotherName_UAE"])));
                                StrHTML.Append("</td>");
                                StrHTML.Append("<td style='height: 18px'><b> ");
                                StrHTML.Append(Convert.ToString(dtbl.AsEnumerable().Where(x => Convert.ToString(x["FieldName"]).ToLower() == "exittype_uae").Select(x => Convert.ToString(x["FieldCaption"])).FirstOrDefault()));
                                StrHTML.Append(": </b> </td> ");
                                StrHTML.Append("<td  width='25%' style='height: 18px'>");
                                StrHTML.Append(WebUtility.HtmlEncode(Convert.ToString(DS.Tables[0].Rows[0]["ExitType_UAE"])));
                                StrHTML.Append("</td>");
                                StrHTML.Append("</tr>");
                                StrHTML.Append("<tr>");
                                StrHTML.Append("<td style='height: 18px'><b> ");
                                StrHTML.Append(Convert.ToString(dtbl.AsEnumerable().Where(x => Convert.ToString(x["FieldName"]).ToLower() == "contracttype_uae").Select(x => Convert.ToString(x["FieldCaption"])).FirstOrDefault()));
                                StrHTML.Append(": </b> </td> ");
                                StrHTML.Append("<td  width='25%' style='height: 18px'>");
                                StrHTML.Append(WebUtility.HtmlEncode(Convert.ToString(DS.Tables[0].Rows[0]["ContractType_UAE"])));
                                StrHTML.Append("</td>");
                                StrHTML.Append("<td style='height: 18px'><b> ");
                                StrHTML.Append(Convert.ToString(dtbl.AsEnumerable().Where(x => Convert.ToString(x["FieldName"]).ToLower() == "countryname").Select(x => Convert.ToString(x["FieldCaption"])).FirstOrDefault()));
                                StrHTML.Append(": </b> </td> ");
                                StrHTML.Append("<td  width='25%' style='height: 18px'>");
                                StrHTML.Append(WebUtility.HtmlEncode(Convert.ToString(DS.Tables[0].Rows[0]["CountryName"])));
                                StrHTML.Append("</td>");
                                StrHTML.Append("</tr>");
                                StrHTML.Append("</table>");
                            }

                        }
                    }
                   

                }
                // If any check above failed, StrHTML is still empty and an empty string is
                // returned.
                strEmpGCC = StrHTML.ToString();
                return strEmpGCC;
            }
            catch (Exception ex)
            {
                // strEmpGCC is assigned only just before the normal return, so an exception always
                // yields "".
                return strEmpGCC;
            }


        }


        /// <summary>
        /// Builds the same statutory table as GetEmployeeGCCDetails_old, but the fields come from a
        /// label array and only fields with an active caption row are shown. Fields are packed two
        /// per row in array order. When none is active, the result is an empty string rather than
        /// an empty table.
        /// </summary>
        public string GetEmployeeGCCDetails(int empcode)
        {
            string strEmpGCC = "";
            DataSet DS = null;
            StringBuilder StrHTML = new StringBuilder();
            DataTable dtbl = null;
            bool IsGCCDetails;
            int rColIndex;
            string[] strLables;


            try
            {
                sb = new StringBuilder();
                sb.Append(" SELECT EmpInfo_Int.Emp_code, SponsorMaster.SponsorName,EmpInfo_Int.EmiratesId_UAE,PayMode.ItemText 'PayMode_UAE',EmpInfo_Int.CardNumber_UAE, ");
                sb.Append(" IssueDate_UAE,ExpiryDate_UAE,EmpInfo_Int.MotherName_UAE,ExitType.ItemText 'ExitType_UAE',ContractType.ItemText 'ContractType_UAE', ");
                sb.Append(" CountryMaster.CountryName ");
                sb.Append(" FROM empinfo_int LEFT JOIN SponsorMaster ");
                sb.Append(" ON empinfo_int.SponsorId_UAE=SponsorMaster.SponsorId_UAE LEFT JOIN CountryMaster ");
                sb.Append(" ON empinfo_int.CountryId=CountryMaster.CountryId ");
                sb.Append(" LEFT JOIN ConstMast PayMode ON paymode.Itemval = EmpInfo_Int.PayMode_UAE AND PayMode.FieldName = 'PayMode_UAE' AND PayMode.tabname = 'empinfo_int'  ");
                sb.Append(" LEFT JOIN ConstMast ContractType ON ContractType.ItemVal = EmpInfo_Int.ContractType_UAE AND ContractType.FieldName = 'ContractType_UAE' AND ContractType.tabname = 'empinfo_int' ");
                sb.Append(" LEFT JOIN ConstMast ExitType ON ExitType.ItemVal = EmpInfo_Int.ExitType_UAE AND ExitType.FieldName = 'ExitType_UAE' AND ExitType.tabname = 'empinfo_int' ");
                sb.Append(" WHERE emp_code= ? ");

                BraneBex.GetCommand(ref mCmd1);
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters["@emp_code"].Value = empcode;
                DS = new DataSet();
                DS = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                // Short-circuit && keeps Tables[0] from being read when DS is null.
                if (DS != null && DS.Tables[0].Rows.Count > 0)
                {
                    dtbl = GetFiledCaptionName("('empinfo_int','SponsorMaster','CountryMaster')");
                    // The flag records whether any field was rendered, so an all-inactive result
                    // can be discarded at the end.
                    IsGCCDetails = false;
                    if (dtbl != null && dtbl.Rows.Count > 0)
                    {
                        rColIndex = 0;
                        // Each entry serves both as the caption FieldName key and as the result
                        // column name, so it must match a SELECT alias. A missing column throws
                        // when the row is indexed, and the catch then returns "".
                        strLables = new string[] { "SponsorName", "EmiratesId_UAE", "PayMode_UAE", "CardNumber_UAE", "IssueDate_UAE", "ExpiryDate_UAE",
                            "MotherName_UAE", "ExitType_UAE", "ContractType_UAE", "CountryName" };
                        StrHTML.Append("<table border='0' width='100%'class='empinfoviewclass GccMargin'>");
                        // Layout example: if only SponsorName, PayMode_UAE and CountryName are
                        // active, SponsorName opens a row (rColIndex 1), PayMode_UAE fills it to 2
                        // and closes it, CountryName opens a second row at 1, and the check after
                        // the loop closes it.
                        for (int i = 0; i < strLables.Length; i++)
                        {
                            //Compare case insensitive
                            if (dtbl.AsEnumerable().Where(x => Convert.ToString(x["FieldName"]).ToLower() == strLables[i].ToLower() &&
                                Convert.ToInt32(x["IsActive"] + "") == 1).Count() == 0)
                                continue;

                            // rColIndex counts the fields placed in the current row; it is reset
                            // to 0 after every second field.
                            IsGCCDetails = true;
                            if (rColIndex == 0)
                            {
                                StrHTML.Append("<tr>");
                            }
                            rColIndex = rColIndex + 1;
                            //Compare case insensitive
                            StrHTML.Append("<td  width='10%' style='height: 18px'><b> ");
                            // This lookup does not check IsActive; if a FieldName has several
                            // caption rows, the first one is used even when it is not the active
                            // one.
                            StrHTML.Append(Convert.ToString(dtbl.AsEnumerable().Where(x => Convert.ToString(x["FieldName"]).ToLower() == strLables[i].ToLower()).Select(x => Convert.ToString(x["FieldCaption"])).FirstOrDefault()));
                            StrHTML.Append(": </b> </td> ");
                            StrHTML.Append("<td  width='25%' style='height: 18px'>");
                            // DBNull converts to "", so null values, dates included, fall to
                            // "N.A".
                            if (Convert.ToString(DS.Tables[0].Rows[0][strLables[i]]) != "")
                            {
                                // The case-sensitive IndexOf matches IssueDate_UAE and
                                // ExpiryDate_UAE at positions above 0. A label starting with
                                // "Date" at position 0 would be treated as plain text.
                                if (strLables[i].IndexOf("Date") > 0)
                                {
                                    // Formatted dates come from FormatDate and are appended
                                    // without HTML encoding, unlike the text values in the branch
                                    // below.
                                    StrHTML.Append(GlobalFunctions.FormatDate(Convert.ToDateTime(DS.Tables[0].Rows[0][strLables[i]] + ""), 6));
                                }
                                else
                                {
                                    StrHTML.Append(WebUtility.HtmlEncode(Convert.ToString(DS.Tables[0].Rows[0][strLables[i]])));
                                }
                            }
                            else
                            {
                                StrHTML.Append("N.A");
                            }
                            StrHTML.Append("</td>");
                            if (rColIndex == 2)
                            {
                                StrHTML.Append("</tr>");
                                rColIndex = 0;
                            }
                        }
                        // An odd number of rendered fields leaves the last row half filled, so it
                        // is closed here.
                        if (rColIndex > 0)
                            StrHTML.Append("</tr>");
                        StrHTML.Append("</table>");
                    }
                    // Clearing removes the table tags opened earlier, so an employee with no
                    // active fields produces an empty string.
                    if (IsGCCDetails == false)
                        StrHTML.Clear();
                }
                strEmpGCC = StrHTML.ToString();
                return strEmpGCC;
            }
            catch (Exception ex)
            {
                return strEmpGCC;
            }


        }
    }
}
