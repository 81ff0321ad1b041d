using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The camera of the stadium's big screen (the "BgScreenCamera" child of the Scene/BgScreen
/// prefab). It shows the whole arena or follows a target, and keeps the last seconds of what it
/// showed so the next round can open with a replay of how the last one ended.
/// </summary>
public class BgScreen : MonoBehaviour
{
	private struct Frame
	{
		public float time;
		public Vector3 position;
	}

	// Where the screen camera stands to show the whole arena.
	public Vector3 wholeScenePosition = new Vector3(0f, 200f, -10f);
	// How fast the camera catches up with its target (share of the distance per second).
	public float followSpeed = 5f;
	// Seconds of footage kept for the replay, and the least that is worth showing.
	public float recordingLength = 3f;
	public float minimumRecordingLength = 1f;

	private Transform _target;
	private bool _wholeScene = true;

	private List<Frame> _recording = new List<Frame>();
	private List<Frame> _playback = new List<Frame>();
	private float _recordingTime;
	private bool _playing;
	private float _playbackTime;

	private void Start()
	{
		transform.position = wholeScenePosition;
	}

	public void FollowTransform(Transform target)
	{
		_target = target;
		_wholeScene = target == null;
	}

	public void ViewWholeScene()
	{
		_target = null;
		_wholeScene = true;
	}

	/// <summary>
	/// True when enough footage has been kept and no replay is running.
	/// </summary>
	public bool CanShowRecording()
	{
		return !_playing && RecordedSeconds(_recording) >= minimumRecordingLength;
	}

	/// <summary>
	/// Plays the kept footage back from its start; live pictures resume when it ends.
	/// </summary>
	public void StartPlayback()
	{
		if (_recording.Count == 0)
		{
			return;
		}

		_playback = _recording;
		_recording = new List<Frame>();
		_playing = true;
		_playbackTime = 0f;
	}

	public float GetRecordingDuration()
	{
		return RecordedSeconds(_playing ? _playback : _recording);
	}

	private void LateUpdate()
	{
		// The screen stands still while the game is paused.
		if (Time.timeScale == 0f)
		{
			return;
		}

		float dt = Time.unscaledDeltaTime;

		if (_playing)
		{
			_playbackTime += dt;
			float start = _playback[0].time;

			int i = 0;
			while (i < _playback.Count - 1 && _playback[i + 1].time - start <= _playbackTime)
			{
				i++;
			}
			transform.position = _playback[i].position;

			if (_playbackTime >= RecordedSeconds(_playback))
			{
				_playing = false;
				_playback.Clear();
			}
			return;
		}

		Vector3 goal = wholeScenePosition;
		if (!_wholeScene && _target != null)
		{
			goal = new Vector3(_target.position.x, _target.position.y, wholeScenePosition.z);
		}

		transform.position = transform.position + (goal - transform.position) * Mathf.Clamp01(followSpeed * dt);

		Record(dt);
	}

	private void Record(float dt)
	{
		_recordingTime += dt;

		Frame frame = new Frame();
		frame.time = _recordingTime;
		frame.position = transform.position;
		_recording.Add(frame);

		// Only the last recordingLength seconds are kept.
		while (_recording.Count > 1 && _recordingTime - _recording[0].time > recordingLength)
		{
			_recording.RemoveAt(0);
		}
	}

	private static float RecordedSeconds(List<Frame> frames)
	{
		if (frames.Count < 2)
		{
			return 0f;
		}

		return frames[frames.Count - 1].time - frames[0].time;
	}
}
