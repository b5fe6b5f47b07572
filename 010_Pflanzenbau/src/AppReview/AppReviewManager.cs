using System;
using System.Threading.Tasks;
using BrabeTia;
using PerpetualEngine.Storage;

namespace Pflanzenbau.AppReview
{
    /// <summary>
    /// Asks for a store review once the first launch lies long enough back and the last question
    /// too; never again once the user went to the store. Dates are kept in the group "app_review".
    /// </summary>
    public class AppReviewManager
    {
        const string FirstLaunchKey = "first_launch_date";
        const string LastAskedKey = "last_asked_date";
        const string RateKey = "rate_date";

        static AppReviewManager current;
        readonly double daysUntilFirstPrompt;
        readonly double daysBetweenPrompts;
        readonly SimpleStorage storage = SimpleStorage.EditGroup("app_review");

        public AppReviewManager(double daysUntilFirstPrompt, double daysBetweenPrompts)
        {
            this.daysUntilFirstPrompt = daysUntilFirstPrompt;
            this.daysBetweenPrompts = daysBetweenPrompts;
            if (!storage.HasKey(FirstLaunchKey))
                storage.Put(FirstLaunchKey, DateTime.Now);
        }

        /// <summary>
        /// Called when a documentation is finished; shows the prompt when it is due.
        /// </summary>
        public static Task HandleReview() => (current ?? (current = new AppReviewManager(30d, 30d))).Handle();

        async Task Handle()
        {
            var now = DateTime.Now;
            var lastAsked = storage.Get<DateTime?>(LastAskedKey);
            if (storage.HasKey(RateKey)
                || (now - storage.Get(FirstLaunchKey, now)).TotalDays < daysUntilFirstPrompt
                || (lastAsked.HasValue && (now - lastAsked.Value).TotalDays < daysBetweenPrompts))
                return;

            storage.Put(LastAskedKey, now);
            if (await SharedApp.Screen.ShowAlertMessage(Translate.AppReviewTitel, Translate.AppReviewText, Translate.AppReviewBewerten, Translate.AppReviewSpäter).Confirmed())
            {
                storage.Put(RateKey, now);
                new InAppReview().Start();
            }
        }

        /// <summary>
        /// Forgets all dates; with promptNow the next HandleReview asks at once.
        /// </summary>
        public void Clear(bool promptNow)
        {
            storage.Delete(LastAskedKey);
            storage.Delete(RateKey);
            storage.Put(FirstLaunchKey, promptNow ? DateTime.Now.AddDays(-daysUntilFirstPrompt) : DateTime.Now);
        }
    }
}
