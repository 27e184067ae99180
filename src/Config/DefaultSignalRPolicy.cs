/*
 * Reads the SignalR settings from the configuration file named signalr, section signalr, and
 * exposes them read-only. Each value is passed through ConfigFileHelper.ResolveIceSettingValue
 * before use. Any load error is logged and swallowed, so the properties may then be null; the
 * startup module treats a missing HubUrl as no hub configured.
 */
using System;
using ICE.Infrastructure.Configuration;
using ICE.Infrastructure.Logging;
using Microsoft.Extensions.Configuration;

namespace WebSocket.Client.Config
{
    /// <summary>
    /// Domyślna implementacji dostarczanej z aplikacją polityki.
    /// Wymaga wskazania pliku z definicją zasad określonej nazwą sekcji.
    /// </summary>
    public class DefaultSignalRPolicy : ISignalRPolicy
    {
        private const string FileName = "signalr";
        private static ILogger _log = LogManager.Get("DefaultSignalRPolicy");

        /// <summary>
        /// If an exception occurs before the reassignment in the constructor, this first instance,
        /// with every property null, stays in place.
        /// </summary>
        private SignalRConfiguration _config = new SignalRConfiguration();

        public DefaultSignalRPolicy()
        {
            try
            {
                _log.Trace($"load signalr");
                IConfigurationRoot configurationRoot = IceConfigurationBuilder.Build(FileName);
                _config = new SignalRConfiguration();
                // Binds the section that has the same name as the file; keys missing from it stay
                // null.
                configurationRoot.Bind(FileName, _config);
                _config.EndpointPath = CheckSettingsValues(_config.EndpointPath);
                _config.PreSharedPassPhrase = CheckSettingsValues(_config.PreSharedPassPhrase);
                _config.HubUrl = CheckSettingsValues(_config.HubUrl);

                _log.Debug($"Scieżka do huba Websocket {_config.EndpointPath}");

            }
            catch (Exception e)
            {
                _log.Error(e, $"cors load err");
            }
        }

        public string EndpointPath            => _config.EndpointPath;
        public string PreSharedPassPhrase     => _config.PreSharedPassPhrase;
        public string HubUrl => _config.HubUrl;

        private string CheckSettingsValues(string value)
        {
            return ConfigFileHelper.ResolveIceSettingValue(value);
        }


    }

    public class SignalRConfiguration
    {
        public string EndpointPath { get; set; }
        public string PreSharedPassPhrase { get; set; }
        public string HubUrl { get; set; }
    }
}
