/*
 * Shows one quota as a text label with an optional progress gauge, or shows an on/off quota as a
 * coloured badge. On each parameter set, ComputeView asks GetQuotaLabel for the label text, its
 * visual type and whether a gauge applies. It then derives the display mode, the fill percentage
 * and a usage state that drives the CSS classes. For listed quota names the label is a
 * used-of-total line with an availability breakdown, and for mailboxes it adds a resource mailbox
 * count fetched from the package context. Rendering waits until a label exists and then lays out
 * label, value and gauge in one of three arrangements chosen by ProgressPlacement and Label.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Controllers.Shared.Quotas;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Packages.Quotas;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Shared.Quotas;

public class QuotaViewer : ComponentBase
{
    [Inject] public IQuotaViewerController QuotaViewerController { get; set; }

    /// <summary>
    /// Quota names that get the detailed used-of-total label, while other names fall through to the
    /// type-based labels in GetQuotaLabel.
    /// </summary>
    private readonly List<string> _quotaListText = new()
    {
        "InTheOrganization",
        "HostedSolution.Users",
        "HostedSolution.Domains",
        "Exchange2007.DiskSpace",
        "Exchange2007.Mailboxes",
        "HostedSolution.SecurityGroups",
        "HostedSolution.DeletedUsersBackupStorageSpace",
        "Mos.Office365Users"
    };

    [Parameter] public int QuotaTypeId { get; set; }

    [Parameter] public bool InTheOrganizationText { get; set; }

    [Parameter] public int QuotaUsedValue { get; set; }

    /// <summary>
    /// -1 means no usage elsewhere, and any other value is added to QuotaUsedValue in both the
    /// label and the gauge percentage.
    /// </summary>
    [Parameter] public int QuotaUsedOthersValue { get; set; }

    /// <summary>
    /// -1 means unlimited throughout this class, and for Boolean quotas 0 means disabled.
    /// </summary>
    [Parameter] [EditorRequired] public int QuotaValue { get; set; }

    /// <summary>
    /// Read only for Size quotas, where -1 hides the available part of the label.
    /// </summary>
    [Parameter] public int QuotaAvailable { get; set; }

    [Parameter] [EditorRequired] public int PackageId { get; set; }

    /// <summary>
    /// When set, this replaces the computed label text, but the gauge and state are still computed
    /// from the values.
    /// </summary>
    [Parameter] public string CustomLabel { get; set; }

    [Parameter] public string Label { get; set; }

    [Parameter] public bool DisplayGauge { get; set; } = true;

    [Parameter] public RenderFragment ChildContent { get; set; }

    [Parameter] public string QuotaName { get; set; } = string.Empty;

    [Parameter] public bool ShowQuotaLabelIcon { get; set; }

    [Parameter] public QuotaProgressPlacement ProgressPlacement { get; set; }

    private QuotaViewerMode _displayMode;

    private QuotaState _state;

    private bool _showProgress;

    private int _percent;

    private const string TEXT_OF = "Text.Of";

    private const string TEXT_ENABLED = "Text.Enabled";

    private const string TEXT_DISABLED = "Text.Disabled";

    private const string TEXT_AVAILABLE = "Text.Available";

    private const string TEXT_UNLIMITED = "Text.Unlimited";

    private const string TEXT_IN_OTHERS = "Text.InOthers";

    private const string TEXT_IN_THE_ORGANIZATION = "Text.InTheOrganization";

    /// <summary>
    /// Null until the first ComputeView finishes, and BuildRenderTree renders nothing while it is
    /// null.
    /// </summary>
    private string _quotaLabel;

    protected override async Task OnParametersSetAsync()
    {
        await ComputeView();
    }

    /// <summary>
    /// Builds the label text, its colour type and whether a gauge applies, in three stages. The
    /// detailed breakdown is used for listed names or when InTheOrganizationText is set, but only
    /// when a usage of zero or more is given. After that come the Boolean and Size type labels, and
    /// otherwise the bare limit.
    /// </summary>
    private async Task<QuotaLabelUi> GetQuotaLabel(QuotaLabelInputOptions options)
    {
        var result = new QuotaLabelUi();

        if (options.QuotaUsedValue > -1)
        {
            if (options.InTheOrganizationText || _quotaListText.Contains(options.QuotaName))
            {
                // In this branch the name is either listed, and so non-empty, or
                // InTheOrganizationText is set, so usedLabel always becomes the
                // in-the-organization text.
                var usedLabel = options.InTheOrganizationText
                    ? LocalizationHelper.Localize<QuotaViewer>(this, TEXT_IN_THE_ORGANIZATION)
                    : !string.IsNullOrEmpty(options.QuotaName)
                        ? LocalizationHelper.Localize<QuotaViewer>(this, TEXT_IN_THE_ORGANIZATION)
                        : "";

                var info = string.Empty;

                string no;

                // Without usage elsewhere, the headline count is this package's usage alone; for
                // example, limit 10 and used 4 gives 4, the localized of text, 10, then (6 and the
                // available text).
                if (options.QuotaUsedOthersValue == -1)
                {
                    if (options.QuotaValue != -1)
                    {
                        info =
                            $"({options.QuotaValue - options.QuotaUsedValue} {LocalizationHelper.Localize<QuotaViewer>(this, TEXT_AVAILABLE)})";

                        // Mailbox quotas on a real package split the usage into regular and
                        // resource mailboxes, which needs an awaited controller call for the
                        // package context.
                        if (options.QuotaName == "Exchange2007.Mailboxes" && options.PackageId > 0)
                        {
                            var context =
                                await QuotaViewerController.GetPackageContext(options.PackageId);


                            var resourceMailBoxQuota = context.QuotasArray
                                .FirstOrDefault(q => q.QuotaName == "Exchange2013.ResourceMailboxes")
                                ?.QuotaUsedValue;

                            var mailBoxQuota = options.QuotaUsedValue;
                            var resourceMailBoxQuotaStr = "";

                            // Resource mailboxes are subtracted and listed only when the context
                            // has that quota with a positive usage. For example, used 12, resource
                            // 2 and limit 20 reads (10 mailboxes, 2 resource mailboxes, 8
                            // available), and the available count still uses the full 12.
                            if (resourceMailBoxQuota != null)
                                if (resourceMailBoxQuota > 0)
                                {
                                    mailBoxQuota = mailBoxQuota - resourceMailBoxQuota.GetValueOrDefault();
                                    resourceMailBoxQuotaStr +=
                                        $", {resourceMailBoxQuota} {LocalizationHelper.Localize<QuotaViewer>(this, "Text.RESOURCE_MAILBOX_QUOTA")}";
                                }

                            info =
                                $"({mailBoxQuota} {LocalizationHelper.Localize<QuotaViewer>(this, "Text.MAILBOX_QUOTA")}{resourceMailBoxQuotaStr}, {options.QuotaValue - options.QuotaUsedValue} {LocalizationHelper.Localize<QuotaViewer>(this, TEXT_AVAILABLE)})";
                        }
                    }

                    no = options.QuotaUsedValue.ToString();
                }
                else
                {
                    // With usage elsewhere the headline counts both. For example, used 3, others 5
                    // and limit 10 gives 8 of 10 (3 in the organization, 5 in others, 2
                    // available), and an unlimited limit drops the available part.
                    info = options.QuotaValue == -1
                        ? $"({options.QuotaUsedValue} {usedLabel}, {options.QuotaUsedOthersValue} {LocalizationHelper.Localize<QuotaViewer>(this, TEXT_IN_OTHERS)})"
                        : $"({options.QuotaUsedValue} {usedLabel}, {options.QuotaUsedOthersValue} {LocalizationHelper.Localize<QuotaViewer>(this, TEXT_IN_OTHERS)}, {options.QuotaValue - options.QuotaUsedValue - options.QuotaUsedOthersValue} {LocalizationHelper.Localize<QuotaViewer>(this, TEXT_AVAILABLE)})";

                    no = (options.QuotaUsedValue + options.QuotaUsedOthersValue).ToString();
                }

                result.Label =
                    $"{no} {LocalizationHelper.Localize<QuotaViewer>(this, TEXT_OF)} {(options.QuotaValue != -1 ? options.QuotaValue.ToString() : LocalizationHelper.Localize<QuotaViewer>(this, TEXT_UNLIMITED))} {info}";

                if (options.QuotaUsedValue < 0 & options.QuotaValue == -1)
                    result.Label = LocalizationHelper.Localize<QuotaViewer>(this, TEXT_UNLIMITED);

                // The gauge is offered only for a finite limit.
                result.Visible = options.QuotaValue != -1;

                return result;
            }
        }

        // For Boolean quotas, 0 is disabled and shown as danger, any other value is enabled and
        // shown as success, and no gauge is shown.
        if (options.QuotaTypeId == QuotaTypeUi.Boolean)
        {
            result.Label = options.QuotaValue == 0
                ? LocalizationHelper.Localize<QuotaViewer>(this, TEXT_DISABLED)
                : LocalizationHelper.Localize<QuotaViewer>(this, TEXT_ENABLED);

            result.Type = options.QuotaValue == 0 ? QuotaLabelType.Danger : QuotaLabelType.Success;

            result.Visible = false;
        }
        else if (options.QuotaTypeId == QuotaTypeUi.Size)
        {
            // Size quotas use the caller's QuotaAvailable instead of computing it; for example,
            // used 300, limit 500 and available 200 gives 300 of 500 (200 available).
            var available = "";

            if (options.QuotaAvailable != -1)
                available = $"({options.QuotaAvailable} {LocalizationHelper.Localize<QuotaViewer>(this, TEXT_AVAILABLE)})";

            result.Label =
                $"{options.QuotaUsedValue} {LocalizationHelper.Localize<QuotaViewer>(this, TEXT_OF)} {(options.QuotaValue != -1 ? options.QuotaValue.ToString() : LocalizationHelper.Localize<QuotaViewer>(this, TEXT_UNLIMITED))} {available}";

            // A negative usage with an unlimited limit collapses the label to the unlimited text
            // alone.
            if (options.QuotaUsedValue < 0 & options.QuotaValue == -1)
                result.Label = LocalizationHelper.Localize<QuotaViewer>(this, TEXT_UNLIMITED);

            result.Visible = options.QuotaValue != -1;
        }
        else
        {
            // Any other type shows only the limit, or the unlimited text for -1, and never a
            // gauge.
            result.Label = options.QuotaValue != -1
                ? options.QuotaValue.ToString()
                : LocalizationHelper.Localize<QuotaViewer>(this, TEXT_UNLIMITED);

            result.Visible = false;
        }

        return result;
    }

    // Calcul de l'état visuel (mode, couleur de jauge, pourcentage) : pourcentage = utilisé/total
    // sur l'enveloppe du package, seuils à 80 % et 100 %.
    private async Task ComputeView()
    {
        var quotaLabel = await GetQuotaLabel(new QuotaLabelInputOptions
        {
            QuotaName = QuotaName,
            PackageId = PackageId,
            QuotaValue = QuotaValue,
            QuotaUsedValue = QuotaUsedValue,
            InTheOrganizationText = InTheOrganizationText,
            QuotaUsedOthersValue = QuotaUsedOthersValue,
            QuotaTypeId = (QuotaTypeUi)QuotaTypeId,
            QuotaAvailable = QuotaAvailable
        });

        _quotaLabel = CustomLabel ?? quotaLabel.Label;

        if (QuotaTypeId == (int)QuotaTypeUi.Boolean)
        {
            _displayMode = QuotaViewerMode.Badge;
            // An enabled flag maps to the Low state and a disabled one to None, and the gauge and
            // percentage are forced off.
            _state = quotaLabel.Type == QuotaLabelType.Success ? QuotaState.Low : QuotaState.None;
            // Activé → brilalin-rounded-mark, désactivé → brilalin-circle-cross.
            _badgeIcon = _state == QuotaState.Low ? "brilalin-rounded-mark" : "brilalin-circle-cross";
            _showProgress = false;
            _percent = 0;
            return;
        }

        _displayMode = QuotaViewerMode.Text;
        // The gauge needs both the DisplayGauge parameter and a finite limit reported by
        // GetQuotaLabel.
        _showProgress = DisplayGauge && quotaLabel.Visible;

        // Total = utilisé + autres, pourcentage tronqué sur l'enveloppe du package, plafonné à 100%.
        var used = QuotaUsedValue + (QuotaUsedOthersValue == -1 ? 0 : QuotaUsedOthersValue);

        // The unlimited -1 has no usable ratio, and a limit of 0 would give an infinite ratio, so
        // both reset the percentage and state.
        if (QuotaValue <= 0)
        {
            _percent = 0;
            _state = QuotaState.None;
            return;
        }

        // Math.Max clamps a negative ratio to 0. For example, used 7 of 9 gives 77.7, truncated to
        // 77 and Low; 8 of 10 gives 80 and Medium; 12 of 10 is capped at 100 and High.
        _percent = (int)Math.Max(0, Math.Min(100, (double)used / QuotaValue * 100));
        _state = _percent >= 100 ? QuotaState.High
            : _percent >= 80 ? QuotaState.Medium
            : _percent > 0 ? QuotaState.Low
            : QuotaState.None;
    }

    // Icône de la mini-pastille (booléens) selon l'état.
    private string _badgeIcon = string.Empty;

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // Rendering is skipped until ComputeView has produced a label, which also covers the time
        // while the mailbox lookup is still being awaited.
        if (_quotaLabel is null)
            return;

        if (ProgressPlacement == QuotaProgressPlacement.Leading)
        {
            // Jauge avant le libellé et la valeur.
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "quota-viewer quota-viewer--leading");
            // The gauge is emitted only when ComputeView allowed it, otherwise the text is the
            // only content.
            if (_showProgress)
                __builder.AddContent(3, RenderProgress());
            __builder.OpenElement(4, "div");
            __builder.AddAttribute(5, "class", "quota-viewer-text");
            if (!string.IsNullOrEmpty(Label))
            {
                __builder.OpenElement(7, "span");
                __builder.AddAttribute(8, "class", "quota-viewer-label");
                __builder.AddContent(10, Label);
                __builder.CloseElement();
            }
            __builder.AddContent(11, RenderValue());
            __builder.CloseElement();
            __builder.CloseElement();
            return;
        }

        // Empilé : en-tête libellé + valeur, jauge en dessous.
        if (!string.IsNullOrEmpty(Label))
        {
            __builder.OpenElement(12, "div");
            __builder.AddAttribute(13, "class", "quota-viewer quota-viewer--row");
            __builder.OpenElement(15, "div");
            __builder.AddAttribute(16, "class", "quota-viewer-header");
            __builder.OpenElement(18, "span");
            __builder.AddAttribute(19, "class", "quota-viewer-label");
            __builder.AddContent(21, Label);
            __builder.CloseElement();
            __builder.AddMarkupContent(22, "\r\n                ");
            __builder.AddContent(23, RenderValue());
            __builder.CloseElement();
            if (_showProgress)
                __builder.AddContent(24, RenderProgress());
            __builder.CloseElement();
            return;
        }

        // Sans libellé : valeur puis jauge si affichée.
        __builder.OpenElement(25, "div");
        __builder.AddAttribute(26, "class", "quota-viewer");
        __builder.AddContent(28, RenderValue());
        if (_showProgress)
            __builder.AddContent(29, RenderProgress());
        __builder.CloseElement();
    }

    /// <summary>
    /// Badge mode shows the icon chosen in ComputeView beside the label. Text mode shows the label
    /// followed by any ChildContent, which badge mode never renders.
    /// </summary>
    private RenderFragment RenderValue() => __builder2 =>
    {
        if (_displayMode == QuotaViewerMode.Badge)
        {
            __builder2.OpenElement(30, "span");
            __builder2.AddAttribute(31, "class", $"quota-viewer-badge quota-viewer-badge--{_state.ToCssSuffix()}");
            __builder2.OpenElement(33, "i");
            __builder2.AddAttribute(34, "class", _badgeIcon);
            __builder2.CloseElement();
            __builder2.AddMarkupContent(36, "\r\n                    ");
            __builder2.OpenElement(37, "span");
            __builder2.AddContent(39, _quotaLabel);
            __builder2.CloseElement();
            __builder2.CloseElement();
        }
        else
        {
            __builder2.OpenElement(40, "span");
            __builder2.AddAttribute(41, "class", "quota-viewer-value");
            __builder2.AddContent(43, _quotaLabel);
            __builder2.CloseElement();
            __builder2.AddContent(44, ChildContent);
        }
    };

    /// <summary>
    /// The fill width is the truncated percentage, and its colour class follows the same state that
    /// colours the badge.
    /// </summary>
    private RenderFragment RenderProgress() => __builder2 =>
    {
        __builder2.AddMarkupContent(45, "\r\n            ");
        __builder2.OpenElement(46, "div");
        __builder2.AddAttribute(47, "class", "quota-viewer-progress");
        __builder2.OpenElement(49, "div");
        __builder2.AddAttribute(50, "class", "quota-viewer-progress-track");
        __builder2.OpenElement(52, "div");
        __builder2.AddAttribute(53, "class", $"quota-viewer-progress-fill quota-viewer-progress-fill--{_state.ToCssSuffix()}");
        __builder2.AddAttribute(54, "style", "width: " + _percent + "%;");
        __builder2.CloseElement();
        __builder2.CloseElement();
        __builder2.CloseElement();
        __builder2.AddMarkupContent(56, "\r\n        ");
    };
}
