/*
 * Input for a new toy ad: the same shared ad fields as the diaper form, plus brand, category and a
 * list of photos that can be null, unlike the entity's list.
 */
using Jalbevan.Domain.Enums;

namespace Jalbevan.Domain.DTO.Create;

public class CreateToyDTO
{
    public string Title { get; set; } = string.Empty;
    public string Description { get; set; } = string.Empty;
    public long StateId { get; set; }
    public long CityId { get; set; }
    public string Phone { get; set; } = string.Empty;
    public string Adress { get; set; } = string.Empty;
    public decimal ExchangeValue { get; set; }
    public long UserId { get; set; }

    public string Brand { get; set; } = string.Empty;
    public ToyCategory ToyCategory { get; set; }
    // Fotos em Base64, com ou sem prefixo data-URI
    public List<string>? Photos { get; set; }
}
