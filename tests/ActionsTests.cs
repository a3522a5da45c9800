/*
 * Runs each action on a small document rebuilt before every test: Grid with rows Row1 to Row4
 * (Row3 hidden), Footer, a two-run Title, a ten-line Body and two Main pages. Results are read
 * back from element properties, the page size, the table of contents, the DocumentActionError user
 * string and console output caught in log. Every test relies on the constructor clearing the
 * static Application state.
 */
using System;
using System.IO;
using System.Linq;
using Pageflex.Scripting;
using Xunit;
using Range = Pageflex.Scripting.Range;

// One class: the stand-in's Application is static, and xunit runs classes in parallel.
public class ActionsTests {
	readonly Document d;
	readonly StringWriter log = new StringWriter();
	/// <summary>
	/// Kept as a field so TitleSizes reads the very runs the Title frame holds.
	/// </summary>
	readonly Range title = new Range(new Range("Spring ", "18pt"), new Range("sale", "12pt"));

	/// <summary>
	/// xunit builds a new instance for each test, so this resets the shared static state every
	/// time; console output goes to log for the logging asserts.
	/// </summary>
	public ActionsTests() {
		d = new Document(
			new AreaTemplate("Grid", new AreaTemplate("Row1"), new AreaTemplate("Row2"), new AreaTemplate("Row3") { IsVisible = false }, new AreaTemplate("Row4")),
			new AreaTemplate("Footer"),
			new TextFrame("Title", title),
			new TextFrame("Body", new Range(string.Join("\n", Enumerable.Repeat("line", 10)), "12pt")));
		Application.CurrentDocument = d;
		Application.SelectedRange = null;
		Application.SelectedShapes = new Element[0];
		Application.Variables.Clear();
		Application.UserStrings.Clear();
		d.Pages.Add(new Page("Main"));
		d.Pages.Add(new Page("Main"));
		d.UpdateTablesOfContents();
		Console.SetOut(log);
	}

	string[] TitleSizes => title.ContentRanges.Select(r => r.FontSize.ToString()).ToArray();
	string Fill(string name) => ((AreaTemplate)d.FindElement(name)).FillColor;
	string Error => Application.UserStrings["DocumentActionError"];

	[Fact]
	public void BumpFontSize_ChangesEveryRunOfTheSelection() {
		Application.SelectedShapes = new[] { d.FindElement("Title") };
		Actions.BumpFontSize("3pt");
		Assert.Equal(new[] { "21pt", "15pt" }, TitleSizes);
		Assert.Equal("", Error);

		Range selected = new Range("x", "10pt");
		Application.SelectedRange = selected;
		Actions.BumpFontSize("-2.5pt");
		// The selected range wins over the still-selected Title: 10 - 2.5 = 7.5pt, and Title keeps
		// 21pt and 15pt.
		Assert.Equal("7.5pt", selected.FontSize.ToString());
		Assert.Equal(new[] { "21pt", "15pt" }, TitleSizes);
	}

	[Fact]
	public void BumpFontSize_ReportsErrorsAndKeepsEarlierBumps() {
		Application.SelectedShapes = new[] { d.FindElement("Title") };
		Actions.BumpFontSize("3pt");
		Application.SelectedShapes = new[] { d.FindElement("Title"), d.FindElement("Body") };
		Actions.BumpFontSize("3pt");
		Assert.Equal("Please select some text or a text container.", Error);
		// Two selected shapes are refused, and the earlier bump to 21pt and 15pt is kept.
		Assert.Equal(new[] { "21pt", "15pt" }, TitleSizes);

		Application.SelectedShapes = new[] { d.FindElement("Title") };
		Actions.BumpFontSize("abc");
		Assert.Equal("Could not parse fontSizeDelta. Use a number with units, such as '2pt'.", Error);
	}

	[Fact]
	public void BumpFontSize_TooSmallUndoesTheRunsAlreadyChanged() {
		Application.SelectedShapes = new[] { d.FindElement("Title") };
		Actions.BumpFontSize("-12pt");
		Assert.Equal("Cannot decrease font size lower than 0.1pt.", Error);
		// -12pt takes 18pt to 6pt but 12pt to 0pt, under the 0.1pt floor, so both runs end at
		// their first sizes.
		Assert.Equal(new[] { "18pt", "12pt" }, TitleSizes);
	}

	[Fact]
	public void SetGridColors_AlternatesSwatchesOverTheVisibleAreasInside() {
		Actions.SetGridColors("Grid");
		// With no Avdelingsnavn variable set, the action logs a message naming it.
		Assert.Contains("Avdelingsnavn", log.ToString());

		string[] areas = { "Grid", "Row1", "Row2", "Row3", "Row4", "Footer" };
		Application.Variables["Avdelingsnavn"] = "Belverex";
		Actions.SetGridColors("Grid");
		// Hidden Row3 is skipped without taking a swatch, so Row4 follows Row2 with 1; Grid itself
		// and Footer stay null.
		Assert.Equal(new[] { null, "Belverex1", "Belverex2", null, "Belverex1", null }, areas.Select(Fill));

		Application.Variables["Avdelingsnavn"] = "daldedor";
		Actions.SetGridColors("Grid");
		Assert.Equal(new[] { "DALDEDOR1", "DALDEDOR2" }, new[] { "Row1", "Row2" }.Select(Fill));

		Application.Variables["Avdelingsnavn"] = "Other";
		Actions.SetGridColors("Grid");
		// An unknown name sets an empty fill.
		Assert.Equal("", Fill("Row1"));
	}

	[Fact]
	public void AddSize_TakesTheFirstHeightAtWhichNothingOverflows() {
		Actions.AddSize();
		Assert.Equal("144pt", d.PageHeight.ToString());

		((TextFrame)d.FindElement("Body")).Contents.FontSize = "40pt";
		Actions.AddSize();
		Assert.Equal("365pt", d.PageHeight.ToString());
	}

	[Fact]
	public void ChangeSize_SetsThePageSizeFromTheVariables() {
		Application.Variables["WIDTH"] = "420";
		Application.Variables["HEIGHT"] = "595";
		Actions.ChangeSize();
		Application.Variables["WIDTH"] = "wide";
		Application.Variables["HEIGHT"] = "100";
		// Values without units are taken as points; a bad width throws before either size changes,
		// so the height stays 595pt.
		Assert.Throws<FormatException>(() => Actions.ChangeSize());
		Assert.Equal("420pt 595pt", $"{d.PageWidth} {d.PageHeight}");
	}

	[Fact]
	public void AddPageAndDeletePage_RefreshTheTableOfContents() {
		Actions.AddPage("Cover|1");
		// Cover|1 puts a Cover page after page 1, and the contents are renumbered.
		Assert.Equal(new[] { "1 Main", "2 Cover", "3 Main" }, d.TableOfContents);
		// Without a |number part the call throws.
		Assert.Throws<IndexOutOfRangeException>(() => Actions.AddPage("Cover"));

		Actions.DeletePage("1");
		Assert.Equal(new[] { "1 Cover", "2 Main" }, d.TableOfContents);
		Assert.Throws<FormatException>(() => Actions.DeletePage(""));
	}

	[Fact]
	public void SetBackColor_SetsAndLogsTheFill() {
		Actions.SetBackColor("Red", "Footer");
		Assert.Equal("Red", Fill("Footer"));
		// Log prints the frame name, then the colour.
		Assert.Equal($"Footer{Environment.NewLine}Red{Environment.NewLine}", log.ToString());
	}

	[Fact]
	public void SetTextColor_ColoursEveryRunFromTheArgumentOrTheVariable() {
		Actions.SetTextColor("Blue", "Title");
		Assert.Equal(new[] { "Blue", "Blue" }, title.ContentRanges.Select(r => r.TextColor));
		Actions.SetTextColor("Blue", "Missing");

		// With no COLOR variable, GetVariable throws.
		Assert.Throws<Pageflex.Scripting.Exceptions.ElementNotFoundException>(() => Actions.SetTextColorVar("Title"));
		Application.Variables["COLOR"] = "Green";
		Actions.SetTextColorVar("Title");
		Assert.Equal(new[] { "Green", "Green" }, title.ContentRanges.Select(r => r.TextColor));
	}
}
