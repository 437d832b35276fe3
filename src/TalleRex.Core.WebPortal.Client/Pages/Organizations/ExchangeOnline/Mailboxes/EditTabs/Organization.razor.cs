/*
 * Renders a page for editing a mailbox's organization details (title, department, company, manager
 * and a read-only direct reports list) inside the active-user layout and mailbox tab strip.
 * PrepareData loads the model from ExchangeOnlineMailboxController and turns its manager
 * candidates into dropdown items, picking the first candidate when no manager is set.
 * BuildRenderTree shows a spinner while IsLoading is set and otherwise shows an EditForm bound to
 * _model, whose inputs write their values straight into the model's properties. On valid submit,
 * HandleSubmit passes that same model to SaveMailboxOrganization through the inherited
 * SubmitAsync.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.Mailboxes;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using EditContext = Microsoft.AspNetCore.Components.Forms.EditContext;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.Mailboxes.EditTabs
{
    /// <summary>
    /// The route has no segment parameters, so OrgItemId, Name and the other identifiers used below
    /// come from members inherited from EditBase rather than from this template.
    /// </summary>
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Microsoft.AspNetCore.Components.Route("/organizations/exchange-online/mailboxes/organization")]
    public class Organization : EditBase
    {
        /// <summary>
        /// Stays null until PrepareData assigns it, and is also null if the controller returns
        /// null; the form is then not rendered and HandleSubmit does nothing.
        /// </summary>
        private ExchangeOnlineMailboxOrganizationUi? _model;
        /// <summary>
        /// Built from each candidate's Name and DisplayName, with nulls mapped to empty strings;
        /// null when the model or its candidate list is null, and an empty array when the list is
        /// empty.
        /// </summary>
        private DropdownSelectorItem<string>[]? _managers;
        /// <summary>
        /// Tells the base class which mailbox tab this page is.
        /// </summary>
        protected override Tabs? Tab => Tabs.Organization;

        protected override async Task PrepareData()
        {
            // A null Name becomes an empty string, and the save call maps it the same way, so
            // loading and saving address the same mailbox key.
            _model = await ExchangeOnlineMailboxController.GetMailboxOrganization(OrgItemId, Name ?? string.Empty);
            // The null-conditional chain leaves _managers null, rather than throwing, when the
            // model or ManagerCandidates is missing.
            _managers = _model?.ManagerCandidates?.Select(model => new DropdownSelectorItem<string>(model.Name ?? string.Empty, model.DisplayName ?? string.Empty)).ToArray();
            // Picks a default manager only when candidates exist and Manager is null or empty. For
            // example, with candidates A and B and Manager "", Manager becomes A's key. A manager
            // that is already set is kept even if it is not among the candidates, and saving
            // without touching the dropdown submits the picked default.
            if (_model != null && _managers != null && _managers.Length > 0 && string.IsNullOrEmpty(_model.Manager))
            {
                _model.Manager = _managers.First().Key;
            }
        }

        /// <summary>
        /// Wired as the form's OnValidSubmit, so it runs only after EditForm validation has passed.
        /// </summary>
        private Task HandleSubmit()
        {
            if (_model == null)
            {
                return Task.CompletedTask;
            }

            // Copying the field into a local makes the lambda capture this model instance, so a
            // later reassignment of _model cannot change what gets saved.
            var model = _model;
            return SubmitAsync(() => ExchangeOnlineMailboxController.SaveMailboxOrganization(OrgItemId, Name ?? string.Empty, model));
        }

        /// <summary>
        /// Sequence numbers are fixed constants that Blazor uses to match frames between renders
        /// when diffing. Keep each one unique and unchanged, and give any new frame a new number
        /// instead of renumbering.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ActiveUserLayout>(0);
            // Each nested region is passed as a ChildContent RenderFragment, so every lambda
            // writes to its own builder, and an early return inside one ends only that fragment.
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(layoutBuilder =>
            {
                layoutBuilder.OpenComponent<PageContainerExt>(2);
                // The page's own control identifies it, while access is checked against the
                // mailbox list control with Read access.
                layoutBuilder.AddComponentParameter(3, "Control", Control.SpaceExchangeServer_EoMailboxEditOrganization);
                layoutBuilder.AddComponentParameter(4, "AccessControl", Control.SpaceExchangeServer_EoMailboxes);
                layoutBuilder.AddComponentParameter(5, "Access", (AuthAccessType?)AuthAccessType.Read);
                // The title function ignores its argument and always returns the mailbox edit
                // control's title.
                layoutBuilder.AddComponentParameter(6, "GetTitle", new Func<string, string>(_ => Control.SpaceExchangeServer_EoMailboxesEdit.Title));
                layoutBuilder.AddComponentParameter(7, "ContainerClass", "");
                layoutBuilder.AddAttribute(8, "ChildContent", (RenderFragment)(containerBuilder =>
                {
                    // The tab strip is emitted before the loading check, so it stays visible while
                    // data loads, with the Organization tab selected.
                    containerBuilder.OpenComponent<MailboxTabs>(9);
                    containerBuilder.AddComponentParameter(10, "OrgItemId", OrgItemId);
                    containerBuilder.AddComponentParameter(11, "PackageId", PackageId);
                    containerBuilder.AddComponentParameter(12, "AccountId", AccountId);
                    containerBuilder.AddComponentParameter(13, "UserId", UserId);
                    containerBuilder.AddComponentParameter(14, "Name", Name);
                    containerBuilder.AddComponentParameter(15, "SelectedTab", Tabs.Organization);
                    containerBuilder.CloseComponent();

                    // While loading, only the spinner is added after the tabs, and the return
                    // skips the form for this render.
                    if (IsLoading)
                    {
                        containerBuilder.OpenElement(16, "div");
                        containerBuilder.AddAttribute(17, "class", "mailbox-settings-content");
                        containerBuilder.OpenComponent<Spinner>(18);
                        containerBuilder.AddComponentParameter(19, "DisplayLabel", true);
                        containerBuilder.CloseComponent();
                        containerBuilder.CloseElement();
                        return;
                    }

                    // If loading produced no model, only the tabs are shown.
                    if (_model != null)
                    {
                        containerBuilder.OpenComponent<EditForm>(20);
                        containerBuilder.AddComponentParameter(21, "Model", (object)_model);
                        // Creating the callback with this as receiver makes the component
                        // re-render after HandleSubmit's task completes.
                        containerBuilder.AddComponentParameter(22, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSubmit));
                        // The EditContext argument is not used inside the form content.
                        containerBuilder.AddAttribute(23, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder =>
                        {
                            formBuilder.OpenElement(24, "div");
                            formBuilder.AddAttribute(25, "class", "mailbox-settings-content");

                            formBuilder.OpenComponent<FormGroup>(26);
                            formBuilder.AddAttribute(27, "ChildContent", (RenderFragment)(groupBuilder =>
                            {
                                // Static label markup; the Department, Company and Direct Reports
                                // groups below repeat this same label, editor and wrapper
                                // structure.
                                groupBuilder.AddMarkupContent(28, "<div class=\"custom-field-label-row\"><label class=\"form-label\">Title</label>\r\n                    <i class=\"custom-field-info-icon brilalin-info-circle\"></i></div>\r\n                ");
                                groupBuilder.OpenElement(29, "div");
                                groupBuilder.AddAttribute(30, "class", "form-group-editor");
                                groupBuilder.OpenComponent<EditorWithValidatiorFor<string>>(31);
                                // The For expression names the model property to the validation
                                // wrapper, so it must point at the same property that Value and
                                // ValueChanged use.
                                groupBuilder.AddComponentParameter(32, "For", (Expression<Func<string>>)(() => _model.Title));
                                groupBuilder.AddAttribute(33, "ChildContent", (RenderFragment)(editorBuilder =>
                                {
                                    editorBuilder.OpenComponent<TextInput<string>>(34);
                                    editorBuilder.AddComponentParameter(35, "Value", _model.Title);
                                    // Edits are written straight into _model, and nothing reaches
                                    // the server until the form is submitted.
                                    editorBuilder.AddComponentParameter(36, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => { _model.Title = value; }));
                                    editorBuilder.CloseComponent();
                                }));
                                groupBuilder.CloseComponent();
                                groupBuilder.CloseElement();
                            }));
                            formBuilder.CloseComponent();
                            formBuilder.AddMarkupContent(37, "\r\n            ");

                            formBuilder.OpenComponent<FormGroup>(38);
                            formBuilder.AddAttribute(39, "ChildContent", (RenderFragment)(groupBuilder =>
                            {
                                groupBuilder.AddMarkupContent(40, "<div class=\"custom-field-label-row\"><label class=\"form-label\">Department</label>\r\n                    <i class=\"custom-field-info-icon brilalin-info-circle\"></i></div>\r\n                ");
                                groupBuilder.OpenElement(41, "div");
                                groupBuilder.AddAttribute(42, "class", "form-group-editor");
                                groupBuilder.OpenComponent<EditorWithValidatiorFor<string>>(43);
                                groupBuilder.AddComponentParameter(44, "For", (Expression<Func<string>>)(() => _model.Department));
                                groupBuilder.AddAttribute(45, "ChildContent", (RenderFragment)(editorBuilder =>
                                {
                                    editorBuilder.OpenComponent<TextInput<string>>(46);
                                    editorBuilder.AddComponentParameter(47, "Value", _model.Department);
                                    editorBuilder.AddComponentParameter(48, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => { _model.Department = value; }));
                                    editorBuilder.CloseComponent();
                                }));
                                groupBuilder.CloseComponent();
                                groupBuilder.CloseElement();
                            }));
                            formBuilder.CloseComponent();
                            formBuilder.AddMarkupContent(49, "\r\n            ");

                            formBuilder.OpenComponent<FormGroup>(50);
                            formBuilder.AddAttribute(51, "ChildContent", (RenderFragment)(groupBuilder =>
                            {
                                groupBuilder.AddMarkupContent(52, "<div class=\"custom-field-label-row\"><label class=\"form-label\">Company</label>\r\n                    <i class=\"custom-field-info-icon brilalin-info-circle\"></i></div>\r\n                ");
                                groupBuilder.OpenElement(53, "div");
                                groupBuilder.AddAttribute(54, "class", "form-group-editor");
                                groupBuilder.OpenComponent<EditorWithValidatiorFor<string>>(55);
                                groupBuilder.AddComponentParameter(56, "For", (Expression<Func<string>>)(() => _model.Company));
                                groupBuilder.AddAttribute(57, "ChildContent", (RenderFragment)(editorBuilder =>
                                {
                                    editorBuilder.OpenComponent<TextInput<string>>(58);
                                    editorBuilder.AddComponentParameter(59, "Value", _model.Company);
                                    editorBuilder.AddComponentParameter(60, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => { _model.Company = value; }));
                                    editorBuilder.CloseComponent();
                                }));
                                groupBuilder.CloseComponent();
                                groupBuilder.CloseElement();
                            }));
                            formBuilder.CloseComponent();
                            formBuilder.AddMarkupContent(61, "\r\n            ");

                            // The manager field uses EditorWithLabelFor instead of a FormGroup
                            // with static label markup, so its label comes from that component.
                            formBuilder.OpenComponent<EditorWithLabelFor<string>>(62);
                            formBuilder.AddComponentParameter(63, "For", (Expression<Func<string>>)(() => _model.Manager));
                            formBuilder.AddAttribute(64, "ChildContent", (RenderFragment)(editorBuilder =>
                            {
                                editorBuilder.OpenComponent<DropdownSelector<string>>(65);
                                // Items may be null when the model had no candidate list.
                                editorBuilder.AddComponentParameter(66, "Items", _managers);
                                editorBuilder.AddComponentParameter(67, "Class", "styled-as-input");
                                editorBuilder.AddComponentParameter(68, "ShowSearch", true);
                                // Localized strings are looked up on every render, and an ellipsis
                                // is appended to the search placeholder.
                                editorBuilder.AddComponentParameter(69, "SearchPlaceholder", LocalizationHelper.Localize(this, "Search", null) + "...");
                                editorBuilder.AddComponentParameter(70, "DefaultLabel", LocalizationHelper.Localize(this, "SelectManager", null));
                                editorBuilder.AddComponentParameter(71, "NoItemsText", LocalizationHelper.Localize(this, "NoItemsFound", null));
                                editorBuilder.AddComponentParameter(72, "EmptyItemsText", LocalizationHelper.Localize(this, "NoItemsAvailable", null));
                                // Shows the default chosen in PrepareData when the loaded model
                                // had no manager.
                                editorBuilder.AddComponentParameter(73, "SelectedValue", _model.Manager);
                                editorBuilder.AddComponentParameter(74, "SelectedValueChanged", EventCallback.Factory.Create<string>(this, (string value) => { _model.Manager = value; }));
                                editorBuilder.CloseComponent();
                            }));
                            formBuilder.CloseComponent();
                            formBuilder.AddMarkupContent(75, "\r\n            ");

                            formBuilder.OpenComponent<FormGroup>(76);
                            formBuilder.AddAttribute(77, "ChildContent", (RenderFragment)(groupBuilder =>
                            {
                                groupBuilder.AddMarkupContent(78, "<div class=\"custom-field-label-row\"><label class=\"form-label\">Direct Reports</label>\r\n                    <i class=\"custom-field-info-icon brilalin-info-circle\"></i></div>\r\n                ");
                                groupBuilder.OpenElement(79, "div");
                                groupBuilder.AddAttribute(80, "class", "form-group-editor");
                                groupBuilder.OpenComponent<EditorWithValidatiorFor<string>>(81);
                                groupBuilder.AddComponentParameter(82, "For", (Expression<Func<string>>)(() => _model.DirectReports));
                                groupBuilder.AddAttribute(83, "ChildContent", (RenderFragment)(editorBuilder =>
                                {
                                    // The input is disabled, so this value is for display only and
                                    // goes back to the server as it was loaded.
                                    editorBuilder.OpenComponent<TextAreaInput>(84);
                                    editorBuilder.AddComponentParameter(85, "Disabled", true);
                                    editorBuilder.AddComponentParameter(86, "Value", _model.DirectReports);
                                    editorBuilder.AddComponentParameter(87, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => { _model.DirectReports = value; }));
                                    editorBuilder.CloseComponent();
                                }));
                                groupBuilder.CloseComponent();
                                groupBuilder.CloseElement();
                            }));
                            formBuilder.CloseComponent();
                            // Closes the settings content div opened at the start of the form, so
                            // the buttons panel renders inside the form but outside that div.
                            formBuilder.CloseElement();
                            formBuilder.AddMarkupContent(88, "\r\n            ");

                            formBuilder.OpenComponent<SubmitButtonsPanel>(89);
                            formBuilder.AddComponentParameter(90, "ShowSaveButton", true);
                            formBuilder.AddComponentParameter(91, "ShowSaveAndExitButton", true);
                            // While an update runs, ButtonsPanel.IsSaveAndExitSubmit picks which
                            // button spins. For example, with IsUpdating true and save-and-exit
                            // pressed, only the Save and Exit button shows loading. When
                            // IsUpdating is false, neither button does.
                            formBuilder.AddComponentParameter(92, "IsSaveAndExitLoading", IsUpdating && ButtonsPanel.IsSaveAndExitSubmit);
                            formBuilder.AddComponentParameter(93, "IsSaveLoading", IsUpdating && !ButtonsPanel.IsSaveAndExitSubmit);
                            // Stores the rendered panel in ButtonsPanel, and the loading flags
                            // above read from it on later renders.
                            formBuilder.AddComponentReferenceCapture(94, value => ButtonsPanel = (SubmitButtonsPanel)value);
                            formBuilder.CloseComponent();
                        }));
                        containerBuilder.CloseComponent();
                    }
                }));
                layoutBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
