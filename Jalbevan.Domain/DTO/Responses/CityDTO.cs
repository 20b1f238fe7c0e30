/*
 * Id and name of one city, listed per state.
 */
namespace Jalbevan.Domain.DTO.Responses;

public class CityDTO
{
    public long Id { get; set; }
    public string Name { get; set; } = string.Empty;
}
