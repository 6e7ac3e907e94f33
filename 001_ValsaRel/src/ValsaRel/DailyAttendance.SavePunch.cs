/*
 * Saves one attendance punch as a new row in the Attendence table, then optionally raises a
 * body-temperature alert and refreshes the daily attendance summary. The entry time held in
 * mEntry_Time and the attendance date held in mAttenDate are normalised in place first, so later
 * steps and the caller see the rounded values. The INSERT column list and its positional OleDb
 * parameters are built side by side, and both vary with In_Out being "Y" and with body-temperature
 * capture being on. Once the insert succeeds, each HR row gets a SendMail mark from its allow and
 * restrict lists, and marked rows receive email or SMS. Failures are not thrown: they are reported
 * through the errorMsg, ex and recordStatus fields.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using WebConnection;
using PelriZa.Interface;

namespace ValsaRel
{
    /// <summary>
    /// A table DailyAttendance
    /// </summary>
    public partial class DailyAttendance
    {
        /// <summary>
        /// Takes all of its input from instance fields rather than parameters, so every field it
        /// reads must be set before the call. Callers find out whether it worked by checking
        /// recordStatus and errorMsg.
        /// </summary>
        public void SaveAttendenceNew()
        {
            try
            {
                // Stays false when no body-temperature settings object is attached. This flag
                // decides whether the BodyTemp column, its placeholder and its parameter are
                // added, so those three must always change together.
                bool CaptureBodyTemp = false;
                if ((objAttenCaptureBodyTemp != null))
                {
                    CaptureBodyTemp = objAttenCaptureBodyTemp.CaptureBodyTemp;
                }
                // Reset before any work, so recordStatus stays 0 if an exception is thrown before
                // the insert runs.
                recordStatus = 0;
                // Without seconds the time is cut down to the minute. With seconds it is rounded
                // to the nearest minute. Either way the seconds end up as zero: 08:59:31 becomes
                // 09:00 when seconds are allowed and 08:59 when they are not.
                if ((AllowSecondsForAtten == false))
                {
                    mEntry_Time = new DateTime(mEntry_Time.Year, mEntry_Time.Month, mEntry_Time.Day, mEntry_Time.Hour, mEntry_Time.Minute, 0);
                }
                else
                {
                    if (mEntry_Time.Second < 30)
                    {
                        mEntry_Time = new DateTime(mEntry_Time.Year, mEntry_Time.Month, mEntry_Time.Day, mEntry_Time.Hour, mEntry_Time.Minute, 0);
                    }
                    else
                    {
                        // AddMinutes carries into the hour and the day, so 10:59:45 becomes
                        // 11:00:00.
                        mEntry_Time = new DateTime(mEntry_Time.Year, mEntry_Time.Month, mEntry_Time.Day, mEntry_Time.Hour, mEntry_Time.Minute, 0).AddMinutes(1);
                    }
                }

                // Drops the time part so the dt column holds only the attendance day.
                mAttenDate = new DateTime(mAttenDate.Year, mAttenDate.Month, mAttenDate.Day, 0, 0, 0);

                sb = new System.Text.StringBuilder();

                // Hands mCmd1 by reference to get a command object; its text and parameters are
                // filled in below.
                BraneBex.GetCommand(ref mCmd1);

                DateTime dtTime19000101;
                DateTime dtTime18991230;
                TimeSpan tsTime;
                // The same time of day is prepared in three forms because entry_time is bound
                // differently for each database type, and only one form is used per call. The
                // seconds here are already zero after the rounding above.
                dtTime19000101 = new DateTime(1900, 01, 01, mEntry_Time.Hour, mEntry_Time.Minute, mEntry_Time.Second);
                dtTime18991230 = new DateTime(1899, 12, 30, mEntry_Time.Hour, mEntry_Time.Minute, mEntry_Time.Second);
                tsTime = new TimeSpan(mEntry_Time.Hour, mEntry_Time.Minute, mEntry_Time.Second);

                // OleDb binds "?" placeholders by position, not by name, so the column order here
                // must match the order of Parameters.Add below, including the optional OriIn_out
                // and BodyTemp columns.
                sb.Append(" INSERT INTO Attendence (SrNo, emp_code, dt, ");
                sb.Append(" in_out, entry_time, OfficeWork,UserIPAdd,UserMacName,LoginSysUser, EntryDateTime");
                if (In_Out == "Y") { sb.Append(", OriIn_out "); }
                sb.Append(" , MobEmpRemark, MobApprRemark ");
                if ((CaptureBodyTemp == true)) {sb.Append(" , BodyTemp "); }
                sb.Append(" , ReqFrom ");
                sb.Append(" ) VALUES (");
                // Ten placeholders, one for each fixed column from SrNo to EntryDateTime.
                sb.Append(" ?, ?, ?, ?, ?, ?, ?, ?, ?, ?");
                if (In_Out == "Y") { sb.Append(", ?"); }
                // Placeholder count check: with In_Out "Y" and temperature capture on there are
                // 10+1+2+1+1 = 15 placeholders; with neither there are 13.
                sb.Append(" , ?, ?"); if ((CaptureBodyTemp == true)) { sb.Append(" ,? "); }
                sb.Append(" ,? ");
                sb.Append(" ) ");

                mCmd1.CommandText = sb.ToString();
                // mCmd1 is a field that can be reused, so leftover parameters are cleared first.
                // The "@" names only serve the indexer lookups below; position is what binds them.
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@SrNo", OleDbType.Integer);
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters.Add("@dt", OleDbType.DBDate);
                mCmd1.Parameters.Add("@in_out", OleDbType.VarChar);
                // SQL Server receives entry_time as DBTime. Access, MySQL and Oracle receive it as
                // DBTimeStamp. Any other database type value adds no entry_time parameter at all.
                switch (BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                        mCmd1.Parameters.Add("@entry_time", OleDbType.DBTime);
                        break;
                    case (int)BraneBex.GetDatabaseType.MsAccess:
                    case (int)BraneBex.GetDatabaseType.MySQL:
                    case (int)BraneBex.GetDatabaseType.Oracle:

                        mCmd1.Parameters.Add("@entry_time", OleDbType.DBTimeStamp);
                        break;
                    default:
                        break;
                }

                mCmd1.Parameters.Add("@OfficeWork", OleDbType.VarChar);
                mCmd1.Parameters.Add("@UserIPAdd", OleDbType.VarChar);
                // The IP address may be bound as DBNull when mUserIPAdd is null (see the value
                // assignment further down).
                mCmd1.Parameters["@UserIPAdd"].IsNullable = true;
                mCmd1.Parameters.Add("@UserMacName", OleDbType.VarChar);
                mCmd1.Parameters.Add("@LoginSysUser", OleDbType.VarChar);
                mCmd1.Parameters.Add("@entryDatetime", OleDbType.DBTimeStamp);
                // Added right after entryDatetime so its position matches the OriIn_out column in
                // the SQL. Its value is set at the same time.
                if (In_Out == "Y") { mCmd1.Parameters.Add("@OriIn_out", OleDbType.VarChar); mCmd1.Parameters["@OriIn_out"].Value = OriIn_Out; }
                mCmd1.Parameters.Add("@MobEmpRemark", OleDbType.VarChar);
                mCmd1.Parameters.Add("@MobApprRemark", OleDbType.VarChar);
                mCmd1.Parameters["@MobEmpRemark"].IsNullable = true;
                mCmd1.Parameters["@MobApprRemark"].IsNullable = true;
                // Registered only when capture is on, mirroring the optional BodyTemp column and
                // placeholder.
                if ((CaptureBodyTemp == true)) {
                    mCmd1.Parameters.Add("@BodyTemp", OleDbType.Decimal);
                    mCmd1.Parameters["@BodyTemp"].IsNullable = true; }
                mCmd1.Parameters.Add("@ReqFrom", OleDbType.Integer);
                mCmd1.Parameters["@ReqFrom"].IsNullable = true;

                // The SrNo key for the new row comes from DbCommon.GetMaxID on Attendence.SrNo. It
                // is also kept in msrno.
                msrno = DbCommon.GetMaxID("Attendence", "SrNo", mProvider);
                mCmd1.Parameters["@SrNo"].Value = msrno;
                mCmd1.Parameters["@emp_code"].Value = mEmpCode;
                mCmd1.Parameters["@dt"].Value = mAttenDate;
                mCmd1.Parameters["@in_out"].Value = In_Out;
                // SQL Server gets a TimeSpan. Access and Oracle get the time on the date
                // 1900-01-01. MySQL gets the time on 1899-12-30.
                switch (BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                        mCmd1.Parameters["@entry_time"].Value = tsTime;
                        break;
                    case (int)BraneBex.GetDatabaseType.MsAccess:
                    case (int)BraneBex.GetDatabaseType.Oracle:
                        mCmd1.Parameters["@entry_time"].Value = dtTime19000101;
                        break;
                    case (int)BraneBex.GetDatabaseType.MySQL:
                        mCmd1.Parameters["@entry_time"].Value = dtTime18991230;
                        break;
                    default:
                        break;
                }

                mCmd1.Parameters["@OfficeWork"].Value = mOfficeWork;
                // A null IP address is stored as DBNull rather than passed as a null object.
                if (mUserIPAdd == null) { mCmd1.Parameters["@UserIPAdd"].Value = System.DBNull.Value; }
                else { mCmd1.Parameters["@UserIPAdd"].Value = mUserIPAdd; }
                mCmd1.Parameters["@UserMacName"].Value = mUserMacName;
                mCmd1.Parameters["@LoginSysUser"].Value = mLoginSysUser;
                // Combines the attendance day with the rounded hour and minute. Example: a punch
                // at 08:59:31 with seconds allowed is stored as that day at 09:00:00.
                mCmd1.Parameters["@entryDatetime"].Value = new DateTime(mAttenDate.Year, mAttenDate.Month, mAttenDate.Day, mEntry_Time.Hour, mEntry_Time.Minute, 0);
                if (Remark != null) { mCmd1.Parameters["@MobEmpRemark"].Value = Remark; }
                else { mCmd1.Parameters["@MobEmpRemark"].Value = System.DBNull.Value; }
                if (Appr_Remark != null) { mCmd1.Parameters["@MobApprRemark"].Value = Appr_Remark; }
                else { mCmd1.Parameters["@MobApprRemark"].Value = System.DBNull.Value; }
                if ((CaptureBodyTemp == true))
                {

                    // A temperature of 0 is treated as not captured and stored as NULL. ReqFrom
                    // follows the same rule just below.
                    if(BodyTemp==0) mCmd1.Parameters["@BodyTemp"].Value = System.DBNull.Value;
                    else mCmd1.Parameters["@BodyTemp"].Value = BodyTemp;
                }
                if(ReqFrom==0)
                    mCmd1.Parameters["@ReqFrom"].Value = System.DBNull.Value;
                else mCmd1.Parameters["@ReqFrom"].Value = ReqFrom;

                // recordStatus receives the count returned by objDB.ExecNonQuery for the built
                // text and parameter collection.
                recordStatus = objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                // When no row is reported, the method sets errorMsg and returns without throwing.
                // That skips both the temperature alert and the daily update.
                if ((recordStatus < 1)) { errorMsg = "Error can not add record to destination."; return; }

                // Alerts are considered only after a successful insert, and only for a positive
                // temperature, so NULL (zero) readings never trigger them.
                if((CaptureBodyTemp == true) && (objAttenCaptureBodyTemp!=null) && (BodyTemp>0))
                {
                    decimal MaxBodyTempAllowed = 0;
                    MaxBodyTempAllowed =objAttenCaptureBodyTemp.MaxBodyTempAllowed;
                    // A configured maximum of 0 means unset and falls back to 120. For example, a
                    // reading of 100 with maximum 0 is compared against 120 and sends no alert.
                    if ((MaxBodyTempAllowed == 0)) { MaxBodyTempAllowed =new decimal(120); }
                    // Sending needs the temperature to be strictly above the maximum, at least one
                    // channel (email or SMS) turned on, and an HR list present.
                    if((BodyTemp>MaxBodyTempAllowed) && ((objAttenCaptureBodyTemp.SendEmail==true)||(objAttenCaptureBodyTemp.SendSMS==true)) && (objAttenCaptureBodyTemp.dtHRList!=null))                    {
                        if ((objAttenCaptureBodyTemp.objEmpInfoBO != null))
                        {
                            // dtHRList belongs to the settings object and is changed in place.
                            // Dropping and re-adding SendMail gives every call a fresh, empty
                            // marker column, and the caller still sees the marks afterwards.
                            if ((objAttenCaptureBodyTemp.dtHRList.Columns.Contains("SendMail"))) { objAttenCaptureBodyTemp.dtHRList.Columns.Remove("SendMail"); }
                            objAttenCaptureBodyTemp.dtHRList.Columns.Add("SendMail");
                            System.Collections.Generic.List<DataRow> Found;


                            bool bProcess = false;
                            string sGr = "", sBr = "", sDept = "", sDiv = "", sGrp = "", sUnit = "", sCat = "", rGr = "", rBr = "", rDept = "", rDiv = "", rGrp = "", rUnit = "", rCat = "";
                            // Goes through every HR row and decides whether that recipient should
                            // be alerted about this employee.
                            for (int m = 0; (m <= (objAttenCaptureBodyTemp.dtHRList.Rows.Count - 1)); m++)
                            {
                                // All flags and lists are reset for each row so nothing carries
                                // over from the previous recipient.
                                bProcess = false;
                                sGr = "";
                                sBr = "";
                                sDept = "";
                                sDiv = "";
                                sGrp = "";
                                sUnit = "";
                                sCat = "";
                                rGr = "";
                                rBr = "";
                                rDept = "";
                                rDiv = "";
                                rGrp = "";
                                rUnit = "";
                                rCat = "";

                                // Each non-empty list is wrapped in commas so that Contains only
                                // matches whole entries. Example: AllowBR "North,South" becomes
                                // ",North,South,", so ",North," matches but ",Nor," does not. Only
                                // the whole value is trimmed, not each entry.
                                sGr = Convert.ToString(objAttenCaptureBodyTemp.dtHRList.Rows[m]["AllowGR"]).Trim() != "" ? "," + Convert.ToString(objAttenCaptureBodyTemp.dtHRList.Rows[m]["AllowGR"]).Trim() + "," : "";
                                sBr = Convert.ToString(objAttenCaptureBodyTemp.dtHRList.Rows[m]["AllowBR"]).Trim() != "" ? "," + Convert.ToString(objAttenCaptureBodyTemp.dtHRList.Rows[m]["AllowBR"]).Trim() + "," : "";
                                sDept = Convert.ToString(objAttenCaptureBodyTemp.dtHRList.Rows[m]["AllowDEPT"]).Trim() != "" ? "," + Convert.ToString(objAttenCaptureBodyTemp.dtHRList.Rows[m]["AllowDEPT"]).Trim() + "," : "";
                                sDiv = Convert.ToString(objAttenCaptureBodyTemp.dtHRList.Rows[m]["AllowDIV"]).Trim() != "" ? "," + Convert.ToString(objAttenCaptureBodyTemp.dtHRList.Rows[m]["AllowDIV"]).Trim() + "," : "";
                                sGrp = Convert.ToString(objAttenCaptureBodyTemp.dtHRList.Rows[m]["AllowGRP"]).Trim() != "" ? "," + Convert.ToString(objAttenCaptureBodyTemp.dtHRList.Rows[m]["AllowGRP"]).Trim() + "," : "";
                                sUnit =Convert.ToString(objAttenCaptureBodyTemp.dtHRList.Rows[m]["AllowUNIT"]).Trim() != "" ? "," + Convert.ToString(objAttenCaptureBodyTemp.dtHRList.Rows[m]["AllowUNIT"]).Trim() + "," : "";
                                sCat = Convert.ToString(objAttenCaptureBodyTemp.dtHRList.Rows[m]["AllowCAT"]).Trim() != "" ? "," + Convert.ToString(objAttenCaptureBodyTemp.dtHRList.Rows[m]["AllowCAT"]).Trim() + "," : "";
                                rGr = Convert.ToString(objAttenCaptureBodyTemp.dtHRList.Rows[m]["RestrictGR"]).Trim() != "" ? "," + Convert.ToString(objAttenCaptureBodyTemp.dtHRList.Rows[m]["RestrictGR"]).Trim() + "," : "";
                                rBr = Convert.ToString(objAttenCaptureBodyTemp.dtHRList.Rows[m]["RestrictBR"]).Trim() != "" ? "," + Convert.ToString(objAttenCaptureBodyTemp.dtHRList.Rows[m]["RestrictBR"]).Trim() + "," : "";
                                rDept = Convert.ToString(objAttenCaptureBodyTemp.dtHRList.Rows[m]["RestrictDEPT"]).Trim() != "" ? "," + Convert.ToString(objAttenCaptureBodyTemp.dtHRList.Rows[m]["RestrictDEPT"]).Trim() + "," : "";
                                rDiv = Convert.ToString(objAttenCaptureBodyTemp.dtHRList.Rows[m]["RestrictDIV"]).Trim() != "" ? "," + Convert.ToString(objAttenCaptureBodyTemp.dtHRList.Rows[m]["RestrictDIV"]).Trim() + "," : "";
                                rGrp =Convert.ToString(objAttenCaptureBodyTemp.dtHRList.Rows[m]["RestrictGRP"]).Trim() != "" ? "," + Convert.ToString(objAttenCaptureBodyTemp.dtHRList.Rows[m]["RestrictGRP"]).Trim() + "," : "";
                                rUnit = Convert.ToString(objAttenCaptureBodyTemp.dtHRList.Rows[m]["RestrictUNIT"]).Trim() != "" ? "," + Convert.ToString(objAttenCaptureBodyTemp.dtHRList.Rows[m]["RestrictUNIT"]).Trim() + "," : "";
                                rCat = Convert.ToString(objAttenCaptureBodyTemp.dtHRList.Rows[m]["RestrictCAT"]).Trim() != "" ? "," + Convert.ToString(objAttenCaptureBodyTemp.dtHRList.Rows[m]["RestrictCAT"]).Trim() + "," : "";
                                // A row with every allow and restrict list empty has no filter, so
                                // that recipient is alerted for any employee.
                                if ((sGr == "") && (sBr == "") && (sDept == "") && (sDiv == "") && (sGrp == "") && (sUnit == "") && (sCat == "") && (rGr == "") && (rBr == "") && (rDept == "") && (rDiv == "") && (rGrp == "") && (rUnit == "") && (rCat == "")) { bProcess = true; }
                                else
                                {
                                    // Allow checks: any single matching attribute sets bProcess. A
                                    // check is skipped when either the employee value or the list
                                    // is empty. Grade, branch and department are compared by name;
                                    // division, group, unit and category are compared by Id
                                    // converted to text.
                                    if ((Convert.ToString(objAttenCaptureBodyTemp.objEmpInfoBO.GradeName ?? "").Trim() != "") && (sGr != ""))
                                    {
                                        if (sGr.Contains("," + Convert.ToString(objAttenCaptureBodyTemp.objEmpInfoBO.GradeName ?? "").Trim() + ",")) { bProcess = true; }
                                    }
                                    if ((Convert.ToString(objAttenCaptureBodyTemp.objEmpInfoBO.BranchName ?? "").Trim() != ""  && (sBr != "")))
                                    {
                                        if (sBr.Contains("," + Convert.ToString(objAttenCaptureBodyTemp.objEmpInfoBO.BranchName ?? "").Trim() + ",")) { bProcess = true; }
                                    }
                                    if ((Convert.ToString(objAttenCaptureBodyTemp.objEmpInfoBO.DeptName ?? "").Trim() != "")  && (sDept != ""))
                                    {
                                        if (sDept.Contains("," + Convert.ToString(objAttenCaptureBodyTemp.objEmpInfoBO.DeptName ?? "").Trim() + ",")) { bProcess = true; }
                                    }
                                    // DivisionId, GroupId, UnitId and CategoryId are converted
                                    // with Convert.ToString without a null fallback. Their text is
                                    // compared the same way as the names.
                                    if ((Convert.ToString(objAttenCaptureBodyTemp.objEmpInfoBO.DivisionId).Trim() != "")  && (sDiv != ""))
                                    {
                                        if (sDiv.Contains("," + Convert.ToString((objAttenCaptureBodyTemp.objEmpInfoBO.DivisionId)).Trim() + ",")) { bProcess = true; }
                                    }
                                    if ((Convert.ToString(objAttenCaptureBodyTemp.objEmpInfoBO.GroupId).Trim() != "")  && (sGrp != ""))
                                    {
                                        if (sGrp.Contains("," + Convert.ToString((objAttenCaptureBodyTemp.objEmpInfoBO.GroupId)).Trim() + ",")) { bProcess = true; }
                                    }
                                    if ((Convert.ToString(objAttenCaptureBodyTemp.objEmpInfoBO.UnitId).Trim() != "")  && (sUnit != ""))
                                    {
                                        if (sUnit.Contains("," + Convert.ToString((objAttenCaptureBodyTemp.objEmpInfoBO.UnitId)).Trim() + ",")) { bProcess = true; }
                                    }
                                    if ((Convert.ToString(objAttenCaptureBodyTemp.objEmpInfoBO.CategoryId).Trim() != "") && (sCat != ""))
                                    {
                                        if (sCat.Contains("," + Convert.ToString((objAttenCaptureBodyTemp.objEmpInfoBO.CategoryId)).Trim() + ",")) { bProcess = true; }
                                    }



                                    // Restrict checks also only ever set bProcess true, and they
                                    // do so when the employee's value is absent from the list. So
                                    // a row is marked if any allow list matches or any non-empty
                                    // restrict list leaves the employee out. Example: with
                                    // RestrictBR ",East," an employee in North marks the row.
                                    if ((Convert.ToString(objAttenCaptureBodyTemp.objEmpInfoBO.GradeName ?? "").Trim() != "") && (rGr != ""))
                                    {
                                        if (rGr.Contains("," + Convert.ToString(objAttenCaptureBodyTemp.objEmpInfoBO.GradeName ?? "").Trim() + ",")==false) { bProcess = true; }
                                    }
                                    if ((Convert.ToString(objAttenCaptureBodyTemp.objEmpInfoBO.BranchName ?? "").Trim() != "") && (rBr != ""))
                                    {
                                        if (rBr.Contains("," + Convert.ToString(objAttenCaptureBodyTemp.objEmpInfoBO.BranchName ?? "").Trim() + ",") == false) { bProcess = true; }
                                    }
                                    if ((Convert.ToString(objAttenCaptureBodyTemp.objEmpInfoBO.DeptName ?? "").Trim() != "") && (rDept != ""))
                                    {
                                        if (rDept.Contains("," + Convert.ToString(objAttenCaptureBodyTemp.objEmpInfoBO.DeptName ?? "").Trim() + ",") == false) { bProcess = true; }
                                    }
                                    if ((Convert.ToString(objAttenCaptureBodyTemp.objEmpInfoBO.DivisionId).Trim() != "") && (rDiv != ""))
                                    {
                                        if (rDiv.Contains("," + Convert.ToString((objAttenCaptureBodyTemp.objEmpInfoBO.DivisionId)).Trim() + ",") == false) { bProcess = true; }
                                    }
                                    if ((Convert.ToString(objAttenCaptureBodyTemp.objEmpInfoBO.GroupId).Trim() != "") && (rGrp != ""))
                                    {
                                        if (rGrp.Contains("," + Convert.ToString((objAttenCaptureBodyTemp.objEmpInfoBO.GroupId)).Trim() + ",") == false) { bProcess = true; }
                                    }
                                    if ((Convert.ToString(objAttenCaptureBodyTemp.objEmpInfoBO.UnitId).Trim() != "") && (rUnit != ""))
                                    {
                                        if (rUnit.Contains("," + Convert.ToString((objAttenCaptureBodyTemp.objEmpInfoBO.UnitId)).Trim() + ",") == false) { bProcess = true; }
                                    }
                                    if ((Convert.ToString(objAttenCaptureBodyTemp.objEmpInfoBO.CategoryId).Trim() != "") && (rCat != ""))
                                    {
                                        if (rCat.Contains("," + Convert.ToString((objAttenCaptureBodyTemp.objEmpInfoBO.CategoryId)).Trim() + ",") == false) { bProcess = true; }
                                    }
                                }

                                // SendMail ends up as "Y" or "N" on every row, and only "Y" rows
                                // are picked up below.
                                if ((bProcess == true)) { objAttenCaptureBodyTemp.dtHRList.Rows[m]["SendMail"] = "Y"; }
                                else if ((bProcess == false)) { objAttenCaptureBodyTemp.dtHRList.Rows[m]["SendMail"] = "N"; }                               
                            }
                            // Collects the marked recipients from the DataTable through LINQ to
                            // DataSet.
                            Found = objAttenCaptureBodyTemp.dtHRList.AsEnumerable().Where(x => Convert.ToString(x["SendMail"]).Trim() == "Y").ToList();
                            if ((Found != null))
                            {
                                foreach (DataRow row in Found)
                                {
                                    if ((objAttenCaptureBodyTemp.SendEmail == true))
                                    {
                                        // For every marked row, the template placeholders are
                                        // filled with the employee code, the name, the temperature
                                        // rounded to two decimals and the attendance date. The
                                        // message is then mailed from AdminEmailAdd to the row's
                                        // Email column.
                                        string Contents = Convert.ToString(objAttenCaptureBodyTemp.EmailTemplate ?? "").Replace("#EMPTCODE#", objAttenCaptureBodyTemp.objEmpInfoBO.Emp_T_Code).Replace("#EMPNAME#", objAttenCaptureBodyTemp.objEmpInfoBO.Emp_Name).Replace("#MAXTEMP#", Math.Round( BodyTemp,2).ToString()).Replace("#ATTENDATE#", TorriTix.GlobalFunctions.FormatDate(mAttenDate, TorriTix.GlobalFunctions.DateFormat.ddMonthyyyy));
                                        TorriTix.GlobalFunctions.SendEMail(objAttenCaptureBodyTemp.AdminEmailAdd, row["Email"].ToString(), "Body Temprature Alert", Contents, true);
                                    }
                                    if ((objAttenCaptureBodyTemp.SendSMS == true))
                                    {
                                        // The SMS text starts with the row's com_name and then the
                                        // same placeholder filling as the email. It is sent to the
                                        // row's mob_tel, with the other four arguments passed as
                                        // empty strings.
                                        string Contents = Convert.ToString(row["com_name"]) + " - " +  Convert.ToString(objAttenCaptureBodyTemp.SMSTemplate ?? "").Replace("#EMPTCODE#", objAttenCaptureBodyTemp.objEmpInfoBO.Emp_T_Code).Replace("#EMPNAME#", objAttenCaptureBodyTemp.objEmpInfoBO.Emp_Name).Replace("#MAXTEMP#", Math.Round(BodyTemp, 2).ToString()).Replace("#ATTENDATE#", TorriTix.GlobalFunctions.FormatDate(mAttenDate, TorriTix.GlobalFunctions.DateFormat.ddMonthyyyy));
                                        TorriTix.GlobalFunctions.SendSMS(string.Empty, string.Empty, string.Empty, string.Empty, Convert.ToString(row["mob_tel"]), Contents);
                                    }
                                }
                            }
                        }
                    }
                }
                // The daily summary is refreshed only when In_Out is not "Y" and the punch is not
                // a short-leave swipe. It gets the attendance day with the rounded hour and
                // minute.
                if (In_Out != "Y" && AddSwipeForShortLeave == false)
                {
                    UpdateDailyAttendance2015(mEmpCode, mAttenDate, In_Out, new DateTime(mAttenDate.Year, mAttenDate.Month, mAttenDate.Day, mEntry_Time.Hour, mEntry_Time.Minute, 0),null,null, false);
                }
            }
            catch (Exception e_Renamed)
            {
                // Every exception ends here, and the caller must read ex and errorMsg to learn
                // about it. An exception after a successful insert, such as one while sending
                // alerts, leaves the row inserted and recordStatus at its count, and also skips
                // the daily update.
                ex = e_Renamed;
                errorMsg = "Error can not add record to destination." + System.Environment.NewLine;
                errorMsg = errorMsg + "Message : " + e_Renamed.Message;
            }
            finally
            {
            }
        }
    }
}
