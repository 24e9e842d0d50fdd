/*
 * Each test gets its own bootstrapper built on a fresh IocManager, initialized in the constructor
 * and disposed afterwards, because xUnit makes a new class instance per test and calls Dispose
 * after it. The tests add Person rows through the service, then check what is stored by Id lookup,
 * Exist and the name lists read back from Query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Abp;
using Abp.Dependency;
using L._valmeVo.Example;
using Xunit;

namespace L._valmeVo.Tests
{
    public class AbpDomainServiceTests : IDisposable
    {
        /// <summary>
        /// A new IocManager is passed in place of ABP's default shared instance, so registrations
        /// and stored rows do not carry over from one test to the next.
        /// </summary>
        private readonly AbpBootstrapper _bootstrapper =
            AbpBootstrapper.Create<ExampleModule>(o => o.IocManager = new IocManager());
        private readonly PersonDomainService _service;

        public AbpDomainServiceTests()
        {
            _bootstrapper.Initialize();
            _service = _bootstrapper.IocManager.Resolve<PersonDomainService>();
        }

        public void Dispose() => _bootstrapper.Dispose();

        private async Task<Person> Add(string name)
        {
            var person = new Person { Name = name };
            // Passing true makes Create assign the Id before it returns, and the tests read
            // first.Id right afterwards.
            await _service.Create(person, true);
            return person;
        }

        /// <summary>
        /// Sorting by Id lets the expected arrays follow the order of the Add calls, provided Ids
        /// grow with each insert.
        /// </summary>
        private string[] Names() => _service.Query.OrderBy(o => o.Id).Select(o => o.Name).ToArray();

        [Fact]
        public async Task Create_gets_ids_and_FindById_finds_them()
        {
            Person first = await Add("First");
            await _service.Create(new[] { new Person { Name = "Second" }, new Person { Name = "Third" } });

            Assert.NotEqual(0, first.Id);
            Assert.Equal("First", (await _service.FindByIdAsync(first.Id)).Name);
            // Only three rows exist here, so an Id 100 above the first one is expected to find
            // nothing and return null.
            Assert.Null(await _service.FindByIdAsync(first.Id + 100));
            Assert.Equal(new[] { "First", "Second", "Third" }, Names());
        }

        [Fact]
        public async Task Update_replaces_one_and_many()
        {
            Person first = await Add("First");
            Person second = await Add("Second");

            // A new Person object carrying an existing Id overwrites the stored row, giving "A",
            // "Second".
            await _service.Update(new Person { Id = first.Id, Name = "A" });
            Assert.Equal(new[] { "A", "Second" }, Names());

            await _service.Update(new[] { new Person { Id = first.Id, Name = "B" }, new Person { Id = second.Id, Name = "C" } });
            Assert.Equal(new[] { "B", "C" }, Names());
        }

        [Fact]
        public async Task Delete_by_id_id_list_and_predicate_and_Exist()
        {
            Person first = await Add("First");
            Person second = await Add("Second");
            Person third = await Add("Third");
            Person fourth = await Add("Fourth");

            await _service.Delete(first.Id);
            Assert.False(await _service.Exist(first.Id));
            Assert.True(await _service.Exist(second.Id));

            // A null id list has to complete without throwing and remove nothing, since only the
            // second row is removed afterwards.
            await _service.Delete((List<long>)null);
            await _service.Delete(new List<long> { second.Id });
            Assert.Equal(new[] { "Third", "Fourth" }, Names());

            await _service.Delete(o => o.Name == "Third");
            Assert.Equal(new[] { "Fourth" }, Names());
        }

        [Fact]
        public async Task CreateOrUpdate_inserts_new_and_updates_existing()
        {
            Person first = await Add("First");

            // This Id already exists, so the row is updated, while the nameless-Id Person on the
            // next line has Id 0 and is inserted, giving "A", "New".
            await _service.CreateOrUpdate(new Person { Id = first.Id, Name = "A" });
            await _service.CreateOrUpdate(new[] { new Person { Name = "New" } });

            Assert.Equal(new[] { "A", "New" }, Names());
        }

        [Fact]
        public async Task Query_and_QueryAsNoTracking_return_the_stored_set()
        {
            await Add("First");
            await Add("Second");

            Assert.Equal(new[] { "First", "Second" }, _service.Query.Select(o => o.Name).ToArray());
            // The no-tracking view has to return the same rows in the same order as Query.
            Assert.Equal(new[] { "First", "Second" }, _service.QueryAsNoTracking.Select(o => o.Name).ToArray());
        }
    }
}
