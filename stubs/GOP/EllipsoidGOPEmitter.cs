// Stand-in for the game-object-particle plugin's EllipsoidGOPEmitter, as DelayedDualEmitterStop reaches it
// by name: an emitter component whose emit switch is kept as state, like the engine's ParticleEmitter.
using UnityEngine;

public class EllipsoidGOPEmitter : MonoBehaviour
{
	public bool emit = true;
}
