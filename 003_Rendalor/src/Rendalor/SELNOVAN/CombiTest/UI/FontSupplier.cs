using System;
using System.Drawing;

namespace Rendalor.SELNOVAN.CombiTest.UI
{
    /// <summary>
    /// Font supplier - create new fonts based on a base font
    /// </summary>
    public class FontSupplier : IDisposable
    {
        /// <summary>
        /// The three variants are owned by this object and released together in Dispose.
        /// </summary>
        private Font bold;
        private Font regular;
        private Font italic;

        /// <summary>
        /// Constructor of the class.  Create new bold, regular, and italic variants
        /// of a font.
        /// </summary>
        /// <param name="baseFont">The base font to create variants of.</param>
        public FontSupplier(Font baseFont)
        {
            // Only the name and size of the base font are copied; its style and unit are not, so a
            // bold base font still yields a plain Regular variant.
            this.bold = new Font(baseFont.Name, baseFont.Size, FontStyle.Bold);
            this.regular = new Font(baseFont.Name, baseFont.Size, FontStyle.Regular);
            this.italic = new Font(baseFont.Name, baseFont.Size, FontStyle.Italic);
        }

        /// <summary>
        /// Font Property
        /// </summary>
        public Font Bold
        {
            // Returns the shared instance; callers must not dispose it, since Dispose here
            // releases it.
            get { return bold; }
        }

        /// <summary>
        /// Font Property
        /// </summary>
        public Font Regular
        {
            get { return regular; }
        }

        /// <summary>
        /// Font Property
        /// </summary>
        public Font Italic
        {
            get { return italic; }
        }

        #region IDisposable Members

        /// <summary>
        /// Public method for disposing of the class.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            // No finalizer is declared here, so this only matters for a subclass that adds one.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Protected disposal function
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // Fonts are managed objects and are only touched when called from Dispose, not from a
            // finaliser.
            if (disposing)
            {
                // Calling Dispose twice disposes the fonts again; the fields are never cleared.
                this.regular.Dispose();
                this.italic.Dispose();
                this.bold.Dispose();
            }
        }

        #endregion
    }
}
