// A stand-in for the host program's ribbon framework (its themes), not rebuilt: only the members
// AirSynInterop calls.
namespace Autodesk.Internal.Windows
{
    public sealed class Theme
    {
    }

    public static class Themes
    {
        public static readonly Theme Dark = new Theme();
        public static readonly Theme Light = new Theme();
    }
}
