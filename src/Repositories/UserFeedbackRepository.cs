/*
 * Keeps UserFeedback entities, keyed by Id, through the Entity Framework DbSet and helpers of the
 * generic base repository. Create builds a full entity from all of its values and adds it.
 * CreateOrUpdate and CreateOrUpdateAsync get an entity for the id from the base FindOrCreate
 * methods, then pass every optional value to the entity's Update. The overridden CreateDefault and
 * ByPk let the base class build a blank entity and match a row by Id. QueryInternal builds an
 * IQueryable filtered on any field except emailData, and it backs both the obsolete Query and the
 * status count.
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

public class UserFeedbackRepository : BaseRepository<UserFeedback, long>, IUserFeedbackRepository
{
    public UserFeedbackRepository(NpgsqlEFContext dbContext) : base(dbContext) { }

    public UserFeedback Create(
        long userId,
        string userName,
        string adminComment,
        byte clientLogStatus,
        string message,
        byte[]? logBytes,
        int created,
        string email,
        EmailData? emailData = null
    )
    {
        // Every value goes straight to the nine-argument constructor; logBytes and emailData may
        // be null.
        return Add(new(userId, userName, adminComment, clientLogStatus, message, logBytes, created, email, emailData));
    }

    protected override UserFeedback CreateDefault(long id)
    {
        // Uses the parameterless constructor, so the id argument is not applied to the new entity
        // here.
        return Add(new());
    }

    [Obsolete("Please use 'CreateOrUpdateAsync'")]
    public UserFeedback CreateOrUpdate(
        long id,
        long? userId = null,
        string? userName = null,
        string? adminComment = null,
        byte? clientLogStatus = null,
        string? message = null,
        byte[]? logBytes = null,
        int? created = null,
        string? email = null,
        EmailData? emailData = null
    )
    {
        var result = FindOrCreate(
            id
        );

        result.Update(
            userId,
            userName,
            adminComment,
            clientLogStatus,
            message,
            logBytes,
            created,
            email,
            emailData
        );

        return result;
    }

    public async Task<UserFeedback> CreateOrUpdateAsync(
        long id,
        long? userId = null,
        string? userName = null,
        string? adminComment = null,
        byte? clientLogStatus = null,
        string? message = null,
        byte[]? logBytes = null,
        int? created = null,
        string? email = null,
        EmailData? emailData = null,
        CancellationToken? cancellationToken = null
    )
    {
        // The found or created entity is awaited before Update, so Update always works on a loaded
        // instance.
        var result = await FindOrCreateAsync(
            id,
            cancellationToken
        );

        // All nine optional values go to the entity's Update in the same order as the parameters;
        // emailData is included even though it cannot be used as a query filter.
        result.Update(
            userId,
            userName,
            adminComment,
            clientLogStatus,
            message,
            logBytes,
            created,
            email,
            emailData
        );

        return result;
    }

    private IQueryable<UserFeedback> QueryInternal(
        long? id = null,
        long? userId = null,
        string? userName = null,
        string? adminComment = null,
        byte? clientLogStatus = null,
        string? message = null,
        byte[]? logBytes = null,
        int? created = null,
        string? email = null
    )
    {
        // Reference-typed filters are skipped when the argument is null, and nullable value types
        // are skipped when they have no value. The checks are otherwise alike, so any combination
        // narrows the set with AND, and no arguments at all return every row.
        var result = DbSet.AsQueryable();

        if (id.HasValue)
        {
            result = result.Where(entry => entry.Id == id.Value);
        }

        if (userId.HasValue)
        {
            result = result.Where(entry => entry.UserId == userId.Value);
        }

        if (userName != null)
        {
            result = result.Where(entry => entry.UserName == userName);
        }

        if (adminComment != null)
        {
            result = result.Where(entry => entry.AdminComment == adminComment);
        }

        if (clientLogStatus.HasValue)
        {
            result = result.Where(entry => entry.ClientLogStatus == clientLogStatus.Value);
        }

        if (message != null)
        {
            result = result.Where(entry => entry.Message == message);
        }

        // Adds an equality test against the byte array argument, as it does for the other fields.
        if (logBytes != null)
        {
            result = result.Where(entry => entry.LogBytes == logBytes);
        }

        if (created.HasValue)
        {
            result = result.Where(entry => entry.Created == created.Value);
        }

        if (email != null)
        {
            result = result.Where(entry => entry.Email == email);
        }

        return result;
    }

    [Obsolete("Please move all query logic to partial Repository file")]
    public IQueryable<UserFeedback> Query(
            long? id = null,
            long? userId = null,
            string? userName = null,
            string? adminComment = null,
            byte? clientLogStatus = null,
            string? message = null,
            byte[]? logBytes = null,
            int? created = null,
            string? email = null
        ) =>
        QueryInternal(
            id,
            userId,
            userName,
            adminComment,
            clientLogStatus,
            message,
            logBytes,
            created,
            email
        );

    protected override Expression<Func<UserFeedback, bool>> ByPk(long id) =>
        x => x.Id == id;

    /// <summary>
    /// The result is a row count, not a list: for example, passing status 2 counts every feedback
    /// whose ClientLogStatus is 2, and the count runs asynchronously in the database.
    /// </summary>
    public async Task<int> GetUserFeedbacksByStatus(byte feedbackStatus, CancellationToken cancellationToken)
    {
        return await QueryInternal(clientLogStatus: feedbackStatus).CountAsync(cancellationToken);
    }
}
