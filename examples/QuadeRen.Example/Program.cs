/*
 * Command-line example that loads the print settings beside the executable, prints their parameter
 * strings one per line, then builds a WriteAMark from the configuration directory and writes a
 * bitmap and plotter sheets for every serial into the output directory. Only WriteAMarkException
 * becomes exit code 1; other exceptions propagate.
 */
using System;
using System.IO;
using QuadeRen.WaM;

namespace QuadeRen.Example
{
	/// <summary>
	/// Plays the library's caller: QuadeRen.Example &lt;configuration directory&gt; &lt;output directory&gt; &lt;serial&gt;...
	/// </summary>
	class Program
	{
		static int Main(string[] args)
		{
			PrintSettings settings = new PrintSettings();
			settings.Load(Path.Combine(AppContext.BaseDirectory, "PrintSettings.xml"));
			Console.WriteLine(string.Join(Environment.NewLine, settings.ColumnsParameter, settings.RowsParameter,
				settings.LeftMarginParameter, settings.TopMarginParameter, settings.StepXParameter, settings.StepYParameter,
				settings.TextXParameter, settings.TextYParameter, settings.FontSizeParameter));
			try
			{
				WriteAMark writer = new WriteAMark(args[0]);
				// Every argument after the two directories is a serial; for "cfg out 1001 1002"
				// this gives { "1001", "1002" }.
				string[] serials = args[2..];
				writer.SaveMarkSetToFile(serials, args[1], "bmp");
				// Uses the same serials and directory as the bitmap step.
				writer.PrintMarkSetToFile(serials, args[1], "plt", settings);
				Console.WriteLine("Marks and print sheets saved to " + args[1]);
			}
			catch (WriteAMarkException ex)
			{
				Console.WriteLine(ex.Message);
				return 1;
			}
			return 0;
		}
	}
}
