/*
 * Edits the mail destinations of one email route, kept both as a list of host and port entries and
 * as the route's comma-joined Route string. On init, a route with a positive RouteId has its Route
 * string parsed into entries. Adding or deleting then changes the list, writes it back to
 * EmailRouteModel.Route and reloads the table. EmailRouteModel must be set before any of these
 * run.
 */
using Microsoft.AspNetCore.Components;

using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Dto.Shared.Mail;
using TalleRex.Core.WebPortal.Shared.Helpers;

using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Shared.EmailRoutes;

public partial class EmailRouteDestinations
{
	/// <summary>
	/// Used when a destination gives no port or one that does not parse as an integer.
	/// </summary>
	private const int DefaultDestinationPort = 25;
	private readonly EmailRoutesDestinationModel _newDestination = new();
	[Inject] private IJSRuntime JS { get; set; } 

	[Parameter] public int? UserId { get; set; }
	[Parameter] public int? RouteId { get; set; }
	[Parameter] public EmailRouteUi EmailRouteModel { get; set; }

	private List<EmailRoutesDestinationModel> _destinations = [];
	private SimpleTable<EmailRoutesDestinationModel> _tableRef;

	protected override async Task OnInitializedAsync()
	{
		await base.OnInitializedAsync();

		if (RouteId is > 0)
		{
			EditInitialization();
		}

		_newDestination.Port = DefaultDestinationPort;
	}

	private async Task<EmailRoutesDestinationModel[]> GetDestinations()
	{
		return await Task.FromResult(_destinations.ToArray());
	}

	private void EditInitialization()
	{
		if (EmailRouteModel.Route != null)
		{
			string[] routes = EmailRouteModel.Route.Split(',', StringSplitOptions.RemoveEmptyEntries);
			foreach (var route in routes)
			{
				var parts = route.Split(":");
				// Host is everything before the last colon and Port the text after it, so
				// "relay:587" gives relay and 587, while "relay:x" falls back to port 25.
				var destination = new EmailRoutesDestinationModel
				{
					Host = route.Contains(':') ? route[..route.LastIndexOf(':')] : route,
					Port = int.TryParse(parts.LastOrDefault(), System.Globalization.CultureInfo.InvariantCulture, out var parsedPort) ? parsedPort : DefaultDestinationPort
				};

				_destinations.Add(destination);
			}
		}
	}

	private async Task DeleteDestinationRoute(EmailRoutesDestinationModel deliveryRoute)
	{
		if (deliveryRoute is null)
		{
			return;
		}

		if (!await JsHelper.Confirm(JS, LocalizationHelper.LocalizeFormat<EmailRouteDestinations>(this, "ConfirmDelete", deliveryRoute.ToString()), "brilalin-trash"))
		{
			return;
		}

		// Builds a new list without every entry that has the same port and a host equal ignoring
		// case.
		_destinations = _destinations
			.Where(x => !string.Equals(x.Host, deliveryRoute.Host, StringComparison.OrdinalIgnoreCase) || x.Port != deliveryRoute.Port)
			.ToList();

		ApplyDestinationsToModel();
		await _tableRef.Reload(true);
	}

	private async Task HandleNewDestinationSubmit()
	{
		// A host and port already present, with hosts trimmed and compared ignoring case, is not
		// added again; the form is reset in both cases.
		if (!_destinations.Exists(x => string.Equals(x.Host?.Trim(), _newDestination.Host?.Trim(), StringComparison.InvariantCultureIgnoreCase) && x.Port == _newDestination.Port))
		{
			_destinations.Add(new EmailRoutesDestinationModel
			{
				Host = _newDestination.Host?.Trim(),
				Port = _newDestination.Port
			});

			ApplyDestinationsToModel();
			await _tableRef.Reload(true);
		}

		_newDestination.Host = string.Empty;
		_newDestination.Port = DefaultDestinationPort;
	}

	private void ApplyDestinationsToModel()
	{
		EmailRouteModel.Route = string.Join(",", _destinations.Select(x => x.ToString()));
	}
}
