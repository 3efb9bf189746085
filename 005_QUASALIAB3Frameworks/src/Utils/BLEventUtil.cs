/*
 * Static events raised around bill checking: one before a bill is unchecked and one after it is
 * checked. The internal On methods call the subscribers with the DMO context as sender and do
 * nothing when there are none.
 */
using System;
using QUASALIA.B3Frameworks.BO;
using Forks.Utils;
using Forks.EnterpriseServices.BusinessInterfaces;

namespace QUASALIA.B3Frameworks.Utils
{
    public static class BLEventUtil
    {
        public static event EventHandler<EventArgs<Bill>> BeforeBillUnCheck;
        internal static void OnBeforeBillUnCheck(IDmoContext sender, EventArgs<Bill> args)
        {
            if (BeforeBillUnCheck != null)
            {
                // Subscribers run synchronously in subscription order, and an exception from one
                // propagates to whoever called the On method.
                BeforeBillUnCheck(sender, args);
            }
        }


        public static event EventHandler<EventArgs<Bill>> AfterBillCheck;
        internal static void OnAfterBillCheck(IDmoContext sender, EventArgs<Bill> args)
        {
            if (AfterBillCheck != null)
            {
                AfterBillCheck(sender, args);
            }
        }
    }
}
