/*
 * Plain data holder for one text-search result row: item, user, package and account ids, type
 * labels, user names and a color. It has no behaviour of its own.
 */
namespace TalleRex.Core.WebPortal.Server.Helpers;

public class TextSearchItem
{
	public string ColumnType { get; set; }
	public string TextSearch { get; set; }
	public int? ItemId { get; set; }
	public int? UserId { get; set; }
	public int? PackageId { get; set; }
	public int? AccountId { get; set; }
	public string FullType { get; set; }
	public string FullTypeLocalized { get; set; }
	public string Username { get; set; }
	public string Fullname { get; set; }
	public string UsernameFull { get; set; }
	public string Color { get; set; }
}
