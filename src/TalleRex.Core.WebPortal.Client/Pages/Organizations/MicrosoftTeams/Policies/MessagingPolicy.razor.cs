/*
 * Blazor component that edits a Teams messaging policy model supplied by its parent. On
 * initialization it parses the model's text Giphy rating and read-receipt settings into enum
 * fields, passing a default for each, and fills null settings with defaults. Each change handler
 * updates the model and passes it to the parent through OnChange.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies;
using TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies.Enums;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.MicrosoftTeams.Policies;

public partial class MessagingPolicy : ComponentBase
{
    [Parameter]
    public MessagingPolicyUi? Model { get; set; }

    [Parameter]
    public EventCallback<MessagingPolicyUi?> OnChange { get; set; }

    [Parameter]
    public bool Disabled { get; set; }

    private GiphyRatingTypes? _giphyRatingTypes;

    private ReadReceiptsEnabledTypes? _readReceiptsEnabledTypes;

    protected override void OnInitialized()
    {
        // Model is dereferenced without a null check, so the parent must supply one before
        // initialization.
        _giphyRatingTypes = EnumHelper.ParseToEnum(Model.GiphyRatingType, GiphyRatingTypes.Unrated);
        _readReceiptsEnabledTypes = EnumHelper.ParseToEnum(Model.ReadReceiptsEnabledType, ReadReceiptsEnabledTypes.UserOverrideForReceivingReadReceipts);

        // The ??= operator replaces only null settings; existing strings stay as they are.
        Model.GiphyRatingType ??= _giphyRatingTypes.ToString();
        Model.ReadReceiptsEnabledType ??= _readReceiptsEnabledTypes.ToString();
        Model.AudioMessageEnabledType ??= AudioMessageEnabledTypeUi.UserOverride;
        Model.ChannelsInChatListEnabledType ??= ChannelsInChatListEnabledTypeUi.Disabled;

        base.OnInitialized();
    }

    /// <summary>
    /// The toggled value is not read; the handler only forwards the current Model.
    /// </summary>
    private async Task HandleOnChange(bool value)
    {
        await OnChange.InvokeAsync(Model);
    }

    private async Task OnReadReceiptsEnabledTypesChanged(ReadReceiptsEnabledTypes? value)
    {
        _readReceiptsEnabledTypes = value;
        // The enum name is stored as text because the model keeps these settings as strings.
        Model.ReadReceiptsEnabledType = value.ToString();
        await OnChange.InvokeAsync(Model);
    }

    private async Task OnGiphyRatingTypesChanged(GiphyRatingTypes? value)
    {
        _giphyRatingTypes = value;
        Model.GiphyRatingType = value.ToString();
        await OnChange.InvokeAsync(Model);
    }
}
