/*
 * Timed actions built on UT_Core.TAction. TLerpFloat reports a value moving linearly from a start
 * value to an end value, and TTimer reports elapsed time, or remaining time when reversed. Each is
 * built by a static Create that stores the callbacks and then calls OnCreate with the time limit.
 * OnBegin works out the effective duration as the limit minus the end time, never below zero.
 * OnUpdate calls back only while active, before the base update. OnEnd runs the base first, then
 * reports the final value. Every callback may be null.
 */
using System;
using UnityEngine;

namespace UT_Action
{
    public class TLerpFloat : UT_Core.TAction
    {
        protected float             m_from;
        protected float             m_to;

        protected Action<float>     m_onBegin;
        protected Action<float>     m_onUpdate;
        protected Action<float>     m_onEnd;

        private float               m_actionTime;
	
		/// <summary>
		/// The same callback serves as both begin and update.
		/// </summary>
		public static TLerpFloat Create( float limitTime, float from, float to, Action<float> onBeginAndUpdate, Action<float> onEnd )
		{
			return Create( limitTime, from, to, onBeginAndUpdate, onBeginAndUpdate, onEnd );
		}


        public static TLerpFloat Create(float limitTime, float from, float to, Action<float> onBegin, Action<float> onUpdate, Action<float> onEnd)
        {
            TLerpFloat obj = new TLerpFloat();

            obj.m_from = from;
            obj.m_to = to;
            obj.m_onBegin = onBegin;
            obj.m_onUpdate = onUpdate;
            obj.m_onEnd = onEnd;
            obj.OnCreate( limitTime );

            return obj;
        }

        public override void OnBegin()
        {
            base.OnBegin();
            // Example: limit 2 with end time 0.5 gives 1.5.
            m_actionTime = Mathf.Max( 0f, m_limitTime - m_endTime );

            if( m_onBegin != null ) { m_onBegin( m_from ); }
        }

        public override void OnUpdate(float deltaTime)
        {
            if (m_isActive )
            {
				if (m_onUpdate != null)
				{
					// The fraction is clamped to 0..1. Example: from 10 to 20, passTime 0.75 of
					// 1.5 gives tt 0.5 and reports 15.
					float tt = Mathf.Clamp01( base.passTime / m_actionTime );
                    float dist = m_to - m_from;
                    float curFloat = (dist * tt) + m_from;

					m_onUpdate( curFloat );
				}

            }
            base.OnUpdate(deltaTime);
        }

        public override void OnEnd()
        {
            base.OnEnd();

			// The end callback always gets the exact target value, whatever the last update
			// reported.
			if (m_onEnd != null) { m_onEnd( m_to ); }
        }
    }

    public class TTimer : UT_Core.TAction
    {
        protected bool m_isReverse;
		protected Action<float>	m_onBegin;
		protected Action<float>	m_onUpdate;
		protected Action<float>	m_onEnd;

		private float			m_actionTime;
	
		public static TTimer Create (float limitTime, Action<float> onBegin, Action<float> onUpdate, Action<float> onEnd )
        {
            return Create(limitTime, false, onBegin, onUpdate, onEnd);
        }

        public static TTimer Create(float limitTime, bool isReverse, Action<float> onBegin, Action<float> onUpdate, Action<float> onEnd)
		{
			TTimer obj = new TTimer();

            obj.m_isReverse = isReverse;
			obj.m_onBegin = onBegin;
			obj.m_onUpdate = onUpdate;
			obj.m_onEnd = onEnd;
			obj.OnCreate( limitTime );

			return obj;
		}

		public override void OnBegin()
		{
			base.OnBegin();
			m_actionTime = Mathf.Max( 0f, m_limitTime - m_endTime );

			if( m_onBegin != null )
			{
				// A reversed timer begins by reporting the full duration.
				float t = !m_isReverse ? 0f : m_actionTime;
				m_onBegin( t );
			}
		}

		public override void OnUpdate(float deltaTime)
		{
			if (m_isActive )
			{
				if (m_onUpdate != null)
				{
                    // Reversed example: duration 2 and passTime 0.5 report 1.5. The value is not
                    // clamped.
                    float t = !m_isReverse ? base.passTime : (m_actionTime - base.passTime);
                    m_onUpdate(t);
				}
			}

			base.OnUpdate(deltaTime);
		}

		public override void OnEnd()
		{
			base.OnEnd();


			if (m_onEnd != null)
			{
                // A reversed timer ends by reporting 0; a forward one reports the full duration.
                float t = !m_isReverse ? m_actionTime : 0f;
                m_onEnd(t);
			}
		}
	}
}
