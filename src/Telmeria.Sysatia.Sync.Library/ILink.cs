/*
 * Empty interface, exposed through PlatformManager.Link and declaring no members.
 */
namespace Telmeria.Sysatia.Sync.Library.Interface.PlatformSpecific
{
	public interface ILink
	{
	}
}
