/*
 * Config record for the "motion" table with name and description; having no ToTable attribute,
 * FlushTable skips it.
 */
using UT_Config;

namespace UT_Data
{
    /// <summary>
    /// 动作
    /// </summary>
    [DataAttribute("motion")]
    public class DMotion : Data
    {
        [Field]
        public string name;         //名称
        [Field]
        public string description;  //描述
        public DMotion()
        {

        }
    }
}
