/*
 * First setup step holding the encryption restore password, marked with the LocRequired validation
 * attribute.
 */
using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Dto.FirstSetup;

public class EnableEncryptionStepModel
{
    [LocRequired]
    public string? EncryptionRestorePassword { get; set; }
}
