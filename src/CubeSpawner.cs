/*
 * Spawns CubePrefab at this object's position with a uniformly random rotation about every
 * Interval seconds, using a coroutine started in Start.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("")]
public class CubeSpawner : MonoBehaviour
{
	public Transform CubePrefab;
	public float Interval = 0.5f;

	private void Start()
	{
		// Without a prefab no coroutine starts, so nothing ever spawns.
		if ( CubePrefab == null )
		{
			return;
		}

		StartCoroutine( SpawnCube() );
	}

	IEnumerator SpawnCube()
	{
		float timer = 0f;

		while ( true )
		{
			timer += Time.deltaTime;

			if ( timer > Interval )
			{
				timer = 0;
				Instantiate( CubePrefab, transform.position, Random.rotationUniform );
			}

			yield return null;
		}
	}
}
