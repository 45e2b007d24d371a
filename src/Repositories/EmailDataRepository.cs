/*
 * Keeps EmailData records, keyed by the feedback they belong to, through the Entity Framework
 * DbSet and helpers of the generic base repository. Create always adds a new entity.
 * CreateOrUpdate and CreateOrUpdateAsync first get an entity for the key from the base
 * FindOrCreate methods, then pass the optional send count and feedback to that entity's Update.
 * The overridden CreateDefault and ByPk give the base class a way to build an entity from a bare
 * key and to match rows on that key. Query returns a filtered IQueryable that runs only when it is
 * enumerated.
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

public class EmailDataRepository : BaseRepository<EmailData, long>, IEmailDataRepository
{
    public EmailDataRepository(NpgsqlEFContext dbContext) : base(dbContext) { }

    public EmailData Create(
        long userFeedbackId,
        byte sendCount,
        UserFeedback? userFeedback = null
    )
    {
        return Add(new(userFeedbackId, sendCount, userFeedback));
    }

    /// <summary>
    /// Builds the entity from the key alone, using the one-argument constructor, and hands it to
    /// Add.
    /// </summary>
    protected override EmailData CreateDefault(long userFeedbackId)
    {
        return Add(new(userFeedbackId));
    }

    [Obsolete("Please use 'CreateOrUpdateAsync'")]
    public EmailData CreateOrUpdate(
        long userFeedbackId,
        byte? sendCount = null,
        UserFeedback? userFeedback = null
    )
    {
        var result = FindOrCreate(
            userFeedbackId
        );

        result.Update(
            sendCount,
            userFeedback
        );

        return result;
    }

    public async Task<EmailData> CreateOrUpdateAsync(
        long userFeedbackId,
        byte? sendCount = null,
        UserFeedback? userFeedback = null,
        CancellationToken? cancellationToken = null
    )
    {
        // The nullable token goes to the base method as it is; the obsolete synchronous overload
        // takes no token at all.
        var result = await FindOrCreateAsync(
            userFeedbackId,
            cancellationToken
        );

        result.Update(
            sendCount,
            userFeedback
        );

        return result;
    }

    private IQueryable<EmailData> QueryInternal(
        long? userFeedbackId = null,
        byte? sendCount = null
    )
    {
        // Each supplied argument adds one more Where, so the filters combine with AND; with both
        // arguments null, the query covers every row.
        var result = DbSet.AsQueryable();

        if (userFeedbackId.HasValue)
        {
            result = result.Where(entry => entry.UserFeedbackId == userFeedbackId.Value);
        }

        if (sendCount.HasValue)
        {
            result = result.Where(entry => entry.SendCount == sendCount.Value);
        }

        return result;
    }

    [Obsolete("Please move all query logic to partial Repository file")]
    public IQueryable<EmailData> Query(
            long? userFeedbackId = null,
            byte? sendCount = null
        ) =>
        QueryInternal(
            userFeedbackId,
            sendCount
        );

    /// <summary>
    /// The key column is UserFeedbackId rather than a separate id, so an email record is looked up
    /// by the feedback it belongs to.
    /// </summary>
    protected override Expression<Func<EmailData, bool>> ByPk(long userFeedbackId) =>
        x => x.UserFeedbackId == userFeedbackId;
}
