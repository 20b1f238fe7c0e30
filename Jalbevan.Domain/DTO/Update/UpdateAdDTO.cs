/*
 * Replacement values for an existing ad of either kind: the shared fields first, then the diaper
 * fields, then the toy fields, with the category sent as text.
 */
namespace Jalbevan.Domain.DTO.Update;

public class UpdateAdDTO
{
    public string Title { get; set; } = string.Empty;
    public string Description { get; set; } = string.Empty;
    public long StateId { get; set; }
    public long CityId { get; set; }
    public string Phone { get; set; } = string.Empty;
    public string Adress { get; set; } = string.Empty;
    public decimal ExchangeValue { get; set; }
    public string Brand { get; set; } = string.Empty;

    // Fralda
    public string Size { get; set; } = string.Empty;
    public string? DesiredSize { get; set; }
    public bool AcceptsOtherBrands { get; set; }
    public string? AcceptedBrands { get; set; }
    public string? PhotoPackage { get; set; }

    // Brinquedo: nome de um valor de ToyCategory
    public string? ToyCategory { get; set; }
    public List<string> Photos { get; set; } = new();
}
