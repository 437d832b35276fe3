namespace TalleRex.Core.WebPortal.Controllers.Settings
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.Settings;

    /// <summary>
    /// Actions of the WebPortal server's AzureConsentApprovalsPublicController, called by the client through its proxy.
    /// </summary>
    public interface IAzureConsentApprovalsPublicController
    {
        Task<AzureConsentApprovalUi?> GetByLink(string linkCode);

        Task<string> DecideByLink(string linkCode, bool approve, string? comment);
    }
}
