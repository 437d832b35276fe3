/*
 * Editable password entry with description, value, optional MFA secret, tags, access entries, an
 * authorization flag, audit fields and notify-on-access settings; Description and Password are
 * required through LocRequired.
 */
using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Dto.Documentation.Passwords;

public class DocPasswordEditionModel
{
    public int Id { get; set; }

    public int UserId { get; set; }

    [LocRequired]
    public string Description { get; set; } = string.Empty;

    [LocRequired]
    public string Password { get; set; } = string.Empty;

    /// <summary>
    /// MfaSecret has no LocRequired attribute and defaults to an empty string.
    /// </summary>
    public string MfaSecret { get; set; } = string.Empty;

    public DocTag[] Tags { get; set; } = Array.Empty<DocTag>();

    public DocAccessItem[] AccessItems { get; set; } = Array.Empty<DocAccessItem>();

    public bool IsAuthorizationRequired { get; set; }

    public string? CreatedByUsername { get; set; }

    public DateTime? CreatedDate { get; set; }

    public DateTime? UpdatedDate { get; set; }

    public string? UpdatedByUsername { get; set; }
    
    /// <summary>
    /// NotifyOnAccess sits beside AllowEditNotifyOnAccess; both are plain flags that are false
    /// unless set.
    /// </summary>
    public bool NotifyOnAccess { get; set; }

    public bool AllowEditNotifyOnAccess { get; set; }   
}
