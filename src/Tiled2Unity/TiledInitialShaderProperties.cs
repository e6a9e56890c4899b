/*
 * Once, in Awake, sets the renderer material's _Color to white with alpha InitialOpacity, skipping
 * an opacity of exactly 1 and materials without _Color.
 */
using UnityEngine;

namespace Tiled2Unity
{
    public class TiledInitialShaderProperties : MonoBehaviour
    {
        [Range(0.0f, 1.0f)]
        public float InitialOpacity = 1.0f;

        private void Awake()
        {
            var meshRenderer = this.gameObject.GetComponent<MeshRenderer>();

            // Only support setting an initial color
            if (this.InitialOpacity != 1.0f && meshRenderer.material.HasProperty("_Color"))
            {
                // Using material rather than sharedMaterial gives this renderer its own copy of
                // the material.
                meshRenderer.material.SetColor("_Color", new Color(1.0f, 1.0f, 1.0f, this.InitialOpacity));
            }
        }
    }
}
