using System.Collections.Generic;
using UnityEngine;

namespace Retro
{
	/// <summary>
	/// Simple component to include extra box collider information.
	/// </summary>
	public class ColliderInfo : MonoBehaviour
	{
		//====================================================================
		//PRIVATE
		//====================================================================

		private Sheet sheet;
		private int group;
		private int layer;
		private int frame;
		private List<BoxProperty> properties;

		//====================================================================
		//PUBLIC
		//====================================================================

		public BoxCollider2D col;

		/// <summary>
		/// Components are made by Unity, so this constructor does nothing and Setup fills the
		/// fields.
		/// </summary>
		public ColliderInfo()
		{
		}
		public void Setup(Sheet s, int g, int l, int f, List<BoxProperty> props, BoxCollider2D c)
		{
			sheet = s;
			group = g;
			layer = l;
			frame = f;
			properties = props;
			col = c;
		}

		/// <summary>
		/// Sets the frame.
		/// </summary>
		/// <param name="f">F.</param>
		public void SetFrame(int f)
		{
			frame = f;
		}

		/// <summary>
		/// Sets the frame.
		/// </summary>
		/// <param name="f">F.</param>
		/// <param name="props">Properties.</param>
		public void SetFrame(int f, List<BoxProperty> props)
		{
			frame = f;
			properties = props;
		}

		/// <summary>
		/// Gets the properties.
		/// </summary>
		/// <returns>The properties.</returns>
		public List<BoxProperty> GetProperties()
		{
			return properties;
		}

		/// <summary>
		/// Gets the type of the box.
		/// </summary>
		/// <returns>The box type.</returns>
		public string GetBoxType()
		{
			// Indexes sheet.groups by the stored group; Setup must have run with a valid group.
			return sheet.groups[group].myBoxType;
		}

		public Sheet GetSheet()
		{
			return sheet;
		}

		public int GetGroup()
		{
			return group;
		}

		public int GetLayer()
		{
			return layer;
		}

		public int GetFrame()
		{
			return frame;
		}

		//====================================================================
		//EVENTS
		//====================================================================

		private void Start()
		{

		}

		private void Update()
		{

		}

	}
}
