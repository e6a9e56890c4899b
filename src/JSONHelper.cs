/*
 * Lets JsonUtility read and write top-level arrays by wrapping them in an object whose one Items
 * field holds the array; FromJson input must already have that {"Items": [...]} shape.
 */
using UnityEngine;

public static class JSONHelper
{

    public static T[] FromJson<T>(string json)
    {
        Wrapper<T> wrapper = JsonUtility.FromJson<Wrapper<T>>(json);
        return wrapper.Items;
    }

    public static string ToJson<T>(T[] array)
    {
        Wrapper<T> wrapper = new Wrapper<T>();
        wrapper.Items = array;
        return JsonUtility.ToJson(wrapper);
    }

    [System.Serializable]
    private class Wrapper<T>
    {
        public T[] Items;
    }
}
