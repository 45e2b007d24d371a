/*
 * Stores and reads CustomSettings entries keyed by a byte through an Entity Framework DbSet. Query
 * filters the database set, while QueryAdded filters entities from Context.Added in memory.
 * FindAll checks those in-memory entities first, then the database, and FindOrCreate and
 * CreateOrUpdate build on FindAll. Additions and removals only stage changes in the context;
 * nothing here saves them.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Sellerix.DAL.Repositories;
using Sellerix.UserFeedbacks.DAL.Models;

namespace Sellerix.UserFeedbacks.DAL.Repository.NpgsqlEF.Repositories
{
    public class CustomSettingsRepository : BaseRepository<CustomSettings>, ICustomSettingsRepository
    {
        /// <summary>
        /// Any and Count read the database only, so entries that were added but not yet saved are
        /// not counted.
        /// </summary>
        public bool Any(byte key) => Query(key).Any();

        public Task<bool> AnyAsync(byte key, CancellationToken? cancellationToken = null) => Query(key)
            .AnyAsync(cancellationToken ?? CancellationToken.None);

        public int Count(byte key) => Query(key).Count();

        public Task<int> CountAsync(byte key, CancellationToken? cancellationToken = null) => Query(key)
            .CountAsync(cancellationToken ?? CancellationToken.None);

        public int Count() => Query().Count();

        public Task<int> CountAsync(CancellationToken? cancellationToken = null) => Query()
            .CountAsync(cancellationToken ?? CancellationToken.None);

        public CustomSettings Add(CustomSettings entry) => DbSet.Add(entry);

        public void AddRange(IEnumerable<CustomSettings> entries) => DbSet.AddRange(entries);

        public CustomSettings Create(byte key, string value) => Add(new CustomSettings(key, value));

        public CustomSettings CreateDefault(byte key) => Add(new CustomSettings(key));

        /// <summary>
        /// The value defaults to null and is passed to Update on both a found entry and a newly
        /// created default one.
        /// </summary>
        public CustomSettings CreateOrUpdate(byte key, string value = null)
        {
            var entry = FindOrCreate(key);
            entry.Update(value);
            return entry;
        }

        public CustomSettings Find(byte key) => Query(key).FirstOrDefault();

        public Task<CustomSettings> FindAsync(byte key, CancellationToken? cancellationToken = null) => Query(key)
            .FirstOrDefaultAsync(cancellationToken ?? CancellationToken.None);

        public CustomSettings FindAdded(byte key) => QueryAdded(key).FirstOrDefault();

        public CustomSettings FindAll(byte key) => FindAdded(key) ?? Find(key);

        /// <summary>
        /// FindAll sees staged additions, so calling this twice for the same key before saving
        /// returns the same new entry rather than adding a second one.
        /// </summary>
        public CustomSettings FindOrCreate(byte key) => FindAll(key) ?? CreateDefault(key);

        /// <summary>
        /// A null key or value skips that filter, so Query() returns the whole set.
        /// </summary>
        public IQueryable<CustomSettings> Query(byte? key = default, string value = null)
        {
            var query = DbSet as IQueryable<CustomSettings>;
            if (key.HasValue) query = query.Where(entry => entry.Key == key.Value);
            if (value != null) query = query.Where(entry => entry.Value == value);
            return query;
        }

        public IEnumerable<CustomSettings> QueryAdded(byte? key = default, string value = null)
        {
            var query = (IEnumerable<CustomSettings>) Context.Added<CustomSettings>().Select(entry => entry.Entity);
            if (key.HasValue) query = query.Where(entry => entry.Key == key.Value);
            if (value != null) query = query.Where(entry => entry.Value == value);
            return query;
        }

        /// <summary>
        /// Find queries the database only, so an entry still pending addition is not found here and
        /// null is returned.
        /// </summary>
        public CustomSettings Remove(byte key)
        {
            var entry = Find(key);
            return Remove(entry);
        }

        /// <summary>
        /// Null input returns null without touching the DbSet.
        /// </summary>
        public CustomSettings Remove(CustomSettings entry) => entry == null ? null : DbSet.Remove(entry);

        public IEnumerable<CustomSettings> Remove(IEnumerable<CustomSettings> entries)
        {
            return entries == null ? null : DbSet.RemoveRange(entries);
        }
    }
}
