/*
 * Publishes the pools assigned in the inspector as static fields, so any script can reach a pool
 * by its kind without holding a reference.
 */
using UnityEngine;

public class GamePool : MonoBehaviour
{
	public GameObjectPool[] gameObjectPools;
	public static GameObjectPool bulletPool;
	public static GameObjectPool sparkParticlePool;
	public static GameObjectPool bulletSmokePool;
	public static GameObjectPool explosionPool;
	public static GameObjectPool hpUIPool;
	public static GameObjectPool flagUIPool;
	public static GameObjectPool treeParticlePool;
	public static GameObjectPool rocketPool;
	public static GameObjectPool rocketSmokePool;
	public static GameObjectPool sprayOfWaterPool;
	public static GameObjectPool hpChangeValueText;
	public static GameObjectPool bombingPool;

	void Awake ()
	{
		// gameObjectPools needs at least twelve entries in exactly this order. The static fields
		// stay unset until this Awake has run.
		bulletPool = gameObjectPools [0];
		sparkParticlePool = gameObjectPools [1];
		bulletSmokePool = gameObjectPools [2];
		explosionPool = gameObjectPools [3];
		hpUIPool = gameObjectPools [4];
		flagUIPool = gameObjectPools [5];
		treeParticlePool = gameObjectPools [6];
		rocketPool = gameObjectPools [7];
		rocketSmokePool = gameObjectPools [8];
		sprayOfWaterPool = gameObjectPools [9];
		hpChangeValueText = gameObjectPools [10];
		bombingPool = gameObjectPools [11];
		Debug.Log ("PoolInitialize");
	}
}
