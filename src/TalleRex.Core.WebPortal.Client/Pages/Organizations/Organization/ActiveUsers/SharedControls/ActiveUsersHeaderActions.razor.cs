/*
 * Renders the header actions of the active-users list twice: once as a desktop strip of separate
 * buttons and import components, and once as a mobile strip that folds the same actions into one
 * split button's menu. Three flags decide what shows. CanAdd gates creating users and both
 * imports, CanSendReport gates the report action, and the Exchange import needs ShowExchangeImport
 * as well as CanAdd. Clicks and import results go straight to the parent's callbacks, and
 * OrgItemId and PackageId are passed down to each import component. No state is kept between
 * renders.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System;
using System.Collections.Generic;
using TalleRex.Core.WebPortal.Components; using TalleRex.Core.WebPortal.Components.FormControls; using TalleRex.Core.WebPortal.Components.FormControls.Button; using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Import; using TalleRex.Core.WebPortal.Dto.Shared;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;

public class ActiveUsersHeaderActions : ComponentBase
{
    [Parameter]
    public int OrgItemId { get; set; }

    [Parameter]
    public int PackageId { get; set; }

    [Parameter]
    public EventCallback CreateNewUser { get; set; }
        
    [Parameter]
    public EventCallback SendOrgUsersReport { get; set; }
        
    [Parameter]
    public EventCallback<KeyValuePair<int, string>> OnRunImportAadUsers { get; set; }
        
    [Parameter]
    public EventCallback<MessageEventArgs> OnImportAdUsersFinished { get; set; }
        
    [Parameter]
    public bool ShowExchangeImport { get; set; }
        
    /// <summary>
    /// Defaults to true, so the create and import actions appear unless the parent turns them off.
    /// </summary>
    [Parameter]
    public bool CanAdd { get; set; } = true;
        
    /// <summary>
    /// Defaults to true, so the report action appears unless the parent turns it off.
    /// </summary>
    [Parameter]
    public bool CanSendReport { get; set; } = true;
        
    [Inject]
    private IStringLocalizer<Index> Localize { get; set; }

    /// <summary>
    /// Each sequence number is a fixed literal tied to its call site, which lets the renderer match
    /// elements across renders as the flag-driven branches come and go, so any new call needs a
    /// number of its own.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "active-users-header-actions");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "desktop-actions");

        if (CanAdd)
        {
            builder.OpenComponent<Button>(4);
            builder.AddComponentParameter(5, "Style", ButtonStyle.Primary);
            // Wraps the parent's CreateNewUser callback so that a click on the button is passed on
            // to it unchanged.
            builder.AddComponentParameter(6, "OnClick", EventCallback.Factory.Create(this, CreateNewUser));
            builder.AddComponentParameter(7, "IconClass", "brilalin-plus");
            // Only this create button carries an Edit access requirement; the report button below
            // is given none.
            builder.AddComponentParameter(8, "Access", (AuthAccessType?)AuthAccessType.Edit);
            builder.AddComponentParameter(9, "ChildContent", (RenderFragment)(content => content.AddContent(10, Localize["CreateUser"].Value)));
            builder.CloseComponent();
        }

        if (CanSendReport)
        {
            builder.OpenComponent<Button>(11);
            builder.AddComponentParameter(12, "Style", ButtonStyle.OutlinePrimary);
            builder.AddComponentParameter(13, "OnClick", EventCallback.Factory.Create(this, SendOrgUsersReport));
            builder.AddComponentParameter(14, "IconClass", "brilalin-airplane");
            builder.AddComponentParameter(15, "ChildContent", (RenderFragment)(content => content.AddContent(16, Localize["SendOrgUsersReport"].Value)));
            builder.CloseComponent();
        }

        // The Office 365 import sits beside the buttons on desktop and follows CanAdd alone.
        if (CanAdd)
        {
            builder.OpenComponent<O365UsersImport>(17);
            builder.AddComponentParameter(18, "PackageId", PackageId);
            builder.AddComponentParameter(19, "OrgItemId", OrgItemId);
            builder.AddComponentParameter(20, "OnRunImportTask", EventCallback.Factory.Create<KeyValuePair<int, string>>(this, OnRunImportAadUsers));
            builder.CloseComponent();
        }

        // Both flags must hold; for example, ShowExchangeImport true with CanAdd false renders no
        // Exchange import in either layout.
        if (ShowExchangeImport && CanAdd)
        {
            builder.OpenComponent<ExchangeImport>(21);
            builder.AddComponentParameter(22, "PackageId", PackageId);
            builder.AddComponentParameter(23, "OrgItemId", OrgItemId);
            builder.AddComponentParameter(24, "ImportType", DirectoryEntryForImportFilter.UserAndMailboxes);
            builder.AddComponentParameter(25, "OnImportFinished", EventCallback.Factory.Create<MessageEventArgs>(this, OnImportAdUsersFinished));
            builder.CloseComponent();
        }

        builder.CloseElement();

        builder.OpenElement(26, "div");
        builder.AddAttribute(27, "class", "mobile-actions");

        // With CanAdd, the split button's main click creates a user, and the report and import
        // actions move into its menu.
        if (CanAdd)
        {
            builder.OpenComponent<SplitButton>(28);
            builder.AddComponentParameter(29, "Style", ButtonStyle.Primary);
            builder.AddComponentParameter(30, "OnMainClick", EventCallback.Factory.Create(this, CreateNewUser));
            builder.AddComponentParameter(31, "IconClass", "brilalin-plus");
            builder.AddComponentParameter(32, "ChildContent", (RenderFragment)(content => content.AddContent(33, Localize["CreateUser"].Value)));
            builder.AddComponentParameter(34, "MenuContent", (RenderFragment)(menu =>
            {
                if (CanSendReport)
                {
                    menu.OpenElement(35, "div");
                    menu.AddAttribute(36, "class", "actions-option");
                    // The parameterless report callback is adapted to a mouse event, so the
                    // MouseEventArgs from the click is discarded.
                    menu.AddAttribute(37, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SendOrgUsersReport));
                    menu.OpenElement(38, "i");
                    menu.AddAttribute(39, "class", "brilalin-airplane");
                    menu.CloseElement();
                    menu.AddContent(40, Localize["SendOrgUsersReport"].Value);
                    menu.CloseElement();
                }

                // The Office 365 import has no flag check here because this menu is built only
                // inside the CanAdd branch.
                menu.OpenComponent<O365UsersImport>(41);
                menu.AddComponentParameter(42, "PackageId", PackageId);
                menu.AddComponentParameter(43, "OrgItemId", OrgItemId);
                menu.AddComponentParameter(44, "OnRunImportTask", EventCallback.Factory.Create<KeyValuePair<int, string>>(this, OnRunImportAadUsers));
                menu.AddComponentParameter(45, "RenderAsMenuItem", true);
                menu.CloseComponent();

                // Checking ShowExchangeImport alone is enough here, since CanAdd is already true
                // in this branch.
                if (ShowExchangeImport)
                {
                    menu.OpenComponent<ExchangeImport>(46);
                    menu.AddComponentParameter(47, "PackageId", PackageId);
                    menu.AddComponentParameter(48, "OrgItemId", OrgItemId);
                    menu.AddComponentParameter(49, "ImportType", DirectoryEntryForImportFilter.UserAndMailboxes);
                    menu.AddComponentParameter(50, "OnImportFinished", EventCallback.Factory.Create<MessageEventArgs>(this, OnImportAdUsersFinished));
                    menu.AddComponentParameter(51, "RenderAsMenuItem", true);
                    menu.CloseComponent();
                }
            }));
            builder.CloseComponent();
        }
        else if (CanSendReport)
        {
            builder.OpenComponent<Button>(52);
            builder.AddComponentParameter(53, "Style", ButtonStyle.Primary);
            builder.AddComponentParameter(54, "OnClick", EventCallback.Factory.Create(this, SendOrgUsersReport));
            builder.AddComponentParameter(55, "IconClass", "brilalin-airplane");
            builder.AddComponentParameter(56, "ChildContent", (RenderFragment)(content => content.AddContent(57, Localize["SendOrgUsersReport"].Value)));
            builder.CloseComponent();
        }

        builder.CloseElement();

        builder.CloseElement();
    }
}
