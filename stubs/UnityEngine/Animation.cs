// Stand-in for the engine's Animator, AnimationClip and StateMachineBehaviour.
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

	public class Animator : Behaviour
	{
		AnimationClip current;
		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) =>
			current == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo { clip = current, weight = 1 } };
	}
}
