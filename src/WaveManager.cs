/*
 * Spawns waves of enemies from waveList at random spawn points and announces each wave on the news
 * ticker. It tracks the spawned objects, drops those that have been destroyed, and starts the next
 * wave once few remain, looping back to the first wave after the last.
 */
using UnityEngine;
using System.Collections.Generic;

public enum EnemyType { MeleeEnemy, MeleeEnemySlow, RangeEnemy, Bees, SubmarineBoss, AirplaneBoss }

[System.Serializable]
public struct WaveInfo {
    public EnemyType type;
    public int amount;
}

[System.Serializable]
public struct Wave {
    public string name;
    public string[] broadcastMessages;
    public WaveInfo[] waveInfo;
}

public class WaveManager : MonoBehaviour {

    public List<Wave> waveList;
    public GameObject[] spawnPoints;

    /// <summary>
    /// This is the index of the next wave to spawn.
    /// </summary>
    private int _currentWave;
    /// <summary>
    /// The count covers the survivors carried over plus the new spawns, because the list is never
    /// cleared.
    /// </summary>
    private int _enemySpawnedCount;
    private List<GameObject> _currentActiveEnemies = new List<GameObject>();

    private void Update() {

        // A wave spawns once survivors fall to 20% of the last count or fewer. With 10 spawned,
        // the next wave comes at 2 left. On the first frame both counts are 0, so wave 0 spawns at
        // once. R forces the next wave.
        if(_currentActiveEnemies.Count <= _enemySpawnedCount * 0.2f || Input.GetKeyDown(KeyCode.R)) {
            SpawnWave(_currentWave);
            _currentWave++;
        }
        RemoveDead();

    }

    private void RemoveDead() {
        // The loop walks a copy so that removing entries does not break the iteration. Destroyed
        // Unity objects compare equal to null.
        var temp = new List<GameObject>(_currentActiveEnemies);
        foreach(var obj in temp) {
            if(obj == null) {
                _currentActiveEnemies.Remove(obj);
            }
        }
    }

    private void SpawnWave(int number) {
        // Past the end, wave 0 spawns and the caller's increment makes the next index 1. With
        // three waves, asking for wave 3 spawns wave 0.
        if(number >= waveList.Count) {
            _currentWave = 0;
            number = 0;
            Log.Bridator("No more waves left, starting from first wave");
        }

        var wave = waveList[number];
        Log.Bridator("Spawning wave: " + wave.name);
        // One broadcast message is picked at random. With no messages, the wave name is announced
        // instead.
        if(wave.broadcastMessages.Length > 0) {
            var index = Random.Range(0, wave.broadcastMessages.Length);
            NewsCast.AddItem(wave.broadcastMessages[index]);
        } else {
            NewsCast.AddItem(wave.name);
        }
        
        foreach(var info in wave.waveInfo) {
            for(var i = 0; i < info.amount; i++) {
                // Prefabs load by path under a Resources Enemies folder, and each copy goes to its
                // own random spawn point.
                GameObject obj = Instantiate(Resources.Load("Enemies/" + GetEnemyPrefabName(info.type))) as GameObject;
                MoveToRandomSpawnPoint(obj);
                _currentActiveEnemies.Add(obj);
            }
        }
        _enemySpawnedCount = _currentActiveEnemies.Count;
    }

    private void MoveToRandomSpawnPoint(GameObject obj) {
        var index = Random.Range(0, spawnPoints.Length);
        obj.transform.position = spawnPoints[index].transform.position;
    }

    private string GetEnemyPrefabName(EnemyType type) {
        // One roll per enemy picks one of four variants in equal quarters. Bosses have a single
        // prefab, and only values outside the enum reach the empty name.
        var randomChance = Random.value;

        switch(type) {
            case EnemyType.MeleeEnemy:
                if(randomChance < 0.25) {
                    return "MeleeEnemy_alien1";
                } else if(randomChance < 0.5) {
                    return "MeleeEnemy_alien2";
                } else if(randomChance < 0.75) {
                    return "MeleeEnemy_alien3";
                } else {
                    return "MeleeEnemy_alien4";
                }
            case EnemyType.MeleeEnemySlow:
                if(randomChance < 0.25) {
                    return "MeleeEnemy_tank1";
                } else if(randomChance < 0.5) {
                    return "MeleeEnemy_tank2";
                } else if(randomChance < 0.75) {
                    return "MeleeEnemy_tank3";
                } else {
                    return "MeleeEnemy_tank4";
                }
            case EnemyType.RangeEnemy:
                if(randomChance < 0.25) {
                    return "RangeEnemy_plane1";
                } else if(randomChance < 0.5) {
                    return "RangeEnemy_plane2";
                } else if(randomChance < 0.75) {
                    return "RangeEnemy_plane3";
                } else {
                    return "RangeEnemy_plane4";
                }
            case EnemyType.Bees:
                if(randomChance < 0.25) {
                    return "MeleeEnemy_bee1";
                } else if(randomChance < 0.5) {
                    return "MeleeEnemy_bee2";
                } else if(randomChance < 0.75) {
                    return "MeleeEnemy_bee3";
                } else {
                    return "MeleeEnemy_bee4";
                }
            case EnemyType.SubmarineBoss:
                return "Bosses/Submarine/SubmarineBoss";
            case EnemyType.AirplaneBoss:
                return "Bosses/Airplane/Airplane";
        }
        return string.Empty;
    }
}
