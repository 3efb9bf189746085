/*
 * Declares an internal class Desktop_ with no members, in its own Desktop_ namespace.
 */
using QUASALIA.B3Frameworks.BL;
using QUASALIA.B3Frameworks.BO;
using QUASALIA.B3Frameworks.Attributes;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DomainObjects2;

namespace QUASALIA.B3Frameworks.BO.Desktop_
{
	internal class Desktop_
	{
	}
}
