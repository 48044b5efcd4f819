/*
 * Holds the network update options (two UpdateSetting values and an unsigned interval) in one
 * lazily created shared instance, reached through CurrentNetworkSettings. The private constructor
 * leaves that property and Clone as the only ways to get an instance from outside the class. None
 * of the properties raises change notifications.
 */
using pririvo.GUI.Controller;
using pririvo.GUI.Enums;
using pririvo.GUI.Resources;
using System;

namespace pririvo.GUI.Model
{
    public class NetworkSettings : ICloneable
    {
        private NetworkSettings()
        {

        }

        private static NetworkSettings _networkSettings;
        public static NetworkSettings CurrentNetworkSettings
        {
            get
            {
                // Created on first read, and every later read returns the same object.
                if (_networkSettings == null)
                {
                    _networkSettings = new NetworkSettings();
                }
                return _networkSettings;
            }
            // The body is empty, so an assignment from inside the class has no effect.
            private set
            {

            }
        }

        private UpdateSetting _acsUpdate;
        public UpdateSetting ACSUpdate
        {
            get
            {
                return _acsUpdate;
            }
            set
            {
                // The comparison only skips a redundant store, and no notification follows either
                // way.
                if (value != this.ACSUpdate)
                {
                    _acsUpdate = value;

                }
            }
        }

        private UpdateSetting _pmUpdate;
        public UpdateSetting PMUpdate
        {
            get
            {
                return _pmUpdate;
            }
            set
            {
                if (value != this.PMUpdate)
                {
                    _pmUpdate = value;

                }
            }
        }

        private uint _updateInterval;
        public uint UpdateInterval
        {
            get
            {
                return _updateInterval;
            }
            set
            {
                if (value != this.UpdateInterval)
                {
                    _updateInterval = value;

                }
            }
        }

        public object Clone()
        {
            // Builds a separate object rather than returning the shared one, so reassigning
            // properties on the copy leaves CurrentNetworkSettings unchanged.
            NetworkSettings ns = new NetworkSettings();
            ns.ACSUpdate = this.ACSUpdate;
            ns.PMUpdate = this.PMUpdate;
            ns.UpdateInterval = this.UpdateInterval;
            return ns;
        }
    }
}
