using System.Collections.ObjectModel;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds.EditCollection;

namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.HyperV.Rds;

/// <summary>
/// The settings rds profile disks
/// </summary>
public class SettingsRdsProfileDisks : PolicyUiBase
{
    /// <summary>
    /// Gets or sets the maximum size.
    /// </summary>
    /// <value>
    /// The maximum size.
    /// </value>
    public int MaximumSize { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether [enable profile disks].
    /// </summary>
    /// <value>
    /// <c>true</c> if [enable profile disks]; otherwise, <c>false</c>.
    /// </value>
    public bool EnableProfileDisks { get; set; }

    /// <summary>
    /// Gets or sets the store setup.
    /// </summary>
    /// <value>
    /// The store setup.
    /// </value>
    public ProfileDiskStoreSetupUi StoreSetup { get; set; }

    /// <summary>
    /// Gets or sets the predefined selection.
    /// </summary>
    /// <value>
    /// The predefined selection.
    /// </value>
    public PredefinedProfileDiskItems PredefinedSelection { get; set; }

    /// <summary>
    /// Gets or sets the exclude items.
    /// </summary>
    /// <value>
    /// The exclude items.
    /// </value>
    public ICollection<ProfileDiskItemUi> ExcludeItems { get; private set; } = new Collection<ProfileDiskItemUi>();

    /// <summary>
    /// Gets or sets the include items.
    /// </summary>
    /// <value>
    /// The include items.
    /// </value>
    public ICollection<ProfileDiskItemUi> IncludeItems { get; private set; } = new Collection<ProfileDiskItemUi>();
}
