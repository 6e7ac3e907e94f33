/*
 * Declares an integer progress callback delegate and a three-member enum numbered from 1.
 */
using System;

namespace BridaFen
{
    public delegate void LeaveUtilityGennProgess(object sender, int Progress);

    public enum MasterType
    {
        Actual = 1,
        Latest = 2,
        Other = 3
    }
}
