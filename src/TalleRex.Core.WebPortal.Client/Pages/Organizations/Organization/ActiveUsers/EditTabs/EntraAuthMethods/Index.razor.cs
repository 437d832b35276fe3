/*
 * Renders, through hand-written render-tree code, a page that lists one user's Entra
 * authentication methods in a table and offers actions on them: adding a phone, email or temporary
 * access pass method in a modal dialog, deleting one method, deleting all methods ("re-register
 * MFA") and revoking MFA sessions. Every controller call is keyed by OrgItemId and AccountId,
 * which come from the query string. The table and the dialog are captured as component references
 * while rendering, and the action handlers use them afterwards. Each action confirms through
 * JavaScript, shows a spinner, calls the controller, shows a toast and, where the list changes,
 * reloads the table.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.EntraAuthMethods;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Localization;
using System.Linq;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.Tooltip;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TooltipComponent = TalleRex.Core.WebPortal.Components.FormControls.Tooltip.Tooltip;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.EditTabs.EntraAuthMethods
{
	/// <summary>
	/// Only authenticated users can open this routed page, and it renders inside MainLayout; its
	/// three ids are read from the query string.
	/// </summary>
	[Authorize]
	[Layout(typeof(MainLayout))]
	[Route("/organizations/organization/active-users/edit-tabs/entra-auth-methods")]
	public class Index : ComponentBase
	{
		/// <summary>
		/// A missing or non-numeric "orgItemId" leaves the default 0, which is then passed
		/// unchanged to every controller call.
		/// </summary>
		[Parameter]
		[SupplyParameterFromQuery(Name = "orgItemId")]
		public int OrgItemId { get; set; }

		[Parameter]
		[SupplyParameterFromQuery(Name = "packageId")]
		public int PackageId { get; set; }

		[Parameter]
		[SupplyParameterFromQuery(Name = "accountId")]
		public int AccountId { get; set; }

		/// <summary>
		/// Expression-bodied, so each read creates a new instance, and every render of the add
		/// dialog hands the editor a new model object.
		/// </summary>
		private static TemporaryAccessPassAuthMethodUi TemporaryAccessPassAuthMethodUi =>
			new TemporaryAccessPassAuthMethodUi();
		
		private static EmailAuthMethodUi EmailAuthMethodUi =>
			new EmailAuthMethodUi();
		
		private static PhoneAuthMethodUi PhoneAuthMethodUi =>
			new PhoneAuthMethodUi();
		
		/// <summary>
		/// Set by the reference capture in RenderPageContent, so it is null until the page has
		/// rendered once; the refresh, save, delete and re-register paths all call it.
		/// </summary>
		private SimpleTable<AuthMethodUi> _table;
		private ModalDialog _dialog;
		/// <summary>
		/// Null means no method is chosen yet, and the dialog then shows only the dropdown.
		/// </summary>
		private AuthMethodForAdd? _methodForAdd;

		[Inject]
		private IJSRuntime Js { get; set; }

		[Inject]
		private IEntraAuthMethodsController EntraAuthMethodsController { get; set; }

		[Inject]
		private IStringLocalizer<Index> L { get; set; }
		
		[Inject] private NavigationManager NavigationManager { get; set; }

		/// <summary>
		/// Nests the page content in ActiveUserLayout and then PageContainerExt; sequence numbers
		/// only need to be unique and stable within each fragment, so every fragment restarts at 0.
		/// </summary>
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.OpenComponent<ActiveUserLayout>(0);
			builder.AddComponentParameter(1, "CssClass", "table-view");
			builder.AddAttribute(2, "ChildContent", (RenderFragment)(layout =>
			{
				layout.OpenComponent<PageContainerExt>(0);
				layout.AddComponentParameter(1, "Control", Control.SpaceExchangeServer_EditUser);
				layout.AddAttribute(2, "ChildContent", (RenderFragment)RenderPageContent);
				layout.CloseComponent();
			}));
			builder.CloseComponent();
		}

		/// <summary>
		/// Sequence numbers jump by tens so that the tabs, table and dialog groups stay apart if a
		/// group gains attributes.
		/// </summary>
		private void RenderPageContent(RenderTreeBuilder builder)
		{
			builder.OpenComponent<UserTabs>(0);
			builder.AddComponentParameter(1, "AccountId", AccountId);
			builder.AddComponentParameter(2, "PackageId", PackageId);
			builder.AddComponentParameter(3, "OrgItemId", OrgItemId);
			builder.AddComponentParameter(4, "SelectedTabType", UserTabType.EntraAuthMethods);
			builder.CloseComponent();

			builder.OpenElement(10, "div");
			builder.AddAttribute(11, "class", "entra-auth-table");
			builder.OpenComponent<SimpleTable<AuthMethodUi>>(12);
			builder.AddComponentParameter(13, "ShowInPanel", false);
			builder.AddComponentParameter(14, "IconClass", IconsHelper.Class(Control.AzureGdap_DelegatedAdminRelationships.Icon));
			builder.AddComponentParameter(15, "Selectable", false);
			// The table gets a fetch function rather than rows, so each Reset or Reload can fetch
			// the list again from the controller.
			builder.AddComponentParameter(16, "Data", new Func<Task<AuthMethodUi[]>>(async () =>
				await EntraAuthMethodsController.GetUserAuthMethods(OrgItemId, AccountId)));
			builder.AddAttribute(17, "ActionsBar", (RenderFragment)RenderActionsBar);
			builder.AddAttribute(18, "Columns", (RenderFragment)RenderColumns);
			builder.AddComponentReferenceCapture(19, value => _table = (SimpleTable<AuthMethodUi>)value);
			builder.CloseComponent();
			builder.CloseElement();

			builder.OpenComponent<ModalDialog>(20);
			// The dialog's own OK and Cancel buttons are turned off; the editor rendered inside
			// receives the dialog reference through its ModalDialog parameter.
			builder.AddComponentParameter(21, "Title", (string)L["Create authentication method"]);
			builder.AddComponentParameter(22, "ShowMessageBox", false);
			builder.AddComponentParameter(23, "Width", "800px");
			builder.AddComponentParameter(24, "ShowOkButton", false);
			builder.AddComponentParameter(25, "ShowCancelButton", false);
			builder.AddComponentParameter(26, "Scrollable", false);
			builder.AddAttribute(27, "ChildContent", (RenderFragment)RenderAddDialogContent);
			builder.AddComponentReferenceCapture(28, value => _dialog = (ModalDialog)value);
			builder.CloseComponent();
		}

		private void RenderActionsBar(RenderTreeBuilder builder)
		{
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "entra-auth-actions");
			builder.OpenComponent<EntraAuthActions>(2);
			// EventCallbacks created with this as receiver make the page re-render once each
			// handler's task completes.
			builder.AddComponentParameter(3, "OnAddAuthMethod", EventCallback.Factory.Create(this, AddAuthMethod));
			builder.AddComponentParameter(4, "OnReregisterMfa", EventCallback.Factory.Create(this, ReregisterMfaAuthentication));
			builder.AddComponentParameter(5, "OnRevokeMfa", EventCallback.Factory.Create(this, RevokeMfaAuthentication));
			builder.AddComponentParameter(6, "OnRefresh", EventCallback.Factory.Create(this, async () => await _table.Reset()));
			builder.CloseComponent();
			builder.CloseElement();
		}

		private void RenderColumns(RenderTreeBuilder builder)
		{
			builder.OpenComponent<SimpleColumn<AuthMethodUi>>(0);
			// The raw AuthMethodType value drives searching and sorting, while the cell shows its
			// localized text.
			builder.AddComponentParameter(1, "For", (Expression<Func<AuthMethodUi, object>>)(x => x.AuthMethodType));
			builder.AddComponentParameter(2, "Searchable", true);
			builder.AddComponentParameter(3, "Sortable", true);
			builder.AddAttribute(4, "ChildContent", (RenderFragment<AuthMethodUi>)(context => cell =>
			{
				cell.OpenElement(0, "span");
				cell.AddContent(1, LocalizationHelper.Localize(context.AuthMethodType));
				cell.CloseElement();
			}));
			builder.CloseComponent();

			builder.OpenComponent<SimpleColumn<AuthMethodUi>>(10);
			builder.AddComponentParameter(11, "Class", " text-nowrap");
			builder.AddComponentParameter(12, "Width", (int?)300);
			// The serialized object is the search target, but the cell shows a type-specific
			// component picked by RenderAuthMethodDetails.
			builder.AddComponentParameter(13, "For", (Expression<Func<AuthMethodUi, object>>)(x => x.SerializedObject));
			builder.AddComponentParameter(14, "Searchable", true);
			builder.AddAttribute(15, "ChildContent", (RenderFragment<AuthMethodUi>)(context => cell => RenderAuthMethodDetails(cell, context)));
			builder.CloseComponent();

			builder.OpenComponent<SimpleColumn<AuthMethodUi>>(20);
			builder.AddComponentParameter(21, "Class", "text-right");
			builder.AddComponentParameter(22, "Width", (int?)200);
			builder.AddAttribute(23, "ChildContent", (RenderFragment<AuthMethodUi>)(context => cell =>
			{
				cell.OpenComponent<TooltipComponent>(0);
				cell.AddComponentParameter(1, "Title", (string)L["DeleteAuthMethod"]);
				cell.AddComponentParameter(2, "Placement", TooltipPlacement.Top);
				cell.AddAttribute(3, "ChildContent", (RenderFragment)(tooltip =>
				{
					tooltip.OpenElement(0, "i");
					tooltip.AddAttribute(1, "class", "fas fa-trash-alt fa-fw mr-1 cursor-pointer");
					// The lambda captures this row's context, so the click deletes exactly the
					// method shown in that row.
					tooltip.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteAuthMethod(context)));
					tooltip.CloseElement();
				}));
				cell.CloseComponent();
			}));
			builder.CloseComponent();
		}

		/// <summary>
		/// Picks a display component from the runtime type of OriginAuthMethod. Each branch uses
		/// its own sequence number so that the diff never treats components of different types as
		/// the same node. A null OriginAuthMethod matches no type pattern and falls to the default,
		/// as does any other type. For example, an EmailAuthMethodUi renders EmailAuthMethod under
		/// region 4, while an unknown type renders its SerializedObject as plain text.
		/// </summary>
		private static void RenderAuthMethodDetails(RenderTreeBuilder builder, AuthMethodUi method)
		{
			switch (method.OriginAuthMethod)
			{
				case PhoneAuthMethodUi phoneMethod:
					RenderModelComponent<PhoneAuthMethod>(builder, 0, phoneMethod);
					break;
				case SoftwareOathAuthMethodUi softwareOathMethod:
					RenderModelComponent<SoftwareOathAuthMethod>(builder, 1, softwareOathMethod);
					break;
				case WindowsHelloForBusinessAuthMethodUi windowsHelloMethod:
					RenderModelComponent<WindowsHelloAuthMethod>(builder, 2, windowsHelloMethod);
					break;
				case Fido2AuthMethodUi fidoMethod:
					RenderModelComponent<Fido2AuthMethod>(builder, 3, fidoMethod);
					break;
				case EmailAuthMethodUi emailMethod:
					RenderModelComponent<EmailAuthMethod>(builder, 4, emailMethod);
					break;
				case TemporaryAccessPassAuthMethodUi tempMethod:
					RenderModelComponent<TempAccessPassAuthMethod>(builder, 5, tempMethod);
					break;
				case MicrosoftAuthenticatorAuthMethodUi microsoftMethod:
					RenderModelComponent<MicrosoftAuthenticatorAuthMethod>(builder, 6, microsoftMethod);
					break;
				default:
					builder.OpenElement(7, "span");
					builder.AddContent(8, method.SerializedObject);
					builder.CloseElement();
					break;
			}
		}

		/// <summary>
		/// The region gives the child its own sequence space, so the inner numbers can restart at 0
		/// for every component type.
		/// </summary>
		private static void RenderModelComponent<TComponent>(RenderTreeBuilder builder, int sequence, object model)
			where TComponent : Microsoft.AspNetCore.Components.IComponent
		{
			builder.OpenRegion(sequence);
			builder.OpenComponent<TComponent>(0);
			builder.AddComponentParameter(1, "Model", model);
			builder.CloseComponent();
			builder.CloseRegion();
		}

		/// <summary>
		/// Choosing a value in the dropdown sets _methodForAdd through ValueChanged; the re-render
		/// that follows then adds the matching editor below the dropdown.
		/// </summary>
		private void RenderAddDialogContent(RenderTreeBuilder builder)
		{
			builder.OpenComponent<EditorWithLabel>(0);
			builder.AddComponentParameter(1, "Label", (string)L["Select authentication method"]);
			builder.AddAttribute(2, "ChildContent", (RenderFragment)(editor =>
			{
				editor.OpenElement(0, "div");
				editor.AddAttribute(1, "class", "w-100");
				editor.OpenComponent<DropdownEnum<AuthMethodForAdd>>(2);
				editor.AddComponentParameter(3, "Value", _methodForAdd);
				editor.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<AuthMethodForAdd?>(this, value => _methodForAdd = value));
				editor.CloseComponent();
				editor.CloseElement();
			}));
			builder.CloseComponent();

			// Only these three method kinds can be added here; for any other value, only the
			// dropdown is shown.
			if (_methodForAdd == AuthMethodForAdd.Phone)
			{
				RenderAddForm<PhoneAuthMethodEdit>(builder, 10, PhoneAuthMethodUi);
			}

			if (_methodForAdd == AuthMethodForAdd.Email)
			{
				RenderAddForm<EmailAuthMethodEdit>(builder, 11, EmailAuthMethodUi);
			}

			if (_methodForAdd == AuthMethodForAdd.TemporaryAccessPass)
			{
				RenderAddForm<TempAccessPassAuthMethodEdit>(builder, 12, TemporaryAccessPassAuthMethodUi);
			}
		}

		/// <summary>
		/// Passes the editor the ids it needs for its own controller call, the model and the
		/// dialog, plus an OnSave callback that reloads the table.
		/// </summary>
		private void RenderAddForm<TEditor>(RenderTreeBuilder builder, int sequence, object model)
			where TEditor : Microsoft.AspNetCore.Components.IComponent
		{
			builder.OpenRegion(sequence);
			builder.OpenComponent<TEditor>(0);
			builder.AddComponentParameter(1, "OrgItemId", OrgItemId);
			builder.AddComponentParameter(2, "AccountId", AccountId);
			builder.AddComponentParameter(3, "Model", model);
			builder.AddComponentParameter(4, "ModalDialog", _dialog);
			builder.AddComponentParameter(5, "OnSave", EventCallback.Factory.Create(this, async () => await _table.Reload()));
			builder.CloseComponent();
			builder.CloseRegion();
		}

		private void ExitToActiveUsers()
		{
			var url = UrlInfo.BuildUrl(Control.SpaceExchangeServer_Users, null, PackageId, OrgItemId);
			NavigationManager.NavigateTo(url);
		}

		private async Task AddAuthMethod()
		{
			await _dialog.OpenDialog();
		}
		
		/// <summary>
		/// Returns early if the user declines. The table is reloaded only after a successful
		/// delete; any exception is shown as an error toast instead. The spinner is disposed
		/// however the try block ends, and the null check covers a helper that returns no spinner.
		/// </summary>
		private async Task DeleteAuthMethod(AuthMethodUi context)
		{
			if (!await JsHelper.Confirm(Js, L["Are you sure you want to delete this auth method?"]))
			{
				return;
			}
			
			var spinner = await JsHelper.ShowSpinner(Js, L["Deleting auth method..."]);
			try
			{
				await DeleteAuthMethodInternal(context);
				
				await JsHelper.ToastSuccess(Js, L["Auth method has been deleted successfully"]);

				await _table.Reload();
			}
			catch (Exception ex)
			{
				await ErrorHelper.ToastError(Js, ex);
			}
			finally
			{
				if (spinner is not null)
				{
					await spinner.DisposeAsync();
				}
			}
		}
		
		/// <summary>
		/// Sends the delete to the controller method that matches the runtime type of
		/// OriginAuthMethod. A null Id is sent as an empty string. A type that matches no case, or
		/// a null origin, causes no call and no error, so callers treat it as deleted.
		/// </summary>
		private async Task DeleteAuthMethodInternal(AuthMethodUi method)
		{
			switch (method.OriginAuthMethod)
			{
				case PhoneAuthMethodUi phoneMethod:
					await EntraAuthMethodsController.DeletePhoneAuthMethod(OrgItemId, AccountId, phoneMethod.Id ?? "");
					break;
				case EmailAuthMethodUi emailMethod:
					await EntraAuthMethodsController.DeleteEmailAuthMethod(OrgItemId, AccountId, emailMethod.Id ?? "");
					break;
				case TemporaryAccessPassAuthMethodUi tempMethod:
					await EntraAuthMethodsController.DeleteTemporaryAccessPassAuthMethod(OrgItemId, AccountId, tempMethod.Id ?? "");
					break;
				case Fido2AuthMethodUi fidoMethod:
					await EntraAuthMethodsController.DeleteFido2AuthMethod(OrgItemId, AccountId, fidoMethod.Id ?? "");
					break;
				case MicrosoftAuthenticatorAuthMethodUi microsoftMethod:
					await EntraAuthMethodsController.DeleteMicrosoftAuthenticatorMethod(OrgItemId, AccountId, microsoftMethod.Id ?? "");
					break;
				case SoftwareOathAuthMethodUi softwareOathMethod:
					await EntraAuthMethodsController.DeleteSoftwareOathMethod(OrgItemId, AccountId, softwareOathMethod.Id ?? "");
					break;
				case WindowsHelloForBusinessAuthMethodUi windowsHelloMethod:
					await EntraAuthMethodsController.DeleteWindowsHelloForBusinessMethod(OrgItemId, AccountId, windowsHelloMethod.Id ?? "");
					break;
			}
		}
		
		/// <summary>
		/// Fetches the current list from the controller instead of using the table's rows. The
		/// first pass tries every method, ignores failures and removes each success from
		/// remainedMethods. The second pass retries only the failures without a catch, so the first
		/// repeated failure stops the loop and ends in the error toast, and the success toast and
		/// table reload are skipped. Example: with A, B and C where B fails once, the first pass
		/// leaves [B] and the second pass deletes B.
		/// </summary>
		private async Task ReregisterMfaAuthentication()
		{
			if (!await JsHelper.Confirm(Js, L["Are you sure you want to Re-register MFA?"]))
			{
				return;
			}
			
			var spinner = await JsHelper.ShowSpinner(Js, L["Re-registering..."]);
			try
			{
				var currentAuthMethods = await EntraAuthMethodsController.GetUserAuthMethods(OrgItemId, AccountId);
				var remainedMethods = currentAuthMethods.ToList();

				foreach (var method in currentAuthMethods)
				{
					try
					{
						await DeleteAuthMethodInternal(method);
						remainedMethods.Remove(method);
					}
					catch (Exception)
					{
						// Continue with deleting other auth methods
					}
				}
				
				// Any exception thrown here goes to the outer catch, so methods later in the list
				// are not retried.
				foreach (var remainedMethod in remainedMethods)
				{
					await DeleteAuthMethodInternal(remainedMethod);
				}

				await JsHelper.ToastSuccess(Js, L["Re-registering MFA was made successfully. All MFA methods were removed."]);
				await _table.Reload();
			}
			catch (Exception ex)
			{
				await ErrorHelper.ToastError(Js, ex);
			}
			finally
			{
				if (spinner is not null)
				{
					await spinner.DisposeAsync();
				}
			}
		}

		/// <summary>
		/// Makes a single controller call, and the table is not reloaded because revoking sessions
		/// does not change the list of methods.
		/// </summary>
		private async Task RevokeMfaAuthentication()
		{
			if (!await JsHelper.Confirm(Js, L["Are you sure you want to Revoke MFA sessions?"]))
			{
				return;
			}
			
			var spinner = await JsHelper.ShowSpinner(Js, L["Revoking..."]);
			try
			{
				await EntraAuthMethodsController.RevokeMfaSessions(OrgItemId, AccountId);

				await JsHelper.ToastSuccess(Js, L["Revoking MFA sessions was made successfully"]);
			}
			catch (Exception ex)
			{
				await ErrorHelper.ToastError(Js, ex);
			}
			finally
			{
				if (spinner is not null)
				{
					await spinner.DisposeAsync();
				}
			}
		}
	}
}
