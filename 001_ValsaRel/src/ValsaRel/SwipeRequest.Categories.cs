/*
 * Maintains swipe request categories and answers lookups over swipe requests. SaveSwipeReqCategory
 * inserts or updates a SwipeReqCategory row from the object's properties. DeleteSwipeReqCategory
 * removes categories that no request refers to and logs each removal through
 * saveSettingsDeleteRoster. The count methods, the HR listing query and the attendance type
 * lookups read AttenSwipeTrans and SwipeReqCategory using positional OleDb parameters.
 * GetDictionary and GetWorkFlowAppDetails turn the loaded request properties into label and value
 * maps for mails and approval screens. Each method rebuilds the shared sb and mCmd1 members, and
 * most report failure through an empty, zero, false or null result instead of throwing.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Web.UI.WebControls;
using WebConnection;
using PelriZa;
using PelriZa.Interface;
using TorriTix;
using System.Text;
using System.Collections.Generic;
using System.Data.Common;
using Microsoft.VisualBasic;
using SpineWorkFlow;
using System.Web.UI;

namespace ValsaRel
{
    public partial class SwipeRequest : IEmail
    {
        /// <summary>
        /// Writes the category held in the properties. A SwipeCategoryId of 0 means a new row: a
        /// new id is taken from DbCommon.GetMaxID and written back into SwipeCategoryId before the
        /// INSERT, so the caller can see it. Any other id updates that row. Errors are kept in ex
        /// and not thrown.
        /// </summary>
        public void SaveSwipeReqCategory()
        {
            try
            {
                sb = new StringBuilder();
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                if (SwipeCategoryId == 0)
                {
                    sb.Append(" Insert into SwipeReqCategory(SwipeReqCategoryName, UserAttenType, MaxReqAllow, ");
                    sb.Append(" ShowIn, ShowOut, ShowInOut, SwipeReqCategoryId) ");
                    sb.Append(" Values(?, ?, ?, ?,?, ?, ?)");
                    SwipeCategoryId = WebConnection.DbCommon.GetMaxID("SwipeReqCategory", "SwipeReqCategoryId", mProvider);
                }
                else
                {
                    sb.Append(" Update SwipeReqCategory Set SwipeReqCategoryName = ?, UserAttenType = ?, MaxReqAllow=? ");
                    sb.Append(" ,ShowIn=?, ShowOut=?, ShowInOut=? ");
                    sb.Append(" Where SwipeReqCategoryId = ?");
                }
                mCmd1.CommandText = sb.ToString();
                // Both statements list their placeholders in the same order with the id last, so
                // one positional parameter list serves the INSERT and the UPDATE.
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@SwipeReqCategoryName", OleDbType.VarChar);
                mCmd1.Parameters.Add("@UserAttenType", OleDbType.VarChar);
                mCmd1.Parameters.Add("@MaxReqAllow", OleDbType.Integer);
                mCmd1.Parameters.Add("@ShowIn", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@ShowOut", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@ShowInOut", OleDbType.TinyInt);
                mCmd1.Parameters.Add("@SwipeReqCategoryId", OleDbType.Integer);
                mCmd1.Parameters["@SwipeReqCategoryName"].Value = SwipeCategoryName;
                mCmd1.Parameters["@UserAttenType"].IsNullable = true;
                // A blank or whitespace-only type is stored as NULL. A null
                // SwipeCategoryUserAttenType makes Trim throw, and the save ends in the catch.
                if (SwipeCategoryUserAttenType.Trim() == string.Empty)
                {
                    mCmd1.Parameters["@UserAttenType"].Value = DBNull.Value;
                }
                else
                {
                    mCmd1.Parameters["@UserAttenType"].Value = SwipeCategoryUserAttenType;
                }
                mCmd1.Parameters["@MaxReqAllow"].Value = SwipeCatMaxReqAllow;
                // Appending an empty string turns a null ShowIn into text that Conversion.Val
                // reads as 0, so unset and zero both store NULL. A value outside 0 to 255 makes
                // Convert.ToByte throw, and nothing is saved.
                if (Convert.ToByte(Conversion.Val(ShowIn + "")) == 0)
                {
                    mCmd1.Parameters["@ShowIn"].Value = DBNull.Value;
                }
                else
                {
                    mCmd1.Parameters["@ShowIn"].Value = ShowIn;
                }
                // ShowOut and ShowInOut below follow the same rule as ShowIn.
                if (Convert.ToByte(Conversion.Val(ShowOut + "")) == 0)
                {
                    mCmd1.Parameters["@ShowOut"].Value = DBNull.Value;
                }
                else
                {
                    mCmd1.Parameters["@ShowOut"].Value = ShowOut;
                }
                if (Convert.ToByte(Conversion.Val(ShowInOut + "")) == 0)
                {
                    mCmd1.Parameters["@ShowInOut"].Value = DBNull.Value;
                }
                else
                {
                    mCmd1.Parameters["@ShowInOut"].Value = ShowInOut;
                }

                mCmd1.Parameters["@SwipeReqCategoryId"].Value = SwipeCategoryId;
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
            }
            catch (Exception e)
            {
                ex = e;
            }
            finally
            {
            }
        }
        /// <summary>
        /// Deletes each category id in the comma-separated mIds that no AttenSwipeTrans row refers
        /// to, and logs every deletion. It stops at the first id still in use, returning false with
        /// a message in returnMsg. Ids earlier in the list stay deleted, because no transaction
        /// wraps the loop. Example: mIds of 3,,7 splits into 3 and 7; if 7 is in use, 3 is deleted
        /// and false is returned.
        /// </summary>
        public bool DeleteSwipeReqCategory(string mIds, ref string returnMsg)
        {
            DbDataReader dr = null;
            try
            {
                sb = new StringBuilder();
                String[] s1;
                bool FlagIsDataExist = false;
                // RemoveEmptyEntries drops the empty pieces left by doubled or trailing commas. A
                // piece that is not a number makes Convert.ToInt32 throw, and the method returns
                // false.
                s1 = mIds.Split(new Char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                foreach (string s in s1)
                {
                    mCmd1.CommandText = " Select SwipeReqCategoryId from AttenSwipeTrans Where SwipeReqCategoryId=? ";
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@SwipeReqCategoryId", OleDbType.Integer);
                    mCmd1.Parameters["@SwipeReqCategoryId"].Value = Convert.ToInt32(s);
                    dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                    // The flag is set when no request uses the category, which is the only case in
                    // which deletion is allowed.
                    if (!dr.HasRows)
                    {
                        FlagIsDataExist = true;
                    }
                    dr.Close();
                    //Entry fetch 
                    mCmd1.CommandText = " select SwipeReqCategoryName from SwipeReqCategory Where SwipeReqCategoryId=? ";
                    // The name is read before the delete so it can go into the log. Only the
                    // command text changes; the single id parameter set above still holds the same
                    // id and is reused here and in the delete.
                    dr = objDB.ExecReader(mCmd1.CommandText,mCmd1.Parameters);
                    var SwipeReqCategoryName = "";
                    if (dr.HasRows)
                    {
                        if (dr.Read())
                        {
                            SwipeReqCategoryName = Convert.ToString(dr["SwipeReqCategoryName"] + "");
                        }
                    }
                    dr.Close();

                    if (FlagIsDataExist)
                    {
                        mCmd1.CommandText = " Delete from SwipeReqCategory Where SwipeReqCategoryId = ? ";
                        objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        // The flag is reset so the next id is judged on its own lookup.
                        FlagIsDataExist = false;

                        //---------- Code to save --------------
                        StringBuilder strLogDesc = new StringBuilder();
                        strLogDesc.Clear();
                        strLogDesc.Append("Swipe Category : ");
                        strLogDesc.Append(SwipeReqCategoryName);
                        strLogDesc.Append(", deleted ");
                        saveSettingsDeleteRoster(Convert.ToString(strLogDesc));
                    }
                    else
                    {
                        returnMsg = "* Can not delete data, as it is reference to another entry.";
                        return false;
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                ex = e;
                return false;
            }
            finally
            {
                if (dr != null)
                {
                    if (!dr.IsClosed)
                    {
                        dr.Close();
                    }
                }
            }
        }
        /// <summary>
        /// Writes a web activity log entry with strdesc, taking the employee code from the session
        /// and the client address from the current HTTP request. Any failure is swallowed, so
        /// logging never changes the result of the delete that called it.
        /// </summary>
        private static void saveSettingsDeleteRoster(string strdesc)
        {
            try
            {
                Page objPage = new Page();
                UserWebLog objUserWebLog = new UserWebLog();
                BridaFen.HomePageComp home = new BridaFen.HomePageComp();
                //Logs
                objUserWebLog.LogDesc = strdesc;
                objUserWebLog.TopMenuName = "Time";
                objUserWebLog.ModuleName = "Define > Swipe Request Category";
                objUserWebLog.Emp_code = Convert.ToInt32(objPage.Session["EmpCode"]);
                objUserWebLog.UserType = 2;
                // Rebuilding the time from its parts drops the fractional seconds, so 14:05:33.870
                // is logged as 14:05:33.
                objUserWebLog.LogDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
                objUserWebLog.ActionId = 3;
                objUserWebLog.UserIP = System.Web.HttpContext.Current.Request.UserHostAddress;
                objUserWebLog.saveUserWebLog(false);
                //Logs End
            }
            catch (Exception e)
            {
            }
        }
        /// <summary>
        /// Points the caller's SqlDataSource at all categories sorted by name. It uses objDB's
        /// provider name and the connection string passed as mProvider, which hides the member of
        /// the same name in this method.
        /// </summary>
        public void FillSwipeReqCategory(ref SqlDataSource mSqlDataSource1, string mProvider)
        {
            mSqlDataSource1.ProviderName = objDB.ProviderName;
            mSqlDataSource1.ConnectionString = mProvider;
            mSqlDataSource1.SelectCommand = "Select SwipeReqCategoryName, SwipeReqCategoryId, UserAttenType, MaxReqAllow, ShowIn, ShowOut, ShowInOut from SwipeReqCategory order by SwipeReqCategoryName";
            objDB.GetSqlDataSource(ref mSqlDataSource1);
        }

        /// <summary>
        /// Returns the request properties to their defaults. Ids and counters become 0, text
        /// becomes empty, Appr_Date and SwipeReqCatId become null, and the dates become the current
        /// time. ToDate, BodyTemp, DocName and the other properties not listed keep their values.
        /// </summary>
        public void ResetFields()
        {
            Transno = 0;
            EmpCode = 0;
            App_date = GlobalFunctions.getDateTimeNow();
            FromDate = GlobalFunctions.getDateTimeNow();
            InOutMode = string.Empty;
            InTime = GlobalFunctions.getDateTimeNow();
            OutTime = GlobalFunctions.getDateTimeNow();

            Remark = string.Empty;
            AppStatus = string.Empty;
            IsEditable = string.Empty;
            Appr_Id = 0;
            Appr_Remark = string.Empty;
            Appr_Date = null;
            SwipeReqType = 0;
            SwipeReqCatId = null;
            ShiftId_curr = 0;
            ShiftId_new = 0;
            mRequestForShift = false;
            SwipeCategoryUserAttenType = string.Empty;
        }

        /// <summary>
        /// Counts requests of mEmpCode that are approved (A) or in process (I) and whose FromDate
        /// falls in the month-long window starting at pFromDt. ReqType 2 and InOutMode X are
        /// excluded. Returns 0 when nothing is found or on error, keeping the error in ex.
        /// </summary>
        public int GetCountofSwipeRequestsInMonth(int mEmpCode, DateTime pFromDt)
        {
            DbDataReader dr = null;
            try
            {
                int showCount = 0;
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append(" SELECT COUNT(TransNo) AS ReqCount FROM AttenSwipeTrans ");
                sb.Append(" WHERE emp_code = ? AND (FromDate >= ? AND FromDate <= ?)");
                sb.Append(" AND (AppStatus='A' OR AppStatus='I')");
                sb.Append(" AND AttenSwipeTrans.ReqType <> 2 AND AttenSwipeTrans.InOutMode <> 'X' ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = mEmpCode;
                // Parameters are added in placeholder order: emp_code, window start, window end.
                mCmd1.Parameters.Add("@fromDt", OleDbType.DBDate).Value = pFromDt.Date;
                // The window runs inclusively to one day before the same day next month: starting
                // on day 15, it ends on day 14 of the following month. AddMonths clamps to the
                // length of the month, so starting on day 31 of a month followed by a 30-day
                // month, the window ends on day 29.
                mCmd1.Parameters.Add("@toDt", OleDbType.DBDate).Value = pFromDt.AddMonths(1).AddDays(-1).Date;
                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (dr.HasRows)
                {
                    if (dr.Read())
                    {
                        showCount = Convert.ToInt32(Conversion.Val( Convert.ToString(dr["ReqCount"])));
                    }
                }
                dr.Close();
                return showCount;
            }
            catch (Exception e)
            {
                ex = e;
                return 0;
            }
            finally
            {
                if (dr != null)
                {
                    if (!dr.IsClosed)
                    {
                        dr.Close();
                    }
                }
            }
        }
        /// <summary>
        /// Counts the same kind of requests as the monthly count, but only those whose FromDate
        /// equals the date part of pFromDt.
        /// </summary>
        public int GetCountofSwipeRequestsInDay(int mEmpCode, DateTime pFromDt)
        {
            DbDataReader dr = null;
            try
            {
                int showCount = 0;
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                sb.Append(" SELECT COUNT(TransNo) AS ReqCount FROM AttenSwipeTrans ");
                sb.Append(" WHERE emp_code = ? AND FromDate = ? ");
                sb.Append(" AND (AppStatus='A' OR AppStatus='I')");
                sb.Append(" AND AttenSwipeTrans.ReqType <> 2 AND AttenSwipeTrans.InOutMode <> 'X' ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = mEmpCode;
                mCmd1.Parameters.Add("@fromDt", OleDbType.DBDate).Value = pFromDt.Date;
                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (dr.HasRows)
                {
                    if (dr.Read())
                    {
                        showCount = Convert.ToInt32(Conversion.Val(Convert.ToString(dr["ReqCount"])));
                    }
                }
                dr.Close();
                return showCount;
            }
            catch (Exception e)
            {
                ex = e;
                return 0;
            }
            finally
            {
                if (dr != null)
                {
                    if (!dr.IsClosed)
                    {
                        dr.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Returns the swipe request listing as a DataSet, or null on error with the error kept in
        /// ex. mRequestForShift switches between shift change requests (ReqType 2, with current and
        /// new shift columns) and all other requests. The status text column is written in the SQL
        /// dialect chosen by BraneBex.GDatabaseType.
        /// </summary>
        public DataSet GetHRSql_SwipeRequest(bool isHR, string HRFilterCond, string appFromDate, string appToDate, string ApproveFromDate, string ApproveToDate, string AppStatus, bool mRequestForShift)
        {
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                DataSet DataSet = new DataSet();
                sb.Append(" SELECT empinfo.emp_t_code, empinfo.emp_name, AttenSwipeTrans.TransNo,AttenSwipeTrans.Emp_code, ");
                sb.Append(" AttenSwipeTrans.FromDate,AttenSwipeTrans.InOutMode, ");
                sb.Append(" AttenSwipeTrans.InTime,AttenSwipeTrans.OutTime, ");
                // Each case builds the same AppFlag column, which spells out the status letter:
                // case 1 uses nested iif, cases 2 and 4 use CASE, and case 3 uses DECODE. In the
                // CASE and DECODE forms, a letter other than I, O, R, A or L yields NULL.
                switch (BraneBex.GDatabaseType)
                {
                    case 1:
                        if (mRequestForShift)
                        {
                            sb.Append(" Shifts_curr.ShiftCode, Shifts_curr.InTime, Shifts_curr.OutTime, ");
                            sb.Append(" Shifts_new.ShiftCode, Shifts_new.InTime, Shifts_new.OutTime, ");
                        }
                        sb.Append(" AttenSwipeTrans.Remark,AttenSwipeTrans.Appr_Date ");
                        sb.Append(" ,iif(AppStatus='I','In Process',iif(AppStatus='O','On Hold',");
                        sb.Append(" iif(AppStatus='R','Rejected',iif(AppStatus='A','Approved',");
                        sb.Append(" iif(AppStatus='L','Lapsed'))))) AS AppFlag,IsEditable  ");
                        break;
                    case 2:
                    case 4:
                        if (mRequestForShift)
                        {
                            sb.Append(" Shifts_curr.ShiftCode, Shifts_curr.InTime, Shifts_curr.OutTime, ");
                            sb.Append(" Shifts_new.ShiftCode, Shifts_new.InTime, Shifts_new.OutTime, ");
                        }
                        sb.Append(" AttenSwipeTrans.Remark,AttenSwipeTrans.Appr_Date ");
                        sb.Append(" ,CASE AppStatus ");
                        sb.Append(" WHEN 'I' THEN 'In Process' ");
                        sb.Append(" WHEN 'O' THEN 'On Hold' ");
                        sb.Append(" WHEN 'R' THEN 'Rejected'");
                        sb.Append(" WHEN 'A' THEN 'Approved'");
                        sb.Append(" WHEN 'L' THEN 'Lapsed' END AS AppFlag, IsEditable ");
                        break;
                    case 3:
                        if (mRequestForShift)
                        {
                            sb.Append(" Shifts_curr.ShiftCode, Shifts_curr.InTime, Shifts_curr.OutTime, ");
                            sb.Append(" Shifts_new.ShiftCode, Shifts_new.InTime, Shifts_new.OutTime, ");
                        }
                        sb.Append(" AttenSwipeTrans.Remark,AttenSwipeTrans.Appr_Date ");
                        sb.Append(" ,DECODE (AppStatus, ");
                        sb.Append(" 'I','In Process', ");
                        sb.Append(" 'O','On Hold',");
                        sb.Append(" 'R','Rejected',");
                        sb.Append(" 'A','Approved',");
                        sb.Append(" 'L','Lapsed') AS AppFlag, IsEditable ");
                        break;
                }
                sb.Append(", appr_remark, AttenSwipeTrans.ReqType, ");
                sb.Append(" AttenSwipeTrans.SwipeReqCategoryId, SwipeReqCategory.SwipeReqCategoryName ");
                sb.Append(" FROM AttenSwipeTrans LEFT JOIN SwipeReqCategory ");
                sb.Append(" ON AttenSwipeTrans.SwipeReqCategoryId = SwipeReqCategory.SwipeReqCategoryId ");
                sb.Append(" INNER JOIN empinfo on empinfo.emp_code= AttenSwipeTrans.Emp_code ");
                if (mRequestForShift)
                {
                    // Inner joins on Shifts drop shift change requests whose current or new shift
                    // id has no Shifts row.
                    sb.Append(" INNER JOIN Shifts Shifts_curr ");
                    sb.Append(" ON AttenSwipeTrans.ShiftId_curr = Shifts_curr.ShiftId INNER JOIN Shifts Shifts_new ");
                    sb.Append(" ON AttenSwipeTrans.ShiftId_new = Shifts_new.ShiftId ");
                }
                // The query has no WHERE clause. This filter and those that follow are appended
                // with AND to the ON condition of the last inner join, which for inner joins
                // filters rows just as a WHERE would.
                if (mRequestForShift)
                {
                    sb.Append(" AND AttenSwipeTrans.ReqType=2 ");
                }
                else
                {
                    sb.Append(" AND AttenSwipeTrans.ReqType<>2 ");
                }

                if (isHR)
                {
                    // HRFilterCond is inserted into the SQL as is, so it must start with AND. It
                    // must contain no ? placeholders, because no parameter is added for it and the
                    // positional parameters below would shift.
                    sb.Append(HRFilterCond);
                }

                // A date range is applied only when both ends are given; a single end is ignored.
                // The texts are parsed with Convert.ToDateTime, so an unparsable date ends in the
                // catch and returns null.
                if (appFromDate != "" && appToDate != "")
                {
                    sb.Append(" And AttenSwipeTrans.App_date >= ? And AttenSwipeTrans.App_date <= ? ");
                    mCmd1.Parameters.Add("@appFromDate", OleDbType.Date).Value = Convert.ToDateTime(appFromDate);
                    mCmd1.Parameters.Add("@appToDate", OleDbType.Date).Value = Convert.ToDateTime(appToDate);
                }
                if (ApproveFromDate != "" && ApproveToDate != "")
                {
                    sb.Append(" And AttenSwipeTrans.Appr_Date >= ? And AttenSwipeTrans.Appr_Date <= ? ");
                    mCmd1.Parameters.Add("@ApproveFromDate", OleDbType.Date).Value = Convert.ToDateTime(ApproveFromDate);
                    mCmd1.Parameters.Add("@ApproveToDate", OleDbType.Date).Value = Convert.ToDateTime(ApproveToDate);
                }
                if (AppStatus != "")
                {
                    sb.Append(" and AppStatus=? ");
                    mCmd1.Parameters.Add("@AppStatus", OleDbType.VarChar).Value = AppStatus;
                }
                mCmd1.CommandText = sb.ToString();
                DataSet = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return DataSet;
            }
            catch (Exception e)
            {
                ex = e;
                return null;
            }
        }

        /// <summary>
        /// Builds the placeholder values for a request mail template from the loaded properties:
        /// names, request type text, the from date as dd-MMM-yy, the in time in 12-hour form, and
        /// the remark. A SwipeReqType other than 0, 1 or 2 adds no %RequestType% entry. Any
        /// exception returns null.
        /// </summary>
        private Dictionary<string, string> GetDictionary()
        {
            try
            {
                Dictionary<string, string> dictMailRef = new Dictionary<string, string>();
                dictMailRef.Add("%EmpName%", Convert.ToString(EmpName_WF));
                dictMailRef.Add("%EmpTCode%", Convert.ToString(EmpTcode_WF));
                if (SwipeReqType == 0)//swipe
                {
                    dictMailRef.Add("%RequestType%", "attendance Swipe");
                }
                else if (SwipeReqType == 1)//Regularisation
                {
                    dictMailRef.Add("%RequestType%", "attendance Regularization");
                }
                else if (SwipeReqType == 2)//Shift change
                {
                    dictMailRef.Add("%RequestType%", "Shift Change");
                }

                dictMailRef.Add("%FromDate%", string.Format("{0:dd-MMM-yy}", Convert.ToDateTime(FromDate)));
                dictMailRef.Add("%InTime%", string.Format("{0:hh:mm tt}", Convert.ToDateTime(InTime)));
                dictMailRef.Add("%Reason%", Convert.ToString(Remark));


                return dictMailRef;
            }
            catch (Exception e)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the trimmed UserAttenType of category pSwipeReqCategoryId. It returns an empty
        /// string when the id is 0 (no query is run), when the category does not exist, when the
        /// column is NULL, or on error.
        /// </summary>
        public string GetSwipeCategoryUserAttenType(int pSwipeReqCategoryId)
        {
            DbDataReader dr = null;
            try
            {
                if (pSwipeReqCategoryId == 0)
                {
                    return string.Empty;
                }
                string filterRecord = string.Empty;
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();

                sb.Append(" SELECT SwipeReqCategory.SwipeReqCategoryId, SwipeReqCategory.SwipeReqCategoryName, ");
                sb.Append(" SwipeReqCategory.UserAttenType ");
                sb.Append(" FROM SwipeReqCategory ");
                sb.Append(" WHERE SwipeReqCategory.SwipeReqCategoryId = ? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@SwipeReqCategoryId", OleDbType.Integer).Value = pSwipeReqCategoryId;
                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (dr != null)
                {
                    if (dr.HasRows)
                    {
                        if (dr.Read())
                        {
                            filterRecord = Convert.ToString(dr["UserAttenType"]).Trim();
                        }
                    }
                    if (!dr.IsClosed)
                    {
                        dr.Close();
                    }
                }
                return filterRecord;
            }
            catch (Exception e)
            {
                return  string.Empty;
            }
            finally
            {
                if (dr != null)
                {
                    if (!dr.IsClosed)
                    {
                        dr.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Returns the trimmed UserAttenType of a ReqType 0 or ReqType 3 request of pEmpCode whose
        /// FromDate equals pFromDate, and sets SwipeTransDataExists when such a row is found. With
        /// pForRecalculate only approved requests count; otherwise any request that is not rejected
        /// counts. Only the first matching row is read.
        /// </summary>
        public string GetSwipeTransUserAttenType(int pEmpCode, DateTime pFromDate, bool pForRecalculate = false)
        {
            DbDataReader dr = null;
            try
            {
                // The flag is cleared first, so a call that finds nothing, returns early or fails
                // never reports the previous call's result.
                SwipeTransDataExists = false;
                if (pEmpCode == 0)
                {
                    return string.Empty;
                }

                string filterRecord = string.Empty;
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();

                sb.Append(" SELECT TransNo, Emp_code, App_date, FromDate, AppStatus, ReqType, UserAttenType ");
                sb.Append(" FROM AttenSwipeTrans ");
                //' ReqType :(0-Swipe,1-Regularization,2-ShitchChange)
                sb.Append(" WHERE (ReqType = 0 OR ReqType = 3) AND FromDate = ? AND Emp_code = ? ");
                if (pForRecalculate)
                {
                    sb.Append(" AND AppStatus = 'A' ");
                }
                else
                {
                    sb.Append(" AND AppStatus <> 'R' ");
                }
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                // Parameters follow the placeholder order, FromDate before Emp_code.
                mCmd1.Parameters.Add("@FromDate", OleDbType.Date).Value = pFromDate;
                mCmd1.Parameters.Add("@Emp_code", OleDbType.Integer).Value = pEmpCode;
                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (dr != null)
                {
                    if (dr.HasRows)
                    {
                        if (dr.Read())
                        {
                            SwipeTransDataExists = true;
                            filterRecord = Convert.ToString(dr["UserAttenType"]).Trim();
                        }
                    }
                    if (!dr.IsClosed)
                    {
                        dr.Close();
                    }
                }
                return filterRecord;
            }
            catch (Exception e)
            {
                return string.Empty;
            }
            finally
            {
                if (dr != null)
                {
                    if (!dr.IsClosed)
                    {
                        dr.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when any request of Emp_Code in mode InOutMode was applied for on
        /// SearchDate. The match is on App_Date, the application date, not on FromDate. filterCond
        /// is appended as raw SQL, so it must start with AND and contain no ? placeholders. Errors
        /// return false.
        /// </summary>
        public bool CheckMarkIn_OutStatus(int Emp_Code, DateTime SearchDate, string InOutMode, string filterCond = "")
        {
            DbDataReader dr = null;
            try
            {

                WebConnection.BraneBex.GetCommand(ref mCmd1);
                bool retValue = false;
                sb = new StringBuilder();
                sb.Append(" select TransNo from AttenswipeTrans ");
                sb.Append(" where Emp_Code=? And InOutMode=? ");
                sb.Append(" And App_Date=? ");
                sb.Append(filterCond);
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Emp_code", OleDbType.Integer).Value = Emp_Code;
                mCmd1.Parameters.Add("@InOutMode", OleDbType.VarChar).Value = InOutMode;
                mCmd1.Parameters.Add("@App_Date", OleDbType.Date).Value = SearchDate;
                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (dr != null)
                {
                    if (dr.HasRows)
                    {
                        retValue = true;
                    }
                    if (!dr.IsClosed)
                    {
                        dr.Close();
                    }
                }
                return retValue;
            }
            catch (Exception e)
            {
                return false;
            }
            finally
            {
                if (dr != null)
                {
                    if (!dr.IsClosed)
                    {
                        dr.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Builds the label and value pairs shown for a request in the approval workflow, in
        /// display order: from date, mode and times, type, shift details when InOutMode is X, then
        /// remark. dFilter is replaced with a new map holding one entry, From Date to Frdt. Returns
        /// null on any exception.
        /// </summary>
        private Dictionary<string, string> GetWorkFlowAppDetails(ref Dictionary<string, string> dFilter)
        {
            try
            {
                Dictionary<string, string> dictApproval = new Dictionary<string, string>();
                dictApproval.Add("From Date", GlobalFunctions.FormatDate(FromDate, 6));
                if (InOutMode== "I")
                {
                    dictApproval.Add("Mode", "In");
                    dictApproval.Add("In time", GlobalFunctions.FormatTime(Convert.ToString(InTime), 106));
                }
                else if (InOutMode == "O")
                {
                    dictApproval.Add("Mode", "Out");
                    dictApproval.Add("Out time", GlobalFunctions.FormatTime(Convert.ToString(OutTime), 106));
                }
                else if (InOutMode == "B")
                {
                    dictApproval.Add("Mode", "Both");
                    dictApproval.Add("In time", GlobalFunctions.FormatTime(Convert.ToString(InTime), 106));
                    dictApproval.Add("Out time", GlobalFunctions.FormatTime(Convert.ToString(OutTime), 106));
                }

                // SwipeReqType 2 adds no Type entry.
                if (SwipeReqType == 0)
                {
                    dictApproval.Add("Type", "Swipe");
                }
                else if (SwipeReqType == 1)
                {
                    dictApproval.Add("Type", "Regularization");
                }
                else if (SwipeReqType == 3)
                {
                    dictApproval.Add("Type", "OD");
                }

                //------ Custom Code Started ----------------
                if (InOutMode == "X")
                {
                    // Both shifts are looked up in turn, current first, so index 0 is labelled
                    // Existing Shift and index 1 New Shift. Each value holds the shift code and
                    // the HTML-formatted in and out times from the first row that getShiftDetails
                    // returns.
                    List<int> lstShift = new List<int>();
                    lstShift.Add(ShiftId_curr);
                    lstShift.Add(ShiftId_new);
                    SqlDataSource dsShiftDetail = new SqlDataSource();
                    DataTable dt = null;
                    for (int i = 0; i < lstShift.Count; i++)
                    {
                        getShiftDetails(ref dsShiftDetail, Convert.ToString(EmpCode), Convert.ToString(FromDate), true, lstShift[i]);
                        if (dsShiftDetail != null)
                        {
                            dt = ((System.Data.DataView)dsShiftDetail.Select(System.Web.UI.DataSourceSelectArguments.Empty)).ToTable();
                        }
                        if (dt != null)
                        {
                            if (dt.Rows.Count > 0)
                            {
                                dictApproval.Add((i == 0 ? "Existing Shift" : "New Shift"), Convert.ToString(dt.Rows[0]["ShiftCode"]) +
                                                            "</br> <b>In</b> : " + GlobalFunctions.FormatTime(Convert.ToString(dt.Rows[0]["InTime"]), 106) + " <b>Out</b> : " + GlobalFunctions.FormatTime(Convert.ToString(dt.Rows[0]["OutTime"]), 106));
                            }
                        }
                    }
                }

                //------ Custom Code End --------------------
                dictApproval.Add("Remark", Convert.ToString(Remark+""));
                dFilter = new Dictionary<string, string>();
                dFilter.Add("From Date", "Frdt");
                return dictApproval;
            }
            catch (Exception e)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the distinct non-NULL UserAttenType values defined on categories. Returns an
        /// empty list when there are none and null on error.
        /// </summary>
        public List<string> GetuserAttenTypefroExpense(string mProvider)
        {
            DbDataReader dr = null;
            List<string> userAttenTypeList = new List<string>();
            try
            {
                OleDbCommand mcmd = null;
                WebConnection.BraneBex.GetCommand(ref mcmd);
                WebConnection.BraneBex.GetCommand(ref mcmd);
                mcmd.CommandText = " SELECT DISTINCT UserAttenType FROM SwipeReqCategory WHERE UserAttenType IS NOT NULL ";
                mcmd.Parameters.Clear();
                dr = objDB.ExecReader(mcmd.CommandText, mcmd.Parameters);
                if (dr != null)
                {
                    if (dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            userAttenTypeList.Add(System.Convert.ToString(dr["UserAttenType"]) == null ? "" : System.Convert.ToString(dr["UserAttenType"]));
                        }

                    }
                    dr.Close();

                }
                return userAttenTypeList;
            }
            catch (Exception e)
            {
                return null;
            }
            finally
            {
                if (dr != null)
                {
                    if (!dr.IsClosed)
                        dr.Close();
                }
            }
        }
    }
}
