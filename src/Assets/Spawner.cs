/*
 * On the server, waits two seconds after MainScene loads, then spawns the TheLady and HorseRace
 * prefabs, places players and initializes statistics. The scene-load handler is attached only
 * while this component is enabled. The synced TheLadySpawned flag stops a later MainScene load
 * from spawning the objects again.
 */
using Mirror;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class Spawner : NetworkBehaviour
{
    [SyncVar] public bool TheLadySpawned;

    [SerializeField] private GameObject theLadyPrefab;
    [SerializeField] private GameObject horseRacePrefab;

    private void OnEnable() { SceneManager.sceneLoaded += OnSceneLoaded; }

    private void OnDisable() { SceneManager.sceneLoaded -= OnSceneLoaded; }

    [Server] public void SpawnScriptObjects()
    {
        GameObject instance = Instantiate(theLadyPrefab, new Vector3(0, 0, 0), Quaternion.identity);
        NetworkServer.Spawn(instance);
        // Set right after the first spawn so that OnSceneLoaded skips any later MainScene load.
        TheLadySpawned = true;

        GameObject instance2 = Instantiate(horseRacePrefab, new Vector3(0, 0, 0), Quaternion.identity);
        NetworkServer.Spawn(instance2);
    }

    [Server]
    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (scene.name == "MainScene" && !TheLadySpawned)
        {
            // Spawning runs before PlacePlayers and InitializeStatistics inside the callback.
            System.Action callback = () => {
                SpawnScriptObjects();
                FindObjectOfType<UILobby>().PlacePlayers();
                FindObjectOfType<Statistics>().InitializeStatistics();
            };

            StartCoroutine(WaitForInitialization(callback));
        }
    }

    IEnumerator WaitForInitialization(System.Action callback)
    {
        yield return new WaitForSeconds(2f);
        callback?.Invoke();
        StopCoroutine("WaitForInitialization");
    }
}
