namespace TalleRex.Core.WebPortal.Controllers.Account
{
    using System;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.Shared.Mail;
    using TalleRex.Core.WebPortal.Dto.Users;

    /// <summary>
    /// Actions of the WebPortal server's EmailRoutesController, called by the client through its proxy.
    /// </summary>
    public interface IEmailRoutesController
    {
        Task<EmailRouteUi[]> GetEmailRoutes(int? userId);

        Task<EmailRouteUi> GetEmailRoute(int routeId);

        Task DeleteEmailRoute(int routeId);

        Task<int> SaveEmailRoute(EmailRouteUi emailRouteUi);

        Task<string[]> GetEmailSecurityMxHosts(int packageId);

        Task<InboudMailConnectorUI[]> GetEmailConnectors(int orgItemId, int emailRouteId);

        Task<InboudMailConnectorUI> GetEmailConnector(int orgItemId, string identity);

        Task RemoveEmailConnector(int orgItemId, int emailRouteId, string identity);

        Task CreateEmailConnector(int orgItemId, int emailRouteId, NewMailConnectorUI connector);

        Task UpdateEmailConnector(int orgItemId, int emailRouteId, NewMailConnectorUI connector);

        Task UpdateEnhancedFiltersConnector(int orgItemId, int emailRouteId, EnhancedFiltersConnectorUI connector);

        Task SetEnabledEmailConnector(int orgItemId, string identity, bool enabled);

        Task AttachToEmailRoute(int emailRouteId, string identity);

        Task DeattachToEmailRoute(int emailRouteId, string identity);
    }
}
