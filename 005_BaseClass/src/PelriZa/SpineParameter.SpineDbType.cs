namespace PelriZa
{
    public partial class SpineParameter
    {
        // The parameter types a SpineParameter is declared with.
        public enum SpineDbType { VarChar, Integer, Double, Date, DateTime }
    }
}
