// Stand-in for the game maker's library CyteNo: its two namespaces are imported by the game and nothing
// from them is used. A namespace exists for an importing project only through a type, hence one
// internal placeholder in each.
namespace CyteNo.Components
{
    internal static class Placeholder
    {
    }
}

namespace CyteNo.Extensions
{
    internal static class Placeholder
    {
    }
}
