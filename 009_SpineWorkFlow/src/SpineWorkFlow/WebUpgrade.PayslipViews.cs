/*
 * Drops and recreates the three payslip views PayslipAllow, PayslipDed and PayslipVar over atten,
 * suplimen and col_mast, building each statement in the shared sb and running it through mCmd1 and
 * objDB. Each view is a UNION ALL of a regular-month branch from atten plus supplement branches
 * matched on AdjustIn and on PaidIn; the allowance view also adds a synthetic Basic row for each
 * of those. The two switch arms emit the same views and differ only in the dbo. prefix and left()
 * versus substr(). Every statement has its own try, so a failure clears bupgrade but the later
 * statements still run.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Web;
using WebConnection;

namespace SpineWorkFlow
{
    public partial class WebUpgrade
    {
        /// <summary>
        /// Returns true only when every drop and create ran without an exception. Callers get no
        /// exception detail, because none of the catches keep it.
        /// </summary>
        public bool RecreateViews()
        {
            try
            {
                // Starts true and is only ever set to false. One failed statement therefore makes
                // the whole call return false, including a drop that fails because the view is not
                // there yet, even though the views after it are still built.
                bool bupgrade = true;
                sb = new StringBuilder();

                // mCmd1 is a shared field filled by reference. Only its CommandText and Parameters
                // are used, as the arguments to objDB.ExecNonQuery.
                WebConnection.BraneBex.GetCommand(ref mCmd1);

                // Only the values 2, 3 and 4 are handled. Any other value matches no case, runs
                // nothing and returns true.
                switch (WebConnection.BraneBex.GDatabaseType)
                {
                    // Values 2 and 4 share one arm that qualifies each view with dbo. and tests
                    // the first letter of col_code with left(). The arm for 3 repeats the same SQL
                    // with substr(), so an edit to one view must be made in both arms.
                    case 2:
                    case 4:
                        // Dropping first is what lets Create View succeed where the view already
                        // exists. The drop is wrapped on its own, so a failed drop still lets the
                        // create be attempted.
                        sb.Append(" drop view dbo.PayslipAllow ");
                        mCmd1.CommandText = sb.ToString();
                        // None of these statements use parameters. Clearing removes any left on
                        // the shared mCmd1 from an earlier use, so they are not sent with this
                        // text.
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception)
                        {
                            bupgrade = false;
                        }

                        // sb still holds the drop text here. Without clearing, the create would be
                        // appended to it and sent as one malformed statement.
                        sb.Clear();
                        // PayslipAllow is six UNION ALL branches: atten allowances, atten Basic,
                        // AdjustIn allowances, AdjustIn Basic, PaidIn allowances and PaidIn Basic.
                        // Every branch must yield the same number of columns in the same order.
                        // That order is the fifteen col_mast fields, new_basic, month_daily,
                        // hr_rate, the generated list, SalYear, suptype, supsubtype, InType,
                        // ColOrder, eight grouping columns and WebFlag. The view takes its column
                        // names from this first branch, so later aliases such as Salyear do not
                        // rename anything.
                        sb.Append(" Create View dbo.PayslipAllow As (  ");
                        // First branch: each atten row is paired with every col_mast row of the
                        // same gr_code whose code starts with 'a'. An atten row whose gr_code has
                        // three such codes gives three rows here, and one whose gr_code has none
                        // gives none.
                        sb.Append(" SELECT  atten.emp_code, col_mast.col_name, col_mast.col_code,  col_mast.f_slab, col_mast.slip, ");
                        sb.Append(" col_mast.loan_part, col_mast.taxable, col_mast.tax_percent, col_mast.round_to,  col_mast.ex_limit, ");
                        sb.Append(" col_mast.LoanInt, col_mast.ActualBasis, col_mast.AccountCode,col_mast.OppAccountCode, ");
                        sb.Append(" col_mast.p_day,new_basic,  atten.month_daily,atten.hr_rate , ");
                        // The text from DbCommon.GetColForSql is spliced into the select list
                        // after hr_rate. The Basic branches splice GetColForSql_ZERO at the same
                        // position, so the two calls must yield the same number of columns, or the
                        // create fails and clears bupgrade.
                        sb.Append(DbCommon.GetColForSql("a", ",", false, "atten", "", true, 1));
                        // Empty suptype, supsubtype and InType mark regular-month rows, which lets
                        // readers of the view tell them from supplement rows. SalYear comes from
                        // atten.mnth_year, and ColOrder comes from PrintOrder.
                        sb.Append(" ,mnth_year as SalYear,'' as suptype,'' as supsubtype, '' as InType,PrintOrder as ColOrder, atten.gr_code,atten.br_code, ");
                        sb.Append(" atten.dept,atten.divisionId,  atten.desigid , atten.UnitId, atten.CategoryID, atten.groupID , ");
                        sb.Append(" atten.WebFlag  FROM atten INNER JOIN col_mast  ON atten.gr_code = col_mast.gr_code ");
                        // left(col_code,1)='a' keeps only codes whose first character is 'a'. The
                        // 'd' and 'v' codes feed the other two views.
                        sb.Append(" where left(col_code ,1)='a' ");
                        sb.Append(" Union All ");
                        // Basic branch: one row per atten row with no col_mast join, carrying
                        // fixed metadata such as col_code 'new_basic', slip 1, taxable 1, round_to
                        // 1 and ColOrder 0. An atten row whose gr_code has three 'a' codes
                        // therefore yields four rows in this view.
                        sb.Append(" SELECT atten.emp_code,'Basic' as col_name, 'new_basic' as col_code,  '' as f_slab, 1 as slip,0 as loan_part, ");
                        sb.Append(" 1 as taxable,0 as  tax_percent,  1 as  round_to,0 as ex_limit, 0 as LoanInt, 'N' as ActualBasis, ");
                        sb.Append(" 'basic' as AccountCode,'oppbasic' as  OppAccountCode,0 as p_day,new_basic,  atten.month_daily,atten.hr_rate , ");
                        // GetColForSql_ZERO fills the generated column positions for the Basic
                        // row, which keeps this branch aligned with the GetColForSql branches.
                        sb.Append(DbCommon.GetColForSql_ZERO("0", ",", "", 1));
                        sb.Append(" ,mnth_year as SalYear,'' as suptype,'' as supsubtype,  '' as InType,0 as ColOrder, ");
                        sb.Append(" atten.gr_code,atten.br_code,atten.dept,atten.divisionId, atten.desigid , atten.UnitId, atten.CategoryID, ");
                        sb.Append(" atten.groupID  ,atten.WebFlag  FROM atten ");
                        sb.Append(" Union All ");
                        // AdjustIn branch: suplimen rows of type 'S' or 'A' are joined to the same
                        // employee's atten row whose mnth_year equals AdjustIn. SalYear is
                        // AdjustIn and InType is 'A'. A suplimen row with no such atten row yields
                        // nothing, because every join is inner. new_basic comes from suplimen
                        // here, while month_daily, hr_rate and the grouping columns come from
                        // atten.
                        sb.Append(" select Suplimen.emp_code,col_mast.col_name, col_mast.col_code,  col_mast.f_slab, col_mast.slip, col_mast.loan_part, ");
                        sb.Append(" col_mast.taxable,  col_mast.tax_percent, col_mast.round_to, col_mast.ex_limit,   col_mast.LoanInt,col_mast.ActualBasis, ");
                        sb.Append(" col_mast.AccountCode,   col_mast.OppAccountCode,col_mast.p_day ,suplimen.new_basic,  atten.month_daily,atten.hr_rate , ");
                        // This call is the same as in the first branch, except that the fourth
                        // argument is suplimen instead of atten.
                        sb.Append(DbCommon.GetColForSql("a", ",", false, "suplimen", "", true, 1));
                        sb.Append(" ,suplimen.Adjustin as Salyear,Suplimen.suptype,Suplimen.supsubtype,  'A' as InType,PrintOrder as  ColOrder, ");
                        sb.Append(" atten.gr_code,atten.br_code,atten.dept,atten.divisionId,  atten.desigid , atten.UnitId, atten.CategoryID, atten.groupID ");
                        // Both join conditions are needed. Matching on emp_code alone would pair a
                        // supplement with every month of that employee's atten rows.
                        sb.Append(" ,atten.WebFlag from (atten INNER JOIN suplimen ON (atten.mnth_year = suplimen.AdjustIn)  AND (atten.emp_code = suplimen.emp_code)) ");
                        // col_mast is joined through atten.gr_code, so the code list follows the
                        // employee's gr_code in the matched month.
                        sb.Append(" INNER JOIN col_mast ON atten.gr_code = col_mast.gr_code  where (suplimen.suptype='S' or suplimen.suptype='A') ");
                        sb.Append(" and left(col_mast.col_code ,1)='a' ");
                        sb.Append(" Union All ");
                        // Basic row for each AdjustIn-matched 'S' or 'A' supplement, again without
                        // col_mast and with ColOrder 0.
                        sb.Append(" SELECT suplimen.emp_code,'Basic' as col_name, 'new_basic' as col_code, ");
                        sb.Append(" '' as f_slab,1 as slip,0 as loan_part, 1 as taxable,0 as  tax_percent,  1 as  round_to,0 as ex_limit,0 as LoanInt, ");
                        sb.Append(" 'N' as ActualBasis,  'basic' as AccountCode,'oppbasic' as  OppAccountCode,  0 as p_day,suplimen.new_basic,atten.month_daily,atten.hr_rate , ");
                        sb.Append(DbCommon.GetColForSql_ZERO("0", ",", "", 1));
                        sb.Append(" , suplimen.Adjustin as Salyear,Suplimen.suptype,  Suplimen.supsubtype,'A' as InType,0 as ColOrder, ");
                        sb.Append(" atten.gr_code,atten.br_code,atten.dept,atten.divisionId,  atten.desigid , atten.UnitId, atten.CategoryID, atten.groupID ");
                        // This branch joins only atten and suplimen, so it yields exactly one row
                        // per matching supplement however many 'a' codes the gr_code has.
                        sb.Append(" ,atten.WebFlag  from (atten INNER JOIN suplimen ON (atten.mnth_year = suplimen.AdjustIn)  AND (atten.emp_code =suplimen.emp_code)) ");
                        sb.Append(" where (suplimen.suptype='S' or suplimen.suptype='A') ");
                        sb.Append(" Union All ");
                        // PaidIn branch: only suptype 'A', matched on PaidIn, with SalYear set to
                        // PaidIn and InType 'P'. An 'A' row therefore appears under both months.
                        // For example, with atten rows for both AdjustIn and PaidIn and a gr_code
                        // with two 'a' codes, it yields 2 + 1 rows with InType 'A' and 2 + 1 with
                        // InType 'P', six in all. An 'S' row yields only the three 'A' rows.
                        sb.Append(" select Suplimen.emp_code,col_mast.col_name, col_mast.col_code,  col_mast.f_slab, col_mast.slip,col_mast.loan_part, ");
                        sb.Append(" col_mast.taxable,  col_mast.tax_percent, col_mast.round_to, col_mast.ex_limit, col_mast.LoanInt,  col_mast.ActualBasis , ");
                        sb.Append(" col_mast.AccountCode, col_mast.OppAccountCode,  col_mast.p_day,suplimen.new_basic,  atten.month_daily,atten.hr_rate , ");
                        sb.Append(DbCommon.GetColForSql("a", ",", false, "suplimen", "", true, 1));
                        sb.Append(" ,suplimen.PaidIN as SalYear,Suplimen.suptype, Suplimen.supsubtype, ");
                        sb.Append(" 'P' as InType,PrintOrder as ColOrder,  atten.gr_code,atten.br_code,atten.dept,atten.divisionId, ");
                        sb.Append(" atten.desigid , atten.UnitId, atten.CategoryID, atten.groupID  ,atten.WebFlag  from  (atten INNER JOIN suplimen ");
                        sb.Append(" ON (atten.mnth_year = suplimen.PaidIn)  AND (atten.emp_code = suplimen.emp_code))  INNER JOIN col_mast ");
                        sb.Append(" ON atten.gr_code = col_mast.gr_code  where suplimen.suptype='A'  and left(col_mast.col_code ,1)='a' ");
                        sb.Append(" Union All ");
                        // Basic row for the PaidIn side of each 'A' supplement, with SalYear from
                        // PaidIn and InType 'P'.
                        sb.Append(" SELECT  Suplimen.emp_code,'Basic' as col_name, 'new_basic' as col_code,  '' as f_slab,1 as slip,0 as loan_part, ");
                        sb.Append(" 1 as taxable,0 as  tax_percent,  1 as  round_to,0 as ex_limit,0 as LoanInt,'N' as ActualBasis, ");
                        sb.Append(" 'basic' as AccountCode,'oppbasic' as  OppAccountCode,0 as p_day , Suplimen.new_basic, atten.month_daily,atten.hr_rate , ");
                        sb.Append(DbCommon.GetColForSql_ZERO("0", ",", "", 1));
                        sb.Append(" ,Suplimen.PaidIN as Salyear,Suplimen.suptype,Suplimen.supsubtype, ");
                        sb.Append(" 'P' as InType,0 as ColOrder ,  atten.gr_code,atten.br_code,atten.dept,atten.divisionId,  atten.desigid , ");
                        sb.Append(" atten.UnitId, atten.CategoryID, atten.groupID  ,atten.WebFlag ");
                        sb.Append(" from (atten INNER JOIN suplimen ON (atten.mnth_year = suplimen.PaidIn)  AND (atten.emp_code =suplimen.emp_code)) ");
                        sb.Append(" where ( suplimen.suptype='A') ");
                        // Closes the parenthesis opened after As.
                        sb.Append(" ) ");
                        // The whole view definition is sent as one statement. A failure anywhere
                        // in it leaves the database without PayslipAllow if the drop above
                        // succeeded.
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception)
                        {
                            bupgrade = false;
                        }

                        sb.Clear();

                        // PayslipDed uses the same drop-then-create order. A failed drop still
                        // clears bupgrade but does not stop the create.
                        sb.Append(" drop view dbo.PayslipDed ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception)
                        {
                            bupgrade = false;
                        }

                        sb.Clear();
                        // PayslipDed has three branches (atten, AdjustIn and PaidIn) over codes
                        // starting with 'd'. It has no new_basic column and no Basic rows, so it
                        // has one fewer fixed column before the generated list than PayslipAllow.
                        sb.Append(" Create View dbo.PayslipDed As ( ");
                        sb.Append(" SELECT   Atten.emp_code, col_mast.col_name, col_mast.col_code, col_mast.f_slab,  col_mast.slip, col_mast.loan_part, ");
                        sb.Append(" col_mast.taxable, col_mast.tax_percent,  col_mast.round_to, col_mast.ex_limit, col_mast.LoanInt, col_mast.ActualBasis, ");
                        sb.Append(" col_mast.AccountCode, col_mast.OppAccountCode,col_mast.p_day,  atten.month_daily,atten.hr_rate , ");
                        // Prefix 'd' is passed where PayslipAllow passes 'a'. Every branch of this
                        // view uses the same call, so the column counts line up.
                        sb.Append(DbCommon.GetColForSql("d", ",", false, "atten", "", true, 1));
                        sb.Append(" ,mnth_year as SalYear,'' as suptype,'' as supsubtype, '' as InType, PrintOrder as ColOrder, ");
                        sb.Append(" atten.gr_code,atten.br_code,atten.dept,atten.divisionId,  atten.desigid,atten.UnitID,atten.CategoryID,atten.GroupID ,atten.WebFlag ");
                        // col_code is unqualified here, so it must resolve to a single table in
                        // this join.
                        sb.Append(" FROM atten INNER JOIN col_mast   ON atten.gr_code = col_mast.gr_code  where left(col_code ,1)='d' ");
                        sb.Append(" UNION ALL ");
                        sb.Append(" select Suplimen.emp_code,col_mast.col_name, col_mast.col_code, col_mast.f_slab,   col_mast.slip, col_mast.loan_part, ");
                        sb.Append(" col_mast.taxable, col_mast.tax_percent,  col_mast.round_to, col_mast.ex_limit, col_mast.LoanInt, col_mast.ActualBasis, ");
                        sb.Append(" col_mast.AccountCode , col_mast.OppAccountCode, col_mast.p_day,  atten.month_daily,atten.hr_rate , ");
                        sb.Append(DbCommon.GetColForSql("d", ",", false, "suplimen", "", true, 1));
                        // InType is 'A' and SalYear comes from AdjustIn, for supplement types 'S'
                        // and 'A'.
                        sb.Append(" ,suplimen.Adjustin as Salyear, Suplimen.suptype,  Suplimen.supsubtype, ");
                        sb.Append(" 'A' as InType,PrintOrder as ColOrder,  atten.gr_code,atten.br_code,atten.dept,atten.divisionId,  atten.desigid, ");
                        sb.Append(" atten.UnitID,atten.CategoryID,atten.GroupID  ,atten.WebFlag  from (atten INNER JOIN suplimen ");
                        sb.Append(" ON (atten.mnth_year = suplimen.AdjustIn)  AND (atten.emp_code = suplimen.emp_code)) ");
                        sb.Append(" INNER JOIN col_mast ON Atten.gr_code = col_mast.gr_code ");
                        sb.Append(" where (Suplimen.suptype='S' or Suplimen.suptype='A')  and left(col_code ,1)='d' ");
                        sb.Append(" UNION ALL ");
                        sb.Append(" select Suplimen.emp_code,col_mast.col_name, col_mast.col_code, col_mast.f_slab,  col_mast.slip, col_mast.loan_part, ");
                        sb.Append(" col_mast.taxable, col_mast.tax_percent,  col_mast.round_to, col_mast.ex_limit, col_mast.LoanInt, col_mast.ActualBasis, ");
                        sb.Append(" col_mast.AccountCode , col_mast.OppAccountCode, col_mast.p_day,  atten.month_daily,atten.hr_rate , ");
                        sb.Append(DbCommon.GetColForSql("d", ",", false, "suplimen", "", true, 1));
                        // InType is 'P' and SalYear comes from PaidIn, for type 'A' only,
                        // mirroring the PaidIn branch of PayslipAllow.
                        sb.Append(" ,suplimen.PaidIN as SalYear, Suplimen.suptype, ");
                        sb.Append(" Suplimen.supsubtype, 'P' as InType , PrintOrder as ColOrder, atten.gr_code,atten.br_code,atten.dept,atten.divisionId, ");
                        sb.Append(" atten.desigid,atten.UnitID,atten.CategoryID,atten.GroupID  ,atten.WebFlag  from  (atten INNER JOIN suplimen ");
                        sb.Append(" ON (atten.mnth_year = suplimen.PaidIn)  AND (atten.emp_code = suplimen.emp_code)) ");
                        sb.Append(" INNER JOIN col_mast ON Atten.gr_code = col_mast.gr_code ");
                        sb.Append(" where Suplimen.suptype='A' and left(col_code ,1)='d' ");
                        sb.Append(" ) ");
                        // Sent as one statement. Its outcome only affects bupgrade and does not
                        // stop the PayslipVar steps.
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception)
                        {
                            bupgrade = false;
                        }

                        sb.Clear();
                        // The drop for PayslipVar runs even if the earlier creates failed.
                        sb.Append(" drop view dbo.PayslipVar ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception)
                        {
                            bupgrade = false;
                        }

                        sb.Clear();
                        // PayslipVar has the same three-branch shape as PayslipDed, over codes
                        // starting with 'v', and likewise has no new_basic column and no Basic
                        // rows.
                        sb.Append(" Create View dbo.PayslipVar As ( ");
                        sb.Append(" SELECT atten.emp_code, col_mast.col_name, col_mast.col_code, col_mast.f_slab,  col_mast.slip,col_mast.loan_part, ");
                        sb.Append(" col_mast.taxable, col_mast.tax_percent,   col_mast.round_to, col_mast.ex_limit, col_mast.LoanInt, col_mast.ActualBasis, ");
                        sb.Append(" col_mast.AccountCode, col_mast.OppAccountCode, col_mast.p_day,   atten.month_daily,atten.hr_rate , ");
                        // The session flag IsWebPayrollDB selects GetColForSql_NXV200 over
                        // GetColForSql for the generated columns. Convert.ToBoolean turns a
                        // missing session value into false, so the plain call is used then. A
                        // value that is not a boolean string throws, as does a null
                        // HttpContext.Current or Session, and the exception reaches the outer
                        // catch, returning false.
                        if (Convert.ToBoolean(HttpContext.Current.Session["IsWebPayrollDB"]) == true)
                        {
                            sb.Append(DbCommon.GetColForSql_NXV200("v", ",", false, "atten", "", true, 1));
                        }
                        else
                        {
                            sb.Append(DbCommon.GetColForSql("v", ",", false, "atten", "", true, 1));
                        }
                        sb.Append(" ,mnth_year as SalYear,'' as suptype,'' as supsubtype, '' as InType , PrintOrder as ColOrder, ");
                        // After the generated list, the column order matches PayslipDed: SalYear,
                        // the three type columns, ColOrder, the eight grouping columns and
                        // WebFlag.
                        sb.Append(" atten.gr_code,atten.br_code,atten.dept,atten.divisionId,  atten.desigid,atten.UnitID,atten.CategoryID,atten.GroupID  ");
                        sb.Append(" ,atten.WebFlag  FROM atten INNER JOIN col_mast ON atten.gr_code = col_mast.gr_code  where  left(col_code ,1)='v'  ");
                        sb.Append(" Union All ");
                        sb.Append(" select Suplimen.emp_code,col_mast.col_name, col_mast.col_code, col_mast.f_slab,  col_mast.slip,col_mast.loan_part, ");
                        sb.Append(" col_mast.taxable, col_mast.tax_percent,   col_mast.round_to, col_mast.ex_limit,col_mast.LoanInt, col_mast.ActualBasis, ");
                        sb.Append(" col_mast.AccountCode,col_mast.OppAccountCode,col_mast.p_day,  atten.month_daily,atten.hr_rate , ");
                        // The flag is read again for each branch. All three branches need the same
                        // choice so their generated column lists match.
                        if (Convert.ToBoolean(HttpContext.Current.Session["IsWebPayrollDB"]) == true)
                        {
                            sb.Append(DbCommon.GetColForSql_NXV200("v", ",", false, "suplimen", "", true, 1));
                        }
                        else
                        {
                            sb.Append(DbCommon.GetColForSql("v", ",", false, "suplimen", "", true, 1));
                        }
                        sb.Append(" ,Suplimen.Adjustin as Salyear, Suplimen.suptype,Suplimen.supsubtype, 'A' as InType , ");
                        sb.Append(" PrintOrder as ColOrder, atten.gr_code,atten.br_code,atten.dept,atten.divisionId,  atten.desigid, ");
                        sb.Append(" atten.UnitID,atten.CategoryID,atten.GroupID  ,atten.WebFlag  from (atten INNER JOIN suplimen  ");
                        sb.Append(" ON (atten.mnth_year = suplimen.AdjustIn)   AND (atten.emp_code = suplimen.emp_code)) ");
                        sb.Append(" INNER JOIN col_mast ON Atten.gr_code = col_mast.gr_code  where (suplimen.suptype='S' or suplimen.suptype='A') ");
                        // The PaidIn branch begins mid-string here, after Union All. Moving this
                        // text needs care to keep the spaces that separate the keywords.
                        sb.Append(" and left(col_code ,1)='v'   Union All  select Suplimen.emp_code,col_mast.col_name, col_mast.col_code, ");
                        sb.Append(" col_mast.f_slab, col_mast.slip,col_mast.loan_part, col_mast.taxable,  col_mast.tax_percent,col_mast.round_to, ");
                        sb.Append(" col_mast.ex_limit,  col_mast.LoanInt, col_mast.ActualBasis,  col_mast.AccountCode , col_mast.OppAccountCode,  ");
                        sb.Append(" col_mast.p_day,  atten.month_daily,atten.hr_rate , ");
                        if (Convert.ToBoolean(HttpContext.Current.Session["IsWebPayrollDB"]) == true)
                        {
                            sb.Append(DbCommon.GetColForSql_NXV200("v", ",", false, "suplimen", "", true, 1));
                        }
                        else
                        {
                            sb.Append(DbCommon.GetColForSql("v", ",", false, "suplimen", "", true, 1));
                        }
                        // InType is 'P' and SalYear comes from PaidIn, for supplement type 'A'
                        // only.
                        sb.Append(" , suplimen.PaidIN as SalYear, Suplimen.suptype,Suplimen.supsubtype, 'P' as InType ,PrintOrder as ColOrder, ");
                        sb.Append(" atten.gr_code,atten.br_code,atten.dept,atten.divisionId,  atten.desigid,atten.UnitID,atten.CategoryID,atten.GroupID   ");
                        sb.Append(" ,atten.WebFlag   from  (atten INNER JOIN suplimen ON (atten.mnth_year = suplimen.PaidIn)    ");
                        sb.Append(" AND (atten.emp_code = suplimen.emp_code))  INNER JOIN col_mast ON Atten.gr_code = col_mast.gr_code ");
                        sb.Append(" where Suplimen.suptype='A' and left(col_code ,1)='v' ");
                        sb.Append(" ) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception)
                        {
                            // A failure of the last create only clears bupgrade. The method then
                            // leaves the switch and returns it.
                            bupgrade = false;
                        }
                        break;
                    // Value 3 builds the same three views with unqualified names, using
                    // substr(col_code,1,1) in place of left(col_code,1). Both pick the first
                    // character, so the resulting views match those of the other arm.
                    case 3:
                        sb.Clear();
                        // Unqualified drop. As in the other arm, a missing view makes it fail and
                        // clears bupgrade without stopping the create.
                        sb.Append(" drop view PayslipAllow ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception)
                        {
                            bupgrade = false;
                        }

                        sb.Clear();
                        // Same six branches and column order as PayslipAllow in the other arm.
                        sb.Append(" Create View PayslipAllow As (  ");
                        sb.Append(" SELECT  atten.emp_code, col_mast.col_name, col_mast.col_code,  col_mast.f_slab, col_mast.slip, ");
                        sb.Append(" col_mast.loan_part, col_mast.taxable, col_mast.tax_percent, col_mast.round_to,  col_mast.ex_limit, ");
                        sb.Append(" col_mast.LoanInt, col_mast.ActualBasis, col_mast.AccountCode,col_mast.OppAccountCode, ");
                        sb.Append(" col_mast.p_day,new_basic,  atten.month_daily,atten.hr_rate , ");
                        sb.Append(DbCommon.GetColForSql("a", ",", false, "atten", "", true, 1));
                        sb.Append(" ,mnth_year as SalYear,'' as suptype,'' as supsubtype, '' as InType,PrintOrder as ColOrder, atten.gr_code,atten.br_code, ");
                        sb.Append(" atten.dept,atten.divisionId,  atten.desigid , atten.UnitId, atten.CategoryID, atten.groupID , ");
                        sb.Append(" atten.WebFlag  FROM atten INNER JOIN col_mast  ON atten.gr_code = col_mast.gr_code ");
                        // substr(col_code,1,1)='a' keeps codes whose first character is 'a'.
                        sb.Append(" where substr(col_code ,1,1)='a' ");
                        sb.Append(" Union All ");
                        sb.Append(" SELECT atten.emp_code,'Basic' as col_name, 'new_basic' as col_code,  '' as f_slab, 1 as slip,0 as loan_part, ");
                        sb.Append(" 1 as taxable,0 as  tax_percent,  1 as  round_to,0 as ex_limit, 0 as LoanInt, 'N' as ActualBasis, ");
                        sb.Append(" 'basic' as AccountCode,'oppbasic' as  OppAccountCode,0 as p_day,new_basic,  atten.month_daily,atten.hr_rate , ");
                        // The Basic rows use GetColForSql_ZERO here too, and its width must match
                        // the GetColForSql branches.
                        sb.Append(DbCommon.GetColForSql_ZERO("0", ",", "", 1));
                        sb.Append(" ,mnth_year as SalYear,'' as suptype,'' as supsubtype,  '' as InType,0 as ColOrder, ");
                        sb.Append(" atten.gr_code,atten.br_code,atten.dept,atten.divisionId, atten.desigid , atten.UnitId, atten.CategoryID, ");
                        sb.Append(" atten.groupID  ,atten.WebFlag  FROM atten ");
                        sb.Append(" Union All ");
                        sb.Append(" select Suplimen.emp_code,col_mast.col_name, col_mast.col_code,  col_mast.f_slab, col_mast.slip, col_mast.loan_part, ");
                        sb.Append(" col_mast.taxable,  col_mast.tax_percent, col_mast.round_to, col_mast.ex_limit,   col_mast.LoanInt,col_mast.ActualBasis, ");
                        sb.Append(" col_mast.AccountCode,   col_mast.OppAccountCode,col_mast.p_day ,suplimen.new_basic,  atten.month_daily,atten.hr_rate , ");
                        sb.Append(DbCommon.GetColForSql("a", ",", false, "suplimen", "", true, 1));
                        sb.Append(" ,suplimen.Adjustin as Salyear,Suplimen.suptype,Suplimen.supsubtype,  'A' as InType,PrintOrder as  ColOrder, ");
                        sb.Append(" atten.gr_code,atten.br_code,atten.dept,atten.divisionId,  atten.desigid , atten.UnitId, atten.CategoryID, atten.groupID ");
                        // AdjustIn match for types 'S' and 'A', giving InType 'A'. Both emp_code
                        // and month must agree.
                        sb.Append(" ,atten.WebFlag from (atten INNER JOIN suplimen ON (atten.mnth_year = suplimen.AdjustIn)  AND (atten.emp_code = suplimen.emp_code)) ");
                        sb.Append(" INNER JOIN col_mast ON atten.gr_code = col_mast.gr_code  where (suplimen.suptype='S' or suplimen.suptype='A') ");
                        sb.Append(" and substr(col_mast.col_code ,1,1)='a' ");
                        sb.Append(" Union All ");
                        sb.Append(" SELECT suplimen.emp_code,'Basic' as col_name, 'new_basic' as col_code, ");
                        sb.Append(" '' as f_slab,1 as slip,0 as loan_part, 1 as taxable,0 as  tax_percent,  1 as  round_to,0 as ex_limit,0 as LoanInt, ");
                        sb.Append(" 'N' as ActualBasis,  'basic' as AccountCode,'oppbasic' as  OppAccountCode,  0 as p_day,suplimen.new_basic,atten.month_daily,atten.hr_rate , ");
                        // AdjustIn Basic row: one per matching supplement, with no col_mast join.
                        sb.Append(DbCommon.GetColForSql_ZERO("0", ",", "", 1));
                        sb.Append(" , suplimen.Adjustin as Salyear,Suplimen.suptype,  Suplimen.supsubtype,'A' as InType,0 as ColOrder, ");
                        sb.Append(" atten.gr_code,atten.br_code,atten.dept,atten.divisionId,  atten.desigid , atten.UnitId, atten.CategoryID, atten.groupID ");
                        sb.Append(" ,atten.WebFlag  from (atten INNER JOIN suplimen ON (atten.mnth_year = suplimen.AdjustIn)  AND (atten.emp_code =suplimen.emp_code)) ");
                        sb.Append(" where (suplimen.suptype='S' or suplimen.suptype='A') ");
                        sb.Append(" Union All ");
                        sb.Append(" select Suplimen.emp_code,col_mast.col_name, col_mast.col_code,  col_mast.f_slab, col_mast.slip,col_mast.loan_part, ");
                        sb.Append(" col_mast.taxable,  col_mast.tax_percent, col_mast.round_to, col_mast.ex_limit, col_mast.LoanInt,  col_mast.ActualBasis , ");
                        sb.Append(" col_mast.AccountCode, col_mast.OppAccountCode,  col_mast.p_day,suplimen.new_basic,  atten.month_daily,atten.hr_rate , ");
                        sb.Append(DbCommon.GetColForSql("a", ",", false, "suplimen", "", true, 1));
                        sb.Append(" ,suplimen.PaidIN as SalYear,Suplimen.suptype, Suplimen.supsubtype, ");
                        sb.Append(" 'P' as InType,PrintOrder as ColOrder,  atten.gr_code,atten.br_code,atten.dept,atten.divisionId, ");
                        sb.Append(" atten.desigid , atten.UnitId, atten.CategoryID, atten.groupID  ,atten.WebFlag  from  (atten INNER JOIN suplimen ");
                        sb.Append(" ON (atten.mnth_year = suplimen.PaidIn)  AND (atten.emp_code = suplimen.emp_code))  INNER JOIN col_mast ");
                        // PaidIn match for type 'A' only, so each 'A' supplement again appears
                        // under both of its months.
                        sb.Append(" ON atten.gr_code = col_mast.gr_code  where suplimen.suptype='A'  and substr(col_mast.col_code ,1,1)='a' ");
                        sb.Append(" Union All ");
                        sb.Append(" SELECT  Suplimen.emp_code,'Basic' as col_name, 'new_basic' as col_code,  '' as f_slab,1 as slip,0 as loan_part, ");
                        sb.Append(" 1 as taxable,0 as  tax_percent,  1 as  round_to,0 as ex_limit,0 as LoanInt,'N' as ActualBasis, ");
                        sb.Append(" 'basic' as AccountCode,'oppbasic' as  OppAccountCode,0 as p_day , Suplimen.new_basic, atten.month_daily,atten.hr_rate , ");
                        sb.Append(DbCommon.GetColForSql_ZERO("0", ",", "", 1));
                        sb.Append(" ,Suplimen.PaidIN as Salyear,Suplimen.suptype,Suplimen.supsubtype, ");
                        sb.Append(" 'P' as InType,0 as ColOrder ,  atten.gr_code,atten.br_code,atten.dept,atten.divisionId,  atten.desigid , ");
                        sb.Append(" atten.UnitId, atten.CategoryID, atten.groupID  ,atten.WebFlag ");
                        sb.Append(" from (atten INNER JOIN suplimen ON (atten.mnth_year = suplimen.PaidIn)  AND (atten.emp_code =suplimen.emp_code)) ");
                        sb.Append(" where ( suplimen.suptype='A') ");
                        sb.Append(" ) ");
                        // Sent as one statement, as in the other arm.
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception)
                        {
                            bupgrade = false;
                        }

                        // Clearing is needed before each new statement, because sb is reused for
                        // all six.
                        sb.Clear();

                        sb.Append(" drop view PayslipDed ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception)
                        {
                            bupgrade = false;
                        }

                        sb.Clear();
                        // PayslipDed for this arm: three branches over 'd' codes, with no
                        // new_basic and no Basic rows.
                        sb.Append(" Create View PayslipDed As ( ");
                        sb.Append(" SELECT   Atten.emp_code, col_mast.col_name, col_mast.col_code, col_mast.f_slab,  col_mast.slip, col_mast.loan_part, ");
                        sb.Append(" col_mast.taxable, col_mast.tax_percent,  col_mast.round_to, col_mast.ex_limit, col_mast.LoanInt, col_mast.ActualBasis, ");
                        sb.Append(" col_mast.AccountCode, col_mast.OppAccountCode,col_mast.p_day,  atten.month_daily,atten.hr_rate , ");
                        sb.Append(DbCommon.GetColForSql("d", ",", false, "atten", "", true, 1));
                        sb.Append(" ,mnth_year as SalYear,'' as suptype,'' as supsubtype, '' as InType, PrintOrder as ColOrder, ");
                        sb.Append(" atten.gr_code,atten.br_code,atten.dept,atten.divisionId,  atten.desigid,atten.UnitID,atten.CategoryID,atten.GroupID ,atten.WebFlag ");
                        // substr(col_code,1,1)='d' keeps codes starting with 'd'.
                        sb.Append(" FROM atten INNER JOIN col_mast   ON atten.gr_code = col_mast.gr_code  where substr(col_code ,1,1)='d' ");
                        sb.Append(" UNION ALL ");
                        sb.Append(" select Suplimen.emp_code,col_mast.col_name, col_mast.col_code, col_mast.f_slab,   col_mast.slip, col_mast.loan_part, ");
                        sb.Append(" col_mast.taxable, col_mast.tax_percent,  col_mast.round_to, col_mast.ex_limit, col_mast.LoanInt, col_mast.ActualBasis, ");
                        sb.Append(" col_mast.AccountCode , col_mast.OppAccountCode, col_mast.p_day,  atten.month_daily,atten.hr_rate , ");
                        sb.Append(DbCommon.GetColForSql("d", ",", false, "suplimen", "", true, 1));
                        sb.Append(" ,suplimen.Adjustin as Salyear, Suplimen.suptype,  Suplimen.supsubtype, ");
                        sb.Append(" 'A' as InType,PrintOrder as ColOrder,  atten.gr_code,atten.br_code,atten.dept,atten.divisionId,  atten.desigid, ");
                        sb.Append(" atten.UnitID,atten.CategoryID,atten.GroupID  ,atten.WebFlag  from (atten INNER JOIN suplimen ");
                        sb.Append(" ON (atten.mnth_year = suplimen.AdjustIn)  AND (atten.emp_code = suplimen.emp_code)) ");
                        sb.Append(" INNER JOIN col_mast ON Atten.gr_code = col_mast.gr_code ");
                        // AdjustIn rows for types 'S' and 'A', InType 'A'.
                        sb.Append(" where (Suplimen.suptype='S' or Suplimen.suptype='A')  and substr(col_code ,1,1)='d' ");
                        sb.Append(" UNION ALL ");
                        sb.Append(" select Suplimen.emp_code,col_mast.col_name, col_mast.col_code, col_mast.f_slab,  col_mast.slip, col_mast.loan_part, ");
                        sb.Append(" col_mast.taxable, col_mast.tax_percent,  col_mast.round_to, col_mast.ex_limit, col_mast.LoanInt, col_mast.ActualBasis, ");
                        sb.Append(" col_mast.AccountCode , col_mast.OppAccountCode, col_mast.p_day,  atten.month_daily,atten.hr_rate , ");
                        sb.Append(DbCommon.GetColForSql("d", ",", false, "suplimen", "", true, 1));
                        sb.Append(" ,suplimen.PaidIN as SalYear, Suplimen.suptype, ");
                        sb.Append(" Suplimen.supsubtype, 'P' as InType , PrintOrder as ColOrder, atten.gr_code,atten.br_code,atten.dept,atten.divisionId, ");
                        sb.Append(" atten.desigid,atten.UnitID,atten.CategoryID,atten.GroupID  ,atten.WebFlag  from  (atten INNER JOIN suplimen ");
                        sb.Append(" ON (atten.mnth_year = suplimen.PaidIn)  AND (atten.emp_code = suplimen.emp_code)) ");
                        sb.Append(" INNER JOIN col_mast ON Atten.gr_code = col_mast.gr_code ");
                        // PaidIn rows for type 'A' only, InType 'P'.
                        sb.Append(" where Suplimen.suptype='A' and substr(col_code ,1,1)='d' ");
                        sb.Append(" ) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception)
                        {
                            bupgrade = false;
                        }

                        sb.Clear();
                        // Drop for PayslipVar in this arm.
                        sb.Append(" drop view PayslipVar ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception)
                        {
                            bupgrade = false;
                        }

                        sb.Clear();
                        // PayslipVar for this arm, with the same shape as the other arm's
                        // PayslipVar.
                        sb.Append(" Create View PayslipVar As ( ");
                        sb.Append(" SELECT atten.emp_code, col_mast.col_name, col_mast.col_code, col_mast.f_slab,  col_mast.slip,col_mast.loan_part, ");
                        sb.Append(" col_mast.taxable, col_mast.tax_percent,   col_mast.round_to, col_mast.ex_limit, col_mast.LoanInt, col_mast.ActualBasis, ");
                        sb.Append(" col_mast.AccountCode, col_mast.OppAccountCode, col_mast.p_day,   atten.month_daily,atten.hr_rate , ");
                        // Same session check as the other arm. Reading it per branch keeps each
                        // branch's generated columns in step as long as the value does not change
                        // during the call.
                        if (Convert.ToBoolean(HttpContext.Current.Session["IsWebPayrollDB"]) == true)
                        {
                            sb.Append(DbCommon.GetColForSql_NXV200("v", ",", false, "atten", "", true, 1));
                        }
                        else
                        {
                            sb.Append(DbCommon.GetColForSql("v", ",", false, "atten", "", true, 1));
                        }
                        sb.Append(" ,mnth_year as SalYear,'' as suptype,'' as supsubtype, '' as InType , PrintOrder as ColOrder, ");
                        sb.Append(" atten.gr_code,atten.br_code,atten.dept,atten.divisionId,  atten.desigid,atten.UnitID,atten.CategoryID,atten.GroupID  ");
                        sb.Append(" ,atten.WebFlag  FROM atten INNER JOIN col_mast ON atten.gr_code = col_mast.gr_code  where  substr(col_code ,1,1)='v'  ");
                        sb.Append(" Union All ");
                        sb.Append(" select Suplimen.emp_code,col_mast.col_name, col_mast.col_code, col_mast.f_slab,  col_mast.slip,col_mast.loan_part, ");
                        sb.Append(" col_mast.taxable, col_mast.tax_percent,   col_mast.round_to, col_mast.ex_limit,col_mast.LoanInt, col_mast.ActualBasis, ");
                        sb.Append(" col_mast.AccountCode,col_mast.OppAccountCode,col_mast.p_day,  atten.month_daily,atten.hr_rate , ");
                        if (Convert.ToBoolean(HttpContext.Current.Session["IsWebPayrollDB"]) == true)
                        {
                            sb.Append(DbCommon.GetColForSql_NXV200("v", ",", false, "suplimen", "", true, 1));
                        }
                        else
                        {
                            sb.Append(DbCommon.GetColForSql("v", ",", false, "suplimen", "", true, 1));
                        }
                        sb.Append(" ,Suplimen.Adjustin as Salyear, Suplimen.suptype,Suplimen.supsubtype, 'A' as InType , ");
                        sb.Append(" PrintOrder as ColOrder, atten.gr_code,atten.br_code,atten.dept,atten.divisionId,  atten.desigid, ");
                        sb.Append(" atten.UnitID,atten.CategoryID,atten.GroupID  ,atten.WebFlag  from (atten INNER JOIN suplimen  ");
                        sb.Append(" ON (atten.mnth_year = suplimen.AdjustIn)   AND (atten.emp_code = suplimen.emp_code)) ");
                        sb.Append(" INNER JOIN col_mast ON Atten.gr_code = col_mast.gr_code  where (suplimen.suptype='S' or suplimen.suptype='A') ");
                        // The mid-string Union All starts the PaidIn branch, as in the other arm.
                        sb.Append(" and substr(col_code ,1,1)='v'   Union All  select Suplimen.emp_code,col_mast.col_name, col_mast.col_code, ");
                        sb.Append(" col_mast.f_slab, col_mast.slip,col_mast.loan_part, col_mast.taxable,  col_mast.tax_percent,col_mast.round_to, ");
                        sb.Append(" col_mast.ex_limit,  col_mast.LoanInt, col_mast.ActualBasis,  col_mast.AccountCode , col_mast.OppAccountCode,  ");
                        sb.Append(" col_mast.p_day,  atten.month_daily,atten.hr_rate , ");
                        if (Convert.ToBoolean(HttpContext.Current.Session["IsWebPayrollDB"]) == true)
                        {
                            sb.Append(DbCommon.GetColForSql_NXV200("v", ",", false, "suplimen", "", true, 1));
                        }
                        else
                        {
                            sb.Append(DbCommon.GetColForSql("v", ",", false, "suplimen", "", true, 1));
                        }
                        sb.Append(" , suplimen.PaidIN as SalYear, Suplimen.suptype,Suplimen.supsubtype, 'P' as InType ,PrintOrder as ColOrder, ");
                        sb.Append(" atten.gr_code,atten.br_code,atten.dept,atten.divisionId,  atten.desigid,atten.UnitID,atten.CategoryID,atten.GroupID   ");
                        sb.Append(" ,atten.WebFlag   from  (atten INNER JOIN suplimen ON (atten.mnth_year = suplimen.PaidIn)    ");
                        sb.Append(" AND (atten.emp_code = suplimen.emp_code))  INNER JOIN col_mast ON Atten.gr_code = col_mast.gr_code ");
                        // PaidIn rows for type 'A' only, InType 'P'.
                        sb.Append(" where Suplimen.suptype='A' and substr(col_code ,1,1)='v' ");
                        sb.Append(" ) ");
                        mCmd1.CommandText = sb.ToString();
                        mCmd1.Parameters.Clear();
                        try
                        {
                            objDB.ExecNonQuery(mCmd1.CommandText, mCmd1.Parameters);
                        }
                        catch (Exception)
                        {
                            bupgrade = false;
                        }
                        // After the last create, control falls through to return bupgrade.
                        break;
                }
                // True only if no drop or create threw. Views that were created successfully stay
                // in place either way.
                return bupgrade;
            }
            catch (Exception)
            {
                // Reached for exceptions outside the per-statement tries, such as from GetCommand,
                // the DbCommon calls or a null HttpContext.Current. Unlike UpdateMenufromTemp, the
                // exception is not kept in ex.
                return false;
            }
        }
    }
}
