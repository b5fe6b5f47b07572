/*
 * Base class for forms that display a legal text as HTML. A subclass supplies Body, and Source
 * wraps it between the fixed header (meta tags and CSS) and the footer. The constructor adds a
 * single HtmlItem built from that source. LoadFromFile lets subclasses read a localized asset,
 * falling back through other languages.
 */
using BrabeTia.InputForm;
using Pflanzenbau.Data;
using System.Collections.Generic;

namespace Pflanzenbau.Settings
{
    public abstract class LegalForm : BrabeTia.InputForm.Form
    {
        protected const string header = @"
        <html>
          <head>
            <meta content=""text/html; charset=UTF-8"">
            <meta name=""format-detection"" content=""telephone=no"">
            <style type=""text/css"">
              body { font-family: ""GothamRounded-Bold"", helvetica, san-serif; font-size: 14px; color: #222222;
              margin-top: 17px; margin-left: 10px; line-height: 20px;
              }
              p { margin: 0px 0px 10px 0px }
              h3 { font-weight: bold; font-size: 14px }
              sup { line-height: 0px; font-size: 12px; }
            </style>
          </head>
          <body>";

        protected const string footer = @"
          </body>
        </html>";

        protected abstract string Body { get; }

        protected virtual string Source => $"{header}{Body}{footer}";
        
        /// <summary>
        /// AddHtmlItem reads Source, and so Body, during base construction, before any subclass
        /// constructor body runs, so a Body getter must not depend on fields set in the subclass
        /// constructor.
        /// </summary>
        public LegalForm(string name) : base(name)
        {
            AddHtmlItem();
        }

        protected virtual void AddHtmlItem()
        {
            Add(new HtmlItem(Source, false));
        }

        protected string LoadFromFile(string name)
        {
            // Try order example: with language "fr" the files are name_fr.html, name_en.html, then
            // name_de.html; with "en" they are name_en.html, then name_de.html, with no duplicate
            // entry.
            var languageSequence = new List<string> { Translate.CurrentLanguageCode };
            if (Translate.CurrentLanguageCode != "en") { languageSequence.Add("en"); }
            if (Translate.CurrentLanguageCode != "de") { languageSequence.Add("de"); }

            foreach (var lang in languageSequence)
            {
                var body = ManagementBase.AssetReader.LoadFile(name + "_" + lang + ".html");
                // A null or empty file counts as missing, and the next language is tried.
                if (!string.IsNullOrEmpty(body))
                {
                    return body;
                }
            }

            // Null when every candidate is empty; Source then interpolates it as an empty body.
            return null;
        }
    }
}
