/*
 * Registers the invoicing DbContext with ABP, with default repositories for all of its entities.
 * It depends on the shared, domain and ABP EF Core modules.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.Modularity;
using Volo.Abp.EntityFrameworkCore;
using Melteria.Shared.EntityFrameworkCore;

namespace Melteria.Invoicing.EntityFrameworkCore;

[DependsOn(
    typeof(sharedEntityFrameworkCoreModule),
    typeof(InvoicingDomainModule),
    typeof(AbpEntityFrameworkCoreModule)
)]
public class InvoicingEntityFrameworkCoreModule : AbpModule
{
    public override void PreConfigureServices(ServiceConfigurationContext context)
    {
        // Set in the pre-configure phase so Npgsql sees the switch before any connection opens.
        // The switch restores Npgsql's older timestamp handling of DateTime values.
        AppContext.SetSwitch("Npgsql.EnableLegacyTimestampBehavior", isEnabled: true);
    }

    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        context.Services.AddAbpDbContext<InvoicingDbContext>(options =>
        {
            options.AddDefaultRepositories(includeAllEntities: true);
        });
    }
}
