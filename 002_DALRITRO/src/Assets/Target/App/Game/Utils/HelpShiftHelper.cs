using Assets.Target.Common.Tools;
using Helpshift;

namespace Assets.Target.App.Game.Utils
{
    /// <summary>
    /// The game's door to the Helpshift support SDK: installed once the user is known, then the
    /// lobby opens its FAQ and its conversation, tagged with the screen they come from. Nothing
    /// happens while DebugToggles.HelpShiftEnabled is off.
    /// </summary>
    public class HelpShiftHelper
    {
        private static HelpShiftHelper sInstance;

        public static HelpShiftHelper Instance
        {
            get
            {
                if (sInstance == null)
                    sInstance = new HelpShiftHelper();
                return sInstance;
            }
        }

        public void Init(string apiKey, string domainName, string appId, string userToken)
        {
            if (!DebugToggles.HelpShiftEnabled)
                return;
            HelpshiftSdk.GetInstance().Install(apiKey, domainName, appId);
            HelpshiftSdk.GetInstance().Login(userToken);
        }

        public void ShowFAQWithTag(string tag)
        {
            if (DebugToggles.HelpShiftEnabled)
                HelpshiftSdk.GetInstance().ShowFAQs(new string[] { tag });
        }

        public void ShowConversationWithTag(string tag)
        {
            if (DebugToggles.HelpShiftEnabled)
                HelpshiftSdk.GetInstance().ShowConversation(new string[] { tag });
        }
    }
}
