// Stand-in for the maker's FenleNex.Win.SharedDependencies.Utilities.ProcessCommunication: a named
// pipe that one process listens on and another sends a value to.
using System;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using Newtonsoft.Json;

namespace FenleNex.Win.SharedDependencies.Utilities.ProcessCommunication
{
    public class NamedPipe<T>
    {
        private readonly string _name;

        public event Action<T> OnRequest;

        public NamedPipe(string name)
        {
            _name = name;
        }

        /// <summary>Listens on a background thread; each connection carries one JSON value.</summary>
        public void Start()
        {
            new Thread(Listen) { IsBackground = true, Name = $"NamedPipe {_name}" }.Start();
        }

        private void Listen()
        {
            while (true)
            {
                try
                {
                    string message;
                    using (var server = new NamedPipeServerStream(_name, PipeDirection.In, 1))
                    {
                        server.WaitForConnection();
                        using (var reader = new StreamReader(server))
                            message = reader.ReadToEnd();
                    }
                    OnRequest?.Invoke(JsonConvert.DeserializeObject<T>(message));
                }
                catch (IOException)
                {
                    // Another process owns the pipe name, or the sender broke off: try again.
                    Thread.Sleep(1000);
                }
            }
        }

        public static void Send(string name, T value, int timeoutMilliseconds = 5000)
        {
            using (var client = new NamedPipeClientStream(".", name, PipeDirection.Out))
            {
                client.Connect(timeoutMilliseconds);
                using (var writer = new StreamWriter(client))
                    writer.Write(JsonConvert.SerializeObject(value));
            }
        }
    }
}
