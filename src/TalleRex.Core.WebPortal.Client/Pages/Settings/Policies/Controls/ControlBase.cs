/*
 * Abstract base for policy control components typed by a PolicyUiBase model, holding the injected
 * icon service, the UserId parameter, a loading flag and a required submit handler.
 */
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Dto.Settings.Policies;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls;

public abstract class ControlBase<TModel>: ComponentBase
    where TModel : PolicyUiBase
{
    [Inject]
    protected IconsService Icons { get; set; }=null!;

    [Parameter]
    public int UserId { get; set; }
    
    protected TModel Model { get; set; } = null!;
    
    protected bool IsLoading { get; set; } = true;

    protected abstract Task HandleSubmit();
}
