/*
 * Edits the delivery settings of a dynamic distribution list: a two-way sender choice and lists of
 * accepted and rejected accounts. DeliveryManagement loads the model through the injected
 * controller during EditBase's initialization. It keeps the sender choice and both account lists
 * in its own fields and renders them inside the shared EditDistributionList shell. On submit the
 * shell shows a spinner and has the page copy its fields back into the model. It validates only
 * when ValidationRequired is set, then calls the page's save callback and, for save-and-exit,
 * navigates to the SpaceExchangeServer_DynamicDistributionLists control URL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.DynamicDistributionGroups;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.DynamicDistributionList;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.NavTabs;
using Consts = TalleRex.Core.WebPortal.Shared.Consts;
using EditForm = TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.DynamicDistributionList.Edit;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/exchange-server/dynamic-distribution-list/delivery")]
public class DeliveryManagement : EditBase
{
  /// <summary>
  /// One options instance is passed to both account lists, so they offer the same enabled account
  /// kinds.
  /// </summary>
  private readonly ExchangeAccountOptions _options = new()
  {
    Contacts = true, Mailboxes = true, DistributionLists = true, Equipments = true, Rooms = true
  };

  /// <summary>
  /// Stays null until loading finishes; while it is null the shell renders its spinner instead of
  /// the form.
  /// </summary>
  private DeliveryManagementUi _model = null!;

  /// <summary>
  /// Holds the radio choice apart from the model; it reaches RequireSenderAuthenticationEnabled
  /// only in PopulateModel.
  /// </summary>
  private DeliveryManagementSenders _selectedType;
  /// <summary>
  /// Editable copies of the model's arrays, bound to the AccountsList components; null when the
  /// model had no array.
  /// </summary>
  private List<ExchangeAccountUi>? _acceptAccounts;
  private List<ExchangeAccountUi>? _rejectAccounts;

  protected override async Task InitializeAsync()
  {
    if (Identity != null)
    {
      // When Identity is missing nothing is loaded, so _model stays null and the shell keeps
      // showing its spinner.
      _model = await Controller.GetDeliveryManagement(OrgItemId, Identity);
      // Example: RequireSenderAuthenticationEnabled true selects Inside, false selects All;
      // PopulateModel reverses this mapping.
      _selectedType = _model.RequireSenderAuthenticationEnabled
        ? DeliveryManagementSenders.Inside
        : DeliveryManagementSenders.All;

      if (_model.AcceptAccounts != null) _acceptAccounts = _model.AcceptAccounts.ToList();
      if (_model.RejectAccounts != null) _rejectAccounts = _model.RejectAccounts.ToList();
    }
  }

  /// <summary>
  /// Called by the shell before validation and before SubmitAsync, so the saved model reflects the
  /// current radio and list state.
  /// </summary>
  private void PopulateModel()
  {
    _model.RequireSenderAuthenticationEnabled = _selectedType == DeliveryManagementSenders.Inside;
    // A null list becomes an empty array, so the update never sends null for either account set.
    _model.AcceptAccounts = _acceptAccounts != null ? _acceptAccounts.ToArray() : [];
    _model.RejectAccounts = _rejectAccounts != null ? _rejectAccounts.ToArray() : [];
  }

  /// <summary>
  /// Errors that escape the background action are shown as a toast rather than rethrown, so the
  /// shell goes on after this returns.
  /// </summary>
  private async Task SubmitAsync()
  {
    try
    {
      await BackgroundActions.RunActionAsync(async () =>
      {
        await Controller.UpdateDeliveryManagement(OrgItemId, _model);
      }, initMessage: LocalizationHelper.Localize(this, "Init.Management"),
        successMessage: LocalizationHelper.Localize(this, "Success.Management"),
        errorMessagePrefix: LocalizationHelper.Localize(this, "Error.Management"));
    }
    catch (Exception e)
    {
      await ErrorHelper.ToastError(Js, e);
    }
  }

  /// <summary>
  /// Sequence numbers must stay literal constants for Blazor's diffing; the gaps between them are
  /// harmless.
  /// </summary>
  protected override void BuildRenderTree(RenderTreeBuilder builder)
  {
    builder.OpenComponent<EditDistributionList<DeliveryManagementUi>>(0);
    builder.AddComponentParameter(1, "OrgItemId", OrgItemId);
    builder.AddComponentParameter(2, "PackageId", PackageId);
    builder.AddComponentParameter(3, "Identity", Identity);
    builder.AddComponentParameter(4, "CurrentTab", EditTabs.DeliveryManagement);
    builder.AddComponentParameter(5, "Model", _model);
    // Passed as the shell's save callback; the shell invokes it only after OnPopulateModel has run
    // and validation has passed.
    builder.AddComponentParameter(6, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SubmitAsync));
    builder.AddComponentParameter(7, "OnPopulateModel", EventCallback.Factory.Create(this, new Action(PopulateModel)));
    builder.AddAttribute(8, "ChildContent", (RenderFragment)(panelsBuilder =>
    {
      panelsBuilder.OpenComponent<CollapsedPanel>(9);
      panelsBuilder.AddAttribute(10, "Header", (RenderFragment)(headerBuilder =>
      {
        headerBuilder.AddContent(11, LocalizationHelper.Localize(this, "Header.Senders"));
      }));
      panelsBuilder.AddAttribute(12, "Body", (RenderFragment)(bodyBuilder =>
      {
        bodyBuilder.OpenComponent<EditorWithLabel>(13);
        bodyBuilder.AddComponentParameter(14, "Label", LocalizationHelper.Localize(this, "Label.Senders"));
        bodyBuilder.AddAttribute(15, "ChildContent", (RenderFragment)(editorBuilder =>
        {
          editorBuilder.OpenComponent<RadioEnum<DeliveryManagementSenders>>(16);
          editorBuilder.AddComponentParameter(17, "Inline", false);
          editorBuilder.AddComponentParameter(18, "SelectedItem", _selectedType);
          editorBuilder.AddComponentParameter(19, "SelectedItemChanged",
            EventCallback.Factory.Create<DeliveryManagementSenders>(this, value => { _selectedType = value; }));
          editorBuilder.CloseComponent();
        }));
        bodyBuilder.CloseComponent();
      }));
      panelsBuilder.CloseComponent();

      panelsBuilder.OpenComponent<CollapsedPanel>(21);
      panelsBuilder.AddAttribute(22, "Header", (RenderFragment)(headerBuilder =>
      {
        headerBuilder.AddContent(23, LocalizationHelper.Localize(this, "Header.Accept"));
      }));
      panelsBuilder.AddAttribute(24, "Body", (RenderFragment)(bodyBuilder =>
      {
        // The For expression points the labeled editor at the model's array, while the list edits
        // _acceptAccounts; the two meet only in PopulateModel.
        Expression<Func<ExchangeAccountUi[]>> acceptFor = () => _model.AcceptAccounts;
        bodyBuilder.OpenComponent<EditorWithLabelFor<ExchangeAccountUi[]>>(25);
        bodyBuilder.AddComponentParameter(26, "For", acceptFor);
        bodyBuilder.AddAttribute(27, "ChildContent", (RenderFragment)(listBuilder =>
        {
          // A spinner replaces the list while EditBase reports loading.
          if (!IsLoading)
          {
            listBuilder.OpenComponent<AccountsList>(28);
            listBuilder.AddComponentParameter(29, "HideIfGridEmpty", true);
            listBuilder.AddComponentParameter(30, "Options", _options);
            listBuilder.AddComponentParameter(31, "OrgItemId", OrgItemId);
            listBuilder.AddComponentParameter(32, "Accounts", _acceptAccounts);
            listBuilder.AddComponentParameter(33, "AccountsChanged",
              EventCallback.Factory.Create<List<ExchangeAccountUi>>(this, value => { _acceptAccounts = value; }));
            listBuilder.CloseComponent();
            return;
          }

          listBuilder.OpenComponent<Spinner>(34);
          listBuilder.CloseComponent();
        }));
        bodyBuilder.CloseComponent();
      }));
      panelsBuilder.CloseComponent();

      panelsBuilder.OpenComponent<CollapsedPanel>(36);
      panelsBuilder.AddAttribute(37, "Header", (RenderFragment)(headerBuilder =>
      {
        headerBuilder.AddContent(38, LocalizationHelper.Localize(this, "Header.Reject"));
      }));
      panelsBuilder.AddAttribute(39, "Body", (RenderFragment)(bodyBuilder =>
      {
        // Same pattern as the accept panel, bound to RejectAccounts and _rejectAccounts.
        Expression<Func<ExchangeAccountUi[]>> rejectFor = () => _model.RejectAccounts;
        bodyBuilder.OpenComponent<EditorWithLabelFor<ExchangeAccountUi[]>>(40);
        bodyBuilder.AddComponentParameter(41, "For", rejectFor);
        bodyBuilder.AddAttribute(42, "ChildContent", (RenderFragment)(listBuilder =>
        {
          if (!IsLoading)
          {
            listBuilder.OpenComponent<AccountsList>(43);
            listBuilder.AddComponentParameter(44, "HideIfGridEmpty", true);
            listBuilder.AddComponentParameter(45, "Options", _options);
            listBuilder.AddComponentParameter(46, "OrgItemId", OrgItemId);
            listBuilder.AddComponentParameter(47, "Accounts", _rejectAccounts);
            listBuilder.AddComponentParameter(48, "AccountsChanged",
              EventCallback.Factory.Create<List<ExchangeAccountUi>>(this, value => { _rejectAccounts = value; }));
            listBuilder.CloseComponent();
            return;
          }

          listBuilder.OpenComponent<Spinner>(49);
          listBuilder.CloseComponent();
        }));
        bodyBuilder.CloseComponent();
      }));
      panelsBuilder.CloseComponent();
    }));
    builder.CloseComponent();
  }
}

/// <summary>
/// Shared base that reads the page's context from the query string and wraps the subclass's loading
/// hook.
/// </summary>
public class EditBase : ComponentBase
{
  /// <summary>
  /// True only while OnInitializedAsync is awaiting InitializeAsync; subclasses read it while
  /// rendering.
  /// </summary>
  protected bool IsLoading { get; set; }

  [Parameter]
  [SupplyParameterFromQuery(Name = "orgItemId")]
  public int OrgItemId { get; set; }

  [Parameter]
  [SupplyParameterFromQuery(Name = "packageId")]
  public int PackageId { get; set; }

  [Parameter]
  [SupplyParameterFromQuery(Name = "id")]
  public string? Identity { get; set; }

  [CascadingParameter] public BackgroundActions BackgroundActions { get; set; } = null!;
  [Inject] public IExchangeServerDynamicDistributionListsController Controller { get; set; } = null!;

  [Inject] public IJSRuntime Js { get; set; } = null!;

  protected EditBase()
  {
  }

  /// <summary>
  /// Hook for subclasses to load their data; the default does nothing.
  /// </summary>
  protected virtual async Task InitializeAsync()
  {
    await Task.CompletedTask;
  }

  /// <summary>
  /// IsLoading is cleared even when loading throws, because the exception is caught and shown as a
  /// toast.
  /// </summary>
  protected override async Task OnInitializedAsync()
  {
    IsLoading = true;
    try
    {
      await InitializeAsync();
      // Runs after the subclass hook, so base initialization sees the loaded state.
      await base.OnInitializedAsync();
    }
    catch (Exception e)
    {
      await ErrorHelper.ToastError(Js, e);
    }

    IsLoading = false;
  }
}

[Authorize]
public class EditDistributionList<TEditorModel> : ComponentBase
{
  private SubmitButtonsPanel _buttonsPanel = null!;

  private EditForm _editForm = null!;
  private bool _isUpdating;

  [Parameter] public int PackageId { get; set; }

  [Parameter] public int OrgItemId { get; set; }

  [Parameter] public string? Identity { get; set; }

  [Parameter] public TEditorModel Model { get; set; } = default!;

  [Parameter] public RenderFragment? ChildContent { get; set; }

  [Parameter] public EditTabs CurrentTab { get; set; }

  [Parameter] public EventCallback<EditContext> OnValidSubmit { get; set; }
  [Parameter] public EventCallback OnPopulateModel { get; set; }
  [Parameter] public bool ValidationRequired { get; set; }

  [Inject] private IJSRuntime Js { get; set; } = null!;
  [Inject] protected NavigationManager NavigationManager { get; set; } = null!;

  /// <summary>
  /// Any tab without its own case, including Unspecified, maps to the group delegation control.
  /// </summary>
  private static Consts.Control GetControl(EditTabs currentTab)
  {
    return currentTab switch
    {
      EditTabs.General => Consts.Control.SpaceExchangeServer_DynamicDistributionListsEdit,
      EditTabs.DeliveryManagement => Consts.Control.SpaceExchangeServer_DynamicDistributionListsEditDeliveryManagement,
      EditTabs.MessageApproval => Consts.Control.SpaceExchangeServer_DynamicDistributionListsEditMessageApproval,
      EditTabs.EmailOptions => Consts.Control.SpaceExchangeServer_DynamicDistributionListsEditEmailOptions,
      EditTabs.MailTip => Consts.Control.SpaceExchangeServer_DynamicDistributionListsEditMailtip,
      _ => Consts.Control.SpaceExchangeServer_DynamicDistributionListsEditGroupDelegation
    };
  }

  private string GetTabPage(EditTabs tab)
  {
    var control = GetControl(tab);
    // Each tab URL carries the package, org item and Identity, so switching tabs keeps editing the
    // same list.
    return UrlInfo.BuildUrl(control, packageId: PackageId, orgItemId: OrgItemId,
      queryParams: new QueryParams { { QueryParam.Id, Identity } });
  }

  private NavTabItem[] GetTabs()
  {
    // Tabs follow the enum's declaration order, skipping Unspecified; only the tab equal to
    // CurrentTab is marked active.
    return Enum.GetValues<EditTabs>().Where(x => x is not EditTabs.Unspecified).Select(x => new NavTabItem
    {
      Text = LocalizationHelper.Localize(x), IsActive = x == CurrentTab, Url = GetTabPage(x)
    }).ToArray();
  }

  private async Task ValidSubmit(EditContext editContext)
  {
    // The spinner is disposed when the method exits, including when a callback throws.
    await using var spinner =
      await JsHelper.ShowSpinner(Js);
    if (OnPopulateModel.HasDelegate)
    {
      await OnPopulateModel.InvokeAsync();
    }

    if (await IsValid())
    {
      if (OnValidSubmit.HasDelegate)
      {
        // The flag is read while rendering to decide which save button shows as loading. It is
        // cleared after the callback returns or throws.
        _isUpdating = true;
        try
        {
          await OnValidSubmit.InvokeAsync(editContext);
        }
        finally
        {
          _isUpdating = false;
        }
      }

      // Reached only after the save callback has returned; if it throws, the finally block runs
      // and navigation is skipped.
      if (_buttonsPanel.IsSaveAndExitSubmit)
      {
        NavigationManager.NavigateTo(UrlInfo.BuildUrl(Consts.Control.SpaceExchangeServer_DynamicDistributionLists,
          packageId: PackageId, orgItemId: OrgItemId));
      }
    }
  }

  private async Task<bool> IsValid()
  {
    // The || short-circuits, so the form is validated only when ValidationRequired is true;
    // DeliveryManagement never sets it, so this page skips validation.
    return !ValidationRequired || await _editForm.Validate();
  }

  protected override void BuildRenderTree(RenderTreeBuilder builder)
  {
    builder.OpenComponent<PageContainerExt>(0);
    builder.AddComponentParameter(1, "Control", GetControl(CurrentTab));
    builder.AddAttribute(2, "ChildContent", (RenderFragment)(contentBuilder =>
    {
      // Covers the time before the page's model has loaded; tabs and form appear once Model is
      // non-null.
      if (Model == null)
      {
        contentBuilder.OpenComponent<Spinner>(3);
        contentBuilder.AddComponentParameter(4, "DisplayLabel", true);
        contentBuilder.CloseComponent();
        return;
      }

      contentBuilder.OpenComponent<NavTabs>(5);
      contentBuilder.AddComponentParameter(6, "Items", GetTabs());
      contentBuilder.AddComponentParameter(7, "Class", "mb-3");
      contentBuilder.CloseComponent();

      contentBuilder.OpenComponent<EditForm>(9);
      contentBuilder.AddComponentParameter(10, "Model", Model);
      contentBuilder.AddComponentParameter(11, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, ValidSubmit));
      contentBuilder.AddAttribute(12, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder =>
      {
        formBuilder.AddContent(13, ChildContent);
        formBuilder.OpenComponent<SubmitButtonsPanel>(15);
        formBuilder.AddComponentParameter(16, "ShowCancelAndExitButton", false);
        formBuilder.AddComponentParameter(17, "ShowSaveAndExitButton", true);
        formBuilder.AddComponentParameter(18, "SaveAccess", (AuthAccessType?)AuthAccessType.Write);
        formBuilder.AddComponentParameter(19, "ShowSaveButton", true);
        // Because && short-circuits, _buttonsPanel is read only while _isUpdating is true, which
        // happens during a submit after the panel reference was captured.
        formBuilder.AddComponentParameter(20, "IsSaveLoading", _isUpdating && !_buttonsPanel.IsSaveAndExitSubmit);
        formBuilder.AddComponentParameter(21, "IsSaveAndExitLoading", _isUpdating && _buttonsPanel.IsSaveAndExitSubmit);
        // Captures the buttons panel so ValidSubmit and rendering can ask which save button was
        // pressed.
        formBuilder.AddComponentReferenceCapture(22, value => _buttonsPanel = (SubmitButtonsPanel)value);
        formBuilder.CloseComponent();
      }));
      // Captures the form so IsValid can call Validate on it.
      contentBuilder.AddComponentReferenceCapture(23, value => _editForm = (EditForm)value);
      contentBuilder.CloseComponent();
    }));
    builder.CloseComponent();
  }
}
