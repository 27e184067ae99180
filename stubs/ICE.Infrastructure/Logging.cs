// Zastępnik logowania frameworka ICE.Infrastructure (niedostępnego): wypisuje wiersze na konsolę.
namespace ICE.Infrastructure.Logging
{
    public interface ILogger
    {
        void Trace(string message);
        void Debug(string message);
        void Info(string message);
        void Warn(string message);
        void Error(Exception exception, string message);
    }

    public static class LogManager
    {
        public static ILogger Get(string name)
        {
            return new ConsoleLogger(name);
        }

        private class ConsoleLogger : ILogger
        {
            private readonly string _name;

            public ConsoleLogger(string name)
            {
                _name = name;
            }

            public void Trace(string message) => Write("TRACE", message);
            public void Debug(string message) => Write("DEBUG", message);
            public void Info(string message) => Write("INFO", message);
            public void Warn(string message) => Write("WARN", message);
            public void Error(Exception exception, string message) => Write("ERROR", $"{message}: {exception}");

            private void Write(string level, string message)
            {
                Console.WriteLine($"{DateTime.Now:HH:mm:ss} {level} {_name}: {message}");
            }
        }
    }
}
