namespace Jalbevan.Domain.Entities;

/// <summary>
/// Common base of Diaper and Toy; both kinds share one table and one id sequence.
/// </summary>
public abstract class Ad
{
    public int Id { get; set; }
    public string Title { get; set; } = string.Empty;
    public string Description { get; set; } = string.Empty;
    public long StateId { get; set; }
    public State? State { get; set; }
    public long CityId { get; set; }
    public City? City { get; set; }
    public string Phone { get; set; } = string.Empty;
    public string Adress { get; set; } = string.Empty;
    public decimal ExchangeValue { get; set; }
    public long UserId { get; set; }
    public bool PaymentMade { get; set; }
    public bool Active { get; set; } = true;
    public DateTime? DtLogicalDelete { get; set; }
    public string? ClosureReason { get; set; }
}
