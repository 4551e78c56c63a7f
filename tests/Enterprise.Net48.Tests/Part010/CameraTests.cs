using System.Net;
using System.Net.Sockets;
using LicenseTool;
using LicenseToolStubs;
using Xunit;

namespace Enterprise.Net48.Tests.Part010
{
    [Collection("Part010")]
    public class CameraTests
    {
        [Fact]
        public void ErrorStatusesGiveTheirCodesAndMessages()
        {
            using (CameraStub cam = new CameraStub(0, "admin", "secret"))
            {
                string body, mac, model, firmware;
                Assert.Equal(-401, httpRequest.httpGetHelper(cam.Address, "/plugin_info_list.xml", "admin", "wrong", out body));
                Assert.Equal(new[] { "ID/PW is not correct" }, camera.getLicense(cam.Address, "admin", "wrong"));
                Assert.Equal(-1, camera.getDeviceInfo(cam.Address, "admin", "wrong", out mac, out model, out firmware));

                cam.Plugins.Clear();
                Assert.Equal(-503, camera.getHwGuid(cam.Address, "admin", "secret", out body));
                Assert.Equal(new[] { "IVA is not running" }, camera.getLicense(cam.Address, "admin", "secret"));
            }
        }

        [Fact]
        public void RefusedConnectionGivesMinusOne()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string addr = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            string body;
            Assert.Equal(-1, httpRequest.httpGetHelper(addr, "/plugin_info_list.xml", "admin", "secret", out body));
            Assert.Equal(-1, camera.getPluginVersion(addr, "admin", "secret", out body));
            Assert.Equal(new[] { "Connection refused" }, camera.getLicense(addr, "admin", "secret"));
        }

        [Fact]
        public void ActivationAddsTheLicenceAndAssignsIt()
        {
            using (CameraStub cam = new CameraStub(0, "admin", "secret"))
            {
                cam.Licenses.Add("{,}Counting");
                string res;
                Assert.Equal(0, camera.activateLicense(cam.Address, "Tracking", "admin", "secret", out res));
                Assert.Equal(0, camera.assign(cam.Address, "admin", "secret", res));

                Assert.Equal(1, cam.AssignedLicense);
                Assert.Equal(new[] { "Counting", "Tracking" }, camera.getLicense(cam.Address, "admin", "secret"));
            }
        }
    }
}
