/*
 * Wraps a resource group DTO for the editor, copying its Id, Name, DependOfId and ParentId and
 * adding selection state. ChildGroups and DependentGroups start empty and are filled only when
 * SetRelations is called with the full set of models.
 */
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.O365.Components;

public class OfferResourceGroupsEditorModel : O365ResourceGroupUi
{
    public OfferResourceGroupsEditorModel[] ChildGroups { get; private set; }

    public OfferResourceGroupsEditorModel[] DependentGroups { get; private set; }

    public bool Selected { get; set; }

    public int? SelectedChildGroupId { get; set; }

    public OfferResourceGroupsEditorModel(O365ResourceGroupUi groupUi)
    {
        Id = groupUi.Id;
        Name = groupUi.Name;
        DependOfId = groupUi.DependOfId;
        ParentId = groupUi.ParentId;

        ChildGroups = Array.Empty<OfferResourceGroupsEditorModel>();
        DependentGroups = Array.Empty<OfferResourceGroupsEditorModel>();
    }

    /// <summary>
    /// Matches by Id, so all models must exist before any of them is linked.
    /// </summary>
    public void SetRelations(OfferResourceGroupsEditorModel[] allGroups)
    {
        ChildGroups = allGroups.Where(x => x.ParentId == Id).ToArray();
        DependentGroups = allGroups.Where(x => x.DependOfId == Id).ToArray();
    }
}
