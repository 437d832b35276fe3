using TalleRex.Base.BaseProxy.Base.Models;

namespace TalleRex.Core.Server.Client;

/// <summary>The autoLog option of the Microsoft 365 backup calls (.M365BackupPolicies): each call and its outcome go to the log.</summary>
public partial class MicrosoftOnlineServicesProxy
{
    protected Task<ApiResponse<TOut>> SendPostRequestAsync<TOut, TIn>(Uri uri, TIn data, bool autoLog)
    {
        return autoLog
            ? ServiceProxyCallOptions.Logged(uri, () => SendPostRequestAsync<TOut, TIn>(uri, data, useAuthorization: true))
            : SendPostRequestAsync<TOut, TIn>(uri, data, useAuthorization: true);
    }
}
