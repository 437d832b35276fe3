/*
 * A Blazor page that loads the system-wide settings model, shows it as a stack of collapsible
 * panels whose editors write changes straight back into that model, and saves it on a valid
 * submit. On start it first completes any pending SMTP OAuth step signalled by a cookie, then
 * loads the settings; the page shows a spinner until the model exists. The in-memory Model is the
 * shared state: every ValueChanged or ModelChanged callback mutates it, the syslog test reads its
 * unsaved values, and a save sends it and then replaces it with a fresh load. Errors from loading,
 * saving, testing or the OAuth steps are shown as toasts instead of being rethrown.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Settings.SystemSettings.Components;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Settings.SystemSettings;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.Core.WebPortal.Shared.Helpers;
using EditContext = Microsoft.AspNetCore.Components.Forms.EditContext;
using IComponent = Microsoft.AspNetCore.Components.IComponent;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.SystemSettings
{
  /// <summary>
  /// Access is gated twice: the attribute requires an authenticated user, and the PageContainerExt
  /// built below also checks Read access for this control.
  /// </summary>
  [Authorize]
  [Layout(typeof(MainLayout))]
  [Route("/settings/system-settings/index")]
  public class Index : ComponentBase
  {
    [Inject] private IStringLocalizer<Index> L { get; set; }
    [Inject] private ISystemSettingsSmtpController SystemSettingsSmtpController { get; set; }
    [Inject] private NavigationManager NavigationManager { get; set; }
    [Inject] private ISystemSettingsEditController SystemSettingsEditController { get; set; }
    [Inject] private IJSRuntime Js { get; set; }

    private SubmitButtonsPanel _submitButtonsPanel;
    /// <summary>
    /// Feeds IsSaveLoading on the submit panel; it is true only while HandleSubmit is running.
    /// </summary>
    private bool _isLoading;
    /// <summary>
    /// Feeds IsLoading on the syslog test button and is reset in a finally block, so a failed test
    /// never leaves the button stuck loading.
    /// </summary>
    private bool _isTesting;
    /// <summary>
    /// Stays null until OnInitializedAsync finishes, and BuildPageContent renders a spinner while
    /// it is null; it is never set back to null afterwards, even when loading fails.
    /// </summary>
    private SystemSettingsModel Model { get; set; }
    /// <summary>
    /// Set by reference capture after the form first renders, and used by OnUpdateSmtpRefreshToken
    /// to validate the whole form before the OAuth flow starts.
    /// </summary>
    private EditForm _form;

    /// <summary>
    /// Is set before AuthProcessFinish is called, so this component instance sends the session key
    /// at most once, even if that call throws.
    /// </summary>
    private bool _smtpAuthKeyIsUsed;

    /// <summary>
    /// Sequence numbers are fixed literals, so Blazor's diff can match frames between renders; the
    /// whole page body goes in as ChildContent of the container.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
      builder.OpenComponent<PageContainerExt>(0);
      builder.AddComponentParameter(1, "Control", Control.SystemSettings_Index);
      builder.AddComponentParameter(2, "ContainerClass", "");
      builder.AddComponentParameter(3, "AccessControl", Control.SystemSettings_Index);
      builder.AddComponentParameter(4, "Access", (AuthAccessType?)AuthAccessType.Read);
      builder.AddAttribute(5, "ChildContent", (RenderFragment)BuildPageContent);
      builder.CloseComponent();
    }

    /// <summary>
    /// The spinner branch uses sequences 0–1 and the form uses 2–6, so the diff never treats the
    /// two branches as the same frames.
    /// </summary>
    private void BuildPageContent(RenderTreeBuilder builder)
    {
      if (Model == null)
      {
        builder.OpenComponent<Spinner>(0);
        builder.AddComponentParameter(1, "DisplayLabel", true);
        builder.CloseComponent();
        return;
      }

      builder.OpenComponent<EditForm>(2);
      builder.AddComponentParameter(3, "Model", Model);
      // OnValidSubmit fires only after the EditForm's validation passes, so HandleSubmit never
      // sees a model that failed validation.
      builder.AddComponentParameter(4, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSubmit));
      // The EditContext argument is ignored; the fragment reads Model directly each time it
      // renders.
      builder.AddAttribute(5, "ChildContent", (RenderFragment<EditContext>)(context => BuildFormContent));
      builder.AddComponentReferenceCapture(6, value => _form = (EditForm)value);
      builder.CloseComponent();
    }

    private void BuildFormContent(RenderTreeBuilder builder)
    {
      builder.OpenComponent<CustomValidationSummary>(0);
      builder.CloseComponent();

      // Each panel gets its own outer sequence, from 1 to 21, and BuildPanel opens a region for
      // it, so the inner sequence numbers can restart at 0 in every panel body.
      BuildPanel(builder, 1, "Proxy Settings", body =>
        BuildSettingsComponent<ProxySettings, ProxySettingsModel>(body, Model.ProxySettings, value => Model.ProxySettings = value));

      BuildPanel(builder, 2, "Email Settings", body =>
      {
        body.OpenComponent<SmtpServerSettings>(0);
        // The SMTP component raises this when the user asks to refresh the OAuth token, which
        // leads to OnUpdateSmtpRefreshToken.
        body.AddComponentParameter(1, "OnUpdateRefreshToken", EventCallback.Factory.Create(this, OnUpdateSmtpRefreshToken));
        body.AddComponentParameter(2, "Model", Model.SmtpServerSettings);
        body.AddComponentParameter(3, "ModelChanged", EventCallback.Factory.Create<SmtpServerSettingsModel>(this, value => Model.SmtpServerSettings = value));
        body.CloseComponent();
      });

      BuildPanel(builder, 3, "Microsoft Teams Meetings", body =>
        BuildSettingsComponent<TeamsMeetingsSettings, TeamsMeetingsSettingsModel>(body, Model.TeamsMeetingsSettings, value => Model.TeamsMeetingsSettings = value));

      BuildPanel(builder, 4, "Backup Restore Settings", body =>
        BuildTextEditor(body, 0, () => Model.BackupsPath, Model.BackupsPath, value => Model.BackupsPath = value));

      BuildPanel(builder, 5, "Organization Password Reset Module", body =>
        BuildSettingsComponent<OrgPasswordResetSettings, OrgPasswordResetSettingsModel>(body, Model.OrgPasswordResetSettings, value => Model.OrgPasswordResetSettings = value));

      BuildPanel(builder, 6, "WebDAV Portal Settings", body =>
        BuildSettingsComponent<WebDavSettings, WebDavPortalSettingsModel>(body, Model.WebDavPortalSettings, value => Model.WebDavPortalSettings = value));

      BuildPanel(builder, 7, "Office Web Apps", body =>
        BuildSettingsComponent<OfficeWebAppsSettings, OfficeWebAppsSettingsModel>(body, Model.OfficeWebAppsSettings, value => Model.OfficeWebAppsSettings = value));

      BuildPanel(builder, 8, "Twilio", body =>
        BuildSettingsComponent<TwilioSettings, TwilioSettingsModel>(body, Model.TwilioSettings, value => Model.TwilioSettings = value));

      BuildPanel(builder, 9, "Google Analytics", body =>
        BuildSettingsComponent<GoogleAnalyticsSettings, GoogleAnalyticsSettingsModel>(body, Model.GoogleAnalyticsSettings, value => Model.GoogleAnalyticsSettings = value));

      BuildPanel(builder, 10, "Recaptcha", body =>
        BuildSettingsComponent<RecaptchaSettings, RecaptchaSettingsModel>(body, Model.RecaptchaSettings, value => Model.RecaptchaSettings = value));

      BuildPanel(builder, 11, "Reports", body =>
        BuildNumberEditor<int?>(body, 0, () => Model.SqlTimeoutSeconds, Model.SqlTimeoutSeconds, value => Model.SqlTimeoutSeconds = value));

      // The syslog body is a method rather than a lambda because the fields it shows depend on the
      // current model values.
      BuildPanel(builder, 12, "Syslog Audit events", BuildSyslogSettings);

      BuildPanel(builder, 13, "Regional Settings", body =>
        BuildSettingsComponent<RegionalSettings, RegionalSettingsModel>(body, Model.RegionalSettings, value => Model.RegionalSettings = value));

      BuildPanel(builder, 14, "Multithreading Tasks Settings", body =>
        BuildNumberEditor<int?>(body, 0, () => Model.MaxThreadsNumber, Model.MaxThreadsNumber, value => Model.MaxThreadsNumber = value));

      BuildPanel(builder, 15, "Account", body =>
      {
        BuildTextEditor(body, 0, () => Model.AccountPasswordResetLink, Model.AccountPasswordResetLink, value => Model.AccountPasswordResetLink = value);
        BuildTextEditor(body, 1, () => Model.PortalUrl, Model.PortalUrl, value => Model.PortalUrl = value);
      });

      BuildPanel(builder, 16, "Portal Client IP Address Filter", body =>
        BuildCheckBox(body, 0, () => Model.ClientIpFilterEnabled, Model.ClientIpFilterEnabled, value => Model.ClientIpFilterEnabled = value));

      BuildPanel(builder, 17, "Serveradmin Partner Organization", body =>
      {
        body.OpenComponent<DropdownList<OrgUi>>(0);
        // Reads Model.PartnerOrgSettings directly, so it must be set on every model this page
        // renders, including the empty one created after a load failure.
        body.AddComponentParameter(1, "DataSource", Model.PartnerOrgSettings.Organizations);
        body.AddComponentParameter(2, "TextField", (Func<OrgUi, string>)(i => i.Name));
        body.AddComponentParameter(3, "SelectedItem", Model.PartnerOrgSettings.SelectedOrganization);
        body.AddComponentParameter(4, "SelectedItemChanged", EventCallback.Factory.Create<OrgUi>(this, value => Model.PartnerOrgSettings.SelectedOrganization = value));
        body.CloseComponent();
      });

      BuildPanel(builder, 18, "PowerShell properties", body =>
        BuildCheckBox(body, 0, () => Model.UseDedicatedProcessesForExchangeOnline, Model.UseDedicatedProcessesForExchangeOnline, value => Model.UseDedicatedProcessesForExchangeOnline = value));

      BuildPanel(builder, 19, "UpdateDashboardSettings", body =>
      {
        // Built inline rather than through BuildNumberEditor because this input needs Min, Max and
        // Step, which limit it to 0–100 in steps of 0.01.
        body.OpenComponent<EditorWithLabelFor<double>>(0);
        body.AddComponentParameter(1, "For", (Expression<Func<double>>)(() => Model.UpdateDashboardWarningMessagePercentage));
        body.AddAttribute(2, "ChildContent", (RenderFragment)(input =>
        {
          input.OpenComponent<NumberInput<double>>(0);
          input.AddComponentParameter(1, "Min", 0d);
          input.AddComponentParameter(2, "Max", 100d);
          input.AddComponentParameter(3, "Step", 0.01);
          input.AddComponentParameter(4, "Value", Model.UpdateDashboardWarningMessagePercentage);
          input.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<double>(this, value => Model.UpdateDashboardWarningMessagePercentage = value));
          input.CloseComponent();
        }));
        body.CloseComponent();
      });

      BuildPanel(builder, 20, "Telemetry Settings", body =>
        BuildSettingsComponent<TelemetrySettings, TelemetrySettingsModel>(body, Model.TelemetrySettings, value => Model.TelemetrySettings = value));

      BuildPanel(builder, 21, "Audit Log", body =>
        BuildSettingsComponent<AuditLogSettings, AuditLogSettingsModel>(body, Model.AuditLogSettings, value => Model.AuditLogSettings = value));

      // Sequences 22–26 continue after the last panel region, 21, so the button panel never
      // collides with a panel frame.
      builder.OpenComponent<SubmitButtonsPanel>(22);
      builder.AddComponentParameter(23, "ShowSaveButton", true);
      // HandleSubmit does not call StateHasChanged itself. It relies on Blazor rendering when the
      // event handler first awaits and again when it finishes, so the button shows loading during
      // the save.
      builder.AddComponentParameter(24, "IsSaveLoading", _isLoading);
      builder.AddComponentParameter(25, "SaveAccess", (AuthAccessType?)AuthAccessType.Write);
      builder.AddComponentReferenceCapture(26, value => _submitButtonsPanel = (SubmitButtonsPanel)value);
      builder.CloseComponent();
    }

    /// <summary>
    /// Only the EnableSyslog checkbox is always shown. Server, protocol, format and the test button
    /// appear only while syslog is enabled, and the certificate option appears only for the TLS
    /// protocol. Each change re-renders the page, so fields appear or vanish as soon as the values
    /// change.
    /// </summary>
    private void BuildSyslogSettings(RenderTreeBuilder builder)
    {
      BuildCheckBox(builder, 0, () => Model.EnableSyslog, Model.EnableSyslog, value => Model.EnableSyslog = value);

      if (Model.EnableSyslog)
      {
        BuildTextEditor(builder, 1, () => Model.SyslogServer, Model.SyslogServer, value => Model.SyslogServer = value);

        // The first item of each tuple is the value stored in the model and the second is the
        // visible label.
        BuildSelectEditor(builder, 2, () => Model.SyslogProtocol, Model.SyslogProtocol, value => Model.SyslogProtocol = value,
          ("Tls", "TCP + TLS (default port 6514) — recommended"),
          ("Tcp", "TCP (default port 514)"),
          ("Udp", "UDP (default port 514)"));

        BuildSelectEditor(builder, 3, () => Model.SyslogFormat, Model.SyslogFormat, value => Model.SyslogFormat = value,
          ("Rfc5424", "RFC 5424 (structured data) — recommended"),
          ("Rfc3164", "RFC 3164 (BSD legacy)"));

        // This is an exact, case-sensitive match with the option value "Tls", so any other casing
        // coming from loaded settings hides the checkbox.
        if (Model.SyslogProtocol == "Tls")
        {
          BuildCheckBox(builder, 4, () => Model.SyslogTlsIgnoreCertErrors, Model.SyslogTlsIgnoreCertErrors, value => Model.SyslogTlsIgnoreCertErrors = value);
        }

        builder.OpenComponent<FormGroup>(5);
        builder.AddAttribute(6, "ChildContent", (RenderFragment)(group =>
        {
          group.OpenComponent<Button>(0);
          // The test button has Type Button, so clicking it does not submit the form. The test
          // uses the current, possibly unsaved, syslog values.
          group.AddComponentParameter(1, "OnClick", EventCallback.Factory.Create(this, TestSyslogHandler));
          group.AddComponentParameter(2, "Style", ButtonStyle.Secondary);
          group.AddComponentParameter(3, "Type", ButtonType.Button);
          group.AddComponentParameter(4, "IsLoading", _isTesting);
          group.AddAttribute(5, "ChildContent", (RenderFragment)(text =>
            text.AddContent(0, LocalizationHelper.Localize<Index>(this, "TestSyslogConnection"))));
          group.CloseComponent();
        }));
        builder.CloseComponent();
      }
    }

    /// <summary>
    /// The header string is used as the localization key, so changing a panel title also changes
    /// which localized text is looked up.
    /// </summary>
    private void BuildPanel(RenderTreeBuilder builder, int sequence, string header, RenderFragment body)
    {
      builder.OpenRegion(sequence);
      builder.OpenComponent<CollapsedPanel>(0);
      builder.AddComponentParameter(1, "ThinLayout", false);
      builder.AddComponentParameter(2, "BodyClass", "w-card-body ml-auto mr-auto");
      builder.AddAttribute(3, "Header", (RenderFragment)(title => title.AddContent(0, LocalizationHelper.Localize<Index>(this, header))));
      builder.AddAttribute(4, "Body", body);
      builder.CloseComponent();
      builder.CloseRegion();
    }

    /// <summary>
    /// This covers every panel whose component takes a Model and a ModelChanged parameter. Blazor
    /// matches those parameter names at runtime, so TComponent must declare both or rendering
    /// throws.
    /// </summary>
    private void BuildSettingsComponent<TComponent, TModel>(RenderTreeBuilder builder, TModel value, Action<TModel> setValue)
      where TComponent : notnull, IComponent
    {
      builder.OpenComponent<TComponent>(0);
      builder.AddComponentParameter(1, "Model", value);
      builder.AddComponentParameter(2, "ModelChanged", EventCallback.Factory.Create<TModel>(this, setValue));
      builder.CloseComponent();
    }

    /// <summary>
    /// Value and setValue are captured by the child fragment when the page is built. The For
    /// expression is passed separately so the wrapper can tie the input to the model property.
    /// </summary>
    private void BuildTextEditor(RenderTreeBuilder builder, int sequence, Expression<Func<string>> field, string value, Action<string> setValue)
    {
      builder.OpenRegion(sequence);
      builder.OpenComponent<EditorWithLabelFor<string>>(0);
      builder.AddComponentParameter(1, "For", field);
      builder.AddAttribute(2, "ChildContent", (RenderFragment)(input =>
      {
        input.OpenComponent<TextInput<string>>(0);
        input.AddComponentParameter(1, "Value", value);
        input.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
        input.CloseComponent();
      }));
      builder.CloseComponent();
      builder.CloseRegion();
    }

    /// <summary>
    /// This is the same pattern as BuildTextEditor, made generic so nullable integers such as
    /// SqlTimeoutSeconds and MaxThreadsNumber can use it.
    /// </summary>
    private void BuildNumberEditor<TValue>(RenderTreeBuilder builder, int sequence, Expression<Func<TValue>> field, TValue value, Action<TValue> setValue)
    {
      builder.OpenRegion(sequence);
      builder.OpenComponent<EditorWithLabelFor<TValue>>(0);
      builder.AddComponentParameter(1, "For", field);
      builder.AddAttribute(2, "ChildContent", (RenderFragment)(input =>
      {
        input.OpenComponent<NumberInput<TValue>>(0);
        input.AddComponentParameter(1, "Value", value);
        input.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create<TValue>(this, setValue));
        input.CloseComponent();
      }));
      builder.CloseComponent();
      builder.CloseRegion();
    }

    private void BuildCheckBox(RenderTreeBuilder builder, int sequence, Expression<Func<bool>> field, bool value, Action<bool> setValue)
    {
      builder.OpenRegion(sequence);
      builder.OpenComponent<CheckBoxFor<bool>>(0);
      builder.AddComponentParameter(1, "For", field);
      builder.AddComponentParameter(2, "Class", "input-group");
      builder.AddComponentParameter(3, "ShowLabel", true);
      builder.AddComponentParameter(4, "Value", value);
      builder.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<bool>(this, setValue));
      builder.CloseComponent();
      builder.CloseRegion();
    }

    private void BuildSelectEditor(RenderTreeBuilder builder, int sequence, Expression<Func<string>> field, string value, Action<string> setValue,
      params (string Value, string Text)[] options)
    {
      builder.OpenRegion(sequence);
      builder.OpenComponent<EditorWithLabelFor<string>>(0);
      builder.AddComponentParameter(1, "For", field);
      builder.AddAttribute(2, "ChildContent", (RenderFragment)(select =>
      {
        select.OpenElement(0, "select");
        select.AddAttribute(1, "class", "form-control");
        select.AddAttribute(2, "value", BindConverter.FormatValue(value));
        select.AddAttribute(3, "onchange", EventCallback.Factory.CreateBinder(this, setValue, value));
        select.SetUpdatesAttributeName("value");
        // Each option reuses sequences 4–6 on every pass of the loop, which is the usual
        // render-tree pattern for loops; the options are compared by position.
        foreach (var option in options)
        {
          select.OpenElement(4, "option");
          select.AddAttribute(5, "value", option.Value);
          select.AddContent(6, option.Text);
          select.CloseElement();
        }
        select.CloseElement();
      }));
      builder.CloseComponent();
      builder.CloseRegion();
    }

    /// <summary>
    /// Calls StateHasChanged before the first await so the button shows loading at once. A null
    /// SyslogServer is sent as an empty string; the other syslog values are sent as they are.
    /// </summary>
    private async Task TestSyslogHandler()
    {
      _isTesting = true;
      StateHasChanged();
      
      try
      {
        await SystemSettingsEditController.TestSyslogConnection(Model.SyslogServer ?? "", Model.SyslogProtocol, Model.SyslogFormat, Model.SyslogTlsIgnoreCertErrors);
        await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<Index>(this, "TestSyslogConnection_Success"));
      }
      catch (Exception ex)
      {
        await ErrorHelper.ToastError(Js, ex);
      }
      finally
      {
        _isTesting = false;
        StateHasChanged();
      }
    }

    /// <summary>
    /// The spinner is disposed in an inner finally, so it closes whether the save or the reload
    /// succeeds or throws. Any exception still reaches the outer catch and is shown as a toast.
    /// </summary>
    private async Task HandleSubmit()
    {
      _isLoading = true;

      try
      {
        var spinner = await JsHelper.ShowSpinner(Js, LocalizationHelper.Localize<Index>(this, "SavingSettings"));

        try
        {
          await SystemSettingsEditController.SaveSettings(Model);
          // The model is reloaded only after a successful save, so the page then shows the
          // server's copy. If SaveSettings throws, this line is skipped and the user's edits stay
          // in place. If only this reload throws, the save has already been done but the user
          // still sees an error toast.
          Model = await SystemSettingsEditController.LoadSettings();
          await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<Index>(this, "SettingsSaved"));
        }
        finally
        {
          // ShowSpinner may return null, so dispose is called only when a spinner object was
          // returned.
          if (spinner is not null) await spinner.DisposeAsync();
        }
      }
      catch (Exception e)
      {
        await ErrorHelper.ToastError(Js, e);
      }
      finally
      {
        _isLoading = false;
      }
    }

    /// <summary>
    /// The SMTP OAuth completion runs before LoadSettings, so any change it makes is in place
    /// before the settings are read. Any exception leaves an empty SystemSettingsModel, so the page
    /// shows the form instead of a spinner that never ends.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
      try
      {
        var commonJs = new CommonJS(Js);

        await RequestSmtpRefreshTokenUpdatingIfNeed(commonJs);
        Model = await SystemSettingsEditController.LoadSettings();

        // LoadErrors lets the server report partial failures while still returning a usable model.
        // All of them are shown together in one toast, and the model is still displayed.
        if (Model.LoadErrors.Any())
        {
          await ErrorHelper.ToastError(Js, new ApiException(Model.LoadErrors.Select(e => new ApiError { Message = e }).ToArray()));
        }
      }
      catch (Exception e)
      {
        await ErrorHelper.ToastError(Js, e);
        Model = new SystemSettingsModel();
      }

      await base.OnInitializedAsync();
    }

    /// <summary>
    /// A non-null cookie under SmtpOAuthSessionKey triggers completion of the OAuth flow. The
    /// cookie is deleted only after AuthProcessFinish and the toast both succeed. After a failure
    /// it stays, so a later page load, which creates a new instance with the flag cleared, tries
    /// again.
    /// </summary>
    private async Task RequestSmtpRefreshTokenUpdatingIfNeed(CommonJS commonJs)
    {
      var smtpSessionKey = await commonJs.GetCookie(SmtpServerSettingsModel.SmtpOAuthSessionKey);

      if (smtpSessionKey is not null && !_smtpAuthKeyIsUsed)
      {
        try
        {
          _smtpAuthKeyIsUsed = true;
          await SystemSettingsSmtpController.AuthProcessFinish(smtpSessionKey);
          await JsHelper.ToastSuccess(Js, L["Refresh token has been successfully updated."]);
          await commonJs.DeleteCookie(SmtpServerSettingsModel.SmtpOAuthSessionKey);
        }
        catch (Exception e)
        {
          await ErrorHelper.ToastError(Js, e);
        }
      }
    }

    /// <summary>
    /// Validates the whole form first and does nothing if validation fails. The start URL is built
    /// from the current, unsaved SMTP settings, and the page then navigates to it, leaving this
    /// page.
    /// </summary>
    private async Task OnUpdateSmtpRefreshToken()
    {
      try
      {
        if (await _form.Validate())
        {
          var url = await SystemSettingsSmtpController.GetAuthProcessStartUrl(Model.SmtpServerSettings);
          NavigationManager.NavigateTo(url, forceLoad: false, replace: false);
        }
      }
      catch (Exception e)
      {
        await ErrorHelper.ToastError(Js, e);
      }
    }
  }
}
