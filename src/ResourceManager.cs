/*
 * Holds the content catalogues for cars, helmets and levels, plus the stadium missions, and loads
 * prefabs from Resources into a short-lived cache. Initialize must run first: it loads missions
 * from the stadium layouts and builds id dictionaries from the serialized arrays, which the info,
 * count and open/hidden queries then read. All prefab getters share one dictionary keyed by
 * resource path. Each GetPrefab call first evicts entries unused for longer than RESOURCE_TTL,
 * then returns a cached prefab or loads and caches it. The Cache methods load into the same
 * dictionary without evicting.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Utils;
using Serializer;


/// <summary>
/// Pairs a loaded prefab with the DateTime tick count of its last use, which FreeResources compares
/// against RESOURCE_TTL.
/// </summary>
internal class GameObjectStorageData
{
    public GameObjectStorageData(GameObject gameObject)
    {
        GameObject = gameObject;
        LastUsed = DateTime.Now.Ticks;
    }

    public GameObject GameObject { get; set; }
    public long LastUsed { get; set; }
}

public class ResourceManager : ScriptableObject 
{
    private Dictionary<string, GameObjectStorageData> _gameObjects;
    /// <summary>
    /// Two minutes in 100-nanosecond ticks, which is 1,200,000,000.
    /// </summary>
    long RESOURCE_TTL = TimeSpan.FromMinutes(2).Ticks;

    public ContentInfo[] levelContentArray;
    public Dictionary <int, ContentInfo> levelContentInfo;
    public ContentInfo[] carContentArray;
    public Dictionary <int, ContentInfo> carContentInfo;
    public ContentInfo[] helmetContentArray;
    public Dictionary <int, ContentInfo> helmetContentInfo;

    public Serializer.Mission[] missionArray;
    public Dictionary <int, Serializer.Mission> missionIdDictionary; 


	public int LevelCount
	{
		get{ return levelContentArray.Length;}
	}

	public int CarCount
	{
		get{ return carContentArray.Length;}
	}

	public int HelmetCount
	{
		get{ return helmetContentArray.Length;}
	}

	public int StadiumMissionCount
	{
		get{ return missionArray.Length;}
	}

	/// <summary>
	/// There should be no pre-load restrictions on manager intialization from the manager base class. Initialize should not use other managers
	/// as these might not exist at that point. The only exception is when you HAVE to use a single manager during initialization, for example
	/// localization manager could be used for app version checking.
	/// </summary>
	public void Initialize()
	{	
		levelContentInfo = new Dictionary<int, ContentInfo>();
		carContentInfo = new Dictionary<int, ContentInfo>();
		helmetContentInfo = new Dictionary<int, ContentInfo>();
        missionIdDictionary = new Dictionary<int, Serializer.Mission>();

		// Missions must load before the mission loop below, which reads missionArray.
		LoadMissionFromResources ();

		for(int i = 0; i < levelContentArray.Length; i++)
		{
			// Ids must be unique here and in the car and helmet loops. A duplicate is logged, then
			// Dictionary.Add throws on it and Initialize stops there.
			if(levelContentInfo.ContainsKey(levelContentArray[i].id))
			{
				Debug.LogError("key already exists for the level: " + levelContentArray[i].id);
			}
			levelContentInfo.Add(levelContentArray[i].id, levelContentArray[i]);
		}

		for(int i = 0; i < carContentArray.Length; i++)
		{
			if(carContentInfo.ContainsKey(carContentArray[i].id))
			{
				Debug.LogError("key already exists for the car: " + carContentArray[i].id);
			}
			carContentInfo.Add(carContentArray[i].id, carContentArray[i]);
		}

		for(int i = 0; i < helmetContentArray.Length; i++)
		{
			if(helmetContentInfo.ContainsKey(helmetContentArray[i].id))
			{
				Debug.LogError("key already exists for the helmet: " + helmetContentArray[i].id);
			}
			helmetContentInfo.Add(helmetContentArray[i].id, helmetContentArray[i]);
		}

		for(int i = 0; i < missionArray.Length; i++)
		{
            // Missions differ: a duplicate id is logged and skipped, so the first mission with
            // that id is kept.
            if (missionIdDictionary.ContainsKey (missionArray [i].id)) {
                Debug.LogError ("Two missions with the same id: " + missionArray [i].missionName + " and " + missionIdDictionary [missionArray [i].id].missionName);
				continue;
			}
            missionIdDictionary.Add(missionArray[i].id, missionArray[i]);
		}
	}

	/// <summary>
	/// An unknown item type logs and returns null; for known types, the typed getters log and
	/// return null when the id is missing.
	/// </summary>
	public ContentInfo GetItemInfo(Utils.ItemType itemType, int id){
		switch (itemType) {
			case ItemType.Car:
				return GetCarInfo(id);
			case ItemType.Helmet:
				return GetHelmetInfo(id);
			case ItemType.Level:
				return GetArenaInfo(id);
			default:
				Debug.LogError("ERROR! no info for itemtype " + itemType + " found");
				return null;
		}
	}

	/// <summary>
	/// Open items are those whose unlockedBy is anything but None; GetHiddenContentItems returns
	/// the rest of the same dictionary.
	/// </summary>
	public ContentInfo[] GetOpenContentItems(Utils.ItemType itemType)
	{
		var itemList = new List<ContentInfo>();
		Dictionary<int, ContentInfo> collection = null;
		switch (itemType) {
		case ItemType.Car:
			collection = carContentInfo;
			break;
		case ItemType.Helmet:
			collection = helmetContentInfo;
			break;
		case ItemType.Level:
			collection = levelContentInfo;
			break;
		default:
			Debug.LogError("ERROR! content collection not found");
			break;
		}
		foreach(KeyValuePair<int, ContentInfo> pair in collection)
		{
			if (pair.Value.unlockedBy != UnlockedBy.None) {
				itemList.Add (pair.Value);
			}
		}
		return itemList.ToArray();
	}

	public ContentInfo[] GetHiddenContentItems(Utils.ItemType itemType)
	{
		var itemList = new List<ContentInfo>();
		Dictionary<int, ContentInfo> collection = new Dictionary<int, ContentInfo>();
		switch (itemType) {
		case ItemType.Car:
			collection = carContentInfo;
			break;
		case ItemType.Helmet:
			collection = helmetContentInfo;
			break;
		case ItemType.Level:
			collection = levelContentInfo;
			break;
		default:
			Debug.LogError("ERROR! content collection not found");
			break;
		}
		foreach(KeyValuePair<int, ContentInfo> pair in collection)
		{
			if (pair.Value.unlockedBy == UnlockedBy.None) {
				itemList.Add (pair.Value);
			}
		}
		return itemList.ToArray();
	}


	/// <summary>
	/// Counts only unlockable items, those whose unlockedBy is not None, unlike the rarity overload
	/// below, which ignores unlockedBy.
	/// </summary>
	public int GetContentItemCount(Utils.ItemType itemType){
		switch (itemType) {
			case ItemType.Car:
				return GetCarCount ();
			case ItemType.Helmet:
				return GetHelmetCount();
			case ItemType.Level:
				return GetArenaCount();
			default:
				Debug.LogError("ERROR! Couldn't get unlockable item count for item type " + itemType.ToString());
				return 0;
		}
	}

	public int GetCarCount(){
		int count = 0;
		for(int i = 0; i < carContentArray.Length; i++)
		{
			if (carContentArray [i].unlockedBy != UnlockedBy.None) {
				count++;
			}
		}
		return count;
	}

	public int GetArenaCount(){
		int count = 0;
		for(int i = 0; i < levelContentArray.Length; i++)
		{
			if (levelContentArray [i].unlockedBy != UnlockedBy.None) {
				count++;
			}
		}
		return count;
	}

	public int GetHelmetCount(){
		int count = 0;
		for(int i = 0; i < helmetContentArray.Length; i++)
		{
			if (helmetContentArray [i].unlockedBy != UnlockedBy.None) {
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// An item counts once when its rarity matches any filter, and the break stops a repeated
	/// filter from counting it twice. For example, two cars of one rarity and one of another,
	/// filtered by that first rarity given twice, count 2. An empty filter list counts nothing, and
	/// a call with only an item type binds to the parameterless overload above.
	/// </summary>
	public int GetContentItemCount(Utils.ItemType itemType, params Rarity[] filters)
	{
		ContentInfo[] containerToUse = null;
		int count = 0;
		switch (itemType) {
		case ItemType.Car:
			containerToUse = carContentArray;
			break;
		case ItemType.Helmet:
			containerToUse = helmetContentArray;
			break;
		case ItemType.Level:
			containerToUse = levelContentArray;
			break;
		default:
			Debug.LogError("ERROR! Couldn't get content item count for item type " + itemType.ToString());
			return 0;
		}
		for(int i = 0; i < containerToUse.Length; i++)
		{
			for(int j = 0; j < filters.Length; j++)
			{
				if (containerToUse [i].rarity == filters[j]) {
					count++;
					break;
				}
			}
		}
		return count;
	}

    /// <summary>
    /// GetCarCount() with no arguments binds to the unlockable-count overload, not this one; the
    /// same holds for the helmet and arena pairs.
    /// </summary>
    public int GetCarCount(params Rarity[] filters)
	{
		return GetContentItemCount (ItemType.Car, filters);
	}

	public int GetHelmetCount(params Rarity[] filters)
	{
		return GetContentItemCount (ItemType.Helmet, filters);
	}
	public int GetArenaCount(params Rarity[] filters)
	{
		return GetContentItemCount (ItemType.Level, filters);
	}

    /// <summary>
    /// Gets the car mini image without emissive channel.
    /// </summary>
    /// <returns>The car mini image.</returns>
    /// <param name="id">Identifier.</param>
	public Sprite GetCarThumb(int id)
	{
        var info = GetCarInfo (id);
        // Car sprites are named from the car's nameKey, while helmet and level sprites below are
        // named from the id.
        return AssetManager.Instance.GetSprite(info.nameKey + "_blue_built");
	}

	public Sprite GetHelmetThumb(int id)
	{
		return AssetManager.Instance.GetSprite("helmet" + id + "Blue");
	}

	public Sprite GetLevelThumb(int id)
	{
        return AssetManager.Instance.GetSprite("level" + id);
	}

	/// <summary>
	/// A missing id logs an error and returns null, so callers must handle null.
	/// </summary>
	public ContentInfo GetCarInfo (int id){
		if(carContentInfo.ContainsKey (id))
		{
			return carContentInfo [id];
		}
		Debug.LogError ("ERROR! car info with id " + id + " not found in car dictinary!");
		return null;
	}

	public ContentInfo GetArenaInfo (int id){
		if(levelContentInfo.ContainsKey (id))
		{
			return levelContentInfo [id];
		}
		Debug.LogError ("ERROR! level info with id " + id + " not found in level dictinary!");
		return null;
	}

	public ContentInfo GetHelmetInfo (int id){
		if(helmetContentInfo.ContainsKey (id))
		{
			return helmetContentInfo [id];
		}
		Debug.LogError ("ERROR! helmet info with id " + id + " not found in helmet dictinary!");
		return null;
	}

	public Sprite GetItemThumb(Utils.ItemType itemType, int id)
	{
		switch (itemType) {
		case ItemType.Car:
			return GetCarThumb (id);
		case ItemType.Helmet:
			return GetHelmetThumb (id);
		case ItemType.Level:
			return GetLevelThumb (id);
		default:
			Debug.LogError("Error! Item thumb not found for " + itemType.ToString() + " id: " + id);
			return null;
		}
	}

    public Mission GetMission(int id){
        if (missionIdDictionary.ContainsKey (id)) {
            return missionIdDictionary [id];
        }
        Debug.LogError ("ERROR! Mission not found for id: " + id);
        return null;
    }
		
	public CarBehavior GetCar(int id)
	{
		return GetPrefab("Cars/Car" + id).GetComponent<CarBehavior>();
	}

	/// <summary>
	/// A mirrored request loads a separate prefab only when the normal level's mirroringType is
	/// Manual; otherwise the normal level is returned.
	/// </summary>
	public Arena GetLevel(int id, bool mirrored = false)
	{
		GameObject level = GetPrefab("Levels/Level" + id);
		if (mirrored && level.GetComponent<Arena> ().mirroringType == Utils.LevelMirroringType.Manual) {
			level = GetPrefab ("Levels Mirrored/Level" + id + "Mirrored");
		}
		return level.GetComponent<Arena>();
	}

	public GameObject GetLevelAsset(string assetName)
	{
		return GetPrefab("Scene/" + assetName);
	}

	public GameObject GetHelmet(int id)
	{
		return GetPrefab("Helmets/Helmet" + id);
	}

	public void CacheCar(int id)
	{
		CachePrefab("Cars/Car" + id);
	}

	public void CacheHelmet(int id)
	{
		CachePrefab("Helmets/Helmet" + id);
	}

	public void CacheArena(int id)
	{
		CachePrefab ("Levels/Level" + id);
	}

	public void CacheContentItem(Utils.ItemType itemType, int id)
	{
		switch (itemType) {
		case ItemType.Car:
            CacheCar (id);
			break;
		case ItemType.Helmet:
            CacheHelmet (id);
			break;
		case ItemType.Level:
            CacheArena (id);
			break;
		default:
			Debug.LogError("ERROR! no item for item type " + itemType.ToString());
			break;
		}
	}

	/// <summary>
	/// Expired entries are evicted before the lookup. A hit then refreshes LastUsed and a miss
	/// loads from Resources, so an entry last used three minutes ago is dropped here and loaded
	/// again.
	/// </summary>
	private GameObject GetPrefab(string path)
	{
		if(_gameObjects == null)
			_gameObjects = new Dictionary<string, GameObjectStorageData>();
		
		FreeResources ();
		
		if(_gameObjects.ContainsKey(path))
		{
			UpdateUsageTime(path);
			
			return _gameObjects[path].GameObject;
		}
		
		return LoadPrefab(path);
	}

	private GameObject LoadPrefab(string path)
	{
		GameObject go = Resources.Load<GameObject>(path);
		
		// A failed load is not cached, and null goes back to the caller.
		if(go != null)
		{
            _gameObjects.Add (path, new GameObjectStorageData (go));
			UpdateUsageTime(path);
		}

		return go;
	}

	/// <summary>
	/// Unlike GetPrefab, caching neither evicts expired entries nor checks for an existing entry
	/// before loading.
	/// </summary>
	private void CachePrefab(string path){
		if(_gameObjects == null)
			_gameObjects = new Dictionary<string, GameObjectStorageData>();
	
		GameObject go = Resources.Load<GameObject>(path);
		
		if(go != null)
		{
            // The indexer replaces an entry already cached, so caching the same id twice is fine.
            _gameObjects[path] = new GameObjectStorageData (go);
			UpdateUsageTime(path);
		}
	}

	private void UpdateUsageTime(string path)
	{
		_gameObjects[path].LastUsed = DateTime.Now.Ticks;
	}
	
	/// <summary>
	/// Runs on every GetPrefab call, and eviction only removes the dictionary's reference to the
	/// prefab.
	/// </summary>
	private void FreeResources()
	{
		var itemsToRemove = new List<string>();
		
		foreach(var path in _gameObjects.Keys)
		{
			var currentItem = _gameObjects[path];
			
			var currentItemLifeTime = DateTime.Now.Ticks - currentItem.LastUsed;
			
			if(currentItemLifeTime > RESOURCE_TTL)
			{
				itemsToRemove.Add(path);
			}
		}

		// Removal waits until after the scan because changing a dictionary while enumerating its
		// keys throws.
		foreach(var path in itemsToRemove)
		{
			_gameObjects.Remove(path);
		}
	}

    /// <summary>
    /// Converts every mission template of every stadium layout, in load order, and flattens the
    /// results into missionArray.
    /// </summary>
    void LoadMissionFromResources()
    {
        MissionLayout[] missionlayouts = Resources.LoadAll<MissionLayout>("MissionLayouts/StadiumLayouts");
        ArrayList missionArrayList = new ArrayList();
        for (int i = 0; i < missionlayouts.Length; i++)
        {
            for (int j = 0; j < missionlayouts[i].Missions.Length; j++) {
                missionArrayList.Add(MissionTemplateConverter.ConvertTemplateToMission(missionlayouts[i].Missions[j]));
            }
        }
        this.missionArray = new Serializer.Mission[missionArrayList.Count];
        for (int i = 0; i < missionArrayList.Count; i++)
        {
            this.missionArray[i] = (Serializer.Mission)missionArrayList[i];
        }

    }

}
