/*
 * Shows a privacy-consent screen with a logo, explanatory text, a locked essential checkbox, an
 * optional development checkbox and two save buttons. Acceptance is stored as a version number in
 * the "Disclaimer" storage group, so AcceptanceRequired becomes true again whenever
 * CurrentDisclaimerVersion is raised. Either button calls SaveDisclaimer, which sets analytics
 * approval, records the current version and raises UserAccepted for the host to react. All views
 * sit in one RelativeLayout, each positioned relative to the view above it, so the vertical order
 * depends on that chain of constraints.
 */
using System;
using System.Security.Cryptography;
using BrabeTia;
using PerpetualEngine.Storage;
using Xamarin.Forms;

namespace ManagementBase.Disclaimer
{
    public class DisclaimerView : ScrollView
    {
        const string htmlContent = @"
<html><head><meta name=""viewport"" content=""width=device-width, initial-scale=1.0, shrink-to-fit=no""></head>
<body style=""margin: 10px;padding:0px;margin-top:10px;text-align: center;font-family: helvetica, san-serif;"">
<img src=""menu_logo.svg"" width=""150"" height=""50""/><p>
</body></html>";

        /// <summary>
        /// Static, so every instance and the static AcceptanceRequired read and write the same
        /// stored group.
        /// </summary>
        static SimpleStorage storage = SimpleStorage.EditGroup("Disclaimer");

        static readonly string DisclaimerVersionKey = "DisclaimerVersion";
        static readonly int DefaultDisclaimerVersion = -1;          // default for new installation
        static readonly int CurrentDisclaimerVersion = 2;           // increase this to get the next step
        /// <summary>
        /// The setter ignores the assigned value and always writes CurrentDisclaimerVersion, so any
        /// assignment marks the current version as accepted.
        /// </summary>
        static int AcceptedDisclaimerVersion
        {
            // Returns -1 when nothing has been stored yet, which never equals 2, so a fresh
            // install always requires acceptance.
            get => storage.Get(DisclaimerVersionKey, DefaultDisclaimerVersion);
            set => storage.Put(DisclaimerVersionKey, CurrentDisclaimerVersion);
        }

        /// <summary>
        /// Example: stored 1 and current 2 gives true. After SaveDisclaimer stores 2 it is false
        /// until CurrentDisclaimerVersion is raised to 3.
        /// </summary>
        public static bool AcceptanceRequired => AcceptedDisclaimerVersion != CurrentDisclaimerVersion;
        /// <summary>
        /// Starts with an empty handler so SaveDisclaimer can invoke it without a null check when
        /// nobody has subscribed.
        /// </summary>
        public event Action UserAccepted = () => { };

        Color Color365 => Color.FromRgb(231, 173, 0);

        public DisclaimerView()
        {
            BackgroundColor = Color.White;

            var layout = new RelativeLayout();


            var browser = new WebView()
            {
                Source = new HtmlWebViewSource() {
                    Html = htmlContent
                }
            };
            // The logo view is pinned to the top at full width and 130 units high, and the
            // following views are chained below it.
            layout.Children.Add(
                browser,
                Constraint.Constant(0), Constraint.Constant(0),
                Constraint.RelativeToParent(parent => parent.Width), Constraint.Constant(130)
                );


            // 1. allgemeiner Einleitungstext
            int textSize = We.Are.iOS ? 12 : 18;
            // On iOS labels are shifted 15 down and 10 left next to their checkboxes, and
            // elsewhere 2 down, to line text up with the box.
            int checkBoxLabelYOffset = We.Are.iOS ? 15 : 2;
            int checkBoxLabelXOffset = We.Are.iOS ? -10 : 0;
            var labelWarning = new Label()
            {
                Text = Translate.Datenschutzeinstellungen,
                FontSize = textSize * 1.5,
                HorizontalTextAlignment = TextAlignment.Center
            };
            // A null height lets the label size itself, and it sits 20 below the logo view.
            layout.Children.Add(labelWarning,
                Constraint.Constant(0),
                Constraint.RelativeToView(browser, (parent, view) => view.Y + view.Height + 20),
                Constraint.RelativeToParent(parent => parent.Width),
                null
            );

            var labelGeneral = new Label()
            {
                Text = Translate.WirNutzenFirebaseAnalytics,
                LineBreakMode = LineBreakMode.WordWrap,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = textSize
            };
            // A 5% inset with 90% width leaves equal side margins for the wrapped, centred text.
            layout.Children.Add(labelGeneral,
                Constraint.RelativeToParent(parent => parent.Width * 0.05),
                Constraint.RelativeToView(labelWarning, (parent, view) => view.Y + view.Height + 10),
                Constraint.RelativeToParent(parent => parent.Width * 0.9),
                null
            );

            // 2. Essenzielle Analyse
            var checkboxEssential = new CheckBox()
            {
                IsChecked = true,
                IsEnabled = false,
                Color = Color.FromRgb(228, 228, 228)
            };
            // This checkbox is checked and disabled, and its state is never read, so essential
            // analysis cannot be turned off here.
            layout.Children.Add(
                checkboxEssential,
                Constraint.RelativeToParent(parent => parent.Width * 0.05),
                Constraint.RelativeToView(labelGeneral, (parent, view) => view.Y + view.Height),
                null,
                null
            );

            var labelEssential = new Label()
            {
                Text = Translate.Essentiell,
                TextColor = Color.FromRgb(110, 110, 110),
                FontSize = textSize
            };
            layout.Children.Add(
                labelEssential,
                Constraint.RelativeToView(checkboxEssential, (parent, view) => view.X + view.Width + checkBoxLabelXOffset),
                Constraint.RelativeToView(checkboxEssential, (parent, view) => view.Y + checkBoxLabelYOffset),
                null, null
            );

            // 3. Entwicklungseinstellungen
            var checkboxDev = new CheckBox() { Color = Color365 };
            // This checkbox shares the essential checkbox's Y, taken from the bottom of
            // labelGeneral, so both sit on one row, 15 right of labelEssential.
            layout.Children.Add(
                checkboxDev,
                Constraint.RelativeToView(labelEssential, (parent, view) => view.X + view.Width + 15),
                Constraint.RelativeToView(labelGeneral, (parent, view) => view.Y + view.Height),
                null, null
            );

            var labelDev = new Label()
            {
                Text = Translate.Entwicklung,
                FontSize = textSize
            };
            layout.Children.Add(
                labelDev,
                Constraint.RelativeToView(checkboxDev, (parent, view) => view.X + view.Width + checkBoxLabelXOffset),
                Constraint.RelativeToView(checkboxDev, (parent, view) => view.Y + checkBoxLabelYOffset),
                null, null
            );


            // speichern ...
            var buttonAlle = new Button()
            {
                Text = Translate.AlleAkzeptieren,
                BorderWidth = 10,
                BorderColor = Color365,
                BackgroundColor = Color365,
                TextColor = Color.White
            };
            // Accept-all approves development analytics whatever the checkbox shows.
            buttonAlle.Clicked += (o, e) => SaveDisclaimer(true);
            layout.Children.Add(
                buttonAlle,
                Constraint.RelativeToParent(parent => parent.Width * 0.1),
                Constraint.RelativeToView(checkboxEssential, (parent, view) => view.Y + view.Height + 10),
                Constraint.RelativeToParent(parent => parent.Width * 0.8),
                null
            );

            var button = new Button()
            {
                Text = Translate.Speichern,
                BorderWidth = 10,
                BorderColor = Color.FromRgb(246, 246, 246),
                BackgroundColor = Color.FromRgb(246, 246, 246),
                TextColor = Color.Black
            };
            // Save passes only the development checkbox state, which defaults to unchecked.
            button.Clicked += (o, e) => SaveDisclaimer(checkboxDev.IsChecked);
            // The X centres the button using buttonAlle's width. For example, with a parent width
            // of 400, buttonAlle is 320 wide and both buttons start at 40.
            layout.Children.Add(
                button,
                Constraint.RelativeToParent(parent => (parent.Width - buttonAlle.Width) / 2),
                Constraint.RelativeToView(buttonAlle, (parent, view) => view.Y + view.Height + 20),
                Constraint.RelativeToParent(parent => parent.Width * 0.8),
                null
            );
            Content = layout;
        }

        /// <summary>
        /// Sets analytics approval first, then stores the acceptance, then raises UserAccepted, so
        /// handlers already see AcceptanceRequired as false.
        /// </summary>
        void SaveDisclaimer(bool development)
        {
            SharedApp.Analytics.IsApproved = development;

            AcceptedDisclaimerVersion = CurrentDisclaimerVersion;
            UserAccepted();
        }
    }
}
