/*
 * Destroys the game object of any collider reported entering this object's 3D trigger.
 */
using UnityEngine;

[AddComponentMenu("")]
public class CubeKiller : MonoBehaviour
{
	private void OnTriggerEnter( Collider other )
	{
		Destroy( other.gameObject );
	}
}
