/*
 * Defines the data behind a sprite sheet asset: the sprites used at run time, extra per-frame
 * properties, and groups of hitbox layers. A Group names a box type and holds Layers, and each
 * Layer holds one Hitbox per frame. A Hitbox can carry typed BoxProperty entries.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Retro
{
[System.Serializable]
public class Sheet : ScriptableObject
{
	public List<Sprite> spriteList;//this is the source of sprites at run time
	public List<Properties> propertiesList;//extra data, generally per-frame
	public List<Group> groups;
	/// <summary>
	/// Starts at "1.0", is read through GetVersion and is written in code only by SetVersion.
	/// </summary>
	[SerializeField] private string version = "1.0";
	public Sheet()
	{

	}

	public string GetVersion()
	{
		return version;
	}

	/// <summary>
	/// Only a caller whose runtime type is named TelnorixEditor can change the version, and any
	/// other caller is ignored. A null caller throws.
	/// </summary>
	public void SetVersion(object o, string v)
	{
		if(o.GetType().Name.Equals("TelnorixEditor"))
		{
			version = v;
		}
	}

}

[System.Serializable]
public class Group
{
	public enum CollisionType{Collider,Trigger,NoCollide}

	public int boxType;//legacy for converting if needed
	public string myBoxType;
	public List<Layer> layers;
	public CollisionType collisionType;
	public bool expanded;
	public bool visible;

	/// <summary>
	/// New groups start expanded, visible and as triggers, with an empty layer list.
	/// </summary>
	public Group(string s)
	{
		myBoxType = s;
		expanded = true;
		visible = true;
		collisionType = CollisionType.Trigger;
		layers = new List<Layer>();
	}

}

[System.Serializable]
public class Layer
{
	public List<Hitbox> hitboxes;//Hitboxes as frames

	/// <summary>
	/// Creates count default hitboxes, one per frame. A count of zero or less leaves the list
	/// empty.
	/// </summary>
	public Layer (int count)
	{
		hitboxes = new List<Hitbox>();
		for(int i = 0;i<count;i++)
		{
			hitboxes.Add(new Hitbox());
		}
	}

}

[System.Serializable]
public class Hitbox
{
	public enum FrameType{Keyframe,CopyFrame,Empty}

	public float value;
	public Rect box;
	public FrameType type;
	public List<BoxProperty> properties;

	/// <summary>
	/// Default frames are CopyFrame with a zero-size rect and no properties.
	/// </summary>
	public Hitbox ()
	{
		type = FrameType.CopyFrame;
		box = new Rect(0,0,0,0);
		properties = new List<BoxProperty>();
	}

	public Hitbox (FrameType f)
	{
		type = f;
		box = new Rect(0,0,0,0);
		properties = new List<BoxProperty>();
	}

	public Hitbox (FrameType f, Rect box_)
	{
		type = f;
		box = box_;
		properties = new List<BoxProperty>();
	}

}

[System.Serializable]
public class BoxProperty
{
	public string name;
	public Retro.PDataType dataType;
	public int intVal;
	public float floatVal;
	public bool boolVal;
	public string stringVal;
	public Vector2 vectorVal;

	/// <summary>
	/// Every value field is reset to zero or empty whatever dataType is.
	/// </summary>
	public BoxProperty (string name_, Retro.PDataType dataType_)
	{
		name = name_;
		dataType = dataType_;

		intVal = 0;
		floatVal = 0.0f;
		boolVal = false;
		stringVal = string.Empty;
		vectorVal = new Vector2();
	}

}

[System.Serializable]
public class Properties
{
	public Vector3 force;
	public bool x,y;
	public bool setAbsolute;
	public string message;

	public Properties(Vector3 _force,bool _x, bool _y, bool _setAbsolute)
	{
		force = _force;
		x = _x;
		y = _y;
		setAbsolute = _setAbsolute;
	}
}

}
