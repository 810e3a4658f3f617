/*
 * Starts one ABP application with the invoicing module against the PostgreSQL database named by
 * ConnectionStrings__Default, which it drops and creates anew from the model.
 */
using System;
using System.Threading.Tasks;
using Melteria.Invoicing.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp;
using Volo.Abp.Autofac;
using Volo.Abp.EntityFrameworkCore;
using Volo.Abp.Modularity;
using Volo.Abp.Uow;
using Xunit;

namespace Melteria.Invoicing.Tests;

[DependsOn(typeof(InvoicingEntityFrameworkCoreModule), typeof(AbpAutofacModule))]
public class InvoicingTestModule : AbpModule
{
}

public class InvoicingTestFixture : IAsyncLifetime
{
    private IAbpApplicationWithInternalServiceProvider _application = default!;

    public async Task InitializeAsync()
    {
        _application = await AbpApplicationFactory.CreateAsync<InvoicingTestModule>(options => options.UseAutofac());
        await _application.InitializeAsync();
        await InUnitOfWorkAsync(async services =>
        {
            var dbContext = await services.GetRequiredService<IDbContextProvider<InvoicingDbContext>>().GetDbContextAsync();
            await dbContext.Database.EnsureDeletedAsync();
            return await dbContext.Database.EnsureCreatedAsync();
        }, isTransactional: false);
    }

    /// <summary>Runs the action in a new scope and unit of work, and completes the unit of work.</summary>
    public async Task<T> InUnitOfWorkAsync<T>(Func<IServiceProvider, Task<T>> action, bool isTransactional = true)
    {
        using var scope = _application.ServiceProvider.CreateScope();
        using var uow = scope.ServiceProvider.GetRequiredService<IUnitOfWorkManager>()
            .Begin(requiresNew: true, isTransactional: isTransactional);
        var result = await action(scope.ServiceProvider);
        await uow.CompleteAsync();
        return result;
    }

    public Task DisposeAsync() => _application.ShutdownAsync();
}

[CollectionDefinition("Invoicing")]
public class InvoicingCollection : ICollectionFixture<InvoicingTestFixture>
{
}
