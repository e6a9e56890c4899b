// Stand-in for the engine's Animator, AnimationClip and StateMachineBehaviour. Animator.PlayState is the
// stand-in's own, not an engine API: a test or scene gives the animator the state to play (a clip with
// its behaviours) where the engine reads it from the animator's controller.
using System.Linq;

namespace UnityEngine
{
	public class AnimationClip : Object
	{
		public float length = 1;
		public float frameRate = 60;
	}

	public struct AnimatorClipInfo
	{
		public AnimationClip clip;
		public float weight;
	}

	public struct AnimatorStateInfo
	{
		public float normalizedTime;
		public float length;
	}

	public class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}

	/// <summary>Plays one state on layer 0: on its first update the state's behaviours get OnStateEnter, then OnStateUpdate each frame, and OnStateExit when another state takes its place.</summary>
	public class Animator : Behaviour
	{
		AnimationClip current, next;
		StateMachineBehaviour[] behaviours = new StateMachineBehaviour[0], nextBehaviours;
		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) =>
			current == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo { clip = current, weight = 1 } };
		/// <summary>The behaviours of type T of the state it plays (the engine's, of every state in its controller).</summary>
		public T[] GetBehaviours<T>() where T : StateMachineBehaviour => behaviours.OfType<T>().ToArray();

		/// <summary>Stand-in only: the state played from the next update on.</summary>
		public void PlayState(AnimationClip clip, params StateMachineBehaviour[] stateBehaviours)
		{
			next = clip;
			nextBehaviours = stateBehaviours;
		}

		/// <summary>The animation update, once a frame after Update and the coroutines.</summary>
		internal void Tick()
		{
			if (nextBehaviours == null)
			{
				foreach (StateMachineBehaviour b in behaviours) b.OnStateUpdate(this, default, 0);
				return;
			}
			foreach (StateMachineBehaviour b in behaviours) b.OnStateExit(this, default, 0);
			current = next;
			behaviours = nextBehaviours;
			nextBehaviours = null;
			foreach (StateMachineBehaviour b in behaviours) b.OnStateEnter(this, default, 0);
		}
	}
}
