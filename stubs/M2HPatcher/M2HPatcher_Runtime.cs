// Stand-in for the runtime side of the M2H patcher asset. The game only asks it whether the latest
// version has been loaded (from the patch server, which is not part of this project) and whether that
// version is newer than the running one.
using System;

public static class M2HPatcher_Runtime
{
	// The running version, and the latest version once the patcher has loaded it.
	public static string currentVersion = string.Empty;
	public static string loadedVersion;

	public static bool HasLoadedVersion()
	{
		return !string.IsNullOrEmpty(loadedVersion);
	}

	// Dotted numbers compare part by part; other version texts need an update when they differ.
	public static bool NeedUpdate()
	{
		if (!HasLoadedVersion()) return false;
		Version current, latest;
		if (Version.TryParse(currentVersion, out current) && Version.TryParse(loadedVersion, out latest)) return latest > current;
		return loadedVersion != currentVersion;
	}
}
