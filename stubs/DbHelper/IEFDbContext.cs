// Stand-in for the maker's shared data access library, which no registry serves: only what this project calls.
namespace Sellerix.DAL.Repositories.Core.DbHelper;

/// <summary>
/// An Entity Framework context, as the repositories see it.
/// </summary>
public interface IEFDbContext
{
}
