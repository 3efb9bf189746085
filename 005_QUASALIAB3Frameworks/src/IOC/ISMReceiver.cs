/*
 * Returns received ExternalMessage items as a list and clears a single message by its foreign ID.
 */
using System;
using System.Collections.Generic;
using QUASALIA.B3Frameworks.BO;

namespace QUASALIA.B3Frameworks.IOC
{
    public interface ISMReceiver
    {
        IList<ExternalMessage> Receive();
        void Clear(String foreignID);
    }
}
