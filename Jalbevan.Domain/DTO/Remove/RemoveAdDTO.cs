/*
 * Names an ad and its owner for logical removal, with an optional reason.
 */
namespace Jalbevan.Domain.DTO.Remove;

public class RemoveAdDTO
{
    public int AdId { get; set; }
    public long UserId { get; set; }
    public string? ClosureReason { get; set; }
}
