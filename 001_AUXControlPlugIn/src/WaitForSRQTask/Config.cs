/*
 * Serializable settings with a timeout and an enabled flag. A new instance has TimeOut 300 and
 * Enabled false.
 */
using Rendalor.SELNOVAN.CombiTest.PlugIn.Common;
using Rendalor.SELNOVAN.CombiTest.PlugIn.Interfaces;
using System;
using System.Windows.Forms;

namespace AUXControlPlugIn.WaitForSRQTask
{
    [Serializable]
    public class Config
    {
        public Config()
        {
            TimeOut = 300;
        }

        public int TimeOut { get; set; }

        public bool Enabled { get; set; }

        /// <summary>
        /// The hash depends only on TimeOut, so configs that differ only in Enabled hash alike.
        /// Equals is not overridden.
        /// </summary>
        public override int GetHashCode()
        {
            return TimeOut.GetHashCode();
        }

        /// <summary>
        /// A TimeOut of 0 gives "No Timeout.", and 300 gives "300 ms".
        /// </summary>
        public override string ToString()
        {
            if (TimeOut == 0)
            {
                return "No Timeout.";
            }

            return TimeOut.ToString() + " ms";
        }
    }
}
