namespace TalleRex.Core.WebPortal.Controllers.Organizations.Organization
{

    using TalleRex.Core.WebPortal.Dto.Common;
    using TalleRex.Core.WebPortal.Dto.MicrosoftOnline;
    using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
    using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.Intune;

    /// <summary>
    /// Actions of the WebPortal server's IntuneController, called by the client through its proxy.
    /// </summary>
    public interface IIntuneController
    {
        Task<TablePagedDataUi<IntuneComplianceProfileUi>> GetIntuneComplianceProfiles(IntuneCompliantsPagedFilter filter);

        Task<TablePagedDataUi<IntuneComplianceAgentlessProfileUi>> GetIntuneComplianceAgentlessProfiles(IntuneCompliantsPagedFilter filter, int orgItemId);

        Task<IntuneComplianceSettingUi[]> GetIntuneComplianceSettings();

        Task DeleteIntuneComplianceTemplate(int templateId);

        Task<IntuneComplianceProfileUi> GetIntuneComplianceProfile(int templateId);

        Task<int> SetIntuneComplianceProfile(IntuneComplianceProfileUi profile);

        Task DeleteIntuneComplianceAgentlessProfile(int profileId);

        Task<int> SetIntuneComplianceAgentlessProfile(IntuneComplianceAgentlessProfileUi profile);

        Task<IntuneComplianceAgentlessProfileUi> GetIntuneComplianceAgentlessProfile(int profileId);

        Task<TablePagedDataUi<IntuneEspProfileUi>> GetEspProfiles(TableSearchPagedFilter filter, int? orgItemId = null);

        Task<IntuneEspProfileUi> GetEspProfile(int id);

        Task<int> CreateEspProfile(IntuneEspProfileUi profile);

        Task UpdateEspProfile(IntuneEspProfileUi profile);

        Task DeleteEspProfile(int id);

        Task ResetEspProfileToDefault(int id);

        Task SetDefaultEspProfile(int id);

        Task<IntuneEspOrganizationProfileUi> DeployEspProfile(int orgItemId, int espProfileId);

        Task UndeployEspProfile(int orgItemId, int espOrgProfileId);

        Task<IntuneEnrollmentStatusPageUi[]> GetEnrollmentStatusPages(int orgItemId);

        Task<IntuneEspProfileAssignmentUi> CreateEspAssignment(int orgItemId, int espOrgProfileId, string groupId);

        Task DeleteEspAssignment(int orgItemId, int espOrgProfileId, int assignmentId);
    }
}
