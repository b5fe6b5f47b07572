/*
 * Wraps a TimeSelection and republishes its current period through ZeitraumChanged, both when the
 * selection changes and when the user edits dates while the fixed entry is already selected.
 */
using System;
using BrabeTia.InputForm;

namespace Pflanzenbau
{
	public class ZeitraumController
	{
		TimeSelection selection;

		TimePeriod _zeitraum;
		public TimePeriod Zeitraum
		{
			get { return _zeitraum; }
			// Each assignment raises the event, even when the period is unchanged.
			private set
			{
				_zeitraum = value;
				ZeitraumChanged(Zeitraum);
			}
		}

		public event Action<TimePeriod> ZeitraumChanged = (TimePeriod a) => { };

		public ZeitraumController()
		{
			selection = new TimeSelection();
			selection.ValueChanged += OnValueChanged;
			selection.BenutzerZeitraumChanged += OnBenutzerZeitraumChanged;
			// The initial assignment raises the event before outside code can subscribe.
			Zeitraum = (selection.CurrentSelection as TimePeriodItem).Value;
		}

		public FormItem GetFormItem()
		{
			return selection;
		}

		void OnValueChanged(SelectableItem item)
		{
			Zeitraum = (item as TimePeriodItem).Value;
		}

		void OnBenutzerZeitraumChanged(TimePeriod zeitraum, bool isSelected)
		{
			// Edits to an unselected fixed entry are ignored here.
			if (isSelected)
				Zeitraum = zeitraum;
		}
	}
}
