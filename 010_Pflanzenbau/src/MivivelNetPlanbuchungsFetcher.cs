/*
 * Turns incoming JSON text into a PflanzenbauDokumentation on a background task. On import it
 * wraps the result as a PflanzenbauPlanbuchung, puts it into the store given at construction, and
 * schedules a notification.
 */
using System;
using System.Threading.Tasks;
using ManagementBase;
using Newtonsoft.Json;
using Pflanzenbau.Data;

namespace Pflanzenbau
{
  public class MivivelNetPlanbuchungsFetcher : DataFetcher
  {
    private BuchungsStore<PflanzenbauPlanbuchung> store;

    public MivivelNetPlanbuchungsFetcher(BuchungsStore<PflanzenbauPlanbuchung> store) : base("Planbuchung")
    {
      this.store = store;
    }

    public override async Task<object> Deserialize(string data)
    {
      try
      {
        return await Task.Run(() => JsonConvert.DeserializeObject<PflanzenbauDokumentation>(data));
      }
      catch (Exception)
      {
        // Flag the failure in the shared stash, then rethrow so the caller still sees the
        // exception.
        ManagementDataStash.ImportError = true;
        throw;
      }
    }

    public override void Import(object obj)
    {
      store.Put(new PflanzenbauPlanbuchung(obj as PflanzenbauDokumentation));
      BrabeTia.Notification.Schedule(Translate.NeuePlanbuchungEmpfangen, true, null);
    }
  }
}
