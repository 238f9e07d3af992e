/*
 * Holds print layout values as strings with built-in defaults, along with a copy count, starting
 * location and print type. Each layout value has a plain property, whose setter swaps an empty
 * string for its default, and a read-only Parameter property that renders it as "Name=value". Load
 * fills the nine layout values from an XML file and keeps the parsed document, and Save writes
 * them back into that same document, so Load must run first.
 */
using System.Xml;

namespace QuadeRen.WaM
{
	public class PrintSettings 
	{

		/// <summary>
		/// Parsed in Load and reused by Save, which edits the existing nodes rather than building
		/// new ones.
		/// </summary>
		protected XmlDocument xFile = new XmlDocument();

		protected int m_numberOfCopies = 1;
		public int NumberOfCopies
		{
			get { return m_numberOfCopies; }
			set { m_numberOfCopies = value; }
		}
		
		protected int m_startingLocationX;
		public int StartingLocationX
		{
			get { return m_startingLocationX; }
			set { m_startingLocationX = value; }
		}
		
		protected int m_startingLocationY;
		public int StartingLocationY 
		{
			get { return m_startingLocationY; }
			set { m_startingLocationY = value; }
		}

		protected string m_columns = "5";
		public string ColumnsParameter 
		{
			// For example, the default gives "Columns=5"; each Parameter property follows this
			// "Name=value" form.
			get { return "Columns="+ m_columns; }
		}
		
		public string Columns
		{
			get { return m_columns; }
			// Only an empty string restores the default; null is stored as is, which makes
			// ColumnsParameter "Columns=".
			set { m_columns = value == "" ? "5" : value; }
		}

		protected string m_rows = "8";
		public string RowsParameter 
		{
			get { return "Rows="+ m_rows; }
		}

		public string Rows
		{
			get { return m_rows; }
			set { m_rows = value == "" ? "8" : value; }
		}

		protected string m_LeftMargin = "441";
		public string LeftMarginParameter 
		{
			get { return "LeftMargin="+ m_LeftMargin; }
		}

		public string LeftMargin
		{
			get { return m_LeftMargin; }
			set { m_LeftMargin = value == "" ? "441" : value; }
		}

		protected string m_TopMargin = "365";
		public string TopMarginParameter 
		{
			get { return "TopMargin="+ m_TopMargin; }
		}

		public string TopMargin
		{
			get { return m_TopMargin; }
			set { m_TopMargin = value == "" ? "365" : value; }
		}

		protected string m_StepX = "898";
		public string StepXParameter 
		{
			get { return "StepX="+ m_StepX; }
		}

		public string StepX
		{
			get { return m_StepX; }
			set { m_StepX = value == "" ? "898" : value; }
		}

		protected string m_StepY = "827";
		public string StepYParameter 
		{
			get { return "StepY="+ m_StepY; }
		}

		public string StepY
		{
			get { return m_StepY; }
			set { m_StepY = value == "" ? "827" : value; }
		}

		protected string m_TextX = "0";
		public string TextXParameter 
		{
			get { return "TextX="+ m_TextX; }
		}

		public string TextX
		{
			get { return m_TextX; }
			set { m_TextX = value == "" ? "0" : value; }
		}

		protected string m_TextY = "180";
		public string TextYParameter 
		{
			get { return "TextY="+ m_TextY; }
		}

		public string TextY
		{
			get { return m_TextY; }
			set { m_TextY = value == "" ? "180" : value; }
		}

		protected string m_FontSize = "70";
		public string FontSizeParameter 
		{
			get { return "FontSize="+ m_FontSize; }
		}

		public string FontSize
		{
			get { return m_FontSize; }
			set { m_FontSize = value == "" ? "70" : value; }
		}

		protected string m_PrintType = "Barcode";
		public string PrintType
		{
			get { return m_PrintType; }
			set { m_PrintType = value == "" ? "Barcode" : value; }
		}

		/// <summary>
		/// Each "//Name" query picks the first element of that name at any depth. An element with
		/// empty text resets that value to its default through the setter. A missing element makes
		/// SelectSingleNode return null, so InnerText throws. NumberOfCopies, the starting location
		/// and PrintType are not read.
		/// </summary>
		public void Load(string fileName) 
		{
			xFile.Load(fileName);
			Columns = xFile.SelectSingleNode("//Columns").InnerText;
			Rows = xFile.SelectSingleNode("//Rows").InnerText;
			LeftMargin = xFile.SelectSingleNode("//LeftMargin").InnerText;
			TopMargin = xFile.SelectSingleNode("//TopMargin").InnerText;
			StepX = xFile.SelectSingleNode("//StepX").InnerText;
			StepY = xFile.SelectSingleNode("//StepY").InnerText;
			TextX = xFile.SelectSingleNode("//TextX").InnerText;
			TextY = xFile.SelectSingleNode("//TextY").InnerText;
			FontSize = xFile.SelectSingleNode("//FontSize").InnerText;
		}

		/// <summary>
		/// Without an earlier Load the document is empty, every query returns null and the first
		/// assignment throws. Other content of the loaded file is kept as loaded.
		/// </summary>
		public void Save(string fileName) 
		{
			xFile.SelectSingleNode("//Columns").InnerText = Columns;
			xFile.SelectSingleNode("//Rows").InnerText = Rows;
			xFile.SelectSingleNode("//LeftMargin").InnerText = LeftMargin;
			xFile.SelectSingleNode("//TopMargin").InnerText = TopMargin;
			xFile.SelectSingleNode("//StepX").InnerText = StepX;
			xFile.SelectSingleNode("//StepY").InnerText = StepY;
			xFile.SelectSingleNode("//TextX").InnerText = TextX;
			xFile.SelectSingleNode("//TextY").InnerText = TextY;
			xFile.SelectSingleNode("//FontSize").InnerText = FontSize;
			xFile.Save(fileName);
		}
	}
}
