// Stand-in for the maker's shared data access library, which no registry serves: only what this project calls.
using System.Collections.Generic;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace Sellerix.DAL.Repositories.Core.DbHelper;

/// <summary>
/// The DbContext that a product's context derives from.
/// </summary>
public abstract class BaseEntityContext : DbContext, IEFDbContext
{
    protected BaseEntityContext(DbContextOptions options, ILogger logger) : base(options) { }

    /// <summary>
    /// Turns named values into the provider's parameters for raw SQL.
    /// </summary>
    protected abstract object[] CreateParameters(Dictionary<string, object> dictionary);
}
