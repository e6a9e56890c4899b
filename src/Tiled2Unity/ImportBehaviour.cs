/*
 * Marker left by an import: while it stays in a scene, Update logs an error on every frame naming
 * the XML path and the object.
 */
using UnityEngine;

namespace Tiled2Unity
{
    public class ImportBehaviour : MonoBehaviour
    {

        public string Tiled2UnityXmlPath = string.Empty;
        public string ExporterTiled2UnityVersion = "tiled2unity.version.not.set";

        // Did import fail?
        private void Update()
        {
            Debug.LogError(string.Format("ImportBehaviour based on '{0}' left in scene after importing. Check if import was successful and remove this object from scene {1}", this.Tiled2UnityXmlPath, this.gameObject.name));
        }
    }
}
