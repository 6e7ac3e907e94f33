/*
 * Builds the list of chat questions an employee may ask, starting from every row of AppQueries. It
 * loads the employee and reads the leave settings for the employee's grade into WebSetUp. For each
 * attendance type it adds an in-memory "Show me Leave Balance for …" question when none exists and
 * that type's Web_ flag is nonzero. The combined table becomes ChatApp objects, and leave-balance
 * questions whose type is switched off are dropped. Added rows exist only in the returned list;
 * nothing is written back.
 */
using Microsoft.VisualBasic;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Data.OleDb;
using System.Data;
using System.Data.Common;
using PelriZa.Interface;
using System.Data.SqlClient;
using BridaFen;
using HRUserSetup;
using ValsaRel;
using TorriTix;

namespace SpineWorkFlow
{
    public class ChatAppQA
    {
        public Exception ex = null;

        OleDbCommand mCmd1;
        OleDbDataAdapter da;
        StringBuilder sb;

        /// <summary>
        /// Only closed in GetQAList's finally block. That method declares a local DataRow named dr,
        /// which hides this field.
        /// </summary>
        DbDataReader dr = null;

        private IDatabase objDB = null;
        private string mProvider = "";

        public ChatAppQA(string mProvider)
        {
            this.mProvider = mProvider;
            this.objDB = PelriZa.Factory.GalroNor.CreateFactory(this.mProvider);
        }

        /// <summary>
        /// Any exception, including one caused by an empty AppQueries table, ends in an empty list
        /// rather than a throw.
        /// </summary>
        public List<ChatApp> GetQAList(int emp_Code)
        {
            try
            {

                string sEmpGrade = string.Empty;

                EmpInfo objEmp = new EmpInfo(mProvider);
                WebSetUp objW = new WebSetUp(mProvider);
                DailyAttendance objDa = new DailyAttendance(mProvider);

                objEmp.CallFill_EmpInfo(emp_Code);

                // Without a grade, FillLeaveSetting is skipped and the Web_ flags keep the values
                // WebSetUp had after construction.
                if (Convert.ToString(objEmp.Grade??"").Trim() != string.Empty)
                {
                    objW.FillLeaveSetting(objEmp.Grade, false);
                }

                #region Define User Attendance Types 

                // Each row describes one attendance type: UserAttenType is its display name and
                // SpineType is the code matched against the Web_ flags below.
                DataTable dtLeaveTypes = GlobalFunctions.getDataTable(objDa.FillAttenType(true));

                #endregion

                #region QAS

                DataTable dtQuestion = null;
                bool bRecordExist = false;

                #region User Attendance Type and grade wise question

                int LastQID = 0;

                string UserLeaveType = string.Empty;


                #region First Check Exist in Table 

                //First get Last QID from DB

                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();

                sb.Append(" SELECT QID, Question, Answer, AnsMode, Key_Words, QasType, AnsCls, AnsPara ");
                sb.Append(" FROM AppQueries ");
                // WHERE 1=1 applies no filter, so every question row is loaded.
                sb.Append(" WHERE 1=1 ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();

                //GetLastID 
                dtQuestion = GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));

                // The QID of the last row, as returned without ORDER BY, is the starting point for
                // new QIDs. If the rows end at QID 12, the first added question gets 13. An empty
                // result makes the index -1 and throws, which the catch turns into an empty list.
                LastQID = Convert.ToInt32(Conversion.Val(dtQuestion.Rows[dtQuestion.Rows.Count - 1]["QID"]));



                #endregion


                DataRow dr = null;
                for (int i = 0; i < dtLeaveTypes.Rows.Count; i++)
                {
                    UserLeaveType = Convert.ToString(dtLeaveTypes.Rows[i]["UserAttenType"]);
                    // Questions are matched by exact text, so a type whose leave-balance question
                    // already sits in AppQueries is not added a second time.
                    bool bQuestionExist = dtQuestion.AsEnumerable().Where(x => Convert.ToString(x["Question"]) == "Show me Leave Balance for " + UserLeaveType).Any();

                    if (!bQuestionExist)
                    {

                        // A fresh row is made for each missing type. It joins the table only if
                        // one of the branches below calls AddUserLeaveTypeQuestion; otherwise it
                        // is discarded.
                        dr = dtQuestion.NewRow(); //datrow object

                        // A type is added only when its SpineType is one of the listed codes and
                        // the matching Web_ setting is nonzero. "CO-" pairs with Web_CO.
                        if (Convert.ToString(dtLeaveTypes.Rows[i]["SpineType"]) == "PL" && objW.Web_PL != 0)
                        {
                            AddUserLeaveTypeQuestion(dtLeaveTypes, ref LastQID, dr, i, dtQuestion);
                        }
                        else if (Convert.ToString(dtLeaveTypes.Rows[i]["SpineType"]) == "CL" && objW.Web_CL != 0)
                        {
                            AddUserLeaveTypeQuestion(dtLeaveTypes, ref LastQID, dr, i, dtQuestion);
                        }
                        else if (Convert.ToString(dtLeaveTypes.Rows[i]["SpineType"]) == "SL" && objW.Web_SL != 0)
                        {
                            AddUserLeaveTypeQuestion(dtLeaveTypes, ref LastQID, dr, i, dtQuestion);
                        }
                        else if (Convert.ToString(dtLeaveTypes.Rows[i]["SpineType"]) == "OL" && objW.Web_OL != 0)
                        {
                            AddUserLeaveTypeQuestion(dtLeaveTypes, ref LastQID, dr, i, dtQuestion);
                        }
                        else if (Convert.ToString(dtLeaveTypes.Rows[i]["SpineType"]) == "CO-" && objW.Web_CO != 0)
                        {
                            AddUserLeaveTypeQuestion(dtLeaveTypes, ref LastQID, dr, i, dtQuestion);
                        }
                        else if (Convert.ToString(dtLeaveTypes.Rows[i]["SpineType"]) == "L1" && objW.Web_L1 != 0)
                        {
                            AddUserLeaveTypeQuestion(dtLeaveTypes, ref LastQID, dr, i, dtQuestion);
                        }
                        else if (Convert.ToString(dtLeaveTypes.Rows[i]["SpineType"]) == "L2" && objW.Web_L2 != 0)
                        {
                            AddUserLeaveTypeQuestion(dtLeaveTypes, ref LastQID, dr, i, dtQuestion);
                        }
                        else if (Convert.ToString(dtLeaveTypes.Rows[i]["SpineType"]) == "L3" && objW.Web_L3 != 0)
                        {
                            AddUserLeaveTypeQuestion(dtLeaveTypes, ref LastQID, dr, i, dtQuestion);
                        }
                        else if (Convert.ToString(dtLeaveTypes.Rows[i]["SpineType"]) == "L4" && objW.Web_L4 != 0)
                        {
                            AddUserLeaveTypeQuestion(dtLeaveTypes, ref LastQID, dr, i, dtQuestion);
                        }
                        else if (Convert.ToString(dtLeaveTypes.Rows[i]["SpineType"]) == "L5" && objW.Web_L5 != 0)
                        {
                            AddUserLeaveTypeQuestion(dtLeaveTypes, ref LastQID, dr, i, dtQuestion);
                        }
                    }


                }

                #endregion

                #endregion





                #region Display Questions

                List<ChatApp> L = new List<ChatApp>();
                ChatApp q = null;
                if (dtQuestion != null)
                {
                    if (dtQuestion.Rows.Count > 0)
                    {
                        foreach (DataRow drQ in dtQuestion.Rows)
                        {
                             q = new ChatApp();

                            q.QID = Convert.ToInt32(drQ["QID"]);
                            q.Question = Convert.ToString(drQ["Question"]);
                            q.Answer = Convert.ToString(drQ["Answer"]);
                            // Convert.ToByte throws on DBNull or a value above 255 in AnsMode or
                            // QasType, and the catch then empties the whole list.
                            q.AnsMode = Convert.ToByte(drQ["AnsMode"]);
                            q.KeyWords = Convert.ToString(drQ["Key_Words"]);
                            q.QasType = Convert.ToByte(drQ["QasType"]);
                            q.AnsCls = Convert.ToString(drQ["AnsCls"]);
                            q.AnsPara = Convert.ToString(drQ["AnsPara"]);
                            

                            // Leave-balance questions carry their type after "string|" in AnsPara,
                            // and those whose code has a zero Web_ flag are skipped. Added rows
                            // put UserAttenType after the prefix, so an added row is filtered here
                            // only when its display name equals one of these codes.
                            if (q.AnsPara == "string|PL" && objW.Web_PL == 0) { continue; }
                            if (q.AnsPara == "string|CL" && objW.Web_CL == 0) { continue; }
                            if (q.AnsPara == "string|SL" && objW.Web_SL == 0) { continue; }
                            if (q.AnsPara == "string|OL" && objW.Web_OL == 0) { continue; }
                            if (q.AnsPara == "string|CO-" && objW.Web_CO == 0) { continue; }

                            if (q.AnsPara == "string|L1" && objW.Web_L1 == 0) { continue; }
                            if (q.AnsPara == "string|L2" && objW.Web_L2 == 0) { continue; }
                            if (q.AnsPara == "string|L3" && objW.Web_L3 == 0) { continue; }
                            if (q.AnsPara == "string|L4" && objW.Web_L4 == 0) { continue; }
                            if (q.AnsPara == "string|L5" && objW.Web_L5 == 0) { continue; }
                            
                            L.Add(q);
                        }
                    }
                }

                return L;
                #endregion
            }
            catch (Exception)
            {
                return new List<ChatApp>();
            }
            finally
            {
                // Closes the DbDataReader field. Nothing in this method assigns it, because the
                // local dr shadows it.
                if (dr != null) if (!dr.IsClosed) dr.Close();
            }
        }

        /// <summary>
        /// Fills dr as a leave-balance question with the next QID and appends it to dtQuestion.
        /// LastQID advances through ref, so successive calls starting from 12 number 13, 14 and so
        /// on. AnsPara gets "string|" plus the type's display name, and Answer is the fixed
        /// "GetLeaveBalance". Key_Words and AnsCls stay null.
        /// </summary>
        private static void AddUserLeaveTypeQuestion(DataTable dtLeaveTypes, ref int LastQID, DataRow dr, int i, DataTable dtQuestion)
        {
            LastQID = LastQID + 1;
            dr["QID"] = LastQID;
            dr["Question"] = "Show me Leave Balance for " + Convert.ToString(dtLeaveTypes.Rows[i]["UserAttenType"]);
            dr["Answer"] = "GetLeaveBalance";
            dr["AnsMode"] = 1;
            dr["Key_Words"] = DBNull.Value;
            dr["QasType"] = 1;
            dr["AnsCls"] = DBNull.Value;
            dr["AnsPara"] = "string|" + Convert.ToString(dtLeaveTypes.Rows[i]["UserAttenType"]);

            dtQuestion.Rows.Add(dr);
        }
    }
}
