/*
 * Compact ad summary for the paged lists, with at most one optional photo link.
 */
namespace Jalbevan.Domain.DTO.Responses;

public class PreviewAdDTO
{
    public int Id { get; set; }
    public string Title { get; set; } = string.Empty;
    public decimal ExchangeValue { get; set; }
    public string? PhotoUrl { get; set; }
    public bool PaymentMade { get; set; }
}
