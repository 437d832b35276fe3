namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;

/// <summary>
/// Teams Update Management policy of a Teams user plan, as set with the Cs*Policy cmdlets.
/// </summary>
public class UpdateManagementPolicy : TeamsPolicyBase
{
    public bool AllowPreview { get; set; }
}
