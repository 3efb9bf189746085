/*
 * Describes a named import with a description that reads a file stream and lists its required
 * roles.
 */
using System.IO;
using System.Collections.Generic;


namespace QUASALIA.B3Frameworks.DataExchange
{
    public interface IDataFileImport
    {
        string Name { get;}

		string Description { get; }

		void Import(Stream fileStream);

		IList<string> RequireRoles { get; }

    }
}
