// Stands in for the Helpshift customer-support SDK: it keeps the install keys and the signed-in
// user, and records the FAQ and conversation screens it is asked to open (no screen is shown).
using System.Collections.Generic;

namespace Helpshift
{
    public class HelpshiftSdk
    {
        static HelpshiftSdk s_instance;
        readonly List<string> m_opened = new List<string>();

        public static HelpshiftSdk GetInstance()
        {
            if (s_instance == null) s_instance = new HelpshiftSdk();
            return s_instance;
        }

        public bool IsInstalled { get; private set; }
        public string ApiKey { get; private set; }
        public string DomainName { get; private set; }
        public string AppId { get; private set; }
        public string UserIdentifier { get; private set; }
        // "faq:<tag>" or "conversation:<tag>", one entry a screen opened.
        public IList<string> Opened { get { return m_opened.AsReadOnly(); } }

        public void Install(string apiKey, string domainName, string appId)
        {
            ApiKey = apiKey;
            DomainName = domainName;
            AppId = appId;
            IsInstalled = true;
        }

        public void Login(string identifier) { UserIdentifier = identifier; }

        public void ShowFAQs(string[] tags) { Open("faq", tags); }

        public void ShowConversation(string[] tags) { Open("conversation", tags); }

        void Open(string screen, string[] tags)
        {
            if (!IsInstalled) return;
            m_opened.Add(screen + ":" + string.Join(",", tags ?? new string[0]));
        }
    }
}
