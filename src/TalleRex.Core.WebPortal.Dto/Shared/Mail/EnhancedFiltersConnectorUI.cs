/*
 * A connector identity with skip IPs held both as one EFSkipIP string and as a list.
 */
using System.Collections.ObjectModel;

namespace TalleRex.Core.WebPortal.Dto.Shared.Mail;
public class EnhancedFiltersConnectorUI
{
    public string Identity { get; set; }
    public string EFSkipIP { get; set; }
    /// <summary>
    /// Get-only and created empty, so callers fill it rather than replace it.
    /// </summary>
    public Collection<string> EFSkipIPList { get; } = [];
}
