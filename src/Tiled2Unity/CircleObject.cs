/*
 * Empty TmxObject subclass; it exists only as a distinct type.
 */
using System.Xml.Serialization;

namespace Tiled2Unity
{
    public class CircleObject : TmxObject
    {
    }
}
