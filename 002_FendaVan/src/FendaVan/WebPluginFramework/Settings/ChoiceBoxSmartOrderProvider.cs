/*
 * Keeps each user's choice-box SmartOrder objects in memory and writes changed ones back through
 * IChoiceBoxSmartOrderBL. The outer LRU cache holds up to maxOnlineUser users by ID, each with an
 * inner LRU cache of up to maxDataKind orders keyed by data kind; DataKindDictLoader and
 * SmartOrderLoader build those entries. SaveOrders and the inner save delegate, both handed to the
 * caches, persist only dirty orders. Once Start is called, a timer goes through every cached order
 * each minute and saves the dirty ones in one transaction.
 */
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.Utils;
using Forks.Utils.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Web;

namespace FendaVan.WebPluginFramework.Settings
{
    internal sealed class ChoiceBoxSmartOrderProvider : FendaVan.WebControls2.ChoiceBoxes.IChoiceBoxService
    {
        private Forks.Utils.Logger mLog = new Logger("ChoiceBoxSmartOrderProvider");
        private readonly Forks.Utils.Collections.LruCache<long, LruCache<string, SmartOrder>> mCache;
        private readonly int mMaxDataKind;
        private readonly Timer mTimer;

        public ChoiceBoxSmartOrderProvider(int maxOnlineUser, int maxDataKind)
        {
            mMaxDataKind = maxDataKind;
            // Created stopped; nothing is swept until Start is called.
            mTimer = new Timer(OnTimer, null, Timeout.Infinite, Timeout.Infinite);
            mCache = new LruCache<long, LruCache<string, SmartOrder>>(maxOnlineUser,
                DataKindDictLoader,SaveOrders);
        }

        public void Start()
        {
            // The first sweep runs after 61 seconds, then one runs every 60 seconds.
            mTimer.Change(61000, 60000);
        }

        private void OnTimer(object fake)
        {
            // The timer runs outside any request, so an internal BL context is installed for the
            // sweep and the previous one is restored in finally.
            IBLContext oldBLContext = BLContext.Current; 
            try
            {
                mLog.Debug("Sweep ChoiceBoxSmartOrder");
                BLContext.Current = new WpfInternalBLContext();
                using (TransactionContext context = new TransactionContext())
                {
                    IChoiceBoxSmartOrderBL bl = BIFactory.Create<IChoiceBoxSmartOrderBL>(context);
                    // Dirty orders of all cached users share one TransactionContext and are
                    // committed together; an exception ends the sweep and is only logged.
                    foreach (KeyValuePair<long, LruCache<string, SmartOrder>> item in mCache)
                    {
                        foreach (var datakind in item.Value)
                        {
                            if (datakind.Value.Dirty)
                            {
                                bl.Save(NewOrderDmo(item.Key, datakind.Key, datakind.Value));
                            }
                        }
                    }
                    context.Commit();
                }
            }
            catch (Exception ex)
            {
                mLog.Error(ex.ToString());
            }
            finally
            {
                BLContext.Current = oldBLContext;
            }
        }

        public Forks.Utils.Collections.SmartOrder GetSmartOrder(string datakind)
        {
            // Keyed first by the current user's ID, then by data kind.
            return mCache[BLContext.User.ID][datakind];
        }

        private LruCache<string, SmartOrder> DataKindDictLoader(long userID)
        {
            // Saves a single order without a shared transaction, unlike SaveOrders, which groups
            // one user's orders.
            Action<string, SmartOrder> save = (datakind, order) =>
            {
                if (order.Dirty)
                {
                    BIFactory.Create<IChoiceBoxSmartOrderBL>().Save(NewOrderDmo(userID, datakind, order));
                }
            };
            return new LruCache<string, SmartOrder>(mMaxDataKind,
                datakind => SmartOrderLoader(userID, datakind), save);
        }

        private static ChoiceBoxSmartOrder NewOrderDmo(long userID, string datakind, SmartOrder order)
        {
            // The order is stored in the serialized form returned by SmartOrder.Save.
            return new ChoiceBoxSmartOrder { UserID = userID, DataKind = datakind, Order = order.Save() };
        }

        private static SmartOrder SmartOrderLoader(long userID, string datakind)
        {
            ChoiceBoxSmartOrder dmo = BIFactory.Create<IChoiceBoxSmartOrderBL>().Load(userID, datakind);
            SmartOrder order = new SmartOrder();
            // With no stored row, the user starts with an empty SmartOrder.
            if (dmo != null)
            {
                order.Load(dmo.Order);
            }
            return order;
        }

        private static void SaveOrders(long userID, LruCache<string, SmartOrder> dict)
        {
            using (TransactionContext context = new TransactionContext())
            {
                IChoiceBoxSmartOrderBL bl = BIFactory.Create<IChoiceBoxSmartOrderBL>(context);
                foreach (var item in dict)
                {
                    if (item.Value.Dirty)
                    {
                        bl.Save(NewOrderDmo(userID, item.Key, item.Value));
                    }
                }
                context.Commit();
            }
        }
    }
}
