using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Users;
using TalleRex.EnterpriseServer.DataBase;

namespace TalleRex.EnterpriseServer.Code.ConnectWise.Interfaces;

/// <summary>
/// The integration switches live in the administrator's ConnectWise and SmileBack policies (the policy pages save them
/// there). They are read with no access check because anonymous and customer pages ask too; an integration that was
/// never configured, or has no API address to reach, counts as off.
/// </summary>
public class ConnectWisePolicy : IConnectWisePolicy
{
    private readonly EnterpriseServerContext _db;

    public ConnectWisePolicy(EnterpriseServerContext db)
    {
        _db = db;
    }

    public bool IsConnectWiseIntegrationEnabled()
    {
        var settings = UserSettingsStore.Load(_db, MigrationManager.AdministratorUserId, UserSettings.CONNECT_WISE_POLICY);
        return settings.GetBool(UserSettings.CONNECT_WISE_POLICY_INTEGRATION_ENABLED)
            && !string.IsNullOrWhiteSpace(settings[UserSettings.CONNECT_WISE_POLICY_API_URL]);
    }

    public bool IsSmileBackIntegrationEnabled()
        => UserSettingsStore.Load(_db, MigrationManager.AdministratorUserId, UserSettings.SMILE_BACK_POLICY)
            .GetBool(UserSettings.SMILE_BACK_POLICY_INTEGRATION_ENABLED);
}
