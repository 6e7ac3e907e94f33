/*
 * Appends error entries to a per-day XML log kept in an ErrorInfo folder under the application's
 * base directory. Each entry records the caller's message, the client IP, the given type's full
 * name and the exception category. When an exception is passed, it also records its message,
 * source and stack trace, followed by the local date and time. The first entry of a day creates
 * the file with a log root; later calls load the whole file, append one logEntry and save it back.
 * Every failure is swallowed, so logging never throws into the caller.
 */
using Microsoft.VisualBasic;
using System;
using System.IO;
using System.Net;
using System.Web;
using System.Xml;

namespace SylaTec
{
    public class SpineException
    {
        /// <summary>
        /// Written into the log by name via ToString, so renaming a member changes what later
        /// entries show.
        /// </summary>
        public enum SpineExceptionType
        {
            DataAccess = 1,
            DataAccessLayer = 2,
            BusinessLogic = 3,
            UserInterface = 4,
            Handled = 5,
            All_exceptions = 6,
            ERROR = 7
        }

        // The data access layer logs its failures without naming the type.
        public static void ExceptionLog(string userMsg, Exception ex, Type myType)
        {
            // Forwards with DataAccess as the category.
            ExceptionLog(userMsg, ex, myType, SpineExceptionType.DataAccess);
        }

        public static void ExceptionLog(string userMsg, Exception ex, Type myType, SpineException.SpineExceptionType expType)
        {
            try
            {
                string xmlPath = AppDomain.CurrentDomain.BaseDirectory + "ErrorInfo";
                string strIP = "";
                try
                {
                    // HttpContext.Current is null outside a request, so this dereference throws;
                    // the empty catch leaves strIP empty for the DNS fallback.
                    strIP = Convert.ToString(HttpContext.Current.Request.UserHostAddress ?? "");
                }
                catch { }


                if (strIP == "")
                {
                    // Takes the first address the host name resolves to, which may be IPv4 or
                    // IPv6.
                    strIP = Dns.GetHostAddresses(Dns.GetHostName())[0].ToString();
                }

                if (!Directory.Exists(xmlPath))
                {
                    Directory.CreateDirectory(xmlPath);
                }
                // One file per local day, named by day, month and four-digit year with no
                // separators, so entries roll over to a new file at midnight.
                string file = Path.Combine(xmlPath, string.Format("{0:ddMMyyyy}", DateAndTime.Now) + ".xml");
                if (!File.Exists(file))
                {

                    // A null encoding makes XmlTextWriter write UTF-8. The log root and the first
                    // logEntry are written together, so the file always has a root element for the
                    // append branch to find.
                    XmlTextWriter xmlelement = new XmlTextWriter(file, null);
                    xmlelement.Formatting = Formatting.Indented;
                    xmlelement.WriteStartDocument(false);
                    xmlelement.WriteStartElement("log");
                    xmlelement.WriteStartElement("logEntry");
                    xmlelement.WriteElementString("UserMsg", Convert.ToString(userMsg ?? ""));
                    xmlelement.WriteElementString("UserCode", "");
                    xmlelement.WriteElementString("IP", strIP);
                    xmlelement.WriteElementString("Type", Convert.ToString(myType?.FullName ?? ""));
                    xmlelement.WriteElementString("SpineExceptionType", Convert.ToString(expType.ToString() ?? ""));
                    if (ex != null)
                    {
                        xmlelement.WriteElementString("exMsg", Convert.ToString(ex.Message ?? ""));
                        xmlelement.WriteElementString("exSource", Convert.ToString(ex.Source ?? ""));
                        xmlelement.WriteElementString("exStackTrace", Convert.ToString(ex.StackTrace ?? ""));
                    }
                    xmlelement.WriteElementString("Date", string.Format("{0:dd-MMM-yyyy}", DateAndTime.Now));
                    // hh with tt gives a 12-hour clock with an AM/PM marker, e.g. 03:07 PM.
                    xmlelement.WriteElementString("Time", string.Format("{0:hh:mm tt}", DateAndTime.Now));
                    xmlelement.WriteEndElement();
                    xmlelement.WriteEndElement();
                    xmlelement.WriteEndDocument();
                    xmlelement.Flush();
                    xmlelement.Close();
                }
                else
                {
                    XmlDocument xmldoc = new XmlDocument();
                    // Loads the whole existing log. A malformed file makes Load throw, the outer
                    // catch swallows it, and this entry is lost while the file stays as it was.
                    xmldoc.Load(file);
                    XmlNode newEntry = xmldoc.CreateNode(XmlNodeType.Element, "logEntry", "");
                    XmlElement newEntryUserMsg = xmldoc.CreateElement("UserMsg");
                    newEntryUserMsg.InnerText = Convert.ToString(userMsg ?? "");
                    XmlElement newEntryUserCode = xmldoc.CreateElement("UserCode");
                    newEntryUserCode.InnerText = "";
                    XmlElement newEntryIP = xmldoc.CreateElement("IP");
                    newEntryIP.InnerText = strIP;
                    XmlElement newEntryType = xmldoc.CreateElement("Type");
                    newEntryType.InnerText = Convert.ToString(myType?.FullName ?? "");
                    XmlElement newEntryETy = xmldoc.CreateElement("SpineExceptionType");
                    newEntryETy.InnerText = Convert.ToString(expType.ToString() ?? "");

                    // Children are appended in the same order the new-file branch writes them, so
                    // every entry has the same layout.
                    newEntry.AppendChild(newEntryUserMsg);
                    newEntry.AppendChild(newEntryUserCode);
                    newEntry.AppendChild(newEntryIP);
                    newEntry.AppendChild(newEntryType);
                    newEntry.AppendChild(newEntryETy);
                   
                    if (ex != null)
                    {
                        XmlElement newEntryExMsg = xmldoc.CreateElement("exMsg");
                        newEntryExMsg.InnerText = Convert.ToString(ex.Message ?? "");
                        XmlElement newEntryExSrc = xmldoc.CreateElement("exSource");
                        newEntryExSrc.InnerText = Convert.ToString(ex.Source ?? "");
                        XmlElement newEntryExStack = xmldoc.CreateElement("exStackTrace");
                        newEntryExStack.InnerText = Convert.ToString(ex.StackTrace ?? "");

                        newEntry.AppendChild(newEntryExMsg);
                        newEntry.AppendChild(newEntryExSrc);
                        newEntry.AppendChild(newEntryExStack);
                    }
                    XmlElement newEntryDate = xmldoc.CreateElement("Date");
                    newEntryDate.InnerText = string.Format("{0:dd-MMM-yyyy}", DateAndTime.Now);
                    XmlElement newEntryTime = xmldoc.CreateElement("Time");
                    newEntryTime.InnerText = string.Format("{0:hh:mm tt}", DateAndTime.Now);

                    newEntry.AppendChild(newEntryDate);
                    newEntry.AppendChild(newEntryTime);
                    
                    // Appends under the log root created by the first branch, then rewrites the
                    // full file.
                    xmldoc.DocumentElement.AppendChild(newEntry);
                    xmldoc.Save(file);
                }

            }
            catch
            {

            }
        }
    }
}
