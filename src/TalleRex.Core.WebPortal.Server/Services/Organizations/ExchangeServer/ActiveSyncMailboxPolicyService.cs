/*
 * Reads and updates the ActiveSync mailbox policy of an organization item through the Exchange
 * Server proxy. Reading converts the proxy result to the UI model. Updating sends each model field
 * as its own argument, with optional numeric limits flattened to plain integers, and then checks
 * the call's result.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;

namespace TalleRex.Core.WebPortal.Server.Services.Organizations.ExchangeServer;

public class ActiveSyncMailboxPolicyService : IScopedService
{
    private readonly IProxyProvider _proxyProvider;

    public ActiveSyncMailboxPolicyService(IProxyProvider proxyProvider)
    {
        _proxyProvider = proxyProvider;
    }

    public async Task<ActiveSyncMailboxPolicyUi> GetActiveSyncPolicy(int orgItemId)
    {
        var policy = await _proxyProvider.ExchangeServer.GetActiveSyncPolicyAsync(orgItemId);

        return policy.ToActiveSyncMailboxPolicyUi();
    }

    public async Task UpdateActiveSyncPolicy(int orgItemId, ActiveSyncMailboxPolicyUi model)
    {
        // Each nullable numeric limit that is left empty is sent as -1. For example, a null
        // MaxAttachmentSizeKB goes out as -1, while a value of 1024 is sent unchanged.
        var result = await _proxyProvider.ExchangeServer.SetActiveSyncPolicyAsync(
            orgItemId,
            model.AllowNonProvisionableDevices,
            model.AttachmentsEnabled,
            model.MaxAttachmentSizeKB ?? -1,
            model.UncAccessEnabled,
            model.WssAccessEnabled,
            model.DevicePasswordEnabled,
            model.AlphanumericPasswordRequired,
            model.PasswordRecoveryEnabled,
            model.DeviceEncryptionEnabled,
            model.AllowSimplePassword,
            model.MaxPasswordFailedAttempts ?? -1,
            model.MinPasswordLength ?? -1,
            model.InactivityLockMin ?? -1,
            model.PasswordExpirationDays ?? -1,
            model.PasswordHistory,
            model.RefreshInterval ?? -1);

        // The update returns nothing to the caller. Its result is only passed to
        // ApiExceptionHelper, so an error that the result reports reaches the caller as an
        // exception.
        ApiExceptionHelper.ThrowApiExceptionIfError(result);
    }
}
