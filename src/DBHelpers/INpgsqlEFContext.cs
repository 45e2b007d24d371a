/*
 * Extends IEFDbContext with three EF Core entity sets, so callers can query and track these
 * entities through one context.
 */
using Microsoft.EntityFrameworkCore;

using Sellerix.DAL.Repositories.Core.DbHelper;
using Sellerix.UserFeedbacks.DAL.Models;

namespace Sellerix.UserFeedbacks.DAL.Repository.NpgsqlEF.DBHelpers;
public interface INpgsqlEFContext : IEFDbContext
{
    DbSet<UserIsSync> UserIsSyncs { get; set; }
    DbSet<UserFeedback> UserFeedbacks { get; set; }
    DbSet<EmailData> EmailDatas { get; set; }
}
