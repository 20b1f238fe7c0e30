/*
 * Checks that ImageHelper downsizes data-URI images and re-encodes them as JPEG.
 */
using Jalbevan.Application.Helpers;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats.Jpeg;
using SixLabors.ImageSharp.Formats.Png;
using SixLabors.ImageSharp.PixelFormats;

namespace Jalbevan.Tests;

public class ImageHelperTests
{
    public static string PngDataUri(int width, int height)
    {
        using var image = new Image<Rgba32>(width, height, Color.Orange);
        // ImageSharp returns a data URI with a PNG prefix, which is the form CompressBase64Image
        // is given here.
        return image.ToBase64String(PngFormat.Instance);
    }

    [Fact]
    public void WideDataUriImageBecomesJpegAtMaxWidthKeepingRatio()
    {
        // Scaling 1600x1200 to width 800 keeps the 4:3 ratio, so the height is 1200*800/1600 =
        // 600. The result is plain base64 with no prefix, since Convert.FromBase64String parses it
        // directly.
        var result = ImageHelper.CompressBase64Image(PngDataUri(1600, 1200), maxWidth: 800);

        using var image = Image.Load(Convert.FromBase64String(result), out var format);
        Assert.Equal(JpegFormat.Instance, format);
        Assert.Equal(800, image.Width);
        Assert.Equal(600, image.Height);
    }
}
