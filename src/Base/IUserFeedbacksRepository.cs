namespace Sellerix.UserFeedbacks.DAL.Repository.Base;

/// <summary>
/// Marks the repositories of this data access layer, so that they are registered by it.
/// </summary>
public interface IUserFeedbacksRepository
{
}
