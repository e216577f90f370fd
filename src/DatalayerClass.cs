using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using MihaZupan;
using Newtonsoft.Json;

namespace ValmeTix
{
    /// <summary>
    /// Helpers shared by the windows: answer letters, the licence data's and the proxy password's
    /// encryption, Unix dates, and the requests to the activation server.
    /// </summary>
    public class DatalayerClass
    {
        // Shared with the activation server, which encrypts the activation record and the expiry.
        private const string licence_passphrase = "BradeRen Test Engine";

        public string getAlphabet(int index)
        {
            return ((char)('A' + index)).ToString();
        }

        public string EncryptString(string plainText)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(licence_passphrase));
                byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(plainText), aes.IV);
                return Convert.ToBase64String(aes.IV.Concat(cipher).ToArray());
            }
        }

        /// <summary>
        /// Answers "error" when the text does not decrypt.
        /// </summary>
        public string DecryptString(string cipherText)
        {
            try
            {
                byte[] data = Convert.FromBase64String(cipherText);
                using (Aes aes = Aes.Create())
                {
                    aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(licence_passphrase));
                    return Encoding.UTF8.GetString(aes.DecryptCbc(data.Skip(16).ToArray(), data.Take(16).ToArray()));
                }
            }
            catch (Exception)
            {
                return "error";
            }
        }

        /// <summary>
        /// The proxy password as the options row stores it.
        /// </summary>
        public string Encrypted(string text)
        {
            return EncryptString(text);
        }

        public string Decrypted(string text)
        {
            return DecryptString(text);
        }

        public DateTime UnixTimeStampToDateTime(long unixTimeStamp)
        {
            return DateTimeOffset.FromUnixTimeSeconds(unixTimeStamp).LocalDateTime;
        }

        /// <summary>
        /// The address that the activation server sees, or null when it can't be reached.
        /// </summary>
        public async Task<string> getLocalIPAddressNew()
        {
            try
            {
                using (HttpClient client = CreateClient())
                {
                    return (await client.GetStringAsync(ServerAddress() + "ip")).Trim();
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Asks the activation server to activate a file; null when it can't be reached.
        /// </summary>
        public async Task<ActivationReturnViewModel> PostRemoteServer(string purchase_key, string activation_key, string machine_id, string ip, string exam_id)
        {
            try
            {
                using (HttpClient client = CreateClient())
                {
                    FormUrlEncodedContent content = new FormUrlEncodedContent(new Dictionary<string, string>
                    {
                        { "purchase_key", purchase_key },
                        { "activation_key", activation_key },
                        { "machine_id", machine_id },
                        { "ip", ip },
                        { "exam_id", exam_id }
                    });
                    HttpResponseMessage response = await client.PostAsync(ServerAddress() + "activate", content);
                    return JsonConvert.DeserializeObject<ActivationReturnViewModel>(await response.Content.ReadAsStringAsync());
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        // BRADEREN_SERVER points the requests at another activation server, such as the stand-in.
        private string ServerAddress()
        {
            string server = Environment.GetEnvironmentVariable("BRADEREN_SERVER") ?? "https://braderen.example/";
            return server.EndsWith("/") ? server : server + "/";
        }

        // Goes through the proxy that the options set: 1 HTTP, 2 SOCKS5.
        private HttpClient CreateClient()
        {
            HttpClientHandler handler = new HttpClientHandler();
            OptionsViewModel options = new MainModel().GetAllOptions();
            if (options != null && options.option_use_proxy == 1)
            {
                int port = Convert.ToInt32(options.option_proxy_port);
                IWebProxy proxy = options.option_proxy_protocol == 2
                    ? new HttpToSocks5Proxy(options.option_proxy_address, port)
                    : new WebProxy(options.option_proxy_address, port);
                if (options.option_username != null)
                {
                    proxy.Credentials = new NetworkCredential(options.option_username, options.option_password == null ? null : Decrypted(options.option_password));
                }
                handler.Proxy = proxy;
                handler.UseProxy = true;
            }
            return new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(30) };
        }
    }
}
