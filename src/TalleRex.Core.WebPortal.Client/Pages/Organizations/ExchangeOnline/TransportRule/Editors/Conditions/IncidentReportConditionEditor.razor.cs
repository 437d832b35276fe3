using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.DistributionList.SharedControls;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.TransportRule.Editors.Conditions.Base;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule.Enums;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.TransportRule.Editors.Conditions;

/// <summary>
/// Component for editing the 'incident report' action condition of an Exchange Online transport rule.
/// Provides support for specifying recipients who receive the report and the content to include.
/// </summary>
/// <typeparam name="T">The type representing the parent context for general rule actions.</typeparam>
public class IncidentReportConditionEditor<T> : ConditionEditorBase<T>
{
    #region Global Parameters
    /// <summary>
    /// Gets or sets the organization item ID used for loading tenant-specific recipient data.
    /// </summary>
    /// <remarks>
    /// This parameter must always be set by the parent component.
    /// </remarks>
    [Parameter, EditorRequired]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }
    #endregion

    #region Recipients
    /// <summary>
    /// Gets or sets the email address of the single report recipient.
    /// </summary>
    /// <remarks>
    /// This parameter must always be set by the parent.
    /// </remarks>
    [Parameter, EditorRequired]
    public EOAccount SelectedAccount { get; set; } = null!;

    /// <summary>
    /// Occurs when the <see cref="SelectedAccount"/> property changes.
    /// </summary>
    [Parameter]
    public EventCallback<EOAccount> SelectedAccountChanged { get; set; }

    /// <summary>
    /// The selector returns an array even in single-select mode; only exactly one entry becomes the
    /// recipient. Null, empty or more than one entry clears the selection, for example [a, b] gives
    /// null.
    /// </summary>
    private async Task OnSelectedAccountsChanged(EOAccount[] arg)
    {
        // null! stores a null in a non-nullable property; consumers must still check
        // SelectedAccount for null.
        SelectedAccount = arg is not null && arg.Length == 1 ? arg[0] : null!;
        await SelectedAccountChanged.InvokeAsync(SelectedAccount);
        NotifyFieldChanged();
    }
    #endregion Recipients

    #region ReportContent
    /// <summary>
    /// Gets or sets the content elements to include in the incident report.
    /// </summary>
    /// <remarks>
    /// This parameter must always be set by the parent.
    /// </remarks>
    [Parameter, EditorRequired]
    public List<string> ReportContent { get; set; }

    /// <summary>
    /// Rebuilt from the string list on each read, so every render parses ReportContent again.
    /// </summary>
    private ExchangeOnlineTransportRuleIncidentReportContent[] SelectedReportContent
    {
        get => GetReportContentEnum();
    }

    /// <summary>
    /// Occurs when the <see cref="ReportContent"/> property changes.
    /// </summary>
    [Parameter]
    public EventCallback<List<string>> ReportContentChanged { get; set; }

    #endregion ReportContent

    #region Lifecycle
    /// <inheritdoc />
    protected override async Task OnInitializedAsync()
    {
        // Initialize list content
        AccountListOptions = GetAccountListOptions(true, true, true, true);
        await base.OnInitializedAsync();
    }
    #endregion Lifecycle

    #region Helper
    /// <summary>
    /// Replaced in OnInitializedAsync; the default instance is only used before initialization
    /// finishes.
    /// </summary>
    private EOAccountOptions AccountListOptions { get; set; } = new();

    /// <summary>
    /// Wraps the single recipient as an array for the selector: null gives an empty array,
    /// otherwise one element.
    /// </summary>
    private EOAccount[] SelectedAccounts
    {
        get
        {
            if (SelectedAccount is null)
            {
                return [];
            }
            return [SelectedAccount];
        }
    }

    /// <summary>
    /// Converts the stored names to enum values with case ignored, so "sender" and "Sender" both
    /// match. A name that is not a member makes Enum.Parse throw during rendering.
    /// </summary>
    private ExchangeOnlineTransportRuleIncidentReportContent[] GetReportContentEnum()
    {
        if (ReportContent is null)
        {
            return [];
        }
        // Order and duplicates from ReportContent are kept as given.
        return [.. ReportContent.Select(x => Enum.Parse<ExchangeOnlineTransportRuleIncidentReportContent>(x, ignoreCase: true))];
    }

    /// <summary>
    /// Named flags keep the call site readable; all four account kinds are loaded for this
    /// recipient picker.
    /// </summary>
    private static EOAccountOptions GetAccountListOptions(bool loadMailboxes, bool loadPublicFolders, bool loadContacts, bool loadDistributionGroups)
    {
        return new EOAccountOptions()
        {
            DistributionLists = loadDistributionGroups,
            Mailboxes = loadMailboxes,
            Contacts = loadContacts,
            PublicFolders = loadPublicFolders
        };
    }
    #endregion Helper

    #region Event Action
    /// <inheritdoc />
    protected override async Task DeleteConditionAsync()
    {
        // Delete Fields
        SelectedAccount = null!;
        // Both Changed callbacks are raised with null, so the parent's bound values are cleared as
        // well.
        ReportContent = null!;

        // Inform parent on value changed
        await SelectedAccountChanged.InvokeAsync(SelectedAccount);
        // The callbacks are awaited in turn, recipient first and then contents, before validation
        // and the delete notice.
        await ReportContentChanged.InvokeAsync(ReportContent);

        // Validation runs after the parent has the cleared values and before ConditionDeleted is
        // raised.
        NotifyFieldChanged();

        // Inform parent on component delete
        await ConditionDeleted.InvokeAsync();
    }

    /// <summary>
    /// Enum values are stored as their names, the form that GetReportContentEnum parses back. A
    /// null array from the selector stores null, not an empty list.
    /// </summary>
    private async Task OnSelectedValuesChanged(ExchangeOnlineTransportRuleIncidentReportContent[] arg)
    {
        ReportContent = arg?.Select(x => x.ToString()).ToList();
        await ReportContentChanged.InvokeAsync(ReportContent);
        NotifyFieldChanged();
    }
    #endregion Event Action

    #region Rendering
    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ConditionContainerFor<T>>(0);
        builder.AddComponentParameter(1, "For", For);
        builder.AddComponentParameter(2, "DeleteConditionButtonClicked", EventCallback.Factory.Create(this, DeleteConditionAsync));
        builder.AddComponentParameter(3, "Visible", Visible);
        builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(content =>
        {
            // Editor field for the recipients of the incident report
            content.OpenComponent<EditorWithLabel>(5);
            // The label key is SelectedAccounts, the helper property, not SelectedAccount.
            content.AddComponentParameter(6, "Label", LocalizationHelper.Localize<IncidentReportConditionEditor<T>>(this, nameof(SelectedAccounts)));
            content.AddComponentParameter(7, "Class", "w-100");
            content.AddComponentParameter(8, "ChildContent", (RenderFragment)(field =>
            {
                field.OpenComponent<EOAccountSelector>(9);
                // The selector loads recipients for this organization item, so OrgItemId has to be
                // set before the first render.
                field.AddComponentParameter(10, "OrgItemId", OrgItemId);
                field.AddComponentParameter(11, "Options", AccountListOptions);
                // Single select matches the one-recipient model; OnSelectedAccountsChanged still
                // discards anything other than one entry.
                field.AddComponentParameter(12, "Multiple", false);
                field.AddComponentParameter(13, "SelectedAccounts", SelectedAccounts);
                field.AddComponentParameter(14, "SelectedAccountsChanged", EventCallback.Factory.Create<EOAccount[]>(this, OnSelectedAccountsChanged));
                field.AddComponentParameter(15, "Class", "w-100");
                field.CloseComponent();
            }));
            content.CloseComponent();

            // EditorField for the list of the report contents
            content.OpenComponent<EditorWithLabel>(16);
            content.AddComponentParameter(17, "Label", LocalizationHelper.Localize<IncidentReportConditionEditor<T>>(this, nameof(ReportContent)));
            content.AddComponentParameter(18, "Class", "w-100");
            content.AddComponentParameter(19, "ChildContent", (RenderFragment)(field =>
            {
                field.OpenComponent<Select2Enum<ExchangeOnlineTransportRuleIncidentReportContent>>(20);
                field.AddComponentParameter(21, "SelectedValues", SelectedReportContent);
                field.AddComponentParameter(22, "SelectedValuesChanged", EventCallback.Factory.Create<ExchangeOnlineTransportRuleIncidentReportContent[]>(this, OnSelectedValuesChanged));
                // Clearing is turned off, so the user removes contents one at a time; an empty
                // selection is still possible.
                field.AddComponentParameter(23, "AllowClear", false);
                // Several report contents may be chosen at once, in contrast to the single
                // recipient.
                field.AddComponentParameter(24, "Multiple", true);
                field.CloseComponent();
            }));
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }
    #endregion Rendering
}
