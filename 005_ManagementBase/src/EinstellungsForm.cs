using System;
using System.Collections.Generic;
using System.Linq;
using BrabeTia;
using BrabeTia.InputForm;
using BrabeTia.IssueReporting;

namespace ManagementBase
{
	/// <summary>
	/// Root screen "Einstellungen". AddKopplungsGroup places the connection section: the active
	/// backend's KopplungsGroup while signed in (or in demo), else every backend's sign-in and how-to
	/// groups; it follows sign-in and reset. AddAboutThisApp adds version, legal pages and the analytics
	/// consent; tapping the version seven times shows the test servers in the sign-in groups.
	/// </summary>
	public class EinstellungsForm : Form
	{
		const int TapsForTestServers = 7;

		int kopplungsIndex = -1;
		List<FormItem> kopplungsItems = new List<FormItem>();
		List<FormItem> connectionItems;

		public EinstellungsForm() : base(Translate.Einstellungen)
		{
			Show += UpdateKopplungsGroup;
			MessageBus.OnNewStammdaten += data => UIThread.Run(UpdateKopplungsGroup);
			MessageBus.OnResetKopplung += () => UIThread.Run(UpdateKopplungsGroup);
			// A backend that was just signed in starts its updates at once.
			MessageBus.OnOperationStateChanged += operation => UIThread.Run(UpdateKopplungsGroup);
		}

		protected void AddKopplungsGroup()
		{
			kopplungsIndex = Count;
			UpdateKopplungsGroup();
		}

		void UpdateKopplungsGroup()
		{
			if (kopplungsIndex < 0)
				return;
			var dataCenter = SharedManagementApp.Instance.DataCenter;
			var backend = dataCenter.ActiveBackend;
			List<FormItem> items;
			if (backend != null && backend.IsAuthorized)
				items = new List<FormItem> { backend.KopplungsGroup };
			else
				items = connectionItems ??= dataCenter.Backends
					.SelectMany(b => new FormItem[] { b.CreateConnectionGroup(), b.CreateHowtoGroup() })
					.Where(i => i != null).ToList();
			if (items.SequenceEqual(kopplungsItems))
				return;
			RemoveAll(kopplungsItems);
			kopplungsItems = items;
			InsertRange(Math.Min(kopplungsIndex, Count), items);
		}

		protected void AddAboutThisApp()
		{
			var about = new Form(Translate.UeberDieseApp);
			int taps = 0;
			var version = new ActionItem(Translate.Version, () =>
			{
				if (++taps % TapsForTestServers == 0)
					foreach (var group in kopplungsItems.OfType<ConnectionGroup>())
						group.ToggleTestServers();
			}, false) { Summary = SharedApp.Version };
			about.Add(version);
			about.Add(HtmlForm(Translate.Impressum, () => Translate.Impressum365));
			about.Add(HtmlForm(Translate.Datenschutzerklaerung, () =>
				AssetReader.LoadFile("DataPrivacyStatement_" + Translate.CurrentLanguageCode + ".html")
				?? AssetReader.LoadFile("DataPrivacyStatement_de.html")));
			about.Add(HtmlForm(Translate.OpenSourceLicenses, () => AssetReader.LoadFile("OpenSourceLicence.html")));
			about.AddHeadline(Translate.Datenschutzeinstellungen);
			about.Add(new AnalyticsTrackingSwitch(SharedApp.Analytics));
			Add(about);
		}

		/// A page showing the HTML that body gives when the page is first entered.
		static Form HtmlForm(string title, Func<string> body)
		{
			var form = new Form(title);
			form.Enter += () =>
			{
				if (form.Count == 0)
					form.Add(new StyledHtmlItem(body() ?? Translate.CouldNotLoadLicenses));
			};
			return form;
		}
	}

	/// <summary>Sign-in group of a backend, shown while no backend is signed in.</summary>
	public class ConnectionGroup : GroupItem
	{
		public ConnectionGroup(string title) : base(title)
		{
		}

		/// Shows the tester's server choice; the base group has none.
		public virtual void ToggleTestServers()
		{
		}
	}

	/// <summary>
	/// The signed-in account: a row with the user and the last update that opens ResetForm, where
	/// the user signs out (after asking), which resets the pairing and deletes the local data.
	/// </summary>
	public class KopplungsGroup : GroupItem
	{
		readonly IAnalytics analytics;

		public KopplungsGroup(IssueTracking issueTracking, IAnalytics analytics, string userName, string logoutText, string logoutSummary, string lastUpdatedText) : base(Translate.Kopplung)
		{
			this.analytics = analytics;
			ResetForm = new Form(userName);
			ResetForm.Add(new LabelItem(Translate.Nutzer, userName));
			ResetForm.Add(new ButtonItem(logoutText, ConfirmReset) { Summary = logoutSummary, LongSummary = true });
			ActionItem = new ActionItem(userName, () => ParentForm?.Open(ResetForm)) { Summary = lastUpdatedText };
			Add(ActionItem);
		}

		public Form ResetForm { get; }

		public ActionItem ActionItem { get; }

		async void ConfirmReset()
		{
			if (!await SharedApp.Screen.ShowAlertMessage(Translate.Frage, Translate.SollDieKopplungBeendetWerden, Translate.Ja, Translate.Nein).Confirmed())
				return;
			analytics?.TrackEvent("settings", "reset_kopplung");
			ResetForm.TryClose();
			await SharedManagementApp.Instance.ResetKopplung();
		}

		/// Called when the backend is reset: the account page closes.
		public virtual void Reset()
		{
			ResetForm.TryClose();
		}
	}
}
