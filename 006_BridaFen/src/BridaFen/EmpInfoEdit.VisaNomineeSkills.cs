/*
 * Saves an employee's visa, PF nominee and skill records for an edit request. Each method writes
 * either to the request tables (names ending in Req) or to the master tables, depending on the
 * shared AppStatus field. All three use the caller's OleDbCommand only as a holder for SQL text
 * and parameters, which they hand to objDB.ExecTrans. They also share the sb StringBuilder field,
 * which each method replaces at entry. Values come from instance fields (emp_code, the Visa*, PFN*
 * and SKL* fields, dtVisaMem) that must be filled before the call. Serial numbers for new rows
 * come from DbCommon.GetMaxID and are written back to fields such as VisaMastReqSrNo, VisaFamSrNo
 * and PFNSrNo, and each method returns false when any exception is thrown on the way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Data.OleDb;
using PelriZa;
using WebConnection;
using System.Data;

namespace BridaFen
{
    public partial class EmpInfoEdit
    {
        /// <summary>
        /// Writes one visa record, either for the employee (Visafor exactly "Self") or for a family
        /// member identified by MemId. When AppStatus is not "A" it inserts or updates a request
        /// row; when AppStatus is "A" it writes to VisaMaster or VisaMaster_Family instead.
        /// IsNewReq is set only on the non-"A" path and tells the caller whether a new request row
        /// was inserted; with "A" it keeps the value the caller passed in.
        /// </summary>
        public bool saveVisaReq(ref OleDbCommand mCmd1, int mRequestId, ref bool IsNewReq,ref string Visafor)
        {
            // Any exception in the statements below, whether a failed conversion or a database
            // error, ends the method with false, and no error detail is passed out.
            try
            {
                // sb is a shared field; creating a new builder here keeps SQL text from an earlier
                // call out of this one.
                sb = new StringBuilder();
                // Both flags are set only in the "SV" branch, where they decide which master table
                // is emptied before it is rebuilt.
                bool upself = false;
                bool upfam = false;
                if (AppStatus != "A")
                {
                    // A new request row is inserted only when the status is "P" and no serial
                    // number is held yet. A nonzero VisaMastReqSrNo means the row for this request
                    // was saved before, so every other combination falls through to an UPDATE
                    // keyed on RequestId and SrNo.
                    if (AppStatus == "P" && VisaMastReqSrNo == 0)
                    {
                        IsNewReq = true;

                        if (Visafor == "Self")
                        {
                            // Columns and placeholders are listed in the same order as the
                            // parameters added below. OLE DB binds ? markers by position, not by
                            // name, so the 13 values must line up one to one.
                            sb.Append(" INSERT into VisaMasterReq (emp_code,VisaName,citizenship,IssueDate,ExpDate,Remark,UploadID,WorkPermit,VisaNo,RecordStatus,VisaDoc,RequestId,SrNo) ");
                            sb.Append(" VALUES (?,?,?,?,?,?,?,?,?,?,?,?,?) ");
                        }
                        else
                        {
                            // The family variant adds Mem_Id as the 14th column, which matches the
                            // extra parameter appended last below.
                            sb.Append(" INSERT INTO VisaMaster_FamilyReq (emp_code,VisaName,citizenship,IssueDate, ");
                            sb.Append(" ExpDate,Remark,UploadID,WorkPermit,VisaNo,RecordStatus,VisaDoc,RequestId,SrNo,Mem_Id) ");
                            sb.Append(" VALUES (?,?,?,?,?,?,?,?,?,?,?,?,?,?) ");
                        }
                        // The serial number is taken from VisaMasterReq's SrNo for both the self
                        // and the family insert. It is stored in the field, so a later call for
                        // the same request with a nonzero value takes the UPDATE path.
                        VisaMastReqSrNo = DbCommon.GetMaxID("VisaMasterReq", "SrNo", objDB);
                    }
                    else
                    {                        
                        IsNewReq = false;
                        if (Visafor=="Self")
                        {
                            sb.Append(" UPDATE VisaMasterReq SET emp_code = ? ,VisaName = ?,citizenship = ?,IssueDate = ?,ExpDate = ?,");
                            // The eleven SET values come first and the WHERE keys last, in the
                            // same order as the INSERT column list, so one parameter list serves
                            // both statements.
                            sb.Append("Remark = ?,UploadID = ?,WorkPermit = ?,VisaNo = ?,RecordStatus = ?,VisaDoc = ? WHERE RequestId=? AND SrNo = ?  ");                           
                        }
                        else
                        {
                            sb.Append(" UPDATE VisaMaster_FamilyReq SET emp_code = ?,VisaName = ?,citizenship = ?,IssueDate =?, ");
                            sb.Append(" ExpDate = ?,Remark = ?,UploadID = ?,WorkPermit = ?,VisaNo = ?,RecordStatus = ?,VisaDoc = ? ");
                            // Mem_Id narrows the family update to the one member's row and is
                            // bound last, after SrNo.
                            sb.Append(" WHERE RequestId = ? AND SrNo = ? AND Mem_Id = ? ");
                        }
                    }

                    // mCmd1 itself is never executed; only its text and parameter collection are
                    // handed to objDB.ExecTrans.
                    mCmd1.CommandText = sb.ToString();
                    // The command object comes from the caller and may still carry parameters from
                    // an earlier statement. Leftover positional parameters would shift every
                    // value, so they are cleared first.
                    mCmd1.Parameters.Clear();

                    // The names after @ only serve the indexer lookups below; the order of the Add
                    // calls is what matches the ? markers.
                    mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                    mCmd1.Parameters.Add("@VisaName", OleDbType.VarChar);
                    mCmd1.Parameters.Add("@citizenship", OleDbType.VarChar);
                    mCmd1.Parameters.Add("@IssueDate", OleDbType.Date);
                    // IsNullable lets DBNull be sent for dates that were never entered.
                    mCmd1.Parameters["@IssueDate"].IsNullable = true;
                    mCmd1.Parameters.Add("@ExpDate", OleDbType.Date);
                    mCmd1.Parameters["@ExpDate"].IsNullable = true;                
                    mCmd1.Parameters.Add("@Remark", OleDbType.VarChar);
                    mCmd1.Parameters.Add("@UploadId", OleDbType.Integer);
                    mCmd1.Parameters.Add("@WorkPermit", OleDbType.VarChar);
                    mCmd1.Parameters.Add("@VisaNo", OleDbType.VarChar);
                    mCmd1.Parameters.Add("@RecordStatus", OleDbType.VarChar);
                    mCmd1.Parameters.Add("@VisaDoc", OleDbType.VarChar);
                    mCmd1.Parameters.Add("@RequestId", OleDbType.Integer);
                    mCmd1.Parameters.Add("@SrNo", OleDbType.Integer);

                    // Added only for family records, where the statement has a 14th marker; for
                    // "Self" the list stays at 13 to match its markers.
                    if (Visafor != "Self")
                        mCmd1.Parameters.Add("@Mem_Id", OleDbType.Integer);
                  

                    mCmd1.Parameters["@emp_code"].Value = emp_code;
                    mCmd1.Parameters["@VisaName"].Value = VisaName;
                    mCmd1.Parameters["@citizenship"].Value = Citizenship;
                    // DateTime.MinValue marks a date that was not entered and is stored as NULL
                    // rather than as that date. For example, a blank issue date with an expiry set
                    // gives NULL for IssueDate and the real value for ExpDate.
                    if (VisaIssueDate == DateTime.MinValue)
                        mCmd1.Parameters["@IssueDate"].Value = DBNull.Value;
                    else
                        mCmd1.Parameters["@IssueDate"].Value = VisaIssueDate;
                    if (VisaExpDate == DateTime.MinValue)
                        mCmd1.Parameters["@ExpDate"].Value = DBNull.Value;
                    else
                        mCmd1.Parameters["@ExpDate"].Value = VisaExpDate; 
                    mCmd1.Parameters["@Remark"].Value = VisaRemark;
                    mCmd1.Parameters["@UploadId"].Value = UploadId;
                    mCmd1.Parameters["@WorkPermit"].Value = WorkPermit;
                    mCmd1.Parameters["@VisaNo"].Value = VisaNo;
                    mCmd1.Parameters["@RecordStatus"].Value = Visa_RecordStatus;
                    mCmd1.Parameters["@VisaDoc"].Value = VisaDoc;
                    mCmd1.Parameters["@RequestId"].Value = mRequestId;
                    // On the insert path this is the new value from GetMaxID; on the update path
                    // it is the serial number kept from the earlier save and acts as the row key.
                    mCmd1.Parameters["@SrNo"].Value = VisaMastReqSrNo;

                    if (Visafor != "Self")
                        mCmd1.Parameters["@Mem_Id"].Value = MemId;

                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                }

                // For status "A" the request tables are not touched; the data goes straight to the
                // master tables, in the way chosen by TempUpdate_RecordStatus.
                if (AppStatus == "A")
                {
                    // A null, empty or whitespace-only TempUpdate_RecordStatus appends a single
                    // record from the fields to the master table. The value "SV" instead rebuilds
                    // the tables from dtVisaMem, and any other value writes nothing.
                    if (Convert.ToString(TempUpdate_RecordStatus ?? "").Trim() == "")
                    {
                        sb.Remove(0, sb.Length);
                        if (Visafor == "Self")
                        {
                            // VisaMaster has no serial number or request columns, so the self
                            // insert binds ten values.
                            sb.Append(" INSERT INTO VisaMaster(emp_code,VisaName,"); 
                            sb.Append(" citizenship, IssueDate, ExpDate, Remark, UploadID,");
                            sb.Append(" WorkPermit, VisaNo,VisaDoc) ");
                            sb.Append(" values(?,?,?,?,?,?,?,?,?,?) ");
                        }
                        else
                        {
                            // For family rows SrNo is supplied explicitly from GetMaxID on
                            // VisaMaster_Family. It is the first marker, so its parameter must be
                            // added first.
                            sb.Append(" INSERT INTO VisaMaster_Family(SrNo,  ");
                            sb.Append(" emp_code,Mem_Id,VisaName,citizenship,IssueDate,ExpDate, ");
                            sb.Append(" Remark,UploadID,WorkPermit,VisaNo,VisaDoc) ");
                            sb.Append(" VALUES(?,?,?,?,?,?,?,?,?,?,?,?)  ");
                            VisaFamSrNo = DbCommon.GetMaxID("VisaMaster_Family", "SrNo", objDB);
                        }
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        // Parameter order follows the column list: SrNo, emp_code, Mem_Id, then
                        // the shared columns. The two family-only parameters are added under the
                        // same test, so the self list keeps its ten entries in column order.
                        if (Visafor != "Self")
                            mCmd1.Parameters.Add("@SrNo", OleDbType.Integer);
                        mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                        if (Visafor != "Self")
                            mCmd1.Parameters.Add("@Mem_Id", OleDbType.Integer);
                        mCmd1.Parameters.Add("@VisaName", OleDbType.VarChar);
                        mCmd1.Parameters.Add("@citizenship", OleDbType.VarChar);
                        mCmd1.Parameters.Add("@IssueDate", OleDbType.Date);
                        mCmd1.Parameters["@IssueDate"].IsNullable = true;
                        mCmd1.Parameters.Add("@ExpDate", OleDbType.Date);
                        mCmd1.Parameters["@ExpDate"].IsNullable = true;
                        mCmd1.Parameters.Add("@Remark", OleDbType.VarChar);
                        mCmd1.Parameters.Add("@UploadId", OleDbType.Integer);   
                        mCmd1.Parameters.Add("@WorkPermit", OleDbType.VarChar);
                        mCmd1.Parameters.Add("@VisaNo", OleDbType.VarChar);
                        mCmd1.Parameters.Add("@VisaDoc", OleDbType.VarChar);

                        if (Visafor != "Self")
                            mCmd1.Parameters["@SrNo"].Value = VisaFamSrNo;
                        mCmd1.Parameters["@emp_code"].Value  = emp_code;
                        if (Visafor != "Self")
                            mCmd1.Parameters["@Mem_Id"].Value = MemId;
                        mCmd1.Parameters["@VisaName"].Value = VisaName;
                        mCmd1.Parameters["@citizenship"].Value = Citizenship;

                        // isCheck holds each date in turn so that MinValue, the unset marker,
                        // becomes NULL.
                        var isCheck = VisaIssueDate;
                        if (isCheck==DateTime.MinValue )
                            mCmd1.Parameters["@IssueDate"].Value = DBNull.Value;
                        else
                            mCmd1.Parameters["@IssueDate"].Value = VisaIssueDate;

                        isCheck = VisaExpDate;                        
                        if (isCheck==DateTime.MinValue)
                            mCmd1.Parameters["@ExpDate"].Value = DBNull.Value;
                        else
                            mCmd1.Parameters["@ExpDate"].Value = VisaExpDate;               
                        mCmd1.Parameters["@Remark"].Value = VisaRemark;
                        mCmd1.Parameters["@UploadId"].Value = UploadId;
                        mCmd1.Parameters["@WorkPermit"].Value = WorkPermit;
                        mCmd1.Parameters["@VisaNo"].Value = VisaNo;
                        mCmd1.Parameters["@VisaDoc"].Value = VisaDoc;

                        objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                        //Save in the Master Table.
                    }
                    else if (TempUpdate_RecordStatus == "SV")
                    {
                        // An empty dtVisaMem leaves both master tables as they are.
                        if (this.dtVisaMem.Rows.Count > 0)
                        {                            
                            // These checks compare forMem without regard to case. A table holding
                            // only "Self" rows clears VisaMaster but leaves VisaMaster_Family
                            // alone, and the other way round.
                            upself = this.dtVisaMem.AsEnumerable().Any(x => Convert.ToString(x["forMem"]).ToLower() == "self");
                            upfam = this.dtVisaMem.AsEnumerable().Any(x => Convert.ToString(x["forMem"]).ToLower() !="self");

                            if (upself)
                            {
                                sb.Clear();
                                // Every visa row of the employee is deleted, not only the edited
                                // one, because the loop below re-inserts the whole list from
                                // dtVisaMem.
                                sb.Append("DELETE FROM VisaMaster WHERE emp_code = ? ");
                                mCmd1.CommandText = sb.ToString();
                                mCmd1.Parameters.Clear();
                                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                                mCmd1.Parameters["@emp_code"].Value = emp_code;
                                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                            }

                            if (upfam)
                            { 
                                sb.Clear();
                                sb.Append("DELETE FROM VisaMaster_Family WHERE emp_code = ? ");
                                mCmd1.CommandText = sb.ToString();
                                mCmd1.Parameters.Clear();
                                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                                mCmd1.Parameters["@emp_code"].Value = emp_code;
                                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                            }

                            // Rows whose RecordStatus is 'DL' are left out, so they are gone from
                            // the master tables after the deletes above. For example, three rows
                            // with one marked 'DL' give two inserts.
                            var visaRows = this.dtVisaMem.Select("RecordStatus<>'DL'");
                            foreach (DataRow datarow in visaRows)
                            {                                
                                sb.Clear();
                                // This test is exact and case-sensitive: only the text "Self" goes
                                // to VisaMaster, and any other value, "self" included, goes to
                                // VisaMaster_Family.
                                if (Convert.ToString(datarow["forMem"]) == "Self")
                                {
                                    sb.Append(" INSERT INTO VisaMaster(emp_code,VisaName,");
                                    sb.Append(" citizenship, IssueDate, ExpDate, Remark, UploadID,");
                                    sb.Append(" WorkPermit, VisaNo,VisaDoc) ");
                                    sb.Append(" values(?,?,?,?,?,?,?,?,?,?) ");
                                }
                                else
                                {
                                    // GetMaxID is called again for each family row, after the
                                    // previous row's insert has run, rather than once for the
                                    // whole loop.
                                    VisaFamSrNo = DbCommon.GetMaxID("VisaMaster_Family", "SrNo", objDB);
                                    sb.Clear();
                                    sb.Append(" INSERT INTO VisaMaster_Family(SrNo,  ");
                                    sb.Append(" emp_code,Mem_Id,VisaName,citizenship,IssueDate,ExpDate, ");
                                    sb.Append(" Remark,UploadID,WorkPermit,VisaNo,VisaDoc) ");
                                    sb.Append(" VALUES(?,?,?,?,?,?,?,?,?,?,?,?)  ");
                                }
                                // Each row rebuilds text and parameters from scratch, because
                                // consecutive rows may alternate between the ten-marker and
                                // twelve-marker statements.
                                mCmd1.CommandText = sb.ToString();
                                mCmd1.Parameters.Clear();
                                if (Convert.ToString(datarow["forMem"]) != "Self")
                                    mCmd1.Parameters.Add("@SrNo", OleDbType.Integer);
                                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                                if (Convert.ToString(datarow["forMem"]) != "Self")
                                    mCmd1.Parameters.Add("@Mem_Id", OleDbType.Integer);
                                mCmd1.Parameters.Add("@VisaName", OleDbType.VarChar);
                                mCmd1.Parameters.Add("@citizenship", OleDbType.VarChar);
                                mCmd1.Parameters.Add("@IssueDate", OleDbType.Date);
                                mCmd1.Parameters["@IssueDate"].IsNullable = true;
                                mCmd1.Parameters.Add("@ExpDate", OleDbType.Date);
                                mCmd1.Parameters["@ExpDate"].IsNullable = true;
                                mCmd1.Parameters.Add("@Remark", OleDbType.VarChar);
                                mCmd1.Parameters.Add("@UploadId", OleDbType.Integer);   
                                mCmd1.Parameters.Add("@WorkPermit", OleDbType.VarChar);
                                mCmd1.Parameters.Add("@VisaNo", OleDbType.VarChar);
                                mCmd1.Parameters.Add("@VisaDoc", OleDbType.VarChar);

                                if (Convert.ToString(datarow["forMem"]) != "Self")
                                    mCmd1.Parameters["@SrNo"].Value = VisaFamSrNo;
                                mCmd1.Parameters["@emp_code"].Value  = emp_code;
                                // Appending "" turns a DBNull cell into an empty string. An empty
                                // or non-numeric Mem_Id then makes Convert.ToInt32 throw, and the
                                // catch returns false.
                                if (Convert.ToString(datarow["forMem"]) != "Self")
                                    mCmd1.Parameters["@Mem_Id"].Value = Convert.ToInt32(datarow["Mem_Id"] + "");
                                mCmd1.Parameters["@VisaName"].Value = Convert.ToString(datarow["VisaName"]);
                                mCmd1.Parameters["@citizenship"].Value = Convert.ToString(datarow["Citizenship"]);

                                // Convert.ToString gives "" for DBNull, so a missing date cell is
                                // stored as NULL; any other text must parse as a date or the
                                // conversion throws.
                                if (Convert.ToString(datarow["IssueDate"]) == "")
                                    mCmd1.Parameters["@IssueDate"].Value = DBNull.Value;
                                else
                                    mCmd1.Parameters["@IssueDate"].Value = Convert.ToDateTime(datarow["IssueDate"] + "");

                                if (Convert.ToString(datarow["ExpDate"]) == "")
                                    mCmd1.Parameters["@ExpDate"].Value = DBNull.Value;
                                else
                                    mCmd1.Parameters["@ExpDate"].Value = Convert.ToDateTime(datarow["ExpDate"] + "");             

                                mCmd1.Parameters["@Remark"].Value = Convert.ToString(datarow["Remark"]);
                                // Rows rebuilt from the table are stored with UploadId 0, not with
                                // the UploadId field.
                                mCmd1.Parameters["@UploadId"].Value = 0;
                                mCmd1.Parameters["@WorkPermit"].Value = Convert.ToString(datarow["WorkPermit"]);
                                mCmd1.Parameters["@VisaNo"].Value = Convert.ToString(datarow["VisaNo"]);
                                mCmd1.Parameters["@VisaDoc"].Value = Convert.ToString(datarow["VisaDoc"]);

                                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                            }

                        }
                    }
                }
                // Also reached when the status is "A" and TempUpdate_RecordStatus is neither blank
                // nor "SV", in which case nothing was written.
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Saves the PF nominee held in the PFN* fields. The request table PFNomineeReq is always
        /// written: by INSERT when AppStatus is "P", and otherwise by UPDATE keyed on mRequestId
        /// and PFNSrNo. When AppStatus is "A", a row is then also inserted into PFNominee.
        /// </summary>
        public bool savePFNomineeReq(ref OleDbCommand mCmd1, int mRequestId)
        {
            try
            {
                sb = new StringBuilder();

                // Only "P" inserts; every other status, "A" included, updates the request row
                // whose SrNo is already in PFNSrNo.
                if (AppStatus == "P")
                {
                    sb.Append("Insert into PFNomineeReq(emp_code, NomineeName,");
                    sb.Append(" NomineeRel, NomineeDate, NomineePer, NomineeBirthDate, NomineeAddress,");
                    sb.Append(" NomineeGuardian, NomineeGuardianAddress, NomineeStayingWith, NomineeType,");
                    sb.Append(" NomSubType, IsMinor, UploadID, ");
                    sb.Append(" NomineeAadhaarNo, ");
                    sb.Append(" RequestId, SrNo) values");
                    // Seventeen markers: fifteen data columns followed by RequestId and SrNo. The
                    // UPDATE uses the same order for its SET list and WHERE keys, so the one
                    // parameter block below fits both statements.
                    sb.Append("(?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?)");

                    // The new serial number is kept in PFNSrNo and bound as @SrNo below.
                    PFNSrNo = DbCommon.GetMaxID("PFNomineeReq", "SrNo", objDB);
                }
                else
                {
                    sb.Append("Update PFNomineeReq set emp_code=?, NomineeName=?,");
                    sb.Append(" NomineeRel=?, NomineeDate=?, NomineePer=?, NomineeBirthDate=?, NomineeAddress=?,");
                    sb.Append(" NomineeGuardian=?, NomineeGuardianAddress=?, NomineeStayingWith=?, NomineeType=?,");
                    sb.Append(" NomSubType=?, IsMinor=?, UploadID=?, NomineeAadhaarNo=? ");
                    sb.Append(" where RequestId=? and SrNo=? ");
                }
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();

                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                mCmd1.Parameters.Add("@NomineeName", OleDbType.VarChar);
                mCmd1.Parameters.Add("@NomineeRel", OleDbType.VarChar);
                // The nominee dates are bound exactly as held, with no step that turns an unset
                // value into NULL.
                mCmd1.Parameters.Add("@NomineeDate", OleDbType.Date);
                mCmd1.Parameters.Add("@NomineePer", OleDbType.Double);
                mCmd1.Parameters.Add("@NomineeBirthDate", OleDbType.Date);
                mCmd1.Parameters.Add("@NomineeAddress", OleDbType.VarChar);
                mCmd1.Parameters.Add("@NomineeGuardian", OleDbType.VarChar);
                mCmd1.Parameters.Add("@NomineeGuardianAddress", OleDbType.VarChar);
                mCmd1.Parameters.Add("@NomineeStayingWith", OleDbType.VarChar);
                mCmd1.Parameters.Add("@NomineeType", OleDbType.VarChar);
                mCmd1.Parameters.Add("@NomSubType", OleDbType.VarChar);
                mCmd1.Parameters.Add("@IsMinor", OleDbType.VarChar);

                mCmd1.Parameters.Add("@UploadId", OleDbType.Integer);
                mCmd1.Parameters.Add("@NomineeAadhaarNo", OleDbType.VarChar);

                mCmd1.Parameters.Add("@RequestId", OleDbType.Integer);
                mCmd1.Parameters.Add("@SrNo", OleDbType.Integer);
                mCmd1.Parameters["@emp_code"].Value = emp_code;
                mCmd1.Parameters["@NomineeName"].Value = PFNName;
                mCmd1.Parameters["@NomineeRel"].Value = PFNRelation;
                mCmd1.Parameters["@NomineeDate"].Value = PFNDate;
                mCmd1.Parameters["@NomineePer"].Value = PFNPer;
                mCmd1.Parameters["@NomineeBirthDate"].Value = PFNDOB;
                mCmd1.Parameters["@NomineeAddress"].Value = PFNAddress;
                mCmd1.Parameters["@NomineeGuardian"].Value = PFNGuardian;
                mCmd1.Parameters["@NomineeGuardianAddress"].Value = PFNGAddress;
                mCmd1.Parameters["@NomineeStayingWith"].Value = PFNStayingWith;
                mCmd1.Parameters["@NomineeType"].Value = PFNType;
                mCmd1.Parameters["@NomSubType"].Value = PFNSubType;
                mCmd1.Parameters["@IsMinor"].Value = PFNIsMinor;

                mCmd1.Parameters["@UploadId"].Value = PFNUploadId;
                mCmd1.Parameters["@NomineeAadhaarNo"].Value = PFNomineeAadhaarNo;
                mCmd1.Parameters["@RequestId"].Value = mRequestId;
                mCmd1.Parameters["@SrNo"].Value = PFNSrNo;
                // This statement runs for every status, so status "A" also updates the request row
                // before the master insert.
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                if (AppStatus == "A")
                {
                    // The builder still holds the request SQL and must be emptied, or the master
                    // INSERT would be appended to it.
                    sb.Remove(0, sb.Length);
                    sb.Append("Insert into PFNominee(SrNo, emp_code, NomineeName,");
                    sb.Append(" NomineeRel, NomineeDate, NomineePer, NomineeBirthDate, NomineeAddress,");
                    sb.Append(" NomineeGuardian, NomineeGuardianAddress, NomineeStayingWith, NomineeType,");
                    sb.Append(" NomSubType, IsMinor, UploadID, NomineeAadhaarNo) values");
                    sb.Append("(?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?)");

                    // PFNSrNo is overwritten with the master table's serial number, so after an
                    // "A" save the field no longer holds the request row's SrNo.
                    PFNSrNo = WebConnection.DbCommon.GetMaxID("PFNominee", "SrNo", objDB);

                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();

                    // SrNo is the first column of this INSERT, so its parameter is added first;
                    // the master table has no RequestId column.
                    mCmd1.Parameters.Add("@SrNo", OleDbType.Integer);
                    mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                    mCmd1.Parameters.Add("@NomineeName", OleDbType.VarChar);
                    mCmd1.Parameters.Add("@NomineeRel", OleDbType.VarChar);
                    mCmd1.Parameters.Add("@NomineeDate", OleDbType.Date);
                    mCmd1.Parameters.Add("@NomineePer", OleDbType.Double);
                    mCmd1.Parameters.Add("@NomineeBirthDate", OleDbType.Date);
                    mCmd1.Parameters.Add("@NomineeAddress", OleDbType.VarChar);
                    mCmd1.Parameters.Add("@NomineeGuardian", OleDbType.VarChar);
                    mCmd1.Parameters.Add("@NomineeGuardianAddress", OleDbType.VarChar);
                    mCmd1.Parameters.Add("@NomineeStayingWith", OleDbType.VarChar);
                    mCmd1.Parameters.Add("@NomineeType", OleDbType.VarChar);
                    mCmd1.Parameters.Add("@NomSubType", OleDbType.VarChar);
                    mCmd1.Parameters.Add("@IsMinor", OleDbType.VarChar);

                    mCmd1.Parameters.Add("@UploadId", OleDbType.Integer);
                    mCmd1.Parameters.Add("@NomineeAadhaarNo", OleDbType.VarChar);
                    mCmd1.Parameters["@SrNo"].Value = PFNSrNo;
                    mCmd1.Parameters["@emp_code"].Value = emp_code;
                    mCmd1.Parameters["@NomineeName"].Value = PFNName;
                    mCmd1.Parameters["@NomineeRel"].Value = PFNRelation;
                    mCmd1.Parameters["@NomineeDate"].Value = PFNDate;
                    mCmd1.Parameters["@NomineePer"].Value = PFNPer;
                    mCmd1.Parameters["@NomineeBirthDate"].Value = PFNDOB;
                    mCmd1.Parameters["@NomineeAddress"].Value = PFNAddress;
                    mCmd1.Parameters["@NomineeGuardian"].Value = PFNGuardian;
                    mCmd1.Parameters["@NomineeGuardianAddress"].Value = PFNGAddress;
                    mCmd1.Parameters["@NomineeStayingWith"].Value = PFNStayingWith;
                    mCmd1.Parameters["@NomineeType"].Value = PFNType;
                    mCmd1.Parameters["@NomSubType"].Value = PFNSubType;
                    mCmd1.Parameters["@IsMinor"].Value = PFNIsMinor;

                    mCmd1.Parameters["@UploadId"].Value = PFNUploadId;
                    mCmd1.Parameters["@NomineeAadhaarNo"].Value = PFNomineeAadhaarNo;
                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                }
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Saves one skill from SkillId, SKLExpYear, SKLCompetency and SKLUploadID. Status "P" adds
        /// a row to EmpSkillReq, and status "A" replaces the employee's EmpSkill row for that
        /// SkillId. Any other status writes nothing and still returns true. The request id bound
        /// comes from the TempUpdateRequestId field.
        /// </summary>
        public bool saveEmpSkillReq(ref OleDbCommand mCmd1, int mRequestId)
        {
            try
            {
                sb = new StringBuilder();

                // The "P" branch only prepares the INSERT; it runs in the shared call at the end.
                if (AppStatus == "P")
                {
                    sb.Remove(0, sb.Length);
                    sb.Append("Insert into EmpSkillReq(emp_code, ExpYear, ");
                    sb.Append(" Competency, UploadID, RequestId, SkillId) values");
                    sb.Append(" (?, ?, ?, ?, ?, ?) ");
                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();

                    mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                    mCmd1.Parameters.Add("@ExpYear", OleDbType.Double);
                    mCmd1.Parameters.Add("@Competency", OleDbType.VarChar);
                    mCmd1.Parameters.Add("@UploadID", OleDbType.Integer);
                    mCmd1.Parameters.Add("@RequestId", OleDbType.Integer);
                    mCmd1.Parameters.Add("@SkillId", OleDbType.Integer);

                    mCmd1.Parameters["@emp_code"].Value = emp_code;
                    mCmd1.Parameters["@ExpYear"].Value = SKLExpYear;
                    mCmd1.Parameters["@Competency"].Value = SKLCompetency;
                    mCmd1.Parameters["@UploadID"].Value = SKLUploadID;
                    mCmd1.Parameters["@RequestId"].Value = TempUpdateRequestId;
                    mCmd1.Parameters["@SkillId"].Value = SkillId;
                }

                // Deleting by emp_code and SkillId first means that repeating the save for the
                // same skill replaces the stored row instead of adding a second one.
                if (AppStatus == "A")
                {
                    sb.Remove(0, sb.Length);
                    sb.Append("Delete from EmpSkill where emp_code=? and SkillId=? ");

                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();

                    mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                    mCmd1.Parameters.Add("@SkillId", OleDbType.Integer);

                    mCmd1.Parameters["@emp_code"].Value = emp_code;
                    mCmd1.Parameters["@SkillId"].Value = SkillId;
                    // The delete runs at once, while the insert prepared next runs in the shared
                    // call at the end, so the delete always comes first.
                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                    sb.Remove(0, sb.Length);
                    sb.Append("Insert into EmpSkill(emp_code, ExpYear, ");
                    sb.Append(" Competency, UploadID, SkillId) values");
                    sb.Append(" (?, ?, ?, ?, ?) ");

                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();

                    mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                    mCmd1.Parameters.Add("@ExpYear", OleDbType.Double);
                    mCmd1.Parameters.Add("@Competency", OleDbType.VarChar);
                    mCmd1.Parameters.Add("@UploadID", OleDbType.Integer);
                    mCmd1.Parameters.Add("@SkillId", OleDbType.Integer);

                    mCmd1.Parameters["@emp_code"].Value = emp_code;
                    mCmd1.Parameters["@ExpYear"].Value = SKLExpYear;
                    mCmd1.Parameters["@Competency"].Value = SKLCompetency;
                    mCmd1.Parameters["@UploadID"].Value = SKLUploadID;
                    mCmd1.Parameters["@SkillId"].Value = SkillId;
                }
                // One execution serves whichever INSERT was prepared above. The test keeps other
                // statuses from executing whatever text mCmd1 already held when it was passed in.
                if (AppStatus == "P" || AppStatus == "A")
                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
    }
}
