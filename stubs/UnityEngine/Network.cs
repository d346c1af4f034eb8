// Stand-in for the Unity engine's legacy Network class: only its clock (there is no network).
namespace UnityEngine
{
	public static class Network
	{
		// Seconds on the virtual clock.
		public static double time { get { return Time.time; } }
	}
}
