/*
 * Defines three image kinds, valued 0 to 2 by declaration order.
 */
namespace TalleRex.Core.Server.Models
{
    public enum ImageType
    {
        ServerIcon,
        OsLogo,
        ClrLogo
    }

}
