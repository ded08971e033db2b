/*
 * Serializable settings for a time delay step with an enable flag; new instances default to 500 ms
 * and disabled.
 */
using System;

namespace AUXControlPlugIn.WaitForDelay {
    [Serializable]
    public class Config {

        public TimeSpan delayTimeSpan { get; set; }
        
        public bool Enabled { get; set; }

        public Config( ) {
            this.delayTimeSpan = new TimeSpan( 0, 0, 0, 0, 500 );

        }

        public override int GetHashCode( ) {
            return this.delayTimeSpan.GetHashCode( );
        }

        /// <summary>
        /// Joins the delay's parts; for example, 500 ms gives 0h:0m:0s:500ms.
        /// </summary>
        public override string ToString( ) {
            return String.Format( "{0}h:{1}m:{2}s:{3}ms", this.delayTimeSpan.Hours, this.delayTimeSpan.Minutes,
                                  this.delayTimeSpan.Seconds, this.delayTimeSpan.Milliseconds );
        }
    }
}
