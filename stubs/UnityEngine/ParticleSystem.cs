// Stand-in for Unity's ParticleSystem (UnityEngine): keeps its settings and whether it plays; no particles.
using System;

namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		[Serializable]
		public struct MinMaxCurve
		{
			public float constantMax;
			public float curveScalar;
		}

		// A view of the system's emission settings; writing to it changes the system, as in Unity.
		public struct EmissionModule
		{
			readonly ParticleSystem system;

			internal EmissionModule(ParticleSystem system)
			{
				this.system = system;
			}

			public bool enabled
			{
				get { return system.emissionEnabled; }
				set { system.emissionEnabled = value; }
			}

			public MinMaxCurve rate
			{
				get { return system.emissionRate; }
				set { system.emissionRate = value; }
			}
		}

		public uint randomSeed;
		public Color startColor = Color.white;

		[SerializeField]
		bool emissionEnabled = true;
		[SerializeField]
		MinMaxCurve emissionRate;
		[NonSerialized]
		bool playing;

		public EmissionModule emission
		{
			get { return new EmissionModule(this); }
		}

		public bool enableEmission
		{
			get { return emissionEnabled; }
			set { emissionEnabled = value; }
		}

		public bool isPlaying
		{
			get { return playing; }
		}

		public void Play()
		{
			playing = true;
		}

		public void Stop()
		{
			playing = false;
		}
	}
}
