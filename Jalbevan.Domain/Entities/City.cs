/*
 * A city row, linked to its state through StateId.
 */
namespace Jalbevan.Domain.Entities;

public class City
{
    public long Id { get; set; }
    public string Name { get; set; } = string.Empty;
    public long StateId { get; set; }
    public State? State { get; set; }
}
