// Replacement of PCLStorage (portable file access) over System.IO, as far as this project calls it.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace PCLStorage;

public enum CreationCollisionOption
{
	ReplaceExisting,
	OpenIfExists,
}

public enum FileAccess
{
	ReadAndWrite,
}

public interface IFile
{
	string Name { get; }
	string Path { get; }
	Task<Stream> OpenAsync(FileAccess fileAccess);
	Task DeleteAsync();
}

public interface IFolder
{
	Task<IFolder> CreateFolderAsync(string desiredName, CreationCollisionOption option);
	Task<IFile> CreateFileAsync(string desiredName, CreationCollisionOption option);
	Task<IList<IFile>> GetFilesAsync();
}

public class FileSystem
{
	/// <summary>Folder behind LocalStorage; the host (or a test) sets it.</summary>
	public static string LocalStoragePath { get; set; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "PCLStorage");

	public static FileSystem Current { get; } = new FileSystem();

	/// <summary>
	/// LocalStorage sits under LocalStoragePath, which defaults to a PCLStorage folder in the
	/// system temp directory that may not exist yet, unlike PCLStorage itself, which maps it to the
	/// app's own local data folder.
	/// </summary>
	public IFolder LocalStorage => new FileSystemFolder(LocalStoragePath);
}

public class FileSystemFolder : IFolder
{
	readonly string path;

	public FileSystemFolder(string path) => this.path = path;

	public Task<IFolder> CreateFolderAsync(string desiredName, CreationCollisionOption option)
	{
		var folder = System.IO.Path.Combine(path, desiredName);
		if (option == CreationCollisionOption.ReplaceExisting && Directory.Exists(folder))
			Directory.Delete(folder, true);
		Directory.CreateDirectory(folder);
		return Task.FromResult<IFolder>(new FileSystemFolder(folder));
	}

	public Task<IFile> CreateFileAsync(string desiredName, CreationCollisionOption option)
	{
		var file = System.IO.Path.Combine(path, desiredName);
		if (option == CreationCollisionOption.ReplaceExisting || !File.Exists(file))
			File.WriteAllBytes(file, new byte[0]);
		return Task.FromResult<IFile>(new FileSystemFile(file));
	}

	public Task<IList<IFile>> GetFilesAsync()
		=> Task.FromResult<IList<IFile>>(Directory.GetFiles(path).Select(f => (IFile)new FileSystemFile(f)).ToList());
}

public class FileSystemFile : IFile
{
	public FileSystemFile(string path) => Path = path;

	public string Name => System.IO.Path.GetFileName(Path);
	public string Path { get; }

	public Task<Stream> OpenAsync(FileAccess fileAccess)
		=> Task.FromResult<Stream>(new FileStream(Path, FileMode.Open, System.IO.FileAccess.ReadWrite));

	public Task DeleteAsync()
	{
		File.Delete(Path);
		return Task.CompletedTask;
	}
}
