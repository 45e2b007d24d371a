using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Npgsql;
using Sellerix.UserFeedbacks.DAL.Models;
using Sellerix.UserFeedbacks.DAL.Repository.Base;
using Sellerix.UserFeedbacks.DAL.Repository.NpgsqlEF.DBHelpers;
using Sellerix.UserFeedbacks.DAL.Repository.NpgsqlEF.Extensions;
using Sellerix.UserFeedbacks.DAL.Repository.NpgsqlEF.Repositories;

namespace Sellerix.UserFeedbacks.DAL.Tests;

/// <summary>
/// Wires the data access layer as a host does, on a new database that the context's migrations
/// create, and drops that database afterwards. The server comes from the connection string
/// UserFeedbackEntities in the environment (set by with-postgres.sh).
/// </summary>
public abstract class DatabaseTest : IDisposable
{
    private readonly ServiceProvider provider;
    private readonly IServiceScope scope;

    protected DatabaseTest()
    {
        provider = BuildProvider();
        scope = provider.CreateScope();
        Context.Database.Migrate();
    }

    protected NpgsqlEFContext Context => Get<NpgsqlEFContext>();

    protected T Get<T>() where T : notnull => scope.ServiceProvider.GetRequiredService<T>();

    /// <summary>
    /// Saves through the unit of work, then forgets the tracked entities so that reads come from the database.
    /// </summary>
    protected void Save()
    {
        Get<IUserFeedbackUnitOfWork>().SaveChanges();
        Context.ChangeTracker.Clear();
    }

    /// <summary>
    /// Stores a feedback of user 7 (alice, status 2, message "hello", admin comment "seen").
    /// </summary>
    protected UserFeedback SaveFeedback()
    {
        var feedback = Get<IUserFeedbackRepository>().Create(7, "alice", "seen", 2, "hello", null, 100, "a@example.com");
        Save();
        return feedback;
    }

    protected static ServiceProvider BuildProvider()
    {
        var configuration = new ConfigurationBuilder().AddEnvironmentVariables().Build();
        var key = "ConnectionStrings:" + ContextExtensions.UserFeedbacksConnectionStringName;
        configuration[key] = new NpgsqlConnectionStringBuilder(configuration[key])
        {
            Database = "userfeedbacks_" + Guid.NewGuid().ToString("N")
        }.ConnectionString;

        var services = new ServiceCollection();
        services.AddLogging();
        services.AddUserFeedbacksDal(configuration);
        return services.BuildServiceProvider(validateScopes: true);
    }

    public void Dispose()
    {
        Context.Database.EnsureDeleted();
        scope.Dispose();
        provider.Dispose();
    }
}
