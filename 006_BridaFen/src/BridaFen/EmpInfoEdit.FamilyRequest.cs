/*
 * Saves one employee's family-member data in one of two modes chosen by AppStatus. When AppStatus
 * is anything but "A", one member built from this class's fields is inserted into or updated in
 * the FamilyMemReq request table under the given request id. When AppStatus is "A", changes go
 * straight to FamilyMem. Either one new member is added from the fields, or, when
 * TempUpdate_RecordStatus is "SV", every row of dtFamilyMem is inserted, updated or deleted
 * according to its mem_id and RecordStatus. All statements reuse the caller's mCmd1 and run
 * through objDB.ExecTrans, and the shared sb field holds the SQL text.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Text;
using System.Data.OleDb;
using System.Web;
using PelriZa;
using Microsoft.VisualBasic;
using WebConnection;
using System.Linq;
using SpineEssData;
namespace BridaFen
{
    public partial class EmpInfoEdit
    {
        /// <summary>
        /// Returns true when every statement it issued ran without an exception, and false as soon
        /// as one throws; statements that already ran before the throw are not undone by this
        /// method. IsNewReq is set only on the request-table path, true for an insert and false for
        /// an update; on the "A" path it keeps the caller's value.
        /// </summary>
        public bool saveFamilyMemReq(ref OleDbCommand mCmd1, int mRequestId, ref bool IsNewReq)
        {
            try
            {
                sb = new StringBuilder();
                // Request path: the member is only staged in FamilyMemReq and is never written to
                // FamilyMem here.
                if (AppStatus != "A")
                {
                    // A status of "P" with no serial number yet means a new request row. Any other
                    // status, or a nonzero FMSrNo, updates the row keyed by mRequestId and FMSrNo.
                    if (AppStatus == "P" && FMSrNo == 0)
                    {
                        IsNewReq = true;
                        sb.Append("Insert into FamilyMemReq(emp_code,");
                        sb.Append(" MemName, DOB, Relation, Business, age, UploadId,");
                        // RequestId and SrNo are the last two columns here and also the last two
                        // placeholders of the update's WHERE clause, so the single parameter list
                        // below fits both statements.
                        sb.Append(" ContactNo, IsEmergency, f_Gender,RecordStatus ,Aadarno, RequestId, SrNo ) ");
                        sb.Append(" values(?,?,?,?,?,?,?,?,?,?,?,?,?,?) ");
                        // FMSrNo is replaced with the value from DbCommon.GetMaxID on
                        // FamilyMemReq.SrNo before it is bound, so the new row takes that number
                        // and the field keeps it afterwards.
                        FMSrNo = DbCommon.GetMaxID("FamilyMemReq", "SrNo", objDB);
                    }
                    else
                    {
                        IsNewReq = false;
                        sb.Append("Update FamilyMemReq set emp_code=?,");
                        sb.Append(" MemName=?, DOB=?, Relation=?, Business=?, age=?, UploadId=?,");
                        sb.Append(" ContactNo=?, IsEmergency=?, f_Gender=?,RecordStatus=?, Aadarno=? where RequestId=? and SrNo=? ");
                    }
                    mCmd1.CommandText = sb.ToString();
                    // OleDb binds ? placeholders by position, not by name, so these Add calls must
                    // stay in the same order as the placeholders in the text; the names only serve
                    // the lookups below.
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                    mCmd1.Parameters.Add("@MemName", OleDbType.VarChar);
                    mCmd1.Parameters.Add("@DOB", OleDbType.Date); mCmd1.Parameters["@DOB"].IsNullable = true;
                    mCmd1.Parameters.Add("@Relation", OleDbType.VarChar);
                    mCmd1.Parameters.Add("@Business", OleDbType.VarChar);
                    mCmd1.Parameters.Add("@age", OleDbType.Integer);
                    mCmd1.Parameters.Add("@UploadId", OleDbType.Integer);
                    mCmd1.Parameters.Add("@ContactNo", OleDbType.VarChar);
                    mCmd1.Parameters.Add("@IsEmergency", OleDbType.VarChar);
                    mCmd1.Parameters.Add("@f_Gender", OleDbType.VarChar);
                    mCmd1.Parameters.Add("@RecordStatus", OleDbType.VarChar);
                    mCmd1.Parameters.Add("@Aadarno", OleDbType.VarChar);
                    mCmd1.Parameters.Add("@RequestId", OleDbType.Integer);
                    mCmd1.Parameters.Add("@SrNo", OleDbType.Integer);

                    mCmd1.Parameters["@emp_code"].Value = emp_code;
                    mCmd1.Parameters["@MemName"].Value = MemName;
                    // A null DOB is stored as a database NULL, which is why IsNullable was set on
                    // this parameter above.
                    if (DOB == null)
                        mCmd1.Parameters["@DOB"].Value = DBNull.Value;
                    else
                        mCmd1.Parameters["@DOB"].Value = DOB;
                    mCmd1.Parameters["@Relation"].Value = Relation;
                    mCmd1.Parameters["@Business"].Value = Business;
                    mCmd1.Parameters["@age"].Value = age;
                    mCmd1.Parameters["@UploadId"].Value = UploadId;
                    mCmd1.Parameters["@ContactNo"].Value = ContactNo;
                    mCmd1.Parameters["@IsEmergency"].Value = IsEmergency;
                    mCmd1.Parameters["@f_Gender"].Value = f_Gender;
                    // The request's RecordStatus comes from FamilyMem_RecordStatus, not from
                    // TempUpdate_RecordStatus, which only steers the approval path.
                    mCmd1.Parameters["@RecordStatus"].Value = FamilyMem_RecordStatus;
                    mCmd1.Parameters["@Aadarno"].Value = Aadarno;
                    mCmd1.Parameters["@RequestId"].Value = mRequestId;
                    mCmd1.Parameters["@SrNo"].Value = FMSrNo;

                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                }

                // Approval path, exclusive with the block above: writes go to FamilyMem itself,
                // and FamilyMemReq is not touched.
                if (AppStatus == "A")
                {
                    // The ?? "" makes a null status count as blank, which selects the
                    // single-member insert. A value other than blank or "SV" writes nothing and
                    // still returns true.
                    if (Convert.ToString(TempUpdate_RecordStatus ?? "").Trim() == "")
                    {
                        sb.Remove(0, sb.Length);
                        sb.Append("Insert into FamilyMem(SrNo,");
                        sb.Append(" MemName, DOB, Relation, Business, age, UploadId,");
                        sb.Append(" ContactNo, IsEmergency, f_Gender, ServiceFlag,Aadarno, emp_code,mem_id) ");
                        sb.Append(" values(?,?,?,?,?,?,?,?,?,?,?,?,?,?) ");
                        // SrNo is numbered per employee through GetMaxSrNo, while mem_id comes
                        // from DbCommon.GetMaxID over the whole table. GetMaxSrNo receives mCmd1
                        // by ref, so the command text and parameters are set only after it
                        // returns.
                        FMSrNo = GetMaxSrNo(emp_code, "FamilyMem", ref mCmd1);
                        MemId = DbCommon.GetMaxID("FamilyMem", "mem_id", objDB);
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        mCmd1.Parameters.Add("@SrNo", OleDbType.Integer);
                        mCmd1.Parameters.Add("@MemName", OleDbType.VarChar);
                        mCmd1.Parameters.Add("@DOB", OleDbType.Date); mCmd1.Parameters["@DOB"].IsNullable = true;
                        mCmd1.Parameters.Add("@Relation", OleDbType.VarChar);
                        mCmd1.Parameters.Add("@Business", OleDbType.VarChar);
                        mCmd1.Parameters.Add("@age", OleDbType.Integer);
                        mCmd1.Parameters.Add("@UploadId", OleDbType.Integer);
                        mCmd1.Parameters.Add("@ContactNo", OleDbType.VarChar);
                        mCmd1.Parameters.Add("@IsEmergency", OleDbType.VarChar);
                        mCmd1.Parameters.Add("@f_Gender", OleDbType.VarChar);
                        // ServiceFlag is written as 0 for every member added or updated by this
                        // method.
                        mCmd1.Parameters.Add("@ServiceFlag", OleDbType.TinyInt).Value = 0;
                        mCmd1.Parameters.Add("@Aadarno", OleDbType.VarChar);
                        mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                        mCmd1.Parameters.Add("@MemId", OleDbType.Integer);

                        mCmd1.Parameters["@SrNo"].Value = FMSrNo;
                        mCmd1.Parameters["@MemName"].Value = MemName;
                        if (DOB == null)
                            mCmd1.Parameters["@DOB"].Value = DBNull.Value;
                        else
                            mCmd1.Parameters["@DOB"].Value = DOB;
                        mCmd1.Parameters["@Relation"].Value = Relation;
                        mCmd1.Parameters["@Business"].Value = Business;
                        mCmd1.Parameters["@age"].Value = age;
                        mCmd1.Parameters["@UploadId"].Value = UploadId;
                        mCmd1.Parameters["@ContactNo"].Value = ContactNo;
                        mCmd1.Parameters["@IsEmergency"].Value = IsEmergency;
                        mCmd1.Parameters["@f_Gender"].Value = f_Gender;
                        mCmd1.Parameters["@Aadarno"].Value = Aadarno;
                        mCmd1.Parameters["@emp_code"].Value = emp_code;
                        mCmd1.Parameters["@MemId"].Value = MemId;

                        objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                    }
                    else if (TempUpdate_RecordStatus == "SV")
                    {
                        // Bulk path: rows marked DL are skipped in this loop and deleted in the
                        // second one, so all deletes run after every insert and update.
                        if ((dtFamilyMem.Rows.Count > 0))
                        {
                            foreach (DataRow dr in dtFamilyMem.Select("RecordStatus<>'DL'"))
                            {
                                sb.Clear();
                                // Conversion.Val on the value joined with "" turns DBNull or an
                                // empty cell into 0, so a row without a mem_id is treated as new.
                                // For example, mem_id "12" gives 12 and an update, while a null
                                // mem_id gives 0 and an insert.
                                MemId = Convert.ToInt32(Conversion.Val(dr["mem_id"] + ""));
                                if ((MemId > 0))
                                {
                                    sb.Append(" UPDATE FamilyMem SET MemName =?,DOB = ?,Relation = ?,Business = ? ");
                                    sb.Append(" ,age=?,UploadId = ?, ContactNo = ?,IsEmergency = ?,f_Gender = ?,ServiceFlag = ?,Aadarno=?  ");
                                    sb.Append(" WHERE emp_code=? AND Mem_Id = ? ");
                                    mCmd1.CommandText = sb.ToString();
                                    mCmd1.Parameters.Clear();
                                    mCmd1.Parameters.Add("@MemName", OleDbType.VarChar);
                                    mCmd1.Parameters.Add("@DOB", OleDbType.Date); mCmd1.Parameters["@DOB"].IsNullable = true;
                                    mCmd1.Parameters.Add("@Relation", OleDbType.VarChar);
                                    mCmd1.Parameters.Add("@Business", OleDbType.VarChar);
                                    mCmd1.Parameters.Add("@age", OleDbType.Integer);
                                    mCmd1.Parameters.Add("@UploadId", OleDbType.Integer);
                                    mCmd1.Parameters.Add("@ContactNo", OleDbType.VarChar);
                                    mCmd1.Parameters.Add("@IsEmergency", OleDbType.VarChar);
                                    mCmd1.Parameters.Add("@f_Gender", OleDbType.VarChar);
                                    mCmd1.Parameters.Add("@ServiceFlag", OleDbType.TinyInt).Value = 0;
                                    mCmd1.Parameters.Add("@Aadarno", OleDbType.VarChar);
                                    mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                                    mCmd1.Parameters.Add("@Mem_id", OleDbType.Integer);


                                    mCmd1.Parameters["@MemName"].Value = Convert.ToString(dr["MemName"]);
                                    // A DOB cell that is DBNull or whitespace becomes a database
                                    // NULL. Any other value must pass Convert.ToDateTime, or the
                                    // exception ends the whole save with false.
                                    if (Convert.ToString(dr["DOB"]).Trim() == "")
                                        mCmd1.Parameters["@DOB"].Value = DBNull.Value;
                                    else
                                        mCmd1.Parameters["@DOB"].Value = Convert.ToDateTime(dr["DOB"]);
                                    mCmd1.Parameters["@Relation"].Value = Convert.ToString(dr["Relation"]);
                                    mCmd1.Parameters["@Business"].Value = Convert.ToString(dr["Business"]);
                                    // age and UploadId go through Conversion.Val, so blank or
                                    // non-numeric cells are written as 0 instead of throwing.
                                    mCmd1.Parameters["@age"].Value = Convert.ToInt32(Conversion.Val(dr["age"] + ""));
                                    mCmd1.Parameters["@UploadId"].Value = Convert.ToInt32(Conversion.Val(dr["UploadId"] + ""));
                                    mCmd1.Parameters["@ContactNo"].Value = Convert.ToString(dr["ContactNo"]);
                                    mCmd1.Parameters["@IsEmergency"].Value = Convert.ToString(dr["IsEmergency"]);
                                    mCmd1.Parameters["@f_Gender"].Value = Convert.ToString(dr["f_Gender"]);
                                    mCmd1.Parameters["@Aadarno"].Value = Convert.ToString(dr["Aadarno"]);
                                    // The emp_code for the WHERE clause comes from the row itself,
                                    // whereas the insert branches number SrNo from the class's
                                    // emp_code field.
                                    mCmd1.Parameters["@emp_code"].Value = Convert.ToInt32(dr["emp_code"]);
                                    mCmd1.Parameters["@Mem_id"].Value = MemId;
                                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                                }
                                else
                                {
                                    // A fresh SrNo and mem_id are fetched for every new row in the
                                    // loop, each just before that row's insert.
                                    FMSrNo = GetMaxSrNo(emp_code, "FamilyMem", ref mCmd1);
                                    sb.Clear();
                                    sb.Append("Insert into FamilyMem(SrNo,");
                                    sb.Append(" MemName, DOB, Relation, Business, age, UploadId,");
                                    sb.Append(" ContactNo, IsEmergency, f_Gender, ServiceFlag, Aadarno, emp_code,Mem_id) ");
                                    sb.Append(" values(?,?,?,?,?,?,?,?,?,?,?,?,?,?) ");
                                    mCmd1.CommandText = sb.ToString();
                                    mCmd1.Parameters.Clear();
                                    mCmd1.Parameters.Add("@SrNo", OleDbType.Integer);
                                    mCmd1.Parameters.Add("@MemName", OleDbType.VarChar);
                                    mCmd1.Parameters.Add("@DOB", OleDbType.Date); mCmd1.Parameters["@DOB"].IsNullable = true;
                                    mCmd1.Parameters.Add("@Relation", OleDbType.VarChar);
                                    mCmd1.Parameters.Add("@Business", OleDbType.VarChar);
                                    mCmd1.Parameters.Add("@age", OleDbType.Integer);
                                    mCmd1.Parameters.Add("@UploadId", OleDbType.Integer);
                                    mCmd1.Parameters.Add("@ContactNo", OleDbType.VarChar);
                                    mCmd1.Parameters.Add("@IsEmergency", OleDbType.VarChar);
                                    mCmd1.Parameters.Add("@f_Gender", OleDbType.VarChar);
                                    mCmd1.Parameters.Add("@ServiceFlag", OleDbType.TinyInt).Value = 0;
                                    mCmd1.Parameters.Add("@Aadarno", OleDbType.VarChar);
                                    mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                                    mCmd1.Parameters.Add("@Mem_id", OleDbType.Integer);
                                    MemId = DbCommon.GetMaxID("FamilyMem", "mem_id", objDB);
                                    mCmd1.Parameters["@SrNo"].Value = FMSrNo;
                                    mCmd1.Parameters["@MemName"].Value = Convert.ToString(dr["MemName"]);

                                    if (Convert.ToString(dr["DOB"]).Trim() == "")
                                        mCmd1.Parameters["@DOB"].Value = DBNull.Value;
                                    else
                                        mCmd1.Parameters["@DOB"].Value = Convert.ToDateTime(dr["DOB"]);

                                    mCmd1.Parameters["@Relation"].Value = Convert.ToString(dr["Relation"]);
                                    mCmd1.Parameters["@Business"].Value = Convert.ToString(dr["Business"]);
                                    mCmd1.Parameters["@age"].Value = Convert.ToInt32(Conversion.Val(dr["age"] + ""));
                                    mCmd1.Parameters["@UploadId"].Value = Convert.ToInt32(Conversion.Val(dr["UploadId"] + ""));
                                    mCmd1.Parameters["@ContactNo"].Value = Convert.ToString(dr["ContactNo"]);
                                    mCmd1.Parameters["@IsEmergency"].Value = Convert.ToString(dr["IsEmergency"]);
                                    mCmd1.Parameters["@f_Gender"].Value = Convert.ToString(dr["f_Gender"]);
                                    mCmd1.Parameters["@Aadarno"].Value = Convert.ToString(dr["Aadarno"]);
                                    mCmd1.Parameters["@emp_code"].Value = Convert.ToInt32(dr["emp_code"]);
                                    mCmd1.Parameters["@Mem_id"].Value = MemId;
                                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                                }
                            }
                            // The DL rows are matched by emp_code and mem_id from the row. A DL
                            // row whose mem_id is blank converts to 0, so the DELETE targets
                            // Mem_Id 0.
                            foreach (DataRow dr in dtFamilyMem.Select("RecordStatus = 'DL' "))
                            {
                                sb.Clear();
                                sb.Append("DELETE FROM FamilyMem WHERE emp_code=? AND Mem_Id = ? ");
                                mCmd1.CommandText = sb.ToString();
                                mCmd1.Parameters.Clear();
                                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                                mCmd1.Parameters.Add("@Mem_id", OleDbType.Integer);
                                mCmd1.Parameters["@emp_code"].Value = Convert.ToInt32(dr["emp_code"]);
                                mCmd1.Parameters["@Mem_id"].Value = Convert.ToInt32(Conversion.Val(dr["mem_id"] + ""));
                                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception)
            {
                // Any exception, whether from SQL, a conversion or the id helpers, is swallowed
                // and reported only through the false return.
                return false;
            }


        }
    }
}
