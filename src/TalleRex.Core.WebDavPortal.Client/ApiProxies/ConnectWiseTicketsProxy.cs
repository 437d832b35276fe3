using TalleRex.Core.WebDavPortal.Controllers;
using TalleRex.Core.WebDavPortal.Dto.Appointments;
using TalleRex.Core.WebDavPortal.Dto.ConnectWise;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebDavPortal.Client.ApiProxies;

/// <summary>
/// Client-side proxy for ConnectWise tickets API.
/// </summary>
public class ConnectWiseTicketsProxy : ProxyBase<IConnectWiseTicketsController>, IConnectWiseTicketsController
{
	/// <summary>
	/// Initializes an instance of the <see cref="ConnectWiseTicketsProxy"/> class.
	/// </summary>
	public ConnectWiseTicketsProxy(
		IHttpClientFactory httpClientFactory,
		NavigationManager navigationManager)
		: base(httpClientFactory, navigationManager)
	{}

	/// <inheritdoc />
	public async Task<bool> GetTicketsEnabled()
		=> await this.Post<bool>("ConnectWiseTickets/GetTicketsEnabled", new { }, default, default);

	/// <inheritdoc />
	public async Task<bool> GetTicketsEnabled(CancellationToken? cancellationToken, TimeSpan? timeout)
		=> await this.Post<bool>("ConnectWiseTickets/GetTicketsEnabled", new { }, cancellationToken, timeout);

	/// <inheritdoc />
	public async Task<TicketUi[]> GetTickets()
		=> await this.Post<TicketUi[]>("ConnectWiseTickets/GetTickets", new { }, default, default);

	/// <inheritdoc />
	public async Task<TicketUi[]> GetTickets(CancellationToken? cancellationToken, TimeSpan? timeout)
		=> await this.Post<TicketUi[]>("ConnectWiseTickets/GetTickets", new { }, cancellationToken, timeout);

	/// <inheritdoc />
	public async Task<PagedTicketsUi> GetTicketsPage(string filter, string search, int page, int pageSize)
		=> await this.Post<PagedTicketsUi>("ConnectWiseTickets/GetTicketsPage", new { filter, search, page, pageSize }, default, default);

	/// <inheritdoc />
	public async Task<PagedTicketsUi> GetTicketsPage(string filter, string search, int page, int pageSize, CancellationToken? cancellationToken, TimeSpan? timeout)
		=> await this.Post<PagedTicketsUi>("ConnectWiseTickets/GetTicketsPage", new { filter, search, page, pageSize }, cancellationToken, timeout);

	/// <inheritdoc />
	public async Task<TicketCountsUi> GetTicketCounts(string search)
		=> await this.Post<TicketCountsUi>("ConnectWiseTickets/GetTicketCounts", search, default, default);

	/// <inheritdoc />
	public async Task<TicketCountsUi> GetTicketCounts(string search, CancellationToken? cancellationToken, TimeSpan? timeout)
		=> await this.Post<TicketCountsUi>("ConnectWiseTickets/GetTicketCounts", search, cancellationToken, timeout);

	/// <inheritdoc />
	public async Task<UpcomingScheduleUi[]> GetUpcomingSchedule()
		=> await this.Post<UpcomingScheduleUi[]>("ConnectWiseTickets/GetUpcomingSchedule", new {}, default, default);

	/// <inheritdoc />
	public async Task<UpcomingScheduleUi[]> GetUpcomingSchedule(CancellationToken? cancellationToken, TimeSpan? timeout)
		=> await this.Post<UpcomingScheduleUi[]>("ConnectWiseTickets/GetUpcomingSchedule", new {}, cancellationToken, timeout);

	/// <inheritdoc />
	public async Task<TicketUi> GetTicket(int id)
		=> await this.Post<TicketUi>("ConnectWiseTickets/GetTicket", id, default, default);

	/// <inheritdoc />
	public async Task<TicketUi> GetTicket(int id, CancellationToken? cancellationToken, TimeSpan? timeout)
		=> await this.Post<TicketUi>("ConnectWiseTickets/GetTicket", id, cancellationToken, timeout);

	/// <inheritdoc />
	public async Task<TicketMetadataUi> GetMetadata()
		=> await this.Post<TicketMetadataUi>("ConnectWiseTickets/GetMetadata", new {}, default, default);

	/// <inheritdoc />
	public async Task<TicketMetadataUi> GetMetadata(CancellationToken? cancellationToken, TimeSpan? timeout)
		=> await this.Post<TicketMetadataUi>("ConnectWiseTickets/GetMetadata", new {}, cancellationToken, timeout);

	/// <inheritdoc />
	public async Task<TicketUi> CreateTicket(CreateTicketRequestUi request)
		=> await this.Post<TicketUi>("ConnectWiseTickets/CreateTicket", request, default, default);

	/// <inheritdoc />
	public async Task<TicketUi> CreateTicket(CreateTicketRequestUi request, CancellationToken? cancellationToken, TimeSpan? timeout)
		=> await this.Post<TicketUi>("ConnectWiseTickets/CreateTicket", request, cancellationToken, timeout);

	/// <inheritdoc />
	public async Task<TicketUi> AddComment(int id, AddCommentRequestUi request)
		=> await this.Post<TicketUi>("ConnectWiseTickets/AddComment", new { id, request }, default, default);

	/// <inheritdoc />
	public async Task<TicketUi> AddComment(int id, AddCommentRequestUi request, CancellationToken? cancellationToken, TimeSpan? timeout)
		=> await this.Post<TicketUi>("ConnectWiseTickets/AddComment", new { id, request }, cancellationToken, timeout);

	/// <inheritdoc />
	public async Task<TicketUi> CloseTicket(int id)
		=> await this.Post<TicketUi>("ConnectWiseTickets/CloseTicket", id, default, default);

	/// <inheritdoc />
	public async Task<TicketUi> CloseTicket(int id, CancellationToken? cancellationToken, TimeSpan? timeout)
		=> await this.Post<TicketUi>("ConnectWiseTickets/CloseTicket", id, cancellationToken, timeout);

	/// <inheritdoc />
	public async Task<TicketUi> RemoveSchedule(int id)
		=> await this.Post<TicketUi>("ConnectWiseTickets/RemoveSchedule", id, default, default);

	/// <inheritdoc />
	public async Task<TicketUi> RemoveSchedule(int id, CancellationToken? cancellationToken, TimeSpan? timeout)
		=> await this.Post<TicketUi>("ConnectWiseTickets/RemoveSchedule", id, cancellationToken, timeout);

	/// <inheritdoc />
	public async Task<RescheduleLinkUi> GetRescheduleLink(int id)
		=> await this.Post<RescheduleLinkUi>("ConnectWiseTickets/GetRescheduleLink", id, default, default);

	/// <inheritdoc />
	public async Task<RescheduleLinkUi> GetRescheduleLink(int id, CancellationToken? cancellationToken, TimeSpan? timeout)
		=> await this.Post<RescheduleLinkUi>("ConnectWiseTickets/GetRescheduleLink", id, cancellationToken, timeout);

	/// <inheritdoc />
	public async Task<TicketUi> Escalate(int id, EscalateRequestUi request)
		=> await this.Post<TicketUi>("ConnectWiseTickets/Escalate", new { id, request }, default, default);

	/// <inheritdoc />
	public async Task<TicketUi> Escalate(int id, EscalateRequestUi request, CancellationToken? cancellationToken, TimeSpan? timeout)
		=> await this.Post<TicketUi>("ConnectWiseTickets/Escalate", new { id, request }, cancellationToken, timeout);

	/// <inheritdoc />
	public async Task<TicketAttachmentInfoUi[]> GetAttachments(int id)
		=> await this.Post<TicketAttachmentInfoUi[]>("ConnectWiseTickets/GetAttachments", id, default, default);

	/// <inheritdoc />
	public async Task<TicketAttachmentInfoUi[]> GetAttachments(int id, CancellationToken? cancellationToken, TimeSpan? timeout)
		=> await this.Post<TicketAttachmentInfoUi[]>("ConnectWiseTickets/GetAttachments", id, cancellationToken, timeout);

	/// <inheritdoc />
	public async Task<int> UploadAttachment(int id, TicketAttachmentRequestUi request)
		=> await this.Post<int>("ConnectWiseTickets/UploadAttachment", new { id, request }, default, default);

	/// <inheritdoc />
	public async Task<int> UploadAttachment(int id, TicketAttachmentRequestUi request, CancellationToken? cancellationToken, TimeSpan? timeout)
		=> await this.Post<int>("ConnectWiseTickets/UploadAttachment", new { id, request }, cancellationToken, timeout);
}
