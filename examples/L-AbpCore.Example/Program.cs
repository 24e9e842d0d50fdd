// The host's part, done here by hand: in a web host Abp.AspNetCore hands the service its
// IServiceProvider and Abp.EntityFrameworkCore its repositories; here Abp.MemoryDb's
// in-memory repository stands in for the EF Core one.
using System;
using System.Linq;
using System.Threading.Tasks;
using Abp;
using Abp.Domain.Entities;
using Abp.Domain.Repositories;
using Abp.MemoryDb;
using Abp.MemoryDb.Repositories;
using Abp.Modules;
using Castle.MicroKernel.Registration;
using Castle.Windsor;
using L._valmeVo.Domain;

namespace L._valmeVo.Example
{
    /// <summary>
    /// Entity&lt;long&gt; supplies the Id that the in-memory repository fills in on insert.
    /// </summary>
    public class Person : Entity<long>
    {
        public string Name { get; set; }
    }

    public class PersonDomainService : AbpDomainService<Person>
    {
        /// <summary>
        /// Gets its IServiceProvider from the container, which ExampleModule fills with a provider
        /// that wraps Windsor itself.
        /// </summary>
        public PersonDomainService(IServiceProvider serviceProvider) : base(serviceProvider)
        {
        }
    }

    /// <summary>
    /// DependsOn makes ABP start AbpMemoryDbModule before this module, so the in-memory storage is
    /// set up before Initialize runs.
    /// </summary>
    [DependsOn(typeof(AbpMemoryDbModule))]
    public class ExampleModule : AbpModule
    {
        public override void Initialize()
        {
            IocManager.RegisterAssemblyByConvention(typeof(ExampleModule).Assembly);
            // IRepository<,> is registered as an open generic, so every request such as
            // IRepository<Person, long> is answered by MemoryRepository<Person, long>.
            IocManager.IocContainer.Register(
                Component.For(typeof(IRepository<,>)).ImplementedBy(typeof(MemoryRepository<,>)).LifestyleTransient(),
                Component.For<IServiceProvider>().Instance(new WindsorServiceProvider(IocManager.IocContainer)));
        }
    }

    public static class Program
    {
        public static async Task Main(string[] args)
        {
            using AbpBootstrapper bootstrapper = AbpBootstrapper.Create<ExampleModule>();
            // Initialize runs the modules' Initialize methods, so the registrations above exist
            // only after this call and the Resolve below depends on it.
            bootstrapper.Initialize();
            PersonDomainService service = bootstrapper.IocManager.Resolve<PersonDomainService>();
            // Each command-line argument becomes one Person, so the arguments "a b" print two
            // lines, one per stored row.
            foreach (string name in args)
                await service.Create(new Person { Name = name }, true);
            foreach (Person person in service.Query.ToList())
                Console.WriteLine($"{person.Id}: {person.Name}");
        }
    }
}
