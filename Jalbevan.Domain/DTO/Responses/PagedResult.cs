/*
 * One page of items plus the total count of matches across all pages.
 */
namespace Jalbevan.Domain.DTO.Responses;

public class PagedResult<T>
{
    public List<T> Items { get; set; } = new();
    public int TotalItems { get; set; }
    public int Page { get; set; }
    public int PageSize { get; set; }
}
