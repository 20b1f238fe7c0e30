/*
 * Runs the life cycle of diaper and toy exchange ads: creating them, listing them publicly or per
 * owner, showing details, editing and soft-deleting them. Creation saves the ad through its type's
 * repository and then sends an HTML notification email. Public listings load every active ad of
 * one type, filter and page it in memory, and reduce each ad to a preview. Lookups by id try the
 * diaper repository before the toy repository. Edits are refused once PaymentMade is set, and
 * removal only clears the Active flag on the shared ad record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Jalbevan.Application.Helpers;
using Jalbevan.Domain.DTO.Create;
using Jalbevan.Domain.DTO.Remove;
using Jalbevan.Domain.DTO.Responses;
using Jalbevan.Domain.DTO.Update;
using Jalbevan.Domain.Entities;
using Jalbevan.Domain.Enums;
using Jalbevan.Domain.Interfaces.Repositories;
using Jalbevan.Domain.Interfaces.Services;

namespace Jalbevan.Application.Services
{
    /// <summary>
    /// Each method works on one ad type through its repository, except the per-user listing and
    /// removal, which go through the shared ad repository.
    /// </summary>
    public class AdService : IAdService
    {
        /// <summary>
        /// The diaper and toy repositories hold the typed ads, while the ad repository returns them
        /// through their common ad type.
        /// </summary>
        private readonly IDiaperRepository _diaperRepository;
        private readonly IToyRepository _toyRepository;
        private readonly IAdRepository _adRepository;
        private readonly IEmailService _emailService;

        public AdService(
            IDiaperRepository diaperRepo,
            IToyRepository toyRepo,
            IAdRepository adRepository,
            IEmailService emailService
            )
        {
            _diaperRepository = diaperRepo;
            _toyRepository = toyRepo;
            _adRepository = adRepository;
            _emailService = emailService;
        }

        /// <summary>
        /// Copies every DTO field into a new Diaper with no validation, stores it, and then emails
        /// a notification. PhotoPackage is stored exactly as received.
        /// </summary>
        public async Task CreateDiaperAdAsync(CreateDiaperDTO dto)
        {
            var diaper = new Diaper
            {
                Title = dto.Title,
                Description = dto.Description,
                StateId = dto.StateId,
                CityId = dto.CityId,
                Phone = dto.Phone,
                Adress = dto.Adress,
                ExchangeValue = dto.ExchangeValue,
                UserId = dto.UserId,

                Brand = dto.Brand,
                Size = dto.Size,
                Model = dto.Model,
                DesiredSize = dto.DesiredSize,
                AcceptsOtherBrands = dto.AcceptsOtherBrands,
                AcceptedBrands = dto.AcceptedBrands,
                PhotoPackage = dto.PhotoPackage,
            };

            // The ad is saved before the email is built, so if sending fails the caller gets an
            // exception even though the ad already exists.
            await _diaperRepository.AddAsync(diaper);


            // Text typed by the user is HTML-encoded because the body is sent as HTML.
            // ExchangeValue is inserted without encoding.
            var mensagem = $@"
                    <h2>Novo anúncio de FRALDA</h2>
                    <p><strong>Título:</strong> {WebUtility.HtmlEncode(diaper.Title)}</p>
                    <p><strong>Descrição:</strong> {WebUtility.HtmlEncode(diaper.Description)}</p>
                    <p><strong>Marca:</strong> {WebUtility.HtmlEncode(diaper.Brand)}</p>
                    <p><strong>Tamanho:</strong> {WebUtility.HtmlEncode(diaper.Size)}</p>
                    <p><strong>Valor de troca:</strong> {diaper.ExchangeValue}</p>
                ";

            // The final true argument marks the body as HTML.
            await _emailService.SendEmailAsync("notificacoes@jalbevan.example", "Novo anúncio de fralda - Jalbevan", mensagem, true);
        }

        public async Task CreateToyAdAsync(CreateToyDTO dto)
        {
            // A null or empty Photos list leaves this list empty, so the toy is saved with zero
            // photos rather than null.
            var compressedPhotos = new List<string>();
            
            if (dto.Photos != null && dto.Photos.Any())
            {
                foreach (var photo in dto.Photos)
                {
                    // Every photo is compressed with a maximum width of 800 and quality 75 before
                    // it is stored. Photos keep the order in which they arrived.
                    var compressed = ImageHelper.CompressBase64Image(photo, maxWidth: 800, quality: 75);
                    compressedPhotos.Add(compressed);
                }
            }
                        
            var toy = new Toy
            {
                Title = dto.Title,
                Description = dto.Description,
                StateId = dto.StateId,
                CityId = dto.CityId,
                Phone = dto.Phone,
                Adress = dto.Adress,
                ExchangeValue = dto.ExchangeValue,
                UserId = dto.UserId,

                Brand = dto.Brand,
                ToyCategory = dto.ToyCategory,
                Photos = compressedPhotos
            };

            // As with diapers, the toy is stored before the notification is sent.
            await _toyRepository.AddAsync(toy);

            // ToyCategory is an enum, so interpolation writes its member name and it needs no
            // encoding.
            var mensagem = $@"
                <h2>Novo anúncio de BRINQUEDO</h2>
                <p><strong>Título:</strong> {WebUtility.HtmlEncode(toy.Title)}</p>
                <p><strong>Descrição:</strong> {WebUtility.HtmlEncode(toy.Description)}</p>
                <p><strong>Marca:</strong> {WebUtility.HtmlEncode(toy.Brand)}</p>
                <p><strong>Categoria:</strong> {toy.ToyCategory}</p>
                <p><strong>Valor de troca:</strong> {toy.ExchangeValue}</p>
            ";

            await _emailService.SendEmailAsync("notificacoes@jalbevan.example", "Novo anúncio de brinquedo - Jalbevan", mensagem, true);

        }


        /// <summary>
        /// Fetches every active diaper ad, then filters and pages the result in memory. Page
        /// numbering starts at 1.
        /// </summary>
        public async Task<PagedResult<PreviewAdDTO>> GetPublicDiaperAdsAsync(int? stateId, int? cityId, int page, int pageSize)
        {
            var diapers = await _diaperRepository.GetActiveAdsAsync();

            // The two filters apply one after the other, so passing both keeps only ads that match
            // the state and the city. Passing neither returns all active ads.
            if (stateId.HasValue)
                diapers = diapers.Where(d => d.StateId == stateId.Value).ToList();

            if (cityId.HasValue)
                diapers = diapers.Where(d => d.CityId == cityId.Value).ToList();

            // The total is counted after filtering and before paging, so it is the count of all
            // matching ads, not of this page.
            var totalItems = diapers.Count;

            // Paging skips (page - 1) * pageSize items. For example, page 3 with pageSize 10 skips
            // 20 and returns items 21 to 30, or fewer on the last page.
            var items = diapers
                .Skip((page - 1) * pageSize)
                .Take(pageSize)
                .Select(d => new PreviewAdDTO
                {
                    Id = d.Id,
                    Title = d.Title,
                    ExchangeValue = d.ExchangeValue,
                    PhotoUrl = d.PhotoPackage
                })
                .ToList();

            return new PagedResult<PreviewAdDTO>
            {
                Items = items,
                TotalItems = totalItems,
                Page = page,
                PageSize = pageSize
            };
        }

        /// <summary>
        /// Same filter and paging steps as the diaper listing, but the preview image comes from the
        /// toy's first stored photo.
        /// </summary>
        public async Task<PagedResult<PreviewAdDTO>> GetPublicToyAdsAsync(int? stateId, int? cityId, int page, int pageSize)
        {
            var toys = await _toyRepository.GetActiveAdsAsync();

            if (stateId.HasValue)
                toys = toys.Where(t => t.StateId == stateId.Value).ToList();

            if (cityId.HasValue)
                toys = toys.Where(t => t.CityId == cityId.Value).ToList();

            var totalItems = toys.Count;

            // Toy photos are stored as bare base64, so the first one gets a JPEG data URI prefix.
            // A toy without photos gets a null PhotoUrl.
            var items = toys
                .Skip((page - 1) * pageSize)
                .Take(pageSize)
                .Select(t => new PreviewAdDTO
                {
                    Id = t.Id,
                    Title = t.Title,
                    ExchangeValue = t.ExchangeValue,
                    PhotoUrl = t.Photos != null && t.Photos.Any()
                        ? "data:image/jpeg;base64," + t.Photos.FirstOrDefault()
                        : null
                })
                .ToList();

            return new PagedResult<PreviewAdDTO>
            {
                Items = items,
                TotalItems = totalItems,
                Page = page,
                PageSize = pageSize
            };
        }

        /// <summary>
        /// Searches by id with no owner check. A diaper found with the id is returned without
        /// looking at toys. If neither repository finds it, a plain Exception is thrown.
        /// </summary>
        public async Task<AdDTO> GetAdDetailByIdAsync(int id)
        {
            // Tenta fraldas
            var diaper = await _diaperRepository.GetByIdAsync(id);
            // The Type string tells the caller which group of type-specific fields is filled.
            // Fields of the other type keep their defaults.
            if (diaper != null)
            {
                return new AdDTO
                {
                    Id = diaper.Id,
                    Title = diaper.Title,
                    Description = diaper.Description,                    
                    State = diaper.State?.Name,
                    City = diaper.City?.Name,
                    Phone = diaper.Phone,
                    Adress = diaper.Adress,
                    ExchangeValue = diaper.ExchangeValue,
                    UserId = diaper.UserId,

                    // Tipo identificado
                    Type = "fralda",

                    // Campos específicos de fralda
                    Brand = diaper.Brand,
                    Size = diaper.Size,
                    DesiredSize = diaper.DesiredSize,
                    AcceptsOtherBrands = diaper.AcceptsOtherBrands,
                    AcceptedBrands = diaper.AcceptedBrands,
                    PhotoPackage = diaper.PhotoPackage,

                    PaymentMade = diaper.PaymentMade,
                };
            }

            // Tenta brinquedo
            var toy = await _toyRepository.GetByIdAsync(id);
            // Reached only when no diaper has this id.
            if (toy != null)
            {
                // Every stored toy photo gets the JPEG data URI prefix, and a null or empty list
                // becomes an empty list.
                return new AdDTO
                {
                    Id = toy.Id,
                    Title = toy.Title,
                    Description = toy.Description,                    
                    State = toy.State?.Name,
                    City = toy.City?.Name,
                    Phone = toy.Phone,
                    Adress = toy.Adress,
                    ExchangeValue = toy.ExchangeValue,
                    UserId = toy.UserId,

                    // Tipo identificado
                    Type = "brinquedo",

                    // Campos específicos de brinquedo
                    Brand = toy.Brand,
                    ToyCategory = toy.ToyCategory.ToString(), // enum convertido para string
                    Photos = toy.Photos != null && toy.Photos.Any()
                             ? toy.Photos.Select(p => "data:image/jpeg;base64," + p).ToList()
                             : new List<string>(),

                    PaymentMade = toy.PaymentMade,
                };
            }

            // Se não encontrou nada
            throw new Exception("Anúncio não encontrado.");
        }


        /// <summary>
        /// Lists one user's ads of both types together and pages them in memory, using the same
        /// arithmetic as the public listings.
        /// </summary>
        public async Task<PagedResult<PreviewAdDTO>> GetAdsByUserIdAsync(int userId, int page, int pageSize)
        {
            var ads = await _adRepository.GetAdsByUserIdAsync(userId);
            var total = ads.Count;

            // The preview image depends on the runtime type: a diaper uses PhotoPackage as stored,
            // and a toy uses its first photo with a data URI prefix. Any other ad type gets null.
            var paginated = ads
                .Skip((page - 1) * pageSize)
                .Take(pageSize)
                .Select(ad => new PreviewAdDTO
                {
                    Id = ad.Id,
                    Title = ad.Title,
                    ExchangeValue = ad.ExchangeValue,
                    PhotoUrl = ad is Diaper d
                               ? d.PhotoPackage
                               : (ad is Toy t && t.Photos.Any() ? "data:image/jpeg;base64," + t.Photos.FirstOrDefault() : null),
                    PaymentMade = ad.PaymentMade

                })
                .ToList();

            return new PagedResult<PreviewAdDTO>
            {
                Items = paginated,
                TotalItems = total,
                Page = page,
                PageSize = pageSize
            };
        }

        /// <summary>
        /// Owner-scoped detail lookup with the same diaper-first order as GetAdDetailByIdAsync.
        /// Here toy photos are returned as stored, without the data URI prefix, and PaymentMade is
        /// not copied.
        /// </summary>
        public async Task<AdDTO> GetAdDetailsByUserIdAsync(int userId, int adId)
        {
            var diaper = await _diaperRepository.GetByIdAndUserIdAsync(userId, adId);
            if (diaper != null)
            {
                return new AdDTO
                {
                    Id = diaper.Id,
                    Title = diaper.Title,
                    Description = diaper.Description,                    
                    State = diaper.State?.Name,
                    City = diaper.City?.Name,
                    Phone = diaper.Phone,
                    Adress = diaper.Adress,
                    ExchangeValue = diaper.ExchangeValue,
                    UserId = diaper.UserId,

                    // Tipo identificado
                    Type = "fralda",

                    // Campos específicos de fralda
                    Brand = diaper.Brand,
                    Size = diaper.Size,
                    DesiredSize = diaper.DesiredSize,
                    AcceptsOtherBrands = diaper.AcceptsOtherBrands,
                    AcceptedBrands = diaper.AcceptedBrands,
                    PhotoPackage = diaper.PhotoPackage,
                };
            }

            // Tenta brinquedo
            var toy = await _toyRepository.GetByIdAndUserIdAsync(userId, adId);

            if (toy != null)
            {
                return new AdDTO
                {
                    Id = toy.Id,
                    Title = toy.Title,
                    Description = toy.Description,                    
                    State = toy.State?.Name,
                    City = toy.City?.Name,
                    Phone = toy.Phone,
                    Adress = toy.Adress,
                    ExchangeValue = toy.ExchangeValue,
                    UserId = toy.UserId,

                    // Tipo identificado
                    Type = "brinquedo",

                    // Campos específicos de brinquedo
                    Brand = toy.Brand,
                    ToyCategory = toy.ToyCategory.ToString(), // enum convertido para string
                    Photos = toy.Photos
                };
            }

            // Se não encontrou nada
            throw new Exception("Anúncio não encontrado.");
        }

        /// <summary>
        /// Returns true after saving, and false when the ad is already paid for or when no ad of
        /// either type matches the owner and id. All fields are overwritten with the DTO's values,
        /// including any that are null.
        /// </summary>
        public async Task<bool> UpdateAdDetailsByUserIdAsync(int userId, int adId, UpdateAdDTO updatedAd)
        {
            var diaper = await _diaperRepository.GetByIdAndUserIdAsync(userId, adId);
            if (diaper != null)
            {
                // Once payment is made the ad is frozen, and nothing is changed or saved.
                if (diaper.PaymentMade)
                {
                    return false; 
                }


                // The fields are changed on the loaded entity, and only the UpdateAsync call below
                // asks the repository to save them.
                diaper.Title = updatedAd.Title;
                diaper.Description = updatedAd.Description;                
                diaper.Phone = updatedAd.Phone;
                diaper.Adress = updatedAd.Adress;
                diaper.ExchangeValue = updatedAd.ExchangeValue;

                // campos específicos
                diaper.Brand = updatedAd.Brand;
                diaper.Size = updatedAd.Size;
                diaper.DesiredSize = updatedAd.DesiredSize;
                diaper.AcceptsOtherBrands = updatedAd.AcceptsOtherBrands;
                diaper.AcceptedBrands = updatedAd.AcceptedBrands;
                diaper.PhotoPackage = updatedAd.PhotoPackage;

                // State and city can also be moved, and no check is made that the city belongs to
                // the state.
                diaper.StateId = updatedAd.StateId;
                diaper.CityId = updatedAd.CityId;

                await _diaperRepository.UpdateAsync(diaper);

                return true;
            }

            // Tenta brinquedo
            var toy = await _toyRepository.GetByIdAndUserIdAsync(userId, adId);
            // Reached only when the owner has no diaper with this id.
            if (toy != null)
            {
                if (toy.PaymentMade)
                {
                    return false; // Não pode alterar
                }

                // The common fields are assigned before the category is parsed. An invalid
                // category throws an ArgumentException before UpdateAsync runs.
                toy.Title = updatedAd.Title;
                toy.Description = updatedAd.Description;                
                toy.Phone = updatedAd.Phone;
                toy.Adress = updatedAd.Adress;
                toy.ExchangeValue = updatedAd.ExchangeValue;

                // campos específicos
                toy.Brand = updatedAd.Brand;

                // trata o enum
                if (!Enum.TryParse<ToyCategory>(updatedAd.ToyCategory!, out var toyCategory))
                    throw new ArgumentException("Categoria de brinquedo inválida.");

                toy.ToyCategory = toyCategory;

                // The photo list replaces the stored one as passed, without going through the
                // compression used at creation.
                toy.Photos = updatedAd.Photos;
                toy.StateId = updatedAd.StateId;
                toy.CityId = updatedAd.CityId;

                await _toyRepository.UpdateAsync(toy);
                return true;
            }

            // Neither repository matched the owner and id.
            return false;

        }

        /// <summary>
        /// Soft delete: the ad stays stored but is marked inactive, with the UTC time of removal
        /// and the reason for closing it.
        /// </summary>
        public async Task<bool> RemoveAdAsync(RemoveAdDTO dto)
        {
            var ad = await _adRepository.GetAdByIdAndUserIdAsync(dto.AdId, dto.UserId);
            // A missing ad, an ad owned by someone else, or an ad already removed all return
            // false, so removing twice does not overwrite the first timestamp or reason.
            if (ad == null || !ad.Active)
                return false;

            // Clearing Active takes the ad out of the public listings, which only load active ads.
            ad.Active = false;
            ad.DtLogicalDelete = DateTime.UtcNow;
            ad.ClosureReason = dto.ClosureReason;
            await _adRepository.UpdateAsync(ad);
            return true;
        }

    }

}
