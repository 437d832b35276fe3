/*
 * Quota kinds numbered 1 to 4, each carrying a Display description; for example, Boolean is
 * described as Checkbox and MaxValue as Max Value.
 */
using TalleRex.Core.WebPortal.Validators.Attributes;
using System;
using System.ComponentModel.DataAnnotations;

namespace TalleRex.Core.WebPortal.Dto.Packages;

public enum QuotaTypeUi
{
	[Display(Description = "Checkbox")]
	Boolean = 1,
	[Display(Description = "Numeric")]
	Numeric = 2,
	[Display(Description = "Size")]
	Size = 3,
	[Display(Description = "Max Value")]
	MaxValue = 4,
}
