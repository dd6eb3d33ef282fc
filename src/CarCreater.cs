/*
 * Finds the game camera and searches for ground points where cars can be placed. Active polls
 * every second until an object tagged GameCamera exists, then caches it and stops polling.
 * FindInstantiatePoint is a coroutine that stores its answer in instantiatePoint, so callers must
 * let it finish before reading that field.
 */
using System.Collections;
using UnityEngine;

public class CarCreater : MonoBehaviour
{
	public void Active()
	{
		InvokeRepeating("FindPlayer", 1f, 1f);
	}

	public void Reset()
	{
		CancelInvoke("InstantiateCar");
		this.isFrist = true;
	}

	private void FindPlayer()
	{
		GameObject gameCamera = GameObject.FindWithTag("GameCamera");
		if (gameCamera != null)
		{
			this.player = gameCamera.transform;
			CancelInvoke("FindPlayer");
		}
	}

	private IEnumerator FindInstantiatePoint(Transform target, int range)
	{
		Vector3 randomPosition = Vector3.zero;
		bool finish = false;
		while (!finish)
		{
			// One candidate is tried per frame; if none ever qualifies, the coroutine keeps
			// trying.
			randomPosition = MyRandom.SpheresSideRandomPoint2D(range) + target.position;
			if (!this.IsOutRange(randomPosition))
			{
				randomPosition.y = 100f;
				// A radius-10 sphere cast down from height 100 accepts only the five listed ground
				// tags; the thin ray then gives the exact ground point.
				if (Physics.SphereCast(randomPosition, 10f, Vector3.down, out this.rayHit, 110f, this.layer))
				{
					switch (this.rayHit.collider.tag)
					{
					case "Road":
					case "Lawn":
					case "Desert":
					case "Sandbeach":
					case "Mountain":
						if (Physics.Raycast(randomPosition, Vector3.down, out this.rayHit, 110f, this.layer))
						{
							randomPosition = this.rayHit.point;
							finish = true;
						}
						break;
					}
				}
			}
			yield return null;
		}
		this.instantiatePoint = randomPosition;
		yield break;
	}

	private bool IsOutRange(Vector3 position)
	{
		// Each Vector2 holds a minimum in x and a maximum in y; with the defaults, a point at x =
		// 50 is out of range.
		return position.x < this.instantiateRangeX.x || position.x > this.instantiateRangeX.y || position.z < this.instantiateRangeZ.x || position.z > this.instantiateRangeZ.y;
	}

	private Transform player;

	[SerializeField]
	private GameObject[] cars;

	private RaycastHit rayHit;

	[SerializeField]
	private LayerMask layer;

	[SerializeField]
	private Vector2 instantiateRangeX = new Vector2(100f, 2900f);

	[SerializeField]
	private Vector2 instantiateRangeZ = new Vector2(100f, 2900f);

	private Vector3 instantiatePoint;

	private bool isFrist = true;
}
