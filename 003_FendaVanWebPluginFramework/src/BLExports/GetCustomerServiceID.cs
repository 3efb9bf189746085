/*
 * Exports the local FeatureUtil.CustomerServiceID under Result. Through MainSystem, a subsystem
 * can fetch the main system's value by calling this same method remotely.
 */
namespace FendaVan.WebPluginFramework.BLExports
{
    [BLExport]
    public class GetCustomerServiceID : BL.IBLMethod
    {
        public void Execute(BL.IBMContext context, Forks.EnterpriseServices.DomainSpace space)
        {
            space.Add("Result", FeatureUtil.CustomerServiceID);
        }

        public System.Collections.Generic.IEnumerable<BL.IBLValidator> Validators
        {
            get { return Forks.Utils.Collections.EnumerableUtil.Null<BL.IBLValidator>(); }
        }

        private static long mMainSystem;

        public static long MainSystem
        {
            get
            {
                // The value is cached only after a positive answer. A zero result is not cached,
                // so the remote call is repeated on the next read.
                if (mMainSystem > 0)
                    return mMainSystem;

                mMainSystem = GetSystemCustomerServiceID("MainSystem");
                return mMainSystem;
            }
        }

        private static long GetSystemCustomerServiceID(string systemName)
        {
            // For example, systemName MainSystem gives
            // /MainSystem/Wpf/BLExports/GetCustomerServiceID, and the remote Execute fills Result
            // in the space.
            string cmdPath = string.Format("/{0}/Wpf/BLExports/GetCustomerServiceID", systemName);
            var space = new Forks.EnterpriseServices.DomainSpace();
            RemoteBL.Call(cmdPath, space);
            return space.As<long>("Result");
        }
    }
}
