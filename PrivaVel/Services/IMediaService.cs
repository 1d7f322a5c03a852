/*
 * Contract for resizing encoded image bytes to a given width and height.
 */
namespace PrivaVel.Services
{
    public interface IMediaService
    {
        byte[] ResizeImage(byte[] imageData, float width, float height);
    }
}
