/*
 * Builds and runs chart queries that count employees, either by a field's value, by fixed age or
 * experience bands, per stored range, or at month or year steps over a period. Each public method
 * follows the same path: it obtains the shared command through BraneBex.GetCommand, assembles SQL
 * text in the shared StringBuilder, adds positional OleDb date parameters in the same order as the
 * "?" markers, and passes the text and parameters to objDB.ExecDataSet. The counts take employees
 * whose do_join is on or before a date and whose do_left is on or after it, with any caller filter
 * and the checker filter appended. Every method returns null on failure and leaves the exception
 * in the public ex field. The command and builder are instance fields, so calls made at the same
 * time on one instance would share them.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Text;
using WebConnection;
using Microsoft.VisualBasic;
using PelriZa.Factory;
using PelriZa.Interface;
using TorriTix;

namespace BridaFen
{
    /// <summary>
    /// Holds one database object made from the provider string, plus a command and builder that
    /// every query method reuses.
    /// </summary>
    public class SpineCharts
    {
        /// <summary>
        /// Receives its instance from BraneBex.GetCommand by reference at the start of each method,
        /// and serves only to hold parameters and text that are handed to objDB.ExecDataSet, never
        /// executed itself.
        /// </summary>
        OleDbCommand mCmd1;
        OleDbDataAdapter da;
        /// <summary>
        /// Reassigned to a new builder at the start of each query, so text never carries over from
        /// one call to the next.
        /// </summary>
        StringBuilder sb;
        /// <summary>
        /// Set by every catch block before the method returns null, so a caller that gets null
        /// reads the failure from here; a later successful call does not reset it.
        /// </summary>
        public Exception ex = null;
        private string mProvider = "";
        /// <summary>
        /// Created once in the constructor from the provider string, and it is the only object that
        /// actually runs the queries.
        /// </summary>
        private IDatabase objDB = null;
        /// <summary>
        /// The provider string is stored and used right away to build objDB through
        /// GalroNor.CreateFactory, so any failure in that factory surfaces here and not in the
        /// query methods.
        /// </summary>
        public SpineCharts(string mProvider)
        {
            this.mProvider = mProvider;
            objDB = GalroNor.CreateFactory(this.mProvider);
        }

        /// <summary>
        /// Counts employees per stored range row for one field. The table name is formed by
        /// appending FieldName to "FieldRange" (for example "Salary" gives FieldRangeSalary),
        /// joined to empinfo on emp_code. The result is grouped by the range columns and ordered by
        /// RangeFrom, then RangeTo.
        /// </summary>
        public DataSet ReangeReportGraph(string FieldName, string Filtersql)
        {
            try
            {
                // No parameters are added here, so whatever collection the command carries after
                // GetCommand is passed to ExecDataSet as it is.
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                // count(validRange) skips rows whose validRange is null, so a range group only
                // counts rows that have a value there.
                sb.Append(" select count(validRange) as EmpCount,");
                sb.Append(" Entity,RangeFrom,RangeTo");
                sb.Append(" from FieldRange");
                sb.Append(FieldName);
                sb.Append(",empinfo");
                sb.Append(" where  empinfo.emp_code=FieldRange");
                sb.Append(FieldName);
                sb.Append(".emp_code ");
                // Filtersql is inserted right after the join condition with no separator, so it
                // has to begin with " and" or be empty.
                sb.Append(Filtersql);
                // FieldName and FieldAlias appear only in the GROUP BY; the rows come out one per
                // distinct Entity and range pair, together with those columns.
                sb.Append(" Group By Entity,FieldName,FieldAlias,RangeFrom,RangeTo");
                sb.Append(" order By RangeFrom,RangeTo");
                mCmd1.CommandText = sb.ToString();
                DataSet d = new DataSet();
                d = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return d;
            }
            catch (Exception ex)
            {
                this.ex = ex as Exception;
                DataSet d = null;
                // On any failure the exception is stored in ex and null is returned instead of a
                // DataSet.
                return null;
            }
        }

        /// <summary>
        /// Returns EmpCount with an Entity label, counted as of today, for the chart chosen by
        /// TableName (matched case-insensitively). Label tables group by FieldName; "age" and
        /// "no_years" build one SELECT per fixed band joined with UNION ALL. The inner switches
        /// pick join syntax by BraneBex.GDatabaseType. Any TableName not listed adds no query text
        /// and no parameters.
        /// </summary>
        public DataSet GraphData(string TableName, string FieldName, string Filtersql, bool IsYearWiseExp = false)
        {
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                StringBuilder sbDateFilter = new StringBuilder();
                // The two "?" markers are bound by position, so each place this text is appended
                // must be followed by exactly one do_left and one do_join parameter, in that
                // order. Filtersql and the checker filter are held in the same builder, so they
                // are repeated wherever the date filter is appended, including every branch of a
                // union.
                sbDateFilter.Append(" and empinfo.do_left>=? and empinfo.do_join<=? ");
                sbDateFilter.Append(Filtersql);
                // Its output comes after the caller's filter, and in the joined cases it is
                // rewritten to the eTab alias together with the rest of this text.
                sbDateFilter.Append(GlobalFunctions.SetEmpCheckerFilter("empinfo"));//Employee Checker (Filter)
                // ToLower affects only the match; the TableName text that goes into the SQL keeps
                // the caller's casing.
                switch (TableName.ToLower())
                {
                    case "emplang":
                        // Types 1, 2 and 4 use LEFT JOIN syntax and type 3 uses the "(+)"
                        // outer-join marker; for any other value nothing is appended, and only the
                        // parameters below are added.
                        switch (BraneBex.GDatabaseType)
                        {
                            case 1:
                            case 2:
                            case 4:
                                sb.Append(" select count(eTab.emp_code) as EmpCount,");
                                sb.Append(FieldName);
                                sb.Append(" as Entity");
                                // Every language in lang_mast is kept, and the employees are
                                // reached through empLang, so a language with no matching employee
                                // can still produce a group with a count of 0.
                                sb.Append(" from ( lang_mast ");
                                sb.Append(" left join empLang on ");
                                sb.Append(" lang_mast.lang_id = ");
                                sb.Append(" empLang.lang_id )");
                                sb.Append(" Left join empinfo eTab on ");
                                // The ON condition uses the caller's TableName text, which in this
                                // case names the empLang table.
                                sb.Append(TableName);
                                sb.Append(".emp_code=etab.emp_code ");
                                sb.Append(" where 1=1 ");
                                // String.Replace is ordinal and case-sensitive, so every "empinfo"
                                // substring in the date filter, the caller's filter and the
                                // checker filter becomes "eTab" (for example " and
                                // empinfo.do_left>=?" becomes " and eTab.do_left>=?"), while
                                // "EmpInfo" is left unchanged.
                                sb.Append(sbDateFilter.ToString().Replace("empinfo", "eTab"));
                                sb.Append(" Group By ");
                                sb.Append(FieldName);
                                break;
                            case 3:
                                sb.Append(" select count(eTab.emp_code) as EmpCount,");
                                sb.Append(FieldName);
                                sb.Append(" as Entity");
                                sb.Append(" from lang_mast,");
                                sb.Append(TableName);
                                sb.Append(",empinfo eTab");
                                sb.Append(" where  ");
                                sb.Append(TableName);
                                // "(+)" on the etab side keeps rows of TableName that have no
                                // matching employee, the same effect as the left joins in the
                                // other branch.
                                sb.Append(".emp_code=etab.emp_code(+) ");
                                sb.Append("and lang_mast.lang_id = ");
                                sb.Append("empLang.lang_id(+) ");
                                sb.Append(sbDateFilter.ToString().Replace("empinfo", "eTab"));
                                sb.Append(" Group By ");
                                sb.Append(FieldName);
                                break;
                        }
                        // Added after the inner switch so they are present for every database
                        // type, and in the order of the two date markers.
                        mCmd1.Parameters.Add("@do_left", OleDbType.DBDate);
                        mCmd1.Parameters.Add("@do_join", OleDbType.DBDate);
                        // Both dates are today without the time part, so an employee counts if
                        // they joined on or before today and their do_left is today or later;
                        // someone whose do_left is today is still counted.
                        mCmd1.Parameters["@do_left"].Value = DateTime.Now.Date;
                        mCmd1.Parameters["@do_join"].Value = DateTime.Now.Date;
                        break;
                    case "qualification":
                        switch (BraneBex.GDatabaseType)
                        {
                            case 1:
                            case 2:
                            case 4:
                                // Keeps every qualification row through the left join and counts
                                // only matched eTab.emp_code values, because count of a column
                                // ignores nulls.
                                sb.Append(" select count(eTab.emp_code) as EmpCount,");
                                sb.Append(FieldName);
                                sb.Append(" as Entity from ");
                                sb.Append(TableName);
                                sb.Append(" Left join empinfo eTab on ");
                                sb.Append(TableName);
                                sb.Append(".emp_code=etab.emp_code ");
                                sb.Append(" where 1=1 ");
                                sb.Append(sbDateFilter.ToString().Replace("empinfo", "eTab"));
                                sb.Append(" Group By ");
                                sb.Append(FieldName);
                                break;
                            case 3:
                                sb.Append(" select count(eTab.emp_code) as EmpCount,");
                                sb.Append(FieldName);
                                sb.Append(" as Entity from ");
                                sb.Append(TableName);
                                sb.Append(" ,empinfo eTab Where ");
                                sb.Append(TableName);
                                sb.Append(".emp_code=etab.emp_code(+) ");
                                sb.Append(sbDateFilter.ToString().Replace("empinfo", "eTab"));
                                sb.Append(" Group By ");
                                sb.Append(FieldName);
                                break;
                        }
                        mCmd1.Parameters.Add("@do_left", OleDbType.DBDate);
                        mCmd1.Parameters.Add("@do_join", OleDbType.DBDate);
                        mCmd1.Parameters["@do_left"].Value = DateTime.Now.Date;
                        mCmd1.Parameters["@do_join"].Value = DateTime.Now.Date;
                        break;
                    // Queries the table directly with no alias, so the date filter is appended
                    // without the eTab rewrite.
                    case "empinfo":
                        sb.Append(" select count(emp_code) as EmpCount,");
                        sb.Append(FieldName);
                        sb.Append(" as Entity  from ");
                        sb.Append(TableName);
                        sb.Append(" where 1=1 ");
                        sb.Append(sbDateFilter.ToString());
                        sb.Append(" Group By ");
                        sb.Append(FieldName);
                        mCmd1.Parameters.Add("@do_left", OleDbType.DBDate);
                        mCmd1.Parameters.Add("@do_join", OleDbType.DBDate);
                        mCmd1.Parameters["@do_left"].Value = DateTime.Now.Date;
                        mCmd1.Parameters["@do_join"].Value = DateTime.Now.Date;
                        break;
                    // Returns one overall count with no Entity column, which is why the trailing
                    // "order by 2" is skipped for this table.
                    case "empinfoall":
                        sb.Append(" select count(emp_code) as EmpCount from empinfo ");
                        sb.Append(" where 1=1 ");
                        sb.Append(sbDateFilter.ToString());
                        mCmd1.Parameters.Add("@do_left", OleDbType.DBDate);
                        mCmd1.Parameters.Add("@do_join", OleDbType.DBDate);
                        mCmd1.Parameters["@do_left"].Value = DateTime.Now.Date;
                        mCmd1.Parameters["@do_join"].Value = DateTime.Now.Date;
                        break;
                    // Each band is a separate SELECT with its own copy of the date filter, so five
                    // branches need five do_left/do_join pairs. A count without GROUP BY always
                    // returns one row, so every band appears, with 0 when it is empty.
                    case "age":
                        sb.Append(" select count(emp_code) as EmpCount,");
                        // The leading dot sorts before digits and letters under "order by 2", so
                        // the bands come out as ".Below 25", "25 to 35", "36 to 45", "46 to 55",
                        // "Abv 55".
                        sb.Append(" '.Below 25'");
                        sb.Append(" as Entity  from ");
                        sb.Append(" empinfo ");
                        sb.Append(" where age<25 ");
                        sb.Append(sbDateFilter.ToString());
                        // Suffixes 1 to 5 keep the names distinct so each indexer lookup reaches
                        // the parameter just added. OleDb binds by position only, so the Add order
                        // must follow the "?" order: do_left, then do_join, per branch.
                        mCmd1.Parameters.Add("@do_left1", OleDbType.DBDate);
                        mCmd1.Parameters.Add("@do_join1", OleDbType.DBDate);
                        mCmd1.Parameters["@do_left1"].Value = DateTime.Now.Date;
                        mCmd1.Parameters["@do_join1"].Value = DateTime.Now.Date;

                        sb.Append(" union all select count(emp_code) as EmpCount,");
                        sb.Append(" '25 to 35'");
                        sb.Append(" as Entity  from ");
                        sb.Append(" empinfo ");
                        sb.Append(" where age>=25 and age<=35 ");
                        sb.Append(sbDateFilter.ToString());
                        mCmd1.Parameters.Add("@do_left2", OleDbType.DBDate);
                        mCmd1.Parameters.Add("@do_join2", OleDbType.DBDate);
                        mCmd1.Parameters["@do_left2"].Value = DateTime.Now.Date;
                        mCmd1.Parameters["@do_join2"].Value = DateTime.Now.Date;

                        sb.Append(" union all select count(emp_code) as EmpCount,");
                        sb.Append(" '36 to 45'");
                        sb.Append(" as Entity  from ");
                        sb.Append(" empinfo ");
                        sb.Append(" where age>=36 and age<=45 ");
                        sb.Append(sbDateFilter.ToString());
                        mCmd1.Parameters.Add("@do_left3", OleDbType.DBDate);
                        mCmd1.Parameters.Add("@do_join3", OleDbType.DBDate);
                        mCmd1.Parameters["@do_left3"].Value = DateTime.Now.Date;
                        mCmd1.Parameters["@do_join3"].Value = DateTime.Now.Date;

                        sb.Append(" union all select count(emp_code) as EmpCount,");
                        sb.Append(" '46 to 55'");
                        sb.Append(" as Entity  from ");
                        sb.Append(" empinfo ");
                        sb.Append(" where age>=46 and age<=55 ");
                        sb.Append(sbDateFilter.ToString());
                        mCmd1.Parameters.Add("@do_left4", OleDbType.DBDate);
                        mCmd1.Parameters.Add("@do_join4", OleDbType.DBDate);
                        mCmd1.Parameters["@do_left4"].Value = DateTime.Now.Date;
                        mCmd1.Parameters["@do_join4"].Value = DateTime.Now.Date;

                        sb.Append(" union all select count(emp_code) as EmpCount,");
                        sb.Append(" 'Abv 55'");
                        sb.Append(" as Entity  from ");
                        sb.Append(" empinfo ");
                        // The upper bound of 999 means an age above 999 falls in no band and is
                        // not counted.
                        sb.Append(" where age>=56 and age<=999 ");
                        sb.Append(sbDateFilter.ToString());
                        mCmd1.Parameters.Add("@do_left5", OleDbType.DBDate);
                        mCmd1.Parameters.Add("@do_join5", OleDbType.DBDate);
                        mCmd1.Parameters["@do_left5"].Value = DateTime.Now.Date;
                        mCmd1.Parameters["@do_join5"].Value = DateTime.Now.Date;

                        break;
                    // When IsYearWiseExp is false, no_years is split into five-unit bands. When it
                    // is true, it is split on thresholds that are twelve times the label values,
                    // for example 12 to 24 labelled "1 to 2".
                    case "no_years":
                        if (!IsYearWiseExp)
                        {
                            sb.Append(" select count(emp_code) as EmpCount,");
                            sb.Append(" '.Below 5'");
                            sb.Append(" as Entity  from ");
                            sb.Append(" empinfo ");
                            sb.Append(" where no_years<5 ");
                            sb.Append(sbDateFilter.ToString());
                            mCmd1.Parameters.Add("@do_left1", OleDbType.DBDate);
                            mCmd1.Parameters.Add("@do_join1", OleDbType.DBDate);
                            mCmd1.Parameters["@do_left1"].Value = DateTime.Now.Date;
                            mCmd1.Parameters["@do_join1"].Value = DateTime.Now.Date;

                            sb.Append(" union all select count(emp_code) as EmpCount,");
                            // The leading zero makes "05 to 10" sort before "11 to 15" under
                            // "order by 2"; "5 to 10" would sort after "36 to 40".
                            sb.Append(" '05 to 10'");
                            sb.Append(" as Entity  from ");
                            sb.Append(" empinfo ");
                            sb.Append(" where no_years>=5 and no_years<=10 ");
                            sb.Append(sbDateFilter.ToString());
                            mCmd1.Parameters.Add("@do_left2", OleDbType.DBDate);
                            mCmd1.Parameters.Add("@do_join2", OleDbType.DBDate);
                            mCmd1.Parameters["@do_left2"].Value = DateTime.Now.Date;
                            mCmd1.Parameters["@do_join2"].Value = DateTime.Now.Date;

                            sb.Append(" union all select count(emp_code) as EmpCount,");
                            sb.Append(" '11 to 15'");
                            sb.Append(" as Entity  from ");
                            sb.Append(" empinfo ");
                            sb.Append(" where no_years>=11 and no_years<=15 ");
                            sb.Append(sbDateFilter.ToString());
                            mCmd1.Parameters.Add("@do_left3", OleDbType.DBDate);
                            mCmd1.Parameters.Add("@do_join3", OleDbType.DBDate);
                            mCmd1.Parameters["@do_left3"].Value = DateTime.Now.Date;
                            mCmd1.Parameters["@do_join3"].Value = DateTime.Now.Date;

                            sb.Append(" union all select count(emp_code) as EmpCount,");
                            sb.Append(" '16 to 20'");
                            sb.Append(" as Entity  from ");
                            sb.Append(" empinfo ");
                            sb.Append(" where no_years>=16 and no_years<=20 ");
                            sb.Append(sbDateFilter.ToString());
                            mCmd1.Parameters.Add("@do_left4", OleDbType.DBDate);
                            mCmd1.Parameters.Add("@do_join4", OleDbType.DBDate);
                            mCmd1.Parameters["@do_left4"].Value = DateTime.Now.Date;
                            mCmd1.Parameters["@do_join4"].Value = DateTime.Now.Date;

                            sb.Append(" union all select count(emp_code) as EmpCount,");
                            sb.Append(" '21 to 25'");
                            sb.Append(" as Entity  from ");
                            sb.Append(" empinfo ");
                            sb.Append(" where no_years>=21 and no_years<=25 ");
                            sb.Append(sbDateFilter.ToString());
                            mCmd1.Parameters.Add("@do_left5", OleDbType.DBDate);
                            mCmd1.Parameters.Add("@do_join5", OleDbType.DBDate);
                            mCmd1.Parameters["@do_left5"].Value = DateTime.Now.Date;
                            mCmd1.Parameters["@do_join5"].Value = DateTime.Now.Date;

                            sb.Append(" union all select count(emp_code) as EmpCount,");
                            sb.Append(" '26 to 30'");
                            sb.Append(" as Entity  from ");
                            sb.Append(" empinfo ");
                            sb.Append(" where no_years>=26 and no_years<=30 ");
                            sb.Append(sbDateFilter.ToString());
                            mCmd1.Parameters.Add("@do_left6", OleDbType.DBDate);
                            mCmd1.Parameters.Add("@do_join6", OleDbType.DBDate);
                            mCmd1.Parameters["@do_left6"].Value = DateTime.Now.Date;
                            mCmd1.Parameters["@do_join6"].Value = DateTime.Now.Date;

                            sb.Append(" union all select count(emp_code) as EmpCount,");
                            sb.Append(" '31 to 35'");
                            sb.Append(" as Entity  from ");
                            sb.Append(" empinfo ");
                            sb.Append(" where no_years>=31 and no_years<=35 ");
                            sb.Append(sbDateFilter.ToString());
                            mCmd1.Parameters.Add("@do_left7", OleDbType.DBDate);
                            mCmd1.Parameters.Add("@do_join7", OleDbType.DBDate);
                            mCmd1.Parameters["@do_left7"].Value = DateTime.Now.Date;
                            mCmd1.Parameters["@do_join7"].Value = DateTime.Now.Date;

                            sb.Append(" union all select count(emp_code) as EmpCount,");
                            sb.Append(" '36 to 40'");
                            sb.Append(" as Entity  from ");
                            sb.Append(" empinfo ");
                            sb.Append(" where no_years>=36 and no_years<=40 ");
                            sb.Append(sbDateFilter.ToString());
                            mCmd1.Parameters.Add("@do_left8", OleDbType.DBDate);
                            mCmd1.Parameters.Add("@do_join8", OleDbType.DBDate);
                            mCmd1.Parameters["@do_left8"].Value = DateTime.Now.Date;
                            mCmd1.Parameters["@do_join8"].Value = DateTime.Now.Date;

                            sb.Append(" union all select count(emp_code) as EmpCount,");
                            sb.Append(" 'Abv 40'");
                            sb.Append(" as Entity  from ");
                            sb.Append(" empinfo ");
                            // Starts strictly above 40, right after the inclusive "36 to 40" band,
                            // so 41 and up land here.
                            sb.Append(" where no_years>40 ");
                            sb.Append(sbDateFilter.ToString());
                            mCmd1.Parameters.Add("@do_left9", OleDbType.DBDate);
                            mCmd1.Parameters.Add("@do_join9", OleDbType.DBDate);
                            mCmd1.Parameters["@do_left9"].Value = DateTime.Now.Date;
                            mCmd1.Parameters["@do_join9"].Value = DateTime.Now.Date;
                        }
                        else
                        {
                            // This branch gets no ORDER BY, because the final check skips it
                            // whenever IsYearWiseExp is true, so the rows are returned without a
                            // sort.
                            sb.Append(" SELECT count(emp_code) as EmpCount, '.Below 1' as Entity ");
                            sb.Append(" FROM empinfo ");
                            sb.Append(" WHERE no_years < 12 ");
                            sb.Append(sbDateFilter.ToString());
                            mCmd1.Parameters.Add("@do_left1", OleDbType.DBDate);
                            mCmd1.Parameters.Add("@do_join1", OleDbType.DBDate);
                            mCmd1.Parameters["@do_left1"].Value = DateTime.Now.Date;
                            mCmd1.Parameters["@do_join1"].Value = DateTime.Now.Date;

                            sb.Append(" UNION ALL ");
                            sb.Append(" SELECT count(emp_code) as EmpCount, '1 to 2' as Entity ");
                            sb.Append(" FROM empinfo ");
                            sb.Append(" WHERE no_years >= 12 and no_years <=24 ");
                            sb.Append(sbDateFilter.ToString());
                            mCmd1.Parameters.Add("@do_left2", OleDbType.DBDate);
                            mCmd1.Parameters.Add("@do_join2", OleDbType.DBDate);
                            mCmd1.Parameters["@do_left2"].Value = DateTime.Now.Date;
                            mCmd1.Parameters["@do_join2"].Value = DateTime.Now.Date;

                            sb.Append(" UNION ALL ");
                            sb.Append(" SELECT count(emp_code) as EmpCount, '3 to 5' as Entity ");
                            sb.Append(" FROM empinfo ");
                            // Covers 25 through 60, so a no_years value of 36 is counted under "3
                            // to 5".
                            sb.Append(" WHERE no_years >= 25 and no_years <= 60 ");
                            sb.Append(sbDateFilter.ToString());
                            mCmd1.Parameters.Add("@do_left3", OleDbType.DBDate);
                            mCmd1.Parameters.Add("@do_join3", OleDbType.DBDate);
                            mCmd1.Parameters["@do_left3"].Value = DateTime.Now.Date;
                            mCmd1.Parameters["@do_join3"].Value = DateTime.Now.Date;

                            sb.Append(" UNION ALL ");
                            sb.Append(" SELECT count(emp_code) as EmpCount, '6 to 10' as Entity ");
                            sb.Append(" FROM empinfo ");
                            sb.Append(" where no_years >= 61 and no_years <= 120 ");
                            sb.Append(sbDateFilter.ToString());
                            mCmd1.Parameters.Add("@do_left4", OleDbType.DBDate);
                            mCmd1.Parameters.Add("@do_join4", OleDbType.DBDate);
                            mCmd1.Parameters["@do_left4"].Value = DateTime.Now.Date;
                            mCmd1.Parameters["@do_join4"].Value = DateTime.Now.Date;

                            sb.Append(" UNION ALL ");
                            sb.Append(" SELECT count(emp_code) as EmpCount, '11 to 15' as Entity ");
                            sb.Append(" FROM empinfo ");
                            sb.Append(" WHERE no_years >= 121 and no_years <=180 ");
                            sb.Append(sbDateFilter.ToString());
                            mCmd1.Parameters.Add("@do_left5", OleDbType.DBDate);
                            mCmd1.Parameters.Add("@do_join5", OleDbType.DBDate);
                            mCmd1.Parameters["@do_left5"].Value = DateTime.Now.Date;
                            mCmd1.Parameters["@do_join5"].Value = DateTime.Now.Date;

                            sb.Append(" UNION ALL ");
                            sb.Append(" SELECT count(emp_code) as EmpCount, '16 to 25' as Entity ");
                            sb.Append(" FROM empinfo ");
                            sb.Append(" WHERE no_years >= 181 and no_years <= 300 ");
                            sb.Append(sbDateFilter.ToString());
                            mCmd1.Parameters.Add("@do_left6", OleDbType.DBDate);
                            mCmd1.Parameters.Add("@do_join6", OleDbType.DBDate);
                            mCmd1.Parameters["@do_left6"].Value = DateTime.Now.Date;
                            mCmd1.Parameters["@do_join6"].Value = DateTime.Now.Date;

                            sb.Append(" UNION ALL ");
                            sb.Append(" SELECT count(emp_code) as EmpCount, '25+' as Entity ");
                            sb.Append(" FROM empinfo ");
                            // Everything from 301 up falls here, the band after "16 to 25", which
                            // ends at 300.
                            sb.Append(" WHERE no_years >= 301 ");
                            sb.Append(sbDateFilter.ToString());
                            mCmd1.Parameters.Add("@do_left7", OleDbType.DBDate);
                            mCmd1.Parameters.Add("@do_join7", OleDbType.DBDate);
                            mCmd1.Parameters["@do_left7"].Value = DateTime.Now.Date;
                            mCmd1.Parameters["@do_join7"].Value = DateTime.Now.Date;
                        }
                        break;
                    // Every database type listed builds the same statement here. count(*) is taken
                    // per DesigName over the left join of the master table to empinfo, and other
                    // type values append nothing.
                    case "desigmaster":
                        switch (BraneBex.GDatabaseType)
                        {
                            case 1:
                            case 2:
                            case 4:
                                sb.Append(" SELECT count(*) as EmpCount, DesigName as Entity ");
                                sb.Append(" FROM DesigMaster LEFT JOIN empinfo ON empinfo.DesigId= DesigMaster.DesigId ");
                                sb.Append(" Where 1=1 ");
                                sb.Append(sbDateFilter.ToString());
                                sb.Append(" group by DesigName ");
                                break;
                            case 3:
                                sb.Append(" SELECT count(*) as EmpCount, DesigName as Entity ");
                                sb.Append(" FROM DesigMaster LEFT JOIN empinfo ON empinfo.DesigId= DesigMaster.DesigId ");
                                sb.Append(" Where 1=1 ");
                                sb.Append(sbDateFilter.ToString());
                                sb.Append(" group by DesigName ");
                                break;
                        }
                        mCmd1.Parameters.Add("@do_left", OleDbType.DBDate);
                        mCmd1.Parameters.Add("@do_join", OleDbType.DBDate);
                        mCmd1.Parameters["@do_left"].Value = DateTime.Now.Date;
                        mCmd1.Parameters["@do_join"].Value = DateTime.Now.Date;
                        break;
                    // Same shape as the designation case: names from EmpGroup, joined to empinfo
                    // on GroupID.
                    case "groupmaster":
                        switch (BraneBex.GDatabaseType)
                        {
                            case 1:
                            case 2:
                            case 4:
                                sb.Append(" SELECT count(*) as EmpCount, GroupName as Entity ");
                                sb.Append(" FROM EmpGroup LEFT JOIN empinfo ON empinfo.GroupID= EmpGroup.GroupID ");
                                sb.Append(" Where 1=1 ");
                                sb.Append(sbDateFilter.ToString());
                                sb.Append(" group by GroupName ");
                                break;
                            case 3:
                                sb.Append(" SELECT count(*) as EmpCount, GroupName as Entity ");
                                sb.Append(" FROM EmpGroup LEFT JOIN empinfo ON empinfo.GroupID= EmpGroup.GroupID ");
                                sb.Append(" Where 1=1 ");
                                sb.Append(sbDateFilter.ToString());
                                sb.Append(" group by GroupName ");
                                break;
                        }
                        mCmd1.Parameters.Add("@do_left", OleDbType.DBDate);
                        mCmd1.Parameters.Add("@do_join", OleDbType.DBDate);
                        mCmd1.Parameters["@do_left"].Value = DateTime.Now.Date;
                        mCmd1.Parameters["@do_join"].Value = DateTime.Now.Date;
                        break;
                    // Same shape, with names from EmpUnit joined to empinfo on UnitID.
                    case "unitmaster":
                        switch (BraneBex.GDatabaseType)
                        {
                            case 1:
                            case 2:
                            case 4:
                                sb.Append(" SELECT count(*) as EmpCount, UnitName as Entity ");
                                sb.Append(" FROM EmpUnit LEFT JOIN empinfo ON empinfo.UnitID= EmpUnit.UnitID ");
                                sb.Append(" Where 1=1 ");
                                sb.Append(sbDateFilter.ToString());
                                sb.Append(" group by UnitName ");
                                break;
                            case 3:
                                sb.Append(" SELECT count(*) as EmpCount, UnitName as Entity ");
                                sb.Append(" FROM EmpUnit LEFT JOIN empinfo ON empinfo.UnitID= EmpUnit.UnitID ");
                                sb.Append(" Where 1=1 ");
                                sb.Append(sbDateFilter.ToString());
                                sb.Append(" group by UnitName ");
                                break;
                        }
                        mCmd1.Parameters.Add("@do_left", OleDbType.DBDate);
                        mCmd1.Parameters.Add("@do_join", OleDbType.DBDate);
                        mCmd1.Parameters["@do_left"].Value = DateTime.Now.Date;
                        mCmd1.Parameters["@do_join"].Value = DateTime.Now.Date;
                        break;
                    // Same shape, with names from EmpCategory joined to empinfo on CategoryID.
                    case "categorymaster":
                        switch (BraneBex.GDatabaseType)
                        {
                            case 1:
                            case 2:
                            case 4:
                                sb.Append(" SELECT count(*) as EmpCount, CategoryName as Entity ");
                                sb.Append(" FROM EmpCategory LEFT JOIN empinfo ON empinfo.CategoryID= EmpCategory.CategoryID ");
                                sb.Append(" Where 1=1 ");
                                sb.Append(sbDateFilter.ToString());
                                sb.Append(" group by CategoryName ");
                                break;
                            case 3:
                                sb.Append(" SELECT count(*) as EmpCount, CategoryName as Entity ");
                                sb.Append(" FROM EmpCategory LEFT JOIN empinfo ON empinfo.CategoryID= EmpCategory.CategoryID ");
                                sb.Append(" Where 1=1 ");
                                sb.Append(sbDateFilter.ToString());
                                sb.Append(" group by CategoryName ");
                                break;
                        }
                        mCmd1.Parameters.Add("@do_left", OleDbType.DBDate);
                        mCmd1.Parameters.Add("@do_join", OleDbType.DBDate);
                        mCmd1.Parameters["@do_left"].Value = DateTime.Now.Date;
                        mCmd1.Parameters["@do_join"].Value = DateTime.Now.Date;
                        break;
                    // Same shape, with names from DivisionMaster joined to empinfo on DivisionId.
                    case "divisionmaster":
                        switch (BraneBex.GDatabaseType)
                        {
                            case 1:
                            case 2:
                            case 4:
                                sb.Append(" SELECT count(*) as EmpCount, DivisionName as Entity ");
                                sb.Append(" FROM DivisionMaster LEFT JOIN empinfo ON empinfo.DivisionId= DivisionMaster.DivisionId ");
                                sb.Append(" Where 1=1 ");
                                sb.Append(sbDateFilter.ToString());
                                sb.Append(" group by DivisionName ");
                                break;
                            case 3:
                                sb.Append(" SELECT count(*) as EmpCount, DivisionName as Entity ");
                                sb.Append(" FROM DivisionMaster LEFT JOIN empinfo ON empinfo.DivisionId= DivisionMaster.DivisionId ");
                                sb.Append(" Where 1=1 ");
                                sb.Append(sbDateFilter.ToString());
                                sb.Append(" group by DivisionName ");
                                break;
                        }
                        mCmd1.Parameters.Add("@do_left", OleDbType.DBDate);
                        mCmd1.Parameters.Add("@do_join", OleDbType.DBDate);
                        mCmd1.Parameters["@do_left"].Value = DateTime.Now.Date;
                        mCmd1.Parameters["@do_join"].Value = DateTime.Now.Date;
                        break;
                }
                // "order by 2" sorts on the second column, Entity. It is left off for the
                // one-column "empinfoall" result and for every year-wise call, whatever the table.
                if (!IsYearWiseExp && TableName.ToLower() != "empinfoall")
                {
                    sb.Append(" order by 2 ");
                }
                mCmd1.CommandText = sb.ToString();
                DataSet d = new DataSet();
                // Only the text and the parameter collection are passed on; their positional order
                // is what the database binds.
                d = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return d;
            }
            catch (Exception ex)
            {
                // The exception is kept in ex and null is returned, so callers need to test for
                // null before using the result.
                this.ex = ex as Exception;
                DataSet d = null;
                return null;
            }
        }

        /// <summary>
        /// Counts employees on the roll at month-end or year steps over a period and returns one
        /// row per step, with a label and a recOrder position. "Monthly" gives 13 rows starting one
        /// year back; any other ReportType gives 6 rows starting five years back. An optional
        /// equality filter on FieldName is bound as text or as an integer.
        /// </summary>
        public DataSet EmpStrength(string ReportType, string FieldName, string FieldValue, bool IsStringMaster, string mFilter)
        {
            DataSet d;
            int mCnt = 0;
            DateTime FirstDay_;
            FirstDay_ = default(System.DateTime);
            DateTime EndDay_;
            EndDay_ = default(System.DateTime);
            string s = "";
            int dtSt = 0;
            int dtEnd = 0;
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                // Only the exact string "Monthly" selects the monthly range; any other value,
                // including a different case, gives the yearly one.
                if (ReportType == "Monthly")
                {
                    dtSt = -1;
                    EndDay_ = DateTime.Now.AddYears(dtSt);
                    // The loop runs from 1 to dtEnd - 1. For example, 14 gives 13 monthly points
                    // from month M of last year through month M of this year, and 7 gives 6 yearly
                    // points from five years back through this year.
                    dtEnd = 14;
                }
                else
                {
                    dtSt = -5;
                    EndDay_ = DateTime.Now.AddYears(dtSt);
                    dtEnd = 7;
                }
                sb = new StringBuilder();
                // Cleared before the loop because each step adds its own numbered parameters, and
                // stale entries would shift the positional binding.
                mCmd1.Parameters.Clear();
                for (mCnt = 1; mCnt < dtEnd; mCnt++)
                {
                    // Each step binds both date markers to the date GetLastDateOfMonth returns for
                    // the current month and year of EndDay_, and EndDay_ itself only steps
                    // forward.
                    FirstDay_ = TorriTix.GlobalFunctions.GetLastDateOfMonth(EndDay_.Month, EndDay_.Year);

                    if (ReportType == "Monthly")
                    {
                        // Both report types use the same label, an abbreviated month name and the
                        // year wrapped in quotes, so it goes into the SQL as a string literal.
                        s = "'" + Microsoft.VisualBasic.DateAndTime.MonthName(EndDay_.Month, true) + "-" + EndDay_.Year + "'";
                    }
                    else
                    {
                        s = "'" + Microsoft.VisualBasic.DateAndTime.MonthName(EndDay_.Month, true) + "-" + EndDay_.Year + "'";
                    }
                    sb.Append(" select count(emp_code) as EmpCount,");
                    sb.Append(s);
                    sb.Append(" as Entity,");
                    // recOrder carries the step number because labels such as month names do not
                    // sort by date; callers can order on it.
                    sb.Append(mCnt);
                    sb.Append(" as recOrder ");
                    sb.Append(" from Empinfo where 1=1 and ");
                    // The "?" order in each branch is do_left, do_join, then the FieldName marker
                    // if present, and the parameters below are added in that same order.
                    sb.Append(" Empinfo.do_left>=? and do_join<=? ");
                    // mFilter comes between the date markers and the field marker, so it is
                    // repeated in every branch of the union.
                    sb.Append(mFilter);
                    mCmd1.Parameters.Add("@do_left" + mCnt, OleDbType.DBDate);
                    mCmd1.Parameters.Add("@do_join" + mCnt, OleDbType.DBDate);
                    mCmd1.Parameters["@do_left" + mCnt].Value = FirstDay_;
                    mCmd1.Parameters["@do_join" + mCnt].Value = FirstDay_;
                    // An empty FieldValue leaves out both the condition and its parameter, so
                    // every step counts all employees that pass the other filters.
                    if (FieldValue != "")
                    {
                        sb.Append(" and  " + FieldName + "=? ");
                        if (IsStringMaster)
                        {
                            mCmd1.Parameters.Add("@FieldValue" + mCnt, OleDbType.VarChar);
                            mCmd1.Parameters["@FieldValue" + mCnt].Value = FieldValue;
                        }
                        else
                        {
                            mCmd1.Parameters.Add("@FieldValue" + mCnt, OleDbType.Integer);
                            // A FieldValue that is not an integer makes Convert.ToInt32 throw,
                            // which is caught below and returns null with ex set.
                            mCmd1.Parameters["@FieldValue" + mCnt].Value = Convert.ToInt32(FieldValue);
                        }
                    }
                    sb.Append(GlobalFunctions.SetEmpCheckerFilter("empinfo"));
                    // Only the last step, mCnt == dtEnd - 1, has no " Union " after it. Plain
                    // UNION drops duplicate rows, but each row's distinct recOrder keeps every
                    // step.
                    if (mCnt != dtEnd - 1)
                    {
                        sb.Append(" Union ");
                    }

                    //Increment Date
                    if (ReportType == "Monthly")
                    {
                        // Steps by one month or one year to match the range chosen above, so the
                        // next branch covers the next period.
                        EndDay_ = EndDay_.AddMonths(1);
                    }
                    else
                    {
                        EndDay_ = EndDay_.AddYears(1);
                    }
                }
                mCmd1.CommandText = sb.ToString();
                d = new DataSet();
                d = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return d;
            }
            catch (Exception ex)
            {
                // As in the other methods, the exception goes into ex and the caller gets null.
                this.ex = ex as Exception;
                d = null;
                return null;
            }
        }

    }
}
