using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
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
                option.option_password = dl.Encrypted("s3cret");
                db.SaveChanges();
            }

            OptionsViewModel options = new MainModel().GetAllOptions();
            Assert.Equal("Jane Doe", options.option_default_name);
            Assert.Equal(125, options.option_text_size);
            Assert.Equal(2, options.option_proxy_protocol);
            Assert.NotEqual("s3cret", options.option_password);
            Assert.Equal("s3cret", dl.Decrypted(options.option_password));
            Assert.Equal("error", dl.DecryptString("not encrypted"));
        }

        [Fact]
        public void A_second_instance_hands_its_arguments_to_the_first()
        {
            string id = "valmetix-test-" + Guid.NewGuid().ToString("N");
            List<string> received = null;
            ManualResetEventSlim handed = new ManualResetEventSlim();
            SingletonApplicationEnforcer first = new SingletonApplicationEnforcer(args => { received = args.ToList(); handed.Set(); }, id);
            Assert.False(first.ShouldApplicationExit());

            SingletonApplicationEnforcer second = new SingletonApplicationEnforcer(args => { }, id);
            Assert.True(second.ShouldApplicationExit());
            Assert.True(handed.Wait(5000));
            Assert.Equal(Environment.GetCommandLineArgs().Skip(1), received);
        }
    }
}
