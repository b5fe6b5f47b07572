/*
 * Downloads a JSON message from a fixed url, turns it into a UserInformation and hands it to a
 * presenter. A stored marker makes "show only once" messages appear a single time. Start runs the
 * work on the thread pool, and every failure is caught there.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Net;
using System.Threading.Tasks;

namespace Pflanzenbau.UserInformation
{
    public class UserInformer
    {
        readonly UserInformationPersistence persistence;
        readonly IUserInformationPresenter presenter;
        readonly string url;

        public UserInformer(string url, IUserInformationPresenter presenter, UserInformationPersistence persistence)
        {
            this.url = url;
            this.presenter = presenter;
            this.persistence = persistence;
        }

        public void Start()
        {
            // The task is not awaited; its exceptions are handled inside StartAsync.
            Task.Run(StartAsync);
        }

        async Task StartAsync()
        {
            using WebClient web = new WebClient();
            try
            {
                // The download is synchronous, but it runs on a pool thread.
                string content = web.DownloadString(url);
                await InformationReceived(content);                
            }
            catch (WebException)
            {
                //No internet - we cannot get updated infos, use offline messages in this case
            }
            catch (Exception ex)
            {
                // Parse errors and presenter failures are reported as warnings and are not thrown.
                BrabeTia.Report.Warning(nameof(UserInformer), ex);
            }
        }

        async Task InformationReceived(string content)
        {
            UserInformation parseResult = UserInformationParser.Parse(content);

            // An empty stored value means no message has been shown yet. A message marked
            // once-only is shown only then, and any other message is shown every time.
            if (!parseResult.ShowOnlyOnce || persistence.Value == "")
            {
                await presenter.Inform(parseResult);
            }

            // The marker is set after every message that is received, but it is never reached
            // while a presenter dialog without a close button is still open.
            persistence.Value = "already shown";
        }
    }

    public class UserInformationParser
    {
        public static UserInformation Parse(string json)
        {
            JObject msg = JObject.Parse(json);
            string languageCode = Translate.CurrentLanguageCode;

            string GetTranslatedText(string key)
            {
                // Looks up the text in the current language, then in "en", then falls back to "?";
                // with language "de" and a title of {"en":"Update"}, the result is "Update".
                return msg[key]?.Value<string>(languageCode) ?? msg[key]?.Value<string>("en") ?? "?";
            };

            UserInformation information = new UserInformation
            {
                ShowOnlyOnce = msg.Value<bool>("showOnlyOnce"),
                Title = GetTranslatedText("title"),
                Message = GetTranslatedText("message"),
                CloseBtnVisible = msg.Value<bool>("closeBtnVisible"),
                CloseBtnTitle = GetTranslatedText("closeBtnTitle"),
                LinkBtnTitle = GetTranslatedText("linkBtnTitle"),
                LinkBtnUrl = msg.Value<string>("linkBtnUrl"),
            };

            return information;                
        }
    }

    public class UserInformation
    {      
        public bool ShowOnlyOnce { get; set; }
        public string Title;
        public string Message;

        public bool CloseBtnVisible { get; set; }

        public string CloseBtnTitle { get; set; }

        /// <summary>
        /// The link button depends only on a non-empty url; the link title plays no part.
        /// </summary>
        public bool ShowLinkBtn { get { return !string.IsNullOrEmpty(LinkBtnUrl) && !string.IsNullOrEmpty(LinkBtnUrl); } }

        public string LinkBtnTitle { get; set; }

        public string LinkBtnUrl { get; set; }

    }
}
