using System;
using System.Collections.Generic;

namespace SplitterWithVariousComparers
{
    [Serializable]
    // Parts count is unfixed
    public class Config
    {
        // Seperators
        public string[] Seperators { get; set; }

        // Trim or not
        public bool Trim { get; set; }

        // Options for string.Split
        public StringSplitOptions SplitOptions { get; set; }

        // Parts
        public List<PartVerifyConfig> Parts { get; set; }

        /// <summary>
        /// Parts starts empty so examples and deserialization can append without a null check.
        /// </summary>
        public Config()
        {
            // With no part rules, every received value passes verification.
            Parts = new List<PartVerifyConfig>();
        }
    }
}
