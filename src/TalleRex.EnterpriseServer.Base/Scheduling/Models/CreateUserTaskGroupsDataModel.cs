using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.EnterpriseServer.Base.Scheduling.Models;

/// <summary>
/// A group that a user being created is added to.
/// </summary>
public class CreateUserTaskGroupsDataModel
{
    public ExchangeAccountType AccountType { get; set; }
    public string GroupName { get; set; }
}
