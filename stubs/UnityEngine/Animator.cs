// Stand-in for the Unity engine: Animator. It holds a state name (the default state, then the last
// trigger set) and the clips that the host gives it; a clip's events call the object's scripts.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AnimationEvent
    {
        public float time;
        public string functionName;
        public int intParameter;
    }

    public struct AnimatorStateInfo
    {
        internal string m_sName;

        public bool IsName(string sName)
        {
            return m_sName == sName;
        }
    }

    public class Animator : Behaviour
    {
        private class Clip
        {
            public bool m_bLoop;
            public AnimationEvent[] m_Events;
        }

        private Dictionary<string, Clip> m_Clips = new Dictionary<string, Clip>();
        private Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        private string m_sState;
        private float m_dStateTime;

        // The first clip given names the default state. A looping clip lasts until its last event.
        public void AddClip(string sState, bool bLoop, params AnimationEvent[] events)
        {
            Clip clip = new Clip();
            clip.m_bLoop = bLoop;
            clip.m_Events = events.OrderBy(e => e.time).ToArray();
            m_Clips[sState] = clip;
            if (m_sState == null)
            {
                m_sState = sState;
            }
        }

        public string state
        {
            get { return m_sState; }
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int nLayer)
        {
            AnimatorStateInfo info = new AnimatorStateInfo();
            info.m_sName = m_sState;
            return info;
        }

        // Enters the state of that name, dropping the events still pending from the one before.
        public void SetTrigger(string sName)
        {
            m_sState = sName;
            m_dStateTime = 0.0f;
        }

        public void SetFloat(string sName, float dValue)
        {
            m_Floats[sName] = dValue;
        }

        internal override Component CopyForInstantiate()
        {
            Animator copy = (Animator)base.CopyForInstantiate();
            copy.m_Floats = new Dictionary<string, float>(m_Floats);
            return copy;
        }

        internal void Advance(float dSeconds)
        {
            if (m_sState == null || !m_Clips.TryGetValue(m_sState, out Clip clip) || clip.m_Events.Length == 0)
            {
                return;
            }
            string sState = m_sState;
            float dFrom = m_dStateTime;
            m_dStateTime += dSeconds;
            float dLength = clip.m_Events.Last().time;
            while (true)
            {
                foreach (AnimationEvent animationEvent in clip.m_Events.Where(e => e.time > dFrom && e.time <= m_dStateTime))
                {
                    foreach (MonoBehaviour script in gameObject.m_Components.OfType<MonoBehaviour>().ToList())
                    {
                        Engine.Send(script, animationEvent.functionName, animationEvent.intParameter);
                    }
                    if (m_sState != sState || m_dStateTime == 0.0f)
                    {
                        return;
                    }
                }
                if (!clip.m_bLoop || m_dStateTime < dLength)
                {
                    return;
                }
                m_dStateTime -= dLength;
                dFrom = 0.0f;
            }
        }
    }
}
