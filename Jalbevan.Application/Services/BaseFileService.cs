/*
 * Buffers an uploaded stream and enforces the size limits, then stores the bytes through the
 * storage service. It records a BaseFile whose HashName is the storage key parsed as a Guid. If
 * anything fails after the storage upload, the stored object is deleted and the exception is
 * rethrown. Download links are issued later by looking the record up by that Guid.
 */
using Jalbevan.Domain.Entities;
using Jalbevan.Domain.Interfaces.Repositories;
using Jalbevan.Domain.Interfaces.Services;

namespace Jalbevan.Application.Services;

public class BaseFileService : IBaseFileService
{
    private readonly IFileStorageService _storageService;
    private readonly IBaseFileRepository _baseFileRepository;

    public BaseFileService(IFileStorageService storageService, IBaseFileRepository baseFileRepository)
    {
        _storageService = storageService;
        _baseFileRepository = baseFileRepository;
    }

    /// <summary>
    /// The whole input is copied into memory before the size checks, so the 10 MB limit and
    /// maxSizeMb apply to the copied bytes. The storage key must parse as a Guid because it
    /// becomes HashName.
    /// </summary>
    public async Task<Guid> UploadAsync(Stream fileStream, string fileName, string contentType, long? userId = null, int maxSizeMb = 5)
    {
        const int maxAllowedBytes = 10 * 1024 * 1024; // 10 MB hard limit

        using var ms = new MemoryStream();
        await fileStream.CopyToAsync(ms);

        // Check hard limit first
        if (ms.Length > maxAllowedBytes)
        {
            throw new InvalidOperationException("Tamanho do arquivo não suportado (máx 10MB).");
        }

        // Any maxSizeMb above 10 has no effect, because the hard limit is checked first. The 1024L
        // keeps the product in long arithmetic so it does not overflow int.
        if (ms.Length > maxSizeMb * 1024L * 1024)
        {
            throw new InvalidOperationException($"Tamanho do arquivo não suportado (máx {maxSizeMb}MB).");
        }

        // CopyToAsync leaves the position at the end of the buffer, so it is rewound before the
        // stream is handed on.
        ms.Position = 0; // reset for upload

        string s3Key = null;

        try
        {
            // Upload
            s3Key = await _storageService.UploadAsync(ms, contentType);

            var baseFile = new BaseFile
            {
                HashName = Guid.Parse(s3Key),
                FriendlyName = fileName,
                ContentType = contentType,
                Active = true,
                UserId = userId,
                Description = null // optional
            };

            await _baseFileRepository.AddAsync(baseFile);

            return baseFile.HashName;
        }
        catch
        {
            // s3Key is still null if the storage upload itself threw, so nothing is deleted in
            // that case. Once the key is set, a failed Guid.Parse or AddAsync removes the uploaded
            // object so no orphan is left behind.
            if (s3Key != null)
            {
                await _storageService.DeleteAsync(s3Key);
            }

            throw;
        }
    }

    public async Task<string> GetPresignedUrlByIdAsync(Guid id)
    {
        var baseFile = await _baseFileRepository.GetByHashNameAsync(id);
        if (baseFile == null)
            throw new FileNotFoundException("Arquivo não encontrado.");

        // The link lasts ten minutes and is requested as an attachment under the stored friendly
        // name.
        return _storageService.GetPresignedUrl(
            baseFile.HashName.ToString(),
            TimeSpan.FromMinutes(10),
            attachment: true,
            friendlyName: baseFile.FriendlyName);
    }
}
