using System.Threading;
using System.Threading.Tasks;

namespace Sellerix.UserFeedbacks.DAL.Repository.Base;

/// <summary>
/// Saves what the repositories of the same scope have added or changed.
/// </summary>
public interface IUserFeedbackUnitOfWork
{
    int SaveChanges();
    Task<int> SaveChangesAsync(CancellationToken cancellationToken = default);
}
