/*
 * Declares an empty, memberless class in the tools namespace.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Account.SpaceStatistics.Tools
{
    public class ServiceItemTypeNames
    {
    }
}
