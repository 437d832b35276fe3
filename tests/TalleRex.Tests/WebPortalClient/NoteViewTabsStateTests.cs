using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Documentation.Notes;
using TalleRex.Core.WebPortal.Dto.Menu;

namespace TalleRex.Tests.WebPortalClient;

/// <summary>NoteViewTabsState (053): the note tabs are loaded once per menu context and user, shared by callers that
/// ask while the load runs; a failed load is not kept, so the next caller loads again.</summary>
public class NoteViewTabsStateTests
{
	[Fact]
	public async Task OneLoadServesTheContext_AndAFailedLoadIsTriedAgain()
	{
		var state = new NoteViewTabsState();
		var defaults = new Lazy<Task<MenuDefaults?>>(() => Task.FromResult<MenuDefaults?>(new MenuDefaults()));
		var user = new AuthUser();
		var loads = 0;
		var pending = new TaskCompletionSource<List<NoteViewTab>>();
		Func<Task<List<NoteViewTab>>> load = () => { loads++; return pending.Task; };

		var first = state.GetOrLoadAsync(defaults, 7, user, load);
		var second = state.GetOrLoadAsync(defaults, 7, user, load);
		Assert.False(state.TryGet(defaults, 7, user, out _));
		pending.SetResult([NoteViewTab.General, NoteViewTab.Passwords]);

		Assert.Same(await first, await second);
		Assert.Equal(1, loads);
		Assert.True(state.TryGet(defaults, 7, user, out var tabs));
		Assert.Equal([NoteViewTab.General, NoteViewTab.Passwords], tabs);
		Assert.False(state.TryGet(defaults, 8, user, out _));

		var otherUser = new AuthUser();
		await Assert.ThrowsAsync<InvalidOperationException>(() =>
			state.GetOrLoadAsync(defaults, 7, otherUser, () => { loads++; return Task.FromException<List<NoteViewTab>>(new InvalidOperationException()); }));
		Assert.False(state.TryGet(defaults, 7, otherUser, out _));
		Assert.Equal([NoteViewTab.Logs], await state.GetOrLoadAsync(defaults, 7, otherUser, () => { loads++; return Task.FromResult(new List<NoteViewTab> { NoteViewTab.Logs }); }));
		Assert.Equal(3, loads);
	}
}
