/*
 * Base class that carries one settable DateTime value for derived types.
 */
using System;

namespace ManagementBase.Data
{
	public class DokumentationBase
	{
		public DateTime Zeitpunkt { get; set; }
	}
}
