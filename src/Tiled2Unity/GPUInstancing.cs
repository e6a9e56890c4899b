/*
 * Gives this object's MeshRenderer a white _Color with alpha Opacity through a
 * MaterialPropertyBlock, in Awake and again on each Inspector change; ExecuteInEditMode makes it
 * run in the editor too.
 */
using UnityEngine;

namespace Tiled2Unity
{
    [ExecuteInEditMode]
    public class GPUInstancing : MonoBehaviour
    {
        [Range(0.0f, 1.0f)]
        public float Opacity = 1.0f;

        private void Awake()
        {
            this.SetPropertyBlock();
        }

        private void OnValidate()
        {
            this.SetPropertyBlock();
        }

        private void SetPropertyBlock()
        {
            var meshRenderer = this.gameObject.GetComponent<MeshRenderer>();
            if (meshRenderer != null)
            {
                var props = new MaterialPropertyBlock();

                props.SetColor("_Color", new Color(1.0f, 1.0f, 1.0f, this.Opacity));

                meshRenderer.SetPropertyBlock(props);
            }
        }
    }
}
