// Stand-in for Unity's Application and SceneManager (UnityEngine is not on this machine): scene
// loads at the end of the frame through the scenes registered with EngineHost, quit, the log event.
using System.Threading;

namespace UnityEngine
{
	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		// Raised for each Debug message logged on the main thread.
		public static event LogCallback logMessageReceived;

		public static bool isEditor
		{
			get { return false; }
		}

		public static bool isPlaying
		{
			get { return true; }
		}

		// Ends the run at the end of the frame: OnApplicationQuit, then every object is destroyed.
		public static void Quit()
		{
			EngineHost.s_QuitPending = true;
		}

		public static AsyncOperation LoadLevelAsync(int index)
		{
			return EngineHost.QueueSceneLoad(null, index);
		}

		public static AsyncOperation LoadLevelAsync(string name)
		{
			return EngineHost.QueueSceneLoad(name, -1);
		}

		internal static void Raise(string condition, string stackTrace, LogType type)
		{
			int main = EngineHost.s_MainThread;
			if (main != 0 && main != Thread.CurrentThread.ManagedThreadId)
				return;
			LogCallback handler = logMessageReceived;
			if (handler != null)
				handler(condition, stackTrace, type);
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		// The scene is built at the end of this frame; objects not kept are destroyed first.
		public static void LoadScene(string sceneName)
		{
			EngineHost.QueueSceneLoad(sceneName, -1);
		}

		public static void LoadScene(int sceneBuildIndex)
		{
			EngineHost.QueueSceneLoad(null, sceneBuildIndex);
		}
	}
}
