/*
 * Ad use cases for both kinds: creation, public paged lists filtered by optional state and city,
 * detail by id, the owner's own list and detail, update, and logical removal.
 */
using Jalbevan.Domain.DTO.Create;
using Jalbevan.Domain.DTO.Remove;
using Jalbevan.Domain.DTO.Responses;
using Jalbevan.Domain.DTO.Update;

namespace Jalbevan.Domain.Interfaces.Services;

public interface IAdService
{
    Task CreateDiaperAdAsync(CreateDiaperDTO dto);
    Task CreateToyAdAsync(CreateToyDTO dto);
    /// <summary>
    /// Pages start at 1. With 3 matches, page 2 of size 2 holds only the third item.
    /// </summary>
    Task<PagedResult<PreviewAdDTO>> GetPublicDiaperAdsAsync(int? stateId, int? cityId, int page, int pageSize);
    Task<PagedResult<PreviewAdDTO>> GetPublicToyAdsAsync(int? stateId, int? cityId, int page, int pageSize);
    Task<AdDTO> GetAdDetailByIdAsync(int id);
    Task<PagedResult<PreviewAdDTO>> GetAdsByUserIdAsync(int userId, int page, int pageSize);
    Task<AdDTO> GetAdDetailsByUserIdAsync(int userId, int adId);
    Task<bool> UpdateAdDetailsByUserIdAsync(int userId, int adId, UpdateAdDTO updatedAd);
    Task<bool> RemoveAdAsync(RemoveAdDTO dto);
}
