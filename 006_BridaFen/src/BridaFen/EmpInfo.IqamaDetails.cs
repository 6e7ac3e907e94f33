/*
 * Builds HTML fragments that show an employee's Iqama record and two further ID groups stored in
 * the same Empinfo_Int row, and looks up the role-filtered employee list used elsewhere in HR
 * screens. Both Iqama builders run one query for the employee's row, then fetch field captions
 * through GetFiledCaptionName and pair each caption with its column value inside bootstrap-style
 * panels. GetIqamaDetails hands each group of five column names to FillSaudiPanel, which lays out
 * only the fields that are active in the caption table. All queries go through the class-level
 * command mCmd1, the builder sb and objDB, so calls that reuse mCmd1 must run one after another.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Data.OleDb;
using PelriZa.Interface;
using WebConnection;
using PelriZa;
using TorriTix;
using System.Net.Mail;
using System.Data.SqlClient;
namespace BridaFen
{
    public partial class EmpInfo
    {

        /// <summary>
        /// Renders all three panels inline with a fixed layout, showing every field whether or not
        /// it is active in the caption table. It returns an empty string when the employee has no
        /// row, when captions cannot be loaded, or when any step throws.
        /// </summary>
        public string GetIqamaDetails_OLD(int empcode)
        {
            // Holds the empty string until the very end, so the catch block returns "" for any
            // failure part way through the HTML.
            string returnvalue = "";
            DataSet dsSBDetails = null; 
            StringBuilder sbLeavebalance = new StringBuilder();
            DataTable dtCaptions = null;
            try
            {
                // sb is a field of the partial class, so it is replaced here rather than declared;
                // GetFiledCaptionName uses its own local builder and leaves this one untouched.
                sb = new StringBuilder();
                sb.Append(" Select Iqama_no, iqama_issueDate, iqama_expDate, Iqama_issuePlace, Iqama_status, ");
                sb.Append(" AramcoId_No, AramcoId_IssueDate, AramcoId_ExpDate, AramcoId_IssuePlace, AramcoId_status, ");
                sb.Append(" AramcoCar_No,AramcoCar_IssueDate,AramcoCar_ExpDate,AramcoCar_IssuePlace,AramcoCar_status ");
                sb.Append(" from Empinfo_Int ");
                // The "?" placeholder is positional under OleDb, so the "@emp_code" name below
                // only identifies the parameter in the collection; binding is by order.
                sb.Append(" Where Emp_code = ? ");

                BraneBex.GetCommand(ref mCmd1);
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters["@emp_code"].Value = empcode;

                dsSBDetails = new DataSet();
                dsSBDetails = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                if (dsSBDetails != null)
                {
                    // Only a first table holding at least one row leads to output; otherwise
                    // sbLeavebalance stays empty and the method returns "".
                    if (dsSBDetails.Tables[0].Rows.Count > 0)
                    {
                        // Captions are fetched only after the employee query has run, because
                        // GetFiledCaptionName reuses the shared mCmd1 and clears its parameters.
                        dtCaptions = GetFiledCaptionName("('Empinfo_Int')");
                        if (dtCaptions != null)
                        {
                            if (dtCaptions.Rows.Count > 0)
                            {
                                // Each of the three panels has the same shape: a full-width number
                                // row, then issue date with issue place, then expiry date with
                                // status.
                                sbLeavebalance.Append("<div class='panel panel-default'><div style='background: #ddd !important;' class='panel-heading'><b>Iqama Details</b></div><div style='border: 1px solid #ddd;' class='panel-body'> ");

                                sbLeavebalance.Append("<table border='0' width='100%'class='empinfoviewclass GccMargin1'>");
                                sbLeavebalance.Append("<tr>");
                                sbLeavebalance.Append("<td class='IqamaTdCap'>");
                                sbLeavebalance.Append("<b> ");
                                // Finds the caption by comparing lower-cased FieldName values; if
                                // no caption row matches, FirstOrDefault yields null, nothing is
                                // appended and the cell shows only the colon.
                                sbLeavebalance.Append(Convert.ToString(dtCaptions.AsEnumerable().Where(x => Convert.ToString(x["FieldName"]).ToLower() == "iqama_no").Select(x => Convert.ToString(x["FieldCaption"])).FirstOrDefault()));
                                sbLeavebalance.Append(": </b> </td>");
                                sbLeavebalance.Append("<td colspan='3' class='IqamaTd'>");
                                // Only Rows[0] is read, so if several rows share the employee code
                                // the first one returned is shown.
                                sbLeavebalance.Append(Convert.ToString(dsSBDetails.Tables[0].Rows[0]["Iqama_no"]));
                                sbLeavebalance.Append("</td></tr> <tr> <td  class='IqamaTdCap'>");

                                sbLeavebalance.Append("<b> ");
                                sbLeavebalance.Append(Convert.ToString(dtCaptions.AsEnumerable().Where(x => Convert.ToString(x["FieldName"]).ToLower() == "iqama_issuedate").Select(x => Convert.ToString(x["FieldCaption"])).FirstOrDefault()));
                                sbLeavebalance.Append(": </b> </td>");
                                sbLeavebalance.Append("<td  class='IqamaTd'>");
                                // Convert.ToString turns DBNull into "", so a NULL date prints
                                // "N.A" instead of reaching Convert.ToDateTime.
                                if (Convert.ToString(dsSBDetails.Tables[0].Rows[0]["iqama_issueDate"]) != "")
                                {
                                    sbLeavebalance.Append(GlobalFunctions.FormatDate(Convert.ToDateTime(dsSBDetails.Tables[0].Rows[0]["iqama_issueDate"]), BraneBex.DisplayFormat.Medium));
                                }
                                else
                                {
                                    sbLeavebalance.Append("N.A");
                                }
                                sbLeavebalance.Append("</td> <td  class='IqamaTdCap'>");

                                sbLeavebalance.Append("<b> ");
                                sbLeavebalance.Append(Convert.ToString(dtCaptions.AsEnumerable().Where(x => Convert.ToString(x["FieldName"]).ToLower() == "iqama_issueplace").Select(x => Convert.ToString(x["FieldCaption"])).FirstOrDefault()));
                                sbLeavebalance.Append(": </b> </td>");
                                sbLeavebalance.Append("<td  class='IqamaTd'>");
                                sbLeavebalance.Append(Convert.ToString(dsSBDetails.Tables[0].Rows[0]["Iqama_issuePlace"]));
                                sbLeavebalance.Append("</td>  </tr> <tr> <td  class='IqamaTdCap'>");

                                sbLeavebalance.Append("<b> ");
                                sbLeavebalance.Append(Convert.ToString(dtCaptions.AsEnumerable().Where(x => Convert.ToString(x["FieldName"]).ToLower() == "iqama_expdate").Select(x => Convert.ToString(x["FieldCaption"])).FirstOrDefault()));
                                sbLeavebalance.Append(": </b> </td>");
                                sbLeavebalance.Append("<td  class='IqamaTd'>");
                                if (Convert.ToString(dsSBDetails.Tables[0].Rows[0]["iqama_expDate"]) != "")
                                {
                                    sbLeavebalance.Append(GlobalFunctions.FormatDate(Convert.ToDateTime(dsSBDetails.Tables[0].Rows[0]["iqama_expDate"]), BraneBex.DisplayFormat.Medium));
                                }
                                else
                                {
                                    sbLeavebalance.Append("N.A");
                                }
                                sbLeavebalance.Append("</td> <td  class='IqamaTdCap'>");

                                sbLeavebalance.Append("<b> ");
                                sbLeavebalance.Append(Convert.ToString(dtCaptions.AsEnumerable().Where(x => Convert.ToString(x["FieldName"]).ToLower() == "iqama_status").Select(x => Convert.ToString(x["FieldCaption"])).FirstOrDefault()));
                                sbLeavebalance.Append(": </b> </td>");
                                sbLeavebalance.Append("<td  class='IqamaTd'>");
                                sbLeavebalance.Append(Convert.ToString(dsSBDetails.Tables[0].Rows[0]["Iqama_status"]));
                                sbLeavebalance.Append("</td> </tr> </table>");
                                sbLeavebalance.Append("</div></div>");
                                // Second panel, built from the AramcoId_ columns with the same row
                                // layout as the first.
                                sbLeavebalance.Append("<div class='panel panel-default'><div style='background: #ddd !important;' class='panel-heading'><b>Aramco Id Details</b></div><div style='border: 1px solid #ddd;'  class='panel-body'> ");
                                sbLeavebalance.Append("<table border='0' width='100%'class='empinfoviewclass GccMargin1'>");
                                sbLeavebalance.Append("<tr>");
                                sbLeavebalance.Append("<td  class='IqamaTdCap'>");
                                sbLeavebalance.Append("<b> ");
                                sbLeavebalance.Append(Convert.ToString(dtCaptions.AsEnumerable().Where(x => Convert.ToString(x["FieldName"]).ToLower() == "aramcoid_no").Select(x => Convert.ToString(x["FieldCaption"])).FirstOrDefault()));
                                sbLeavebalance.Append(": </b> </td>");
                                sbLeavebalance.Append("<td colspan='3' class='IqamaTd'>");
                                sbLeavebalance.Append(Convert.ToString(dsSBDetails.Tables[0].Rows[0]["AramcoId_No"]));
                                sbLeavebalance.Append("</td> </tr> <tr>  <td  class='IqamaTdCap'>");

                                sbLeavebalance.Append("<b> ");
                                sbLeavebalance.Append(Convert.ToString(dtCaptions.AsEnumerable().Where(x => Convert.ToString(x["FieldName"]).ToLower() == "aramcoid_issuedate").Select(x => Convert.ToString(x["FieldCaption"])).FirstOrDefault()));
                                sbLeavebalance.Append(": </b> </td>");
                                sbLeavebalance.Append("<td  class='IqamaTd'>");
                                if (Convert.ToString(dsSBDetails.Tables[0].Rows[0]["AramcoId_IssueDate"]) != "")
                                {
                                    sbLeavebalance.Append(GlobalFunctions.FormatDate(Convert.ToDateTime(dsSBDetails.Tables[0].Rows[0]["AramcoId_IssueDate"]), BraneBex.DisplayFormat.Medium));
                                }
                                else
                                {
                                    sbLeavebalance.Append("N.A");
                                }

                                sbLeavebalance.Append("</td>  <td  class='IqamaTdCap'>");
                                sbLeavebalance.Append("<b> ");
                                sbLeavebalance.Append(Convert.ToString(dtCaptions.AsEnumerable().Where(x => Convert.ToString(x["FieldName"]).ToLower() == "aramcoid_issueplace").Select(x => Convert.ToString(x["FieldCaption"])).FirstOrDefault()));
                                sbLeavebalance.Append(": </b> </td>");
                                sbLeavebalance.Append("<td  class='IqamaTd'>");

                                sbLeavebalance.Append(Convert.ToString(dsSBDetails.Tables[0].Rows[0]["AramcoId_issuePlace"]));
                                sbLeavebalance.Append("</td> </tr> <tr> <td  class='IqamaTdCap'>");

                                sbLeavebalance.Append("<b> ");
                                sbLeavebalance.Append(Convert.ToString(dtCaptions.AsEnumerable().Where(x => Convert.ToString(x["FieldName"]).ToLower() == "aramcoid_expdate").Select(x => Convert.ToString(x["FieldCaption"])).FirstOrDefault()));
                                sbLeavebalance.Append(": </b> </td>");
                                sbLeavebalance.Append("<td  class='IqamaTd'>");
                                if (Convert.ToString(dsSBDetails.Tables[0].Rows[0]["AramcoId_expDate"]) != "")
                                {
                                    sbLeavebalance.Append(GlobalFunctions.FormatDate(Convert.ToDateTime(dsSBDetails.Tables[0].Rows[0]["AramcoId_expDate"]), BraneBex.DisplayFormat.Medium));
                                }
                                else
                                {
                                    sbLeavebalance.Append("N.A");
                                }
                                sbLeavebalance.Append("</td>  <td  class='IqamaTdCap'>");

                                sbLeavebalance.Append("<b> ");
                                sbLeavebalance.Append(Convert.ToString(dtCaptions.AsEnumerable().Where(x => Convert.ToString(x["FieldName"]).ToLower() == "aramcoid_status").Select(x => Convert.ToString(x["FieldCaption"])).FirstOrDefault()));
                                sbLeavebalance.Append(": </b> </td>");
                                sbLeavebalance.Append("<td  class='IqamaTd'>");
                                sbLeavebalance.Append(Convert.ToString(dsSBDetails.Tables[0].Rows[0]["AramcoId_status"]));
                                sbLeavebalance.Append("</td> </tr> </table>");
                                sbLeavebalance.Append("</div></div>");

                                // Third panel, built from the AramcoCar_ columns; after it the
                                // HTML for all three panels is complete.
                                sbLeavebalance.Append("<div class='panel panel-default'><div style='background: #ddd !important;' class='panel-heading'><b>Aramco Car Sticker Details</b></div><div style='border: 1px solid #ddd;'  class='panel-body'> ");
                                sbLeavebalance.Append("<table border='0' width='100%'class='empinfoviewclass GccMargin1'>");
                                sbLeavebalance.Append("<tr>");
                                sbLeavebalance.Append("<td  class='IqamaTdCap'>");
                                sbLeavebalance.Append("<b> ");
                                sbLeavebalance.Append(Convert.ToString(dtCaptions.AsEnumerable().Where(x => Convert.ToString(x["FieldName"]).ToLower() == "aramcocar_no").Select(x => Convert.ToString(x["FieldCaption"])).FirstOrDefault()));
                                sbLeavebalance.Append(": </b> </td>");
                                sbLeavebalance.Append("<td Colspan='3' class='IqamaTd'>");
                                sbLeavebalance.Append(Convert.ToString(dsSBDetails.Tables[0].Rows[0]["AramcoCar_No"]));
                                sbLeavebalance.Append("</td> </tr> <tr> <td  class='IqamaTdCap'>");

                                sbLeavebalance.Append("<b> ");
                                sbLeavebalance.Append(Convert.ToString(dtCaptions.AsEnumerable().Where(x => Convert.ToString(x["FieldName"]).ToLower() == "aramcocar_issuedate").Select(x => Convert.ToString(x["FieldCaption"])).FirstOrDefault()));
                                sbLeavebalance.Append(": </b> </td>");
                                sbLeavebalance.Append("<td  class='IqamaTd'>");
                                if (Convert.ToString(dsSBDetails.Tables[0].Rows[0]["AramcoCar_IssueDate"]) != "")
                                {
                                    sbLeavebalance.Append(GlobalFunctions.FormatDate(Convert.ToDateTime(dsSBDetails.Tables[0].Rows[0]["AramcoCar_IssueDate"]), BraneBex.DisplayFormat.Medium));
                                }
                                else
                                {
                                    sbLeavebalance.Append("N.A");
                                }
                                sbLeavebalance.Append("</td> <td  class='IqamaTdCap'>");

                                sbLeavebalance.Append("<b> ");
                                sbLeavebalance.Append(Convert.ToString(dtCaptions.AsEnumerable().Where(x => Convert.ToString(x["FieldName"]).ToLower() == "aramcocar_issueplace").Select(x => Convert.ToString(x["FieldCaption"])).FirstOrDefault()));
                                sbLeavebalance.Append(": </b> </td>");
                                sbLeavebalance.Append("<td  class='IqamaTd'>");
                                sbLeavebalance.Append(Convert.ToString(dsSBDetails.Tables[0].Rows[0]["AramcoCar_issuePlace"]));
                                sbLeavebalance.Append("</td> </tr> <tr> <td  class='IqamaTdCap'>");

                                sbLeavebalance.Append("<b> ");
                                sbLeavebalance.Append(Convert.ToString(dtCaptions.AsEnumerable().Where(x => Convert.ToString(x["FieldName"]).ToLower() == "aramcocar_expdate").Select(x => Convert.ToString(x["FieldCaption"])).FirstOrDefault()));
                                sbLeavebalance.Append(": </b> </td>");
                                sbLeavebalance.Append("<td  class='IqamaTd'>");
                                if (Convert.ToString(dsSBDetails.Tables[0].Rows[0]["AramcoCar_expDate"]) != "")
                                {
                                    sbLeavebalance.Append(GlobalFunctions.FormatDate(Convert.ToDateTime(dsSBDetails.Tables[0].Rows[0]["AramcoCar_expDate"]), BraneBex.DisplayFormat.Medium));
                                }
                                else
                                {
                                    sbLeavebalance.Append("N.A");
                                }
                                sbLeavebalance.Append("</td> <td  class='IqamaTdCap'>");

                                sbLeavebalance.Append("<b> ");
                                sbLeavebalance.Append(Convert.ToString(dtCaptions.AsEnumerable().Where(x => Convert.ToString(x["FieldName"]).ToLower() == "aramcocar_status").Select(x => Convert.ToString(x["FieldCaption"])).FirstOrDefault()));
                                sbLeavebalance.Append(": </b> </td>");
                                sbLeavebalance.Append("<td  class='IqamaTd'>");
                                sbLeavebalance.Append(Convert.ToString(dsSBDetails.Tables[0].Rows[0]["AramcoCar_status"]));
                                sbLeavebalance.Append("</td> </tr> </table>");
                                sbLeavebalance.Append("</div></div>");
                            }
                        }
                    }
                }

                returnvalue = sbLeavebalance.ToString();

                return returnvalue;
            }
            catch (Exception e1)
            {
                // Any exception, including a missing Tables[0] or a date value Convert.ToDateTime
                // cannot parse, ends here with an empty string.
                return returnvalue;
            }
        }
        /// <summary>
        /// Produces the same three panels as GetIqamaDetails_OLD but through FillSaudiPanel, so
        /// inactive fields are left out and a panel with no active field is dropped entirely. It
        /// returns "" when there is no row, no captions, or an exception.
        /// </summary>
        public string GetIqamaDetails(int empcode)
        {
            DataSet dsSBDetails = null;
            StringBuilder sbLeavebalance = new StringBuilder();
            DataTable dtCaptions = null;
            try
            {
                sb = new StringBuilder();
                sb.Append(" Select Iqama_no, iqama_issueDate, iqama_expDate, Iqama_issuePlace, Iqama_status, ");
                sb.Append(" AramcoId_No, AramcoId_IssueDate, AramcoId_ExpDate, AramcoId_IssuePlace, AramcoId_status, ");
                sb.Append(" AramcoCar_No,AramcoCar_IssueDate,AramcoCar_ExpDate,AramcoCar_IssuePlace,AramcoCar_status ");
                sb.Append(" from Empinfo_Int ");
                sb.Append(" Where Emp_code = ? ");

                BraneBex.GetCommand(ref mCmd1);
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters["@emp_code"].Value = empcode;

                dsSBDetails = new DataSet();
                dsSBDetails = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                // The null-conditional makes a null DataSet compare as null > 0, which is false,
                // so a null result simply yields an empty string.
                if (dsSBDetails?.Tables[0].Rows.Count > 0)
                {
                    // Called after the data query because it rewrites the shared mCmd1's text and
                    // parameters.
                    dtCaptions = GetFiledCaptionName("('Empinfo_Int')");
                    if(dtCaptions?.Rows.Count>0)
                    {
                        // Array order sets the layout: element 0 gets its own full-width row and
                        // the rest pair up two per row. The date names are lower-case because
                        // FillSaudiPanel detects dates with a case-sensitive search for "date";
                        // the data-row lookup still finds the columns because DataRow name lookup
                        // falls back to a case-insensitive match.
                        string[] sa1 = { "Iqama_no", "iqama_issuedate", "Iqama_issuePlace", "iqama_expdate", "Iqama_status" };
                        string[] sa2 = { "AramcoId_No", "aramcoid_issuedate", "AramcoId_IssuePlace", "aramcoid_expdate", "AramcoId_status" };
                        string[] sa3 = { "AramcoCar_No", "aramcocar_issuedate", "AramcoCar_IssuePlace", "aramcocar_expdate", "AramcoCar_status" };
                        // Each call returns either a complete panel or "", so the result holds
                        // between zero and three panels in this order.
                        sbLeavebalance.Append(FillSaudiPanel(dsSBDetails, dtCaptions, sa1, "Iqama Details"));
                        sbLeavebalance.Append(FillSaudiPanel(dsSBDetails, dtCaptions, sa2, "Aramco Id Details"));
                        sbLeavebalance.Append(FillSaudiPanel(dsSBDetails, dtCaptions, sa3, "Aramco Car Sticker Details"));

                    }
                }


                return sbLeavebalance.ToString();
            }
            catch (Exception e1)
            {
                // Any failure in the query, caption lookup or panel building returns an empty
                // string rather than a partial fragment.
                return "";
            }
        }
        /// <summary>
        /// Renders one panel for the columns named in strArr, reading values from the first row of
        /// ds1's first table and captions from dt. A field is shown only if dt has a row whose
        /// FieldName equals the name case-insensitively and whose IsActive is 1. Returns "" when
        /// none of the fields qualify.
        /// </summary>
        private string FillSaudiPanel(DataSet ds1,DataTable dt,string[] strArr,string strPanelHeader)
        {
            StringBuilder sbLeavebalance = new StringBuilder();
            // Becomes true once any field is rendered; if it stays false the whole panel, header
            // included, is discarded at the end.
            bool istrue = false;
            // Counts the cells in the row currently open: a new <tr> starts when it is 0 and the
            // row closes when it reaches 2.
            int ismodtwo = 0;
            sbLeavebalance.Append(" <div class='panel panel-default'><div style='background: #ddd !important;' class='panel-heading'><b> ");
            sbLeavebalance.Append(strPanelHeader);
            sbLeavebalance.Append(" </b></div><div style='border: 1px solid #ddd;' class='panel-body'> ");
            sbLeavebalance.Append("<table border='0' width='100%'class='empinfoviewclass GccMargin1'>");
            for (int i = 0; i < strArr.Length; ++i)
            {
                // Fields with no active caption row are skipped without touching ismodtwo, so the
                // next shown field takes the empty slot in the current row.
                if (dt.AsEnumerable().Count(x => Convert.ToString(x["FieldName"]).ToLower() == strArr[i].ToLower() && Convert.ToInt32(x["IsActive"]) == 1) == 0)
                    continue;
                istrue = true;

               if(ismodtwo==0)
                {
                    sbLeavebalance.Append("<tr>");
                }
                ismodtwo++;
            sbLeavebalance.Append("<td class='IqamaTdCap'> <b>");
                // The same case-insensitive match as the filter above, so the caption comes from
                // the row that allowed the field to be shown.
                sbLeavebalance.Append(Convert.ToString(dt.AsEnumerable().Where(x => Convert.ToString(x["FieldName"]).ToLower() == strArr[i].ToLower()).Select(x => Convert.ToString(x["FieldCaption"])).FirstOrDefault()));
                sbLeavebalance.Append(": </b> </td>");
                // Only index 0 spans the three remaining columns; if the first field is skipped,
                // no cell in the panel gets the colspan.
                if (i==0)
                    sbLeavebalance.Append("<td colspan='3' class='IqamaTd'>");
                else
                    sbLeavebalance.Append("<td class='IqamaTd'>");
                // NULL and empty values both print "N.A", because Convert.ToString gives "" for
                // DBNull.
                if (Convert.ToString(ds1.Tables[0].Rows[0][strArr[i]]) != "")
                {
                    // A name counts as a date only when "date" appears after position 0 in exactly
                    // that case: "iqama_expdate" finds it at index 9, while a name spelled with
                    // "Date" would not match and its raw value would be printed.
                    if(strArr[i].IndexOf("date")>0)
                       sbLeavebalance.Append(GlobalFunctions.FormatDate(Convert.ToDateTime(ds1.Tables[0].Rows[0][strArr[i]]), BraneBex.DisplayFormat.Medium));
                    else
                        sbLeavebalance.Append(Convert.ToString(ds1.Tables[0].Rows[0][strArr[i]]));
                }
                else
                {
                    sbLeavebalance.Append("N.A");
                }
                sbLeavebalance.Append("</td>");
                // With all five fields active the rows come out as field 0 alone, then fields 1
                // and 2, then fields 3 and 4: index 0 closes its row at once, and the pair check
                // below closes the others.
                if (i == 0)
                {
                    sbLeavebalance.Append("</tr>");
                    ismodtwo = 0;
                }
                // Closes a row once it holds two fields and resets the count so the next shown
                // field opens a new row.
                if (ismodtwo==2)
                {
                    sbLeavebalance.Append("</tr>");
                    ismodtwo = 0;
                }
            }
            // Closes a row still open after the loop; for example, with only the number and status
            // active, the number fills its own row, status opens a second row with ismodtwo at 1,
            // and this tag closes it.
            sbLeavebalance.Append("</tr>");
            sbLeavebalance.Append(" </table>");
            sbLeavebalance.Append("</div></div>");
            // Clearing instead of returning early keeps a single exit, so a panel with no active
            // field contributes nothing to the page.
            if(!istrue)
                sbLeavebalance.Clear();

            return sbLeavebalance.ToString();
        }


        /// <summary>
        /// Returns the active field definitions from UA_PageFieldMaster joined to
        /// UA_FieldTypeMaster for the given TabName list, including captions, control details and
        /// grid and import ordering. It returns null when TableName is empty or the query throws.
        /// </summary>
        public DataTable GetFiledCaptionName(string TableName)
        {
            DataTable dtFiledCaption = null;
            StringBuilder sb = new StringBuilder();
            BraneBex.GetCommand(ref mCmd1);

            try
            {
                // An empty TableName skips the query, so the method returns null and callers' null
                // checks treat it as having no captions.
                if (TableName != "")
                {
                    sb.Append(" SELECT FieldId, FieldName,FieldCaption,IsMendatory, UA_FieldTypeMaster.FieldTypeId,ControlName,PageId,TabName, ");
                    sb.Append(" DefaultCaption,IsActive,FieldSize,KeyInfo, RefFieldID , FieldTypeName, DbId,GridDisp, GridOrder, ImportOrder, ");
                    sb.Append(" IsInsert, IsUpdate,UA_PageFieldMaster.VTabName, ");
                    // For fields whose KeyInfo is 'C', an Options column is filled from
                    // ConstMasterColumnToCommaSeparated for the same TabName and FieldName; for
                    // all other fields it is NULL.
                    sb.Append(" CASE WHEN KeyInfo = 'C' Then (SELECT ItemText FROM ConstMasterColumnToCommaSeparated ");
                    sb.Append(" WHERE TabName = UA_PageFieldMaster.TabName AND FieldName = UA_PageFieldMaster.FieldName) ");
                    sb.Append(" ELSE NULL END Options ");
                    sb.Append(" FROM UA_PageFieldMaster ");
                    sb.Append(" INNER JOIN UA_FieldTypeMaster ON UA_PageFieldMaster.FieldTypeId = UA_FieldTypeMaster.FieldTypeId ");
                    // Only active fields are returned, so FillSaudiPanel's own IsActive test only
                    // rules out rows that are in the table but not active.
                    sb.Append(" WHERE IsActive = 1 ");
                    sb.Append(" AND TabName in ");
                    // TableName is appended verbatim after "in", so it must already be a
                    // parenthesized, quoted list such as "('Empinfo_Int')".
                    sb.Append(TableName);
                    mCmd1.CommandText = sb.ToString();
                    // The query has no placeholders, so the parameters left on the shared command
                    // are cleared before it runs.
                    mCmd1.Parameters.Clear();
                    dtFiledCaption = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                }

                return dtFiledCaption;
            }
            catch (Exception e1)
            {
                return dtFiledCaption;
            }
        }

        /// <summary>
        /// Lists current employees who belong to any of the comma-separated web user groups in
        /// mRoles, with their personalization restrict and allow columns and the company name. It
        /// returns null when mRoles is null or anything fails.
        /// </summary>
        public DataTable GetHREmpListGRBRCols(string mRoles)
        {
            try
            {
                DataTable dtEmpList = null;
                StringBuilder sb = null;
                string[] sArray = { "," };
                string[] sArray1 = null;

                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                mCmd1.Parameters.Clear();

                // Empty entries are removed, so "3,,7," yields the two roles "3" and "7"; a blank
                // string leaves the array empty and no SELECT is built.
                sArray1 = mRoles.Trim().Split(sArray, StringSplitOptions.RemoveEmptyEntries);
                if (sArray1.Length > 0)
                {
                    // Builds one SELECT per role and joins them with UNION, which also drops
                    // duplicate rows when an employee matches several roles.
                    for (int i = 0; i <= (sArray1.Length - 1); i++)
                    {
                        sb.Append(" SELECT empinfo.emp_code, empinfo.emp_t_code, empinfo.emp_name, ");
                        sb.Append(" empinfo.email, empinfo.mob_tel, empinfo.webusergroupids, ");
                        sb.Append(" RestrictGR,RestrictBR,RestrictDEPT,RestrictDIV, ");
                        sb.Append(" RestrictGRP,RestrictUNIT,RestrictCAT, ");
                        sb.Append(" AllowGR,AllowBR,AllowDEPT,AllowDIV, ");
                        sb.Append(" AllowGRP,AllowUNIT,AllowCAT ");
                        sb.Append(" , User_info.com_name ");
                        sb.Append(" FROM empinfo LEFT JOIN empWebpersonalize ");
                        sb.Append(" ON empinfo.emp_code = empWebpersonalize.emp_code ");
                        sb.Append(" INNER JOIN User_info ON User_info.CompId = empinfo.CompId ");
                        sb.Append(" WHERE ");
                        // Wraps webusergroupids in commas using each database's concatenation
                        // syntax, so the LIKE pattern matches whole group ids only.
                        switch (BraneBex.GDatabaseType)
                        {
                            case (int)BraneBex.GetDatabaseType.SqlServer:
                                sb.Append(" ','+webusergroupids+',' ");
                                break;
                            case (int)BraneBex.GetDatabaseType.MySQL:
                                sb.Append(" CONCAT(',',webusergroupids,',') ");
                                break;
                            case (int)BraneBex.GetDatabaseType.Oracle:
                                sb.Append(" ','||webusergroupids||',' ");
                                break;
                        }
                        // For example, webusergroupids "15,7" becomes ",15,7,"; role "5" gives the
                        // pattern "%,5,%", which does not match, while role "7" gives "%,7,%",
                        // which does.
                        sb.Append(" LIKE ? ");
                        // Keeps only employees who have joined by today and whose resign date is
                        // today or later.
                        sb.Append(" AND empinfo.do_resign >= ? AND empinfo.do_join <= ? ");
                        if (!(i + 1 == sArray1.Length))
                        {
                            sb.Append(" UNION ");
                        }
                        // The three parameters are added in the same order as the "?" placeholders
                        // in this role's SELECT, which is what positional OleDb binding needs
                        // across all the UNION parts.
                        mCmd1.Parameters.Add(string.Format("@role{0}", i), OleDbType.VarChar).Value = "%," + sArray1[i].Trim() + ",%";
                        mCmd1.Parameters.Add(string.Format("@do_resign{0}", i), OleDbType.Date).Value = DateTime.Now.Date;
                        mCmd1.Parameters.Add(string.Format("@do_join{0}", i), OleDbType.Date).Value = DateTime.Now.Date;
                    }
                }

                mCmd1.CommandText = sb.ToString();
                dtEmpList = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                return dtEmpList;
            }
            catch (Exception ex)
            {
                
                // Exceptions, including the one raised when mRoles is null, are swallowed and
                // reported to the caller only as a null table.
                return null;
            }
        }

    }
}
