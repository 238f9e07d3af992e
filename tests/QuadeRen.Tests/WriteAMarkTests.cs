/*
 * Tests WriteAMark by reaching its non-public members through reflection on an instance whose
 * constructor never ran. Each test gets a fresh temporary directory, which Dispose deletes. Tests
 * that need a serial list build it first with FormatInputFile or GenerateInputFile, then pass the
 * resulting file to the mark or print job.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using QuadeRen.WaM;
using Xunit;

namespace QuadeRen.Tests
{
	/// <summary>
	/// The licence stand-in always refuses, so the mark jobs are tried behind the licence check: on a
	/// WriteAMark made without its constructor, through the private members that each public method
	/// calls once Validate has passed, with the arguments that it hands them (a new WriteAMark's
	/// defaults). One class, so that the tests writing "source.inp" never run at once.
	/// </summary>
	public class WriteAMarkTests : IDisposable
	{
		/// <summary>
		/// The constructor would throw, because no licence file can be loaded; this instance skips
		/// it so the instance helpers can be called.
		/// </summary>
		readonly WriteAMark behindLicence = (WriteAMark)RuntimeHelpers.GetUninitializedObject(typeof(WriteAMark));
		/// <summary>
		/// xUnit builds a new instance for each test, so every test writes into its own directory.
		/// </summary>
		readonly string dir = Directory.CreateTempSubdirectory().FullName;

		static object Call(object target, string name, params object[] args)
		{
			// Searching only non-public members keeps the public overloads of the same name out of
			// the lookup, for example the public instance SaveMarkSetToFile. DoNotWrapExceptions
			// lets Assert.Throws see WriteAMarkException itself rather than a
			// TargetInvocationException.
			BindingFlags flags = BindingFlags.NonPublic | (target == null ? BindingFlags.Static : BindingFlags.Instance);
			return typeof(WriteAMark).GetMethod(name, flags).Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
		}

		public void Dispose()
		{
			Directory.Delete(dir, true);
		}

		[Fact]
		public void LicenceIsLoadedOnConstructionAndEveryJobStopsAtItsCheck()
		{
			WriteAMarkException ex = Assert.Throws<WriteAMarkException>(() => new WriteAMark(dir));
			// The new directory is empty, so loading the licence file from it fails.
			Assert.Equal("Unable To Load Configuration File: " + Path.Combine(dir, "orbidlicense.olc"), ex.Message);
			ex = Assert.Throws<WriteAMarkException>(() => new WriteAMark());
			// The default location is not fixed here, so only the message prefix is checked.
			Assert.StartsWith("Unable To Load Configuration File: ", ex.Message);

			string source = Path.Combine(dir, "serials.txt");
			File.WriteAllText(source, "1001\n");
			// No licence state was loaded, so the public job stops at its check.
			ex = Assert.Throws<WriteAMarkException>(() => behindLicence.SaveMarkSetToFile(source, dir, "bmp"));
			Assert.StartsWith("There Are No Authorized Marks Remaining", ex.Message);
			ex = Assert.Throws<WriteAMarkException>(() => Call(behindLicence, "Validate", 0));
			Assert.StartsWith("Unable to Validate MAC Address", ex.Message);
			// The check runs before any mark is written.
			Assert.False(File.Exists(Path.Combine(dir, "1001.bmp")));
		}

		[Fact]
		public void Get2DMIMarkReturnsTheBmpOfTheSerial()
		{
			byte[] mark = (byte[])Call(null, "Get2DMIMark", 1, 1001UL, "82f", "bmp", 40, 24);

			// BMP header: the "BM" signature, the file size at offset 2, the width at 18 and the
			// height at 22, matching the requested 40 by 24.
			Assert.Equal("BM", System.Text.Encoding.ASCII.GetString(mark, 0, 2));
			Assert.Equal(mark.Length, BitConverter.ToInt32(mark, 2));
			Assert.Equal(40, BitConverter.ToInt32(mark, 18));
			Assert.Equal(24, BitConverter.ToInt32(mark, 22));
			Assert.NotEqual(mark, (byte[])Call(null, "Get2DMIMark", 1, 1002UL, "82f", "bmp", 40, 24));
		}

		[Fact]
		public void SaveMarkToFileWritesTheMarkAndThrowsTheLibraryTextOnFailure()
		{
			string file = Path.Combine(dir, "mark.bmp");
			Call(null, "SaveMarkToFile", 1, 1001UL, "82f", "bmp", 256, 256, 72, 72, file);
			// The written file holds exactly the bytes Get2DMIMark returns for the same arguments.
			Assert.Equal((byte[])Call(null, "Get2DMIMark", 1, 1001UL, "82f", "bmp", 256, 256), File.ReadAllBytes(file));

			WriteAMarkException ex = Assert.Throws<WriteAMarkException>(() =>
				Call(null, "SaveMarkToFile", 1, 1001UL, "82f", "bmp", 256, 256, 72, 72, Path.Combine(dir, "missing", "mark.bmp")));
			Assert.Equal("Unable to write the mark file", ex.Message);
		}

		// The input-file set and Benchmark share these members; these are Benchmark's arguments.
		[Fact]
		public void InputFileSetWritesAMarkForEachCommaSeparatedSerial()
		{
			object[] args = { Path.Combine(dir, "serials.txt") };
			File.WriteAllText((string)args[0], "11,12,13\n14\n");

			// "11,12,13\n14\n" is split on commas and line breaks, so it yields four serials
			// rewritten one per line.
			Assert.Equal(4L, Call(behindLicence, "FormatInputFile", args));
			Assert.Equal(new[] { "11", "12", "13", "14" }, File.ReadAllLines((string)args[0]));
			Call(null, "SaveMarkSetToFile", 1, "82f", "bmp", 256, 256, 72, 72, "bmp", (string)args[0], dir, 1, (int)BenchmarkLoggingType.ErrorsOnly);
			foreach (string serial in new[] { "11", "12", "13", "14" })
			{
				Assert.True(File.Exists(Path.Combine(dir, serial + ".bmp")), serial);
			}
		}

		[Fact]
		public void SerialArrayIsSavedAsTwoSetsAtOnce()
		{
			string optionalDir = Directory.CreateDirectory(Path.Combine(dir, "optional")).FullName;
			object[] args = { new[] { "1001", "1002" }, null };
			// Reflection copies the output parameter back into args, so args[1] then holds the
			// path of the written serial file.
			Assert.Equal(2L, Call(behindLicence, "GenerateInputFile", args));

			Call(null, "SaveMarkSetsToFile", 36, "82f", "bmp", 256, 256, 72, 72, "bmp", (string)args[1], dir, 0, 0, optionalDir, "plt");
			foreach (string serial in new[] { "1001", "1002" })
			{
				Assert.True(File.Exists(Path.Combine(dir, serial + ".bmp")));
				Assert.True(File.Exists(Path.Combine(optionalDir, serial + ".plt")));
			}
		}

		static object[] PrintArguments(string sourceFile, string outputDirectory, PrintSettings settings)
		{
			// The order follows the private PrintMarkSetToFile parameters, with the print fields
			// taken from settings.
			return new object[] { 1, "82f", "82fm", "bmp", 256, 256, 72, 72, "plt", sourceFile, outputDirectory, 0, 0,
				settings.NumberOfCopies, settings.StartingLocationX, settings.StartingLocationY,
				settings.ColumnsParameter, settings.RowsParameter, settings.LeftMarginParameter, settings.TopMarginParameter,
				settings.StepXParameter, settings.StepYParameter, settings.TextXParameter, settings.TextYParameter,
				settings.FontSizeParameter, settings.PrintType };
		}

		[Fact]
		public void PrintMarkSetLaysTheCopiesOnSheetsFromTheStartingSlot()
		{
			object[] args = { new[] { "11", "12" }, null };
			Call(behindLicence, "GenerateInputFile", args);
			// Two columns and one row give two slots per sheet. Two copies each give 11, 11, 12,
			// 12, starting in column 1. Sheet 1 holds one mark at x 1339 (441 + 898), sheet 2
			// holds two marks and sheet 3 holds the last; y stays at 365.
			PrintSettings settings = new PrintSettings { Columns = "2", Rows = "1", NumberOfCopies = 2, StartingLocationX = 1 };

			Call(null, "PrintMarkSetToFile", PrintArguments((string)args[1], dir, settings));
			Assert.Equal(new[] { "11 1339 365" }, File.ReadAllLines(Path.Combine(dir, "sheet1.plt")));
			Assert.Equal(new[] { "11 441 365", "12 1339 365" }, File.ReadAllLines(Path.Combine(dir, "sheet2.plt")));
			Assert.Equal(new[] { "12 441 365" }, File.ReadAllLines(Path.Combine(dir, "sheet3.plt")));

			// A column count that is not a number is rejected.
			settings.Columns = "x";
			WriteAMarkException ex = Assert.Throws<WriteAMarkException>(() =>
				Call(null, "PrintMarkSetToFile", PrintArguments((string)args[1], dir, settings)));
			Assert.Equal("Invalid print settings", ex.Message);
		}

		[Fact]
		public void ResultCodeThatNoLibraryKnowsGivesTheFallbackText()
		{
			// Orbidres is not public, so it is fetched from the assembly by name.
			Type orbidres = typeof(WriteAMark).Assembly.GetType("QuadeRen.Orbidres");
			string text = (string)orbidres.GetMethod("GetResultString").Invoke(null, new object[] { 99 });
			Assert.StartsWith("Failed to decode and failed to get text for this error", text);
		}
	}
}
