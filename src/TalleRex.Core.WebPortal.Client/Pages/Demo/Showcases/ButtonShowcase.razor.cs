/*
 * Supplies data for a button demo: a fixed list of eight label and style pairs, a bare object to
 * serve as a form model, and a submit handler that does nothing.
 */
using Microsoft.AspNetCore.Components.Forms;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;

namespace TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases;

public partial class ButtonShowcase
{
    private readonly object _formModel = new();

    /// <summary>
    /// Static and readonly, so every instance shares this one array.
    /// </summary>
    private static readonly ButtonSample[] ButtonStyleSamples =
    [
        new("Default", ButtonStyle.Default),
        new("Primary", ButtonStyle.Primary),
        new("Outline Primary", ButtonStyle.OutlinePrimary),
        new("Outline Secondary", ButtonStyle.OutlineSecondary),
        new("Danger", ButtonStyle.Danger),
        new("Secondary", ButtonStyle.Secondary),
        new("Success", ButtonStyle.Success),
        new("Ghost", ButtonStyle.Ghost),
    ];

    /// <summary>
    /// Returns an already completed task, so a submit does no work and never waits.
    /// </summary>
    private static Task HandleSubmit() => Task.CompletedTask;

    private sealed record ButtonSample(string Label, ButtonStyle Style);
}
