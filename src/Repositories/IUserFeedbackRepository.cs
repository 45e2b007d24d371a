/*
 * Adds, updates, filters and counts user feedback rows. New rows get their Id from the database
 * when the unit of work saves them.
 */
using Sellerix.UserFeedbacks.DAL.Models;
using Sellerix.UserFeedbacks.DAL.Repository.Base;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Sellerix.UserFeedbacks.DAL.Repository.NpgsqlEF.Repositories;

/// <summary>
/// The user feedback rows; what the repository adds is saved through IUserFeedbackUnitOfWork.
/// </summary>
public interface IUserFeedbackRepository : IUserFeedbacksRepository
{
    UserFeedback Create(
        long userId,
        string userName,
        string adminComment,
        byte clientLogStatus,
        string message,
        byte[]? logBytes,
        int created,
        string email,
        EmailData? emailData = null
    );

    [Obsolete("Please use 'CreateOrUpdateAsync'")]
    UserFeedback CreateOrUpdate(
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
    );

    /// <summary>
    /// A null argument keeps the stored value. For an id with no row, a new row is added, and the
    /// tests expect the database to give it an id of its own rather than the requested one.
    /// </summary>
    Task<UserFeedback> CreateOrUpdateAsync(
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
    );

    /// <summary>
    /// Each non-null argument narrows the result, and all of them must match. logBytes is compared
    /// by content, so a filter of {1} does not find a row holding {1, 2}.
    /// </summary>
    [Obsolete("Please move all query logic to partial Repository file")]
    IQueryable<UserFeedback> Query(
        long? id = null,
        long? userId = null,
        string? userName = null,
        string? adminComment = null,
        byte? clientLogStatus = null,
        string? message = null,
        byte[]? logBytes = null,
        int? created = null,
        string? email = null
    );

    /// <summary>
    /// Returns a count: with stored statuses 2 and 3, status 2 gives 1.
    /// </summary>
    Task<int> GetUserFeedbacksByStatus(byte feedbackStatus, CancellationToken cancellationToken);
}
