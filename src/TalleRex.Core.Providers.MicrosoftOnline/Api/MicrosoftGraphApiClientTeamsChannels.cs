/*
 * Wraps the inherited Graph Client to provision Teams and to manage the files in a team channel's
 * folder. Provisioning runs in order: CreateTeamBaseGroupAsync picks a free name, creates a
 * Unified group and syncs its owners; CreateTeamAndChannelAsync then puts a team on that group id,
 * adds a channel and resolves the channel's files folder. AttachTeam does the same for a team that
 * already exists. Both return TeamChannelSettings, whose DriveId and FolderId are the inputs the
 * document methods take for listing, paging, uploading, downloading, renaming, deleting and
 * creating folders. Every document result passes through MapDriveItemToTeamChannelDocument, and
 * most writes are followed by a fixed pause.
 */
using TalleRex.Base.Extensions;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Extensions;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Helpers;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.MicrosoftOnlineServices.TeamsChannelsDocuments;
using Microsoft.Graph;
using Microsoft.Graph.Drives.Item.Items.Item.CreateUploadSession;
using Microsoft.Graph.Groups.Item.Owners;
using Microsoft.Graph.Models;
using Microsoft.Graph.Teams.Item.Channels;
using Microsoft.Graph.Teams.Item.Channels.Item.FilesFolder;
using Microsoft.Graph.Users.Item;
using Microsoft.Kiota.Abstractions;
using System.Text.RegularExpressions;
using Group = Microsoft.Graph.Models.Group;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api;

/// <summary>
/// Holds no instance state of its own; every call goes through the base class's Client, and only
/// the two delay constants are added here.
/// </summary>
public class MicrosoftGraphApiClientTeamsChannels : MicrosoftGraphApiClient
{
    #region Constructors

    /// <summary>
    /// Each constructor only forwards its arguments to the base class, which decides how Client is
    /// authenticated.
    /// </summary>
    public MicrosoftGraphApiClientTeamsChannels(
        string clientId,
        string clientSecret,
        string tenantId)
        : base(clientId,
            clientSecret,
            tenantId)
    {
    }

    public MicrosoftGraphApiClientTeamsChannels(
        string clientId,
        string clientSecret,
        string tenantId,
        bool removeHiddenGroupsFromResults)
        : base(clientId,
            clientSecret,
            tenantId,
            removeHiddenGroupsFromResults)
    {
    }

    public MicrosoftGraphApiClientTeamsChannels(
        string clientId,
        string clientSecret,
        string refreshToken,
        IHttpClientFactory httpClientFactory)
        : base(clientId,
            clientSecret,
            refreshToken,
            httpClientFactory)
    {
    }

    #endregion

    #region Constants

    /// <summary>
    /// Both delays are in milliseconds, as Task.Delay expects.
    /// </summary>
    private const int OneSecond = 1000;
    private const int OneMinute = 60000;

    #endregion

    /// <summary>
    /// Returns the new group id together with one result per owner action. A null reply from the
    /// create call and a failure to read the group's owners both throw BusinessErrorException.
    /// Failures to add or remove a single owner do not throw; they come back as entries with
    /// Success false.
    /// </summary>
    public async Task<(string createdGroupId, List<TeamOwnerActionResult> actionResults)>
        CreateTeamBaseGroupAsync(string teamBaseName,
            DocumentsPolicy documentsPolicy,
            string[] teamOwnerUserPrincipalNames)
    {
        // The display name is the policy prefix plus the base name, and the nickname is its
        // sanitized form; either may get a numeric suffix if it clashes with an existing group.
        var (displayName, sanitizedMailNickname) =
            await GetUniqueGroupDisplayNameAndMailNickname(documentsPolicy.NewTeamNamePrefix,
                teamBaseName);

        // Unified, mail-enabled and not security-enabled is the combination Graph uses for a
        // Microsoft 365 group that can back a team. Visibility is the enum member's name sent as
        // it is, so that name must be a value Graph accepts.
        var groupForCreate = new Group
        {
            DisplayName = displayName,
            Description = displayName,
            GroupTypes = ["Unified"],
            MailEnabled = true,
            MailNickname = sanitizedMailNickname,
            SecurityEnabled = false,
            Visibility = documentsPolicy.NewTeamTypePermission.ToString()
        };

        var createdGroup = await Client.Groups.PostAsync(groupForCreate)
                           ?? throw new BusinessErrorException([new BusinessError
                           {
                               Message = "Something is wrong when creating a group for a team " + displayName +
                                         ".",
                               Code = nameof(CreateTeamBaseGroupAsync)
                           }]);

        // Gives the new group a minute to become available before its owners endpoint is read; if
        // that read fails, SyncTeamOwners throws and the whole call fails even though the group
        // was already created.
        await Task.Delay(OneMinute);

        var createdGroupId = createdGroup.Id;

        // Assumes Graph always returns an Id for the created group; the null-forgiving operator
        // only silences the compiler.
        var actionResults = await SyncTeamOwners(createdGroupId!, teamOwnerUserPrincipalNames);

        return (createdGroupId!, actionResults);
    }

    /// <summary>
    /// Patches only HideFromAddressLists and leaves every other group property as it is, then
    /// pauses one second before returning.
    /// </summary>
    public async Task HideGroupFromAddressListsAsync(string groupId)
    {
        var groupForUpdata = new Group { HideFromAddressLists = true };
        await Client.Groups[groupId].PatchAsync(groupForUpdata);

        await Task.Delay(OneSecond);
    }

    /// <summary>
    /// Needs the id of a Unified group, such as the one returned by CreateTeamBaseGroupAsync. It
    /// creates the team on that group with PUT, adds a channel, and reads the channel's files
    /// folder to find the drive and folder ids that the document methods need.
    /// </summary>
    public async Task<TeamChannelSettings> CreateTeamAndChannelAsync(string baseGroupId,
        string channelDisplayName)
    {
        var team = new Team
        {
            MemberSettings = new TeamMemberSettings
            {
                AllowCreateUpdateChannels = true,
                AllowCreatePrivateChannels = true
            },
            MessagingSettings = new TeamMessagingSettings
            {
                AllowUserEditMessages = true,
                AllowUserDeleteMessages = true
            },
            FunSettings = new TeamFunSettings { AllowGiphy = true, GiphyContentRating = GiphyRatingType.Moderate }
        };

        // Member, messaging and fun settings are fixed here and are not taken from
        // DocumentsPolicy.
        var createdTeam = await Client.Groups[baseGroupId].Team.PutAsync(team)
                          ?? throw new BusinessErrorException([new BusinessError
                          {
                              Message = "Failed to create team based on group " + baseGroupId,
                              Code = nameof(CreateTeamAndChannelAsync)
                          }]);

        // One-second pause so the new team can be addressed under Teams before a channel is posted
        // to it.
        await Task.Delay(OneSecond);

        var channel = await CreateChannel(createdTeam.Id!, channelDisplayName);

        var channelId = channel.Id!;

        // The files folder is a DriveItem; its own Id becomes FolderId and its
        // ParentReference.DriveId becomes DriveId in the returned settings.
        var folder = await Client.Teams[createdTeam.Id!].Channels[channelId].FilesFolder.GetAsync()
                     ?? throw new BusinessErrorException([new BusinessError
                     {
                         Message = "There is no folder in the channel " + channel.DisplayName,
                         Code = nameof(CreateTeamAndChannelAsync)
                     }]);

        // Without a ParentReference there is no DriveId, and none of the document methods could
        // address the folder.
        if (folder.ParentReference == null)
        {
            throw new BusinessErrorException([new BusinessError
            {
                Message = "There is no folder.ParentReference in the channel " + channel.DisplayName,
                Code = nameof(CreateTeamAndChannelAsync)
            }]);
        }

        return new TeamChannelSettings
        {
            TeamId = createdTeam.Id,
            TeamDisplayName = createdTeam.DisplayName,
            TeamWebUrl = createdTeam.WebUrl,
            ChannelId = channelId,
            ChannelDisplayName = channel.DisplayName,
            ChannelWebUrl = channel.WebUrl,
            FolderId = folder.Id,
            DriveId = folder.ParentReference.DriveId
        };
    }

    /// <summary>
    /// Sends one query for groups whose mailNickname or displayName starts with the candidate,
    /// doubling single quotes so they stay valid inside the OData string literal. Any suffixed
    /// variant also starts with the candidate, so the clash loop can run against this single result
    /// set. Example: with prefix "HR-", base "Payroll" and existing groups "HR-Payroll" and
    /// "HR-Payroll1", the loop tries "HR-Payroll1", then "HR-Payroll2", and returns "HR-Payroll2"
    /// as both names.
    /// </summary>
    private async Task<(string displayName, string sanitizedMailNickname)> GetUniqueGroupDisplayNameAndMailNickname(
        string teamNamePrefix,
        string teamBaseName)
    {
        var candidateDisplayName = teamNamePrefix + teamBaseName;
        var candidateMailNickname = SanitizeMailNickname(candidateDisplayName);

        var existingGroups = await Client.Groups.GetAsync(requestConfiguration =>
        {
            requestConfiguration.QueryParameters.Filter =
                $"startswith(mailNickname, '{candidateMailNickname.Replace("'", "''")}') or startswith(displayName, '{candidateDisplayName.Replace("'", "''")}')";
        });

        // With no matching groups, the unsuffixed candidates are returned as they are.
        if (existingGroups?.Value is { Count: > 0 })
        {
            var suffix = 1;
            var currentDisplayName = candidateDisplayName;
            var currentMailNickname = candidateMailNickname;

            // A clash on either field, compared case-insensitively, moves both names to the next
            // suffix, so the display name and the nickname always carry the same number.
            while (existingGroups.Value.Any(t =>
                       string.Equals(t.DisplayName, currentDisplayName, StringComparison.InvariantCultureIgnoreCase)
                       || string.Equals(t.MailNickname, currentMailNickname,
                           StringComparison.InvariantCultureIgnoreCase)))
            {
                currentDisplayName = $"{candidateDisplayName}{suffix}";
                currentMailNickname = $"{candidateMailNickname}{suffix}";
                suffix++;
            }

            candidateDisplayName = currentDisplayName;
            candidateMailNickname = currentMailNickname;
        }

        return (candidateDisplayName, candidateMailNickname);
    }

    /// <summary>
    /// Description repeats the display name. Membership type is not set, so Graph creates the
    /// channel with its default type.
    /// </summary>
    private async Task<Channel> CreateChannel(string teamId, string channelDisplayName)
    {
        return await Client.Teams[teamId].Channels.PostAsync(new Channel
        {
            DisplayName = channelDisplayName,
            Description = channelDisplayName,
            IsFavoriteByDefault = false
        });
    }

    /// <summary>
    /// Strips @, parentheses, square brackets, the apostrophe, semicolon, colon, angle brackets,
    /// slash, comma and all whitespace, and keeps every other character. For example, "Sales (EU)
    /// Team" becomes "SalesEUTeam", while hyphens and dots are kept.
    /// </summary>
    private static string SanitizeMailNickname(string mailNickname)
    {
        return Regex.Replace(
            mailNickname,
            @"[@\(\)\[\]'\;:<>\/,\s]", "");
    }

    /// <summary>
    /// Makes the group's user owners match the given list, comparing UPNs case-insensitively.
    /// Results come in this order: additions, then names that were already owners, then removals.
    /// Example: with owners {a, b} and a requested list of {B, c}, c is added, b is reported as
    /// already an owner, and a is removed. Only the initial owners read throws; when the group has
    /// no owners, every listed name is simply added.
    /// </summary>
    public async Task<List<TeamOwnerActionResult>> SyncTeamOwners(string teamId,
        string[] teamOwnerUserPrincipalNames)
    {
        DirectoryObjectCollectionResponse? existingOwners;
        try
        {
            existingOwners = await Client.Groups[teamId].Owners.GetAsync();
        }
        catch (Exception ex)
        {
            throw new BusinessErrorException([new BusinessError
            {
                Message = $"Failed to get owners for group/team {teamId}. Possible reasons: the group may not exist, insufficient permissions to access the owners endpoint, or the team is in a transitional state. {ex.Message}",
                Code = nameof(SyncTeamOwners)
            }]);
        }

        if (existingOwners?.Value is { Count: > 0 })
        {
            // Owners that are not User objects are filtered out here, so they are never counted as
            // matches and never removed.
            var owners = existingOwners.Value!.OfType<User>().ToList();

            var missingOwners = teamOwnerUserPrincipalNames
                .Where(o => !owners.Any(user =>
                    string.Equals(user.UserPrincipalName, o, StringComparison.InvariantCultureIgnoreCase)))
                .ToArray();

            // Additions run before any removal, so new owners are in place before existing ones
            // are taken off.
            var results = await AddTeamOwners(teamId, missingOwners);

            // Intersect with a case-insensitive comparer yields each requested name once, so
            // duplicates in the input give a single "already an owner" entry.
            foreach (var ownerName in teamOwnerUserPrincipalNames.Intersect(
                         owners.Select(o => o.UserPrincipalName), StringComparer.InvariantCultureIgnoreCase))
            {
                results.Add(new TeamOwnerActionResult
                {
                    UserPrincipalName = ownerName,
                    Success = true,
                    Message = "User " + ownerName + " is already a Team owner."
                });
            }

            // Any user owner whose UPN is not in the list is removed; an empty list therefore
            // removes every user owner.
            var ownersForRemove = owners.Where(user =>
                !teamOwnerUserPrincipalNames.Any(o =>
                    string.Equals(user.UserPrincipalName, o, StringComparison.InvariantCultureIgnoreCase))).ToArray();

            foreach (var owner in ownersForRemove)
            {
                // Owners without an Id cannot be addressed for deletion and are skipped without a
                // result entry.
                if (owner.Id != null)
                {
                    try
                    {
                        await Client.Groups[teamId].Owners[owner.Id].Ref.DeleteAsync();

                        await Task.Delay(OneSecond);

                        results.Add(new TeamOwnerActionResult
                        {
                            UserPrincipalName = owner.UserPrincipalName ?? owner.Id,
                            Success = true,
                            Message = "User " + (owner.UserPrincipalName ?? owner.Id) +
                                      " is removed from the Team's owners."
                        });
                    }
                    catch (Exception e)
                    {
                        // A failed removal is recorded and the loop goes on with the next owner;
                        // the message holds the full exception text.
                        results.Add(new TeamOwnerActionResult
                        {
                            UserPrincipalName = owner.UserPrincipalName ?? owner.Id,
                            Success = false,
                            Message = $"User {owner.UserPrincipalName ?? owner.Id} was not removed from the team owners. {e}"
                        });
                    }
                }
            }

            return results;
        }

        return await AddTeamOwners(teamId, teamOwnerUserPrincipalNames);
    }

    /// <summary>
    /// Handles each UPN on its own: it resolves the user, then posts a directory reference built
    /// from the user's object id. A null lookup becomes a "not found" entry, any exception becomes
    /// a failure entry, and the loop continues either way. An empty array returns an empty list.
    /// </summary>
    private async Task<List<TeamOwnerActionResult>> AddTeamOwners(string groupId,
        string[] teamOwnerUserPrincipalNames)
    {
        var results = new List<TeamOwnerActionResult>();

        foreach (var upn in teamOwnerUserPrincipalNames)
        {
            try
            {
                var user = await Client.Users[upn].GetAsync();

                if (user == null)
                {
                    results.Add(new TeamOwnerActionResult
                    {
                        UserPrincipalName = upn,
                        Success = false,
                        Message = "User " + upn + " was not added to the team owners. User not found."
                    });

                    continue;
                }

                var userWithOId = new ReferenceCreate
                {
                    OdataId = "https://graph.microsoft.com/v1.0/users/" + user.Id
                };

                await Client.Groups[groupId].Owners.Ref.PostAsync(userWithOId);

                // One-second pause after each successful add, so several adds in a row are spaced
                // out.
                await Task.Delay(OneSecond);

                results.Add(new TeamOwnerActionResult
                {
                    UserPrincipalName = upn,
                    Success = true,
                    Message = "User " + upn + " is added to the Team's owners."
                });
            }
            catch (Exception ex)
            {
                results.Add(new TeamOwnerActionResult
                {
                    UserPrincipalName = upn,
                    Success = false,
                    Message = $"User {upn} was not added to the team owners. {ex}"
                });
            }
        }

        return results;
    }

    /// <summary>
    /// Returns the first channel whose display name matches case-insensitively, or null. Any
    /// exception also yields null, so the caller cannot tell a failed lookup from a missing channel
    /// and will create a new channel in both cases.
    /// </summary>
    private async Task<Channel?> GetTeamsChannel(string teamId, string channelName)
    {
        try
        {
            var channels = await Client.Teams[teamId].Channels.GetAsync();
            if (channels != null)
            {
                return channels.Value?.FirstOrDefault(c =>
                    string.Equals(c.DisplayName, channelName, StringComparison.InvariantCultureIgnoreCase));
            }
        }
        catch
        {
            return null;
        }

        return null;
    }

    /// <summary>
    /// Links an existing team to the document features: it finds or creates the channel named in
    /// the policy, syncs owners, applies the policy's address-list setting and resolves the
    /// channel's files folder. The owner results are not part of the return value. The team id is
    /// also used as the group id, because a team and its underlying group share the same id in
    /// Graph.
    /// </summary>
    public async Task<TeamChannelSettings> AttachTeam(string teamId, DocumentsPolicy documentsPolicy,
        string[] teamOwnerUserPrincipalNames)
    {
        var team = await Client.Teams[teamId].GetAsync();

        if (team == null)
        {
            throw new BusinessErrorException([new BusinessError
            {
                Message = "There is no team",
                Code = nameof(AttachTeam)
            }]);
        }

        var channelName = documentsPolicy.NewTeamChannelName;

        var channel = await GetTeamsChannel(teamId, channelName);

        if (channel == null)
        {
            channel = await CreateChannel(teamId, channelName);
        }

        // Owner failures other than the owners read are only written into the discarded results,
        // so AttachTeam can succeed with some owners not added or removed.
        await SyncTeamOwners(teamId, teamOwnerUserPrincipalNames);

        var teamBaseGroup = await Client.Groups[teamId].GetAsync();

        if (teamBaseGroup == null)
        {
            throw new BusinessErrorException([new BusinessError
            {
                Message = $"Failed to get team's group {teamId}",
                Code = nameof(AttachTeam)
            }]);
        }

        // HideFromAddressLists is nullable, so if Graph returns no value and the policy has one,
        // the two count as different and the patch is sent.
        if (!teamBaseGroup.HideFromAddressLists.Equals(documentsPolicy.HideNewTeamFromAddressLists))
        {
            var groupForUpdata = new Group
                { HideFromAddressLists = documentsPolicy.HideNewTeamFromAddressLists };
            await Client.Groups[teamId].PatchAsync(groupForUpdata);

            await Task.Delay(OneSecond);
        }

        var channelId = channel.Id!;

        var folder = await Client.Teams[teamId].Channels[channelId].FilesFolder.GetAsync()
                     ?? throw new BusinessErrorException([new BusinessError
                     {
                         Message = "There is no folder in the channel " + channelName,
                         Code = nameof(AttachTeam)
                     }]
                     );

        if (folder.ParentReference == null)
        {
            throw new BusinessErrorException([new BusinessError
            {
                Message = "There is no folder.ParentReference in the channel " + channelName,
                Code = nameof(AttachTeam)
            }]);
        }

        return new TeamChannelSettings
        {
            TeamId = team.Id,
            TeamDisplayName = team.DisplayName,
            TeamWebUrl = team.WebUrl,
            ChannelId = channelId,
            ChannelDisplayName = channel.DisplayName,
            ChannelWebUrl = channel.WebUrl,
            FolderId = folder.Id,
            DriveId = folder.ParentReference.DriveId
        };
    }

    /// <summary>
    /// Walks the folder tree breadth-first, one level at a time: it lists every folder of the
    /// current level, collects the ids of the child folders, and repeats until a level has no
    /// folders. The result holds the root's children, then the second level, and so on; the root
    /// folder itself is not included. A failure on any folder throws and discards the whole walk.
    /// </summary>
    public async Task<TeamChannelDocument[]> GetTeamsChannelDocumentsTree(string driveId, string rootFolderId)
    {
        List<TeamChannelDocument> result = [];
        List<string> folderIds = [rootFolderId];
        
        do
        {
            List<string> nextLevelFolderIds = [];

            foreach (var currentFolderId in folderIds)
            {
                var documents = await GetTeamsChannelDocuments(driveId, currentFolderId);

                result.AddRange(documents);
                nextLevelFolderIds.AddRange(
                    documents
                        .Where(document => document.IsFolder)
                        .Select(document => document.DriveItemId));
            }
            
            folderIds = nextLevelFolderIds;
        } while (folderIds.Count > 0);

        return result.ToArray();
    }

    /// <summary>
    /// Reads the first page of children, then follows each OdataNextLink and appends its items to
    /// the first page's list, so the caller gets every child. Each item is mapped with folderId as
    /// its parent. Only a null first response throws; a null later page ends the paging because its
    /// next link then reads as null.
    /// </summary>
    public async Task<TeamChannelDocument[]> GetTeamsChannelDocuments(string driveId, string folderId)
    {
        var teamsChannelFolder = await Client.Drives[driveId].Items[folderId].Children.GetAsync();
        if (teamsChannelFolder?.Value == null)
        {
            throw new BusinessErrorException([new BusinessError
            {
                Message = "Something is wrong when retrieving files from channel. " +
                          "Drive Id: " + driveId + " Folder Id: " + folderId,
                Code = nameof(GetTeamsChannelDocuments)
            }]);
        }

        var nextLink = teamsChannelFolder.OdataNextLink;
        while (!string.IsNullOrEmpty(nextLink))
        {
            // WithUrl sends the absolute next link as it is, so the paging state encoded in it is
            // kept.
            var nextPage = await Client.Drives[driveId].Items[folderId].Children.WithUrl(nextLink).GetAsync();
            if (nextPage?.Value != null)
            {
                teamsChannelFolder.Value.AddRange(nextPage.Value);
            }

            nextLink = nextPage?.OdataNextLink;
        }

        var result = new TeamChannelDocument[teamsChannelFolder.Value.Count];

        for (var i = 0; i < teamsChannelFolder.Value.Count; i++)
        {
            var driveItem = teamsChannelFolder.Value[i];
            result[i] = MapDriveItemToTeamChannelDocument(driveItem, folderId);
        }

        return result;
    }

    /// <summary>
    /// Fetches each id with its own sequential request and takes the parent from the item's
    /// ParentReference. Items returned as null are skipped, and exceptions propagate, which stops
    /// the whole call. Null or empty input returns an empty array without any request.
    /// </summary>
    public async Task<TeamChannelDocument[]> GetTeamsChannelDocumentsByDriveItemIds(string driveId, string[] driveItemIds)
    {
        if (driveItemIds == null || driveItemIds.Length == 0)
        {
            return Array.Empty<TeamChannelDocument>();
        }

        List<TeamChannelDocument> documents = [];

        foreach (var driveItemId in driveItemIds)
        {
            var driveItem = await Client.Drives[driveId].Items[driveItemId].GetAsync();
            if (driveItem != null)
            {
                documents.Add(MapDriveItemToTeamChannelDocument(driveItem, driveItem.ParentReference?.Id));
            }
        }

        return documents.ToArray();
    }

    /// <summary>
    /// Groups that have a ParentFolderId cost one paged listing of that folder, filtered to the
    /// wanted ids, instead of one request per item. Groups without a parent fall back to fetching
    /// each item by id. Ids not present in the listed folder are silently left out, and the
    /// Contains match on the id array is exact and case-sensitive.
    /// </summary>
    public async Task<TeamChannelDocument[]> GetTeamsChannelDocumentsByGroupedDriveItemIds(string driveId, DriveItemParentGroup[] groupedDriveItemIds)
    {
        if (groupedDriveItemIds == null || groupedDriveItemIds.Length == 0)
        {
            return Array.Empty<TeamChannelDocument>();
        }

        List<TeamChannelDocument> documents = [];

        foreach (var group in groupedDriveItemIds)
        {
            if (string.IsNullOrEmpty(group.ParentFolderId))
            {
                foreach (var driveItemId in group.DriveItemIds)
                {
                    var driveItem =
                        await Client.Drives[driveId].Items[driveItemId].GetAsync();
                    if (driveItem != null)
                    {
                        documents.Add(MapDriveItemToTeamChannelDocument(driveItem, driveItem.ParentReference?.Id));
                    }
                }

                continue;
            }

            var parentFolderDocuments = await GetTeamsChannelDocuments(driveId, group.ParentFolderId);
            if (parentFolderDocuments is null)
            {
                continue;
            }

            var relatedDocuments = parentFolderDocuments
                .Where(item => group.DriveItemIds.Contains(item.DriveItemId));
            documents.AddRange(relatedDocuments);
        }

        return documents.ToArray();
    }

    /// <summary>
    /// Returns one page of a folder's children using server-side paging, sorting and filtering.
    /// Skip is PageIndex times PageSize, so index 2 with size 25 sends skip 50 and top 25, which
    /// returns items 51 to 75. Count is requested so that Total can report the full number of
    /// matches. Unlike GetTeamsChannelDocuments, next links are not followed.
    /// </summary>
    public async Task<TeamChannelDocumentsPaged> GetTeamsChannelDocumentsTablePaged(string driveId, string folderId,
        DocumentsTablePagedFilter filter)
    {
        var teamsChannelFolder = await Client.Drives[driveId].Items[folderId].Children.GetAsync(config =>
        {
            config.QueryParameters.Top = filter.PageSize;
            config.QueryParameters.Skip = filter.PageIndex * filter.PageSize;
            config.QueryParameters.Count = true;

            if (!string.IsNullOrWhiteSpace(filter.OrderBy))
            {
                // Lowercases the first letter to turn a property name into Graph's camelCase and
                // keeps a trailing desc. For "Name desc" (length 9), Substring(1, 3) gives "ame",
                // so the result is "name desc". Any other value gets " asc" appended, for example
                // "LastModifiedDateTime" becomes "lastModifiedDateTime asc".
                if (filter.OrderBy.EndsWith(" desc", StringComparison.InvariantCultureIgnoreCase))
                {
                    var orderByColumn = char.ToLower(filter.OrderBy[0]) +
                                        filter.OrderBy.Substring(1, filter.OrderBy.Length - " desc".Length - 1) +
                                        " desc";
                    config.QueryParameters.Orderby = [orderByColumn];
                }
                else
                {
                    var orderByColumn = char.ToLower(filter.OrderBy[0]) + filter.OrderBy.Substring(1) + " asc";
                    config.QueryParameters.Orderby = [orderByColumn];
                }
            }

            if (!string.IsNullOrWhiteSpace(filter.Name))
            {
                // Doubles single quotes for the OData literal, so a name filter of O'Neil is sent
                // as 'O''Neil'.
                config.QueryParameters.Filter = $"contains(name, '{filter.Name.Replace("'", "''")}')";
            }

            if (filter.ModifiedStartDate.HasValue)
            {
                // Dates are converted to UTC and written in the round-trip "o" format. Each date
                // clause is joined to any existing filter with "and", so name, start date and end
                // date can be combined in any mix.
                var modifiedStartDateFilter = $"lastModifiedDateTime ge {filter.ModifiedStartDate.Value.UtcDateTime:o}";
                config.QueryParameters.Filter = !string.IsNullOrWhiteSpace(config.QueryParameters.Filter)
                    ? $"{config.QueryParameters.Filter} and {modifiedStartDateFilter}"
                    : modifiedStartDateFilter;
            }

            if (filter.ModifiedEndDate.HasValue)
            {
                var modifiedEndDateFilter = $"lastModifiedDateTime le {filter.ModifiedEndDate.Value.UtcDateTime:o}";
                config.QueryParameters.Filter = !string.IsNullOrWhiteSpace(config.QueryParameters.Filter)
                    ? $"{config.QueryParameters.Filter} and {modifiedEndDateFilter}"
                    : modifiedEndDateFilter;
            }
        });

        if (teamsChannelFolder?.Value == null)
        {
            throw new BusinessErrorException([new BusinessError
            {
                Message = "Something is wrong when retrieving files from channel. " +
                          "Drive Id: " + driveId + "  Folder Id: " + folderId,
                Code = nameof(GetTeamsChannelDocumentsTablePaged)
            }]);
        }

        var result = new TeamChannelDocument[teamsChannelFolder.Value.Count];

        for (var i = 0; i < teamsChannelFolder.Value.Count; i++)
        {
            var driveItem = teamsChannelFolder.Value[i];
            result[i] = MapDriveItemToTeamChannelDocument(driveItem, folderId);
        }

        return new TeamChannelDocumentsPaged
        {
            Data = result,
            PageSize = filter.PageSize,
            PageIndex = filter.PageIndex,
            Total = (int)(teamsChannelFolder.OdataCount ?? teamsChannelFolder.Value.Count)
        };
    }

    /// <summary>
    /// Uploads through an upload session created at fileName under folderId. The conflict behavior
    /// is sent as the lowercased annotation, and the in-memory buffer is streamed in 320 KiB
    /// slices, a size Graph requires slice lengths to be a multiple of. A 409 raised during the
    /// upload becomes InvalidOperationException. A 409 from creating the session is outside the try
    /// block and surfaces as the original ApiException.
    /// </summary>
    public async Task<TeamChannelDocument> UploadTeamsChannelDocument(string driveId, string folderId, string fileName,
        byte[] buffer, DriveItemConflictBehavior conflictBehavior)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(fileName, nameof(fileName));
        ArgumentNullException.ThrowIfNull(buffer, nameof(buffer));

        var uploadSessionRequestBody = new CreateUploadSessionPostRequestBody
        {
            Item = new DriveItemUploadableProperties
            {
                AdditionalData = new Dictionary<string, object>
                {
                    { "@microsoft.graph.conflictBehavior", EnumHelper.ToLowerString(conflictBehavior) }
                }
            }
        };

        var uploadSession = await Client.Drives[driveId].Items[folderId].ItemWithPath(fileName).CreateUploadSession
            .PostAsync(uploadSessionRequestBody);

        await using var stream = new MemoryStream(buffer);
        try
        {
            var maxSliceSize = 320 * 1024; // 320KB slices
            var fileUploadTask =
                new LargeFileUploadTask<DriveItem>(uploadSession, stream, maxSliceSize, Client.RequestAdapter);

            var uploadResult = await fileUploadTask.UploadAsync();

            // An unsuccessful result that did not throw is still turned into an exception, so
            // callers never receive a document for a failed upload.
            if (!uploadResult.UploadSucceeded)
            {
                throw new ApplicationException("Upload has failed, the problem is unknown.");
            }

            return MapDriveItemToTeamChannelDocument(uploadResult.ItemResponse, folderId);
        }
        catch (ApiException apiException) when (apiException.ResponseStatusCode == 409)
        {
            throw new InvalidOperationException(
                $"The file or folder '{fileName}' already exists and cannot be overwritten.",
                apiException);
        }
    }

    /// <summary>
    /// Holds the whole file in memory as one array; the content stream is disposed when the method
    /// returns.
    /// </summary>
    public async Task<byte[]> DownloadTeamsChannelDocument(string driveId, string fileId)
    {
        await using var stream = await Client.Drives[driveId].Items[fileId].Content.GetAsync();

        return stream.ToArray();
    }

    /// <summary>
    /// Sends the delete directly without checking that the item exists; any Graph error propagates
    /// to the caller.
    /// </summary>
    public async Task DeleteTeamsChannelDocument(string driveId, string fileId)
    {
        await Client.Drives[driveId].Items[fileId].DeleteAsync();
    }

    /// <summary>
    /// Only the name is patched. parentFolderId is not sent to Graph and only fills ParentFolderId
    /// in the returned document.
    /// </summary>
    public async Task<TeamChannelDocument> RenameTeamsChannelDocument(string driveId, string parentFolderId, string fileId, string newFileName)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(newFileName);

        var model = new DriveItem
        {
            Name = newFileName,
        };

        var updatedItem = await Client.Drives[driveId].Items[fileId].PatchAsync(model);

        return MapDriveItemToTeamChannelDocument(updatedItem, parentFolderId);
    }

    /// <summary>
    /// Uses the Fail conflict behavior, so an existing item with the same name makes Graph answer
    /// 409, which is rethrown with the same message the upload uses.
    /// </summary>
    public async Task<TeamChannelDocument> CreateFolder(string driveId, string parentFolderId, string folderName)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(folderName, nameof(folderName));

        var requestBody = new DriveItem
        {
            Name = folderName,
            Folder = new Folder(),
            AdditionalData = new Dictionary<string, object>
            {
                { "@microsoft.graph.conflictBehavior", EnumHelper.ToLowerString(DriveItemConflictBehavior.Fail) }
            }
        };

        try
        {
            var result = await Client.Drives[driveId].Items[parentFolderId].Children.PostAsync(requestBody);

            return MapDriveItemToTeamChannelDocument(result!, parentFolderId);
        }
        catch (ApiException apiException) when (apiException.ResponseStatusCode == 409)
        {
            throw new InvalidOperationException(
                $"The file or folder '{folderName}' already exists and cannot be overwritten.",
                apiException);
        }
    }

    /// <summary>
    /// Lists every child of the parent folder, across all pages, and returns the first folder whose
    /// name matches case-insensitively. Any exception is swallowed, so null means either that no
    /// such folder exists or that the listing failed.
    /// </summary>
    public async Task<TeamChannelDocument?> GetFolder(string driveId, string parentFolderId, string folderName)
    {
        try
        {
            var documents = await GetTeamsChannelDocuments(driveId, parentFolderId);

            return documents?.FirstOrDefault(item =>
                string.Equals(item.Name, folderName, StringComparison.OrdinalIgnoreCase) && item.IsFolder);
        }
        catch
        {
            // ignored
        }

        return null;
    }

    /// <summary>
    /// ParentFolderId comes from the caller rather than from the item, except where callers pass
    /// the item's own ParentReference id. Size becomes 0 when Graph omits it. IsFile and IsFolder
    /// follow the file and folder facets, so an item with neither facet has both set to false.
    /// </summary>
    private static TeamChannelDocument MapDriveItemToTeamChannelDocument(DriveItem driveItem, string? parentFolderId)
    {
        return new TeamChannelDocument
        {
            DriveItemId = driveItem.Id,

            ParentFolderId = parentFolderId,

            Name = driveItem.Name,
            Size = driveItem.Size.GetValueOrDefault(),
            IsFile = driveItem.File != null,
            IsFolder = driveItem.Folder != null,
            MimeType = driveItem.File?.MimeType,
            CreatedDateTime = driveItem.CreatedDateTime,
            CreatedEditor = GetTeamChannelDocumentEditor(driveItem.CreatedBy),
            LastModifiedDateTime = driveItem.LastModifiedDateTime,
            LastModifiedEditor = GetTeamChannelDocumentEditor(driveItem.LastModifiedBy),
            WebUrl = driveItem.WebUrl,
        };
    }

    /// <summary>
    /// When both an application and a user are present, the application is preferred; when neither
    /// is present, the result is null.
    /// </summary>
    private static TeamChannelDocumentEditor? GetTeamChannelDocumentEditor(IdentitySet identitySet)
    {
        if (identitySet.Application != null)
        {
            return new TeamChannelDocumentEditor
            {
                ApplicationId = identitySet.Application.Id,
                DisplayName = identitySet.Application.DisplayName,
            };
        }

        if (identitySet.User != null)
        {
            return new TeamChannelDocumentEditor
            {
                UserId = identitySet.User.Id,
                DisplayName = identitySet.User.DisplayName,
            };
        }

        return null;
    }
}
