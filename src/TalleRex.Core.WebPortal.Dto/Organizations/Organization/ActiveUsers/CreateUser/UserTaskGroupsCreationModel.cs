
/*
 * Names a group to add the user to, together with its account type.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.CreateUser;

public class UserTaskGroupsCreationModel
{
    public ExchangeAccountType AccountType { get; set; }

    public string GroupName { get; set; }
}
