/*
 * Invoices, credit notes, receipts and claim deduction postings stored and read back through the
 * module's default repositories, with the rules of their mapping.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Melteria.Invoicing.ClaimInvoices;
using Melteria.Invoicing.CreditNotes;
using Melteria.Invoicing.Invoices;
using Melteria.Invoicing.Receipts;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Repositories;
using Xunit;

namespace Melteria.Invoicing.Tests;

[Collection("Invoicing")]
public class DocumentStorageTests
{
    private readonly InvoicingTestFixture _fixture;

    public DocumentStorageTests(InvoicingTestFixture fixture)
    {
        _fixture = fixture;
    }

    /// <summary>
    /// Each insert runs in its own committed unit of work, so later reads and duplicate checks see
    /// it in the database.
    /// </summary>
    private Task<TEntity> InsertAsync<TEntity>(TEntity entity) where TEntity : class, IEntity<Guid>
    {
        return _fixture.InUnitOfWorkAsync(services => services.GetRequiredService<IRepository<TEntity, Guid>>().InsertAsync(entity));
    }

    /// <summary>
    /// Reads in a new scope, so values come from the database rather than from the tracked
    /// instance. This is why rounding is visible.
    /// </summary>
    private Task<TEntity> GetAsync<TEntity>(Guid id) where TEntity : class, IEntity<Guid>
    {
        return _fixture.InUnitOfWorkAsync(services => services.GetRequiredService<IRepository<TEntity, Guid>>().GetAsync(id));
    }

    [Fact]
    public async Task Invoice_is_read_back_with_its_lines_and_two_decimal_money()
    {
        var invoice = await InsertAsync(new InvoiceEntity
        {
            HeaderBranchId = Guid.NewGuid(), FiscalYear = 2026, Number = "HQ-2026-0000001", GrandTotal = 12.345m,
            Lines = { new InvoiceLine { Id = Guid.NewGuid(), ServiceName = "X-ray", UnitPrice = 12.345m }, new InvoiceLine { Id = Guid.NewGuid(), ServiceName = "Visit" } }
        });

        var stored = await GetAsync<InvoiceEntity>(invoice.Id);

        // Ordered before comparing, because nothing here fixes the order in which lines are
        // loaded.
        Assert.Equal(new[] { "Visit", "X-ray" }, stored.Lines.Select(x => x.ServiceName).OrderBy(x => x));
        // 12.345 is stored with two decimals and rounds to 12.35.
        Assert.Equal(12.35m, stored.GrandTotal);
        Assert.Equal(12.35m, stored.Lines.Single(x => x.ServiceName == "X-ray").UnitPrice);
    }

    [Fact]
    public async Task Credit_note_is_read_back_with_its_lines_and_four_decimal_rates()
    {
        var creditNote = await InsertAsync(new CreditNoteEntity
        {
            OriginalInvoiceId = Guid.NewGuid(), HeaderBranchId = Guid.NewGuid(), FiscalYear = 2026, Number = "HQ-2026-0000001",
            Lines = { new CreditNoteLine { Id = Guid.NewGuid(), InvoiceLineId = Guid.NewGuid(), AppliedVatRate = 0.12345m } }
        });

        var stored = await GetAsync<CreditNoteEntity>(creditNote.Id);

        // The rate 0.12345 keeps four decimals and reads back as 0.1235.
        Assert.Equal(0.1235m, Assert.Single(stored.Lines).AppliedVatRate);
    }

    /// <summary>
    /// Each call gets a new branch. Only the source kind, the payment and the reversed receipt vary
    /// between receipts.
    /// </summary>
    private static ReceiptEntity Receipt(int sourceKind, Guid? sourcePaymentId, Guid? reversesReceiptId = null, string number = "R-1")
    {
        return new ReceiptEntity
        {
            BranchId = Guid.NewGuid(), FiscalYear = 2026, Number = number, Amount = 10m,
            SourceKind = sourceKind, SourcePaymentId = sourcePaymentId, ReversesReceiptId = reversesReceiptId
        };
    }

    [Fact]
    public async Task Receipts_keep_one_per_payment_and_one_reversal_per_receipt()
    {
        var paymentId = Guid.NewGuid();
        var receipt = await InsertAsync(Receipt(1, paymentId));
        Assert.Equal("R-1", (await GetAsync<ReceiptEntity>(receipt.Id)).Number);
        // A second kind-1 receipt for the same payment breaks the unique index.
        await Assert.ThrowsAsync<DbUpdateException>(() => InsertAsync(Receipt(1, paymentId)));

        // Source kind 4 is left out of the unique index and may repeat a payment.
        await InsertAsync(Receipt(4, paymentId));
        await InsertAsync(Receipt(4, paymentId));

        // The first reversal of the receipt is accepted, and the repeat below is rejected.
        await InsertAsync(Receipt(4, null, reversesReceiptId: receipt.Id));
        await Assert.ThrowsAsync<DbUpdateException>(() => InsertAsync(Receipt(4, null, reversesReceiptId: receipt.Id)));

        // A null Number is rejected by the database even though the property is declared
        // non-nullable.
        await Assert.ThrowsAsync<DbUpdateException>(() => InsertAsync(Receipt(1, Guid.NewGuid(), number: null!)));
    }

    [Fact]
    public async Task Claim_deduction_postings_are_read_back_by_claim_and_need_a_journal_reference()
    {
        var claimId = Guid.NewGuid();
        // A second posting under another claim shows that the filter below returns only this
        // claim's postings.
        await InsertAsync(new ClaimDeductionPostingEntity { ClaimId = claimId, Amount = 5.5m, JournalReference = "JE-1" });
        await InsertAsync(new ClaimDeductionPostingEntity { ClaimId = Guid.NewGuid(), Amount = 1m, JournalReference = "JE-2" });

        var postings = await _fixture.InUnitOfWorkAsync(services =>
            services.GetRequiredService<IRepository<ClaimDeductionPostingEntity, Guid>>().GetListAsync(x => x.ClaimId == claimId));

        Assert.Equal("JE-1", Assert.Single(postings).JournalReference);
        // JournalReference is left null here, and the required column rejects the insert.
        await Assert.ThrowsAsync<DbUpdateException>(() => InsertAsync(new ClaimDeductionPostingEntity { ClaimId = claimId, Amount = 1m }));
    }
}
