namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles;

public class UserRoleChangeUi
{
    public string Key { get; set; } = string.Empty;

    public UserRoleSettingKindUi Kind { get; set; }

    /// <summary>Group-policy field name: license, mail, managedWork, shareSpaceEnabled, ...</summary>
    public string Field { get; set; }
    public string Target { get; set; }

    /// <summary>
    /// SKU part number / plan name, resolved verbatim-plain-text server-side (no translation
    /// keys added to the consumable resource set).
    /// </summary>
    public string DisplayName { get; set; }

    public UserRoleChangeActionUi Action { get; set; }

    public string Value { get; set; }

    public string Description { get; set; }
    public string Warning { get; set; }

    /// <summary>
    /// CanApply and SelectedByDefault default to true, while Selected defaults to false until
    /// something sets it.
    /// </summary>
    public bool CanApply { get; set; } = true;

    public bool SelectedByDefault { get; set; } = true;

    public bool Selected { get; set; }
}
