using UnityEngine;

namespace Tiled2Unity
{
    // Extends TmxObject with Unity specific data that is set during import of Tmx data
    public class TileObject : TmxObject
    {
        // Raw Tmx object values
        [Header("Tmx Tile Object Properties (Raw Data)")]
        public bool TmxFlippingHorizontal;
        /// <summary>
        /// Both flags are kept as read from the Tmx object.
        /// </summary>
        public bool TmxFlippingVertical;

        // Tmx data transformed for Unity
        [Header("Tile Object Properties")]
        [Tooltip("Imported Tile Width (after scaling and transforms applied)")]
        public float TileWidth;
        /// <summary>
        /// Nothing in this class recomputes these sizes after they are set.
        /// </summary>
        [Tooltip("Imported Tile Height (after scaling and transforms applied)")]
        public float TileHeight;
    }
}
