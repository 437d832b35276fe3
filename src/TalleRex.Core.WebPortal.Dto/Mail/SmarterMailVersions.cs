using System;

namespace TalleRex.Core.WebPortal.Dto.Mail;

/// <summary>
/// Each version uses its own bit, so versions can be combined.
/// </summary>
[Flags]
public enum SmarterMailVersions
{
    /// <summary>
    /// 1.x versions.
    /// </summary>
    SmarterMail1 = 1,

    /// <summary>
    /// 5.x versions.
    /// </summary>
    SmarterMail5 = 2,

    /// <summary>
    /// 6.x versions.
    /// </summary>
    SmarterMail6 = 4,
    
    /// <summary>
    /// 10.x versions.
    /// </summary>
    SmarterMail10 = 8,

    /// <summary>
    /// 7.x versions.
    /// </summary>
    Version70 = 16
}
