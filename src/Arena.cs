using UnityEngine;
using System;
using System.Collections.Generic;
using Serializer;
using Utils;

/// <summary>
/// An arena prefab: where the players spawn, how it looks and is filmed, and its sudden death. The
/// sudden death modifiers are objects of the arena (water, spikes, falling things, ...) that wake
/// up when the scene's countdown runs out, move by their travel while they are on, and can be
/// pulled back or stopped.
/// </summary>
public class Arena : MonoBehaviour
{
	[Serializable]
	public class SuddenDeathModifier
	{
		public SuddenDeathType type;
		// Child of the arena; kept inactive until the modifier comes on.
		public GameObject modifierObject;
		// Seconds after the countdown has run out before this modifier comes on.
		public float activationDelay;
		// How far the object moves once on (e.g. water rising), and in how many seconds.
		public Vector3 travel;
		public float travelTime = 5f;
		// Used when the round settings name no sudden death types.
		public bool usedByDefault = true;

		[NonSerialized]
		public bool used;
		[NonSerialized]
		public bool active;
		[NonSerialized]
		public bool retracting;
		[NonSerialized]
		public float progress;
		[NonSerialized]
		public Vector3 startPosition;
	}

	public int id;
	public string nameKey = string.Empty;
	public LevelTheme theme;
	public GroundType groundType;
	public LevelCameraPosition cameraPosition;
	public LevelMirroringType mirroringType;

	// "Circuit", "Tower", "Outside" or empty; the AI drives differently in those.
	public string levelType = string.Empty;

	public bool allowedInKothMode = true;
	public bool allowSpawningAbovePlayer;
	public bool onlySpawnAwayFromPlayer;
	public bool randomizeSpawnPositionsInMultiplayer;
	public bool useForeground;

	public Vector3 SpawnPositionP1;
	public Vector3 SpawnPositionP2;
	// Where enemies and background cars may appear; the scenes check which are free.
	public Vector3[] freeSpawnPositions;

	public GameObject ItemSpawnerHolder;

	public bool overrideSuddenDeathTime;
	public float suddenDeathTime;
	public SuddenDeathModifier[] suddenDeathModifiers;
	// Seconds a modifier takes to go back when retracted slowly.
	public float retractTime = 1f;

	private bool _suddenDeathStopped;

	private void Awake()
	{
		foreach (SuddenDeathModifier modifier in suddenDeathModifiers)
		{
			if (modifier.modifierObject != null)
			{
				modifier.startPosition = modifier.modifierObject.transform.localPosition;
				modifier.modifierObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// The round settings pick the modifiers: the types they name, or the arena's default ones when
	/// they name none.
	/// </summary>
	private void Start()
	{
		RoundSettings roundSettings = SingletonBase<GameManager>.Instance.GetCurrentRoundSettings();
		SuddenDeathType[] types = roundSettings != null ? roundSettings.suddenDeathEnums : null;

		foreach (SuddenDeathModifier modifier in suddenDeathModifiers)
		{
			if (types != null && types.Length > 0)
				modifier.used = Array.IndexOf(types, modifier.type) >= 0;
			else
				modifier.used = modifier.usedByDefault;
		}

		if (types != null)
		{
			foreach (SuddenDeathType type in types)
			{
				if (!HasModifier(type))
				{
					Debug.Log("Arena " + id + " has no sudden death of type " + type);
				}
			}
		}
	}

	private void Update()
	{
		if (_suddenDeathStopped)
			return;

		foreach (SuddenDeathModifier modifier in suddenDeathModifiers)
		{
			if (modifier.modifierObject == null)
				continue;

			if (modifier.active && modifier.progress < 1f)
			{
				modifier.progress = modifier.travelTime > 0f ? Mathf.Min(modifier.progress + Time.deltaTime / modifier.travelTime, 1f) : 1f;
				PlaceModifier(modifier);
			}
			else if (modifier.retracting)
			{
				modifier.progress = retractTime > 0f ? modifier.progress - Time.deltaTime / retractTime : 0f;
				if (modifier.progress < 0f)
					modifier.progress = 0f;
				PlaceModifier(modifier);

				if (modifier.progress <= 0f)
				{
					modifier.retracting = false;
					modifier.modifierObject.SetActive(false);
				}
			}
		}
	}

	public string GetLevelType()
	{
		return levelType;
	}

	public List<Vector3> GetFreeSpawnPositions()
	{
		return new List<Vector3>(freeSpawnPositions);
	}

	/// <summary>
	/// Called every frame with the seconds left on the sudden death countdown. Each used modifier
	/// comes on once the countdown is activationDelay seconds below zero. Returns the types that came
	/// on in this call, or null when none did.
	/// </summary>
	public List<SuddenDeathType> TryActivateSuddenDeath(float timeLeft)
	{
		if (_suddenDeathStopped)
			return null;

		List<SuddenDeathType> activated = null;

		foreach (SuddenDeathModifier modifier in suddenDeathModifiers)
		{
			if (!modifier.used || modifier.active || modifier.modifierObject == null)
				continue;

			if (timeLeft <= -modifier.activationDelay)
			{
				modifier.active = true;
				modifier.retracting = false;
				modifier.modifierObject.SetActive(true);

				if (activated == null)
					activated = new List<SuddenDeathType>();
				activated.Add(modifier.type);
			}
		}

		if (activated != null)
		{
			SingletonBase<GameManager>.Instance.EveryplayManager.metadata.suddenDeathActivations++;
			foreach (SuddenDeathType type in activated)
			{
				Debug.Log("Sudden death: " + type);
			}
		}

		return activated;
	}

	/// <summary>
	/// Pulls the modifiers back so they can come on again when the countdown next runs out: at once
	/// when fast, otherwise over retractTime seconds.
	/// </summary>
	public void RetractSuddenDeath(bool fast)
	{
		foreach (SuddenDeathModifier modifier in suddenDeathModifiers)
		{
			if (modifier.modifierObject == null || (!modifier.active && !modifier.retracting))
				continue;

			modifier.active = false;

			if (fast)
			{
				modifier.retracting = false;
				modifier.progress = 0f;
				PlaceModifier(modifier);
				modifier.modifierObject.SetActive(false);
			}
			else
			{
				modifier.retracting = true;
			}
		}
	}

	/// <summary>
	/// Freezes the sudden death where it is; nothing more comes on in this arena.
	/// </summary>
	public void StopSuddenDeath()
	{
		_suddenDeathStopped = true;
	}

	private bool HasModifier(SuddenDeathType type)
	{
		foreach (SuddenDeathModifier modifier in suddenDeathModifiers)
		{
			if (modifier.type == type && modifier.modifierObject != null)
				return true;
		}
		return false;
	}

	private void PlaceModifier(SuddenDeathModifier modifier)
	{
		modifier.modifierObject.transform.localPosition = modifier.startPosition + modifier.travel * modifier.progress;
	}
}
