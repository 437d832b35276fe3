/*
 * Produces a random zero-padded nine-digit reference string, from 000000000 to 999999998.
 */
namespace TalleRex.Core.WebPortal.Shared.Helpers;

public static class ErrorRefIdHelper
{
    public static string GetErrorRefId()
    {
        return new Random().NextInt64(0, 999999999).ToString("D9");
    }
}
