namespace Sellerix.UserFeedbacks.DAL.Models;

/// <summary>
/// The status of the client's log that came with a feedback, stored as its byte value.
/// </summary>
public enum ClientLogStatusType : byte
{
}
