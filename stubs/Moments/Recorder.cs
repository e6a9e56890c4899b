// Stand-in for the Moments GIF recorder's Recorder: it keeps the last frames the camera shows and saves them as a .gif.
using System;
using System.Buffers;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Moments.Encoder;
using Sdcb.SimdCodecs.Abstractions;
using Sdcb.SimdCodecs.Gif;
using UnityEngine;

namespace Moments
{
	/// <summary>
	/// While Recording it keeps the last BufferSize frames, FramesPerSecond of them a second; nothing is
	/// drawn, so each frame is blank. Save takes them, pre-processes them, then hands them to the GIF
	/// encoder one frame per game frame, reporting progress, and writes persistentDataPath/Moments N.gif.
	/// </summary>
	public class Recorder : MonoBehaviour
	{
		public int Width = 64;
		public int Height = 36;
		public int FramesPerSecond = 15;
		public int BufferSize = 45;

		public RecorderState State { get; private set; }
		public Action OnPreProcessingDone;
		public Action<int, float> OnFileSaveProgress;
		public Action<int, string> OnFileSaved;

		private Queue<GifFrame> m_Frames = new Queue<GifFrame>();
		private float m_NextCapture;
		private int m_SaveCount;

		public void Record()
		{
			State = RecorderState.Recording;
			m_NextCapture = Time.unscaledTime;
		}

		public void Save()
		{
			if ( State != RecorderState.Recording )
			{
				return;
			}

			State = RecorderState.PreProcessing;
			StartCoroutine( Encode( ++m_SaveCount, m_Frames.ToList() ) );
			m_Frames.Clear();
		}

		private void LateUpdate()
		{
			// The small margin keeps float sums of 1/60 s from missing a capture that falls due on a frame.
			if ( State != RecorderState.Recording || Time.unscaledTime + 1e-4f < m_NextCapture )
			{
				return;
			}

			m_NextCapture += 1f / FramesPerSecond;
			if ( m_Frames.Count == BufferSize )
			{
				m_Frames.Dequeue();
			}

			// Nothing is drawn: the camera shows a blank screen, white as the stand-in's screenshots.
			GifFrame frame = new GifFrame { Width = Width, Height = Height, Data = new Color32[Width * Height] };
			Array.Fill( frame.Data, (Color32)Color.white );
			m_Frames.Enqueue( frame );
		}

		IEnumerator Encode( int id, List<GifFrame> frames )
		{
			// The work starts on the next frame, as a worker's would, so the frame of Save shows PreProcessing.
			yield return null;

			// Pre-processing: the engine's pixels run in rows from the bottom, a GIF's from the top, as RGBA bytes.
			List<byte[]> images = frames.Select( ToRgba ).ToList();
			State = RecorderState.Paused;
			OnPreProcessingDone?.Invoke();

			ArrayBufferWriter<byte> output = new ArrayBufferWriter<byte>();
			using ( IImageEncoderSession session = GifImageEncoder.Create( output, new GifEncodeOptions { LoopCount = 0 } ) )
			{
				for ( int i = 0; i < images.Count; i++ )
				{
					yield return null;
					session.AddFrame( frames[i].Width, frames[i].Height, PixelFormat.Rgba32, default, null, TimeSpan.FromSeconds( 1.0 / FramesPerSecond ) )
						.WriteRows( images[i], frames[i].Height, 0, default );
					OnFileSaveProgress?.Invoke( id, (float)( i + 1 ) / images.Count );
				}
				session.Commit( default );
			}

			int n = 1;
			while ( File.Exists( FilePath( n ) ) )
			{
				n++;
			}
			File.WriteAllBytes( FilePath( n ), output.WrittenSpan.ToArray() );
			OnFileSaved?.Invoke( id, FilePath( n ) );
		}

		static string FilePath( int n ) => Path.Combine( Application.persistentDataPath, "Moments " + n + ".gif" );

		static byte[] ToRgba( GifFrame frame )
		{
			byte[] rgba = new byte[frame.Width * frame.Height * 4];
			for ( int y = 0; y < frame.Height; y++ )
			{
				for ( int x = 0; x < frame.Width; x++ )
				{
					Color32 c = frame.Data[( frame.Height - 1 - y ) * frame.Width + x];
					int at = ( y * frame.Width + x ) * 4;
					rgba[at] = c.r;
					rgba[at + 1] = c.g;
					rgba[at + 2] = c.b;
					rgba[at + 3] = c.a;
				}
			}
			return rgba;
		}
	}
}
