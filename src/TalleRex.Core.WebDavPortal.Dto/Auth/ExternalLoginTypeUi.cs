/*
 * Microsoft is pinned to 1, so the default value 0 has no name in this enum.
 */
namespace TalleRex.Core.WebDavPortal.Dto.Auth
{
    public enum ExternalLoginTypeUi
    {
        Microsoft = 1
    }
}
