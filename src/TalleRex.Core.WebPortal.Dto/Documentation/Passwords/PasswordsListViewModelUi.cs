/*
 * Wraps a nullable list of password items together with an ErrorType and an optional error
 * message, so a single result can carry items, an error, or both.
 */
using System.Collections.Generic;
using TalleRex.Core.WebPortal.Dto;

namespace TalleRex.Core.WebPortal.Dto.Documentation.Passwords;

public class PasswordsListViewModelUi
{
    public List<PasswordsListViewItem>? Passwords { get; set; }

    public ErrorType ErrorType { get; set; }
    public string? ErrorMessage { get; set; }
}
