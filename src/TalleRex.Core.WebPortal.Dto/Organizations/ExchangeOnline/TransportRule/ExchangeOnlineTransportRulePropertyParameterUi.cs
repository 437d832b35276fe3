using TalleRex.Core.WebPortal.Validators.Attributes.Base;
using System.ComponentModel.DataAnnotations;

namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule;

/// <summary>
/// UI DTO: parameter Name+Value pair for ApplyIfSenderADAttribute*/ApplyIfRecipientADAttribute* rule conditions
/// Value corresponds to CS ADTransportTransportRuleParameter.Value
/// </summary>
[Serializable]
public class ExchangeOnlineTransportRulePropertyParameterUi
{
    /// <summary>
    /// Key of the Name+Value row, separate from the attribute name itself.
    /// </summary>
    [Key]
    public int Id { get; set; }
    
    /// <summary>
    /// Capped at 128 characters and must not be empty, so a row without an attribute name fails
    /// validation.
    /// </summary>
    [MaxLength(128)]
    [NotEmpty]
    // CS: ValueFilterFactory.GetAdPropertyName / DomainFriendlyName — friendly AD attribute name
    public string Name { get; set; }

    /// <summary>
    /// Capped at 1024 characters. One string can hold several words or patterns, so the whole list
    /// shares this limit.
    /// </summary>
    [MaxLength(1024)]
    [NotEmpty]
    // CS: ApplyIfSenderADAttributeContainsWords → inner words (space/comma-separated); ApplyIfSenderADAttributeMatchesPatterns → regex patterns
    public string Value { get; set; }
}
