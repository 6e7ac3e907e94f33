/*
 * Callback signatures through which long jobs report integer progress to listeners.
 */
namespace ValsaRel
{
    public delegate void MnthlySummGennProgess(object sender, int Progress);
    public delegate void UtilityProgress(object sender, int Progress);
}
