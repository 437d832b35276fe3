/*
 * Renders the mailbox edit tab strip. It creates one tab for every Tabs value, each labelled with
 * its Control's Title and linked to a URL. The URL is built from that Control plus the user,
 * package, org item, account and mailbox name. The ActiveTab parameter selects which tab is
 * highlighted. GetControl is the single mapping from tab to page, used both for the link target
 * and the label.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.Tabs;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using System;
using System.Linq;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.Mailboxes.EditTabs;

public class EditTabs : ComponentBase
{
    [Parameter] public Tabs ActiveTab { get; set; }
    [Parameter, EditorRequired] public int OrgItemId { get; set; }
    [Parameter, EditorRequired] public int PackageId { get; set; }
    [Parameter, EditorRequired] public int AccountId { get; set; }
    [Parameter, EditorRequired] public int UserId { get; set; }
    [Parameter, EditorRequired] public string? Name { get; set; }

    /// <summary>
    /// For example, Tabs.UserGeneral maps to SpaceExchangeServer_EditUser with context "User",
    /// while every other tab sends context "EO". AccountId travels as a string, and Name may be
    /// null.
    /// </summary>
    private string BuildUrl(Tabs tab)
    {
        var control = GetControl(tab);
        return UrlInfo.BuildUrl(
            control: control,
            userId: UserId,
            packageId: PackageId,
            orgItemId: OrgItemId,
            queryParams: new()
            {
                { QueryParam.SpaceExchangeServer_Name, Name },
                { QueryParam.SpaceExchangeServer_EoMailboxEditFeatures_AccountId, AccountId.ToString() },
                { QueryParam.SpaceExchangeServer_EoMailboxEditFeatures_Context, tab == Tabs.UserGeneral ? "User" : "EO" }
            });
    }

    /// <summary>
    /// Any Tabs value without a case throws IndexOutOfRangeException. Because the render loop calls
    /// this for every enum value, a new Tabs member needs a case here or the whole strip fails to
    /// render.
    /// </summary>
    private static Control GetControl(Tabs tab)
    {
        return tab switch
        {
            Tabs.General => Control.SpaceExchangeServer_EoMailboxEditGeneral,
            Tabs.Settings => Control.SpaceExchangeServer_EoMailboxEditFeatures,
            Tabs.Rules => Control.SpaceExchangeServer_EoMailboxRules,
            Tabs.Organization => Control.SpaceExchangeServer_EoMailboxEditOrganization,
            Tabs.Addresses => Control.SpaceExchangeServer_EoMailboxEditEmailaddresses,
            Tabs.MailFlow => Control.SpaceExchangeServer_EoMailboxMailflow,
            Tabs.Delegation => Control.SpaceExchangeServer_EoMailboxEditDelegation,
            Tabs.OutOfOffice => Control.SpaceExchangeServer_EoMailboxOutofoffice,
            Tabs.Usage => Control.SpaceExchangeServer_EoMailboxEditUsage,
            Tabs.MailTip => Control.SpaceExchangeServer_EoMailboxEditMailtip,
            Tabs.Mobile => Control.SpaceExchangeServer_EoMailboxMobile,
            Tabs.MemberOf => Control.SpaceExchangeServer_EoMailboxEditMemberof,
            Tabs.UserGeneral => Control.SpaceExchangeServer_EditUser,
            Tabs.SignatureManagement => Control.SpaceExchangeServer_EoMailboxSignatures,
            _ => throw new IndexOutOfRangeException()
        };
    }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<Tabs<Tabs>>(0);
        __builder.AddComponentParameter(1, "SelectedTabId", ActiveTab);
        __builder.AddAttribute(2, "Items", (RenderFragment)(__builder2 =>
        {
            // Enum.GetValues returns members in ascending order of their underlying values, which
            // fixes the tab order.
            foreach (var item in Enum.GetValues(typeof(Tabs)).Cast<Tabs>())
            {
                __builder2.OpenComponent<Tab<Tabs>>(3);
                __builder2.AddComponentParameter(4, "Id", item);
                // The ml-auto class, Bootstrap's auto left margin, pushes the user tab to the far
                // end of the strip.
                __builder2.AddComponentParameter(5, "NavItemClass", item == Tabs.UserGeneral ? "nav-item ml-auto" : "nav-item");
                __builder2.AddComponentParameter(6, "NavigateUrl", BuildUrl(item));
                __builder2.AddComponentParameter(7, "ChildContent", (RenderFragment)(__builder3 =>
                {
                    // The label comes from the same Control that supplies the link, so title and
                    // target stay paired.
                    __builder3.AddContent(8, GetControl(item).Title);
                }
));
                __builder2.CloseComponent();
            }
        }));
        __builder.CloseComponent();
    }
}
