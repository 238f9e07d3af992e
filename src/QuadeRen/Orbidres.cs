using System;
using System.Text;
using QuadeRen.WaM;

namespace QuadeRen
{
	internal static class Orbidres
	{
		//Get Error Message String From Error Code
        public static unsafe string GetResultString(int result) 
		{
			//Preallocate memory for the Error String from the 2DMIC Interop call
			int maxResultCapacity = 80;
            // The extra element leaves room for a terminating null.
            char[] chBuffer = new char[maxResultCapacity + 1];
            bool ret = false;
            try 
			{
                fixed (char* rc = &chBuffer[0]) 
				{
					// The native call may update maxResultCapacity through the ref, and the value
					// after the call bounds the copy below.
					ret = External.GetResultString(result, (IntPtr)rc, ref maxResultCapacity);
				}
				//Reset the buffer if there's not enough allocated storage space
				if (!ret) 
				{
					// Only one retry is made, with 10 more characters. For example, 80 becomes 90,
					// giving a buffer of 91.
					maxResultCapacity = maxResultCapacity + 10;
					chBuffer = new char[maxResultCapacity + 1];
					fixed (char* rc = &chBuffer[0]) 
					{
						ret = External.GetResultString(result, (IntPtr)rc, ref maxResultCapacity);
					}
				}
			}
			catch (Exception) 
			{
				//Return a default error message
				ret = false;
			}
			if (ret) 
			{
                StringBuilder sb = new StringBuilder(maxResultCapacity);
				// Copying stops at the first null or at maxResultCapacity characters, whichever
				// comes first.
				for (int i = 0; i < maxResultCapacity; i++) 
				{
					if (chBuffer[i] == '\0') 
					{
						break;
					}
					sb.Append(chBuffer[i]);
				}
				return sb.ToString();
			}
			else 
			{
				// Returned both when the text cannot be fetched and when the native call throws.
				return "Failed to decode and failed to get text for this error.  You may need to reinstall this application";
			}
		}
	}
}
