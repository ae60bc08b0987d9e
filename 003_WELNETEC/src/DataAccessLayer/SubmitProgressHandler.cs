/*
 * Submit progress callback whose ref bAbort passes an abort flag back to the caller.
 */
namespace WELNETEC.DataAccessLayer
{
    public delegate void SubmitProgressHandler(int times, int iPercent, ref bool bAbort);
}
