/*
 * Holds editor preferences for box types and properties: name lists, dictionaries keyed by name,
 * and cached zoom and grid settings.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace Retro
{
[System.Serializable]
public class TelnorixPrefs : ScriptableObject
{
	List<BoxData> boxTypes;

	public List<string> boxNames;
	public BoxDataDictionary boxDictionary;//dictionary

	public List<string> propNames;
	public BoxPropertiesDictionary propsDictionary;//dictionary

	public int cachedZoomSetting;
	public bool cachedGridSetting;

	/// <summary>
	/// A missing or null key makes the dictionary throw. The exception is logged and null is
	/// returned, so callers must handle null.
	/// </summary>
	public BoxData Get(string s)
	{
		try
		{
			return boxDictionary[s];
		}
		catch(Exception e)
		{
			Debug.Log(e);
			return null;
		}
	}

}

[System.Serializable]
public class BoxData
{
	public Color colour;
	public string boxTypeName;
	public int physicsLayer;
	public bool isRounded;
	public PhysicsMaterial2D material;

	/// <summary>
	/// Only colour is set, to opaque black. The other fields keep their defaults.
	/// </summary>
	public BoxData()
	{
		colour = new Color(0,0,0,1);
	}

	public BoxData(Color c, string n, int l, bool r)
	{
		colour = c;
		boxTypeName = n;
		physicsLayer = l;
		isRounded = r;
	}
}


}//Retro
