using System;
using System.Runtime.InteropServices;
using System.IO;
using QuadeRen.WaM.Types;

namespace QuadeRen.WaM
{
	[ClassInterface(ClassInterfaceType.AutoDual)]
	public partial class WriteAMark
	{
		#region Member Variables
		/// <summary>
		/// By default only errors are logged. Benchmark writes its timing file unless this is None.
		/// </summary>
		protected BenchmarkLoggingType m_loggingType = BenchmarkLoggingType.ErrorsOnly;
		/// <summary>
		/// Relative to the process's current directory, so the resolved licence path depends on
		/// where the host was started.
		/// </summary>
		protected string _configurationDirectory = Path.Combine(Environment.CurrentDirectory, @"..\Resources\");
		private int _companyToken = 1;
		private string _markType = "82f";
		private string _markTypeToPLT = "82fm";
		private string _imageFormat = "bmp";
		private int _imageWidth = 256;
		private int _imageHeight = 256;
		private int _topMargin = 72;
		private int _leftMargin = 72;
		#endregion
		
		#region Constructors
		/// <summary>
		/// Loading the licence file here means a missing or unreadable file makes construction
		/// throw a WriteAMarkException.
		/// </summary>
		public WriteAMark()
		{
			LoadConfigurationFile(Path.Combine(_configurationDirectory, "orbidlicense.olc"));
		}

		/// <summary>
		/// Routed through the property so that the licence file is loaded from the given directory,
		/// not the default one.
		/// </summary>
		public WriteAMark(string configurationDirectory) 
		{
			ConfigurationDirectory = configurationDirectory;
		}
		#endregion
	
		#region Properties
		public string ConfigurationDirectory 
		{
			get { return _configurationDirectory; }
			set { 
				_configurationDirectory = value;
				// Every assignment reloads the licence from the new directory, even when the value
				// is unchanged.
				LoadConfigurationFile(Path.Combine(_configurationDirectory, "orbidlicense.olc"));
			}
		}

		public int CompanyToken
		{
			get { return _companyToken; }
			set { _companyToken = value; }
		}

		public string MarkType
		{
			get { return _markType; }
			set { _markType = value; }
		}
		public string MarkTypeToPLT
		{
			get { return _markTypeToPLT; }
			set { _markTypeToPLT = value; }
		}

		public string ImageFormat
		{
			get { return _imageFormat; }
			set { _imageFormat = value; }
		}

		public int ImageWidth
		{
			get { return _imageWidth; }
			set { _imageWidth = value; }
		}

		public int ImageHeight 
		{
			get { return _imageHeight; }
			set { _imageHeight = value; }
		}
		
		public int TopMargin 
		{
			get { return _topMargin; }
			set { _topMargin = value; }
		}
		
		public int LeftMargin 
		{
			get { return _leftMargin; }
			set { _leftMargin = value; }
		}

		public BenchmarkLoggingType LoggingType
		{
			get { return m_loggingType; }
			set { m_loggingType = value; }
		}
		#endregion

		#region Benchmark
		//Runs a benchmark test to calculate marks per second on this system
		public TimeSpan Benchmark(string sourceFile, string outputDirectory, string fileExtension) 
		{
            // The count is the number of lines in the source file. sourceFile is redirected to the
            // ".inp" copy that FormatInputFile writes.
            long numberOfMarksPrinted = FormatInputFile(ref sourceFile);
			string extension = fileExtension.ToLower().Trim();
			//Confirm the company token is valid and it has marks remaining
			Validate((int)numberOfMarksPrinted);
			
			//Mark the starting time and create bmp files
			DateTime startTime = DateTime.Now;
			// The token and quota are checked before the clock starts, so validation time is not
			// included in the measured time.
			SaveMarkSetToFile(_companyToken,
				extension == "plt" ? _markTypeToPLT : _markType,
				_imageFormat,
				_imageWidth,
				_imageHeight,
				_leftMargin,
				_topMargin,
				fileExtension,
				sourceFile,
				outputDirectory,
				1,
				(int)m_loggingType);
			
			//Determine the processing time and marks per second			
			TimeSpan processingTime = DateTime.Now.Subtract(startTime);
            // Marks are counted per input line. For example, 500 lines generated in 2.5 s gives
            // 200 marks per second.
            double marksPerSecond = (numberOfMarksPrinted / processingTime.TotalSeconds);
			string strErrorFilePath = Path.Combine(outputDirectory, "Garvabex2DMI_WaM_Benchmark.txt");

            // With logging None, no timing file is written and the ".inp" copy is left on disk.
            if (m_loggingType != BenchmarkLoggingType.None)
            {
                StreamWriter Errors = new StreamWriter(strErrorFilePath, true);
                Errors.WriteLine("Processing Time: " + processingTime.ToString());
                Errors.WriteLine("Marks Per Second: " + marksPerSecond);
                Errors.WriteLine("END");
                Errors.Flush();
                Errors.Close();

                // Rename the log file. Append date and time to filename.
                File.Move(strErrorFilePath,
                    strErrorFilePath.Replace(".txt",
                    " " + DateTime.Now.ToString("MM-dd-yyyy HH-mm-ss") + ".log"));
                //Delete the input files
                File.Delete(sourceFile);
            }
			// The licence file is written back after every batch, so the stored configuration
			// reflects this run.
			SaveConfigurationFile(Path.Combine(_configurationDirectory, "orbidlicense.olc"));
			return processingTime;
		}
		#endregion
		
		#region Get2DMIMark
		public byte[] Get2DMIMark(ulong serialNumber) 
		{
			return Get2DMIMark(_companyToken, serialNumber, _markType, _imageFormat, _imageWidth, _imageHeight);
		}
		#endregion
		
		#region SaveMarkToFile
		public void SaveMarkToFile(ulong serialNumber, string filename) 
		{
			// A single mark needs a remaining quota of at least one before anything is written.
			Validate(1);
			SaveMarkToFile(_companyToken,
				serialNumber,
				_markType,
				_imageFormat,
				_imageWidth,
				_imageHeight,
				_leftMargin,
				_topMargin,
				filename);
			SaveConfigurationFile(Path.Combine(_configurationDirectory, "orbidlicense.olc"));
		}
		#endregion
		
		#region SaveMarkSetToFile
		
		#region Input File Method
		/// <summary>
		/// Save multiple marks to specified output directory.
		/// </summary>
		/// <param name="sourceFile">sourceFile must be the path/filename of an Input File. An Input File is a text file containing a single serial number on each line.</param>
		/// <param name="outputDirectory">The directory marks should be saved in.</param>
		/// <param name="fileExtension">The file extension of marks such as 'bmp' or 'plt' or 'jpg'.</param>
		public void SaveMarkSetToFile(string sourceFile, string outputDirectory, string fileExtension) 
		{
            // Quota is checked against line count, and happens before any native call, so an
            // insufficient quota writes no marks.
            long numberOfMarksPrinted = FormatInputFile(ref sourceFile);
			string extension = fileExtension.ToLower().Trim();
			//Confirm the company token is valid and it has marks remaining
			Validate((int)numberOfMarksPrinted);
			SaveMarkSetToFile(_companyToken,
				extension == "plt" ? _markTypeToPLT : _markType,
				_imageFormat,
				_imageWidth,
				_imageHeight,
				_leftMargin,
				_topMargin,
				fileExtension,
				sourceFile,
				outputDirectory,
				0,
				(int)BenchmarkLoggingType.None);
			SaveConfigurationFile(Path.Combine(_configurationDirectory, "orbidlicense.olc"));
		}
		#endregion

		#region Input File, Optional Output Directory Method
		/// <summary>
		/// This method will save marks to a specified output directory. It will 
		/// also save marks to an optional output directory and optional file type.
		/// For example, files can be saved as JPG to one directory and PLT to 
		/// another directory in one single call. This save method is mainly 
		/// used when generating marks AND Production Art Files for privacy mark 
		/// applications.
		/// </summary>
		/// <param name="sourceFile">sourceFile must be the path/filename of an Input File. An Input File is a text file containing a single serial number on each line.</param>
		/// <param name="outputDirectory">The directory marks should be saved in.</param>
		/// <param name="fileExtension">The file extension of marks such as 'bmp' or 'plt' or 'jpg'.</param>
		/// <param name="optionalOutputDirectory">The optional directory of marks such as marks for printing</param>
		/// <param name="optionalFileExtension">The file extension of the optional marks such as 'plt' for Production Art Files when outputDirectory is for marks such as 'jpg' </param>
		public void SaveMarkSetToFile(string sourceFile,
			string outputDirectory,
			string fileExtension,
			string optionalOutputDirectory,
			string optionalFileExtension) 
		{
            long numberOfMarksPrinted = FormatInputFile(ref sourceFile);
			string extension = fileExtension.ToLower().Trim();
			//Confirm the company token is valid and it has marks remaining
			Validate((int)numberOfMarksPrinted);

			// Only company token 36 may use the two-directory output. Any other token is rejected
			// after quota and machine validation have passed.
			if (_companyToken != 36) 
			{
				throw new WriteAMarkException("Unauthorized Company Id Detected");
			}
			SaveMarkSetsToFile(_companyToken,
				extension == "plt" ? _markTypeToPLT : _markType,
				_imageFormat,
				_imageWidth,
				_imageHeight,
				_leftMargin,
				_topMargin,
				fileExtension,
				sourceFile,
				outputDirectory,
				0,
				(int)BenchmarkLoggingType.None,
				optionalOutputDirectory,
				optionalFileExtension);
			SaveConfigurationFile(Path.Combine(_configurationDirectory, "orbidlicense.olc"));
		}
		#endregion

		#region String Array Serials Method
		/// <summary>
		/// Save multiple marks to a specified output directory.
		/// </summary>
		/// <param name="serialNumbers">Array of serial numbers to be printed</param>
		/// <param name="outputDirectory">The directory marks should be saved in.</param>
		/// <param name="fileExtension">The file extension of marks such as 'bmp' or 'plt' or 'jpg'.</param>
		public void SaveMarkSetToFile(string[] serialNumbers, string outputDirectory, string fileExtension) 
		{
			string sourceFile;
			string extension = fileExtension.ToLower().Trim();
			// The serials are written to a fixed "source.inp" in the current directory, so
			// concurrent calls from one directory share that file.
			long numberOfMarksPrinted = GenerateInputFile(serialNumbers,
				out sourceFile);
			//Confirm the company token is valid and it has marks remaining
			Validate((int)numberOfMarksPrinted);
			SaveMarkSetToFile(_companyToken,
				extension == "plt" ? _markTypeToPLT : _markType,
				_imageFormat,
				_imageWidth,
				_imageHeight,
				_leftMargin,
				_topMargin,
				fileExtension,
				sourceFile,
				outputDirectory,
				0,
				(int)BenchmarkLoggingType.None);
			SaveConfigurationFile(Path.Combine(_configurationDirectory, "orbidlicense.olc"));
			// Clean up intermediate source file.
			try
			{
				// The intermediate file is removed only after the licence has been saved. Failure
				// to delete it is ignored so that a completed batch still returns normally.
				File.Delete(sourceFile);
			}
			catch (Exception )
			{
				// Don't sweat anything if we don't have appropriate permissions to clean this file.
			}
		}
		#endregion

		#region String Array Serials, Optional Output Directory Method
		/// <summary>
		/// This method will save marks to a specified output directory. It will 
		/// also save marks to an optional output directory and optional file type.
		/// For example, files can be saved as JPG to one directory and PLT to 
		/// another directory in one single call. This save method is mainly 
		/// used when generating marks AND Production Art Files for privacy mark 
		/// applications.
		/// </summary>
		/// <param name="serialNumbers">Array of serial numbers to be printed</param>
		/// <param name="outputDirectory">The directory marks should be saved in.</param>
		/// <param name="fileExtension">The file extension of marks such as 'bmp' or 'plt' or 'jpg'.</param>
		/// <param name="optionalOutputDirectory">The optional directory of marks such as marks for printing</param>
		/// <param name="optionalFileExtension">The file extension of the optional marks such as 'plt' for Production Art Files when outputDirectory is for marks such as 'jpg'</param>
		public void SaveMarkSetToFile(	string[] serialNumbers,
			string outputDirectory,
			string fileExtension,
			string optionalOutputDirectory,
			string optionalFileExtension) 
		{
			string sourceFile;
			string extension = fileExtension.ToLower().Trim();
			long numberOfMarksPrinted = GenerateInputFile(serialNumbers,
				out sourceFile);
			//Confirm the company token is valid and it has marks remaining
			Validate((int)numberOfMarksPrinted);

			if (_companyToken != 36) 
			{
				throw new WriteAMarkException("Unauthorized Company Id Detected");
			}
			SaveMarkSetsToFile(_companyToken,
				extension == "plt" ? _markTypeToPLT : _markType,
				_imageFormat,
				_imageWidth,
				_imageHeight,
				_leftMargin,
				_topMargin,
				fileExtension,
				sourceFile,
				outputDirectory,
				0,
				(int)BenchmarkLoggingType.None,
				optionalOutputDirectory,
				optionalFileExtension);
			SaveConfigurationFile(Path.Combine(_configurationDirectory, "orbidlicense.olc"));
			// Clean up intermediate source file.
			try
			{
				File.Delete(sourceFile);
			}
			catch (Exception )
			{
				// Don't sweat anything if we don't have appropriate permissions to clean this file.
			}
		}
		#endregion
		
		#endregion

		#region Print
		// "PrintSettings" Class Protocol
		// --------------------------------------
		// Columns={value}
		// Rows={value}
		// TopMargin={value}
		// LeftMargin={value}
		// StepX={value}
		// StepY={value}
		// TextX={value}
		// TextY={value}
		// FontSize={value}

		public void PrintMarkSetToFile(string sourceFile,
			string outputDirectory,
			string fileExtension,
			PrintSettings printSettings) 
		{
            long numberOfMarksPrinted = FormatInputFile(ref sourceFile);
			string extension = fileExtension.ToLower().Trim();

			//Confirm the company token is valid and it has marks remaining
			Validate((int)numberOfMarksPrinted);
			// markType and the PLT-or-standard type are both passed. The native print call
			// receives the standard type even when the output is PLT.
			PrintMarkSetToFile(_companyToken,
				_markType,
				extension == "plt" ? _markTypeToPLT : _markType,
				_imageFormat,
				_imageWidth,
				_imageHeight,
				_leftMargin,
				_topMargin,
				fileExtension,
				sourceFile,
				outputDirectory,
				0,
				(int)BenchmarkLoggingType.None,
				printSettings.NumberOfCopies,
				printSettings.StartingLocationX,
				printSettings.StartingLocationY,
				printSettings.ColumnsParameter,
				printSettings.RowsParameter,
				printSettings.LeftMarginParameter,
				printSettings.TopMarginParameter,
				printSettings.StepXParameter,
				printSettings.StepYParameter,
				printSettings.TextXParameter,
				printSettings.TextYParameter,
				printSettings.FontSizeParameter,
				printSettings.PrintType);
			SaveConfigurationFile(Path.Combine(_configurationDirectory, "orbidlicense.olc"));
		}

		public void PrintMarkSetToFile(string[] serialNumbers,
			string outputDirectory,
			string fileExtension,
			PrintSettings printSettings) 
		{
			string sourceFile;
			string extension = fileExtension.ToLower().Trim();
			long numberOfMarksPrinted = GenerateInputFile(serialNumbers,
				out sourceFile);
			//Confirm the company token is valid and it has marks remaining
			Validate((int)numberOfMarksPrinted);
			PrintMarkSetToFile(_companyToken,
				_markType,
				extension == "plt" ? _markTypeToPLT : _markType,
				_imageFormat,
				_imageWidth,
				_imageHeight,
				_leftMargin,
				_topMargin,
				fileExtension,
				sourceFile,
				outputDirectory,
				0,
				(int)BenchmarkLoggingType.None,
				printSettings.NumberOfCopies,
				printSettings.StartingLocationX,
				printSettings.StartingLocationY,
				printSettings.ColumnsParameter,
				printSettings.RowsParameter,
				printSettings.LeftMarginParameter,
				printSettings.TopMarginParameter,
				printSettings.StepXParameter,
				printSettings.StepYParameter,
				printSettings.TextXParameter,
				printSettings.TextYParameter,
				printSettings.FontSizeParameter,
				printSettings.PrintType);
			SaveConfigurationFile(Path.Combine(_configurationDirectory, "orbidlicense.olc"));
			// Clean up intermediate source file.
			try
			{
				File.Delete(sourceFile);
			}
			catch (Exception )
			{
				// Don't sweat anything if we don't have appropriate permissions to clean this file.
			}
		}
		#endregion
		
		#region OLD METHODS
		/// <summary>
		/// Only the listed extensions produce a file. Any other extension returns without writing
		/// anything and without an error.
		/// </summary>
		private void SaveValidatedMarkToFile(ulong serialNumber, string filename) 
		{
			// The comparison is on the upper-cased extension including its dot, so "mark.plt"
			// matches ".PLT".
			string extension = Path.GetExtension(filename).ToUpper();
			//Save the image file based on the user's extension request.
			if (extension == ".PLT" || 
				extension == ".EPS" || 
				extension == ".EMF" || 
				extension == ".WMF" || 
				extension == ".BMP" || 
				extension == ".JPG" || 
				extension == ".GIF" || 
				extension == ".TIF")
			{
				SaveMarkToFile(_companyToken,
					serialNumber,
					_markType,
					_imageFormat,
					_imageWidth,
					_imageHeight,
					_leftMargin,
					_topMargin,
					filename);
			}
		}
		#endregion
		
		#region Private methods
		//Wrapper method. Validates machine and mark count.
		private bool Validate(int numberOfMarksToPrint) 
		{
			// A count below the request fails, so a request of 0 always passes the quota check.
			long validationResponse = ValidateMarksRemaining(CompanyToken);
			if (validationResponse < numberOfMarksToPrint)
			{
				throw new WriteAMarkException("There Are No Authorized Marks Remaining. Please Purchase More Mark Licenses.");
			}
			// The quota is checked before the machine, so a machine failure is reported only when
			// enough marks remain.
			if (!ValidateMachine()) 
			{
				throw new WriteAMarkException("Unable to Validate MAC Address. Please Use This Application On A Valid Machine.");
			}
			return true;
		}

		private long FormatInputFile(ref string sourceFile) 
		{
			StreamReader sr = new StreamReader(sourceFile);
			// The original file is never rewritten. All further work reads the ".inp" copy, which
			// is overwritten if it already exists.
			File.Copy(sourceFile, sourceFile + ".inp", true);
			sourceFile = sourceFile + ".inp";
			StreamWriter sw = new StreamWriter(sourceFile);
            long numberOfMarksPrinted = 0;
			while (!sr.EndOfStream) 
			{
				string strLine = sr.ReadLine();
				//Clean any new commas.
				if (strLine.Contains(",")) 
				{
					// Commas are turned into line breaks, so a line such as "1,2,3" yields three
					// entries, and each counts toward numberOfMarksPrinted.
					sw.WriteLine(strLine.Replace(",", "\n"));
					numberOfMarksPrinted += strLine.Split(',').Length - 1;
				}
				else 
				{
					sw.WriteLine(strLine);
				}
				// Blank lines are counted as well.
				++numberOfMarksPrinted;
			}
			sw.Close();
			sr.Close();
			return numberOfMarksPrinted;
		}

		private long GenerateInputFile(string[] serialNumbers, out string sourceFile) 
		{
			sourceFile = Path.Combine(Environment.CurrentDirectory, "source.inp");
			StreamWriter sw = new StreamWriter(sourceFile);
            long numberOfMarksPrinted = 0;
			foreach (string serialNumber in serialNumbers) 
			{
				sw.WriteLine(serialNumber);
				++numberOfMarksPrinted;
			}
			sw.Close();
			return numberOfMarksPrinted;
		}
		#endregion

		#region External Methods
		//Late binding for .NET to wrap the 99.99% fault tolerant external dll
		/// <summary>
		/// Create a circumventable link to the Garvabex library
		/// If the Garvabex library is not present, the dll will not launch
		/// Therefore, by using late binding, our SDK will not throw an exception
		/// if there is no Garvabex library -- only when the code is executed.
		/// </summary>
		/// <param name="sProgID"></param>
		/// <returns></returns>
		private static object COMCreateObject(string sProgID) 
		{
			// Returns null when the ProgID is not registered, so a missing library shows up only
			// when the object is used.
			Type oType = Type.GetTypeFromProgID(sProgID);
			if (oType != null) 
			{
				return Activator.CreateInstance(oType);
			}
			else 
			{
				return null;
			}
		}
		//Get the C# proper image encoding type for saving different image file formats
		private static System.Drawing.Imaging.ImageFormat GetImageFormat(string extension) 
		{
            switch (extension.ToUpper()) 
			{
				case ".BMP":
					return System.Drawing.Imaging.ImageFormat.Bmp;
				case ".EMF":
					return System.Drawing.Imaging.ImageFormat.Emf;
				case ".GIF":
					return System.Drawing.Imaging.ImageFormat.Gif;
				case ".JPEG":
					return System.Drawing.Imaging.ImageFormat.Jpeg;
				case ".JPG":
					return System.Drawing.Imaging.ImageFormat.Jpeg;
				case ".PNG":
					return System.Drawing.Imaging.ImageFormat.Png;
				case ".TIFF":
					return System.Drawing.Imaging.ImageFormat.Tiff;
				case ".TIF":
					return System.Drawing.Imaging.ImageFormat.Tiff;
				case ".WMF":
					return System.Drawing.Imaging.ImageFormat.Wmf;
				// Any extension not listed, including one without a leading dot, is saved as PNG.
				default:
					return System.Drawing.Imaging.ImageFormat.Png;
			}
        }

		//Call external Garvabex dll to save marks to their respective mark output directory
		private unsafe static void SaveMarkSetToFile(	int companyToken,
			string markType,
			string imageFormat,
			int imageWidth,
			int imageHeight,
			int leftMargin,
			int topMargin,
			string fileExtension,
			string sourceFile,
			string outputDirectory,
			int benchmarkYN,
			int logType) 
		{
			//Convert managed code strings to C strings for our C++ methods to process
            char[] markTypeBuffer = (markType + "\0").ToCharArray();
			// Each string ends with a 0, where the native code stops reading it.
			char[] imageFormatBuffer = (imageFormat + "\0").ToCharArray();
			char[] fileExtensionBuffer = (fileExtension + "\0").ToCharArray();
			char[] sourceFileBuffer = (sourceFile + "\0").ToCharArray();
			char[] outputDirectoryBuffer = (outputDirectory + "\0").ToCharArray();
			//Call our C++ method to process our C strings
			fixed (char* sf = &sourceFileBuffer[0]) 
			{
				fixed (char* fe = &fileExtensionBuffer[0]) 
				{
					fixed (char* od = &outputDirectoryBuffer[0]) 
					{
						fixed (char* mt = &markTypeBuffer[0]) 
						{
							fixed (char* it = &imageFormatBuffer[0]) 
							{
								// The native function takes height before width, so the argument
								// order differs from the parameter order of this method.
								int rc = External.Save2DMIMarkSet(companyToken,
									(IntPtr)mt,
									(IntPtr)it,
									imageHeight,
									imageWidth,
									leftMargin,
									topMargin,
									(IntPtr)fe,
									(IntPtr)sf,
									(IntPtr)od,
									benchmarkYN,
									logType);
								// Any non-zero code is turned into an exception carrying the
								// library's text for that code.
								if (rc != 0) 
								{
									throw new WriteAMarkException(Orbidres.GetResultString(rc));
								}
							}
						}
					}
				}
			}
		}

		//Call external Garvabex dll to save marks to their respective mark output directory
		private unsafe static void SaveMarkSetsToFile(int companyToken,
			string markType,
			string imageFormat,
			int imageWidth,
			int imageHeight,
			int leftMargin,
			int topMargin,
			string fileExtension,
			string sourceFile,
			string outputDirectory,
			int benchmarkYN,
			int logType,
			string optionalOutputDirectory,
			string optionalFileExtension) 
		{
			//Convert managed code strings to C strings for our C++ methods to process
			char[] markTypeBuffer = (markType + "\0").ToCharArray();
			char[] imageFormatBuffer = (imageFormat + "\0").ToCharArray();
            char[] fileExtensionBuffer = (fileExtension + "\0").ToCharArray();
			char[] sourceFileBuffer = (sourceFile + "\0").ToCharArray();
			char[] outputDirectoryBuffer = (outputDirectory + "\0").ToCharArray();
			char[] optionalOutputDirectoryBuffer = (optionalOutputDirectory + "\0").ToCharArray();
			char[] optionalFileExtensionBuffer = (optionalFileExtension + "\0").ToCharArray();
			//Call our C++ method to process our C strings
			fixed (char* sf = &sourceFileBuffer[0]) 
			{
				fixed (char* fe = &fileExtensionBuffer[0]) 
				{
					fixed (char* ofe = &optionalFileExtensionBuffer[0]) 
					{
						fixed (char* od = &outputDirectoryBuffer[0]) 
						{
							fixed (char* ood = &optionalOutputDirectoryBuffer[0]) 
							{
								fixed (char* mt = &markTypeBuffer[0]) 
								{
									fixed (char* it = &imageFormatBuffer[0]) 
									{
										// The optional extension is passed right after the main
										// extension, before the source file, and that order is
										// fixed by the native signature.
										int rc = External.Save2DMIMarkSets(companyToken,
											(IntPtr)mt,
											(IntPtr)it,
											imageHeight,
											imageWidth,
											leftMargin,
											topMargin,
											(IntPtr)fe,
											(IntPtr)ofe,
											(IntPtr)sf,
											(IntPtr)od,
											(IntPtr)ood,
											benchmarkYN,
											logType);
										if (rc != 0) 
										{
											throw new WriteAMarkException(Orbidres.GetResultString(rc));
										}
									}
								}
							}
						}
					}
				}
			}
		}
		
		//Call external Garvabex dll to save marks to their respective mark output directory
		 private unsafe static void PrintMarkSetToFile(int companyToken,
			string markType,
			string markTypeToPLT,
			string imageFormat,
			int imageWidth,
			int imageHeight,
			int leftMargin,
			int topMargin,
			string fileExtension,
			string sourceFile,
			string outputDirectory,
			int benchmarkYN,
			int logType,
			int numCopies,
			int printX,
			int printY,
			string settingsColumns,
			string settingsRows,
			string settingsLeftMargin,
			string settingsTopMargin,
			string settingsStepX,
			string settingsStepY,
			string settingsTextX,
			string settingsTextY,
			string settingsFontSize,
			string printType) 
		{
			//Convert managed code strings to C strings for our C++ methods to process
			char[] markTypeBuffer = (markType + "\0").ToCharArray();
			char[] markTypeToPLTBuffer = (markTypeToPLT + "\0").ToCharArray();
			char[] imageFormatBuffer = (imageFormat + "\0").ToCharArray();
            char[] fileExtensionBuffer = (fileExtension + "\0").ToCharArray();
            char[] sourceFileBuffer = (sourceFile + "\0").ToCharArray();
            char[] outputDirectoryBuffer = (outputDirectory + "\0").ToCharArray();
			char[] settingsColumnsBuffer = (settingsColumns + "\0").ToCharArray();
			char[] settingsRowsBuffer = (settingsRows + "\0").ToCharArray();
			char[] settingsLeftMarginBuffer = (settingsLeftMargin + "\0").ToCharArray();
			char[] settingsTopMarginBuffer = (settingsTopMargin + "\0").ToCharArray();
			char[] settingsStepXBuffer = (settingsStepX + "\0").ToCharArray();
			char[] settingsStepYBuffer = (settingsStepY + "\0").ToCharArray();
			char[] settingsTextXBuffer = (settingsTextX + "\0").ToCharArray();
			char[] settingsTextYBuffer = (settingsTextY + "\0").ToCharArray();
			char[] settingsFontSizeBuffer = (settingsFontSize + "\0").ToCharArray();
			char[] printTypeBuffer = (printType + "\0").ToCharArray();
			//Call our C++ method to process our C strings
			fixed (char* sf = &sourceFileBuffer[0]) 
			{
				fixed (char* fe = &fileExtensionBuffer[0]) 
				{
					fixed (char* od = &outputDirectoryBuffer[0]) 
					{
						fixed (char* mt = &markTypeBuffer[0]) 
						{
							fixed (char* mtp = &markTypeToPLTBuffer[0]) 
							{
								fixed (char* it = &imageFormatBuffer[0]) 
								{
									fixed (char* sc = &settingsColumnsBuffer[0]) 
									{
										fixed (char* sr = &settingsRowsBuffer[0]) 
										{
											fixed (char* slm = &settingsLeftMarginBuffer[0]) 
											{
												fixed (char* stm = &settingsTopMarginBuffer[0]) 
												{
													fixed (char* ssx = &settingsStepXBuffer[0]) 
													{
														fixed (char* ssy = &settingsStepYBuffer[0]) 
														{
															fixed (char* stx = &settingsTextXBuffer[0]) 
															{
																fixed (char* sty = &settingsTextYBuffer[0]) 
																{
																	fixed (char* sfs = &settingsFontSizeBuffer[0]) 
																	{
																		fixed (char* pt = &printTypeBuffer[0]) 
																		{
																			int rc = External.Print2DMIMarkSet(companyToken,
																				(IntPtr)mt,
																				(IntPtr)mtp,
																				(IntPtr)it,
																				imageHeight,
																				imageWidth,
																				leftMargin,
																				topMargin,
																				(IntPtr)fe,
																				(IntPtr)sf,
																				(IntPtr)od,
																				benchmarkYN,
																				logType,
																				numCopies,
																				printX,
																				printY,
																				(IntPtr)sc,
																				(IntPtr)sr,
																				(IntPtr)slm,
																				(IntPtr)stm,
																				(IntPtr)ssx,
																				(IntPtr)ssy,
																				(IntPtr)stx,
																				(IntPtr)sty,
																				(IntPtr)sfs,
																				(IntPtr)pt);
																			if (rc != 0) 
																			{
																				throw new WriteAMarkException(Orbidres.GetResultString(rc));
																			}
																		}
																	}
																}
															}
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}
		
		//Call external Garvabex dll to get a single mark as image bytes
		private unsafe static byte[] Get2DMIMark(int companyToken,
			ulong serialNumber,
			string markType,
			string imageFormat,
			int imageWidth,
			int imageHeight) 
		{
			char[] markTypeBuffer = (markType + "\0").ToCharArray();
			char[] imageFormatBuffer = (imageFormat + "\0").ToCharArray();
			char[] serialNumberBuffer = (serialNumber.ToString() + "\0").ToCharArray();
			IntPtr imagePtr = IntPtr.Zero;
			IntPtr sizePtr = IntPtr.Zero;
			fixed (char* mt = &markTypeBuffer[0]) 
			{
				fixed (char* it = &imageFormatBuffer[0]) 
				{
					fixed (char* sn = &serialNumberBuffer[0]) 
					{
						int rc = External.Get2DMIMark(companyToken,
							(IntPtr)sn,
							(IntPtr)mt,
							(IntPtr)it,
							imageHeight,
							imageWidth,
							ref imagePtr,
							ref sizePtr);
						if (rc != 0) 
						{
							throw new WriteAMarkException(Orbidres.GetResultString(rc));
						}
					}
				}
			}
			// The image and its size stay in native memory until handed back to FreeMemory.
			byte[] image = new byte[Marshal.ReadInt32(sizePtr)];
			Marshal.Copy(imagePtr, image, 0, image.Length);
			External.FreeMemory(imagePtr);
			External.FreeMemory(sizePtr);
			return image;
		}

		//Call external Garvabex dll to save a single mark to a file
		private unsafe static void SaveMarkToFile(int companyToken,
			ulong serialNumber,
			string markType,
			string imageFormat,
			int imageWidth,
			int imageHeight,
			int leftMargin,
			int topMargin,
			string filename) 
		{
			char[] markTypeBuffer = (markType + "\0").ToCharArray();
			char[] imageFormatBuffer = (imageFormat + "\0").ToCharArray();
			// The serial is passed as its decimal text, for example 1234 becomes "1234".
			char[] serialNumberBuffer = (serialNumber.ToString() + "\0").ToCharArray();
			char[] filenameBuffer = (filename + "\0").ToCharArray();
			fixed (char* fn = &filenameBuffer[0]) 
			{
				fixed (char* mt = &markTypeBuffer[0]) 
				{
					fixed (char* it = &imageFormatBuffer[0]) 
					{
						fixed (char* sn = &serialNumberBuffer[0]) 
						{
							int rc = External.Save2DMIMark(companyToken,
								(IntPtr)sn,
								(IntPtr)mt,
								(IntPtr)it,
								imageHeight,
								imageWidth,
								leftMargin,
								topMargin,
								(IntPtr)fn);
							if (rc != 0) 
							{
								throw new WriteAMarkException(Orbidres.GetResultString(rc));
							}
						}
					}
				}
			}
		}

		private static bool ValidateMachine() 
		{
            try 
			{
				// Any non-zero return means the machine is not recognised. Only exceptions raised
				// by the call itself are wrapped.
				int rc = External.ValidateMachine();
				if (rc != 0) 
				{
					return false;
				}
			}
			catch (Exception Exception)
			{
				throw new WriteAMarkException("Error Calling ConfigAuth.dll Validate Machine", Exception);
			}
			return true;
        }

		private static int ValidateMarksRemaining(int companyToken) 
		{
            int marksRemaining = 0;
			try 
			{
				// A failing call is reported as zero marks remaining, so Validate then rejects any
				// request above zero.
				int rc = External.GetNumberMarksRemaining(companyToken, ref marksRemaining);
				if (rc != 0) 
				{
					return 0;	//No marks remain
				}
			}
			catch (Exception ex) 
			{
				throw ex;
			}
			return marksRemaining;
		}

		private unsafe static bool LoadConfigurationFile(string fileName) 
		{
			char[] fileNameBuffer = fileName.ToCharArray();
			fixed (char* fnb = &fileNameBuffer[0]) 
			{
				try 
				{
					// The native library is told the path of the licence file. Both a non-zero
					// result and any exception surface as WriteAMarkException.
					int rc = External.LoadConfiguration((IntPtr)fnb);
					if (rc != 0) 
					{
						throw new WriteAMarkException("Unable To Load Configuration File: " + fileName);
					}
				}
				catch (Exception ex) 
				{
					throw new WriteAMarkException(ex.Message, ex);
				}
			}
			return true;
		}

		private unsafe static bool SaveConfigurationFile(string fileName) 
		{
			char[] fileNameBuffer = fileName.ToCharArray();
			fixed (char* fnb = &fileNameBuffer[0]) 
			{
				try 
				{
					// Persists the configuration to the same path it was loaded from. The public
					// methods call this after every successful generation.
					int rc = External.SaveConfiguration((IntPtr)fnb);
					if (rc != 0) 
					{
                        throw new WriteAMarkException("Unable To Save Configuration File: " + fileName);
					}
				}
				catch (Exception ex) 
				{
					throw new WriteAMarkException(ex.Message, ex);
				}
			}
			return true;
		}
		#endregion
	}

	[Serializable]
	public class WriteAMarkException : Exception
	{
		//
		// For guidelines regarding the creation of new exception types, see
		//    http://msdn.microsoft.com/library/default.asp?url=/library/en-us/cpgenref/html/cpconerrorraisinghandlingguidelines.asp
		// and
		//    http://msdn.microsoft.com/library/default.asp?url=/library/en-us/dncscol/html/csharp07192001.asp
		//

		public WriteAMarkException() 
		{
		}

		public WriteAMarkException(string message) : base(message) 
		{
		}

		public WriteAMarkException(string message, Exception inner) : base(message, inner)
		{
		}

		protected WriteAMarkException(
			System.Runtime.Serialization.SerializationInfo info,
			System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}
}
