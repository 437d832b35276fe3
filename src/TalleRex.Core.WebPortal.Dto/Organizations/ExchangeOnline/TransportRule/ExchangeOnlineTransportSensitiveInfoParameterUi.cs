using TalleRex.Core.WebPortal.Validators.Attributes.Base;
using System.ComponentModel.DataAnnotations;

namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule;

/// <summary>
/// UI DTO: sensitive info type parameters for MES conditions (ExceptIfMessageContainsDataClassifications)
/// Corresponds to CS SensitiveInfoType from DataClassificationConstants.GetSensitivityTypes()
/// </summary>
[Serializable]
public class ExchangeOnlineTransportSensitiveInfoParameterUi
{
    // CS: SensitiveInfoType.IdField = 'Id' — stable GUID key from subset .xml, NOT the display Name
    [MaxLength(64)]
    [NotEmpty]
    // ui-node: dataGridMessageClassificationsApplyIfMessageContains.Identity
    public string? Identity { get; set; }

    /// <summary>
    /// Display name, not the key. Identity is the stable GUID used for matching, so renames do not
    /// break lookups.
    /// </summary>
    [MaxLength(255)]
    [NotEmpty]
    // CS: SensitiveInfoType.Name — display name shown in EXO UI
    // ui-node: dataGridMessageClassificationsApplyIfMessageContains.Name
    public string Name { get; set; }

    /// <summary>
    /// Kept as a string so that empty or null can mean "not specified". Numeric parsing and the
    /// range 1–1000 must be done by whoever reads it.
    /// </summary>
    [MaxLength(64)]
    // CS: SensitiveInfoType.MinCount — valid range 1–1000, empty/null = not specified by user  // ui-node: MinCount textbox
    // ui-node: dataGridMessageClassificationsApplyIfMessageContains.MinCount
    public string? MinCount { get; set; }

    /// <summary>
    /// A string for the same reason as MinCount. When both are given, MaxCount should not be below
    /// MinCount, and nothing in this type enforces that.
    /// </summary>
    [MaxLength(64)]
    // CS: SensitiveInfoType.MaxCount — valid range 1–1000, empty/null = not specified by user  // ui-node: MaxCount textbox
    // ui-node: dataGridMessageClassificationsApplyIfMessageContains.MaxCount
    public string? MaxCount { get; set; }

    // CS: SensitiveInfoType.MinConfidence — valid range 65–100, empty/null = not specified by user // ui-node: MinConfidence textbox
    [MaxLength(64)]
    // ui-node: dataGridMessageClassificationsApplyIfMessageContains.MinConfidence
    public string? MinConfidence { get; set; }

    // CS: SensitiveInfoType.MaxConfidence — CS exposes it as Confidence, valid range 65–100, empty/null = not specified by user // ui-node: Confidence textbox
    [MaxLength(64)]
    // ui-node: dataGridMessageClassificationsApplyIfMessageContains.MaxConfidence
    public string? MaxConfidence { get; set; }
}
