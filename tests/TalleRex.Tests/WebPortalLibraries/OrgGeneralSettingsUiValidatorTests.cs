using TalleRex.Core.WebPortal.Dto.Organizations.Organization.GeneralSettings;
using TalleRex.Core.WebPortal.Validators.Organizations.Organization.GeneralSettings;

namespace TalleRex.Tests.WebPortalLibraries;

public class OrgGeneralSettingsUiValidatorTests
{
    private static readonly OrgGeneralSettingsUiValidator Validator = new();

    private static string[] Failing(OrganizationGeneralSettingsUi model) =>
        Validator.Validate(model).Errors.Select(e => e.PropertyName).Distinct().Order().ToArray();

    [Fact]
    public void SwitchedOnBlocksCheckTheirOwnFieldsOnly()
    {
        Assert.Equal(new[] { "OrganizationServiceLevelId" }, Failing(new OrganizationGeneralSettingsUi()));

        var model = new OrganizationGeneralSettingsUi
        {
            OrganizationServiceLevelId = 1,
            OverrideOrganizationNameInReports = "Contoso Ltd",
            EnableInactiveUsersNotifications = true,
            EnableInactiveUsersEmail = "a@contoso.com, not-an-email",
            OverrideNotifyDomainExpirationNotification = true,
            OverrideNotifyDomainExpirationNotificationEmail = "a@contoso.com,b@contoso.com",
            EnableAzureStorageAccount = true,
            AzureStorageAccountResourceId = "/subscriptions/x/storage",
            UseExistingAzureStorageAccountKey = true,
            UltimateSyncEnabled = true,
            AssignUkgTicketToHrManager = "hr-manager",
            // switched off: its blank fields are not checked
            NotifyMissingManagerEmail = "not-an-email",
        };
        Assert.Equal(
            new[] { "AssignUkgTicketToHrManager", "AzureStorageAccountKey", "EnableInactiveUsersEmail",
                    "OverrideNotifyDomainExpirationNotificationEmail", "OverrideOrganizationNameInReports" },
            Failing(model));

        model.OverrideOrganizationNameInReports = "Contoso";
        model.EnableInactiveUsersEmail = "a@contoso.com, b@contoso.com";
        model.OverrideNotifyDomainExpirationNotificationEmail = "a@contoso.com";
        model.AzureStorageAccountKeyExists = true; // the stored key is reused
        model.AssignUkgTicketToHrManager = null;
        Assert.Empty(Failing(model));
    }

    [Fact]
    public void ManageEngineSecretMayStayBlankOnlyWhenTheStoredOneIsKept()
    {
        var model = new OrganizationGeneralSettingsUi
        {
            OrganizationServiceLevelId = 1,
            ManageEngineSdpSyncEnabled = true,
            ManageEngineSdpEmailAddressToNotify = "",
            ManageEngineSdpAccountsServerRedirectUri = "https://portal/api/ManageEngineSdpApiOAuth/",
            ManageEngineSdpClientId = "client",
            ManageEngineSdpSyncTechnicianEmailId = "tech@contoso.com",
            ManageEngineSdpSyncConnectWiseCompanyId = 7,
            ManageEngineSdpSyncConnectWiseBoardName = "Board",
            ManageEngineSdpSyncCwUnassignedRequestAutoCloseStatusName = "Closed",
        };
        Assert.Equal(new[] { "ManageEngineSdpClientSecret" }, Failing(model));

        model.UseExistingManageEngineSdpClientSecret = true;
        Assert.Empty(Failing(model));
    }
}
