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
        OwaEdit= 16,
        /// <summary>An Office licence without the desktop apps: documents open for reading in Office.</summary>
        OfficeRead = 32,
        /// <summary>An Office licence with the desktop apps (ProPlus/Business): Office reading plus editing in Office Online (OwaEdit).</summary>
        OfficeReadWrite = OfficeRead | OwaEdit
    }
}
