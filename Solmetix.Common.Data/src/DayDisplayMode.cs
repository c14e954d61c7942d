/*
 * Three length settings for how days are shown in a month grid, which defaults to Short.
 */
namespace Solmetix.Common.Data
{
    public enum DayDisplayMode
    {
        Long,
        Short,
        Shortest
    }
}
