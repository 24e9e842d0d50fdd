/*
 * Declares the contract for generic entity services. It covers access to the repository, tracked
 * and untracked query roots, and async create, update, delete, existence and create-or-update
 * operations, most of them in both single and batch form. Through IDomainService and
 * ITransientDependency, ABP's conventional registration picks up implementations as transient, so
 * each resolution yields a new instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Abp.Dependency;
using Abp.Domain.Entities;
using Abp.Domain.Repositories;
using Abp.Domain.Services;

namespace L._valmeVo.Domain
{
    /// <summary>
    /// TEntity must be a class whose Id has type TPrimaryKey, which is what lets implementations
    /// filter and delete by Id.
    /// </summary>
    public interface I52AbpDomainService<TEntity, TPrimaryKey> : IDomainService, ITransientDependency
        where TEntity : class, IEntity<TPrimaryKey>
    {
        /// <summary>
        /// The raw repository is exposed so callers can reach operations this interface does not
        /// wrap.
        /// </summary>
        public IRepository<TEntity, TPrimaryKey> EntityRepo { get; }

        /// <summary>
        /// A tracked query root: entities loaded through it are watched by the change tracker, so
        /// edits to them can be persisted.
        /// </summary>
        public IQueryable<TEntity> Query { get; }
        /// <summary>
        /// The untracked root is for read-only queries where saving loaded entities is not wanted.
        /// </summary>
        public IQueryable<TEntity> QueryAsNoTracking { get; }

        /// <summary>
        /// 根据Id查询一个实体
        /// </summary>
        public Task<TEntity> FindByIdAsync(TPrimaryKey id);

        /// <summary>
        /// 创建实体
        /// </summary>
        public Task Create(TEntity entity, bool createAndGetId = false);

        /// <summary>
        ///批量创建实体
        /// </summary>
        public Task Create(IEnumerable<TEntity> entities, bool createAndGetId = false);

        /// <summary>
        /// 更新实体
        /// </summary>
        public Task Update(TEntity entity);

        /// <summary>
        /// 批量更新实体
        /// </summary>
        public Task Update(IEnumerable<TEntity> entities);

        /// <summary>
        /// 根据Id删除实体
        /// </summary>
        public Task Delete(TPrimaryKey id);

        /// <summary>
        /// 根据条件表达式删除实体
        /// </summary>
        public Task Delete(Expression<Func<TEntity, bool>> predicate);

        /// <summary>
        /// 批量删除实体
        /// </summary>
        public Task Delete(List<TPrimaryKey> idList);

        /// <summary>
        /// 判断是否存在
        /// </summary>
        public Task<bool> Exist(TPrimaryKey id);

        /// <summary>
        /// 根据Id创建实体或更新实体
        /// </summary>
        public Task<TEntity> CreateOrUpdate(TEntity entity);

        /// <summary>
        /// 根据Id批量创建实体或更新实体
        /// </summary>
        public Task CreateOrUpdate(IEnumerable<TEntity> entities);
    }
}
