/*
 * A generic base for domain services over one entity type. The constructor pulls the entity
 * repository and the current session from the given service provider, and sets the localization
 * source. Every operation then hands off to that repository. The batch overloads loop over their
 * input and await each call in turn, so items go one after another, and a failure stops the loop
 * after earlier items were already handed over. Batch create and update go through the virtual
 * single-entity methods, while batch create-or-update calls the repository directly. The second
 * class fixes the key type to long.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Abp;
using Abp.Domain.Entities;
using Abp.Domain.Repositories;
using Abp.Runtime.Session;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;

namespace L._valmeVo.Domain
{
    public abstract class AbpDomainService<TEntity, TPrimaryKey> : AbpServiceBase, I52AbpDomainService<TEntity, TPrimaryKey>
        where TEntity : class, IEntity<TPrimaryKey>
    {
        public virtual IServiceProvider ServiceProvider { get; }
        public virtual IAbpSession AbpSession { get; }

        public AbpDomainService(IServiceProvider serviceProvider, string localizationSourceName = null)
        {
            ServiceProvider = serviceProvider;
            // The repository is resolved once, here. GetRequiredService throws if no repository is
            // registered for this entity and key pair, so a missing registration shows up when the
            // service is built, not on first use.
            EntityRepo = serviceProvider.GetRequiredService<IRepository<TEntity, TPrimaryKey>>();
            AbpSession = serviceProvider.GetRequiredService<IAbpSession>();
            // When no source name is passed, the shared constant is used.
            LocalizationSourceName = localizationSourceName ?? L52AbpConsts.LocalizationSourceName;
        }

        public virtual IRepository<TEntity, TPrimaryKey> EntityRepo { get; }

        public virtual IQueryable<TEntity> Query => EntityRepo.GetAll();
        /// <summary>
        /// EF Core's AsNoTracking returns entities the change tracker does not watch, so edits to
        /// them are not saved unless they are passed to Update.
        /// </summary>
        public virtual IQueryable<TEntity> QueryAsNoTracking => Query.AsNoTracking();

        /// <summary>
        /// 根据Id查询一个实体
        /// </summary>
        public virtual async Task<TEntity> FindByIdAsync(TPrimaryKey id) =>
            await EntityRepo.FirstOrDefaultAsync(id);

        /// <summary>
        /// 创建实体
        /// </summary>
        public virtual async Task Create(TEntity entity, bool createAndGetId = false)
        {
            // The key returned by InsertAndGetIdAsync is discarded, so a caller who needs it reads
            // it from the entity after the await.
            if (createAndGetId)
                await EntityRepo.InsertAndGetIdAsync(entity);
            else
                await EntityRepo.InsertAsync(entity);
        }

        /// <summary>
        ///批量创建实体
        /// </summary>
        public async Task Create(IEnumerable<TEntity> entities,
            bool createAndGetId = false)
        {
            // This calls the virtual single-entity Create, so an override of that method also
            // applies to every item here.
            foreach (TEntity entity in entities)
                await Create(entity, createAndGetId);
        }

        /// <summary>
        /// 更新实体
        /// </summary>
        public virtual async Task Update(TEntity entity) => await EntityRepo.UpdateAsync(entity);

        /// <summary>
        /// 批量更新实体
        /// </summary>
        public virtual async Task Update(IEnumerable<TEntity> entities)
        {
            // This goes through the virtual single-entity Update, so overrides apply per item.
            foreach (TEntity entity in entities)
                await Update(entity);
        }

        /// <summary>
        /// 根据Id删除实体
        /// </summary>
        public virtual async Task Delete(TPrimaryKey id) => await EntityRepo.DeleteAsync(id);

        /// <summary>
        /// 批量删除实体
        /// </summary>
        public virtual async Task Delete(List<TPrimaryKey> idList)
        {
            // A null or empty list returns at once and sends no delete to the repository.
            if (idList != null && idList.Count > 0)
            {
                // The predicate captures idList. For ids [3, 7], this deletes the entities whose
                // Id is 3 or 7.
                await EntityRepo.DeleteAsync(o => idList.Contains(o.Id));
            }
        }

        /// <summary>
        /// 根据条件表达式删除实体
        /// </summary>
        public async Task Delete(Expression<Func<TEntity, bool>> predicate)
        {
            await EntityRepo.DeleteAsync(predicate);
        }

        /// <summary>
        /// 判断是否存在
        /// </summary>
        public async Task<bool> Exist(TPrimaryKey id)
        {
            // The count is taken over entities whose key equals id, so 0 gives false and 1 or more
            // gives true.
            int count = await EntityRepo.CountAsync(o => o.Id.Equals(id));
            return count > 0;
        }

        /// <summary>
        /// 根据Id创建实体或更新实体
        /// </summary>
        public async Task<TEntity> CreateOrUpdate(TEntity entity) =>
            await EntityRepo.InsertOrUpdateAsync(entity);

        /// <summary>
        /// 根据Id批量创建实体或更新实体
        /// </summary>
        public async Task CreateOrUpdate(IEnumerable<TEntity> entities)
        {
            // This calls the repository directly, not the virtual CreateOrUpdate(TEntity), so an
            // override of that method does not apply to batch input.
            foreach (TEntity entity in entities)
                await EntityRepo.InsertOrUpdateAsync(entity);
        }

        /// <summary>
        /// This throws when T has no registration in the provider passed to the constructor.
        /// </summary>
        protected T GetService<T>() => ServiceProvider.GetRequiredService<T>();
    }

    public abstract class AbpDomainService<TEntity> : AbpDomainService<TEntity, long>
        where TEntity : class, IEntity<long>
    {
        public AbpDomainService(IServiceProvider serviceProvider, string localizationSourceName = null) : base(
            serviceProvider, localizationSourceName)
        {
        }
    }
}
