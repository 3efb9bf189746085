// Stand-in for the Forks collection interfaces (Forks.Utils.Collections).
using System;
using System.Collections;
using System.Collections.Generic;

namespace Forks.Utils.Collections {
    public interface IStringKeyedCollection<T> : IEnumerable<T> { }

    public interface IOwnList<T> { }

    public interface IOwnCollection<T> { }
}
