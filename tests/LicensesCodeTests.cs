using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;
using SOLVOVIK.Common;
using Xunit;

namespace Tests
{
    // One class: the tests share the process-wide proxy, which README's command points at the licensing stand-in.
    public class LicensesCodeTests
    {
        // Installs the shipped, empty licence-code file beside the program: the test host's folder.
        public LicensesCodeTests()
        {
            Directory.CreateDirectory(Application.StartupPath + @"\System");
            File.Copy(AppDomain.CurrentDomain.BaseDirectory + @"\System\data.acc", Application.StartupPath + @"\System\data.acc", true);
        }

        [Fact]
        public void MachineCodeIsDiskModelAndMacInLettersAndDigits()
        {
            // The part before the pipe may be empty, which happens when no disk reports a model.
            Assert.Matches(@"^[A-Za-z0-9]*\|[0-9A-F]{12}$", LicensesCode.GetListens());
        }

        [Fact]
        public void LicenceCodeWrittenIsReadBack()
        {
            // The é is outside ASCII but inside ISO-8859-1, so the round trip shows whether that
            // encoding is kept.
            LicensesCode.Write(Application.StartupPath + @"\System\data.acc", "CODE-é1", Encoding.GetEncoding("iso-8859-1"));
            Assert.Equal("CODE-é1", LicensesCode.GetListensCode());
        }

        [Fact]
        public void LicenceCheckIsRefused()
        {
            Assert.False(LicensesCode.isOfficialVer());
        }

        [Fact]
        public void ServerTimeIsTheServiceDate()
        {
            // ParseExact throws on any other shape, and that fails the test.
            DateTime.ParseExact(LicensesCode.getDateTime(), "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        [Fact]
        public void RegistrationIsRefused()
        {
            Assert.False(LicensesCode.RegisterSoft("CODE", "Name", "123", "a@b.c", "456"));
        }

        [Fact]
        public void UnreachableServiceGivesFalseAndNoTime()
        {
            // Port 0 makes the system pick a free port, and stopping the listener leaves nothing
            // on it, so connections through this proxy are refused.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int closedPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            IWebProxy proxy = WebRequest.DefaultWebProxy;
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + closedPort);
            try
            {
                Assert.False(LicensesCode.isOfficialVer());
                Assert.False(LicensesCode.RegisterSoft("CODE", "Name", "123", "a@b.c", "456"));
                Assert.Equal("", LicensesCode.getDateTime());
            }
            finally
            {
                // The proxy is process-wide, so leaving the dead one in place would break later
                // tests.
                WebRequest.DefaultWebProxy = proxy;
            }
        }
    }
}
