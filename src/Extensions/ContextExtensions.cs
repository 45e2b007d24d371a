/*
 * Registers the user-feedback data layer with dependency injection. It adds the PostgreSQL context
 * under a named connection string and exposes that context as the unit of work.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Configuration;
using Sellerix.DAL.Extensions;
using Sellerix.DIExtensions;
using Sellerix.UserFeedbacks.DAL.Repository.NpgsqlEF.DBHelpers;
using Sellerix.UserFeedbacks.DAL.Repository.Base;

namespace Sellerix.UserFeedbacks.DAL.Repository.NpgsqlEF.Extensions
{
    public static class ContextExtensions
    {
        public const string UserFeedbacksConnectionStringName = "UserFeedbackEntities";

        public static void AddUserFeedbacksDal(this IServiceCollection services, IConfiguration configuration)
        {
            services.AddNpgSqlDbContext<NpgsqlEFContext>(configuration, UserFeedbacksConnectionStringName, ser =>
            {
                // Resolving the interface from the NpgsqlEFContext registration reuses that
                // context instead of building a separate one.
                ser.AddScoped<IUserFeedbackUnitOfWork>((p) => p.GetRequiredService<NpgsqlEFContext>());
            }, "__EFMigrationsHistory", "dbo");

            services.RegisterAllByInterface<IUserFeedbacksRepository>();
        }
    }
}
