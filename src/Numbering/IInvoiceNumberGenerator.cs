/*
 * Hands out the next counter value of a numbering scope.
 */
using System;
using System.Threading.Tasks;
using Melteria.Invoicing.Enums;

namespace Melteria.Invoicing.Numbering;

public interface IInvoiceNumberGenerator
{
    /// <summary>
    /// Returns the next value for the tenant (null for the host), branch, fiscal year and series.
    /// </summary>
    Task<long> NextValueAsync(Guid? tenantId, Guid branchId, int fiscalYear, DocumentSeriesEnum series);
}
