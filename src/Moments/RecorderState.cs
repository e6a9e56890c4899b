/*
 * Lists three recorder states: recording, paused and preprocessing.
 */
using UnityEngine;
using Retro;

namespace Moments
{
	public enum RecorderState {
		Recording,
		Paused,
		PreProcessing
	}

}
