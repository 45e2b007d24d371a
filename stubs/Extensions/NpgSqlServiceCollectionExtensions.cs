// Stand-in for the maker's shared data access library, which no registry serves: only what this project calls.
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace Sellerix.DAL.Extensions;

public static class NpgSqlServiceCollectionExtensions
{
    /// <summary>
    /// Registers the context (scoped) on Npgsql with the named connection string and its migration
    /// history in the given table and schema, then lets the caller register more.
    /// </summary>
    public static void AddNpgSqlDbContext<TContext>(
        this IServiceCollection services,
        IConfiguration configuration,
        string connectionStringName,
        Action<IServiceCollection> configure,
        string migrationsHistoryTable,
        string schema
    ) where TContext : DbContext
    {
        services.AddDbContext<TContext>(options => options.UseNpgsql(
            configuration.GetConnectionString(connectionStringName),
            npgsql => npgsql.MigrationsHistoryTable(migrationsHistoryTable, schema)));

        configure(services);
    }
}
