/*
 * Enumerates five value kinds: bool, string, int, float and Vector2.
 */
using UnityEngine;

namespace Retro
{
	public enum PDataType
	{
		Bool,
		String,
		Int,
		Float,
		Vector2
	}

}
