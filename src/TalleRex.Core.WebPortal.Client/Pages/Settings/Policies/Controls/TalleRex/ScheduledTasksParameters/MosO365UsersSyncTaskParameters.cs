/*
 * Renders the settings form for a scheduled users synchronisation task, binding each input
 * directly to a property of the Model parameter. BuildRenderTree draws a fixed sequence of
 * labelled editors and checkboxes, and every change handler writes the new value straight into
 * Model. Because each callback is created with this component as receiver, the component
 * re-renders after each change. Three checkboxes gate nested sub-options that appear only while
 * their parent flag is true, so toggling a parent shows or hides its children on the next render.
 * Two helper methods supply the true/false label maps for the two radio groups, and the schedule
 * sub-form is delegated to a child component whose result replaces Model.ScheduleInfo.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.ScheduledTasks;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.TalleRex.ScheduledTasksParameters
{
    /// <summary>
    /// Holds no state of its own beyond the injected localizer and the Model reference, so
    /// everything it shows is read from Model again on each render.
    /// </summary>
    public class MosO365UsersSyncTaskParameters : ComponentBase
    {
        /// <summary>
        /// Used only for the user-priority labels; the group-mode labels and the group section
        /// label go through LocalizationHelper instead, so each key must exist in whichever source
        /// its call uses.
        /// </summary>
        [Inject] private IStringLocalizer<MosO365UsersSyncTaskParameters> L { get; set; }
        /// <summary>
        /// Defaults to a fresh instance so rendering does not dereference null when no model is
        /// passed; a parent that binds its own object gets that same object mutated in place by the
        /// input handlers below.
        /// </summary>
        [Parameter] public MosO365UsersSyncTaskParametersUi Model { get; set; } = new();
        [Parameter] public EventCallback<MosO365UsersSyncTaskParametersUi> ModelChanged { get; set; }

        /// <summary>
        /// Builds the label map for the user-conflict radio group, whose keys are the values
        /// written to Model.AadUserSyncPriority. A SortedDictionary orders false before true, so
        /// enumeration yields the AD-wins entry first and the AAD-wins entry second regardless of
        /// insertion order. A new dictionary is built on each call, which means on every render of
        /// that section.
        /// </summary>
        private SortedDictionary<bool, string> GetUserSyncPriorities()
        {
            return new SortedDictionary<bool, string>
                {
                    { true, L["AAD User Wins conflict"] },
                    { false, L["AD User Wins conflict"] }
                };
        }

        /// <summary>
        /// Builds the label map for the group mode radio: choosing the entry under the ADIsMaster
        /// key stores true in Model.GroupAdMasterSyncMode, and the other entry stores false. Unlike
        /// the user-priority map this is a plain Dictionary, so its entries are not sorted by key.
        /// </summary>
        private IDictionary<bool, string> GetSyncGroupsMode()
        {
            return new Dictionary<bool, string>()
                {
                    { true, LocalizationHelper.Localize<MosO365UsersSyncTaskParameters>(this, "ADIsMaster") },
                    { false, LocalizationHelper.Localize<MosO365UsersSyncTaskParameters>(this, "AADIsMaster") }
                };
        }

        /// <summary>
        /// The integer sequence numbers passed to each Open/Add call identify frames for Blazor's
        /// render-tree diff. They must stay constant per call site rather than being computed, and
        /// each conditional block keeps its own numbers so that adding or removing it between
        /// renders is matched correctly. Changing or reusing a number alters how existing inputs
        /// are matched and can reset their state.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // EditorWithLabelFor wraps the input. The For expression points it at the Model
            // property, while the actual editor is supplied as ChildContent.
            __builder.OpenComponent<EditorWithLabelFor<int>>(0);
            __builder.AddComponentParameter(1, "For", (Expression<Func<int>>)(() => Model.MaxNumberOfSimultaneousTasks));
            __builder.AddAttribute(2, "ChildContent", (RenderFragment)(builder =>
            {
                builder.OpenComponent<NumberInput<int>>(3);
                builder.AddComponentParameter(4, "Value", Model.MaxNumberOfSimultaneousTasks);
                // Passing `this` as receiver makes the framework call StateHasChanged on this
                // component after the assignment, which refreshes the shown values and the
                // conditional sections below.
                builder.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<int>(this, __value => Model.MaxNumberOfSimultaneousTasks = __value));
                builder.CloseComponent();
            }));
            __builder.CloseComponent();

            __builder.OpenComponent<EditorWithLabelFor<string>>(7);
            __builder.AddComponentParameter(8, "For", (Expression<Func<string>>)(() => Model.EmailAddressToNotify));
            __builder.AddAttribute(9, "ChildContent", (RenderFragment)(builder =>
            {
                builder.OpenComponent<TextInput<string>>(10);
                builder.AddComponentParameter(11, "Value", Model.EmailAddressToNotify);
                builder.AddComponentParameter(12, "ValueChanged", EventCallback.Factory.Create<string>(this, __value => Model.EmailAddressToNotify = __value));
                builder.CloseComponent();
            }));
            __builder.CloseComponent();

            __builder.OpenComponent<EditorWithLabelFor<string>>(14);
            __builder.AddComponentParameter(15, "For", (Expression<Func<string>>)(() => Model.TaskNameTitle));
            __builder.AddAttribute(16, "ChildContent", (RenderFragment)(builder =>
            {
                builder.OpenComponent<TextInput<string>>(17);
                builder.AddComponentParameter(18, "Value", Model.TaskNameTitle);
                builder.AddComponentParameter(19, "ValueChanged", EventCallback.Factory.Create<string>(this, __value => Model.TaskNameTitle = __value));
                builder.CloseComponent();
            }));
            __builder.CloseComponent();

            // CheckBoxFor takes For, Value and ValueChanged itself, with no ChildContent, unlike
            // the labelled editors above.
            __builder.OpenComponent<CheckBoxFor<bool>>(21);
            __builder.AddComponentParameter(22, "For", (Expression<Func<bool>>)(() => Model.SyncUsers));
            __builder.AddComponentParameter(23, "Value", Model.SyncUsers);
            __builder.AddComponentParameter(24, "ValueChanged", EventCallback.Factory.Create<bool>(this, __value => Model.SyncUsers = __value));
            __builder.CloseComponent();

            __builder.OpenComponent<CheckBoxFor<bool>>(26);
            __builder.AddComponentParameter(27, "For", (Expression<Func<bool>>)(() => Model.SyncGroups));
            __builder.AddComponentParameter(28, "Value", Model.SyncGroups);
            __builder.AddComponentParameter(29, "ValueChanged", EventCallback.Factory.Create<bool>(this, __value => Model.SyncGroups = __value));
            __builder.CloseComponent();
            // The group mode radio exists only while SyncGroups is true. When it is unchecked the
            // radio is removed, but Model.GroupAdMasterSyncMode keeps its last value.
            if(Model.SyncGroups)
            {
                __builder.OpenComponent<EditorWithLabel>(30);
                __builder.AddComponentParameter(31, "Label", LocalizationHelper.Localize<MosO365UsersSyncTaskParameters>(this, "GroupSyncMode"));
                __builder.AddComponentParameter(32, "Class", "ml-3 mt-2");
                __builder.AddAttribute(33, "ChildContent", (RenderFragment)(builder =>
                {
                    builder.OpenComponent<Radio<bool>>(34);
                    // A new items map is passed on each render. SelectedItem is the bool key
                    // matching the model value, and picking an item writes that key back through
                    // SelectedItemChanged.
                    builder.AddComponentParameter(36, "Items", GetSyncGroupsMode());
                    builder.AddComponentParameter(37, "Class", "ml-3");
                    builder.AddComponentParameter(38, "SelectedItem", Model.GroupAdMasterSyncMode);
                    builder.AddComponentParameter(39, "SelectedItemChanged", EventCallback.Factory.Create<bool>(this, __value => Model.GroupAdMasterSyncMode = __value));
                    builder.CloseComponent();
                }));
                __builder.CloseComponent();
            }
            // Rendered after the conditional group block, so the group mode radio appears directly
            // under its parent checkbox.
            __builder.OpenComponent<CheckBoxFor<bool>>(40);
            __builder.AddComponentParameter(41, "For", (Expression<Func<bool>>)(() => Model.SyncLicenses));
            __builder.AddComponentParameter(42, "Value", Model.SyncLicenses);
            __builder.AddComponentParameter(43, "ValueChanged", EventCallback.Factory.Create<bool>(this, __value => Model.SyncLicenses = __value));
            __builder.CloseComponent();

            __builder.OpenComponent<CheckBoxFor<bool>>(45);
            __builder.AddComponentParameter(46, "For", (Expression<Func<bool>>)(() => Model.SyncUsersAttributesAndRoles));
            __builder.AddComponentParameter(47, "Value", Model.SyncUsersAttributesAndRoles);
            __builder.AddComponentParameter(48, "ValueChanged", EventCallback.Factory.Create<bool>(this, __value => Model.SyncUsersAttributesAndRoles = __value));
            __builder.CloseComponent();
            // While SyncUsersAttributesAndRoles is true, both the test-mode checkbox and the
            // conflict-priority radio appear; both keep their stored values while hidden.
            if(Model.SyncUsersAttributesAndRoles)
            {
                __builder.OpenComponent<CheckBoxFor<bool>>(49);
                __builder.AddComponentParameter(50, "For", (Expression<Func<bool>>)(() => Model.IsSyncUsersAttributesTestMode));
                __builder.AddComponentParameter(51, "Class", "ml-3");
                __builder.AddComponentParameter(52, "Value", Model.IsSyncUsersAttributesTestMode);
                __builder.AddComponentParameter(53, "ValueChanged", EventCallback.Factory.Create<bool>(this, __value => Model.IsSyncUsersAttributesTestMode = __value));
                __builder.CloseComponent();

                // Labelled through EditorWithLabelFor over AadUserSyncPriority, unlike the group
                // radio, which gets a fixed localized label through EditorWithLabel.
                __builder.OpenComponent<EditorWithLabelFor<bool>>(55);
                __builder.AddComponentParameter(56, "For", (Expression<Func<bool>>)(() => Model.AadUserSyncPriority));
                __builder.AddComponentParameter(57, "Class", "ml-3 mt-2");
                __builder.AddAttribute(58, "ChildContent", (RenderFragment)(builder =>
                {
                    builder.OpenComponent<Radio<bool>>(59);
                    // With the sorted map, a model value of true selects the AAD-wins entry and
                    // false selects the AD-wins entry.
                    builder.AddComponentParameter(61, "Items", GetUserSyncPriorities());
                    builder.AddComponentParameter(62, "Class", "ml-3");
                    builder.AddComponentParameter(63, "SelectedItem", Model.AadUserSyncPriority);
                    builder.AddComponentParameter(64, "SelectedItemChanged", EventCallback.Factory.Create<bool>(this, __value => Model.AadUserSyncPriority = __value));
                    builder.CloseComponent();
                }));
                __builder.CloseComponent();
            }

            __builder.OpenComponent<CheckBoxFor<bool>>(65);
            __builder.AddComponentParameter(66, "For", (Expression<Func<bool>>)(() => Model.SyncEmailAddresses));
            __builder.AddComponentParameter(67, "Value", Model.SyncEmailAddresses);
            __builder.AddComponentParameter(68, "ValueChanged", EventCallback.Factory.Create<bool>(this, __value => Model.SyncEmailAddresses = __value));
            __builder.CloseComponent();
            // Only the unmatched-primary-email option depends on SyncEmailAddresses; it is hidden
            // whenever the parent is false, without resetting its value.
            if(Model.SyncEmailAddresses)
            {
                __builder.OpenComponent<CheckBoxFor<bool>>(69);
                __builder.AddComponentParameter(70, "For", (Expression<Func<bool>>)(() => Model.IsSyncUnmatchedPrimaryEmails));
                __builder.AddComponentParameter(71, "Class", "ml-3");
                __builder.AddComponentParameter(72, "Value", Model.IsSyncUnmatchedPrimaryEmails);
                __builder.AddComponentParameter(73, "ValueChanged", EventCallback.Factory.Create<bool>(this, __value => Model.IsSyncUnmatchedPrimaryEmails = __value));
                __builder.CloseComponent();
            }

            // The flags from here to the delete options are independent checkboxes with no nested
            // options.
            __builder.OpenComponent<CheckBoxFor<bool>>(74);
            __builder.AddComponentParameter(75, "For", (Expression<Func<bool>>)(() => Model.SyncDomains));
            __builder.AddComponentParameter(76, "Value", Model.SyncDomains);
            __builder.AddComponentParameter(77, "ValueChanged", EventCallback.Factory.Create<bool>(this, __value => Model.SyncDomains = __value));
            __builder.CloseComponent();

            __builder.OpenComponent<CheckBoxFor<bool>>(79);
            __builder.AddComponentParameter(80, "For", (Expression<Func<bool>>)(() => Model.FixSubscriptionsQuantity));
            __builder.AddComponentParameter(81, "Value", Model.FixSubscriptionsQuantity);
            __builder.AddComponentParameter(82, "ValueChanged", EventCallback.Factory.Create<bool>(this, __value => Model.FixSubscriptionsQuantity = __value));
            __builder.CloseComponent();

            __builder.OpenComponent<CheckBoxFor<bool>>(84);
            __builder.AddComponentParameter(85, "For", (Expression<Func<bool>>)(() => Model.SyncAzureBudgets));
            __builder.AddComponentParameter(86, "Value", Model.SyncAzureBudgets);
            __builder.AddComponentParameter(87, "ValueChanged", EventCallback.Factory.Create<bool>(this, __value => Model.SyncAzureBudgets = __value));
            __builder.CloseComponent();

            __builder.OpenComponent<CheckBoxFor<bool>>(89);
            __builder.AddComponentParameter(90, "For", (Expression<Func<bool>>)(() => Model.SyncAdministrativeUnits));
            __builder.AddComponentParameter(91, "Value", Model.SyncAdministrativeUnits);
            __builder.AddComponentParameter(92, "ValueChanged", EventCallback.Factory.Create<bool>(this, __value => Model.SyncAdministrativeUnits = __value));
            __builder.CloseComponent();

            __builder.OpenComponent<CheckBoxFor<bool>>(94);
            __builder.AddComponentParameter(95, "For", (Expression<Func<bool>>)(() => Model.RemoveOrphanedDLists));
            __builder.AddComponentParameter(96, "Value", Model.RemoveOrphanedDLists);
            __builder.AddComponentParameter(97, "ValueChanged", EventCallback.Factory.Create<bool>(this, __value => Model.RemoveOrphanedDLists = __value));
            __builder.CloseComponent();

            // The two delete flags are plain checkboxes; this form does not gate them behind any
            // other option, so each can be set on its own.
            __builder.OpenComponent<CheckBoxFor<bool>>(99);
            __builder.AddComponentParameter(100, "For", (Expression<Func<bool>>)(() => Model.DeleteUnmatchedUsers));
            __builder.AddComponentParameter(101, "Value", Model.DeleteUnmatchedUsers);
            __builder.AddComponentParameter(102, "ValueChanged", EventCallback.Factory.Create<bool>(this, __value => Model.DeleteUnmatchedUsers = __value));
            __builder.CloseComponent();

            __builder.OpenComponent<CheckBoxFor<bool>>(104);
            __builder.AddComponentParameter(105, "For", (Expression<Func<bool>>)(() => Model.DeleteUnmatchedGroups));
            __builder.AddComponentParameter(106, "Value", Model.DeleteUnmatchedGroups);
            __builder.AddComponentParameter(107, "ValueChanged", EventCallback.Factory.Create<bool>(this, __value => Model.DeleteUnmatchedGroups = __value));
            __builder.CloseComponent();

            // Schedule Info
            __builder.OpenComponent<ScheduleInfo>(109);
            // Passes the nested schedule object down to the child component. The child reports a
            // replacement through ModelChanged, and the handler swaps that reference into
            // Model.ScheduleInfo rather than copying fields.
            __builder.AddComponentParameter(110, "Model", Model.ScheduleInfo);
            __builder.AddComponentParameter(111, "ModelChanged", EventCallback.Factory.Create<ScheduleInfoUi>(this, __value => Model.ScheduleInfo = __value));
            __builder.CloseComponent();
        }
    }
}
