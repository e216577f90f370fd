using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Threading;

namespace ValmeTix
{
    /// <summary>
    /// Keeps one running instance: the first process owns a named mutex and listens on a named
    /// pipe; a later process hands its command-line arguments to it and exits.
    /// </summary>
    public class SingletonApplicationEnforcer
    {
        private readonly Action<IEnumerable<string>> processArgs;
        private readonly string applicationId;
        private Mutex mutex;

        public SingletonApplicationEnforcer(Action<IEnumerable<string>> processArgs, string applicationId)
        {
            this.processArgs = processArgs;
            this.applicationId = applicationId;
        }

        /// <summary>
        /// False in the first process, which then listens for later ones; true in a later process
        /// once it has handed on its arguments.
        /// </summary>
        public bool ShouldApplicationExit()
        {
            bool createdNew;
            mutex = new Mutex(true, applicationId, out createdNew);
            if (createdNew)
            {
                new Thread(Listen) { IsBackground = true }.Start();
                return false;
            }
            using (NamedPipeClientStream client = new NamedPipeClientStream(".", applicationId, PipeDirection.Out))
            {
                client.Connect(5000);
                using (StreamWriter writer = new StreamWriter(client))
                {
                    foreach (string arg in Environment.GetCommandLineArgs().Skip(1))
                    {
                        writer.WriteLine(arg);
                    }
                }
            }
            return true;
        }

        private void Listen()
        {
            while (true)
            {
                using (NamedPipeServerStream server = new NamedPipeServerStream(applicationId, PipeDirection.In, 1))
                {
                    server.WaitForConnection();
                    List<string> args = new List<string>();
                    using (StreamReader reader = new StreamReader(server))
                    {
                        string line;
                        while ((line = reader.ReadLine()) != null)
                        {
                            args.Add(line);
                        }
                    }
                    processArgs(args);
                }
            }
        }
    }
}
