/*
 * Code-behind for a Blazor component that edits one user role condition, made of a type picked
 * from a dropdown and a value. OnParametersSet rebuilds the dropdown items from the condition-type
 * enum each time parameters arrive. Each edit changes the bound Model in place, then raises
 * ModelChanged with it and afterwards OnChanged, in that order.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.UserRoles
{
   public partial class UserRoleConditionEditor
   {
      [Parameter]
      public UserRoleCondition Model { get; set; }
      [Parameter]
      public EventCallback<UserRoleCondition> ModelChanged { get; set; }
      [Parameter]
      public int OrgItemId { get; set; }
      [Parameter]
      public EventCallback OnChanged { get; set; }
      [Parameter]
      public bool TemplateMode { get; set; }
      [Parameter]
      public UserRoleConditionType[] DisabledTypes { get; set; } = [];

      private DropdownSelectorItem<string>[] _typeItems = [];

      protected override void OnParametersSet()
      {
         // In template mode OrgItemIdDynamic is left out, and each remaining type carries a flag
         // that is true when it is listed in DisabledTypes.
         _typeItems = [.. Enum.GetValues<UserRoleConditionType>()
            .Where(t => !TemplateMode || t != UserRoleConditionType.OrgItemIdDynamic)
            .Select(t => new DropdownSelectorItem<string>(t.ToString(), LocalizationHelper.Localize(t),
               DisabledTypes.Contains(t)))];
      }

      private async Task OnValueChanged(string[] locations)
      {
         // Only the first selected location is kept, and an empty selection stores an empty
         // string.
         Model.Value = locations.FirstOrDefault() ?? string.Empty;
         await ModelChanged.InvokeAsync(Model);
         await OnChangedCallBack();
      }

      private async Task OnTypeSelectedAsync(string value)
      {
         // A value that does not parse falls back to UserPropertyValue.
         var newType = Enum.TryParse<UserRoleConditionType>(value, out var t)
            ? t
            : UserRoleConditionType.UserPropertyValue;

         // Value is cleared only on a real type change, so picking the same type again keeps it,
         // and the callbacks fire either way.
         if (newType != Model.Type)
         {
            Model.Type = newType;
            Model.Value = string.Empty;
         }

         await ModelChanged.InvokeAsync(Model);
         await OnChangedCallBack();
      }

      private async Task OnChangedCallBack()
      {
         // OnChanged is optional, so it is invoked only when a handler is attached.
         if (OnChanged.HasDelegate)
         {
            await OnChanged.InvokeAsync();
         }
      }

      /// <summary>
      /// Raises the same two callbacks without changing Model itself.
      /// </summary>
      private async Task ValueChanged()
      {
         await ModelChanged.InvokeAsync(Model);
         await OnChangedCallBack();
      }
   }
}
