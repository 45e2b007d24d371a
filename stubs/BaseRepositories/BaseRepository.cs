// Stand-in for the maker's shared data access library, which no registry serves: only what this project calls.
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;

namespace Sellerix.DAL.Repositories.Core.BaseRepositories;

/// <summary>
/// A repository of one entity set, found by its key through ByPk.
/// </summary>
public abstract class BaseRepository<TEntity, TKey> where TEntity : class
{
    protected BaseRepository(DbContext dbContext)
    {
        DbSet = dbContext.Set<TEntity>();
    }

    protected DbSet<TEntity> DbSet { get; }

    protected TEntity Add(TEntity entity)
    {
        DbSet.Add(entity);
        return entity;
    }

    protected abstract TEntity CreateDefault(TKey key);

    protected abstract Expression<Func<TEntity, bool>> ByPk(TKey key);

    /// <summary>
    /// The entity that the context already tracks (added ones included), else the stored row, else
    /// a new one from CreateDefault.
    /// </summary>
    protected TEntity FindOrCreate(TKey key) =>
        FindTracked(key) ?? DbSet.FirstOrDefault(ByPk(key)) ?? CreateDefault(key);

    protected async Task<TEntity> FindOrCreateAsync(TKey key, CancellationToken? cancellationToken = null) =>
        FindTracked(key)
        ?? await DbSet.FirstOrDefaultAsync(ByPk(key), cancellationToken ?? CancellationToken.None)
        ?? CreateDefault(key);

    private TEntity? FindTracked(TKey key) => DbSet.Local.FirstOrDefault(ByPk(key).Compile());
}
