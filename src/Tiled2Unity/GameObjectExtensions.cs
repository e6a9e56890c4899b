/*
 * Adds GetOrAddComponent, which returns the game object's existing component of type T or adds a
 * new one when GetComponent finds none.
 */
using UnityEngine;

namespace Tiled2Unity
{
    // Extension functions for Unity game objects
    public static class GameObjectExtensions
    {
        public static T GetOrAddComponent<T>(this GameObject gameObject) where T : Component
        {
            T component = gameObject.GetComponent<T>();
            return component != null ? component : gameObject.AddComponent<T>();
        }
    }
}
