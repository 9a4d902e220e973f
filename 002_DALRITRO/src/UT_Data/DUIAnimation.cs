using UT_Config;

namespace UT_Data
{
    /// <summary>
    /// Length of a UI animation clip, by animator controller and clip name.
    /// </summary>
    [DataAttribute("uianimation")]
    public class DUIAnimation : Data
    {
        [Field]
        public string controller;
        [Field]
        public string clip;
        [Field]
        public float duration;  // seconds
        public DUIAnimation()
        {
        }

        /// <summary>
        /// 0 when the clip is not in the table.
        /// </summary>
        public static float GetDuration(string controller, string clip)
        {
            DUIAnimation animation = Data.GetData<DUIAnimation>(data =>
            {
                DUIAnimation value = data as DUIAnimation;
                return value.controller == controller && value.clip == clip;
            });
            if (animation == null)
            {
                UT_Utility.TDebug.LogError("动画时长未配置: {0}/{1}", controller, clip);
                return 0f;
            }
            return animation.duration;
        }
    }
}
