/*
 * Stores files in an S3-compatible bucket named in the "Storage" configuration section. Uploads
 * write under a fresh Guid key and return that key, deletes remove by key, and links are presigned
 * GET URLs that stay valid for the given span. All three use the one client built in the
 * constructor.
 */
using Amazon.S3;
using Amazon.S3.Model;
using Jalbevan.Domain.Interfaces.Services;
using Microsoft.Extensions.Configuration;

namespace Jalbevan.Infrastructure.External;

/// <summary>
/// S3 storage; each object is stored under a new Guid key.
/// </summary>
public class S3FileStorageService : IFileStorageService
{
    private readonly AmazonS3Client _client;
    private readonly string _bucketName;
    private readonly Protocol _protocol;

    public S3FileStorageService(IConfiguration configuration)
    {
        var storage = configuration.GetSection("Storage");
        _bucketName = storage["BucketName"]!;
        // ForcePathStyle puts the bucket in the URL path instead of the host name, which
        // S3-compatible servers at a custom ServiceUrl usually expect.
        _client = new AmazonS3Client(storage["AccessKey"], storage["SecretKey"], new AmazonS3Config
        {
            ServiceURL = storage["ServiceUrl"],
            ForcePathStyle = true
        });
        // Sem isso o link assinado sairia sempre em https
        _protocol = _client.Config.ServiceURL.StartsWith("https") ? Protocol.HTTPS : Protocol.HTTP;
    }

    public async Task<string> UploadAsync(Stream stream, string contentType)
    {
        // A new Guid for each upload, so uploads do not overwrite one another.
        var key = Guid.NewGuid().ToString();
        // UseChunkEncoding false sends the body in one signed piece instead of chunked streaming
        // signatures, which some S3-compatible servers reject.
        await _client.PutObjectAsync(new PutObjectRequest
        {
            BucketName = _bucketName,
            Key = key,
            InputStream = stream,
            ContentType = contentType,
            UseChunkEncoding = false
        });
        return key;
    }

    public Task DeleteAsync(string key) => _client.DeleteObjectAsync(_bucketName, key);

    public string GetPresignedUrl(string key, TimeSpan expiry, bool attachment, string friendlyName)
    {
        var request = new GetPreSignedUrlRequest
        {
            BucketName = _bucketName,
            Key = key,
            Verb = HttpVerb.GET,
            Protocol = _protocol,
            Expires = DateTime.UtcNow.Add(expiry)
        };
        // With attachment on, the link tells the browser to save the file as friendlyName, e.g. a
        // Content-Disposition of attachment; filename="foto.jpg".
        if (attachment)
            request.ResponseHeaderOverrides.ContentDisposition = $"attachment; filename=\"{friendlyName}\"";

        return _client.GetPreSignedURL(request);
    }
}
