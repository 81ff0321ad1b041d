using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What the scene builders use to make objects the way a scene or a prefab holds them: named
/// objects under a parent, UI texts, images and buttons whose handlers are wired as the inspector
/// wires them (called by name), and screens whose Show and Hide animations end in the events the
/// menus wait for.
/// </summary>
static class Ui
{
	public static GameObject Obj(string name, Transform parent)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.SetParent(parent, false);
		}
		return go;
	}

	public static GameObject Rect(string name, Transform parent)
	{
		GameObject go = Obj(name, parent);
		go.AddComponent<RectTransform>();
		return go;
	}

	public static T Add<T>(string name, Transform parent) where T : Component
	{
		return Obj(name, parent).AddComponent<T>();
	}

	public static Text Text(string name, Transform parent, string text = "")
	{
		Text t = Rect(name, parent).AddComponent<Text>();
		t.text = text;
		return t;
	}

	public static Image Image(string name, Transform parent)
	{
		return Rect(name, parent).AddComponent<Image>();
	}

	/// <summary>
	/// A button with a label; a click calls the method of the target by name with the arguments,
	/// like a handler wired in the inspector. A null target leaves the button unwired.
	/// </summary>
	public static T Button<T>(string name, Transform parent, Object target, string method, params object[] args) where T : Button
	{
		GameObject go = Rect(name, parent);
		go.AddComponent<Image>();
		T button = go.AddComponent<T>();
		Text(name + "Label", go.transform, name);
		if (target != null)
		{
			button.onClick.AddPersistentListener(target, method, args);
		}
		return button;
	}

	public static Button Button(string name, Transform parent, Object target, string method, params object[] args)
	{
		return Button<Button>(name, parent, target, method, args);
	}

	/// <summary>
	/// A screen of the menu: its Animator plays Show and Hide and calls InTransitionFinished and
	/// OutTransitionFinished at their ends, as the screens' animations do.
	/// </summary>
	public static T Screen<T>(string name, Transform parent) where T : Component
	{
		GameObject go = Rect(name, parent);
		go.AddComponent<CanvasGroup>();
		Animator animator = go.AddComponent<Animator>();
		animator.AddEvent("Show", "InTransitionFinished");
		animator.AddEvent("Hide", "OutTransitionFinished");
		go.SetActive(false);
		return go.AddComponent<T>();
	}

	/// <summary>
	/// A template that stands for a prefab asset: kept inactive under the holder of the scene's
	/// prefabs, so only its clones run.
	/// </summary>
	public static GameObject Prefab(string name, Transform holder)
	{
		GameObject go = Rect(name, holder);
		go.SetActive(false);
		return go;
	}
}
