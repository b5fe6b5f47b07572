/*
 * Stores and loads the master-data file ManagementData.json through an injected file persistence,
 * passing generic file operations straight to it. Reads and writes of that file share one lock.
 * LoadStammdatenToStash reads and deserializes the file on a pool thread and assigns the result to
 * ManagementDataStash.Data; deserialization is delegated to the DeserializeStammdaten function,
 * which must be set beforehand.
 */
using System;
using System.Threading.Tasks;
using BrabeTia;
using ManagementBase.DataLoading;
using ManagementBase.Data;
using Newtonsoft.Json;

namespace ManagementBase
{
    public class ManagementDataPersistence : IManagementDataPersistence
    {
        public const string StammdatenFilename = "ManagementData.json";

        private readonly IDataPersistence filePersistence;

        private object stammdatenLock = new object();

        public ManagementDataPersistence(IDataPersistence filePersistence)
        {
            this.filePersistence = filePersistence;
        }

        public void StoreStammdaten(string data)
        {
            lock(stammdatenLock)
            {
                Store(StammdatenFilename, data);
            }
        }

        public void Store(string filename, string data)
        {
            filePersistence.Store(filename, data);
        }

        public bool HasStoredFile(string filename)
        {
            return filePersistence.HasStoredFile(filename);
        }

        public bool HasManagementData => HasStoredFile(StammdatenFilename);

        public string Load(string filename)
        {
            return filePersistence.Load(filename);
        }

        /// <summary>
        /// Removes the master-data file; any exception from the underlying delete is swallowed, so
        /// Clear never throws.
        /// </summary>
        public void Clear()
        {
            try
            {
                Delete(StammdatenFilename);
            }
            catch (Exception)
            {
            }
        }
        
        public void Delete(string filename)
        {
            filePersistence.Delete(filename);
        }

        public Func<string, ManagementDataBase> DeserializeStammdaten { get; set; }

        /// <summary>
        /// Leaves the stash unchanged when no file exists; when the file exists but cannot be read
        /// or deserialized, the stash is overwritten with null.
        /// </summary>
        public async Task LoadStammdatenToStash()
        {
            if (!HasStoredFile(StammdatenFilename)) return;

            await Task.Run(LoadStammdaten);
        }

        private void LoadStammdaten()
        {
            ManagementDataStash.Data = OpenFromFile();
        }

        /// <summary>
        /// An unset DeserializeStammdaten raises an exception that is caught and logged like any
        /// other failure, so the method returns null rather than throwing.
        /// </summary>
        public ManagementDataBase OpenFromFile()
        {
            try
            {
                string data;
                lock (stammdatenLock)
                {
                    data = Load(StammdatenFilename);
                }
                return DeserializeStammdaten(data);
            }
            catch (Exception e)
            {
                Report.Warning("can't open stammdata from file", e);
                return null;
            }
        }
    }
}
