using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The game keeps static singletons for the life of the process, as in Unity, so every test runs in
/// one process, in sequence, on a data folder of its own.
/// </summary>
static class Setup
{
	[ModuleInitializer]
	internal static void Init()
	{
		string data = Path.Combine(Path.GetTempPath(), "wordgame-tests-" + System.Environment.ProcessId);
		Directory.CreateDirectory(data);
		UnityEngine.Application.persistentDataPath = data;
		UnityEngine.SystemInfo.deviceUniqueIdentifier = "test-device";
	}
}
