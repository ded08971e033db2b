/*
 * A received-data verifier plug-in that decodes bytes as ASCII, splits them by configured
 * separators and checks each part with a comparer chosen by name. On construction it composes
 * itself through MEF over its own assembly to collect the exported IPartVerifier comparers, then
 * indexes them by short type name. Each Verify call deserializes the XML config and pairs the i-th
 * split part with config.Parts[i], stopping at the first failure. ViewExampleXmlConfig produces a
 * sample config in the XML shape that Verify reads.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Serialization;
using System.IO;

using AUXControlPlugIn.ReceiveTask;

namespace SplitterWithVariousComparers
{
    [Export(typeof(IReceivedDataVerifier))]
    public class SplitterVerify: IReceivedDataVerifier
    {
        public const string name = "Splitter with various comparers";
        public const string comment = "Splits the string into parts, verifying each part with various comparers.";

        /// <summary>
        /// Filled by container.Compose in ComposePartVerifiers and null until that call runs.
        /// </summary>
        [ImportMany]
        private IEnumerable<IPartVerifier> partVerifiers;

        private Dictionary<string, IPartVerifier> namedPartVerifiers;

        public SplitterVerify()
        {
            // Composition must run before the dictionary is built, because partVerifiers is null
            // until then. Keys come from the default ToString, which gives the full type name,
            // with the namespace removed, so SplitterWithVariousComparers.Comparers.RegExCompare
            // becomes RegExCompare; two exports that give the same key make ToDictionary throw.
            ComposePartVerifiers();

            // Prepaire Named verifiers
            namedPartVerifiers = partVerifiers.ToDictionary<IPartVerifier, string>(
                p => { return p.ToString().Replace("SplitterWithVariousComparers.Comparers.", string.Empty); }
                );
        }

        private void ComposePartVerifiers()
        {
            // MEF
            var catalog = new AssemblyCatalog(Assembly.GetExecutingAssembly());
            var container = new CompositionContainer(catalog);
            var batch = new CompositionBatch();
            // Adding this instance lets the container satisfy its ImportMany field from the
            // assembly catalog.
            batch.AddPart(this);
            container.Compose(batch);
        }

        #region IReceivedDataVerifier members
        public string Comment
        {
            get { return comment; }
        }

        public string Name
        {
            get { return name; }
        }

        public bool Verify(byte[] value, string xmlConfig)
        {
            bool result = true;
            Config config = Deserialize(xmlConfig);
            // Each byte becomes one char, and bytes above 127 decode as '?'.
            string inputText = Encoding.ASCII.GetString(value);
            // With SplitOptions None, empty input yields one empty part; with RemoveEmptyEntries
            // it yields no parts, and Verify returns true.
            string[] parts = inputText.Split(config.Seperators, config.SplitOptions);
            int partIndex = 0;
            string textForVerification;
            foreach (string part in parts)
            {
                if (config.Trim)
                {
                    textForVerification = part.Trim();
                }
                else
                {
                    textForVerification = part;
                }

                // Extra parts are not checked: with two configured parts, "5,abc,x" split on ","
                // verifies "5" and "abc" and ignores "x". When there are fewer parts than configs,
                // the rest are skipped and the result stays true.
                if (partIndex + 1 > config.Parts.Count)
                {
                    break;
                }

                PartVerifyConfig verifyPart = config.Parts[partIndex];
                if (!Verify(verifyPart.Verifier, textForVerification, verifyPart.Expression))
                {
                    result = false;
                    break;
                }

                partIndex++;
            }

            return result;
        }
        #endregion

        private bool Verify(string partVerifierName, string text, string expression)
        {
            // A verifier name with no matching key makes the indexer throw KeyNotFoundException.
            IPartVerifier verifier = namedPartVerifiers[partVerifierName];
            return verifier.Verify(text, expression);
        }

        private Config Deserialize(string xmlConfig)
        {
            var serializer = new XmlSerializer(typeof(Config));
            // The XML root must be a Config element in the shape that ViewExampleXmlConfig writes.
            return serializer.Deserialize(new StringReader(xmlConfig)) as Config;
        }

        public override string ToString()
        {
            return Name;
        }

        // Specific plug-in
        public static string ViewExampleXmlConfig()
        {
            // Trim and SplitOptions keep their defaults, false and None, in the sample output.
            Config config = new Config();
            config.Seperators = new string[] { ",", "." };
            config.Parts.Add(new PartVerifyConfig("NumericRangeCheck", "0,100"));
            config.Parts.Add(new PartVerifyConfig("RegExCompare", "[],[],[],[]"));
            config.Parts.Add(new PartVerifyConfig("StraightTextCompare", "Rendalor,MT8852B,6k00000000,1.6"));

            StringWriter sw = new StringWriter();
            XmlSerializer serializer = new XmlSerializer(typeof(Config));
            serializer.Serialize(sw, config);
            return sw.ToString();
        }
    }

    [Serializable]
    public class PartVerifyConfig
    {
        public string Verifier { get; set; }

        public string Expression { get; set; }

        // Default construction for XML serialization
        public PartVerifyConfig() { }

        public PartVerifyConfig(string verifier, string expression)
        {
            Verifier = verifier;
            Expression = expression;
        }
    }
}
