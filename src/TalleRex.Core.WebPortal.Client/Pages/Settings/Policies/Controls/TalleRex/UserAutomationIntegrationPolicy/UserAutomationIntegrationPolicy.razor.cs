/*
 * Loads one user's automation integration policy plus a connector client for each of the Power
 * Automate and Zapier providers, renders them as collapsible panels built directly on a
 * RenderTreeBuilder, and saves them when the form submits. Initialization fetches an edit-access
 * flag first; that flag decides both whether the connector panels render and whether submit saves
 * the clients. A connector's secret is entered through a password field that appears only when no
 * secret is stored yet or when its per-provider replace flag is on; after a save the typed secret
 * is cleared and the client is marked as having one. Each redirect URI table reads straight from
 * its client's list, and the add modal and the delete links change that list in place and then
 * reload the table through captured component references.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web.Virtualization;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using System.Net.Http.Json;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.Components;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.TalleRex.UserAutomationIntegrationPolicy.Components;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.TextInput;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.AutomationIntegration;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.AutomationIntegration;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System;
using System.Threading.Tasks;
using System.Net.Http;
using System.Linq;
using System.Linq.Expressions;
using System.Collections.Generic;
using System.Text.Json;
using Newtonsoft.Json;
using System.Text.Encodings.Web;
using System.ComponentModel.DataAnnotations;
using System.Security.Cryptography;
using System.Web;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.TalleRex.UserAutomationIntegrationPolicy
{
    /// <summary>
    /// Model, IsLoading and UserId are inherited members that this control sets during loading and
    /// saving and passes on to the form it renders.
    /// </summary>
    public class UserAutomationIntegrationPolicy : ControlBase<UserAutomationIntegrationPolicyUi>
    {
        /// <summary>
        /// Set by the reference capture in BuildRenderTree, so it stays null until the first render
        /// completes; AddRedirectUri checks for that.
        /// </summary>
        private AddRedirectUriModal _addModal;
        /// <summary>
        /// Starts as an empty object so a render that happens before loading finishes has a
        /// non-null client to bind; OnInitializedAsync replaces it with the fetched or fallback
        /// object.
        /// </summary>
        private AutomationClientUi _microsoftPowerAutomateClient = new AutomationClientUi();
        private AutomationClientUi _zapierClient = new AutomationClientUi();

        /// <summary>
        /// False by default, so connector panels stay hidden and connector clients are not saved
        /// unless the access call returns true; if that call throws, the flag stays false.
        /// </summary>
        private bool _userHaveAccessToEditAutomationConnectors;
        /// <summary>
        /// True while the user has ticked the replace box for a stored Power Automate secret; it
        /// shows the password input and is cleared after each save.
        /// </summary>
        private bool _replacePowerAutomateSecret;
        private bool _replaceZapierSecret;
        /// <summary>
        /// Captured when the Power Automate table renders, so it is null while there is no access
        /// or the client is inactive; readers use null-conditional calls.
        /// </summary>
        private ISimpleTable _powerAutomateTable;
        private ISimpleTable _zapierTable;

        [Inject]
        protected ITalleRexPoliciesController PoliciesController { get; set; }

        [Inject]
        protected IAutomationController AutomationController { get; set; }

        [Inject]
        IStringLocalizer<FormBase<UserAutomationIntegrationPolicyUi>> Loc { get; set; }

        [Inject]
        private IJSRuntime JS { get; set; }

        /// <summary>
        /// The awaits run in order inside one try block, so a failure in any call skips the rest:
        /// for example, a failed policy fetch leaves both clients as empty defaults with no
        /// provider set and skips the base initialization, and only the error toast appears.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            IsLoading = true;

            try
            {
                _userHaveAccessToEditAutomationConnectors = await AutomationController.UserHaveAccessToEditAutomationConnectors();

                Model = await PoliciesController.GetUserAutomationIntegrationPolicySettings(UserId);

                // A null result is treated as no stored client; the fallback carries its provider
                // so a later save still identifies which connector it belongs to.
                _microsoftPowerAutomateClient = await AutomationController.GetAutomationClient(AutomationConnectorProviderUi.PowerAutomate) ?? new AutomationClientUi { Provider = AutomationConnectorProviderUi.PowerAutomate };
                _zapierClient = await AutomationController.GetAutomationClient(AutomationConnectorProviderUi.Zapier) ?? new AutomationClientUi { Provider = AutomationConnectorProviderUi.Zapier };

                // Called only after Model and both clients are assigned, so whatever the base does
                // on initialization sees the loaded values.
                await base.OnInitializedAsync();
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(JS, ex, Loc["Message_SettingsLoadingFailed"]);
            }
            finally
            {
                // Runs on success and failure alike, so the form never stays stuck in the loading
                // state.
                IsLoading = false;
            }
        }

        /// <summary>
        /// The policy is saved first and Model is replaced with the returned copy. The clients are
        /// then saved one after the other, and only with edit access. If the Power Automate save
        /// throws, the Zapier save is skipped while the policy stays saved, and a single error
        /// toast covers the whole failure.
        /// </summary>
        protected override async Task HandleSubmit()
        {
            IsLoading = true;

            try
            {
                Model = await PoliciesController.SaveUserAutomationIntegrationPolicySettings(UserId, Model);

                if (_userHaveAccessToEditAutomationConnectors)
                {
                    await AutomationController.AddUpdateAutomationClient(_microsoftPowerAutomateClient);
                    // Runs only after that client's save has returned, so a failed save keeps the
                    // typed secret in the input for another attempt.
                    ResetSecretEntry(_microsoftPowerAutomateClient, out _replacePowerAutomateSecret);

                    await AutomationController.AddUpdateAutomationClient(_zapierClient);
                    ResetSecretEntry(_zapierClient, out _replaceZapierSecret);
                }

                await JsHelper.ToastSuccess(JS, Loc["Message_SettingUpdateSuccess"]);
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(JS, ex, Loc["Message_SettingUpdateFailed"]);
            }
            finally
            {
                IsLoading = false;
            }
        }

        /// <summary>
        /// Handler for the replace-secret checkbox. Unticking it throws away any secret typed so
        /// far, so a submitted client then carries an empty secret while ClientSecretExists stays
        /// true.
        /// </summary>
        private void SetReplaceSecret(AutomationClientUi client, bool replace, Action<bool> setFlag)
        {
            setFlag(replace);
            if (!replace)
            {
                client.ClientSecret = string.Empty;
            }
        }

        /// <summary>
        /// Moves a client from "secret typed" to "secret stored". Example: a user types abc, so
        /// ClientSecretExists becomes true, the secret becomes empty and the flag becomes false;
        /// the next render shows the unticked replace box and hides the password input. An empty
        /// secret leaves ClientSecretExists as it was.
        /// </summary>
        private static void ResetSecretEntry(AutomationClientUi client, out bool replaceFlag)
        {
            if (!string.IsNullOrEmpty(client.ClientSecret))
            {
                client.ClientSecretExists = true;
            }
            client.ClientSecret = string.Empty;
            replaceFlag = false;
        }

        /// <summary>
        /// Hands the client's own list to the modal so an added URI lands in that client; the
        /// modal's OnAdd callback then reloads the tables. Before the modal reference is captured,
        /// the click does nothing.
        /// </summary>
        private async Task AddRedirectUri(List<AutomationClientRedirectUriUi> redirectUriList)
        {
            try
            {
                if (_addModal != null)
                {
                    await _addModal.OpenDialog(redirectUriList);
                }
            }
            catch(Exception ex)
            {
                await ErrorHelper.ToastError(JS, ex);
            }
        }

        /// <summary>
        /// Sequence numbers are fixed literals so Blazor's diff can match frames between renders.
        /// The modal is a sibling of the form, not inside it, and both exist on every render.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FormBase<UserAutomationIntegrationPolicyUi>>(0);
            builder.AddComponentParameter(1, "Model", Model);
            builder.AddComponentParameter(2, "IsLoading", IsLoading);
            builder.AddComponentParameter(3, "UserId", UserId);
            builder.AddComponentParameter(4, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, new Func<Task>(HandleSubmit)));
            // The EditContext the form supplies is ignored; the body reads this control's fields
            // directly.
            builder.AddComponentParameter(5, "ChildContent", (RenderFragment<EditContext>)(context => RenderFormBody));
            builder.CloseComponent();

            builder.OpenComponent<AddRedirectUriModal>(6);
            // The modal's add callback does not say which list changed, so both tables are
            // reloaded.
            builder.AddComponentParameter(7, "OnAdd", EventCallback.Factory.Create(this, ReloadRedirectUriTables));
            // Reassigned on each render, so _addModal always points at the live modal instance.
            builder.AddComponentReferenceCapture(8, value => _addModal = (AddRedirectUriModal)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// Null-conditional because a table exists only after its panel has rendered with an active
        /// client.
        /// </summary>
        private void ReloadRedirectUriTables()
        {
            _powerAutomateTable?.Reload(true);
            _zapierTable?.Reload(true);
        }

        /// <summary>
        /// Each panel call gets its own sequence number (0 to 4), and each panel wraps its content
        /// in a region, so the connector panels can be left out without shifting the numbers of the
        /// policy panels.
        /// </summary>
        private void RenderFormBody(RenderTreeBuilder builder)
        {
            if (_userHaveAccessToEditAutomationConnectors)
            {
                RenderConnectorPanel(builder, 0, "MicrosoftPowerAutomateSection", AutomationConnectorProviderUi.PowerAutomate, _microsoftPowerAutomateClient,
                    () => _replacePowerAutomateSecret, value => _replacePowerAutomateSecret = value,
                    () => _powerAutomateTable, table => _powerAutomateTable = table);

                RenderConnectorPanel(builder, 1, "ZapierSection", AutomationConnectorProviderUi.Zapier, _zapierClient,
                    () => _replaceZapierSecret, value => _replaceZapierSecret = value,
                    () => _zapierTable, table => _zapierTable = table);
            }

            RenderPanel(builder, 2, "UserAutomationIntegrationAuthorizers", RenderAuthorizers);
            RenderPanel(builder, 3, "AutoApprovalRules", RenderAutoApprovalRules);
            RenderPanel(builder, 4, "CreateUserRequiredFields", RenderRequiredFields);
        }

        /// <summary>
        /// Shared by both providers. The replace flag and table reference are passed as getter and
        /// setter delegates because they are per-provider fields; the getters are read when the
        /// frame renders or when a click happens, so they see the current value rather than a copy
        /// taken when this method was called.
        /// </summary>
        private void RenderConnectorPanel(RenderTreeBuilder builder, int sequence, string headerKey, AutomationConnectorProviderUi provider, AutomationClientUi client,
            Func<bool> isReplacingSecret, Action<bool> setReplaceSecret, Func<ISimpleTable> getTable, Action<ISimpleTable> setTable)
        {
            RenderPanel(builder, sequence, headerKey, body =>
            {
                RenderEditorWithLabel(body, 0, () => client.IsActive, editor =>
                {
                    editor.OpenComponent<CheckBox>(0);
                    editor.AddComponentParameter(1, "Checked", client.IsActive);
                    editor.AddComponentParameter(2, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => client.IsActive = value));
                    editor.CloseComponent();
                });

                // Inactive clients show only the active checkbox; their ID, secret and URIs stay
                // on the object and are still sent on submit.
                if (!client.IsActive)
                {
                    return;
                }

                body.OpenComponent<ConnectorSetupInstructions>(1);
                body.AddComponentParameter(2, "Provider", provider);
                body.AddComponentParameter(3, "ClientId", client.ClientId);
                body.CloseComponent();

                RenderEditorWithLabel(body, 4, () => client.ClientId, editor =>
                {
                    editor.OpenComponent<TextInput<string>>(0);
                    editor.AddComponentParameter(1, "Value", client.ClientId);
                    editor.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create<string>(this, value => client.ClientId = value));
                    editor.CloseComponent();
                });

                // The replace box is offered only when the server reports a stored secret, or
                // after ResetSecretEntry has recorded one.
                if (client.ClientSecretExists)
                {
                    body.OpenComponent<CheckBox>(5);
                    body.AddComponentParameter(6, "Label", LocalizedText("ReplaceClientSecret"));
                    body.AddComponentParameter(7, "Checked", isReplacingSecret());
                    body.AddComponentParameter(8, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => SetReplaceSecret(client, value, setReplaceSecret)));
                    body.AddComponentParameter(9, "Class", "selection-control-field");
                    body.CloseComponent();
                }

                // Example: ClientSecretExists false shows the input at once; ClientSecretExists
                // true shows it only after the replace box is ticked.
                if (!client.ClientSecretExists || isReplacingSecret())
                {
                    RenderEditorWithLabel(body, 10, () => client.ClientSecret, editor =>
                    {
                        editor.OpenComponent<TextInput<string>>(0);
                        editor.AddComponentParameter(1, "Type", TextInputType.Password);
                        editor.AddComponentParameter(2, "Value", client.ClientSecret);
                        editor.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<string>(this, value => client.ClientSecret = value));
                        editor.CloseComponent();
                    });
                }

                body.OpenComponent<SimpleTable<AutomationClientRedirectUriUi>>(11);
                body.AddComponentParameter(12, "Title", LocalizedText("RedirectUriTable"));
                // The delegate reads client.RedirectUris each time the table loads data, so
                // Reload(true) picks up in-place additions and removals.
                body.AddComponentParameter(13, "Data", new Func<Task<AutomationClientRedirectUriUi[]>>(() => SimpleTableDataHelper.ForSimpleTable<AutomationClientRedirectUriUi>(client.RedirectUris)));
                body.AddAttribute(14, "ActionsBar", (RenderFragment)(actions =>
                {
                    actions.OpenComponent<Button>(0);
                    actions.AddComponentParameter(1, "Class", "mr-1");
                    actions.AddComponentParameter(2, "IconClass", Icons.Class(IconUi.Plus, IconSize.Lg));
                    actions.AddComponentParameter(3, "OnClick", EventCallback.Factory.Create(this, new Func<Task>(() => AddRedirectUri(client.RedirectUris))));
                    actions.AddComponentParameter(4, "Style", ButtonStyle.Secondary);
                    actions.AddAttribute(5, "ChildContent", (RenderFragment)(content => content.AddContent(0, LocalizedText("Button_AddUri"))));
                    actions.CloseComponent();
                }));
                body.AddAttribute(15, "Columns", (RenderFragment)(columns =>
                {
                    columns.OpenComponent<SimpleColumn<AutomationClientRedirectUriUi>>(0);
                    columns.AddComponentParameter(1, "Field", (Expression<Func<AutomationClientRedirectUriUi, object>>)(x => x.RedirectUri));
                    columns.AddComponentParameter(2, "ChildContent", (RenderFragment<AutomationClientRedirectUriUi>)(redirectUri => cell => cell.AddContent(0, redirectUri.RedirectUri)));
                    columns.CloseComponent();

                    columns.OpenComponent<SimpleColumn<AutomationClientRedirectUriUi>>(3);
                    columns.AddComponentParameter(4, "Title", LocalizedText("Title_Delete"));
                    columns.AddComponentParameter(5, "Sortable", false);
                    columns.AddComponentParameter(6, "Filterable", false);
                    columns.AddComponentParameter(7, "Width", (int?)5);
                    columns.AddComponentParameter(8, "WidthUnit", SizeUnit.Percent);
                    columns.AddComponentParameter(9, "ChildContent", (RenderFragment<AutomationClientRedirectUriUi>)(redirectUri => cell =>
                    {
                        cell.OpenComponent<LinkButton>(0);
                        cell.AddComponentParameter(1, "Class", "mr-2");
                        cell.AddComponentParameter(2, "IconClass", "far fa-trash-alt fa-lg");
                        cell.AddComponentParameter(3, "Title", LocalizedText("Delete"));
                        cell.AddComponentParameter(4, "OnClick", EventCallback.Factory.Create(this, () =>
                        {
                            // Removes every entry with the same URI text, so duplicates go
                            // together. getTable() reads the captured field when the click
                            // happens, after the table has been rendered and captured.
                            client.RedirectUris.RemoveAll(r => r.RedirectUri == redirectUri.RedirectUri);
                            getTable().Reload(true);
                        }));
                        cell.CloseComponent();
                    }));
                    columns.CloseComponent();
                }));
                // Stores the table through the provider's setter so the delete link and
                // ReloadRedirectUriTables can reload it.
                body.AddComponentReferenceCapture(16, value => setTable((ISimpleTable)value));
                body.CloseComponent();
            });
        }

        /// <summary>
        /// Binds the selected ID array directly to Model.Authorizers; each change replaces the
        /// whole array.
        /// </summary>
        private void RenderAuthorizers(RenderTreeBuilder builder)
        {
            RenderEditorWithLabel(builder, 0, () => Model.Authorizers, editor =>
            {
                editor.OpenComponent<AncestorsPeersTagSelector>(0);
                editor.AddComponentParameter(1, "UserId", UserId);
                editor.AddComponentParameter(2, "Multiple", true);
                editor.AddComponentParameter(3, "AddGlobalAdmin", true);
                editor.AddComponentParameter(4, "SelectorPlaceholder", (string)Loc["SelectorPlaceholder_Peers"]);
                editor.AddComponentParameter(5, "SelectedValues", Model.Authorizers);
                editor.AddComponentParameter(6, "SelectedValuesChanged", EventCallback.Factory.Create<int[]>(this, value => Model.Authorizers = value));
                editor.CloseComponent();
            });
        }

        /// <summary>
        /// Each auto-approval flag gets its own checkbox region, numbered 0 to 3; the expression,
        /// the current value and the setter all refer to the same property.
        /// </summary>
        private void RenderAutoApprovalRules(RenderTreeBuilder builder)
        {
            RenderCheckBoxFor(builder, 0, () => Model.AutoApproveCreateUser, Model.AutoApproveCreateUser, value => Model.AutoApproveCreateUser = value);
            RenderCheckBoxFor(builder, 1, () => Model.AutoApproveUpdateUser, Model.AutoApproveUpdateUser, value => Model.AutoApproveUpdateUser = value);
            RenderCheckBoxFor(builder, 2, () => Model.AutoApproveDisableUser, Model.AutoApproveDisableUser, value => Model.AutoApproveDisableUser = value);
            RenderCheckBoxFor(builder, 3, () => Model.DisableAutoCreateConnectWiseTicketOnUserRequestApproval, Model.DisableAutoCreateConnectWiseTicketOnUserRequestApproval, value => Model.DisableAutoCreateConnectWiseTicketOnUserRequestApproval = value);
        }

        /// <summary>
        /// Groups the required-field checkboxes into divs, the last group without the spacing
        /// class. Sequence numbers run 0 to 46 within this method and stay unique because elements
        /// and region-wrapped checkboxes share one numbering.
        /// </summary>
        private void RenderRequiredFields(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "mb-4");
            RenderCheckBoxFor(builder, 2, () => Model.RequiredFields.FirstName, Model.RequiredFields.FirstName, value => Model.RequiredFields.FirstName = value);
            RenderCheckBoxFor(builder, 3, () => Model.RequiredFields.LastName, Model.RequiredFields.LastName, value => Model.RequiredFields.LastName = value);
            RenderCheckBoxFor(builder, 4, () => Model.RequiredFields.Initials, Model.RequiredFields.Initials, value => Model.RequiredFields.Initials = value);
            RenderCheckBoxFor(builder, 5, () => Model.RequiredFields.AlternateEmail, Model.RequiredFields.AlternateEmail, value => Model.RequiredFields.AlternateEmail = value);
            RenderCheckBoxFor(builder, 6, () => Model.RequiredFields.ExternalEmail, Model.RequiredFields.ExternalEmail, value => Model.RequiredFields.ExternalEmail = value);
            RenderCheckBoxFor(builder, 7, () => Model.RequiredFields.OfferIds, Model.RequiredFields.OfferIds, value => Model.RequiredFields.OfferIds = value);
            builder.CloseElement();

            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "mb-4");
            RenderCheckBoxFor(builder, 10, () => Model.RequiredFields.AccountType, Model.RequiredFields.AccountType, value => Model.RequiredFields.AccountType = value);
            RenderCheckBoxFor(builder, 11, () => Model.RequiredFields.DisclaimerId, Model.RequiredFields.DisclaimerId, value => Model.RequiredFields.DisclaimerId = value);
            RenderCheckBoxFor(builder, 12, () => Model.RequiredFields.EmailSignatureId, Model.RequiredFields.EmailSignatureId, value => Model.RequiredFields.EmailSignatureId = value);
            RenderCheckBoxFor(builder, 13, () => Model.RequiredFields.ReplySignatureId, Model.RequiredFields.ReplySignatureId, value => Model.RequiredFields.ReplySignatureId = value);
            builder.CloseElement();

            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "mb-4");
            RenderCheckBoxFor(builder, 16, () => Model.RequiredFields.DeviceProfileOverride, Model.RequiredFields.DeviceProfileOverride, value => Model.RequiredFields.DeviceProfileOverride = value);
            builder.CloseElement();

            builder.OpenElement(17, "div");
            builder.AddAttribute(18, "class", "mb-4");
            RenderCheckBoxFor(builder, 19, () => Model.RequiredFields.Address, Model.RequiredFields.Address, value => Model.RequiredFields.Address = value);
            RenderCheckBoxFor(builder, 20, () => Model.RequiredFields.City, Model.RequiredFields.City, value => Model.RequiredFields.City = value);
            RenderCheckBoxFor(builder, 21, () => Model.RequiredFields.State, Model.RequiredFields.State, value => Model.RequiredFields.State = value);
            RenderCheckBoxFor(builder, 22, () => Model.RequiredFields.Zip, Model.RequiredFields.Zip, value => Model.RequiredFields.Zip = value);
            RenderCheckBoxFor(builder, 23, () => Model.RequiredFields.Country, Model.RequiredFields.Country, value => Model.RequiredFields.Country = value);
            RenderCheckBoxFor(builder, 24, () => Model.RequiredFields.BusinessPhone, Model.RequiredFields.BusinessPhone, value => Model.RequiredFields.BusinessPhone = value);
            RenderCheckBoxFor(builder, 25, () => Model.RequiredFields.Extension1, Model.RequiredFields.Extension1, value => Model.RequiredFields.Extension1 = value);
            RenderCheckBoxFor(builder, 26, () => Model.RequiredFields.DirectPhone, Model.RequiredFields.DirectPhone, value => Model.RequiredFields.DirectPhone = value);
            RenderCheckBoxFor(builder, 27, () => Model.RequiredFields.Extension2, Model.RequiredFields.Extension2, value => Model.RequiredFields.Extension2 = value);
            RenderCheckBoxFor(builder, 28, () => Model.RequiredFields.MobilePhone, Model.RequiredFields.MobilePhone, value => Model.RequiredFields.MobilePhone = value);
            RenderCheckBoxFor(builder, 29, () => Model.RequiredFields.FaxPhone, Model.RequiredFields.FaxPhone, value => Model.RequiredFields.FaxPhone = value);
            builder.CloseElement();

            builder.OpenElement(30, "div");
            builder.AddAttribute(31, "class", "mb-4");
            RenderCheckBoxFor(builder, 32, () => Model.RequiredFields.Company, Model.RequiredFields.Company, value => Model.RequiredFields.Company = value);
            RenderCheckBoxFor(builder, 33, () => Model.RequiredFields.Office, Model.RequiredFields.Office, value => Model.RequiredFields.Office = value);
            RenderCheckBoxFor(builder, 34, () => Model.RequiredFields.ManagerAccountId, Model.RequiredFields.ManagerAccountId, value => Model.RequiredFields.ManagerAccountId = value);
            RenderCheckBoxFor(builder, 35, () => Model.RequiredFields.BirthDate, Model.RequiredFields.BirthDate, value => Model.RequiredFields.BirthDate = value);
            RenderCheckBoxFor(builder, 36, () => Model.RequiredFields.HireDate, Model.RequiredFields.HireDate, value => Model.RequiredFields.HireDate = value);
            builder.CloseElement();

            builder.OpenElement(37, "div");
            builder.AddAttribute(38, "class", "mb-4");
            RenderCheckBoxFor(builder, 39, () => Model.RequiredFields.HomePhone, Model.RequiredFields.HomePhone, value => Model.RequiredFields.HomePhone = value);
            RenderCheckBoxFor(builder, 40, () => Model.RequiredFields.Pager, Model.RequiredFields.Pager, value => Model.RequiredFields.Pager = value);
            RenderCheckBoxFor(builder, 41, () => Model.RequiredFields.WebPage, Model.RequiredFields.WebPage, value => Model.RequiredFields.WebPage = value);
            RenderCheckBoxFor(builder, 42, () => Model.RequiredFields.Groups, Model.RequiredFields.Groups, value => Model.RequiredFields.Groups = value);
            RenderCheckBoxFor(builder, 43, () => Model.RequiredFields.Microsoft365Groups, Model.RequiredFields.Microsoft365Groups, value => Model.RequiredFields.Microsoft365Groups = value);
            builder.CloseElement();

            builder.OpenElement(44, "div");
            RenderCheckBoxFor(builder, 45, () => Model.RequiredFields.RdsCollections, Model.RequiredFields.RdsCollections, value => Model.RequiredFields.RdsCollections = value);
            RenderCheckBoxFor(builder, 46, () => Model.RequiredFields.ActivationDate, Model.RequiredFields.ActivationDate, value => Model.RequiredFields.ActivationDate = value);
            builder.CloseElement();
        }

        /// <summary>
        /// OpenRegion gives the panel's frames their own sequence scope, so the inner numbering
        /// restarts at 0 without clashing with the caller's numbers. The header key is localized on
        /// every render.
        /// </summary>
        private void RenderPanel(RenderTreeBuilder builder, int sequence, string headerKey, RenderFragment body)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<CollapsedPanel>(0);
            builder.AddAttribute(1, "Header", (RenderFragment)(header => header.AddContent(0, LocalizedText(headerKey))));
            builder.AddAttribute(2, "Body", body);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Static because it uses no instance state. The expression identifies the bound member,
        /// while the editor fragment supplies the input control, so the two must point at the same
        /// value.
        /// </summary>
        private static void RenderEditorWithLabel<TValue>(RenderTreeBuilder builder, int sequence, Expression<Func<TValue>> field, RenderFragment editor)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<EditorWithLabelFor<TValue>>(0);
            builder.AddComponentParameter(1, "For", field);
            builder.AddComponentParameter(2, "ChildContent", editor);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// The expression identifies the bound property and the value is what the box displays, so
        /// both must match. Creating the callback with this as receiver makes Blazor re-render this
        /// control after the setter runs.
        /// </summary>
        private void RenderCheckBoxFor(RenderTreeBuilder builder, int sequence, Expression<Func<bool>> field, bool value, Action<bool> setValue)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<CheckBoxFor<bool>>(0);
            builder.AddComponentParameter(1, "For", field);
            builder.AddComponentParameter(2, "LabelClass", "form-label");
            builder.AddComponentParameter(3, "ShowLabel", true);
            builder.AddComponentParameter(4, "Value", value);
            builder.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<bool>(this, setValue));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Passes this control as the context and null as the third argument for every lookup; it
        /// is used for headers, table titles and button text.
        /// </summary>
        private string LocalizedText(string key)
        {
            return LocalizationHelper.Localize(this, key, null);
        }
    }
}
