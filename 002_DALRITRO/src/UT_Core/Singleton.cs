/*
 * Creates one T on the first read of singleton and returns that same instance on every later read.
 */
namespace UT_Core
{
    public class Singleton<T> where T : new()
    {
        private static T m_Singleton;
        public static T singleton
        {
            get
            {
                if (m_Singleton == null)
                    m_Singleton = new T();
                return m_Singleton;
            }
        }

    }
}
