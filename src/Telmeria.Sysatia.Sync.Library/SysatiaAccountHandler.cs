/*
 * Empty IAccountHandler implementation; the tests expect MakeBackend to return this type.
 */
using Telmeria.Sysatia.Interface;

namespace Telmeria.Sysatia.Backend
{
	public class SysatiaAccountHandler : IAccountHandler
	{
	}
}
