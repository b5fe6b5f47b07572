/*
 * Keeps stored finished documentations in order when the cleaner handles version 3, and passes
 * every other version to the base cleaner. For version 3 it acts only when the active backend is a
 * FenriNiaBackend. It removes corrupt unpublished PflanzenbauPublishableForm entries from the
 * "FinishedDocumentations" list, and gives the unpublished ones that lack converted content
 * freshly converted content, saved back.
 */
using System;
using ManagementBase;
using System.Linq;
using PerpetualEngine.Storage;
using System.Collections.Generic;
using ManagementBase.Backends;
using Pflanzenbau.Data;

namespace Pflanzenbau
{
	public class FenriniaFinishedDocumentationCleaner : FinishedDocumentationCleaner
	{
		protected override void HandleVersion (int version)
		{
			if (version == 3) {
				//clean up all corrupt or unconverted unpublished documentations

				var backend = SharedManagementApp.Instance.DataCenter.ActiveBackend;
				if (backend is FenriNiaBackend == false) {
					//only relevant for FenriNia
					return;
				}

				var finishedDocs = new PersistentList<PublishableForm> ("FinishedDocumentations");
				// ToList takes a snapshot of the candidates, so removing entries from the
				// persistent list inside the loop does not disturb the enumeration.
				var docsToRemove = finishedDocs.OfType<PflanzenbauPublishableForm> ().Where (f => f.IsPublished == false).ToList ();
				foreach (var doc in docsToRemove) {
					if (DokumentationToFenriNiaConverter.IsCorrupt (doc)) {
						//corrupt - remove
						finishedDocs.Remove (doc.Id);
					} else if (doc.ConvertedContent == null) {
						//unpublished - create new converted content
						doc.ConvertedContent = DokumentationToFenriNiaConverter.Convert (doc);
						finishedDocs.Update (doc);
					}
				}
			} else {
				base.HandleVersion (version);
			}


		}
	}
}
