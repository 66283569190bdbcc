// Stand-in for Awesome.Iiko.ViewSession, the maker's own library that hosts the plug-in's WPF views in iikoFront:
// WPF doesn't run here, so it opens and shuts nothing.
namespace Awesome.Iiko.ViewSession
{
    public static class ViewSession
    {
        public static void Initialize()
        {
        }

        public static void Shutdown()
        {
        }
    }
}
