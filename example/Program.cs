// Plays the document host's part on the stand-in of stubs/: opens a sample document and runs
// actions by name, as the host's Application.ExecuteAction() would.
using System;
using System.Linq;
using System.Reflection;
using Pageflex.Scripting;
using Range = Pageflex.Scripting.Range;

Element first = new AreaTemplate("Grid", new AreaTemplate("Row1"), new AreaTemplate("Row2"), new AreaTemplate("Row3") { IsVisible = false }, new AreaTemplate("Row4"));
Document d = new Document(first, new AreaTemplate("Footer"),
	new TextFrame("Title", new Range(new Range("Spring ", "18pt"), new Range("sale", "12pt"))),
	new TextFrame("Body", new Range(string.Join("\n", Enumerable.Repeat("line", 10)), "12pt")));
d.PageWidth = "300pt";
d.PageHeight = "200pt";
// Must precede the pages: Page copies Application.CurrentDocument when built and inserts or
// deletes through that copy.
Application.CurrentDocument = d;
d.Pages.Add(new Page("Main"));
d.Pages.Add(new Page("Main"));
d.UpdateTablesOfContents();

int next = 0;
if (args.Length > 1 && args[0] == "--select") {
	Application.SelectedShapes = new[] { d.FindElement(args[1]) };
	next = 2;
}
// Splitting at the first '=' only, A=b=c sets A to b=c; the first argument without '=' ends the
// variables.
for (; next < args.Length && args[next].Contains('='); next++) {
	string[] variable = args[next].Split('=', 2);
	Application.Variables[variable[0]] = variable[1];
}
try {
	while (next < args.Length) {
		MethodInfo action = typeof(Actions).GetMethod(args[next]) ?? throw new ArgumentException("No action named " + args[next] + ".");
		int count = action.GetParameters().Length;
		// With two parameters at next = 2, args[3] and args[4] go in as strings and next becomes
		// 5.
		action.Invoke(null, args.Skip(next + 1).Take(count).ToArray());
		next += 1 + count;
	}
} catch (Exception e) {
	// Invoke wraps an action's exception, so its inner message is the one shown.
	Console.Error.WriteLine((e.InnerException ?? e).Message);
	return 1;
}

Console.WriteLine($"Page size: {d.PageWidth} x {d.PageHeight}");
Console.WriteLine("Table of contents: " + string.Join(", ", d.TableOfContents));
// Pre-order walk: Grid, its rows, then the later siblings Footer, Title and Body.
for (Element e = first; e != null; e = e.NextElementInTree) {
	if (e is TextFrame frame)
		Console.WriteLine($"{e.Name}: text colour {frame.Contents.ContentRanges[0].TextColor}, font sizes {string.Join(" ", frame.Contents.ContentRanges.Select(r => r.FontSize.ToString()))}");
	else
		Console.WriteLine($"{e.Name}: fill {((AreaTemplate)e).FillColor}");
}
// Only a non-empty error is printed; a successful action leaves an empty one.
if (Application.UserStrings.TryGetValue("DocumentActionError", out string error) && error != "")
	Console.WriteLine("DocumentActionError: " + error);
return 0;
