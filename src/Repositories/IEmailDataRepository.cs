/*
 * Adds, finds and filters the e-mail data rows, one per feedback. What it adds or changes is
 * stored only when the unit of work of the same scope saves.
 */
using Sellerix.UserFeedbacks.DAL.Models;
using Sellerix.UserFeedbacks.DAL.Repository.Base;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Sellerix.UserFeedbacks.DAL.Repository.NpgsqlEF.Repositories;

/// <summary>
/// The e-mail data rows, one per feedback and keyed by its id.
/// </summary>
public interface IEmailDataRepository : IUserFeedbacksRepository
{
    EmailData Create(
        long userFeedbackId,
        byte sendCount,
        UserFeedback? userFeedback = null
    );

    [Obsolete("Please use 'CreateOrUpdateAsync'")]
    EmailData CreateOrUpdate(
        long userFeedbackId,
        byte? sendCount = null,
        UserFeedback? userFeedback = null
    );

    /// <summary>
    /// Updates the row the context already tracks, else the stored one, else a new one. A null
    /// sendCount keeps the current count.
    /// </summary>
    Task<EmailData> CreateOrUpdateAsync(
        long userFeedbackId,
        byte? sendCount = null,
        UserFeedback? userFeedback = null,
        CancellationToken? cancellationToken = null
    );

    [Obsolete("Please move all query logic to partial Repository file")]
    IQueryable<EmailData> Query(
        long? userFeedbackId = null,
        byte? sendCount = null
    );
}
