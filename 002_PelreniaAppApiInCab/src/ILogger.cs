/*
 * Severity levels and a logger contract for objects, strings and exceptions, with a settable
 * history.
 */
using System;
using System.Text;

namespace Pelrenia.App.Api.InCab
{
	public enum Severity
	{
		unknown,
		Info,
		Warning,
		/// <summary>
		/// Error is set to 4, so the values are 0, 1, 2 and 4.
		/// </summary>
		Error=4,
	}

	public interface ILogger
	{
		bool NoLogDetails { get; set; }

		void Log(object anObject, Severity severity = Severity.unknown);

		void Log(string message, Severity severity = Severity.unknown);

		void Log(Exception exc, Severity severity = Severity.Error);

		StringBuilder History { get; set; }
	}
}
