/*
 * Contract for showing a tool modally and closing it, signalling ShowsTool changes.
 */
using System;

namespace Pelrenia.App.Api.InCab
{
	public interface IModalToolService
	{
		event Action ShowsToolChanged;

		bool ShowsTool { get; }

		void Show(ITool tool);

		void Close();
	}
}
