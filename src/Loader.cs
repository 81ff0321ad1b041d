/*
 * Builds the match's scene controller when the main scene loads. Awake creates an empty object
 * named SCENE_MANAGER_NAME and adds the scene component for the current game mode. Multiplayer is
 * split further by the football multiplayer mode. The controller then receives the hit effect,
 * slow-motion speed and round delay set on this loader in the inspector.
 */
using UnityEngine;

public class Loader : MonoBehaviour
{
    /// <summary>
    /// Static and writable, so the created object's name is shared by every loader.
    /// </summary>
    public static string SCENE_MANAGER_NAME = "SceneManager";

    public ParticleSystem helmetHitEffect;
    public float slowmotionSpeed;
    public float newRoundDelay = 3;
    public GameObject victoryStarPrefab;

    private void Awake()
    {
        // Add scene manager
        GameObject sceneManager = new GameObject();
        sceneManager.name = SCENE_MANAGER_NAME;

        // An active mission's game mode is applied before the mode is read below.
        if (SingletonBase<GameManager>.Instance.currentMission != null && SingletonBase<GameManager>.Instance.currentMission.active)
        {
            Serializer.Mission m = SingletonBase<GameManager>.Instance.currentMission;

            GameManager.MatchSettings matchSettings = SingletonBase<GameManager>.Instance.matchSettings;
            matchSettings.gameMode = m.gameMode;
        }

        Utils.GameMode gameMode = SingletonBase<GameManager>.Instance.matchSettings.gameMode;
        if (gameMode == Utils.GameMode.Classic)
        {
            sceneManager.AddComponent<ClassicScene>();
            // Only classic mode also places the victory star prefab, at the world origin.
            Instantiate(victoryStarPrefab, Vector3.zero, Quaternion.identity);
        }
        else if (SingletonBase<GameManager>.Instance.matchSettings.gameMode == Utils.GameMode.Multiplayer)
        {
            if (SingletonBase<GameManager>.Instance.multiplayerSettings.multiplayerMode == GameManager.MultiplayerMode.Football)
            {
                sceneManager.AddComponent<MultiplayerFootballScene>();
            }
            else
            {
                sceneManager.AddComponent<MultiplayerScene>();
            }

        }
        else if (gameMode == Utils.GameMode.Koth)
        {
            sceneManager.AddComponent<KothScene>();
        }
        else if (gameMode == Utils.GameMode.Football)
        {
            sceneManager.AddComponent<FootballScene>();
        }
        else
        {
            Debug.LogError("GameMode in main scene is not classic or koth or multiplayer");
        }

        // The inspector values are handed over after the component is added, whichever mode chose
        // it.
        BaseScene sceneManagerComp = sceneManager.GetComponent<BaseScene>();
        sceneManagerComp.helmetHitEffect = helmetHitEffect;
        sceneManagerComp.slowmotionSpeed = slowmotionSpeed;
        sceneManagerComp.newRoundDelay = newRoundDelay;
    }
}
