using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Packages;
using TalleRex.EnterpriseServer.Code.Users;

namespace TalleRex.EnterpriseServer.Code.Wiazards;

/// <summary>
/// The create-user wizard: a user under the owner of the parent space and, when asked, its hosting space on a plan with
/// the resources that the space service makes for it (domain, web site, FTP and mail accounts).
/// </summary>
public class UserCreationWizard : IUserCreationWizard
{
    private readonly IUserController _userController;
    private readonly IPackageController _packageController;

    public UserCreationWizard(IUserController userController, IPackageController packageController)
    {
        _userController = userController;
        _packageController = packageController;
    }

    /// <summary>
    /// Gives the new user's id, or the negative code of the step that failed (the user is kept when its space
    /// fails, as the wizard's steps are separate). A temporary domain and its zone record follow the space's own
    /// domain, so <paramref name="tempDomain"/> and <paramref name="createZoneRecord"/> take no part here.
    /// </summary>
    public int CreateUserWizard(int parentPackageId, string username, string password, int roleId, string firstName, string lastName, string email, string secondaryEmail, bool htmlMail, bool sendAccountLetter, bool createPackage, int planId, bool sendPackageLetter, string domainName, bool tempDomain, bool createWebSite, bool createFtpAccount, string ftpAccountName, bool createMailAccount, string hostName, bool createZoneRecord)
    {
        var parent = _packageController.GetPackage(parentPackageId);
        if (parent == null)
            return PackageController.ErrorPackageNotFound;

        var user = new UserInfo
        {
            OwnerId = parent.UserId,
            RoleId = roleId,
            StatusId = (int)UserStatus.Active,
            Username = username,
            FirstName = firstName,
            LastName = lastName,
            Email = email,
            SecondaryEmail = secondaryEmail,
            HtmlMail = htmlMail,
        };
        var userId = _userController.AddUser(parent.UserId, user, sendAccountLetter, password);
        if (userId < 0 || !createPackage)
            return userId;

        var space = _packageController.AddPackageWithResources(userId, planId, null!, (int)Base.Packages.PackageStatus.Active,
            sendPackageLetter, true, domainName, createWebSite, createFtpAccount, ftpAccountName, createMailAccount, hostName);
        return space.Result < 0 ? space.Result : userId;
    }
}
