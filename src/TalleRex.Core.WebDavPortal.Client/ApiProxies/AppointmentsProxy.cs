/*
 * Forwards each IAppointmentsController call as a JSON POST to an Appointments/ route, with the
 * invitation token or request object as the whole body. Each method comes in a pair.
 * ProxyBase.Cancellable finds the second form by taking the first form's parameter list and adding
 * CancellationToken? and TimeSpan?, so those trailing parameters must keep that type and order.
 * Both forms go through Post, which turns error statuses into exceptions.
 */
using Microsoft.AspNetCore.Components;

using TalleRex.Core.WebDavPortal.Controllers;
using TalleRex.Core.WebDavPortal.Dto.Appointments;

namespace TalleRex.Core.WebDavPortal.Client.ApiProxies;

public class AppointmentsProxy(
	IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
	: ProxyBase<IAppointmentsController>(httpClientFactory, navigationManager), IAppointmentsController
{
	/// <summary>
	/// The token string is serialized as a bare JSON string literal, not wrapped in an object, and
	/// Post throws when the reply is 204 or deserializes to null.
	/// </summary>
	public async Task<AppointmentInvitationUi> GetInvitation(string invitationToken)
	=> await this.Post<AppointmentInvitationUi>("Appointments/GetInvitation", invitationToken);

	public async Task<AppointmentInvitationUi> GetInvitation(string invitationToken, CancellationToken? cancellationToken, TimeSpan? timeout)
	=> await this.Post<AppointmentInvitationUi>("Appointments/GetInvitation", invitationToken, cancellationToken, timeout);

	public async Task<AppointmentCalendarUi> GetCalendar(string invitationToken)
	=> await this.Post<AppointmentCalendarUi>("Appointments/GetCalendar", invitationToken);

	public async Task<AppointmentCalendarUi> GetCalendar(string invitationToken, CancellationToken? cancellationToken, TimeSpan? timeout)
	=> await this.Post<AppointmentCalendarUi>("Appointments/GetCalendar", invitationToken, cancellationToken, timeout);

	/// <summary>
	/// The booking reply returns the updated invitation in the same shape as GetInvitation.
	/// </summary>
	public async Task<AppointmentInvitationUi> Book(AppointmentBookingRequestUi request)
	=> await this.Post<AppointmentInvitationUi>("Appointments/Book", request);

	public async Task<AppointmentInvitationUi> Book(AppointmentBookingRequestUi request, CancellationToken? cancellationToken, TimeSpan? timeout)
	=> await this.Post<AppointmentInvitationUi>("Appointments/Book", request, cancellationToken, timeout);

	/// <summary>
	/// With T as bool, a 204 reply returns false rather than throwing, because default(bool) is not
	/// null and so passes Post's null check.
	/// </summary>
	public async Task<bool> Escalate(AppointmentEscalationRequestUi request)
	=> await this.Post<bool>("Appointments/Escalate", request);

	public async Task<bool> Escalate(AppointmentEscalationRequestUi request, CancellationToken? cancellationToken, TimeSpan? timeout)
	=> await this.Post<bool>("Appointments/Escalate", request, cancellationToken, timeout);
}
