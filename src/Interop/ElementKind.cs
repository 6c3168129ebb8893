namespace Interop
{
	internal enum ElementKind
	{
		None
	}
}
