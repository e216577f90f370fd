/*
 * Tests DatalayerClass's options, encryption and HTTP calls, and the single-instance enforcer,
 * against the shared test database and the loopback network. The option tests write row 1 of
 * MainOption directly through MyDBContext and read it back through MainModel. The network tests
 * set the BRADEREN_SERVER variable to a local listener before each request, so where requests go
 * depends on that variable at call time. Because they change a shared row and a process-wide
 * variable, these tests need the no-parallel setting that TestData declares.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace ValmeTix.Tests
{
    public class DataLayerTests
    {
        [Fact]
        public void Options_read_what_was_saved_and_the_proxy_password_comes_back()
        {
            DatalayerClass dl = new DatalayerClass();
            using (MyDBContext db = new MyDBContext())
            {
                MainOption option = db.MainOption.Single(p => p.option_id == 1);
                option.option_default_name = "Jane Doe";
                option.option_text_size = 125;
                option.option_proxy_protocol = 2;
                option.option_username = "proxy-user";
                // Stored encrypted, so the read-back can show that GetAllOptions hands out the
                // stored ciphertext and that Decrypted turns it back into "s3cret".
                option.option_password = dl.Encrypted("s3cret");
                db.SaveChanges();
            }

            OptionsViewModel options = new MainModel().GetAllOptions();
            Assert.Equal("Jane Doe", options.option_default_name);
            Assert.Equal(125, options.option_text_size);
            Assert.Equal(2, options.option_proxy_protocol);
            Assert.NotEqual("s3cret", options.option_password);
            Assert.Equal("s3cret", dl.Decrypted(options.option_password));
            // Input that is not ciphertext yields the literal "error" instead of an exception.
            Assert.Equal("error", dl.DecryptString("not encrypted"));
        }

        [Fact]
        public void A_second_instance_hands_its_arguments_to_the_first()
        {
            // A fresh id for each run means this pair meets no enforcer left over from another
            // run.
            string id = "valmetix-test-" + Guid.NewGuid().ToString("N");
            List<string> received = null;
            ManualResetEventSlim handed = new ManualResetEventSlim();
            // The first enforcer takes the id, so it must not exit; its callback records whatever
            // a later instance hands over and releases the wait.
            SingletonApplicationEnforcer first = new SingletonApplicationEnforcer(args => { received = args.ToList(); handed.Set(); }, id);
            Assert.False(first.ShouldApplicationExit());

            SingletonApplicationEnforcer second = new SingletonApplicationEnforcer(args => { }, id);
            // The second enforcer finds the id taken and should exit; the handover is
            // asynchronous, so the test waits up to five seconds for the callback.
            Assert.True(second.ShouldApplicationExit());
            Assert.True(handed.Wait(5000));
            // What gets handed over is this process's command line without its first element, the
            // program path.
            Assert.Equal(Environment.GetCommandLineArgs().Skip(1), received);
        }

        [Fact]
        public async Task Activation_is_refused_by_the_server_and_null_when_no_server_answers()
        {
            int port = FreePort();
            HttpListener server = ActivationServer.Program.Start(port.ToString());
            // Serve loops on GetContext forever, so it runs on a background thread that cannot
            // keep the test process alive.
            new Thread(() => ActivationServer.Program.Serve(server)) { IsBackground = true }.Start();
            Environment.SetEnvironmentVariable("BRADEREN_SERVER", "http://127.0.0.1:" + port + "/");
            DatalayerClass dl = new DatalayerClass();
            string ip = await dl.getLocalIPAddressNew();
            // The stub answers /ip with the caller's address, which over loopback is 127.0.0.1.
            Assert.Equal("127.0.0.1", ip);
            ActivationReturnViewModel answer = await dl.PostRemoteServer("P-100", "A-100", "bWFjaGluZQ==", ip, "501");
            Assert.False(answer.te_status);
            Assert.False(string.IsNullOrEmpty(answer.te_message));

            // A port that FreePort has just released has no listener, so both calls fail to
            // connect, and the calls are expected to return null instead of throwing.
            Environment.SetEnvironmentVariable("BRADEREN_SERVER", "http://127.0.0.1:" + FreePort() + "/");
            Assert.Null(await dl.getLocalIPAddressNew());
            Assert.Null(await dl.PostRemoteServer("P-100", "A-100", "bWFjaGluZQ==", "127.0.0.1", "501"));
        }

        [Fact]
        public async Task Requests_go_through_the_http_proxy_that_the_options_set()
        {
            TcpListener proxy = new TcpListener(IPAddress.Loopback, 0);
            proxy.Start();
            // Acts as a one-shot HTTP proxy: it reads the request line, skips headers up to the
            // blank line, and replies with a fixed seven-byte body, "proxied".
            Task<string> request_seen = Task.Run(async () =>
            {
                using (TcpClient client = await proxy.AcceptTcpClientAsync())
                {
                    NetworkStream stream = client.GetStream();
                    StreamReader reader = new StreamReader(stream);
                    string request_line = await reader.ReadLineAsync();
                    while (!string.IsNullOrEmpty(await reader.ReadLineAsync())) { }
                    await stream.WriteAsync(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 7\r\nConnection: close\r\n\r\nproxied"));
                    return request_line;
                }
            });
            Set_Proxy(1, ((IPEndPoint)proxy.LocalEndpoint).Port.ToString());
            // A .invalid host never resolves, so an answer can only arrive through the proxy; the
            // request line then carries the absolute URI, as the assertion checks.
            Environment.SetEnvironmentVariable("BRADEREN_SERVER", "http://activation.invalid/");
            try
            {
                Assert.Equal("proxied", await new DatalayerClass().getLocalIPAddressNew());
                Assert.Equal("GET http://activation.invalid/ip HTTP/1.1", await request_seen);
            }
            finally
            {
                // Turns the proxy off again so that later tests using the shared row make direct
                // requests.
                Set_Proxy(0, null);
                proxy.Stop();
            }
        }

        /// <summary>
        /// Writes the proxy fields of options row 1; protocol 1 is the value this HTTP-proxy test
        /// uses, and the username is cleared so no credentials are sent.
        /// </summary>
        private static void Set_Proxy(long use_proxy, string port)
        {
            using (MyDBContext db = new MyDBContext())
            {
                MainOption option = db.MainOption.Single(p => p.option_id == 1);
                option.option_use_proxy = use_proxy;
                option.option_proxy_address = "127.0.0.1";
                option.option_proxy_port = port;
                option.option_proxy_protocol = 1;
                option.option_username = null;
                db.SaveChanges();
            }
        }

        /// <summary>
        /// Asks the OS for an unused loopback port through port 0, then releases it so the caller
        /// can bind it or count on nothing listening there.
        /// </summary>
        private static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
