/*
 * Debug form for inspecting and editing the stored app review timestamps in the "app_review"
 * storage group. Each of the three keys gets a label and a button whose caption shows the stored
 * date. Tapping the button opens a DateTimeForm that writes or deletes that same key. Captions are
 * refreshed on every Show, so edits made in a DateTimeForm appear when this form is shown again.
 */
using BrabeTia.InputForm;
using PerpetualEngine.Storage;
using Pflanzenbau.AppReview;
using System;

namespace Pflanzenbau.Settings
{
    public class InAppReviewForm : Form
    {
        private SimpleStorage storage;
        /// <summary>
        /// Caption used before the first Show and whenever DateTimeText finds no stored value for a
        /// key.
        /// </summary>
        private readonly string emptyDate = "(null)";

        public InAppReviewForm() : base("App Review")
        {
            AppReviewManager manager = new AppReviewManager(30d, 30d);
            storage = SimpleStorage.EditGroup("app_review");

            Add(new ButtonItem("App Review", () =>
            {
                // The manager is cleared first and the static review handling is triggered
                // afterwards, in that order.
                manager.Clear(true);
                AppReviewManager.HandleReview();
            }));

            Add(new ButtonItem("Show dialogs when next documentation is finished", () =>
            {
                manager.Clear(true);
            }));

            var steeringGroup = new GroupItem("Interne Zeiten");

            var firstLaunchButton = AddDateTimeItems(steeringGroup, "1. Start", "first_launch_date");
            var lastAskedButton = AddDateTimeItems(steeringGroup, "Letzte mal gefragt", "last_asked_date");
            var rateButton = AddDateTimeItems(steeringGroup, "Bewertung abgegeben", "rate_date");

            // The buttons are created with emptyDate as caption; this handler replaces those
            // captions with the stored values each time the form is shown.
            Show += () =>
            {
                firstLaunchButton.Name = DateTimeText("first_launch_date");
                lastAskedButton.Name = DateTimeText("last_asked_date");
                rateButton.Name = DateTimeText("rate_date");
            };
            
            Add(steeringGroup);
        }

        private ButtonItem AddDateTimeItems(GroupItem group, string name, string key)
        {
            LabelItem nameText = new LabelItem(name);
            // The button opens an editor for the same key and returns to the caller, which keeps
            // it so the Show handler can update its caption.
            ButtonItem dateAndTimeText = new ButtonItem(emptyDate, () => Open(new DateTimeForm(name, key)));

            group.AddAll(nameText, dateAndTimeText, new SpaceItem(3));
            return dateAndTimeText;
        }

        private string DateTimeText(string key)
        {
            var storedValue = storage.Get<DateTime?>(key);
            if (!storedValue.HasValue)
            {
                return emptyDate;
            }
            // A non-null nullable formats through DateTime.ToString, so the text follows the
            // current culture's date format.
            return storedValue.ToString();
        }
    }

    /// <summary>
    /// Editor for one key of the "app_review" group. It pre-fills the picker when a date is stored;
    /// otherwise the picker keeps its default. One button stores the picked value and the other
    /// deletes the key, and each then closes the form.
    /// </summary>
    class DateTimeForm : Form
    {
        
        public DateTimeForm(string name, string key) : base(name) {
            SimpleStorage storage = SimpleStorage.EditGroup("app_review");
            var dateTimeItem = new DateTimeItem("Zeit");

            var storedValue = storage.Get<DateTime?>(key);
            if (storedValue.HasValue)
            {
                dateTimeItem.Value = storedValue.Value;
            }

            Add(dateTimeItem);
            Add(new ButtonItem("Zeit setzen", () =>
            {
                storage.Put(key, dateTimeItem.Value);
                Close();
            }));

            Add(new ButtonItem("Null setzen", () =>
            {
                storage.Delete(key);
                Close();
            }));
        }
    }
}
