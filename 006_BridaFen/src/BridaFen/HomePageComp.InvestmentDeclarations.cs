/*
 * Builds and runs report queries for an HR and payroll home page, in dialect-specific SQL that is
 * assembled text by text in the shared StringBuilder field sb. WebPRIDec and WebPRIMade do not
 * return rows. They load a finished SELECT, its two date parameters and the connection settings
 * into a SqlDataSource passed by reference, then hand it to objDB.GetSqlDataSource. The remaining
 * methods bind values on the shared command mCmd1 and return a DataSet from objDB.ExecDataSet.
 * These cover leave encashment requests, appraisal periods still awaiting submission, open
 * holiday-calendar choices and unsubmitted flexi baskets. Every method starts by replacing sb, and
 * the DataSet methods also re-fetch mCmd1 first, so text and parameters from an earlier call do
 * not leak into the next query. On failure the two WebPRI methods record the exception in
 * GlobalFunctions.gException, while the DataSet methods store it in this.ex and return null.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Text;
using System.Data.SqlClient;
using System.Data.OleDb;
using WebConnection;
using TorriTix;
using PelriZa;

namespace BridaFen
{
    public partial class HomePageComp
    {
        /// <summary>
        /// Points the caller's data source at expense rows whose web-declared amount (webdecamt) is
        /// nonzero and differs from the stored declared amount (decamt), between mFromDt and mToDt
        /// inclusive. It can narrow the rows by one payment category and by an extra SQL fragment.
        /// Projection-only rows are left out because only IsProjOnly 0 or NULL is kept. The rows
        /// are sorted by the employee's emp_t_code and then by date. Nothing is returned; the
        /// result is the reconfigured SqlDataSource1.
        /// </summary>
        public void WebPRIDec(ref SqlDataSource SqlDataSource1, string mFromDt, string mToDt, string PaymentType, string mFilter)
        {
            // A fresh builder is needed because sb is a class field shared with the other query
            // methods in this class.
            sb = new StringBuilder();

            try
            {
                // Access, SQL Server and MySQL share one ANSI join text. Oracle gets a comma join
                // with the join condition in WHERE. Both forms select the same columns and rows.
                switch (BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.MsAccess:
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                    case (int)BraneBex.GetDatabaseType.MySQL:
                        sb.Append("select expenses.sr_no,expenses.emp_code,empinfo.emp_t_code, ");
                        sb.Append("empinfo.emp_name,dt,type,type_of_payment,decamt,webdecamt,docname ");
                        sb.Append("from expenses inner join empinfo ");
                        sb.Append("on expenses.emp_code=empinfo.emp_code ");
                        // The always-true 1=1 lets every later condition, including the payment
                        // pair and mFilter, start with AND no matter which of them are present.
                        // The two ? markers are filled by position from the parameters added
                        // further down.
                        sb.Append("where 1=1 and dt>=? and dt<=? ");
                        sb.Append("and webdecamt <> 0 and decamt <> webdecamt ");
                        sb.Append(" AND (IsProjOnly=0 or IsProjOnly IS NULL ) "); 
                        break;

                    // Here the emp_code equality takes the place of the ON clause, so 1=1 follows
                    // it rather than opening the WHERE.
                    case (int)BraneBex.GetDatabaseType.Oracle:
                        sb.Append("select expenses.sr_no,expenses.emp_code,empinfo.emp_t_code, ");
                        sb.Append("empinfo.emp_name,dt,type,type_of_payment,decamt,webdecamt,docname ");
                        sb.Append("from expenses,empinfo ");
                        sb.Append("where expenses.emp_code=empinfo.emp_code ");
                        sb.Append("and 1=1 and dt>=? and dt<=? ");
                        sb.Append("and webdecamt <> 0 and decamt <> webdecamt ");
                        sb.Append(" AND (IsProjOnly=0 or IsProjOnly IS NULL ) ");
                        break;
                }

                // "All" adds no category condition. A label that matches no case below also adds
                // none, so it returns the same rows as "All".
                if (PaymentType != "All")
                {
                    // Each display label maps to a fixed pair of codes, and both columns have to
                    // match. Neither column identifies a category by itself. For example,
                    // type_of_payment 'D' with type 'D' selects "Deduction U/S 80D", while 'D'
                    // with type '1' selects "Driver Provided for First Vehicle". Likewise, type
                    // 'M' appears under Investment (I), 80DDB (D), Free Meal (E) and Taxable
                    // Medical (T).
                    switch (PaymentType)
                    {
                        // Labels are compared with exact, case-sensitive string equality. The
                        // caller must therefore pass the text exactly as written in these cases,
                        // including spelling and capitalisation such as "Deduction U/s 80U".
                        case ("Rent paid by employee"):
                            sb.Append(" AND expenses.type_of_payment ='R' ");
                            sb.Append(" AND expenses.type ='P' ");
                            break;

                        case ("Rent paid by employer"):
                            sb.Append(" AND expenses.type_of_payment ='R' ");
                            sb.Append(" AND expenses.type ='R' ");
                            break;

                        case ("Car expenses paid by employee"):
                            sb.Append(" AND expenses.type_of_payment ='M' ");
                            sb.Append(" AND expenses.type ='R' ");
                            break;

                        case ("Car expenses paid by employer"):
                            sb.Append(" AND expenses.type_of_payment ='M' ");
                            sb.Append(" AND expenses.type ='P' ");
                            break;

                        case ("Investment"):
                            sb.Append(" AND expenses.type_of_payment ='I' ");
                            sb.Append(" AND expenses.type ='M' ");
                            break;

                        case ("Infrastructure Bond"):
                            sb.Append(" AND expenses.type_of_payment ='I' ");
                            sb.Append(" AND expenses.type ='B' ");
                            break;

                        case ("P.T. Paid by employee"):
                            sb.Append(" AND expenses.type_of_payment ='P' ");
                            sb.Append(" AND expenses.type ='P' ");
                            break;

                        case ("Housing loan repayment"):
                            sb.Append(" AND expenses.type_of_payment ='H' ");
                            sb.Append(" AND expenses.type ='P' ");
                            break;

                        case ("Deduction U/S 80CCC"):
                            sb.Append(" AND expenses.type_of_payment ='D' ");
                            sb.Append(" AND expenses.type ='C' ");
                            break;

                        case ("Deduction U/S 80D"):
                            sb.Append(" AND expenses.type_of_payment ='D' ");
                            sb.Append(" AND expenses.type ='D' ");
                            break;

                        case ("Deduction U/S 80DD"):
                            sb.Append(" AND expenses.type_of_payment ='D' ");
                            sb.Append(" AND expenses.type ='H' ");
                            break;

                        case ("Deduction U/S 80DDB"):
                            sb.Append(" AND expenses.type_of_payment ='D' ");
                            sb.Append(" AND expenses.type ='M' ");
                            break;

                        case ("Deduction U/S 80E"):
                            sb.Append(" AND expenses.type_of_payment ='D' ");
                            sb.Append(" AND expenses.type ='E' ");
                            break;

                        case ("Deduction U/S 80G"):
                            sb.Append(" AND expenses.type_of_payment ='D' ");
                            sb.Append(" AND expenses.type ='G' ");
                            break;

                        case ("Deduction U/S 80GG"):
                            sb.Append(" AND expenses.type_of_payment ='D' ");
                            sb.Append(" AND expenses.type ='R' ");
                            break;

                        case ("Deduction U/s 80U"):
                            sb.Append(" AND expenses.type_of_payment ='D' ");
                            sb.Append(" AND expenses.type ='U' ");
                            break;

                        case ("Loss from House Property"):
                            sb.Append(" AND expenses.type_of_payment ='L' ");
                            sb.Append(" AND expenses.type ='H' ");
                            break;

                        case ("Accommodation Provided"):
                            sb.Append(" AND expenses.type_of_payment ='A' ");
                            sb.Append(" AND expenses.type ='P' ");
                            break;

                        case ("Vehicle Provided (First)"):
                            sb.Append(" AND expenses.type_of_payment ='V' ");
                            sb.Append(" AND expenses.type ='1' ");
                            break;

                        // Driver entries reuse the deduction letter 'D' for type_of_payment, and
                        // only the numeric type '1' separates them from the 80-series deductions.
                        case ("Driver Provided for First Vehicle"):
                            sb.Append(" AND expenses.type_of_payment ='D' ");
                            sb.Append(" AND expenses.type ='1' ");
                            break;

                        case ("Vehicle Provided (Second)"):
                            sb.Append(" AND expenses.type_of_payment ='V' ");
                            sb.Append(" AND expenses.type ='2' ");
                            break;

                        case ("Vehicle Provided (Third)"):
                            sb.Append(" AND expenses.type_of_payment ='V' ");
                            sb.Append(" AND expenses.type ='3' ");
                            break;

                        case ("Hotel accommodation charges paid by employer"):
                            sb.Append(" AND expenses.type_of_payment ='H' ");
                            sb.Append(" AND expenses.type ='A' ");
                            break;

                        case ("Expenses incurred by employer on Second Vehicle"):
                            sb.Append(" AND expenses.type_of_payment ='E' ");
                            sb.Append(" AND expenses.type ='2' ");
                            break;

                        case ("Expenses incurred by employer on Third Vehicle"):
                            sb.Append(" AND expenses.type_of_payment ='E' ");
                            sb.Append(" AND expenses.type ='3' ");
                            break;

                        case ("Expenses incurred on employee owned small car"):
                            sb.Append(" AND expenses.type_of_payment ='E' ");
                            sb.Append(" AND expenses.type ='S' ");
                            break;

                        case ("Expenses incurred on employee owned big car"):
                            sb.Append(" AND expenses.type_of_payment ='E' ");
                            sb.Append(" AND expenses.type ='B' ");
                            break;

                        case ("Expenses incurred on other vehicle"):
                            sb.Append(" AND expenses.type_of_payment ='E' ");
                            sb.Append(" AND expenses.type ='O' ");
                            break;

                        case ("Free or concessional travel"):
                            sb.Append(" AND expenses.type_of_payment ='T' ");
                            sb.Append(" AND expenses.type ='E' ");
                            break;

                        case ("Sweeper/Gardener expenses incurred by employer"):
                            sb.Append(" AND expenses.type_of_payment ='S' ");
                            sb.Append(" AND expenses.type ='E' ");
                            break;

                        case ("Gas/Electricity expenses incurred by employer"):
                            sb.Append(" AND expenses.type_of_payment ='G' ");
                            sb.Append(" AND expenses.type ='E' ");
                            break;

                        case ("Tour/Travel for holiday exp. incurred by employer"):
                            sb.Append(" AND expenses.type_of_payment ='T' ");
                            sb.Append(" AND expenses.type ='H' ");
                            break;

                        case ("Taxable Free Meal"):
                            sb.Append(" AND expenses.type_of_payment ='E' ");
                            sb.Append(" AND expenses.type ='M' ");
                            break;

                        case ("Taxable Ceremonial exp. incurred by employer"):
                            sb.Append(" AND expenses.type_of_payment ='E' ");
                            sb.Append(" AND expenses.type ='C' ");
                            break;

                        case ("Taxable Credit card expenses"):
                            sb.Append(" AND expenses.type_of_payment ='E' ");
                            sb.Append(" AND expenses.type ='F' ");
                            break;

                        case ("Taxable club expenses"):
                            sb.Append(" AND expenses.type_of_payment ='T' ");
                            sb.Append(" AND expenses.type ='C' ");
                            break;

                        case ("Gifts,vouchers etc."):
                            sb.Append(" AND expenses.type_of_payment ='E' ");
                            sb.Append(" AND expenses.type ='G' ");
                            break;

                        case ("Use of movable assets by employees"):
                            sb.Append(" AND expenses.type_of_payment ='U' ");
                            sb.Append(" AND expenses.type ='A' ");
                            break;

                        case ("Transfer of assets to employees"):
                            sb.Append(" AND expenses.type_of_payment ='U' ");
                            sb.Append(" AND expenses.type ='B' ");
                            break;

                        case ("Stock options (non-qualified options)"):
                            sb.Append(" AND expenses.type_of_payment ='U' ");
                            sb.Append(" AND expenses.type ='C' ");
                            break;

                        case ("Other benefits or amenities"):
                            sb.Append(" AND expenses.type_of_payment ='U' ");
                            sb.Append(" AND expenses.type ='D' ");
                            break;

                        case ("Profits in lieu of salary as per 17(3)"):
                            sb.Append(" AND expenses.type_of_payment ='U' ");
                            sb.Append(" AND expenses.type ='E' ");
                            break;

                        case ("Exemption"):
                            sb.Append(" AND expenses.type_of_payment ='U' ");
                            sb.Append(" AND expenses.type ='F' ");
                            break;

                        case ("Other Income reported by employee"):
                            sb.Append(" AND expenses.type_of_payment ='U' ");
                            sb.Append(" AND expenses.type ='G' ");
                            break;

                        case ("TDS on Other Income reported by employee"):
                            sb.Append(" AND expenses.type_of_payment ='U' ");
                            sb.Append(" AND expenses.type ='H' ");
                            break;

                        case ("Other Income Elegible for Ded u/s 80L"):
                            sb.Append(" AND expenses.type_of_payment ='U' ");
                            sb.Append(" AND expenses.type ='I' ");
                            break;

                        case ("Concessional Loan Interest"):
                            sb.Append(" AND expenses.type_of_payment ='L' ");
                            sb.Append(" AND expenses.type ='I' ");
                            break;

                        case ("TDS Paid by Employer"):
                            sb.Append(" AND expenses.type_of_payment ='U' ");
                            sb.Append(" AND expenses.type ='T' ");
                            break;

                        case ("Relief Under Section 89"):
                            sb.Append(" AND expenses.type_of_payment ='R' ");
                            sb.Append(" AND expenses.type ='S' ");
                            break;

                        case ("TDS REFUND"):
                            sb.Append(" AND expenses.type_of_payment ='U' ");
                            sb.Append(" AND expenses.type ='R' ");
                            break;

                        case ("Taxable LTA"):
                            sb.Append(" AND expenses.type_of_payment ='T' ");
                            sb.Append(" AND expenses.type ='L' ");
                            break;

                        case ("Taxable Medical"):
                            sb.Append(" AND expenses.type_of_payment ='T' ");
                            sb.Append(" AND expenses.type ='M' ");
                            break;
                    }
                }

                // mFilter goes in verbatim, just before the ORDER BY text, which has no leading
                // space. A filter should therefore begin with its own AND and end with a space,
                // for example " AND expenses.emp_code = 5 ".
                if (mFilter != "")
                {
                    sb.Append(mFilter);
                }

                // ORDER BY has to come after every condition, so it is appended only once the
                // optional category and filter clauses are in place.
                sb.Append("order by empinfo.emp_t_code,dt ");

                // The dates arrive as strings, and TypeCode.DateTime has the data source convert
                // them when it selects. @Frmdt is added before @Todt so it fills the first ? (dt
                // >= ?) and @Todt fills the second (dt <= ?).
                Parameter pam1 = new Parameter("@Frmdt", System.TypeCode.DateTime, mFromDt);
                Parameter pam2 = new Parameter("@Todt", System.TypeCode.DateTime, mToDt);
                // Clearing first keeps exactly two select parameters, even when the same control
                // is configured again on a later postback.
                SqlDataSource1.SelectParameters.Clear();
                SqlDataSource1.SelectParameters.Add(pam1);
                SqlDataSource1.SelectParameters.Add(pam2);

                // The command text, provider name and connection string are all set on the control
                // before objDB.GetSqlDataSource receives it.
                SqlDataSource1.SelectCommand = sb.ToString();
                SqlDataSource1.ProviderName = objDB.ProviderName;
                SqlDataSource1.ConnectionString = mProvider;
                objDB.GetSqlDataSource(ref SqlDataSource1);
            }
            catch (Exception ex)
            {
                // The exception is recorded globally and not rethrown, so the caller sees a normal
                // return. It then has to check gException to find out whether SqlDataSource1 was
                // configured.
                TorriTix.GlobalFunctions.gException = ex;
            }
        }

        /// <summary>
        /// Works like WebPRIDec with the made amounts in place of the declared ones. It selects
        /// rows where webmadeamt is nonzero and differs from amt, and returns amt and webmadeamt in
        /// place of decamt and webdecamt. It uses the same date range, IsProjOnly exclusion,
        /// category mapping, filter and ordering, and it configures SqlDataSource2.
        /// </summary>
        public void WebPRIMade(ref SqlDataSource SqlDataSource2, string mFromDt, string mToDt, string PaymentType, string mFilter)
        {
            // Replaced for the same reason as in WebPRIDec: the builder is a shared field.
            sb = new StringBuilder();

            try
            {
                switch (BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.MsAccess:
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                    case (int)BraneBex.GetDatabaseType.MySQL:
                        sb.Append("select expenses.sr_no,expenses.emp_code,empinfo.emp_t_code, ");
                        sb.Append("empinfo.emp_name,dt,type,type_of_payment,amt,webmadeamt,docname ");
                        sb.Append("from expenses inner join empinfo ");
                        sb.Append("on expenses.emp_code=empinfo.emp_code ");
                        sb.Append("where 1=1 and dt>=? and dt<=? ");
                        // The made-side test compares the plain amt column, not a separate made
                        // column, against the web-entered value.
                        sb.Append("and webmadeamt <> 0 and amt <> webmadeamt ");
                        sb.Append(" AND (IsProjOnly=0 or IsProjOnly IS NULL) ");
                        break;
                    case (int)BraneBex.GetDatabaseType.Oracle:
                        sb.Append("select expenses.sr_no,expenses.emp_code,empinfo.emp_t_code, ");
                        sb.Append("empinfo.emp_name,dt,type,type_of_payment,amt,webmadeamt,docname ");
                        sb.Append("from expenses,empinfo ");
                        sb.Append("where expenses.emp_code=empinfo.emp_code ");
                        sb.Append("and 1=1 and dt>=? and dt<=? ");
                        sb.Append("and webmadeamt <> 0 and amt <> webmadeamt ");
                        sb.Append(" AND (IsProjOnly=0 or IsProjOnly IS NULL ) ");
                        break;
                }


                // The label-to-code table is kept identical to the one in WebPRIDec. If a category
                // is added or changed in one method, the two reports only agree if it is changed
                // in the other as well.
                if (PaymentType != "All")
                {
                    switch (PaymentType)
                    {
                        case ("Rent paid by employee"):
                            sb.Append(" AND expenses.type_of_payment ='R' ");
                            sb.Append(" AND expenses.type ='P' ");
                            break;

                        case ("Rent paid by employer"):
                            sb.Append(" AND expenses.type_of_payment ='R' ");
                            sb.Append(" AND expenses.type ='R' ");
                            break;

                        case ("Car expenses paid by employee"):
                            sb.Append(" AND expenses.type_of_payment ='M' ");
                            sb.Append(" AND expenses.type ='R' ");
                            break;

                        case ("Car expenses paid by employer"):
                            sb.Append(" AND expenses.type_of_payment ='M' ");
                            sb.Append(" AND expenses.type ='P' ");
                            break;

                        case ("Investment"):
                            sb.Append(" AND expenses.type_of_payment ='I' ");
                            sb.Append(" AND expenses.type ='M' ");
                            break;

                        case ("Infrastructure Bond"):
                            sb.Append(" AND expenses.type_of_payment ='I' ");
                            sb.Append(" AND expenses.type ='B' ");
                            break;

                        case ("P.T. Paid by employee"):
                            sb.Append(" AND expenses.type_of_payment ='P' ");
                            sb.Append(" AND expenses.type ='P' ");
                            break;

                        case ("Housing loan repayment"):
                            sb.Append(" AND expenses.type_of_payment ='H' ");
                            sb.Append(" AND expenses.type ='P' ");
                            break;

                        case ("Deduction U/S 80CCC"):
                            sb.Append(" AND expenses.type_of_payment ='D' ");
                            sb.Append(" AND expenses.type ='C' ");
                            break;

                        case ("Deduction U/S 80D"):
                            sb.Append(" AND expenses.type_of_payment ='D' ");
                            sb.Append(" AND expenses.type ='D' ");
                            break;

                        case ("Deduction U/S 80DD"):
                            sb.Append(" AND expenses.type_of_payment ='D' ");
                            sb.Append(" AND expenses.type ='H' ");
                            break;

                        case ("Deduction U/S 80DDB"):
                            sb.Append(" AND expenses.type_of_payment ='D' ");
                            sb.Append(" AND expenses.type ='M' ");
                            break;

                        case ("Deduction U/S 80E"):
                            sb.Append(" AND expenses.type_of_payment ='D' ");
                            sb.Append(" AND expenses.type ='E' ");
                            break;

                        case ("Deduction U/S 80G"):
                            sb.Append(" AND expenses.type_of_payment ='D' ");
                            sb.Append(" AND expenses.type ='G' ");
                            break;

                        case ("Deduction U/S 80GG"):
                            sb.Append(" AND expenses.type_of_payment ='D' ");
                            sb.Append(" AND expenses.type ='R' ");
                            break;

                        case ("Deduction U/s 80U"):
                            sb.Append(" AND expenses.type_of_payment ='D' ");
                            sb.Append(" AND expenses.type ='U' ");
                            break;

                        case ("Loss from House Property"):
                            sb.Append(" AND expenses.type_of_payment ='L' ");
                            sb.Append(" AND expenses.type ='H' ");
                            break;

                        case ("Accommodation Provided"):
                            sb.Append(" AND expenses.type_of_payment ='A' ");
                            sb.Append(" AND expenses.type ='P' ");
                            break;

                        case ("Vehicle Provided (First)"):
                            sb.Append(" AND expenses.type_of_payment ='V' ");
                            sb.Append(" AND expenses.type ='1' ");
                            break;

                        case ("Driver Provided for First Vehicle"):
                            sb.Append(" AND expenses.type_of_payment ='D' ");
                            sb.Append(" AND expenses.type ='1' ");
                            break;

                        case ("Vehicle Provided (Second)"):
                            sb.Append(" AND expenses.type_of_payment ='V' ");
                            sb.Append(" AND expenses.type ='2' ");
                            break;

                        case ("Vehicle Provided (Third)"):
                            sb.Append(" AND expenses.type_of_payment ='V' ");
                            sb.Append(" AND expenses.type ='3' ");
                            break;

                        case ("Hotel accommodation charges paid by employer"):
                            sb.Append(" AND expenses.type_of_payment ='H' ");
                            sb.Append(" AND expenses.type ='A' ");
                            break;

                        case ("Expenses incurred by employer on Second Vehicle"):
                            sb.Append(" AND expenses.type_of_payment ='E' ");
                            sb.Append(" AND expenses.type ='2' ");
                            break;

                        case ("Expenses incurred by employer on Third Vehicle"):
                            sb.Append(" AND expenses.type_of_payment ='E' ");
                            sb.Append(" AND expenses.type ='3' ");
                            break;

                        case ("Expenses incurred on employee owned small car"):
                            sb.Append(" AND expenses.type_of_payment ='E' ");
                            sb.Append(" AND expenses.type ='S' ");
                            break;

                        case ("Expenses incurred on employee owned big car"):
                            sb.Append(" AND expenses.type_of_payment ='E' ");
                            sb.Append(" AND expenses.type ='B' ");
                            break;

                        case ("Expenses incurred on other vehicle"):
                            sb.Append(" AND expenses.type_of_payment ='E' ");
                            sb.Append(" AND expenses.type ='O' ");
                            break;

                        case ("Free or concessional travel"):
                            sb.Append(" AND expenses.type_of_payment ='T' ");
                            sb.Append(" AND expenses.type ='E' ");
                            break;

                        case ("Sweeper/Gardener expenses incurred by employer"):
                            sb.Append(" AND expenses.type_of_payment ='S' ");
                            sb.Append(" AND expenses.type ='E' ");
                            break;

                        case ("Gas/Electricity expenses incurred by employer"):
                            sb.Append(" AND expenses.type_of_payment ='G' ");
                            sb.Append(" AND expenses.type ='E' ");
                            break;

                        case ("Tour/Travel for holiday exp. incurred by employer"):
                            sb.Append(" AND expenses.type_of_payment ='T' ");
                            sb.Append(" AND expenses.type ='H' ");
                            break;

                        case ("Taxable Free Meal"):
                            sb.Append(" AND expenses.type_of_payment ='E' ");
                            sb.Append(" AND expenses.type ='M' ");
                            break;

                        case ("Taxable Ceremonial exp. incurred by employer"):
                            sb.Append(" AND expenses.type_of_payment ='E' ");
                            sb.Append(" AND expenses.type ='C' ");
                            break;

                        case ("Taxable Credit card expenses"):
                            sb.Append(" AND expenses.type_of_payment ='E' ");
                            sb.Append(" AND expenses.type ='F' ");
                            break;

                        case ("Taxable club expenses"):
                            sb.Append(" AND expenses.type_of_payment ='T' ");
                            sb.Append(" AND expenses.type ='C' ");
                            break;

                        case ("Gifts,vouchers etc."):
                            sb.Append(" AND expenses.type_of_payment ='E' ");
                            sb.Append(" AND expenses.type ='G' ");
                            break;

                        case ("Use of movable assets by employees"):
                            sb.Append(" AND expenses.type_of_payment ='U' ");
                            sb.Append(" AND expenses.type ='A' ");
                            break;

                        case ("Transfer of assets to employees"):
                            sb.Append(" AND expenses.type_of_payment ='U' ");
                            sb.Append(" AND expenses.type ='B' ");
                            break;

                        case ("Stock options (non-qualified options)"):
                            sb.Append(" AND expenses.type_of_payment ='U' ");
                            sb.Append(" AND expenses.type ='C' ");
                            break;

                        case ("Other benefits or amenities"):
                            sb.Append(" AND expenses.type_of_payment ='U' ");
                            sb.Append(" AND expenses.type ='D' ");
                            break;

                        case ("Profits in lieu of salary as per 17(3)"):
                            sb.Append(" AND expenses.type_of_payment ='U' ");
                            sb.Append(" AND expenses.type ='E' ");
                            break;

                        case ("Exemption"):
                            sb.Append(" AND expenses.type_of_payment ='U' ");
                            sb.Append(" AND expenses.type ='F' ");
                            break;

                        case ("Other Income reported by employee"):
                            sb.Append(" AND expenses.type_of_payment ='U' ");
                            sb.Append(" AND expenses.type ='G' ");
                            break;

                        case ("TDS on Other Income reported by employee"):
                            sb.Append(" AND expenses.type_of_payment ='U' ");
                            sb.Append(" AND expenses.type ='H' ");
                            break;

                        case ("Other Income Elegible for Ded u/s 80L"):
                            sb.Append(" AND expenses.type_of_payment ='U' ");
                            sb.Append(" AND expenses.type ='I' ");
                            break;

                        case ("Concessional Loan Interest"):
                            sb.Append(" AND expenses.type_of_payment ='L' ");
                            sb.Append(" AND expenses.type ='I' ");
                            break;

                        case ("TDS Paid by Employer"):
                            sb.Append(" AND expenses.type_of_payment ='U' ");
                            sb.Append(" AND expenses.type ='T' ");
                            break;

                        case ("Relief Under Section 89"):
                            sb.Append(" AND expenses.type_of_payment ='R' ");
                            sb.Append(" AND expenses.type ='S' ");
                            break;

                        case ("TDS REFUND"):
                            sb.Append(" AND expenses.type_of_payment ='U' ");
                            sb.Append(" AND expenses.type ='R' ");
                            break;

                        case ("Taxable LTA"):
                            sb.Append(" AND expenses.type_of_payment ='T' ");
                            sb.Append(" AND expenses.type ='L' ");
                            break;

                        case ("Taxable Medical"):
                            sb.Append(" AND expenses.type_of_payment ='T' ");
                            sb.Append(" AND expenses.type ='M' ");
                            break;
                    }
                }

                // As in WebPRIDec, the fragment has to supply its own leading AND and trailing
                // space, because ORDER BY follows it directly.
                if (mFilter != "")
                {
                    sb.Append(mFilter);
                }

                sb.Append("order by empinfo.emp_t_code,dt ");

                // Added in marker order: from-date first, then to-date.
                Parameter pam1 = new Parameter("@Frmdt", System.TypeCode.DateTime, mFromDt);
                Parameter pam2 = new Parameter("@Todt", System.TypeCode.DateTime, mToDt);
                SqlDataSource2.SelectParameters.Clear();
                SqlDataSource2.SelectParameters.Add(pam1);
                SqlDataSource2.SelectParameters.Add(pam2);

                SqlDataSource2.SelectCommand = sb.ToString();
                SqlDataSource2.ProviderName = objDB.ProviderName;
                SqlDataSource2.ConnectionString = mProvider;
                objDB.GetSqlDataSource(ref SqlDataSource2);
            }
            catch (Exception ex)
            {
                // As in WebPRIDec, failures are recorded in the global exception and the method
                // returns normally.
                TorriTix.GlobalFunctions.gException = ex;
            }
        }

        /// <summary>
        /// Returns leave-adjustment transactions of one AdjType, joined to employee details, with
        /// the single-letter AppStatus translated into a readable AppFlag column. Optional
        /// conditions are the HR filter text, a request-date range, an approval-date range and a
        /// status code. On success it returns a DataSet with one result set. On any error,
        /// including a date string that Convert.ToDateTime cannot parse, it stores the exception in
        /// this.ex and returns null.
        /// </summary>
        public DataSet GetHRSql_LeaveEncashment(bool isHR, string HRFilterCond, string appFromDate,
           string appToDate, string ApproveFromDate, string ApproveToDate, string AppStatus, string AdjType)
        {
            try
            {
                // mCmd1 is a shared field. Re-fetching it gives this query its own parameter
                // collection, which is filled in the same order as the ? markers are appended.
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                DataSet dataSet = new DataSet();
                // The status label is added by the switch below as the last select column, so this
                // text deliberately ends without a trailing comma.
                sb.Append(" select empinfo.emp_t_code, empinfo.emp_name,TransNo,RequestDt,empinfo.emp_name,UserAppType,EnchDays,AppType,Remark,Appr_Remark ");
                // Each dialect gets its own conditional expression. Access uses nested iif, SQL
                // Server and MySQL use CASE, and Oracle uses DECODE. All of them map I, O, R, A
                // and L to In Process, On Hold, Rejected, Approved and Lapsed.
                switch (BraneBex.GDatabaseType)
                {
                    case (int)BraneBex.GetDatabaseType.MsAccess:
                        // The innermost iif closes the chain for 'L'. Five iif calls open here, so
                        // the expression ends with five closing parentheses before AS AppFlag.
                        sb.Append(" ,iif(AppStatus='I','In Process',iif(AppStatus='O','On Hold',");
                        sb.Append(" iif(AppStatus='R','Rejected',iif(AppStatus='A','Approved',");
                        sb.Append(" iif(AppStatus='L','Lapsed'))))) AS AppFlag ");
                        break;
                    case (int)BraneBex.GetDatabaseType.SqlServer:
                    case (int)BraneBex.GetDatabaseType.MySQL:
                        // With no ELSE branch, a status outside the five codes yields NULL in
                        // AppFlag.
                        sb.Append(" ,CASE AppStatus ");
                        sb.Append(" WHEN 'I' THEN 'In Process' ");
                        sb.Append(" WHEN 'O' THEN 'On Hold' ");
                        sb.Append(" WHEN 'R' THEN 'Rejected'");
                        sb.Append(" WHEN 'A' THEN 'Approved'");
                        sb.Append(" WHEN 'L' THEN 'Lapsed' END AS AppFlag");
                        break;
                    case (int)BraneBex.GetDatabaseType.Oracle:
                        // With no default argument, DECODE likewise gives NULL for an unlisted
                        // status.
                        sb.Append(" ,DECODE (AppStatus, ");
                        sb.Append(" 'I','In Process', ");
                        sb.Append(" 'O','On Hold',");
                        sb.Append(" 'R','Rejected',");
                        sb.Append(" 'A','Approved',");
                        sb.Append(" 'L','Lapsed') AS AppFlag ");
                        break;
                }

                sb.Append(" from LeaveAdjTrans ");
                sb.Append(" inner join empinfo on empinfo.emp_code=LeaveAdjTrans.emp_code ");
                // This is the first ? marker in the statement, so @AdjType has to be the first
                // parameter added.
                sb.Append(" where AdjType = ? ");
                // The AdjType string is assigned to an Integer-typed parameter and converted when
                // the command runs. A non-numeric value therefore fails at execution and ends in
                // the catch block.
                mCmd1.Parameters.Add("@AdjType", OleDbType.Integer).Value = AdjType;
                // HRFilterCond is appended as raw text only for HR callers, and it adds no
                // parameters. It should start with its own connective such as AND.
                if (isHR)
                {
                    sb.Append(HRFilterCond);
                }

                // The request-date range is applied only when both ends are given. If either one
                // is empty, the whole condition is skipped rather than left half-open. Its two
                // parameters follow @AdjType in marker order.
                if (appFromDate != "" && appToDate != "")
                {
                    sb.Append(" And LeaveAdjTrans.RequestDt >= ? And LeaveAdjTrans.RequestDt <= ? ");
                    mCmd1.Parameters.Add("@appFromDate", OleDbType.Date).Value = Convert.ToDateTime(appFromDate);
                    mCmd1.Parameters.Add("@appToDate", OleDbType.Date).Value = Convert.ToDateTime(appToDate);
                }

                // The approval-date range follows the same both-or-neither rule. Its markers come
                // after the request-date pair, and so do its parameters.
                if (ApproveFromDate != "" && ApproveToDate != "")
                {
                    sb.Append(" And LeaveAdjTrans.Appr_Date >= ? And LeaveAdjTrans.Appr_Date <= ? ");
                    mCmd1.Parameters.Add("@ApproveFromDate", OleDbType.Date).Value = Convert.ToDateTime(ApproveFromDate);
                    mCmd1.Parameters.Add("@ApproveToDate", OleDbType.Date).Value = Convert.ToDateTime(ApproveToDate);
                }

                // An empty AppStatus means every status. Otherwise this adds the last marker, with
                // its matching last parameter.
                if (AppStatus != "")
                {
                    sb.Append(" and AppStatus = ? ");
                    mCmd1.Parameters.Add("@AppStatus", OleDbType.VarChar).Value = AppStatus;
                }

                mCmd1.CommandText = sb.ToString();
                // Only the finished text and the accumulated parameter collection are passed on.
                // objDB runs them, and its DataSet is returned as is.
                dataSet = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return dataSet;
            }
            catch (Exception ex)
            {
                // The failure is kept on the instance, and the null return is the caller's signal
                // to look there.
                this.ex = ex;
                return null;
            }
        }

        /// <summary>
        /// Lists, for each active appraisal period, every employee who has no AppraisalSubmit row
        /// for that period, tagged with the period's alias and dates. An employee pending in two
        /// active periods appears twice, once for each period. The result is a DataSet holding one
        /// merged table. If there are no active periods, that table is empty and has no columns. On
        /// error it stores the exception in this.ex and returns null.
        /// </summary>
        public DataSet GetHRSql_PendingAppraisalCalender()
        {
            DataSet _dataSet;
            DataTable _tablePeriod, _tablePending;
            // The accumulating table starts with no schema. The first Merge gives it the pending
            // query's columns, and each later Merge appends that period's rows, since no primary
            // key is set to match them against.
            DataTable _finalTable = new DataTable();
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                _dataSet = new DataSet();
                _tablePeriod = new DataTable();

                // Only periods flagged IsActive=1 are read. Ordering by FromDt makes the merged
                // output list periods from the earliest start date.
                sb.Append(" SELECT PeriodId, PeriodAlias, FromDt, ToDt ");
                sb.Append(" FROM AppraisalPeriod where AppraisalPeriod.IsActive=1 order by FromDt, IsActive  ");
                mCmd1.CommandText = sb.ToString();
                _tablePeriod = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));

                sb.Clear();
                // PeriodAlias, FromDt and ToDt are selected as empty-string literals only so the
                // result already has those columns. The loop fills them from the period row.
                sb.Append(" select emp_code,emp_t_code,emp_name,'' as PeriodAlias, ");
                sb.Append(" '' as FromDt, '' as ToDt from empinfo  ");
                sb.Append(" where emp_code not in  ");
                sb.Append(" ( select emp_code from AppraisalSubmit where PeriodId = ?) ");
                mCmd1.CommandText = sb.ToString();

                // The per-employee query text is built once and reused. Each pass only changes the
                // single PeriodId parameter.
                for (int i = 0; i < _tablePeriod.Rows.Count; i++)
                {
                    _tablePending = new DataTable();
                    // Clearing before each add keeps exactly one value for the one ? marker, so a
                    // period id from an earlier pass cannot be bound instead.
                    mCmd1.Parameters.Clear();
                    mCmd1.Parameters.Add("@PeriodId", OleDbType.Integer).Value = _tablePeriod.Rows[i]["PeriodId"];
                    _tablePending = TorriTix.GlobalFunctions.getDataTable(objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters));
                    // Every pending row from this pass gets the same period's alias and dates. The
                    // pending query itself does not know which period it was run for.
                    for (int k = 0; k < _tablePending.Rows.Count; k++)
                    {
                        _tablePending.Rows[k]["PeriodAlias"] = _tablePeriod.Rows[i]["PeriodAlias"];
                        _tablePending.Rows[k]["FromDt"] = _tablePeriod.Rows[i]["FromDt"];
                        _tablePending.Rows[k]["ToDt"] = _tablePeriod.Rows[i]["ToDt"];
                    }

                    // Merge copies this pass's rows into the final table, so _tablePending can be
                    // replaced with a new table on the next pass.
                    _finalTable.Merge(_tablePending);
                }

                // The merged table is wrapped in a new DataSet so the method returns the same type
                // as the other report methods.
                _dataSet.Tables.Add(_finalTable);

                return _dataSet;
            }
            catch (Exception ex)
            {
                // Same error handling as the other DataSet methods: the exception is kept on the
                // instance and null is returned.
                this.ex = ex;
                return null;
            }
        }

        /// <summary>
        /// Returns employee login rows whose holiday calendar choice is not open
        /// (IsHolidayCalOpen=0), with each employee's code and name, their EmpOptCalendar value and
        /// HolidayYear. It takes no parameters. On error it stores the exception in this.ex and
        /// returns null.
        /// </summary>
        public DataSet GetHRSql_PendingOptCalender()
        {
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                DataSet dataSet = new DataSet();
                sb.Append(" select empinfo.emp_code,emp_t_code,emp_name,EmpOptCalendar,HolidayYear ");
                sb.Append(" from EmpUserLogin ");
                // WITH (NOLOCK) is a SQL Server table hint, so it is added only for that database.
                // It sits directly after the table name and before the join, which is where SQL
                // Server expects it.
                if (BraneBex.GDatabaseType == (int)BraneBex.GetDatabaseType.SqlServer)
                {
                    sb.Append(" WITH (NOLOCK) ");
                }
                sb.Append(" inner join empinfo on empinfo.emp_code=EmpUserLogin.emp_code ");
                // No ? markers are used, so mCmd1.Parameters is passed through as GetCommand left
                // it.
                sb.Append(" where IsHolidayCalOpen=0 ");
                mCmd1.CommandText = sb.ToString();
                dataSet = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return dataSet;
            }
            catch (Exception ex)
            {
                this.ex = ex;
                return null;
            }
        }

        /// <summary>
        /// Returns flexi basket requests that are still in process (AppStatus 'I') and have not
        /// been sent to the head of department (SubmitToHOD=0), with the employee's code and name,
        /// the request date and the allocated amount. On error it stores the exception in this.ex
        /// and returns null.
        /// </summary>
        public DataSet GetHRSql_FlexiBasketSubmit()
        {
            try
            {
                BraneBex.GetCommand(ref mCmd1);
                sb = new StringBuilder();
                DataSet dataSet = new DataSet();
                sb.Append(" select  empinfo.emp_code,emp_t_code,emp_name,ReqDate,AllocatedAmt ");
                sb.Append(" from FlexiBasketMast ");
                sb.Append(" inner join empinfo on empinfo.emp_code=FlexiBasketMast.emp_code ");
                // 'I' is the same code that GetHRSql_LeaveEncashment shows as In Process, but here
                // it is read from FlexiBasketMast. Both conditions are fixed text, so no
                // parameters are bound.
                sb.Append(" where AppStatus='I' and SubmitToHOD=0 ");
                mCmd1.CommandText = sb.ToString();
                dataSet = objDB.ExecDataSet(mCmd1.CommandText, mCmd1.Parameters);
                return dataSet;
            }
            catch (Exception ex)
            {
                // Failure handling matches the other DataSet methods: the exception is kept in
                // this.ex and null is returned.
                this.ex = ex;
                return null;
            }
        }
    }
}
