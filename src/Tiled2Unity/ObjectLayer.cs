/*
 * Layer subclass that adds a Color field to the inherited Offset.
 */
using System.Xml.Serialization;
using UnityEngine;

namespace Tiled2Unity
{
    public class ObjectLayer : Layer
    {
        public Color Color;
    }
}
