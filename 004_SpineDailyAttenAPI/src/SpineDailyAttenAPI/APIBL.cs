/*
 * Pulls punches from an attendance API and builds API query URLs from application settings. APIBL
 * takes an API code of the form `code_clientno` and picks the API type from the client number.
 * `AddDataInAttenInfo` calls the type-1 API and turns each returned punch into an `APIFinalData`,
 * leaving the outcome in `APIStatus`, `ErrorMsg` and `aPIFinalDataList` instead of throwing.
 * ApiUrlParameter reads up to five name/value pairs from appSettings and, for TYPE1, swaps date
 * macros for dates counted from today. `DBGlobal.TestDbConn` tests a connection for a given
 * database type and then resets the shared factory type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Globalization;
using System.Configuration;
using System.Data.OleDb;
using System.Data;
using System.ServiceProcess;

using PelriZa.Factory;
using PelriZa.Interface;
using System.Data.Common;
using WebConnection;
using ValsaRel;
using SpineWorkFlow;
using BL_ZaldatiaWellness;
using Microsoft.VisualBasic;

namespace SpineDailyAttenAPI
{
    /// <summary>
    /// Use it in this order: construct, call `AddDataInAttenInfo`, then read `APIStatus`,
    /// `ErrorMsg` and `aPIFinalDataList`.
    /// </summary>
    public class APIBL
    {

        /// <summary>
        /// Holds "Success" only when a TYPE1 response has `Error` equal to "false". It holds
        /// "Unsuccess" for a failed or unsupported API and "UnSuccess" after an exception. Callers
        /// test only for "Success".
        /// </summary>
        public string APIStatus { get; set; }
        public string ErrorMsg { get; set; }
        public string APICode { get; set; }
        public string ClientCode { get; set; }
        public string SpineAPIType { get; set; }

        /// <summary>
        /// Stays null until `GetAPIData` reaches its assignment. It is left unchanged when an
        /// exception stops the run first.
        /// </summary>
        public List<APIFinalData> aPIFinalDataList { get; set; }

        OleDbCommand mCmd1 = null;

        DbDataReader dr = null;
        StringBuilder sb = null;
        DataTable dt = null;
        IDatabase objDB = null;
        /// <summary>
        /// Holds the exception caught by `GetAPIData` or `AddDataInAttenInfo`, so a failure is
        /// reported through state rather than thrown.
        /// </summary>
        public System.Exception exc = null;
        private string mProvider = string.Empty;

        //Constructure
        public APIBL(string strAPICode, string strSpineAPIType)
        {
            this.APICode = strAPICode;

            // Only a code with exactly one underscore sets `ClientCode` and `SpineAPIType`. Any
            // other code leaves both null, and `GetAPIData` then reports that the caller is not
            // authorised.
            string[] arrAPIstr = strAPICode.Split('_');
            if (arrAPIstr.Length == 2)
            {
                // `Val` reads the leading number and drops leading zeros, so "X_0009246" gives
                // ClientCode "9246". A part with no leading digits gives "0".
                this.ClientCode = Convert.ToString(Conversion.Val(arrAPIstr[1]));
                // An empty type argument means the type is looked up from the client number. A
                // non-empty argument is used as given.
                this.SpineAPIType = strSpineAPIType == "" ? GetSpineAPIType(Convert.ToInt32(this.ClientCode)) : strSpineAPIType;
            }
        }

        /// <summary>
        /// `GetAPIData` catches its own exceptions, so callers check `APIStatus` and `exc` rather
        /// than wrapping this call.
        /// </summary>
        public void AddDataInAttenInfo()
        {
            try
            {
                this.GetAPIData();
            }
            catch (Exception ex)
            {
                exc = ex;
            }
        }
        public void GetAPIData()
        {
            List<APIFinalData> lstFinalData = new List<APIFinalData>();
            bool blnResult = false;

            try
            {
                // TYPE1 is the only supported source. A null type, from a code without two parts,
                // takes the else branch.
                if (this.SpineAPIType == "TYPE1")
                {
                    BL_SpineAPIType1.ApiResponse jsonResp = new BL_SpineAPIType1.ApiResponse();
                    var objAPI = new BL_SpineAPIType1.SpineAPICall(this.APICode);
                    objAPI.SpineAPIType = this.SpineAPIType;
                    jsonResp = objAPI.CallAPI();
                    // `Error` is compared as the string "false", so any other value, null
                    // included, marks the call Unsuccess. Punches in `PunchData` are still
                    // converted whatever the status.
                    APIStatus = jsonResp.Error == "false" ? "Success" : "Unsuccess";
                    ErrorMsg = jsonResp.Msg;
                    if (jsonResp.Error == "false")
                    {
                        blnResult = true;
                    }
                    if(jsonResp.PunchData != null)
                    {
                        if (jsonResp.PunchData.Count > 0)
                        {
                            foreach (var res1 in jsonResp.PunchData)
                            {
                                // `PunchDate` is read as day/month/year with any time attached to
                                // the year part. Swapping the first two parts gives month/day/year
                                // for the invariant parse, so "25/03/yyyy 09:15" becomes
                                // "03/25/yyyy 09:15". With fewer than three parts the indexing
                                // throws, and the catch below marks the whole call UnSuccess.
                                string[] strDatetime = res1.PunchDate.Split('/');
                                string strDate = "";
                                strDate = strDatetime[1] + "/" + strDatetime[0] + "/" + strDatetime[2];
                                var entryDateTime = Convert.ToDateTime(strDate, CultureInfo.InvariantCulture);
                                // The API carries no in/out direction, so every punch gets flag
                                // "Z". `EntryDate` is the date part of the same parsed timestamp.
                                lstFinalData.Add(new APIFinalData()
                                {
                                    EmpCode = res1.Empcode,
                                    EntryDate = entryDateTime.Date,
                                    InOutFlag = "Z",
                                    EntryTime = entryDateTime,
                                });
                            }
                        }
                    }
                }
                else
                {
                    APIStatus = "Unsuccess";
                    ErrorMsg = "You are not authorize to run this Attendance API, Contact your software vendor.";
                }
                // The list is assigned on the unsupported-type path too, so callers get an empty
                // list rather than null there.
                this.aPIFinalDataList = lstFinalData;
            }
            catch (Exception ex)
            {
                this.exc = ex;
                APIStatus = "UnSuccess";
                // `ErrorMsg` takes the full exception text, including the stack trace, not just
                // the message.
                ErrorMsg = exc.ToString();
            }
        }

        /// <summary>
        /// Maps a client number to its API type. Only the three listed numbers get "TYPE1". Every
        /// other number gets an empty string, which `GetAPIData` rejects.
        /// </summary>
        public string GetSpineAPIType(int myCode)
        {
            string myReturn = "";
            try
            {
                if (myCode == 2
                    || myCode == 9246
                    || myCode == 7915)
                {
                    myReturn = "TYPE1";
                }
                else
                {
                    myReturn = "";
                }
                return myReturn;
            }
            catch (Exception ex)
            {
                return myReturn;
            }
            finally
            {

            }
        }
    }
    /// <summary>
    /// One punch ready to save. `EntryDate` is always the date part of `EntryTime`, and `InOutFlag`
    /// is "Z" unless a client table supplies its own value.
    /// </summary>
    public class APIFinalData
    {
        public string EmpCode { get; set; }
        public DateTime EntryDate { get; set; }
        public string InOutFlag { get; set; }
        public DateTime EntryTime { get; set; }
    }

    /// <summary>
    /// Builds the attendance API query URL from appSettings. Each of the five parameters has a name
    /// (`Pre`), an optional date macro (`Macro`) and a value (`Val`).
    /// </summary>
    public class ApiUrlParameter
    {
        public string APIUrl { get; set; }
        public string Parameter1Pre { get; set; }
        public string Parameter1Macro { get; set; }
        public string Parameter1DateFormat { get; set; }
        public string Parameter1Val { get; set; }
        public string Parameter2Pre { get; set; }
        public string Parameter2Macro { get; set; }
        public string Parameter2DateFormat { get; set; }
        public string Parameter2Val { get; set; }
        public string Parameter3Pre { get; set; }
        public string Parameter3Macro { get; set; }
        public string Parameter3DateFormat { get; set; }
        public string Parameter3Val { get; set; }
        public string Parameter4Pre { get; set; }
        public string Parameter4Macro { get; set; }
        public string Parameter4DateFormat { get; set; }
        public string Parameter4Val { get; set; }
        public string Parameter5Pre { get; set; }
        public string Parameter5Macro { get; set; }
        public string Parameter5DateFormat { get; set; }
        public string Parameter5Val { get; set; }

        public string APICode { get; set; }
        public string SpineAPIType { get; set; }
        /// <summary>
        /// The constructor does not set `SpineAPIType`. It must be set before `GetAPIURL`, or the
        /// macros stay unexpanded.
        /// </summary>
        public ApiUrlParameter(string strAPICode)
        {
            this.APICode = strAPICode;
        }
        public string GetAPIURL()
        {

            StringBuilder sb = new StringBuilder();
            string s = "";
            try
            {
                // A missing key becomes an empty string, so every property is non-null when
                // `GetParamValue` runs.
                this.APIUrl = Convert.ToString((ConfigurationManager.AppSettings["APIUrl"] ?? "")).Trim();
                this.Parameter1Pre = Convert.ToString((ConfigurationManager.AppSettings["Parameter1Pre"] ?? "")).Trim();
                this.Parameter1Macro = Convert.ToString((ConfigurationManager.AppSettings["Parameter1Macro"] ?? "")).Trim();
                this.Parameter1Val = Convert.ToString((ConfigurationManager.AppSettings["Parameter1Val"] ?? "")).Trim();
                this.Parameter2Pre = Convert.ToString((ConfigurationManager.AppSettings["Parameter2Pre"] ?? "")).Trim();
                this.Parameter2Macro = Convert.ToString((ConfigurationManager.AppSettings["Parameter2Macro"] ?? "")).Trim();
                this.Parameter2Val = Convert.ToString((ConfigurationManager.AppSettings["Parameter2Val"] ?? "")).Trim();
                this.Parameter3Pre = Convert.ToString((ConfigurationManager.AppSettings["Parameter3Pre"] ?? "")).Trim();
                this.Parameter3Macro = Convert.ToString((ConfigurationManager.AppSettings["Parameter3Macro"] ?? "")).Trim();
                this.Parameter3Val = Convert.ToString((ConfigurationManager.AppSettings["Parameter3Val"] ?? "")).Trim();
                this.Parameter4Pre = Convert.ToString((ConfigurationManager.AppSettings["Parameter4Pre"] ?? "")).Trim();
                this.Parameter4Macro = Convert.ToString((ConfigurationManager.AppSettings["Parameter4Macro"] ?? "")).Trim();
                this.Parameter4Val = Convert.ToString((ConfigurationManager.AppSettings["Parameter4Val"] ?? "")).Trim();
                this.Parameter5Pre = Convert.ToString((ConfigurationManager.AppSettings["Parameter5Pre"] ?? "")).Trim();
                this.Parameter5Macro = Convert.ToString((ConfigurationManager.AppSettings["Parameter5Macro"] ?? "")).Trim();
                this.Parameter5Val = Convert.ToString((ConfigurationManager.AppSettings["Parameter5Val"] ?? "")).Trim();

                // Must run after the values are loaded, because it overwrites each `Val` with the
                // date its macro computes.
                this.GetParamValue();

                // With an empty base URL the result is only the query pairs, with no leading '?'.
                if (this.APIUrl != "")
                {
                    sb.Append(this.APIUrl);
                    sb.Append("?");
                }
                // A pair is emitted when its name or its value is non-empty. Only pairs 2 to 5 are
                // preceded by '&'. For example, base U, pair 1 "from"/"x" and pair 2 "to"/"y" give
                // "U?from=x&to=y".
                if (!(this.Parameter1Pre == "") || !(this.Parameter1Val == ""))
                {
                    sb.Append(this.Parameter1Pre);
                    sb.Append("=");
                    sb.Append(this.Parameter1Val);
                }
                if (!(this.Parameter2Pre == "") || !(this.Parameter2Val == ""))
                {
                    sb.Append("&");
                    sb.Append(this.Parameter2Pre);
                    sb.Append("=");
                    sb.Append(this.Parameter2Val);
                }
                if (!(this.Parameter3Pre == "") || !(this.Parameter3Val == ""))
                {
                    sb.Append("&");
                    sb.Append(this.Parameter3Pre);
                    sb.Append("=");
                    sb.Append(this.Parameter3Val);
                }
                if (!(this.Parameter4Pre == "") || !(this.Parameter4Val == ""))
                {
                    sb.Append("&");
                    sb.Append(this.Parameter4Pre);
                    sb.Append("=");
                    sb.Append(this.Parameter4Val);
                }
                if (!(this.Parameter5Pre == "") || !(this.Parameter5Val == ""))
                {
                    sb.Append("&");
                    sb.Append(this.Parameter5Pre);
                    sb.Append("=");
                    sb.Append(this.Parameter5Val);
                }

                string strAPIUrl = sb.ToString();

                s = strAPIUrl;
            }
            catch (Exception ex)
            {

            }
            // Any exception while building returns an empty string.
            return s;
        }

        /// <summary>
        /// Only TYPE1 expands macros. For other types the configured values are sent as written.
        /// </summary>
        protected void GetParamValue()
        {
            try
            {
                if(this.SpineAPIType == "TYPE1")
                {
                    // The `/` in the format is the current culture's date separator; the service
                    // sets en-US, so the result looks like "05/03/yyyy_00:01". Start-type macros
                    // get "_00:01" and end-type macros get "_23:59".
                    this.Parameter1Val = GetDateFormat(this.Parameter1Val, this.Parameter1Pre, this.Parameter1Macro, "{0:dd/MM/yyyy}", "_00:01", "_23:59");
                    this.Parameter2Val = GetDateFormat(this.Parameter2Val, this.Parameter2Pre, this.Parameter2Macro, "{0:dd/MM/yyyy}", "_00:01", "_23:59");
                    this.Parameter3Val = GetDateFormat(this.Parameter3Val, this.Parameter3Pre, this.Parameter3Macro, "{0:dd/MM/yyyy}", "_00:01", "_23:59");
                    this.Parameter4Val = GetDateFormat(this.Parameter4Val, this.Parameter4Pre, this.Parameter4Macro, "{0:dd/MM/yyyy}", "_00:01", "_23:59");
                    this.Parameter5Val = GetDateFormat(this.Parameter5Val, this.Parameter5Pre, this.Parameter5Macro, "{0:dd/MM/yyyy}", "_00:01", "_23:59");
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// A macro is applied only when the parameter name is non-empty. Today and month-start
        /// append `strStartTime`; month-end and past-N-days append `strEndTime`. An unknown macro
        /// returns the value unchanged.
        /// </summary>
        public string GetDateFormat(string strParameterVal, string strParameter, string strParameterMacro, string strDateformate
            , string strStartTime = "", string strEndTime = "")
        {
            string s = strParameterVal;
            try
            {
                if (Convert.ToString((strParameter ?? "")).Trim() != "")
                {
                    if (Convert.ToString((strParameterMacro ?? "")).Trim() == "@FOR_TODAY")
                    {
                        DateTime dtDate = new DateTime(DateTime.Now.Date.Year, DateTime.Now.Date.Month, DateTime.Now.Date.Day, 00, 00, 00);
                        s = string.Format(strDateformate, dtDate) + (strStartTime != "" ? strStartTime : "");
                    }
                    else if (Convert.ToString((strParameterMacro ?? "")).Trim() == "@MONTH_STARTDATE")
                    {
                        DateTime dtDate = new DateTime(DateTime.Now.Date.Year, DateTime.Now.Date.Month, 01, 00, 00, 00);
                        s = string.Format(strDateformate, dtDate) + (strStartTime != "" ? strStartTime : "");
                    }
                    else if (Convert.ToString((strParameterMacro ?? "")).Trim() == "@MONTH_ENDDATE")
                    {
                        // `DaysInMonth` gives the month's last day, for example 30 for April and
                        // 29 for a leap-year February.
                        DateTime dtDate = new DateTime(DateTime.Now.Date.Year, DateTime.Now.Date.Month, DateTime.DaysInMonth(DateTime.Now.Date.Year, DateTime.Now.Date.Month), 00, 00, 00);
                        s = string.Format(strDateformate, dtDate) + (strEndTime != "" ? strEndTime : "");
                    }
                    else if (Convert.ToString((strParameterMacro ?? "")).Trim() == "@PAST_N_DAYS" && Conversion.Val(s ?? "") > 0)
                    {
                        DateTime dtDate = new DateTime(DateTime.Now.Date.Year, DateTime.Now.Date.Month, DateTime.Now.Date.Day, 00, 00, 00);
                        // `Val` returns a double, so a fractional N also moves the time, but the
                        // format prints only the date.
                        dtDate = dtDate.AddDays(-Conversion.Val(s ?? ""));
                        s = string.Format(strDateformate, dtDate) + (strEndTime != "" ? strEndTime : "");
                    }
                }
                return s;
            }
            catch (Exception ex)
            {
                return s;
            }
        }

    }
    public class DBGlobal
    {
        /// <summary>
        /// Sets the shared `GalroNor.dbType` before creating the factory, because the factory
        /// builds its database object from that global.
        /// </summary>
        public static bool TestDbConn(string ConnStr, int dbType, ref string ErrMsg)
        {
            try
            {

                DataTable dt = null;
                GalroNor.dbType = dbType;
                IDatabase objDB = GalroNor.CreateFactory(ConnStr);
                // The factory receives the encoded string, while the connection test gets the
                // decoded one.
                return objDB.TestDbConnection(TorriTix.GlobalFunctions.ServerDecodeData(ConnStr), ref ErrMsg, ref dt);
            }
            catch (Exception ex)
            {
                // On an exception the text is prefixed with "Message : " and the method returns
                // false.
                ErrMsg = "Message : " + ex.Message;
                return false;
            }
            finally
            {
                // Restores the global type in every case, so later factory calls made without
                // their own type use the default connection type.
                if (GalroNor.dbType != BraneBex.GDatabaseType)
                {
                    GalroNor.dbType = BraneBex.GDatabaseType; //for refress datatype to type of connection 
                }
            }
        }
    }
}
