using Ixmenia.Shared;

namespace PrivaVel.Models
{
}
