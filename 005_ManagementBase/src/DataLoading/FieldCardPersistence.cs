/*
 * Stores and loads the Kartei index file through an injected file persistence, passing generic
 * file operations straight to it. Reads and writes of the index file share one lock, so a
 * background load and a store in this class cannot interleave. Turning text into a Kartei is left
 * to the DeserializeKartei function, which must be set before LoadKartei returns anything.
 * CheckNullList is a reflection-based repair pass that replaces null List<> members with empty
 * lists across an object graph.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Threading.Tasks;
using BrabeTia;

namespace ManagementBase.DataLoading
{
    public class FieldCardPersistence : IFieldCardPersistence
    {
        public const string KarteiFilename = "JournalIndex.json";

        private readonly IDataPersistence filePersistence;

        /// <summary>
        /// Guards only the index file's read in OpenFromFile and write in StoreKartei; the public
        /// Store, Load and Delete methods do not take it.
        /// </summary>
        private object karteiLock = new object();

        public FieldCardPersistence(IDataPersistence filePersistence)
        {
            this.filePersistence = filePersistence;
        }

        public void Store(string filename, string data)
        {
            filePersistence.Store(filename, data);
        }

        public bool HasStoredFile(string filename)
        {
            return filePersistence.HasStoredFile(filename);
        }

        public bool HasKartei => HasStoredFile(KarteiFilename);

        public string Load(string filename)
        {
            return filePersistence.Load(filename);
        }

        /// <summary>
        /// Removes the index file; any exception from the underlying delete is swallowed, so Clear
        /// never throws.
        /// </summary>
        public void Clear()
        {
            try
            {
                Delete(KarteiFilename);
            }
            catch (Exception)
            {
            }
        }

        public void Delete(string filename)
        {
            filePersistence.Delete(filename);
        }

        /// <summary>
        /// Funktion um aus einem String das Objekt herzustellen
        /// </summary>
        public Func<string, Kartei> DeserializeKartei { get; set; }

        /// <summary>
        /// Returns null without starting a task when no deserializer is set or no index file
        /// exists; otherwise reads and deserializes on a pool thread via OpenFromFile, which also
        /// yields null on failure.
        /// </summary>
        public async Task<Kartei> LoadKartei()
        {
            if (DeserializeKartei == null || !HasStoredFile(KarteiFilename))
            {
                return null;
            }

            return await Task.Run(OpenFromFile);
        }

        /// <summary>
        /// Walks the public fields, then the public properties, of instance recursively, replacing
        /// each null List&lt;T&gt; with a new empty list and logging its dotted path, such as
        /// kartei.A[2].B. Returns true if any list anywhere was null; a null instance returns
        /// false.
        /// </summary>
        public static bool CheckNullList(object instance, string path)
        {
            if (instance == null) {
                return false;
            }
            
            bool hasNull = false;
            Type t = instance.GetType();
            foreach (FieldInfo fi in t.GetFields())
            {
                Type type = fi.FieldType;
                string memberPath = path + "." + fi.Name;
                // Only members declared exactly as List<T> are repaired; other collection types
                // fall through to the branch below or are skipped.
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>))
                {
                    IList list = fi.GetValue(instance) as IList;
                    if (list == null)
                    {
                        fi.SetValue(instance, Activator.CreateInstance(type));
                        hasNull = true;
                        Report.UIFlow("CheckNullList", memberPath);
                        continue;
                    }

                    for (int i = 0; i < list.Count; i++)
                    {
                        // The recursive call comes first so that the || does not short-circuit and
                        // skip later items once a null has been found.
                        hasNull = CheckNullList(list[i], memberPath + "[" + i + "]") || hasNull;
                    }
                } else if (type.IsClass && type.Namespace != "System")
                {
                    // Recurses only into reference-typed members whose type is outside the System
                    // namespace, so strings and other System types are not walked.
                    object value = fi.GetValue(instance);
                    if (value != null)
                    {
                        hasNull = CheckNullList(value, memberPath) || hasNull;
                    }
                }
            }

            // Same pass for properties; a null List<T> property is replaced through SetValue, so
            // it needs a public setter.
            foreach (PropertyInfo pi in t.GetProperties())
            {
                Type type = pi.PropertyType;
                string memberPath = path + "." + pi.Name;
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>))
                {
                    IList list = pi.GetValue(instance) as IList;
                    if (list == null)
                    {
                        pi.SetValue(instance, Activator.CreateInstance(type));
                        hasNull = true;
                        Report.UIFlow("CheckNullList", memberPath);
                        continue;
                    }

                    for (int i = 0; i < list.Count; i++)
                    {
                        hasNull = CheckNullList(list[i], memberPath + "[" + i + "]") || hasNull;
                    }
                } else if (type.IsClass && type.Namespace != "System")
                {
                    object value = pi.GetValue(instance);
                    if (value != null)
                    {
                        hasNull = CheckNullList(value, memberPath) || hasNull;
                    }
                }
            }
            return hasNull;
        }
        
        /// <summary>
        /// Synchronous load used by LoadKartei's pool thread and called directly by KarteiMigrator;
        /// only the file read holds the lock, deserialization runs outside it. Any failure,
        /// including an unset DeserializeKartei, is logged and returns null.
        /// </summary>
        public Kartei OpenFromFile()
        {
            try
            {
                string data;
                lock (karteiLock)
                {
                    data = Load(KarteiFilename);
                }
                return DeserializeKartei(data);
            } catch (Exception e)
            {
                Report.Warning("can't load kartei data", e);
                return null;
            }
        }

        /// <summary>
        /// Takes already-serialized text and writes it under the same lock as the read in
        /// OpenFromFile.
        /// </summary>
        public void StoreKartei(string serializedKartei)
        {
            lock (karteiLock)
            {
                Store(KarteiFilename, serializedKartei);
            }
        }
    }
}
