/*
 * Empty TmxObject subclass; it exists only as a distinct type.
 */
using System.Xml.Serialization;
using UnityEngine;

namespace Tiled2Unity
{
    public class PolylineObject : TmxObject
    {
    }
}
