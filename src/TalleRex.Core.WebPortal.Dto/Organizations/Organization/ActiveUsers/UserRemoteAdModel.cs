/*
 * Remote AD options for a user: whether it is allowed and shown, an optional device id, and a
 * non-null list of mapped users to create.
 */
using System.Collections.Generic;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.CreateUser;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;

public class UserRemoteAdModel
{
    public bool IsRemoteAdAllowed { get; set; }
    public int? CreateInRemoteAdDeviceId { get; set; }
    public bool RemoteAdSectionVisible { get; set; }
    public List<UserRemoteAdUserCreationModel> NewRemoteAdMappedUsers { get; set; } = [];
}
