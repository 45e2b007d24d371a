/*
 * Adds, updates and filters the per-user sync flags. Changes are stored when the unit of work of
 * the same scope saves.
 */
using Sellerix.UserFeedbacks.DAL.Models;
using Sellerix.UserFeedbacks.DAL.Repository.Base;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Sellerix.UserFeedbacks.DAL.Repository.NpgsqlEF.Repositories;

/// <summary>
/// The sync flags, one row per user.
/// </summary>
public interface IUserIsSyncRepository : IUserFeedbacksRepository
{
    UserIsSync Create(
        long userId,
        bool isSync
    );

    [Obsolete("Please use 'CreateOrUpdateAsync'")]
    UserIsSync CreateOrUpdate(
        long userId,
        bool? isSync = null
    );

    /// <summary>
    /// A row still waiting to be saved is returned rather than added twice. A null isSync keeps the
    /// flag.
    /// </summary>
    Task<UserIsSync> CreateOrUpdateAsync(
        long userId,
        bool? isSync = null,
        CancellationToken? cancellationToken = null
    );

    [Obsolete("Please move all query logic to partial Repository file")]
    IQueryable<UserIsSync> Query(
        long? userId = null,
        bool? isSync = null
    );
}
