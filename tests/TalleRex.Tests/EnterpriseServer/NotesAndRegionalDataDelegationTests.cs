using TalleRex.EnterpriseServer.Base.Documentation.Notes;
using TalleRex.EnterpriseServer.Base.Documentation.Tags;
using TalleRex.EnterpriseServer.Base.Documentation.TaggedItems;
using TalleRex.EnterpriseServer.Base.RegionalData;
using TalleRex.EnterpriseServer.ClientBuiltin;
using TalleRex.EnterpriseServer.Code.Documentation.Notes;
using TalleRex.EnterpriseServer.Code.RegionalData;
using TalleRex.EnterpriseServer.Code.System;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// The es* classes reach their service through esNotesController / esRegionalDataController.
/// </summary>
public class NotesAndRegionalDataDelegationTests
{
    [Fact]
    public async Task Notes_paged_query_reaches_the_service_with_its_arguments_and_returns_its_page()
    {
        var service = new FakeNotes();
        var notes = new esNotes(service);
        var tags = new[] { new TaggedItem { TagType = TagType.Device, TagTypeId = 9 } };

        var page = await notes.GetNotesPagedAsync(7, "Note", "abc", "Id", 20, 10, tags, true);

        Assert.Same(service.Page, page);
        Assert.Equal((7, "Note", "abc", "Id", 20, 10, true), service.PagedArgs);
        Assert.Same(tags, service.PagedTags);
    }

    [Fact]
    public async Task Notes_authorization_flag_goes_to_the_service_as_a_list_of_the_ids()
    {
        var service = new FakeNotes();

        await new esNotes(service).SetRequiresAuthorizationAsync([3, 5], true);

        Assert.Equal([3, 5], service.AuthorizationIds);
        Assert.True(service.AuthorizationRequired);
    }

    [Fact]
    public async Task States_go_to_the_states_service_and_countries_to_the_countries_service()
    {
        var states = new FakeStates();
        var countries = new FakeCountries();
        var regional = new esRegionalData(countries, states, SystemSettingsTests.Recorder<ISystemController>.Create(null));

        var byCode = await regional.GetStatesByCountryCodeAsync("CA");
        var all = await regional.GetAllCountriesAsync();

        Assert.Equal(["CA-ON"], byCode.Select(s => s.Code));
        Assert.Equal(["CA"], all.Select(c => c.Code));
    }

    private class FakeNotes : INotesController
    {
        public NotesPaged Page { get; } = new() { Count = 1, Items = [new Note { Id = 1 }] };
        public (int, string, string, string, int, int, bool) PagedArgs;
        public TaggedItem[] PagedTags;
        public List<int> AuthorizationIds;
        public bool AuthorizationRequired;

        public NotesPaged GetNotesPaged(int userId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, TaggedItem[] tags, bool fillUserAccess)
        {
            PagedArgs = (userId, filterColumn, filterValue, sortColumn, startRow, maximumRows, fillUserAccess);
            PagedTags = tags;
            return Page;
        }

        public void SetRequiresAuthorization(List<int> ids, bool required)
        {
            AuthorizationIds = ids;
            AuthorizationRequired = required;
        }

        public Task<int> GetActiveNotesCountByUserId(int userId) => Task.FromResult(0);
        public NotesPaged GetRelatedNotesByTagsPaged(int userId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, int tagType, int tagTypeId, int linkedItemId, int linkedItemType, bool fillUserAccess) => null;
        public Task<int> AddNote(AddNoteRequest request) => Task.FromResult(0);
        public void DeleteNote(int id) { }
        public void UnlinkNoteFromItem(int noteId, int linkedItemId, TagType itemTagType, LinkedItemType itemLinkedType) { }
        public Note GetNoteById(int id) => null;
        public void UpdateNoteWithTags(int noteId, string note, bool isPrivate, TagItemModel[] selectedTags, int updatedBy, bool useInAIDecisionMaking) { }
    }

    private class FakeStates : IStatesController
    {
        public List<State> GetStatesByCountryCode(string countryCode) => [new State { Code = countryCode + "-ON" }];
        public List<State> GetStatesByCountryId(int countryId) => [];
    }

    private class FakeCountries : ICountriesController
    {
        public List<Country> GetAllCountries() => [new Country { Code = "CA" }];
        public string GetDefaultCountry() => "CA";
    }

}
