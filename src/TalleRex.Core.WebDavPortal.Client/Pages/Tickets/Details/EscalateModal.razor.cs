using Microsoft.AspNetCore.Components;
using System.Threading.Tasks;

namespace TalleRex.Core.WebDavPortal.Client.Pages.Tickets.Details;

/// <summary>
/// Small form modal for escalating a ticket. Hands the chosen urgency and reason
/// to the caller.
/// </summary>
public partial class EscalateModal : ComponentBase
{
    [Parameter] public bool IsOpen { get; set; }
    [Parameter] public EventCallback OnClose { get; set; }

    // Item1 = reason, Item2 = urgency
    [Parameter] public EventCallback<(string Reason, string Urgency)> OnSubmit { get; set; }

    private string _urgency = "business-impact";
    private string _reason = "";
    private bool _busy;

    private async Task Submit()
    {
        // Ignores a blank reason and any second press while a submit is still awaiting the caller,
        // so one press sends one escalation.
        if (string.IsNullOrWhiteSpace(_reason) || _busy) return;
        _busy = true;
        try
        {
            await OnSubmit.InvokeAsync((_reason.Trim(), _urgency));
            // The reason is cleared only after the caller's handler completes. If it throws, the
            // typed text stays for a retry.
            _reason = "";
        }
        finally
        {
            _busy = false;
        }
    }
}
