/*
 * On each pool spawn, tilts the object by a random whole angle around Z.
 */
using UnityEngine;
using PathologicalGames;

public class RandomRotate : MonoBehaviour {
	
    void OnSpawned(SpawnPool spawnPool) {
		transform.localRotation = Quaternion.Euler(new Vector3(0, 0,Random.Range(-10, 10)));
    }
}
