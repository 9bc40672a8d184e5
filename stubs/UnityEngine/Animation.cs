// Stand-in for the Unity engine: Animation and AnimationState (named clip states whose time follows Time.time; plays nothing).
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public sealed class Animation : Behaviour
	{
		// What a scene would serialise: the clips under their names, the default clip, the wrap mode.
		List<AnimationClip> m_Clips = new List<AnimationClip>();
		List<string> m_ClipNames = new List<string>();
		AnimationClip m_Clip;
		WrapMode m_WrapMode;

		// Playing states live beside the component, so a clone made by Instantiate starts with fresh ones.
		static readonly ConditionalWeakTable<Animation, List<AnimationState>> s_States = new ConditionalWeakTable<Animation, List<AnimationState>>();

		List<AnimationState> states
		{
			get
			{
				List<AnimationState> list;
				if (!s_States.TryGetValue(this, out list))
				{
					list = new List<AnimationState>();
					for (int i = 0; i < m_Clips.Count; i++)
						list.Add(NewState(m_Clips[i], m_ClipNames[i]));
					s_States.Add(this, list);
				}
				return list;
			}
		}

		AnimationState NewState(AnimationClip clip, string name)
		{
			return new AnimationState(this, clip, name, clip.wrapMode != WrapMode.Default ? clip.wrapMode : m_WrapMode);
		}

		// The default clip, played by Play().
		public AnimationClip clip
		{
			get { return m_Clip; }
			set
			{
				m_Clip = value;
				if (value != null && !m_Clips.Contains(value))
					AddClip(value, value.name);
			}
		}

		// Sets the wrap mode of every state, as Unity does.
		public WrapMode wrapMode
		{
			get { return m_WrapMode; }
			set
			{
				m_WrapMode = value;
				foreach (AnimationState s in states)
					s.wrapMode = value;
			}
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			RemoveClip(newName);
			m_Clips.Add(clip);
			m_ClipNames.Add(newName);
			states.Add(NewState(clip, newName));
			if (m_Clip == null)
				m_Clip = clip;
		}

		// A new clip of the frames firstFrame..lastFrame of clip.
		public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame)
		{
			float rate = clip.frameRate > 0f ? clip.frameRate : 30f;
			AnimationClip part = new AnimationClip();
			part.name = newName;
			part.frameRate = rate;
			part.wrapMode = clip.wrapMode;
			part.length = (lastFrame - firstFrame) / rate;
			AddClip(part, newName);
		}

		public void RemoveClip(string clipName)
		{
			int i = m_ClipNames.IndexOf(clipName);
			if (i < 0)
				return;
			m_Clips.RemoveAt(i);
			m_ClipNames.RemoveAt(i);
			states.RemoveAll(s => s.name == clipName || s.parent != null && s.parent.name == clipName);
		}

		public AnimationState this[string name]
		{
			get
			{
				foreach (AnimationState s in states)
					if (s.name == name)
						return s;
				return null;
			}
		}

		public bool isPlaying
		{
			get
			{
				Advance();
				foreach (AnimationState s in states)
					if (s.playing)
						return true;
				return false;
			}
		}

		public bool IsPlaying(string name)
		{
			Advance();
			foreach (AnimationState s in states)
				if (s.playing && (s.name == name || s.parent != null && s.parent.name == name))
					return true;
			return false;
		}

		public bool Play()
		{
			AnimationState s = DefaultState();
			return s != null && Play(s.name);
		}

		// Starts the clip at once and stops the others of its layer; a clip already playing goes on.
		public bool Play(string animation)
		{
			Advance();
			AnimationState s = Find(animation);
			if (s == null)
				return false;
			foreach (AnimationState other in states.ToArray())
				if (other != s && other.layer == s.layer)
					other.Stop();
			s.Begin(Time.time);
			return true;
		}

		public void CrossFade(string animation) { CrossFade(animation, 0.3f); }

		// Starts the clip and lets the others of its layer play on for fadeLength, then stop.
		public void CrossFade(string animation, float fadeLength)
		{
			Advance();
			AnimationState s = Find(animation);
			if (s == null)
				return;
			float now = Time.time;
			foreach (AnimationState other in states.ToArray())
			{
				if (other == s || other.layer != s.layer)
					continue;
				if (other.pending || fadeLength <= 0f)
					other.Stop();
				else if (other.playing)
					other.FadeOutBy(now + fadeLength);
			}
			s.Begin(now);
		}

		public AnimationState CrossFadeQueued(string animation) { return CrossFadeQueued(animation, 0.3f, QueueMode.CompleteOthers); }

		public AnimationState CrossFadeQueued(string animation, float fadeLength) { return CrossFadeQueued(animation, fadeLength, QueueMode.CompleteOthers); }

		// A copy of the clip's state that starts when the other clips of its layer have ended (CompleteOthers) or now (PlayNow).
		public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue)
		{
			Advance();
			AnimationState s = Find(animation);
			if (s == null)
				return null;
			AnimationState copy = s.QueuedCopy(Time.time);
			states.Add(copy);
			if (queue == QueueMode.PlayNow)
				copy.Begin(Time.time);
			Advance();
			return copy;
		}

		public void Stop()
		{
			foreach (AnimationState s in states.ToArray())
				s.Stop();
		}

		public void Stop(string name)
		{
			foreach (AnimationState s in states.ToArray())
				if (s.name == name || s.parent != null && s.parent.name == name)
					s.Stop();
		}

		internal void Remove(AnimationState s) { states.Remove(s); }

		AnimationState DefaultState()
		{
			if (m_Clip == null)
				return null;
			foreach (AnimationState s in states)
				if (s.clip == m_Clip && s.parent == null)
					return s;
			return null;
		}

		AnimationState Find(string name)
		{
			AnimationState s = this[name];
			if (s == null)
				Debug.LogWarning("The animation state " + name + " could not be played because it couldn't be found!\n"
					+ "Please attach an animation clip with the name '" + name + "' or call this function only for existing animations.");
			return s;
		}

		// Brings the states up to Time.time: starts queued copies whose turn has come (at the moment it came),
		// then stops the clips that have run to their end.
		internal void Advance()
		{
			float now = Time.time;
			bool started = true;
			while (started)
			{
				started = false;
				List<AnimationState> list = states;
				for (int i = 0; i < list.Count && !started; i++)
				{
					AnimationState p = list[i];
					if (!p.pending || FirstPendingBefore(p, i))
						continue;
					float start = p.queuedAt;
					bool wait = false;
					foreach (AnimationState other in list)
					{
						if (other == p || !other.playing || other.layer != p.layer)
							continue;
						float end = other.EndTime();
						if (float.IsPositiveInfinity(end)) { wait = true; break; }
						if (end > start) start = end;
					}
					if (wait || start > now)
						continue;
					foreach (AnimationState other in list.ToArray())
						if (other != p && other.playing && other.layer == p.layer)
							other.Stop();
					p.Begin(start);
					started = true;
				}
			}
			foreach (AnimationState s in states.ToArray())
				if (s.playing && s.EndTime() <= now)
					s.Stop();
		}

		bool FirstPendingBefore(AnimationState p, int index)
		{
			List<AnimationState> list = states;
			for (int i = 0; i < index; i++)
				if (list[i].pending && list[i].layer == p.layer)
					return true;
			return false;
		}
	}

	public sealed class AnimationState : TrackedReference
	{
		readonly Animation m_Animation;
		readonly AnimationClip m_Clip;
		string m_Name;
		bool m_Enabled;
		float m_Time;       // time at m_At
		float m_At;         // Time.time when m_Time was taken
		float m_Speed = 1f;
		float m_StopAt = float.PositiveInfinity;   // end of a fade-out
		readonly List<Transform> m_Mixing = new List<Transform>();

		internal AnimationState parent;   // the state a queued copy was made from
		internal bool pending;            // a queued copy waiting for its turn
		internal float queuedAt;

		internal AnimationState(Animation animation, AnimationClip clip, string name, WrapMode wrapMode)
		{
			m_Animation = animation;
			m_Clip = clip;
			m_Name = name;
			this.wrapMode = wrapMode;
		}

		public string name { get { return m_Name; } set { m_Name = value; } }
		public AnimationClip clip { get { return m_Clip; } }
		public float length { get { return m_Clip != null ? m_Clip.length : 0f; } }
		public WrapMode wrapMode { get; set; }
		public int layer { get; set; }
		public float weight { get; set; }

		public bool enabled
		{
			get { m_Animation.Advance(); return m_Enabled; }
			set
			{
				if (value == m_Enabled)
					return;
				m_Time = time;
				m_At = Time.time;
				m_Enabled = value;
			}
		}

		// Seconds since the clip started, times speed. Like Unity it is not wrapped: a looping clip's time keeps growing.
		public float time
		{
			get
			{
				m_Animation.Advance();
				return playing ? m_Time + (Time.time - m_At) * m_Speed : m_Time;
			}
			set { m_Time = value; m_At = Time.time; }
		}

		public float normalizedTime
		{
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
		}

		public float speed
		{
			get { return m_Speed; }
			set { m_Time = time; m_At = Time.time; m_Speed = value; }
		}

		public void AddMixingTransform(Transform mix) { m_Mixing.Add(mix); }

		internal bool playing { get { return m_Enabled && !pending; } }

		// Loop, PingPong and ClampForever never end on their own; Once and Clamp end at the clip's end (or start, played backwards).
		internal float EndTime()
		{
			WrapMode w = wrapMode;
			if (w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever || m_Speed == 0f)
				return m_StopAt;
			float end = m_Speed > 0f ? m_At + (length - m_Time) / m_Speed : m_At + m_Time / -m_Speed;
			return end < m_StopAt ? end : m_StopAt;
		}

		internal void Begin(float at)
		{
			pending = false;
			m_StopAt = float.PositiveInfinity;
			weight = 1f;
			if (m_Enabled)
				return;
			m_Enabled = true;
			m_Time = 0f;
			m_At = at;
		}

		internal void FadeOutBy(float at)
		{
			if (at < m_StopAt)
				m_StopAt = at;
		}

		// Stopping rewinds; a queued copy goes away.
		internal void Stop()
		{
			m_Enabled = false;
			pending = false;
			m_Time = 0f;
			m_StopAt = float.PositiveInfinity;
			weight = 0f;
			if (parent != null)
				m_Animation.Remove(this);
		}

		internal AnimationState QueuedCopy(float now)
		{
			AnimationState copy = new AnimationState(m_Animation, m_Clip, m_Name + " - Queued Clone", wrapMode);
			copy.parent = this;
			copy.pending = true;
			copy.queuedAt = now;
			copy.layer = layer;
			copy.m_Speed = m_Speed;
			copy.m_Mixing.AddRange(m_Mixing);
			return copy;
		}
	}
}
