/*
 * Checks each job of the data access layer end to end, on a PostgreSQL database that DatabaseTest
 * creates, migrates and drops for every test. The tests resolve services from one scope, so the
 * repositories, the context and the unit of work share state. Save writes and then clears the
 * tracker, so every read after it comes from the database. The tests cover wiring, migrations,
 * storing and counting feedback, updating by id, e-mail data and the list of unsynced users in
 * turn.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.Extensions.DependencyInjection;
using Sellerix.UserFeedbacks.DAL.Repository.Base;
using Sellerix.UserFeedbacks.DAL.Repository.NpgsqlEF.DBHelpers;
using Sellerix.UserFeedbacks.DAL.Repository.NpgsqlEF.Repositories;
using Xunit;

namespace Sellerix.UserFeedbacks.DAL.Tests;

/// <summary>
/// One test for each job of ../shared/JOBS.md.
/// </summary>
public class JobTests : DatabaseTest
{
    [Fact]
    public void Wiring_gives_one_scoped_context_on_npgsql_and_each_repository_by_its_interface()
    {
        Assert.True(Context.Database.IsNpgsql());
        // The context itself is the unit of work, which is why saving it stores what the
        // repositories added.
        Assert.Same(Context, Get<IUserFeedbackUnitOfWork>());
        Assert.IsType<UserFeedbackRepository>(Get<IUserFeedbackRepository>());
        Assert.IsType<EmailDataRepository>(Get<IEmailDataRepository>());
        Assert.IsType<UserIsSyncRepository>(Get<IUserIsSyncRepository>());
        // Every concrete class implementing the marker interface is registered under it, so three
        // here means exactly three repository classes.
        Assert.Equal(3, Get<IEnumerable<IUserFeedbacksRepository>>().Count());
    }

    [Fact]
    public void Migrations_create_the_snapshot_tables_and_record_themselves_in_dbo()
    {
        // SqlQueryRaw<string> reads a column called Value, hence the alias. The history table sits
        // in dbo and holds only the one migration.
        Assert.Equal(new[] { "20231010000000_Initial" }, Context.Database
            .SqlQueryRaw<string>("SELECT \"MigrationId\" AS \"Value\" FROM dbo.\"__EFMigrationsHistory\"").ToArray());

        var snapshot = Context.GetService<IMigrationsAssembly>().ModelSnapshot!.Model;
        // The snapshot must be finalized and initialized before it can be diffed. No differences
        // means the model needs no new migration.
        snapshot = Context.GetService<IModelRuntimeInitializer>().Initialize(((IMutableModel)snapshot).FinalizeModel());
        Assert.False(Context.GetService<IMigrationsModelDiffer>().HasDifferences(
            snapshot.GetRelationalModel(), Context.GetService<IDesignTimeModel>().Model.GetRelationalModel()));

        // A second fresh database is built straight from the model, without migrations. Its schema
        // text must equal the migrated one, and finally drops it even when the comparison fails.
        using var provider = BuildProvider();
        using var scope = provider.CreateScope();
        var fromModel = scope.ServiceProvider.GetRequiredService<NpgsqlEFContext>().Database;
        fromModel.EnsureCreated();
        try
        {
            Assert.Equal(Schema(fromModel), Schema(Context.Database));
        }
        finally
        {
            fromModel.EnsureDeleted();
        }
    }

    [Fact]
    public async Task Feedback_is_stored_with_a_database_id_queried_and_counted_by_status()
    {
        var feedbacks = Get<IUserFeedbackRepository>();
        var feedback = SaveFeedback();
        // Bob's status 3 keeps the count for status 2 at 1.
        feedbacks.Create(8, "bob", null!, 3, "hi", null, 100, "b@example.com");
        Save();

        Assert.True(feedback.Id > 0);
        var stored = Assert.Single(feedbacks.Query(userId: 7));
        Assert.Equal((feedback.Id, "hello"), (stored.Id, stored.Message));
        Assert.Equal(1, await feedbacks.GetUserFeedbacksByStatus(2, CancellationToken.None));
    }

    [Fact]
    public async Task CreateOrUpdate_changes_the_given_values_and_adds_a_default_row_for_a_missing_id()
    {
        var feedbacks = Get<IUserFeedbackRepository>();
        var feedback = SaveFeedback();

        await feedbacks.CreateOrUpdateAsync(feedback.Id, message: "changed");
        // No row has this id, so a new one is added, and the assertion expects the database to
        // give it a different id.
        await feedbacks.CreateOrUpdateAsync(feedback.Id + 100, userId: 9);
        Save();

        var stored = feedbacks.Query(id: feedback.Id).Single();
        Assert.Equal(("alice", "seen", (byte)2, "changed"),
            (stored.UserName, stored.AdminComment, stored.ClientLogStatus, stored.Message));
        Assert.NotEqual(feedback.Id + 100, Assert.Single(feedbacks.Query(userId: 9)).Id);
    }

    [Fact]
    public async Task Email_data_is_one_row_per_feedback_and_is_deleted_with_it()
    {
        var feedback = SaveFeedback();
        var emails = Get<IEmailDataRepository>();
        emails.Create(feedback.Id, 1);
        Save();

        await emails.CreateOrUpdateAsync(feedback.Id, 2);
        Save();
        Assert.Equal(2, Assert.Single(emails.Query(userFeedbackId: feedback.Id)).SendCount);

        // The raw delete bypasses the tracker, so only the database's cascade can remove the
        // e-mail row. The interpolated id is sent as a parameter.
        Context.Database.ExecuteSql($"DELETE FROM dbo.\"UserFeedbacks\" WHERE \"Id\" = {feedback.Id}");
        Assert.Empty(emails.Query());
    }

    [Fact]
    public async Task Users_not_yet_synchronised_are_listed()
    {
        var syncs = Get<IUserIsSyncRepository>();
        syncs.Create(1, true);
        // User 2 has no row yet, so CreateOrUpdateAsync adds one with the flag false. User 1 is
        // synced and is left out.
        await syncs.CreateOrUpdateAsync(2, false);
        Save();

        Assert.Equal(new long[] { 2 }, syncs.Query(isSync: false).Select(x => x.UserId).ToArray());
    }

    /// <summary>
    /// The columns, keys, foreign keys and indexes of the dbo tables, as one line of text.
    /// </summary>
    private static string Schema(DatabaseFacade database) => database.SqlQueryRaw<string>(@"
        SELECT string_agg(item, '; ' ORDER BY item) AS ""Value"" FROM (
            SELECT table_name || '.' || column_name || ' ' || data_type || ' ' || coalesce(character_maximum_length, 0)
                || ' ' || is_nullable || ' ' || coalesce(identity_generation, '') AS item
            FROM information_schema.columns WHERE table_schema = 'dbo'
            UNION ALL SELECT constraint_name || ' ' || constraint_type FROM information_schema.table_constraints
            WHERE constraint_schema = 'dbo' AND constraint_type <> 'CHECK'
            UNION ALL SELECT constraint_name || ' ' || delete_rule FROM information_schema.referential_constraints
            WHERE constraint_schema = 'dbo'
            UNION ALL SELECT indexdef FROM pg_indexes WHERE schemaname = 'dbo') AS items
        WHERE item NOT LIKE '%EFMigrationsHistory%'").AsEnumerable().Single();
}
