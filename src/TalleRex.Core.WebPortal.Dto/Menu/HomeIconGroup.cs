/*
 * Titled group of home icons; Items starts as an empty list.
 */
namespace TalleRex.Core.WebPortal.Dto.Menu;

public class HomeIconGroup
{
    public string? Title { get; set; }

    public List<MenuItem> Items { get; set; } = [];
}
