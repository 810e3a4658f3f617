/*
 * The domain module that holds the invoicing entities.
 */
using Volo.Abp.Domain;
using Volo.Abp.Modularity;

namespace Melteria.Invoicing;

[DependsOn(typeof(AbpDddDomainModule))]
public class InvoicingDomainModule : AbpModule
{
}
