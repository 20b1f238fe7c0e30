/*
 * Uploads a file and returns its Guid id, then builds links to the file from that id.
 */
namespace Jalbevan.Domain.Interfaces.Services;

public interface IBaseFileService
{
    Task<Guid> UploadAsync(Stream fileStream, string fileName, string contentType, long? userId = null, int maxSizeMb = 5);
    Task<string> GetPresignedUrlByIdAsync(Guid id);
}
