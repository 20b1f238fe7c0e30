/*
 * Exercises the file service end to end. Uploads go through the scoped service, the stored record
 * is read back through the repository or DbContext, and downloads use the presigned URL.
 */
using Jalbevan.Domain.Interfaces.Repositories;
using Jalbevan.Domain.Interfaces.Services;
using Jalbevan.Infrastructure.Data;
using Microsoft.Extensions.DependencyInjection;

namespace Jalbevan.Tests;

/// <summary>
/// Needs the local S3 server that .ci/run starts (see README).
/// </summary>
public class FileTests : IClassFixture<ApiFactory>
{
    private readonly ApiFactory _factory;

    public FileTests(ApiFactory factory)
    {
        _factory = factory;
    }

    [Fact]
    public async Task UploadSavesRecordAndPresignedLinkDownloadsSameBytesAsAttachment()
    {
        // The byte cast wraps i*7 modulo 256. This gives a varied 70,000-byte pattern in which any
        // truncation or reordering would fail the byte comparison.
        var bytes = Enumerable.Range(0, 70_000).Select(i => (byte)(i * 7)).ToArray();
        using var scope = _factory.Services.CreateScope();
        var files = _factory.Get<IBaseFileService>(scope);

        var id = await files.UploadAsync(new MemoryStream(bytes), "foto.png", "image/png", userId: 9);
        var url = await files.GetPresignedUrlByIdAsync(id);

        var record = await _factory.Get<IBaseFileRepository>(scope).GetByHashNameAsync(id);
        Assert.Equal(("foto.png", 9L), (record!.FriendlyName, record.UserId));
        // A plain HttpClient is used because the presigned URL points at the S3 server, not at the
        // in-memory test host.
        using var response = await new HttpClient().GetAsync(url);
        response.EnsureSuccessStatusCode();
        Assert.Equal(bytes, await response.Content.ReadAsByteArrayAsync());
        Assert.Equal("attachment; filename=\"foto.png\"", response.Content.Headers.ContentDisposition!.ToString());
    }

    [Fact]
    public async Task OverSizeLimitsThrowsAndUnknownIdIsNotFound()
    {
        using var scope = _factory.Services.CreateScope();
        var files = _factory.Get<IBaseFileService>(scope);

        // 10 MiB plus one byte exceeds the default limit. The next assertion confirms that no
        // record was saved for the rejected upload.
        await Assert.ThrowsAsync<InvalidOperationException>(() =>
            files.UploadAsync(new MemoryStream(new byte[10 * 1024 * 1024 + 1]), "grande.bin", "application/octet-stream"));
        Assert.Empty(_factory.Get<JalbevanDbContext>(scope).BaseFiles.Where(f => f.FriendlyName == "grande.bin"));
        // With maxSizeMb: 1 the limit is 1,048,576 bytes, so a single extra byte makes the upload
        // throw.
        await Assert.ThrowsAsync<InvalidOperationException>(() =>
            files.UploadAsync(new MemoryStream(new byte[1024 * 1024 + 1]), "media.bin", "application/octet-stream", maxSizeMb: 1));
        await Assert.ThrowsAsync<FileNotFoundException>(() => files.GetPresignedUrlByIdAsync(Guid.NewGuid()));
    }
}
