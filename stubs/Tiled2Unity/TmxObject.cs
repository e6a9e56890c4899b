// Stand-in for the map importer's TmxObject, the base of the map's object components; no member of it is used.
using UnityEngine;

namespace Tiled2Unity
{
	public class TmxObject : MonoBehaviour
	{
	}
}
