/*
 * Shrinks a base64 image. It strips any prefix up to the first comma, as in a data URI, and
 * decodes the rest. It scales the image down to maxWidth while keeping the aspect ratio. It then
 * re-encodes it as JPEG at the given quality and returns plain base64 with no prefix.
 */
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats.Jpeg;
using SixLabors.ImageSharp.Processing;

namespace Jalbevan.Application.Helpers
{
    public static class ImageHelper
    {
        public static string CompressBase64Image(string base64, int maxWidth = 800, int quality = 75)
        {
            // Null, empty or whitespace input is returned unchanged.
            if (string.IsNullOrWhiteSpace(base64))
                return base64;

            var imageBytes = Convert.FromBase64String(base64.Contains(",") ? base64.Substring(base64.IndexOf(",") + 1) : base64);

            using var inputStream = new MemoryStream(imageBytes);
            using var image = Image.Load(inputStream);

            if (image.Width > maxWidth)
            {
                // A 1600x1200 image with maxWidth 800 gives a ratio of 0.5 and a height of 600.
                // The int cast truncates fractional heights.
                var ratio = (double)maxWidth / image.Width;
                var newHeight = (int)(image.Height * ratio);

                image.Mutate(x => x.Resize(maxWidth, newHeight));
            }

            using var outputStream = new MemoryStream();
            var encoder = new JpegEncoder { Quality = quality };
            image.Save(outputStream, encoder);

            var compressedBytes = outputStream.ToArray();
            return Convert.ToBase64String(compressedBytes);
        }
    }
}
