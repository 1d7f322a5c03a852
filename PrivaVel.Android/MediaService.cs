/*
 * Android image resizer built on SkiaSharp. It decodes the bytes, stretches them to exactly the
 * given width and height using linear sampling and returns a JPEG at quality 100. The sizes are
 * truncated to ints, and the aspect ratio is not kept.
 */
using PrivaVel.Services;
using SkiaSharp;

namespace PrivaVel.Droid
{
    public class MediaService : IMediaService
    {
        public byte[] ResizeImage(byte[] imageData, float width, float height)
        {
            using (var original = SKBitmap.Decode(imageData))
            using (var resized = original.Resize(new SKImageInfo((int)width, (int)height), new SKSamplingOptions(SKFilterMode.Linear)))
            using (var image = SKImage.FromBitmap(resized))
            using (var data = image.Encode(SKEncodedImageFormat.Jpeg, 100))
            {
                return data.ToArray();
            }
        }
    }
}
