/*
 * Picks one RDS collection by id for the new user.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.CreateUser;

public class UserRdsCollectionCreationModel
{
    public int Id { get; set; }
}
