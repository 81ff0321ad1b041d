using UnityEngine;

/// <summary>
/// The match behind the menus: the camera, and the BackgroundScene that runs AI cars in the arena
/// of the stadium being looked at (or its own arena), spawning a new car on the side with fewer
/// cars every few seconds and taking away each car whose helmet is hit.
/// </summary>
public static partial class MenuScene
{
	static partial void BuildBackground()
	{
		GameObject cameraObject = Ui.Obj("Main Camera", null);
		cameraObject.tag = "MainCamera";
		cameraObject.transform.position = new Vector3(0f, 0f, -10f);
		cameraObject.AddComponent<Camera>();
		cameraObject.AddComponent<CameraResizer>().targetWidth = 550f;

		BackgroundScene scene = Ui.Add<BackgroundScene>(Loader.SCENE_MANAGER_NAME, null);
		scene.bgLevelID = 7;
		scene.gameMode = Utils.GameMode.Koth;
		scene.menuHelmetHitEffect = Resources.Load<ParticleSystem>("Effects/HelmetHitEffect");
		scene.sceneCars = new CarID[] { (CarID)1, (CarID)2, (CarID)3, (CarID)5, (CarID)7, (CarID)11 };
		scene.sceneHelmets = new HelmetID[] { (HelmetID)1, (HelmetID)5, (HelmetID)13, (HelmetID)14, (HelmetID)24 };
	}
}
