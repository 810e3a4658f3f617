/*
 * Turns a branch token, fiscal year and counter value into the printed document number, using a
 * caller-supplied format or a default one.
 */
namespace Melteria.Invoicing.Numbering;

/// <summary>
/// Pure formatting of the human-facing document number. No IO, no dependencies — separated from
/// the DB-touching generator so it's trivially unit-testable.
/// </summary>
internal static class InvoiceNumberFormatter
{
    /// <summary>
    /// Formats the human-facing number from a composite format string where <c>{0}</c> is the branch
    /// token, <c>{1}</c> the fiscal year and <c>{2}</c> the counter value. An empty format falls back
    /// to <c>{0}-{1}-{2:0000000}</c>.
    /// </summary>
    public static string Format(string? format, string branchToken, int fiscalYear, long value)
    {
        // Whitespace-only formats also fall back. With the default, token HQ and value 42 give HQ,
        // a dash, the year, a dash, then 0000042.
        if (string.IsNullOrWhiteSpace(format))
        {
            format = "{0}-{1}-{2:0000000}";
        }

        return string.Format(format, branchToken, fiscalYear, value);
    }
}
