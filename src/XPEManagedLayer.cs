/*
 * Lazily creates one shared XPEManagedLayer on first request, then returns it.
 */
namespace XPEManaged
{
	internal class XPEManagedLayer
	{
		private static XPEManagedLayer instance;

		internal static XPEManagedLayer GetInstance()
		{
			return instance ??= new XPEManagedLayer();
		}
	}
}
