// Stand-in for the document host's scripting API, which the host supplies and which can't run
// here: an in-memory document with the members the actions call, and what a caller needs to open
// a document, select a frame and set variables.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Pageflex.Scripting {
	public static class Application {
		public static Document CurrentDocument { get; set; }
		public static Range SelectedRange { get; set; }
		public static Element[] SelectedShapes { get; set; } = new Element[0];
		public static Dictionary<string, string> Variables { get; } = new();
		public static Dictionary<string, string> UserStrings { get; } = new();

		public static Variable GetVariable(string name) {
			if (!Variables.TryGetValue(name, out string value))
				throw new Exceptions.ElementNotFoundException("No variable named " + name + ".");
			return new Variable { Value = value };
		}
		public static void SetUserString(string name, string value, bool persistent) {
			UserStrings[name] = value;
		}
		public static void Log(string message) {
			Console.WriteLine(message);
		}
	}

	public class Variable {
		public string Value { get; internal set; }
	}

	public class Measurement {
		public enum Units { Points }
		public double Points { get; }

		public Measurement(double value, Units units) {
			Points = value;
		}
		public static implicit operator Measurement(string text) {
			if (!text.EndsWith("pt") || !double.TryParse(text.Substring(0, text.Length - 2), NumberStyles.Float, CultureInfo.InvariantCulture, out double points))
				throw new Exceptions.InvalidMeasurementException("Not a measurement: " + text);
			return new Measurement(points, Units.Points);
		}
		public static Measurement operator +(Measurement a, Measurement b) {
			return new Measurement(a.Points + b.Points, Units.Points);
		}
		public override string ToString() {
			return Points.ToString(CultureInfo.InvariantCulture) + "pt";
		}
	}

	// One run of text, or a range made of runs.
	public class Range {
		readonly Range[] runs;
		Measurement fontSize;
		string textColor;
		public string Text { get; }

		public Range(string text, Measurement fontSize) {
			Text = text;
			this.fontSize = fontSize;
		}
		public Range(params Range[] runs) {
			this.runs = runs;
		}
		public Range[] ContentRanges => runs ?? new[] { this };
		public Measurement FontSize {
			get => fontSize;
			set {
				if (value.Points < 0.1)
					throw new Exceptions.ValueTooSmallException("Font size below 0.1pt.");
				Measurement old = fontSize;
				Application.CurrentDocument?.RecordUndo(() => fontSize = old);
				fontSize = value;
			}
		}
		public string TextColor {
			get => textColor;
			set {
				foreach (Range run in ContentRanges)
					run.textColor = value;
			}
		}
	}

	public interface ITextContainer {
		Range Contents { get; }
	}

	public class Element {
		Element parent;
		readonly List<Element> children = new();
		public string Name { get; }

		public Element(string name, params Element[] children) {
			Name = name;
			foreach (Element child in children) {
				child.parent = this;
				this.children.Add(child);
			}
		}
		public Element NextElementInTree => children.Count > 0 ? children[0] : NextNonDescendantElementInTree;
		public Element NextNonDescendantElementInTree {
			get {
				for (Element e = this; e.parent != null; e = e.parent) {
					int i = e.parent.children.IndexOf(e);
					if (i + 1 < e.parent.children.Count)
						return e.parent.children[i + 1];
				}
				return null;
			}
		}
	}

	public class AreaTemplate : Element {
		public bool IsVisible { get; set; } = true;
		public string FillColor { get; set; }

		public AreaTemplate(string name, params Element[] children) : base(name, children) {
		}
	}

	public class TextFrame : Element, ITextContainer {
		public Range Contents { get; }

		public TextFrame(string name, Range contents) : base(name) {
			Contents = contents;
		}
	}

	public class Page {
		readonly Document document = Application.CurrentDocument;
		public string Template { get; }

		// A page built on the template, in the current document once it is inserted.
		public Page(string template) {
			Template = template;
		}
		public void InsertAfter(Page page) {
			document.Pages.Insert(document.Pages.IndexOf(page) + 1, this);
		}
		public void Delete() {
			document.Pages.Remove(this);
		}
	}

	public class Document {
		readonly Element root;
		List<Action> undoSection, lastUndoSection;
		public List<Page> Pages { get; } = new();
		public Measurement PageWidth { get; set; }
		public Measurement PageHeight { get; set; }
		public string[] TableOfContents { get; private set; } = new string[0];

		public Document(params Element[] elements) {
			root = new Element(null, elements);
		}
		IEnumerable<Element> Elements {
			get {
				for (Element e = root.NextElementInTree; e != null; e = e.NextElementInTree)
					yield return e;
			}
		}
		public Element FindElement(string name) {
			return Elements.FirstOrDefault(e => e.Name == name);
		}
		public Page GetPage(uint number) {
			return Pages[(int)number - 1];
		}
		public void UpdateTablesOfContents() {
			TableOfContents = Pages.Select((p, i) => (i + 1) + " " + p.Template).ToArray();
		}
		public ITextContainer[] OverflowingTextContainers => Elements.OfType<TextFrame>().Where(Overflows).ToArray();
		// A plain layout: each line of the text is as high as the largest run's font size.
		bool Overflows(TextFrame frame) {
			Range[] runs = frame.Contents.ContentRanges;
			int lines = string.Concat(runs.Select(r => r.Text)).Split('\n').Length;
			return lines * runs.Max(r => r.FontSize.Points) > PageHeight.Points;
		}

		public void BeginUndoSection() {
			undoSection = new List<Action>();
		}
		public void EndUndoSection() {
			lastUndoSection = undoSection;
			undoSection = null;
		}
		// Puts back what the last section changed, latest change first.
		public void Undo() {
			lastUndoSection.Reverse();
			lastUndoSection.ForEach(undo => undo());
		}
		internal void RecordUndo(Action undo) {
			undoSection?.Add(undo);
		}
	}
}

namespace Pageflex.Scripting.Exceptions {
	public class InvalidMeasurementException : Exception {
		public InvalidMeasurementException(string message) : base(message) { }
	}
	public class ValueTooSmallException : Exception {
		public ValueTooSmallException(string message) : base(message) { }
	}
	public class ElementNotFoundException : Exception {
		public ElementNotFoundException(string message) : base(message) { }
	}
}
