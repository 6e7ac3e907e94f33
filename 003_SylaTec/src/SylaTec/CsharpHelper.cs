/*
 * Converts between comma-separated text and lists of ints or strings, in both directions. The
 * parsing methods return null rather than an empty list for null or empty input. The joining
 * methods return an empty string for a null or empty list, so an empty value does not come back as
 * the same kind of empty after a round trip. All methods are static and share no state.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SylaTec
{
    public class CsharpHelper
    {
        public static List<int> ConvertToListInt(string stringNum)
        {
            List<int> myValues = null;
            if (!string.IsNullOrEmpty(stringNum))
            {
                // RemoveEmptyEntries drops blanks, so "4,,7," yields [4, 7]. int.Parse accepts
                // surrounding spaces such as "4, 7" but throws FormatException on any non-numeric
                // piece, and nothing here catches it.
                myValues = stringNum.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(x => int.Parse(x)).ToList();
            }
            return myValues;
        }

        public static List<string> ConvertToListString(string stringVal)
        {
            List<string> myValues = null;
            if (!string.IsNullOrEmpty(stringVal))
            {
                // Unlike the int version, empty pieces are kept and nothing is trimmed: "a,,b "
                // gives "a", "" and "b ".
                myValues = stringVal.Split(new[] { ','}).ToList();
            }
            return myValues;
        }

        public static string ConvertToCommaSeperatedString(List<int> lstInt)
        {
            string myValues = string.Empty;
            if (lstInt != null && lstInt.Count>0)
            {
                // [3, 1, 2] becomes "3,1,2" with no spaces, the shape ConvertToListInt parses
                // back.
                myValues = string.Join(",", lstInt);
            }
            return myValues;
        }

        public static string ConvertToSingleQuoteString(List<string> lstString)
        {
            string myValues = string.Empty;
            if (lstString != null && lstString.Count > 0)
            {
                // Wraps each item in single quotes and joins them with commas, e.g. ["x", "y"]
                // becomes 'x','y'.
                myValues = "'" + string.Join("'" + "," + "'", lstString) + "'";
            }
            return myValues;
        }

        public static string ConvertToCommaSeperatedString(List<string> lstString)
        {
            string myValues = string.Empty;
            if (lstString != null && lstString.Count > 0)
            {
                myValues = string.Join(",", lstString);
            }
            return myValues;
        }
    }
}
