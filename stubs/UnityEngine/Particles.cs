// Stand-in for Unity's ParticleSystem (not Unity). No particles are simulated: after Play the system
// is alive for its duration (until Stop if it loops), in scaled game time.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		bool looping = true;
		float length = 5f;
		bool started;
		bool stopped = true;
		float playedAt;

		public struct MainModule
		{
			readonly ParticleSystem system;

			internal MainModule(ParticleSystem system) { this.system = system; }

			public bool loop
			{
				get { return system.looping; }
				set { system.looping = value; }
			}

			public float duration
			{
				get { return system.length; }
				set { system.length = value; }
			}
		}

		public MainModule main => new MainModule(this);

		public void Play()
		{
			started = true;
			stopped = false;
			playedAt = Time.time;
		}

		public void Stop()
		{
			stopped = true;
		}

		public bool IsAlive()
		{
			if (!started || stopped) return false;
			if (!looping && Time.time - playedAt >= length) stopped = true;
			return !stopped;
		}

		public bool isPlaying => IsAlive();

		public bool isStopped => !IsAlive();
	}

	public class ParticleSystemRenderer : Renderer
	{
	}
}
