// Stand-in for the Unity engine: AudioSource, AudioClip, AudioListener, AudioHighPassFilter (plain state; nothing is heard).
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		// Seconds; the host sets it when it builds a clip.
		public float length { get; set; }
	}

	public sealed class AudioSource : Behaviour
	{
		AudioClip m_Clip;
		bool m_Playing;
		float m_StartedAt;

		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool playOnAwake = true;

		// Every clip this source was asked to play (Play and PlayOneShot), in order.
		public readonly List<AudioClip> played = new List<AudioClip>();

		// A new clip stops the one playing.
		public AudioClip clip
		{
			get { return m_Clip; }
			set
			{
				if (value != m_Clip)
					m_Playing = false;
				m_Clip = value;
			}
		}

		// Audio runs on real time, not scaled time: a clip plays for its length over the pitch; a looping one until stopped.
		public bool isPlaying
		{
			get
			{
				if (!m_Playing || m_Clip == null)
					return false;
				if (loop)
					return true;
				float p = pitch != 0f ? System.Math.Abs(pitch) : 1f;
				return Time.realtimeSinceStartup - m_StartedAt < m_Clip.length / p;
			}
		}

		public float time
		{
			get
			{
				if (!isPlaying)
					return 0f;
				float t = (Time.realtimeSinceStartup - m_StartedAt) * System.Math.Abs(pitch);
				return loop && m_Clip.length > 0f ? t % m_Clip.length : t;
			}
		}

		public void Play()
		{
			if (m_Clip == null || !CanPlay())
				return;
			m_Playing = true;
			m_StartedAt = Time.realtimeSinceStartup;
			played.Add(m_Clip);
		}

		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip == null || !CanPlay())
				return;
			played.Add(clip);
		}

		public void Stop() { m_Playing = false; }

		bool CanPlay()
		{
			if (enabled && gameObject.active)
				return true;
			Debug.LogWarning("Can not play a disabled audio source");
			return false;
		}
	}

	public sealed class AudioListener : Behaviour
	{
		static float s_Volume = 1f;

		public static float volume { get { return s_Volume; } set { s_Volume = value; } }
		public static bool pause { get; set; }
	}

	public sealed class AudioHighPassFilter : Behaviour
	{
		public float cutoffFrequency = 5000f;
	}
}
