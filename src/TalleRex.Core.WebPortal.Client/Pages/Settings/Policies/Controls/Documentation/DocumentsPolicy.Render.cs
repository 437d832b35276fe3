/*
 * Builds the settings form in code with RenderTreeBuilder rather than Razor markup. An outer
 * FormBase receives the model, the loading flag and the user id, and its child content is three
 * collapsible panels of inputs. Each input is wired as a current value plus a change callback that
 * writes straight into a Model property, so Model is the one state the form edits and HandleSubmit
 * later sends. The first panel holds two checkboxes, the second the customer team defaults, and
 * the third the same three defaults in their server-admin variants.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Documentation;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.Documentation;

public partial class DocumentsPolicy
{
    /// <summary>
    /// The integer given to each Open/Add call is a sequence number that Blazor's diffing uses to
    /// match frames between renders, so each call site keeps its own fixed literal; computing or
    /// reusing them would make the diff pair up the wrong frames.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<FormBase<DocumentsPolicyUi>>(0);
        builder.AddAttribute(1, "Model", Model);
        builder.AddAttribute(2, "IsLoading", IsLoading);
        builder.AddAttribute(3, "UserId", UserId);
        // HandleSubmit takes no argument, so the EditContext supplied on a valid submit is
        // dropped; with this as receiver, the component re-renders once the save completes.
        builder.AddAttribute(4, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSubmit));
        // The cast makes the method group a RenderFragment<EditContext>, the templated form
        // FormBase takes; RenderFormContent never reads the context it is given.
        builder.AddAttribute(5, "ChildContent", (RenderFragment<EditContext>)RenderFormContent);
        builder.CloseComponent();
    }

    /// <summary>
    /// The returned fragment reads Model when it runs, not when it is created, so every re-render
    /// shows the current values.
    /// </summary>
    private RenderFragment RenderFormContent(EditContext context)
    {
        return form =>
        {
            form.OpenComponent<CollapsedPanel>(6);
            form.AddAttribute(7, "Header", (RenderFragment)(header =>
            {
                header.AddContent(8, this.Localize("Section.Header"));
            }));
            form.AddAttribute(9, "Body", (RenderFragment)(body =>
            {
                body.OpenComponent<CheckBoxFor<bool>>(10);
                // The cast passes the lambda as an expression tree naming the property rather than
                // as a compiled delegate; For gets the property itself, while Checked below
                // carries its current value.
                body.AddAttribute(11, "For", (Expression<Func<bool>>)(() => Model.DocumentsEnabled));
                body.AddAttribute(12, "Checked", Model.DocumentsEnabled);
                // Writing the new value back into Model, with this as receiver, re-renders the
                // component so Checked then shows it; this pair stands in for a two-way binding.
                body.AddAttribute(13, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => Model.DocumentsEnabled = value));
                body.CloseComponent();

                body.OpenComponent<CheckBoxFor<bool>>(15);
                body.AddAttribute(16, "For", (Expression<Func<bool>>)(() => Model.HideNewTeamFromAddressLists));
                body.AddAttribute(17, "Checked", Model.HideNewTeamFromAddressLists);
                body.AddAttribute(18, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => Model.HideNewTeamFromAddressLists = value));
                body.CloseComponent();
            }));
            form.CloseComponent();

            form.OpenComponent<CollapsedPanel>(20);
            form.AddAttribute(21, "Header", (RenderFragment)(header =>
            {
                header.AddContent(22, this.Localize("Section.CustomerSettingsHeader"));
            }));
            form.AddAttribute(23, "Body", (RenderFragment)(body =>
            {
                // The label wrapper gets the property through For and the actual editor as
                // ChildContent, so the TextInput is rendered inside it.
                body.OpenComponent<EditorWithLabelFor<string>>(24);
                body.AddAttribute(25, "For", (Expression<Func<string>>)(() => Model.NewTeamNamePrefix));
                body.AddAttribute(26, "ChildContent", (RenderFragment)(editor =>
                {
                    editor.OpenComponent<TextInput<string>>(27);
                    editor.AddAttribute(28, "Value", Model.NewTeamNamePrefix);
                    editor.AddAttribute(29, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.NewTeamNamePrefix = value));
                    editor.CloseComponent();
                }));
                body.CloseComponent();

                body.OpenComponent<EditorWithLabelFor<string>>(31);
                body.AddAttribute(32, "For", (Expression<Func<string>>)(() => Model.NewTeamChannelName));
                body.AddAttribute(33, "ChildContent", (RenderFragment)(editor =>
                {
                    editor.OpenComponent<TextInput<string>>(34);
                    editor.AddAttribute(35, "Value", Model.NewTeamChannelName);
                    editor.AddAttribute(36, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.NewTeamChannelName = value));
                    editor.CloseComponent();
                }));
                body.CloseComponent();

                // The enum setting is chosen from a dropdown whose options come from the
                // _teamTypePermissionsList field.
                body.OpenComponent<EditorWithLabelFor<TeamTypePermissionUi>>(38);
                body.AddAttribute(39, "For", (Expression<Func<TeamTypePermissionUi>>)(() => Model.NewTeamTypePermission));
                body.AddAttribute(40, "ChildContent", (RenderFragment)(editor =>
                {
                    editor.OpenComponent<SelectInput<TeamTypePermissionUi>>(41);
                    // Both permission dropdowns get the same array, so their options and order
                    // match between the customer and server-admin panels.
                    editor.AddAttribute(42, "Items", _teamTypePermissionsList);
                    editor.AddAttribute(43, "Value", Model.NewTeamTypePermission);
                    editor.AddAttribute(44, "ValueChanged", EventCallback.Factory.Create<TeamTypePermissionUi>(this, value => Model.NewTeamTypePermission = value));
                    editor.CloseComponent();
                }));
                body.CloseComponent();
            }));
            form.CloseComponent();

            // This panel mirrors the second one field for field but binds the ServerAdmin-suffixed
            // properties, so the two sets of defaults are edited independently.
            form.OpenComponent<CollapsedPanel>(46);
            form.AddAttribute(47, "Header", (RenderFragment)(header =>
            {
                header.AddContent(48, this.Localize("Section.ServerAdminSettingsHeader"));
            }));
            form.AddAttribute(49, "Body", (RenderFragment)(body =>
            {
                body.OpenComponent<EditorWithLabelFor<string>>(50);
                body.AddAttribute(51, "For", (Expression<Func<string>>)(() => Model.NewTeamNamePrefixServerAdmin));
                body.AddAttribute(52, "ChildContent", (RenderFragment)(editor =>
                {
                    editor.OpenComponent<TextInput<string>>(53);
                    editor.AddAttribute(54, "Value", Model.NewTeamNamePrefixServerAdmin);
                    editor.AddAttribute(55, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.NewTeamNamePrefixServerAdmin = value));
                    editor.CloseComponent();
                }));
                body.CloseComponent();

                body.OpenComponent<EditorWithLabelFor<string>>(57);
                body.AddAttribute(58, "For", (Expression<Func<string>>)(() => Model.NewTeamChannelNameServerAdmin));
                body.AddAttribute(59, "ChildContent", (RenderFragment)(editor =>
                {
                    editor.OpenComponent<TextInput<string>>(60);
                    editor.AddAttribute(61, "Value", Model.NewTeamChannelNameServerAdmin);
                    editor.AddAttribute(62, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.NewTeamChannelNameServerAdmin = value));
                    editor.CloseComponent();
                }));
                body.CloseComponent();

                body.OpenComponent<EditorWithLabelFor<TeamTypePermissionUi>>(64);
                body.AddAttribute(65, "For", (Expression<Func<TeamTypePermissionUi>>)(() => Model.NewTeamTypePermissionServerAdmin));
                body.AddAttribute(66, "ChildContent", (RenderFragment)(editor =>
                {
                    editor.OpenComponent<SelectInput<TeamTypePermissionUi>>(67);
                    editor.AddAttribute(68, "Items", _teamTypePermissionsList);
                    editor.AddAttribute(69, "Value", Model.NewTeamTypePermissionServerAdmin);
                    // As in the customer panel, the chosen item is written back into Model, here
                    // into the server-admin permission.
                    editor.AddAttribute(70, "ValueChanged", EventCallback.Factory.Create<TeamTypePermissionUi>(this, value => Model.NewTeamTypePermissionServerAdmin = value));
                    editor.CloseComponent();
                }));
                body.CloseComponent();
            }));
            form.CloseComponent();
        };
    }
}
