using System;
using TalleRex.EnterpriseServer.Base.Ecommerce.ApiClients;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Users;
using TalleRex.EnterpriseServer.DataBase;

namespace TalleRex.EnterpriseServer.Code.Ecommerce;

/// <summary>
/// The store's settings as its policy holds them (the e-commerce policy of the seller, inherited down the owner tree),
/// and the checks of the payment gateway's and the tax service's credentials, which those hosts answer.
/// </summary>
public partial class EcommerceController
{
    /// <summary>The store is open where the policy of the caller (or the account above it) turns e-commerce on.</summary>
    public bool EcommerceServiceExists() => Policy(CallerId()).GetBool(UserSettings.ECOMMERCE_POLICY_Ecommerce_Enabled);

    public bool IsTaxJarEnabled() => Policy(CallerId()).GetBool(UserSettings.ECOMMERCE_POLICY_TAXJAR_Enabled);

    /// <summary>Checks typed gateway credentials; blank ones are refused without asking the gateway.</summary>
    public bool VerifySettings(string apiLoginId, string apiTransactionKey, string environment)
    {
        DemandSignedIn();
        if (string.IsNullOrWhiteSpace(apiLoginId) || string.IsNullOrWhiteSpace(apiTransactionKey))
            return false;
        return _billing.VerifyGatewayCredentials(apiLoginId.Trim(), apiTransactionKey.Trim(), Environment(environment));
    }

    /// <summary>Checks the login with the transaction key that the user's policy keeps for that environment.</summary>
    public bool VerifyStoredSettings(int userId, string apiLoginId, string environment)
    {
        _security.CheckUserAccess(_db, userId);
        var env = Environment(environment);
        var key = Policy(userId)[env == "SANDBOX" ? UserSettings.ECOMMERCE_POLICY_ApiTransactionKey_For_Test : UserSettings.ECOMMERCE_POLICY_ApiTransactionKey];
        return VerifySettings(apiLoginId, key, env);
    }

    /// <summary>A token is good when the tax service accepts it with the given (from) address.</summary>
    public bool VerifyTaxJarSettings(string apiToken, TaxJarAddress address)
    {
        DemandSignedIn();
        if (string.IsNullOrWhiteSpace(apiToken) || address == null || string.IsNullOrWhiteSpace(address.Country) || string.IsNullOrWhiteSpace(address.Zip))
            return false;
        return _billing.ValidateTaxAddress(apiToken.Trim(), address) != null;
    }

    public bool VerifyStoredTaxJarSettings(int userId, TaxJarAddress address)
    {
        _security.CheckUserAccess(_db, userId);
        return VerifyTaxJarSettings(Policy(userId)[UserSettings.ECOMMERCE_POLICY_TAXJAR_ApiToken], address);
    }

    /// <summary>
    /// A billing address as the tax service corrects it; null where it refuses it. With taxes off there is nothing to
    /// check the address against, so it stands as given.
    /// </summary>
    public TaxJarAddress VerifyTaxJarAddress(int userId, TaxJarAddress address)
    {
        _security.CheckUserAccess(_db, userId);
        if (address == null)
            return null!;
        var policy = Policy(userId);
        if (!policy.GetBool(UserSettings.ECOMMERCE_POLICY_TAXJAR_Enabled))
            return address;
        var token = policy[UserSettings.ECOMMERCE_POLICY_TAXJAR_ApiToken];
        return string.IsNullOrWhiteSpace(token) ? null! : _billing.ValidateTaxAddress(token, address)!;
    }

    /// <summary>The tax categories a product can carry; none while taxes are off.</summary>
    public TaxJarCategory[] GetTaxJarCategories(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        var policy = Policy(userId);
        var token = policy[UserSettings.ECOMMERCE_POLICY_TAXJAR_ApiToken];
        if (!policy.GetBool(UserSettings.ECOMMERCE_POLICY_TAXJAR_Enabled) || string.IsNullOrWhiteSpace(token))
            return [];
        return _billing.TaxCategories(token) ?? [];
    }

    private UserSettings Policy(int userId) => UserSettingsStore.Load(_db, userId, UserSettings.ECOMMERCE_POLICY);

    /// <summary>The signed-in account; before sign-in, the administrator's store (the marketplace's own).</summary>
    private int CallerId() => _security.IsAuthenticated ? _security.EffectiveUserId : MigrationManager.AdministratorUserId;

    private void DemandSignedIn()
    {
        if (!_security.IsAuthenticated)
            throw new UnauthorizedAccessException("Sign in to check the store's settings.");
    }

    /// <summary>The gateway's two environments; anything but the sandbox is production.</summary>
    private static string Environment(string environment) =>
        string.Equals(environment?.Trim(), "SANDBOX", StringComparison.OrdinalIgnoreCase) ? "SANDBOX" : "PRODUCTION";
}
