using System.IO;

namespace ManagementBase.DataLoading
{
	/// <summary>
	/// Files in one folder (by default the app's storage folder, PerpetualEngine SimpleStorage.Folder).
	/// </summary>
	public class FileDataPersistence : IDataPersistence
	{
		readonly string folder;

		public FileDataPersistence(string folder)
		{
			this.folder = folder;
		}

		string PathOf(string filename) => Path.Combine(folder, filename);

		public void Store(string filename, string data)
		{
			Directory.CreateDirectory(folder);
			var temp = PathOf(filename + ".tmp");
			// Written aside first, so a crash during the write leaves the old file intact.
			File.WriteAllText(temp, data);
			File.Move(temp, PathOf(filename), true);
		}

		public bool HasStoredFile(string filename) => File.Exists(PathOf(filename));

		public string Load(string filename) => File.ReadAllText(PathOf(filename));

		public void Delete(string filename) => File.Delete(PathOf(filename));
	}
}
