namespace TalleRex.Core.WebPortal.Controllers.Organizations.Organization
{

    using TalleRex.Core.WebPortal.Dto.Common;
    using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;
    using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
    using TalleRex.Core.WebPortal.Dto.Organizations.Organization.SecurityGroups;

    /// <summary>
    /// Actions of the WebPortal server's SecurityGroupsController, called by the client through its proxy.
    /// </summary>
    public interface ISecurityGroupsController
    {
        Task<TablePagedDataUi<ExchangeAccountUi>> GetSecurityGroups(SecurityGroupsTableFilter filter);

        Task DeleteSecurityGroup(int orgItemId, int securityGroupId);

        Task SyncGroup(int orgItemId, int accountId);

        Task UnsyncGroup(int orgItemId, int accountId);

        Task<bool> LocationsAvailable(int packageId);

        Task CleanReportsDirectory(int packageId, string fileName);

        Task<SecurityGroupsReport> GetSecurityGroupsReport(int orgItemId);

        Task<SecurityGroupAzureUi> InitializeO365(int orgItemId, int packageId);

        Task<bool> CreateSecurityGroup(int orgItemId, SecurityGroupAzureUi model);

        Task UpdateSecurityGroupGeneralSettings(int orgItemId, int securityGroupId, OrganizationSecurityGroupUi model);

        Task<ExchangeAccountUi[]> GetSecurityGroupAccounts(int orgItemId, int packageId, int securityGroupId);

        Task UpdateSecurityGroupAccounts(int orgItemId, int packageId, int securityGroupId, ExchangeAccountUi[] accounts);

        Task SendSecurityGroupsReport(int orgItemId, int packageId, ReportScheduleModel model);

        Task SaveScheduleSecurityGroupsReport(int orgItemId, int packageId, ReportScheduleModel model);

        Task<ReportScheduleModel?> GetSecurityGroupsReportScheduleTask(int orgItemId, int packageId);

        Task<bool> CheckO365GroupExistence(int orgItemId, string groupId);
    }
}
