// Stand-in for Unity's SceneManager (UnityEngine.SceneManagement): LoadScene asks the player to rebuild the world with a registered builder at the end of the frame.
using UnityHost;

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(string sceneName)
		{
			Player.RequestScene(sceneName);
		}
	}
}
