/*
 * Serialises work on one claim invoice, keyed by a string.
 */
using System.Threading.Tasks;

namespace Melteria.Invoicing.ClaimInvoices;

public interface IClaimInvoiceLock
{
    /// <summary>Waits until the key is free and holds it until the current unit of work ends.</summary>
    Task AcquireAsync(string key);
}
