/*
 * Log levels numbered 0 to 2; NB_OF_LOGLEVELS, value 3, counts them.
 */
namespace CydaRex.Log
{
    public enum CLogLevel
    {
        DETAILED,
        NORMAL,
        MAJOR,
        NB_OF_LOGLEVELS
    }
}
