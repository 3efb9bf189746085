// Stand-in for Forks.Utils.Data.SqlConnectionString, a connection string built from its parts.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Forks.Utils.Data {
    public class SqlConnectionString { }
}
