/*
 * A MultiPlan catalog extension that keeps contained Plan objects out of deletion.
 */
using Rendalor.SELNOVAN.CombiTest.TestNode;

namespace Rendalor.SELNOVAN.CombiTest.TestPlan
{
    public class MultiPlanCatalog : Rendalor.SELNOVAN.CombiTest.CatalogObjectExtension<MultiPlan>
    {
        public MultiPlanCatalog(IGetDatabaseObject catalog) :
            base(catalog)
        {
            // Registers Plan with the base class's do-not-delete list.
            base.AddObjectToDoNotDeleteList(typeof(Plan));
        }
    }
}
