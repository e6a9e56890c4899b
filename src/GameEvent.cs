using UnityEngine;
using Retro;

[System.Serializable]
public class GameEvent
{
	public enum EventKind{Animation,Sound,Dialogue,Automation,Message,Popup}
	public EventKind kind;
	public float continueAfter;//enable a text/etc box to not block the event's timing

	public string actor;
	public Retro.Sheet animation; // The animation to play
	public bool flipped; // Play the animation flipped
	public float rotation; // Play the animation rotated
	public int startFrame; // The first frame
	public int endFrame; // The final frame
	public float fps; // frames per second for pseudo-tweening

	public enum EndCondition{Frames,Seconds,Loops}
	public EndCondition condition; // The animations' end condition type

	public enum EndBehaviour{Loop,Idle,Clear,Finish}
	public EndBehaviour behaviour; // The animation's behaviour once the end condition is met

	public AudioClip clip; // The audio clip to play.
	public bool isMusic; // Is the audio a music track - stops any current music track first
	public bool loop; // Loop the audio track
	public float volume; // Audio volume.
	public float pan; // Audio pan
	public float stopOnContinue; // Stop the audio when this event expires - can be negative for tracks

	public DialogueCharacter.Emotion emotion;
	public DialogueCharacter dialogueCharacter;//portrait and name
	public string dialogue;//dialogue text

	public bool facingRight;//actor position flipped

	public string message; //Contains EventController.handleMessage

	/// <summary>
	/// Copies every field onto e2 and returns it. Animation, clip and dialogueCharacter are shared
	/// references, not duplicates. A new field must be added here or it won't carry over.
	/// </summary>
	public GameEvent Clone(GameEvent e2)
	{
		e2.kind = kind;
		e2.continueAfter = continueAfter;

		e2.actor = actor;
		e2.animation = animation;
		e2.flipped = flipped;
		e2.rotation = rotation;
		e2.startFrame = startFrame;
		e2.endFrame = endFrame;
		e2.fps = fps;
		e2.condition = condition;
		e2.behaviour = behaviour;

		e2.clip = clip;
		e2.isMusic = isMusic;
		e2.loop = loop;
		e2.volume = volume;
		e2.pan = pan;
		e2.stopOnContinue = stopOnContinue;

		e2.emotion = emotion;
		e2.dialogueCharacter = dialogueCharacter;
		e2.dialogue = dialogue;

		e2.facingRight = facingRight;

		e2.message = message;

		return e2;
	}
}
