/*
 * Immutable, serializable record of one receive: its name, the raw bytes, and the format provider
 * and format that FormatReceivedData uses to render it later. All fields are readonly and set once
 * in the constructor; the byte array is stored as passed, not copied, so the caller's array is
 * shared.
 */
namespace AUXControlPlugIn.ReceiveTask
{
    using System;

    [Serializable]
    public class ReceivedDataResult
    {
        private readonly string name;
        private readonly byte[] receivedData;
        private readonly string format;
        private readonly string formatProvider;

        public ReceivedDataResult(string name, byte[] data, string formatProvider, string format)
        {
            this.name = name;
            this.receivedData = data;
            this.format = format;
            this.formatProvider = formatProvider;
        }

        public string Name
        {
            get { return this.name; }
        }

        public byte[] ReceivedData
        {
            get { return this.receivedData; }
        }

        public string Format
        {
            get { return this.format; }
        }

        public string FormatProvider
        {
            get { return this.formatProvider; }
        }
    }
}
