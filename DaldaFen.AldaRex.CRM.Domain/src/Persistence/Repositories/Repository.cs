/*
 * Generic Entity Framework repository in which each method works on the context's set for the
 * entity type. Reads can go through optional no-tracking queries, and writes only change the
 * change tracker, so nothing reaches the database until whoever owns the context saves it.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using DaldaFen.AldaRex.CRM.Domain.Core.Repositories;

namespace DaldaFen.AldaRex.CRM.Domain.Persistence.Repositories
{
    /// <summary>
    /// Base repository over one entity set of the shared context.
    /// </summary>
    public class Repository<TEntity> : IRepository<TEntity> where TEntity : class
    {
        /// <summary>
        /// Supplied by the caller, who owns its lifetime and its saving.
        /// </summary>
        protected readonly DbContext Context;

        public Repository(DbContext context)
        {
            Context = context;
        }

        public TEntity Get(int id)
        {
            // Find returns an entity the context already tracks without running a query, otherwise
            // loads it; it gives null when no row has that key.
            return Context.Set<TEntity>().Find(id);
        }

        public async Task<TEntity> GetAsync(int id)
        {
            return await Context.Set<TEntity>().FindAsync(id).ConfigureAwait(false);
        }

        public IEnumerable<TEntity> GetAll(bool asNotTracking = false)
        {
            // Loads the whole table into a list; with asNotTracking the entities are detached, and
            // edits to them are not saved.
            return Query(asNotTracking).ToList();
        }

        public async Task<IEnumerable<TEntity>> GetAllAsync(bool asNotTracking = false)
        {
            return await Query(asNotTracking).ToListAsync().ConfigureAwait(false);
        }

        public IEnumerable<TEntity> Find(Expression<Func<TEntity, bool>> predicate, bool asNotTracking = false)
        {
            return Query(asNotTracking).Where(predicate).ToList();
        }

        public async Task<IEnumerable<TEntity>> FindAsync(Expression<Func<TEntity, bool>> predicate, bool asNotTracking = false)
        {
            return await Query(asNotTracking).Where(predicate).ToListAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Always tracked, and throws when more than one entity matches.
        /// </summary>
        public TEntity SingleOrDefault(Expression<Func<TEntity, bool>> predicate)
        {
            return Context.Set<TEntity>().SingleOrDefault(predicate);
        }

        public TEntity FirstOrDefault(Expression<Func<TEntity, bool>> predicate)
        {
            return Context.Set<TEntity>().FirstOrDefault(predicate);
        }

        public bool Any(Expression<Func<TEntity, bool>> predicate)
        {
            return Context.Set<TEntity>().Any(predicate);
        }

        public bool All(Expression<Func<TEntity, bool>> predicate)
        {
            return Context.Set<TEntity>().All(predicate);
        }

        public void Add(TEntity entity)
        {
            Context.Set<TEntity>().Add(entity);
        }

        public void AddRange(IEnumerable<TEntity> entities)
        {
            Context.Set<TEntity>().AddRange(entities);
        }

        /// <summary>
        /// Checks only the entities this context already tracks, by reference, with no database
        /// query.
        /// </summary>
        public bool Exists(TEntity entity)
        {
            return Context.Set<TEntity>().Local.Any(e => e == entity);
        }

        public void Attach(TEntity entity)
        {
            Context.Set<TEntity>().Attach(entity);
        }

        public void Update(TEntity entity)
        {
            // Marks every property as modified, attaching a detached entity first, so the save
            // writes all of its columns.
            Context.Entry(entity).State = EntityState.Modified;
        }

        public void MarkAsUnchanged(TEntity entity)
        {
            // Sets the entity to unchanged so that a save skips it, even after edits.
            Context.Entry(entity).State = EntityState.Unchanged;
        }

        public void Remove(TEntity entity)
        {
            Context.Set<TEntity>().Remove(entity);
        }

        public void RemoveRange(IEnumerable<TEntity> entities)
        {
            Context.Set<TEntity>().RemoveRange(entities);
        }

        private IQueryable<TEntity> Query(bool asNotTracking)
        {
            // The no-tracking query skips identity resolution, so loading the same row twice gives
            // two separate objects.
            return asNotTracking ? Context.Set<TEntity>().AsNoTracking() : Context.Set<TEntity>();
        }
    }
}
