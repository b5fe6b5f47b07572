/*
 * Contract for opening stored management data, storing it from a string and checking whether it
 * exists.
 */
using ManagementBase.Data;

namespace ManagementBase
{
    public interface IManagementDataPersistence
    {
        ManagementDataBase OpenFromFile();
        void StoreStammdaten(string data);
        bool HasManagementData { get; }
    }
}
