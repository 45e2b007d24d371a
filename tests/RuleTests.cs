/*
 * Pins down the rules that the repositories rely on. Null arguments keep stored values,
 * find-or-create sees rows not yet saved, and query filters combine. The database refuses messages
 * that are too long and e-mail data without its feedback. Each test runs on its own migrated
 * database from DatabaseTest.
 */
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Sellerix.UserFeedbacks.DAL.Repository.NpgsqlEF.Repositories;
using Xunit;

namespace Sellerix.UserFeedbacks.DAL.Tests;

/// <summary>
/// The rules that the jobs rest on.
/// </summary>
public class RuleTests : DatabaseTest
{
    [Fact]
    public async Task A_null_argument_keeps_the_stored_value()
    {
        var feedback = SaveFeedback();
        Get<IEmailDataRepository>().Create(feedback.Id, 3);
        Get<IUserIsSyncRepository>().Create(7, true);
        Save();

        await Get<IEmailDataRepository>().CreateOrUpdateAsync(feedback.Id, null);
        Get<IUserIsSyncRepository>().CreateOrUpdate(7, null);
        Save();

        Assert.Equal(3, Get<IEmailDataRepository>().Query().Single().SendCount);
        Assert.True(Get<IUserIsSyncRepository>().Query().Single().IsSync);
    }

    [Fact]
    public async Task Find_or_create_returns_the_pending_row_instead_of_adding_a_second()
    {
        var syncs = Get<IUserIsSyncRepository>();
        // The row is only tracked, not saved. FindOrCreate looks in the context's local set first,
        // so later calls return the same object instead of a second one with the same key.
        var added = syncs.CreateOrUpdate(5, true);
        Assert.Same(added, syncs.CreateOrUpdate(5));
        Assert.Same(added, await syncs.CreateOrUpdateAsync(5));

        var feedback = SaveFeedback();
        var emails = Get<IEmailDataRepository>();
        var email = emails.CreateOrUpdate(feedback.Id, 1);
        Assert.Same(email, await emails.CreateOrUpdateAsync(feedback.Id, 2));
        Save();

        Assert.Equal(5, syncs.Query().Single().UserId);
        Assert.Equal(2, emails.Query().Single().SendCount);
    }

    [Fact]
    public void Query_filters_combine_and_a_null_filter_selects_everything()
    {
        var feedbacks = Get<IUserFeedbackRepository>();
        // Three rows: user 7 twice, with different names, statuses and log bytes, and user 8 once.
        feedbacks.Create(7, "", null!, 2, "hello", new byte[] { 1, 2 }, 100, "a@example.com");
        feedbacks.Create(7, "alice", null!, 3, "hello", new byte[] { 1 }, 100, "a@example.com");
        feedbacks.Create(8, "bob", null!, 2, "hello", null, 100, "b@example.com");
        Save();

        Assert.Equal(3, feedbacks.Query().Count());
        Assert.Equal("bob", feedbacks.Query(clientLogStatus: 2, email: "b@example.com").Single().UserName);
        Assert.Equal(2, feedbacks.Query(userId: 7, message: "hello").Count());
        Assert.Equal(3, feedbacks.Query(logBytes: new byte[] { 1 }).Single().ClientLogStatus);
        // An empty user name is a filter like any other, unlike null, and finds only the first
        // row.
        Assert.Equal(2, feedbacks.Query(userName: "").Single().ClientLogStatus);
        Assert.Empty(feedbacks.Query(userId: 7, clientLogStatus: 2, userName: "alice"));
    }

    [Fact]
    public void Save_refuses_a_message_longer_than_its_column_and_e_mail_data_without_its_feedback()
    {
        // 2049 characters is one over the column's 2048 limit. The tracker is cleared afterwards
        // so the next save does not retry this row.
        Get<IUserFeedbackRepository>().Create(7, "alice", null!, 2, new string('x', 2049), null, 100, "a@example.com");
        Assert.Throws<DbUpdateException>(() => Save());
        Context.ChangeTracker.Clear();

        // No feedback 12345 exists in the fresh database, so the foreign key refuses the row.
        Get<IEmailDataRepository>().Create(12345, 1);
        Assert.Throws<DbUpdateException>(() => Save());
    }
}
