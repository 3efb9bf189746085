/*
 * Named collection of filter trees that funnels their Select events into one event and applies or
 * rebinds all the trees together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Forks.EnterpriseServices.DomainObjects2.DQuery;

namespace FendaVan.WebControls2
{
    public class FilterTreeContainer : Dictionary<string, FilterTree>
    {
        public event EventHandler Select;

        /// <summary>
        /// Hides Dictionary.Add so it can subscribe to the tree's Select. Trees added through the
        /// indexer or a Dictionary-typed reference are not subscribed.
        /// </summary>
        public void Add(string name, FilterTree filterTree)
        {
            base.Add(name, filterTree);
            filterTree.Select += new EventHandler(filterTree_Select);
        }

        public string SelectName
        {
            get
            {
                return this.mSelectName;
            }
            set
            {
                this.mSelectName = value;
            }
        }

        string mSelectName;

        /// <summary>
        /// Finds the tree's key by reference, stores it in SelectName, then re-raises Select with
        /// the container as sender.
        /// </summary>
        void filterTree_Select(object sender, EventArgs e)
        {
            FilterTree tree = (FilterTree)sender;
            foreach (var item in this)
            {
                if (item.Value == tree)
                {
                    SelectName = item.Key;
                    break;
                }
            }
            if (this.Select != null)
            {
                this.Select(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Every tree adds its condition to the same query, in the dictionary's enumeration order.
        /// </summary>
        public void AddConditions(DQueryDom query)
        {
            foreach (var item in this.Values)
            {
                item.AddFilterCondition(query);
            }
        }

        public void DataBind()
        {
            foreach (var item in this.Values)
            {
                item.DataBind();
            }
        }
    }
}
