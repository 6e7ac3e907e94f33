/*
 * Copies MENU_ALLOW and admin_menu from the table named in strTempTable into menu_info, matching
 * rows on SrId. For SQL Server, one joined update sets both columns. For Oracle and MySQL, the
 * temp table is read first, and only if it has rows do two correlated updates run, one per column.
 * Any other database type runs nothing and still returns true. Errors are stored in ex and
 * reported as false.
 */
using System;
using WebConnection;
using System.Data;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Text;
using System.Data.OleDb;
using PelriZa;
using PelriZa.Interface;

namespace SpineWorkFlow
{
	public partial class WebUpgrade
	{
		private bool UpdateMenufromTemp()
		{
			try
			{
				// mCmd1 is filled by reference, and only its text and cleared parameters are
				// passed to objDB.
				BraneBex.GetCommand(ref mCmd1);
				sb = new StringBuilder();
				DataTable dt = new DataTable();

				switch (BraneBex.GDatabaseType)
				{
					case (int)BraneBex.GetDatabaseType.SqlServer:
						sb.Append(" Update menu_info ");
						sb.Append(" Set menu_info.MENU_ALLOW = ");
						sb.Append(strTempTable);
						sb.Append(".MENU_ALLOW, ");
						sb.Append(" menu_info.admin_menu=");
						sb.Append(strTempTable);
						sb.Append(".admin_menu ");
						// The inner join leaves menu_info rows with no SrId match in the temp
						// table unchanged.
						sb.Append(" from menu_info  inner join ");
						sb.Append(strTempTable);
						sb.Append(" on menu_info.SrId = ");
						sb.Append(strTempTable);
						sb.Append(".SrId");
						mCmd1.CommandText = sb.ToString();
						mCmd1.Parameters.Clear();
						objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
						break;
					case (int)BraneBex.GetDatabaseType.Oracle:
					case (int)BraneBex.GetDatabaseType.MySQL:
						sb.Append(" select SrId, MENU_ALLOW from " + strTempTable);
						mCmd1.CommandText = sb.ToString();
						mCmd1.Parameters.Clear();
						ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
						// A null or empty result skips both updates, and the method still returns
						// true.
						if (ds != null)
						{
							if (ds.Tables[0].Rows.Count > 0)
							{
								sb.Clear();
								sb.Append(" Update menu_info a ");
								sb.Append(" Set a.MENU_ALLOW = (select b.MENU_ALLOW ");
								sb.Append(" from " + strTempTable + " b ");
								sb.Append(" where a.SrId = b.SrId and b.MENU_ALLOW is not null) ");
								// The outer where limits the update to SrIds present in the temp
								// table. A duplicate SrId there makes the subquery return several
								// rows, so the statement fails and lands in the catch.
								sb.Append(" where a.srid in (select srid from " + strTempTable + ")");
								mCmd1.CommandText = sb.ToString();
								mCmd1.Parameters.Clear();
								objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);

								sb.Clear();
								sb.Append(" Update menu_info a ");
								sb.Append(" Set a.admin_menu = (select b.admin_menu ");
								sb.Append(" from " + strTempTable + " b ");
								sb.Append(" where a.SrId = b.SrId and b.admin_menu is not null) ");
								sb.Append(" where a.srid in (select srid from " + strTempTable + ")");
								mCmd1.CommandText = sb.ToString();
								mCmd1.Parameters.Clear();
								objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
							}
						}
						break;
				}

				return true;
			}
			catch (Exception excep)
			{
				ex = excep;
				return false;
			}
		}
	}
}
