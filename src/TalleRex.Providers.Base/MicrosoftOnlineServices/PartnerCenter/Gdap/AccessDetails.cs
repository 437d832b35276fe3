namespace TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter.Gdap;

/// <summary>
/// The directory roles granted by a GDAP relationship or access assignment.
/// </summary>
public class AccessDetails
{
    public UnifiedRole[] UnifiedRoles { get; set; }
}
