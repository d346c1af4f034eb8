// Stand-in for the Unity engine's legacy particles (ParticleEmitter, ParticleRenderer): state only, draws nothing.
// Particles made by Emit live for a random energy between minEnergy and maxEnergy seconds on the virtual clock.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class ParticleEmitter : Component
	{
		public bool enabled = true;
		public bool emit = true;
		public float minSize = 0.1f;
		public float maxSize = 0.1f;
		public float minEnergy = 3f;
		public float maxEnergy = 3f;
		public float minEmission = 50f;
		public float maxEmission = 50f;
		public float emitterVelocityScale = 0.05f;
		public Vector3 worldVelocity;
		public Vector3 localVelocity;
		public Vector3 rndVelocity;
		public bool useWorldSpace = true;
		readonly List<float> deaths = new List<float>();	// when each emitted particle dies

		public int particleCount
		{
			get
			{
				deaths.RemoveAll(t => t <= Time.time);
				return deaths.Count;
			}
		}

		public void Emit() { Emit(Mathf.RoundToInt(Random.Range(minEmission, maxEmission))); }

		public void Emit(int count)
		{
			for (int i = 0; i < count; i++) deaths.Add(Time.time + Random.Range(minEnergy, maxEnergy));
		}

	}

	public class ParticleRenderer : Renderer
	{
		public float lengthScale = 2f;
		public float velocityScale;
		public float maxParticleSize = 0.25f;
	}
}
