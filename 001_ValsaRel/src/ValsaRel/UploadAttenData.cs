/*
 * Looks up employee and company data in the attendance database through an IDatabase object chosen
 * by a provider string, given directly or taken from the session. GetEmpCode maps an employee's
 * external code to the internal emp_code and its join and resign dates, and GetAttendanceFormat
 * reads a company's numeric Setting value. Both methods share one command and reader field, return
 * 0 when the input is blank, no row matches or any exception occurs, and close the reader in
 * finally.
 */
using System;
using System.Linq;
using System.Text;

using System.Configuration;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.OleDb;
using Microsoft.VisualBasic;
using System.Data.Common;
namespace ValsaRel
{
    public class UploadAttenData
    {
        private OleDbCommand mCmd1;
        private OleDbConnection mCon;
        private OleDbDataAdapter da1;
        private string mProvider = "";
        private string compcode = "";
        private StringBuilder sb = null;
        private DbDataReader mdr = null;
        private PelriZa.Interface.IDatabase objDB = null;
        
        /// <summary>
        /// Used when the provider string is known, such as outside a web request.
        /// </summary>
        public UploadAttenData(string mProvider)
        {
            this.mProvider = mProvider;
            objDB = PelriZa.Factory.GalroNor.CreateFactory(this.mProvider);
        }
        /// <summary>
        /// Reads the provider and company code from the session; only this constructor sets
        /// compcode.
        /// </summary>
        public UploadAttenData()
        {
            Page page = new Page();
            mProvider = Convert.ToString(page.Session["Provider"]);
            compcode = Convert.ToString(page.Session["CompanyCode"]);
            objDB = PelriZa.Factory.GalroNor.CreateFactory(mProvider);
        }
       
        public int GetEmpCode(string mEmp_t_code, ref DateTime Do_Join, ref DateTime Do_Resign, string mfilter = "")
        {
            try
            {
                // A blank or all-space code returns 0 at once without a query.
                if (mEmp_t_code.Trim() == string.Empty)
                {
                    return 0;
                }
                int function_return = 0;

                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();

                sb.Append(" SELECT emp_code,do_join,do_resign FROM empinfo ");

                sb.Append(" WHERE empinfo.emp_t_code = ? ");
                sb.Append(" and empinfo.Checker = 'Y' ");
                // mfilter is appended as raw SQL right after the Checker clause with no separator,
                // so it must start with a space and a keyword such as " and ...".
                sb.Append(mfilter);
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@emp_t_code", OleDbType.VarChar).Value = mEmp_t_code;
                mdr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (mdr.HasRows)
                {
                    mdr.Read();
                    // Conversion.Val takes the leading numeric part of the text, so "123" gives
                    // 123 and text with no leading digits gives 0.
                    function_return = Convert.ToInt32(Conversion.Val(Convert.ToString(mdr["emp_code"])));
                    Do_Join = Convert.ToDateTime(mdr["do_join"]);
                    // Do_Join and Do_Resign are overwritten only when a row matches; otherwise the
                    // caller's values stay unchanged.
                    Do_Resign = Convert.ToDateTime(mdr["do_resign"]);
                }

                mdr.Close();
                return function_return;
            }
            catch (Exception e)
            {
                // Any failure returns 0, the same value as "not found", so callers cannot tell the
                // two apart.
                return 0;
            }
            finally
            {
                if (mdr != null)
                {
                    if (!mdr.IsClosed)
                    {
                        mdr.Close();
                    }
                }

            }
        }
        public int GetAttendanceFormat(int pCompId)
        {
            try
            {
                // A company id of 0 returns 0 without a query.
                if (pCompId == 0)
                {
                    return 0;
                }
                int function_return = 0;

                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();

                sb.Append(" SELECT Setting FROM user_info ");
                sb.Append(" WHERE CompId = ? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@CompId", OleDbType.Integer).Value = pCompId;
                mdr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (mdr.HasRows)
                {
                    mdr.Read();
                    // Only the first row's Setting is read; "2" gives 2, and a non-numeric value
                    // gives 0.
                    function_return = Convert.ToInt32(Conversion.Val(Convert.ToString(mdr["Setting"])));
                }

                mdr.Close();
                return function_return;
            }
            catch (Exception e)
            {
                return 0;
            }
            finally
            {
                if (mdr != null)
                {
                    if (!mdr.IsClosed)
                    {
                        mdr.Close();
                    }
                }

            }
        }


    }
}
