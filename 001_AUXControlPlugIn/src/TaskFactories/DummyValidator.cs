/*
 * Accepts everything: Validate always returns true and the message is empty.
 */
using Rendalor.SELNOVAN.CombiTest.PlugIn.Interfaces;

namespace AUXControlPlugIn.TaskFactories
{
	class DummyValidator : IValidate
	{
		#region IValidate Members

		public bool Validate()
		{
			return true;
		}

		public string ValidationMessage
		{
			get { return string.Empty; }
		}

		#endregion
	}
}
