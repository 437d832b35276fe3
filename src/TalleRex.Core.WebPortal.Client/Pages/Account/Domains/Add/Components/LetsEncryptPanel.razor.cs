/*
 * Receives the shared add-domain model from its parent as a required component parameter.
 */
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Domains.Add.Components
{
    public partial class LetsEncryptPanel
    {
        [Parameter, EditorRequired]
        public AddDomainModel Model { get; set; } = default!;
    }
}
