/*
 * Stores and loads test plans in a catalog file, on top of the generic Database.Catalog base.
 * Instances come only from Create, because the constructor is protected. Create registers node
 * types, plus any types the caller passes, through SetCascade and then opens the file. Store and
 * Item clear each plan's dirty-not-saved state after it is written or read. The ICatalog members
 * are explicit and just forward to the base class, so they are reachable only through an ICatalog
 * reference.
 */
using System;
using System.Collections.ObjectModel;

using Rendalor.SELNOVAN.CombiTest.Database;
using Rendalor.SELNOVAN.CombiTest.TestNode;

namespace Rendalor.SELNOVAN.CombiTest.TestPlan
{
    public class Catalog : Database.Catalog<Plan, Properties>, ICatalog<Plan, Properties>
    {
        public const string FileExtension = "ctc";
        /// <summary>
        /// Evaluates to "Test Plans.ctc".
        /// </summary>
        public const string DefaultFileName = "Test Plans." + Catalog.FileExtension;

        protected Catalog(string fileName) : base(fileName)
        {
            // Node, BaseNode and NodeRefId are given to SetCascade in every catalog, before any
            // caller-supplied types.
            SetCascade(typeof(Node));
            SetCascade(typeof(BaseNode));
            SetCascade(typeof(NodeRefId));
        }

        public static Catalog Create(string fileName, Collection<Type> objectTypes)
        {
            Catalog catalog = new Catalog(fileName);

            foreach (Type objectType in objectTypes)
            {
                // Caller types are registered before Open below; an empty collection leaves only
                // the three node types.
                catalog.SetCascade(objectType);
            }

            catalog.Open();

            return catalog;
        }

        public override void Store (Plan item)
        {
            base.Store(item);
            // Cleared only after base.Store returns, so if storing throws, the plan keeps its
            // unsaved state.
            item.ClearDirtyNotSaved();
        }

        public override Plan Item(string testPlanName)
        {
            var item = base.Item(testPlanName);
            if (item != null)
            {
                // A plan just read from the file counts as saved; a null from the base, such as
                // for an unknown name, is passed back unchanged.
                item.ClearDirtyNotSaved();
            }
            return item;
        }
        
        #region ICatalog<Plan,Properties> Members

        /// <summary>
        /// Explicit implementations: these are visible only through an ICatalog reference and each
        /// forwards to the base member of the same name.
        /// </summary>
        void ICatalog<Plan,Properties>.Close()
        {
            base.Close();
        }

        bool ICatalog<Plan,Properties>.Contains(string testPlanName)
        {
            return base.Contains(testPlanName);
        }

        bool ICatalog<Plan,Properties>.Contains(Plan testPlan)
        {
            return base.Contains(testPlan);
        }

        void ICatalog<Plan,Properties>.Delete(string testPlanName)
        {
            base.Delete(testPlanName);
        }

        string ICatalog<Plan,Properties>.FileName
        {
            get { return base.FileName; }
        }

        string ICatalog<Plan,Properties>.Name
        {
            get { return base.Name; }
        }

        System.Collections.Generic.Dictionary<string, Properties> ICatalog<Plan,Properties>.ListItems()
        {
            return base.ListItems();
        }

        #endregion
    }
}
