namespace SylaTec.Properties
{
    // The library's string resources that SpineFPSpread reads.
    internal static class Resources
    {
        internal static string RangeBetween { get { return "Range between {0} and {1}."; } }
    }
}
