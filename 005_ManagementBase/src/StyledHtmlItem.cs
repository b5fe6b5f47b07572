using System;
using System.Text;
using BrabeTia.InputForm;

namespace ManagementBase
{
	/// <summary>An HTML fragment shown as a page in the app's font and colours.</summary>
	public class StyledHtmlItem : HtmlItem
	{
		public StyledHtmlItem(string html) : base(
			"<html><head><meta name=\"viewport\" content=\"width=device-width, initial-scale=1.0\"></head>"
			+ "<body style=\"margin:0;padding:0;font-family:helvetica,sans-serif;font-size:14px;color:#333333;\">"
			+ html + "</body></html>")
		{
		}
	}

	/// <summary>
	/// Builds an HTML table: Init starts a new table with one CSS style per column (none for null),
	/// SetAlign marks the columns that are left aligned (the others are right aligned), a header spans
	/// all columns. Cell texts are HTML (e.g. "&amp;nbsp;").
	/// </summary>
	public class HtmTable
	{
		readonly StringBuilder rows = new StringBuilder();
		string[] styles = new string[0];
		bool[] leftAligned = new bool[0];

		public void Init(params string[] columnStyles)
		{
			rows.Clear();
			styles = columnStyles ?? new string[0];
			leftAligned = new bool[0];
		}

		public void SetAlign(params bool[] leftAligned)
		{
			this.leftAligned = leftAligned ?? new bool[0];
		}

		int Columns => Math.Max(1, Math.Max(styles.Length, leftAligned.Length));

		public void AppendHeader(string text)
		{
			rows.Append($"<tr><th colspan=\"{Columns}\" style=\"text-align:left;padding-top:10px;\">{text}</th></tr>");
		}

		public void AppendHeaderRow(params string[] cells) => AppendCells("th", cells);

		public void AppendRow(params string[] cells) => AppendCells("td", cells);

		void AppendCells(string tag, string[] cells)
		{
			rows.Append("<tr>");
			for (int i = 0; i < cells.Length; i++)
			{
				var style = (i < styles.Length ? styles[i] : "") + "text-align:" + (i < leftAligned.Length && !leftAligned[i] ? "right" : "left") + ";";
				rows.Append($"<{tag} style=\"{style}\">{cells[i]}</{tag}>");
			}
			rows.Append("</tr>");
		}

		public FormItem HtmlItem()
		{
			return new StyledHtmlItem("<table style=\"width:100%;border-collapse:collapse;\">" + rows + "</table>");
		}
	}
}
