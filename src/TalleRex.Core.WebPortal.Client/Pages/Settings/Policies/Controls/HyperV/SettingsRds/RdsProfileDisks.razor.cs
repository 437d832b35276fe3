/*
 * Shows and saves the RDS user profile disk policy settings for one user. On initialisation the
 * settings for UserId are fetched from the injected policies controller into Model while IsLoading
 * is held true. The render always draws the RDS tab strip. While loading it adds a spinner; once
 * loaded it adds a form with two collapsible panels bound two-way to Model. The chosen store setup
 * decides which list editors appear. A valid submit sends Model to the controller and replaces it
 * with the returned settings.
 */
using System.Linq.Expressions;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.FormGroups.CheckBoxList;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds.EditCollection;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HyperV.Rds;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.HyperV.SettingsRds;

/// <summary>
/// Model, UserId and IsLoading are not declared here, so they come from ControlBase; this class
/// fills Model on load, redraws it, and swaps it for the saved result on submit.
/// </summary>
public class RdsProfileDisks : ControlBase<SettingsRdsProfileDisks>
{
    /// <summary>
    /// The one source of data for this control: it both reads and writes the profile disk settings
    /// for UserId.
    /// </summary>
    [Inject]
    public IRdsPoliciesController RdsPoliciesController { get; set; }

    /// <summary>
    /// IsLoading is raised before the base initialisation, so any render that happens while
    /// awaiting draws the spinner instead of a form over a Model that is not yet loaded. If the
    /// fetch throws, IsLoading is never reset and the spinner stays.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        IsLoading = true;
        await base.OnInitializedAsync();

        Model = await RdsPoliciesController.GetRdsProfileDisksSettings(UserId);
        IsLoading = false;
    }

    /// <summary>
    /// Runs only through the form's OnValidSubmit, so it runs after validation passes; the returned
    /// settings replace Model, and the form then shows what the controller gave back.
    /// </summary>
    protected override async Task HandleSubmit()
    {
        Model = await RdsPoliciesController.SaveRdsProfileDisksSettings(UserId, Model);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The tab strip sits outside the loading check, so it is drawn in both the loading and
        // loaded states.
        builder.OpenComponent<RdsTabs>(0);
        builder.AddComponentParameter(1, "ActiveTab", Tabs.RdsProfileDisks);
        builder.AddComponentParameter(2, "UserId", UserId);
        builder.CloseComponent();
        // The loaded branch ends with an early return, so exactly one of form or spinner is ever
        // emitted.
        if (!IsLoading)
        {
            builder.OpenComponent<FormBase<SettingsRdsProfileDisks>>(3);
            builder.AddComponentParameter(4, "Model", Model);
            // Inside this branch IsLoading is always false, so the form always receives false
            // here.
            builder.AddComponentParameter(5, "IsLoading", IsLoading);
            builder.AddComponentParameter(6, "UserId", UserId);
            // Passing this as the receiver makes the component re-render after the awaited
            // HandleSubmit completes, which shows the replaced Model.
            builder.AddComponentParameter(7, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSubmit));
            // The form hands its EditContext to this fragment, but the fragment never reads it;
            // fields bind straight to Model.
            builder.AddComponentParameter(8, "ChildContent", (RenderFragment<EditContext>)(context => (RenderFragment)(builder2 =>
            {
                builder2.OpenComponent<CollapsedPanel>(9);
                builder2.AddComponentParameter(10, "ThinLayout", true);
                builder2.AddComponentParameter(11, "Class", "mb-2");
                builder2.AddAttribute(12, "Header", (RenderFragment)(builder3 =>
                {
                    builder3.AddContent(13, LocalizationHelper.Localize<RdsProfileDisks>(this, "General"));
                }));
                builder2.AddAttribute(14, "Body", (RenderFragment)(builder3 =>
                {
                    builder3.OpenComponent<CheckBoxFor<bool>>(15);
                    // For gives the checkbox the property expression for its label and validation,
                    // while Value plus ValueChanged form the two-way binding that writes back into
                    // Model.
                    builder3.AddComponentParameter(16, "For", (Expression<Func<bool>>)(() => Model.EnableProfileDisks));
                    builder3.AddComponentParameter(17, "Value", Model.EnableProfileDisks);
                    builder3.AddComponentParameter(18, "ValueChanged", EventCallback.Factory.Create<bool>(this, __value => Model.EnableProfileDisks = __value));
                    builder3.CloseComponent();
                    builder3.AddMarkupContent(19, "\r\n            ");
                    // The labelled wrapper takes MaximumSize through For, and the actual input is
                    // supplied separately as its child content.
                    builder3.OpenComponent<EditorWithLabelFor<int>>(20);
                    builder3.AddComponentParameter(21, "For", (Expression<Func<int>>)(() => Model.MaximumSize));
                    builder3.AddComponentParameter(22, "ChildContent", (RenderFragment)(builder4 =>
                    {
                        builder4.OpenComponent<NumberInput<int>>(23);
                        builder4.AddComponentParameter(24, "Value", Model.MaximumSize);
                        builder4.AddComponentParameter(25, "ValueChanged", EventCallback.Factory.Create<int>(this, __value => Model.MaximumSize = __value));
                        builder4.CloseComponent();
                    }));
                    builder3.CloseComponent();
                }));
                builder2.CloseComponent();
                builder2.AddMarkupContent(26, "\r\n        ");
                builder2.OpenComponent<CollapsedPanel>(27);
                builder2.AddComponentParameter(28, "ThinLayout", true);
                builder2.AddAttribute(29, "Header", (RenderFragment)(builder3 =>
                {
                    builder3.AddContent(30, LocalizationHelper.Localize<RdsProfileDisks>(this, "UserProfileDisksSettings"));
                }));
                builder2.AddAttribute(31, "Body", (RenderFragment)(builder3 =>
                {
                    // The radio group writes the chosen setup into Model.StoreSetup, and
                    // ItemsContent below draws the extra editors for a given setup value.
                    builder3.OpenComponent<RadioEnum<ProfileDiskStoreSetupUi>>(32);
                    builder3.AddComponentParameter(33, "ItemClass", "mb-1");
                    builder3.AddComponentParameter(34, "Inline", false);
                    builder3.AddComponentParameter(35, "SelectedItem", Model.StoreSetup);
                    builder3.AddComponentParameter(36, "SelectedItemChanged", EventCallback.Factory.Create<ProfileDiskStoreSetupUi>(this, __value => Model.StoreSetup = __value));
                    // The fragment receives an enum value and branches on it; values other than
                    // StoreAll and StoreFolders render nothing extra.
                    builder3.AddAttribute(37, "ItemsContent", (RenderFragment<ProfileDiskStoreSetupUi>)(selectedAction => (RenderFragment)(builder4 =>
                    {
                        // StoreAll pairs with an editor over ExcludeItems only.
                        if (selectedAction == ProfileDiskStoreSetupUi.StoreAll)
                        {
                            builder4.OpenComponent<EditorWithLabel>(38);
                            builder4.AddComponentParameter(39, "Label", LocalizationHelper.Localize<RdsProfileDisks>(this, "ItemsToExclude"));
                            builder4.AddComponentParameter(40, "ChildContent", (RenderFragment)(builder5 =>
                            {
                                builder5.OpenComponent<Pages.Organizations.Rds.Collections.EditTabs.Components.ProfileDiskPathEditor>(41);
                                // Only TargetList is passed, with no change callback, so the
                                // editor receives Model's list itself rather than a bound value.
                                builder5.AddComponentParameter(42, "TargetList", Model.ExcludeItems);
                                builder5.CloseComponent();
                            }));
                            builder4.CloseComponent();
                        }
                        // StoreFolders shows the predefined item choice followed by an editor over
                        // IncludeItems.
                        if (selectedAction == ProfileDiskStoreSetupUi.StoreFolders)
                        {
                            builder4.OpenComponent<EditorWithLabelFor<PredefinedProfileDiskItems>>(43);
                            builder4.AddComponentParameter(44, "For", (Expression<Func<PredefinedProfileDiskItems>>)(() => Model.PredefinedSelection));
                            builder4.AddComponentParameter(45, "ChildContent", (RenderFragment)(builder5 =>
                            {
                                builder5.OpenComponent<CheckBoxEnum<PredefinedProfileDiskItems>>(46);
                                builder5.AddComponentParameter(47, "ItemClass", "d-block");
                                // Each enum value's caption comes from the non-generic Localize
                                // overload, while other captions use the generic one keyed by this
                                // component.
                                builder5.AddComponentParameter(48, "LocalizedString", (Func<PredefinedProfileDiskItems, string>)(x => LocalizationHelper.Localize(x)));
                                builder5.AddComponentParameter(49, "Value", Model.PredefinedSelection);
                                builder5.AddComponentParameter(50, "ValueChanged", EventCallback.Factory.Create<PredefinedProfileDiskItems>(this, __value => Model.PredefinedSelection = __value));
                                builder5.CloseComponent();
                            }));
                            builder4.CloseComponent();
                            builder4.AddMarkupContent(51, "\r\n                        ");
                            builder4.OpenComponent<EditorWithLabel>(52);
                            builder4.AddComponentParameter(53, "Label", LocalizationHelper.Localize<RdsProfileDisks>(this, "ItemsToInclude"));
                            builder4.AddComponentParameter(54, "ChildContent", (RenderFragment)(builder5 =>
                            {
                                builder5.OpenComponent<Pages.Organizations.Rds.Collections.EditTabs.Components.ProfileDiskPathEditor>(55);
                                builder5.AddComponentParameter(56, "TargetList", Model.IncludeItems);
                                builder5.CloseComponent();
                            }));
                            builder4.CloseComponent();
                        }
                    })));
                    builder3.CloseComponent();
                }));
                builder2.CloseComponent();
            })));
            builder.CloseComponent();
            return;
        }

        // Shown only while IsLoading is true, because the loaded branch returns before reaching
        // here.
        builder.OpenComponent<Spinner>(57);
        builder.CloseComponent();
    }
}
