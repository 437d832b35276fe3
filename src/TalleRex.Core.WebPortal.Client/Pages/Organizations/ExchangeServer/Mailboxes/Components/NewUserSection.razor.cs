/*
 * Gathers the child sections of the new-user form and has each one write its values into the
 * shared creation model. The section fields are nullable, so PopulateModel skips any that is not
 * set. It calls the general, RDS, cloud folders and groups sections in that order.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.CreateUser;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Mailboxes.Components;

public partial class NewUserSection
{
    [Parameter, EditorRequired] public OrgUserCreationModel Model { get; set; } = null!;
    [Parameter, EditorRequired] public int OrgItemId { get; set; }
    [Parameter, EditorRequired] public int PackageId { get; set; }
    
    private GeneralSection? _generalSection;
    private GroupsSection? _groupsSection;
    private RdsSection? _rdsSection;
    private CloudFoldersSection? _cloudFoldersSection;

    public void PopulateModel()
    {
        _generalSection?.PopulateModel();
        _rdsSection?.PopulateModel();
        _cloudFoldersSection?.PopulateModel();
        _groupsSection?.PopulateModel();
    }
    
    private async Task O365UserChanged(bool onlineDistributionListsEnabled)
    {
        if (_groupsSection is not null)
        {
            await _groupsSection.ReloadAccounts(true);
        }
    }
}
