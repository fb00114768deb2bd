// Stand-in for Unity's UnityEngine.Profiling namespace: the scripts import it but call nothing in it.
namespace UnityEngine.Profiling
{
	internal static class ProfilingNamespace
	{
	}
}
