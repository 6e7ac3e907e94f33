/*
 * Carries one chat question with its answer text, answer settings, keywords and date, as ChatAppQA
 * fills it from AppQueries rows.
 */
using System;
using System.Web;

namespace SpineWorkFlow
{
    public class ChatApp
    {
        public int QID { get; set; }
        public string Question { get; set; }
        public string Answer { get; set; }
        public byte AnsMode { get; set; }
        public string KeyWords { get; set; }
        public byte QasType { get; set; }
        public string AnsCls { get; set; }
        public string AnsPara { get; set; }
        public DateTime QDate { get; set; }
    }
}
