/*
 * Declares an internal empty class with no fields or methods.
 */
namespace QuadeRen.WaM.Types
{
	class GarvabexFileType
	{
	}
}
