/*
 * Keeps one UserIsSync entry per user, keyed by UserId, through the Entity Framework DbSet and
 * helpers of the generic base repository. Create adds an entry with an explicit flag.
 * CreateOrUpdate and CreateOrUpdateAsync get an entry for the user from the base FindOrCreate
 * methods, then pass the optional flag to the entry's Update. The overridden CreateDefault and
 * ByPk let the base class build an entry from a bare user id and match on that id.
 */
#nullable disable
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Sellerix.DAL.Repositories.Core.BaseRepositories;
using Sellerix.UserFeedbacks.DAL.Models;
using Sellerix.UserFeedbacks.DAL.Repository.NpgsqlEF.DBHelpers;
using Sellerix.DIExtensions;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;

namespace Sellerix.UserFeedbacks.DAL.Repository.NpgsqlEF.Repositories;

public class UserIsSyncRepository : BaseRepository<UserIsSync, long>, IUserIsSyncRepository
{
    public UserIsSyncRepository(NpgsqlEFContext dbContext) : base(dbContext) { }

    public UserIsSync Create(
        long userId,
        bool isSync
    )
    {
        return Add(new(userId, isSync));
    }

    protected override UserIsSync CreateDefault(long userId)
    {
        // Builds the entry with the one-argument constructor, so the flag keeps whatever default
        // the entity sets.
        return Add(new(userId));
    }

    [Obsolete("Please use 'CreateOrUpdateAsync'")]
    public UserIsSync CreateOrUpdate(
        long userId,
        bool? isSync = null
    )
    {
        var result = FindOrCreate(
            userId
        );

        result.Update(
            isSync
        );

        return result;
    }

    public async Task<UserIsSync> CreateOrUpdateAsync(
        long userId,
        bool? isSync = null,
        CancellationToken? cancellationToken = null
    )
    {
        // The nullable token goes to the base method as it is.
        var result = await FindOrCreateAsync(
            userId,
            cancellationToken
        );

        result.Update(
            isSync
        );

        return result;
    }

    private IQueryable<UserIsSync> QueryInternal(
        long? userId = null,
        bool? isSync = null
    )
    {
        // Each supplied argument adds a Where, and the two combine with AND; for example, isSync
        // false with no userId selects every user whose flag is false.
        var result = DbSet.AsQueryable();

        if (userId.HasValue)
        {
            result = result.Where(entry => entry.UserId == userId.Value);
        }

        if (isSync.HasValue)
        {
            result = result.Where(entry => entry.IsSync == isSync.Value);
        }

        return result;
    }

    [Obsolete("Please move all query logic to partial Repository file")]
    public IQueryable<UserIsSync> Query(
            long? userId = null,
            bool? isSync = null
        ) =>
        QueryInternal(
            userId,
            isSync
        );

    /// <summary>
    /// The user id itself is the key, so each user maps to a single sync entry.
    /// </summary>
    protected override Expression<Func<UserIsSync, bool>> ByPk(long userId) =>
        x => x.UserId == userId;
}
