namespace TalleRex.Core.WebPortal.Components.FormControls.Dropdown;

/// <summary>
/// A model for: Name: Dropdown.razor  (Components -> FormControls -> Dropdown)
/// </summary>
/// <typeparam name="TKey"></typeparam>
public class DropdownItem<TKey>
{
    #region Constructors

    public DropdownItem()
    {
    }

    /// <inheritdoc />
    /// <param name="key">key</param>
    /// <param name="value">value</param>
    public DropdownItem(TKey key, string value)
    {
        this.Key = key;
        this.Label = value;
    }

    /// <inheritdoc />
    /// <param name="key">key</param>
    /// <param name="value">value</param>
    /// <param name="disabled">if true, will not be selectable</param>
    public DropdownItem(TKey key, string value, bool disabled) : this(key, value)
    {
        this.Disabled = disabled;
    }


    /// <inheritdoc />
    /// <param name="key">key</param>
    /// <param name="value">value</param>
    /// <param name="imageId">CDN Image ID</param>
    public DropdownItem(TKey key, string value, int imageId, bool disabled) : this(key, value, disabled)
    {
        // ImageId is only set through this overload; the other constructors leave it null.
        this.ImageId = imageId;
    }

    #endregion

    #region Fields, Properties and Indexers

    /// <summary>
    /// Key defaults to the type default, so a parameterless item has a null or zero key until set.
    /// </summary>
    public TKey Key { get; set; } = default!;
    public string Label { get; set; } = "";

    /// <summary>
    /// Used only when this is a TreeView node
    /// </summary>
    public int? ImageId { get; set; }

    public bool Disabled { get; set; } = false;

    /// <summary>
    /// Child items for tree display; null means the node has no children.
    /// </summary>
    public DropdownItem<TKey>[]? Items { get; set; }  // For TreeView children

    #endregion
}
