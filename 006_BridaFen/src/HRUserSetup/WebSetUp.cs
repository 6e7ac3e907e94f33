/*
 * Loads the portal's web and notification settings into string properties by matching each
 * UserSetup row's SetupType to a property name at run time. Both public loaders pass a
 * DisplayValue to Fill. Fill gets the rows through PayslipUserSetUp.getUserSetup and sets each
 * property that matches.
 */
using System;
using System.Data;
using System.Reflection;
using System.Web;

namespace HRUserSetup
{
    // The portal's web and notification settings, kept in UserSetup under DisplayValue
    // 'WebSetUp' and 'NotificationSetup', one row a setting named as the property it fills.
    public partial class WebSetUp
    {
        private PelriZa.Interface.IDatabase objDB;
        private string mProvider;

        public string HideQueryCountToHR { get; set; }
        public string EditReqEmail { get; set; }
        public string BranchTransNoti { get; set; }
        public string GradeTransNoti { get; set; }
        public string DeptTransNoti { get; set; }
        public string DivisionTransNoti { get; set; }
        public string GroupTransNoti { get; set; }
        public string CategoryTransNoti { get; set; }
        public string DesigTransNoti { get; set; }
        public string UnitTransNoti { get; set; }
        public string EmpStatusNoti { get; set; }

        /// <summary>
        /// The provider comes from the current HTTP session, so this constructor needs a live
        /// request with a session. Convert.ToString turns a missing "Provider" entry into an empty
        /// string rather than null.
        /// </summary>
        public WebSetUp() : this(Convert.ToString(HttpContext.Current.Session["Provider"])) { }

        public WebSetUp(string mProvider)
        {
            this.mProvider = mProvider;
            objDB = PelriZa.Factory.GalroNor.CreateFactory(mProvider);
        }

        public void ReturnWebSetup()
        {
            Fill("WebSetUp");
        }

        public void ReturnNotificationSetup()
        {
            Fill("NotificationSetup");
        }

        private void Fill(string pDisplayValue)
        {
            foreach (DataRow dr in new PayslipUserSetUp(mProvider).getUserSetup(pDisplayValue).Rows)
            {
                // The match ignores case, so a SetupType of "editreqemail" fills EditReqEmail.
                // Rows that name no public instance property are skipped, and a later row for the
                // same name overwrites an earlier one.
                PropertyInfo p = GetType().GetProperty(Convert.ToString(dr["SetupType"]), BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (p != null)
                    p.SetValue(this, Convert.ToString(dr["SetupValue"]));
            }
        }
    }
}
