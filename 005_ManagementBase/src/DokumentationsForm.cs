using BrabeTia;
using BrabeTia.InputForm;

namespace ManagementBase
{
	/// <summary>
	/// Life cycle of one documentation: while edited it is kept as an open booking (draft) in
	/// SharedManagementApp.OpenDocumentations, saved on entering and on leaving the form; Send files
	/// the finished record in FinishedDocumentations for the publisher and drops the draft; Discard
	/// drops the draft after asking.
	/// </summary>
	public abstract class DokumentationsForm : Form
	{
		bool finished;

		protected DokumentationsForm(string title) : base(title)
		{
			SendActionItem = new ActionItem(Translate.Senden, Send);
			FormActionItems.Add(SendActionItem);
			// A new form is stored as open booking right away, so the timer and the other screens
			// find it; leaving the form keeps the last state.
			Enter += () => { if (OffeneBuchung == null) SaveDraft(); };
			Exit += SaveDraft;
		}

		public ActionItem SendActionItem { get; }

		/// The record that Send files; built from the form's current state.
		protected abstract PublishableForm CreateFormToPublish();

		/// The open booking of this form, null until UpdateOpenDocumentation created it.
		protected abstract BuchungsState OffeneBuchung { get; }

		/// Creates or refreshes OffeneBuchung from the form's current state.
		protected abstract void UpdateOpenDocumentation();

		protected virtual bool ValidateForSending() => true;

		/// Adds the toolbar action that discards this documentation.
		public void AddDeleteAction()
		{
			FormActionItems.Add(new ActionItem(Translate.BuchungVerwerfen, ConfirmDiscard));
		}

		async void ConfirmDiscard()
		{
			if (await SharedApp.Screen.ShowAlertMessage(Translate.Frage, Translate.BuchungVerwerfen + "?", Translate.Ja, Translate.Nein).Confirmed())
			{
				Discard();
				Close();
			}
		}

		public virtual void SaveDraft()
		{
			if (finished)
				return;
			UpdateOpenDocumentation();
			SharedManagementApp.Instance.OpenDocumentations.Put(OffeneBuchung);
		}

		protected virtual void Send()
		{
			UpdateOpenDocumentation();
			if (!ValidateForSending())
				return;
			finished = true;
			var form = CreateFormToPublish();
			SharedManagementApp.Instance.OpenDocumentations.Remove(OffeneBuchung.Id);
			FinishedDocumentations.Instance.Add(form);
			Close();
		}

		public virtual void Discard()
		{
			finished = true;
			if (OffeneBuchung == null)
				UpdateOpenDocumentation();
			SharedManagementApp.Instance.OpenDocumentations.Remove(OffeneBuchung.Id);
		}
	}
}
