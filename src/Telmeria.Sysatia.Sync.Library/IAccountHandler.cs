/*
 * Empty interface; MakeBackend returns it, and SysatiaAccountHandler implements it.
 */
namespace Telmeria.Sysatia.Interface
{
	public interface IAccountHandler
	{
	}
}
