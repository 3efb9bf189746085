// Stand-in for Forks.Utils.Xml.XmlUtil, XML reader settings.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Forks.Utils.Xml {
    public static class XmlUtil { }
}
