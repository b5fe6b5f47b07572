/*
 * Contract for a tool with a name, an icon glyph, navigation content, and enter and exit calls.
 */
namespace Pelrenia.App.Api.InCab
{
	public interface ITool
	{
		string Name { get; }
		char Icon { get; }
		object NavigationBarContent { get; }

		object Enter();
		void Exit();
	}
}
