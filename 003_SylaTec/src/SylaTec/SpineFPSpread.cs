/*
 * Static helpers that read, lock and format cells of a FarPoint Spread grid, always through its
 * active sheet view. The read helpers turn cell values and tags into plain .NET types. The lock
 * helpers make a cell, row or column read-only and shade it MistyRose so locked areas look the
 * same. The factories build a new combo box, currency or double cell type on every call, for
 * callers to attach to cells. The numeric factories share MaxAmountLimit and MinAmountLimit as
 * their allowed range and build their error text from the RangeBetween resource.
 */
using FarPoint.Mvc.Spread;
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using FarPoint.Web.Spread;

namespace SylaTec
{
   public class SpineFPSpread
    {
        /// <summary>
        /// Shared bounds for every numeric cell type below, plus or minus ten nines; these fit in
        /// decimal, so the Convert.ToDecimal calls in CurrencyCellType succeed.
        /// </summary>
        public static readonly double MaxAmountLimit = 9999999999D;
        public static readonly double MinAmountLimit = -9999999999D;

        /// <summary>
        /// The grid is typed dynamic, so every member access is resolved at run time, and a wrong
        /// object fails with a binder exception, not a compile error. The result stays an empty
        /// string when the cell lookup returns null.
        /// </summary>
        public static string GetCellTag(dynamic FpSpread1 , int iRowIndex,int iColIndex)
        {            
            var TagValue = "";
            if (FpSpread1.ActiveSheetView.Cells[iRowIndex, iColIndex] != null)                
                TagValue = Convert.ToString(FpSpread1.ActiveSheetView.Cells[iRowIndex, iColIndex].Tag);

            return TagValue;
        }

        /// <summary>
        /// Each type branch replaces the raw cell value, and the final cast then unboxes it as T.
        /// Any T not handled here gets the raw value cast directly, which throws if the stored type
        /// differs.
        /// </summary>
        public static T GetCellValue<T>(dynamic FpSpread1,int iRowIndex, int iColIndex)
        {
            object objTag = FpSpread1.ActiveSheetView.Cells[iRowIndex, iColIndex].Value;

            if (typeof(T) == typeof(Double))
            {
                // Val parses leading numeric text and ignores the rest, so "12abc" gives 12, and
                // "abc" or a null value (null + "" is "") gives 0.
                objTag = Microsoft.VisualBasic.Conversion.Val(objTag+"");
            }

            if (typeof(T) == typeof(Int32))
            {
                // Convert.ToInt32 rounds the double from Val half to even, so "2.5" gives 2 and
                // "3.5" gives 4. Values outside the Int32 range throw OverflowException.
                objTag = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(objTag + ""));
            }
            if (typeof(T) == typeof(string))
            {
                objTag = Convert.ToString(objTag);
            }
            if (typeof(T) == typeof(DateTime))
            {
                // A null or empty cell yields default(DateTime) instead of throwing, while
                // non-empty text that is not a date makes Convert.ToDateTime throw
                // FormatException.
                if (objTag != null && objTag.ToString() != "")
                {
                    objTag = Convert.ToDateTime(objTag);
                }
                else
                {
                    objTag = default(DateTime);
                }
            }
            if (typeof(T) == typeof(byte))
            {
                // Unlike the numeric branches above, there is no Val parsing here, so text or
                // numbers outside 0 to 255 throw.
                objTag = Convert.ToByte(objTag); 
            }
            if (typeof(T) == typeof(bool))
            {
                if (objTag != null && objTag.ToString() != "") {
                    // Only the text "1" or a boxed true counts as true; for example "Y", "yes" or
                    // the string "True" all give false.
                    if (objTag.ToString() == "1" || (objTag is bool && (bool)objTag))
                    {
                        objTag = true;
                    }
                    else {
                        objTag = false;
                    }
                }
                else
                {
                    objTag = false;
                }
            }


            return (T)objTag;
        }

        /// <summary>
        /// To Get the column header tag by 0 as Row Index and Column Index as parameter
        /// </summary>
        /// <param name="FpSpread1"></param>
        /// <param name="iColIndex"></param>
        /// <returns></returns>
        public static string GetColumnHeaderTag(dynamic FpSpread1, int iColIndex)
        {
            var TagValue = "";
            // Reads only header row 0, so tags set on other header rows are never returned.
            if (FpSpread1.ActiveSheetView.ColumnHeader.Cells[0, iColIndex] != null)
                TagValue = Convert.ToString(FpSpread1.ActiveSheetView.ColumnHeader.Cells[0, iColIndex].Tag);

            return TagValue;
        }

        /// <summary>
        /// Get total number of columns present in spread
        /// </summary>
        /// <param name="FpSpread1"></param>
        /// <returns></returns>
        public static int ColCount(FarPoint.Mvc.Spread.FpSpread FpSpread1)
        {
            // Unlike the dynamic helpers, this takes the MVC FpSpread type, so other grid objects
            // are rejected at compile time.
            return FpSpread1.ActiveSheetView.ColumnCount;
        }

        /// <summary>
        /// Get total number of rows present in spread
        /// </summary>
        /// <param name="FpSpread1"></param>
        /// <returns></returns>
        public static int RowCount(FarPoint.Mvc.Spread.FpSpread FpSpread1)
        {
            return FpSpread1.ActiveSheetView.RowCount;
        }

        /// <summary>
        /// Combobox cell types which can be added to any column
        /// </summary>
        /// <returns></returns>
        public static ComboBoxCellType Month_DailyComboBoxCellType()
        {
            // The list shows "Daily" and "Monthly" but stores "D" and "M" in the cell, so code
            // that reads the value back must compare against the codes.
            ComboBoxCellType cbctask = new ComboBoxCellType();
            ListItem[] lstTaskCBCT;
            ListItem lstItemCBCTTask;
            lstTaskCBCT = new ListItem[2];
            lstItemCBCTTask = new ListItem();
            lstItemCBCTTask.Text = "Daily";
            lstItemCBCTTask.Value = "D";
            lstTaskCBCT[0] = lstItemCBCTTask;

            lstItemCBCTTask = new ListItem();
            lstItemCBCTTask.Text = "Monthly";
            lstItemCBCTTask.Value = "M";
            lstTaskCBCT[1] = lstItemCBCTTask;

            cbctask.ListItems = lstTaskCBCT;

            cbctask.ShowButton = true;

            return cbctask;
        }

        public static void LockCell(dynamic FpSpread1,int iRowIndex,int iColIndex)
        {
            // The dynamic cell is converted to Cell at run time, so the assignment throws if the
            // indexer returns something else.
            Cell objCell = FpSpread1.ActiveSheetView.Cells[iRowIndex, iColIndex];
            objCell.Locked = true;
            // The same MistyRose shading is used by LockRow, LockColumn and LockCurrencyCell,
            // which keeps every locked area visually alike.
            objCell.BackColor = System.Drawing.Color.MistyRose;
        }

        public static void LockRow(dynamic FpSpread1, int iRowIndex)
        {
            FpSpread1.ActiveSheetView.Rows[iRowIndex].Locked = true;
            FpSpread1.ActiveSheetView.Rows[iRowIndex].BackColor = System.Drawing.Color.MistyRose;
        }

        public static void LockColumn(dynamic FpSpread1, int iColIndex)
        {
            FpSpread1.ActiveSheetView.Columns[iColIndex].Locked = true;
            FpSpread1.ActiveSheetView.Columns[iColIndex].BackColor = System.Drawing.Color.MistyRose;
        }

        public static void LockCurrencyCell(dynamic FpSpread1, int iRowIndex, int iColIndex)
        {
            Cell objCell = FpSpread1.ActiveSheetView.Cells[iRowIndex, iColIndex];
            // This replaces any existing cell type with a currency type that uses comma grouping
            // and no symbol. Unlike the CurrencyCellType factory, it sets no decimal digits, range
            // or error message, so those stay at the type's defaults.
            FarPoint.Web.Spread.CurrencyCellType objCurrencyCellType = new FarPoint.Web.Spread.CurrencyCellType();
            System.Globalization.NumberFormatInfo objNumberFormatInfo = new System.Globalization.NumberFormatInfo();
            objNumberFormatInfo.CurrencyGroupSeparator = ",";
            objNumberFormatInfo.CurrencySymbol = "";
            objCurrencyCellType.NumberFormat = objNumberFormatInfo;
            objCell.CellType = objCurrencyCellType;
            objCell.BackColor = System.Drawing.Color.MistyRose;
            objCell.Locked = true;
        }

        /// <summary>
        /// To Get the Currency cell type
        /// </summary>
        /// <param name="decimalDigits">Decimal places which you want to display. Default is 2</param>
        /// <returns></returns>
        public static FarPoint.Web.Spread.CurrencyCellType CurrencyCellType(int decimalDigits=2)
        {
            FarPoint.Web.Spread.CurrencyCellType objCurrencyCellType = new FarPoint.Web.Spread.CurrencyCellType();
            System.Globalization.NumberFormatInfo objNumberFormatInfo = new System.Globalization.NumberFormatInfo();
            objNumberFormatInfo.CurrencyGroupSeparator = ",";
            objNumberFormatInfo.CurrencySymbol = "";
            // The decimal count is applied through the number format, so the displayed precision
            // follows decimalDigits, with 2 by default.
            objNumberFormatInfo.CurrencyDecimalDigits = decimalDigits;
            objCurrencyCellType.NumberFormat = objNumberFormatInfo;

            // The currency type's limits are set through Convert.ToDecimal here, while the double
            // types below assign the double limits directly.
            objCurrencyCellType.MaximumValue = Convert.ToDecimal(MaxAmountLimit);
            objCurrencyCellType.MinimumValue = Convert.ToDecimal(MinAmountLimit);

            // RangeBetween is formatted with the min and max limits as its arguments, and the
            // result is inserted into the outer message. For example, decimalDigits 3 ends the
            // message with "Upto 3 decimals allowed."
            objCurrencyCellType.ErrorMessage = string.Format("Value(ex:12345.50), {0} Upto {1} decimals allowed.", string.Format(SylaTec.Properties.Resources.RangeBetween, MinAmountLimit, MaxAmountLimit), decimalDigits);

            return objCurrencyCellType;
        }

        /// <summary>
        /// To Get the Double cell type with no decimal value
        /// </summary>        
        /// <returns></returns>
        public static FarPoint.Web.Spread.DoubleCellType DoubleCellTypeWithOutDecimal()
        {
            FarPoint.Web.Spread.DoubleCellType objDoubleCellType = new FarPoint.Web.Spread.DoubleCellType();
            System.Globalization.NumberFormatInfo objNumberFormatInfo = new System.Globalization.NumberFormatInfo();
            objNumberFormatInfo.CurrencyGroupSeparator = ",";
            objNumberFormatInfo.CurrencySymbol = "";
            // Setting the digits to zero is what makes this the whole-number variant; the range
            // stays the same as in the other numeric types.
            objNumberFormatInfo.CurrencyDecimalDigits = 0;
            objDoubleCellType.NumberFormat = objNumberFormatInfo;

            objDoubleCellType.MaximumValue = MaxAmountLimit;
            objDoubleCellType.MinimumValue = MinAmountLimit;

            // The example in this message is a whole number and gives no decimals count, which
            // matches the zero-digit format above.
            objDoubleCellType.ErrorMessage = "Value(ex:12345), " + string.Format(SylaTec.Properties.Resources.RangeBetween, MinAmountLimit, MaxAmountLimit);

            return objDoubleCellType;
        }

        /// <summary>
        /// To Get the Double cell type
        /// </summary>
        /// <param name="decimalDigits">Decimal places which you want to display. Default is 2</param>
        /// <returns></returns>
        public static FarPoint.Web.Spread.DoubleCellType DoubleCellType(int decimalDigits = 2)
        {
            FarPoint.Web.Spread.DoubleCellType objDoubleCellType = new FarPoint.Web.Spread.DoubleCellType();
            System.Globalization.NumberFormatInfo objNumberFormatInfo = new System.Globalization.NumberFormatInfo();
            objNumberFormatInfo.CurrencyGroupSeparator = ",";
            objNumberFormatInfo.CurrencySymbol = "";
            objNumberFormatInfo.CurrencyDecimalDigits = decimalDigits;
            objDoubleCellType.NumberFormat = objNumberFormatInfo;

            objDoubleCellType.MaximumValue = MaxAmountLimit;
            objDoubleCellType.MinimumValue = MinAmountLimit;

            // This builds the same message as the currency factory, so users see identical wording
            // for both numeric cell types.
            objDoubleCellType.ErrorMessage = string.Format("Value(ex:12345.50), {0} Upto {1} decimals allowed.", string.Format(SylaTec.Properties.Resources.RangeBetween, MinAmountLimit, MaxAmountLimit), decimalDigits);

            return objDoubleCellType;
        }

        /// <summary>
        /// Combobox cell types which can be added to any column
        /// </summary>
        /// <returns></returns>
        public static ComboBoxCellType Yes_NoComboBoxCellType()
        {
            // Values stored are "Y" and "N". Unlike the Daily/Monthly list, ShowButton is not set
            // here, so the drop-down button stays at its default.
            ComboBoxCellType objCbCellType = new ComboBoxCellType();
            ListItem[] lstArrayItem;
            ListItem lstItem;
            lstArrayItem = new ListItem[2];
            lstItem = new ListItem();
            lstItem.Text = "Yes";
            lstItem.Value = "Y";
            lstArrayItem[0] = lstItem;

            lstItem = new ListItem();
            lstItem.Text = "No";
            lstItem.Value = "N";
            lstArrayItem[1] = lstItem;


            objCbCellType.ListItems = lstArrayItem;

            return objCbCellType;
        }
    }
}
