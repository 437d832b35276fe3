namespace TalleRex.Core.WebPortal.Controllers.Account
{
    using System.Threading;

    using TalleRex.Core.WebPortal.Dto.Telrivan;

    /// <summary>
    /// Actions of the WebPortal server's TelrivanSettingsController, called by the client through its proxy.
    /// </summary>
    public interface ITelrivanSettingsController
    {
        Task<TelrivanUi> GetTelrivanSettings(int userId, int packageId);

        Task UpdateTelrivanSettings(int userId, int packageId, TelrivanUi telrivan);

        Task<bool> IsBotPolicyEnabled(int userId);

        Task<bool> IsAzureTicketSearchConfigured();
    }
}
