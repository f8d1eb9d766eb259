// Stand-in for Unity's Animator (UnityEngine is not on this machine): there are no clips, so every
// state lasts one second of game time; Play switches state at the next animation update.
namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		internal string m_Name;
		internal float m_NormalizedTime;

		// Accepts the state name alone or with its layer ("Base Layer.Name").
		public bool IsName(string name)
		{
			return m_Name != null && (name == m_Name || name == "Base Layer." + m_Name);
		}

		// Whole part: loops played; fraction: progress through the current loop.
		public float normalizedTime
		{
			get { return m_NormalizedTime; }
		}

		public float length
		{
			get { return 1f; }
		}
	}

	public class Animator : Behaviour
	{
		const float StateLength = 1f;
		string m_State = string.Empty;
		float m_NormalizedTime;
		string m_PendingState;
		float m_PendingTime;

		public void Play(string stateName)
		{
			Play(stateName, -1, float.NegativeInfinity);
		}

		public void Play(string stateName, int layer)
		{
			Play(stateName, layer, float.NegativeInfinity);
		}

		// Ignored on an inactive object, as in Unity. Without a normalizedTime, playing the current
		// state again leaves it where it is.
		public void Play(string stateName, int layer, float normalizedTime)
		{
			if (!m_GameObject.activeInHierarchy)
				return;
			m_PendingState = stateName;
			m_PendingTime = normalizedTime;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo { m_Name = m_State, m_NormalizedTime = m_NormalizedTime };
		}

		// Only ends recorder playback mode, which this stand-in never enters.
		public void StopPlayback()
		{
		}

		// The animation update of one frame: a pending Play takes effect, then time advances.
		internal void Tick(float deltaTime)
		{
			if (!isActiveAndEnabled)
				return;
			if (m_PendingState != null)
			{
				bool same = m_PendingState == m_State;
				m_State = m_PendingState;
				if (!float.IsNegativeInfinity(m_PendingTime))
					m_NormalizedTime = m_PendingTime;
				else if (!same)
					m_NormalizedTime = 0f;
				m_PendingState = null;
			}
			if (m_State.Length > 0)
				m_NormalizedTime += deltaTime / StateLength;
		}

		// Unity returns a disabled Animator to its default state (keepAnimatorControllerStateOnDisable off).
		internal override void EngineDisable()
		{
			m_State = string.Empty;
			m_NormalizedTime = 0f;
			m_PendingState = null;
		}
	}
}
