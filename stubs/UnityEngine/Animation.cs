// Stand-in for UnityEngine.Animation: legacy clips as state only, with registered methods sent at a clip's end.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Animation : Behaviour, IEnumerable
	{
		static readonly Dictionary<string, List<string>> clipEndEvents = new Dictionary<string, List<string>>();
		static readonly List<Animation> playing = new List<Animation>();
		static readonly Action tick = Tick;
		// Kept outside the fields so that an Instantiate'd copy gets its own states.
		static readonly ConditionalWeakTable<Animation, Dictionary<string, AnimationState>> statesOf = new ConditionalWeakTable<Animation, Dictionary<string, AnimationState>>();

		public AnimationClip clip { get; set; }
		public WrapMode wrapMode { get; set; } = WrapMode.Default;
		public bool playAutomatically { get; set; } = true;

		// For the start: when a clip of this name ends, methodName is sent to the Animation's object.
		public static void RegisterClipEndEvent(string clipName, string methodName)
		{
			List<string> methods;
			if (!clipEndEvents.TryGetValue(clipName, out methods))
			{
				methods = new List<string>();
				clipEndEvents[clipName] = methods;
			}
			if (!methods.Contains(methodName))
			{
				methods.Add(methodName);
			}
		}

		Dictionary<string, AnimationState> States
		{
			get { return statesOf.GetValue(this, key => new Dictionary<string, AnimationState>()); }
		}

		// The state of any name: the default clip's, an added clip's, or a placeholder clip's.
		public AnimationState this[string name]
		{
			get
			{
				AnimationState state;
				// Unlike Unity, whose indexer gives null for a name it doesn't know, this adds a
				// placeholder state.
				if (!States.TryGetValue(name, out state))
				{
					AnimationClip stateClip = clip != null && clip.name == name ? clip : new AnimationClip { name = name };
					state = AddState(stateClip, name);
				}
				return state;
			}
		}

		AnimationState AddState(AnimationClip stateClip, string name)
		{
			AnimationState state = new AnimationState { clip = stateClip, name = name, wrapMode = stateClip.wrapMode };
			States[name] = state;
			return state;
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState state in States.Values)
				{
					if (state.enabled)
					{
						return true;
					}
				}
				return false;
			}
		}

		public bool IsPlaying(string name)
		{
			AnimationState state;
			return States.TryGetValue(name, out state) && state.enabled;
		}

		public bool Play()
		{
			return clip != null && Play(clip.name);
		}

		// Stops the other clips; a clip already playing goes on from where it is.
		public bool Play(string name)
		{
			AnimationState state = this[name];
			foreach (AnimationState other in States.Values)
			{
				if (other != state)
				{
					other.enabled = false;
					other.time = 0f;
				}
			}
			if (!state.enabled)
			{
				state.enabled = true;
				state.time = 0f;
				state.endSent = false;
			}
			if (!playing.Contains(this))
			{
				playing.Add(this);
			}
			if (!Engine.FrameHooks.Contains(tick))
			{
				Engine.FrameHooks.Add(tick);
			}
			// This always returns true, even for a name with no clip, where Unity returns false.
			return true;
		}

		public void CrossFade(string name)
		{
			Play(name);
		}

		/// <summary>
		/// Unity blends into the clip over fadeLength; here fadeLength is ignored and the clip
		/// starts at once.
		/// </summary>
		public void CrossFade(string name, float fadeLength)
		{
			Play(name);
		}

		public void Stop()
		{
			foreach (AnimationState state in States.Values)
			{
				state.enabled = false;
				state.time = 0f;
			}
		}

		public void Stop(string name)
		{
			AnimationState state;
			if (States.TryGetValue(name, out state))
			{
				state.enabled = false;
				state.time = 0f;
			}
		}

		public void Rewind()
		{
			foreach (AnimationState state in States.Values)
			{
				state.time = 0f;
			}
		}

		public void Rewind(string name)
		{
			this[name].time = 0f;
		}

		/// <summary>
		/// This is empty, unlike Unity, which applies the current states to the object.
		/// </summary>
		public void Sample()
		{
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			AddState(clip, newName);
		}

		/// <summary>
		/// Unity gives null for an unknown name; this returns a placeholder clip.
		/// </summary>
		public AnimationClip GetClip(string name)
		{
			return this[name].clip;
		}

		public IEnumerator GetEnumerator()
		{
			return new List<AnimationState>(States.Values).GetEnumerator();
		}

		void OnEnable()
		{
			if (playAutomatically && clip != null)
			{
				Play();
			}
		}

		// Run after LateUpdate each frame while any Animation plays.
		static void Tick()
		{
			float dt = Time.deltaTime;
			foreach (Animation animation in playing.ToArray())
			{
				if (animation == null)
				{
					playing.Remove(animation);
					continue;
				}
				if (!animation.enabled || !animation.gameObject.activeInHierarchy)
				{
					continue;
				}
				bool any = false;
				foreach (AnimationState state in new List<AnimationState>(animation.States.Values))
				{
					if (state.enabled)
					{
						animation.Advance(state, dt);
						any |= state.enabled;
					}
				}
				if (!any)
				{
					playing.Remove(animation);
				}
			}
		}

		void Advance(AnimationState state, float dt)
		{
			state.time += dt * state.speed;
			float length = state.length;
			if (state.time < length)
			{
				return;
			}
			WrapMode mode = state.wrapMode != WrapMode.Default ? state.wrapMode : wrapMode;
			if (mode == WrapMode.Loop || mode == WrapMode.PingPong)
			{
				// Here PingPong wraps forward like Loop, while Unity plays every other pass
				// backwards.
				state.time = length > 0f ? state.time % length : 0f;
				SendEnd(state.name);
			}
			else if (mode == WrapMode.ClampForever)
			{
				state.time = length;
				if (!state.endSent)
				{
					state.endSent = true;
					SendEnd(state.name);
				}
			}
			else
			{
				state.enabled = false;
				state.time = 0f;
				SendEnd(state.name);
			}
		}

		void SendEnd(string clipName)
		{
			List<string> methods;
			if (clipEndEvents.TryGetValue(clipName, out methods))
			{
				foreach (string method in methods.ToArray())
				{
					gameObject.SendMessage(method, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}
}
