/*
 * Supplies the home page with a holiday banner image and with lists of upcoming birthdays and work
 * anniversaries. GetHolidayImage looks up a per-calendar image for an employee and date, and falls
 * back to a fixed set of days compared with today. The two reminder methods build a UNION ALL
 * query in the dialect chosen by BraneBex.GDatabaseType. Birthdays are tagged 'B' and
 * anniversaries 'A', each row carrying an mday key built from month and day. Every method first
 * gets a command from BraneBex.GetCommand, then runs its text and positional parameters through
 * objDB; failures come back as an empty string or null rather than an exception.
 */
namespace BridaFen
{
    using System;
    using System.Data;
    using System.Data.Common;
    using System.Data.OleDb;
    using System.Linq;
    using System.Text;
    using System.Web;
    using System.Web.UI;
    using PelriZa.Interface;
    using TorriTix;
    using WebConnection;
    using System.Data.SqlClient;
    public partial class HomePageComp
    {
        /// <summary>
        /// GetHolidayImage declares a parameter with the same name, which hides this field inside
        /// that method.
        /// </summary>
        private int mEmpCode;
        public string DesigId { get; set; }
        /// <summary>
        /// To be shown on home page, returns file name of image
        /// </summary>

       
        public string GetHolidayImage(int mEmpCode, DateTime mdt)
        {
            // Looks up the image for the employee's calendar on mdt and otherwise tries the
            // built-in list of days. Any failure ends in the catch, so the caller always gets a
            // string back.
            System.Data.OleDb.OleDbCommand objCmd = null;
            DbDataReader objDR = null;
            // Starts empty so that the no-match path and the catch block both return an empty name
            // rather than null.
            string mHolidayImage = "";
            try
            {
                // GetCommand fills objCmd by reference. Only its CommandText and Parameters are
                // used here, because execution goes through objDB.ExecReader.
                BraneBex.GetCommand(ref objCmd);
                // OleDb binds '?' placeholders by position, not by name, so empcode must be added
                // before dt to match the WHERE clause. The join ties the holiday row to the
                // employee's own EmpCalendar, so employees on different calendars can get
                // different images for the same date.
                objCmd.CommandText = "Select HolidayImage from holidays,Empinfo where holidays.EmpCalendar=empinfo.EmpCalendar and empinfo.emp_code=? and dt=?";
                objCmd.Parameters.Clear();
                objCmd.Parameters.Add("@empcode", OleDbType.Integer);
                objCmd.Parameters.Add("@dt", OleDbType.DBDate);
                objCmd.Parameters["@empcode"].Value = mEmpCode;
                objCmd.Parameters["@dt"].Value = mdt;
                objDR = objDB.ExecReader(objCmd.CommandText, objCmd.Parameters);
                // Only the first matching row is read; further holidays on the same date in the
                // same calendar are ignored.
                if (objDR.HasRows)
                {
                    objDR.Read();
                    mHolidayImage = objDR["HolidayImage"].ToString();
                }
                else
                {
                    // Fallback when the table has no entry: each block compares today's date, not
                    // mdt, against a fixed set of days. The blocks are separate ifs run in order,
                    // so if a day appeared in two lists the later file name would be kept.
                    if (Convert.ToDateTime("09/09/2013").Date == DateTime.Today || Convert.ToDateTime("09/08/2013").Date == DateTime.Today)
                    {
                        mHolidayImage = "GaneshChaturthi.jpg";
                    }
                    if (Convert.ToDateTime("10/02/2013").Date == DateTime.Today || Convert.ToDateTime("10/01/2013").Date == DateTime.Today || Convert.ToDateTime("09/30/2013").Date == DateTime.Today)
                    {
                        mHolidayImage = "GandhiJayanti.jpg";
                    }
                    if (Convert.ToDateTime("10/13/2013").Date == DateTime.Today || Convert.ToDateTime("10/12/2013").Date == DateTime.Today || Convert.ToDateTime("10/11/2013").Date == DateTime.Today)
                    {
                        mHolidayImage = "dussehra.jpg";
                    }
                    if (Convert.ToDateTime("11/03/2013").Date == DateTime.Today || Convert.ToDateTime("11/02/2013").Date == DateTime.Today || Convert.ToDateTime("11/01/2013").Date == DateTime.Today || Convert.ToDateTime("11/04/2013").Date == DateTime.Today || Convert.ToDateTime("11/05/2013").Date == DateTime.Today)
                    {
                        mHolidayImage = "HappyDiwali.jpg";
                    }
                    if (Convert.ToDateTime("12/24/2013").Date == DateTime.Today || Convert.ToDateTime("12/25/2013").Date == DateTime.Today)
                    {
                        mHolidayImage = "MerryChristmas.jpg";
                    }
                    if (Convert.ToDateTime("12/31/2013").Date == DateTime.Today || Convert.ToDateTime("01/01/2014").Date == DateTime.Today)
                    {
                        mHolidayImage = "HappyNewYear.jpg";
                    }
                    if (Convert.ToDateTime("01/26/2013").Date == DateTime.Today || Convert.ToDateTime("01/25/2013").Date == DateTime.Today)
                    {
                        mHolidayImage = "HappyRepublic.jpg";
                    }
                    if (Convert.ToDateTime("03/27/2013").Date == DateTime.Today || Convert.ToDateTime("03/26/2013").Date == DateTime.Today)
                    {
                        mHolidayImage = "HappyHoli.jpg";
                    }
                    if (Convert.ToDateTime("08/15/2013").Date == DateTime.Today || Convert.ToDateTime("08/14/2013").Date == DateTime.Today || Convert.ToDateTime("08/13/2013").Date == DateTime.Today)
                    {
                        mHolidayImage = "HappyIndependence.jpg";
                    }
                }
                // Closing here is compatible with the finally block, which checks IsClosed before
                // closing again.
                objDR.Close();
                return mHolidayImage;
            }
            catch (Exception ex)
            {
                // Any database or conversion error returns whatever name was set so far, normally
                // the empty string.
                return mHolidayImage;
            }
            finally
            {
                // Runs on both the normal and the exception path so the reader is always released;
                // the IsClosed check avoids a second Close.
                if (objDR != null)
                {
                    if (!objDR.IsClosed)
                    {
                        objDR.Close();
                    }
                }
            }
        }

        /// <summary>
        /// mfilter is an optional SQL fragment appended verbatim right after the EmpStatus
        /// condition of both halves of the union, so it has to be empty or begin with AND. The
        /// employee checker filter from GlobalFunctions is added to it before use.
        /// </summary>
        public DataSet BirthDayReminders1( string mfilter="")
        {
            OleDbCommand objCmd = null;
            OleDbDataAdapter objAdapt = null;
            StringBuilder strSQL = new StringBuilder();
            try
            {
                BraneBex.GetCommand(ref objCmd);
                strSQL = new StringBuilder();
                DataSet dsBirhtDay = new DataSet();
                // The combined filter goes into both SELECTs, so it restricts birthdays and
                // anniversaries alike.
                mfilter = mfilter + TorriTix.GlobalFunctions.SetEmpCheckerFilter("empinfo");
                
                // Only the four listed database types build a query; for any other value no case
                // runs and strSQL stays empty.
                switch (BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.MsAccess:

                        // Here mday is text made of the month and a two-digit day. A birth date on
                        // 5 March gives '3'+'0'+'5' = '305', and on 15 March gives '315'. Padding
                        // only the day keeps month and day apart when the value is read as a
                        // number.
                        strSQL.Append(" Select empinfo.emp_code,emp_t_code,emp_name,do_birth as RemDate,'B' as mType, ");
                        strSQL.Append(" iif( ");
                        strSQL.Append(" len(cstr(day(do_birth)))=1, ");
                        strSQL.Append(" cstr(month(do_birth))+'0'+ cstr(day(do_birth)), ");
                        strSQL.Append(" cstr(month(do_birth))+ cstr(day(do_birth))) as mday ");
                        strSQL.Append(" from empinfo Where ");
                        strSQL.Append(" do_resign>=? ");
                        strSQL.Append(" and empinfo.EmpStatus='A' ");
                        strSQL.Append(mfilter); 
                        // UNION ALL keeps every row, so an employee with both dates appears twice,
                        // and mType tells the two rows apart.
                        strSQL.Append(" Union All ");
                        strSQL.Append(" Select empinfo.emp_code,emp_t_code,emp_name,AnvDt as RemDate,'A' as mType, ");
                        strSQL.Append(" iif( ");
                        strSQL.Append(" len(cstr(day(AnvDt)))=1, ");
                        strSQL.Append(" cstr(month(AnvDt))+'0'+ cstr(day(AnvDt)), ");
                        strSQL.Append(" cstr(month(AnvDt))+ cstr(day(AnvDt))) as mday ");
                        strSQL.Append(" from empinfo, PersonalDetail ");
                        // Anniversaries come from PersonalDetail, and rows with no AnvDt are
                        // dropped, so only employees with a recorded anniversary appear.
                        strSQL.Append(" where empinfo.emp_code = PersonalDetail.emp_code and AnvDt is not null and ");
                        strSQL.Append(" do_resign>=? ");
                        strSQL.Append(" and empinfo.EmpStatus='A' ");
                        strSQL.Append(mfilter);
                        break;

                    case (int)BraneBex.GetDatabaseType.SqlServer:
                        // Style 101 renders mm/dd/yyyy and style 103 renders dd/mm/yyyy, so
                        // truncating each to VARCHAR(2) gives the two-digit month and the
                        // two-digit day. For 5 March this yields '03' + '05' = '0305', converted
                        // to INT 305.
                        strSQL.Append(" Select empinfo.emp_code,emp_t_code,emp_name,do_birth as RemDate,'B' as mType, ");
                        strSQL.Append(" CONVERT(INT, CONVERT(VARCHAR(2), do_birth, 101) + CONVERT(VARCHAR(2), do_birth, 103)) ");
                        strSQL.Append(" as  mday, ");
                        strSQL.Append(" empinfo.photo, DesigMaster.DesigName, empinfo.dept ");
                        strSQL.Append(" ,MONTH(do_birth) as MonthID ");
                        strSQL.Append(" ,empinfo.br_code ");
                        strSQL.Append(" from empinfo LEFT JOIN DesigMaster ");
                        strSQL.Append(" ON empinfo.DesigId = DesigMaster.DesigId ");
                        // The inner join to empuserlogin limits the list to employees with a login
                        // row. The left join to DesigMaster keeps employees without a designation,
                        // whose DesigName comes back null.
                        strSQL.Append(" INNER JOIN empuserlogin ON empinfo.emp_code=empuserlogin.emp_code ");
                        strSQL.Append(" Where ");
                        strSQL.Append(" do_resign>=? ");
                        strSQL.Append(" and empinfo.EmpStatus='A' ");
                        strSQL.Append(mfilter);
                        strSQL.Append(" Union All ");
                        strSQL.Append(" Select empinfo.emp_code,emp_t_code,emp_name,AnvDt as RemDate,'A' as mType, ");
                        strSQL.Append(" CONVERT(INT, CONVERT(VARCHAR(2), AnvDt, 101) + CONVERT(VARCHAR(2), AnvDt, 103)) ");
                        strSQL.Append(" as  mday, ");
                        strSQL.Append(" empinfo.photo, DesigMaster.DesigName, empinfo.dept ");
                        strSQL.Append(" ,MONTH(AnvDt) as MonthID ");
                        strSQL.Append(" ,empinfo.br_code ");
                        // The anniversary half uses the same designation and login joins as the
                        // birthday half, so both halves return identical columns, as UNION ALL
                        // requires.
                        strSQL.Append(" from empinfo INNER JOIN PersonalDetail ");
                        strSQL.Append(" ON empinfo.emp_code = PersonalDetail.emp_code LEFT JOIN DesigMaster ");
                        strSQL.Append(" ON empinfo.DesigId = DesigMaster.DesigId ");
                        strSQL.Append(" INNER JOIN empuserlogin ON empinfo.emp_code=empuserlogin.emp_code ");
                        strSQL.Append(" WHERE AnvDt is not null and ");
                        strSQL.Append(" do_resign>=? ");
                        strSQL.Append(" and empinfo.EmpStatus='A' ");
                        strSQL.Append(mfilter);
                        break;

                    case (int)BraneBex.GetDatabaseType.MySQL:
                        // date_format with %m and %d gives a zero-padded month and day, so 15
                        // March becomes '0315' and then 315 after the UNSIGNED cast. Unlike the
                        // SQL Server query, this one returns no br_code column.
                        strSQL.Append(" Select empinfo.emp_code,emp_t_code,emp_name,do_birth as RemDate,'B' as mType, ");
                        strSQL.Append(" CAST(CONCAT(date_format(do_birth, '%m'), date_format(do_birth, '%d')) as UNSIGNED) as  mday, ");
                        strSQL.Append(" empinfo.photo, DesigMaster.DesigName, empinfo.dept ");
                        strSQL.Append(" ,MONTH(do_birth) as MonthID ");
                        strSQL.Append(" from empinfo LEFT JOIN DesigMaster ");
                        strSQL.Append(" ON empinfo.DesigId = DesigMaster.DesigId ");
                        strSQL.Append(" INNER JOIN empuserlogin ON empinfo.emp_code=empuserlogin.emp_code ");
                        strSQL.Append(" Where ");
                        strSQL.Append(" do_resign>=? ");
                        strSQL.Append(" and empinfo.EmpStatus='A' ");
                        strSQL.Append(mfilter);
                        strSQL.Append(" Union All ");
                        strSQL.Append(" Select empinfo.emp_code,emp_t_code,emp_name,AnvDt as RemDate,'A' as mType, ");
                        strSQL.Append(" CAST(CONCAT(date_format(AnvDt, '%m'), date_format(AnvDt, '%d')) as UNSIGNED) as  mday, ");
                        strSQL.Append(" empinfo.photo, DesigMaster.DesigName, empinfo.dept ");
                        strSQL.Append(" ,MONTH(AnvDt) as MonthID ");
                        // This anniversary half has no empuserlogin join, so it can include
                        // employees whom the birthday half leaves out.
                        strSQL.Append(" from empinfo INNER JOIN PersonalDetail ");
                        strSQL.Append(" ON empinfo.emp_code = PersonalDetail.emp_code LEFT JOIN DesigMaster ");
                        strSQL.Append(" ON empinfo.DesigId = DesigMaster.DesigId ");
                        strSQL.Append(" WHERE AnvDt is not null and ");
                        strSQL.Append(" do_resign>=? ");
                        strSQL.Append(" and empinfo.EmpStatus='A' ");
                        strSQL.Append(mfilter);                        
                        break;
                    case (int)BraneBex.GetDatabaseType.Oracle:
                        
                        // to_char with 'mm' and 'dd' gives zero-padded parts, which are joined
                        // with || and turned into a number by to_number, so 5 March becomes 305.
                        strSQL.Append(" Select empinfo.emp_code,emp_t_code,emp_name,do_birth as RemDate,'B' as mType, ");
                        strSQL.Append(" to_number(to_char(to_char(do_birth,'mm'))||to_char(to_char(do_birth,'dd'))) as mday, ");
                        strSQL.Append(" empinfo.photo, DesigMaster.DesigName, empinfo.dept ");
                        strSQL.Append(" ,to_char(to_date(do_birth,'dd-mon-yy'),'mm') as MonthID ");
                        strSQL.Append(" from empinfo LEFT JOIN DesigMaster ");
                        strSQL.Append(" ON empinfo.DesigId = DesigMaster.DesigId ");
                        strSQL.Append(" INNER JOIN empuserlogin ON empinfo.emp_code=empuserlogin.emp_code ");
                        strSQL.Append(" Where ");
                        strSQL.Append(" do_resign>=? ");
                        strSQL.Append(" and empinfo.EmpStatus='A' ");
                        strSQL.Append(mfilter);
                        strSQL.Append(" Union All ");
                        strSQL.Append(" Select empinfo.emp_code,emp_t_code,emp_name,AnvDt as RemDate,'A' as mType, ");
                        strSQL.Append(" to_number(to_char(to_char(AnvDt,'mm'))||to_char(to_char(AnvDt,'dd'))) as mday, ");
                        strSQL.Append(" empinfo.photo, DesigMaster.DesigName, empinfo.dept ");
                        strSQL.Append(" ,to_char(to_date(AnvDt,'dd-mon-yy'),'mm') as MonthID ");
                        strSQL.Append(" from empinfo INNER JOIN PersonalDetail ");
                        strSQL.Append(" ON empinfo.emp_code = PersonalDetail.emp_code LEFT JOIN DesigMaster ");
                        strSQL.Append(" ON empinfo.DesigId = DesigMaster.DesigId ");
                        strSQL.Append(" INNER JOIN empuserlogin ON empinfo.emp_code=empuserlogin.emp_code ");
                        strSQL.Append(" where AnvDt is not null and ");
                        strSQL.Append(" do_resign>=? ");
                        strSQL.Append(" and empinfo.EmpStatus='A' ");
                        strSQL.Append(mfilter);
                        break;
                }

                // Each half of the union has its own do_resign placeholder, so two positional
                // parameters are needed. Both hold today's date, which keeps employees whose
                // resign date is today or later. Their order matches the '?' order in the text, so
                // a '?' inside mfilter would shift that matching.
                objCmd.Parameters.Clear();
                objCmd.Parameters.Add("@do_resign", OleDbType.DBDate);
                objCmd.Parameters.Add("@do_resign1", OleDbType.DBDate);
                objCmd.Parameters["@do_resign"].Value = DateTime.Today.Date;
                objCmd.Parameters["@do_resign1"].Value = DateTime.Today.Date;
                objCmd.CommandText = strSQL.ToString();
                // No ORDER BY is added, so rows come back in database order and any sorting by
                // mday is left to the caller.
                dsBirhtDay = objDB.ExecDataSet(objCmd.CommandText, objCmd.Parameters);
                return dsBirhtDay;
            }
            catch (Exception ex)
            {
                // Any failure returns null, so callers must check for null before reading Tables.
                return null;
            }
            finally
            {
            }
        }
        
        /// <summary>
        /// Builds the same birthday-and-anniversary union as BirthDayReminders1, but without a
        /// filter, the employee checker, or the photo, designation and login columns. It tests
        /// do_left instead of do_resign and has no EmpStatus check.
        /// </summary>
        public DataSet BirthDayReminders()
        {
            
            OleDbCommand objCmd = null;
            OleDbDataAdapter objAdapt = null;
            StringBuilder strSQL = new StringBuilder();
            try
            {
                BraneBex.GetCommand(ref objCmd);
                strSQL = new StringBuilder();
                DataSet dsBirhtDay = new DataSet();
                switch (BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.MsAccess:

                        // Same text mday as the filtered method: the month, then the day padded to
                        // two digits.
                        strSQL.Append(" Select empinfo.emp_code,emp_t_code,emp_name,do_birth as RemDate,'B' as mType, ");
                        strSQL.Append(" iif( ");
                        strSQL.Append(" len(cstr(day(do_birth)))=1, ");
                        strSQL.Append(" cstr(month(do_birth))+'0'+ cstr(day(do_birth)), ");
                        strSQL.Append(" cstr(month(do_birth))+ cstr(day(do_birth))) as mday ");
                        strSQL.Append(" from empinfo Where do_left>=?   ");
                        strSQL.Append(" Union All ");
                        strSQL.Append(" Select empinfo.emp_code,emp_t_code,emp_name,AnvDt as RemDate,'A' as mType, ");
                        strSQL.Append(" iif( ");
                        strSQL.Append(" len(cstr(day(AnvDt)))=1, ");
                        strSQL.Append(" cstr(month(AnvDt))+'0'+ cstr(day(AnvDt)), ");
                        strSQL.Append(" cstr(month(AnvDt))+ cstr(day(AnvDt))) as mday ");
                        strSQL.Append(" from empinfo, PersonalDetail ");
                        strSQL.Append(" where empinfo.emp_code = PersonalDetail.emp_code and AnvDt is not null and do_left>=?   ");
                        break;
                    case (int)BraneBex.GetDatabaseType.MySQL:
                        strSQL.Append(" Select empinfo.emp_code,emp_t_code,emp_name,do_birth as RemDate,'B' as mType, ");
                        strSQL.Append(" CAST(CONCAT(date_format(do_birth, '%m'), date_format(do_birth, '%d')) as UNSIGNED) as  mday ");
                        strSQL.Append(" from empinfo Where do_left>=?  ");
                        strSQL.Append(" Union All ");
                        strSQL.Append(" Select empinfo.emp_code,emp_t_code,emp_name,AnvDt as RemDate,'A' as mType, ");
                        strSQL.Append(" CAST(CONCAT(date_format(AnvDt, '%m'), date_format(AnvDt, '%d')) as UNSIGNED) as  mday ");
                        strSQL.Append(" from empinfo , PersonalDetail ");
                        strSQL.Append(" where empinfo.emp_code = PersonalDetail.emp_code and AnvDt is not null and do_left>=?   ");
                        break;
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                        
                        // Here mday is built as text: the day is cast to nvarchar, and when it is
                        // a single digit a '0' is inserted after the month. 5 March gives
                        // '3'+'0'+'5' = '305' and 15 March gives '315'. Style 103 makes convert
                        // read a text date as dd/mm/yyyy.
                        strSQL.Append(" Select empinfo.emp_code,emp_t_code,emp_name,do_birth as RemDate,'B' as mType, ");
                        strSQL.Append(" case len(cast( datepart(day,convert(datetime,do_birth,103)) as nvarchar)) when ");
                        strSQL.Append(" 1 then ");
                        strSQL.Append(" cast(datepart(month,convert(datetime, do_birth,103)) as nvarchar) ");
                        strSQL.Append(" + '0'+ cast( datepart(day,convert(datetime,do_birth,103)) as nvarchar) ");
                        strSQL.Append(" else   ");
                        strSQL.Append(" cast(datepart(month,convert(datetime, do_birth,103)) as nvarchar) ");
                        strSQL.Append(" + cast( datepart(day,convert(datetime,do_birth,103)) as nvarchar) ");
                        strSQL.Append(" end ");
                        strSQL.Append(" as  mday ");
                        strSQL.Append(" from empinfo Where do_left>=?  ");
                        strSQL.Append(" Union All ");
                        strSQL.Append(" Select empinfo.emp_code,emp_t_code,emp_name,AnvDt as RemDate,'A' as mType, ");
                        strSQL.Append(" case len(cast( datepart(day,convert(datetime,AnvDt,103)) as nvarchar)) when ");
                        strSQL.Append(" 1 then ");
                        strSQL.Append(" cast(datepart(month,convert(datetime, AnvDt,103)) as nvarchar) ");
                        strSQL.Append(" + '0'+ cast( datepart(day,convert(datetime,AnvDt,103)) as nvarchar) ");
                        strSQL.Append(" else   ");
                        strSQL.Append(" cast(datepart(month,convert(datetime, AnvDt,103)) as nvarchar) ");
                        strSQL.Append(" + cast( datepart(day,convert(datetime,AnvDt,103)) as nvarchar) ");
                        strSQL.Append(" end ");
                        strSQL.Append(" as  mday ");
                        strSQL.Append(" from empinfo , PersonalDetail ");
                        strSQL.Append(" where empinfo.emp_code = PersonalDetail.emp_code and AnvDt is not null and do_left>=?   ");
                        break;

                    case (int)BraneBex.GetDatabaseType.Oracle:
                        strSQL.Append(" Select empinfo.emp_code,emp_t_code,emp_name,do_birth as RemDate,'B' as mType, ");
                        // Without to_number, mday stays text with a leading zero, so 5 March gives
                        // '0305'.
                        strSQL.Append(" to_char(to_char(do_birth,'mm'))||to_char(to_char(do_birth,'dd')) as mday from empinfo where do_left>=?   ");
                        strSQL.Append(" Union All ");
                        strSQL.Append(" Select empinfo.emp_code,emp_t_code,emp_name,AnvDt as RemDate,'A' as mType, ");
                        strSQL.Append(" to_char(to_char(AnvDt,'mm'))||to_char(to_char(AnvDt,'dd')) as mday ");
                        strSQL.Append(" from empinfo , PersonalDetail ");
                        strSQL.Append(" where empinfo.emp_code = PersonalDetail.emp_code and AnvDt is not null and do_left>=? ");
                        break;
                        

                }

                // There is one positional parameter per half of the union, both set to today, so
                // only employees whose do_left is today or later are kept.
                objCmd.Parameters.Clear();
                objCmd.Parameters.Add("@do_left", OleDbType.DBDate);
                objCmd.Parameters.Add("@do_left1", OleDbType.DBDate);
                objCmd.Parameters["@do_left"].Value = DateTime.Today.Date;
                objCmd.Parameters["@do_left1"].Value = DateTime.Today.Date;
                objCmd.CommandText = strSQL.ToString();
                dsBirhtDay = objDB.ExecDataSet(objCmd.CommandText, objCmd.Parameters);
                return dsBirhtDay;
            }
            catch (Exception ex)
            {
                // Any failure returns null instead of a data set.
                return null;
            }
            finally
            {
            }
        }

        
        
    }
}
