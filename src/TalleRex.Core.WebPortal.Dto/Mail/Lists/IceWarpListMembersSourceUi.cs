/*
 * Member sources with the values 0, 1 and 3; the value 2 has no name.
 */
namespace TalleRex.Core.WebPortal.Dto.Mail.Lists;

public enum IceWarpListMembersSourceUi
{
    MembersInFile = 0, 
    AllDomainUsers = 1,
    AllDomainAdmins = 3
}
