/*
 * A process-wide registry that turns arbitrary objects into test nodes by passing them to a
 * registered converter. Converters register under the type name they report. A lookup tries the
 * object's own type name first, then each base type in turn, so one converter also serves derived
 * types. Registration must happen before conversion, since an object with no matching converter on
 * its type chain throws.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

using Rendalor.SELNOVAN.CombiTest.Task;
using Rendalor.SELNOVAN.CombiTest.TestNode;
using Rendalor.SELNOVAN.CombiTest.PlugIn.Common;
using System.Globalization;

namespace Rendalor.SELNOVAN.CombiTest
{
    public static class ObjectToTestNodeController
    {
        /// <summary>
        /// Keys are simple type names without a namespace, so two types that share a name in
        /// different namespaces would share a single entry.
        /// </summary>
        private static Dictionary<string, IObjectToTestNodeConverter> converters =
            new Dictionary<string, IObjectToTestNodeConverter>();

        public static Node Convert(object item, Node selectedTestNode)
        {
            string typeName = GetTypeName(item);
            // Both conversions resolve the converter the same way and differ only in which method
            // of it they call.
            return converters[typeName].Convert(item, selectedTestNode);
        }

        public static Node ConvertFull(object item, Node selectedTestNode)
        {
            string typeName = GetTypeName(item);
            return converters[typeName].ConvertFull(item, selectedTestNode);
        }

        public static void AddConverter(IObjectToTestNodeConverter converter)
        {
            // Dictionary.Add throws ArgumentException if a converter with the same TypeName is
            // already registered.
            converters.Add(converter.TypeName, converter);
        }

        /// <exception cref="NotImplementedException">Occurs when there is no converter</exception>
        private static string GetTypeName(object item)
        {
            if (item == null)
            {
                // A null item fails here, before any lookup.
                throw new ArgumentNullException("item");
            }

            string typeName = GetConvertableTypeName(item.GetType());
            if (string.IsNullOrEmpty(typeName))
            {
                throw new NotImplementedException(string.Format(CultureInfo.CurrentCulture, 
                    "The Type of the object passed ({0}) does not have a converter specified", item.GetType().Name));
            }

            return typeName;
        }

        /// <summary>
        /// Example: for a class derived from Capability with only the "Capability" converter
        /// registered, the first check misses, the call recurses to Capability and returns
        /// "Capability".
        /// </summary>
        private static string GetConvertableTypeName(Type type)
        {
            if (converters.ContainsKey(type.Name))
            {
                return type.Name;
            }

            Type baseType = type.BaseType;
            if (baseType != null)
            {
                return GetConvertableTypeName(baseType);
            }

            // Reached when even System.Object has no converter; the caller turns null into
            // NotImplementedException.
            return null;
        }       
    }
}
