namespace TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter.Gdap;

/// <summary>
/// A directory role by its definition id; RoleName is filled from the directory roles when known.
/// </summary>
public class UnifiedRole
{
    public string RoleDefinitionId { get; set; }
    public string RoleName { get; set; }
}
