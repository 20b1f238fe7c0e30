/*
 * Full view of one ad of either kind. Type tells which of the two kind-specific groups applies.
 */
namespace Jalbevan.Domain.DTO.Responses;

public class AdDTO
{
    public int Id { get; set; }
    public string Title { get; set; } = string.Empty;
    public string Description { get; set; } = string.Empty;
    /// <summary>
    /// State and City carry the names of the linked rows, not their ids. The detail test expects
    /// "Estado BA" and "Salvador".
    /// </summary>
    public string? State { get; set; }
    public string? City { get; set; }
    public string Phone { get; set; } = string.Empty;
    public string Adress { get; set; } = string.Empty;
    public decimal ExchangeValue { get; set; }
    public long UserId { get; set; }
    // "fralda" ou "brinquedo"
    public string Type { get; set; } = string.Empty;
    public string Brand { get; set; } = string.Empty;
    public bool PaymentMade { get; set; }

    // Fralda
    public string? Size { get; set; }
    public string? DesiredSize { get; set; }
    public bool AcceptsOtherBrands { get; set; }
    public string? AcceptedBrands { get; set; }
    public string? PhotoPackage { get; set; }

    // Brinquedo
    public string? ToyCategory { get; set; }
    public List<string>? Photos { get; set; }
}
