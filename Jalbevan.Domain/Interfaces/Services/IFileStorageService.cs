namespace Jalbevan.Domain.Interfaces.Services;

public interface IFileStorageService
{
    // Retorna a chave do objeto gravado
    Task<string> UploadAsync(Stream stream, string contentType);
    Task DeleteAsync(string key);
    string GetPresignedUrl(string key, TimeSpan expiry, bool attachment, string friendlyName);
}
