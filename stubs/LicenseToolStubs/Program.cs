// Starts the LicenseTool (010) stand-ins from the command line:
//   LicenseToolStubs.exe camera PORT [ID PW]   a camera (ID and PW default to admin admin)
//   LicenseToolStubs.exe licensing PORT        the licensing server, which refuses every activation
using System;
using System.Threading;

namespace LicenseToolStubs
{
    static class Program
    {
        static int Main(string[] args)
        {
            int port;
            if (args.Length < 2 || !int.TryParse(args[1], out port))
            {
                Console.Error.WriteLine("usage: LicenseToolStubs.exe camera PORT [ID PW] | licensing PORT");
                return 2;
            }
            if (args[0] == "camera")
            {
                CameraStub cam = new CameraStub(port, args.Length > 2 ? args[2] : "admin", args.Length > 3 ? args[3] : "admin");
                Console.WriteLine("camera stand-in at " + cam.Address + ", GUID " + cam.Guid + ", MAC " + cam.Mac);
            }
            else if (args[0] == "licensing")
            {
                LicensingServerStub srv = new LicensingServerStub(port);
                Console.WriteLine("licensing server stand-in at " + srv.Address);
            }
            else
            {
                Console.Error.WriteLine("unknown stand-in " + args[0]);
                return 2;
            }
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
