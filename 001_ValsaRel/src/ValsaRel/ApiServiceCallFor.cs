/*
 * Defines which kind of API service call is made: attendance or recalculation.
 */
namespace ValsaRel
{
    public enum ApiServiceCallFor
    {
        Attendance = 1,
        Recalculation = 2
    }
}
