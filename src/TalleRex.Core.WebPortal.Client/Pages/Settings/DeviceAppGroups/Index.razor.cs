/*
 * Renders the device application groups settings page as a paged table, with sorting and search on
 * some columns, inside an Authorize component that asks for read access. The table gets its rows
 * from LoadGroups, which calls the injected controller, and its instance is captured into _table.
 * Each row links its name to an edit URL, shows its risk level as a coloured badge and has a
 * delete button that runs ConfirmDelete, which deletes through the controller and then reloads
 * _table.
 */
using System.Globalization;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.DeviceAppGroups;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/settings/application-groups/index")]
public class Index : ComponentBase
{
   /// <summary>
   /// Set by the component reference capture during rendering and unassigned before the first
   /// render, so only code that runs after rendering, such as a delete click, may use it.
   /// </summary>
   private SimpleTable<DeviceAppGroupUi> _table = null!;

   [Inject] protected IDeviceAppGroupsController Controller { get; set; } = null!;
   /// <summary>
   /// Passed to every JsHelper and ErrorHelper call, which drive the toasts, the confirmation
   /// prompt and the spinner.
   /// </summary>
   [Inject] protected IJSRuntime Js { get; set; } = null!;

   /// <summary>
   /// The table is given this loader rather than rows; it turns whatever sequence the controller
   /// returns into the array type the table's Data parameter expects.
   /// </summary>
   private async Task<DeviceAppGroupUi[]> LoadGroups()
   {
      var groups = await Controller.GetDeviceAppGroups();
      return groups.ToArray();
   }

   private static string BuildEditUrl(int id)
   {
      // The id is formatted with the invariant culture, so the query value does not depend on the
      // user's culture settings.
      return UrlInfo.BuildUrl(Control.DeviceAppGroups_Edit, queryParams: new QueryParams
      {
         {QueryParam.Id, id.ToString(CultureInfo.InvariantCulture)}
      });
   }

   /// <summary>
   /// Steps run in a fixed order: the local app count check, then the user prompt, then the server
   /// call. A non-empty group or a declined prompt never reaches the controller.
   /// </summary>
   private async Task ConfirmDelete(DeviceAppGroupUi group)
   {
      // A group with one or more apps is turned away on the client with a five-second error toast.
      // A count of zero passes through.
      if (group.AppCount > 0)
      {
         await JsHelper.ToastError(Js, LocalizationHelper.Localize<Index>(this, "Message_CannotDeleteNonEmpty"), timeout: 5000);
         return;
      }

      var confirmed = await JsHelper.Confirm(Js, LocalizationHelper.LocalizeFormat<Index>(this, "Message_ConfirmDelete", group.Name));
      if (!confirmed)
      {
         return;
      }

      try
      {
         // The spinner is disposed when the try block is left, whether the delete succeeded or
         // threw, so it is gone before any error toast appears.
         await using var spinner = await JsHelper.ShowSpinner(Js);
         await Controller.DeleteDeviceAppGroup(group.Id);
         await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<Index>(this, "Message_DeleteSuccess"), timeout: 5000);
         await _table.Reload();
      }
      catch (Exception ex)
      {
         // An exception from the delete, the success toast or the reload ends up here. It is shown
         // with the localized failure message for five seconds and is not rethrown.
         await ErrorHelper.ToastError(Js, ex, LocalizationHelper.Localize<Index>(this, "Message_DeleteFailed"), 5000);
      }
   }

   /// <summary>
   /// A value outside the five named members, such as an undefined number cast to the enum, falls
   /// back to its ToString output.
   /// </summary>
   private static string GetRiskLabel(RiskLevelUi level)
   {
      return level switch
      {
         RiskLevelUi.None => "None",
         RiskLevelUi.Low => "Low",
         RiskLevelUi.Medium => "Medium",
         RiskLevelUi.High => "High",
         RiskLevelUi.Critical => "Critical",
         _ => level.ToString()
      };
   }

   /// <summary>
   /// Classes run from secondary for None up to dark for Critical. Unknown values get the bare
   /// badge class, so the span still renders as a badge.
   /// </summary>
   private static string GetRiskBadgeClass(RiskLevelUi level)
   {
      return level switch
      {
         RiskLevelUi.None => "badge badge-secondary",
         RiskLevelUi.Low => "badge badge-info",
         RiskLevelUi.Medium => "badge badge-warning",
         RiskLevelUi.High => "badge badge-danger",
         RiskLevelUi.Critical => "badge badge-dark",
         _ => "badge"
      };
   }

   /// <summary>
   /// Builds the page tree by hand. The sequence numbers are fixed constants that the renderer uses
   /// to compare one render with the next, so each call keeps its own number and any new call needs
   /// a number not yet used in this method.
   /// </summary>
   protected override void BuildRenderTree(RenderTreeBuilder builder)
   {
      builder.OpenComponent<Authorize>(0);
      builder.AddComponentParameter(1, "Control", Control.DeviceAppGroups_Index);
      builder.AddComponentParameter(2, "Access", (AuthAccessType?)AuthAccessType.Read);
      // The table is built only inside the Authorize component's child content, which receives the
      // user's access for this control.
      builder.AddAttribute(3, "ChildContent", (RenderFragment<RoleAccessTypeUi>)(perm => authBuilder =>
      {
         authBuilder.OpenComponent<SimpleTable<DeviceAppGroupUi>>(4);
         authBuilder.AddComponentParameter(5, "Title", LocalizationHelper.Localize<Index>(this, "Title"));
         authBuilder.AddComponentParameter(6, "IconClass", IconsHelper.Class(Control.DeviceAppGroups_Index.Icon));
         authBuilder.AddComponentParameter(7, "Data", new Func<Task<DeviceAppGroupUi[]>>(LoadGroups));
         authBuilder.AddComponentParameter(8, "ShowPager", true);
         authBuilder.AddComponentParameter(9, "ShowPageSize", true);
         authBuilder.AddComponentParameter(10, "DefaultOrderByAsc", (Expression<Func<DeviceAppGroupUi, object>>)(x => x.Name));
         authBuilder.AddAttribute(11, "ActionsBar", (RenderFragment)(barBuilder =>
         {
            barBuilder.OpenComponent<LinkButton>(12);
            barBuilder.AddComponentParameter(13, "Class", "btn btn-primary");
            barBuilder.AddComponentParameter(14, "IconClass", "fas fa-plus");
            barBuilder.AddComponentParameter(15, "Url", UrlInfo.BuildUrl(Control.DeviceAppGroups_Add));
            // Each button carries the access type it is tied to: Create for this add button and
            // Delete for each row's delete button.
            barBuilder.AddComponentParameter(16, "Access", (AuthAccessType?)AuthAccessType.Create);
            barBuilder.AddAttribute(17, "ChildContent", (RenderFragment)(contentBuilder =>
            {
               contentBuilder.AddContent(18, LocalizationHelper.Localize<Index>(this, "Button_Add"));
            }));
            barBuilder.CloseComponent();
         }));
         authBuilder.AddAttribute(19, "Columns", (RenderFragment)(columnsBuilder =>
         {
            columnsBuilder.OpenComponent<SimpleColumn<DeviceAppGroupUi>>(20);
            columnsBuilder.AddComponentParameter(21, "Title", LocalizationHelper.Localize<Index>(this, "NameColumn"));
            columnsBuilder.AddComponentParameter(22, "Sortable", true);
            columnsBuilder.AddComponentParameter(23, "Searchable", true);
            // Name is both sortable and searchable. Description is searchable only, and the risk
            // level and app count columns are sortable only.
            columnsBuilder.AddComponentParameter(24, "For", (Expression<Func<DeviceAppGroupUi, object>>)(x => x.Name));
            columnsBuilder.AddAttribute(25, "ChildContent", (RenderFragment<DeviceAppGroupUi>)(row => cellBuilder =>
            {
               cellBuilder.OpenComponent<LinkButton>(26);
               cellBuilder.AddComponentParameter(27, "Url", BuildEditUrl(row.Id));
               cellBuilder.AddAttribute(28, "ChildContent", (RenderFragment)(linkBuilder =>
               {
                  linkBuilder.AddContent(29, row.Name);
               }));
               cellBuilder.CloseComponent();
            }));
            columnsBuilder.CloseComponent();
            columnsBuilder.AddMarkupContent(30, "\r\n            ");
            columnsBuilder.OpenComponent<SimpleColumn<DeviceAppGroupUi>>(31);
            columnsBuilder.AddComponentParameter(32, "Title", LocalizationHelper.Localize<Index>(this, "DescriptionColumn"));
            columnsBuilder.AddComponentParameter(33, "Sortable", false);
            columnsBuilder.AddComponentParameter(34, "Searchable", true);
            columnsBuilder.AddComponentParameter(35, "For", (Expression<Func<DeviceAppGroupUi, object>>)(x => x.Description));
            columnsBuilder.AddAttribute(36, "ChildContent", (RenderFragment<DeviceAppGroupUi>)(row => cellBuilder =>
            {
               cellBuilder.AddContent(37, row.Description);
            }));
            columnsBuilder.CloseComponent();
            columnsBuilder.AddMarkupContent(38, "\r\n            ");
            columnsBuilder.OpenComponent<SimpleColumn<DeviceAppGroupUi>>(39);
            columnsBuilder.AddComponentParameter(40, "Title", LocalizationHelper.Localize<Index>(this, "RiskColumn"));
            columnsBuilder.AddComponentParameter(41, "Sortable", true);
            columnsBuilder.AddComponentParameter(42, "For", (Expression<Func<DeviceAppGroupUi, object>>)(x => x.RiskLevel));
            columnsBuilder.AddAttribute(43, "ChildContent", (RenderFragment<DeviceAppGroupUi>)(row => cellBuilder =>
            {
               cellBuilder.OpenElement(44, "span");
               cellBuilder.AddAttribute(45, "class", GetRiskBadgeClass(row.RiskLevel));
               cellBuilder.AddContent(46, GetRiskLabel(row.RiskLevel));
               cellBuilder.CloseElement();
            }));
            columnsBuilder.CloseComponent();
            columnsBuilder.AddMarkupContent(47, "\r\n            ");
            columnsBuilder.OpenComponent<SimpleColumn<DeviceAppGroupUi>>(48);
            columnsBuilder.AddComponentParameter(49, "Title", LocalizationHelper.Localize<Index>(this, "AppCountColumn"));
            columnsBuilder.AddComponentParameter(50, "Sortable", true);
            columnsBuilder.AddComponentParameter(51, "For", (Expression<Func<DeviceAppGroupUi, object>>)(x => x.AppCount));
            columnsBuilder.AddAttribute(52, "ChildContent", (RenderFragment<DeviceAppGroupUi>)(row => cellBuilder =>
            {
               cellBuilder.AddContent(53, row.AppCount);
            }));
            columnsBuilder.CloseComponent();
            columnsBuilder.AddMarkupContent(54, "\r\n            ");
            columnsBuilder.OpenComponent<SimpleColumn<DeviceAppGroupUi>>(55);
            columnsBuilder.AddComponentParameter(56, "Title", LocalizationHelper.Localize<Index>(this, "ActionsColumn"));
            columnsBuilder.AddComponentParameter(57, "Sortable", false);
            columnsBuilder.AddAttribute(58, "ChildContent", (RenderFragment<DeviceAppGroupUi>)(row => cellBuilder =>
            {
               cellBuilder.OpenComponent<LinkButton>(59);
               cellBuilder.AddComponentParameter(60, "Access", (AuthAccessType?)AuthAccessType.Delete);
               cellBuilder.AddComponentParameter(61, "IconClass", "far fa-trash-alt");
               cellBuilder.AddComponentParameter(62, "Title", LocalizationHelper.Localize<Index>(this, "Button_Delete"));
               // Creating the callback with this component as receiver makes the page re-render
               // after the handler finishes. The lambda captures the row it was built for.
               cellBuilder.AddComponentParameter(63, "OnClick", EventCallback.Factory.Create(this, () => ConfirmDelete(row)));
               cellBuilder.CloseComponent();
            }));
            columnsBuilder.CloseComponent();
         }));
         // Stores the rendered table instance, which ConfirmDelete needs so it can reload the rows
         // after a delete.
         authBuilder.AddComponentReferenceCapture(64, value => _table = (SimpleTable<DeviceAppGroupUi>)value);
         authBuilder.CloseComponent();
      }));
      builder.CloseComponent();
   }
}
