/*
 * Keeps a bounded set of cloud objects around the game camera. Awake schedules InstantiateCloud
 * every half second and CheckDistance every second. Spawning picks a random point at a fixed
 * height and drops that attempt if the point lies within intervalDistance of any tracked cloud;
 * otherwise it instantiates a random prefab and starts it at speed 2. CheckDistance destroys
 * clouds farther than destroyDistance from the camera, and the clouds list is the record both
 * sides share.
 */
using UnityEngine;
using System.Collections.Generic;

public class CloudSystem : MonoBehaviour {
	[SerializeField]
	private GameObject[]		cloudPrefabs;
	[SerializeField]
	private Transform			gameCamera;
	[SerializeField]
	private int					maxCount				=	0;
	List<Transform>				clouds					=	new List<Transform>();
	[SerializeField]
	private float				persetInstantiateDistance	=	90f;	// 開始生成的距離
	[SerializeField]
	private Vector2				instantiateDistance		=	new Vector2(90f, 300f);	// 生成的距離
	[SerializeField]
	private float				intervalDistance		=	70f;
	[SerializeField]
	private float				height					=	40f;
	[SerializeField]
	private float				destroyDistance			=	200f;	// 銷毀的距離
	[SerializeField]
	private bool				isRandomRotation		=	true;
	[SerializeField]
	public Color				cloudColor				=	new Color(1f, 1f, 1f, 1f);

	private void		Awake() {
		// InvokeRepeating finds the methods by name, so renaming InstantiateCloud or CheckDistance
		// silently stops the calls without a compile error.
		InvokeRepeating("InstantiateCloud", 0.5f, 0.5f);
		InvokeRepeating("CheckDistance", 1, 1);
	}

	public void		PersetCloud() {
		// Integer Random.Range excludes its upper bound, so this makes 1 to 3 attempts. Any
		// attempt can be dropped by the spacing check, and maxCount is not consulted here.
		int			cloudCount			=	Random.Range(1, 4);
		for (int i = 0; i < cloudCount; i++) {
			PersetInstantiateCloud();
		}
	}

	public void		PersetInstantiateCloud() {
		// Each horizontal coordinate is a float drawn from -persetInstantiateDistance to
		// persetInstantiateDistance + 1 around the camera.
		Vector3			vec3Rand				=	new Vector3(Random.Range(-1f * persetInstantiateDistance, persetInstantiateDistance + 1), height, Random.Range(-1f * persetInstantiateDistance, persetInstantiateDistance + 1)) + gameCamera.position;
		vec3Rand.y			=	height;

		for (int i = 0; i < clouds.Count; i++) {
			// 判定距離
			if ((clouds[i].position - vec3Rand).sqrMagnitude < intervalDistance * intervalDistance) {
				// 直接回傳不生成雲了
				return;
			}
		}

		vec3Rand.x			-=	30;
		vec3Rand.z			-=	30;

		GameObject			cloudObject		=	Instantiate(cloudPrefabs[Random.Range(0, cloudPrefabs.Length)], vec3Rand, Quaternion.Euler(new Vector3(0, isRandomRotation ? Random.Range(0, 360) : 0, 0))) as GameObject;

		Cloud				cloud			=	cloudObject.GetComponent<Cloud>();

		cloud.Active(2f, cloudColor);

		clouds.Add(cloudObject.transform);
	}

	/// <summary>
	/// Works like the parameterless overload, but the square is centred on instantiatePosition
	/// instead of the camera.
	/// </summary>
	public void		PersetInstantiateCloud(Vector3 instantiatePosition) {
		Vector3			vec3Rand				=	new Vector3(Random.Range(-1f * persetInstantiateDistance, persetInstantiateDistance + 1), height, Random.Range(-1f * persetInstantiateDistance, persetInstantiateDistance + 1)) + instantiatePosition;
		vec3Rand.y			=	height;

		for (int i = 0; i < clouds.Count; i++) {
			// 判定距離
			if ((clouds[i].position - vec3Rand).sqrMagnitude < intervalDistance * intervalDistance) {
				// 直接回傳不生成雲了
				return;
			}
		}

		vec3Rand.x			-=	30;
		vec3Rand.z			-=	30;

		GameObject			cloudObject		=	Instantiate(cloudPrefabs[Random.Range(0, cloudPrefabs.Length)], vec3Rand, Quaternion.Euler(new Vector3(0, isRandomRotation ? Random.Range(0, 360) : 0, 0))) as GameObject;

		Cloud				cloud			=	cloudObject.GetComponent<Cloud>();

		cloud.Active(2f, cloudColor);

		clouds.Add(cloudObject.transform);
	}

	// 時常生成雲
	public void	InstantiateCloud() {
		// 當雲的數量尚未到達最大量
		if (clouds.Count < maxCount) {
			// The offset comes from MyRandom using the inner and outer instantiateDistance values.
			// Only its x and z matter, because y is overwritten with height.
			Vector3		vec3Rand			=	MyRandom.BetweenTwoSpheresRandomPoint2D(instantiateDistance.x, instantiateDistance.y) + gameCamera.position;
			vec3Rand.y			=	height;

			// Squared distances avoid a square root: with intervalDistance 70, any cloud within a
			// squared distance of 4900 cancels this attempt.
			for (int i = 0; i < clouds.Count; i++) {
				// 判定距離
				if ((clouds[i].position - vec3Rand).sqrMagnitude < intervalDistance * intervalDistance) {
					// 直接回傳不生成雲了
					return;
				}
			}

			// The prefab is placed 30 units lower in x and z than the point that passed the
			// spacing test.
			vec3Rand.x			-=	30;
			vec3Rand.z			-=	30;

			GameObject	cloudObject		=	Instantiate(cloudPrefabs[Random.Range(0, cloudPrefabs.Length)], vec3Rand, Quaternion.Euler(new Vector3(0, isRandomRotation ? Random.Range(0, 360) : 0, 0))) as GameObject;

			Cloud		cloud			=	cloudObject.GetComponent<Cloud>();

			cloud.Active(2f, cloudColor);

			clouds.Add(cloudObject.transform);
		}
	}

	private void	CheckDistance() {
		// Walks backwards so that RemoveAt does not shift entries that are still to be checked.
		for (int i = clouds.Count - 1; i >= 0; i--) {
			float							sqrDistance		=	(clouds[i].position - gameCamera.position).sqrMagnitude;
			if (sqrDistance > destroyDistance * destroyDistance) {
				Destroy(clouds[i].gameObject);

				clouds.RemoveAt(i);
			}
		}
	}

	// 當離開房間之後在呼叫此方法
	public void	DestroyAllCloud() {
		for (int i = 0; i < clouds.Count; i++) {
			Destroy(clouds[i].gameObject);
		}

		// After the clouds are gone, the system's own GameObject is destroyed, which also ends
		// both InvokeRepeating schedules.
		Destroy(gameObject);
	}
}
