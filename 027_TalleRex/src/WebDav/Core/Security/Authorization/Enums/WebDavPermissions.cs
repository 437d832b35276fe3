using System;

namespace TalleRex.WebDav.Core.Security.Authorization.Enums
{
    [Flags]
    public enum WebDavPermissions
    {
        /// <summary>
        /// Empty is zero, meaning no flag at all; None is its own bit (1), so both can be combined
        /// with other rights.
        /// </summary>
        Empty = 0,
        None = 1,
        Read = 2,
        Write = 4,
        OwaRead = 8,
        OwaEdit= 16
    }
}
