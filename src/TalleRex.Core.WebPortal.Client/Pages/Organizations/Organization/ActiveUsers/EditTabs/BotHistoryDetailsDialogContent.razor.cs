/*
 * Renders the body of a bot-conversation details dialog directly through a RenderTreeBuilder.
 * While Details is null it shows only a labelled spinner. Otherwise it shows a container with bot
 * and user message rows, a JSON editor for the used prompts when that text is present, and a list
 * of exception texts when there are any. AddInfoItem and AddLabel emit the repeated label/value
 * markup, and each label is looked up through the injected localizer by key. Each call site passes
 * a fixed sequence number, and each helper uses a block of numbers counted from that start.
 */
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.Bot;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using JsonEditorComponent = TalleRex.Core.WebPortal.Components.JsonEditor.JsonEditor;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.EditTabs;

public class BotHistoryDetailsDialogContent : ComponentBase
{
    [Parameter]
    public BotConversationItemDetails? Details { get; set; }

    [Inject]
    private IStringLocalizer<BotHistoryDetailsDialogContent> loc { get; set; } = default!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // With no details yet, only the spinner is rendered and the method returns early; its
        // numbers 42 to 45 sit above every number used by the body, so the two layouts never share
        // a sequence number.
        if (Details is null)
        {
            builder.OpenElement(42, "div");
            builder.AddAttribute(43, "class", "bot-details-spinner");
            builder.OpenComponent<Spinner>(44);
            builder.AddComponentParameter(45, "DisplayLabel", true);
            builder.CloseComponent();
            builder.CloseElement();
            return;
        }

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "bot-details-body");

        // AddInfoItem uses offsets 0 to 8 from its start, so start 2 covers 2 to 10 and start 12
        // covers 12 to 20, with the whitespace at 11 between them; changing a start value must
        // keep these ranges from overlapping.
        AddInfoItem(builder, 2, "BotMessage", Details.BotMessage);
        builder.AddMarkupContent(11, "\r\n        ");
        AddInfoItem(builder, 12, "UserMessage", Details.UserMessage);

        // Both a null and an empty prompts string skip the JSON editor block entirely.
        if (!string.IsNullOrEmpty(Details.UsedPrompts))
        {
            builder.OpenElement(21, "div");
            builder.AddAttribute(22, "class", "bot-details-field");
            AddLabel(builder, 23, "UsedPrompts");
            builder.AddMarkupContent(26, "\r\n                ");
            builder.OpenElement(27, "div");
            builder.AddAttribute(28, "class", "bot-details-json-wrap");
            builder.OpenComponent<JsonEditorComponent>(29);
            builder.AddComponentParameter(30, "JsonData", Details.UsedPrompts);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }

        // Comparing with true makes a null Exceptions collection behave the same as an empty one,
        // so the block is left out in both cases.
        if (Details.Exceptions?.Any() == true)
        {
            builder.OpenElement(31, "div");
            builder.AddAttribute(32, "class", "bot-details-info-item");
            AddLabel(builder, 33, "Exceptions");
            builder.AddMarkupContent(36, "\r\n                ");
            builder.OpenElement(37, "div");
            builder.AddAttribute(38, "class", "bot-details-value");
            // Every exception reuses sequence numbers 39 to 41 inside the loop, so on re-render
            // the rows are matched by their position in the list.
            foreach (var exception in Details.Exceptions)
            {
                builder.OpenElement(39, "div");
                builder.AddAttribute(40, "class", "text-break");
                builder.AddContent(41, exception);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();
    }

    /// <summary>
    /// Offsets used: +0 div, +1 class, +2 to +4 for the label through AddLabel, +5 whitespace, +6
    /// to +8 for the value span; the value is taken as object and rendered as its text form.
    /// </summary>
    private void AddInfoItem(RenderTreeBuilder builder, int sequence, string labelKey, object? value)
    {
        builder.OpenElement(sequence, "div");
        builder.AddAttribute(sequence + 1, "class", "bot-details-info-item");
        AddLabel(builder, sequence + 2, labelKey);
        builder.AddMarkupContent(sequence + 5, "\r\n            ");
        builder.OpenElement(sequence + 6, "span");
        builder.AddAttribute(sequence + 7, "class", "bot-details-value");
        builder.AddContent(sequence + 8, value);
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Uses three consecutive sequence numbers from its start: the span, its class and the
    /// localized text for labelKey.
    /// </summary>
    private void AddLabel(RenderTreeBuilder builder, int sequence, string labelKey)
    {
        builder.OpenElement(sequence, "span");
        builder.AddAttribute(sequence + 1, "class", "bot-details-label");
        builder.AddContent(sequence + 2, loc[labelKey].Value);
        builder.CloseElement();
    }
}
