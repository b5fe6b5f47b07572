/*
 * Base for dated field records; HarvestYear is a public field and is serialized alongside Datum.
 */
using System;

namespace Pflanzenbau.Data
{
	public class Info
	{
		public System.DateTime Datum { get; set; }

		public int HarvestYear;
	}
}
