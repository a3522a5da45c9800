using System;
using PF = Pageflex.Scripting;
using Exceptions = Pageflex.Scripting.Exceptions;

// Actions may have parameters, and they can be passed to the action
// from either JavaScript or in var:: text. Actions get executed when
// Application.ExecuteAction() is called, either from JavaScript or
// var:: text.

public class Actions {

	public static void BumpFontSize(String fontSizeDelta){
		/// <summary>
		/// For the current selection, increment the font size by a
		/// specified amount.
		/// </summary>
		/// <param name="fontSizeDelta">the amount to increment the font size by, e.g. "3pt". This
		/// amount may be negative, in which case the font size is decremented.</param>

		/// <seealso cref='Actions'/>

		PF.Document d = PF.Application.CurrentDocument;
		// Set an undo boundary
		d.BeginUndoSection();

		// If some text is selected, we get its range directly. Otherwise, if a text frame is selected we
		// get its contents. This allows us to work with either text selections or text frame selections.
		PF.Range r = null;
		String errorMessage = "";
		// A text selection takes precedence over a selected frame. More than one selected shape
		// counts as no selection.
		if (PF.Application.SelectedRange != null) {
			r = PF.Application.SelectedRange;
		} else if (PF.Application.SelectedShapes.Length == 1 && PF.Application.SelectedShapes[0] is PF.ITextContainer) {
			r = ((PF.ITextContainer) PF.Application.SelectedShapes[0]).Contents;
		} else {
			errorMessage = "Please select some text or a text container.";
		}

		if (r != null) {
			try {
				// Iterate through the content ranges
				foreach (PF.Range r2 in r.ContentRanges) {
					// For each content range, increment the font size
					r2.FontSize += fontSizeDelta;
				}
			} catch (Exceptions.InvalidMeasurementException) {
				// If we catch this exception, it means that the string given
				// for fontSizeDelta was not parseable as a Measurement
				errorMessage = "Could not parse fontSizeDelta. Use a number with units, such as '2pt'.";
			} catch (Exceptions.ValueTooSmallException) {
				// If we catch this exception, it means we were told to decrement by too much.
				errorMessage = "Cannot decrease font size lower than 0.1pt.";
			}
		}

		// Put an end to the undo section
		d.EndUndoSection();

		// Report our result to the user
		PF.Application.SetUserString("DocumentActionError", errorMessage, false);

		// If an error occurred we undo our undo section.
		if (errorMessage != "")
			d.Undo();
	}
	/// <summary>
	/// Shades each visible area template inside the named area, skipping the area itself,
	/// alternating between two swatches chosen by department. Catches only a missing element; other
	/// failures propagate.
	/// </summary>
	public static void SetGridColors(string AreaTemplateName) {
		try {
			Pageflex.Scripting.Variable v = Pageflex.Scripting.Application.GetVariable("Avdelingsnavn");
			Pageflex.Scripting.Document d = Pageflex.Scripting.Application.CurrentDocument;
			Pageflex.Scripting.Element e = d.FindElement(AreaTemplateName);
			int i = 0;
			string color1 = "";
			string color2 = "";
			// Only these two department values are matched, case as written. Any other value
			// leaves both colours empty, and that empty string is still assigned as the fill.
			if (v.Value == "Belverex") {
				color1 = "Belverex1";
				color2 = "Belverex2";
			} else if (v.Value == "daldedor") {
				color1 = "DALDEDOR1";
				color2 = "DALDEDOR2";
			}
			// The walk stops at the first element after this subtree, so only descendants of the
			// named area are visited, in tree order.
			Pageflex.Scripting.Element e2 = e.NextNonDescendantElementInTree;
			for (Pageflex.Scripting.Element e3 = e; e3 != e2; e3 = e3.NextElementInTree) {
				if (e3 is Pageflex.Scripting.AreaTemplate) {
					Pageflex.Scripting.AreaTemplate e4 = (Pageflex.Scripting.AreaTemplate)e3;
					if (e4.IsVisible && e4.Name != AreaTemplateName) {
						// The counter advances only for coloured areas, so hidden areas do not
						// break the alternation. Visible areas one, two and three get color1,
						// color2 and color1.
						if (i % 2 == 0)
							e4.FillColor = color1;
						else
							e4.FillColor = color2;
						i++;
					}
				}
			}
		}
		catch (Pageflex.Scripting.Exceptions.ElementNotFoundException e) {
			Pageflex.Scripting.Application.Log(e.Message);
		}
	}
	/// <summary>
	/// Tries each height in points from smallest to largest and stops at the first one where no
	/// text container overflows. If none fits, the page is left at the last size, 365pt.
	/// </summary>
	public static void AddSize() {
		double[] sizes = new double[] { 71, 107, 144, 181, 218, 254, 291, 365 };
		Pageflex.Scripting.Document d = Pageflex.Scripting.Application.CurrentDocument;
		foreach (double height in sizes) {
			d.PageHeight = new Pageflex.Scripting.Measurement(height, Pageflex.Scripting.Measurement.Units.Points);
			if (d.OverflowingTextContainers.Length == 0) {
				break;
			}
		}
	}
	/// <summary>
	/// Both variables are read as plain numbers in points. Parsing uses the current culture, and a
	/// non-numeric value throws before any size changes.
	/// </summary>
	public static void ChangeSize() {
		Pageflex.Scripting.Variable vBreidde = Pageflex.Scripting.Application.GetVariable("WIDTH");
		Pageflex.Scripting.Variable vLengde = Pageflex.Scripting.Application.GetVariable("HEIGHT");
		double newwidth = double.Parse(vBreidde.Value);
		double newheight = double.Parse(vLengde.Value);
		Pageflex.Scripting.Document d = Pageflex.Scripting.Application.CurrentDocument;
		d.PageHeight = new Pageflex.Scripting.Measurement(newheight, Pageflex.Scripting.Measurement.Units.Points);
		d.PageWidth = new Pageflex.Scripting.Measurement(newwidth, Pageflex.Scripting.Measurement.Units.Points);
	}
	
	public static void AddPage(String sourcePage) {
		// Expects "template|page", such as "Main|2". Without a '|', indexing parts[1] throws.
		String[] parts = sourcePage.Split('|');
		String templateName = parts[0];
		String pageNumber = parts[1];
		Pageflex.Scripting.Document d = Pageflex.Scripting.Application.CurrentDocument;
		// Fetches the page by number; an unparseable or negative number throws here.
		Pageflex.Scripting.Page p1 = d.GetPage(UInt32.Parse(pageNumber));
		Pageflex.Scripting.Page p = new Pageflex.Scripting.Page(templateName);
		p.InsertAfter(p1);
		d.UpdateTablesOfContents();
	}
	public static void DeletePage(String currentPage) {
		Pageflex.Scripting.Document d = Pageflex.Scripting.Application.CurrentDocument;
		// The page number must parse as an unsigned integer, so empty or negative text throws
		// before anything is deleted.
		Pageflex.Scripting.Page p = d.GetPage(UInt32.Parse(currentPage));
		p.Delete();
		// Page numbering changes after a delete, so tables of contents are refreshed afterwards.
		d.UpdateTablesOfContents();
	}

	public static void SetBackColor(string backgroundcolor, string AreaTemplateName) {
		Pageflex.Scripting.Document d = Pageflex.Scripting.Application.CurrentDocument;
		Pageflex.Scripting.AreaTemplate e = (Pageflex.Scripting.AreaTemplate)d.FindElement(AreaTemplateName);
		e.FillColor = backgroundcolor;
		Pageflex.Scripting.Application.Log(e.Name);
		Pageflex.Scripting.Application.Log(e.FillColor);
	}
	public static void SetTextColor(string textcolor, string TextFrameName) {
		Pageflex.Scripting.Document d = Pageflex.Scripting.Application.CurrentDocument;
		Pageflex.Scripting.Element e = d.FindElement(TextFrameName);
		// A missing frame is skipped silently, but an element that is not a text frame still
		// throws on the cast.
		if (e!= null)
			((Pageflex.Scripting.TextFrame)e).Contents.TextColor = textcolor;
	}
	public static void SetTextColorVar(string TextFrameName) {
		Pageflex.Scripting.Variable vColor = Pageflex.Scripting.Application.GetVariable("COLOR");
		
		Pageflex.Scripting.Document d = Pageflex.Scripting.Application.CurrentDocument;
		Pageflex.Scripting.Element e = d.FindElement(TextFrameName);
		if (e != null)
			((Pageflex.Scripting.TextFrame)e).Contents.TextColor = vColor.Value;
	}
}
