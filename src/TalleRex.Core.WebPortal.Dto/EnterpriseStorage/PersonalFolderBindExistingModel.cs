/*
 * Holds the existing folder name to bind, marked with the LocRequired validation attribute.
 */
using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Dto.EnterpriseStorage;

public class PersonalFolderBindExistingModel
{
    [LocRequired]
    public string? Folder { get; set; }
}
