namespace TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies.Enums;

/// <summary>
/// Written from its callers: the members that the portal pages, server mappers and DTOs name.
/// </summary>
public enum ChannelsInChatListEnabledTypeUi
{
    Disabled,
}
