/*
 * Describes a named, file-backed store of items of one type, addressed by name. Items can be
 * stored, fetched by name, deleted by name and checked for by name or by item. ListItems returns a
 * dictionary that maps each name to a separate properties type, so callers can browse without
 * loading the items themselves.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Rendalor.SELNOVAN.CombiTest.TestPlan;

namespace Rendalor.SELNOVAN.CombiTest
{
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix", Justification = "For review.  Could remove this rule after removing Test Plan from public interface.")]
    [SuppressMessage("Microsoft.Naming", "CA1715:IdentifiersShouldHaveCorrectPrefix", Justification = "For review.  Could remove this rule after removing Test Plan from public interface.")]
    public interface ICatalog<TObject, TProperties>
    {
        string FileName { get; }
        string Name { get; }
        void Close();
        bool Contains(string testPlanName);
        bool Contains(TObject item);
        void Delete(string name);
        void Store(TObject item);
        Dictionary<string, TProperties> ListItems();
        TObject Item(string name);
    }
}
