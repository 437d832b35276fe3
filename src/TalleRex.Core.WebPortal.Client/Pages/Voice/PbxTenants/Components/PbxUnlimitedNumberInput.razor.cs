using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.Pages.Voice.PbxTenants.Components;

/// <summary>
/// A PBX tenant limit (PbxTenantEditUi.Max*): a number, or -1 for unlimited.
/// </summary>
public partial class PbxUnlimitedNumberInput : ComponentBase
{
    public const int Unlimited = -1;

    [Parameter] public int Value { get; set; }

    [Parameter] public EventCallback<int> ValueChanged { get; set; }

    private bool IsUnlimited => Value == Unlimited;

    private Task SetNumberAsync(int value) => ValueChanged.InvokeAsync(value);

    // Unchecking starts the limit at 0, checking stores -1.
    private Task SetUnlimitedAsync(bool unlimited) => ValueChanged.InvokeAsync(unlimited ? Unlimited : 0);
}
