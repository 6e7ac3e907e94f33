/*
 * Stores and reads holiday calendars in the Holidays table, and links employees to those calendars
 * through the empinfo and EmpUserLogin tables. Each method builds SQL text in sb and puts its
 * values into mCmd1 in the same order as the positional ? markers. It then hands both to objDB,
 * the database object created once in the constructor. The instance properties carry the current
 * holiday in both directions: SaveHolidays, DeleteHolidays, CopyCalendar and the duplicate check
 * read them, while CallFillHolidays and the count method write them back. Writes that touch many
 * rows (copying a calendar, saving an employee calendar, publishing) run inside one objDB
 * transaction and roll back together on any failure. Grid methods only configure a SqlDataSource
 * the caller owns, and errors are caught and kept in ex or in GlobalFunctions.gException instead
 * of being thrown.
 */
using System;
using System.Linq;
using System.Text;
using System.Data.OleDb;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using Microsoft.VisualBasic;
using System.Web;
using WebConnection;
using System.Web.UI.WebControls;

namespace ValsaRel
{
    public class Holidays
    {
        /// <summary>
        /// Every method replaces this builder, and mCmd1 is shared in the same way, so two
        /// overlapping calls on one instance would overwrite each other's SQL and parameters.
        /// </summary>
        private StringBuilder sb;
        /// <summary>
        /// Only HolidayOptedCheck uses this field. The other readers use a local variable of the
        /// same name, which hides it.
        /// </summary>
        private DbDataReader dr;
        /// <summary>
        /// BraneBex.GetCommand fills this command. Here it only carries CommandText and Parameters
        /// into objDB, which does the actual execution.
        /// </summary>
        private OleDbCommand mCmd1 = null;
        private OleDbConnection mCon = null;
        private OleDbDataAdapter da1 = null;
        /// <summary>
        /// The string passed to the constructor. It picks the objDB implementation, becomes the
        /// SqlDataSource ConnectionString in the fill methods, and is given to GetMaxID in
        /// SaveHolidays.
        /// </summary>
        private String mProvider = "";
        /// <summary>
        /// Holds the last exception caught by a method that reports through this field. No method
        /// ever sets it back to null, so a value found here may come from an earlier call.
        /// </summary>
        public Exception ex = null;
        /// <summary>
        /// Every query, non-query and transaction in this class goes through this one object, so
        /// BeginTrans, ExecTrans and CommitTrans or RollbackTrans must all be called on it.
        /// </summary>
        PelriZa.Interface.IDatabase objDB = null;

        /// <summary>
        /// These values match the CalType column: HolidaysFill keeps only rows with 0, and the
        /// optional-holiday reports keep only rows with 1.
        /// </summary>
        public enum CalenderType
        {
            General = 0,
            UserDefined = 1
        }

        /// <summary>
        /// These values match the HolidayType column, which the SQL maps from 0 to 'Mandatory' and
        /// from 1 to 'Optional'. CopyCalendar treats any other value as "no type filter".
        /// </summary>
        public enum HolidayTypeEnum
        {
            Mandatory = 0,
            Optional = 1
        }

        public Holidays(String mProvider)
        {
            this.mProvider = mProvider;
            // The factory is chosen from the same string that later serves as the connection
            // string.
            objDB = PelriZa.Factory.GalroNor.CreateFactory(this.mProvider);
        }

        #region Public Properties

        /// <summary>
        /// A value of 0 marks a new record in SaveHolidays. A nonzero value names the row to
        /// update, load or delete, and CheckDuplicateCalendarAndDate excludes that row.
        /// </summary>
        public int SerialNo { get; set; }
        public DateTime Dt { get; set; }
        public String Remarks { get; set; }
        public String EmpCalendar { get; set; }
        public int CalType { get; set; }
        public String HolidayImage { get; set; }
        public String AttenType { get; set; }
        public int HolidayType { get; set; }
        /// <summary>
        /// Only GetHolidaysCountForCalenderInYear sets these three counts. They keep their old
        /// values if that call fails.
        /// </summary>
        public int HolidaysCount { get; set; }
        public int MandatoryCount { get; set; }
        public int OptionalCount { get; set; }

        #endregion

        /// <summary>
        /// Sets up mSqlDataSource to list General calendar holidays (CalType 0), with optional
        /// filters on calendar name and year. Rows come back ordered by date, and HolidayType is
        /// returned as a text label rather than a number.
        /// </summary>
        public void HolidaysFill(ref SqlDataSource mSqlDataSource, String pEmpCalender, Int32 pYear, String filterCond)
        {
            sb = new StringBuilder();
            sb.Append(" select SerialNo, Dt, EmpCalendar, Remarks ");

            // Each database dialect gets its own way of turning the number into a label. For
            // example, HolidayType 1 becomes 'Optional' and any value other than 0 or 1 becomes
            // NULL. A database type not listed here adds no HolidayType column at all.
            switch (WebConnection.BraneBex.GDatabaseType)
            {
                case (Int16)BraneBex.GetDatabaseType.MsAccess:
                    sb.Append(" ,iif(HolidayType=0,'Mandatory',iif(HolidayType=1,'Optional',NULL)) AS HolidayType ");
                    break;
                case (Int16)BraneBex.GetDatabaseType.SqlServer:
                case (Int16)BraneBex.GetDatabaseType.MySQL:
                    sb.Append(" ,CASE HolidayType ");
                    sb.Append(" WHEN 0 THEN 'Mandatory' ");
                    sb.Append(" WHEN 1 THEN 'Optional' END AS HolidayType ");
                    break;
                case (Int16)BraneBex.GetDatabaseType.Oracle:
                    sb.Append(" ,DECODE (HolidayType, ");
                    sb.Append(" 0,'Mandatory', ");
                    sb.Append(" 1,'Optional') AS HolidayType ");
                    break;
            }

            // The fixed CalType = 0 condition lets every clause added later start with "and".
            sb.Append("  from Holidays where CalType = 0 ");

            mSqlDataSource.SelectParameters.Clear();
            // An empty name skips the calendar filter, so holidays from all calendars are listed.
            // Each marker and its SelectParameter are added together because ? markers bind by
            // position.
            if (pEmpCalender != "")
            {
                sb.Append(" and Holidays.EmpCalendar = ? ");
                mSqlDataSource.SelectParameters.Add("@EmpCalendar", TypeCode.String, pEmpCalender);
            }
            // A year of 0 means no date limit. Otherwise both bounds are midnight, on the first
            // and last day of pYear, and both are inclusive.
            if (pYear != 0)
            {
                sb.Append(" and ( Holidays.Dt >= ? and Holidays.Dt <= ? ) ");
                mSqlDataSource.SelectParameters.Add("@FromDt", TypeCode.DateTime, new DateTime(pYear, 01, 01).Date.ToString());
                mSqlDataSource.SelectParameters.Add("@ToDt", TypeCode.DateTime, new DateTime(pYear, 12, 31).Date.ToString());
            }

            // filterCond is pasted in as given, after the fixed conditions and before ORDER BY. It
            // must be empty or begin with "and", and it must contain no ? markers, because no
            // parameters are added for it.
            sb.Append(filterCond);
            sb.Append("  order by Dt ");

            mSqlDataSource.SelectCommand = sb.ToString();
            mSqlDataSource.ProviderName = objDB.ProviderName;
            mSqlDataSource.ConnectionString = mProvider;
            // No query runs here. The data is read later, when the data source performs its
            // select.
            objDB.GetSqlDataSource(ref mSqlDataSource);
        }

        /// <summary>
        /// Inserts a new row when SerialNo is 0 and updates that row otherwise. Failures are stored
        /// in ex, so the caller must check ex because nothing is returned.
        /// </summary>
        public void SaveHolidays()
        {
            try
            {
                sb = new StringBuilder();
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                if (SerialNo == 0)
                {
                    sb.Append(" Insert Into Holidays (Dt, Remarks, EmpCalendar, HolidayImage, ");
                    sb.Append(" HolidayType,AttenType,CalType,SerialNo) ");
                    sb.Append(" Values ( ?, ?, ?, ?, ");
                    sb.Append(" ?, ?, ?, ?) ");
                }
                else
                {
                    sb.Append(" Update Holidays Set Dt = ?, Remarks = ?, ");
                    sb.Append(" EmpCalendar = ?, HolidayImage = ?, HolidayType = ? ");
                    sb.Append(" Where SerialNo = ? ");
                }

                mCmd1.CommandText = sb.ToString();

                // Parameters bind by position, not by name. For an insert the order is Dt,
                // Remarks, EmpCalendar, HolidayImage, HolidayType, AttenType, CalType, SerialNo,
                // which matches the eight column markers.
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Dt", OleDbType.Date).Value = Dt;
                mCmd1.Parameters.Add("@Remarks", OleDbType.VarChar).Value = Remarks;
                mCmd1.Parameters.Add("@EmpCalendar", OleDbType.VarChar).Value = EmpCalendar;
                mCmd1.Parameters.Add("@HolidayImage", OleDbType.VarChar).Value = HolidayImage;
                mCmd1.Parameters.Add("@HolidayType", OleDbType.Integer).Value = HolidayType;
                // AttenType and CalType are added only for an insert. An update has just six
                // markers, so its sixth marker is the SerialNo in the WHERE clause, and an update
                // therefore never changes AttenType or CalType.
                if (SerialNo == 0)
                {
                    mCmd1.Parameters.Add("@AttenType", OleDbType.VarChar).Value = AttenType;
                    mCmd1.Parameters.Add("@CalType", OleDbType.Integer).Value = CalType;
                    // The new key comes from DbCommon.GetMaxID and is written back into SerialNo.
                    // Calling SaveHolidays again on the same object then updates this row instead
                    // of inserting a second one.
                    SerialNo = WebConnection.DbCommon.GetMaxID("Holidays", "SerialNo", mProvider);
                }
                mCmd1.Parameters.Add("@SerialNo", OleDbType.Integer).Value = SerialNo;
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
            }
            catch (Exception ex)
            {
                this.ex = ex;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Loads the row named by SerialNo into the properties. If no row matches, the properties
        /// keep their earlier values and ex is not set.
        /// </summary>
        public void CallFillHolidays()
        {
            DbDataReader dr = null;
            try
            {
                sb = new StringBuilder();
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb.Append(" select Dt,Remarks,EmpCalendar,HolidayImage, ");
                sb.Append(" AttenType,HolidayType,CalType from Holidays ");
                sb.Append(" where SerialNo = ? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@SrNo", OleDbType.Integer).Value = SerialNo;
                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (dr.HasRows)
                {
                    // Only the first row is read, so SerialNo is expected to pick out at most one
                    // holiday.
                    dr.Read();
                    // A NULL in Dt, HolidayType or CalType makes the conversion throw, and the
                    // exception lands in ex. A NULL in a text column becomes an empty string.
                    Dt = Convert.ToDateTime(dr["Dt"]);
                    EmpCalendar = Convert.ToString(dr["EmpCalendar"]);
                    HolidayImage = Convert.ToString(dr["HolidayImage"]);
                    AttenType = Convert.ToString(dr["AttenType"]);
                    Remarks = Convert.ToString(dr["Remarks"]);
                    HolidayType = Convert.ToInt32(dr["HolidayType"]);
                    CalType = Convert.ToInt32(dr["CalType"]);
                }
                dr.Close();
            }
            catch (Exception ex)
            {
                this.ex = ex;
            }
            finally
            {
                // If an exception stopped the method before the reader was closed, it is closed
                // here.
                if (dr != null)
                {
                    if (!dr.IsClosed)
                    {
                        dr.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the row whose key is SerialNo. It returns true whenever the statement runs, even
        /// if no row matched. On failure it returns false and puts the message in ErrMsg.
        /// </summary>
        public Boolean DeleteHolidays(ref String ErrMsg)
        {
            sb = new StringBuilder();
            WebConnection.BraneBex.GetCommand(ref mCmd1);
            try
            {
                sb.Append(" Delete From Holidays Where SerialNo = ? ");

                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@ShiftId", OleDbType.Integer).Value = SerialNo;
                objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                return true;
            }
            catch (Exception ex)
            {
                ErrMsg = ex.Message;
                this.ex = ex;
                return false;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Returns the EmpCalendar column of Holidays, ordered by name, or null on error with the
        /// exception in ex.
        /// </summary>
        public DataTable GetDistinctEmpCalender(String pFilter = "")
        {
            sb = new StringBuilder();
            DataSet ds = new DataSet();
            DataTable distinctTable = new DataTable();

            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                // The where 1=1 keeps the SQL valid when pFilter is empty, and lets a non-empty
                // pFilter start with "and".
                sb.Append(" select EmpCalendar from Holidays where 1=1  ");
                sb.Append(pFilter);
                sb.Append(" order by EmpCalendar ");

                mCmd1.CommandText = sb.ToString();

                distinctTable = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                return distinctTable;
            }
            catch (Exception ex)
            {
                this.ex = ex;
                distinctTable = null;
                return null;
            }
        }

        /// <summary>
        /// Returns the years that hold holidays for one calendar, newest first, in a column named
        /// yr. It returns null on error.
        /// </summary>
        public DataTable GetDistinctYearofHolidays(string pEmpCalender,String pFilter = "")
        {
            sb = new StringBuilder();
            DataSet ds = new DataSet();
            DataTable distinctTable = new DataTable();

            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                // Access, MySQL and SQL Server share the YEAR() form through empty case labels,
                // while Oracle needs EXTRACT.
                switch (WebConnection.BraneBex.GDatabaseType)
                {
                    case (Int16)BraneBex.GetDatabaseType.MsAccess:

                    case (Int16)BraneBex.GetDatabaseType.MySQL:

                    case (Int16)BraneBex.GetDatabaseType.SqlServer:
                        sb.Append(" select distinct YEAR(dt) as yr from Holidays where 1=1  ");
                        sb.Append(" and EmpCalendar = ? ");
                        // pFilter follows the single EmpCalendar marker, and only one parameter is
                        // ever added. Any ? inside pFilter would therefore have no value.
                        sb.Append(pFilter);
                        sb.Append(" order by YEAR(dt) desc ");
                        break;

                    case (Int16)BraneBex.GetDatabaseType.Oracle:
                        sb.Append(" select distinct EXTRACT(year from dt) as yr from Holidays where 1=1 ");
                        sb.Append(" and EmpCalendar = ? ");
                        sb.Append(pFilter);
                        sb.Append(" order by EXTRACT(year from dt) desc ");
                        break;

                }
                
                mCmd1.CommandText = sb.ToString();

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@EmpCalendar", OleDbType.VarChar).Value = pEmpCalender;

                distinctTable = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                return distinctTable;
            }
            catch (Exception ex)
            {
                this.ex = ex;
                distinctTable = null;
                return null;
            }
        }

        /// <summary>
        /// Copies one year of holidays from the calendar in the EmpCalendar property into
        /// pNewCalendarName, first replacing whatever that calendar already has for the year. It
        /// returns false after a rollback on any error.
        /// </summary>
        public bool CopyCalendar(int pYear, String pNewCalendarName, Int16 pHolidayType)
        {
            DataSet ds = new DataSet();
            DataTable dt = new DataTable();

            try
            {
                sb = new StringBuilder();
                WebConnection.BraneBex.GetCommand(ref mCmd1);

                sb.Clear();
                sb.Append(" SELECT  Dt, Remarks, HolidayImage, AttenType, HolidayType, CalType ");
                sb.Append(" FROM  Holidays ");
                sb.Append(" where EmpCalendar = ?  and ( Dt >= ? and Dt <= ? ) ");
                // The type filter applies only for 0 (Mandatory) or 1 (Optional). Any other value,
                // such as -1, copies holidays of every type.
                if (pHolidayType == Convert.ToInt16(HolidayTypeEnum.Mandatory) || pHolidayType == Convert.ToInt16(HolidayTypeEnum.Optional))
                {
                    sb.Append(" And HolidayType=?");
                }
                mCmd1.CommandText = sb.ToString();

                mCmd1.Parameters.Clear();
                // The source calendar comes from the EmpCalendar property, so it must be set
                // before calling this method.
                mCmd1.Parameters.Add("@EmpCalendar", OleDbType.VarChar).Value = EmpCalendar;
                mCmd1.Parameters.Add("@fromDt", OleDbType.Date).Value = new DateTime(pYear, 1, 1).Date;
                mCmd1.Parameters.Add("@toDt", OleDbType.Date).Value = new DateTime(pYear, 12, 31).Date;
                if (pHolidayType == Convert.ToInt16(HolidayTypeEnum.Mandatory) || pHolidayType == Convert.ToInt16(HolidayTypeEnum.Optional))
                {
                    mCmd1.Parameters.Add("@HolidayType", OleDbType.TinyInt).Value = pHolidayType;
                }
                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                // These source rows are read before BeginTrans, so the read is not part of the
                // transaction that follows.
                dt = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));

                // From here on, the delete and all inserts commit or roll back as one unit. A
                // failure part-way through leaves the target calendar as it was.
                objDB.BeginTrans();
                sb.Clear();
                // The delete clears the target's whole year whatever pHolidayType is. For example,
                // with pHolidayType 1 the target ends the year holding only the copied optional
                // holidays.
                sb.Append(" Delete from Holidays where EmpCalendar = ? ");
                sb.Append(" and ( Dt >= ? and Dt <= ? ) ");
                mCmd1.CommandText = sb.ToString();

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@EmpCalendar", OleDbType.VarChar).Value = pNewCalendarName;
                mCmd1.Parameters.Add("@fromDt", OleDbType.Date).Value = new DateTime(pYear, 1, 1).Date;
                mCmd1.Parameters.Add("@toDt", OleDbType.Date).Value = new DateTime(pYear, 12, 31).Date;
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                sb.Clear();
                sb.Append(" Insert Into Holidays (Dt, Remarks, EmpCalendar, HolidayImage, ");
                sb.Append(" HolidayType,AttenType,CalType,SerialNo) ");
                sb.Append(" Values ( ?, ?, ?, ?, ");
                sb.Append(" ?, ?, ?, ?) ");

                mCmd1.CommandText = sb.ToString();

                // If the source year is empty, the loop does nothing, and the target year is
                // simply cleared.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@Dt", OleDbType.Date).Value = Convert.ToDateTime(dt.Rows[i]["Dt"]);
                    mCmd1.Parameters.Add("@Remarks", OleDbType.VarChar).Value = Convert.ToString(dt.Rows[i]["Remarks"]);
                    mCmd1.Parameters.Add("@EmpCalendar", OleDbType.VarChar).Value = pNewCalendarName;
                    mCmd1.Parameters.Add("@HolidayImage", OleDbType.VarChar).Value = Convert.ToString(dt.Rows[i]["HolidayImage"]);
                    // Going through a string and Conversion.Val makes a NULL value come out as 0
                    // instead of throwing.
                    mCmd1.Parameters.Add("@HolidayType", OleDbType.Integer).Value = Convert.ToInt32(Conversion.Val(Convert.ToString(dt.Rows[i]["HolidayType"])));
                    mCmd1.Parameters.Add("@AttenType", OleDbType.VarChar).Value = Convert.ToString(dt.Rows[i]["AttenType"]);
                    mCmd1.Parameters.Add("@CalType", OleDbType.Integer).Value = Convert.ToInt32(Conversion.Val(Convert.ToString(dt.Rows[i]["CalType"])));
                    // Each copy gets its own key from GetMaxID, which is given objDB, the object
                    // holding the open transaction. SerialNo ends up holding the key of the last
                    // row inserted.
                    SerialNo = WebConnection.DbCommon.GetMaxID("Holidays", "SerialNo", objDB);
                    mCmd1.Parameters.Add("@SerialNo", OleDbType.Integer).Value = SerialNo;
                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                }

                objDB.CommitTrans(true);
                return true;
            }
            catch (Exception ex)
            {
                this.ex = ex;
                objDB.RollbackTrans(true);
                return false;
            }
        }

        /// <summary>
        /// Sets up mSqlDataSource to list one calendar's holidays, with an optional year filter,
        /// sorted by type and then by date. Unlike HolidaysFill it requires a calendar name and
        /// does not filter on CalType.
        /// </summary>
        public void EmpCalenderHolidaysFill(ref SqlDataSource mSqlDataSource, String pEmpCalender, Int32 pYear, String filterCond)
        {
            sb = new StringBuilder();
            // The date is selected twice (Dt and Dt1), and the type is returned as a label and
            // again as the raw number in HolidayTypeValue, so the caller has both forms.
            sb.Append(" select SerialNo, Dt, Dt AS Dt1, Remarks ");

            switch (WebConnection.BraneBex.GDatabaseType)
            {
                case (Int16)BraneBex.GetDatabaseType.MsAccess:
                    sb.Append(" ,iif(HolidayType=0,'Mandatory',iif(HolidayType=1,'Optional',NULL)) AS HolidayType ");
                    break;
                case (Int16)BraneBex.GetDatabaseType.SqlServer:
                case (Int16)BraneBex.GetDatabaseType.MySQL:
                    sb.Append(" ,CASE HolidayType ");
                    sb.Append(" WHEN 0 THEN 'Mandatory' ");
                    sb.Append(" WHEN 1 THEN 'Optional' END AS HolidayType ");
                    break;
                case (Int16)BraneBex.GetDatabaseType.Oracle:
                    sb.Append(" ,DECODE (HolidayType, ");
                    sb.Append(" 0,'Mandatory', ");
                    sb.Append(" 1,'Optional') AS HolidayType ");
                    break;
            }

            sb.Append(" ,HolidayImage, AttenType, HolidayType as HolidayTypeValue from Holidays ");
            sb.Append(" where EmpCalendar = ?  ");

            mSqlDataSource.SelectParameters.Clear();
            // This parameter is always added first because the calendar marker always comes before
            // the optional date markers.
            mSqlDataSource.SelectParameters.Add("@EmpCalendar", TypeCode.String, pEmpCalender);
            if (pYear != 0)
            {
                sb.Append(" and ( Holidays.Dt >= ? and Holidays.Dt <= ? ) ");
                mSqlDataSource.SelectParameters.Add("@fromDt", TypeCode.DateTime, new DateTime(pYear, 01, 01).Date.ToString());
                mSqlDataSource.SelectParameters.Add("@toDt", TypeCode.DateTime, new DateTime(pYear, 12, 31).Date.ToString());
            }

            sb.Append(filterCond);
            sb.Append(" order by HolidayType,Dt ");

            mSqlDataSource.SelectCommand = sb.ToString();
            mSqlDataSource.ProviderName = objDB.ProviderName;
            mSqlDataSource.ConnectionString = mProvider;
            objDB.GetSqlDataSource(ref mSqlDataSource);
        }

        /// <summary>
        /// Replaces one employee calendar's holidays for pYear with the items in arr. It then
        /// points the employee at that calendar and sets IsHolidayCalOpen to 1, all in one
        /// transaction. It returns false after a rollback on failure.
        /// </summary>
        public bool SaveEmployeeSpecificHolidays(Holidays[] arr, int pYear, int pEmpCode)
        {
            try
            {
                sb = new StringBuilder();
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                // The transaction opens before arr[0] is read. An empty array therefore throws
                // inside the try, rolls back and returns false.
                objDB.BeginTrans();

                sb.Clear();
                sb.Append(" Delete from Holidays where EmpCalendar = ? ");
                sb.Append(" and ( Dt >= ? and Dt <= ? ) ");
                mCmd1.CommandText = sb.ToString();

                mCmd1.Parameters.Clear();
                // The calendar name for the delete, and for empinfo, is taken from the first item
                // only, so every item is expected to carry the same EmpCalendar.
                mCmd1.Parameters.Add("@EmpCalendar", OleDbType.VarChar).Value = arr[0].EmpCalendar;
                mCmd1.Parameters.Add("@fromDt", OleDbType.Date).Value = new DateTime(pYear, 1, 1).Date;
                mCmd1.Parameters.Add("@toDt", OleDbType.Date).Value = new DateTime(pYear, 12, 31).Date;
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);

                sb.Clear();
                sb.Append(" Insert Into Holidays (Dt, Remarks, EmpCalendar, HolidayImage, ");
                sb.Append(" HolidayType,AttenType,CalType,SerialNo) ");
                sb.Append(" Values ( ?, ?, ?, ?, ");
                sb.Append(" ?, ?, ?, ?) ");

                mCmd1.CommandText = sb.ToString();

                // Each item is inserted with its own EmpCalendar, type, CalType and a new key from
                // GetMaxID.
                foreach (Holidays item in arr)
                {
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@Dt", OleDbType.Date).Value = item.Dt;
                    mCmd1.Parameters.Add("@Remarks", OleDbType.VarChar).Value = item.Remarks;
                    mCmd1.Parameters.Add("@EmpCalendar", OleDbType.VarChar).Value = item.EmpCalendar;
                    mCmd1.Parameters.Add("@HolidayImage", OleDbType.VarChar).Value = item.HolidayImage;
                    mCmd1.Parameters.Add("@HolidayType", OleDbType.Integer).Value = item.HolidayType;
                    mCmd1.Parameters.Add("@AttenType", OleDbType.VarChar).Value = item.AttenType;
                    mCmd1.Parameters.Add("@CalType", OleDbType.Integer).Value = item.CalType;
                    SerialNo = WebConnection.DbCommon.GetMaxID("Holidays", "SerialNo", objDB);
                    mCmd1.Parameters.Add("@SerialNo", OleDbType.Integer).Value = SerialNo;
                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                }

                sb.Clear();
                sb.Append(" update empinfo set EmpCalendar = ? ");
                sb.Append(" where emp_code = ? ");
                mCmd1.CommandText = sb.ToString();

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@EmpCalendar", OleDbType.VarChar).Value = arr[0].EmpCalendar;
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = pEmpCode;
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);


                sb.Clear();
                // Saving the employee's own calendar sets this flag to 1, while
                // PublishCalenderForEmployees sets it back to 0.
                sb.Append(" update EmpUserLogin set IsHolidayCalOpen = ? ");
                sb.Append(" where emp_code = ? ");
                mCmd1.CommandText = sb.ToString();

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@IsHolidayCalOpen", OleDbType.VarChar).Value = 1;
                mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = pEmpCode;
                objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);


                objDB.CommitTrans(true);
                return true;
            }
            catch (Exception ex)
            {
                this.ex = ex;
                objDB.RollbackTrans(true);
                return false;
            }
            finally
            {

            }
        }

        /// <summary>
        /// Returns the employee's EmpOptCalendar, IsHolidayCalOpen, EmpCalendar and HolidayYear. It
        /// returns null on error.
        /// </summary>
        public DataTable GetEmployeeCalenderDetails(int pEmpCode)
        {
            sb = new StringBuilder();
            DataSet ds = new DataSet();
            DataTable table = new DataTable();

            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb.Append(" select  EmpOptCalendar,IsHolidayCalOpen,EmpCalendar,EmpUserLogin.HolidayYear ");
                sb.Append(" from EmpUserLogin  ");
                // Because this is an inner join, an employee without an EmpUserLogin row gives an
                // empty table.
                sb.Append(" inner join empinfo on empinfo.emp_code=EmpUserLogin.emp_code ");
                sb.Append(" where empinfo.emp_code = ? ");
                mCmd1.CommandText = sb.ToString();

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@empCode", OleDbType.Integer).Value = pEmpCode;

                table = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));

                return table;
            }
            catch (Exception ex)
            {
                this.ex = ex;
                table = null;
                return null;
            }
        }

        /// <summary>
        /// Sets up mSqlDataSource to list employees who can receive a calendar. Errors are stored
        /// in ex and the data source is left partly configured.
        /// </summary>
        public void PublishCalEmpFill(ref SqlDataSource mSqlDataSource, String filterCond, String strEmpStatus)
        {
            sb = new StringBuilder();

            try
            {
                mSqlDataSource.SelectParameters.Clear();
                sb.Append(" select empinfo.emp_code,emp_name,emp_t_code,gr_code,br_code,dept,Email ");
                // IsHolidayCalOpenValue is always returned empty. The stored flag comes back
                // alongside it as IsHolidayCalOpen.
                sb.Append(" ,'' as IsHolidayCalOpenValue, IsHolidayCalOpen,empinfo.EmpCalendar ");
                sb.Append(" ,EmpUserLogin.EmpOptCalendar from empinfo ");
                sb.Append(" inner join EmpUserLogin on EmpUserLogin.emp_code=empinfo.emp_code ");
                sb.Append(" where 1=1 ");
                // Only employees with checker 'Y' and EmpStatus 'A' are listed, before filterCond
                // and the status condition narrow the list further.
                sb.Append(" and empinfo.checker='Y' and empinfo.EmpStatus='A' ");
                sb.Append(filterCond);

                // The status helper receives both the data source and sb, and runs after
                // filterCond and before ORDER BY, so anything it adds ends up in the WHERE clause.
                TorriTix.GlobalFunctions.SetEmployeeStatus(ref mSqlDataSource, ref sb, strEmpStatus, "empinfo");
                sb.Append(" order by emp_name ");

                mSqlDataSource.SelectCommand = sb.ToString();
                mSqlDataSource.ProviderName = objDB.ProviderName;
                mSqlDataSource.ConnectionString = mProvider;
                objDB.GetSqlDataSource(ref mSqlDataSource);
            }
            catch (Exception ex)
            {
                this.ex = ex;
            }
        }

        /// <summary>
        /// Assigns the calendar in EmpCalendar, for year pYear, to every employee code in Ids
        /// inside one transaction. After the commit it emails each employee. It returns false after
        /// a rollback if any update fails.
        /// </summary>
        public bool PublishCalenderForEmployees(string Ids, int pYear, int pHrEmpCode)
        {
            string holidaymsg = "";
            string msg = "";
            string destId = "";
            string msg2 = "";
            string UrlAddress = "";
            string sendmailid = "";

            // The email text names the calendar from the EmpCalendar property, which must be set
            // before the call.
            msg = "Calendar \"" + EmpCalendar + "\" Published";
            msg2 = ", Please Create your personal holiday calendar from the assigned calendar.";
            BridaFen.EmpInfo EmpInfo = new BridaFen.EmpInfo(mProvider);
            HRUserSetup.PayslipUserSetUp OthWebUserSetUp = new HRUserSetup.PayslipUserSetUp(this.mProvider);
            OthWebUserSetUp.GetOtherWebUserSetup();
            UrlAddress = OthWebUserSetUp.MailUrl;
            // Mail is sent from the admin address when one is configured, and otherwise from the
            // email of employee pHrEmpCode.
            if (OthWebUserSetUp.AdminEmailAdd.Trim() != "")
                sendmailid = OthWebUserSetUp.AdminEmailAdd;
            else
            {
                // These setup calls run before the try, so a failure here reaches the caller
                // instead of being stored in ex.
                EmpInfo.CallFill_EmpInfo(pHrEmpCode);
                sendmailid = EmpInfo.EmailAdd;
            }

            try
            {
                sb = new StringBuilder();
                WebConnection.BraneBex.GetCommand(ref mCmd1);

                // Ids is a comma-separated list of employee codes. Each element is bound as an
                // Integer parameter, so an element that is not numeric fails the update and rolls
                // back the whole batch.
                String[] Arr = Ids.Split(',');

                mCmd1.CommandText = sb.ToString();
                objDB.BeginTrans();

                sb.Clear();
                // For every listed employee this reopens the choice: it sets IsHolidayCalOpen to
                // 0, EmpOptCalendar to the published calendar and HolidayYear to pYear.
                sb.Append(" update EmpUserLogin set IsHolidayCalOpen = ?, EmpOptCalendar = ?, HolidayYear = ?  ");
                sb.Append(" where emp_code = ? ");

                for (int i = 0; i < Arr.Length; i++)
                {
                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@IsHolidayCalOpen", OleDbType.VarChar).Value = 0;
                    mCmd1.Parameters.Add("@EmpCalendar", OleDbType.VarChar).Value = EmpCalendar;
                    mCmd1.Parameters.Add("@HolidayYear", OleDbType.VarChar).Value = pYear;
                    mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = Arr[i];
                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                }


                sb.Clear();
                // Only employees whose current EmpCalendar equals their own emp_t_code get the
                // published calendar here. Everyone else keeps the calendar already assigned in
                // empinfo.
                sb.Append(" update empinfo set EmpCalendar = ?  where emp_code = ? And emp_t_code = EmpCalendar ");

                for (int i = 0; i < Arr.Length; i++)
                {
                    mCmd1.CommandText = sb.ToString();
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@EmpCalendar", OleDbType.VarChar).Value = EmpCalendar;
                    mCmd1.Parameters.Add("@emp_code", OleDbType.Integer).Value = Arr[i];
                    objDB.ExecTrans(mCmd1.CommandText, mCmd1.Parameters);
                }

                // The commit happens before any mail is sent, so a mail failure can no longer undo
                // the assignment.
                objDB.CommitTrans(true);

                // Each email has its own try that ignores errors, so one bad address or lookup
                // does not stop mail to the others, and the method still returns true.
                for (int i = 0; i < Arr.Length; i++)
                {
                    try
                    {
                        EmpInfo.CallFill_EmpInfo(Convert.ToInt32(Arr[i]));
                        destId = EmpInfo.EmpName + " - " + EmpInfo.EmpTCode;

                        holidaymsg = TorriTix.GlobalFunctions.GetEmailTemplate(msg, destId, msg2, UrlAddress, "", "", "", "");
                        TorriTix.GlobalFunctions.SendEMail(sendmailid, EmpInfo.EmailAdd, "New Calendar Published", holidaymsg, true);
                    }
                    catch (Exception) { }
                }

                return true;
            }
            catch (Exception ex)
            {
                this.ex = ex;
                objDB.RollbackTrans(true);
                return false;
            }
            finally
            {

            }
        }

        /// <summary>
        /// Counts all holidays, and the mandatory and optional ones, for one calendar in pYear,
        /// storing the results in HolidaysCount, MandatoryCount and OptionalCount.
        /// </summary>
        public void GetHolidaysCountForCalenderInYear(String pEmpCal, int pYear)
        {
            sb = new StringBuilder();
            DataSet ds = new DataSet();
            DataView dv = new DataView();
            // The bounds are midnight on the first and last day of the year, and both are
            // inclusive.
            DateTime fromDt = new DateTime(pYear, 1, 1);
            DateTime toDt = new DateTime(pYear, 12, 31);
            try
            {
                WebConnection.BraneBex.GetCommand(ref mCmd1);

                sb.Append(" select * from Holidays  ");
                sb.Append(" where EmpCalendar=? and Dt >= ? and Dt <= ? ");
                mCmd1.CommandText = sb.ToString();

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@EmpCalendar", OleDbType.VarChar).Value = pEmpCal;
                mCmd1.Parameters.Add("@fromDt", OleDbType.Date).Value = fromDt;
                mCmd1.Parameters.Add("@toDt", OleDbType.Date).Value = toDt;
                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);

                // One view is filtered twice instead of running more queries. For example, 12 rows
                // with 9 of type 0 and 3 of type 1 give counts of 12, 9 and 3. Rows of any other
                // type are counted only in the total.
                dv = ds.Tables[0].DefaultView;

                HolidaysCount = dv.Count;

                dv.RowFilter = "HolidayType = 0";
                MandatoryCount = dv.Count;
                dv.RowFilter = "HolidayType = 1";
                OptionalCount = dv.Count;
            }
            catch (Exception ex)
            {
                this.ex = ex;
            }
        }

        /// <summary>
        /// Returns true when another row in the same calendar already has this Dt. Excluding the
        /// current SerialNo lets an edited row avoid matching itself, while a new row (SerialNo 0)
        /// is compared with every row.
        /// </summary>
        public bool CheckDuplicateCalendarAndDate()
        {
            DbDataReader dr = null;

            try
            {
                sb = new StringBuilder();
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                bool result = false;
                sb.Append(" select SerialNo ");
                sb.Append(" from Holidays ");
                sb.Append(" where Dt=? ");
                sb.Append(" And EmpCalendar=? ");
                sb.Append(" And SerialNo <> ? ");
                mCmd1.CommandText = sb.ToString();

                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Dt", OleDbType.Date).Value = this.Dt;
                mCmd1.Parameters.Add("@EmpCalendar", OleDbType.VarChar).Value = this.EmpCalendar;
                mCmd1.Parameters.Add("@SrNo", OleDbType.Integer).Value = this.SerialNo;


                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (dr.HasRows)
                {
                    result = true;
                }

                dr.Close();
                return result;
            }
            catch (Exception ex)
            {
                this.ex = ex;
                // An error also returns false, the same as "no duplicate", so ex is the only way
                // to tell the two apart.
                return false;
            }
            finally
            {
                if (dr != null)
                {
                    if (!dr.IsClosed)
                    {
                        dr.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Returns holidays between two dates, either for one calendar or for all of them, ordered
        /// by calendar and then date. It returns null on error, with the exception stored in
        /// GlobalFunctions.gException rather than in ex.
        /// </summary>
        public DataSet GetHolidayList(DateTime fromDate, DateTime toDate, string empCalendar, String FilterCond)
        {
            try
            {
                DataSet ds = null;
                sb = new StringBuilder();
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb.Append(" SELECT dt, EmpCalendar, Remarks ");

                sb.Append(" From Holidays WHERE ");
                sb.Append(" dt >= ? AND dt<= ? ");
                // The text "-SELECT-" means no calendar was chosen, so the calendar condition and
                // its parameter are both left out.
                if (empCalendar != "-SELECT-")
                {
                    sb.Append(" and EmpCalendar=? ");
                }
                // FilterCond comes after the calendar marker and must carry no ? markers of its
                // own.
                sb.Append(FilterCond);
                sb.Append(" ORDER BY EmpCalendar, dt ");
                mCmd1.CommandText = sb.ToString();
                // .Date drops the time of day from both bounds before they are bound.
                mCmd1.Parameters.Add("@fromDate", OleDbType.Date).Value = Convert.ToDateTime(fromDate).Date;
                mCmd1.Parameters.Add("@toDate", OleDbType.Date).Value = Convert.ToDateTime(toDate).Date;
                if (empCalendar != "-SELECT-")
                {
                    mCmd1.Parameters.Add("@empCalendar", OleDbType.VarChar);
                    mCmd1.Parameters["@empCalendar"].Value = Convert.ToString(empCalendar);
                }

                ds = new DataSet();
                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return ds;
            }
            catch (Exception ex)
            {
                TorriTix.GlobalFunctions.gException = ex;
                return null;
            }
        }

        /// <summary>
        /// For each optional holiday name and date in the range, counts how many employees'
        /// personal calendars contain it. It returns null on error, with the exception in
        /// gException.
        /// </summary>
        public DataSet OptionalHolidaysCountReport(DateTime fromDate, DateTime toDate,String FilterCond, string strEmpStatus = "")
        {
            try
            {
                DataSet ds = null;
                sb = new StringBuilder();
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb.Append(" SELECT Holidays.Remarks AS Holiday , Holidays.dt as HDate , COUNT(Holidays.Remarks)  AS OptedCount ");
                sb.Append(" FROM Holidays INNER JOIN empInfo ");
                // Personal calendars are matched to employees by emp_t_code, and only CalType 1
                // rows with HolidayType 1 count. For example, three employees whose calendars all
                // hold the same holiday on the same date give an OptedCount of 3.
                sb.Append(" ON Holidays.EmpCalendar=empInfo.emp_t_code ");
                sb.Append(" WHERE HolidayType=1 AND CalType=1 ");
                sb.Append(" AND Holidays.dt >= ? AND Holidays.dt<= ? ");
                sb.Append(FilterCond);
                mCmd1.Parameters.Clear();
                // The date parameters are added before the status helper runs, so any markers and
                // parameters it appends follow them in matching order.
                mCmd1.Parameters.Add("@fromDate", OleDbType.DBDate).Value = Convert.ToDateTime(fromDate);
                mCmd1.Parameters.Add("@toDate", OleDbType.DBDate).Value = Convert.ToDateTime(toDate);

                TorriTix.GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");

                // GROUP BY is added after the status condition so that condition stays inside the
                // WHERE clause.
                sb.Append(" GROUP BY Holidays.Remarks,Holidays.dt ");
                sb.Append(" ORDER BY Holidays.dt ASC ");


                mCmd1.CommandText = sb.ToString();
                ds = new DataSet();
                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return ds;
            }
            catch (Exception ex)
            {
                TorriTix.GlobalFunctions.gException = ex;
                return null;
            }
        }

        /// <summary>
        /// Uses the same join and filters as the count report, but returns one row per employee per
        /// optional holiday instead of a count.
        /// </summary>
        public DataSet OptionalHolidaysDetailReport(DateTime fromDate, DateTime toDate, String FilterCond, string strEmpStatus = "")
        {
            try
            {
                DataSet ds = null;
                sb = new StringBuilder();
                WebConnection.BraneBex.GetCommand(ref mCmd1);
                sb.Append(" SELECT Holidays.Remarks AS Holiday , Holidays.dt as HDate , empInfo.Emp_T_Code, empInfo.Emp_Name ");
                sb.Append(" FROM Holidays INNER JOIN empInfo ");
                sb.Append(" ON Holidays.EmpCalendar=empInfo.emp_t_code ");
                sb.Append(" WHERE HolidayType=1 AND CalType=1 ");
                sb.Append(" AND Holidays.dt >= ? AND Holidays.dt<= ? ");
                sb.Append(FilterCond);
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@fromDate", OleDbType.DBDate).Value = Convert.ToDateTime(fromDate);
                mCmd1.Parameters.Add("@toDate", OleDbType.DBDate).Value = Convert.ToDateTime(toDate);

                TorriTix.GlobalFunctions.SetEmployeeStatus(ref mCmd1, ref sb, strEmpStatus, "empinfo");

                sb.Append(" ORDER BY Holidays.dt ASC ");

                mCmd1.CommandText = sb.ToString();
                ds = new DataSet();
                ds = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return ds;
            }
            catch (Exception ex)
            {
                TorriTix.GlobalFunctions.gException = ex;
                return null;
            }
        }

        /// <summary>
        /// Returns true when DailyAtten shows DaType1 as "PH" or "PHP" for this employee on this
        /// date. It returns false otherwise, and also on any error.
        /// </summary>
        public Boolean HolidayOptedCheck(Int32 Empcode, String Date)
        {
            // This call sits outside the try, so a failure in it reaches the caller.
            WebConnection.BraneBex.GetCommand(ref mCmd1);
            sb = new StringBuilder();
            String DayType = "";
            Boolean result = false;
            try
            {
                sb.Append(" SELECT DaType1 FROM DailyAtten WHERE Emp_Code = ? and Dt = ? ");
                mCmd1.CommandText = sb.ToString();
                mCmd1.Parameters.Clear();
                mCmd1.Parameters.Add("@Empcode", OleDbType.Integer);
                mCmd1.Parameters["@Empcode"].Value = Empcode;
                mCmd1.Parameters.Add("@Dt", OleDbType.Date);
                // The date text is parsed with the current culture. Text that does not parse
                // throws, is caught, and the method returns false.
                mCmd1.Parameters["@Dt"].Value = Convert.ToDateTime(Date);
                dr = objDB.ExecReader(mCmd1.CommandText, mCmd1.Parameters);
                if (dr.HasRows)
                {
                    dr.Read();
                    DayType = Convert.ToString(dr["DaType1"]);
                }

                // When no attendance row exists, DayType stays empty and the result is false.
                if (DayType == "PH" || DayType == "PHP")
                {
                    result = true;
                }

                return result;
            }
            catch (Exception)
            {
                return result;
            }
            finally
            {
                // The reader lives in a field, so it is closed here on both the success and the
                // failure path.
                if (dr != null && dr.IsClosed != true)
                { dr.Close(); }
            }
        }
    }
}
