/*
 * Licensed features and a license contract exposing the serial number, the feature set and the
 * connection state, each with a change event, plus asynchronous activation by code.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Pelrenia.App.Api.InCab.Licensing
{
	public enum Feature
	{
		ISO_UT,
		TMG_Basic
	}

	public interface ILicenseService
	{
		event Action CwiSerialNumberChanged;
		event Action FeaturesChanged;
		event Action CwiConnectionCompleteChanged;

		string CwiSerialNumber { get; }
		IReadOnlyCollection<Feature> Features { get; }

		bool CwiConnectionComplete { get; }

		Task<bool> ActivateFeatures (string activationCode);
	}
}
