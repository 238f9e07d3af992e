/*
 * Checks that PrintSettings survives a save and load through a temporary XML file, and that a
 * value left empty when saving comes back as its default rather than empty.
 */
using System;
using System.IO;
using QuadeRen.WaM;
using Xunit;

namespace QuadeRen.Tests
{
	public class PrintSettingsTests
	{
		[Fact]
		public void SavedSettingsLoadBackWithAnEmptyValueRestoredToItsDefault()
		{
			PrintSettings settings = new PrintSettings();
			settings.Load(Path.Combine(AppContext.BaseDirectory, "PrintSettings.xml"));
			settings.Columns = "2";
			// Saved empty, Rows reads back as 8 in the assertion below.
			settings.Rows = "";
			string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
			settings.Save(file);

			PrintSettings loaded = new PrintSettings();
			loaded.Load(file);
			// Deleted before asserting, so a failing assertion still leaves no temporary file
			// behind.
			File.Delete(file);
			Assert.Equal(new[] { "Columns=2", "Rows=8", "LeftMargin=441", "TopMargin=365", "StepX=898", "StepY=827", "TextX=0", "TextY=180", "FontSize=70" },
				new[] { loaded.ColumnsParameter, loaded.RowsParameter, loaded.LeftMarginParameter, loaded.TopMarginParameter,
					loaded.StepXParameter, loaded.StepYParameter, loaded.TextXParameter, loaded.TextYParameter, loaded.FontSizeParameter });
		}
	}
}
