namespace Sellerix.UserFeedbacks.DAL.Models;

/// <summary>
/// A feedback sent by a user, with the client's log, its status and the admin's comment.
/// </summary>
public class UserFeedback
{
    public UserFeedback() { }

    public UserFeedback(
        long userId,
        string? userName,
        string? adminComment,
        byte clientLogStatus,
        string? message,
        byte[]? logBytes,
        int created,
        string? email,
        EmailData? emailData
    )
    {
        UserId = userId;
        UserName = userName;
        AdminComment = adminComment;
        ClientLogStatus = clientLogStatus;
        Message = message;
        LogBytes = logBytes;
        Created = created;
        Email = email;
        EmailData = emailData;
    }

    public long Id { get; private set; }
    public long UserId { get; private set; }
    public string? UserName { get; private set; }
    public string? AdminComment { get; private set; }
    public byte ClientLogStatus { get; private set; }
    public string? Message { get; private set; }
    public byte[]? LogBytes { get; private set; }
    public int Created { get; private set; }
    public string? Email { get; private set; }
    public EmailData? EmailData { get; private set; }

    /// <summary>
    /// ClientLogStatus as its enum type; not mapped to a column of its own.
    /// </summary>
    public ClientLogStatusType ClientLogStatusType
    {
        get => (ClientLogStatusType)ClientLogStatus;
        set => ClientLogStatus = (byte)value;
    }

    /// <summary>
    /// Sets each value whose argument is not null; a null argument leaves that value as it is.
    /// </summary>
    public void Update(
        long? userId,
        string? userName,
        string? adminComment,
        byte? clientLogStatus,
        string? message,
        byte[]? logBytes,
        int? created,
        string? email,
        EmailData? emailData
    )
    {
        UserId = userId ?? UserId;
        UserName = userName ?? UserName;
        AdminComment = adminComment ?? AdminComment;
        ClientLogStatus = clientLogStatus ?? ClientLogStatus;
        Message = message ?? Message;
        LogBytes = logBytes ?? LogBytes;
        Created = created ?? Created;
        Email = email ?? Email;
        EmailData = emailData ?? EmailData;
    }
}
