/*
 * Checks received bytes against the configured expression, using the verifier plug-in that the
 * configured provider key selects from the shared extension discovery instance.
 */
using System;
using System.Linq;
namespace AUXControlPlugIn.ReceiveTask
{
	class VerifyReceivedData
	{
		private ReceiveConfig configuration;
		private ExtensionDiscovery<IReceivedDataVerifier> verifiers = ExtensionDiscovery<IReceivedDataVerifier>.GetInstance();

		/// <summary>
		/// Fails fast with InvalidOperationException when no verifiers are loaded or the provider
		/// key is absent, so Verify can index directly.
		/// </summary>
		public VerifyReceivedData(ReceiveConfig configuration)
		{
			if (verifiers.Extensions.Count() == 0)
			{
				throw new InvalidOperationException("No Verifiers Found!");
			}

			this.configuration = configuration;

			if (!verifiers.Extensions.ContainsKey(this.configuration.VerifyProvider))
			{
				throw new InvalidOperationException(string.Format("Unknown verifier {0} used in result. Please check the verifiers folder for this verifier.", this.configuration.VerifyProvider));
			}
		}

		public bool Verify(byte[] data)
		{
			IReceivedDataVerifier verifier = verifiers[configuration.VerifyProvider];
			return verifier.Verify(data, configuration.VerifyExpression);
		}
	}
}
