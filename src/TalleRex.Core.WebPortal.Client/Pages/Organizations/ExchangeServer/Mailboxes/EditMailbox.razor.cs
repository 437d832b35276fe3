/*
 * Provides the shared shell for every mailbox edit tab. It renders a page container for the
 * current tab's control, the user info header and the tab strip. Below those it shows either a
 * spinner while Model is null, or an EditForm that wraps the caller's content and a submit buttons
 * panel. A submit goes through HandleSubmit, which sets a busy flag and lets the parent populate
 * the model. It then optionally validates through the captured form, runs OnValidSubmit, clears
 * the flag, and returns to the mailbox list on Save and Exit. The _editForm and _buttonsPanel
 * references are captured during rendering, so they exist only after the form has rendered once.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components.FormControls;
using EditForm = TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Mailboxes.Components;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Mailboxes;

[Authorize]
public class EditMailbox<TEditorModel> : ComponentBase
{
  /// <summary>
  /// Captured from the rendered panel. IsSaveAndExitSubmit tells which save button started the
  /// current submit.
  /// </summary>
  private SubmitButtonsPanel _buttonsPanel;

  private EditForm _editForm;

  /// <summary>
  /// Drives the loading state of whichever save button was pressed.
  /// </summary>
  private bool _isUpdating;

  [Inject]
  private IJSRuntime JS { get; set; }

  [Inject]
  protected NavigationManager NavigationManager { get; set; }

  [Parameter]
  [EditorRequired]
  public int PackageId { get; set; }

  [Parameter]
  [EditorRequired]
  public int OrgItemId { get; set; }

  [Parameter]
  [SupplyParameterFromQuery(Name = "userId")]
  public int UserId { get; set; }

  [Parameter]
  [EditorRequired]
  public int? MailboxId { get; set; }

  [Parameter]
  public TEditorModel Model { get; set; }

  [Parameter]
  public RenderFragment ChildContent { get; set; }

  [Parameter]
  public bool HideSaveButtons { get; set; }

  [Parameter]
  public EditTabs CurrentTab { get; set; }

  [Parameter]
  public EventCallback<EditContext> OnValidSubmit { get; set; }

  [Parameter]
  public EventCallback OnPopulateModel { get; set; }

  [Parameter]
  public bool ValidationRequired { get; set; }

  [Parameter]
  public string PageTitle { get; set; }

  /// <summary>
  /// Calls OnPopulateModel before validating so the checks see the model as the parent has filled
  /// it in. An invalid result clears the busy flag and returns without calling OnValidSubmit.
  /// </summary>
  private async Task HandleSubmit(EditContext editContext)
  {
    _isUpdating = true;

    if (OnPopulateModel.HasDelegate)
      await OnPopulateModel.InvokeAsync();
    var valid = await IsValid();
    if (!valid)
    {
      _isUpdating = false;
      return;
    }
    try
    {
      if (OnValidSubmit.HasDelegate)
        await OnValidSubmit.InvokeAsync(editContext);
    }
    finally
    {
      // The busy state is cleared before any redirect, and also when the callback throws, so it
      // ends even when the user stays on the page after a plain Save.
      _isUpdating = false;
    }

    // Runs only if the callback did not throw, because an exception leaves the method from the
    // finally block.
    if (_buttonsPanel.IsSaveAndExitSubmit)
      RedirectBack();
  }

  /// <summary>
  /// When ValidationRequired is false, the expression short-circuits to true and _editForm is never
  /// touched.
  /// </summary>
  private async Task<bool> IsValid()
  {
    return !ValidationRequired || await _editForm.Validate();
  }

  /// <summary>
  /// Builds the mailbox list URL with no user id and with PackageId and OrgItemId as nullable ids.
  /// The local packageId is reused to hold OrgItemId before it is copied into orgItemId. Both Save
  /// and Exit and Cancel and Exit use this method.
  /// </summary>
  private void RedirectBack()
  {
    var tmp = NavigationManager;
    var control = Control.SpaceExchangeServer_Mailboxes;
    var packageId = PackageId;
    int? packageId1 = packageId;
    packageId = OrgItemId;
    int? orgItemId = packageId;
    var url = UrlInfo.BuildUrl(control, null, packageId1, orgItemId);
    tmp.NavigateTo(url);
  }

  protected override void BuildRenderTree(RenderTreeBuilder builder)
  {
    builder.OpenComponent<PageContainerExt>(0);
    // The page container's control follows the current tab, through the same mapping the tab links
    // use.
    builder.AddComponentParameter(1, "Control", EditMailboxHelper.GetControl(CurrentTab));
    builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(content =>
    {
      content.OpenComponent<UserInfo>(3);
      content.AddComponentParameter(4, "OrgItemId", OrgItemId);
      content.AddComponentParameter(5, "AccountId", MailboxId);
      content.AddComponentParameter(6, "PackageId", PackageId);
      content.AddComponentParameter(7, "ShowVip", true);
      content.CloseComponent();

      content.OpenComponent<EditMailboxTabs>(9);
      content.AddComponentParameter(10, "OrgItemId", OrgItemId);
      content.AddComponentParameter(11, "MailboxId", MailboxId);
      content.AddComponentParameter(12, "CurrentTab", CurrentTab);
      content.AddComponentParameter(13, "PackageId", PackageId);
      content.AddComponentParameter(14, "UserId", UserId);
      content.CloseComponent();

      // While Model is null, the early return skips the form, so neither component reference is
      // captured yet.
      if (Model == null)
      {
        content.OpenComponent<Spinner>(15);
        content.AddComponentParameter(16, "DisplayLabel", true);
        content.CloseComponent();
        return;
      }

      content.OpenComponent<EditForm>(17);
      content.AddComponentParameter(18, "Model", Model);
      // Form submits are routed to HandleSubmit, which decides for itself whether to validate.
      content.AddComponentParameter(19, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSubmit));
      content.AddComponentParameter(20, "ChildContent", (RenderFragment<EditContext>)(context => form =>
      {
        form.OpenElement(21, "div");
        form.AddAttribute(22, "class", "my-4");
        form.AddContent(23, ChildContent);
        form.CloseElement();

        form.OpenComponent<SubmitButtonsPanel>(25);
        form.AddComponentParameter(26, "ShowCancelAndExitButton", true);
        form.AddComponentParameter(27, "ShowSaveAndExitButton", !HideSaveButtons);
        form.AddComponentParameter(28, "ShowSaveButton", !HideSaveButtons);
        // The && short-circuits, so _buttonsPanel is read only while _isUpdating is true. By then
        // a submit has happened, so the panel has been captured. On the first render the null
        // reference is never read.
        form.AddComponentParameter(29, "IsSaveLoading", _isUpdating && !_buttonsPanel.IsSaveAndExitSubmit);
        form.AddComponentParameter(30, "IsSaveAndExitLoading", _isUpdating && _buttonsPanel.IsSaveAndExitSubmit);
        // Cancel navigates back without populating, validating or saving.
        form.AddComponentParameter(31, "OnCancelAndExitClick", EventCallback.Factory.Create(this, RedirectBack));
        form.AddComponentReferenceCapture(32, value => _buttonsPanel = (SubmitButtonsPanel)value);
        form.CloseComponent();
      }));
      content.AddComponentReferenceCapture(33, value => _editForm = (EditForm)value);
      content.CloseComponent();
    }));
    builder.CloseComponent();
  }
}
