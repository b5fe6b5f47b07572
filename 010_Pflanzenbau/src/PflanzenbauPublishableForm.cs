/*
 * Builds a read-only summary form of a documentation entry for publishing. The title comes from
 * the activity name, the content from the serialized documentation and the subtitle from the date.
 * It adds one headline section per filled-in part of the DokumentationsForm. Each section is
 * skipped when its source is null or empty.
 */
using System;
using ManagementBase;
using BrabeTia.InputForm;
using Pflanzenbau.Data;
using Newtonsoft.Json;
using BrabeTia;
using Pflanzenbau.Dokumentation;

namespace Pflanzenbau
{
	[Serializable]
	public class PflanzenbauPublishableForm : PublishableForm
	{
		/// <summary>
		/// Set only when the active backend is PflanzenbauTestBackend; otherwise it stays null.
		/// </summary>
		public string ConvertedContent { get; set;}

		/// <summary>
		/// The subtitle uses the format "d MMM", e.g. the 5th of March becomes "5 Mar" in English
		/// culture settings.
		/// </summary>
		public PflanzenbauPublishableForm(DokumentationsForm dokuForm) : base(dokuForm.Details.Tätigkeit.Name, dokuForm.CreateDocumentation(), dokuForm.Details.DatumDauer.Value.ToString("d MMM"))
		{	
			if(SharedManagementApp.Instance.DataCenter.ActiveBackend is PflanzenbauTestBackend)
			{
				// Content holds the JSON from dokuForm.CreateDocumentation(). It is read back as
				// PflanzenbauDokumentation and passed through DokumentationToFenriNiaConverter.
				var data = JsonConvert.DeserializeObject<PflanzenbauDokumentation>(Content);
				ConvertedContent = DokumentationToFenriNiaConverter.Convert(data).ToString();
			}

			AddHeadline(Translate.Details);
			Add(new LabelItem(Translate.Datum, dokuForm.Details.DatumDauer.LocalizedValue) {Icon = AppIcon.pflanzenbau_datum_L});
			// A zero duration hides the Dauer row, so an entry with only a date shows just Datum
			// and Tätigkeit.
			if(dokuForm.Details.DatumDauer.DurationValue.TotalMinutes > 0)
				Add(new LabelItem(Translate.Dauer, dokuForm.Details.DatumDauer.LocalizeDurationValue) {Icon = AppIcon.pflanzenbau_time_L});
			Add(new LabelItem(Translate.Tätigkeit, dokuForm.Details.Tätigkeit.Name));

			AddHeadline(dokuForm.Schläge.Name);
			foreach(SchlagItem item in dokuForm.Schläge.SchlagItems)
			{
				Add(new LabelItem(item.Name, DomainValue.FormatHektar(item.FlächeHa.Value) + " " + Translate.ha)
				{ Icon = AppIcon.pflanzenbau_field_L });
			}

			// This section is shown only when Verbrauchsmittel exists and has at least one item.
			if(dokuForm.Verbrauchsmittel != null && dokuForm.Verbrauchsmittel.MittelItems.Count > 0)
			{
				AddHeadline(dokuForm.Verbrauchsmittel.Name);
				foreach(MittelItem item in dokuForm.Verbrauchsmittel.MittelItems)
					Add(new LabelItem(item.Name, BuildLongSummary(item.Menge))
					{ Icon = AppIcon.pflanzenbau_verbrauchsmittel_L, LongSummary = true });
			}

			// Saatgut is shown only once a Sorte is set; the row label is the Frucht name and the
			// value is the Sorte name.
			if(dokuForm.Saatgut != null && dokuForm.Saatgut.Sorte != null)
			{
				AddHeadline(dokuForm.Saatgut.Name);
				Add(new LabelItem(dokuForm.Saatgut.Frucht.Name, dokuForm.Saatgut.Sorte.Name) { Icon = AppIcon.pflanzenbau_saat_L});
				Add(new LabelItem(Translate.Menge, BuildLongSummary(dokuForm.Saatgut.Menge)) {LongSummary = true });
			}

			if(dokuForm.Erntegut != null && dokuForm.Erntegut.Frucht != null)
			{
				AddHeadline(dokuForm.Erntegut.Name);
				Add(new LabelItem(Translate.Frucht, dokuForm.Erntegut.Frucht.Name) {Icon = AppIcon.pflanzenbau_frucht_L});
				Add(new LabelItem(Translate.Menge, BuildLongSummary(dokuForm.Erntegut.Menge)) {LongSummary = true });
			}

			if(dokuForm.HarvestType != null)
			{
				AddHeadline(dokuForm.HarvestType.Name);
				Add(new LabelItem(dokuForm.HarvestType.Erntegut.Name, dokuForm.HarvestType.Erntegut.CurrentSelection.Name) {Icon = AppIcon.pflanzenbau_frucht_L});
				// The amount row needs a current Frucht on the Schläge; the selected Erntegut row
				// is shown either way.
				if(dokuForm.Schläge.CurrentFruchtId != null)
				{
					Add(new LabelItem(Translate.Menge, BuildLongSummary(dokuForm.HarvestType.Menge)) {LongSummary = true });
				}
			}

			if(dokuForm.Maschinen.MaschineItems.Count > 0)
			{
				AddHeadline(dokuForm.Maschinen.Name);
				foreach(MaschineItem item in dokuForm.Maschinen.MaschineItems)
				{
					var elements = item.MaschineReference.IsoMachineElements;
					// Machines without ISO elements get a single label; otherwise a nested form
					// lists each element's totals under its own headline.
					if(elements == null)
					{
						Add(new LabelItem(item.Name, item.Summary) { Icon = AppIcon.pflanzenbau_machines_L, LongSummary = true });
					}
					else
					{
						var ivpMachineForm = new Form(item.Name) {Icon = AppIcon.pflanzenbau_machines_L, Summary = item.Summary, LongSummary = true};
						foreach(var element in elements)
						{
							ivpMachineForm.AddHeadline(element.Designator);
							foreach(var total in element.Totals)
							{
								ivpMachineForm.Add(new LabelItem(total.Designator)
								{ Summary = string.Format("{0} {1}", total.DecimalValue.ToString("0." + new string('0', (int)total.VpnNumberOfDecimals)), total.VpnUnitDesignator) });
							}
						}
						Add(ivpMachineForm);
					}
				}
			}

			if(dokuForm.Personen.PersonItems.Count > 0)
			{
				AddHeadline(dokuForm.Personen.Name);
				foreach(PersonItem item in dokuForm.Personen.PersonItems)
					Add(new LabelItem(item.Name, item.Summary) { Icon = AppIcon.pflanzenbau_person_L});
			}

			if(! string.IsNullOrEmpty(dokuForm.Bemerkung.Value))
			{
				AddHeadline(Translate.Bemerkung);
				// Shown as a non-editable text item with an empty label, under the Bemerkung
				// headline.
				Add(new TextItem("", true) { Value = dokuForm.Bemerkung.Value, Editable = false, Icon = AppIcon.pflanzenbau_nachricht_L});
			}

			Summary = dokuForm.OffenePflanzenbauBuchung.Summary;
		}

		private static string BuildShortSummary(MengenInput menge)
		{
			// Rounds to at most two decimals and drops trailing zeros: 2.456 becomes "2.46" and
			// 3.0 becomes "3", each followed by the name of MengeProHektar.
			return string.Format("{0:0.##} {1}", menge.MengeProHektar.Value, menge.MengeProHektar.Name);
		}

		private static string BuildLongSummary(MengenInput menge)
		{
			// Appends the total in the same format after a comma, e.g. "2.5 <per-hectare name>, 10
			// <total name>".
			return string.Format("{0}, {1:0.##} {2}", BuildShortSummary(menge), menge.MengeGesamt.Value, menge.MengeGesamt.Name);
		}
	}
}
