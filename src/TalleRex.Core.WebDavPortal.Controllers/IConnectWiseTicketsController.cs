namespace TalleRex.Core.WebDavPortal.Controllers
{
    using TalleRex.Core.WebDavPortal.Dto.Appointments;
    using TalleRex.Core.WebDavPortal.Dto.ConnectWise;

    /// <summary>
    /// Actions of the WebDavPortal server's ConnectWiseTicketsController (the customer's own tickets), called by the client through its proxy.
    /// </summary>
    public interface IConnectWiseTicketsController
    {
        Task<bool> GetTicketsEnabled();

        Task<TicketUi[]> GetTickets();

        Task<PagedTicketsUi> GetTicketsPage(string filter, string search, int page, int pageSize);

        Task<TicketCountsUi> GetTicketCounts(string search);

        Task<UpcomingScheduleUi[]> GetUpcomingSchedule();

        Task<TicketUi> GetTicket(int id);

        Task<TicketMetadataUi> GetMetadata();

        Task<TicketUi> CreateTicket(CreateTicketRequestUi request);

        Task<TicketUi> AddComment(int id, AddCommentRequestUi request);

        Task<TicketUi> CloseTicket(int id);

        Task<TicketUi> RemoveSchedule(int id);

        Task<RescheduleLinkUi> GetRescheduleLink(int id);

        Task<TicketUi> Escalate(int id, EscalateRequestUi request);

        Task<TicketAttachmentInfoUi[]> GetAttachments(int id);

        Task<int> UploadAttachment(int id, TicketAttachmentRequestUi request);
    }
}
