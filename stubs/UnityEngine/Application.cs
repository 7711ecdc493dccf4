// Stand-in for UnityEngine.Application (engine not available here): scene loading through the
// scenes Host registers (the load happens at the end of the frame, as in Unity 5), the data
// folders Host points at, network reachability and Quit.
namespace UnityEngine
{
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";
		public static bool isPlaying { get { return true; } }
		public static string persistentDataPath { get { return Host.persistentDataPath; } }
		public static string streamingAssetsPath { get { return Host.streamingAssetsPath; } }
		public static string dataPath { get { return System.AppContext.BaseDirectory; } }

		public static NetworkReachability internetReachability {
			get { return Host.internetReachable ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
		}

		public static void LoadLevel(string name) { Host.RequestScene(name); }
		public static void LoadLevel(int index) { Host.RequestScene(Host.SceneName(index)); }
		public static AsyncOperation LoadLevelAsync(string name) { return Host.RequestSceneAsync(name); }
		public static AsyncOperation LoadLevelAsync(int index) { return Host.RequestSceneAsync(Host.SceneName(index)); }

		public static void Quit()
		{
			Host.quitRequested = true;
			Debug.Log("Application.Quit");
		}
	}
}
