/*
 * Specializes the shared generic repository library for NpgsqlEFContext, constructible with or
 * without a supplied context.
 */
using Sellerix.UserFeedbacks.DAL.Models;
using Sellerix.UserFeedbacks.DAL.Repository.NpgsqlEF.DBHelpers;

namespace Sellerix.UserFeedbacks.DAL.Repository.NpgsqlEF.Repositories
{
    public class RepositoryLibrary : Sellerix.DAL.Repositories.RepositoryLibrary<NpgsqlEFContext>
    {
        public RepositoryLibrary() { }

        /// <summary>
        /// Hands the given context to the base library.
        /// </summary>
        public RepositoryLibrary(NpgsqlEFContext context): base(context) { } 
    }
}
