// Does a host's part: wires the data access layer, records one user's feedback with its e-mail data
// and sync flag, and prints what the repositories return.
// Usage: dotnet run --project example -- <user id> <user name> <e-mail> <message> <client log status>
using System;
using System.Linq;
using System.Threading;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Sellerix.UserFeedbacks.DAL.Repository.Base;
using Sellerix.UserFeedbacks.DAL.Repository.NpgsqlEF.DBHelpers;
using Sellerix.UserFeedbacks.DAL.Repository.NpgsqlEF.Extensions;
using Sellerix.UserFeedbacks.DAL.Repository.NpgsqlEF.Repositories;

// Only environment variables are read, so the connection string must come from one named
// ConnectionStrings__ followed by the name in ContextExtensions.UserFeedbacksConnectionStringName.
var configuration = new ConfigurationBuilder().AddEnvironmentVariables().Build();
var services = new ServiceCollection();
services.AddLogging();
services.AddUserFeedbacksDal(configuration);
using var provider = services.BuildServiceProvider();
// Everything is resolved from this one scope, so the repositories and the unit of work share one
// context, and SaveChangesAsync stores what the repositories added.
using var scope = provider.CreateScope();
var scoped = scope.ServiceProvider;
scoped.GetRequiredService<NpgsqlEFContext>().Database.Migrate();

// Too few arguments throw IndexOutOfRangeException, and the status must parse as a byte, 0 to 255.
var userId = long.Parse(args[0]);
var status = byte.Parse(args[4]);
var unitOfWork = scoped.GetRequiredService<IUserFeedbackUnitOfWork>();
var feedbacks = scoped.GetRequiredService<IUserFeedbackRepository>();
var emails = scoped.GetRequiredService<IEmailDataRepository>();
var syncs = scoped.GetRequiredService<IUserIsSyncRepository>();

var created = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
var feedback = feedbacks.Create(userId, args[1], null!, status, args[3], null, created, args[2]);
// Saving first gives the feedback its database-generated Id. Without this save, the e-mail data
// would point at id 0 and the foreign key would refuse it.
await unitOfWork.SaveChangesAsync();
await emails.CreateOrUpdateAsync(feedback.Id);
await syncs.CreateOrUpdateAsync(userId, false);
await unitOfWork.SaveChangesAsync();

foreach (var row in feedbacks.Query(userId: userId).OrderBy(row => row.Id))
{
    Console.WriteLine($"feedback {row.Id}: user {row.UserId} {row.UserName} <{row.Email}>, status {row.ClientLogStatus}: {row.Message}");
}
Console.WriteLine($"feedbacks with status {status}: {await feedbacks.GetUserFeedbacksByStatus(status, CancellationToken.None)}");
// Single fits because the feedback id is the key of the e-mail data table.
var emailData = emails.Query(userFeedbackId: feedback.Id).Single();
Console.WriteLine($"e-mail data of feedback {emailData.UserFeedbackId}: sent {emailData.SendCount} times");
Console.WriteLine($"users not yet synced: {string.Join(", ", syncs.Query(isSync: false).Select(sync => sync.UserId))}");
