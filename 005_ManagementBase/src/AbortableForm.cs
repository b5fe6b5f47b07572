using System.Threading.Tasks;
using BrabeTia.InputForm;

namespace ManagementBase
{
	/// <summary>
	/// An edit form whose first action confirms it; leaving it any other way (back) cancels it.
	/// Confirmation completes with true or false once per opening.
	/// </summary>
	public class AbortableForm : Form
	{
		TaskCompletionSource<bool> confirmation = new TaskCompletionSource<bool>();
		bool confirmed;

		public AbortableForm(string name) : base(name)
		{
			FormActionItems.Add(new ActionItem(Translate.Speichern, Confirm));
			Enter += () =>
			{
				confirmed = false;
				if (confirmation.Task.IsCompleted)
					confirmation = new TaskCompletionSource<bool>();
			};
			Exit += () =>
			{
				if (!confirmed)
					OnCanceled();
				confirmation.TrySetResult(confirmed);
			};
		}

		public Task<bool> Confirmation => confirmation.Task;

		public override string BackButtonText => BrabeTia.Translate.Abbrechen;

		void Confirm()
		{
			confirmed = true;
			if (IsOpen)
				Close();
			else
				confirmation.TrySetResult(true);
		}

		/// Undo the edits made since the form was entered.
		protected virtual void OnCanceled()
		{
		}
	}
}
