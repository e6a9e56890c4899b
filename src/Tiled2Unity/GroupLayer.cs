/*
 * Empty Layer subclass, so it carries only the inherited Offset.
 */
using System.Xml.Serialization;

namespace Tiled2Unity
{
    public class GroupLayer : Layer
    {
    }
}
