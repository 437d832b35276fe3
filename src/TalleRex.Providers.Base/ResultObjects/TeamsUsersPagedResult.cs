using TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;

namespace TalleRex.Providers.Base.ResultObjects;

/// <summary>
/// A result carrying one page of Teams users.
/// </summary>
public class TeamsUsersPagedResult : ResultObject
{
    public TeamsUsersPaged Value { get; set; }
}
