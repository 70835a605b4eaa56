/*
 * Defines the generic repository contract that the other repository interfaces here extend,
 * covering reads by id, full or predicate-filtered reads, predicate checks, and add, attach,
 * update, mark-unchanged and remove operations for one entity type. The id reads, full reads and
 * filtered reads each have a Task-returning twin.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace DaldaFen.AldaRex.CRM.Domain.Core.Repositories
{
    /// <summary>
    /// The class constraint limits TEntity to reference types.
    /// </summary>
    public interface IRepository<TEntity> where TEntity : class
    {
        TEntity Get(int id);

        Task<TEntity> GetAsync(int id);

        IEnumerable<TEntity> GetAll(bool asNotTracking = false);

        Task<IEnumerable<TEntity>> GetAllAsync(bool asNotTracking = false);

        /// <summary>
        /// Predicates are expression trees rather than compiled delegates, so an implementation can
        /// inspect or translate them instead of only invoking them.
        /// </summary>
        IEnumerable<TEntity> Find(Expression<Func<TEntity, bool>> predicate, bool asNotTracking = false);

        Task<IEnumerable<TEntity>> FindAsync(Expression<Func<TEntity, bool>> predicate, bool asNotTracking = false);

        /// <summary>
        /// SingleOrDefault and FirstOrDefault take no asNotTracking flag, unlike GetAll and Find.
        /// </summary>
        TEntity SingleOrDefault(Expression<Func<TEntity, bool>> predicate);

        TEntity FirstOrDefault(Expression<Func<TEntity, bool>> predicate);

        bool Any(Expression<Func<TEntity, bool>> predicate);

        bool All(Expression<Func<TEntity, bool>> predicate);

        void Add(TEntity entity);
        
        void AddRange(IEnumerable<TEntity> entities);

        /// <summary>
        /// Exists takes an entity instance rather than a predicate; Any and All cover predicate
        /// checks.
        /// </summary>
        bool Exists(TEntity entity);

        void Attach(TEntity entity);

        void Update(TEntity entity);

        void MarkAsUnchanged(TEntity entity);

        void Remove(TEntity entity);
        
        void RemoveRange(IEnumerable<TEntity> entities);
    }
}
