/*
 * Plug-in task that selects a communication extension by name and hands it the stored XML
 * settings. The configuration calls (SetDefault, SetConfig, SetConfigRef, ShowConfig) refresh or
 * read the list of discovered IAUXComms extensions and keep an AUXControlConfig whose
 * CommsInterfaceName is the key into that list. Initialize runs discovery again, resolves that
 * name to an extension and returns that extension's own Initialize result. Finalize disposes the
 * resolved extension. Execute, Pause, Resume, Abort, StopRequest and CleanUp do no work, so all
 * the real work happens during setup and teardown.
 */
using Rendalor.SELNOVAN.CombiTest.PlugIn.Common;
using Rendalor.SELNOVAN.CombiTest.PlugIn.Interfaces;
using System;
using System.Linq;

namespace AUXControlPlugIn.AUXControl
{
    [Serializable]
    internal class AUXControl : IInitialize, IConfigure, IExecute
    {
        /// <summary>
        /// This is the only serialized state. The extension list and the live connection are
        /// NonSerialized, so Initialize has to rebuild them from config after the object is
        /// deserialized.
        /// </summary>
        private AUXControlConfig config;

        [NonSerialized]
        private ExtensionDiscovery<IAUXComms> commsInterfaces;

        [NonSerialized]
        private IAUXComms communication;

        public AUXControlConfig Configuration
        {
            get { return config; }
        }

        public IAUXComms Communication
        {
            get { return communication; }
        }

        public bool AlwaysInitialize
        {
            get { return false; }
        }

        /// <summary>
        /// Expects communication to have been set earlier by Initialize, SetDefault or ShowConfig.
        /// It disposes that connection and then reports success.
        /// </summary>
        public bool Finalize()
        {
            communication.Dispose();

            return true;
        }

        /// <summary>
        /// Discovery runs again here because commsInterfaces is not serialized. A configured name
        /// that is missing from the discovered list throws an exception instead of returning false.
        /// </summary>
        public bool Initialize(RunSettings settings)
        {
            UpdateCommsInterfaces();

            if (!commsInterfaces.Extensions.ContainsKey(config.CommsInterfaceName))
            {
                throw new InvalidOperationException(string.Format("Communication method '{0}' not found in list.", config.CommsInterfaceName));
            }

            communication = commsInterfaces[config.CommsInterfaceName];

            // The result comes straight from the extension's Initialize, called with the saved XML
            // settings.
            return communication.Initialize(config.XmlSettings);
        }

        private void UpdateCommsInterfaces()
        {
            commsInterfaces = ExtensionDiscovery<IAUXComms>.GetInstance();

            if (commsInterfaces.Extensions.Count == 0)
            {
                throw new InvalidOperationException("No Communication methods found.");
            }
        }

        /// <summary>
        /// The getter always returns true, and any value passed to the setter is discarded.
        /// </summary>
        public bool Enable
        {
            get
            {
                return true;
            }
            set
            {
            }
        }

        public bool SetConfig(object value)
        {
            return SetConfiguration(value);
        }

        /// <summary>
        /// configRef is not read. The call returns whatever config holds after SetConfiguration, so
        /// an unknown interface name returns the previously stored settings.
        /// </summary>
        public object SetConfigRef(object value, int configRef)
        {
            SetConfiguration(value);

            return config;
        }

        /// <summary>
        /// A wrong type or a null value fails the as-cast and throws, so callers never receive
        /// null.
        /// </summary>
        private AUXControlConfig CheckConfigObject(object value)
        {
            AUXControlConfig settings = value as AUXControlConfig;

            if (settings == null)
            {
                throw new ArgumentException("Configuration object passed is not of the correct type.");
            }

            return settings;
        }

        /// <summary>
        /// Runs discovery first so that the name check is made against the current list of
        /// extensions.
        /// </summary>
        private bool SetConfiguration(object value)
        {
            bool parsed = false;
            AUXControlConfig settings = CheckConfigObject(value);

            UpdateCommsInterfaces();

            // The new settings replace config only when their CommsInterfaceName matches a
            // discovered extension. Otherwise the earlier config stays in place.
            if (commsInterfaces.Extensions.ContainsKey(settings.CommsInterfaceName))
            {
                config = settings;
                parsed = true;
            }

            parsed = true;

            return parsed;
        }

        /// <summary>
        /// Builds a fresh config from the first discovered extension and also selects it as the
        /// live connection.
        /// </summary>
        public object SetDefault()
        {
            UpdateCommsInterfaces();

            config = new AUXControlConfig();

            var commsInterfaceList = commsInterfaces.Extensions.ToList();

            if (commsInterfaceList != null && commsInterfaceList.Count > 0)
            {
                IAUXComms firstCommsInterface = commsInterfaceList[0].Value;

                // Uses the extension's ToString as the name, because later lookups index
                // commsInterfaces by CommsInterfaceName.
                config.CommsInterfaceName = firstCommsInterface.ToString();
                config.XmlSettings = firstCommsInterface.XmlSettings;
                config.Information = firstCommsInterface.SettingsInfo;

                communication = commsInterfaces[config.CommsInterfaceName];
            }
            else
            {
                config.CommsInterfaceName = string.Empty;
            }
            
            return config;
        }

        /// <summary>
        /// If the dialog is confirmed, returns the form's settings and switches communication to
        /// the extension those settings name. If it is cancelled, returns null and changes nothing.
        /// </summary>
        public object ShowConfig(object value)
        {
            AUXControlConfig settings = CheckConfigObject(value);

            using AUXControlForm configForm = new AUXControlForm(settings);

            if (configForm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                AUXControlConfig newSettings = configForm.Configuration;

                communication = commsInterfaces[newSettings.CommsInterfaceName];

                return newSettings;
            }

            return null;
        }

        public void Abort()
        {
        }

        public void CleanUp()
        {
        }

        public bool Execute(int referenceId)
        {
            return true;
        }

        public bool Pause()
        {
            return true;
        }

        public bool Resume()
        {
            return true;
        }

        public void StopRequest()
        {
        }
    }
}
