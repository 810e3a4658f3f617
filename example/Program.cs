/*
 * The shortest ABP application that hosts the invoicing module: it creates the tables, asks the
 * module for the next value of a host numbering scope and prints the formatted document number.
 */
using System;
using System.Threading.Tasks;
using Melteria.Invoicing.EntityFrameworkCore;
using Melteria.Invoicing.Enums;
using Melteria.Invoicing.Numbering;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp;
using Volo.Abp.Autofac;
using Volo.Abp.EntityFrameworkCore;
using Volo.Abp.Modularity;
using Volo.Abp.Uow;

namespace Melteria.Invoicing.Example;

/// <summary>
/// The module has no code of its own. Its dependencies bring in the invoicing EF Core module and
/// Autofac, and ABP starts those modules when the application is created.
/// </summary>
[DependsOn(typeof(InvoicingEntityFrameworkCoreModule), typeof(AbpAutofacModule))]
public class InvoicingExampleModule : AbpModule
{
}

public static class Program
{
    public static async Task<int> Main(string[] args)
    {
        // Expects four or five arguments: args[0] must parse as the branch Guid, args[2] as the
        // fiscal year and args[3] as a series name. args[1], the branch token, is not checked.
        // Enum.TryParse also accepts numeric text such as "7" that names no member, so
        // Enum.IsDefined turns those away.
        if (args.Length is < 4 or > 5
            || !Guid.TryParse(args[0], out var branchId)
            || !int.TryParse(args[2], out var fiscalYear)
            || !Enum.TryParse<DocumentSeriesEnum>(args[3], out var series)
            || !Enum.IsDefined(series))
        {
            Console.Error.WriteLine("usage: dotnet run --project example -- <branch id> <branch token> <fiscal year> <Invoice|CreditNote|Receipt> [format]");
            // Returns before the application is built, so bad arguments never reach the database.
            return 1;
        }

        // The connection string comes from appsettings.json beside the program, or from the
        // environment variable ConnectionStrings__Default.
        using var application = await AbpApplicationFactory.CreateAsync<InvoicingExampleModule>(options =>
        {
            options.UseAutofac();
            // Config is read from the output directory rather than the working directory, so
            // appsettings.json copied beside the program is found however it is launched.
            options.Configuration.BasePath = AppContext.BaseDirectory;
        });
        // Modules must be initialised before any service is resolved from the provider below.
        await application.InitializeAsync();

        var services = application.ServiceProvider;
        var unitOfWorkManager = services.GetRequiredService<IUnitOfWorkManager>();
        // The schema is created in its own non-transactional unit of work. EnsureCreatedAsync
        // builds tables from the model but does not migrate an existing schema.
        using (var uow = unitOfWorkManager.Begin(isTransactional: false))
        {
            var dbContext = await services.GetRequiredService<IDbContextProvider<InvoicingDbContext>>().GetDbContextAsync();
            await dbContext.Database.EnsureCreatedAsync();
            await uow.CompleteAsync();
        }

        long value;
        // The counter change is kept only when CompleteAsync commits this transactional unit of
        // work.
        using (var uow = unitOfWorkManager.Begin(isTransactional: true))
        {
            value = await services.GetRequiredService<IInvoiceNumberGenerator>()
                .NextValueAsync(null, branchId, fiscalYear, series);
            await uow.CompleteAsync();
        }

        // The optional fifth argument is the format. Its placeholders are {0} token, {1} year and
        // {2} value, so "{1}/{0}/{2:00000}" with HQ, 2026 and 42 prints 2026/HQ/00042.
        Console.WriteLine(InvoiceNumberFormatter.Format(args.Length > 4 ? args[4] : null, args[1], fiscalYear, value));
        await application.ShutdownAsync();
        return 0;
    }
}
