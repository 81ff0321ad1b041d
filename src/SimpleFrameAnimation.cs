/*
 * Cycles a SpriteRenderer through a sprite array at a fixed interval. At Start it may swap every
 * frame between its blue and red versions, looked up by name from AssetManager, depending on
 * network role, multiplayer mode, mirroring and the current sprite name.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Networking;

public class SimpleFrameAnimation : MonoBehaviour
{
	public Sprite[] animationFrames;
	public float timeBetweenFrames;
	protected int _nextFrame;
	protected float timer;
	protected SpriteRenderer _spriteRenderer;

	protected virtual void Start ()
	{
		_spriteRenderer = GetComponent<SpriteRenderer> ();

		// A pure client in Football mode swaps both the frames and the sprite shown now; an object
		// named goal_lights_red goes to blue, and every other object goes to red.
		if(!NetworkServer.active && NetworkClient.active && SingletonBase<GameManager>.Instance.multiplayerSettings.multiplayerMode == GameManager.MultiplayerMode.Football)
		{
			if(gameObject.name.Equals("goal_lights_red"))
			{
				ChangeFrameColors(false);
			}
			else
			{
				ChangeFrameColors(true);
			}

			ChangeStartingFrame();
		}
		else if(transform.localScale.x < 0)
		{
			// Mirrored objects turn red only where this instance is not a pure client.
			if(!NetworkClient.active || NetworkServer.active)
			{
				ChangeFrameColors(true);
			}
		}
		else if(NetworkClient.active && !NetworkServer.active)
		{
			if(_spriteRenderer.sprite.name.Contains("blue") || _spriteRenderer.sprite.name.Contains("red"))
			{
				ChangeFrameColors(true);
			}
		}
	}

	protected void ChangeFrameColors(bool toRed)
	{
		Sprite[] newFrames = new Sprite[animationFrames.Length];

		string colorOld = toRed ? "blue" : "red";
		string colorNew = toRed ? "red" : "blue";
		string colorCapOld = toRed ? "Blue" : "Red";
		string colorCapNew = toRed ? "Red" : "Blue";
		for(int i = 0; i < animationFrames.Length; i++)
		{
			string name = animationFrames[i].name;
			// Lower-case and capitalised spellings are replaced separately, so with toRed
			// "frame_blue_1" becomes "frame_red_1" and "Blue_1" becomes "Red_1".
			name = name.Replace(colorOld,colorNew);
			name = name.Replace(colorCapOld,colorCapNew);

			newFrames[i] = SingletonBase<AssetManager>.Instance.GetSprite(name);
		}

		animationFrames = newFrames;	
	}

	protected void ChangeStartingFrame()
	{
		// Unlike ChangeFrameColors, this flips whichever colour is present, checking the
		// lower-case and capitalised words independently.
		string frameName = _spriteRenderer.sprite.name;
		string newFrameName = string.Empty;

		if(_spriteRenderer.sprite.name.Contains("red"))
		{
			newFrameName = frameName.Replace("red", "blue");
		}
		else
		{
			newFrameName = frameName.Replace("blue", "red");
		}

		if(_spriteRenderer.sprite.name.Contains("Red"))
		{
			newFrameName = newFrameName.Replace("Red", "Blue");
		}
		else
		{
			newFrameName = newFrameName.Replace("Blue", "Red");
		}

		_spriteRenderer.sprite = SingletonBase<AssetManager>.Instance.GetSprite(newFrameName);
	}
	
	protected virtual void Update ()
	{
		timer += Time.deltaTime;

		if(timer >= timeBetweenFrames)
		{
			_spriteRenderer.sprite = animationFrames[_nextFrame];
			_nextFrame++;
			if(_nextFrame >= animationFrames.Length)
			{
				_nextFrame = 0;
			}

			// Leftover time is dropped rather than carried over, and a very large interval such as
			// 999 effectively holds the current frame.
			timer = 0;
		}
	}
}
