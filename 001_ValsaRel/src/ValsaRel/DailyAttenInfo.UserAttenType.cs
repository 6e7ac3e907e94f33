/*
 * Looks up the UserAttenType of the first row whose SpineType equals the given value, returning an
 * empty string when none match or filtering throws.
 */
using System;
using System.Data;
using System.Web;

namespace ValsaRel
{
    public partial class DailyAttenInfo
    {
        public string ReturnUserAttentype(DataTable dt, string pAttenType)
        {
            string retrunground = "";

            try
            {
        
                // DefaultView is the table's shared view, so this filter stays on it after return.
                DataView dv = dt.DefaultView; 

                // Doubling quotes keeps the value literal, so O'Neil becomes 'O''Neil', and null
                // matches an empty SpineType.
                dv.RowFilter = "SpineType = '" + (pAttenType ?? "").Replace("'", "''") + "'";

                if (dv.Count > 0)
                {
                    retrunground = Convert.ToString(dv[0]["UserAttenType"]);

                }

                return retrunground;

            }
            catch (Exception ex)
            {
              
                // A missing column or a bad filter lands here and returns "".
                return retrunground;
            }
        }
    }
}
