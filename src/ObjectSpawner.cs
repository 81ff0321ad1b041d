using UnityEngine;
using UnityEngine.Networking;

public class ObjectSpawner : MonoBehaviour
{
    public Spawnable itemToSpawn;
    public bool spawnAtAwake = true;

    private Transform _transform;

    private void Awake ()
    {
        _transform = transform;

        if(spawnAtAwake)
        {
            SpawnObject();
        }
    }

    public void SpawnOnce()
    {
        SpawnObject();
    }

    private void SpawnObject()
    {
        GameObject prefab = null;

        // Ufo is the default, so an enum value with no case here still loads the Ufo prefab.
        string prefabPath = "SceneObjects/" + "Ufo";
        switch (itemToSpawn)
        {
            case Spawnable.Ufo: break;
            case Spawnable.EvilUfo:
                prefabPath = "SceneObjects/" + "EvilUfo";
                break;
            case Spawnable.PumpkinSpider:
                prefabPath = "SceneObjects/" + "PumpkinSpider";
                break;
            case Spawnable.RobotBomb:
                prefabPath = "SceneObjects/" + "RobotBomb";
                break;
            case Spawnable.EvilUfoLessMovement:
                prefabPath = "SceneObjects/" + "EvilUfo_lessMovement";
                break;
            case Spawnable.UfoLift:
                prefabPath = "SceneObjects/" + "Ufo_Lift";
                break;
            case Spawnable.EvilUfoHC:
                prefabPath = "SceneObjects/" + "EvilUfo_hc";
                break;
        }

        prefab = Resources.Load<GameObject>(prefabPath);

        // If the resource path is wrong, Load returns null and nothing spawns, with no error.
        if(prefab != null)
        {
            //spawn the object as a global object
            if(!NetworkClient.active || NetworkServer.active) //if it's playing locally or it's the server of online
            {
                //spawn the object locally
                GameObject spawned = (GameObject)Instantiate(prefab, _transform.position, Quaternion.identity);
                // The spawned object is parented to the spawner, so it moves with the spawner and
                // is destroyed with it.
                spawned.transform.parent = _transform;

                //spawn the object in the network if the server is active
                if(NetworkServer.active)
                {
                    // The loaded prefab is registered under its own path, so each kind has an asset
                    // id of its own.
                    ClientScene.RegisterPrefab(prefab, NetworkHash128.Parse(prefabPath));
                    NetworkServer.Spawn(spawned);
                }
            }
        }
    }

    public enum Spawnable
    {
        Ufo = 0,
        EvilUfo = 1,
        PumpkinSpider = 2,
        RobotBomb = 3,
        EvilUfoLessMovement = 4,
        UfoLift = 5,
        EvilUfoHC = 6
    }
}
