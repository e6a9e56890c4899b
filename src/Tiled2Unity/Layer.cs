/*
 * Abstract MonoBehaviour base shared by the layer types, holding their Offset.
 */
using UnityEngine;

namespace Tiled2Unity
{
    public abstract class Layer : MonoBehaviour
    {
        public Vector2 Offset;
    }
}
