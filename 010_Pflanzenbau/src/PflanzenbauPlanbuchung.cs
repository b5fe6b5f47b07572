/*
 * Booking state for a planned document. Its id is the document's PlanungsGUID, Newtonsoft rebuilds
 * it through the JsonConstructor, and editing opens a DokumentationsForm on Data.
 */
using BrabeTia;
using Newtonsoft.Json;
using Pflanzenbau.Data;
using TinyIoC;
using ManagementBase;

namespace Pflanzenbau
{
	[JsonObject(MemberSerialization.OptIn)]
	public class PflanzenbauPlanbuchung : PflanzenbauBuchungsState
	{
		[JsonConstructor]
		public PflanzenbauPlanbuchung(PflanzenbauDokumentation data) : base(data, data.PlanungsGUID) { }

        public override ManagementBase.DokumentationsForm CreateEditForm()
		{
            return new DokumentationsForm(Data);
		}
	}
}
