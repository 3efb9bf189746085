/*
 * BL method that returns the cached license for the subsystem named in "name", after setting its
 * CreateDate to today and its Expire to 100 days ahead. An unknown name becomes a WpfException.
 */
using System;
using System.Collections.Generic;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DomainObjects2;
using FendaVan.WebPluginFramework;
using FendaVan.WebPluginFramework.BL;

namespace Quasalia.MainSystem.License
{
    [FendaVan.WebPluginFramework.BLExport]
    public class Get : IBLMethod
    {
        private readonly IEnumerable<IBLValidator> mValidators = new IBLValidator[0];

        public void Execute(IBMContext context, DomainSpace space)
        {
            var name = space.As<string>("name");
            try
            {
                // The first read of Global.Licenses loads every subsystem's license file.
                var lic = Global.Licenses[name];
                lic.CreateDate = DateTime.Today;
                lic.Expire = DateTime.Today.AddDays(100);
                space["result"] = lic;
            }
            catch (KeyNotFoundException)
            {
                // Only a missing key is translated here; load failures from the Licenses getter
                // propagate unchanged.
                throw new WpfException("can't load license of " + name);
            }
        }

        public IEnumerable<IBLValidator> Validators
        {
            get { return mValidators; }
        }
    }
}
