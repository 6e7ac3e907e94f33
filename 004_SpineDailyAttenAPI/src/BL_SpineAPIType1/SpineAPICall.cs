/*
 * Fetches punch records over HTTP and turns the JSON reply into an ApiResponse holding a list of
 * APIData rows. The caller builds SpineAPICall with an API code, sets SpineAPIType, then calls
 * CallAPI. CallAPI reads the auth settings from app config, asks ApiUrlParameter for the URL and
 * issues one blocking GET. Failures come back two ways: HTTP failures as text in Error, and any
 * other exception stored in exc.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Configuration;
using System.Data.OleDb;
using Newtonsoft.Json;
using SpineDailyAttenAPI;

namespace BL_SpineAPIType1
{
    /// <summary>
    /// One punch row. Json.NET fills it by matching JSON keys to property names, and PunchDate
    /// stays as unparsed text.
    /// </summary>
    public class APIData
    {
        public string Name { get; set; }
        public string Empcode { get; set; }
        public string PunchDate { get; set; }
    }
    public class ApiResponse
    {
        public string Error { get; set; }
        public string Msg { get; set; }
        public List<APIData> PunchData { get; set; }
    }
    public class SpineAPICall
    {
        //Auth Type
        public string AuthType { get; set; }
        public string HeaderKey { get; set; }
        public string HeaderValue { get; set; }

        public string APICode { get; set; }
        public string APIUrlFull { get; set; }
        public string SpineAPIType { get; set; }
        /// <summary>
        /// Only the outer catch in CallAPI assigns this and nothing clears it, so on a reused
        /// instance it may hold an exception from an earlier call.
        /// </summary>
        public System.Exception exc = null;
        public SpineAPICall(string strAPICode)
        {
            this.APICode = strAPICode;
        }
        public ApiResponse CallAPI()
        {
            ApiUrlParameter objApiUrlParameter = new ApiUrlParameter(this.APICode);
            // The caller must set SpineAPIType before calling CallAPI, because this copy is the
            // only way it reaches the URL builder.
            objApiUrlParameter.SpineAPIType = SpineAPIType;

            // These reads overwrite whatever the caller assigned to AuthType, HeaderKey and
            // HeaderValue. Key and value are trimmed; AuthType is not.
            this.AuthType = Convert.ToString((ConfigurationManager.AppSettings["AuthType"] ?? ""));
            this.HeaderKey = Convert.ToString((ConfigurationManager.AppSettings["HeaderKey"] ?? "")).Trim();
            this.HeaderValue = Convert.ToString((ConfigurationManager.AppSettings["HeaderValue"] ?? "")).Trim();

            string strAPIUrl = objApiUrlParameter.GetAPIURL();

            string headerKey = HeaderKey;
            string headerValue = HeaderValue;
            ApiResponse jsonResp = new ApiResponse();
            try
            {
                using (HttpClient httpClient = new HttpClient())
                {
                    string credentials = headerKey + ":" + headerValue;
                    string encoded = Convert.ToBase64String(Encoding.ASCII.GetBytes(credentials));
                    // Only the exact, case-sensitive text "Basic Auth" attaches the header. For
                    // example, key "abc" and value "x" become "abc:x" before Base64 encoding.
                    if (this.AuthType == "Basic Auth")
                    {
                        httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Basic", encoded);
                    }
                    try
                    {
                        HttpResponseMessage response = httpClient.GetAsync(strAPIUrl).GetAwaiter().GetResult();

                        if (response.IsSuccessStatusCode)
                        {
                            string jsonResponse = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                            jsonResp = JsonConvert.DeserializeObject<ApiResponse>(jsonResponse);
                        }
                        else
                        {
                            jsonResp.Error = string.Format("Error: {0}", response.StatusCode);
                        }
                    }
                    catch (HttpRequestException ex)
                    {
                        jsonResp.Error = "Request error: " + ex.Message;
                    }
                    return jsonResp;
                }
            }
            catch (Exception ex)
            {
                exc = ex;
                return jsonResp;
            }
        }
    }
}
