namespace TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.CreateUser;

    /// <summary>
    /// Actions of the WebPortal server's ActiveUsersCreateController, called by the client through its proxy.
    /// </summary>
    public interface IActiveUsersCreateController
    {
        Task<string[]> Create(OrgUserCreationModel model);

        Task<OrgUserCreationOptions> GetOptions(int orgItemId, int packageId, int accountId = 0);

        Task<OrgUserDates> GetOrganizationUserDates(int accountId);

        Task<string[]> GetServiceLevelLicensesWithUpgrades(int serviceLevelId);

        Task<bool> IsEnforceLicenseAssignment(int serviceLevelId);
    }
}
