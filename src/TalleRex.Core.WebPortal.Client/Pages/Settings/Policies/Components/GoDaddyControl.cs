/*
 * Renders a hand-built Blazor form for editing a GoDaddySettingsUi object and testing it against
 * the policies controller. Each input writes straight back into the Settings parameter through its
 * ValueChanged callback, so the parent's object holds every edit. Name servers are listed in a
 * SimpleTable whose Data delegate reads Settings.NameServers. Adding or removing an entry replaces
 * that array with a new one and then reloads the table through the reference captured during
 * rendering. Submitting the form calls TestSettings, which sends UserId and the current Settings
 * to TestGoDaddySettings and shows the outcome as a toast.
 */
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.TextInput;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormControls;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Components
{
    public partial class GoDaddyControl : ComponentBase
    {
        /// <summary>
        /// Accepts one to ten dot-terminated labels, then a final run of 2 to 15 letters. Each
        /// label is 1 to 63 letters, digits or hyphens and cannot start or end with a hyphen. For
        /// example "ns1.example.com" matches, while "localhost" (no dotted label), "-a.com" and
        /// "a.c0m" do not.
        /// </summary>
        [GeneratedRegex("^([a-zA-Z0-9]([a-zA-Z0-9\\-]{0,61}[a-zA-Z0-9])?\\.){1,10}[a-zA-Z]{2,15}$")]
        private static partial Regex GetValidDomainNameExpression();

        [Inject]
        protected IJSRuntime JS { get; set; } = null!;
        
        [Inject]
        protected IconsService Icons { get; set; } = null!;
        
        [Inject]
        protected ITalleRexPoliciesController PoliciesController { get; set; } = null!;
        
        [Parameter]
        public GoDaddySettingsUi Settings { get; set; } = null!;

        [Parameter]
        public int UserId { get; set; }

        /// <summary>
        /// Assigned by the reference capture on the table during rendering and null before the
        /// first render. The add and remove handlers dereference it with !, and both are reachable
        /// only from controls rendered inside or beside that table.
        /// </summary>
        private SimpleTable<string>? _nsTable;
        /// <summary>
        /// Holds the text typed into the action-bar input. The Add button's Disabled flag is
        /// recomputed from it on every render, and it is cleared after a successful add.
        /// </summary>
        private string _additionalNameServer = string.Empty;

        /// <summary>
        /// Labels a row by its position in the array: index 0 is primary, index 1 is secondary, and
        /// anything else, including a value not found (-1), is additional. Because IndexOf returns
        /// the first match, a later duplicate of the primary server is also titled primary.
        /// </summary>
        private string GetNameServerTitle(string nameserver)
        {
	        switch (Array.IndexOf(Settings.NameServers, nameserver))
	        {
				case 0: return LocalizationHelper.Localize<GoDaddyControl>(this, "Text_NS_Primary"); 
				case 1: return LocalizationHelper.Localize<GoDaddyControl>(this, "Text_NS_Secondary");
	        }

	        return LocalizationHelper.Localize<GoDaddyControl>(this, "Text_NS_Additional");
        }

        /// <summary>
        /// Only the first occurrence of the value is removed. The list is rebuilt and assigned back
        /// as a new array, and Reload(true) makes the table re-read it. Titles are index-based, so
        /// removing the primary entry promotes the former secondary to primary.
        /// </summary>
        private async Task ConfirmRemoveNameServer(string nameserver)
        {
	        var confirm = await JsHelper.Confirm(JS, LocalizationHelper.Localize<GoDaddyControl>(this, "Message_ConfirmRemoveNS"));
	        
			// A cancelled confirmation leaves Settings.NameServers and the table untouched.
			if (!confirm) return;

	        var newNSes = Settings.NameServers.ToList();
	        newNSes.Remove(nameserver);
	        Settings.NameServers = newNSes.ToArray();
	        await _nsTable!.Reload(true);
        }

        /// <summary>
        /// Validation runs again here even though the button is disabled for invalid input, so the
        /// handler does nothing for blank or malformed text. A value equal to an existing entry is
        /// still appended.
        /// </summary>
        private async Task AddNameServer()
        {
	        if (!CanAddAdditionalNameServer(_additionalNameServer)) return;
            
	        var newNSes = Settings.NameServers.ToList();
            newNSes.Add(_additionalNameServer);
            Settings.NameServers = newNSes.ToArray();
            _additionalNameServer = string.Empty;
            await _nsTable!.Reload(true);
        }

        /// <summary>
        /// Runs as the form's OnValidSubmit handler. The await using disposes the spinner when the
        /// try block is left. On success that happens after the success toast is raised, and on an
        /// exception it happens before either catch block runs.
        /// </summary>
        private async Task TestSettings()
        {
	        try
	        {
		        await using var spinner = await JsHelper.ShowSpinner(JS);
		        await PoliciesController.TestGoDaddySettings(UserId, Settings);
		        await JsHelper.ToastSuccess(JS, LocalizationHelper.Localize<GoDaddyControl>(this, "Message_TestSuccess"));
	        }
	        catch (ApiException apiEx)
	        {
		        // Only the first API error is used. Its short message is built together with the
		        // exception's RefId.
		        var firstError = apiEx.Errors.FirstOrDefault();
				var msg = firstError != null ? ErrorHelper.ApiErrorShortMessage(firstError, apiEx.RefId) : null;
				// With no errors, or a blank short message, just the generic failure text is
				// shown. Otherwise the short message is shown with the failure text as its
				// heading.
				if (string.IsNullOrWhiteSpace(msg)) 
			        await JsHelper.ToastWarning(JS, LocalizationHelper.Localize<GoDaddyControl>(this, "Message_TestFailed"));
		        else
			        await JsHelper.ToastWarning(JS, msg, LocalizationHelper.Localize<GoDaddyControl>(this, "Message_TestFailed")); 
            }
	        catch (Exception ex)
	        {
		        // Any exception that is not an ApiException is passed to ErrorHelper.ToastError
		        // with the same failure text.
		        await ErrorHelper.ToastError(JS, ex, LocalizationHelper.Localize<GoDaddyControl>(this, "Message_TestFailed"));
	        }
        }

        private static bool CanAddAdditionalNameServer(string nameServer)
        {
	        // The whitespace check runs before the regex. The regex is anchored and nothing is
	        // trimmed, so input with leading or trailing spaces fails to match.
	        return !string.IsNullOrWhiteSpace(nameServer) && GetValidDomainNameExpression().IsMatch(nameServer);
        }

        /// <summary>
        /// Sequence numbers are written as literals, so changes to the tree should keep them stable
        /// for Blazor's diffing.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
	        builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm>(0);
	        builder.AddComponentParameter(1, "Model", Settings);
	        builder.AddComponentParameter(2, "OnValidSubmit", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Forms.EditContext>(this, TestSettings));
	        // The EditContext argument is not used; every field binds directly to Settings.
	        builder.AddAttribute(3, "ChildContent", (RenderFragment<Microsoft.AspNetCore.Components.Forms.EditContext>)(context => form =>
	        {
		        form.OpenComponent<EditorWithLabelFor<string>>(4);
		        form.AddComponentParameter(5, "For", (Expression<Func<string>>)(() => Settings.ApiUrl));
		        form.AddAttribute(6, "ChildContent", (RenderFragment)(editor =>
		        {
			        editor.OpenComponent<TextInput<string>>(7);
			        editor.AddComponentParameter(8, "Value", Settings.ApiUrl);
			        editor.AddComponentParameter(9, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Settings.ApiUrl = value));
			        editor.CloseComponent();
		        }));
		        form.CloseComponent();

		        // The key and the secret each carry their own UseExisting flag, and each flag is
		        // written back to its matching Settings property.
		        form.OpenComponent<SecretInputFor>(11);
		        form.AddComponentParameter(12, "For", (Expression<Func<string>>)(() => Settings.ApiKey));
		        form.AddComponentParameter(13, "Value", Settings.ApiKey);
		        form.AddComponentParameter(14, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Settings.ApiKey = value));
		        form.AddComponentParameter(15, "UseExisting", Settings.UseExistingApiKey);
		        form.AddComponentParameter(16, "UseExistingChanged", EventCallback.Factory.Create<bool>(this, value => Settings.UseExistingApiKey = value));
		        form.CloseComponent();

		        form.OpenComponent<SecretInputFor>(18);
		        form.AddComponentParameter(19, "For", (Expression<Func<string>>)(() => Settings.ApiSecret));
		        form.AddComponentParameter(20, "Value", Settings.ApiSecret);
		        form.AddComponentParameter(21, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Settings.ApiSecret = value));
		        form.AddComponentParameter(22, "UseExisting", Settings.UseExistingApiSecret);
		        form.AddComponentParameter(23, "UseExistingChanged", EventCallback.Factory.Create<bool>(this, value => Settings.UseExistingApiSecret = value));
		        form.CloseComponent();

		        form.OpenComponent<SimpleTable<string>>(25);
		        form.AddComponentParameter(26, "Title", LocalizationHelper.Localize<GoDaddySettingsUi>("NameServers"));
		        // The delegate reads Settings.NameServers each time it is invoked, not when it is
		        // built. That is why replacing the array and then calling Reload shows the new
		        // list.
		        form.AddComponentParameter(27, "Data", new Func<Task<string[]>>(() => Task.FromResult(Settings.NameServers)));
		        form.AddComponentParameter(28, "ShowColumnVisibility", false);
		        form.AddComponentParameter(29, "ShowPager", false);
		        form.AddComponentParameter(30, "ShowPageSize", false);
		        form.AddComponentParameter(31, "ActionBarPosition", ActionBarPosition.Bottom);
		        // Label, text input and Add button sit in one input group below the table. The
		        // button is given Type Button, which differs from the Submit type used by the test
		        // button at the end of the form.
		        form.AddAttribute(32, "ActionsBar", (RenderFragment)(bar =>
		        {
			        bar.OpenElement(33, "div");
			        bar.AddAttribute(34, "class", "input-group");
			        bar.OpenElement(35, "span");
			        bar.AddAttribute(36, "class", "input-group-text");
			        bar.AddContent(37, LocalizationHelper.Localize<GoDaddyControl>(this, "Text_NS_Additional"));
			        bar.CloseElement();

			        bar.OpenComponent<TextInput<string>>(39);
			        bar.AddComponentParameter(40, "Immediate", true);
			        bar.AddComponentParameter(41, "Value", _additionalNameServer);
			        bar.AddComponentParameter(42, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _additionalNameServer = value));
			        bar.CloseComponent();

			        bar.OpenComponent<Button>(44);
			        bar.AddComponentParameter(45, "IconClass", Icons.Class(IconUi.Plus, IconSize.Small));
			        bar.AddComponentParameter(46, "Style", ButtonStyle.OutlineSecondary);
			        bar.AddComponentParameter(47, "Type", ButtonType.Button);
			        bar.AddComponentParameter(48, "OnClick", EventCallback.Factory.Create(this, AddNameServer));
			        // The Add button stays disabled until the typed text passes the same check
			        // AddNameServer applies.
			        bar.AddComponentParameter(49, "Disabled", !CanAddAdditionalNameServer(_additionalNameServer));
			        bar.AddAttribute(50, "ChildContent", (RenderFragment)(content =>
				        content.AddContent(51, LocalizationHelper.Localize<GoDaddyControl>(this, "Button_Add"))));
			        bar.CloseComponent();
			        bar.CloseElement();
		        }));
		        form.AddAttribute(52, "Columns", (RenderFragment)(columns =>
		        {
			        // Has no For expression; each cell gets its text from GetNameServerTitle,
			        // which works from the row's position.
			        columns.OpenComponent<SimpleColumn<string>>(53);
			        columns.AddComponentParameter(54, "Width", (string?)null);
			        columns.AddComponentParameter(55, "Sortable", false);
			        columns.AddComponentParameter(56, "Filterable", false);
			        columns.AddComponentParameter(57, "Title", LocalizationHelper.Localize<GoDaddyControl>(this, "Text_Column_NSType"));
			        columns.AddAttribute(57, "Template", (RenderFragment<string>)(ns => cell =>
				        cell.AddContent(58, GetNameServerTitle(ns))));
			        columns.CloseComponent();

			        columns.OpenComponent<SimpleColumn<string>>(60);
			        columns.AddComponentParameter(61, "Width", (string?)null);
			        // The identity expression makes the column show the name server string itself.
			        columns.AddComponentParameter(62, "For", (Expression<Func<string, object>>)(x => x));
			        columns.AddComponentParameter(63, "Sortable", false);
			        columns.AddComponentParameter(64, "Filterable", false);
			        columns.AddComponentParameter(64, "Title", LocalizationHelper.Localize<GoDaddyControl>(this, "Text_Column_NSDomain"));
			        columns.CloseComponent();

			        columns.OpenComponent<SimpleColumn<string>>(66);
			        columns.AddComponentParameter(67, "Width", (string?)null);
			        columns.AddComponentParameter(68, "Sortable", false);
			        columns.AddComponentParameter(69, "Filterable", false);
			        columns.AddComponentParameter(69, "Title", LocalizationHelper.Localize<GoDaddyControl>(this, "Text_Column_NSActions"));
			        columns.AddAttribute(70, "Template", (RenderFragment<string>)(ns => cell =>
			        {
				        cell.OpenComponent<IconButton>(71);
				        cell.AddComponentParameter(72, "Icon", (IconUi?)IconUi.Trash);
				        // The lambda captures this row's value, so the trash button removes that
				        // entry.
				        cell.AddComponentParameter(73, "OnClick", EventCallback.Factory.Create(this, () => ConfirmRemoveNameServer(ns)));
				        cell.AddComponentParameter(74, "Title", LocalizationHelper.Localize<GoDaddyControl>(this, "Button_Remove"));
				        cell.CloseComponent();
			        }));
			        columns.CloseComponent();
		        }));
		        form.AddComponentReferenceCapture(75, value => _nsTable = (SimpleTable<string>)value);
		        form.CloseComponent();

		        // Submitting through this button is what leads to TestSettings, via OnValidSubmit.
		        form.OpenComponent<Button>(77);
		        form.AddComponentParameter(78, "Type", ButtonType.Submit);
		        form.AddComponentParameter(79, "Style", ButtonStyle.Primary);
		        form.AddAttribute(80, "ChildContent", (RenderFragment)(content =>
			        content.AddContent(81, LocalizationHelper.Localize<GoDaddyControl>(this, "Button_TestSettings"))));
		        form.CloseComponent();
	        }));
	        builder.CloseComponent();
        }
    }
}
