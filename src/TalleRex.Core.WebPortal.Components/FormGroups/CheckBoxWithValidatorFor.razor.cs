/*
 * Parameters for a generic checkbox tied to a model member through For, with Checked and
 * CheckedChanged paired for two-way binding.
 */
using System;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Components.FormGroups;

public partial class CheckBoxWithValidatorFor<T> : ComponentBase
{
    [Parameter]
    public bool Checked { get; set; }

    [Parameter]
    public bool Disabled { get; set; }

    [Parameter]
    public bool IsSwitch { get; set; }

    [Parameter]
    public string LabelClass { get; set; }

    [Parameter]
    public EventCallback<bool> CheckedChanged { get; set; }

    [Parameter]
    public Expression<Func<T>> For { get; set; }
}
