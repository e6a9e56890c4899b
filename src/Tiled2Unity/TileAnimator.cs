using UnityEngine;

namespace Tiled2Unity
{
	/// <summary>
	/// Shows the mesh only within [StartTime, StartTime + Duration) of a cycle that loops every
	/// TotalAnimationTime.
	/// </summary>
	public class TileAnimator : MonoBehaviour
	{
		public float StartTime = -1.0f;
		public float Duration = -1.0f;
		public float TotalAnimationTime = -1.0f;
		private float timer = 0.0f;
		private MeshRenderer meshRenderer;

		private void Awake()
		{
			meshRenderer = GetComponent<MeshRenderer>();
		}

		private void Start()
		{
			timer = 0.0f;
		}

		private void Update()
		{
			timer += Time.deltaTime;
			// With a total of 0.6, a timer of 0.65 wraps to 0.05; a total that isn't positive never wraps.
			while (TotalAnimationTime > 0 && timer > TotalAnimationTime)
			{
				timer -= TotalAnimationTime;
			}
			meshRenderer.enabled = (timer >= StartTime && timer < StartTime + Duration);
		}
	}
}
