// Stand-in for the protected build's start-up hook. The real hook belongs to the build around
// this source and is not part of it; this one does nothing.
namespace Internals
{
	internal static class Bootstrap
	{
		internal static void JXZirwAzf380D()
		{
		}
	}
}
