/*
 * Outcome of a result; Failed is another name for Fail.
 */
namespace Rendalor.SELNOVAN.CombiTest
{
    public enum ResultType
    {
        NotExecuted,
        Information,
        Pass,
        Warning,
        Fail,
        Failed = Fail
    }
}
