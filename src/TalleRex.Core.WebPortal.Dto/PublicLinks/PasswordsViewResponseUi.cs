using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Dto;

/// <summary>
/// The passwords that a public passwords link shows (the public-link page's PasswordsListView, through
/// IPublicPasswordsController.GetPasswords).
/// </summary>
public class PasswordsViewResponseUi
{
    public List<PublicPasswordGetResponseUi> Data { get; set; } = new();
}
