/*
 * A state's id, its full name and its UF code.
 */
namespace Jalbevan.Domain.DTO.Responses;

public class StateDTO
{
    public long Id { get; set; }
    public string Name { get; set; } = string.Empty;
    public string UF { get; set; } = string.Empty;
}
