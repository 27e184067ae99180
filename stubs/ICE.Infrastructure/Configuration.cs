// Zastępnik konfiguracji frameworka ICE.Infrastructure (niedostępnego): pliki JSON z katalogu aplikacji.
using Microsoft.Extensions.Configuration;

namespace ICE.Infrastructure.Configuration
{
    public static class IceConfigurationBuilder
    {
        /// <summary>
        /// Wczytuje plik {fileName}.json z katalogu aplikacji; brak pliku daje puste ustawienia
        /// </summary>
        public static IConfigurationRoot Build(string fileName)
        {
            return new ConfigurationBuilder()
                .SetBasePath(AppContext.BaseDirectory)
                .AddJsonFile($"{fileName}.json", optional: true)
                .Build();
        }
    }

    public static class ConfigFileHelper
    {
        /// <summary>
        /// Rozwija zmienne środowiskowe (%NAZWA%) w wartości ustawienia
        /// </summary>
        public static string ResolveIceSettingValue(string value)
        {
            return value == null ? null : Environment.ExpandEnvironmentVariables(value);
        }
    }
}
