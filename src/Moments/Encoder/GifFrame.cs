/*
 * Holds one captured frame's width, height and pixel colours.
 */
using UnityEngine;

namespace Moments.Encoder
{
	public class GifFrame
	{
		public int Width;
		public int Height;
		public Color32[] Data;
	}
}
