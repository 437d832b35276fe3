/*
 * Declares an empty _Imports class in the ticket-creation pages namespace, preceded by using
 * directives for JSON, local storage, localization, authorization, JS interop, NodaTime and the
 * portal's DTO, controller, helper, layout and component namespaces.
 */
using System.Text.Json;
using Blazored.LocalStorage;
using TalleRex.Core.WebDavPortal.Client.Composable;
using TalleRex.Core.WebDavPortal.Client.Helpers;
using TalleRex.Core.WebDavPortal.Client.Shared;
using TalleRex.Core.WebDavPortal.Client.Shared.Auth;
using TalleRex.Core.WebDavPortal.Client.Shared.Components;
using TalleRex.Core.WebDavPortal.Client.Shared.Layout;
using TalleRex.Core.WebDavPortal.Dto._Base;
using TalleRex.Core.WebDavPortal.Dto.ConnectWise;
using TalleRex.Core.WebDavPortal.Shared.Constants;
using TalleRex.Core.WebDavPortal.Shared.Resources;
using TalleRex.Core.WebDavPortal.Shared.Helpers;
using TalleRex.Core.WebDavPortal.Shared.Models;
using TalleRex.Core.WebDavPortal.Client;
using TalleRex.Core.WebDavPortal.Client.Pages.Tickets.Common;
using TalleRex.Core.WebDavPortal.Client.Pages.Tickets.Detail;
using TalleRex.Core.WebDavPortal.Client.Pages.Tickets.Details;
using TalleRex.Core.WebDavPortal.Client.Shared.Pages;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.JSInterop;
using BlazorComponentBus;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.AutoComplete;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Modals.Base;
using TalleRex.Core.WebPortal.Components.Modals.Base.Models;
using TalleRex.Core.WebPortal.Components.Modals.Handler;
using TalleRex.Core.WebPortal.Components.Modals.MessageModal;
using TalleRex.Core.WebPortal.Components.Helpers;

using TalleRex.Core.WebDavPortal.Controllers;
using TalleRex.Core.WebDavPortal.Dto.ConnectWise.Create;
using TalleRex.Core.WebDavPortal.Client.Shared.Helpers;
using Microsoft.AspNetCore.Components.Forms;
using TalleRex.Core.WebDavPortal.Dto.Universals;
using NodaTime;
using NodaTime.Extensions;
namespace TalleRex.Core.WebDavPortal.Client.Pages.Tickets.Create;

/// <summary>
/// The class has no fields or state, and its only member is a protected parameterless Execute
/// method.
/// </summary>
public class _Imports
{
	/// <summary>
	/// The body is empty, so calling Execute has no effect.
	/// </summary>
	protected void Execute()
	{
	}
}
