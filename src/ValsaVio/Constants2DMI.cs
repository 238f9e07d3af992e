using System.Text;

namespace ValsaVio
{
	/// <summary>
	/// A class holding all the various required constants for
	/// calling the 2DMI Decoder SDK library wrapper
	/// </summary>
	public class Constants2DMI
	{

		 /// <summary>Do not register in phase 1 scan (delay register till phase 2)  </summary>
		 public const uint DMI_DF_DIGITIZED_IMAGE = 0x00000001;  // do not register in phase 1 scan (delay register till phase 2)
		 /// <summary>Image with non-uniform background brightness  </summary>
		 public const uint DMI_DF_BACKGROUND_CORRECTION = 0x00000002;  // Image with non-uniform background brightness

		 /// <summary>Code used to restore an absent center line  </summary>
		 public const uint DMI_DF_RESTORE_CODE = 0x00000004;  // Code used to restore an absent center line

		 /// <summary>Prefer pixels 128-250 when converting to log pixels  </summary>
		 public const uint DMI_DF_LOG_PIX_LOW = 0x00000008;  // Prefer pixels 128-250 when converting to log pixels

		 /// <summary>Prefer pixels 128-250 when converting to log pixels  </summary>
		 public const uint DMI_DF_LOG_PIX_HIGH = 0x00000010;  // Prefer pixels 128-250 when converting to log pixels

		 /// <summary>
		 /// Bit 0x20. It is one of the bits set in DMI_DF_DEFAULT_DECODE_FLAGS.
		 /// </summary>
		 public const uint DMI_DF_DIAGONAL_BOXLINE_SCAN = 0x00000020;
		 /// <summary>Restore broken box lines (often from printer head plugging)  </summary>
		 public const uint DMI_DF_RESTORE_BOXLINE = 0x00000040;  // Restore broken box lines (often from printer head plugging)

		 /// <summary>deal with pitch changes, skew, etc. with a slower, but more reliable transform  </summary>
		 public const uint DMI_DF_NORMAL_TRANSFORMATION = 0x00000080;  // deal with pitch changes, skew, etc. with a slower, but more reliable transform

		 /// <summary>for faster, but less accurate fitting, less images are tested by the transformation system  </summary>
		 public const uint DMI_DF_TRANSFORM_ITERATIONS_LOW = 0x00000100;  // for faster, but less accurate fitting, less images are tested by the transformation system

		 /// <summary>for faster, but less accurate fitting, less images are tested by the transformation system  </summary>
		 public const uint DMI_DF_TRANSFORM_ITERATIONS_MID = 0x00000200;  // for faster, but less accurate fitting, less images are tested by the transformation system

		 /// <summary>for faster, but less accurate fitting, less images are tested by the transformation system  </summary>
		 public const uint DMI_DF_TRANSFORM_ITERATIONS_HIGH = 0x00000400;  // for faster, but less accurate fitting, less images are tested by the transformation system

		 /// <summary>Compare critical code data along a line to check for laser printing  </summary>
		 public const uint DMI_DF_MIRROR_CHECK = 0x00000800;  // Compare critical code data along a line to check for laser printing

		 /// <summary>Useful when debugging mirror check and other algorithms involving decoded data, for control of the decoded digitized image  </summary>
		 public const uint DMI_DF_DRAW_DATALINES = 0x00001000;  // Useful when debugging mirror check and other algorithms involving decoded data, for control of the decoded digitized image
		 /// <summary>Code uses inverted (non-linear) transformation (often returned by slow scanners)  </summary>
		 public const uint DMI_DF_INVERTED_IMAGE = 0x00002000;  // Code uses inverted (non-linear) transformation (often returned by slow scanners)

		 /// <summary>For speed -- speeds up reading of normal Garvabex images  </summary>
		 public const uint DMI_DF_CHECK_INVERSION = 0x00004000;  // For speed -- speeds up reading of normal Garvabex images

		 /// <summary>Decode 2D Micro Code (an Garvabex 1.0 extension).  </summary>
		 public const uint DMI_DF_MICROCODE = 0x00008000;  // Decode 2D Micro Code (an Garvabex 1.0 extension).

		 /// <summary>Skips a lot of image processing Garvabex 1.0-like codes so that we use the Garvabex 1.0 system to do the decode  </summary>
		 public const uint DMI_DF_DECODE_FROM_DIGITAL_IMAGE = 0x00010000;  // Skips a lot of image processing Garvabex 1.0-like codes so that we use the Garvabex 1.0 system to do the decode

		 /// <summary>Decode 2D code guaranteed to be a perfect square with proper margins  </summary>
		 public const uint DMI_DF_SQUARE_CODE = 0x00020000;  // Decode 2D code guaranteed to be a perfect square with proper margins
		 /// <summary>Equalize the pixel levels of a 2D Micro Code (or any 2D code with a bar in the center)  </summary>
		 public const uint DMI_DF_EQUALIZE_CODE = 0x00040000;  // Equalize the pixel levels of a 2D Micro Code (or any 2D code with a bar in the center)

		 /// <summary>Help Garvabex 1.0 Truing codes    </summary>
		 public const uint DMI_DF_THICK_LINES = 0x00080000;  // Help Garvabex 1.0 Truing codes

		 /// <summary>Very fast approximation code processing producing worse but normally readable results    </summary>
		 public const uint DMI_DF_BROADBAND_DATALINE_SCAN = 0x00100000;

		 /// <summary>Very fast data line scan, producing viewable but not reliable codes.    </summary>
		 public const uint DMI_DF_SMALL_CODE = 0x00200000;

		 /// <summary>Reserved for future flags    </summary>
		 public const uint DMI_DF_RESERVERD_1 = 0x00400000;

		 /// <summary>Reserved for future flags    </summary>
		 public const uint DMI_DF_RESERVERD_2 = 0x00800000;

		 /// <summary>Reserved for future flags    </summary>
		 public const uint DMI_DF_RESERVERD_3 = 0x01000000;

		 /// <summary>Reserved for future flags    </summary>
		 public const uint DMI_DF_RESERVERD_4 = 0x02000000;

		 /// <summary>Reserved for future flags    </summary>
		 public const uint DMI_DF_RESERVERD_5 = 0x04000000;

		 /// <summary>Reserved for future flags    </summary>
		 public const uint DMI_DF_RESERVERD_6 = 0x08000000;

		 /// <summary>Reserved for future flags    </summary>
		 public const uint DMI_DF_RESERVERD_7 = 0x10000000;

		 /// <summary>Reserved for future flags    </summary>
		 public const uint DMI_DF_RESERVERD_8 = 0x20000000;


		 /// <summary>just for geeks building test datasets    </summary>
		 public const uint DMI_DF_SAVE_TEST_IMAGE = 0x40000000; // just for geeks building test datasets
		 /// <summary>Last flag - not for use    </summary>
		 public const uint DMI_DF_END = 0x80000000;  // Last flag - not for use


		 /// <summary>Used when no flags are set  </summary>
		 public const uint DMI_DF_DEFAULT_DECODE_FLAGS = 0x1062; // Used when no flags are set

		 /// <summary>defines what is stored in the string property of the various RAM material property functions.  
		 /// Normally these are string properties, but in the case of DMI_ReadMaterialBool and 
		 /// DMI_ReadMaterialInt the enumerations might be perfect boolean and int properties.
		 /// </summary>
		 public enum DMI_RAM_PROPS : int
		 {
			/// <summary>
			/// Each value selects which material property the RAM property functions read or write;
			/// the numbers are positional and must stay contiguous from zero.
			/// </summary>
			RAM_USE_LOG_FILE = 0,
			RAM_LOG_FILENAME = 1,
			RAM_MAX_LOG_FILE_SIZE = 2,
			RAM_SAVE_BAD_IMAGES = 3,
			RAM_LOG_DEBUG_MESSAGES = 4,
			RAM_BAD_IMAGE_DIRECTORY = 5,
			RAM_MAX_IMAGES_IN_BAD_DIR = 6,
			RAM_CONFIGURATION_DIR = 7,
		 };
	}
	

}
