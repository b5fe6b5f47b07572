/*
 * Builds one read-only HTML page that lists remarks grouped by a key. Each group key becomes an h3
 * heading. Each remark becomes an h1 with its activity followed by an h2 with its text. The whole
 * markup sits between the header and footer constants and is added to the form as a single
 * HtmlItem. The form summary shows how many remarks were written out.
 */
using System.Collections.Generic;
using System.Linq;
using BrabeTia;
using BrabeTia.InputForm;
using Pflanzenbau.Data;
using static BrabeTia.InputForm.FormListView;

namespace Pflanzenbau
{
    public class CommentForm : Form
    {

        #region Members

        /// <summary>
        /// The style block sets the look of the three heading levels the builders below emit. h1
        /// and h2 have small margins so a remark's activity and text read as one block, and h3 has
        /// top padding to separate groups.
        /// </summary>
        protected const string header = @"
        <html>
          <head>
            <style type=text/css>
             body { font-family: GothamRounded-Bold, helvetica, san-serif; color: #222222; }
              h1 { font-weight: bold; font-size: 100%; text-align: left; padding-bottom: 0.1em; margin-bottom: 0px; }
              h2 { font-weight: normal; font-size: 100%;  margin-top: 0.1em; margin-right: 0.5em; padding-bottom: 0.4em; }
              h3 { font-weight: normal; text-align: left; font-size: 110%; padding-top: 0.8em; }
            </style>
          </head>
          <body>";

        protected const string footer = @"
          </body>
        </html>";
        #endregion Members

        #region Constructors

        /// <summary>
        /// Creates a new instance of <see cref="CommentForm"/>
        /// </summary>
        public CommentForm(List<IGrouping<string, BemerkungInfo>> sections) : base(Translate.Bemerkungen)
        {
            // The page is built by string concatenation in display order: header, then per group
            // its h3 and remarks, then footer.
            string comment = header;
            // Counts remarks, not groups, so two groups with three remarks each give 6.
            int count = 0;

            foreach (var group in sections)
            {
                comment += BuildHeadline3(group.Key);
                foreach (BemerkungInfo bemerkung in group)
                {
                    comment += CreateBemerkung(bemerkung);
                    count++;
                }
            }

            comment += footer;
            this.Add(new HtmlItem(comment));

            // Picks the singular wording only for exactly one remark; 0 and every other count use
            // the plural, e.g. "0 Einträge".
            if (count == 1)
            {
                this.Summary = $"1 {Translate.Eintrag}";
            }
            else
            {
                this.Summary = $"{count} {Translate.Einträge}";
            }
            this.LongSummary = true;
        }
        /// <summary>
        /// Emits the activity as h1 directly followed by the remark text as h2.
        /// </summary>
        private string CreateBemerkung(BemerkungInfo b)
        {
            return BuildHeadline1(b.Taetigkeit) + BuildHeadline2(b.Text);
        }

        private string BuildHeadline1(string text)
        {
            return SurroundWithHeadlineTag(text, 1);
        }

        private string BuildHeadline2(string text)
        {
            return SurroundWithHeadlineTag(text, 2);
        }

        private string BuildHeadline3(string text)
        {
            return SurroundWithHeadlineTag(text, 3);
        }

        /// <summary>
        /// Wraps text in a heading tag of the given level, e.g. ("Ernte", 3) gives
        /// "&lt;h3&gt;Ernte&lt;/h3&gt;".
        /// </summary>
        private string SurroundWithHeadlineTag(string text, int headlineNumber)
        {
            return $"<h{headlineNumber}>{text}</h{headlineNumber}>";
        }

        #endregion Constructors

    }

}
