/*
 * Builds a form that asks whether all chosen fields could be completed, with the translated
 * question shown as centred bold HTML. The yes button calls the controller's
 * AusbringenFertigstellen, and the no button calls RestFlächenAngeben to enter the remaining
 * areas.
 */
using BrabeTia.InputForm;

namespace Pflanzenbau
{
	public class ElledorFinishForm : ElledorForm
	{
        ElledorController controller;
		public ElledorFinishForm(ElledorController controller)
            :base(Translate.SchlägeAbschließen)
		{
            this.controller = controller;
            // The format-detection meta keeps the web view from turning numbers in the text into
            // telephone links.
            string content = "<!DOCTYPE html>\n" +
                             "<html>\n" +
                             "<head>\n" +
                             "    <meta http-equiv=\"content-type\" content=\"text/html; charset=utf-8\">\n" +
                             "    <meta name=\"format-detection\" content=\"telephone=no\">\n" +
                             "    <style type=\"text/css\">\n" +
                             "      body { font-family: \"GothamRounded-Bold\", helvetica, san-serif; font-size: 17px; font-weight:bold; text-align:center; color: #222222; \n" +
                             "      }\n" +
                             "    </style>\n" +
                             "  </head>\n" +
                             "<body>"+Translate.KonntenSieAlleGewähltenSchlägeFertigstellen+"</body>\n" +
                             "</html>\n";

            Add(new HtmlItem(content, false));
            Add(new ButtonItem(Translate.JaFertig, controller.AusbringenFertigstellen));
            Add(new ButtonItem(Translate.NeinRestflächeAngeben, controller.RestFlächenAngeben));
		}
	}

}
