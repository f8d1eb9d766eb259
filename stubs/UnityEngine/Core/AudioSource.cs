// Stand-in for Unity's AudioSource (UnityEngine is not on this machine): play state over the clip's
// length in unscaled time; no sound is made.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;
		float m_Volume = 1f;
		bool m_Playing;
		float m_End;
		float m_OneShotEnd;
		int m_PlayFrame = -1;

		public float volume
		{
			get { return m_Volume; }
			set { m_Volume = Mathf.Clamp01(value); }
		}

		// True from Play until the clip has played through (always while looping), or during a one-shot.
		public bool isPlaying
		{
			get
			{
				if (!isActiveAndEnabled)
					return false;
				float now = Time.unscaledTime;
				bool main = m_Playing && (loop || now < m_End || m_PlayFrame == EngineHost.s_Frame);
				return main || now < m_OneShotEnd;
			}
		}

		public void Play()
		{
			if (clip == null || !isActiveAndEnabled)
				return;
			m_Playing = true;
			m_PlayFrame = EngineHost.s_Frame;
			m_End = Time.unscaledTime + clip.length;
		}

		public void Stop()
		{
			m_Playing = false;
		}

		public void PlayOneShot(AudioClip clip)
		{
			PlayOneShot(clip, 1f);
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip == null || !isActiveAndEnabled)
				return;
			float end = Time.unscaledTime + clip.length;
			if (end > m_OneShotEnd)
				m_OneShotEnd = end;
		}

		internal override void EngineEnable()
		{
			if (playOnAwake)
				Play();
		}

		internal override void EngineDisable()
		{
			m_Playing = false;
			m_OneShotEnd = 0f;
		}
	}
}
