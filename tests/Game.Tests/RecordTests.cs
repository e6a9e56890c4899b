using System.Collections.Generic;
using System.IO;
using System.Linq;
using Sdcb.SimdCodecs.Gif;
using UnityEngine;
using Xunit;

/// <summary>
/// The GIF recorder on the gameplay camera, and its cube sample in "10_Developer".
/// </summary>
public class RecordTests
{
	[Fact]
	public void EqualsSavesTheBufferedFramesAsAGifAndRecordsAgain()
	{
		StartTests.Level(Scenes.FirstLevel, 240);
		Assert.Contains("Recorder State : Recording", GUI.Labels);
		Assert.DoesNotContain(GUI.Labels, l => l.StartsWith("Last File Saved"));

		StartTests.Press(KeyCode.Equals, 1);
		Assert.Contains("Recorder State : Paused", GUI.Labels);
		Player.Frames(19);
		Assert.Contains("Progress Report : 42.22%", GUI.Labels);

		Player.Frames(26);
		string first = Path.Combine(Application.persistentDataPath, "Moments 1.gif");
		Assert.Contains("Recorder State : Recording", GUI.Labels);
		Assert.Contains("Last File Saved : " + first, GUI.Labels);
		byte[] gif = File.ReadAllBytes(first);
		GifInfo info = GifDecoder.ReadInfo(gif);
		Assert.Equal(45, info.FrameCount);
		Assert.Equal((64, 36), (info.Width, info.Height));
		Assert.All(GifDecoder.Decode(gif).Rgba, b => Assert.Equal(255, b));

		// Recording starts again with an empty buffer: 40 frames at 60 a second hold 11 captures at 15 a second.
		Player.Frames(40);
		StartTests.Press(KeyCode.Equals, 1);
		Player.Frames(12);
		string second = Path.Combine(Application.persistentDataPath, "Moments 2.gif");
		Assert.Contains("Last File Saved : " + second, GUI.Labels);
		Assert.Equal(11, GifDecoder.ReadInfo(File.ReadAllBytes(second)).FrameCount);
	}

	[Fact]
	public void CubesSpawnEveryIntervalAndDieInTheKillersBox()
	{
		StartTests.Level(Scenes.DeveloperLevel, 1);
		Vector3 spawner = GameObject.Find("Cube Spawner").transform.position;
		List<(Rigidbody cube, int spawned)> cubes = new List<(Rigidbody, int)>();
		Dictionary<int, float> lastY = new Dictionary<int, float>();
		for (int frame = 1; frame <= 180; frame++)
		{
			Player.Frame();
			foreach (Rigidbody cube in Object.FindObjectsOfType<Rigidbody>())
			{
				if (!cubes.Any(c => ReferenceEquals(c.cube, cube)))
				{
					cubes.Add((cube, frame));
					Assert.Equal(spawner, cube.transform.position);
				}
				// A cube's box (size 1) never shows inside the killer's (top at 0.5): it goes the frame it enters.
				Assert.True(cube.transform.position.y >= 1, "cube seen inside the killer's box");
				lastY[cube.GetInstanceID()] = cube.transform.position.y;
			}
		}

		// Interval 0.5 at 1/60 s a frame: thirty frames of float sums just pass it.
		Assert.Equal(new[] { 30, 60, 90, 120, 150, 180 }, cubes.Select(c => c.spawned));
		List<Rigidbody> gone = cubes.Select(c => c.cube).Where(c => c == null).ToList();
		Assert.Equal(4, gone.Count);
		Assert.All(gone, c => Assert.InRange(lastY[c.GetInstanceID()], 1f, 1.3f));
	}
}
