/*
 * Gives each T its own counter: Vaule returns 0, 1, 2 and so on over successive reads, and Name
 * returns the type name of T.
 */
namespace UT_Core
{
    public class Token<T> where T : new()
    {
        public static long Vaule
        {
            get
            {
                return m_iValue++;
            }
        }

        public static string Name
        {
            get
            {
                return typeof(T).Name;
            }
        }

        static long m_iValue;


    }
}
