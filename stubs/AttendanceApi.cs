// Stand-in for the attendance vendor's API, the outside server that service 004
// (BL_SpineAPIType1.SpineAPICall) calls. It serves the punches of a JSON file (a list of
// { "Name", "Empcode", "PunchDate": "dd/MM/yyyy HH:mm:ss" }) whose time falls between the
// request's FromDate and ToDate parameters (dd/MM/yyyy_HH:mm, as ApiUrlParameter writes them),
// in the JSON that BL_SpineAPIType1.ApiResponse reads. It runs in the tests, and on its own
// (services/AttendanceApi) for the service: AttendanceApi.exe <prefix> <punches file>.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;

namespace AttendanceApiStandIn
{
    public class AttendanceApiServer
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string punchFile;

        public AttendanceApiServer(string prefix, string punchFile)
        {
            this.punchFile = punchFile;
            listener.Prefixes.Add(prefix);
        }

        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    try { Answer(listener.GetContext()); }
                    catch (HttpListenerException) { }
                    catch (ObjectDisposedException) { }
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop() { listener.Close(); }

        private void Answer(HttpListenerContext ctx)
        {
            DateTime from, to;
            object answer;
            if (!ParseDate(ctx.Request.QueryString["FromDate"], out from) || !ParseDate(ctx.Request.QueryString["ToDate"], out to))
            {
                answer = new { Error = "true", Msg = "FromDate and ToDate (dd/MM/yyyy_HH:mm) are required.", PunchData = new object[0] };
            }
            else
            {
                var punches = JsonConvert.DeserializeObject<List<Dictionary<string, string>>>(File.ReadAllText(punchFile))
                    .Where(p => DateTime.ParseExact(p["PunchDate"], "dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture) is DateTime t && t >= from && t <= to)
                    .ToList();
                answer = new { Error = "false", Msg = punches.Count + " punch(es)", PunchData = punches };
            }
            byte[] body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(answer));
            ctx.Response.ContentType = "application/json";
            ctx.Response.OutputStream.Write(body, 0, body.Length);
            ctx.Response.Close();
        }

        private static bool ParseDate(string value, out DateTime date)
        {
            return DateTime.TryParseExact(value ?? "", "dd/MM/yyyy_HH:mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out date);
        }

        public static void Main(string[] args)
        {
            var server = new AttendanceApiServer(args[0], args[1]);
            server.Start();
            Console.WriteLine("Attendance API stand-in listening on " + args[0]);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
