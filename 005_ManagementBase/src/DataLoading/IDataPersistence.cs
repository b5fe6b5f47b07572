/*
 * Declares two storage contracts: one that stores, checks, loads and deletes string data by
 * filename, and one that opens and stores a Kartei.
 */
namespace ManagementBase.DataLoading
{
    public interface IDataPersistence
    {
        void Store(string filename, string data);

        bool HasStoredFile(string filename);

        string Load(string filename);

        void Delete(string filename);
    }

    public interface IFieldCardPersistence
    {
        Kartei OpenFromFile();
        void StoreKartei(string data);
        bool HasKartei { get; }
    }
}
