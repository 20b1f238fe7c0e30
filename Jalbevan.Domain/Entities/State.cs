/*
 * A state with its full name and UF code.
 */
namespace Jalbevan.Domain.Entities;

public class State
{
    public long Id { get; set; }
    public string Name { get; set; } = string.Empty;
    public string UF { get; set; } = string.Empty;
}
