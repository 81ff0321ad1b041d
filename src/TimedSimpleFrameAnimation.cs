/*
 * Plays a sprite sequence in which each frame has its own duration. At Start it may swap every
 * frame to its opposite blue or red version by name, under the same network and mirroring
 * conditions as SimpleFrameAnimation.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Networking;

public class TimedSimpleFrameAnimation : MonoBehaviour
{
	[System.Serializable]
	private struct TimedFrame
	{
		public Sprite frame;
		public float time;
	}

	[SerializeField] private TimedFrame[] _frames;
	protected int _nextFrame;
	protected float _timer;
	protected SpriteRenderer _spriteRenderer;

	protected virtual void Start ()
	{
		_spriteRenderer = GetComponent<SpriteRenderer> ();

		if(!NetworkServer.active && NetworkClient.active && SingletonBase<GameManager>.Instance.multiplayerSettings.multiplayerMode == GameManager.MultiplayerMode.Football)
		{
			if(gameObject.name.Equals("goal_lights_red"))
			{
				ChangeFrameColors();
			}
			else
			{
				ChangeFrameColors();
			}
		}
		else if(transform.localScale.x < 0)
		{
			if(!NetworkClient.active || NetworkServer.active)
			{
				ChangeFrameColors();
			}
		}
		else if(NetworkClient.active && !NetworkServer.active)
		{
			if(_spriteRenderer.sprite.name.Contains("blue") || _spriteRenderer.sprite.name.Contains("red"))
			{
				ChangeFrameColors();
			}
		}
	}

	protected virtual void Update ()
	{
		_timer += Time.deltaTime;
		
		// _nextFrame indexes the frame being timed, and the sprite changes only once that time is
		// used up, so the renderer's own sprite shows until the first switch.
		if(_timer >= _frames[_nextFrame].time)
		{
			// Subtracting instead of zeroing carries extra time into the next frame, though only
			// one frame advances per Update.
			_timer -= _frames[_nextFrame].time;
			_nextFrame++;
			
			if(_nextFrame >= _frames.Length)
			{
				_nextFrame = 0;
			}

			_spriteRenderer.sprite = _frames[_nextFrame].frame;
		}
	}

	protected Sprite ChangeSpriteColor(string spriteName)
	{
		string name = string.Empty;
		// Only the first match among these four spellings is swapped, so "blue_Red" becomes
		// "red_Red".
		if(spriteName.Contains("blue"))
		{
			name = spriteName.Replace("blue", "red");
		}
		else if(spriteName.Contains("Blue"))
		{
			name = spriteName.Replace("Blue", "Red");
		}
		else if(spriteName.Contains("red"))
		{
			name = spriteName.Replace("red", "blue");
		}
		else if(spriteName.Contains("Red"))
		{
			name = spriteName.Replace("Red", "Blue");
		}

		return SingletonBase<AssetManager>.Instance.GetSprite(name);
	}
	
	protected void ChangeFrameColors()
	{
		for(int i = 0; i < _frames.Length; i++)
		{
			_frames[i].frame = ChangeSpriteColor(_frames[i].frame.name);
		}
	}
}
