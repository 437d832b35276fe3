/*
 * Renders the navigation strip of mailbox edit tabs and marks CurrentTab as selected. Each tab
 * links to its own page, built from the tab's control, the user, package and org item ids, and a
 * mailbox id query parameter. The tab list is set once in OnInitialized from every EditTabs value
 * except UserGeneral. That lazy query is enumerated again on each render.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.Tabs;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Mailboxes;

public class EditMailboxTabs : ComponentBase
{
  /// <summary>
  /// Null until OnInitialized runs, which Blazor does before the first render that enumerates it.
  /// </summary>
  IEnumerable<EditTabs>? _editTabs;

  [Parameter]
  [EditorRequired]
  public int PackageId { get; set; }

  [Parameter]
  [EditorRequired]
  public int OrgItemId { get; set; }

  [Parameter]
  public int UserId { get; set; }

  [Parameter]
  [EditorRequired]
  public int? MailboxId { get; set; }

  [Parameter]
  [EditorRequired]
  public EditTabs CurrentTab { get; set; }

  protected override void OnInitialized()
  {
    _editTabs = Enum.GetValues<EditTabs>().Where(t => t != EditTabs.UserGeneral);

    base.OnInitialized();
  }

  private string GetTabPage(EditTabs tab)
  {
    // Unlike the redirect in EditMailbox, this passes UserId, so tab links keep the user context.
    return UrlInfo.BuildUrl(EditMailboxHelper.GetControl(tab), UserId, PackageId, OrgItemId, GetExtraParams(tab));
  }

  private QueryParams GetExtraParams(EditTabs tab)
  {
    // The General tabs also carry the Context=User parameter. Every other tab carries only the
    // account id.
    if (tab == EditTabs.General || tab == EditTabs.UserGeneral)
    {
      QueryParams queryParams = new QueryParams
      {
        {
          QueryParam.SpaceExchangeServer_EoMailboxEditFeatures_AccountId, MailboxId.ToString()
        },
        {
          QueryParam.SpaceExchangeServer_EoMailboxEditFeatures_Context, "User"
        }
      };
      return queryParams;
    }

    QueryParams extraParams = new QueryParams
    {
      {
        QueryParam.SpaceExchangeServer_EoMailboxEditFeatures_AccountId, MailboxId.ToString()
      }
    };

    return extraParams;
  }

  protected override void BuildRenderTree(RenderTreeBuilder builder)
  {
    builder.OpenElement(0, "nav");
    builder.AddAttribute(1, "class", "mailbox-user-tabs");
    builder.AddAttribute(2, "aria-label", "Mailbox sections");
    builder.AddAttribute(3, "b-32dwseaepe");
    builder.OpenComponent<Tabs<EditTabs>>(4);
    builder.AddComponentParameter(5, "SelectedTabId", CurrentTab);
    builder.AddComponentParameter(6, "EnableMobileMode", (bool?)true);
    builder.AddComponentParameter(7, "Items", (RenderFragment)(items =>
    {
      foreach (var item in _editTabs)
      {
        items.OpenComponent<Tab<EditTabs>>(8);
        items.AddComponentParameter(9, "Id", item);
        items.AddComponentParameter(10, "NavItemClass", item == EditTabs.UserGeneral ? "nav-item ml-auto" : "nav-item");
        items.AddComponentParameter(11, "NavigateUrl", GetTabPage(item));
        items.AddComponentParameter(12, "ChildContent", (RenderFragment)(tabContent =>
        {
          // The label is the localized name of the enum value, not its raw identifier.
          tabContent.AddContent(13, LocalizationHelper.Localize<EditTabs>(item));
        }));
        items.CloseComponent();
      }
    }));
    builder.CloseComponent();
    builder.CloseElement();
  }
}
