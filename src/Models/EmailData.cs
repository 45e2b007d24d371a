namespace Sellerix.UserFeedbacks.DAL.Models;

/// <summary>
/// The e-mail state of one feedback, keyed by that feedback's id.
/// </summary>
public class EmailData
{
    public EmailData(long userFeedbackId)
    {
        UserFeedbackId = userFeedbackId;
    }

    public EmailData(long userFeedbackId, short sendCount, UserFeedback? userFeedback)
    {
        UserFeedbackId = userFeedbackId;
        SendCount = sendCount;
        UserFeedback = userFeedback;
    }

    public long UserFeedbackId { get; private set; }
    public short SendCount { get; private set; }
    public UserFeedback? UserFeedback { get; private set; }

    /// <summary>
    /// Sets each value whose argument is not null; a null argument leaves that value as it is.
    /// </summary>
    public void Update(short? sendCount, UserFeedback? userFeedback)
    {
        SendCount = sendCount ?? SendCount;
        UserFeedback = userFeedback ?? UserFeedback;
    }
}
