namespace TalleRex.Core.WebPortal.Controllers.Organizations.Microsoft365
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365;
    using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure;

    /// <summary>
    /// Actions of the WebPortal server's Microsoft365GroupsController, called by the client through its proxy.
    /// </summary>
    public interface IMicrosoft365GroupsController
    {
        Task DeleteMicrosoft365Group(int orgItemId, string groupId);

        Task UpdateMicrosoft365Group(int orgItemId, Microsoft365GroupUi model);

        Task CreateMicrosoft365Group(int orgItemId, Microsoft365GroupUi model);

        Task<Microsoft365GroupUi[]> GetMicrosoft365Groups(int orgItemId);

        Task<Microsoft365GroupUi> GetMicrosoft365Group(int orgItemId, string groupId);

        Task<O365ResourceGroupUi[]> GetO365OfferResourceGroups(string offerId);
    }
}
