namespace TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
    using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure;

    /// <summary>
    /// Actions of the WebPortal server's UserOffice365LicensesController, called by the client through its proxy.
    /// </summary>
    public interface IUserOffice365LicensesController
    {
        Task<OrgUserOffice365Model> SetUserOffice365ModelLicenses(int orgItemId, int accountId, OrgUserOffice365Model model, int packageId);

        Task<OrgUserOffice365Model> GetAssignedLicenses(int orgItemId, int packageId, int accountId, OrgUserOffice365Model model);

        Task SyncUserO365Licenses(int orgItemId, int accountId);

        Task<OrgUserOffice365Model> AddLicenseToUser(OrgUserOffice365Model model, string selectedLicenseOfferId);

        Task<OrgUserOffice365Model> DeleteUserLicense(OrgUserOffice365Model model, int licenseId);

        Task<List<TalleRex.Core.WebPortal.Dto.Shared.ListItem>> GetLicensesForChange(OrgUserOffice365Model model, string currentOfferId, int currentLicenseId);

        Task<OrgUserOffice365Model> ChangeLicense(OrgUserOffice365Model model, int changingLicenseId);

        Task<OrgUserOffice365Model> SetUserSynchronizationWithAad(OrgUserOffice365Model model, int packageId);

        Task UpdateLicensesServicePlans(OrgUserOffice365Model model);

        Task<OrgUserOffice365Model> RecreateO365User(OrgUserOffice365Model model);

        Task<OrgUserOffice365Model> AttachAzureObjectId(OrgUserOffice365Model model, int packageId);

        Task UpdateAzureObjectId(OrgUserOffice365Model model, int packageId);

        Task<O365ResourceGroupUi[]> GetOrgUsersO365ResourceGroups(int orgItemId);

        Task<bool> CheckExistenceActiveScheduleTaskForProcessLicenses(int itemId, string offerIdRegex);

        Task<bool> CheckExistenceActiveTaskForProcessLicenses(int itemId, string offerIdRegex);
    }
}
