/*
 * Plain model carrying one title string, with no logic.
 */
namespace PrivaVel.Models
{
    public class AtnModel
    {
        public string Title { get; set; }
    }
}
