using System;
using System.Collections.Generic;

namespace Assets.Scripts.Utility
{
    /// <summary>
    /// Orders items by their text as people read it: runs of digits compare as numbers, so
    /// "map2" comes before "map10". Other text compares ordinally, ignoring case.
    /// </summary>
    public class NaturalSortComparer<T> : IComparer<T>
    {
        protected bool ascending;

        public NaturalSortComparer(bool ascending)
        {
            this.ascending = ascending;
        }

        public int Compare(T x, T y)
        {
            int result = CompareText(x == null ? string.Empty : x.ToString(), y == null ? string.Empty : y.ToString());
            return ascending ? result : -result;
        }

        protected static int CompareText(string a, string b)
        {
            int i = 0;
            int j = 0;
            while (i < a.Length && j < b.Length)
            {
                if (char.IsDigit(a[i]) && char.IsDigit(b[j]))
                {
                    int endA = i;
                    while (endA < a.Length && char.IsDigit(a[endA]))
                    {
                        endA++;
                    }
                    int endB = j;
                    while (endB < b.Length && char.IsDigit(b[endB]))
                    {
                        endB++;
                    }

                    int result = CompareNumbers(a.Substring(i, endA - i), b.Substring(j, endB - j));
                    if (result != 0)
                    {
                        return result;
                    }
                    i = endA;
                    j = endB;
                }
                else
                {
                    int result = string.Compare(a, i, b, j, 1, StringComparison.OrdinalIgnoreCase);
                    if (result != 0)
                    {
                        return result;
                    }
                    i++;
                    j++;
                }
            }

            // The one with text left over comes after.
            return (a.Length - i).CompareTo(b.Length - j);
        }

        /// <summary>
        /// Digit runs of any length: leading zeros are dropped, then the longer run is the larger
        /// number; equal lengths compare digit by digit.
        /// </summary>
        protected static int CompareNumbers(string a, string b)
        {
            string trimmedA = a.TrimStart('0');
            string trimmedB = b.TrimStart('0');
            if (trimmedA.Length != trimmedB.Length)
            {
                return trimmedA.Length.CompareTo(trimmedB.Length);
            }
            return string.CompareOrdinal(trimmedA, trimmedB);
        }
    }
}
