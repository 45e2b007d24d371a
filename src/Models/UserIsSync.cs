namespace Sellerix.UserFeedbacks.DAL.Models;

/// <summary>
/// Whether a user's feedback has been synchronised, one row per user.
/// </summary>
public class UserIsSync
{
    public UserIsSync(long userId)
    {
        UserId = userId;
    }

    public UserIsSync(long userId, bool isSync)
    {
        UserId = userId;
        IsSync = isSync;
    }

    public long UserId { get; private set; }
    public bool IsSync { get; private set; }

    /// <summary>
    /// Sets the flag unless the argument is null, which leaves it as it is.
    /// </summary>
    public void Update(bool? isSync)
    {
        IsSync = isSync ?? IsSync;
    }
}
