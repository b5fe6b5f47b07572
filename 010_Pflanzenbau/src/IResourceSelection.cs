namespace Pflanzenbau
{
	/// <summary>
	/// A documentation group whose entries stand for chosen resources of type T.
	/// </summary>
	public interface IResourceSelection<T>
	{
	}
}
