/*
 * Runs a text search for the effective user and reads the third table of the returned data set.
 * Each row becomes an item with a localized type name and a colour taken from the row, its service
 * level or white. Users with no account-home or peer entry get a synthetic account-home entry
 * inserted at the front. Items are then grouped by "Username - Fullname", the groups are sorted by
 * that key, and home or peer entries come first in each group. Each item carries a title, a URL
 * and a colour.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Dto.GlobalSearch;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.HostedSolution;

namespace TalleRex.Core.WebPortal.Server.Controllers;

[ApiController]
[Route("api/[controller]/[action]")]
public class GlobalSearchController : ControllerBaseExt, IGlobalSearchController
{
    private readonly IStringLocalizer<GlobalSearchController> _loc;
    
    /// <summary>
    /// Last fallback colour, used when neither the row nor a matching service level supplies one.
    /// </summary>
    private const string ColorWhite = "FFFFFF";

    public GlobalSearchController(IStringLocalizer<GlobalSearchController> loc, 
        IProxyProvider proxies, AuthorizedUserProvider authorizedUser) 
        : base(proxies, authorizedUser)
    {
        _loc = loc;
    }

    [HttpPost]
    public async Task<SearchResultGroup[]> Search(string text)
    {
        var user = await AuthorizedUser.GetUser();
        // The same effective user id scopes the search and is later passed in to build each item's
        // URL.
        var effectiveUserId = user.EffectiveUserId();

        // The text is wrapped in % on both sides, so "abc" is sent as "%abc%".
        DataSet ds = await Proxies.Packages.GetTextSearchObjectAsync(effectiveUserId, $"%{text}%");
        // Only the table at index 2 is used; a data set with fewer than three tables throws here.
        DataTable dt = ds.Tables[2];

        var serviceLevels = await Proxies.Organizations.GetSupportServiceLevelsAsync();
        var dataList = GetTextSearchItemsList(dt, serviceLevels);
        // This must run before grouping so that the synthetic entries land in their user's group
        // and sort to its top.
        AddAccountHomeIfMissed(dataList);
            
        return GetSearchResultGroups(dataList, effectiveUserId);
    }

    private static SearchResultGroup[] GetSearchResultGroups(IEnumerable<TextSearchItem> dataList, int effectiveUserId)
    {
        var retval = new List<SearchResultGroup>();
        // The key combines username and full name, so the same username with two different full
        // names forms two groups.
        var grouped = dataList.GroupBy(d => d.UsernameFull);
            
        foreach (var row in grouped.OrderBy(g => g.Key))
        {
            // OrderBy is stable, so home and peer entries keep their relative order, and so do all
            // other entries.
            var rows = row
                .OrderBy(o => IsAccountHomeOrPeer(o) ? 0 : 1) // Account home at the top 
                .ToArray();

            var items = rows
                .Select(i => new SearchResultItem
                {
                    Title = $"{i.TextSearch} [{i.FullTypeLocalized}]",
                    Url = GlobalSearchHelper.GetTextSearchItemAddress(i, effectiveUserId),
                    Color = i.Color,
                })
                .ToArray();
                
            retval.Add(new SearchResultGroup
            {
                Title = row.Key,
                Items = items
            });
        }

        return retval.ToArray();
    }

    /// <summary>
    /// A null FullType never matches, and the comparison ignores case.
    /// </summary>
    private static bool IsAccountHomeOrPeer(TextSearchItem o) => 
        o.FullType != null &&
        (o.FullType.EqualsIgnoreCase(GlobalSearchHelper.FULL_TYPE_ACCOUNTHOME) || o.FullType.EqualsIgnoreCase(GlobalSearchHelper.FULL_TYPE_ACCOUNTPEER));

    private void AddAccountHomeIfMissed(IList<TextSearchItem> dataList)
    {
        // This groups by Username alone, whereas the result groups use UsernameFull.
        var groupedByUsername = dataList.GroupBy(d => d.Username);
        // Selects only the users whose entries contain neither type, using exact string equality.
        foreach (var group in groupedByUsername.Where(group => group.All(d => 
                     d.FullType != GlobalSearchHelper.FULL_TYPE_ACCOUNTHOME && d.FullType != GlobalSearchHelper.FULL_TYPE_ACCOUNTPEER)))
        {
            // Add fake Account Home entries
            var f = group.First();
            // Ids and names are copied from the group's first entry, and the full name becomes the
            // search text. Inserting at index 0 puts the entry ahead of the user's other items
            // before the stable ordering.
            dataList.Insert(0, new TextSearchItem
                {
                    ColumnType = GlobalSearchHelper.FULL_TYPE_ACCOUNTHOME,
                    TextSearch = f.Fullname,
                    ItemId = f.ItemId,
                    UserId = f.UserId,
                    PackageId = f.PackageId,
                    AccountId = f.AccountId,
                    FullType = GlobalSearchHelper.FULL_TYPE_ACCOUNTHOME,
                    FullTypeLocalized = _loc.ValOrDefault(
                        $"ServiceItemType.{GlobalSearchHelper.FULL_TYPE_ACCOUNTHOME}",
                        $"UserItemType.{GlobalSearchHelper.FULL_TYPE_ACCOUNTHOME}",
                        GlobalSearchHelper.FULL_TYPE_ACCOUNTHOME),
                    Username = f.Username,
                    Fullname = f.Fullname,
                    UsernameFull = f.UsernameFull,
                    Color = ColorWhite,
                }
            );
        }
    }

    /// <summary>
    /// Converts each row into an item. DBNull id columns become null, and non-null ids are cast
    /// straight to int.
    /// </summary>
    private List<TextSearchItem> GetTextSearchItemsList(DataTable dt, ServiceLevel[] serviceLevels)
    {
        var dataList = dt.Rows.Cast<DataRow>().Select(row =>
        {
            int levelId;
            // If LevelID cannot be parsed, levelId stays 0 and that value is used for the
            // service-level lookup.
            int.TryParse(row["LevelID"].ToString(), CultureInfo.InvariantCulture, out levelId);
            string fullTypeRaw = row["FullType"].ToString();

            // ValOrDefault receives the ServiceItemType and UserItemType keys, with the raw type
            // as its last argument.
            TextSearchItem retval = new()
            {
                ColumnType = row["ColumnType"].ToString(),
                TextSearch = row["TextSearch"].ToString(),
                ItemId = row["ItemID"] != System.DBNull.Value ? (int)row["ItemID"] : null,
                UserId = row["UserID"] != System.DBNull.Value ? (int)row["UserID"] : null,
                PackageId = row["PackageID"] != System.DBNull.Value ? (int)row["PackageID"] : null,
                AccountId = row["AccountID"] != System.DBNull.Value ? (int)row["AccountID"] : null,
                FullType = fullTypeRaw,
                FullTypeLocalized = _loc.ValOrDefault(
                    $"ServiceItemType.{fullTypeRaw}",
                    $"UserItemType.{fullTypeRaw}",
                    fullTypeRaw),

                Username = row["Username"].ToString(),
                Fullname = row["Fullname"].ToString(),
                UsernameFull = $"{row["Username"]} - {row["Fullname"]}",
                Color = row["Color"] != System.DBNull.Value ? row["Color"].ToString() :
                    System.Array.Find(serviceLevels, s => s.LevelId == levelId)?.Color ?? ColorWhite,
            };
            return retval;
        }).ToList();
        return dataList;
    }
}
