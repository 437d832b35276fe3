/*
 * Base Blazor component for a transport rule's conditions section. On initialization it loads the
 * organization's message classifications into dropdown items, then lets the subclass set up its
 * conditions. Subclasses supply the selected-condition set, the map from conditions to rule
 * property names, and the grouped condition lists. Show and Hide add and remove conditions from
 * that set, and the picker offers only enum values not yet selected.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.TransportRules;

public abstract class ConditionsBaseSection : ComponentBase
{
    [Inject] protected IJSRuntime Js { get; set; } = null!;
    [Inject] protected ITransportRulesController Controller { get; set; } = null!;

    [Parameter, EditorRequired]
    public TransportRuleUi Rule { get; set; } = null!;
    [Parameter, EditorRequired]
    public int OrgItemId { get; set; }

    [Parameter, EditorRequired]
    public int PackageId { get; set; }
    
    /// <summary>
    /// Options include distribution lists, while MailboxesOptions holds the same account kinds
    /// without them.
    /// </summary>
    protected ExchangeAccountOptions Options = new()
        { Mailboxes = true, Contacts = true, SharedMailboxs = true, Equipments = true, Rooms = true, DistributionLists = true };
    protected ExchangeAccountOptions MailboxesOptions = new()
        { Mailboxes = true, Contacts = true, SharedMailboxs = true, Equipments = true, Rooms = true };
    
    public abstract HashSet<TransportRulesConditions> SelectedConditions { get; set; }
    /// <summary>
    /// Maps a condition to the name of a TransportRuleUi property that Show looks up by reflection,
    /// so each name must match a property exactly.
    /// </summary>
    protected abstract Dictionary<TransportRulesConditions, string> BooleanProperties { get; set; }
    protected abstract void InitializeConditions();
    protected abstract List<TransportRulesConditions> GetOtherConditions();
    protected abstract List<TransportRulesConditions> GetMembersConditions();
    protected abstract List<TransportRulesConditions> GetOtherExtraConditions();
    protected abstract List<TransportRulesConditions> GetMessageConditions();
    protected abstract List<TransportRulesConditions> GetMessageExtraConditions();
    protected abstract List<TransportRulesConditions> GetAttachmentConditions();
    protected abstract List<TransportRulesConditions> GetAttachmentExtraConditions();
    protected abstract List<TransportRulesConditions> GetSubjectConditions();
    protected abstract List<TransportRulesConditions> GetRecipientConditions();
    protected abstract List<TransportRulesConditions> GetRecipientExtraConditions();
    protected abstract List<TransportRulesConditions> GetSenderConditions();
    protected abstract List<TransportRulesConditions> GetSenderExtraConditions();
    protected DropdownItem<string>[] MessageClassifications { get; set; } =  [];
    public bool IsLoading { get; set; }
    protected override async Task OnInitializedAsync()
    {
      try
      {
        // Reset after the try/catch rather than in it, so the flag also clears when the fetch
        // fails.
        this.IsLoading = true;
        
        var messageClassifications = await Controller.GetMessageClassifications(OrgItemId);
        // Identity becomes the item value, and a null display name becomes an empty label.
        this.MessageClassifications = messageClassifications.Select<Core.WebPortal.Dto.Settings.Policies.HostedOrganization.MailboxRules.MailboxrRuleMessageClassificationUi, DropdownItem<string>>(x => new DropdownItem<string>(x.Identity, x.DisplayName ?? string.Empty)).ToArray();
        
        // Runs only when the classification fetch succeeds; on an exception a toast is shown and
        // conditions stay uninitialized.
        InitializeConditions();
        
      }
      catch (Exception ex)
      {
        await ErrorHelper.ToastError(Js, ex);
      }

      IsLoading = false;
      
      await base.OnInitializedAsync();
    }
    
    protected virtual DropdownItem<TransportRulesConditions>[] GetItems()
    {
      // If SelectedConditions holds two enum values, the dropdown lists every other value with its
      // localized label, so the list shrinks as conditions are shown.
      return Enum.GetValues<TransportRulesConditions>()
        .Where(item => !SelectedConditions.Contains(item))
        .Select(item => new DropdownItem<TransportRulesConditions>(item, LocalizationHelper.Localize(item))).ToArray();
    }
    
    protected virtual void Show(TransportRulesConditions? condition)
    {
      if (condition == null)
        return;


      
      SelectedConditions.Add(condition.Value);
      
      // A condition without a mapped property is only marked as shown.
      if(!BooleanProperties.TryGetValue(condition.Value, out var propName))
        return;

      var prop = typeof(TransportRuleUi).GetProperty(propName);
      // A missing property or one that is not bool is ignored, leaving Rule unchanged.
      if (prop != null && prop.PropertyType == typeof(bool))
      {
        prop.SetValue(Rule, true);
      }
    }

    protected bool IsShown(TransportRulesConditions? condition)
    {
      // A null condition is never reported as shown.
      return condition != null && SelectedConditions.Contains(condition.Value);
    }

    protected void Hide(TransportRulesConditions? condition)
    {
      if (condition != null)
      {
        // Only the selection changes; a bool property that Show set on Rule stays true.
        SelectedConditions.Remove(condition.Value);
      }
    }

    protected IList<TransportRulesConditions> GetConditions()
    {
      // The list from GetSenderConditions is extended in place and returned. Each group is
      // followed by its extra conditions, except that members conditions sit between the other and
      // other-extra groups.
      var conditions = GetSenderConditions();
      conditions.AddRange(GetSenderExtraConditions());
      conditions.AddRange(GetRecipientConditions());
      conditions.AddRange(GetRecipientExtraConditions());
      conditions.AddRange(GetSubjectConditions());
      conditions.AddRange(GetAttachmentConditions());
      conditions.AddRange(GetAttachmentExtraConditions());
      conditions.AddRange(GetMessageConditions());
      conditions.AddRange(GetMessageExtraConditions());
      conditions.AddRange(GetOtherConditions());
      conditions.AddRange(GetMembersConditions());
      conditions.AddRange(GetOtherExtraConditions());
      return conditions;
    }
}
