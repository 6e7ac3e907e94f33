/*
 * Saves, lists and deletes employee requests to change qualification and previous-employment
 * records, and emails people about those requests. The save methods write to the request tables
 * QualificationReq and Pre_ExpReq through a command the caller passes in. They insert when
 * AppStatus is "P" and update otherwise, and when AppStatus is "A" they also copy the row into the
 * master tables. The get methods only set up a SqlDataSource with a positional query, its
 * parameters, provider and connection string, then hand it to objDB. All of them share the class
 * fields sb, mCmd1 and the record values such as emp_code and Srno, so the caller must set those
 * before a save. EmpinfoEditListHR builds one approval list, optionally joining several request
 * tables with UNION.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Text;
using System.Web.UI.WebControls;
using PelriZa.Interface;
using WebConnection;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using HRUserSetup;
using TorriTix;
using System.Web;
using System.Web.UI;
using System.Net.Mail;


namespace BridaFen
{
    public partial class EmpInfoEdit
    {
        /// <summary>
        /// Writes one qualification row to QualificationReq on the caller's command, and on
        /// approval also to Qualification. Any exception is caught and turned into false rather
        /// than thrown, so the caller must check the return value to know whether either write
        /// happened.
        /// </summary>
        public bool SaveQualificationReq(ref OleDbCommand mCmd1, int mRequestId)
        {
            try
            {
                sb = new StringBuilder();
                // "P" marks a new request, so the row is inserted under a new SrNo. Any other
                // status updates the row keyed by RequestId and SrNo, which means the Srno field
                // must already hold that row's number.
                if (AppStatus == "P")
                {
                    sb.Append("Insert into QualificationReq( Emp_code, Degree, ");
                    sb.Append(" University, Institute, Year, Specification, ");
                    sb.Append(" Grade, UploadId, Location, Duration, ");
                    sb.Append(" UniType, CourseType, RequestId, Srno ) ");
                    sb.Append(" values(?,?,?,?,?,?,?,?,?,?,?,?,?,?) ");

                    Srno = DbCommon.GetMaxID("QualificationReq", "SrNo", objDB);
                }
                else
                {
                    sb.Append(" Update QualificationReq set Emp_code= ?, Degree= ?, ");
                    sb.Append(" University= ?, Institute= ?, Year= ?, Specification= ?, ");
                    sb.Append(" Grade= ?, UploadId= ?, Location= ?, Duration= ?, ");
                    sb.Append(" UniType= ?, CourseType= ? where RequestId=? and SrNo=? ");
                }

                // OleDb binds ? markers by position, not by name, so the Add calls below must
                // follow the column order of whichever statement was built. Both statements end
                // with RequestId and then SrNo: as the last insert values, or as the update's
                // WHERE keys. That is why one parameter list fits both.
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                // The values come from class fields (emp_code, Degree, UploadId and the rest),
                // which the caller fills before this call.
                mCmd1.Parameters.Add("@Emp_code", OleDbType.Integer).Value = emp_code;
                mCmd1.Parameters.Add("@Degree", OleDbType.VarChar).Value = Degree;
                mCmd1.Parameters.Add("@University", OleDbType.VarChar).Value = University;
                mCmd1.Parameters.Add("@Institute", OleDbType.VarChar).Value = Institute;
                mCmd1.Parameters.Add("@Year", OleDbType.VarChar).Value = Year;
                mCmd1.Parameters.Add("@Specification", OleDbType.VarChar).Value = Specification;
                mCmd1.Parameters.Add("@Grade", OleDbType.VarChar).Value = Grade;
                mCmd1.Parameters.Add("@UploadId", OleDbType.Integer).Value = UploadId;
                mCmd1.Parameters.Add("@Location", OleDbType.VarChar).Value = Location;
                mCmd1.Parameters.Add("@Duration", OleDbType.VarChar).Value = Duration;
                // A zero UniType or CourseType is stored as NULL in the request row rather than as
                // 0.
                if (UniType != 0)
                {
                    mCmd1.Parameters.Add("@UniType", OleDbType.Integer).Value = UniType;
                }
                else
                {
                    mCmd1.Parameters.Add("@UniType", OleDbType.Integer).Value = DBNull.Value;
                }
                if (CourseType != 0)
                {
                    mCmd1.Parameters.Add("@CourseType", OleDbType.Integer).Value = CourseType;
                }
                else
                {
                    mCmd1.Parameters.Add("@UniType", OleDbType.Integer).Value = DBNull.Value;
                }
                mCmd1.Parameters.Add("@RequestId", OleDbType.Integer).Value = mRequestId;
                mCmd1.Parameters.Add("@Srno", OleDbType.Integer).Value = Srno;

                // The request row is written first. The master copy below runs only if this call
                // returns without throwing; otherwise the catch returns false.
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                // On approval ("A") the same values go into the Qualification master table under a
                // new SrNo. The Srno field is overwritten, so after the call it holds the master
                // row's number, not the request row's.
                if (AppStatus == "A")
                {
                    // Emptying the builder keeps the master insert from being appended to the
                    // request statement that is still in sb.
                    sb.Remove(0, sb.Length);
                    sb.Append(" Insert into Qualification( ");
                    sb.Append(" Srno, Degree, University, Institute");
                    sb.Append(", Year, Specification, Grade, UploadId");
                    sb.Append(", Location, Duration, UniType, CourseType, Emp_code ) ");
                    sb.Append(" values ( ");
                    sb.Append(" ?, ?, ?, ? ");
                    sb.Append(" , ?, ?, ?, ? ");
                    sb.Append(" , ?, ?, ?, ?, ? ) ");

                    Srno = DbCommon.GetMaxID("Qualification", "SrNo", objDB);

                    // The parameters are cleared and added again because the master insert lists
                    // its columns in a different order: it starts with Srno and ends with
                    // Emp_code.
                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@Srno", OleDbType.Integer).Value = Srno;
                    mCmd1.Parameters.Add("@Degree", OleDbType.VarChar).Value = Degree;
                    mCmd1.Parameters.Add("@University", OleDbType.VarChar).Value = University;
                    mCmd1.Parameters.Add("@Institute", OleDbType.VarChar).Value = Institute;
                    mCmd1.Parameters.Add("@Year", OleDbType.VarChar).Value = Year;
                    mCmd1.Parameters.Add("@Specification", OleDbType.VarChar).Value = Specification;
                    mCmd1.Parameters.Add("@Grade", OleDbType.VarChar).Value = Grade;
                    mCmd1.Parameters.Add("@UploadId", OleDbType.Integer).Value = UploadId;
                    mCmd1.Parameters.Add("@Location", OleDbType.VarChar).Value = Location;
                    mCmd1.Parameters.Add("@Duration", OleDbType.VarChar).Value = Duration;
                    mCmd1.Parameters.Add("@UniType", OleDbType.Integer).Value = UniType;
                    mCmd1.Parameters.Add("@CourseType", OleDbType.Integer).Value = CourseType;
                    mCmd1.Parameters.Add("@Emp_code", OleDbType.Integer).Value = emp_code;

                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                }
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Sets up a data source over the qualification rows of one request, ordered by Year. The
        /// request id arrives as a string and is declared Int32, so the data source converts it
        /// when it evaluates its parameters.
        /// </summary>
        public void getQualificationReq(ref SqlDataSource mSqlDataSource1, string mRequestId)
        {
            try
            {
                BraneBex.GetCommand(ref mCmd1);

                sb = new StringBuilder();
                sb.Append(" SELECT  RequestId, Srno, Emp_code, Degree,");
                sb.Append(" University, Institute, Year, Specification, Grade, ");
                sb.Append(" UploadId, Location, Duration, UniType, CourseType  ");
                sb.Append(" FROM QualificationReq where RequestId=? ");
                sb.Append(" Order by Year ");

                mSqlDataSource1.SelectCommand = sb.ToString();
                mSqlDataSource1.SelectParameters.Clear();
                mSqlDataSource1.SelectParameters.Add("@RequestId", DbType.Int32, mRequestId);
                // The provider name comes from objDB and the connection string from mProvider, so
                // the grid reads from the same database the save methods write to.
                mSqlDataSource1.ProviderName = objDB.ProviderName;
                mSqlDataSource1.ConnectionString = mProvider;
                objDB.GetSqlDataSource(ref mSqlDataSource1);
            }
            catch (Exception ex)
            {
                // Failures are not rethrown. The exception is stored in
                // GlobalFunctions.gException, and the data source keeps whatever settings were
                // applied before the failure.
                TorriTix.GlobalFunctions.gException = ex;
            }
        }

        /// <summary>
        /// Lists one employee's qualification requests whose RequestId has a TempUpdateReq row with
        /// the given menu id and approval status, for example the pending ("P") requests of one
        /// menu.
        /// </summary>
        public void getGridqualificationReq(ref SqlDataSource mSqlDataSource1, string mEmp_Code, string mMenu_Id, string mAppStatus)
        {
            try
            {
                BraneBex.GetCommand(ref mCmd1);

                sb = new StringBuilder();
                sb.Append(" SELECT RequestId, Emp_code, Srno, Degree ");
                sb.Append(" , University, Institute, Year, Specification ");
                sb.Append(" , Grade, UploadId, Location, Duration, UniType ");
                sb.Append(" , CourseType  FROM QualificationReq where Emp_code=? ");
                // Because of this subquery, QualificationReq rows with no matching TempUpdateReq
                // entry never appear in the list.
                sb.Append(" and RequestId in (SELECT RequestId FROM TempUpdateReq WHERE menuid=? AND AppStatus=?) ");

                mSqlDataSource1.SelectCommand = sb.ToString();
                mSqlDataSource1.SelectParameters.Clear();
                // Parameters are added in the order of the ? markers: Emp_code, then menuid, then
                // AppStatus.
                mSqlDataSource1.SelectParameters.Add("@Emp_code", DbType.Int32, mEmp_Code);
                mSqlDataSource1.SelectParameters.Add("@menuid", DbType.Int32, mMenu_Id);
                mSqlDataSource1.SelectParameters.Add("@AppStatus", DbType.String, mAppStatus);
                mSqlDataSource1.ProviderName = objDB.ProviderName;
                mSqlDataSource1.ConnectionString = mProvider;
                objDB.GetSqlDataSource(ref mSqlDataSource1);
            }
            catch (Exception ex)
            {
                TorriTix.GlobalFunctions.gException = ex;
            }
        }

        /// <summary>
        /// Deletes request rows by SrNo from a comma-separated list, for example "3,'7',x" deletes
        /// SrNo 3 and 7 and skips x.
        /// </summary>
        public void DeleteQualificationReq(String ids)
        {
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append("Delete from QualificationReq where SrNo in (");
                // ToIdList reduces the input to integers before it enters the SQL text. If nothing
                // parses, the list is empty and the statement ends in "in ()". Any error from the
                // call is stored in gException.
                sb.Append(ToIdList(ids));
                sb.Append(")");
                mCmd1.CommandText = sb.ToString();
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
            }
            catch (Exception ex)
            {
                TorriTix.GlobalFunctions.gException = ex;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Saves one previous-employment row to Pre_ExpReq on the caller's command. On approval it
        /// also copies the row into pre_exp and sets ServiceFlag to 0 for the employee. Any
        /// exception is caught and turned into false.
        /// </summary>
        public bool SavePrev_ExpReq(ref OleDbCommand mCmd1, int mRequestId)
        {
            try
            {
                sb = new StringBuilder();
                // As with qualifications, "P" inserts under a new trans_no and any other status
                // updates by RequestId and trans_no. Both statements end with those two parameters
                // in that order.
                if (AppStatus == "P")
                {
                    sb.Append(" Insert into Pre_ExpReq( ");
                    sb.Append(" emp_code, co_name, co_add1");
                    sb.Append(", co_add2, co_add3, join_dt, left_dt");
                    sb.Append(", sal_annual, desig, UploadID, AttachDoc, RequestId, trans_no ) ");
                    sb.Append(" values ( ");
                    sb.Append("?, ?, ?, ?");
                    sb.Append(", ?, ?, ?, ?");
                    sb.Append(", ?, ?, ?, ?, ? ) ");

                    trans_no = DbCommon.GetMaxID("Pre_ExpReq", "trans_no", objDB);
                }
                else
                {
                    sb.Append(" Update Pre_ExpReq Set  ");
                    sb.Append(" emp_code = ?, co_name = ?, co_add1 = ?");
                    sb.Append(", co_add2 = ?, co_add3 = ?, join_dt = ?, left_dt = ?");
                    sb.Append(", sal_annual = ?, desig = ?, UploadID = ?, AttachDoc = ? Where RequestId = ?  ");
                    sb.Append(" and trans_no = ? ");
                }

                mCmd1.CommandText = sb.ToString();

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = emp_code;
                mCmd1.Parameters.Add("@co_name", OleDbType.VarChar).Value = co_name;
                mCmd1.Parameters.Add("@co_add1", OleDbType.VarChar).Value = co_add1;
                mCmd1.Parameters.Add("@co_add2", OleDbType.VarChar).Value = co_add2;
                mCmd1.Parameters.Add("@co_add3", OleDbType.VarChar).Value = co_add3;
                // join_dt and left_dt are sent as OleDb DBDate values and sal_annual as Decimal,
                // matching the date and amount columns they fill.
                mCmd1.Parameters.Add("@join_dt", OleDbType.DBDate).Value = join_dt;
                mCmd1.Parameters.Add("@left_dt", OleDbType.DBDate).Value = left_dt;
                mCmd1.Parameters.Add("@sal_annual", OleDbType.Decimal).Value = sal_annual;
                mCmd1.Parameters.Add("@desig", OleDbType.VarChar).Value = desig;
                mCmd1.Parameters.Add("@UploadID", OleDbType.Integer).Value = UploadId;
                // An empty or all-whitespace AttachDoc is stored as "". Otherwise every
                // "$transno$" in it is replaced by the current trans_no, so "doc_$transno$.pdf"
                // with trans_no 12 becomes "doc_12.pdf". The result is written back to the
                // AttachDoc field, so a later save no longer finds the placeholder.
                if (Convert.ToString(AttachDoc ?? "").Trim() == string.Empty)
                {
                    mCmd1.Parameters.Add("@AttachDoc", OleDbType.VarChar).Value = "";
                }
                else
                {
                    AttachDoc = AttachDoc.Replace("$transno$", Convert.ToString(trans_no));
                    mCmd1.Parameters.Add("@AttachDoc", OleDbType.VarChar).Value = AttachDoc;
                }
                mCmd1.Parameters.Add("@RequestId", OleDbType.Integer).Value = mRequestId;
                mCmd1.Parameters.Add("@trans_no", OleDbType.Integer).Value = trans_no;

                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                // On approval the data is copied into pre_exp under its own trans_no, which
                // overwrites the trans_no field. AttachDoc is not among the master columns.
                if (AppStatus == "A")
                {
                    sb.Remove(0, sb.Length);
                    sb.Append(" Insert into pre_exp( ");
                    sb.Append("emp_code, co_name, co_add1, co_add2");
                    sb.Append(", co_add3, join_dt, left_dt, sal_annual");
                    sb.Append(", desig, UploadID, trans_no ) ");
                    sb.Append(" values ( ");
                    sb.Append("?, ?, ?, ?");
                    sb.Append(", ?, ?, ?, ?");
                    sb.Append(", ?, ?, ? ) ");

                    // This new number is used only for the pre_exp row. The request row keeps the
                    // trans_no it was saved with above.
                    trans_no = DbCommon.GetMaxID("pre_exp", "trans_no", objDB);

                    mCmd1.CommandText = sb.ToString();

                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = emp_code;
                    mCmd1.Parameters.Add("@co_name", OleDbType.VarChar).Value = co_name;
                    mCmd1.Parameters.Add("@co_add1", OleDbType.VarChar).Value = co_add1;
                    mCmd1.Parameters.Add("@co_add2", OleDbType.VarChar).Value = co_add2;
                    mCmd1.Parameters.Add("@co_add3", OleDbType.VarChar).Value = co_add3;
                    mCmd1.Parameters.Add("@join_dt", OleDbType.DBDate).Value = join_dt;
                    mCmd1.Parameters.Add("@left_dt", OleDbType.DBDate).Value = left_dt;
                    mCmd1.Parameters.Add("@sal_annual", OleDbType.Decimal).Value = sal_annual;
                    mCmd1.Parameters.Add("@desig", OleDbType.VarChar).Value = desig;
                    mCmd1.Parameters.Add("@UploadID", OleDbType.Integer).Value = UploadId;
                    mCmd1.Parameters.Add("@trans_no", OleDbType.Integer).Value = trans_no;

                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                    // After the master insert, ServiceFlag is reset to 0 for the employee in both
                    // EmpUserLogin and PersonalDetail. Each reset is its own ExecTrans call on the
                    // same command, so an exception in either one makes the method return false
                    // after the earlier writes have already run.
                    sb.Clear();
                    sb.Append(" update EmpUserLogin set ServiceFlag=0 where emp_code= ? ");

                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = emp_code;
                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                    sb.Clear();
                    sb.Append(" update PersonalDetail set ServiceFlag=0  where emp_code= ? ");

                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = emp_code;
                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                }
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Selects every Pre_ExpReq column for one request id. getGridPrev_ExpReq builds the same
        /// query with the same single parameter.
        /// </summary>
        public void getPrev_ExpReq(ref SqlDataSource mSqlDataSource1, string mRequestId)
        {
            try
            {
                BraneBex.GetCommand(ref mCmd1);

                sb = new StringBuilder();
                sb.Append(" SELECT RequestId, trans_no, emp_code, co_name, ");
                sb.Append(" co_add1, co_add2, co_add3, join_dt, left_dt, ");
                sb.Append(" sal_annual, desig, UploadID, AttachDoc FROM Pre_ExpReq ");
                sb.Append(" where RequestId = ? ");

                mSqlDataSource1.SelectCommand = sb.ToString();
                mSqlDataSource1.SelectParameters.Clear();
                mSqlDataSource1.SelectParameters.Add("@RequestId", DbType.Int32, mRequestId);
                mSqlDataSource1.ProviderName = objDB.ProviderName;
                mSqlDataSource1.ConnectionString = mProvider;
                objDB.GetSqlDataSource(ref mSqlDataSource1);
            }
            catch (Exception ex)
            {
                TorriTix.GlobalFunctions.gException = ex;
            }
        }
        /// <summary>
        /// Reads one employee's approved previous-employment rows from the master table pre_exp.
        /// These rows have no request columns.
        /// </summary>
        public void getPrev_Exp(ref SqlDataSource mSqlDataSource1, string mEmp_Code)
        {
            try
            {
                BraneBex.GetCommand(ref mCmd1);

                sb = new StringBuilder();
                sb.Append(" select co_name,co_add1,co_add2,co_add3,join_dt,left_dt,desig,sal_annual  ");
                sb.Append("from pre_exp where emp_code=? ");

                mSqlDataSource1.SelectCommand = sb.ToString();
                mSqlDataSource1.SelectParameters.Clear();
                mSqlDataSource1.SelectParameters.Add("@emp_code", DbType.Int32, mEmp_Code);
                mSqlDataSource1.ProviderName = objDB.ProviderName;
                mSqlDataSource1.ConnectionString = mProvider;
                objDB.GetSqlDataSource(ref mSqlDataSource1);
            }
            catch (Exception ex)
            {
                TorriTix.GlobalFunctions.gException = ex;
            }
        }

        public void getGridPrev_ExpReq(ref SqlDataSource mSqlDataSource1, string mRequestId)
        {
            try
            {
                BraneBex.GetCommand(ref mCmd1);

                sb = new StringBuilder();
                sb.Append(" SELECT RequestId, trans_no, emp_code, co_name, ");
                sb.Append(" co_add1, co_add2, co_add3, join_dt, left_dt, ");
                sb.Append(" sal_annual, desig, UploadID, AttachDoc FROM Pre_ExpReq ");
                sb.Append(" where RequestId = ? ");

                mSqlDataSource1.SelectCommand = sb.ToString();
                mSqlDataSource1.SelectParameters.Clear();
                mSqlDataSource1.SelectParameters.Add("@RequestId", DbType.Int32, mRequestId);
                mSqlDataSource1.ProviderName = objDB.ProviderName;
                mSqlDataSource1.ConnectionString = mProvider;
                objDB.GetSqlDataSource(ref mSqlDataSource1);
            }
            catch (Exception ex)
            {
                TorriTix.GlobalFunctions.gException = ex;
            }
        }

        /// <summary>
        /// Deletes Pre_ExpReq rows by trans_no, filtering the list through ToIdList in the same way
        /// as DeleteQualificationReq.
        /// </summary>
        public void DeletePre_ExpReq(String ids)
        {
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append("Delete from Pre_ExpReq where trans_no in (");
                sb.Append(ToIdList(ids));
                sb.Append(")");
                mCmd1.CommandText = sb.ToString();
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
            }
            catch (Exception ex)
            {
                TorriTix.GlobalFunctions.gException = ex;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Selects the attachment column and the row keys for one request. A non-empty transId
        /// narrows the result to those trans_no values; an empty transId returns every row of the
        /// request.
        /// </summary>
        public void getPrevExpFileData(ref SqlDataSource mSqlDataSource1, string mRequestId,string transId)
        {
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append(" SELECT RequestId, trans_no, emp_code, AttachDoc FROM Pre_ExpReq ");
                sb.Append(" where RequestId = ? ");
                if (transId != "")
                {
                    // Only integers parsed by ToIdList reach the SQL text here. The request id
                    // itself stays a bound parameter.
                    sb.Append(" and trans_no in (" + ToIdList(transId) + ") ");
                }
                mSqlDataSource1.SelectCommand = sb.ToString();
                mSqlDataSource1.SelectParameters.Clear();
                mSqlDataSource1.SelectParameters.Add("@RequestId", DbType.Int32, mRequestId);
                mSqlDataSource1.ProviderName = objDB.ProviderName;
                mSqlDataSource1.ConnectionString = mProvider;
                objDB.GetSqlDataSource(ref mSqlDataSource1);
            }
            catch (Exception ex)
            {
                TorriTix.GlobalFunctions.gException = ex;
            }
        }

        /// <summary>
        /// Keeps only the whole numbers of a comma separated id list.
        /// </summary>
        private static string ToIdList(string ids)
        {
            List<string> idList = new List<string>();
            foreach (string id in (ids ?? "").Split(','))
            {
                int value;
                // Each piece is trimmed of spaces and then of single quotes, so " '5' " yields 5.
                // int.TryParse accepts a leading sign, so "-2" is kept. The value is written out
                // again, which turns "007" into "7".
                if (int.TryParse(id.Trim().Trim('\''), out value))
                {
                    idList.Add(value.ToString());
                }
            }
            // Null input, or input in which nothing parses, gives an empty string.
            return string.Join(",", idList);
        }


        /// <summary>
        /// Emails people about an employee's change request. For a new request ("P") it mails each
        /// eligible checker or approver; for an approval or rejection ("A" or "R") it mails the
        /// employee. Any other status, or IsCOC being true, sends nothing.
        /// </summary>
        public void SendEmailForEmpDetailsUpdate(int pEmpCode, string pRequestedModule, string pAppStatus)
        {
            // pAppStatus = 'P', 'A', 'R'

            if (!IsCOC)
            {
                /* Request Saved */
                if (pAppStatus == "P")
                {
                    EmpInfo objEmpInfo = new EmpInfo(mProvider);
                    WebSetUp objWebSetUp = new WebSetUp(mProvider);
                    // This call fills the notification settings. Mails about new requests go out
                    // only when EditReqEmail is "Y".
                    objWebSetUp.ReturnNotificationSetup();

                    String ActivationMail = objWebSetUp.EditReqEmail;

                    if (ActivationMail == "Y")
                    {
                        /// Find Checkers & Approvers based on Role Assigned for PMS ( Role Code = 18 )
                        /// Performance Review Role code = 3
                        DataSet objGetUserEmailList = objEmpInfo.RoleBasedEmpListForPMS("18,3", pEmpCode, false);
                        //Filter Data based on MyTeam/MyDept Availability
                        List<int> modulesList = new List<int>();
                        // GetPageRestrictBasedEmpList keeps role members whose personalised
                        // MenuIds include mnuPersonalDetails, and also keeps members with no
                        // personalised menus at all.
                        modulesList.Add(mnuPersonalDetails);
                        objGetUserEmailList = objEmpInfo.GetPageRestrictBasedEmpList(objGetUserEmailList, modulesList);

                        /// Body Start
                        objEmpInfo = new EmpInfo(mProvider);
                        // A fresh EmpInfo is loaded with the requester's details. Its EmailAdd
                        // becomes the sender, and its name and code fill the body line
                        // "<name>-[<code>] has made request for Change in <module>."
                        objEmpInfo.CallFill_EmpInfo(pEmpCode);

                        BodyMsg = GlobalFunctions.GetEmailTemplate("New Request for Change in " + pRequestedModule, objEmpInfo.EmpName + "-[" + objEmpInfo.EmpTCode + "]", " has made request for Change in " + pRequestedModule + ".", "", "", "", ECompany_Name,"");
                        /// Body End

                        if (objGetUserEmailList != null)
                        {
                            if (objGetUserEmailList.Tables.Count > 0)
                            {
                                if (objGetUserEmailList.Tables[0].Rows.Count > 0)
                                {
                                    for (int i = 0; i < objGetUserEmailList.Tables[0].Rows.Count; i++)
                                    {
                                        // Only rows whose SendMail column is "Y" get the mail. A
                                        // failed send to one recipient is swallowed, so the loop
                                        // goes on to the next one.
                                        if (Convert.ToString(objGetUserEmailList.Tables[0].Rows[i]["SendMail"]) == "Y")
                                        {
                                            try
                                            {
                                                GlobalFunctions.SendEMail(objEmpInfo.EmailAdd, Convert.ToString(objGetUserEmailList.Tables[0].Rows[i]["Email"]), "New Request for Change in " + pRequestedModule + " ", BodyMsg, true);
                                            }
                                            catch (Exception)
                                            {
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                /* Request Approved or Rejected */
                else if (pAppStatus == "A" || pAppStatus == "R")
                {
                    // The wording "Approved" or "Rejected" follows pAppStatus. The sender is the
                    // admin address from PayslipUserSetUp, which stays "" when that setup has
                    // none.
                    string AdminEmailAdd = "";
                    string AppRejStatus = "";

                    if (pAppStatus == "A")
                    {
                        AppRejStatus = "Approved";
                    }
                    else if (pAppStatus == "R")
                    {
                        AppRejStatus = "Rejected";
                    }

                    EmpInfo objEmpInfo = new EmpInfo(mProvider);
                    PayslipUserSetUp objPayslipUserSetUp = new PayslipUserSetUp(mProvider);
                    objPayslipUserSetUp.GetOtherWebUserSetup();

                    if (objPayslipUserSetUp.AdminEmailAdd != "")
                    {
                        AdminEmailAdd = objPayslipUserSetUp.AdminEmailAdd;
                    }

                    /// Body Start
                    objEmpInfo.CallFill_EmpInfo(pEmpCode);

                    // The body also carries MailUrl from the same setup, and the mail goes to the
                    // requester's own EmailAdd. Unlike the "P" branch, a send failure here is not
                    // caught inside this method.
                    BodyMsg = GlobalFunctions.GetEmailTemplate("Request for Change in " + pRequestedModule + " ", "", "Your Request for Change in " + pRequestedModule + " has been " + AppRejStatus + ".", objPayslipUserSetUp.MailUrl, "", "", ECompany_Name,"");
                    /// Body End
                    GlobalFunctions.SendEMail(AdminEmailAdd, objEmpInfo.EmailAdd, "Request for Change in " + pRequestedModule + " ", BodyMsg, true);
                }
            }
        }

        #region EmpInfoEdit Approval
        /// <summary>
        /// Builds the HR list of change requests. moduleID 1 selects contact-detail requests; 2 and
        /// the passport or driving-licence values select personal-detail requests; 17 selects
        /// flag-setting requests; 0 joins all three with UNION. Every branch must return the same
        /// columns in the same order, from ReqId through Module, ModuleID, ForMem and Mem_Id to
        /// br_code and dept, so a column added to one branch must be added to all of them.
        /// </summary>
        public void EmpinfoEditListHR(ref SqlDataSource SqlDataSource1, int moduleID, int pEmpcode = 0)
        {
            DataSet mDataSet = new DataSet();
            sb1 = new StringBuilder();
            try
            {
                BraneBex.GetCommand(ref mCmd1);

                //employee master
                if (moduleID == 1 || moduleID == 0) //module id = 1 for employee master        //0 : for All Menu
                {
                    sb1.Append(" SELECT EmpInfoReq.ReqId,EmpInfoReq.emp_code,EmpInfoReq.ApproverCode,empinfo.emp_name,");
                    sb1.Append(" empinfo.emp_t_code, EmpInfoReq.ReqDate, EmpInfoReq.ReqTime,");
                    sb1.Append(" EmpInfoReq.ApproveFlag, EmpInfoReq.ApproveDate, EmpInfoReq.ApproveTime,");
                    sb1.Append(" ApproverInfo.emp_name as Approver,ApproverRemark ,'Contact Details' AS Module,");
                    // The enum's integer value is written into the SQL as a literal, so every row
                    // of this branch carries its module number.
                    sb1.Append((int)EmpInfoEdit.EmpMasterType.EmployeeMaster);//1 indicates for Employee Module
                    sb1.Append(" AS ModuleID ");
                    // The empty ForMem and Mem_Id values fill the slots that the personal-detail
                    // branch takes from real columns, which keeps the UNION's column count equal.
                    sb1.Append(" ,'' ForMem,'' Mem_Id ");
                    sb1.Append(" ,empinfo.br_code,empinfo.dept ");
                    sb1.Append(" FROM (empinfo INNER JOIN EmpInfoReq");
                    sb1.Append(" ON empinfo.emp_code = EmpInfoReq.emp_code) LEFT JOIN empinfo ApproverInfo");
                    sb1.Append(" ON EmpInfoReq.ApproverCode = ApproverInfo.emp_code Where 1=1 ");
                    // pEmpcode is an int, so appending it adds only digits. A value of 0 or less
                    // lists requests for every employee.
                    if (pEmpcode > 0)
                    {
                        sb1.Append(" and EmpInfoReq.emp_code= ");
                        sb1.Append(pEmpcode);
                    }

                    // The RestrictALL and AllowALL conditions are added only when both session
                    // values are set. Their text is inserted into the WHERE clause as is.
                    if (HttpContext.Current.Session["RestrictALL"] != null && HttpContext.Current.Session["AllowALL"] != null)
                    {
                        sb1.Append(" And ");
                        sb1.Append(Convert.ToString(HttpContext.Current.Session["RestrictALL"]));
                        sb1.Append(" And ");
                        sb1.Append(Convert.ToString(HttpContext.Current.Session["AllowALL"]));
                    }

                    sb1.Append(GlobalFunctions.SetEmpCheckerFilter("empinfo"));

                    // Only a single-module query gets its own ORDER BY. With moduleID 0 the branch
                    // ends in UNION instead, and a single ORDER BY at the very end sorts the
                    // combined result.
                    if (moduleID == Convert.ToInt32(EmpMasterType.EmployeeMaster))
                    {
                        sb1.Append(" Order by EmpInfoReq.ReqDate, EmpInfoReq.ReqTime ");
                    }
                    else if (moduleID == 0)
                    {
                        sb1.Append(" UNION ");
                    }
                }

                //personal detail
                if (moduleID == 2/*Personal Details*/ || moduleID == (int)EmpInfoEdit.EmpMasterType.PersonalDetail_PassportData
                    || moduleID == (int)EmpInfoEdit.EmpMasterType.PersonalDetailReq_DrivingLicenseData || moduleID == 0/*All*/)
                {
                    sb1.Append(" SELECT PersonalDetailReq.ReqId,PersonalDetailReq.emp_code,PersonalDetailReq.ApproverCode,empinfo.emp_name,");
                    sb1.Append(" empinfo.emp_t_code, PersonalDetailReq.ReqDate, PersonalDetailReq.ReqTime,");
                    sb1.Append(" PersonalDetailReq.ApproveFlag, PersonalDetailReq.ApproveDate, PersonalDetailReq.ApproveTime,");
                    sb1.Append(" ApproverInfo.emp_name as Approver,ApproverRemark, ");
                    // ReqType picks both the label and the module number: 'R' for personal
                    // details, 'P' for passport and 'D' for driving licence. The CASE has no ELSE,
                    // so any other ReqType yields NULL for both.
                    sb1.Append(" case PersonalDetailReq.ReqType When 'R' Then 'Personal Details' ");
                    sb1.Append(" when 'P' Then 'Passport Details' ");
                    sb1.Append(" When 'D' Then 'Driving License Details' end AS Module,");
                    sb1.Append(" case PersonalDetailReq.ReqType When 'R' Then " + (int)EmpInfoEdit.EmpMasterType.PersonalDetail_PersonalData);
                    sb1.Append(" when 'P' Then " + (int)EmpInfoEdit.EmpMasterType.PersonalDetail_PassportData);
                    sb1.Append(" When 'D' Then " + (int)EmpInfoEdit.EmpMasterType.PersonalDetailReq_DrivingLicenseData + " end as ModuleID ");

                    //ModuleID = 2 for Personal Details, 18 for Passport , 19 for Driving License
                    // change datatype in oracle to match database structure
                    switch (BraneBex.GDatabaseType)
                    {
                        case 2:
                        case 4:
                            sb1.Append(" ,PersonalDetailReq.ForMem,PersonalDetailReq.Mem_Id ");
                            break;
                        case 3:
                            sb1.Append(" ,to_char(PersonalDetailReq.ForMem) ForMem, to_char(PersonalDetailReq.Mem_Id) Mem_Id ");
                            break;
                    }
                    sb1.Append(" ,empinfo.br_code,empinfo.dept ");
                    sb1.Append(" FROM (empinfo INNER JOIN PersonalDetailReq");
                    sb1.Append(" ON empinfo.emp_code = PersonalDetailReq.emp_code) LEFT JOIN empinfo ApproverInfo");
                    sb1.Append(" ON PersonalDetailReq.ApproverCode = ApproverInfo.emp_code where 1=1 ");
                    if (pEmpcode > 0)
                    {
                        sb1.Append(" and PersonalDetailReq.emp_code= ");
                        sb1.Append(pEmpcode);
                    }

                    if (HttpContext.Current.Session["RestrictALL"] != null && HttpContext.Current.Session["AllowALL"] != null)
                    {
                        sb1.Append(" And ");
                        sb1.Append(Convert.ToString(HttpContext.Current.Session["RestrictALL"]));
                        sb1.Append(" And ");
                        sb1.Append(Convert.ToString(HttpContext.Current.Session["AllowALL"]));
                    }

                    sb1.Append(GlobalFunctions.SetEmpCheckerFilter("empinfo"));

                    //ModuleID = 2 for Personal Details, 18 for Passport , 19 for Driving License

                    if (moduleID == 2 /*Personal Details*/)
                    {
                        sb1.Append(" and PersonalDetailReq.ReqType='R' ");
                    }
                    if (moduleID == (int)EmpInfoEdit.EmpMasterType.PersonalDetail_PassportData) //Passport Details
                    {
                        sb1.Append(" and PersonalDetailReq.ReqType='P' ");
                    }
                    if (moduleID == (int)EmpInfoEdit.EmpMasterType.PersonalDetailReq_DrivingLicenseData) //Driving License
                    {
                        sb1.Append(" and PersonalDetailReq.ReqType='D' ");
                    }

                    if (moduleID == 2 || moduleID == (int)EmpInfoEdit.EmpMasterType.PersonalDetail_PassportData || moduleID == (int)EmpInfoEdit.EmpMasterType.PersonalDetailReq_DrivingLicenseData)
                    {
                        sb1.Append(" Order by PersonalDetailReq.ReqDate, PersonalDetailReq.ReqTime ");
                    }
                    else if (moduleID == 0)
                    {
                        sb1.Append(" UNION ");
                    }
                }

                //Employee Flag Setting
                if (moduleID == 17 /*EmpFlag Settings*/ || moduleID == 0/*All*/)
                {
                    // Flag-setting requests have no separate time columns, so ReqDate and
                    // ApproveDate are repeated as ReqTime and ApproveTime to keep the UNION's
                    // columns aligned. This branch has no pEmpcode filter.
                    sb1.Append(" SELECT EmpflagSett_req.ReqId, EmpflagSett_req.emp_code, EmpflagSett_req.ApproverCode, ");
                    sb1.Append(" empinfo.emp_name, empinfo.emp_t_code, EmpflagSett_req.ReqDate, EmpflagSett_req.ReqDate AS ReqTime, ");
                    sb1.Append(" EmpflagSett_req.ApproveFlag, EmpflagSett_req.ApproveDate, EmpflagSett_req.ApproveDate AS ApproveTime, ");
                    sb1.Append(" ApproverInfo.emp_name as Approver,ApproverRemark , 'Employee Flag Setting ' AS Module,");
                    sb1.Append((int)EmpInfoEdit.EmpMasterType.EmpFlagSettings);
                    sb1.Append(" AS ModuleID ");
                    sb1.Append(" ,'' ForMem,'' Mem_Id ");
                    sb1.Append(" ,empinfo.br_code,empinfo.dept ");
                    sb1.Append(" FROM (empinfo INNER JOIN EmpflagSett_req");
                    sb1.Append(" ON empinfo.emp_code = EmpflagSett_req.emp_code) LEFT JOIN empinfo ApproverInfo");
                    sb1.Append(" ON EmpflagSett_req.ApproverCode = ApproverInfo.emp_code Where 1=1 ");

                    if (HttpContext.Current.Session["RestrictALL"] != null && HttpContext.Current.Session["AllowALL"] != null)
                    {
                        sb1.Append(" And ");
                        sb1.Append(Convert.ToString(HttpContext.Current.Session["RestrictALL"]));
                        sb1.Append(" And ");
                        sb1.Append(Convert.ToString(HttpContext.Current.Session["AllowALL"]));
                    }

                    sb1.Append(GlobalFunctions.SetEmpCheckerFilter("empinfo"));

                    if (moduleID == 17)
                    {
                        sb1.Append(" Order by EmpflagSett_req.ReqDate ");
                    }
                    else if (moduleID == 0)
                    {
                        // With moduleID 0 this is the last SELECT of the union, so ordering by
                        // Module and then ReqDate sorts the whole combined list.
                        sb1.Append("  Order by Module,ReqDate  ");
                    }
                }

                // A moduleID that matches no branch leaves sb1 empty, so the data source gets an
                // empty select command. Exceptions while building the query are ignored by the
                // empty catch.
                SqlDataSource1.SelectCommand = sb1.ToString();
                SqlDataSource1.ProviderName = objDB.ProviderName;
                SqlDataSource1.ConnectionString = mProvider;
                objDB.GetSqlDataSource(ref SqlDataSource1);
            }
            catch (Exception)
            {
            }
        }
        #endregion
    }
}
