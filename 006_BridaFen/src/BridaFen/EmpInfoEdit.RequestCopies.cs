/*
 * Stages an employee's live family-member and visa rows for editing. Each copy method creates a
 * TempUpdateReq header with AppStatus P and RecordStatus NW, adds the current rows tagged OD under
 * that RequestId in one transaction, and returns the id, or 0 on failure. checkPendingRequest
 * deletes every NW request for a menu and employee, with its child rows in one named table, then
 * reports whether a request with a given AppStatus remains. A staged request therefore survives
 * the next check only if UpdateRequestStatus has moved it off NW. The fill methods read one staged
 * row back by SrNo into the class's properties. All methods reuse the shared command mCmd1 and
 * builder sb, clearing the text and parameters before each statement.
 */
using System;
using System.Linq;
using System.Text;
using System.Data.OleDb;
using System.Web;
using WebConnection;
using TorriTix;
using System.Data.Common;

namespace BridaFen
{
    public partial class EmpInfoEdit
    {
        /// <summary>
        /// Loads the FamilyMemReq row with SrNo = mSrNo into mRequestId, FMSrNo, emp_code, MemName,
        /// DOB and the other family properties. If several rows matched, the last one read would
        /// win. With no match the properties keep their previous values. Errors are not thrown:
        /// they are stored in GlobalFunctions.gException, and the method returns with whatever was
        /// assigned before the failure.
        /// </summary>
        public void FillFamilyMemReq(int mSrNo)
        {
            // Declared outside the try so the finally block can close it even when the query or a
            // conversion throws.
            DbDataReader mOledbReader = null;
            try {

                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append(" SELECT RequestId, SrNo, emp_code, MemName, DOB, Relation, ");
                sb.Append(" Business, age, UploadId, ContactNo, IsEmergency, f_Gender, RecordStatus ");
                sb.Append(" ,Aadarno ");
                // OleDb binds placeholders by position, not by name, so the "@SrNo" label on the
                // parameter below is only descriptive.
                sb.Append(" FROM FamilyMemReq WHERE SrNo=? ");
                mCmd1.CommandText = sb.ToString();

                // mCmd1 is shared with every other method, so leftover parameters from an earlier
                // statement must be removed first.
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@SrNo", OleDbType.Integer).Value = mSrNo;

                mOledbReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (mOledbReader != null)
                {
                    if (mOledbReader.HasRows)
                    {
                        while (mOledbReader.Read())
                        {
                            mRequestId = Convert.ToInt32(mOledbReader["RequestId"]);
                            FMSrNo = Convert.ToInt32(mOledbReader["SrNo"]);
                            emp_code = Convert.ToInt32(mOledbReader["emp_code"]);
                            MemName = Convert.ToString(mOledbReader["MemName"]);
                            // Convert.ToString turns DBNull into an empty string, so a null DOB
                            // skips the conversion and DOB keeps whatever it held before.
                            if (Convert.ToString(mOledbReader["DOB"]).Trim() != "")
                            {
                                DOB = Convert.ToDateTime(mOledbReader["DOB"]);
                            }
                            Relation = Convert.ToString(mOledbReader["Relation"]);
                            Business = Convert.ToString(mOledbReader["Business"]);
                            // Val reads the leading number of the text and gives 0 for blank or
                            // non-numeric text, so "42 yrs" becomes 42 and a null age becomes 0
                            // instead of throwing. Convert.ToInt32 then rounds the double Val
                            // returns.
                            age = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(Convert.ToString(mOledbReader["age"])));
                            UploadId = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(mOledbReader["UploadId"]));
                            ContactNo = Convert.ToString(mOledbReader["ContactNo"]);
                            IsEmergency = Convert.ToString(mOledbReader["IsEmergency"]);
                            f_Gender = Convert.ToString(mOledbReader["f_Gender"]);
                            FamilyMem_RecordStatus = Convert.ToString(mOledbReader["RecordStatus"]);
                            Aadarno = Convert.ToString(mOledbReader["Aadarno"]);
                        }
                    }
                }            
            }
            catch (Exception ex) {
                // The exception is swallowed here, so callers must inspect
                // GlobalFunctions.gException to tell a failed load from a row that was not found.
                GlobalFunctions.gException = ex;
            }
            finally
            {
                // The reader can be left open when an exception interrupts the loop, so it is
                // closed here if it is still open.
                if (mOledbReader != null)
                {
                    if (!mOledbReader.IsClosed)
                    {
                        mOledbReader.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Loads the VisaMasterReq row with SrNo = mSrNo into the visa properties, mRequestId and
        /// emp_code. Missing rows, errors and multiple matches are handled as in FillFamilyMemReq.
        /// UploadID goes into the UploadId property that FillFamilyMemReq also writes.
        /// </summary>
        public void FillVisaMasterReq(int mSrNo)
        {
            DbDataReader mOledbReader = null;
            try
            {

                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append(" SELECT RequestId, SrNo, emp_code, VisaName, citizenship, IssueDate, ExpDate, ");
                sb.Append(" Remark, UploadID, WorkPermit, VisaNo, VisaDoc, RecordStatus ");
                sb.Append(" FROM VisaMasterReq WHERE SrNo=? ");
                mCmd1.CommandText = sb.ToString();

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@SrNo", OleDbType.Integer).Value = mSrNo;

                mOledbReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (mOledbReader != null)
                {
                    if (mOledbReader.HasRows)
                    {
                        while (mOledbReader.Read())
                        {
                            mRequestId = Convert.ToInt32(mOledbReader["RequestId"]);
                            VisaMastReqSrNo = Convert.ToInt32(mOledbReader["SrNo"]);
                            emp_code = Convert.ToInt32(mOledbReader["emp_code"]);
                            VisaName = Convert.ToString(mOledbReader["VisaName"]);
                            Citizenship = Convert.ToString(mOledbReader["citizenship"]);
                            // VisaIssueDate and VisaExpDate are non-nullable, so a blank date is
                            // skipped and the property keeps its earlier value rather than
                            // becoming null.
                            if (Convert.ToString(mOledbReader["IssueDate"]).Trim() != "")
                            {
                                VisaIssueDate = Convert.ToDateTime(mOledbReader["IssueDate"]);
                            }
                            if (Convert.ToString(mOledbReader["ExpDate"]).Trim() != "")
                            {
                                VisaExpDate = Convert.ToDateTime(mOledbReader["ExpDate"]);
                            }
                            VisaRemark = Convert.ToString(mOledbReader["Remark"]);
                            UploadId = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(mOledbReader["UploadID"]));
                            WorkPermit = Convert.ToString(mOledbReader["WorkPermit"]);
                            VisaNo = Convert.ToString(mOledbReader["VisaNo"]);
                            VisaDoc = Convert.ToString(mOledbReader["VisaDoc"]);
                            Visa_RecordStatus = Convert.ToString(mOledbReader["RecordStatus"]);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                GlobalFunctions.gException = ex;
            }
            finally
            {
                if (mOledbReader != null)
                {
                    if (!mOledbReader.IsClosed)
                    {
                        mOledbReader.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when, after deleting this employee's NW requests for the menu, some
        /// TempUpdateReq row for the same menu and employee has AppStatus equal to mAppStatus. It
        /// returns false when none does, when tblName is rejected, or when any statement throws.
        /// The deletes run outside a transaction, so a failure after the first delete leaves it
        /// applied.
        /// </summary>
        public Boolean checkPendingRequest(int mEmp_Code, int mMenu_Id, string mAppStatus, string tblName= "FamilyMemreq")
        {
            DbDataReader mOledbReader = null;
            try
            {
                // The table name cannot be a parameter and is concatenated into the SQL, so it
                // must be a plain identifier. "FamilyMemReq" passes, while "dbo.FamilyMemReq" or a
                // name with a space fails and returns false before anything is deleted.
                if (string.IsNullOrEmpty(tblName) || !System.Text.RegularExpressions.Regex.IsMatch(tblName, "^[A-Za-z_][A-Za-z0-9_]*$"))
                {
                    return false;
                }

                Boolean mExists = false;
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                
                //delete record in table if record_status='NW'i.e.,

                //first data in requestid-> as per menu_id and emp_code and recordstatus='NW' then
                sb.Append(" DELETE FROM ");
                // Only the child table named by tblName is cleaned on each call; it defaults to
                // the family request table.
                sb.Append(tblName);
                // Child rows are deleted first because this subquery finds the NW requests through
                // TempUpdateReq. Once the headers are removed, the matching child rows could no
                // longer be located this way.
                sb.Append(" WHERE RequestId IN ( ");
                sb.Append(" SELECT RequestId FROM TempUpdateReq ");
                sb.Append(" WHERE menuid=? AND emp_code=? ");
                sb.Append(" AND RecordStatus='NW' ) ");

                mCmd1.CommandText = sb.ToString();

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@menuid", OleDbType.Integer).Value = mMenu_Id;
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = mEmp_Code;

                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                // The builder is cleared and the parameters re-added because the same command
                // object runs each statement in turn.
                sb.Clear();
                // This removes the NW headers themselves, so requests still at NW from an earlier
                // copy are discarded before the pending check.
                sb.Append(" DELETE FROM TempUpdateReq ");
                sb.Append(" WHERE menuid=? AND emp_code=? ");
                sb.Append(" AND RecordStatus='NW' ");

                mCmd1.CommandText = sb.ToString();

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@menuid", OleDbType.Integer).Value = mMenu_Id;
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = mEmp_Code;

                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                sb.Clear();
                sb.Append(" SELECT RequestId ");
                sb.Append(" FROM TempUpdateReq ");
                sb.Append(" WHERE menuid=? AND emp_code=? ");
                sb.Append(" AND AppStatus=? ");

                mCmd1.CommandText = sb.ToString();

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@menuid", OleDbType.Integer).Value = mMenu_Id;
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = mEmp_Code;
                mCmd1.Parameters.Add("@AppStatus", OleDbType.VarChar).Value = mAppStatus;

                mOledbReader = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (mOledbReader != null)
                {
                    if (mOledbReader.HasRows)
                    {
                        // Only the presence of a matching row matters; the RequestId values are
                        // not read.
                        mExists = true;
                    }
                    // Closed here on the normal path. The IsClosed test in finally prevents a
                    // second close.
                    mOledbReader.Close();
                }
                return mExists;
            }
            catch (Exception ex)
            {
                // A failure reads the same as "nothing pending". Any delete that already ran is
                // not undone.
                return false;
            }
            finally
            {
                if (mOledbReader != null)
                {
                    if (!mOledbReader.IsClosed)
                    {
                        mOledbReader.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Snapshots every FamilyMem row of memp_code into a new request. It inserts a
        /// TempUpdateReq header for menu 123 with AppStatus P and RecordStatus NW, then one
        /// FamilyMemReq row per member with RecordStatus OD, all inside one transaction. It returns
        /// the new RequestId, or 0 when the DataSet is null or anything throws. An employee with no
        /// family rows still gets a committed header with no children.
        /// </summary>
        public int CopyFamilyMemInReq(int memp_code)
        {
            try {
                BraneBex.GetCommand(ref mCmd1);
                System.Data.DataSet objData = null;
                sb = new StringBuilder();
                // Cleared first so that a null DataSet returns 0 rather than the id from a
                // previous call.
                TempUpdateRequestId = 0;

                sb.Append(" SELECT * FROM FamilyMem ");
                sb.Append(" WHERE emp_code=? ");

                mCmd1.CommandText = sb.ToString();

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = memp_code;

                objData = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters); 

                if (objData != null)
                {
                    sb.Clear();
                    sb.Append(" Insert into TempUpdateReq(menuId, ReqDate, emp_code, Remark, AppStatus, ");
                    sb.Append(" ApproveDt, Apr_Emp_code, ApproverRemark,RecordStatus , RequestId ) values ");
                    sb.Append(" (?,?,?,?,?,?,?,?,?,?) ");

                    // The header id comes from DbCommon.GetMaxID before the transaction opens. The
                    // same value is written as RequestId, stamped on every child row and returned.
                    TempUpdateRequestId = DbCommon.GetMaxID("TempUpdateReq", "RequestId", mProvider);

                    mCmd1.Parameters.Clear();
                    // Parameters are added in the same order as the column list because OleDb
                    // matches the ten placeholders by position.
                    mCmd1.Parameters.Add("@menuId", OleDbType.Integer);
                    mCmd1.Parameters.Add("@ReqDate", BraneBex.OleDbDateTime());
                    mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                    mCmd1.Parameters.Add("@Remark", OleDbType.VarChar);
                    mCmd1.Parameters.Add("@AppStatus", OleDbType.VarChar);
                    mCmd1.Parameters.Add("@ApproveDt", BraneBex.OleDbDateTime());
                    mCmd1.Parameters.Add("@Apr_Emp_code", OleDbType.Integer);
                    mCmd1.Parameters.Add("@ApproverRemark", OleDbType.VarChar);
                    mCmd1.Parameters.Add("@RecordStatus", OleDbType.VarChar);
                    mCmd1.Parameters.Add("@RequestId", OleDbType.Integer);

                    mCmd1.Parameters["@menuId"].Value = 123;
                    mCmd1.Parameters["@ReqDate"].Value = GlobalFunctions.getDateTimeNow();
                    mCmd1.Parameters["@emp_code"].Value = memp_code;
                    mCmd1.Parameters["@Remark"].Value = DBNull.Value;
                    mCmd1.Parameters["@AppStatus"].Value = "P";              //P-Pending
                    mCmd1.Parameters["@ApproveDt"].Value = DBNull.Value;
                    mCmd1.Parameters["@Apr_Emp_code"].Value = DBNull.Value;
                    mCmd1.Parameters["@ApproverRemark"].Value = DBNull.Value;
                    mCmd1.Parameters["@RecordStatus"].Value = "NW";         //NW - New Temo_Update_Req
                    mCmd1.Parameters["@RequestId"].Value = TempUpdateRequestId;

                    mCmd1.CommandText = sb.ToString();
                    // The header insert and every child insert go through ExecTrans after
                    // BeginTrans, so CommitTrans or RollbackTrans applies to all of them together.
                    objDB.BeginTrans();
                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                    System.Data.DataTable objDt = objData.Tables[0];
                    if (objDt.Rows.Count > 0)
                    {
                        sb.Clear();
                        sb.Append(" Insert into FamilyMemReq(emp_code,");
                        sb.Append(" MemName, DOB, Relation, Business, age, UploadId,");
                        sb.Append(" ContactNo, IsEmergency, f_Gender ,RecordStatus, RequestId, mem_id,Aadarno, SrNo ) ");
                        sb.Append(" values(?,?,?,?,?,?,?,?,?,?,?,?,?,?,?) ");

                        mCmd1.CommandText = sb.ToString();

                        // The parameter list is built once; the loop below only overwrites the
                        // values for each row.
                        mCmd1.Parameters.Clear();
                        mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                        mCmd1.Parameters.Add("@MemName", OleDbType.VarChar);
                        mCmd1.Parameters.Add("@DOB", OleDbType.Date);
                        mCmd1.Parameters.Add("@Relation", OleDbType.VarChar);
                        mCmd1.Parameters.Add("@Business", OleDbType.VarChar);
                        mCmd1.Parameters.Add("@age", OleDbType.Integer);
                        mCmd1.Parameters.Add("@UploadId", OleDbType.Integer);
                        mCmd1.Parameters.Add("@ContactNo", OleDbType.VarChar);
                        mCmd1.Parameters.Add("@IsEmergency", OleDbType.VarChar);
                        mCmd1.Parameters.Add("@f_Gender", OleDbType.VarChar);
                        mCmd1.Parameters.Add("@RecordStatus", OleDbType.VarChar);
                        mCmd1.Parameters.Add("@RequestId", OleDbType.Integer);
                        mCmd1.Parameters.Add("@MemId", OleDbType.Integer);
                        mCmd1.Parameters.Add("@Aadarno", OleDbType.VarChar);
                        mCmd1.Parameters.Add("@SrNo", OleDbType.Integer);

                        for (int i = 0; i < objDt.Rows.Count; i++)
                        {
                            // A fresh serial is taken for every copied member through objDB. After
                            // the loop FMSrNo holds the serial of the last row inserted.
                            FMSrNo = DbCommon.GetMaxID("FamilyMemReq", "SrNo", objDB);
                            mCmd1.Parameters["@emp_code"].Value = memp_code;
                            mCmd1.Parameters["@MemName"].Value = Convert.ToString(objDt.Rows[i]["MemName"]);
                            // A null DOB reads as "" and is stored as DBNull.Value instead of
                            // failing in Convert.ToDateTime.
                            if (Convert.ToString(objDt.Rows[i]["DOB"]).Trim() != "")
                            {
                                mCmd1.Parameters["@DOB"].Value = Convert.ToDateTime(objDt.Rows[i]["DOB"]);
                            }
                            else
                            {
                                mCmd1.Parameters["@DOB"].Value = DBNull.Value;
                            }
                            mCmd1.Parameters["@Relation"].Value = Convert.ToString(objDt.Rows[i]["Relation"]);
                            mCmd1.Parameters["@Business"].Value = Convert.ToString(objDt.Rows[i]["Business"]);
                            // Val keeps a blank or non-numeric age or UploadId from throwing,
                            // storing 0 instead. For example, a null UploadId becomes 0.
                            mCmd1.Parameters["@age"].Value = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(Convert.ToString(objDt.Rows[i]["age"])));
                            mCmd1.Parameters["@UploadId"].Value = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(Convert.ToString(objDt.Rows[i]["UploadId"])));
                            mCmd1.Parameters["@ContactNo"].Value = Convert.ToString(objDt.Rows[i]["ContactNo"]);
                            mCmd1.Parameters["@IsEmergency"].Value = Convert.ToString(objDt.Rows[i]["IsEmergency"]);
                            mCmd1.Parameters["@f_Gender"].Value = Convert.ToString(objDt.Rows[i]["f_Gender"]);
                            mCmd1.Parameters["@RecordStatus"].Value = "OD";         //OD - Old Family Members
                            mCmd1.Parameters["@RequestId"].Value = TempUpdateRequestId;
                            // The original mem_id is carried over so each staged row still refers
                            // to the member it was copied from.
                            mCmd1.Parameters["@MemId"].Value = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(Convert.ToString(objDt.Rows[i]["mem_id"])));
                            // A blank Aadarno is stored as NULL rather than as an empty string.
                            if (Convert.ToString(objDt.Rows[i]["Aadarno"]).Trim() != "")
                            {
                                mCmd1.Parameters["@Aadarno"].Value = Convert.ToString(objDt.Rows[i]["Aadarno"]);
                            }
                            else
                            {
                                mCmd1.Parameters["@Aadarno"].Value = DBNull.Value;
                            }
                            mCmd1.Parameters["@SrNo"].Value = FMSrNo;

                            objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                        }
                    }       
                     // Commit happens only after every member row is inserted. An exception in any
                     // insert skips it and goes to the rollback below.
                     objDB.CommitTrans(true);
                }
                return TempUpdateRequestId;
            }
            catch (Exception ex) {
                // The caller sees 0 for every failure and cannot tell which step failed.
                objDB.RollbackTrans(true);                
                return 0;
            }
        }


        /// <summary>
        /// Snapshots the employee's own visas and family members' visas into a new request. The
        /// header uses the menuId property, AppStatus P and RecordStatus NW. Own visas go to
        /// VisaMasterReq with new serials, and family visas go to VisaMaster_FamilyReq keeping
        /// their original SrNo and Mem_Id; every copied row is tagged OD. Everything runs in one
        /// transaction, and the method returns the new RequestId or 0.
        /// </summary>
        public int CopyVisaMasterInReq(int memp_code)
        {
            try {
                BraneBex.GetCommand(ref mCmd1);
                System.Data.DataSet objData = null;
                sb = new StringBuilder();
                TempUpdateRequestId = 0;

                // Each row is tagged 'Self' or 'Mem' so the loops below can route it to the right
                // request table. The 'Self' branch pads SrNo and Mem_Id with Null so both halves
                // of the UNION have the same columns.
                sb.Append(" SELECT 'Self' forMem ,emp_code,VisaName,citizenship,IssueDate,ExpDate,Remark,UploadID,WorkPermit,VisaNo,VisaDoc, ");
                sb.Append(" Null SrNo, Null Mem_Id ");
                sb.Append(" FROM VisaMaster ");
                sb.Append(" WHERE emp_code = ? ");
                // UNION, unlike UNION ALL, drops rows that match in every column. Two identical
                // own-visa rows therefore arrive as one and are staged once.
                sb.Append(" UNION ");
                sb.Append(" SELECT 'Mem' forMem,emp_code,VisaName,citizenship,IssueDate,ExpDate,Remark,UploadID,WorkPermit,VisaNo,VisaDoc,SrNo,Mem_Id ");
                sb.Append(" FROM VisaMaster_Family ");
                sb.Append(" WHERE emp_code = ? ");

                mCmd1.CommandText = sb.ToString();

                mCmd1.Parameters.Clear();
                // Both halves of the UNION have a placeholder, so the employee code is bound
                // twice, in positional order.
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = memp_code;
                mCmd1.Parameters.Add("@emp_code1", OleDbType.Integer).Value = memp_code;

                objData = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                if (objData != null)
                {
                    sb.Clear();
                    sb.Append(" Insert into TempUpdateReq(menuId, ReqDate, emp_code, Remark, AppStatus, ");
                    sb.Append(" ApproveDt, Apr_Emp_code, ApproverRemark,RecordStatus , RequestId ) values ");
                    sb.Append(" (?,?,?,?,?,?,?,?,?,?) ");

                    TempUpdateRequestId = DbCommon.GetMaxID("TempUpdateReq", "RequestId", mProvider);

                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@menuId", OleDbType.Integer);
                    mCmd1.Parameters.Add("@ReqDate", BraneBex.OleDbDateTime());
                    mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                    mCmd1.Parameters.Add("@Remark", OleDbType.VarChar);
                    mCmd1.Parameters.Add("@AppStatus", OleDbType.VarChar);
                    mCmd1.Parameters.Add("@ApproveDt", BraneBex.OleDbDateTime());
                    mCmd1.Parameters.Add("@Apr_Emp_code", OleDbType.Integer);
                    mCmd1.Parameters.Add("@ApproverRemark", OleDbType.VarChar);
                    mCmd1.Parameters.Add("@RecordStatus", OleDbType.VarChar);
                    mCmd1.Parameters.Add("@RequestId", OleDbType.Integer);

                    mCmd1.Parameters["@menuId"].Value = menuId;
                    mCmd1.Parameters["@ReqDate"].Value = GlobalFunctions.getDateTimeNow();
                    mCmd1.Parameters["@emp_code"].Value = memp_code;
                    mCmd1.Parameters["@Remark"].Value = DBNull.Value;
                    mCmd1.Parameters["@AppStatus"].Value = "P";              //P-Pending
                    mCmd1.Parameters["@ApproveDt"].Value = DBNull.Value;
                    mCmd1.Parameters["@Apr_Emp_code"].Value = DBNull.Value;
                    mCmd1.Parameters["@ApproverRemark"].Value = DBNull.Value;
                    mCmd1.Parameters["@RecordStatus"].Value = "NW";         //NW - New Temo_Update_Req
                    mCmd1.Parameters["@RequestId"].Value = TempUpdateRequestId;

                    mCmd1.CommandText = sb.ToString();
                    objDB.BeginTrans();
                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                    System.Data.DataTable objDt = objData.Tables[0];
                    if (objDt.Rows.Count > 0)
                    {
                        sb.Clear();
                        sb.Append(" Insert into VisaMasterReq(emp_code,");
                        sb.Append(" VisaName, citizenship, IssueDate, ExpDate, Remark, UploadId,");
                        sb.Append(" WorkPermit, VisaNo,VisaDoc, RecordStatus, RequestId,SrNo ) ");
                        sb.Append(" values(?,?,?,?,?,?,?,?,?,?,?,?,?) ");

                        mCmd1.CommandText = sb.ToString();

                        mCmd1.Parameters.Clear();
                        mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                        mCmd1.Parameters.Add("@VisaName", OleDbType.VarChar);
                        mCmd1.Parameters.Add("@citizenship", OleDbType.VarChar);
                        mCmd1.Parameters.Add("@IssueDate", OleDbType.Date);
                        mCmd1.Parameters.Add("@ExpDate", OleDbType.Date);
                        mCmd1.Parameters.Add("@Remark", OleDbType.VarChar);
                        mCmd1.Parameters.Add("@UploadId", OleDbType.Integer);
                        mCmd1.Parameters.Add("@WorkPermit", OleDbType.VarChar);
                        mCmd1.Parameters.Add("@VisaNo", OleDbType.VarChar);
                        mCmd1.Parameters.Add("@VisaDoc", OleDbType.VarChar);
                        mCmd1.Parameters.Add("@RecordStatus", OleDbType.VarChar);
                        mCmd1.Parameters.Add("@RequestId", OleDbType.Integer);
                        mCmd1.Parameters.Add("@SrNo", OleDbType.Integer);

                        for (int i = 0; i < objDt.Rows.Count; i++)
                        {
                            // First pass: only 'Self' rows are inserted here, because
                            // VisaMasterReq needs its own command text and parameter list.
                            if (Convert.ToString(objDt.Rows[i]["forMem"]) == "Self")
                            {
                                // Own visas get a fresh serial per row. After the loop
                                // VisaMastReqSrNo holds the last one assigned.
                                VisaMastReqSrNo = DbCommon.GetMaxID("VisaMasterReq", "SrNo", objDB);
                                mCmd1.Parameters["@emp_code"].Value = memp_code;
                                mCmd1.Parameters["@VisaName"].Value = Convert.ToString(objDt.Rows[i]["VisaName"]);
                                mCmd1.Parameters["@citizenship"].Value = Convert.ToString(objDt.Rows[i]["citizenship"]);
                                if (Convert.ToString(objDt.Rows[i]["IssueDate"]).Trim() != "")
                                {
                                    mCmd1.Parameters["@IssueDate"].Value = Convert.ToDateTime(objDt.Rows[i]["IssueDate"]);
                                }
                                else
                                {
                                    mCmd1.Parameters["@IssueDate"].Value = DBNull.Value;
                                }
                                if (Convert.ToString(objDt.Rows[i]["ExpDate"]).Trim() != "")
                                {
                                    mCmd1.Parameters["@ExpDate"].Value = Convert.ToDateTime(objDt.Rows[i]["ExpDate"]);
                                }
                                else
                                {
                                    mCmd1.Parameters["@ExpDate"].Value = DBNull.Value;
                                }
                                mCmd1.Parameters["@Remark"].Value = Convert.ToString(objDt.Rows[i]["Remark"]);
                                mCmd1.Parameters["@UploadId"].Value = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(Convert.ToString(objDt.Rows[i]["UploadId"])));
                                mCmd1.Parameters["@WorkPermit"].Value = Convert.ToString(objDt.Rows[i]["WorkPermit"]);
                                mCmd1.Parameters["@VisaNo"].Value = Convert.ToString(objDt.Rows[i]["VisaNo"]);
                                mCmd1.Parameters["@VisaDoc"].Value = Convert.ToString(objDt.Rows[i]["VisaDoc"]);
                                mCmd1.Parameters["@RecordStatus"].Value = "OD";
                                mCmd1.Parameters["@RequestId"].Value = TempUpdateRequestId;
                                mCmd1.Parameters["@SrNo"].Value = VisaMastReqSrNo;

                                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                            }
                        }

                        // Second pass over the same rows with a different insert and parameter
                        // list, this time for family visas only.
                        sb.Clear();
                        sb.Append(" INSERT INTO VisaMaster_FamilyReq (SrNo,emp_code,Mem_Id,VisaName,citizenship,IssueDate, ");
                        sb.Append(" ExpDate,Remark,UploadID,WorkPermit,VisaNo,VisaDoc,RecordStatus,RequestId) ");
                        sb.Append(" VALUES (?,?,?,?,?,?,?,?,?,?,?,?,?,?) ");

                        mCmd1.CommandText = sb.ToString();

                        mCmd1.Parameters.Clear();
                        mCmd1.Parameters.Add("@SrNo", OleDbType.Integer);
                        mCmd1.Parameters.Add("@emp_code", OleDbType.Integer);
                        mCmd1.Parameters.Add("@MemID", OleDbType.Integer);
                        mCmd1.Parameters.Add("@VisaName", OleDbType.VarChar);
                        mCmd1.Parameters.Add("@citizenship", OleDbType.VarChar);
                        mCmd1.Parameters.Add("@IssueDate", OleDbType.Date);
                        mCmd1.Parameters.Add("@ExpDate", OleDbType.Date);
                        mCmd1.Parameters.Add("@Remark", OleDbType.VarChar);
                        mCmd1.Parameters.Add("@UploadId", OleDbType.Integer);
                        mCmd1.Parameters.Add("@WorkPermit", OleDbType.VarChar);
                        mCmd1.Parameters.Add("@VisaNo", OleDbType.VarChar);
                        mCmd1.Parameters.Add("@VisaDoc", OleDbType.VarChar);
                        mCmd1.Parameters.Add("@RecordStatus", OleDbType.VarChar);
                        mCmd1.Parameters.Add("@RequestId", OleDbType.Integer);

                        for (int i = 0; i < objDt.Rows.Count; i++)
                        {
                            if (Convert.ToString(objDt.Rows[i]["forMem"]) == "Mem")
                            {
                                // Family rows keep the SrNo and Mem_Id from VisaMaster_Family
                                // instead of taking new serials. A null in either column makes
                                // Convert.ToInt32 throw, and the whole copy is rolled back.
                                mCmd1.Parameters["@SrNo"].Value = Convert.ToInt32(objDt.Rows[i]["SrNo"]);
                                mCmd1.Parameters["@emp_code"].Value = memp_code;
                                mCmd1.Parameters["@MemID"].Value = Convert.ToInt32(objDt.Rows[i]["Mem_Id"]);
                                mCmd1.Parameters["@VisaName"].Value = Convert.ToString(objDt.Rows[i]["VisaName"]);
                                mCmd1.Parameters["@citizenship"].Value = Convert.ToString(objDt.Rows[i]["citizenship"]);
                                if (Convert.ToString(objDt.Rows[i]["IssueDate"]).Trim() != "")
                                {
                                    mCmd1.Parameters["@IssueDate"].Value = Convert.ToDateTime(objDt.Rows[i]["IssueDate"]);
                                }
                                else
                                {
                                    mCmd1.Parameters["@IssueDate"].Value = DBNull.Value;
                                }
                                if (Convert.ToString(objDt.Rows[i]["ExpDate"]).Trim() != "")
                                {
                                    mCmd1.Parameters["@ExpDate"].Value = Convert.ToDateTime(objDt.Rows[i]["ExpDate"]);
                                }
                                else
                                {
                                    mCmd1.Parameters["@ExpDate"].Value = DBNull.Value;
                                }
                                mCmd1.Parameters["@Remark"].Value = Convert.ToString(objDt.Rows[i]["Remark"]);
                                // As in the own-visa pass, Val turns a blank UploadId into 0.
                                mCmd1.Parameters["@UploadId"].Value = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(Convert.ToString(objDt.Rows[i]["UploadId"])));
                                mCmd1.Parameters["@WorkPermit"].Value = Convert.ToString(objDt.Rows[i]["WorkPermit"]);
                                mCmd1.Parameters["@VisaNo"].Value = Convert.ToString(objDt.Rows[i]["VisaNo"]);
                                mCmd1.Parameters["@VisaDoc"].Value = Convert.ToString(objDt.Rows[i]["VisaDoc"]);
                                mCmd1.Parameters["@RecordStatus"].Value = "OD";
                                mCmd1.Parameters["@RequestId"].Value = TempUpdateRequestId;
                                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                            }
                        }
                    }
                    // Commit covers the header and both passes together. A header is still
                    // committed when the employee has no visas at all.
                    objDB.CommitTrans(true);
                }
                return TempUpdateRequestId;
            }
            catch (Exception ex)
            {
                objDB.RollbackTrans(true);
                // As in CopyFamilyMemInReq, every failure surfaces only as 0.
                return 0;
            }
        }

        /// <summary>
        /// Sets RecordStatus on the TempUpdateReq header with RequestId mReqID. Moving a request
        /// off 'NW' keeps checkPendingRequest from deleting it. Returns true whenever the statement
        /// ran without an exception, including when no row has that id.
        /// </summary>
        public Boolean UpdateRequestStatus(int mReqID, string mRecordStatus)
        {
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();

                sb.Append(" Update TempUpdateReq SET RecordStatus= ? ");
                sb.Append(" WHERE RequestId=? ");

                mCmd1.CommandText = sb.ToString();

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@RecordStatus", OleDbType.VarChar).Value = mRecordStatus;
                mCmd1.Parameters.Add("@RequestId", OleDbType.Integer).Value = mReqID;
   
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

                return true;
            }
            catch (Exception ex)
            {
                // The exception is discarded; false is the only sign that the update failed.
                return false;
            }
        }

    }
}
